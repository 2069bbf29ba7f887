// Stand-in for the TV's system settings (Tizen.TV.System.Information): values live in memory, loaded from the
// device file's "systemSettings" section by the key's name; setting a value (a program, or the host loop's
// `setting KEY VALUE`) calls the key's change callbacks.
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Platform;

namespace Tizen.TV.System.Information
{
    public enum SystemSettingsKey
    {
        LocaleCountry,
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
    }

    public delegate void SystemSettingsChangedCallback(SystemSettingsKey key, IntPtr userData);

    public static partial class SystemSettings
    {
        private static readonly Dictionary<SystemSettingsKey, List<KeyValuePair<SystemSettingsChangedCallback, IntPtr>>> callbacks =
            new Dictionary<SystemSettingsKey, List<KeyValuePair<SystemSettingsChangedCallback, IntPtr>>>();

        static SystemSettings()
        {
            Host.ResetHooks += () => { lock (callbacks) callbacks.Clear(); };
            Host.Commands["setting"] = words => Set((SystemSettingsKey)Enum.Parse(typeof(SystemSettingsKey), words[0]),
                words.Length > 1 ? string.Join(" ", words, 1, words.Length - 1) : "");
        }

        private static JToken Get(SystemSettingsKey key) => Host.Section("systemSettings").TryGetValue(key.ToString(), out JToken value) ? value : null;

        public static int GetValueString(SystemSettingsKey key, out string value)
        {
            value = Get(key)?.ToString() ?? "";
            return 0;
        }

        public static int GetValueInt(SystemSettingsKey key, out int value)
        {
            JToken token = Get(key);
            value = token == null ? 0 : token.Type == JTokenType.Boolean ? ((bool)token ? 1 : 0) : int.TryParse(token.ToString(), out int i) ? i : 0;
            return 0;
        }

        public static int GetValueBool(SystemSettingsKey key, out bool value)
        {
            JToken token = Get(key);
            value = token != null && (token.Type == JTokenType.Boolean ? (bool)token : token.ToString() == "1" || token.ToString() == "true");
            return 0;
        }

        public static int SetValueInt(SystemSettingsKey key, int value)
        {
            Set(key, value);
            return 0;
        }

        public static int SetChangedCb(SystemSettingsKey key, SystemSettingsChangedCallback callback, IntPtr userData)
        {
            lock (callbacks)
            {
                if (!callbacks.TryGetValue(key, out var list))
                {
                    callbacks[key] = list = new List<KeyValuePair<SystemSettingsChangedCallback, IntPtr>>();
                }
                list.Add(new KeyValuePair<SystemSettingsChangedCallback, IntPtr>(callback, userData));
            }
            return 0;
        }

        /// <summary>Sets a value (from the host loop, a number is kept as such) and calls the key's callbacks.</summary>
        public static void Set(SystemSettingsKey key, object value)
        {
            Host.Section("systemSettings")[key.ToString()] = value is string s && int.TryParse(s, out int i) ? JToken.FromObject(i) : JToken.FromObject(value);
            List<KeyValuePair<SystemSettingsChangedCallback, IntPtr>> list;
            lock (callbacks)
            {
                if (!callbacks.TryGetValue(key, out list)) return;
                list = new List<KeyValuePair<SystemSettingsChangedCallback, IntPtr>>(list);
            }
            foreach (var pair in list)
            {
                pair.Key(key, pair.Value);
            }
        }
    }
}
