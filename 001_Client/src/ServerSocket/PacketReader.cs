using System;
using Client;

namespace ServerSocket
{
    /// <summary>
    /// Collects the bytes read from a socket and cuts them into MessageCodec frames; toc says which
    /// direction to decode (true on the client, false on the server).
    /// </summary>
    public class PacketReader
    {
        private readonly bool _toc;
        private byte[] _buffer = new byte[4096];
        private int _length;

        public PacketReader(bool toc)
        {
            _toc = toc;
        }

        /// <summary>
        /// Reads the stream until it ends, handing each whole message on as it arrives.
        /// </summary>
        public void ReadAll(System.IO.Stream stream, Action<BaseToSC> onMessage)
        {
            byte[] buffer = new byte[8192];
            int count;
            while ((count = stream.Read(buffer, 0, buffer.Length)) > 0)
            {
                Append(buffer, count);
                BaseToSC msg;
                while ((msg = Next()) != null)
                {
                    onMessage(msg);
                }
            }
        }

        public void Append(byte[] data, int count)
        {
            if (_length + count > _buffer.Length)
            {
                Array.Resize(ref _buffer, Math.Max(_buffer.Length * 2, _length + count));
            }
            Buffer.BlockCopy(data, 0, _buffer, _length, count);
            _length += count;
        }

        /// <summary>
        /// Returns the next whole message, or null until one has fully arrived.
        /// </summary>
        public BaseToSC Next()
        {
            if (_length < 8)
            {
                return null;
            }
            int bodyLength = BitConverter.ToInt32(_buffer, 0);
            int id = BitConverter.ToInt32(_buffer, 4);
            int header = BasePGoods.get_index(id);
            if (bodyLength < 0)
            {
                throw new System.IO.InvalidDataException("negative frame length");
            }
            if (_length < header + bodyLength)
            {
                return null;
            }
            BaseToSC msg = MessageCodec.Decode(id, _buffer, header, bodyLength, _toc);
            _length -= header + bodyLength;
            Buffer.BlockCopy(_buffer, header + bodyLength, _buffer, 0, _length);
            return msg;
        }
    }
}
