// Stand-in for the TV's system settings (Tizen.TV.System.Information), beyond the shared reads: values live in memory, loaded from the
// device file's "systemSettings" section by the key's name; setting a value (a program, or the host loop's
// `setting KEY VALUE`) calls the key's change callbacks.
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Platform;

namespace Tizen.TV.System.Information
{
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

        public static int GetValueBool(SystemSettingsKey key, out bool value)
        {
            JToken token = Host.Section("systemSettings")[key.ToString()];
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
