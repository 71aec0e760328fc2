/*
 * Declares the iOS SDK base, which holds an activation flag and app credential strings, and a
 * Windows PC SDK built on WinBaseSdk. The PC SDK acts on two command names. "PlatforPay" turns
 * comma-separated values into a payment page URL and opens it. "StartTalk" arms a flag so that the
 * next native RecognizeOver callback is turned into a string and broadcast as two events.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;

public class IosBaseSdk: BaseSdk<IosBaseSdk>
{
    public bool IsActive = false;

    protected string AppId = string.Empty;

    protected string AppKey = string.Empty;

    protected string clientId4399 = string.Empty;

    protected string clientKey4399 = string.Empty;
    protected string PlatformId = "0";
    /// <summary>
    /// Static, so every IosBaseSdk subclass shares one receiver name.
    /// </summary>
    public static string CallBackReceiver = "MainController";
}

public class IosSdk4399 : IosBaseSdk
{
    static bool _isSdkDebug = false;
    public bool IsInited = false;
}

/**
 * for pc win pc 
 */
public class WinPCSdk4399 : WinBaseSdk
{
    public enum enumResponseType
    {
        ResponseType_String = 0,
        ResponseType_Texture = 1,
    }

    public enum enumResponseID
    {
        ResponseID_Ready = 0,
        ResponseID_Request = 1,
    }

    public enum enumRequestID
    {
        RequestID_None = 0,
        RequestID_GetData = 1,
        RequestID_Login = 2,
        RequestID_Charge = 3,
        RequestID_Log = 4,
        RequestID_MAX = 5,
    }

    IntPtr pContext;

    public override void InitSDK()
    {
        base.InitSDK();
    }

    void PraseJson(string param)
    {

    }

    public override void CallSDKFun(string funName, string param = null)
    {
        if (GameDefine.isShowLog)
        {
            Log.Debug("CallSDKFun()" + funName + " param=" + param);
        }
        switch (funName)
        {
            case "StartTalk":
                // Only arms the flag; RecognizeOver does the work when the native side reports a
                // result.
                _toRec = true;
                break;
            case "PlatforPay":
                Log.Debug("PlatforPay param=" + param);
                // Param must hold at least five comma-separated values in URL order: game name,
                // server, uid, money, callback. For example, "g,s1,42,100,cb" fills all five
                // placeholders; fewer values throw IndexOutOfRangeException, and a null param
                // throws NullReferenceException.
                string[] data = param.Split(',');
                string url = "http://pay.4399.com/?gamename={0}&gameserver={1}&uid={2}&gamemoney={3}&call_back={4}&device_type=pc";
                url = string.Format(url, data[0], data[1], data[2], data[3], data[4]);
                Application.OpenURL(url);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 微端测试代码
    /// </summary>
    public void TestFun()
    {
    }

    bool _toRec = false;

    public void RecognizeOver(IntPtr buf, int size)
    {
        Log.Debug("RecognizeOver()");
        // Callbacks are dropped unless StartTalk set the flag. It is cleared before processing, so
        // only the first callback after arming is handled.
        if (!_toRec)
        {
            return;
        }
        _toRec = false;
        // Reads UTF-16 text up to the null terminator; size is only logged, not used to bound the
        // read.
        string str = Marshal.PtrToStringUni(buf);
        Log.Debug("str=" + str + "#size=" + size);
        // The same text goes out first as the talk result and then as the end-of-talk notice.
        EventManager.Send(EventIdx.IflytekTalkCallBack, str);
        EventManager.Send(EventIdx.IflytekEndTalk, str);
    }
}
