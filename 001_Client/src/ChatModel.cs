/*
 * Registers a handler for the system-message toc. It drops messages whose language config lists
 * the current agency type in langFilterList, and forwards the rest with their type to
 * ChatDataManager.
 */
using Client;

public class ChatModel : BaseModel<ChatModel> {

    protected override void InitTocHandle() {
        AddTocHandle(typeof(m_chat_sys_msg_toc), TocSysMsg);
    }

    //系统广播
    private void TocSysMsg(object obj) {
        var msg = obj as m_chat_sys_msg_toc;

        ConfigLangTxt cfg = Lang.GetConfigLang(msg.msg.id);
        if(cfg!=null && cfg.langFilterList.Contains((int)AgencyManager.AgencyType)) {
            return;
        }
        Singleton<ChatDataManager>.Instance.ReciveSysMsg(msg.msg_type, msg.msg);
    }
}
