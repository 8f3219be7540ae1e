/*
 * Keeps the user's list of recently opened files in the .NET application settings store, starting
 * as an empty string collection.
 */
using System.Collections.Specialized;
using System.Configuration;

namespace OpenSA2.Properties
{
    internal sealed class Settings : ApplicationSettingsBase
    {
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        [UserScopedSetting]
        [DefaultSettingValue("<ArrayOfString />")]
        public StringCollection RecentFiles
        {
            get { return (StringCollection)this["RecentFiles"]; }
            set { this["RecentFiles"] = value; }
        }
    }
}
