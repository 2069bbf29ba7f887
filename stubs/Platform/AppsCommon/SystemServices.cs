// Stand-in for the TV's system settings (Tizen.TV.System.Information), the system-info flags read by key, the usage
// (KPI) log service (Tizen.TV.Logger), the network's events (Tizen.Network.Connection: the host loop's `network
// gateway=...` raises the connection type's) and the Wi-Fi device event. Settings come from the device file's
// "systemSettings" section by key name; a KPI event goes to the log.
using System;
using Newtonsoft.Json.Linq;
using Platform;

namespace Tizen.TV.System.Information
{
    /// <summary>
    /// Reads settings and system-info flags from the device file's sections by the key's enum name;
    /// GetValueInt and GetValueString give 0 or an empty string and return -1 when the key is
    /// absent, and return 0 otherwise.
    /// </summary>
    public enum SystemSettingsKey
    {
        InfoLinkVersion,
        SDK_EMULATOR,
        DEVELOPMENT_STATUS,
        RETAIL_MODE,
        TizenInformationSetupFactoryConfigSettings,
        SdkEmulatorMode,
        TizenInformationLocaleCountry,
        AccountAtoken,
        EmulBin,
        LocaleCountry,
        LocaleLanguage,
        MenuFirstScreenType,
        MenuSmartHubHomedatacontrolDefaultdisclaimeragree,
        REGIONALINFO_LANGUAGE,
        SYSTEM_SETTINGS_KEY_ATOKEN,
        SYSTEM_SETTINGS_KEY_CHANNEL_INFO,
        SYSTEM_SETTINGS_KEY_HOMESVC_MSO_CONFIG,
        SYSTEM_SETTINGS_KEY_KEYBOARD_SETTINGS_KEYBOARD_OPTIONS_KEYBOARD_LANGUAGE,
        SYSTEM_SETTINGS_KEY_SEARCH_ALL_RESET,
        SYSTEM_SETTINGS_KEY_SI_CURRENT_MVPD_TYPE,
        SYSTEM_SETTINGS_KEY_SI_DOWNLOADABLE_USER_ID,
        SYSTEM_SETTINGS_KEY_SI_NOTARGET_INFOLINK_VERSION,
        SYSTEM_SETTINGS_KEY_SI_NTVTV_ORIGIN_COUNTRY_CODE,
        SYSTEM_SETTINGS_KEY_SI_PRESENTATION_SELECTION_ID,
        SYSTEM_SETTINGS_KEY_SMARTHUB_RESET_SEARCH_ALL,
        SYSTEM_SETTINGS_KEY_SYSTEM_SETTINGS_VIDEO_OPTIONS_PICTURE_OPTIONS_BLOCK,
        SYSTEM_SETTINGS_KEY_SYSTEM_SETTINGS_VIDEO_OPTIONS_PICTURE_OPTIONS_BLOCK_PROGRAM,
        SYSTEM_SETTINGS_KEY_TTS_SUPPORT,
        SYSTEM_SETTINGS_KEY_TV_MODELCODE,
        SYSTEM_SETTINGS_KEY_UNIVERSALGUIDE_CONFIG,
        SYSTEM_SETTINGS_KEY_UX_GAMEMODE_BACKGROUND_MAGNIFICATION,
        SYSTEM_SETTINGS_KEY_UX_GAMEMODE_HIGH_CONTRAST,
        SYSTEM_SETTINGS_LOCALE_COUNTRY,
        SYSTEM_SETTINGS_LOCALE_LANGUAGE,
        SYSTEM_SETTING_KEY_CHANNEL_TUNE_PARAMS,
        SYSTEM_SETTING_KEY_PROXY_ADDRESS,
        SYSTEM_SETTING_KEY_SEARCH_ALL_RESET,
        SYSTEM_SETTING_KEY_SMARTHUB_RESET_SEARCH_ALL,
        TERMS_AND_CONDITION,
        UniversalGuideInterfaceAction,
        UniversalGuideInterfaceStep,
        InternalSettingsCountryInfo,
        WizardTermsCountryCode,
        InMarketSerialNumberAccepted,
        NetworkState,
        WizardTermsDisclaimerAgreed,
    }

    public static partial class SystemSettings
    {
        private static JToken Get(SystemSettingsKey key) => Host.Section("systemSettings")[key.ToString()];

        public static int GetValueInt(SystemSettingsKey key, out int value)
        {
            JToken token = Get(key);
            value = token == null ? 0 : (int)token;
            return token == null ? -1 : 0;
        }

        public static int GetValueString(SystemSettingsKey key, out string value)
        {
            JToken token = Get(key);
            value = token?.ToString() ?? "";
            return token == null ? -1 : 0;
        }
    }
}

namespace Tizen.TV.System.Config
{
    public static partial class system_info
    {
        public static bool GetBoolean(SystemInfoKeye key) => (bool?)Get(key.ToString()) ?? false;
    }
}

namespace Tizen.TV.Logger
{
    public static partial class Logger
    {
        /// <summary>Sends a usage event to the TV's log service; here it is printed as `kpi SERVICE NAME CATEGORY DETAIL`.</summary>
        public static void AddEventLogAsync(string service, string eventName, string category, string description, object callback, IntPtr userData)
        {
            Host.Print("kpi " + service + " " + eventName + " " + category + " " + description);
        }
    }
}

namespace Tizen.Network.Connection
{
    public partial class ConnectionTypeEventArgs : EventArgs
    {
    }

    public partial class EthernetCableStateEventArgs : EventArgs
    {
    }

    public partial class AddressEventArgs : EventArgs
    {
    }

    public static partial class ConnectionManager
    {
        public static event EventHandler<ConnectionTypeEventArgs> ConnectionTypeChanged;

        static ConnectionManager()
        {
            Host.ResetHooks += () => ConnectionTypeChanged = null;
        }

        /// <summary>The host loop's `network gateway=...` (Core/Network.cs).</summary>
        internal static void RaiseConnectionType(ConnectionType type) =>
            ConnectionTypeChanged?.Invoke(null, new ConnectionTypeEventArgs { ConnectionType = type });

        /// <summary>
        /// Nothing in this stub raises this event, IPAddressChanged, ProxyAddressChanged or
        /// WiFiManager.DeviceStateChanged, whereas on a device TizenFX raises them when the cable,
        /// address or Wi-Fi state changes.
        /// </summary>
        public static event EventHandler<EthernetCableStateEventArgs> EthernetCableStateChanged;

        public static event EventHandler<AddressEventArgs> IPAddressChanged;

        public static event EventHandler<AddressEventArgs> ProxyAddressChanged;
    }
}

namespace Tizen.Network.WiFi
{
    public partial class DeviceStateChangedEventArgs : EventArgs
    {
    }

    public static partial class WiFiManager
    {
        public static event EventHandler<DeviceStateChangedEventArgs> DeviceStateChanged;
    }
}
