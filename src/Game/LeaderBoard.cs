/*
 * ServerInfo and ClientDisconnectInfo only hold fields. LeaderBoard copies up to the first ten
 * snakes of a caller-ordered list into fixed name and score arrays. UpdateData uses the synced
 * length rounded up, and UpdateScoreData uses the score.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    internal class ServerInfo
    {
        public int curPlayerCount;
        public int curFoodCount;
        public int curMachineCount;
        public long lastOut;
        public long lastIn;
        public long lastOutSum;
        public long lastInSum;
        public long refreshTick;
    }
    internal class ClientDisconnectInfo
    {
        public float lastTime;
        public System.DateTime reallTime;
        public int noUpdateDateCount;
    }
    public class LeaderBoard
    {
        public int leaderBoardIndex;	//送到服务器端的排行榜index
        public string[] nameList = new string[1000];
        public float[] scoreList = new float[1000];
        public string[] serverSideLeaderBoardName = new string[12];
        public uint[] serverSideLeaderBoardScore = new uint[12];

        public void UpdateData(List<SnakeController> list)
        {
            // The count is capped at ten even though the arrays hold twelve. With three snakes
            // only slots 0–2 are written, and slots 3–11 keep whatever an earlier call left there.
            int requestLength = list.Count < 10 ? list.Count : 10;
            for (int i = 0; i < requestLength; i++)
            {
                serverSideLeaderBoardScore[i] = (uint)Mathf.CeilToInt(list[i].stat.syncLength);
                serverSideLeaderBoardName[i] = list[i].userName;
            }

            string cur_name = string.Empty;
            // Each name is compared only with the one just before it, starting from the empty
            // string, so a repeated name is logged only when the two entries sit next to each
            // other.
            for (int i = 0; i < requestLength; i++)
            {
                if (cur_name.Equals(serverSideLeaderBoardName[i]))
                {
                    CLogger.Log("同名！！！ = " + cur_name, false);
                }
                cur_name = serverSideLeaderBoardName[i];
            }
        }

        public void UpdateScoreData(List<SnakeController> list)
        {
            int requestLength = list.Count < 10 ? list.Count : 10;
            for (int i = 0; i < requestLength; i++)
            {
                // The score is cast straight to uint, so its fraction is dropped rather than
                // rounded up as in UpdateData.
                serverSideLeaderBoardScore[i] = (uint)list[i].stat.score;
                serverSideLeaderBoardName[i] = list[i].userName;
            }
        }
    }
}
