/*
 * Keeps track of which app ids appear in the home launcher lists stored in vconf, and reports each
 * id that was added or removed since the last check. Init reads every category once into a saved
 * set, marks the manager as initialized and then watches the five per-category launcher-list keys.
 * Any change to those keys rereads all categories into a current set and compares it with the
 * saved set. It then brings the saved set up to date and raises OnEdenLauncherListAppChangedEvent
 * once per changed id. The bInited flag decides which of the two static sets a read fills, so Init
 * must run before any diff is taken.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Tizen.TV.Service.AppsCommon
{
    public class ATEdenLauncherListAppManager
    {
        /// <summary>
        /// Created eagerly on first use of the type; every caller shares this instance and the two
        /// static sets below.
        /// </summary>
        private static ATEdenLauncherListAppManager instance = new ATEdenLauncherListAppManager();

        public delegate void ATEdenLauncherListAppChangedDelegate(Object obj);
        /// <summary>
        /// Raised once for every added or removed app id, with that id string as the argument.
        /// </summary>
        public event ATEdenLauncherListAppChangedDelegate OnEdenLauncherListAppChangedEvent;

        // to indicate whether it has been initialized
        private bool bInited = false;

        /// <summary>
        /// Saved baseline: filled by Init, then kept equal to the latest reread. Key and value are
        /// both the app id.
        /// </summary>
        private static Dictionary<String, String> ATEdenLauncherListAppDict = new Dictionary<String, String>();// to store related Apps in ATEden-Launcher list
        /// <summary>
        /// Rebuilt on every GetChangedAppInHome call; it is only filled once bInited is true.
        /// </summary>
        private static Dictionary<String, String> curHomeAppDict = new Dictionary<String, String>();// to store current installed apps

        public static ATEdenLauncherListAppManager Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// Later calls do nothing. The baseline read runs while bInited is still false so it lands
        /// in ATEdenLauncherListAppDict. Setting the flag first would put the ids in curHomeAppDict
        /// and leave the baseline empty, so the first change would report every app as added. Only
        /// the five launcher-list keys are watched, not the category-list key.
        /// </summary>
        public void Init()
        {
            AppsCommonLogger.Debug("");
            if (!bInited)
            {
                ATEdenLauncherListAppDict.Clear();
                GetHomeCategoryList();

                bInited = true;
                VconfWrapper.NotifyKeyChanged(AppsCommonDefine.DB_EDEN_LAUNCHER_LIST, OnEdenLauncherListChange, null);

                VconfWrapper.NotifyKeyChanged(AppsCommonDefine.DB_GAME_HOME_LAUNCHER_LIST, OnEdenLauncherListChange, null);
                VconfWrapper.NotifyKeyChanged(AppsCommonDefine.DB_LifePlus_LAUNCHER_LIST, OnEdenLauncherListChange, null);
                VconfWrapper.NotifyKeyChanged(AppsCommonDefine.DB_WORKSPACE_LAUNCHER_LIST, OnEdenLauncherListChange, null);
                VconfWrapper.NotifyKeyChanged(AppsCommonDefine.DB_AMBIENT_LAUNCHER_LIST, OnEdenLauncherListChange, null);
            }
        }

        /// <summary>
        /// Callback shared by all five keys; node and userData are ignored because the whole diff
        /// is recomputed whichever key fired. An exception from the diff or from a handler is
        /// logged and dropped, and the ids not yet raised in that batch are skipped.
        /// </summary>
        private void OnEdenLauncherListChange(IntPtr node, IntPtr userData)
        {
            AppsCommonLogger.Debug("There is app change in Launcher list, need update LongPress Menu.");
            try
            {
                List<String> changedApplist = GetChangedAppInHome();
                AppsCommonLogger.Debug("changedApplist.Count :" + changedApplist.Count);

                if (null != changedApplist && changedApplist.Count > 0)
                {
                    foreach (String changedAppId in changedApplist)
                    {
                        AppsCommonLogger.Debug("changedAppId :" + changedAppId);
                        if (null != changedAppId)
                        {
                            OnEdenLauncherListAppChangedEvent?.Invoke(changedAppId);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Debug("Exception Happen! e = " + e.Message);
            }
        }


        /// <summary>
        /// this method should be called by home and any app, to identify whether this app should be updatedt.
        /// </summary>
        /// <returns></returns>
        public List<String> GetChangedAppInHome()
        {
            // Relies on Init having run: while bInited is false the reread fills the saved set
            // instead of curHomeAppDict.
            curHomeAppDict.Clear();
            GetHomeCategoryList();

            // Removed ids come first, then added ids. Example: saved {A, B} and current {B, C}
            // give [A, C].
            List<String> changedApplistInHome = new List<String>();

            // Get removed list
            AppsCommonLogger.Debug("ATEdenLauncherListAppDict.Count :" + ATEdenLauncherListAppDict.Count);
            foreach (KeyValuePair<String, String> appIdRecord in ATEdenLauncherListAppDict)
            {
                String removedId = appIdRecord.Key;
                if (!curHomeAppDict.ContainsKey(removedId))
                {
                    AppsCommonLogger.Debug(removedId + " has removed from launcheList");
                    changedApplistInHome.Add(removedId);
                }
            }

            // Get added list
            AppsCommonLogger.Debug("curHomeAppDict.Count :" + curHomeAppDict.Count);
            foreach (KeyValuePair<String, String> appIdRecord in curHomeAppDict)
            {
                String addedId = appIdRecord.Key;
                if (!ATEdenLauncherListAppDict.ContainsKey(addedId))
                {
                    AppsCommonLogger.Debug(addedId + " has added to launcheList");
                    changedApplistInHome.Add(addedId);
                }
            }

            // After this the saved set equals the current one, so a second call with no vconf
            // change returns an empty list. Any other caller of this public method therefore
            // consumes changes the callback would otherwise report.
            UpdateSavedATEdenLauncherListDic(changedApplistInHome);

            return changedApplistInHome;
        }

        /// <summary>
        /// Toggles each id: present ones are removed, absent ones added. This works because each id
        /// came from exactly one side of the diff. Continuing the example, A is removed and C
        /// added, leaving {B, C}.
        /// </summary>
        private void UpdateSavedATEdenLauncherListDic(List<String> changedApplist)
        {
            AppsCommonLogger.Debug("");
            if (null != changedApplist && changedApplist.Count > 0)
            {
                foreach (String changedAppId in changedApplist)
                {
                    if (ATEdenLauncherListAppDict.ContainsKey(changedAppId))
                    {
                        AppsCommonLogger.Debug("Remove " + changedAppId);
                        ATEdenLauncherListAppDict.Remove(changedAppId);
                    }
                    else
                    {
                        AppsCommonLogger.Debug("Add " + changedAppId);
                        ATEdenLauncherListAppDict.Add(changedAppId, changedAppId);
                    }
                }
            }
        }

        /// <summary>
        /// Expects an object with a categories array whose items carry an id. A missing vconf value
        /// leaves the target set untouched, and categories without an id are skipped.
        /// </summary>
        private void GetHomeCategoryList()
        {
            String homeCategoryList = VconfWrapper.GetString(AppsCommonDefine.DB_EDEN_CATEGORY_LIST);// category list
            if (null == homeCategoryList)
            {
                return;
            }

            LitJson.JsonData homeCategoryListData = LitJson.JsonMapper.ToObject(homeCategoryList);

            if (null != homeCategoryListData && homeCategoryListData["categories"] != null)
            {
                LitJson.JsonData listData = homeCategoryListData["categories"];
                if (null != listData)
                {
                    AppsCommonLogger.Debug("list count = " + listData.Count);

                    for (int j = 0; j < listData.Count; j++)
                    {
                        LitJson.JsonData categoryData = listData[j];
                        if (null != categoryData && categoryData["id"] != null)
                        {
                            AppsCommonLogger.Debug("category id:" + categoryData["id"]);
                            GetAppListForCategory(categoryData["id"].ToString());
                        }
                    }
                }
            }
        }

        // Just read from db for other category
        private void GetAppListForCategory(String category)
        {
            // Maps a category id to the vconf key holding its launcher list. The two game ids
            // share one key, as do the two lifeplus ids, and unlisted ids add no apps. A key read
            // here must also be watched in Init for its changes to be noticed.
            switch (category)
            {
                case "d/media.category":
                    String edenCategoryList = VconfWrapper.GetString(AppsCommonDefine.DB_EDEN_LAUNCHER_LIST);
                    AddCategoryAppToDic(edenCategoryList);
                    break;

                case "d/work.category":
                    String workspaceCategoryList = VconfWrapper.GetString(AppsCommonDefine.DB_WORKSPACE_LAUNCHER_LIST);
                    AddCategoryAppToDic(workspaceCategoryList);
                    break;

                case "d/game.category":
                case "d/game.cnaot.category":
                    String gameCategoryList = VconfWrapper.GetString(AppsCommonDefine.DB_GAME_HOME_LAUNCHER_LIST);
                    AddCategoryAppToDic(gameCategoryList);
                    break;

                case "d/lifeplus.category":
                case "d/lifeplus.aot.category":
                    String lifePlusCategoryList = VconfWrapper.GetString(AppsCommonDefine.DB_LifePlus_LAUNCHER_LIST);
                    AddCategoryAppToDic(lifePlusCategoryList);
                    break;

                case "d/art.category":
                    String ambientCategoryList = VconfWrapper.GetString(AppsCommonDefine.DB_AMBIENT_LAUNCHER_LIST);
                    AddCategoryAppToDic(ambientCategoryList);
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Expects JSON shaped as app_layer.list[].id; the target set depends on bInited. A failure
        /// is logged and swallowed, so ids read before it stay in the set and the rest of that list
        /// is lost.
        /// </summary>
        private void AddCategoryAppToDic(String cateogryAppList)
        {
            try
            {
                if (null == cateogryAppList)
                {
                    AppsCommonLogger.Debug("cateogryAppList is null, just return. ");
                    return;
                }

                LitJson.JsonData cateogryAppListData = LitJson.JsonMapper.ToObject(cateogryAppList);

                if (null != cateogryAppListData && cateogryAppListData["app_layer"] != null)
                {
                    LitJson.JsonData appLayerData = cateogryAppListData["app_layer"];
                    if (null != appLayerData && appLayerData["list"] != null)
                    {
                        int appCount = appLayerData["list"].Count;
                        AppsCommonLogger.Debug("Applist count = " + appCount);

                        for (int i = 0; i < appCount; i++)
                        {
                            LitJson.JsonData appData = appLayerData["list"][i];
                            if (null != appData && appData["id"] != null)
                            {
                                AppsCommonLogger.Debug("app id:" + appData["id"]);
                                String appId = appData["id"].ToString();
                                if (bInited)
                                {
                                    // add app to dic which has installed
                                    AddToDictionary(curHomeAppDict, appId);
                                }
                                else
                                {
                                    // add app to dic which has installed
                                    AddToDictionary(ATEdenLauncherListAppDict, appId);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Debug("Exception Happen! e = " + e.Message);
            }
        }

        /// <summary>
        /// Skips duplicates, so an app listed in several categories is stored once.
        /// </summary>
        private void AddToDictionary(Dictionary<String, String> dic, String appId)
        {
            if (!dic.ContainsKey(appId))
            {
                dic.Add(appId, appId);
            }
            else
            {
                AppsCommonLogger.Debug(appId + " has already added in dic.");
            }
        }

        private void RemoveFromDictionary(Dictionary<String, String> dic, String appId)
        {
            if (dic.ContainsKey(appId))
            {
                dic.Remove(appId);
            }
        }
    }
}
