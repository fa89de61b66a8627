/*
 * Runs the game lobby window: it logs the user in, then drives a chain of socket requests and
 * replies that fills and updates a tree of games and halls, and opens or closes hall tabs. Replies
 * arrive through the socket's BuildText event and OnBuildText marshals each one onto the form
 * thread. The startup order is fixed: score table ("539"/"540"), then hall list ("535"/"536"),
 * then first counts ("543"/"544"), and only after that does the timer start polling counts
 * ("537"/"538"). Per-hall player counts live in the HallInfo objects stored as tree node tags, and
 * every handler rewrites the node text as "Name(current/max)".
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Protocol.Base;
using Protocol.Common;
using Communication.Client;
using Protocol.Chat;
using EntitySet.Common;
using PlayCardClient.Properties;
using EntitySet.Client;

namespace PlayCardClient {
    /// <summary>
    /// 游戏大厅窗体。
    /// </summary>
    public partial class MainForm : Form {
        /// <summary>
        /// Replaced on each "536" reply; RemoveHallTab and the "550" case look up halls here by id
        /// with Single, so the id must be present exactly once.
        /// </summary>
        private List<HallInfo> hallList; //游戏大厅列表。
        /// <summary>
        /// Replaced by both "538" and "544" replies and read only by DisplayHallCountList.
        /// </summary>
        private List<HallCountInfo> hallCountTable; //每个大厅内的玩家数量。
        /// <summary>
        /// Filled by the "540" reply before the hall list is requested, so it is set before any
        /// hall node exists to double-click.
        /// </summary>
        private List<GameScoreInfo> gameScoreTable; //游戏的基本分数。
        /// <summary>
        /// Index of the tab last right-clicked, set in tabControlHallList_MouseDown and read by
        /// CloseMenuItem_Click; it is never 0 once set, because the main tab is skipped.
        /// </summary>
        private int number = 0;

        public MainForm() {
            InitializeComponent();
        }

        /// <summary>
        /// 发送请求大厅人数表。
        /// </summary>
        private void tmrUpdateHall_Tick(object sender, EventArgs e) {
            // Runs every 10000 ms once FireTimer enables the timer; the "538" reply refreshes the
            // counts through DisplayHallCountList.
            CommonProtocol message = new CommonProtocol { Protocol = "537" };
            SocketHelper.Instance().Send(message); //发送请求大厅人数表。
        }

        /// <summary>
        /// 初始化游戏大厅，订阅事件，发送请求大厅表。
        /// </summary>
        private void MainForm_Load(object sender, EventArgs e) {
            // The form stays hidden while the modal login dialog from Login runs.
            Visible = false;
            Cursor = Cursors.WaitCursor;
            ResizeRedraw = true;
            Login();
            // Only a completed login shows the lobby; otherwise the application exits without
            // subscribing to any socket events.
            if (UserSettings.Instance != null && UserSettings.Instance.LoginStatus) {
                picBoxHall.Image = Image.FromFile("Img/bgMM.jpg");
                Visible = true;
                Show(); Refresh();
                // Subscribing after login means no reply is handled before the lobby is visible
                // and its controls are set.
                SocketHelper.Instance().BuildText += OnBuildText; //订阅Socket的BuildText事件。
                toolStripUserName.Text = UserSettings.Instance.UserName;
                toolStripImage.Image = Image.FromFile("Img/DeskPlayer/player" + UserSettings.Instance.ImageIndex + ".gif");
                // Starts the startup chain; each later step is sent from the handler of the
                // previous reply.
                RequestGameScoreList();
            }
            else {
                // Mono's Application.Run fails on a maximized form that exits from its Load.
                WindowState = FormWindowState.Normal;
                Application.Exit();
            }
            Cursor = Cursors.Default;
        }

        /// <summary>
        /// 发送请求游戏积分表。
        /// </summary>
        private void RequestGameScoreList() {
            CommonProtocol message = new CommonProtocol { Protocol = "539" };
            SocketHelper.Instance().Send(message);
        }

        /// <summary>
        /// 发送请求大厅表。
        /// </summary>
        private void RequestHallList() {
            CommonProtocol message = new CommonProtocol { Protocol = "535" };
            SocketHelper.Instance().Send(message);
        }

        /// <summary>
        /// 发送请求第一次大厅表。
        /// </summary>
        private void RequestHallListFirstTime() {
            CommonProtocol message = new CommonProtocol { Protocol = "543" };
            SocketHelper.Instance().Send(message);
        }

        /// <summary>
        /// 处理用户进出大厅消息和请求大厅表及游戏积分表。
        /// </summary>
        public void OnBuildText(Object sender, EventArgs e) {
            // The sender is the received message itself; each case casts it to the response type
            // that goes with its protocol code.
            CommonProtocol message = (CommonProtocol)sender;
            String ptl = message.Protocol; //原协议。
            Action dlgt = null;
            ResponseLeaveHallFail lhf;
            switch (ptl) {
                case "510":
                    ResponseDisconnect rd = (ResponseDisconnect)message;
                    // Invoke runs DisplayTreeview on the form thread and blocks this thread until
                    // it returns; -1 lowers the hall's count by one, while "514" below raises it
                    // by one.
                    Invoke(new Action<Int32, Int32>(DisplayTreeview), rd.HallId, -1);
                    return;
                case "512":
                    ResponseLeaveHall lh = (ResponseLeaveHall)message;
                    Invoke(new Action<Int32, Int32>(DisplayTreeview), lh.HallId, -1);
                    return;
                case "514":
                    ResponseJoinHall jh = (ResponseJoinHall)message;
                    Invoke(new Action<Int32, Int32>(DisplayTreeview), jh.HallId, 1);
                    return;
                case "536": //请求大厅表和大厅统计表。服务器先返回大厅表，再返回大厅统计表。
                    ResponseHallList hl = (ResponseHallList)message;
                    hallList = hl.HallList;
                    if (dlgt == null) dlgt = () => DisplayHallAndGameList();
                    Invoke(dlgt);
                    return;
                case "538":
                    ResponseHallCount hc = (ResponseHallCount)message;
                    hallCountTable = hc.HallCount;
                    if (dlgt == null) dlgt = () => DisplayHallCountList();
                    Invoke(dlgt);
                    return;
                case "540":
                    ResponseGameScoreByUser gsl = (ResponseGameScoreByUser)message;
                    gameScoreTable = gsl.GameScoreList;
                    // The score table is stored, and only then is the hall list requested, which
                    // continues the chain at "536".
                    if (dlgt == null) dlgt = () => RequestHallList();
                    Invoke(dlgt);
                    return;
                case "544":
                    ResponseHallCount cfirst = (ResponseHallCount)message;
                    hallCountTable = cfirst.HallCount;
                    if (dlgt == null) dlgt = () => DisplayHallCountList();
                    Invoke(dlgt);
                    // Counts are shown first, then the polling timer is started, so polling begins
                    // only after the tree has been built and filled once.
                    dlgt = () => FireTimer();
                    Invoke(dlgt);
                    return;
                case "550":
                    lhf = (ResponseLeaveHallFail)message;
                    // The hall id must be in hallList exactly once, or Single throws on the socket
                    // thread.
                    HallInfo hinfo = hallList.Single<HallInfo>(x => x.HallId == lhf.HallId);
                    // Shown on the form's thread without waiting, so the socket thread goes on reading.
                    BeginInvoke(new Action(() => MessageBox.Show(this, "You can't leave " + hinfo.HallName + ". You are playing in this hall now!")));
                    return;
                case "552":
                    ResponseLeaveHallSuccessfully rhs = (ResponseLeaveHallSuccessfully)message;
                    // The seating hall is cleared only when the hall being left is the one the
                    // user sits in; leaving another hall keeps it.
                    if (UserSettings.Instance.SeatingHallId == rhs.HallId) {
                        UserSettings.Instance.SeatingHallId = 0;
                    }
                    Action<Int32> dell = RemoveHallTab;
                    Invoke(dell, rhs.HallId);
                    return;
            }
        }

        /// <summary>
        /// 显示大厅中的人数。
        /// </summary>
        private void DisplayTreeview(Int32 hallId, Int32 value) {
            // Every hall node's text is rewritten, but only the matching hall's count changes; for
            // a hall at 4/10 with value 1 the node becomes "Name(5/10)".
            foreach (TreeNode nodeGame in tvHallList.Nodes) {
                foreach (TreeNode nodeHall in nodeGame.Nodes) {
                    HallInfo hinfo = (HallInfo)nodeHall.Tag;
                    if (hinfo.HallId == hallId) {
                        hinfo.CurrentPeopleCount += value; //接收到有人进出某个大厅时，新的大厅人数。
                    }
                    nodeHall.Text = hinfo.HallName + "(" + hinfo.CurrentPeopleCount.ToString() + "/" + hinfo.MaxPeopleCount.ToString() + ")";
                }
            }
        }

        /// <summary>
        /// 根据hallCountTable中每个大厅的人数来更新大厅树。
        /// </summary>
        private void DisplayHallCountList() {
            // Each hall in the tree needs exactly one entry in hallCountTable, since Single throws
            // on none or on duplicates; the count is overwritten, not adjusted.
            foreach (TreeNode nodeGame in tvHallList.Nodes) {
                foreach (TreeNode nodeHall in nodeGame.Nodes) {
                    HallInfo hinfo = (HallInfo)nodeHall.Tag;
                    HallCountInfo hci = hallCountTable.Single<HallCountInfo>(x => x.HallId == hinfo.HallId);
                    hinfo.CurrentPeopleCount = hci.CurrentCount;
                    nodeHall.Text = hinfo.HallName + "(" + hinfo.CurrentPeopleCount.ToString() + "/" + hinfo.MaxPeopleCount.ToString() + ")";
                }
            }
        }

        /// <summary>
        /// 根据hallList显示大厅树。
        /// </summary>
        private void DisplayHallAndGameList() {
            // nodePrevGame holds the first hall node of the current game, and its Parent is that
            // game's node; a new game node is made whenever GameId differs from the previous
            // hall's.
            TreeNode nodePrevGame = null;
            foreach (HallInfo h in hallList) {
                // Halls must arrive grouped by GameId: ids 1,1,2 give two game nodes, the first
                // with two halls, while 1,2,1 give three game nodes.
                if (nodePrevGame == null || h.GameId != (Int32)nodePrevGame.Parent.Tag) {
                    TreeNode nodeGame = new TreeNode { Tag = h.GameId, Text = h.GameName };
                    tvHallList.Nodes.Add(nodeGame);
                    TreeNode nodeHall = new TreeNode { Tag = h, Text = h.HallName + "(" + h.CurrentPeopleCount.ToString() + "/" + h.MaxPeopleCount.ToString() + ")" };
                    nodeGame.Nodes.Add(nodeHall);
                    nodePrevGame = nodeHall;
                }
                else {
                    TreeNode nodeHall = new TreeNode { Tag = h, Text = h.HallName + "(" + h.CurrentPeopleCount.ToString() + "/" + h.MaxPeopleCount.ToString() + ")" };
                    nodePrevGame.Parent.Nodes.Add(nodeHall);
                }
            }
            // The tree nodes now exist, so the first counts can be requested; the "544" reply
            // fills them and starts the timer.
            RequestHallListFirstTime();
        }

        /// <summary>
        /// 启动计时器。
        /// </summary>
        private void FireTimer() {
            tmrUpdateHall.Enabled = true;
        }

        /// <summary>
        /// 用户登陆。
        /// </summary>
        private void Login() {
            // The settings file path must be set before UserSettings.Instance is read.
            UserSettings.FilePath = Settings.Default.SettingsFileName;
            if (UserSettings.Instance == null) {
                UserSettings.Delete();
            }
            ShowLoginForm();
        }

        /// <summary>
        /// 显示用户登陆窗口。
        /// </summary>
        private void ShowLoginForm() {
            LoginForm lf = new LoginForm();
            lf.Visible = false;
            // ShowDialog blocks until the login dialog closes; its outcome is read afterwards from
            // UserSettings.Instance.LoginStatus.
            lf.ShowDialog();
            lf.Close();
        }

        /// <summary>
        /// 移除大厅。
        /// </summary>
        /// <param name="hallId">大厅ID。</param>
        private void RemoveHallTab(Int32 hallId) {
            // The tab is found by matching its text to the hall name, the same text
            // tvHallList_DoubleClick compares through GetHallName.
            String hallName = hallList.Single<HallInfo>(x => x.HallId == hallId).HallName;
            HallTabPage tp = null;
            for (int i = 0; i < tabControlHall.TabCount; i++) {
                if (tabControlHall.TabPages[i].Text == hallName) {
                    tp = (HallTabPage)tabControlHall.TabPages[i];
                    break;
                }
            }
            // A tab with that name must exist here, or tp stays null and this call throws.
            tp.ClosePlayingForm(); //关闭游戏窗口。
            // Mono's TabControl throws when the selected tab that holds the focus is removed.
            tabControlHall.SelectedTab = tabMain;
            tabControlHall.Controls.Remove(tp);
            // The hall's UserHallInfo, added when the tab was opened by double-click, is removed
            // so that the settings no longer list this hall.
            UserHallInfo userHallInfo = UserSettings.Instance.UserHallList.Single<UserHallInfo>(x => x.HallId == tp.HallInfo.HallId);
            UserSettings.Instance.UserHallList.Remove(userHallInfo); //从UserSettings.UserHallList中移除。
            foreach (TreeNode nodeGame in tvHallList.Nodes) {
                foreach (TreeNode nodeHall in nodeGame.Nodes) {
                    HallInfo hinfo = (HallInfo)nodeHall.Tag;
                    if (hinfo.HallId == tp.HallInfo.HallId) {
                        // Lowers the local count by one to undo the increment made when the user
                        // entered the hall.
                        hinfo.CurrentPeopleCount -= 1;
                    }
                    nodeHall.Text = hinfo.HallName + "(" + hinfo.CurrentPeopleCount.ToString() + "/" + hinfo.MaxPeopleCount.ToString() + ")";
                }
            }
            // RemoveEvent is called last, after the tab has left the control and the tree has been
            // updated.
            tp.RemoveEvent();
        }

        /// <summary>
        /// 关闭当前选择的大厅。
        /// </summary>
        private void CloseMenuItem_Click(Object sender, EventArgs e) {
            // The tab is only closed later, when the "552" reply reaches RemoveHallTab; a "550"
            // reply shows a message instead.
            HallTabPage htp = (HallTabPage)tabControlHall.TabPages[number];
            // Leaving is refused locally only for the hall where the user is seated and playing;
            // other halls still send the request.
            if (UserSettings.Instance.IsPlaying && UserSettings.Instance.SeatingHallId == htp.HallInfo.HallId) {
                MessageBox.Show("You are playing now! You can't leave!");
                return;
            }
            RequestLeaveHall message = new RequestLeaveHall { Protocol = "511", HallId = htp.HallInfo.HallId };
            SocketHelper.Instance().Send(message); //发送请求离开某个大厅。
        }

        private void tabControlHallList_MouseDown(Object sender, MouseEventArgs e) {
            if (e.Button == MouseButtons.Right) {
                Point p = new Point(e.X, e.Y);
                Rectangle r = new Rectangle();
                // The loop starts at 1, so the main lobby tab at index 0 never shows the close
                // menu.
                for (int i = 1; i < tabControlHall.TabCount; i++) {
                    r = tabControlHall.GetTabRect(i);
                    if (r.Contains(p)) {
                        number = i; //右击的是已打开的大厅。
                        // Mouse coordinates are relative to the tab control, so the form's and the
                        // control's positions are added, plus a fixed 10, 30 offset.
                        contextMenuStripCloseHall.Show(Left + tabControlHall.Left + e.X + 10, Top + tabControlHall.Top + e.Y + 30);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// 双击大厅列表中的某一大厅。
        /// </summary>
        private void tvHallList_DoubleClick(Object sender, EventArgs e) {
            try {
                // Level 0 nodes are games; only level 1 nodes carry a HallInfo tag and can be
                // opened.
                if (tvHallList.SelectedNode.Level == 1) {
                    HallInfo hallInfo = (HallInfo)tvHallList.SelectedNode.Tag;
                    if (hallInfo.CurrentPeopleCount < hallInfo.MaxPeopleCount) {
                        HallTabPage htp = null;
                        //查询tab中是否已有此大厅，没有的话就打开，并加到控件集合。
                        var tcs = tabControlHall.Controls.Cast<Control>().Where(ctl => ctl.Text == GetHallName(tvHallList.SelectedNode.Text));
                        if (tcs.Count() == 0) {
                            // The count is raised locally at once, before any server message
                            // arrives.
                            hallInfo.CurrentPeopleCount += 1;
                            tvHallList.SelectedNode.Text = hallInfo.HallName + "(" + hallInfo.CurrentPeopleCount.ToString() + "/" + hallInfo.MaxPeopleCount.ToString() + ")";
                            var x = gameScoreTable.SingleOrDefault(x1 => x1.GameId == hallInfo.GameId);
                            // A game with no entry in gameScoreTable gets a score of 0.
                            Int32 score = x == null ? 0 : x.Score;
                            UserSettings.Instance.UserHallList.Add(new UserHallInfo { UserId = UserSettings.Instance.UserId, HallId = hallInfo.HallId, Score = score });
                            htp = new HallTabPage(hallInfo);
                            tabControlHall.Controls.Add(htp);
                        }
                        else {
                            htp = (HallTabPage)tcs.Single();
                        }
                        tabControlHall.SelectedTab = htp;
                    }
                    else {
                        MessageBox.Show("The hall " + hallInfo.HallName + " is full, please enter it later.");
                    }
                }
            }
            catch (Exception ex) {
                // Any exception here, such as one thrown when no node is selected, is only written
                // to the console.
                ConsoleOutput.ShowMessage(ex.Message);
            }
        }

        /// <summary>
        /// 获取大厅名称。
        /// </summary>
        private String GetHallName(String fullHallName) {
            // The text must contain '(', or IndexOf returns -1 and Substring throws; for "Hall
            // A(3/10)" the index is 6 and the result is "Hall A".
            Int32 index = fullHallName.IndexOf('(');
            return fullHallName.Substring(0, index);
        }
    }
}
