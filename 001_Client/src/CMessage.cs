/// <summary>
/// A plain message record of ids, a return code, payload bytes and a length.
/// </summary>
public struct CMessage
{
    public int nResponseID;
    public int nRequestID;
    public int nRetCode;
    public int nResponseType;
    public byte[] strInfo;
    public string strInfo2;
    public uint nLength;
}
