// Stand-in for Tizen.TV.System.Vconf, the device's key-value settings: values live in memory, loaded from the
// device file's "vconf" section; setting a value calls the key's change callbacks with a key node.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Newtonsoft.Json.Linq;
using Platform;

namespace Tizen.TV.System
{
    [StructLayout(LayoutKind.Sequential)]
    public partial struct VconfKeyNode
    {
        public IntPtr keyname;
    }

    public static partial class Vconf
    {
        public delegate void VconfCallBack(IntPtr node, IntPtr userData);

        private static readonly Dictionary<string, List<KeyValuePair<VconfCallBack, object>>> callbacks = new Dictionary<string, List<KeyValuePair<VconfCallBack, object>>>();

        static Vconf()
        {
            Host.ResetHooks += () => { lock (callbacks) callbacks.Clear(); };
        }

        /// <summary>The host loop's `vconf KEY VALUE`: a number or true/false is kept as such, else as text.</summary>
        internal static void SetFromHost(string[] words) =>
            Set(words[0], words.Length > 1 ? JToken.FromObject(Parse(string.Join(" ", words, 1, words.Length - 1))) : "");

        private static object Parse(string text)
        {
            if (int.TryParse(text, out int i)) return i;
            if (bool.TryParse(text, out bool b)) return b;
            if (double.TryParse(text, global::System.Globalization.NumberStyles.Float, global::System.Globalization.CultureInfo.InvariantCulture, out double d)) return d;
            return text;
        }

        private static JObject Values => Host.Section("vconf");

        private static JToken Get(string key) => Values.TryGetValue(key, out JToken value) ? value : null;

        /// <summary>
        /// Callbacks run at once, inside the setter and on the caller's thread, on every set,
        /// including one with an equal value. Real vconf delivers change notifications later,
        /// through the main loop.
        /// </summary>
        private static void Set(string key, JToken value)
        {
            Values[key] = value;
            List<KeyValuePair<VconfCallBack, object>> list;
            lock (callbacks)
            {
                if (!callbacks.TryGetValue(key, out list)) return;
                list = new List<KeyValuePair<VconfCallBack, object>>(list);
            }
            var node = new VconfKeyNode { keyname = Marshal.StringToHGlobalAnsi(key) };
            IntPtr ptr = Marshal.AllocHGlobal(Marshal.SizeOf<VconfKeyNode>());
            Marshal.StructureToPtr(node, ptr, false);
            foreach (var pair in list)
            {
                pair.Key(ptr, pair.Value is IntPtr p ? p : IntPtr.Zero);
            }
        }

        public static bool ContainsKey(string key) => Get(key) != null;

        /// <summary>The key's value as text; an unset key reads as empty.</summary>
        public static string GetString(string key)
        {
            JToken value = Get(key);
            return value == null ? "" : value.Type == JTokenType.Boolean ? ((bool)value ? "1" : "0") : value.ToString();
        }

        public static int GetInt(string key, out int value)
        {
            JToken token = Get(key);
            value = 0;
            if (token == null) return -1;
            if (token.Type == JTokenType.Boolean) value = (bool)token ? 1 : 0;
            else if (!int.TryParse(token.ToString(), out value)) return -1;
            return 0;
        }

        public static int GetBool(string key, out bool value)
        {
            JToken token = Get(key);
            value = false;
            if (token == null) return -1;
            value = token.Type == JTokenType.Boolean ? (bool)token : token.ToString() == "1" || token.ToString().ToLowerInvariant() == "true";
            return 0;
        }

        public static int GetDouble(string key, out double value)
        {
            JToken token = Get(key);
            value = 0;
            if (token == null) return -1;
            value = (double)token;
            return 0;
        }

        public static int SetString(string key, string value)
        {
            Set(key, value);
            return 0;
        }

        public static int SetInt(string key, int value)
        {
            Set(key, value);
            return 0;
        }

        public static int SetBool(string key, bool value)
        {
            Set(key, value);
            return 0;
        }

        public static int SetDouble(string key, double value)
        {
            Set(key, value);
            return 0;
        }

        public static int NotifyKeyChanged(string key, VconfCallBack callback, object userData = null)
        {
            lock (callbacks)
            {
                if (!callbacks.TryGetValue(key, out var list))
                {
                    callbacks[key] = list = new List<KeyValuePair<VconfCallBack, object>>();
                }
                list.Add(new KeyValuePair<VconfCallBack, object>(callback, userData));
            }
            return 0;
        }

        public static int IgnoreKeyChanged(string key, VconfCallBack callback)
        {
            lock (callbacks)
            {
                if (callbacks.TryGetValue(key, out var list))
                {
                    list.RemoveAll(p => p.Key == callback);
                }
            }
            return 0;
        }

        public static string KeynodeGetName(ref VconfKeyNode node) => Marshal.PtrToStringAnsi(node.keyname);

        public static string KeynodeGetStr(ref VconfKeyNode node) => GetString(KeynodeGetName(ref node));

        public static int KeynodeGetInt(ref VconfKeyNode node)
        {
            GetInt(KeynodeGetName(ref node), out int value);
            return value;
        }

        public static int KeynodeGetBool(ref VconfKeyNode node)
        {
            GetBool(KeynodeGetName(ref node), out bool value);
            return value ? 1 : 0;
        }
    }
}
