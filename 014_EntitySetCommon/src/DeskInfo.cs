/*
 * Plain mutable data holder for one desk: its ID, the hall it belongs to, a game DLL string and an
 * int status, each behind a pass-through property that does no checking.
 */
namespace EntitySet.Common
{
    # region 桌子实体类
    /// <summary>
    /// Not marked [Serializable], unlike the other entity classes here, so formatter-based
    /// serialization rejects it.
    /// </summary>
    public class DeskInfo
    {
        /// <summary>
        /// 桌子ID
        /// </summary>
        private int deskId;

        public int DeskId
        {
            get { return deskId; }
            set { deskId = value; }
        }

        /// <summary>
        /// 大厅ID
        /// </summary>
        private int hallId;

        public int HallId
        {
            get { return hallId; }
            set { hallId = value; }
        }

        /// <summary>
        /// 游戏DLL
        /// </summary>
        private string gameDLL;

        public string GameDLL
        {
            get { return gameDLL; }
            set { gameDLL = value; }
        }
        /// <summary>
        /// 桌子状态
        /// </summary>
        private int deskStatus;

        public int DeskStatus
        {
            get { return deskStatus; }
            set { deskStatus = value; }
        }

    }
    #endregion
}
