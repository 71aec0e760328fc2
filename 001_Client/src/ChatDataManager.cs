/*
 * Queues system broadcast messages for the main UI. ReciveSysMsg appends broadcast-channel
 * messages and notifies PanelMainUI when it is active, and GetBroadCastMsg hands them back oldest
 * first.
 */
using System.Collections.Generic;

public class ChatDataManager : Singleton<ChatDataManager> {
    public List<Client.p_msg> SystemBroadCastList = new List<Client.p_msg>();

    /// <summary>
    /// Message types other than broadCast are dropped.
    /// </summary>
    public void ReciveSysMsg(int type, Client.p_msg msg) {
        switch (type) {
            //broad cast
            case ChatChannelEnum.broadCast:
                SystemBroadCastList.Add(msg);
                if (PanelMainUI.Active) {
                    PanelMainUI.Instance.BroadCast();
                }
                break;
        }
    }

    /// <summary>
    /// Removes and returns the oldest queued message, or null when the queue is empty.
    /// </summary>
    public Client.p_msg GetBroadCastMsg() {
        Client.p_msg msg = null;
        if (SystemBroadCastList.Count > 0) {
            msg = SystemBroadCastList[0];
            SystemBroadCastList.RemoveAt(0);
        }
        return msg;
    }
}
