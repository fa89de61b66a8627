/*
 * Carries only the hall id of a leave-hall request.
 */
using System;

namespace GameHallServer
{
    public class LeaveHallEventArgs : EventArgs
    {
        int hallId;

        public int HallId
        {
            get { return hallId; }
            set { hallId = value; }
        }
    }
}
