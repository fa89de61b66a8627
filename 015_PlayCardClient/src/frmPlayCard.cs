/*
 * Desk window for one desk in a hall. It keeps the list of seated users, shows chat and join or
 * leave notices, and sends desk requests (chat, ready toggle, game result, leaving) through the
 * shared socket helper. Methods fed by server events marshal their UI work through Invoke so they
 * can be called off the UI thread, but the user list itself is read and changed on the caller's
 * thread. BindingControls must run before any method that reads that list, and ClearData sets it
 * back to null. The ready button's Tag holds what the next click will ask for, and replies from
 * the server flip it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using EntitySet.Client;
using EntitySet.Common;
using Communication.Client;
using Protocol.Chat;
using Protocol.Common;
using Desk.Interface;

namespace PlayCardClient
{
    public partial class frmPlayCard : Form
    {
        /// <summary>
        /// Raised with a null sender when the Hall button is clicked; subscribers decide what
        /// focusing means.
        /// </summary>
        public event EventHandler FocusEvent;
        /// <summary>
        /// Holds the same list object passed to BindingControls, so adds and removes here also
        /// change the caller's list.
        /// </summary>
        private List<ClientUserHallInfo> userDeskList;

        /// <summary>
        /// Stamped onto every desk request this form sends.
        /// </summary>
        private int deskId;

        public int DeskId
        {
            get { return deskId; }
            set { deskId = value; }
        }

        public frmPlayCard()
        {
            InitializeComponent();

            // Relative path resolved against the current working directory; a missing file throws
            // and the form can't be built.
            this.panelLeft.BackgroundImage = Image.FromFile(@"Img/bgCard.gif");
            this.btnPlay.Visible = false;
            this.btnPrepare.Text = "I'm OK";
            // Tag "1" means the next click reports ready (IsPrepareOK true); "0" means it
            // withdraws.
            this.btnPrepare.Tag = "1";
        }

        /// <summary>
        /// Makes no Invoke call, so it must run on the UI thread; it leaves Play visibility and
        /// Prepare enabled state as they are.
        /// </summary>
        public void ClearData()
        {
            userDeskList = null;
            dgUsers.DataSource = null;
            msgViewBox.Text = "";
            sendBox.Text = "";
            btnPrepare.Text = "I'm OK";
            btnPrepare.Tag = "1";
        }

        public void AddUser(ClientUserHallInfo user)
        {
            // Invoke blocks until the UI thread has shown the notice, so the notice appears before
            // the list changes.
            this.Invoke(new Action<string>(DisplayText), user.UserName + " join.");

            userDeskList.Add(user);

            this.Invoke(new Action(() => BindingUsers()));
        }

        /// <summary>
        /// remove a user
        /// </summary>
        public void RemoveUser(int userId)
        {
            // Single throws InvalidOperationException if the id is absent or appears twice; in
            // that case nothing is removed or shown.
            var user = userDeskList.Single(x => x.UserId == userId);
            userDeskList.Remove(user);
            this.Invoke(new Action<string>(DisplayText), user.UserName + " left.");
            this.Invoke(new Action(() => BindingUsers()));
        }

        public void BindingControls(List<ClientUserHallInfo> userDeskList)
        {
            this.userDeskList = userDeskList;

            this.Invoke(new Action<string>(DisplayText), "Welcome " + UserSettings.Instance.UserName);
            this.Invoke(new Action(() => BindingUsers()));
        }

        #region DataGridView Bindings

        private void BindingUsers()
        {
            // Projects to an anonymous type so the grid shows only UserName and Score columns.
            var users = userDeskList.Select(user => new
            {
                UserName = user.UserName,
                Score = user.Score
            });

            dgUsers.DataSource = null;
            // ToList takes a snapshot, so later list changes show up only on the next rebind.
            dgUsers.DataSource = users.ToList();
        }
        #endregion

        #region Chat
        public void ReceiveChatMessage(string message)
        {
            this.Invoke(new Action<string>(DisplayText), message);
        }

        private void DisplayText(string msg)
        {
            msgViewBox.AppendText(msg + "\r\n");
        }

        private void btnHall_Click(object sender, EventArgs e)
        {
            if (this.FocusEvent != null)
            {
                FocusEvent(null, EventArgs.Empty);
            }
        }

        private void sendButton_Click(object sender, EventArgs e)
        {
            // Whitespace-only input sends nothing and leaves the box as it is.
            if (sendBox.Text.Trim() != "")
            {
                DeskChatMessage msg = new DeskChatMessage();
                msg.Protocol = "505";
                msg.DeskId = deskId;
                msg.HallId = UserSettings.Instance.SeatingHallId;
                msg.Message = sendBox.Text.Trim();
                SocketHelper.Instance().Send(msg);
                // Cleared only after Send returns, so if Send throws the typed text stays in the
                // box.
                sendBox.Text = "";
            }
        }
        #endregion

        public void SetPrepareStatus(bool isPlaying)
        {
            // Inverted: the button is enabled only while not playing.
            this.Invoke(new Action<bool>(SetPrepareButton), !isPlaying);
        }

        private void SetPrepareButton(bool enabled)
        {
            btnPrepare.Enabled = enabled;
        }


        /// <summary>
        /// Sends what the current Tag asks for without changing the Tag; the label flips only when
        /// SetPrepareText later delivers the server reply.
        /// </summary>
        private void btnPrepare_Click(object sender, EventArgs e)
        {
            RequestPrepareStatus status = new RequestPrepareStatus()
            {
                Protocol = "521",
                DeskId = deskId,
                HallId = UserSettings.Instance.SeatingHallId,
                IsPrepareOK = (string)btnPrepare.Tag == "1" ? true : false,
            };
            SocketHelper.Instance().Send(status);
        }

        public void SetPrepareText(bool isPrepareOK)
        {
            this.Invoke(new Action<bool>(ChangePrepareText), isPrepareOK);
        }
        private void ChangePrepareText(bool isPrepareOK)
        {
            string isOK = isPrepareOK ? "0" : "1";
            btnPrepare.Tag = isOK;
            if (isOK == "1")
            {
                btnPrepare.Text = "I'm OK";
            }
            else if (isOK == "0")
            {
                btnPrepare.Text = "I'm not OK";
            }
        }

        public void SetGameStart(int vulnerability)
        {
            // Single throws if the local user isn't in the list; only the user whose DeskPosition
            // equals the given value gets the Play button.
            var user = userDeskList.Single(x => x.UserId == UserSettings.Instance.UserId);
            if (user.DeskPosition == vulnerability)
            {
                this.Invoke(new Action(() => SetPlayButtonVisible()));
            }
        }

        private void SetPlayButtonVisible()
        {
            btnPlay.Visible = true;
        }

        private void btnPlay_Click(object sender, EventArgs e)
        {
            // The scores are literal values keyed 1 to 4 and are sent unchanged in the game-over
            // request.
            Dictionary<int, int> scoreList = new Dictionary<int, int>();
            scoreList[1] = 20;
            scoreList[2] = -20;
            scoreList[3] = 30;
            scoreList[4] = 0;

            GameOver gameOver = new GameOver()
            {
                Protocol = "529",
                HallId = UserSettings.Instance.SeatingHallId,
                DeskId = deskId,
                ScoreList = scoreList
            };

            SocketHelper.Instance().Send(gameOver);
        }

        public void SetGameOver()
        {
            this.Invoke(new Action(() => BindingControlsForGameOver()));
        }

        /// <summary>
        /// Resets the ready state the same way ClearData does, then rebinds from userDeskList as it
        /// stands.
        /// </summary>
        private void BindingControlsForGameOver()
        {
            btnPlay.Visible = false;
            btnPrepare.Enabled = true;

            DisplayText("Game Over");

            btnPrepare.Text = "I'm OK";
            btnPrepare.Tag = "1";

            BindingUsers();
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            // Asks for confirmation only while playing; No returns without sending. The form
            // itself is not closed here, only the leave request is sent.
            if (UserSettings.Instance.IsPlaying)
            {
                var diaglogResult = MessageBox.Show("You are Playing. Are you sure to exit the game? It will lost 60 Score!", "Alert", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (diaglogResult == DialogResult.No)
                {
                    return;
                }
            }
            SendCloseRequest();
        }

        private void frmPlayCard_KeyDown(object sender, KeyEventArgs e)
        {
            // Alt+F4 takes the same path as the Exit button; on No the key is marked handled and
            // nothing is sent.
            if (e.KeyCode == Keys.F4 && e.Alt == true)
            {
                if (UserSettings.Instance.IsPlaying)
                {
                    var diaglogResult = MessageBox.Show("You are Playing. Are you sure to exit the game? It will lost 60 Score!", "Alert", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                    if (diaglogResult == DialogResult.No)
                    {
                        e.Handled = true;
                        return;
                    }
                }
                SendCloseRequest();
            }
        }

        /// <summary>
        /// Public so other code can send the leave request; DeskId returns the same value as
        /// deskId.
        /// </summary>
        public void SendCloseRequest()
        {
            LeaveDesk lh = new LeaveDesk()
            {
                Protocol = "519",
                UserId = UserSettings.Instance.UserId,
                HallId = UserSettings.Instance.SeatingHallId,
                DeskId = this.DeskId
            };
            SocketHelper.Instance().Send(lh);
        }

    }
}
