/*
 * Loads the desk plug-in assembly that the hall names, builds one desk control for each id from 1
 * to MaxDeskCount, and lays the desks out in rows. The desks dictionary then routes each user
 * event to its desk by desk id. Initialize must run before the other members, and any id that is
 * not in the dictionary throws KeyNotFoundException. UserHallList binds seated users in bulk
 * through reflection, while the single-user methods call IDeskAddIn directly.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Desk.Interface;
using EntitySet.Client;
using EntitySet.Common;

namespace PlayCardClient
{
    /// <summary>
    /// 大厅中的桌子容器。桌子由大厅的 HallDll 插件画出，插件的桌子类实现 IDeskAddIn。
    /// </summary>
    public class DeskContainer : Panel
    {
        //以桌子ID为键的桌子
        private Dictionary<int, IDeskAddIn> desks = new Dictionary<int, IDeskAddIn>();

        /// <summary>
        /// 载入桌子插件，创建 MaxDeskCount 张桌子，逐行排满容器的宽度
        /// </summary>
        public void Initialize(HallInfo hallInfo)
        {
            Assembly addIn = Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, hallInfo.HallDll));
            // First throws InvalidOperationException when no type in the assembly implements
            // IDeskAddIn; if several do, the first one GetTypes returns is used.
            Type deskType = addIn.GetTypes().First(t => typeof(IDeskAddIn).IsAssignableFrom(t));
            for (int deskId = 1; deskId <= hallInfo.MaxDeskCount; deskId++)
            {
                DeskInfo deskInfo = new DeskInfo { DeskId = deskId, HallId = hallInfo.HallId, GameDLL = hallInfo.GameDll };
                // The desk type needs a constructor that takes a DeskInfo; each desk gets its own
                // id, while the hall id and game DLL are the same for all.
                IDeskAddIn desk = (IDeskAddIn)Activator.CreateInstance(deskType, deskInfo);
                // The plug-in type must also derive from Control, or this cast throws.
                Control control = (Control)desk;
                // The vertical scroll bar that many desks bring takes its width from the row.
                int columns = Math.Max(1, (Width - SystemInformation.VerticalScrollBarWidth) / control.Width);
                desk.Name = "desk" + deskId;
                // Desk n goes to column (n-1) % columns and row (n-1) / columns; with 4 columns,
                // desk 6 lands at column 1, row 1.
                desk.Location = new Point((deskId - 1) % columns * control.Width, (deskId - 1) / columns * control.Height);
                Controls.Add(control);
                // Add throws on a duplicate key, so Initialize can run only once per container.
                desks.Add(deskId, desk);
            }
        }

        /// <summary>
        /// 把大厅中已入座的用户按桌子绑定，包括准备状态。在桌子创建窗口句柄之前由Socket线程调用，
        /// 插件的 BindUserListByDesk 会等待句柄。
        /// </summary>
        public List<ClientUserHallInfo> UserHallList
        {
            set
            {
                // Grouping gives each desk its whole user list in one call; a group whose desk id
                // has no desk throws.
                foreach (var deskUsers in value.GroupBy(x => x.DeskId))
                {
                    IDeskAddIn desk = desks[deskUsers.Key];
                    // The method is found by name at run time; if the plug-in has no public
                    // BindUserListByDesk, GetMethod returns null and the call fails.
                    desk.GetType().GetMethod("BindUserListByDesk").Invoke(desk, new object[] { deskUsers.ToList() });
                }
            }
        }

        public void AddDeskUser(ClientUserHallInfo user)
        {
            // Runs on the caller's thread, unlike ResetDeskStatus.
            desks[user.DeskId].AddDeskUser(user);
        }

        public void RemoveDeskUser(ClientUserHallInfo user)
        {
            desks[user.DeskId].RemoveDeskUser(user);
        }

        public void UpdateDeskUserPrepareStatus(int deskId, int deskPosition, bool isPrepareOK)
        {
            desks[deskId].UpdateDeskUserPrepareStatus(deskPosition, isPrepareOK);
        }

        /// <summary>
        /// 桌子的 ResetDeskStatus 不经 Invoke 直接设置图片，所以在容器的线程上运行
        /// </summary>
        public void ResetDeskStatus(int deskId)
        {
            // Invoke blocks the caller until the desk's method has run on the container's UI
            // thread, and it needs the container's handle to exist.
            Invoke(new Action(desks[deskId].ResetDeskStatus));
        }
    }
}
