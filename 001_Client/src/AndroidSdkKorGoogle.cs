/// <summary>
/// Maps named SDK requests to Java methods on the bound activity, and does nothing until IsActive
/// is set. Most cases pass param through, or build a comma-joined string from
/// Singleton&lt;Global&gt; fields. PlatforPay first looks up a ConfigKorGoogle row. GetPackageName
/// and checkInstall set IsWaitForAndroid with a 5-second timeout, and their answers come back
/// through AndroidActionHandler, which reads AndroidBack. Unknown names, ShowBBS and ShowGrade do
/// nothing.
/// </summary>
public class AndroidSdkKorGoogle : AndroidBaseSdk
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
                // The Java side receives 1 or 0 depending on GameDefine.isShowLog.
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
                // param is amount,offset. An empty or non-positive amount returns with no payment
                // call.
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

                // The config key is the amount plus the offset; for example, 60,1 looks up
                // ConfigKorGoogle row 61.
                validMoneyNum = validMoneyNum + int.Parse(temp[1]);
                string content = string.Empty;
                Log.Debug("Global.Instance.SdkType" + Singleton<Global>.Instance.SdkType);
                // Only SdkType 10 builds a payload. For any other type, content stays empty and
                // platformPay is still called with it.
                switch (Singleton<Global>.Instance.SdkType)
                {
                    case 10:
                        ConfigKorGoogle data = Singleton<ConfigManager>.Instance.GetConfig<ConfigKorGoogle>(validMoneyNum);
                        // The payload is: 1, server code, product code, price, role id, an empty
                        // field, FALSE, the selected server, and the role id again.
                        content = string.Format("1,{0},{1},{2},{3},{4},{5},{6},{7}",
                            data.IdServercode,
                            data.Idcode,
                            data.Money,
                            Singleton<Global>.Instance.role_base.role_id,
                            string.Empty,
                            "FALSE",
                            Singleton<Global>.Instance.selectServerId,
                            Singleton<Global>.Instance.role_base.role_id);

                        break;

                    default:

                        break;
                }
                base.AndroidCall("platformPay", content);
                break;
            case "PlatformClean":
                base.AndroidCall("platformClean",param);
                break;
            case "PlatformLogChooseServer":
                // Built from Global (level, suid, account, server); param is ignored.
                string chooseServerInfo = string.Format("{0},{1},{2},{3}", Singleton<Global>.Instance.role_base.level, Singleton<Global>.Instance.suid, Singleton<Global>.Instance.account, Singleton<Global>.Instance.selectServerId);
                base.AndroidCall("platformLogChooseServer", chooseServerInfo);
                break;
            case "PlatformLogOpenGame":
                base.AndroidCall("platformLogOpenGame", null);
                break;
            case "PlatformLogBeforeLogin":
                base.AndroidCall("PlatformBeforeLoginLog", null);
                break;
            case "CreateRoleLog":
                // Only the second comma field of param is used, followed by account, suid and
                // server. This case and RoleLevelLog call the Java object directly, so, unlike
                // AndroidCall, their exceptions reach the caller.
                string[] tempInfo = param.Split(',');
                string infos = string.Format("{0},{1},{2},{3}", tempInfo[1], Singleton<Global>.Instance.account, Singleton<Global>.Instance.suid, Singleton<Global>.Instance.selectServerId);
                platformAndroidObject.Call("CreateRoleLog", infos);
                break;
            case "RoleLevelLog":
                 // Account, suid and server are appended to param before it is sent.
                 param = string.Format("{0},{1},{2},{3}", param, Singleton<Global>.Instance.account, Singleton<Global>.Instance.suid, Singleton<Global>.Instance.selectServerId);
                platformAndroidObject.Call("PlatformroleLevelLog", param);
                break;
            case "InitPushSDK":
                base.AndroidCall("InitPushSdk", param);
                break;
            case "SetPushEnable":
                base.AndroidCall("SetPush",param);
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
            case "PlatformLinkKaKaoTalk":
                base.AndroidCall("KAKAOlink", param);
                break;
            case "ShowGMSprit":
                base.AndroidCall("ShowGMSprit", null);
                break;
            case "ShowExercise":
                base.AndroidCall("ShowExercise", null);
                break;
            case "ShowBBS":
                break;
            case "ShowGrade":
                break;
            case "ExitDialog":
                base.AndroidCall("ExitDialog", null);
                break;
            case "GetPackageName":
                // The request goes through CallCommonFunction. The wait flag then opens a 5-second
                // window in which AndroidActionHandler.Android_GetPackageName can pass the reply
                // to AndroidBack.
                base.AndroidCall("CallCommonFunction", "GetPackageName");
                IsWaitForAndroid = true;
                SingletonMonoBehaviour<TimerManager>.Instance.SetTimeOut(delegate (){ IsWaitForAndroid = false; }, 5f);
                break;
            case "ShowAlert":
                AndroidCall("CallCommonFunction", string.Format("ShowAlert;{0}", param));
                break;
            case "InstallApk":
                AndroidCall("CallCommonFunction", string.Format("InstallApk;{0}", param));
                break;
            case "checkInstall":
                // Packed as checkInstall;param and answered through Android_checkInstall, using
                // the same 5-second window and AndroidBack slot as GetPackageName.
                AndroidCall("CallCommonFunction", string.Format("checkInstall;{0}", param));
                IsWaitForAndroid = true;
                SingletonMonoBehaviour<TimerManager>.Instance.SetTimeOut(delegate () { IsWaitForAndroid = false; }, 5f);
                break;
            case "AppRAMInfo":
                // Replies arrive in AndroidActionHandler.AppRAMInfo, which calls AndroidBackRAM;
                // no wait flag is used for this request.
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
