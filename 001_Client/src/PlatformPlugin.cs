/*
 * Routes game-level platform requests to one Android SDK object, which InitPlatformPlugin picks
 * from Global.SdkType. InitPlatformPlugin must run first, since every method that reads
 * _sdk.IsActive would otherwise hit a null reference. Most methods return when the SDK is
 * inactive; otherwise they pass a command name and a string joined with commas or '#' to
 * CallSDKFun. Some methods first store a result callback on the shared BaseSdk<AndroidBaseSdk>
 * singleton, so the reply can be delivered later.
 */
using UnityEngine;
using System;

public class PlatformPlugin : Singleton<PlatformPlugin>
{
    AndroidBaseSdk _sdk = null;
    IosBaseSdk _iosSdk = null;
    WinBaseSdk _winSdk = null;
    WebBaseSdk _webSdk = null;
    public static int LogLev = 0;

    #region 键盘输入
    /// <summary>
    /// Text sent after "OpenHalfKeyboard#" whenever the half keyboard is opened.
    /// </summary>
    public static string InputTxt = string.Empty;

    /// <summary>
    /// Holds one callback at a time: SetInputAct replaces it and AndroidHalfInput invokes it.
    /// </summary>
    static Action _inputCallBack = null;

    #endregion

    /// <summary>
    /// 初始化SDK（创建相应sdk实例）
    /// </summary>
    public void InitPlatformPlugin()
    {
        // 1 maps to AndroidSdkFn, 10 to 12 to AndroidSdkKorGoogle, and 20 to AndroidSdkTaiwan; any
        // other value falls back to AndroidSdkFn, so _sdk is set after this switch.
        switch (Singleton<Global>.Instance.SdkType)
        {
            case 1:
                _sdk = new AndroidSdkFn();
                break;
            case 10:
            case 11:
            case 12:
                _sdk = new AndroidSdkKorGoogle();
                break;
            case 20:
                _sdk = new AndroidSdkTaiwan();
                break;
            default:
                _sdk = new AndroidSdkFn();
                break;
        }

        Log.Debug("GameDefine.isActiveSDK:" + GameDefine.isActiveSDK);
        // IsActive is only ever raised here, never cleared, and InitSDK runs only when it is set.
        if (GameDefine.isActiveSDK)
        {
            _sdk.IsActive = true;
        }
        if (_sdk.IsActive)
        {
            _sdk.InitSDK();
        }
        // A static delegate bound to this instance, so later AndroidHalfInput calls reopen the
        // half keyboard.
        SetInputAct(OpenHalfKeyboard);
    }
    /// <summary>
    /// 检测平台是否有更新
    /// </summary>
    public void CheckUpdate()
    {
        if (_sdk.IsActive)
        {
            _sdk.CallSDKFun("platformVersionUpdate", string.Empty);
        }
    }
    /// <summary>
    /// 推送SDK接入
    /// </summary>
    public void InitPushSDK()
    {
        // Push setup is skipped entirely unless AgencyManager allows push.
        if (!Singleton<AgencyManager>.Instance.IsStartPush())
        {
            return;
        }
        string type = "23,9";
        if (_sdk.IsActive)
        {
            _sdk.CallSDKFun("InitPushSDK", type);
        }
    }
    public void platformLogin(string param = "")
    {
        // The before-login log is attempted once; the flag is set even when the SDK is inactive,
        // so it is never retried.
        if (!Singleton<LoginManager>.Instance.IsLoginBeforLogDone)
        {
            platformLogBeforeLogin();
            Singleton<LoginManager>.Instance.IsLoginBeforLogDone = true;
        }
        if (_sdk.IsActive)
        {
            _sdk.CallSDKFun("platformLogin", param);
        }
    }

    public void LoginSucc(string param = "")
    {
        if (_sdk.IsActive)
        {
            _sdk.CallSDKFun("LoginSucc", param);
        }
    }

    public void platformLogout()
    {
        if (_sdk.IsActive)
        {
            _sdk.CallSDKFun("platformLogout");
        }
    }
    public void platformExchange(string param)
    {
        if (!_sdk.IsActive)
        {
            return;
        }
        _sdk.CallSDKFun("PlatformExchange", param);
    }

