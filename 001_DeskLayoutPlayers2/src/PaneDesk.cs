/*
 * A two-seat desk pane that shows who sits at one hall desk and each seat's ready state, picks a
 * desk picture from those states, and lets the user ask for a free seat. The public join, leave,
 * bulk-bind and ready-change methods first rewrite deskStatus on the calling thread. They then use
 * Invoke to set labels, button images and Tags on the UI thread and reload the desk picture. The
 * seat buttons' Tags also record occupancy: a click on a tagged button is refused, and the ready
 * update reads its user back from the Tag.
 */
namespace DeskLayout.Players2
{
    using Communication.Client;
    using Desk.Interface;
    using EntitySet.Client;
    using EntitySet.Common;
    using Protocol.Common;
    using Protocol.Base;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public class PaneDesk : UserControl, IDeskAddIn
    {
        private DeskInfo deskInfo;
        // One '0'/'1' character per seat; it names the Img/Desk picture.
        private string deskStatus;
        private Label lblDeskNO;
        private Label label1;
        private Label label2;
        private Label label3;
        private Label label4;
        private Button btn1;
        private PictureBox picStatus;
        private Button btn2;
        private IContainer components = null;

        public PaneDesk()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Both seats start as not ready ("00"). The number label shows the desk id framed by
        /// dashes, e.g. "- 3 -".
        /// </summary>
        public PaneDesk(DeskInfo deskInfo) : this()
        {
            this.deskInfo = deskInfo;
            this.deskStatus = "00";
            this.lblDeskNO.Text = "- " + deskInfo.DeskId.ToString() + " -";
        }

        public void AddDeskUser(ClientUserHallInfo user)
        {
            // A seat that is just joined is always recorded as not ready, whatever the user's own
            // state. This happens before Invoke, so the picture loaded on the UI thread already
            // reflects it.
            this.UpdateDeskStatus(user.DeskPosition, false);
            Action<ClientUserHallInfo> action = new Action<ClientUserHallInfo>(this.BindingControlsForAddUser);
            base.Invoke(action, new object[] { user });
        }

        public void BindUserListByDesk(List<ClientUserHallInfo> userList)
        {
            foreach (ClientUserHallInfo info in userList)
            {
                this.UpdateDeskStatus(info.DeskPosition, info.IsPrepareOK);
                // Spins until the control's window handle exists, because Invoke needs a handle.
                while (!base.IsHandleCreated)
                {
                }
                Action<ClientUserHallInfo> action = new Action<ClientUserHallInfo>(this.BindingControlsForAddUser);
                base.Invoke(action, new object[] { info });
            }
        }

        private void BindingControlsForAddUser(ClientUserHallInfo user)
        {
            string userName = user.UserName;
            // The avatar file comes from ImageIndex, e.g. 3 loads Img/DeskPlayer/player3.gif. A
            // position other than 1 or 2 changes no seat controls but still reloads the desk
            // picture.
            Image image = Image.FromFile("Img/DeskPlayer/player" + user.ImageIndex + ".gif");
            switch (user.DeskPosition)
            {
                case 1:
                    this.label1.Text = userName;
                    this.btn1.Image = image;
                    this.btn1.Tag = user;
                    break;

                case 2:
                    this.label2.Text = userName;
                    this.btn2.Image = image;
                    this.btn2.Tag = user;
                    break;
            }
            // The picture name comes from the status string, e.g. seat 1 ready and seat 2 not
            // gives "10" and Img/Desk/Desk10.gif.
            this.picStatus.Image = Image.FromFile("Img/Desk/Desk" + this.deskStatus + ".gif");
        }

        /// <summary>
        /// Clearing the Tag marks the seat free again, so btn_Click will accept it.
        /// </summary>
        private void BindingControlsForRemoveUser(ClientUserHallInfo user)
        {
            switch (user.DeskPosition)
            {
                case 1:
                    this.label1.Text = "";
                    this.btn1.Image = null;
                    this.btn1.Tag = null;
                    break;

                case 2:
                    this.label2.Text = "";
                    this.btn2.Image = null;
                    this.btn2.Tag = null;
                    break;
            }
            this.picStatus.Image = Image.FromFile("Img/Desk/Desk" + this.deskStatus + ".gif");
        }

        /// <summary>
        /// Only the stored user object is refreshed; the name and avatar stay as they were.
        /// </summary>
        private void BindingControlsForUpdateDeskUserPrepareStatus(ClientUserHallInfo user)
        {
            switch (user.DeskPosition)
            {
                case 1:
                    this.btn1.Tag = user;
                    break;

                case 2:
                    this.btn2.Tag = user;
                    break;
            }
            this.picStatus.Image = Image.FromFile("Img/Desk/Desk" + this.deskStatus + ".gif");
        }

        private void btn_Click(object sender, EventArgs e)
        {
            if (UserSettings.Instance.IsPlaying)
            {
                MessageBox.Show("You are now in playing.");
                this.lblDeskNO.Focus();
            }
            else
            {
                // A SeatingHallId above zero means the user sits in some hall, so a desk in a
                // different hall is refused.
                if ((UserSettings.Instance.SeatingHallId > 0) && (UserSettings.Instance.SeatingHallId != this.deskInfo.HallId))
                {
                    MessageBox.Show("You are now seating in another hall.");
                    this.lblDeskNO.Focus();
                }
                else
                {
                    Button button = (Button) sender;
                    if (button.Tag != null)
                    {
                        MessageBox.Show("This position has already been seated.");
                        this.lblDeskNO.Focus();
                    }
                    else
                    {
                        // The button is disabled only while Send runs and is re-enabled as soon as
                        // it returns.
                        button.Enabled = false;
                        // The position is parsed from the button name, e.g. "btn2".Substring(3)
                        // gives "2", so the name and the seat number must stay in step.
                        JoinDesk message = new JoinDesk {
                            Protocol = "515",
                            HallId = this.deskInfo.HallId,
                            DeskId = this.deskInfo.DeskId,
                            DeskPosition = Convert.ToInt32(button.Name.Substring(3))
                        };
                        SocketHelper.Instance().Send(message);
                        button.Enabled = true;
                        this.lblDeskNO.Focus();
                    }
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager manager = new ComponentResourceManager(typeof(PaneDesk));
            this.btn1 = new Button();
            this.lblDeskNO = new Label();
            this.label1 = new Label();
            this.label2 = new Label();
            this.label3 = new Label();
            this.label4 = new Label();
            this.picStatus = new PictureBox();
            this.btn2 = new Button();
            ((ISupportInitialize) this.picStatus).BeginInit();
            base.SuspendLayout();
            this.btn1.BackgroundImage = (Image) manager.GetObject("btn1.BackgroundImage");
            this.btn1.Cursor = Cursors.Hand;
            this.btn1.FlatStyle = FlatStyle.Flat;
            this.btn1.ForeColor = Color.FromArgb(40, 0x69, 0x9e);
            this.btn1.Location = new Point(110, 0x3a);
            this.btn1.Name = "btn1";
            this.btn1.Size = new Size(0x25, 0x25);
            this.btn1.TabIndex = 10;
            this.btn1.Click += new EventHandler(this.btn_Click);
            this.lblDeskNO.Location = new Point(0x3e, 0x90);
            this.lblDeskNO.Name = "lblDeskNO";
            this.lblDeskNO.Size = new Size(40, 10);
            this.lblDeskNO.TabIndex = 0x12;
            this.label1.Font = new Font("SimSun", 8.5f);
            this.label1.ForeColor = SystemColors.HighlightText;
            this.label1.Location = new Point(0x6b, 0x68);
            this.label1.Name = "label1";
            this.label1.Size = new Size(50, 12);
            this.label1.TabIndex = 14;
            this.label2.Font = new Font("SimSun", 8.5f);
            this.label2.ForeColor = SystemColors.HighlightText;
            this.label2.Location = new Point(8, 120);
            this.label2.Name = "label2";
            this.label2.Size = new Size(50, 12);
            this.label2.TabIndex = 15;
            this.label3.Font = new Font("SimSun", 8.5f, FontStyle.Regular, GraphicsUnit.Point, 0x86);
            this.label3.ForeColor = SystemColors.HighlightText;
            this.label3.Location = new Point(8, 0x20);
            this.label3.Name = "label3";
            this.label3.Size = new Size(50, 12);
            this.label3.TabIndex = 0x10;
            this.label4.Font = new Font("SimSun", 8.5f, FontStyle.Regular, GraphicsUnit.Point, 0x86);
            this.label4.ForeColor = SystemColors.HighlightText;
            this.label4.Location = new Point(0x68, 8);
            this.label4.Name = "label4";
            this.label4.Size = new Size(50, 12);
            this.label4.TabIndex = 0x11;
            this.picStatus.BackgroundImage = (Image) manager.GetObject("picStatus.BackgroundImage");
            this.picStatus.Location = new Point(0x39, 0x2c);
            this.picStatus.Name = "picStatus";
            this.picStatus.Size = new Size(50, 0x38);
            this.picStatus.TabIndex = 0x13;
            this.picStatus.TabStop = false;
            this.btn2.BackgroundImage = (Image) manager.GetObject("btn2.BackgroundImage");
            this.btn2.Cursor = Cursors.Hand;
            this.btn2.FlatStyle = FlatStyle.Flat;
            this.btn2.ForeColor = Color.FromArgb(40, 0x69, 0x9e);
            this.btn2.Location = new Point(13, 0x3a);
            this.btn2.Name = "btn2";
            this.btn2.Size = new Size(0x25, 0x25);
            this.btn2.TabIndex = 12;
            this.btn2.Click += new EventHandler(this.btn_Click);
            base.AutoScaleDimensions = new SizeF(6f, 12f);
            base.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.FromArgb(40, 0x69, 0x9e);
            base.Controls.Add(this.btn1);
            base.Controls.Add(this.btn2);
            base.Controls.Add(this.picStatus);
            base.Controls.Add(this.lblDeskNO);
            base.Controls.Add(this.label1);
            base.Controls.Add(this.label2);
            base.Controls.Add(this.label3);
            base.Controls.Add(this.label4);
            base.Name = "PaneDesk";
            base.Size = new Size(160, 160);
            ((ISupportInitialize) this.picStatus).EndInit();
            base.ResumeLayout(false);
        }

        public void RemoveDeskUser(ClientUserHallInfo user)
        {
            // As with joining, the seat's character is reset to "0" before the controls are
            // cleared.
            this.UpdateDeskStatus(user.DeskPosition, false);
            Action<ClientUserHallInfo> action = new Action<ClientUserHallInfo>(this.BindingControlsForRemoveUser);
            base.Invoke(action, new object[] { user });
        }

        public void ResetDeskStatus()
        {
            this.deskStatus = "00";
            // This sets the picture directly, without Invoke.
            this.picStatus.Image = Image.FromFile("Img/Desk/Desk" + this.deskStatus + ".gif");
        }

        public void UpdateDeskUserPrepareStatus(int deskPosition, bool isPrepareOK)
        {
            // The status is updated before the Tag is read, so the Invoke that follows reloads the
            // picture with the new state.
            this.UpdateDeskStatus(deskPosition, isPrepareOK);
            // The seat button's Tag holds the seated user.
            ClientUserHallInfo user = (ClientUserHallInfo) base.Controls["btn" + deskPosition].Tag;
            Action<ClientUserHallInfo> action = new Action<ClientUserHallInfo>(this.BindingControlsForUpdateDeskUserPrepareStatus);
            base.Invoke(action, new object[] { user });
        }

        private void UpdateDeskStatus(int deskPosition, bool isPrepareOK)
        {
            string str = this.deskStatus.ToString();
            // Replaces only the character for this seat; position must lie between 1 and the
            // string length or Substring throws. E.g. "00", position 2, ready: "0" + "1" + ""
            // gives "01".
            str = str.Substring(0, deskPosition - 1) + (isPrepareOK ? "1" : "0") + str.Substring(deskPosition);
            this.deskStatus = str;
        }
    }
}
