/*
 * Join-desk arguments reuse the hall and desk ids of the leave-desk arguments and add a desk
 * position.
 */
namespace GameHallServer
{
    public class JoinDeskEventArgs : LeaveDeskEventArgs
    {
        int deskPosition;

        public int DeskPosition
        {
            get { return deskPosition; }
            set { deskPosition = value; }
        }
    }
}
