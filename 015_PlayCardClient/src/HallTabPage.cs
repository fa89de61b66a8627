/*
 * Shows one game hall as a tab, with a desk view on the left and, on the right, a user grid, a
 * read-only chat log and a send box. The HallInfo constructor sets up the desks, attaches
 * OnBuildText to the shared SocketHelper's BuildText event, and sends a join request carrying the
 * score stored for this hall. OnBuildText then receives decoded protocol objects, and each handled
 * code checks HallId against this page's hall. Matching messages update the shared userHallList,
 * the DeskContainer and the play window frm, and most of them then rebind the grid. RemoveEvent
 * detaches the handler, since the SocketHelper singleton keeps a reference to it for as long as it
 * stays attached.
 */
using EntitySet.Client;
using EntitySet.Common;
using Protocol.Base;
using Protocol.Chat;
using Protocol.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Communication.Client;
using System.Drawing;

namespace PlayCardClient
{
    /// <summary>
    /// Only the HallInfo constructor joins a hall and listens to the socket; the parameterless one
    /// just builds the controls.
    /// </summary>
    public class HallTabPage : TabPage
    {
        private TextBox sendBox;
        private TextBox msgViewBox;
        private Button sendButton;

        /// <summary>
        /// Filled only by BindingDgUsers, which shows each user's name, desk and score and hides
        /// ids and ready state.
        /// </summary>
        private DataGridView dgUsers;

