/// <summary>
/// Handles the network protocol for match rooms and stage fights. InitTocHandle binds each server
/// message type to a handler, and the Tos methods build and send requests. Room messages flow into
/// SingleMatchDataManager and the single-match panel. Fight messages drive StageSceneManager
/// through loading, countdown, run, finish and result. Rank and stage-info replies are passed to
/// whichever panel is active.
/// </summary>
public class SingleMatchModel : BaseModel<SingleMatchModel>
{
    /// <summary>
    /// Each handler receives the message as object and casts it back to the type it was registered
    /// under here, so a type and its handler must match.
    /// </summary>
    protected override void InitTocHandle()
    {
        AddTocHandle(typeof(Client.m_room_join_toc), TocRoomJoin);
        AddTocHandle(typeof(Client.m_room_leave_toc), TocRoomLeave);
        AddTocHandle(typeof(Client.m_room_update_role_in_toc), TocRoomRoleIn);
        AddTocHandle(typeof(Client.m_room_update_role_out_toc), TocRoomRoleOut);
        AddTocHandle(typeof(Client.m_room_emoji_toc), TocRoomEmoji);
        AddTocHandle(typeof(Client.m_fight_start_toc), TocFightStart);
        AddTocHandle(typeof(Client.m_fight_load_toc), TocFightLoad);
        AddTocHandle(typeof(Client.m_fight_ready_toc), TocFightReady);
        AddTocHandle(typeof(Client.m_fight_op_toc), TocFightOption);
        AddTocHandle(typeof(Client.m_fight_finish_toc), TocFightFinish);
        AddTocHandle(typeof(Client.m_fight_finish_countdown_toc), TocFinishCountdown);
        AddTocHandle(typeof(Client.m_fight_error_toc), TocFightError);
        AddTocHandle(typeof(Client.m_fight_go_toc), TocFightGo);
        AddTocHandle(typeof(Client.m_room_competition_result_toc), TocMompetitionResult);
        AddTocHandle(typeof(Client.m_stage_single_fight_toc), TocStageSingleFight);
        AddTocHandle(typeof(Client.m_rank_today_toc), TocTodayRank);
        AddTocHandle(typeof(Client.m_room_match_result_toc), TocMatchResult);
        AddTocHandle(typeof(Client.m_room_ready_toc), TocRoomReady);
        AddTocHandle(typeof(Client.m_stage_star_fight_toc), TocStarFight);
        AddTocHandle(typeof(Client.m_stage_star_fight_result_toc), TocStarFightResult);
        AddTocHandle(typeof(Client.m_stage_info_toc), TocStageResult);
        AddTocHandle(typeof(Client.m_stage_guide_fight_toc), TocStageGuideFight);
    }

    public void TosRoomJoin()
    {
        Client.m_room_join_tos tos = new Client.m_room_join_tos();
        SendTos(tos);
    }

    /// <summary>
    /// Only a successful join switches the main UI into its matching state; a failed reply changes
    /// nothing.
    /// </summary>
    void TocRoomJoin(object obj)
    {
        Client.m_room_join_toc toc = (Client.m_room_join_toc)obj;
        if (toc.succ)
        {
            if (SingletonMonoBehaviour<PanelMainUI>.Active)
            {
                SingletonMonoBehaviour<PanelMainUI>.Instance.ShowMatchUi(true);
            }
        }
    }

    public void TosRoomLeave()
    {
        Client.m_room_leave_tos tos = new Client.m_room_leave_tos();
        SendTos(tos);
    }

    void TocRoomLeave(object obj)
    {
        Client.m_room_leave_toc toc = (Client.m_room_leave_toc)obj;
        if (toc.succ)
        {
            if (SingletonMonoBehaviour<PanelSingleMatch>.Active)
            {
                SingletonMonoBehaviour<PanelSingleMatch>.Instance.ClosePanel();
            }
        }
    }

    /// <summary>
    /// Joins and leaves are forwarded to SingleMatchDataManager, which updates RoomRolesInfo and
    /// then the panel if it is active.
    /// </summary>
    void TocRoomRoleIn(object obj)
    {
        Client.m_room_update_role_in_toc toc = (Client.m_room_update_role_in_toc)obj;
        Singleton<SingleMatchDataManager>.Instance.RoomAddRole(toc.role);
    }

