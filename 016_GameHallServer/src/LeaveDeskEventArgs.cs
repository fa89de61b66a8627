/*
 * Hall and desk ids for leaving a desk. Join-desk arguments derive from this class, so a type test
 * for it also matches joins.
 */
using System;

namespace GameHallServer
{
    public class LeaveDeskEventArgs : EventArgs
    {
        int hallId;
        int deskId;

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
    }
}
