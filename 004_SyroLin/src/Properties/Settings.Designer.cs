namespace SyroLin.Properties
{
    /// <summary>
    /// User-scoped settings of SyroLin and its tool windows (Settings.settings). Save() stores them
    /// in the user's configuration file.
    /// </summary>
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string WindowGeometry
        {
            get { return ((string)(this["WindowGeometry"])); }
            set { this["WindowGeometry"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("7")]
        public uint ExpandedPanels
        {
            get { return ((uint)(this["ExpandedPanels"])); }
            set { this["ExpandedPanels"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("6")]
        public int productSelect
        {
            get { return ((int)(this["productSelect"])); }
            set { this["productSelect"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int Last
        {
            get { return ((int)(this["Last"])); }
            set { this["Last"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string License
        {
            get { return ((string)(this["License"])); }
            set { this["License"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ConfigPath
        {
            get { return ((string)(this["ConfigPath"])); }
            set { this["ConfigPath"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string LogWindowGeometry
        {
            get { return ((string)(this["LogWindowGeometry"])); }
            set { this["LogWindowGeometry"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string LogPath
        {
            get { return ((string)(this["LogPath"])); }
            set { this["LogPath"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public uint LogCheckboxes
        {
            get { return ((uint)(this["LogCheckboxes"])); }
            set { this["LogCheckboxes"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool logOpen
        {
            get { return ((bool)(this["logOpen"])); }
            set { this["logOpen"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string FwUpgradeWindowGeometry
        {
            get { return ((string)(this["FwUpgradeWindowGeometry"])); }
            set { this["FwUpgradeWindowGeometry"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string FwUpgradeImage
        {
            get { return ((string)(this["FwUpgradeImage"])); }
            set { this["FwUpgradeImage"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string calWindowGeometry
        {
            get { return ((string)(this["calWindowGeometry"])); }
            set { this["calWindowGeometry"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("25;100;18;50")]
        public string calGases
        {
            get { return ((string)(this["calGases"])); }
            set { this["calGases"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string CommandGeometry
        {
            get { return ((string)(this["CommandGeometry"])); }
            set { this["CommandGeometry"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string CommandFile
        {
            get { return ((string)(this["CommandFile"])); }
            set { this["CommandFile"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string CalCertPath
        {
            get { return ((string)(this["CalCertPath"])); }
            set { this["CalCertPath"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string CompanyName
        {
            get { return ((string)(this["CompanyName"])); }
            set { this["CompanyName"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string CompanyAddress
        {
            get { return ((string)(this["CompanyAddress"])); }
            set { this["CompanyAddress"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string CompanyPhone
        {
            get { return ((string)(this["CompanyPhone"])); }
            set { this["CompanyPhone"] = value; }
        }
    }
}
