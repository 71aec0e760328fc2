// Stand-in for the game's server: single matches. Two roles that join are put in a room; when all
// are ready the race starts, each op is relayed to the others, and the finish times decide the
// ranking and the cups. A role's first join is the tutorial match against stand-in opponents.
using System;
using System.Collections.Generic;
using System.Threading;
using Client;

namespace GameServer
{
    public partial class GameHost
    {
        /// <summary>
        /// The race track of the StageData table (3001) that matches and the tutorial match use.
        /// </summary>
        private const int MatchMapId = 3001;
        private const int RoomSize = 2;
        private const int TutorialRunners = 6;
        /// <summary>
        /// Start countdown (ms) sent with m_fight_ready_toc, and the seconds the others get after
        /// the first finish.
        /// </summary>
        private const int StartCountdownMs = 3000;
        private const int FinishCountdownSeconds = 10;

        private readonly List<Session> _queue = new List<Session>();
        private readonly List<Room> _rooms = new List<Room>();

        private void InitMatch()
        {
            On<m_room_join_tos>(RoomJoin);
            On<m_room_leave_tos>(RoomLeave);
            On<m_room_ready_tos>(RoomReady);
            On<m_room_emoji_tos>(RoomEmoji);
            On<m_fight_load_tos>(FightLoad);
            On<m_fight_op_tos>(FightOp);
            On<m_fight_finish_tos>(FightFinish);
        }

        private static p_room_role_info RoomRole(Role role)
        {
            p_room_role_info info = new p_room_role_info();
            info.role_id = role.Id;
            info.role_name = role.Name;
            info.hero_id = role.HeroType;
            info.level = role.Level;
            info.score = role.Score;
            return info;
        }

        private static void SendAll(Room room, BaseToSC toc)
        {
            foreach (Session member in room.Members)
            {
                member.Send(toc);
            }
        }

        /// <summary>
        /// Joins a room that lacks a role, or matches with a role that waits, or waits.
        /// </summary>
        private void RoomJoin(Session session, m_room_join_tos tos)
        {
            Role role = session.Role;
            m_room_join_toc toc = new m_room_join_toc();
            if (!role.TutorialDone)
            {
                role.TutorialDone = true;
                session.Send(TutorialMatch(role));
                Program.Log("m_room_join_tos " + session + " -> tutorial match");
                return;
            }
            toc.succ = session.Room == null && !_queue.Contains(session);
            if (!toc.succ)
            {
                toc.reason = Reason("已在匹配中");
                session.Send(toc);
                Program.Log("m_room_join_tos " + session + " -> refused, already matching");
                return;
            }
            session.Send(toc);
            Room room = _rooms.Find(r => !r.Started && r.Members.Count < RoomSize);
            if (room != null)
            {
                m_room_update_role_in_toc roleIn = new m_room_update_role_in_toc();
                roleIn.role = RoomRole(role);
                SendAll(room, roleIn);
                room.Members.Add(session);
                session.Room = room;
                SendMatchResult(session, room);
                Program.Log("m_room_join_tos " + session + " -> joined a room of " + room.Members.Count);
            }
            else if (_queue.Count + 1 >= RoomSize)
            {
                room = new Room();
                room.Members.AddRange(_queue.GetRange(0, RoomSize - 1));
                _queue.RemoveRange(0, RoomSize - 1);
                room.Members.Add(session);
                _rooms.Add(room);
                foreach (Session member in room.Members)
                {
                    member.Room = room;
                    SendMatchResult(member, room);
                }
                Program.Log("m_room_join_tos " + session + " -> matched: " + string.Join(", ", room.Members));
            }
            else
            {
                _queue.Add(session);
                Program.Log("m_room_join_tos " + session + " -> waiting");
            }
        }

        private static void SendMatchResult(Session session, Room room)
        {
            m_room_match_result_toc result = new m_room_match_result_toc();
            result.role_list = room.Members.ConvertAll(m => RoomRole(m.Role)).ToArray();
            session.Send(result);
        }

