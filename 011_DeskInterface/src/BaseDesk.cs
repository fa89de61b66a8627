/*
 * A 160×160 WinForms desk control that keeps an in-memory list of the users seated at one desk.
 * Adding or removing a user updates that list first, then runs a virtual binding hook on the UI
 * thread through Invoke so subclasses can redraw. Readiness changes and resets rebuild
 * DeskInfo.DeskStatus as a bitmask from the listed users' IsPrepareOK flags.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using EntitySet.Common;
using EntitySet.Client;

namespace Desk.Interface
{
    public class BaseDesk : UserControl, IDeskAddIn
    {

        #region Filed
        /// <summary>
        /// Stays null after the parameterless constructor, and RefreshDeskStatusImage dereferences
        /// it, so DeskInfo must be set before any status update.
        /// </summary>
        private DeskInfo deskInfo;
        private List<ClientUserHallInfo> userHallList;

        private IContainer components = null;
        #endregion

        #region Constructor

        public BaseDesk()
        {
            InitializeComponent();
            userHallList = new List<ClientUserHallInfo>();
        }

        public BaseDesk(DeskInfo deskInfo)
        {
            InitializeComponent();
            userHallList = new List<ClientUserHallInfo>();
            this.deskInfo = deskInfo;
        }

        #endregion

        #region Property

        public DeskInfo DeskInfo
        {
            get { return deskInfo; }
            set { deskInfo = value; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Appends without checking for duplicates, and spins until a window handle exists because
        /// Invoke needs one; the hook then runs synchronously on the UI thread.
        /// </summary>
        public void AddDeskUser(ClientUserHallInfo user)
        {
            //更新内存数据
            userHallList.Add(user);

            //等待控件初始化（理论上不等待也可以）
            while (!this.IsHandleCreated)
            { }

            //同步更新窗体数据（跨线程刷新）
            Action<ClientUserHallInfo> update = BindingControlsForAddUser;
            this.Invoke(update, user);
        }

        /// <summary>
        /// Single throws unless exactly one listed user has this UserId; the stored instance is
        /// removed, matched by id rather than by reference.
        /// </summary>
        public void RemoveDeskUser(ClientUserHallInfo removeUser)
        {
            //更新内存数据
            ClientUserHallInfo deleteUser = userHallList.Single(x => x.UserId == removeUser.UserId);
            userHallList.Remove(deleteUser);

            //同步更新窗体数据（跨线程刷新）
            Action<int> update = BindingControlsForRemoveUser;
            this.Invoke(update, removeUser.DeskPosition);
        }

        /// <summary>
        /// Neither argument is read; the status is rebuilt from every listed user's current
        /// IsPrepareOK.
        /// </summary>
        public void UpdateDeskUserPrepareStatus(int deskPosition, bool isPrepareOK)
        {
            Action update = () => RefreshDeskStatusImage();
            //同步更新窗体数据（跨线程刷新）
            this.Invoke(update);
        }

        public void ResetDeskStatus()
        {
            Action update = () => RefreshDeskStatusImage();
            // Runs on the caller's thread, unlike the Invoke-based updates.
            update();
        }
        #endregion

        #region Virtual Methods

        protected virtual void RefreshDeskStatusImage()
        {
            int deskStatus = 0;
            foreach (var item in userHallList)
            {
                if (item.IsPrepareOK)
                    deskStatus += (int)Math.Pow(2, item.DeskPosition - 1);
            }
            this.deskInfo.DeskStatus = deskStatus;
        }

        protected virtual void BindingControlsForAddUser(ClientUserHallInfo user)
        {
            //需再个子类中实现
        }

        protected virtual void BindingControlsForRemoveUser(int deskPosition)
        {
            //需再个子类中实现
        }
        #endregion

        #region Explicit Interface Implementations
        /// <summary>
        /// Forwards the interface members to the control's own Location and Name.
        /// </summary>
        Point IDeskAddIn.Location
        {
            get
            {
                return Location;
            }
            set
            {
                Location = value;
            }
        }

        string IDeskAddIn.Name
        {
            get
            {
                return Name;
            }
            set
            {
                Name = value;
            }
        }


        #endregion

        #region Component Designer generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Name = "BaseDesk";
            this.Size = new Size(160, 160);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
