#region

#endregion
/// <summary>
/// Log record categories.
/// </summary>
public enum RecordType
{
	DeviceInfo = 1, //设备信息
	GetServerListError = 2,//获取服务器列表时发生错误
	DownLoadFileError = 3,//DownLoadFile发生错误
	SocketConnectException = 4,//Socket连接异常
	SocketReceiveException = 5,//Socket接收异常
    SocketSendException = 6,//Socket发送异常
	ProcessTocExcettion = 7, //处理回来信息时发生错误
	StartLoginGame = 8, //开始登录游戏
	LoginGame = 9,//开始登录
	SystemLog = 10, //系统日志
	SdkLog = 11, //SDK日志
	SendLoginTos = 12,	//发送登陆请求
    LoadExistsAsset = 13,   //加载已有资源
    HeroDataNull = 14,  //HeroData null
    ConfigError = 15, //配表错误
}