    float _lastPayTime = 0;
	public void platformPay(string strMoney = "0", int id = 0, string goodsName = "")
    {
        //防重复调用（支付sdk里面未完成事件太特么长了导致的）
        if (Time.time - _lastPayTime > 2)
        {
            _lastPayTime = Time.time;
        }
        else
        {
            return;
        }

        if (!_sdk.IsActive)
        {
            return;
        }
        // Money, id and goods name are joined with commas, for example "6,101,Gems".
        _sdk.CallSDKFun("PlatforPay", string.Format("{0},{1},{2}", strMoney, id, goodsName));
    }

    public void platformClean(string param = "")
    {
        if (!_sdk.IsActive)
        {
            return;
        }
        _sdk.CallSDKFun("platformClean", param);
    }
    /**
	* **如果在玩家进入游戏前无法立刻获取到角色ID的话请务必在上报进入游戏日志时再次上报角色ID，方便数据对应
	* @param	ServerID 玩家所选的服务器ID
	* @param	[可选参数]Type 上报原因 不传默认为1（选择服务器时上报）可选传值2（玩家开始登陆游戏时上报）
	*/
    public void platformLogChooseServer(string param)
    {
        if (!_sdk.IsActive)
        {
            return;
        }
        // Sends a fixed "0" and report type 1 ahead of the caller's value, as "0,1,<param>".
        _sdk.CallSDKFun("platformLogChooseServer", string.Format("{0},{1},{2}", "0", 1, param));
    }

	public void platformLogOpenGame(string param = "")
	{
		if (!_sdk.IsActive)
		{
			return;
		}
        
		_sdk.CallSDKFun("platformLogOpenGame", param);
        Log.Debug("打开游戏日志记录接口");
	}

	public void platformLogBeforeLogin(string param = "")
	{
		if (!_sdk.IsActive)
		{
			return;
		}
		_sdk.CallSDKFun("platformLogBeforeLogin", param);
	}

    /// <summary>
    /// 调用联运的浮动小助手的功能
    /// floatBarType , 0 是左边悬浮窗模式 ， 1 是右下角悬浮窗模式， 如果传一样的，悬浮窗会销毁重建，或者不显示
    /// isShowGift， 是否显示礼包， 为true显示礼包，为false 不显示礼包，如果仅仅是设置一个模式改变的话，这两个需要是同样的数值。
    /// </summary>
	public void platformStartAssistant(string param)
    {
        if (!_sdk.IsActive)
        {
            return;
        }
        _sdk.CallSDKFun("showFloatBar", param);
    }

	//用户创建角色时调用上报
	public void CreateRoleLog(string param)
	{
		// Runs before the active check, so param needs at least two comma-separated parts and a
		// server node must exist even when the SDK is inactive. For example, "123,Hero" becomes
		// "123,Hero,<server id>,<server name>".
		string[] parts = param.Split(',');
		ServerNode node = LoginManager.Instance.GetServerNode();
		string t = String.Format("{0},{1},{2},{3}", new object[] { parts[0],parts[1], Global.Instance.selectServerId, node.server_name});
		
		if (!_sdk.IsActive)
		{
			return;
		}
		_sdk.CallSDKFun("createRoleLog", t);
	}

	//角色升级时调用上报
	public void RoleLevelLog(string param)
	{
		if (!_sdk.IsActive)
		{
			return;
		}
		
		_sdk.CallSDKFun("roleLevelLog", param);
	}

	//进入游戏后的登录日志上报
	public void EnterGameLog(string param)
	{
		ServerNode node = LoginManager.Instance.GetServerNode();
		// Also built before the active check, so role data, hero level and the server node must
		// already be set.
		string t = String.Format("{0},{1},{2},{3},{4}", 
		                         new object[] { Global.Instance.role_base.role_id,Global.Instance.role_base.role_name,
			Global.Instance.hero.level,
			Global.Instance.selectServerId,
			node.server_name});

		if (!_sdk.IsActive)
		{
			return;
		}
		
		_sdk.CallSDKFun("enterGameLog", t);
        // Entering the game also reports the channel login through MTPUserLogin.
        MTPUserLogin();
	}

	//通知平台进入游戏地图
	public void CloseDocking()
	{
        
	}

    //平台请求游戏发送设备号给平台
    public void OnLine()
    {
    }
	/// <summary>
	/// 用户防沉迷提示
	/// </summary>
	public void QueryAntiAddiction()
	{
		if (!_sdk.IsActive)
		{
			return;
		}
		_sdk.CallSDKFun("queryAntiAddiction");
	}
	public void RegRealName()
	{
		if (!_sdk.IsActive)
		{
			return;
		}
		_sdk.CallSDKFun("RegRealName");
	}