        //用于显示桌子
        private DeskContainer deskContainer;
        private Panel panelLeft;
        private Panel panelRight;
        /// <summary>
        /// The splitter sits between panelLeft, which is docked left at 800 wide, and panelRight,
        /// which fills the rest, so dragging it resizes the desk area against the chat and user
        /// area.
        /// </summary>
        private Splitter splitter1;
        //存储一个房间的用户列表
        private List<ClientUserHallInfo> userHallList;
        //产生房间实列时，传入房间信息
        private HallInfo hallInfo;
        //玩游戏的窗口
        frmPlayCard frm;
        /// <summary>
        /// Setting this replaces the hall id that every HallId filter in OnBuildText compares
        /// against, but it does not rebuild the desks or send a new join request.
        /// </summary>
        public HallInfo HallInfo
        {
            get { return hallInfo; }
            set { hallInfo = value; }
        }

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            msgViewBox = new System.Windows.Forms.TextBox();
            sendBox = new System.Windows.Forms.TextBox();
            dgUsers = new System.Windows.Forms.DataGridView();
            this.panelRight = new System.Windows.Forms.Panel();
            this.sendButton = new System.Windows.Forms.Button();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.panelLeft = new System.Windows.Forms.Panel();
            this.deskContainer = new DeskContainer();
            ((System.ComponentModel.ISupportInitialize)(dgUsers)).BeginInit();
            this.panelRight.SuspendLayout();
            this.panelLeft.SuspendLayout();
            this.SuspendLayout();
            // 
            // msgViewBox
            // 
            msgViewBox.Anchor = ((AnchorStyles)(((AnchorStyles.Bottom | AnchorStyles.Left) | AnchorStyles.Right)));
            msgViewBox.Location = new System.Drawing.Point(2, -95);
            msgViewBox.Multiline = true;
            msgViewBox.Name = "msgViewBox";
            msgViewBox.ReadOnly = true;
            msgViewBox.ScrollBars = ScrollBars.Both;
            msgViewBox.Size = new System.Drawing.Size(0, 154);
            msgViewBox.TabIndex = 3;
            // 
            // sendBox
            // 
            sendBox.Anchor = ((AnchorStyles)(((AnchorStyles.Bottom | AnchorStyles.Left) | AnchorStyles.Right)));
            sendBox.Location = new System.Drawing.Point(6, 67);
            sendBox.Name = "sendBox";
            sendBox.Size = new System.Drawing.Size(0, 21);
            sendBox.TabIndex = 1;
            // 
            // dgUsers
            // 
            dgUsers.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right));
            dgUsers.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dgUsers.Location = new System.Drawing.Point(2, 2);
            dgUsers.Name = "dgUsers";
            dgUsers.RowTemplate.Height = 23;
            dgUsers.Size = new System.Drawing.Size(0, 0);
            dgUsers.TabIndex = 0;
            // 
            // panelRight
            // 
            this.panelRight.Controls.Add(msgViewBox);
            this.panelRight.Controls.Add(this.sendButton);
            this.panelRight.Controls.Add(sendBox);
            this.panelRight.Controls.Add(dgUsers);
            this.panelRight.Dock = DockStyle.Fill;
            this.panelRight.Location = new System.Drawing.Point(806, 0);
            this.panelRight.Name = "panelRight";
            this.panelRight.Size = new System.Drawing.Size(0, 100);
            this.panelRight.TabIndex = 9;
            // 
            // sendButton
            // 
            this.sendButton.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.sendButton.Location = new System.Drawing.Point(-75, 65);
            this.sendButton.Name = "sendButton";
            this.sendButton.Size = new System.Drawing.Size(72, 23);
            this.sendButton.TabIndex = 2;
            this.sendButton.Text = "Send";
            this.sendButton.UseVisualStyleBackColor = true;
            this.sendButton.Click += new System.EventHandler(this.sendButton_Click);
            // 
            // splitter1
            // 
            this.splitter1.Location = new System.Drawing.Point(800, 0);
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new System.Drawing.Size(6, 100);
            this.splitter1.TabIndex = 8;
            this.splitter1.TabStop = false;
            // 
            // panelLeft
            // 
            this.panelLeft.Controls.Add(this.deskContainer);
            this.panelLeft.Dock = DockStyle.Left;
            this.panelLeft.Location = new System.Drawing.Point(0, 0);
            this.panelLeft.Name = "panelLeft";
            this.panelLeft.Size = new System.Drawing.Size(800, 100);
            this.panelLeft.TabIndex = 7;
            // 
            // deskContainer
            // 
            this.deskContainer.AutoScroll = true;
            this.deskContainer.BackColor = Color.FromArgb(((int)(((byte)(40)))), ((int)(((byte)(105)))), ((int)(((byte)(158)))));
            this.deskContainer.Dock = DockStyle.Fill;
            this.deskContainer.Location = new System.Drawing.Point(0, 0);
            this.deskContainer.Name = "deskContainer";
            this.deskContainer.Size = new System.Drawing.Size(800, 100);
            this.deskContainer.TabIndex = 4;
            // 
            // HallTabPage
            // 
            this.Controls.Add(this.panelRight);
            this.Controls.Add(this.splitter1);
            this.Controls.Add(this.panelLeft);
            ((System.ComponentModel.ISupportInitialize)(dgUsers)).EndInit();
            this.panelRight.ResumeLayout(false);
            this.panelRight.PerformLayout();
            this.panelLeft.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 房间窗体组件初始化
        /// </summary>
        public HallTabPage()
        {
            // Leaves userHallList and hallInfo null; the HallInfo overload below calls this first
            // and then sets both.
            this.InitializeComponent();
        }
        public HallTabPage(HallInfo hallInfo)
            : this()
        {
            //初始化桌子
            this.deskContainer.Initialize(hallInfo);
            // Created before the handler is attached on the next step, because every handled
            // message reads or replaces this list.
            userHallList = new List<ClientUserHallInfo>();

            // The handler is attached before the join request is sent, so the server's reply to
            // that request can reach this page.
            SocketHelper.Instance().BuildText += new EventHandler(OnBuildText);

            this.hallInfo = hallInfo;
            this.Text = hallInfo.HallName;

            // SingleOrDefault gives null when there is no stored record for this hall, which
            // yields score 0. It throws if two stored records share the HallId.
            UserHallInfo userhall = UserSettings.Instance.UserHallList.SingleOrDefault(x => x.HallId == hallInfo.HallId);
            int score = userhall == null ? 0 : userhall.Score;
            // The request carries code "513", this hall's id and the stored score, so a stored
            // score of 120 is sent as 120.
            RequestJoinHall request = new RequestJoinHall()
            {
                Protocol = "513",
                HallId = hallInfo.HallId,
                Score = score,
            };
            SocketHelper.Instance().Send(request);
            sendBox.Text = "";

            // The greeting is only written to the local log and is never sent.
            DisplayText("Welcome " + UserSettings.Instance.UserName);
        }

        #region 游戏房间一般操作:发送，断开，加入退出房间
        //发送信息
        private void sendButton_Click(object sender, EventArgs e)
        {
            // Whitespace-only input is ignored. Other text is sent trimmed, with code "503" and
            // this hall's id. It is not written to the local log here; the log only shows chat
            // that arrives through case "504".
            if (sendBox.Text.Trim() != "")
            {
                HallChatMessage request = new HallChatMessage()
                {
                    Protocol = "503",
                    HallId = hallInfo.HallId,
                    Message = sendBox.Text.Trim()
                };
                SocketHelper.Instance().Send(request);
                sendBox.Text = "";//清除文字
            }
        }

        //移除信息接收事件
        public void RemoveEvent()
        {
            // A new delegate built from the same method and target compares equal to the one added
            // in the constructor, so this removes that subscription.
            SocketHelper.Instance().BuildText -= new EventHandler(OnBuildText);
        }
        /// <summary>
        /// 处理服务端返回信息
        /// </summary>
        private void OnBuildText(object sender, EventArgs e)
        {
            // sender carries the decoded protocol object. The cast throws if it is not a
            // CommonProtocol. Each case casts to the type tied to its code, and an unlisted code
            // has no effect.
            CommonProtocol protocol = (CommonProtocol)sender;

            switch (protocol.Protocol)
            {
                #region 接收大厅消息
                case "504":
                    HallChatMessage hall = (HallChatMessage)protocol;
                    if (hallInfo.HallId == hall.HallId)
                    {
                        Action<string> handler = DisplayText;
                        string receiveMessage = hall.UserName + " : " + hall.Message;
                        // Invoke runs DisplayText on the thread that owns the page's handle and
                        // waits for it to finish. For example, user A sending "hi" shows as "A :
                        // hi".
                        this.Invoke(handler, receiveMessage);
                    }

                    break;
                #endregion

                #region 接收斗地主消息
                case "506":
                    DeskChatMessage desk = (DeskChatMessage)protocol;
                    if (hallInfo.HallId == desk.HallId)
                    {
                        // Desk chat is passed on only when this client's play window shows that
                        // desk. Otherwise it is dropped and never reaches the hall log.
                        if (frm != null && frm.DeskId == desk.DeskId)
                        {
                            frm.ReceiveChatMessage(desk.UserName + " : " + desk.Message);
                        }
                    }
                    break;
                #endregion
                #region 大厅人员列表
                //用于处理大厅中的人员列表发生变化的信息
                case "508":
                    // This message carries the whole user list, so userHallList is replaced below
                    // rather than patched.
                    var ul = (ResponseUserListInHall)protocol;
                    if (hallInfo.HallId == ul.HallId)
                    {
                        var clientList = ul.UserList;
                        var userHall = ul.UserHallList;

                        // This is an inner join on UserId, so a user who appears in only one of
                        // the two lists is left out of the result.
                        var query = from client in clientList
                                    join u in userHall
                                     on client.UserId equals u.UserId
                                    select new ClientUserHallInfo()
                                    {
                                        UserId = client.UserId,
                                        UserName = client.UserName,
                                        ImageIndex = client.ImageIndex,
                                        HallId = ul.HallId,
                                        DeskId = u.DeskId,
                                        DeskPosition = u.DeskPosition,
                                        Score = u.Score,
                                        IsPrepareOK = u.IsPrepareOK
                                    };
                        userHallList = query.ToList();

                        // The desk view gets only users with DeskId above 0, which are seated
                        // users; the leave-desk cases set DeskId to 0.
                        deskContainer.UserHallList = userHallList.Where(x => x.DeskId > 0).ToList();
                        //绑定列表
                        while (!this.IsHandleCreated) { }
                        Action handler = () => BindingDgUsers();
                        this.Invoke(handler);
                    }
                    break;
                #endregion

                #region 有玩家的断开连接的返回指令
                //用于处理大厅中玩家断开连接后的指令
                case "510":
                    var rd = (ResponseDisconnect)protocol;
                    if (hallInfo.HallId == rd.HallId)
                    {
                        ConsoleOutput.ShowMessage("@:" + DateTime.Now.ToString());
                        ConsoleOutput.ShowMessage("Enter 510. HallId:" + rd.HallId);

                        //用于删除列表中的断开连接的玩家
                        var finduser = userHallList.Single(x => x.UserId == rd.UserId);

                        // The copy keeps the leaver's seat and name after the entry is removed
                        // from userHallList.
                        var disconnectUser = finduser.Clone();//为了移除用户后还显示它的信息，所以这里先把它给保存
                        //判断在座位上是否有正在准备中的玩家
                        IEnumerable<ClientUserHallInfo> preparingUser = userHallList.Where(x => x.DeskId == finduser.DeskId && x.IsPrepareOK);
                        //是否游戏正在进行中
                        bool isGaming = false;
                        //有正在准备中的玩家,所以状态变成未准备中
                        if (preparingUser.Count() == hallInfo.AllowPeopleInDeskCount)
                        {
                            //游戏正在进行中
                            isGaming = true;

                            // Before this, the code counts the ready users at the leaver's desk.
                            // When that count equals AllowPeopleInDeskCount (for example 3 of 3),
                            // the game is treated as running, and every one of those users is
                            // reset to not ready. The lazy query is evaluated before the leaver is
                            // removed, so the leaver is included.
                            foreach (var item in preparingUser)
                            {
                                item.IsPrepareOK = false;
                            }
                        }
                        // Single above throws when the disconnected user is not in the list, so
                        // this removal always finds its entry.
                        userHallList.Remove(finduser);

                        if (finduser.DeskId > 0)//判断是否是在座位上
                        {
                            // The desk view is cleared only when the leaver was seated, meaning
                            // DeskId is above 0.
                            deskContainer.RemoveDeskUser(disconnectUser);
                        }

                        //判断对话框是否存在，存在则移除 
                        if (frm != null && frm.DeskId == rd.DeskId)
                        {
                            //移除，断开退出的人
                            frm.RemoveUser(disconnectUser.UserId);
                            //是否游戏正在进行中
                            if (isGaming)
                            {
                                // The game is ended in the window, and the local IsPlaying flag is
                                // cleared, only when the game was judged running above. This
                                // happens even if the leaver was another player at this client's
                                // desk.
                                frm.SetGameOver();
                                UserSettings.Instance.IsPlaying = false;
                            }
                        }
                        Action<string> handler = DisplayText;
                        object[] param = {
                                           disconnectUser.UserName + " left Hall " + rd.HallId                                   
                                        };
                        // The log line uses the copy's name, for example "Bob left Hall 3".
                        this.Invoke(handler, param);
                        // Writes the list size after the removal to the console.
                        ConsoleOutput.ShowMessage("userHallList count:" + userHallList.Count());
                        Action handler1 = () => BindingDgUsers();
                        this.Invoke(handler1);
                    }
                    break;
                #endregion
                #region 处理正常退出房间的返回指令
                // A normal leave, unlike code "510", resets no ready states and ends no game. The
                // play window is updated only when the leaver sat at the desk it shows.
                case "512":
                    var lh = (ResponseLeaveHall)protocol;
                    if (hallInfo.HallId == lh.HallId)
                    {
                        //用于判断哪里退出了房间
                        var finduser = userHallList.Single(x => x.UserId == lh.UserId);

                        var disconnectUser = finduser.Clone();//为了移除用户后还显示它的信息，所以这里先把它给保存
                        userHallList.Remove(finduser);

                        if (finduser.DeskId > 0)//判断是否是在座位上
                        {
                            deskContainer.RemoveDeskUser(disconnectUser);

                            //判断对话框是否存在，存在则移除 
                            if (frm != null && frm.DeskId == finduser.DeskId)
                            {
                                frm.RemoveUser(finduser.UserId);
                            }
                        }
                        Action<string> handler = DisplayText;
                        object[] param = {
                                           finduser.UserName + " left Hall " + lh.HallId                                   
                                        };
                        this.Invoke(handler, param);
                        Action handler1 = () => BindingDgUsers();
                        this.Invoke(handler1);
                    }
                    break;
                #endregion
                #region 处理加入房间的返回指令
                case "514":
                    var rj = (ResponseJoinHall)protocol;
                    if (hallInfo.HallId == rj.HallId)
                    {
                        // Only id, hall, score, name and image are set here. The desk, position
                        // and ready fields keep their defaults until a seat message arrives.
                        userHallList.Add(new ClientUserHallInfo()
                        {
                            UserId = rj.UserId,
                            HallId = rj.HallId,
                            Score = rj.Score,
                            UserName = rj.UserName,
                            ImageIndex = rj.ImageIndex
                        });
                        Action handler = () => BindingDgUsers();
                        this.Invoke(handler);
                        Action<string> handler1 = DisplayText;
                        object[] param = {
                                           rj.UserName + " join Hall " + rj.HallId                                   
                                        };
                        this.Invoke(handler1, param);
                    }
                    break;
                #endregion
                #region 加入的位置有其他人的处理
                case "516":
                    var jdFail = (JoinDeskFail)protocol;
                    if (hallInfo.HallId == jdFail.HallId)
                    {
                        // This carries no user check: any JoinDeskFail for this hall shows the
                        // box, and the list and desks are left unchanged.
                        MessageBox.Show("You can't join this position.");
                    }
                    break;
                #endregion

                #region 加入座位的处理
                case "518":
                    var jd = (JoinDesk)protocol;
                    if (hallInfo.HallId == jd.HallId)
                    {
                        //用来查找本用户
                        var findUser = userHallList.Single(x => x.UserId == jd.UserId);
                        //把原来的保存下来
                        var oldUserHall = new ClientUserHallInfo()
                        {
                            UserId = findUser.UserId,
                            DeskId = findUser.DeskId,
                            DeskPosition = findUser.DeskPosition,
                            IsPrepareOK = findUser.IsPrepareOK
                        };
                        //更新该用户的座位信息
                        findUser.DeskId = jd.DeskId;
                        // Before this, the user's old seat is copied, and the new desk and
                        // position come straight from the message. Ready state always starts false
                        // on a new seat.
                        findUser.DeskPosition = jd.DeskPosition;
                        findUser.IsPrepareOK = false;

                        // A user moving between seats is first removed from the old one. An old
                        // DeskId of 0 means there was no previous seat to clear.
                        if (oldUserHall.DeskId > 0)
                        {
                            deskContainer.RemoveDeskUser(oldUserHall);
                        }
                        //从原先的对话框中移除
                        if (frm != null && frm.DeskId == oldUserHall.DeskId)
                        {
                            // This removes the user from the window showing the old desk. When the
                            // user moves within the same desk, the AddUser or BindingControls step
                            // below puts them back.
                            frm.RemoveUser(findUser.UserId);
                        }
                        //重新绑定列表上的人员能否加入的标记
                        Action handler = () => BindingDgUsers();
                        // The grid is rebound before the desk view is updated, so the new DeskId
                        // shows in the list at once.
                        this.Invoke(handler);

                        //把自己和他人加载到指定的座位上
                        deskContainer.AddDeskUser(findUser);
                        //自己是否加入座位
                        if (UserSettings.Instance.UserId == jd.UserId)
                        {
                            // Records which hall this client is seated in; the leave cases set it
                            // back to 0.
                            UserSettings.Instance.SeatingHallId = jd.HallId;
                            //如果是自己，得加载发牌对话框
                            Action<int> handler1 = NotifyPlayingFormOpen;
                            object[] param = { jd.DeskId };
                            // The window is opened through Invoke, so it is created or reused on
                            // the UI thread. Because Invoke waits, frm is set by the time
                            // BindingControls runs below.
                            this.Invoke(handler1, param);


                            //把现在座位上的人加入到发牌的对话框中
                            var otherUsers = userHallList.Where(x => x.HallId == hallInfo.HallId && x.DeskId == jd.DeskId);
                            // findUser has already been updated to this desk, so this list
                            // includes the client itself along with everyone else at the desk.
                            frm.BindingControls(otherUsers.ToList());
                        }
                        else//如果是其他人，在对话框里添加其他人
                        {
                            if (frm != null && frm.DeskId == jd.DeskId)
                            {
                                // Another user's arrival reaches the play window only when that
                                // window shows the same desk.
                                frm.AddUser(findUser);
                            }
                        }
                    }
                    break;
                #endregion
                #region 离开座位的处理
                case "520":
                    var ld = (LeaveDesk)protocol;
                    if (hallInfo.HallId == ld.HallId)
                    {
                        var findUser = userHallList.Single(x => x.UserId == ld.UserId);

                        // The copy keeps the old desk and position, so RemoveDeskUser clears the
                        // right seat after findUser is reset to 0/0 and not ready.
                        var oldUserHall = findUser.Clone();//原先的用户座位
                        findUser.DeskId = 0;
                        findUser.DeskPosition = 0;
                        findUser.IsPrepareOK = false;

                        if (UserSettings.Instance.UserId == ld.UserId)
                        {
                            // 0 marks this client as not seated in any hall.
                            UserSettings.Instance.SeatingHallId = 0;
                            //如果是自己，关闭发牌窗口
                            Action handler1 = () => NotifyPlayingFormClose();
                            // Closing the window goes through NotifyPlayingFormClose, which
                            // expects frm to be set.
                            this.Invoke(handler1);
                        }
                        else if (frm != null && frm.DeskId == ld.DeskId)//如果是别人，直接从分发牌窗口中移除
                        {
                            //把别人离开的消息发到分发牌的窗口中
                            frm.RemoveUser(ld.UserId);
                        }
                        //从deskContainer中移除原先座位上的用户
                        deskContainer.RemoveDeskUser(oldUserHall);

                        //每次都重画整个列表
                        Action handler = () => BindingDgUsers();
                        this.Invoke(handler);
                    }
                    break;
                #endregion
                #region 强制离开桌子
                case "520.1":
                    var ldForce = (ForceLeaveDesk)protocol;
                    if (hallInfo.HallId == ldForce.HallId)
                    {
                        var findUser = userHallList.Single(x => x.UserId == ldForce.UserId);

                        var oldUserHall = findUser.Clone();//原先的用户座位
                        findUser.DeskId = 0;
                        findUser.DeskPosition = 0;
                        findUser.IsPrepareOK = false;
                        // A forced leave also brings the user's new score, which is applied here.
                        findUser.Score = ldForce.Score;

                        // Every other user at that desk loses ready state, so the next round needs
                        // all of them to ready again.
                        var isPrepareUsers = userHallList.Where(x => x.DeskId == ldForce.DeskId && x.UserId != ldForce.UserId);
                        foreach (var item in isPrepareUsers)
                        {
                            item.IsPrepareOK = false;
                        }

                        if (UserSettings.Instance.UserId == ldForce.UserId)
                        {
                            UserSettings.Instance.SeatingHallId = 0;
                            // When this client is the one forced out, IsPlaying is cleared before
                            // its window is closed.
                            UserSettings.Instance.IsPlaying = false;
                            //如果是自己，关闭发牌窗口
                            Action handler1 = () => NotifyPlayingFormClose();
                            this.Invoke(handler1);
                        }
                        else if (frm != null && frm.DeskId == ldForce.DeskId)//如果是别人，直接从分发牌窗口中移除
                        {
                            // When another player is forced out of this client's desk, the game is
                            // ended locally and IsPlaying is cleared.
                            UserSettings.Instance.IsPlaying = false;
                            //把别人离开的消息发到分发牌的窗口中
                            frm.RemoveUser(ldForce.UserId);
                            frm.SetGameOver();
                        }
                        //从deskContainer中移除原先座位上的用户
                        deskContainer.RemoveDeskUser(oldUserHall);
                        // The desk's status is reset after its departing user has been removed
                        // from the view.
                        deskContainer.ResetDeskStatus(oldUserHall.DeskId);

                        //每次都重画整个列表
                        Action handler = () => BindingDgUsers();
                        this.Invoke(handler);
                    }
                    break;
                #endregion
                #region 联机游戏
                //改变准备状态
                case "522":
                    var rp = (ResponsePrepareStatus)protocol;
                    if (hallInfo.HallId == rp.HallId)
                    {
                        var findUser = userHallList.Single(x => x.UserId == rp.UserId);
                        findUser.IsPrepareOK = rp.IsPrepareOK;
                        // The seat to update comes from the stored DeskPosition, not from the
                        // message; only the desk id and the ready flag come from the message.
                        deskContainer.UpdateDeskUserPrepareStatus(rp.DeskId, findUser.DeskPosition, rp.IsPrepareOK);

                        //调用发牌窗口改变准备状态
                        if (frm != null && frm.DeskId == rp.DeskId)
                        {
                            bool isGameStart = false;
                            //查找座位上面的所有用户，判断是否有hallInfo.AllowPeopleInDeskCount个人准备了
                            if (userHallList.Where(x => x.DeskId == rp.DeskId && x.IsPrepareOK).Count() == hallInfo.AllowPeopleInDeskCount)
                            {
                                //游戏开始
                                isGameStart = true;
                                // When the number of ready users at the desk reaches
                                // AllowPeopleInDeskCount (for example 3 of 3), the game starts.
                                // This check runs only when this client's window shows that desk,
                                // so IsPlaying is set only for a desk this client sits at.
                                UserSettings.Instance.IsPlaying = isGameStart;
                                frm.SetPrepareStatus(isGameStart);

                                // SetGameStart is passed the constant 1 as its score argument.
                                int score = 1;
                                frm.SetGameStart(score);
                            }

                            //自己改变状态，修改自身的准备状态指令
                            if (UserSettings.Instance.UserId == rp.UserId)
                            {
                                // The ready button text changes only for this client's own status
                                // change.
                                frm.SetPrepareText(rp.IsPrepareOK);
                            }
                        }
                    }
                    break;

                case "530":
                    var go = (GameOver)protocol;
                    if (hallInfo.HallId == go.HallId)
                    {
                        var query = userHallList.Where(x => x.DeskId == go.DeskId);
                        //更新分数
                        foreach (var item in query)
                        {
                            // ScoreList is indexed by seat position, so a user at DeskPosition 2
                            // gets ScoreList[2]. A position past the end of the list throws.
                            item.Score = go.ScoreList[item.DeskPosition];
                            item.IsPrepareOK = false;
                            if (item.UserId == UserSettings.Instance.UserId)
                            {
                                // IsPlaying is cleared only when this client was one of the desk's
                                // users.
                                UserSettings.Instance.IsPlaying = false;
                            }
                        }
                        Action handler = () => BindingDgUsers();
                        this.Invoke(handler);

                        // The desk is reset even when this client's window shows another desk or
                        // no desk.
                        deskContainer.ResetDeskStatus(go.DeskId);
                        if (frm != null && frm.DeskId == go.DeskId)
                        {
                            frm.SetGameOver();
                        }
                    }
                    break;

                case "532":
                    var rus = (ResponseUserScore)protocol;
                    if (hallInfo.HallId == rus.HallId)
                    {
                        // An unknown user is ignored here, but the grid is still rebound.
                        var findUser = userHallList.SingleOrDefault(x => x.UserId == rus.UserId);
                        if (findUser != null)
                        {
                            findUser.Score = rus.Score;
                        }

                        Action handler = () => BindingDgUsers();
                        this.Invoke(handler);
                    }
                    break;
                #endregion
                case "546":
                    // This is the same JoinDeskFail type under another code, shown with a
                    // different message.
                    var jdFail1 = (JoinDeskFail)protocol;
                    if (hallInfo.HallId == jdFail1.HallId)
                    {
                        MessageBox.Show("You are playing now. You can't join another game.");
                    }
                    break;
                case "554":
                    var failPrepare = (ResponsePrepareStatusFail)protocol;
                    if (hallInfo.HallId == failPrepare.HallId)
                    {
                        // The list, desks and window are left unchanged; only the notice is shown.
                        MessageBox.Show("You can't change prepare status. The game is starting now.");
                    }
                    break;
            }
        }
        #endregion
        /// <summary>
        /// Detaches the closing handler before Close, so frmPlayCard_FormClosing neither prompts
        /// nor sends a close request. It does nothing when no window is open.
        /// </summary>
        public void ClosePlayingForm()//强制关闭游戏窗体
        {
            if (frm != null)
            {
                frm.FormClosing -= new FormClosingEventHandler(frmPlayCard_FormClosing);
                frm.Close();
                frm.Dispose();
                frm = null;
            }
        }
        //关闭游戏发牌窗口
        private void NotifyPlayingFormClose()
        {
            // Requires an open window in frm. It detaches the handler the same way as
            // ClosePlayingForm, so closing from a server message never prompts or sends a close
            // request.
            frm.FormClosing -= new FormClosingEventHandler(frmPlayCard_FormClosing);
            frm.Close();
            frm.Dispose();
            frm = null;
            //重新让大厅获得焦点
            this.Focus();
        }
        //产生游戏发牌窗体 
        private void NotifyPlayingFormOpen(int deskId)
        {
            // A new window is created only once; after that, the same window is reused by changing
            // DeskId and calling ClearData.
            if (frm == null)
            {
                frm = new frmPlayCard();
                frm.DeskId = deskId;
                frm.FormClosing += new FormClosingEventHandler(frmPlayCard_FormClosing);
                // When the play window raises FocusEvent, focus goes back to this hall page.
                frm.FocusEvent += delegate(object e, EventArgs i)
                {
                    this.Focus();
                };
                frm.Show();
            }
            else
            {
                frm.DeskId = deskId;
                frm.ClearData();
                frm.Show();
            }
        }
        //关闭发牌窗口时并且正在游戏中时
        private void frmPlayCard_FormClosing(object sender, FormClosingEventArgs e)
        {
            //判断如果正在游戏中,而且自己还是玩家的话
            if (UserSettings.Instance.IsPlaying)
            {
                // The user is asked only while IsPlaying is set. Answering No cancels the close
                // and sends nothing.
                if (MessageBox.Show("You are Playing. Are you sure to exit the game? It will lost 60 Score!", "Alert", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                {
                    e.Cancel = true;
                    return;
                }
            }
            // Runs when the user answers Yes or was not playing, so every close done by the user
            // sends a close request.
            frm.SendCloseRequest();
        }

        //显示信息
        private void DisplayText(string msg)
        {
            // Each message takes its own line in the read-only log.
            msgViewBox.AppendText(msg + "\r\n");
        }
        //重新刷新列表
        private void BindingDgUsers()
        {
            // Binds a fresh snapshot of userHallList. Because ToList copies it, later changes to
            // userHallList show only after this method runs again.
            dgUsers.DataSource = null;
            var query = from user in userHallList
                        select new
                        {
                            UserName = user.UserName,
                            DeskId = user.DeskId,
                            Score = user.Score
                        };
            dgUsers.DataSource = query.ToList();
        }
    }
}
