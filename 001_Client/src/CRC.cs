/// <summary>
/// The CRC-32 checksum (IEEE polynomial) that heads the compressed data of Util.Compress.
/// </summary>
public static class CRC
{
    public static uint CRC32(byte[] data)
    {
        return System.IO.Hashing.Crc32.HashToUInt32(data);
    }
}
