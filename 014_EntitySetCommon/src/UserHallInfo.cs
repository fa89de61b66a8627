/*
 * Records one user's place in a hall: the hall, a score, the desk and seat taken, and whether the
 * user has readied up; every field is set and read directly without checks.
 */
using System;

namespace EntitySet.Common
{
    # region 用户大厅信息实体类
    [Serializable]
    public class UserHallInfo
    {
        private int userId;
        /// <summary>
        /// 玩家ID
        /// </summary>
        public int UserId
        {
            get { return userId; }
            set { userId = value; }
        }
        private int hallId;
	
        public int HallId
        {
            get { return hallId; }
            set { hallId = value; }
        }
        private int score;
        /// <summary>
        /// 积分
        /// </summary>
        public int Score
        {
            get { return score; }
            set { score = value; }
        }
        /// <summary>
        /// Zero is both the default and a storable value, so this class alone cannot tell an
        /// unassigned desk from desk 0; the same holds for DeskPosition.
        /// </summary>
        private int deskId;
        /// <summary>
        /// 桌子ID
        /// </summary>
        public int DeskId
        {
            get { return deskId; }
            set { deskId = value; }
        }
        private int deskPosition;
        /// <summary>
        /// 位置ID
        /// </summary>
        public int DeskPosition
        {
            get { return deskPosition; }
            set { deskPosition = value; }
        }
        private bool isPrepareOK;
        /// <summary>
        /// 是否已经准备游戏
        /// </summary>
        public bool IsPrepareOK
        {
            get { return isPrepareOK; }
            set { isPrepareOK = value; }
        }
    }
    # endregion
}
