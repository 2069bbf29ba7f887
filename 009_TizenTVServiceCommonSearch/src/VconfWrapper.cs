using System;
using System.Collections.Generic;
using Tizen.TV.System;

namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// The vconf keys the search plug-in reads: server addresses (the REST plug-in takes a request's server
    /// from "rtc/db/comss/gpmurl/" and the first word of its path), the app in front, the home category,
    /// the channel lock and the hardware keyboard. String keys are cached and kept current by change
    /// callbacks once SetNotifyKeyChangedEvents has run.
    /// </summary>
    public class VconfWrapper
    {
        public static class StringKeys
        {
            public const string GPMURL_SEARCH = "rtc/db/comss/gpmurl/searchall";
            public const string GPMURL_TERRA = "rtc/db/comss/gpmurl/terra";
            public const string GPMURL_EDEN = "rtc/db/comss/gpmurl/eden";
            public const string TARGETGROUPTAG_SEARCH = "rtc/db/comss/targetgrouptag/searchall";
            public const string CURRENT_FULLSCREEN_APPID = "memory/appfw/current_fullscreen_appid";
            public const string HOME_CATEGORY = "memory/homescreen/current_category";
            public const string HOME_CATEGORY_LIST = "db/homescreen/category_list";
            public const string ATOKEN_STATUS = "db/volt/rest/atoken_state";
        }

        public static class BoolKeys
        {
            public const string HW_KEYBOARD_INPUT_DETECTED = "memory/isf/hw_keyboard_input_detected";
            public const string CHANNEL_LOCK = "db/menu/broadcasting/channel_lock";
        }

        public static readonly VconfWrapper Instance = new VconfWrapper();

        private readonly Dictionary<string, string> cache = new Dictionary<string, string>();
        private bool isNotifySet;

        public string GetStringVconf(string key)
        {
            lock (cache)
            {
                if (isNotifySet && cache.TryGetValue(key, out string cached))
                {
                    return cached;
                }
            }
            string value = Vconf.GetString(key) ?? "";
            lock (cache)
            {
                if (isNotifySet)
                {
                    cache[key] = value;
                }
            }
            return value;
        }

        /// <summary>
        /// Registers change callbacks for the string keys, once, so that the cache follows the device.
        /// </summary>
        public void SetNotifyKeyChangedEvents()
        {
            lock (cache)
            {
                if (isNotifySet)
                {
                    return;
                }
                isNotifySet = true;
            }
            foreach (string key in new[] { StringKeys.GPMURL_SEARCH, StringKeys.GPMURL_TERRA, StringKeys.GPMURL_EDEN, StringKeys.TARGETGROUPTAG_SEARCH, StringKeys.CURRENT_FULLSCREEN_APPID, StringKeys.HOME_CATEGORY })
            {
                Vconf.NotifyKeyChanged(key, OnKeyChanged);
            }
        }

        private void OnKeyChanged(IntPtr node, IntPtr userData)
        {
            lock (cache)
            {
                cache.Clear();
            }
        }

        /// <summary>
        /// True when the home screen lists the category ("d/game.category" ...).
        /// </summary>
        public bool IsCategorySupported(string category)
        {
            string list = Vconf.GetString(StringKeys.HOME_CATEGORY_LIST) ?? "";
            return Array.IndexOf(list.Split(new[] { ',', ' ', ';' }, StringSplitOptions.RemoveEmptyEntries), category) >= 0;
        }

        public static string GetTargetgrouptagSearch() => Instance.GetStringVconf(StringKeys.TARGETGROUPTAG_SEARCH);

        public static string GetSearchGpmurl() => Instance.GetStringVconf(StringKeys.GPMURL_SEARCH);

        public static string GetTerraGpmurl() => Instance.GetStringVconf(StringKeys.GPMURL_TERRA);

        public static string GetEdenGpmurl() => Instance.GetStringVconf(StringKeys.GPMURL_EDEN);

        public static string GetHomeCategory() => Instance.GetStringVconf(StringKeys.HOME_CATEGORY);

        public static bool GetCHLock()
        {
            Vconf.GetBool(BoolKeys.CHANNEL_LOCK, out bool value);
            return value;
        }
    }
}
