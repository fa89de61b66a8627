/*
 * A four-seat desk control that shows each seated player's name and picture and a status picture
 * built from every seat's ready flag, and lets the local user ask to sit down. The public methods
 * may run off the UI thread: each first edits the shared deskStatus string, then uses Invoke to
 * run a UI-thread binding method that redraws the seat and reloads the status picture from that
 * string. Clicking an empty seat sends a JoinDesk request. The seat display does not change on
 * click; it changes only when AddDeskUser is called.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Desk.Interface;
using EntitySet.Common;
using EntitySet.Client;
using Protocol.Common;
using Communication.Client;

namespace DeskLayout.Players4
{
    public class PaneDesk : UserControl, IDeskAddIn
    {
        /// <summary>
        /// Supplies the HallId and DeskId used in the label, the hall check and the join request.
        /// </summary>
        private DeskInfo deskInfo;
        // One '0'/'1' character per seat; it names the Img/Desk picture.
        private string deskStatus;

        private Label lblDeskNO;
        private Label label1;
        private Label label2;
        private Label label3;
        private Label label4;
        private Button btn1;
        private Button btn2;
        private Button btn3;
        private Button btn4;
        private PictureBox picStatus;
        private IContainer components = null;

        /// <summary>
        /// This constructor leaves deskInfo and deskStatus null. Build the control with the
        /// DeskInfo overload before calling any status method or letting a seat be clicked.
        /// </summary>
        public PaneDesk()
        {
            InitializeComponent();
        }

        public PaneDesk(DeskInfo deskInfo)
            : this()
        {
            this.deskInfo = deskInfo;
            // All four seats start not ready.
            deskStatus = "0000";
            lblDeskNO.Text = "- " + deskInfo.DeskId.ToString() + " -";
        }

        #region Public members

        /// <summary>
        /// Seats an initial list of users and keeps each user's own ready flag. Before each Invoke,
        /// the loop waits until the window handle exists, because Invoke needs a handle.
        /// </summary>
        public void BindUserListByDesk(List<ClientUserHallInfo> userList)
        {
            foreach (ClientUserHallInfo user in userList)
            {
                UpdateDeskStatus(user.DeskPosition, user.IsPrepareOK);
                while (!this.IsHandleCreated) { }
                this.Invoke(new Action<ClientUserHallInfo>(BindingControlsForAddUser), user);
            }
        }

        public void AddDeskUser(ClientUserHallInfo user)
        {
            // A user who has just joined always starts not ready, whatever their IsPrepareOK value
            // says. The window handle must already exist for Invoke.
            UpdateDeskStatus(user.DeskPosition, false);
            this.Invoke(new Action<ClientUserHallInfo>(BindingControlsForAddUser), user);
        }

        public void RemoveDeskUser(ClientUserHallInfo user)
        {
            UpdateDeskStatus(user.DeskPosition, false);
            this.Invoke(new Action<ClientUserHallInfo>(BindingControlsForRemoveUser), user);
        }

        public void UpdateDeskUserPrepareStatus(int deskPosition, bool isPrepareOK)
        {
            UpdateDeskStatus(deskPosition, isPrepareOK);
            // The seat button's Tag holds the seated user.
            ClientUserHallInfo user = (ClientUserHallInfo)this.Controls["btn" + deskPosition].Tag;
            this.Invoke(new Action<ClientUserHallInfo>(BindingControlsForUpdateDeskUserPrepareStatus), user);
        }

        #endregion

        #region Private members

        private void BindingControlsForAddUser(ClientUserHallInfo user)
        {
            string name = user.UserName;
            // Relative paths resolve against the process's current directory. Image.FromFile
            // throws if the file is missing.
            Image img = Image.FromFile("Img/DeskPlayer/player" + user.ImageIndex + ".gif");
            switch (user.DeskPosition)
            {
                case 1:
                    label1.Text = name;
                    btn1.Image = img;
                    btn1.Tag = user;
                    break;
                case 2:
                    label2.Text = name;
                    btn2.Image = img;
                    btn2.Tag = user;
                    break;
                case 3:
                    label3.Text = name;
                    btn3.Image = img;
                    btn3.Tag = user;
                    break;
                case 4:
                    label4.Text = name;
                    btn4.Image = img;
                    btn4.Tag = user;
                    break;
            }
            // The path is built from the current status string, so "0100" loads
            // Img/Desk/Desk0100.gif.
            picStatus.Image = Image.FromFile("Img/Desk/Desk" + deskStatus + ".gif");
        }

        private void BindingControlsForRemoveUser(ClientUserHallInfo user)
        {
            switch (user.DeskPosition)
            {
                case 1:
                    label1.Text = "";
                    btn1.Image = null;
                    btn1.Tag = null;
                    break;
                case 2:
                    label2.Text = "";
                    btn2.Image = null;
                    btn2.Tag = null;
                    break;
                case 3:
                    label3.Text = "";
                    btn3.Image = null;
                    btn3.Tag = null;
                    break;
                case 4:
                    label4.Text = "";
                    btn4.Image = null;
                    btn4.Tag = null;
                    break;
            }
            // Uses the string the caller has already reset to '0' for this seat.
            picStatus.Image = Image.FromFile("Img/Desk/Desk" + deskStatus + ".gif");
        }

        private void BindingControlsForUpdateDeskUserPrepareStatus(ClientUserHallInfo user)
        {
            switch (user.DeskPosition)
            {
                case 1:
                    btn1.Tag = user;
                    break;
                case 2:
                    btn2.Tag = user;
                    break;
                case 3:
                    btn3.Tag = user;
                    break;
                case 4:
                    btn4.Tag = user;
                    break;
            }
            picStatus.Image = Image.FromFile("Img/Desk/Desk" + deskStatus + ".gif");
        }

        public void ResetDeskStatus()
        {
            // Clears every seat's ready flag. Names, pictures and Tags are kept.
            deskStatus = "0000";
            picStatus.Image = Image.FromFile("Img/Desk/Desk" + deskStatus + ".gif");
        }

        private void UpdateDeskStatus(int deskPosition, bool isPrepareOK)
        {
            string deskStatus = this.deskStatus.ToString();
            // Replaces one character, counting seats from 1. For example, "0000" with seat 3 ready
            // gives "00" + "1" + "0" = "0010". A seat outside 1–4 makes Substring throw.
            deskStatus = deskStatus.Substring(0, deskPosition - 1) + (isPrepareOK ? "1" : "0") + deskStatus.Substring(deskPosition);
            this.deskStatus = deskStatus;
        }

        #endregion

        #region Event handlers

        private void btn_Click(object sender, EventArgs e)
        {
            // The checks run in this order: being in a game blocks first, then being seated in
            // another hall (SeatingHallId above 0 and different from this desk's hall), then
            // whether the seat is taken.
            if (UserSettings.Instance.IsPlaying)
            {
                MessageBox.Show("You are now in playing.");
                lblDeskNO.Focus();
            }
            else if (UserSettings.Instance.SeatingHallId > 0 && UserSettings.Instance.SeatingHallId != deskInfo.HallId)
            {
                MessageBox.Show("You are now seating in another hall.");
                lblDeskNO.Focus();
            }
            else
            {
                Button btn = (Button)sender;

                // A non-null Tag means a user is already bound to this seat.
                if (btn.Tag != null)
                {
                    MessageBox.Show("This position has already been seated.");
                    lblDeskNO.Focus();
                }
                else
                {
                    // The button stays disabled only while Send runs.
                    btn.Enabled = false;

                    ClientUserHallInfo userToJoin = (ClientUserHallInfo)btn.Tag;

                    JoinDesk reqUpdateSeat = new JoinDesk
                    {
                        Protocol = "515",
                        HallId = deskInfo.HallId,
                        DeskId = deskInfo.DeskId,
                        DeskPosition = Convert.ToInt32(btn.Name.Substring(3)),
                    };

                    // The local display does not change here. The seat is drawn only when
                    // AddDeskUser is called for it.
                    SocketHelper.Instance().Send(reqUpdateSeat);
                    btn.Enabled = true;
                    lblDeskNO.Focus();
                }
            }
        }

        #endregion

        #region Component Designer generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// All four seat buttons share btn_Click. Their names btn1–btn4 are what the click handler
        /// and UpdateDeskUserPrepareStatus use to find seat numbers.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(PaneDesk));
            this.btn1 = new Button();
            this.btn2 = new Button();
            this.btn3 = new Button();
            this.btn4 = new Button();
            this.lblDeskNO = new Label();
            this.label1 = new Label();
            this.label2 = new Label();
            this.label3 = new Label();
            this.label4 = new Label();
            this.picStatus = new PictureBox();
            ((ISupportInitialize)(this.picStatus)).BeginInit();
            this.SuspendLayout();
            //
            // btn1
            //
            this.btn1.BackgroundImage = ((Image)(resources.GetObject("btn1.BackgroundImage")));
            this.btn1.Cursor = Cursors.Hand;
            this.btn1.FlatStyle = FlatStyle.Flat;
            this.btn1.ForeColor = Color.FromArgb(40, 105, 158);
            this.btn1.Location = new Point(110, 58);
            this.btn1.Name = "btn1";
            this.btn1.Size = new Size(37, 37);
            this.btn1.TabIndex = 10;
            this.btn1.Click += new EventHandler(this.btn_Click);
            //
            // btn2
            //
            this.btn2.BackgroundImage = ((Image)(resources.GetObject("btn2.BackgroundImage")));
            this.btn2.Cursor = Cursors.Hand;
            this.btn2.FlatStyle = FlatStyle.Flat;
            this.btn2.ForeColor = Color.FromArgb(40, 105, 158);
            this.btn2.Location = new Point(62, 102);
            this.btn2.Name = "btn2";
            this.btn2.Size = new Size(37, 37);
            this.btn2.TabIndex = 11;
            this.btn2.Click += new EventHandler(this.btn_Click);
            //
            // btn3
            //
            this.btn3.BackgroundImage = ((Image)(resources.GetObject("btn3.BackgroundImage")));
            this.btn3.Cursor = Cursors.Hand;
            this.btn3.FlatStyle = FlatStyle.Flat;
            this.btn3.ForeColor = Color.FromArgb(40, 105, 158);
            this.btn3.Location = new Point(13, 58);
            this.btn3.Name = "btn3";
            this.btn3.Size = new Size(37, 37);
            this.btn3.TabIndex = 12;
            this.btn3.Click += new EventHandler(this.btn_Click);
            //
            // btn4
            //
            this.btn4.BackgroundImage = ((Image)(resources.GetObject("btn4.BackgroundImage")));
            this.btn4.Cursor = Cursors.Hand;
            this.btn4.FlatStyle = FlatStyle.Flat;
            this.btn4.ForeColor = Color.FromArgb(40, 105, 158);
            this.btn4.Location = new Point(62, 5);
            this.btn4.Name = "btn4";
            this.btn4.Size = new Size(37, 37);
            this.btn4.TabIndex = 13;
            this.btn4.Click += new EventHandler(this.btn_Click);
            //
            // lblDeskNO
            //
            this.lblDeskNO.Location = new Point(62, 144);
            this.lblDeskNO.Name = "lblDeskNO";
            this.lblDeskNO.Size = new Size(40, 10);
            this.lblDeskNO.TabIndex = 18;
            //
            // label1
            //
            this.label1.Font = new Font("SimSun", 8.5F);
            this.label1.ForeColor = SystemColors.HighlightText;
            this.label1.Location = new Point(107, 104);
            this.label1.Name = "label1";
            this.label1.Size = new Size(50, 12);
            this.label1.TabIndex = 14;
            //
            // label2
            //
            this.label2.Font = new Font("SimSun", 8.5F);
            this.label2.ForeColor = SystemColors.HighlightText;
            this.label2.Location = new Point(8, 120);
            this.label2.Name = "label2";
            this.label2.Size = new Size(50, 12);
            this.label2.TabIndex = 15;
            //
            // label3
            //
            this.label3.Font = new Font("SimSun", 8.5F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.label3.ForeColor = SystemColors.HighlightText;
            this.label3.Location = new Point(8, 32);
            this.label3.Name = "label3";
            this.label3.Size = new Size(50, 12);
            this.label3.TabIndex = 16;
            //
            // label4
            //
            this.label4.Font = new Font("SimSun", 8.5F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.label4.ForeColor = SystemColors.HighlightText;
            this.label4.Location = new Point(104, 8);
            this.label4.Name = "label4";
            this.label4.Size = new Size(50, 12);
            this.label4.TabIndex = 17;
            //
            // picStatus
            //
            this.picStatus.BackgroundImage = ((Image)(resources.GetObject("picStatus.BackgroundImage")));
            this.picStatus.Location = new Point(57, 44);
            this.picStatus.Name = "picStatus";
            this.picStatus.Size = new Size(50, 56);
            this.picStatus.TabIndex = 19;
            this.picStatus.TabStop = false;
            //
            // PaneDesk
            //
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.FromArgb(40, 105, 158);
            this.Controls.Add(this.btn1);
            this.Controls.Add(this.btn2);
            this.Controls.Add(this.btn3);
            this.Controls.Add(this.btn4);
            this.Controls.Add(this.picStatus);
            this.Controls.Add(this.lblDeskNO);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label4);
            this.Name = "PaneDesk";
            this.Size = new Size(160, 160);
            ((ISupportInitialize)(this.picStatus)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
