using System;
using Tizen.TV.System;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// The store's access to vconf: typed reads that give the default value for a missing key,
    /// writes, and change callbacks.
    /// </summary>
    public static class VconfWrapper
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
        }

        public static void SetInt(string key, int value)
        {
            Vconf.SetInt(key, value);
        }

        public static void SetString(string key, string value)
        {
            Vconf.SetString(key, value);
        }

        public static void NotifyKeyChanged(string key, Vconf.VconfCallBack callback, object userData = null)
        {
            Vconf.NotifyKeyChanged(key, callback, userData == null ? IntPtr.Zero : (IntPtr)userData);
        }
    }
}
