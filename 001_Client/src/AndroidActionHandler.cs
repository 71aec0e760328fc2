/*
 * Receives string callbacks from the native Android side and turns them into game state. Login and
 * account-switch payloads are split on '#' into Singleton<Global> fields and stored through
 * LocalDataManager. Speech results go out through EventManager. Replies to requests made by
 * AndroidBaseSdk subclasses are handed to the delegates kept on AndroidBaseSdk.Instance. For the
 * GetPackageName and checkInstall pairs, the subclass must set IsWaitForAndroid before the reply
 * arrives; the handler then fires AndroidBack once and clears both the flag and the delegate. Many
 * handlers only log, or their branches do nothing.
 */
using System;
using UnityEngine;

public class AndroidActionHandler : MonoBehaviour
{
    /// <summary>
    /// Buffer for the three labelled memory strings built by AppRAMInfo. The same array instance is
    /// passed to every AndroidBackRAM call, so a receiver that keeps it sees later overwrites.
    /// </summary>
    private string[] _RAMinfos = new string[3];

    /// <summary>
    /// Buffer for the two floats parsed by AppLocationInfo. Like _RAMinfos, the same array
    /// reference is passed to AndroidBackLocation on every call.
    /// </summary>
    private float[] _locationinfos = new float[2];

    void Start()
    {

    }
    void ExitCallback(string s)
    {
        Log.Debug("ExitCallback()");
        MainControl.Instance.ExitApp();
    }

    public void Android_LoginPlatformCallback(string msg)
    {
        Log.Debug("Android_LoginPlatformCallback SdkType=" + Singleton<Global>.Instance.SdkType);
        // SdkType is only logged here; all login handling is done in FNLoginCallback.
        FNLoginCallback(msg);
    }

    //初始化通知
    public void Android_InitEventCallback(string msg)
    {
        Log.Debug("Android_InitEventCallback: " + msg);
        // The message text itself is the key, stored with the value YES in the player scope and
        // saved at once, so each distinct init message leaves its own flag.
        Singleton<LocalDataManager>.Instance.SetLocalData(msg, "YES", UserType.PLAYER);
        Singleton<LocalDataManager>.Instance.Save(UserType.PLAYER);
    }

