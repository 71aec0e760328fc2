/// <summary>
/// Registers handlers for four guide server replies and sends two guide requests. A new guide id is
/// stored in GuideDataManager for GuideManager to pick up, except that id 1 is dropped for a new
/// role. TosGuideFinish clears that id before telling the server the guide is done. The full
/// key/value table replaces GuideDataManager's records, while each successful store reply updates a
/// single key. A value sent with TosGuideStore therefore changes the local record only after the
/// server confirms it.
/// </summary>
public class GuideModel:BaseModel<GuideModel>
{
	
	protected override void InitTocHandle()
	{
        AddTocHandle(typeof(Client.m_guide_finish_toc), TocGuideFinish);
        AddTocHandle(typeof(Client.m_guide_new_id_toc),TocGuideNewId);
        AddTocHandle(typeof(Client.m_guide_store_toc),TocGuideStore);
        AddTocHandle(typeof(Client.m_guide_client_value_toc), TocGuideClientValue);
	}

    #region guide finish

    public void TosGuideFinish()
    {
        Singleton<GuideDataManager>.Instance.NewGuideId = 0;
        Client.m_guide_finish_tos req = new Client.m_guide_finish_tos();
        SendTos(req);
    }

    private void TocGuideFinish(object obj)
    {
        Client.m_guide_finish_toc msg = obj as Client.m_guide_finish_toc;
        if (msg.succ)
        {
        }
    }

    #endregion

    private void TocGuideNewId(object obj)
    {
        Client.m_guide_new_id_toc msg = obj as Client.m_guide_new_id_toc;
        if (Singleton<LoginManager>.Instance.IsNewRole && msg.guide_id == 1)
            return;
        Singleton<GuideDataManager>.Instance.NewGuideId = msg.guide_id;
    }

    #region guide key

    public void TosGuideStore(int id,int val)
    {
        Client.m_guide_store_tos req = new Client.m_guide_store_tos();
        req.key = id;
        req.value = val;
        SendTos(req);
    }

    private void TocGuideStore(object obj)
    {
        Client.m_guide_store_toc msg = obj as Client.m_guide_store_toc;
        if (msg.succ)
        {
            Singleton<GuideDataManager>.Instance.SetDuideRecDic(msg.key,msg.value);
        }
    }

    #endregion

    #region key table

    private void TocGuideClientValue(object obj)
    {
        Client.m_guide_client_value_toc msg = obj as Client.m_guide_client_value_toc;
        Singleton<GuideDataManager>.Instance.InitGuideRecDic(msg.list);
    }

    #endregion
}
