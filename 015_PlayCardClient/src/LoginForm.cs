/*
 * Shows a login dialog filled from the saved UserSettings, then sends a login request over the
 * shared SocketHelper connection. The reply arrives on the socket thread in OnBuildText, which
 * unsubscribes itself and passes the work to the form with BeginInvoke. On success, the user's
 * data is copied into UserSettings, saved, and the form closes. On failure, the connection is torn
 * down and the Login button is enabled again. The handler stays subscribed until a 502.1 or 502.0
 * reply arrives.
 */
using System;
using System.Windows.Forms;
using Communication.Client;
using EntitySet.Client;
using Protocol.Base;
using Protocol.Common;

namespace PlayCardClient
{
    /// <summary>
    /// 用户登录窗体。登录成功后把用户信息写入 UserSettings 并保存，然后关闭。
    /// </summary>
    public partial class LoginForm : Form
    {
        public LoginForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 显示保存的设置；记住了密码并且自动登录时立即登录。
        /// </summary>
        private void LoginForm_Load(object sender, EventArgs e)
        {
            //没有保存的设置时，使用空的设置
            if (UserSettings.Instance == null)
            {
                UserSettings.Initialize();
            }
            // A login status saved by an earlier run does not count for this one.
            UserSettings.Instance.LoginStatus = false;
            txtLoginUserId.Text = UserSettings.Instance.LoginUserId;
            chkRememberPassword.Checked = UserSettings.Instance.RememberPassword;
            chkAutoLogin.Checked = UserSettings.Instance.AutoLogin;
            // Auto login needs a remembered password: if AutoLogin is set but RememberPassword is
            // clear, the form waits for the user.
            if (UserSettings.Instance.RememberPassword)
            {
                txtPassword.Text = UserSettings.Instance.Password;
                if (UserSettings.Instance.AutoLogin)
                {
                    // Login runs inside Load, before the form is first shown.
                    Login();
                }
            }
        }

        private void btnLogin_Click(object sender, EventArgs e)
        {
            Login();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// 连接服务器并发送登录请求。
        /// </summary>
        private void Login()
        {
            // The button stays disabled until a reply arrives, so a second click cannot send a
            // second request; only LoginFailed enables it again.
            btnLogin.Enabled = false;
            lblMessage.Text = "";
            SocketHelper.Instance().Listen();
            SocketHelper.Instance().BuildText += OnBuildText;
            // The login id is trimmed here and again when it is saved; the password is sent
            // exactly as typed.
            RequestLogin request = new RequestLogin
            {
                Protocol = "501",
                LoginUserId = txtLoginUserId.Text.Trim(),
                Password = txtPassword.Text
            };
            SocketHelper.Instance().Send(request);
        }

        /// <summary>
        /// 处理登录结果（在Socket线程上运行）。
        /// </summary>
        private void OnBuildText(object sender, EventArgs e)
        {
            // Every socket message passes through here; the cast expects a CommonProtocol, and any
            // code other than these two is ignored and leaves the handler subscribed.
            CommonProtocol message = (CommonProtocol)sender;
            switch (message.Protocol)
            {
                case "502.1":
                    // Unsubscribing first keeps later messages on this connection from reaching
                    // the closing form.
                    SocketHelper.Instance().BuildText -= OnBuildText;
                    // BeginInvoke returns at once, so the socket thread is not held up while the
                    // form updates its controls.
                    BeginInvoke(new Action<ResponseLoginSuccessfully>(LoginSucceeded), (ResponseLoginSuccessfully)message);
                    break;
                case "502.0":
                    // The server has closed this connection: the next login connects anew.
                    SocketHelper.Instance().BuildText -= OnBuildText;
                    SocketHelper.Instance().Disconnect();
                    SocketHelper.Instance().Dispose();
                    BeginInvoke(new Action(LoginFailed));
                    break;
            }
        }

        /// <summary>
        /// Runs on the UI thread; the saved login id is the same trimmed text that was sent.
        /// </summary>
        private void LoginSucceeded(ResponseLoginSuccessfully response)
        {
            UserSettings settings = UserSettings.Instance;
            settings.UserId = response.UserId;
            settings.UserName = response.UserName;
            settings.ImageIndex = response.ImageIndex;
            settings.LoginStatus = true;
            settings.LoginUserId = txtLoginUserId.Text.Trim();
            settings.RememberPassword = chkRememberPassword.Checked;
            settings.AutoLogin = chkAutoLogin.Checked;
            // The password is kept only when Remember password is checked; otherwise null replaces
            // any password saved earlier.
            settings.Password = chkRememberPassword.Checked ? txtPassword.Text : null;
            // The settings are written before Close, so the file already holds this user when the
            // form goes away.
            settings.Serialize();
            Close();
        }

        private void LoginFailed()
        {
            // Any 502.0 reply shows this message; the id stays in its box and focus moves to the
            // password box for a retry.
            lblMessage.Text = "The login id or password is wrong.";
            btnLogin.Enabled = true;
            txtPassword.Focus();
        }
    }
}
