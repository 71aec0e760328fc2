/// <summary>
/// Maps named requests to Java methods on the bound activity, gated by IsActive, like the other
/// AndroidBaseSdk subclasses. It has its own payment payload, passes the choose-server log through
/// unchanged, and adds a TWDianZan call fed from common config. It has no GetPackageName or
/// checkInstall requests, so nothing here sets IsWaitForAndroid.
/// </summary>
public class AndroidSdkTaiwan:AndroidBaseSdk
{
    public override void InitSDK()
    {
        base.InitSDK();
    }

    public override void CallSDKFun(string funName, string param = null)
    {
        if (!IsActive) return;

        Log.Debug(string.Format("CallSDKFun={0} param={1}", funName, param));
      
        switch (funName)
        {
            case "PlatformLogin":
                if (GameDefine.isShowLog)
                    base.AndroidCall("platformLogin", "1");
                else
                    base.AndroidCall("platformLogin", "0");
                break;
            case "PlatformLogout":
                base.AndroidCall("platformLogOut", null);
                break;
            case "PlatforPay":
                int validMoneyNum = 0;
                // Only the first comma field of param is used, as the amount; an empty or
                // non-positive amount returns without paying. For example, 300 looks up
                // ConfigTaiwan row 300 directly, with no offset added.
                string[] temp = param.Split(',');
                if (string.IsNullOrEmpty(temp[0]))
                {
                    validMoneyNum = 0;
                }
                else
                {
                    validMoneyNum = int.Parse(temp[0]);
                }
                if (validMoneyNum <= 0)
                {
                    return;
                }
                string content = string.Empty;
                string codeTaiwan = Singleton<ConfigManager>.Instance.GetConfig<ConfigTaiwan>(validMoneyNum).Idcode;
                // The payload is: amount, role level, product code, TRUE, the selected server, and
                // the role id.
                content = string.Format("{0},{1},{2},{3},{4},{5}", validMoneyNum, Singleton<Global>.Instance.role_base.level, codeTaiwan, "TRUE", Singleton<Global>.Instance.selectServerId,Singleton<Global>.Instance.role_id);
                base.AndroidCall("platformPay", content);
                break;
            case "PlatformClean":
                base.AndroidCall("platformClean", param);
                break;
            case "PlatformLogChooseServer":
                // param is sent unchanged here, whereas AndroidSdkKorGoogle builds this string
                // from Global.
                base.AndroidCall("platformLogChooseServer", param);
                break;
            case "PlatformLogOpenGame":
                base.AndroidCall("platformLogOpenGame", null);
                break;
            case "PlatformLogBeforeLogin":
                base.AndroidCall("PlatformBeforeLoginLog", null);
                break;
            case "CreateRoleLog":
                string[] RoleInfo = param.Split(',');
                // Sends the second comma field of param and the selected server. The call goes
                // straight to the Java object, so exceptions are not caught the way AndroidCall
                // catches them.
                string infos = string.Format("{0},{1}", RoleInfo[1], Singleton<Global>.Instance.selectServerId);
                platformAndroidObject.Call("CreateRoleLog", infos);
                break;
            case "RoleLevelLog":
                // param is sent unchanged, with no account or server appended.
                platformAndroidObject.Call("PlatformroleLevelLog", param);
                break;
            case "InitPushSDK":
                base.AndroidCall("InitPushSdk", param);
                break;
            case "SetPushEnable":
                base.AndroidCall("SetPush", param);
                break;
            case "StartTalk":
                base.AndroidCall("startTalk", param);
                break;
            case "StopTalk":
                base.AndroidCall("stopTalk", null);
                break;
            case "CancelTalk":
                base.AndroidCall("cancelTalk", null);
                break;
            case "PlaySound":
                base.AndroidCall("playSound", param);
                break;
            case "StopSound":
                base.AndroidCall("stopSound", null);
                break;
            case "ExitDialog":
                base.AndroidCall("ExitDialog", null);
                break;
            case "TWDianZan":
                Log.Debug(string.Empty + Singleton<ConfigManager>.Instance.GetCommmonValue("Twdianzan"));
                // The value comes from the Twdianzan common config entry and is logged first.
                AndroidCall("TWDianZan", Singleton<ConfigManager>.Instance.GetCommmonValue("Twdianzan"));
                break;
            case "ShowAlert":
                AndroidCall("CallCommonFunction", string.Format("ShowAlert;{0}", param));
                break;
            case "AppRAMInfo":
                AndroidCall("CallCommonFunction", "AppRAMInfo;" + param);
                break;
            case "AppLocationInfo":
                AndroidCall("CallCommonFunction", "AppLocationInfo;" + param);
                break;
            default:
                break;
        }
    }
}
