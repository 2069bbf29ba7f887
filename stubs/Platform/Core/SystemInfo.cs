// Stand-in for the TV's system information (Tizen.TV.System.Config.system_info): values come from the device
// file's "systemInfo" section, by the key's name (SWVersion, ...) or the custom key string.
using Newtonsoft.Json.Linq;
using Platform;

namespace Tizen.TV.System.Config
{
    public enum SystemInfoKeye : uint
    {
        Build_Model_Name,
        DTV_TYPE,
        DtvType,
        HOTEL_PVOD_APPS_VISIBILITY,
        HotelMode,
        InTunerSupport,
        LocalSet,
        PLATFORM_SMART_TYPE,
        PLATFORM_TYPE,
        Ro360vrSupport,
        SCSINFRADOMAINTYPE,
        SWVersion,
        SYSTEM_INFO_KEY_HOTEL_PVOD_APPS_VISIBILITY,
        SYSTEM_TV_SW_VERSION_COMPLETE,
        SystemInfoKeyBuildString,
        SystemInfoKeyPlatformSmartType,
        TELECHIPS_TYPE,
        TIZEN_TV_SYSTEMINFO_KEY_BUILD_STRING,
        Version,
        tv_model_year,
    }

    public static partial class system_info
    {
        private static JToken Get(string key) => Host.Section("systemInfo").TryGetValue(key, out JToken value) ? value : null;

        public static string GetString(SystemInfoKeye key) => Get(key.ToString())?.ToString() ?? "";

        public static int GetInt(SystemInfoKeye key) => (int?)Get(key.ToString()) ?? 0;

        public static string GetCustomString(string key) => Get(key)?.ToString() ?? "";

        public static int GetCustomInt(string key) => (int?)Get(key) ?? 0;

        public static bool GetCustomBoolean(string key) => (bool?)Get(key) ?? false;
    }
}
