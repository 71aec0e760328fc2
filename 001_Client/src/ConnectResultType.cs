/// <summary>
/// Connection outcome codes: none, connected, still connecting, and failed.
/// </summary>
public enum ConnectResultType
{
    None = 0,
    SocketConnectSuccess = 1,
    SocketConnecting = 2,
    SocketConnectFail = 3,
}
