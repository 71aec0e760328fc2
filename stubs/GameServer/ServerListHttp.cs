// Stand-in for the game's server: the HTTP side, the server list that ServerList.cs parses and the
// RecordMsg reports (logged only).
using System;
using System.Net;
using System.Text;
using System.Threading;

namespace GameServer
{
    public class ServerListHttp
    {
        private readonly int _port;
        private readonly HttpListener _listener = new HttpListener();

        public ServerListHttp(int port)
        {
            _port = port;
            _listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        }

        public void Start()
        {
            _listener.Start();
            Thread thread = new Thread(Run);
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// The listed servers: id, name, isActive (0 = under maintenance), its message and the agents
        /// it is closed to. Agents 1 and 2 are listed. All of them are served by the one game port.
        /// </summary>
        public static readonly ServerInfo[] Servers = new ServerInfo[]
        {
            new ServerInfo(1, "本地一服", 1, ""),
            new ServerInfo(2, "本地二服", 0, "服务器维护中"),
            new ServerInfo(3, "本地三服", 1, "本服暂未对该渠道开放", "2"),
        };

        public string ServerListXml()
        {
            StringBuilder xml = new StringBuilder();
            xml.Append("<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<root>\n");
            xml.Append("  <serverlist version=\"1.0.0\" selectlist=\"1\">\n");
            foreach (ServerInfo server in Servers)
            {
                xml.AppendFormat("    <server server_ID=\"{0}\" server_name=\"{1}\" game=\"127.0.0.1:{2}\" error_url=\"http://127.0.0.1:{3}\" new=\"{4}\" hot=\"0\" isActive=\"{5}\" isOpenCharge=\"0\" agentList=\"1,2\" unOpenAgentList=\"{7}\" msg=\"{6}\" />\n",
                    server.Id, server.Name, _port + 1, _port, server.Id == Servers.Length ? 1 : 0, server.IsActive, server.Msg, server.UnOpenAgents);
            }
            xml.Append("  </serverlist>\n</root>\n");
            return xml.ToString();
        }

        private void Run()
        {
            while (true)
            {
                HttpListenerContext context = _listener.GetContext();
                string path = context.Request.Url.AbsolutePath;
                string body = string.Empty;
                int status = 200;
                if (path == "/serverlist")
                {
                    body = ServerListXml();
                    Program.Log("GET /serverlist");
                }
                else if (path == "/record" || path == "/web/api/player_error.php" || path == "/web/api/newcomer_log.php")
                {
                    Program.Log("report " + path + " " + Uri.UnescapeDataString(context.Request.Url.Query));
                }
                else
                {
                    status = 404;
                    Program.Log("GET " + path + " -> 404");
                }
                byte[] bytes = Encoding.UTF8.GetBytes(body);
                context.Response.StatusCode = status;
                context.Response.ContentType = "text/xml; charset=utf-8";
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }
    }
}
