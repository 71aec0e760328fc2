/*
 * A web SDK base whose CallSDKFun and InitSDK do nothing, and a subclass that acts only on
 * "PlatforPay". That command opens a payment page built from five comma-separated values; every
 * other command name is ignored.
 */
using System;
using UnityEngine;

public class WebBaseSdk : BaseSdk<WebBaseSdk>
{
    public bool IsActive = false;
    /// <summary>
    /// Ignores every command name, so only overrides do anything.
    /// </summary>
    public virtual void CallSDKFun(string funName, string param = null)
    {
        switch (funName)
        {
            case "":
                break;
        }
    }
    public virtual void InitSDK()
    {
    }
}

public class WebSdk4399 : WebBaseSdk
{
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
            Log.Debug("CallSDKFun()" + funName + " param=" + param);
        switch (funName)
        {
            case "PlatforPay":
                Log.Debug("PlatforPay param=" + param);
                // Needs at least five comma-separated values, or indexing throws.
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
}
