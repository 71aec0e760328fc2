/*
 * Keeps the client-side list of the other players in the current match room and keeps the
 * single-match panel in step with it. Room snapshots, joins and leaves update RoomRolesInfo, then
 * refresh the panel if it is active, or open it for a fresh room. The guide-stage match is run
 * without server room data. OnFirstMatchStart turns the p_player list into room entries, and
 * OnFirstMatchOver later builds a competition result on the client. OnFirstMatchStart must run
 * before OnFirstMatchOver, which reads FirstMatchStageId and FirstMatchPlayers.
 */
using System.Collections.Generic;

public class SingleMatchDataManager : Singleton<SingleMatchDataManager>
{
    /// <summary>
    /// After a full refresh from OnRoomInfoBack or OnFirstMatchStart, this list holds no entry with
    /// the local Global.role_id.
    /// </summary>
    public List<Client.p_room_role_info> RoomRolesInfo = new List<Client.p_room_role_info>();

    public bool IsStarStageRestart = false;     //是否是术业专攻重来

    /// <summary>
    /// Set by OnFirstMatchStart and cleared at the start of OnFirstMatchOver.
    /// </summary>
    public bool IsFirstMatch = false;
    public int FirstMatchStageId;
    public Client.p_player[] FirstMatchPlayers;

    public void OnRoomInfoBack(Client.p_room_role_info[] roleInfos)
    {
        RoomRolesInfo.Clear();

        //房间的角色数据中，必须要剔除自己，自己排在第一。
        int len = roleInfos.Length;
        for (int i = 0; i < len; i++)
        {
            if (roleInfos[i].role_id != Singleton<Global>.Instance.role_id)
            {
                RoomRolesInfo.Add(roleInfos[i]);
            }
        }

        // An open panel is rebuilt from RoomRolesInfo through SetRoles; otherwise the panel is
        // opened and will find the list already filled.
        if (SingletonMonoBehaviour<PanelSingleMatch>.Active)
        {
            SingletonMonoBehaviour<PanelSingleMatch>.Instance.SetRoles();
        }
        else 
        {
            SingletonMonoBehaviour<UILayerManager>.Instance.OpenPanel("Panel_SingleMatch", false);
        }
    }

    /// <summary>
    /// 引导关的匹配开始
    /// </summary>
    /// <param name="players"></param>
    /// <param name="mapId"></param>
    public void OnFirstMatchStart(Client.p_player[] players, int mapId)
    {
        FirstMatchStageId = mapId;
        FirstMatchPlayers = players;
        IsFirstMatch = true;

        RoomRolesInfo.Clear();

        //房间的角色数据中，必须要剔除自己，自己排在第一。
        int len = players.Length;
        for (int i = 0; i < len; i++)
        {
            if (players[i].role_id != Singleton<Global>.Instance.role_id)
            {
                // Only role id, name, hero type and level come from p_player; every guide opponent
                // gets a match count of 1 and a score of 1500.
                Client.p_room_role_info info = new Client.p_room_role_info();
                info.role_id = players[i].role_id;
                info.role_name = players[i].role_name;
                info.hero_id = players[i].hero_type;
                info.level = players[i].level;
                info.match_count = 1;
                info.score = 1500;
                RoomRolesInfo.Add(info);
            }
        }

        if (SingletonMonoBehaviour<PanelSingleMatch>.Active)
        {
            SingletonMonoBehaviour<PanelSingleMatch>.Instance.SetRoles();
        }
        else
        {
            SingletonMonoBehaviour<UILayerManager>.Instance.OpenPanel("Panel_SingleMatch", false);
        }
    }

	public void RoomAddRole(Client.p_room_role_info roleInfo)
    {
        RoomRolesInfo.Add(roleInfo);
        if (SingletonMonoBehaviour<PanelSingleMatch>.Active)
        {
            SingletonMonoBehaviour<PanelSingleMatch>.Instance.AddRole(roleInfo);
        }
    }

    public void RoomDelRole(long roleId)
    {
        int count = RoomRolesInfo.Count;
        // Only the first entry with this id is removed; the panel's DelRole is still called when
        // no entry matched.
        for (int i = 0; i < count; i++)
        {
            if (RoomRolesInfo[i].role_id == roleId)
            {
                RoomRolesInfo.RemoveAt(i);
                break;
            }
        }

        if (SingletonMonoBehaviour<PanelSingleMatch>.Active)
        {
            SingletonMonoBehaviour<PanelSingleMatch>.Instance.DelRole(roleId);
        }
    }

    /// <summary>
    /// 引导关竞技结束的结算数据
    /// </summary>
    public void OnFirstMatchOver()
    {
        IsFirstMatch = false;                     //直接关闭引导关标志

        Client.m_room_competition_result_toc result = new Client.m_room_competition_result_toc();

        result.map_id = FirstMatchStageId;
        int len = FirstMatchPlayers.Length;

        Client.p_rank_role_info[] otherPlayers = new Client.p_rank_role_info[len];
        // Stays null if the local role is not among FirstMatchPlayers, and is then sent as a null
        // today_best_role.
        Client.p_rank_role_info bestInfo = null;
        for (int i = 0; i < len; i++)
        {
            Client.p_rank_role_info info = new Client.p_rank_role_info();
            info.role_id = FirstMatchPlayers[i].role_id;
            info.role_name = FirstMatchPlayers[i].role_name;
            info.add_score = 0;
            info.best_time = 0;
            info.now_score = 1500;

            // The local player is rank 1 with StageRaceTime converted to thousandths. Another
            // player at index i gets rank i+1 and that time plus i*500 plus a random 0 to 99. For
            // example, StageRaceTime 30.5 and i = 2 give 30500 + 1000 + r.
            if (info.role_id == Singleton<Global>.Instance.role_id)
            {
                info.rank = 1;
                bestInfo = info;
                info.today_time = (int)((Singleton<StageDatamanager>.Instance.StageRaceTime) * 1000);
            }
            else 
            {
                info.rank = i + 1;
                info.today_time = (int)((Singleton<StageDatamanager>.Instance.StageRaceTime) * 1000) + i * 500 + UnityEngine.Random.Range(0,100);
            }
            
            otherPlayers[i] = info;
        }

        result.other_role = otherPlayers;
        result.today_best_role = bestInfo;
        // The built result goes through the same handler as the server's competition result, so
        // the guide stage ends along the normal match path.
        SingletonMonoBehaviour<SingleMatchModel>.Instance.TocMompetitionResult(result);
    }
}
