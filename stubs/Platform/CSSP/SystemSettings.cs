// Stand-in for the change callbacks of the TV's system settings (Tizen.TV.System.Information.SystemSettings): the
// host's `setting KEY VALUE` sets a value of the device file's "systemSettings" section and calls its callback.
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Platform;

namespace Tizen.TV.System.Information
{
    public static partial class SystemSettings
    {
        public delegate void SystemSettingsChangedCallback(SystemSettingsKey key, IntPtr userData);

        private static readonly Dictionary<SystemSettingsKey, KeyValuePair<SystemSettingsChangedCallback, IntPtr>> callbacks = new Dictionary<SystemSettingsKey, KeyValuePair<SystemSettingsChangedCallback, IntPtr>>();

        static SystemSettings()
        {
            Host.Commands["setting"] = words =>
            {
                var key = (SystemSettingsKey)Enum.Parse(typeof(SystemSettingsKey), words[0]);
                Values[words[0]] = words.Length > 1 ? string.Join(" ", words, 1, words.Length - 1) : "";
                if (callbacks.TryGetValue(key, out var cb)) cb.Key(key, cb.Value);
            };
            Host.ResetHooks += () => callbacks.Clear();
        }

        private static JObject Values => Host.Section("systemSettings");

        public static int SetChangedCb(SystemSettingsKey key, SystemSettingsChangedCallback callback, IntPtr userData)
        {
            callbacks[key] = new KeyValuePair<SystemSettingsChangedCallback, IntPtr>(callback, userData);
            return 0;
        }

        public static int UnsetChangedCb(SystemSettingsKey key)
        {
            callbacks.Remove(key);
            return 0;
        }
    }
}
