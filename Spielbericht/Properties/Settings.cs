namespace Spielbericht.Properties
{
    /// <summary>
    /// The app's settings. ApiUrl and PingAddress can be set in the app's config file.
    /// </summary>
    internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// Set once the home squad was saved.
        /// </summary>
        [global::System.Configuration.UserScopedSetting()]
        [global::System.Configuration.DefaultSettingValue("False")]
        public bool frmSquadHome
        {
            get { return ((bool)(this["frmSquadHome"])); }
            set { this["frmSquadHome"] = value; }
        }

        /// <summary>
        /// Set once the guest squad was saved.
        /// </summary>
        [global::System.Configuration.UserScopedSetting()]
        [global::System.Configuration.DefaultSettingValue("False")]
        public bool frmSquadGuest
        {
            get { return ((bool)(this["frmSquadGuest"])); }
            set { this["frmSquadGuest"] = value; }
        }

        /// <summary>
        /// Address of the web service; every route is appended to it.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSetting()]
        [global::System.Configuration.DefaultSettingValue("https://api.sis-handball.de/api")]
        public string ApiUrl
        {
            get { return ((string)(this["ApiUrl"])); }
        }

        /// <summary>
        /// Host whose ping decides whether the app is online.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSetting()]
        [global::System.Configuration.DefaultSettingValue("203.0.113.10")]
        public string PingAddress
        {
            get { return ((string)(this["PingAddress"])); }
        }
    }
}
