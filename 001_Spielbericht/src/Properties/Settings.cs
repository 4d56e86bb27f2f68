namespace Spielbericht.Properties
{
    /// <summary>
    /// The app's settings.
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
    }
}
