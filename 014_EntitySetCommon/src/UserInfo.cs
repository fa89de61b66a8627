/*
 * Holds a user's identity and session flags: ID, name, avatar index, login status, the hall the
 * user is in and whether a game is underway, each as a directly settable serializable field.
 */
using System;

namespace EntitySet.Common
{
    # region 用户实体类
    [Serializable]
    public class UserInfo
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
        private string userName;
        /// <summary>
        /// 玩家名称
        /// </summary>
        public string UserName
        {
            get { return userName; }
            set { userName = value; }
        }
        /// <summary>
        /// No bound is enforced, so any code that indexes avatars with this value must check the
        /// range itself.
        /// </summary>
        private int imageIndex;
        /// <summary>
        /// 头像索引
        /// </summary>
        public int ImageIndex
        {
            get { return imageIndex; }
            set { imageIndex = value; }
        }
        private bool loginStatus;
        /// <summary>
        /// 登录状态
        /// </summary>
        public bool LoginStatus
        {
            get { return loginStatus; }
            set { loginStatus = value; }
        }
        private int seatingHallId;
        /// <summary>
        /// 在线大厅编号
        /// </summary>
        public int SeatingHallId
        {
            get { return seatingHallId; }
            set { seatingHallId = value; }
        }
        /// <summary>
        /// Set independently of LoginStatus; nothing here stops IsPlaying being true while
        /// LoginStatus is false.
        /// </summary>
        private bool isPlaying;
        /// <summary>
        /// 是否正在游戏
        /// </summary>
        public bool IsPlaying
        {
            get { return isPlaying; }
            set { isPlaying = value; }
        }
    }
    # endregion
}
