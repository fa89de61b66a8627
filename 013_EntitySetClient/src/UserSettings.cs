/*
 * Keeps one user's login preferences (the last login id, the encrypted password, the remember and
 * auto-login flags, and a hall list) as a single shared instance that is saved to a file under the
 * Windows Forms per-user app-data folder. FilePath must be set before Instance, Deserialize,
 * Serialize or Delete is used, because each of them builds the file path from it. Instance loads
 * the file on first access. Initialize swaps in an empty object without touching the file, and
 * only Serialize writes the current state back.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using Communication.Common;
using EntitySet.Common;

namespace EntitySet.Client
{
    [Serializable]
    public class UserSettings : UserInfo
    {
        #region 字段

        private string loginUserId;
        private string password;
        private bool rememberPassword;
        private bool autoLogin;

        /// <summary>
        /// 序列化文件路径
        /// </summary>
        private static string filePath;

        #endregion 字段

        #region 构造函数

        /// <summary>
        /// 初始化 UserSettings 类的新实例
        /// </summary>
        private UserSettings()
        {
        }

        #endregion 构造函数

        #region 属性
        
        public static UserSettings Instance
        {
            get
            {
                //如果未创建，即加载
                if (m_instance == null)
                {
                    // The file is loaded only on the first access; later reads return this same
                    // object until Initialize replaces it.
                    m_instance = Deserialize();
                }

                return m_instance;
            }
        }

        public static void Initialize()
        {
            // Discards any loaded settings in memory only; the file on disk stays as it was until
            // Serialize or Delete runs.
            m_instance = new UserSettings();
        }

        /// <summary>
        /// 上次登录名
        /// </summary>
        public string LoginUserId
        {
            get { return loginUserId; }
            set { loginUserId = value; }
        }

        /// <summary>
        /// 密码（数据文件中保存的是以当前用户身份加密后的密码）
        /// </summary>
        public string Password
        {
            get
            {
                if (password == null)
                {
                    return null;
                }
                try
                {
                    // Reverses the setter's steps: Base64 decode, DPAPI unprotect for the current
                    // Windows user with no extra entropy, then UTF-8 decode, so only the same user
                    // account can recover the text.
                    return Encoding.UTF8.GetString(ProtectedData.Unprotect(Convert.FromBase64String(password), null, DataProtectionScope.CurrentUser));
                }
                catch (Exception ex) when (ex is FormatException || ex is CryptographicException)
                {
                    //加密之前保存的数据文件中是明文
                    return password;
                }
            }
            // Null stays null; any other value is UTF-8 encoded, protected with DPAPI for the
            // current user, and stored as Base64.
            set { password = value == null ? null : Convert.ToBase64String(ProtectedData.Protect(Encoding.UTF8.GetBytes(value), null, DataProtectionScope.CurrentUser)); }
        }

        /// <summary>
        /// 是否记住密码
        /// </summary>
        public bool RememberPassword
        {
            get { return rememberPassword; }
            set { rememberPassword = value; }
        }

        /// <summary>
        /// 是否自动登录
        /// </summary>
        public bool AutoLogin
        {
            get { return autoLogin; }
            set { autoLogin = value; }
        }

        public static string FilePath
        {
            // The getter is private, so outside code can set the file name but cannot read it
            // back.
            private get { return filePath; }
            set { filePath = value; }
        }
        #endregion 属性

        /// <summary>
        /// Starts empty, but the setter may replace it with any list, including null.
        /// </summary>
        private List<UserHallInfo> userHallList=new List<UserHallInfo>();
        public List<UserHallInfo> UserHallList
        {
            get
            {
                return userHallList;
            }
            set
            {
                userHallList = value;
            }
        }

        public static void Delete()
        {
            try
            {
                // The path is UserAppDataPath, a backslash and the file name; any failure, such as
                // a missing file, is silently ignored.
                System.IO.File.Delete(System.Windows.Forms.Application.UserAppDataPath + @"\" + filePath);
            }
            catch (Exception)
            {
            }
        }
        public static UserSettings Deserialize()
        {
            // The cast throws if the file holds an object of some other type.
            return (UserSettings)SerializationHelper.Deserialize(System.Windows.Forms.Application.UserAppDataPath + @"\" + filePath);
        }

        public void Serialize()
        {
            SerializationHelper.Serialize(this, System.Windows.Forms.Application.UserAppDataPath + @"\" + filePath);
        }

        #region Instance Field
        private static UserSettings m_instance = null;
        #endregion Instance Field
    }
}