    void TocRoomRoleOut(object obj)
    {
        Client.m_room_update_role_out_toc toc = (Client.m_room_update_role_out_toc)obj;
        Singleton<SingleMatchDataManager>.Instance.RoomDelRole(toc.role_id);
    }

    public void TosRoomEmoji()
    {
        Client.m_room_emoji_tos tos = new Client.m_room_emoji_tos();
        SendTos(tos);
    }

    void TocRoomEmoji(object obj)
    {
        Client.m_room_emoji_toc toc = (Client.m_room_emoji_toc)obj;
        if (toc.succ)
        {

        }
    }

    public void TosStarFight(int stageId)
    {
        Client.m_stage_star_fight_tos tos = new Client.m_stage_star_fight_tos();
        tos.map_id = stageId;
        SendTos(tos);
    }

    void TocStarFight(object obj)
    {
        Client.m_stage_star_fight_toc toc = (Client.m_stage_star_fight_toc)obj;
        if (toc.succ)
        {
             
        }
    }

    /// <summary>
    /// minSecond is sent as the finish time together with the map id.
    /// </summary>
    public void TosSingleFinish(int mapId, int minSecond)
    {
        Client.m_fight_single_finish_tos tos = new Client.m_fight_single_finish_tos();
        tos.map_id = mapId;
        tos.time = minSecond;
        SendTos(tos);
    }

    /// <summary>
    /// The result is stored in StageDatamanager first, and only then is StageSceneManager asked to
    /// show the star result panel, if the scene exists.
    /// </summary>
    void TocStarFightResult(object obj)
    {
        Client.m_stage_star_fight_result_toc toc = (Client.m_stage_star_fight_result_toc)obj;
        Singleton<StageDatamanager>.Instance.StarStageResult = toc;
        if (SingletonMonoBehaviour<StageSceneManager>.Exists)
        {
            SingletonMonoBehaviour<StageSceneManager>.Instance.ShowStarResultPanel();
        }
    }

    void TocFightStart(object obj)
    {
        Client.m_fight_start_toc toc = (Client.m_fight_start_toc)obj;
        if (toc.succ)
        {
            // A star-stage restart consumes the flag and skips both the loading panel and
            // FightStart. Otherwise the loading panel is shown, and FightStart runs 0.1 seconds
            // later with the captured toc, after checking again that the stage scene still exists.
            if (Singleton<SingleMatchDataManager>.Instance.IsStarStageRestart)
            {
                Singleton<SingleMatchDataManager>.Instance.IsStarStageRestart = false;
            }
            else 
            {
                SingletonMonoBehaviour<UILayerManager>.Instance.ShowLoadingPanel();
                SingletonMonoBehaviour<TimerManager>.Instance.SetTimeOut((fun) => 
                {
                    if (SingletonMonoBehaviour<StageSceneManager>.Exists)
                    {
                        SingletonMonoBehaviour<StageSceneManager>.Instance.FightStart(toc);
                    }
                }, 0.1f);

            }
        }
    }

    public void TosFightLoad()
    {
        Client.m_fight_load_tos tos = new Client.m_fight_load_tos();
        SendTos(tos);
    }

    void TocFightLoad(object obj)
    {
        Client.m_fight_load_toc toc = (Client.m_fight_load_toc)obj;
        Log.Debug("Load OK. " + toc.role_id);
    }

    /// <summary>
    /// toc.time is handed to StartCountDown; the separate go message later starts the run through
    /// StartRun.
    /// </summary>
    void TocFightReady(object obj)
    {
        Client.m_fight_ready_toc toc = (Client.m_fight_ready_toc)obj;
        if (toc.succ)
        {
            if (SingletonMonoBehaviour<StageSceneManager>.Exists)
            {
                SingletonMonoBehaviour<StageSceneManager>.Instance.StartCountDown(toc.time);
            }
        }
    }

