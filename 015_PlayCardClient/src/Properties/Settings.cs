/*
 * Exposes one read-only application setting, the user settings file name, through a single shared
 * instance of ApplicationSettingsBase.
 */
namespace PlayCardClient.Properties
{
    /// <summary>
    /// 客户端的应用程序设置
    /// </summary>
    internal sealed class Settings : System.Configuration.ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the instance so that access from several threads is locked.
        /// </summary>
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// 用户设置的文件名，UserSettings 把它接在用户的应用程序数据目录之后
        /// </summary>
        [System.Configuration.ApplicationScopedSetting]
        [System.Configuration.DefaultSettingValue("UserSettings.dat")]
        public string SettingsFileName
        {
            // Application-scoped settings are read-only at run time; the default applies when the
            // config file gives no value.
            get { return (string)this["SettingsFileName"]; }
        }
    }
}
