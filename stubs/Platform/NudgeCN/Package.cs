// Stand-in for Tizen.Applications' package manager and system settings: packages and settings come from the
// device file ("packages": {"<id>": {"version": ...}}, "systemSettings": {"LocaleCountry": ...}).
using Newtonsoft.Json.Linq;
using Platform;

namespace Tizen.Applications
{
    public partial class Package
    {
        public string Id { get; internal set; }

        public string Version { get; internal set; }
    }

    public static partial class PackageManager
    {
        public static Package GetPackage(string packageId)
        {
            return Host.Section("packages")[packageId] is JObject package ? new Package { Id = packageId, Version = (string)package["version"] } : null;
        }
    }
}

namespace Tizen.TV.System.Information
{
    public enum SystemSettingsKey
    {
        LocaleCountry,
        LocaleLanguage,
    }

    public static partial class SystemSettings
    {
        public static int GetValueString(SystemSettingsKey key, out string value)
        {
            value = (string)Host.Section("systemSettings")[key.ToString()];
            return value == null ? -1 : 0;
        }
    }
}
