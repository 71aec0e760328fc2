// Stand-in for the game's server: the game's TCP port. Each request is decoded with the game's
// codec and handed to the handler for its type; all state is in memory under one lock.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Client;
using ServerSocket;

namespace GameServer
{
    public partial class GameHost
    {
        private readonly int _port;
        private readonly object _lock = new object();
        private readonly Dictionary<Type, Action<Session, BaseToSC>> _handlers = new Dictionary<Type, Action<Session, BaseToSC>>();
        private readonly Dictionary<string, long> _lastRoles = new Dictionary<string, long>();
        private readonly List<Role> _roles = new List<Role>();
        private readonly List<Session> _sessions = new List<Session>();
        private readonly Random _random = new Random();
        private long _nextRoleId = 10001;

        public GameHost(int port)
        {
            _port = port;
            On<m_client_login_tos>(Login);
            On<m_client_create_role_tos>(CreateRole);
            On<m_client_select_tos>(SelectRole);
            InitStage();
            InitGuide();
            InitMatch();
        }

        private void On<T>(Action<Session, T> handler) where T : BaseToSC
        {
            _handlers[typeof(T)] = (session, tos) => handler(session, (T)tos);
        }

        public void Start()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, _port);
            listener.Start();
            Thread thread = new Thread(() =>
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    Thread reader = new Thread(() => Serve(client));
                    reader.IsBackground = true;
                    reader.Start();
                }
            });
            thread.IsBackground = true;
            thread.Start();
        }

        private void Serve(TcpClient client)
        {
            client.NoDelay = true;
            Session session = new Session(client);
            lock (_lock)
            {
                _sessions.Add(session);
            }
            try
            {
                new PacketReader(false).ReadAll(client.GetStream(), tos =>
                {
                    lock (_lock)
                    {
                        Action<Session, BaseToSC> handler;
                        if (_handlers.TryGetValue(tos.GetType(), out handler))
                        {
                            handler(session, tos);
                        }
                        else
                        {
                            Program.Log(session + " " + tos.GetType().Name + ": no handler");
                        }
                    }
                });
            }
            catch (Exception e)
            {
                Program.Log(session + " connection error: " + e.Message);
            }
            client.Close();
            lock (_lock)
            {
                _sessions.Remove(session);
                OnSessionEnd(session);
            }
            Program.Log(session + " disconnected");
        }

        private static p_msg Reason(string text)
        {
            p_msg msg = new p_msg();
            msg.msg = text;
            return msg;
        }

        private static ServerInfo FindServer(int serverId)
        {
            foreach (ServerInfo server in ServerListHttp.Servers)
            {
                if (server.Id == serverId)
                {
                    return server;
                }
            }
            return null;
        }

        /// <summary>
        /// An account exists from its first login; the reply lists its roles on that server.
        /// </summary>
        private void Login(Session session, m_client_login_tos tos)
        {
            m_client_login_toc toc = new m_client_login_toc();
            toc.account = tos.account;
            ServerInfo server = FindServer(tos.server_id);
            if (string.IsNullOrEmpty(tos.account))
            {
                toc.succ = false;
                toc.reason = Reason("账号不能为空");
            }
            else if (server == null || server.IsActive == 0)
            {
                toc.succ = false;
                toc.reason = Reason(server == null ? "服务器不存在" : server.Msg);
            }
            else
            {
                session.Account = tos.account;
                session.ServerId = tos.server_id;
                List<p_role_base> roles = new List<p_role_base>();
                foreach (Role role in _roles)
                {
                    if (role.Account == tos.account && role.ServerId == tos.server_id)
                    {
                        roles.Add(role.RoleBase());
                    }
                }
                toc.roles = roles.ToArray();
                toc.has_role = roles.Count > 0;
                _lastRoles.TryGetValue(tos.account + "@" + tos.server_id, out toc.last_role);
            }
            session.Send(toc);
            Program.Log("m_client_login_tos account=" + tos.account + " server=" + tos.server_id + " -> "
                + (toc.succ ? toc.roles.Length + " role(s)" : "refused: " + toc.reason.msg));
        }

        /// <summary>
        /// Names are unique over all servers; a new role enters the game at once.
        /// </summary>
        private void CreateRole(Session session, m_client_create_role_tos tos)
        {
            m_client_create_role_toc toc = new m_client_create_role_toc();
            string name = (tos.role_name ?? string.Empty).Trim();
            if (session.Account == null)
            {
                toc.reason = Reason("请先登录");
            }
            else if (name.Length == 0)
            {
                toc.reason = Reason("名字不能为空");
            }
            else if (_roles.Exists(r => r.Name == name))
            {
                toc.reason = Reason("该名字已被使用");
            }
            else
            {
                Role role = new Role();
                role.Id = _nextRoleId++;
                role.Name = name;
                role.Account = session.Account;
                role.ServerId = session.ServerId;
                role.Sex = tos.sex;
                role.HeroType = tos.hero_id;
                _roles.Add(role);
                toc.succ = true;
                toc.role_id = role.Id;
                toc.role_name = role.Name;
            }
            session.Send(toc);
            Program.Log("m_client_create_role_tos " + session + " name=" + name + " hero=" + tos.hero_id + " sex=" + tos.sex + " -> "
                + (toc.succ ? "role " + toc.role_id : "refused: " + toc.reason.msg));
            if (toc.succ)
            {
                EnterGame(session, _roles[_roles.Count - 1]);
            }
        }

        private void SelectRole(Session session, m_client_select_tos tos)
        {
            m_client_select_toc toc = new m_client_select_toc();
            Role role = _roles.Find(r => r.Id == tos.role_id && r.Account == session.Account && r.ServerId == session.ServerId);
            if (session.Account == null || role == null)
            {
                toc.succ = false;
                toc.reason = Reason("角色不存在");
            }
            session.Send(toc);
            Program.Log("m_client_select_tos " + session + " role=" + tos.role_id + " -> " + (toc.succ ? "ok" : "refused"));
            if (toc.succ)
            {
                EnterGame(session, role);
            }
        }

        /// <summary>
        /// The role's data, its guide records and the guide stage it is due; every role online is
        /// told who came in.
        /// </summary>
        private void EnterGame(Session session, Role role)
        {
            session.Role = role;
            _lastRoles[role.Account + "@" + role.ServerId] = role.Id;
            m_client_enter_game_toc enter = new m_client_enter_game_toc();
            enter.succ = true;
            enter.role_id = role.Id;
            enter.role_base = role.RoleBase();
            enter.role_attr = new p_role_attr();
            enter.hero = role.Hero();
            session.Send(enter);
            m_guide_client_value_toc guide = new m_guide_client_value_toc();
            guide.list = role.Guide.ToArray();
            session.Send(guide);
            OfferGuide(session);
            m_chat_sys_msg_toc broadcast = new m_chat_sys_msg_toc();
            broadcast.msg_type = 7;
            broadcast.msg = Reason("欢迎 " + role.Name + " 进入跑酷世界！");
            // LangTxt 30001: its langFilterList tells ChatModel which agencies drop it.
            broadcast.msg.id = 30001;
            foreach (Session other in _sessions)
            {
                if (other.Role != null)
                {
                    other.Send(broadcast);
                }
            }
        }

        /// <summary>
        /// A session that ends leaves whatever room or queue it was in.
        /// </summary>
        private void OnSessionEnd(Session session)
        {
            if (session.Role == null)
            {
                return;
            }
            LeaveMatch(session);
            Room room = session.Room;
            if (room != null && room.Started && !room.Over)
            {
                room.Members.Remove(session);
                if (room.Finished.Count > 0 && room.Members.TrueForAll(m => room.Finished.ContainsKey(m.Role.Id)))
                {
                    CompetitionResult(room);
                }
            }
        }
    }
}
