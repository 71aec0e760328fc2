// Stand-in for the game's server: a role as the server keeps it in memory.
using System.Collections.Generic;
using Client;

namespace GameServer
{
    public class Role
    {
        public long Id;
        public string Name;
        public string Account;
        public int ServerId;
        public int Sex;
        public int HeroType;
        public int Level = 1;
        /// <summary>
        /// Cups; a new role starts with 1500, the score the client gives the tutorial match's roles.
        /// </summary>
        public int Score = 1500;
        /// <summary>
        /// Guide records (key to value) in the order they were first stored.
        /// </summary>
        public List<p_kvi> Guide = new List<p_kvi>();
        /// <summary>
        /// How many guide stages the role finished; the next one is guide id GuideDone + 1.
        /// </summary>
        public int GuideDone;
        /// <summary>
        /// The first match of a role is the tutorial match.
        /// </summary>
        public bool TutorialDone;
        /// <summary>
        /// Best race time (ms) per map, star stages and matches alike.
        /// </summary>
        public Dictionary<int, int> BestTimes = new Dictionary<int, int>();
        /// <summary>
        /// Best stars and best time (ms) per star stage played.
        /// </summary>
        public Dictionary<int, p_stage> Stages = new Dictionary<int, p_stage>();

        public p_role_base RoleBase()
        {
            p_role_base roleBase = new p_role_base();
            roleBase.role_id = Id;
            roleBase.role_name = Name;
            roleBase.level = Level;
            return roleBase;
        }

        public p_player Player()
        {
            p_player player = new p_player();
            player.role_id = Id;
            player.role_name = Name;
            player.level = Level;
            player.hero_type = HeroType;
            return player;
        }

        public p_hero Hero()
        {
            p_hero hero = new p_hero();
            hero.hero_type = HeroType;
            hero.sex = Sex;
            hero.level = Level;
            hero.score = Score;
            return hero;
        }
    }
}
