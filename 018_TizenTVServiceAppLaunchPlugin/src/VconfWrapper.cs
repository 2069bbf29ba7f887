/*
 * Static pass-throughs to the Tizen TV Vconf API that log every key with the value read or
 * written, plus registration and removal of key-change callbacks. Getters return whatever Vconf
 * writes to the out parameter or returns; setters write first and then log. LaunchPluginTTSWrapper
 * uses GetBool, NotifyKeyChanged and IgnoreKeyChanged on the accessibility TTS key.
 */
using System;
using Tizen.NUI;
using Tizen.TV.System;

namespace Tizen.TV.Service.AppLaunchPlugin
{
    public class VconfWrapper
    {
        public static bool GetBool(string key)
        {
            bool value = false;
            Vconf.GetBool(key, out value);
            LaunchPluginLogger.Log("key = " + key + " value = " + value);
            return value;
        }

        public static double GetDouble(string key)
        {
            double value = 0;
            Vconf.GetDouble(key, out value);
            LaunchPluginLogger.Log("key = " + key + " value = " + value);
            return value;
        }

        public static int GetInt(string key)
        {
            int value = 0;
            Vconf.GetInt(key, out value);
            LaunchPluginLogger.Log("key = " + key + " value = " + value);
            return value;
        }

        public static string GetString(string key)
        {
            string value = Vconf.GetString(key);
            LaunchPluginLogger.Log("key = " + key + " value = " + value);
            return value;
        }

        public static void SetInt(string key, int value)
        {
            Vconf.SetInt(key, value);
            LaunchPluginLogger.Log("key = " + key + " value = " + value);
        }

        public static void SetString(string key, string value)
        {
            Vconf.SetString(key, value);
            LaunchPluginLogger.Log("key = " + key + " value = " + value);
        }

        public static void SetBool(string key, bool value)
        {
            Vconf.SetBool(key, value);
            LaunchPluginLogger.Log("key = " + key + " value = " + value);
        }

        public static void SetDouble(string key, double value)
        {
            Vconf.SetDouble(key, value);
            LaunchPluginLogger.Log("key = " + key + " value = " + value);
        }

        public static void NotifyKeyChanged(string key, Vconf.VconfCallBack callback, Object userData = null)
        {
            // A null userData becomes IntPtr.Zero; any other value must be a boxed IntPtr, or the
            // unboxing cast throws InvalidCastException.
            IntPtr data = userData == null ? IntPtr.Zero : (IntPtr)userData;
            Vconf.NotifyKeyChanged(key, callback, data);
        }

        public static void IgnoreKeyChanged(string key, Vconf.VconfCallBack callback)
        {
            // Callers pass the same callback they registered, as LaunchPluginTTSWrapper does with
            // TtsChangedCallBack.
            Vconf.IgnoreKeyChanged(key, callback);
        }
    }
}
