/*
 * Builds the two-part recommended category for the apps screen. When the server result arrives,
 * the code keeps its accelerator array, fills recommendedAppList, and adds tiles to sectionData0.
 * It leaves out apps on the Eden launcher list and Netflix when it is hidden. BasicAppsCollection
 * then fills sectionData1 from its saved basic-apps data and skips any app already shown in the
 * recommended section, so the recommended pass must run first. A change to the Eden launcher vconf
 * key or a finished app sync rebuilds both sections from the saved data without a new request,
 * then raises OnRecommendedDataChangedEvent. Both singletons write into the same
 * recommendedCategory object.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text.Json;
using static Tizen.Applications.PackageManager;
using Tizen.TV.Service.CoBA.Common;
using Tizen.Applications;

namespace Tizen.TV.Service.AppsCommon
{
    public class RecommendedListManager
    {
        /// <summary>
        /// Shared output of both singletons: sectionData0 holds recommended tiles, and sectionData1
        /// and sectionTitle1 are written by BasicAppsCollection.
        /// </summary>
        public AppsCategoryData recommendedCategory;

        public delegate void AppsRecommendedDelegate();
        /// <summary>
        /// Raised only at the end of UpdateRecommendedList; the first load from the server triggers
        /// EVENT_PARSE_RECOMMEND_DATA_COMPLETE instead.
        /// </summary>
        public event AppsRecommendedDelegate OnRecommendedDataChangedEvent;

        /// <summary>
        /// Created eagerly, so the event subscriptions and the first Eden list read in the
        /// constructor happen when the type is first used.
        /// </summary>
        private static RecommendedListManager instance = new RecommendedListManager();
        public static RecommendedListManager Instance
        {
            get
            {
                return instance;
            }
        }


        /// <summary>
        /// Keyed by appId and rebuilt on each load; SetBasicAppsData reads
        /// bVisibleInRecommendedList from it so that no app is shown in both sections.
        /// </summary>
        public Dictionary<string, PreviewAppVisible> recommendedAppList = new Dictionary<string, PreviewAppVisible>();
        /// <summary>
        /// Used as a set of Eden launcher app ids; each value equals its key.
        /// </summary>
        public Dictionary<string, string> edenLauncherList = new Dictionary<string, string>();

        /// <summary>
        /// Set by the vconf and app-sync handlers; CheckEdenLauncherVariation clears it before
        /// rebuilding.
        /// </summary>
        public bool bEdenLauncherListChanged = false;
        /// <summary>
        /// Last accelerator array from the server; UpdateRecommendedList replays it so a rebuild
        /// needs no new request.
        /// </summary>
        public LitJson.JsonData SavedRecommendedServerData;

        private RecommendedListManager()
        {
            AppsCommonLogger.Debug("");
            recommendedCategory = new AppsCategoryData();
            recommendedCategory.categoryId = "RECOMMENDED";
            recommendedCategory.categoryType = "VPATDownloadaedAppTile";
            recommendedCategory.sectionTitle0 = AppsLanguageResources.GetText("TV_SID_RECOMMENDED_ABBR_W9");
            recommendedCategory.sectionData0 = new List<TileData>();
            recommendedCategory.sectionTitle1 = "";
            recommendedCategory.sectionData1 = new List<TileData>();

            EventMediator.On("EVENT_RECOMMENDED_DATA_READY", OnRecommendedDataReady);
            EventMediator.On("EVENT_ON_APPS_TAB_FOCUSED", CheckEdenLauncherVariation);
            VconfWrapper.NotifyKeyChanged(AppsCommonDefine.DB_EDEN_LAUNCHER_LIST, OnEdenLauncherListChange, null);
            EventMediator.On("EVENT_APP_SYNC_COMPLETED", OnAppSyncCompleted);
            recommendedAppList.Clear();
            // Read before any server data arrives so the first SetRecommendedData already filters
            // out Eden launcher apps.
            GetEdenLauncherListData();
        }

        /// <summary>
        /// Only starts the request and logs any exception it throws; nothing is returned or filled
        /// in here.
        /// </summary>
        public void GetRecommendedProvidebyQuavilorData()
        {
            try
            {
                AppsCommonLogger.Debug("GetRecommendedProvidebyQuavilorData Start");
                AppsCommonServerAPI.GetInstance().GetRecommendedData();
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("Exception e = " + e.Message);
            }
        }

        /// <summary>
        /// A null payload only logs and leaves the current sections as they are;
        /// EVENT_PARSE_RECOMMEND_DATA_COMPLETE is triggered on both paths.
        /// </summary>
        private void OnRecommendedDataReady(Object obj)
        {
            AppsCommonLogger.Debug("");

            if (obj == null)
            {
                AppsCommonLogger.Error("Request recommended data failed,  continue to request data!");
            }
            else
            {
                // Cleared first because SetRecommendedData and SetBasicAppsData only append tiles.
                // If the payload then holds no usable data, both sections stay empty.
                recommendedCategory.sectionData0.Clear();
                recommendedCategory.sectionData1.Clear();
                recommendedAppList.Clear();

                PreHandleRecommendedData(obj);

                AppsCommonLogger.Debug("Recommended sectionData0 data count = " + recommendedCategory.sectionData0.Count.ToString());
                // Runs after the recommended pass because SetBasicAppsData skips apps that
                // recommendedAppList marks as shown in the recommended section.
                BasicAppsCollection.Instance.SetBasicAppsData(BasicAppsCollection.Instance.SavedBasicAppsServerData);
                AppsCommonLogger.Debug("Recommended sectionData1 data count = " + recommendedCategory.sectionData1.Count.ToString());
            }

            EventMediator.Trigger("EVENT_PARSE_RECOMMEND_DATA_COMPLETE", null);
        }

        /// <summary>
        /// Accepts only a response whose status is "200" and that has data.rsp.accelerator;
        /// anything else logs and returns. Any exception is logged and swallowed.
        /// </summary>
        private void PreHandleRecommendedData(Object obj)
        {
            try
            {
                AppsCommonLogger.Debug("");
                LitJson.JsonData resultResp = null;
                LitJson.JsonData response = obj as LitJson.JsonData;
                if (response != null && response["status"] != null && response["status"].ToString() == "200" && response["data"] != null && response["data"]["rsp"] != null)
                {
                    resultResp = response["data"]["rsp"];
                }

                AppsCommonLogger.Debug("111");

                if (resultResp == null || resultResp["accelerator"] == null)
                {
                    AppsCommonLogger.Error("There is no Recommended data, just return.");
                    return;
                }

                LitJson.JsonData acceleratorList = resultResp["accelerator"];
                // Saved before parsing so later Eden-list rebuilds can rerun SetRecommendedData on
                // it.
                SavedRecommendedServerData = acceleratorList;

                AppsCommonLogger.Debug("acceleratorList.Count:" + acceleratorList.Count.ToString());

                SetRecommendedData(acceleratorList);

            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("Exception e = " + e.Message);
            }

        }

        /// <summary>
        /// Appends to recommendedAppList and sectionData0, so callers clear them first. An item
        /// with a non-empty appId can end in three ways: on the Eden list it is flagged Eden-only
        /// and gets no tile; if it is Netflix and hidden, both flags stay false and it gets no
        /// tile; otherwise it gets a tile. Example: items A (on the Eden list), B and C give B
        /// position 1 and C position 2. A null input returns at once, and exceptions are logged.
        /// </summary>
        public void SetRecommendedData(LitJson.JsonData jsonItems)
        {
            try
            {
                AppsCommonLogger.Debug("jsonItems :" + jsonItems + ", jsonItems.ToString() :" + (jsonItems != null ? jsonItems.ToString() : null));

                if (jsonItems == null)
                {
                    return;
                }

                AppsCommonLogger.Debug("acceleratorList.Count:" + jsonItems.Count.ToString());

                AppsCommonLogger.Debug("Add Dictionary!");
                int index = 0;
                foreach (LitJson.JsonData item in jsonItems)
                {
                    string appId = (item["appId"])?.ToString();
                    AppsCommonLogger.Debug("appId :" + appId);

                    if (!string.IsNullOrEmpty(appId))
                    {
                        PreviewAppVisible tmp = new PreviewAppVisible();
                        tmp.appId = appId;
                        tmp.title = (item["title"])?.ToString();

                        if (item["icon"] != null)
                        {
                            tmp.icon = (item["icon"]).ToString();
                        }
                        else if (item["icon_r"] != null)
                        {
                            // Fallback icon taken from icon_r with every "_r" removed, e.g.
                            // "logo_r.png" becomes "logo.png".
                            tmp.icon = (item["icon_r"])?.ToString().Replace("_r", "");
                        }

                        if (item["limitAge"] != null)
                        {
                            tmp.limitedAge = (item["limitAge"]).ToString();
                        }
                        // A repeated appId overwrites the earlier entry; duplicate tiles are
                        // stopped in AddAppToRecommendedList.
                        recommendedAppList[appId] = tmp;
                        if (edenLauncherList.ContainsKey(appId))
                        {
                            AppsCommonLogger.Debug(tmp.title + " app show in Eden.");
                            recommendedAppList[appId].bVisibleInEdenLauncher = true;
                            recommendedAppList[appId].bVisibleInRecommendedList = false;
                        }
                        else if (appId == AppsCommonDefine.NetFlix_ID && !AppsCommonFunction.Instance.CheckNetflixVisible())
                        {
                            AppsCommonLogger.Debug("Don't show Netflix!");
                        }
                        else
                        {
                            AppsCommonLogger.Debug(tmp.title + " display in Apps Recommended list.");
                            recommendedAppList[appId].bVisibleInEdenLauncher = false;
                            recommendedAppList[appId].bVisibleInRecommendedList = true;
                            // Incremented before the add, so positions start at 1 and count only
                            // apps that reach this branch.
                            index++;
                            AddAppToRecommendedList(appId, index);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("Exception e = " + e.Message);
            }
        }

        /// <summary>
        /// Builds one recommended tile from the recommendedAppList entry, which must already exist.
        /// InstanceID has the form "RECOMMENDED-0-&lt;appId&gt;", and the row title and position
        /// come from recommendedCategory. If an earlier tile in sectionData0 has the same app id,
        /// the tile is dropped.
        /// </summary>
        private void AddAppToRecommendedList(string appId, int appIndex)
        {
            AppsCommonLogger.Debug("AddAppToRecommendedList " + recommendedAppList[appId].appId);
            LitJson.JsonData appInfo = WasWrapper.GetAppInfo(appId);
            TileData t = new TileData();
            t.extra_app_id = recommendedAppList[appId].appId;
            t.content_detail.row_title = RecommendedListManager.Instance.recommendedCategory.sectionTitle0;
            t.content_detail.row_position = RecommendedListManager.Instance.recommendedCategory.categoryIndex;
            t.title = recommendedAppList[appId].title;
            t.type = "VPATDownloadaedAppTile";
            t.InstanceID = recommendedCategory.categoryId + "-0-" + appId;

            t.focused_icon = AppsCommonFunction.Instance.GetReplacedThumbnailUrl(AppsCommonDefine.ThumbnailType.eRecommendedIcon, recommendedAppList[appId].icon);

            if (appInfo != null)
            {
                // Locked unless is_lock reads "0" or "False", so a missing value counts as locked;
                // with no app info, is_lock keeps the TileData default.
                t.is_lock = (((appInfo["is_lock"])?.ToString() == "0") || ((appInfo["is_lock"])?.ToString() == "False")) ? false : true;
            }
            AppsCommonLogger.Debug("focused_icon: " + t.focused_icon);
            t.limitedAge = recommendedAppList[appId].limitedAge;
            foreach (TileData td in RecommendedListManager.Instance.recommendedCategory.sectionData0)
            {
                AppsCommonLogger.Debug("not add again");
                if (td.extra_app_id == t.extra_app_id)
                {
                    AppsCommonLogger.Error("Already add app to sectionData0,  don't need add again, appid = " + td.extra_app_id);
                    appIndex -= 1;
                    return;
                }
            }
            // Set only once the tile is known not to be a duplicate.
            t.content_detail.content_position = appIndex.ToString();
            recommendedCategory.sectionData0.Add(t);

        }
        /// <summary>
        /// vconf change callback; both native pointers are ignored and the rebuild runs at once
        /// through CheckEdenLauncherVariation.
        /// </summary>
        private void OnEdenLauncherListChange(IntPtr node, IntPtr userNode)
        {
            AppsCommonLogger.Debug("");
            bEdenLauncherListChanged = true;
            CheckEdenLauncherVariation(null);
        }

        /// <summary>
        /// Same rebuild as the vconf callback, run when an app sync completes.
        /// </summary>
        private void OnAppSyncCompleted(object para)
        {
            AppsCommonLogger.Debug("");
            bEdenLauncherListChanged = true;
            CheckEdenLauncherVariation(null);
        }

        /// <summary>
        /// Also subscribed to apps-tab focus. It acts only when the flag is set, and it clears the
        /// flag before rebuilding, so a repeat call without a new change does nothing.
        /// </summary>
        public void CheckEdenLauncherVariation(object obj)
        {
            AppsCommonLogger.Debug("bEdenLauncherListChanged = " + bEdenLauncherListChanged.ToString());
            if (bEdenLauncherListChanged == true)
            {
                bEdenLauncherListChanged = false;
                GetEdenLauncherListData();
                UpdateRecommendedList();
            }
        }
        /// <summary>
        /// Rebuilds both sections from the saved server data in the required order: recommended
        /// first, then basic apps. Listeners are notified even when both sections end up empty;
        /// that case is only logged.
        /// </summary>
        private void UpdateRecommendedList()
        {
            AppsCommonLogger.Debug("");
            recommendedAppList.Clear();
            recommendedCategory.sectionData0.Clear();
            recommendedCategory.sectionData1.Clear();

            SetRecommendedData(SavedRecommendedServerData);
            AppsCommonLogger.Debug("recommendedCategory.sectionData0.Count: " + recommendedCategory.sectionData0.Count.ToString());

            BasicAppsCollection.Instance.SetBasicAppsData(BasicAppsCollection.Instance.SavedBasicAppsServerData);
            AppsCommonLogger.Debug("recommendedCategory.sectionData1.Count: " + recommendedCategory.sectionData1.Count.ToString());

            if (recommendedCategory.sectionData0.Count == 0 && recommendedCategory.sectionData1.Count == 0)
            {
                AppsCommonLogger.Debug("Both recommend and provided by quavilor has no data. Need remove this category");
            }
            else
            {
                AppsCommonLogger.Debug("Normal case In");
            }
            OnRecommendedDataChangedEvent?.Invoke();
        }

        /// <summary>
        /// Expects a vconf string shaped like {"app_layer":{"list":[{"id":...}]}}. The list is
        /// cleared before reading, so a parse failure leaves it empty and no app is treated as
        /// Eden-only.
        /// </summary>
        private void GetEdenLauncherListData()
        {
            AppsCommonLogger.Debug("GetEdenLauncherListData In");

            try
            {
                edenLauncherList.Clear();
                string str = VconfWrapper.GetString(AppsCommonDefine.DB_EDEN_LAUNCHER_LIST);
                AppsCommonFunction.Instance.PrintfWholeStr("Media Launcher value :", str);

                LitJson.JsonData jObj = LitJson.JsonMapper.ToObject(str);

                if (jObj != null && jObj["app_layer"] != null)
                {
                    LitJson.JsonData tobj = jObj["app_layer"];

                    if (tobj != null && tobj["list"] != null && tobj["list"].Count > 0)
                    {
                        AppsCommonLogger.Error("Eden Launcher app count = " + tobj["list"].Count.ToString());

                        foreach (LitJson.JsonData item in tobj["list"])
                        {
                            if (item != null && item["id"] != null)
                            {
                                string id = (item["id"]).ToString();
                                // Repeated ids collapse into one entry.
                                edenLauncherList[id] = id;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("GetEdenLauncherListData Exception Happen! e = " + e.Message);
            }
        }
    }

    /// <summary>
    /// Singleton that fills sectionData1 of RecommendedListManager's category with basic apps that
    /// are not already shown in the recommended section.
    /// </summary>
    public class BasicAppsCollection
    {
        private static BasicAppsCollection instance = new BasicAppsCollection();
        public static BasicAppsCollection Instance
        {
            get
            {
                return instance;
            }
        }

        public string BasicAppsTitle = "";
        /// <summary>
        /// Static, so every access shares one dictionary, which SetBasicAppsData clears at the
        /// start of each successful parse.
        /// </summary>
        public static Dictionary<string, PreviewAppVisible> basicAppList = new Dictionary<string, PreviewAppVisible>();

        /// <summary>
        /// Last basic-apps payload; RecommendedListManager passes it in on each rebuild.
        /// </summary>
        public LitJson.JsonData SavedBasicAppsServerData;

        private BasicAppsCollection() { }

        /// <summary>
        /// Expects an object whose "items" array holds entries with "id", "title", "icon" or
        /// "icon_r" and "limitAge". Tiles are only appended; sectionData1 is cleared by the callers
        /// in RecommendedListManager. Exceptions are logged and swallowed.
        /// </summary>
        public void SetBasicAppsData(LitJson.JsonData items)
        {
            AppsCommonLogger.Debug("SetBasicAppsData BasicAppsTitle = " + BasicAppsTitle);
            try
            {
                // Set before the data check, so the section title is updated even when there are
                // no items.
                RecommendedListManager.Instance.recommendedCategory.sectionTitle1 = BasicAppsTitle;

                if (items == null || items["items"] == null)
                {
                    AppsCommonLogger.Error("There is no BasicApps data, just return.");
                    return;
                }

                basicAppList.Clear();

                LitJson.JsonData basicList = items["items"];

                AppsCommonLogger.Debug("basicList.Count:" + basicList.Count.ToString());

                AppsCommonLogger.Debug("Add Dictionary!");
                int index = 0;
                foreach (LitJson.JsonData item in basicList)
                {
                    string appId = (item["id"])?.ToString();
                    AppsCommonLogger.Debug("appId :" + appId);

                    if (!string.IsNullOrEmpty(appId))
                    {
                        PreviewAppVisible tmp = new PreviewAppVisible();
                        tmp.appId = appId;
                        tmp.title = (item["title"])?.ToString();

                        if (item["icon"] != null)
                        {
                            tmp.icon = (item["icon"]).ToString();
                        }
                        else if (item["icon_r"] != null)
                        {
                            // Same "_r" stripping as the recommended parser, but without the
                            // null-conditional.
                            tmp.icon = (item["icon_r"]).ToString().Replace("_r", "");
                        }

                        if (item["limitAge"] != null)
                        {
                            tmp.limitedAge = (item["limitAge"]).ToString();
                        }
                        AppsCommonLogger.Debug("addApp :" + tmp.ToString());
                        basicAppList[appId] = tmp;
                        // Only apps actually shown in the recommended section are skipped.
                        // Eden-only or hidden-Netflix entries have bVisibleInRecommendedList
                        // false, so they can still appear here.
                        if (RecommendedListManager.Instance.recommendedAppList.ContainsKey(appId) && RecommendedListManager.Instance.recommendedAppList[appId].bVisibleInRecommendedList)
                        {
                            AppsCommonLogger.Debug(tmp.title + " app show in Recommended.");
                            basicAppList[appId].bVisibleInRecommendedList = true;
                            basicAppList[appId].bVisibleInBasicAppList = false;
                        }
                        else
                        {

                            AppsCommonLogger.Debug(tmp.title + " display in Basic Apps list.");
                            basicAppList[appId].bVisibleInRecommendedList = false;
                            basicAppList[appId].bVisibleInBasicAppList = true;
                            index++;
                            AddAppToBasicAppsList(appId, index);
                        }

                    }
                }

                AppsCommonLogger.Debug("BasicApps data count = " + RecommendedListManager.Instance.recommendedCategory.sectionData1.Count.ToString());

            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("Exception e = " + e.Message);
            }
        }

        /// <summary>
        /// Builds one basic-app tile with an InstanceID of the form "RECOMMENDED-1-&lt;appId&gt;".
        /// The {w} and {h} placeholders in the icon URL are replaced with the promoted icon sizes.
        /// The lock rule and the duplicate check work as in AddAppToRecommendedList, but against
        /// sectionData1.
        /// </summary>
        private void AddAppToBasicAppsList(string appId, int basicAppIndex)
        {
            AppsCommonLogger.Debug("AddAppToBasicAppsList " + basicAppList[appId].appId);
            TileData t = new TileData();
            LitJson.JsonData appInfo = WasWrapper.GetAppInfo(appId);
            t.extra_app_id = basicAppList[appId].appId;
            t.title = basicAppList[appId].title;
            t.type = "VPATDownloadaedAppTile";
            t.content_detail.row_title = RecommendedListManager.Instance.recommendedCategory.sectionTitle1;
            t.content_detail.row_position = RecommendedListManager.Instance.recommendedCategory.categoryIndex;
            t.InstanceID = RecommendedListManager.Instance.recommendedCategory.categoryId + "-1-" + appId;

            t.focused_icon = basicAppList[appId].icon.Replace("{w}", AppsCommonDefine.PROMOTED_ICON_W).Replace("{h}", AppsCommonDefine.PROMOTED_ICON_H);
            AppsCommonLogger.Debug("focused_icon:  " + t.focused_icon);
            t.limitedAge = basicAppList[appId].limitedAge;

            if (appInfo != null)
            {
                t.is_lock = (((appInfo["is_lock"])?.ToString() == "0") || ((appInfo["is_lock"])?.ToString() == "False")) ? false : true;
            }
            foreach (TileData td in RecommendedListManager.Instance.recommendedCategory.sectionData1)
            {
                if (td.extra_app_id == t.extra_app_id)
                {
                    AppsCommonLogger.Error("Already add app to sectionData1,  don't need add again, appid = " + td.extra_app_id);
                    basicAppIndex -= 1;
                    return;
                }
            }
            // Position is set only for a tile that is actually added; numbering starts at 1.
            t.content_detail.content_position = basicAppIndex.ToString();
            RecommendedListManager.Instance.recommendedCategory.sectionData1.Add(t);
            AppsCommonLogger.Debug("AddAppToBasicAppsList end.");
        }
    }

    /// <summary>
    /// One app's parsed server fields plus the section that shows it. All flags default to false,
    /// so an entry with no flag set is shown nowhere.
    /// </summary>
    public class PreviewAppVisible
    {
        public string appId = "";
        public string title = "";
        public string icon = "";
        public bool bVisibleInEdenLauncher = false;
        public bool bVisibleInRecommendedList = false;
        public bool bVisibleInBasicAppList = false;
        public string limitedAge = "";
    }
}
