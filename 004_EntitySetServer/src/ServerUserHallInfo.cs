/*
 * Derives from UserHallInfo without adding state, and construction defers entirely to the base
 * constructor.
 */
using EntitySet.Common;

namespace EntitySet.Server
{
    public class ServerUserHallInfo : UserHallInfo
    {
        public ServerUserHallInfo()
            :base()
        {

        }
    }
}
