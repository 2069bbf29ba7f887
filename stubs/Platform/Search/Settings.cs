// Stand-in for the TV settings menu service (Tizen.TV.Service.Settings): the menu items an app locks are kept by
// app name, and printed as the settings app would apply them.
using System.Collections.Generic;
using Platform;

namespace Tizen.TV.Service.Settings
{
    public static partial class Settings
    {
        /// <summary>The locked menu items of each app.</summary>
        public static readonly Dictionary<string, List<string>> DisabledItems = new Dictionary<string, List<string>>();

        public static int DisableItemsByList(string[] items, int count, string appName)
        {
            if (!DisabledItems.TryGetValue(appName, out List<string> list))
            {
                DisabledItems[appName] = list = new List<string>();
            }
            for (int i = 0; i < count && i < items.Length; i++)
            {
                list.Add(items[i]);
            }
            Host.Log("I", "SETTINGS", appName + " locks " + string.Join(",", list));
            return 0;
        }

        public static int RemoveDisabledItemsByAppname(string appName)
        {
            DisabledItems.Remove(appName);
            Host.Log("I", "SETTINGS", appName + " unlocks its items");
            return 0;
        }
    }
}
