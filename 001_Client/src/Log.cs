using System;

/// <summary>
/// The game's log. Debug lines are printed only when gameDefine's isShowLog is on; warnings,
/// errors and exceptions always.
/// </summary>
public static class Log
{
    public static void Debug(object message, UnityEngine.Object context = null)
    {
        if (GameDefine.isShowLog)
        {
            UnityEngine.Debug.Log(message, context);
        }
    }

    public static void Warn(object message)
    {
        UnityEngine.Debug.LogWarning(message);
    }

    public static void Error(object message)
    {
        UnityEngine.Debug.LogError(message);
    }

    public static void Exception(Exception e)
    {
        UnityEngine.Debug.LogException(e);
    }
}
