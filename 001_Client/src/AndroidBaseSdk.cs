/*
 * Base for the Android SDK bridges. It binds once to the current Unity activity and sends Java
 * method calls through AndroidCall. Subclasses override CallSDKFun, and the public fields hold the
 * IsActive gate and the reply delegates that AndroidActionHandler reads.
 */
using UnityEngine;
using System;

/// <summary>
/// 安卓Flynet基类
/// </summary>
public class AndroidBaseSdk : BaseSdk<AndroidBaseSdk>
{
    public bool IsActive = false;

    public bool IsWaitForAndroid=false;
    public Action<object> AndroidBack;
    public Action<object> AndroidBackRAM;
    public Action<object> AndroidBackLocation;

    protected AndroidJavaObject platformAndroidObject;

    public virtual void CallSDKFun(string funName, string param = null)
    {
        switch (funName)
        {
            case "PlatformLogin": break;
            case "PlatformLogout": break;
            case "PlatforPay": break;
            case "RoleLog": break;
        }

    }

    public virtual void InitSDK()
    {
        // Binding and the two startup calls happen only on the first InitSDK; later calls do
        // nothing.
        if (platformAndroidObject == null)
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            platformAndroidObject = jc.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidCall("platformLogOpenGame", PlatformPlugin.LogLev.ToString());
            AndroidCall("InintLang", "DiaExitTitle;退出#");
        }
    }

    public void AndroidCall(string className,string param)
    {
        // Any exception is logged and swallowed, including the NullReferenceException raised
        // before InitSDK has bound the activity, so callers of AndroidCall never see a failed
        // call.
        try
        {
            if (param == null)
            {
                platformAndroidObject.Call(className);
            }
            else
            {
                platformAndroidObject.Call(className, param);
            }
        }
        catch (Exception e)
        {
            Log.Debug("AndroidCall # " + e.ToString());
        }
        
    }
}
