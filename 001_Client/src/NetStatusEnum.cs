/// <summary>
/// Connection stages, ordered from disconnected to listening.
/// </summary>
public enum NetStatusEnum
{
    Disconnect = 0,//未连接
    Connecting = 1,//连接中
    Login = 2,//连接成功
    SelectRole = 3,//连接成功，正在选择角色
    CreateRole = 4,//连接成功，正在创建角色
    Listening = 5,//连接成功，监听开始
}