    void TocFightGo(object obj)
    {
        Client.m_fight_go_toc toc = (Client.m_fight_go_toc)obj;
        if (toc.succ)
        {
            if (SingletonMonoBehaviour<StageSceneManager>.Exists)
            {
                SingletonMonoBehaviour<StageSceneManager>.Instance.StartRun();
            }
        }
    }

    /// <summary>
    /// The operation bytes are sent unchanged; incoming ones are decoded by
    /// StageSceneManager.ReadOnsBytes in TocFightOption.
    /// </summary>
    public void TosFightOption(byte[] bytes)
    {
        Client.m_fight_op_tos tos = new Client.m_fight_op_tos();
        tos.op = bytes;
        SendTos(tos);
    }

    void TocFightOption(object obj)
    {
        Client.m_fight_op_toc toc = (Client.m_fight_op_toc)obj;
        if (!SingletonMonoBehaviour<StageSceneManager>.Exists)
        {
            return;
        }
        // The decoded operation is passed to ReciveOption together with toc.index; replies that
        // arrive with no stage scene are dropped.
        SingletonMonoBehaviour<StageSceneManager>.Instance.ReciveOption(toc.index, SingletonMonoBehaviour<StageSceneManager>.Instance.ReadOnsBytes(toc.op));
    }

    public void TosFightFinish(int minSecond)
    {
        Client.m_fight_finish_tos tos = new Client.m_fight_finish_tos();
        tos.time = minSecond;
        SendTos(tos);
    }

    /// <summary>
    /// No succ field is checked here; the finished role id is recorded whenever the stage panel
    /// exists.
    /// </summary>
    void TocFightFinish(object obj)
    {
        Client.m_fight_finish_toc toc = (Client.m_fight_finish_toc)obj;
        if (SingletonMonoBehaviour<PanelStage>.Exists)
        {
            SingletonMonoBehaviour<PanelStage>.Instance.AddHasFinishRoleID(toc.role_id);
        }
    }

    void TocFinishCountdown(object obj)
    {
        Client.m_fight_finish_countdown_toc toc = (Client.m_fight_finish_countdown_toc)obj;
        if (SingletonMonoBehaviour<StageSceneManager>.Exists)
        {
            SingletonMonoBehaviour<StageSceneManager>.Instance.FinishCountdown(toc.time);
        }
    }

    /// <summary>
    /// Public so SingleMatchDataManager.OnFirstMatchOver can send a result built on the client
    /// through the same path as the server message.
    /// </summary>
    public void TocMompetitionResult(object obj)
    {
        Client.m_room_competition_result_toc toc = (Client.m_room_competition_result_toc)obj;
        


        if(SingletonMonoBehaviour<PanelStage>.Active)
        {
            SingletonMonoBehaviour<PanelStage>.Instance.SetRanksDisshow();
        }
        if (SingletonMonoBehaviour<StageSceneManager>.Exists)
        {
            // The result is stored with IsGameFinishShowCount set, and player movement stops
            // before the delayed effect runs.
            SingletonMonoBehaviour<StageSceneManager>.Instance.CompetitionResult = toc;
            SingletonMonoBehaviour<StageSceneManager>.Instance.IsGameFinishShowCount = true;
            SingletonMonoBehaviour<StageSceneManager>.Instance.StopPlayerMove();

            // After 1.5 seconds the game-state effect is removed and TriggerShowCamAnim is called
            // with -1.
            SingletonMonoBehaviour<StageEffectManager>.Instance.StartCoroutine(
                SingletonMonoBehaviour<StageEffectManager>.Instance.DelayToDo(1.5f,() => 
            {
                SingletonMonoBehaviour<StageEffectManager>.Instance.DisShowGameStateEffect("Prefab/Effect/fx_daoshu10");
                SingletonMonoBehaviour<StageSceneManager>.Instance.TriggerShowCamAnim(-1);
            }));
        }
    }

    public void TosStageSingleFight(int mapid)
    {
        Client.m_stage_single_fight_tos tos = new Client.m_stage_single_fight_tos();
        tos.map_id = mapid;
        SendTos(tos);
    }

    void TocStageSingleFight(object obj)
    {
        Client.m_stage_single_fight_toc toc = (Client.m_stage_single_fight_toc)obj;
        if (toc.succ)
        {
            
        }
    }

