// Stand-in for the game's server: `GameServer <port>` answers the server list and the error
// reports over HTTP on 127.0.0.1:<port> and the game's TCP protocol on 127.0.0.1:<port+1>.
using System;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: GameServer <port>");
                return 2;
            }
            int port = int.Parse(args[0]);
            new ServerListHttp(port).Start();
            new GameHost(port + 1).Start();
            Log("listening on 127.0.0.1:" + port + " (http) and 127.0.0.1:" + (port + 1) + " (game)");
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }

        private static readonly object _logLock = new object();

        public static void Log(string line)
        {
            lock (_logLock)
            {
                Console.WriteLine("[GameServer] " + line);
            }
        }
    }
}
