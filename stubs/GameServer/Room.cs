// Stand-in for the game's server: a match room, its members in slot order and the race's state.
using System.Collections.Generic;
using System.Threading;

namespace GameServer
{
    public class Room
    {
        public List<Session> Members = new List<Session>();
        public HashSet<long> Ready = new HashSet<long>();
        public HashSet<long> Loaded = new HashSet<long>();
        /// <summary>
        /// Race time (ms) of each member that finished.
        /// </summary>
        public Dictionary<long, int> Finished = new Dictionary<long, int>();
        public List<Session> Racers;
        public int MapId;
        public bool Started { get { return Racers != null; } }
        public bool Over;
        public Timer Timer;

        public int Slot(Session session)
        {
            return Racers.IndexOf(session);
        }
    }
}
