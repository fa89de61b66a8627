/*
 * Ready-status arguments with a hall id, a desk id and a flag. The flag is copied as sent, so one
 * type reports both ready and not ready.
 */
using System;

namespace GameHallServer
{
    public class SomeonePrepareEvent: EventArgs
    {
        int hallId;
        int deskId;
        bool isPrepareOK;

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

        public bool IsPrepareOK
        {
            get { return isPrepareOK; }
            set { isPrepareOK = value; }
        }
    }
}
