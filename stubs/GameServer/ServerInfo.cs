// Stand-in for the game's server: one entry of the server list.
namespace GameServer
{
    public class ServerInfo
    {
        public readonly int Id;
        public readonly string Name;
        public readonly int IsActive;
        public readonly string Msg;
        // Agents (the platform's channels) the server is closed to, comma-separated.
        public readonly string UnOpenAgents;

        public ServerInfo(int id, string name, int isActive, string msg, string unOpenAgents = "")
        {
            Id = id;
            Name = name;
            IsActive = isActive;
            Msg = msg;
            UnOpenAgents = unOpenAgents;
        }
    }
}
