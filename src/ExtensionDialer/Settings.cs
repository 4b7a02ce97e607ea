/*
 * Holds the PBX address that the dialer reads when it rings, in one synchronized per-user settings
 * instance shared through Default.
 */
using System.Configuration;

namespace ExtensionDialer.Properties
{
    /// <summary>The dialer's settings: the PBX that rings the desk phone.</summary>
    public sealed class Settings : ApplicationSettingsBase
    {
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// Per user; empty until a value is set.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string AsteriskIP
        {
            get { return (string)this["AsteriskIP"]; }
            set { this["AsteriskIP"] = value; }
        }
    }
}
