/*
 * Reports client events and errors to remote endpoints as HTTP GET requests built from the static
 * account, server and device fields, which must be filled in before sending. Errors are sent once
 * per distinct message text. Unity log output can be routed through OnLogCallback, which applies a
 * small per-type quota and unregisters itself after six reports.
 */
using System;
using System.IO;
using UnityEngine;
public static class RecordMsg
{
    public static string Record_Url;
	public static string account = string.Empty;
	public static string suid = string.Empty;
    public static string deviceUniqueIdentifier;
    public static int selectServerId;
    public static bool isNewRegister = false;
    public static string Newcomer_Url;
    public static long RoleId;
    public static string Os;
    public static string OsVersion;
    public static string NetWork;
    public static string Screen;
    public static string DeviceType;
    public static int pingtaiType = 1;

    public static string device_type = string.Empty;
    /// <summary>
    /// 以错误日志内容为key，记录收集进度，
    /// 防重发
    /// </summary>
    private static System.Collections.Generic.Dictionary<string, int> recordDic = new System.Collections.Generic.Dictionary<string, int>();
    /// <summary>
    /// Remaining reports per Unity LogType, indexed by enum value: Error and Exception get 3 each,
    /// while Assert, Warning and Log get none.
    /// </summary>
    private static int[] restSysLogCount = new int[] { 3, 0,0,0,3 };
    public static void Record(RecordType type, string recordMsg = "")
    {
        // Sends only while isNewRegister is set; otherwise the call is dropped.
        if (isNewRegister)
        {
            Send(type, recordMsg);
        }
    }

    public static void Error(RecordType type, string recordMsg)
    {
        // Deduplication lasts for the process lifetime: the same text is sent at most once, and
        // empty text is never sent.
        if (!string.IsNullOrEmpty(recordMsg) && !recordDic.ContainsKey(recordMsg))
        {
            recordDic.Add(recordMsg, 1);
            Send(type, recordMsg);
        }
    }

    public static void Exception(RecordType type, string stackTrace, string msg)
    {
        string str = string.Format("Message:{0} Stack:{1}", msg, stackTrace);
        Error(type, str);
    }
    /// <summary>
    /// 内部真正的发送函数 
    /// </summary>
    /// <param name="type"></param>
    /// <param name="recordMsg"></param>
    private static void Send(RecordType type, string recordMsg)
    {
        string str = Record_Url + "?account_name=" + account + "&suid=" + suid;
        str += "&server_id=" + RecordMsg.selectServerId + "&error_type=" + (int)type + "&pingtai_type=" + RecordMsg.pingtaiType;
        str += "&device_id=" + deviceUniqueIdentifier + "&device_type=" + device_type;
        // The message is escaped on its own, so "&", "=" or "#" in it stay part of error_msg.
        str = Uri.EscapeUriString(str) + "&error_msg=" + Uri.EscapeDataString(recordMsg);
        // The request is started and not kept, so its response and errors are never read.
        new WWW(str);

    }

    private static int _logIndex = 0;
    private static string logPath = Path.Combine(Util.GetPersistentDataPath, "innerLog.txt");
    /// <summary>
    /// 记录发生的错误日志
    /// </summary>
    /// <param name="condition"></param>
    /// <param name="stackTrace"></param>
    /// <param name="type"></param>
    public static void OnLogCallback(string condition, string stackTrace, LogType type)
    {
        // In the editor every log is written to innerLog.txt before the quota check, so the file
        // also gets entries that are not reported.
        if (Application.isEditor)
        {
            string msg = string.Format("[{0}],[{1}],{2},{3}", Singleton<Global>.Instance.account, type, condition, stackTrace);
            WriteLogCallback(msg);
        }
        if (restSysLogCount[(int)type] <= 0)
        {
            return;
        }
        restSysLogCount[(int) type]--;
        _logIndex++;

        string str = string.Format("Type:{0} Cond:{1} Stack:{2}", type, condition, stackTrace);
        if (GameDefine.isShowLog)
        {
            Log.Debug(str);
        }

        Error(RecordType.SystemLog, str);
        // With at most 3 errors and 3 exceptions allowed, the sixth report exhausts both quotas,
        // so the callback is removed; this also ends the editor file logging.
        if (_logIndex >= 6)//Log 蹦过就不注册其他的
        {
            MainControl.Instance.RemoveLogCallback();
        }
    }

    private static void WriteLogCallback(string context)
    {
        // The file is created empty first if missing, then the line is appended with a CRLF
        // ending.
        if (!File.Exists(logPath))
        {
            File.CreateText(logPath).Dispose();
        }
        if (File.Exists(logPath))
        {
            File.AppendAllText(logPath, context + "\r\n");
        }
    }

    public static void SendNew(int eventid)
    {
        // Non-positive event ids are ignored.
        if (eventid <= 0)
        {
            return;
        }
        string str = Newcomer_Url + "?account_name=" + account;
        str += "&role_id=" + RoleId + "&platform=" + Singleton<Global>.Instance.agentID + "&did=" + deviceUniqueIdentifier;
        str += "&game_version=" + FirstUtil.OutVersion + "&os=" + Os + "&os_version=" + OsVersion;
        str += "&device=" + SystemInfo.deviceModel + "&device_type=" + DeviceType + "&screen=" + Screen;
        str += "&nm=" + NetWork;
        str += "&event_id=" + eventid;
        // Unlike Send, the whole URL is escaped in one pass, so field values are not escaped as
        // data.
        str = Uri.EscapeUriString(str);
        new WWW(str);

    }
}