        /// <summary>
        /// The role and stand-in opponents filling the six runners of the client's match panel (the
        /// client pads a shorter list with empty players, who would share role id 0); the client
        /// races it alone.
        /// </summary>
        private m_stage_guide_fight_toc TutorialMatch(Role role)
        {
            m_stage_guide_fight_toc toc = new m_stage_guide_fight_toc();
            toc.map_id = MatchMapId;
            List<p_player> players = new List<p_player>();
            players.Add(role.Player());
            for (int i = 1; i < TutorialRunners; i++)
            {
                p_player bot = new p_player();
                bot.role_id = -i;
                bot.role_name = "陪练" + i;
                bot.level = 1;
                bot.hero_type = i % 2 == 0 ? 10001 : 10002;
                players.Add(bot);
            }
            toc.players = players.ToArray();
            return toc;
        }

        private void RoomLeave(Session session, m_room_leave_tos tos)
        {
            m_room_leave_toc toc = new m_room_leave_toc();
            toc.succ = LeaveMatch(session);
            session.Send(toc);
            Program.Log("m_room_leave_tos " + session + " -> " + (toc.succ ? "left" : "not matching"));
        }

        /// <summary>
        /// Leaves the queue or a room that has not started; the others in the room are told.
        /// </summary>
        private bool LeaveMatch(Session session)
        {
            if (_queue.Remove(session))
            {
                return true;
            }
            Room room = session.Room;
            if (room == null || room.Started)
            {
                return false;
            }
            room.Members.Remove(session);
            room.Ready.Remove(session.Role.Id);
            session.Room = null;
            m_room_update_role_out_toc roleOut = new m_room_update_role_out_toc();
            roleOut.role_id = session.Role.Id;
            SendAll(room, roleOut);
            if (room.Members.Count == 0)
            {
                _rooms.Remove(room);
            }
            return true;
        }

        /// <summary>
        /// Everyone in the room hears who is ready; a full room that is all ready starts the race.
        /// </summary>
        private void RoomReady(Session session, m_room_ready_tos tos)
        {
            Room room = session.Room;
            if (room == null || room.Started)
            {
                Program.Log("m_room_ready_tos " + session + " -> not in a room");
                return;
            }
            room.Ready.Add(session.Role.Id);
            m_room_ready_toc toc = new m_room_ready_toc();
            toc.succ = true;
            toc.role_id = session.Role.Id;
            SendAll(room, toc);
            Program.Log("m_room_ready_tos " + session + " -> " + room.Ready.Count + "/" + room.Members.Count + " ready");
            if (room.Members.Count == RoomSize && room.Ready.Count == room.Members.Count)
            {
                room.MapId = MatchMapId;
                room.Racers = new List<Session>(room.Members);
                m_fight_start_toc start = new m_fight_start_toc();
                start.map_id = room.MapId;
                start.players = room.Racers.ConvertAll(m => m.Role.Player()).ToArray();
                start.random_seed = _random.Next();
                start.net_type = 1;
                SendAll(room, start);
                Program.Log("fight start map=" + room.MapId + " players: " + string.Join(", ", room.Racers));
            }
        }

        private void RoomEmoji(Session session, m_room_emoji_tos tos)
        {
            m_room_emoji_toc toc = new m_room_emoji_toc();
            toc.succ = session.Room != null;
            session.Send(toc);
            Program.Log("m_room_emoji_tos " + session);
        }

        /// <summary>
        /// When every racer has loaded: the start countdown, then the go.
        /// </summary>
        private void FightLoad(Session session, m_fight_load_tos tos)
        {
            Room room = session.Room;
            if (room == null || !room.Started)
            {
                Program.Log("m_fight_load_tos " + session + " -> not in a race");
                return;
            }
            room.Loaded.Add(session.Role.Id);
            m_fight_load_toc toc = new m_fight_load_toc();
            toc.role_id = session.Role.Id;
            toc.index = room.Slot(session);
            SendAll(room, toc);
            Program.Log("m_fight_load_tos " + session + " -> " + room.Loaded.Count + "/" + room.Racers.Count + " loaded");
            if (room.Loaded.Count == room.Racers.Count)
            {
                m_fight_ready_toc ready = new m_fight_ready_toc();
                ready.succ = true;
                ready.time = StartCountdownMs;
                SendAll(room, ready);
                room.Timer = new Timer(_ =>
                {
                    lock (_lock)
                    {
                        m_fight_go_toc go = new m_fight_go_toc();
                        go.succ = true;
                        SendAll(room, go);
                        Program.Log("fight go map=" + room.MapId);
                    }
                }, null, StartCountdownMs, Timeout.Infinite);
            }
        }

