using System.Windows.Forms;
using System.Drawing;
using EntitySet.Client;

namespace Desk.Interface
{
    /// <summary>
    /// 桌子扩展插件属性, 子业务桌子需继承此接口
    /// </summary>
    public interface IDeskAddIn
    {
        #region Methods
        /// <summary>
        /// Implementations that are controls map this to their on-screen position.
        /// </summary>
        Point Location { get; set; }

        /// <summary>
        /// Implementations that are controls map this to the control's Name.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// 增加桌子中的一个用户
        /// </summary>
        void AddDeskUser(ClientUserHallInfo newUser);

        /// <summary>
        /// 移除桌子中的一个用户
        /// </summary>
        void RemoveDeskUser(ClientUserHallInfo removeUser);

        /// <summary>
        /// 更新桌子中一个用户的状态信息
        /// </summary>
        /// <param name="deskPosition">该用户座位号</param>
        /// <param name="isPrepareOK">该用户的准备状态</param>
        void UpdateDeskUserPrepareStatus(int deskPosition, bool isPrepareOK);

        /// <summary>
        /// 当前页面桌子全部清空, 但可能还存在断线玩家
        /// </summary>
        void ResetDeskStatus();

        #endregion

    }
}
