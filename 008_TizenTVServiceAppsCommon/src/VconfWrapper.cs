using System;
using Tizen.TV.System;

namespace Tizen.TV.Service.AppsCommon
{
    /// <summary>
    /// Static pass-throughs to Vconf for the Apps tab. Getters give the value only, starting from
    /// false, zero or null when the key is missing.
    /// </summary>
    public class VconfWrapper
    {
        public static bool GetBool(string key)
        {
            Vconf.GetBool(key, out bool value);
            return value;
        }

        public static int GetInt(string key)
        {
            Vconf.GetInt(key, out int value);
            return value;
        }

        public static string GetString(string key)
        {
            return Vconf.GetString(key);
        }

        public static void SetBool(string key, bool value)
        {
            Vconf.SetBool(key, value);
            AppsCommonLogger.Debug("key = " + key + " value = " + value);
        }

        public static void SetString(string key, string value)
        {
            Vconf.SetString(key, value);
            AppsCommonLogger.Debug("key = " + key + " value = " + value);
        }

        /// <summary>
        /// A null userData becomes IntPtr.Zero; any other value must be a boxed IntPtr.
        /// </summary>
        public static void NotifyKeyChanged(string key, Vconf.VconfCallBack callback, object userData = null)
        {
            IntPtr data = userData == null ? IntPtr.Zero : (IntPtr)userData;
            Vconf.NotifyKeyChanged(key, callback, data);
        }
    }
}
