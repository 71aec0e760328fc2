/// <summary>
/// Chat channels as ChatDataManager.ReciveSysMsg reads them; 7 is the system broadcast.
/// </summary>
public static class ChatChannelEnum
{
    public const int broadCast = 7;
}
