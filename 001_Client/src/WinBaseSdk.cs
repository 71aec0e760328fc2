/*
 * Windows SDK base with an IsActive flag and virtual CallSDKFun and InitSDK methods that do
 * nothing unless overridden.
 */
using UnityEngine;

public class WinBaseSdk : BaseSdk<WinBaseSdk>
{
    public bool IsActive = false;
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