        private void FightOp(Session session, m_fight_op_tos tos)
        {
            Room room = session.Room;
            if (room == null || !room.Started)
            {
                return;
            }
            m_fight_op_toc toc = new m_fight_op_toc();
            toc.index = room.Slot(session);
            toc.op = tos.op;
            foreach (Session member in room.Members)
            {
                if (member != session)
                {
                    member.Send(toc);
                }
            }
            Program.Log("m_fight_op_tos " + session + " -> relayed from slot " + toc.index);
        }

        /// <summary>
        /// The first finish starts the others' countdown; the result comes when all finished or
        /// the countdown ends.
        /// </summary>
        private void FightFinish(Session session, m_fight_finish_tos tos)
        {
            Room room = session.Room;
            if (room == null || !room.Started || room.Over || room.Finished.ContainsKey(session.Role.Id))
            {
                Program.Log("m_fight_finish_tos " + session + " -> not racing");
                return;
            }
            room.Finished.Add(session.Role.Id, tos.time);
            RecordTime(session.Role, room.MapId, tos.time);
            m_fight_finish_toc toc = new m_fight_finish_toc();
            toc.role_id = session.Role.Id;
            toc.index = room.Slot(session);
            toc.time = tos.time;
            SendAll(room, toc);
            Program.Log("m_fight_finish_tos " + session + " time=" + tos.time + " -> " + room.Finished.Count + "/" + room.Racers.Count + " finished");
            if (room.Finished.Count == room.Racers.Count)
            {
                CompetitionResult(room);
            }
            else if (room.Finished.Count == 1)
            {
                m_fight_finish_countdown_toc countdown = new m_fight_finish_countdown_toc();
                countdown.time = FinishCountdownSeconds;
                SendAll(room, countdown);
                room.Timer = new Timer(_ =>
                {
                    lock (_lock)
                    {
                        CompetitionResult(room);
                    }
                }, null, FinishCountdownSeconds * 1000, Timeout.Infinite);
            }
        }

        /// <summary>
        /// Ranks by finish time (those who did not finish last, in slot order); the winner gains
        /// 20 cups and every other racer loses 10. Ends the room.
        /// </summary>
        private void CompetitionResult(Room room)
        {
            if (room.Over)
            {
                return;
            }
            room.Over = true;
            if (room.Timer != null)
            {
                room.Timer.Dispose();
            }
            List<Session> ranked = new List<Session>(room.Racers);
            ranked.Sort((a, b) =>
            {
                int ta = room.Finished.ContainsKey(a.Role.Id) ? room.Finished[a.Role.Id] : int.MaxValue;
                int tb = room.Finished.ContainsKey(b.Role.Id) ? room.Finished[b.Role.Id] : int.MaxValue;
                return ta != tb ? ta.CompareTo(tb) : room.Slot(a).CompareTo(room.Slot(b));
            });
            m_room_competition_result_toc result = new m_room_competition_result_toc();
            result.map_id = room.MapId;
            result.other_role = new p_rank_role_info[ranked.Count];
            for (int i = 0; i < ranked.Count; i++)
            {
                Role role = ranked[i].Role;
                int time;
                room.Finished.TryGetValue(role.Id, out time);
                int add = i == 0 ? 20 : -10;
                role.Score += add;
                p_rank_role_info info = new p_rank_role_info();
                info.role_id = role.Id;
                info.role_name = role.Name;
                info.rank = i + 1;
                info.today_time = time;
                int best;
                role.BestTimes.TryGetValue(room.MapId, out best);
                info.best_time = best;
                info.add_score = add;
                info.now_score = role.Score;
                result.other_role[i] = info;
            }
            List<p_rank_role_info> today = Ranking(room.MapId);
            result.today_best_role = today.Count > 0 ? today[0] : result.other_role[0];
            foreach (Session member in room.Racers)
            {
                member.Send(result);
                m_hero_add_score_toc score = new m_hero_add_score_toc();
                score.now_score = member.Role.Score;
                member.Send(score);
                member.Room = null;
            }
            _rooms.Remove(room);
            Program.Log("competition result map=" + room.MapId + ": " + string.Join(", ", Array.ConvertAll(result.other_role, r => r.role_name + " " + r.today_time + "ms " + (r.add_score >= 0 ? "+" : "") + r.add_score)));
        }
    }
}
