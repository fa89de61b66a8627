/*
 * Game-over arguments carrying a hall id, a desk id and a score dictionary. Client fills them from
 * a GameOver protocol object and shares its ScoreList instance rather than copying it.
 */
using System;
using System.Collections.Generic;

namespace GameHallServer
{
    public class GameOverEventArgs : EventArgs
    {
        int hallId;
        int deskId;
        Dictionary<int, int> scoreList;

        public int HallId
        {
            get { return hallId; }
            set { hallId = value; }
        }

        public int DeskId
        {
            get { return deskId; }
            set { deskId = value; }
        }

        public Dictionary<int, int> ScoreList
        {
            get { return scoreList; }
            set { scoreList = value; }
        }
    }
}
