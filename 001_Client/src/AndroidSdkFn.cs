/*
 * Once IsActive is set, sends every request to the Java method CallJavaMethod as one funName#param
 * string; for example, PlatformLogin with a null param sends PlatformLogin#.
 */
using Client;

/// <summary>
/// Flynet的实现类
/// </summary>
public class AndroidSdkFn : AndroidBaseSdk
{
    public override void InitSDK()
    {
        base.InitSDK();
    }

    public override void CallSDKFun(string funName, string param = null)
    {
        if (!IsActive)
        {
            Log.Debug("### IsActive=" + IsActive);
            return;
        }

        if (GameDefine.isShowLog)
            Log.Debug(string.Format("CallSDKFun={0} param={1}", funName, param));

        base.AndroidCall("CallJavaMethod", string.Format("{0}#{1}",funName,param));
    }
}
