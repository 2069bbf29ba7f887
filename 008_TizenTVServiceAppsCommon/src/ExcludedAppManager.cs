using System.Collections.Generic;
using LitJson;

namespace Tizen.TV.Service.AppsCommon
{
    /// <summary>
    /// Whether an app of a server row is shown.
    /// </summary>
    public enum AppVisible
    {
        AppShown,
        AppHide
    }

    /// <summary>
    /// Keeps the server rows from offering an app twice: installed apps and apps already in the
    /// Recommended row are hidden from Editor's choice, and Popular this week also hides the apps
    /// that Editor's choice shows. Each check records the app's state in the row's dictionary.
    /// </summary>
    public class ExcludedAppManager
    {
        private static ExcludedAppManager instance = new ExcludedAppManager();

        public static ExcludedAppManager Instance
        {
            get { return instance; }
        }

        private readonly HashSet<string> installedApps = new HashSet<string>();

        public Dictionary<string, AppVisible> EditorChoiceAllDataDictionary = new Dictionary<string, AppVisible>();
        public Dictionary<string, AppVisible> EditorChoiceDisplayDataDictionary = new Dictionary<string, AppVisible>();
        public Dictionary<string, AppVisible> RecommendationRowAllDataDictionary = new Dictionary<string, AppVisible>();

        private ExcludedAppManager()
        {
        }

        public int EditorChoiceAvailableAppCount
        {
            get
            {
                int count = 0;
                foreach (AppVisible visible in EditorChoiceAllDataDictionary.Values)
                {
                    if (visible == AppVisible.AppShown)
                    {
                        count++;
                    }
                }
                return count;
            }
        }

        /// <summary>
        /// Rereads the installed apps and starts the rows' records over.
        /// </summary>
        public void GetAllAppList()
        {
            installedApps.Clear();
            EditorChoiceAllDataDictionary.Clear();
            RecommendationRowAllDataDictionary.Clear();
            JsonData appList = WasWrapper.GetAppListWithBetaTestApp()?["applist"];
            if (appList != null)
            {
                foreach (JsonData app in appList)
                {
                    string appId = app["app_id"]?.ToString();
                    if (!string.IsNullOrEmpty(appId))
                    {
                        installedApps.Add(appId);
                    }
                }
            }
            AppsCommonLogger.Debug("installed app count = " + installedApps.Count);
        }

        public void CheckEditorChoiceAppVisible(TileData tileData)
        {
            EditorChoiceAllDataDictionary[tileData.extra_app_id] = IsExcluded(tileData.extra_app_id) ? AppVisible.AppHide : AppVisible.AppShown;
        }

        public void CheckRecommendationRowAppVisible(TileData tileData)
        {
            bool hide = IsExcluded(tileData.extra_app_id) || EditorChoiceDisplayDataDictionary.ContainsKey(tileData.extra_app_id);
            RecommendationRowAllDataDictionary[tileData.extra_app_id] = hide ? AppVisible.AppHide : AppVisible.AppShown;
        }

        private bool IsExcluded(string appId)
        {
            if (string.IsNullOrEmpty(appId) || installedApps.Contains(appId))
            {
                return true;
            }
            RecommendedListManager.Instance.recommendedAppList.TryGetValue(appId, out PreviewAppVisible recommended);
            BasicAppsCollection.basicAppList.TryGetValue(appId, out PreviewAppVisible basic);
            return (recommended != null && recommended.bVisibleInRecommendedList) || (basic != null && basic.bVisibleInBasicAppList);
        }
    }
}
