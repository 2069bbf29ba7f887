// Stand-in for the TV's system settings (Tizen.TV.System.Information.SystemSettings): values come from the device
// file's "systemSettings" section by the key's name ({"LocaleLanguage": "en_US.UTF-8", ...}); setting one keeps it.
using Newtonsoft.Json.Linq;
using Platform;

namespace Tizen.TV.System.Information
{
    public enum SystemSettingsKey
    {
        AccountAtoken,
        EmulBin,
        InMarketSerialNumberAccepted,
        InfoLinkVersion,
        InternalSettingsCountryInfo,
        LocaleCountry,
        LocaleLanguage,
        MenuFirstScreenType,
        MenuSmartHubHomedatacontrolDefaultdisclaimeragree,
        NetworkState,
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
        SdkEmulatorMode,
        TERMS_AND_CONDITION,
        TizenInformationLocaleCountry,
        TizenInformationSetupFactoryConfigSettings,
        UniversalGuideInterfaceAction,
        UniversalGuideInterfaceStep,
        WizardTermsCountryCode,
        WizardTermsDisclaimerAgreed,
    }

    public static partial class SystemSettings
    {
        private static JObject Values => Host.Section("systemSettings");

        public static int GetValueString(SystemSettingsKey key, out string value)
        {
            value = (string)Values[key.ToString()];
            return value == null ? -1 : 0;
        }

        public static int GetValueInt(SystemSettingsKey key, out int value)
        {
            value = (int?)Values[key.ToString()] ?? 0;
            return Values[key.ToString()] == null ? -1 : 0;
        }

        public static int SetValueInt(SystemSettingsKey key, int value)
        {
            Values[key.ToString()] = value;
            return 0;
        }
    }
}