    public void TosTodayRank(int mapId)
    {
        Client.m_rank_today_tos tos = new Client.m_rank_today_tos();
        tos.map_id = mapId;
        SendTos(tos);
    }
    /// <summary>
    /// PanelStageOver takes precedence. The star-stage panel gets the list only when the first is
    /// not active, and a reply with neither panel active is dropped.
    /// </summary>
    void TocTodayRank(object obj)
    {
        Client.m_rank_today_toc toc = (Client.m_rank_today_toc)obj;
        if (toc.succ)
        {
            if (SingletonMonoBehaviour<PanelStageOver>.Active)
            {
                SingletonMonoBehaviour<PanelStageOver>.Instance.SetRankData(toc.role_list);
            }
            else if (SingletonMonoBehaviour<PanelStarStageOver>.Active)
            {
                SingletonMonoBehaviour<PanelStarStageOver>.Instance.SetRankData(toc.role_list);
            }
        }
    }

    /// <summary>
    /// ReadyRoles is cleared before OnRoomInfoBack may open the match panel, so ready ids kept by
    /// TocRoomReady for an earlier room do not carry over.
    /// </summary>
    void TocMatchResult(object obj)
    {
        Client.m_room_match_result_toc toc = (Client.m_room_match_result_toc)obj;
        if (SingletonMonoBehaviour<PanelMainUI>.Active)
        {
            SingletonMonoBehaviour<PanelMainUI>.Instance.ShowMatchUi(false);
        }

        Singleton<StageDatamanager>.Instance.ReadyRoles.Clear();

        Singleton<SingleMatchDataManager>.Instance.OnRoomInfoBack(toc.role_list);

    }

    ///比赛房间中发送准备的协议
    public void TosRoomReady()
    {
        Client.m_room_ready_tos tos = new Client.m_room_ready_tos();
        SendTos(tos);
    }
    /// <summary>
    /// With the match panel open, the ready mark is shown at once; otherwise the role id is kept in
    /// StageDatamanager.ReadyRoles.
    /// </summary>
    void TocRoomReady(object obj)
    {
        Client.m_room_ready_toc toc = (Client.m_room_ready_toc)obj;
        if (toc.succ)
        {
            if (SingletonMonoBehaviour<PanelSingleMatch>.Active)
            {
                SingletonMonoBehaviour<PanelSingleMatch>.Instance.RoleReady(toc.role_id);
            }
            else 
            {
                Singleton<StageDatamanager>.Instance.ReadyRoles.Add(toc.role_id);
            }
        }

    }

    /// <summary>
    /// Only a warning is logged; no fight or UI state is changed.
    /// </summary>
    private void TocFightError(object obj)
    {
        Client.m_fight_error_toc toc = (Client.m_fight_error_toc)obj;
        Log.Warn("Fight_error");
    }


    public void TosStageInfo()
    {
        Client.m_stage_info_tos tos = new Client.m_stage_info_tos();
        SendTos(tos);
    }
    /// <summary>
    /// Star-stage info is stored before the info panel refreshes, since the panel's SetData takes
    /// no arguments.
    /// </summary>
    void TocStageResult(object obj)
    {
        Client.m_stage_info_toc toc = (Client.m_stage_info_toc)obj;
        Singleton<StageDatamanager>.Instance.SetStarStageInfo(toc);
        if (SingletonMonoBehaviour<PanelStageInfo>.Active)
        {
            SingletonMonoBehaviour<PanelStageInfo>.Instance.SetData();
        }
    }

    /// <summary>
    /// Guide-stage fights skip the room messages: the match UI is hidden and SingleMatchDataManager
    /// builds the room from toc.players.
    /// </summary>
    void TocStageGuideFight(object obj)
    {
        Client.m_stage_guide_fight_toc toc = (Client.m_stage_guide_fight_toc)obj;
        if (SingletonMonoBehaviour<PanelMainUI>.Active)
        {
            SingletonMonoBehaviour<PanelMainUI>.Instance.ShowMatchUi(false);
        }
        
        Singleton<SingleMatchDataManager>.Instance.OnFirstMatchStart(toc.players, toc.map_id);
    }
}
