/*
 * Join-hall arguments with the hall id and the score sent in the request; both stay zero until
 * Client sets them.
 */
using System;

namespace GameHallServer
{
    public class JoinHallEventArgs : EventArgs
    {
        int hallId;
        int score;

        public int HallId
        {
            get { return hallId; }
            set { hallId = value; }
        }

        public int Score
        {
            get { return score; }
            set { score = value; }
        }
    }
}
