namespace PlayCardClient {
    partial class MainForm {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.tvHallList = new System.Windows.Forms.TreeView();
            this.tmrUpdateHall = new System.Windows.Forms.Timer(this.components);
            this.tabControlHall = new System.Windows.Forms.TabControl();
            this.tabMain = new System.Windows.Forms.TabPage();
            this.picBoxHall = new System.Windows.Forms.PictureBox();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.contextMenuStripCloseHall = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.CloseMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolbarHall = new System.Windows.Forms.ToolStrip();
            this.toolStripImage = new System.Windows.Forms.ToolStripButton();
            this.toolStripUserName = new System.Windows.Forms.ToolStripLabel();
            this.toolStripExit = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripSwitch = new System.Windows.Forms.ToolStripButton();
            this.tabControlHall.SuspendLayout();
            this.tabMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picBoxHall)).BeginInit();
            this.contextMenuStripCloseHall.SuspendLayout();
            this.toolbarHall.SuspendLayout();
            this.SuspendLayout();
            // 
            // tvHallList
            // 
            this.tvHallList.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(40)))), ((int)(((byte)(105)))), ((int)(((byte)(158)))));
            this.tvHallList.Dock = System.Windows.Forms.DockStyle.Left;
            this.tvHallList.Font = new System.Drawing.Font("SimSun", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.tvHallList.ForeColor = System.Drawing.Color.White;
            this.tvHallList.Location = new System.Drawing.Point(3, 3);
            this.tvHallList.Name = "tvHallList";
            this.tvHallList.Size = new System.Drawing.Size(246, 500);
            this.tvHallList.TabIndex = 30;
            this.tvHallList.DoubleClick += new System.EventHandler(this.tvHallList_DoubleClick);
            // 
            // tmrUpdateHall
            // 
            this.tmrUpdateHall.Interval = 10000;
            this.tmrUpdateHall.Tick += new System.EventHandler(this.tmrUpdateHall_Tick);
            // 
            // tabControlHall
            // 
            this.tabControlHall.Controls.Add(this.tabMain);
            this.tabControlHall.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControlHall.Location = new System.Drawing.Point(0, 25);
            this.tabControlHall.Name = "tabControlHall";
            this.tabControlHall.SelectedIndex = 0;
            this.tabControlHall.Size = new System.Drawing.Size(1104, 532);
            this.tabControlHall.TabIndex = 31;
            this.tabControlHall.MouseDown += new System.Windows.Forms.MouseEventHandler(this.tabControlHallList_MouseDown);
            // 
            // tabMain
            // 
            this.tabMain.Controls.Add(this.picBoxHall);
            this.tabMain.Controls.Add(this.splitter1);
            this.tabMain.Controls.Add(this.tvHallList);
            this.tabMain.Location = new System.Drawing.Point(4, 22);
            this.tabMain.Name = "tabMain";
            this.tabMain.Padding = new System.Windows.Forms.Padding(3);
            this.tabMain.Size = new System.Drawing.Size(1096, 506);
            this.tabMain.TabIndex = 0;
            this.tabMain.Text = "游戏主大厅";
            this.tabMain.UseVisualStyleBackColor = true;
            // 
            // picBoxHall
            // 
            this.picBoxHall.Dock = System.Windows.Forms.DockStyle.Fill;
            this.picBoxHall.Location = new System.Drawing.Point(252, 3);
            this.picBoxHall.Name = "picBoxHall";
            this.picBoxHall.Size = new System.Drawing.Size(841, 500);
            this.picBoxHall.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.picBoxHall.TabIndex = 32;
            this.picBoxHall.TabStop = false;
            // 
            // splitter1
            // 
            this.splitter1.Location = new System.Drawing.Point(249, 3);
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new System.Drawing.Size(3, 500);
            this.splitter1.TabIndex = 31;
            this.splitter1.TabStop = false;
            // 
            // contextMenuStripCloseHall
            // 
            this.contextMenuStripCloseHall.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.CloseMenuItem});
            this.contextMenuStripCloseHall.Name = "contextMenuStrip1";
            this.contextMenuStripCloseHall.Size = new System.Drawing.Size(109, 26);
            // 
            // CloseMenuItem
            // 
            this.CloseMenuItem.Name = "CloseMenuItem";
            this.CloseMenuItem.Size = new System.Drawing.Size(108, 22);
            this.CloseMenuItem.Text = "Close";
            this.CloseMenuItem.Click += new System.EventHandler(this.CloseMenuItem_Click);
            // 
            // toolbarHall
            // 
            this.toolbarHall.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(40)))), ((int)(((byte)(105)))), ((int)(((byte)(158)))));
            this.toolbarHall.ImageScalingSize = new System.Drawing.Size(37, 37);
            this.toolbarHall.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripImage,
            this.toolStripUserName,
            this.toolStripSeparator1,
            this.toolStripSwitch,
            this.toolStripExit});
            this.toolbarHall.Location = new System.Drawing.Point(0, 0);
            this.toolbarHall.Name = "toolbarHall";
            this.toolbarHall.Size = new System.Drawing.Size(1104, 25);
            this.toolbarHall.TabIndex = 32;
            this.toolbarHall.Text = "toolbarHall";
            // 
            // toolStripImage
            // 
            this.toolStripImage.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripImage.Enabled = false;
            this.toolStripImage.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripImage.Name = "toolStripImage";
            this.toolStripImage.Size = new System.Drawing.Size(23, 22);
            // 
            // toolStripUserName
            // 
            this.toolStripUserName.Font = new System.Drawing.Font("Microsoft YaHei", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.toolStripUserName.ForeColor = System.Drawing.Color.White;
            this.toolStripUserName.Name = "toolStripUserName";
            this.toolStripUserName.Size = new System.Drawing.Size(44, 22);
            this.toolStripUserName.Text = "用户名";
            // 
            // toolStripExit
            // 
            this.toolStripExit.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripExit.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripExit.Name = "toolStripExit";
            this.toolStripExit.Size = new System.Drawing.Size(23, 22);
            this.toolStripExit.Text = "toolStripButton1";
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripSwitch
            // 
            this.toolStripSwitch.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripSwitch.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripSwitch.Name = "toolStripSwitch";
            this.toolStripSwitch.Size = new System.Drawing.Size(23, 22);
            this.toolStripSwitch.Text = "toolStripButton1";
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1104, 557);
            this.Controls.Add(this.tabControlHall);
            this.Controls.Add(this.toolbarHall);
            this.Name = "MainForm";
            this.Text = "MainForm";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.tabControlHall.ResumeLayout(false);
            this.tabMain.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picBoxHall)).EndInit();
            this.contextMenuStripCloseHall.ResumeLayout(false);
            this.toolbarHall.ResumeLayout(false);
            this.toolbarHall.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TreeView tvHallList;
        private System.Windows.Forms.Timer tmrUpdateHall;
        private System.Windows.Forms.TabControl tabControlHall;
        private System.Windows.Forms.TabPage tabMain;
        private System.Windows.Forms.ContextMenuStrip contextMenuStripCloseHall;
        private System.Windows.Forms.ToolStripMenuItem CloseMenuItem;
        private System.Windows.Forms.PictureBox picBoxHall;
        private System.Windows.Forms.Splitter splitter1;
        private System.Windows.Forms.ToolStrip toolbarHall;
        private System.Windows.Forms.ToolStripLabel toolStripUserName;
        private System.Windows.Forms.ToolStripButton toolStripExit;
        private System.Windows.Forms.ToolStripButton toolStripImage;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton toolStripSwitch;
    }
}
