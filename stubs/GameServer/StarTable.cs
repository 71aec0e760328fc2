// Stand-in for the game's server: the star times of the star stages, read from the same
// StarStageOpen table that the client's config bundle is built from (copied next to the server).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace GameServer
{
    public class StarTable
    {
        private readonly Dictionary<int, float[]> _rankTimes = new Dictionary<int, float[]>();

        /// <summary>
        /// Rows after the three header lines (names, types, notes): id, ..., RankTime1..3 in ms.
        /// </summary>
        public StarTable(string path)
        {
            string[] lines = File.ReadAllLines(path);
            List<string> names = new List<string>(lines[0].Split('\t'));
            int time1 = names.IndexOf("RankTime1");
            for (int i = 3; i < lines.Length; i++)
            {
                string[] cells = lines[i].Split('\t');
                if (cells.Length <= time1 + 2)
                {
                    continue;
                }
                _rankTimes[int.Parse(cells[0])] = new float[] { Float(cells[time1]), Float(cells[time1 + 1]), Float(cells[time1 + 2]) };
            }
        }

        private static float Float(string cell)
        {
            return float.Parse(cell, CultureInfo.InvariantCulture);
        }

        public bool IsStarStage(int stageId)
        {
            return _rankTimes.ContainsKey(stageId);
        }

        /// <summary>
        /// One star within RankTime1, two within RankTime2, three within RankTime3.
        /// </summary>
        public int Stars(int stageId, int timeMs)
        {
            float[] times = _rankTimes[stageId];
            int star = 0;
            for (int i = 0; i < times.Length; i++)
            {
                if (timeMs <= times[i])
                {
                    star = i + 1;
                }
            }
            return star;
        }
    }
}