    /// <summary>
    /// FN登录回调
    /// </summary>
    /// <param name="msg"></param>
    private void FNLoginCallback(string msg)
    {
        Log.Debug("FNLoginCallback()");
        // The payload is account#suid#ext#agentID. For example, abc#u1#x#7 sets account abc, suid
        // and localToken u1, ext x and agentID 7. With fewer than four fields, indexing throws
        // after the earlier fields are already written; a non-numeric fourth field makes int.Parse
        // throw.
        string[] arg = msg.Split('#');
        Singleton<Global>.Instance.account = arg[0];
        Singleton<Global>.Instance.suid = arg[1];
        Singleton<Global>.Instance.ext = arg[2];
        Singleton<Global>.Instance.agentID = int.Parse(arg[3]);
        // localToken is the suid, the same value stored below under LocalPrefs.LocalToken.
        Singleton<Global>.Instance.localToken = Singleton<Global>.Instance.suid;
        Singleton<Global>.Instance.loginPlatform = true;
        Singleton<Global>.Instance.IsPlatformLogined = true;

        // The values are set under LocalPrefs keys; this method does not call Save itself.
        Singleton<LocalDataManager>.Instance.SetLocalData(LocalPrefs.LastAccount, Singleton<Global>.Instance.account);
        Singleton<LocalDataManager>.Instance.SetLocalData(LocalPrefs.LocalToken, Singleton<Global>.Instance.suid);
        Singleton<LocalDataManager>.Instance.SetLocalData(LocalPrefs.FNEXT, Singleton<Global>.Instance.ext);
       
        // LoginManager is told only after Global and local data are filled, so OnFnLoginBack can
        // read them. The server list refresh is skipped while serverlistResult is null.
        Singleton<LoginManager>.Instance.OnFnLoginBack();
        if (Singleton<LoginManager>.Instance.serverlistResult != null)
        {
            Singleton<LoginManager>.Instance.serverlistResult.UpdateServerList();
        }
    }
    /// <summary>
    /// 韩国Google登录回调
    /// </summary>
    /// <param name="msg"></param>
    private void KrGoogleCallBack(string msg)
    {
    }
    /// <summary>
    /// 台湾登录回调
    /// </summary>
    /// <param name="msg"></param>
    private void TaiWanCallBack(string msg)
    {

    }
    /// <summary>
    /// 韩国kakao回调
    /// </summary>
    /// <param name="msg"></param>
    public void KrKakaoCallBack(string msg)
    {

    }
    public void Android_RemoveLoginCover(string msg)
    {
       
    }
    public void Andoid_platformVersionUpdateCallback(String msg)
    {
        Log.Debug("版本检测Callback：" + msg);
        // 1 marks a forced update and 2 an optional one. Neither case does anything beyond the log
        // line above, and other values only get logged.
        switch (msg)
        {
            case "1"://需要强制更新
                break;
            case "2"://非强制更新
                break;
        }
    }
    /// <summary>
    /// 华为推送的clientID
    /// </summary>
    /// <param name="msg"></param>
    public void Android_PushClientID(string msg)
    {
        Log.Debug("Android_PushClientID " + msg);

        // Only sets the value under PushClientID; no Save call is made here.
        Singleton<LocalDataManager>.Instance.SetLocalData(LocalPrefs.PushClientID, msg);
    }
    public void Android_initFNSdkCallback(string id)
    {
        Log.Debug("Android_initFNSdkCallback() id=" + id);
        // Overwrites agentID, which the login callbacks set again from their fourth field. A
        // non-numeric id makes int.Parse throw.
        Singleton<Global>.Instance.agentID = int.Parse(id);
    }
    public void Andoid_regRealName(String msg)
    {
    }
    public void Andoid_queryAntiAddiction(String msg)
    {
    }
    public void Andoid_logOut(String msg)
    {
    }
    /// <summary>
    /// 切换账号回调
    /// </summary>
    /// <param name="msg"></param>
    public void Android_FNSwitchUserCallback(string msg)
    {
        if (msg== "1")
        {
        }
    }
    /// <summary>
    /// 账号是流网登录
    /// </summary>
    /// <param name="msg"></param>
    void Android_FNIsSuptlogout(string msg)
    {
        // Only 1 sets IsSuptlogout. Any other value leaves the earlier state, since nothing here
        // resets it to false.
        if (msg == "1")
        {
            Singleton<LoginManager>.Instance.IsSuptlogout = true;
        }
    }



    public void Andoid_onFNSwitchUser(String msg)
    {
    }
    void Android_FNSwitchUserBack(string msg)
    {
        // Same parsing and storage as FNLoginCallback, but LoginManager is not told and the server
        // list is not refreshed.
        string[] arg = msg.Split('#');
        Singleton<Global>.Instance.account = arg[0];
        Singleton<Global>.Instance.suid = arg[1];
        Singleton<Global>.Instance.ext = arg[2];
        Singleton<Global>.Instance.agentID = int.Parse(arg[3]);
        Singleton<Global>.Instance.localToken = Singleton<Global>.Instance.suid;
        Singleton<Global>.Instance.loginPlatform = true;
        Singleton<Global>.Instance.IsPlatformLogined = true;

        Singleton<LocalDataManager>.Instance.SetLocalData(LocalPrefs.LastAccount, Singleton<Global>.Instance.account);
        Singleton<LocalDataManager>.Instance.SetLocalData(LocalPrefs.LocalToken, Singleton<Global>.Instance.suid);
        Singleton<LocalDataManager>.Instance.SetLocalData(LocalPrefs.FNEXT, Singleton<Global>.Instance.ext);
    }
    void Andoid_onFNCancelLogin(String msg)
    {
        // Only IsPlatformLogined is cleared; loginPlatform and the stored account data stay as
        // they were.
        Singleton<Global>.Instance.IsPlatformLogined = false;
    }

