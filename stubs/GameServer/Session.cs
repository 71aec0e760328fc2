// Stand-in for the game's server: one client's TCP connection and who is logged in on it.
using System.Net.Sockets;
using Client;
using ServerSocket;

namespace GameServer
{
    public class Session
    {
        public readonly TcpClient Tcp;
        public string Account;
        public int ServerId;
        public Role Role;
        /// <summary>
        /// The match room the role is in, if any.
        /// </summary>
        public Room Room;

        public Session(TcpClient client)
        {
            Tcp = client;
        }

        /// <summary>
        /// Sends one reply; a write to a closed connection is dropped (its reader ends the session).
        /// </summary>
        public void Send(BaseToSC toc)
        {
            byte[] bytes = MessageCodec.Encode(toc);
            try
            {
                Tcp.GetStream().Write(bytes, 0, bytes.Length);
            }
            catch (System.Exception)
            {
            }
        }

        public override string ToString()
        {
            return Role != null ? Role.Name + "(" + Role.Id + ")" : (Account ?? "-");
        }
    }
}