    public void SwitchUser()
    {
        if (!_sdk.IsActive)
        {
            return;
        }
        _sdk.CallSDKFun("switchUser");
    }

    public void ExitDialog()
    {
        if (!_sdk.IsActive)
        {
            return;
        }
        _sdk.CallSDKFun("ExitDialog");
    }

    void OnSureExit()
    {
        MainControl.Instance.ExitApp();
    }

    #region Other

    public void ReFund(string param)
    {
        if (!_sdk.IsActive)
        {
            return;
        }
        _sdk.CallSDKFun("PlatformReFund", param);
    }
    public void LinkKaKaoTalk(string param)
    {
        if (!_sdk.IsActive)
        {
            return;
        }
        _sdk.CallSDKFun("PlatformLinkKaKaoTalk", param);
    }

    //3.打开客服系统
    public void ShowGMSprit()
    {
        if (!_sdk.IsActive)
        {
            return;
        }
        _sdk.CallSDKFun("ShowGMSprit");
    }

    public void ShowBBS()
    {
        if (!_sdk.IsActive)
        {
            return;
        }
        _sdk.CallSDKFun("ShowBBS");
    }

    public void ShowGrade()
    {
        if (!_sdk.IsActive)
        {
            return;
        }
        _sdk.CallSDKFun("ShowGrade");
    }

    public void TWDianZan()
    {
        if (!_sdk.IsActive)
        {
            return;
        }
        _sdk.CallSDKFun("TWDianZan");
    }

    public void ShowExercise()
    {
        if (!_sdk.IsActive)
        {
            return;
        }
        _sdk.CallSDKFun("ShowExercise");
    }
    #endregion

    #region 对话框
    public void ShowAlert(string title, string message, string ok, string chancel, string id)
    {
        Log.Debug("ShowAlert");
        // For example, "T#M#OK#Cancel#7".
        string str = string.Format("{0}#{1}#{2}#{3}#{4}", title, message, ok, chancel, id);
        if (!_sdk.IsActive)
        {
            return;
        }

        _sdk.CallSDKFun("ShowAlert", str);
    }

    #endregion

    #region android

    /// <summary>
    /// 获取安装包的名字
    /// </summary>
    public void GetPackageName(Action<object> back)
    {
        Log.Debug("GetPackageName");
        // Stored before the active check, so the callback is replaced even when no request is
        // sent; checkInstall writes the same AndroidBack slot, so the later of the two calls owns
        // it.
        BaseSdk<AndroidBaseSdk>.Instance.AndroidBack = back;
        if (!_sdk.IsActive)
        {
            return;
        }

        _sdk.CallSDKFun("GetPackageName");
    }

    public void InstallApk(string par)
    {
        Log.Debug("InstallApk");
        if (!_sdk.IsActive)
        {
            return;
        }

        _sdk.CallSDKFun("InstallApk", par);
    }

    /// <summary>
    /// 获取应用的内存
    /// </summary>
    public void AppRAMInfo(Action<object> backdeall,string packageName = "")
    {
        Log.Debug("AppRAMInfo"+packageName);
        // Uses its own slot, separate from AndroidBack and AndroidBackLocation.
        BaseSdk<AndroidBaseSdk>.Instance.AndroidBackRAM = backdeall;
        if (!_sdk.IsActive)
        {
            return;
        }

        _sdk.CallSDKFun("AppRAMInfo",packageName);
    }
     /// <summary>
    /// 获取应用地址信息
    /// </summary>
    public void AppLocationInfo(Action<object> backdeall,string info="")
    {
        Log.Debug("AppLocationInfo");
        BaseSdk<AndroidBaseSdk>.Instance.AndroidBackLocation = backdeall;
        if (!_sdk.IsActive)
        {
            return;
        }

        _sdk.CallSDKFun("AppLocationInfo", info);
    }
    public void checkInstall(Action<object> back,string par)
    {
        Log.Debug("checkInstall");
        BaseSdk<AndroidBaseSdk>.Instance.AndroidBack = back;
        if (!_sdk.IsActive)
        {
            return;
        }

        _sdk.CallSDKFun("checkInstall",par);
    }