    /// <summary>
    ///科大讯飞语音识别回调
    /// </summary>
    /// <param name="msg"></param>
    void IflytekTalkCallBack(string msg)
    {
        Log.Debug("IflytekTalkCallBack() msg=" + msg);
        // The raw text is forwarded as the event payload; any handling happens in the EventManager
        // listeners for this EventIdx.
        EventManager.Send(EventIdx.IflytekTalkCallBack, msg);
    }
    void IflytekEndTalk(string s)
    {
        Log.Debug("IflytekEndTalk() s=" + s);
        EventManager.Send(EventIdx.IflytekEndTalk, s);
    }

    void Android_ShowLog(string msg)
    {
        Log.Debug(msg);
    }

    void Android_GetPackageName(string packagename)
    {
        Log.Debug("packagename" + packagename);
        Log.Debug("AndroidBaseSdk.Instance.IsWaitForAndroid" + AndroidBaseSdk.Instance.IsWaitForAndroid);
        // The reply is delivered only while the wait flag is still set and a delegate exists; the
        // subclass clears the flag after a 5-second timeout. Clearing both afterwards means each
        // request is answered at most once and late replies are dropped.
        if (AndroidBaseSdk.Instance.IsWaitForAndroid && AndroidBaseSdk.Instance.AndroidBack != null)
        {
            AndroidBaseSdk.Instance.AndroidBack(packagename);
            AndroidBaseSdk.Instance.IsWaitForAndroid = false;
            AndroidBaseSdk.Instance.AndroidBack = null;
        }
    }
    void Android_Showalter(string info)
    {
        Log.Debug("Android_Showalter" + info);
        // The payload is type#result. 1#1 logs a confirm and 1#2 logs a cancel; anything else is
        // ignored.
        string[] arg = info.Split('#');
        if (arg.Length > 1)
        {
            if (arg[0] == "1")
            {
                if (arg[1] == "1")
                {
                    Log.Debug("返回确认");
                }
                else
                   if (arg[1] == "2")
                {
                    Log.Debug("返回取消");
                }
            }
        }
    }
    void Android_checkInstall(string prem)
    {
        Log.Debug("Android_checkInstall" + prem);
        Log.Debug("AndroidBaseSdk.Instance.IsWaitForAndroid" + AndroidBaseSdk.Instance.IsWaitForAndroid);
        // Shares the AndroidBack slot and wait flag with Android_GetPackageName. A reply to either
        // request consumes whichever delegate is currently set.
        if (AndroidBaseSdk.Instance.IsWaitForAndroid && AndroidBaseSdk.Instance.AndroidBack != null)
        {
            AndroidBaseSdk.Instance.AndroidBack(prem);
            AndroidBaseSdk.Instance.IsWaitForAndroid = false;
            AndroidBaseSdk.Instance.AndroidBack = null;
        }
    }


    void Android_HandShank(string info)
    {
        Log.Debug("info=" + info);
        // The payload is event#value. Only onKeyPressure reads its value, and no case acts on the
        // input beyond that.
        string[] infos = info.Split('#');
        if (infos.Length > 0)
        {
            string type = infos[0];
            switch (type)
            {
                case "onKeyDown":
                    if (infos.Length > 1)
                    {
                    }
                    break;
                case "onKeyUp":
                    break;
                case "onKeyPressure":
                    if (infos.Length > 1)
                    {
                        string pressureText = infos[1];
                        // float.Parse follows the current culture and throws on text that is not a
                        // number.
                        float pressure = float.Parse(pressureText);
                        if (pressure >= 1)
                        {
                        }
                    }
                    break;
                case "onLeftStick":
                    break;
                case "onRightStick":
                    break;
            }
        }
    }

