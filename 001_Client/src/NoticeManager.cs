/*
 * Schedules local notifications on Android by packing every notice config into one string and
 * passing it to a StartNotice method on the current Unity activity through JNI. InitNotice must
 * run first, because it creates the Java handles and loads the configs that SetNotice and
 * SetDelayNotice use.
 */
using UnityEngine;
using System.Text;

public class NoticeManager : Singleton<NoticeManager>
{
    private ConfigNotice[] _noticeArray;
    private bool Inited = false;
    AndroidJavaClass jc;
    AndroidJavaObject jo;
    public void InitNotice()
    {
        // Inited is set only after a successful send, so an empty config leaves it false and a
        // later call tries again.
        if (Inited)
        {
            return; 
        }
         jc= new AndroidJavaClass("com.unity3d.player.UnityPlayer");
         jo=jc.GetStatic<AndroidJavaObject>("currentActivity");
        _noticeArray = Singleton<ConfigManager>.Instance.GetAllConfig<ConfigNotice>();
        if (_noticeArray == null || _noticeArray.Length<1)
        {
            Log.Debug("_noticeArray 数据为空");
            return;
        }
       
        SetNotice();
        Inited = true;
    }

    public void SetNotice()
    {
        SetAndroidNotice();
    }

    private void SetAndroidNotice()
    {
        int counts = _noticeArray.Length;
        ConfigNotice tempConfigNotice;
        StringBuilder builder = new StringBuilder();
        for (int i = 0; i < counts; i++)
        {
            tempConfigNotice = _noticeArray[i];
            // Fields are joined by '@' and each notice ends with '#'. The last '#' is removed
            // below, so two notices give "1@...#2@...".
            builder.AppendFormat("{0}@{1}@{2}@{3}@{4}@{5}@{6}@{7}@{8}#", tempConfigNotice.id, tempConfigNotice.Type,
                tempConfigNotice.Title, tempConfigNotice.Content, tempConfigNotice.Month, tempConfigNotice.Day,
                tempConfigNotice.Hour, tempConfigNotice.Min,tempConfigNotice.IsActive);

        }
        builder.Remove(builder.Length - 1,1);

        string datas = builder.ToString();
        jo.Call("StartNotice", datas);
        Log.Debug("##jo.Call StartNotice() " + datas);
    }

    /// <summary>
    /// 设置延迟通知 从进入后台开始计时
    /// </summary>
    /// <param name="second">设置推送延迟通知时间长短(秒)</param>
    public void SetDelayNotice(int second)
    {
        // Without a prior InitNotice there is no activity handle, and the call does nothing.
        if (jo == null)
            return;
        jo.Call("SetDelayNotice", second);
        Log.Debug("##SetDelayNotice =" + second);
    }
}