    /// <summary>
    /// 打开设备
    /// </summary>
    public void GetNumLink(string par)
    {
        Log.Debug("GetNumLink"+par);
        if (!_sdk.IsActive)
        {
            return;
        }

        _sdk.CallSDKFun("GetNumLink",par);
    }
    //增加语音输入

    public void StartTalk()
    {
        if (!_sdk.IsActive)
        {
            return;
        }

        // Passes Util.OutDir as the command's parameter.
        _sdk.CallSDKFun("StartTalk",Util.OutDir);
    }

    public void StopTalk()
    {
        if (!_sdk.IsActive)
        {
            return;
        }
        _sdk.CallSDKFun("StopTalk");
    }
    public void PcRecognize()
    {
    }

    public void CancelTalk()
    {
        if (!_sdk.IsActive)
        {
            return;
        }
        _sdk.CallSDKFun("CancelTalk");
    }

    public void PlaySound(string path)
    {
        if (!_sdk.IsActive)
        {
            return;
        }

        _sdk.CallSDKFun("PlaySound", path);
    }

    public void StopSound()
    {
        if (!_sdk.IsActive)
        {
            return;
        }
        _sdk.CallSDKFun("StopSound");
    }

    //相册
    public void GetPhotoFromLibrary()
    {
        if (!_sdk.IsActive)
        {
            return;
        }

        _sdk.CallSDKFun("GetPhotoFromLibrary");
    }
    //拍照
    public void GetPhotoFromCamera()
    {
        if (!_sdk.IsActive)
        {
            return;
        }

        _sdk.CallSDKFun("GetPhotoFromCamera");
    }
    #endregion

    public void InitFNShare()
    {
        if (!_sdk.IsActive)
        {
            return;
        }
        _sdk.CallSDKFun("InitFNShare");
    }

    public void GetShareInfo(string param)
    {
        if (!_sdk.IsActive)
        {
            return;
        }
        _sdk.CallSDKFun("GetShareInfo",param);
    }

    public void SaveQrCodePicture()
    {
        if (!_sdk.IsActive)
        {
            return;
        }
        _sdk.CallSDKFun("SaveQrCodePicture", string.Empty);
    }

    public void SaveShareUrl()
    {
        if (!_sdk.IsActive)
        {
            return;
        }
        _sdk.CallSDKFun("SaveShareUrl", string.Empty);
    }

    public void FNShare(string param)
    {
        if (!_sdk.IsActive)
        {
            return;
        }
        _sdk.CallSDKFun("FNShare", param);
    }

    #region iOS

    public void DebugIosLog(string log)
    {
    }

    #endregion

    /// <summary>
    /// 向渠道方发送游戏登录对象则
    /// param ：array serverId ， uid ， userName， sign
    /// </summary>
    public void MTPUserLogin()
    {
        if (!_sdk.IsActive)
        {
            return;
        }
        // Sends a fixed 99 first, then server id, suid and role id.
        _sdk.CallSDKFun("MTPUserLogin", string.Format("{0},{1},{2},{3}",99, Global.Instance.selectServerId, Global.Instance.suid, Global.Instance.role_id));
    }

    /// <summary>
    /// 向渠道方发送游戏登录对象则
    /// param ：json
    /// </summary>
    public void SetLoginJson(string param)
    {
        if (!_sdk.IsActive)
        {
            return;
        }
        // Routed through the generic "CallJavaMethod" command, with the method name and its
        // argument separated by '#'.
        _sdk.CallSDKFun("CallJavaMethod", "SetLoginJson#" + param);
    }

    public static void SetInputAct(Action callBack)
    {
        Debug.Log("SetInputAct()");
        _inputCallBack = callBack;
    }
    
    public static void AndroidHalfInput(string txt)
    {
        // The text is only logged; the callback takes no argument.
        Debug.Log("AndroidHalfInput()=" + txt);
        if (_inputCallBack != null)
        {
            _inputCallBack();
        }
    }

    public void OpenHalfKeyboard()
    {
        Log.Debug("OpenHalfKeyboard()");
        if (_sdk.IsActive)
        {
            // Sends whatever InputTxt holds at this moment.
            _sdk.CallSDKFun("CallJavaMethod", "OpenHalfKeyboard#" + InputTxt);
        }
    }

	public void RestartApp()
	{
		if (_sdk.IsActive)
		{
            _sdk.CallSDKFun("RestartApp");
		}
	}
}