    #region # 20151022 增AA
    void AppRAMInfo(string _infosall)
    {
        Log.Debug("AppRAMInfo" + _infosall);
        // Entries are separated by ';' and fields by '#'. Only the first non-empty entry is used,
        // because the loop returns after it. For example, 120#340#56; yields shared 120KB, private
        // 340KB and other 56KB. An entry with fewer than three fields leaves the buffer unchanged
        // but still invokes the callback.
        string[] _infos = _infosall.Split(';');
        foreach (string info in _infos)
        {
            if (!string.IsNullOrEmpty(info))
            {
                Log.Debug("AppRAMInfo");
                string[] arg = info.Split('#');
                if (arg.Length > 2)
                {
                    this._RAMinfos[0] = "共享内存：" + arg[0] + "KB";
                    this._RAMinfos[1] = "私有内存：" + arg[1] + "KB";
                    this._RAMinfos[2] = "其他内存：" + arg[2] + "KB";
                }
                Log.Debug("AndroidBaseSdk.Instance.AndroidBackRAM!=null" + (AndroidBaseSdk.Instance.AndroidBackRAM != null));
                if (AndroidBaseSdk.Instance.AndroidBackRAM != null)
                {
                    AndroidBaseSdk.Instance.AndroidBackRAM(this._RAMinfos);
                }
                return;
            }
        }
        return;
    }


    void AppLocationInfo(string info)
    {
        Log.Debug("AppLocationInfo" + info);
        // Null or empty input returns without calling back.
        if (string.IsNullOrEmpty(info))
        {
            return;
        }
        string[] arg = info.Split('#');
        // At least two '#' fields are needed, for example 31.2#121.5; with fewer fields no
        // callback is made. float.Parse throws on text that is not a number.
        if (arg.Length > 1)
        {
            this._locationinfos[0] = float.Parse(arg[0]);
            this._locationinfos[1] = float.Parse(arg[1]);
            if (AndroidBaseSdk.Instance.AndroidBackLocation != null)
            {
                AndroidBaseSdk.Instance.AndroidBackLocation(this._locationinfos);
            }
        }
    }

    void Android_UpdatePhotoSuccess(string param)
    {
        Log.Debug("Android_UpdatePhotoSuccess() param=" + param);
    }
    void Android_UpdatePhotoFaild(string param)
    {
        Log.Debug("Android_UpdatePhotoFaild() param=" + param);
    }
    /// <summary>
    /// 输入框输入成功后返回的回调
    /// </summary>
    /// <param name="text"></param>
    void Android_KeyboardInputSuccess(string text)
    {
        Log.Debug("enter Android_KeyboardInputSuccess");

    }

    /// <summary>
    /// 获取手机拥有的分享应用的回调
    /// </summary>
    /// <param name="param">平台#平台#平台(type平台的type应用名, pack包名, cls类名, fileprovider自定义provider用)#</param>
    void Android_ShareInfosBack(string param)
    {
        Log.Debug(string.Format("Android_ShareInfosBack() param={0}", param));
    }

    /// <summary>
    /// 获取二维码的回调
    /// </summary>
    /// <param name="param">图片保存地址(为空则没保存成功)</param>
    void Android_ShareInfosQrCodeBack(string param)
    {
        Log.Debug(string.Format("Android_ShareInfosQrCodeBack() param={0}", param));
    }

    /// <summary>
    /// 分享指定平台的回调
    /// </summary>
    /// <param name="param">平台(所有参数中平台名字)#分享图片地址(为空则没保存成功)#type(分享的应用type)#packname#cls(分享应用的mf或激活类)#</param>
    void Android_SharePlatformsBack(string param)
    {
        Log.Debug(string.Format("Android_SharePlatformsBack() param={0}", param));
    }

    /// <summary>
    /// 分享
    /// </summary>
    /// <param name="param">0分享失败(代码原因), 1分享成功, 2取消分享</param>
    void Android_ShareBack(string param)
    {
        Log.Debug(string.Format("Android_ShareBack() param={0}", param));
        switch (param)
        {
            case "0":
                break;
            case "1":
                break;
            case "2":
                break;
        }
    }


    void Android_NoFunCallback(string param)
    {
    }
    #endregion
}
