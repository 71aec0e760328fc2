// Stand-in for the game's server: star stages, their results and today's ranking.
using System;
using System.Collections.Generic;
using System.IO;
using Client;

namespace GameServer
{
    public partial class GameHost
    {
        private StarTable _starTable;
        private DateTime _today = DateTime.Today;
        /// <summary>
        /// Today's best time (ms) per stage and role; cleared when the day changes.
        /// </summary>
        private readonly Dictionary<int, Dictionary<long, int>> _todayTimes = new Dictionary<int, Dictionary<long, int>>();

        private void InitStage()
        {
            _starTable = new StarTable(Path.Combine(AppContext.BaseDirectory, "StarStageOpen.txt"));
            On<m_stage_info_tos>(StageInfo);
            On<m_stage_star_fight_tos>(StarFight);
            On<m_fight_single_finish_tos>(SingleFinish);
            On<m_rank_today_tos>(RankToday);
        }

        private void StageInfo(Session session, m_stage_info_tos tos)
        {
            m_stage_info_toc toc = new m_stage_info_toc();
            toc.finish_list = new List<p_stage>(session.Role.Stages.Values).ToArray();
            foreach (p_stage stage in toc.finish_list)
            {
                toc.star += stage.star;
            }
            session.Send(toc);
            Program.Log("m_stage_info_tos " + session + " -> star=" + toc.star + " stages=" + toc.finish_list.Length);
        }

        /// <summary>
        /// A star stage is raced alone: the fight starts at once with the role as the only player.
        /// </summary>
        private void StarFight(Session session, m_stage_star_fight_tos tos)
        {
            m_stage_star_fight_toc toc = new m_stage_star_fight_toc();
            toc.succ = _starTable.IsStarStage(tos.map_id);
            if (!toc.succ)
            {
                toc.reason = Reason("关卡不存在");
            }
            session.Send(toc);
            Program.Log("m_stage_star_fight_tos " + session + " map=" + tos.map_id + " -> " + (toc.succ ? "start" : "refused"));
            if (toc.succ)
            {
                m_fight_start_toc start = new m_fight_start_toc();
                start.map_id = tos.map_id;
                start.players = new p_player[] { session.Role.Player() };
                start.random_seed = _random.Next();
                start.net_type = 0;
                session.Send(start);
            }
        }

        /// <summary>
        /// Stars by the stage's RankTime1..3; the role keeps its best stars and time, and today's
        /// best time counts for the ranking. Runs of other stages get no reply.
        /// </summary>
        private void SingleFinish(Session session, m_fight_single_finish_tos tos)
        {
            if (!_starTable.IsStarStage(tos.map_id))
            {
                Program.Log("m_fight_single_finish_tos " + session + " map=" + tos.map_id + " time=" + tos.time + " -> not a star stage");
                return;
            }
            Role role = session.Role;
            int star = _starTable.Stars(tos.map_id, tos.time);
            p_stage best;
            if (!role.Stages.TryGetValue(tos.map_id, out best))
            {
                best = new p_stage();
                best.stage_id = tos.map_id;
                best.time = tos.time;
                role.Stages.Add(tos.map_id, best);
            }
            int starAdd = Math.Max(0, star - best.star);
            best.star += starAdd;
            best.time = Math.Min(best.time, tos.time);
            RecordTime(role, tos.map_id, tos.time);

            m_stage_star_fight_result_toc toc = new m_stage_star_fight_result_toc();
            toc.stage_id = tos.map_id;
            toc.star = star;
            toc.star_add = starAdd;
            List<p_rank_role_info> ranking = Ranking(tos.map_id);
            toc.today_best_role = ranking[0];
            toc.role_self = Ranking(tos.map_id).Find(r => r.role_id == role.Id);
            toc.role_self.today_time = tos.time;
            session.Send(toc);
            Program.Log("m_fight_single_finish_tos " + session + " map=" + tos.map_id + " time=" + tos.time + " -> star=" + star + " star_add=" + starAdd + " best=" + best.time);
        }

        private void RankToday(Session session, m_rank_today_tos tos)
        {
            m_rank_today_toc toc = new m_rank_today_toc();
            toc.succ = true;
            toc.role_list = Ranking(tos.map_id).ToArray();
            session.Send(toc);
            Program.Log("m_rank_today_tos " + session + " map=" + tos.map_id + " -> " + toc.role_list.Length + " role(s)");
        }

        /// <summary>
        /// Keeps the role's best time on the map and its best time of today.
        /// </summary>
        private void RecordTime(Role role, int mapId, int time)
        {
            int old;
            if (!role.BestTimes.TryGetValue(mapId, out old) || time < old)
            {
                role.BestTimes[mapId] = time;
            }
            Dictionary<long, int> today = TodayTimes(mapId);
            if (!today.TryGetValue(role.Id, out old) || time < old)
            {
                today[role.Id] = time;
            }
        }

        private Dictionary<long, int> TodayTimes(int mapId)
        {
            if (_today != DateTime.Today)
            {
                _today = DateTime.Today;
                _todayTimes.Clear();
            }
            Dictionary<long, int> times;
            if (!_todayTimes.TryGetValue(mapId, out times))
            {
                times = new Dictionary<long, int>();
                _todayTimes.Add(mapId, times);
            }
            return times;
        }

        /// <summary>
        /// Every role that played the stage today, fastest first.
        /// </summary>
        private List<p_rank_role_info> Ranking(int mapId)
        {
            List<p_rank_role_info> list = new List<p_rank_role_info>();
            foreach (KeyValuePair<long, int> entry in TodayTimes(mapId))
            {
                Role role = _roles.Find(r => r.Id == entry.Key);
                p_rank_role_info info = new p_rank_role_info();
                info.role_id = role.Id;
                info.role_name = role.Name;
                info.today_time = entry.Value;
                info.best_time = role.BestTimes[mapId];
                info.now_score = role.Score;
                list.Add(info);
            }
            list.Sort((a, b) => a.today_time.CompareTo(b.today_time));
            for (int i = 0; i < list.Count; i++)
            {
                list[i].rank = i + 1;
            }
            return list;
        }
    }
}
