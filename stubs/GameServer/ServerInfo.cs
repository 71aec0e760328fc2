// Stand-in for the game's server: one entry of the server list.
namespace GameServer
{
    public class ServerInfo
    {
        public readonly int Id;
        public readonly string Name;
        public readonly int IsActive;
        public readonly string Msg;

        public ServerInfo(int id, string name, int isActive, string msg)
        {
            Id = id;
            Name = name;
            IsActive = isActive;
            Msg = msg;
        }
    }
}
