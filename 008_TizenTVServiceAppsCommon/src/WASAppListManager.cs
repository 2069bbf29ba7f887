/*
 * Builds and maintains the ordered list of downloaded app tiles for the downloaded category. It
 * merges three sources: the comma-separated app id list stored under the app-cache vconf key, the
 * app list returned by WasWrapper, and the apps InstallingAppManager holds as installing.
 * GetWASAppList rebuilds DownloadTileDataDictionary from scratch, and SortDownloadedListData then
 * copies it into downloadedCategory.sectionData0, ordered by descending sort_index. Rebuilds are
 * triggered by changes to the vconf key, the app sync completed event and USB changes. The install
 * and remove methods edit the dictionary and the list in place and raise
 * OnDownloadedListChangedEvent so listeners redraw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime;
using LitJson;
using static Tizen.TV.System.Vconf;
using Tizen.TV.DownloadableApplications;
using System.Globalization;

namespace Tizen.TV.Service.AppsCommon
{
    public class WASAppListManager
    {
        /// <summary>
        /// Category shown as the downloaded row. Its sectionData0 is the ordered tile list:
        /// SortDownloadedListData fills it, and the install and remove methods edit it directly.
        /// </summary>
        public AppsCategoryData downloadedCategory;

        /// <summary>
        /// Tiles keyed by extra_app_id. The ContainsKey check before every Add keeps one tile per
        /// app id, and SortDownloadedListData builds the display list from the values.
        /// </summary>
        public Dictionary<string, TileData> DownloadTileDataDictionary = new Dictionary<string, TileData>();
        /// <summary>
        /// Next sort_index to hand out. After a rebuild it is above every index assigned from the
        /// cache and WAS lists, so apps added later by AddInsatallApp or InsatallMultiApp sort
        /// ahead of them.
        /// </summary>
        private int sortIndex = 0;


        public delegate void ATAppPropertyChangedDelegate(object obj);
        public delegate void AppsDownloadedDelegate();

        /// <summary>
        /// Raised with no arguments after the tile list changes, so listeners must read
        /// downloadedCategory themselves. It is not raised when a method throws before reaching its
        /// Invoke.
        /// </summary>
        public event AppsDownloadedDelegate OnDownloadedListChangedEvent = null;

        /// <summary>
        /// Responsible for managing Downloaded app data for display in the left menu and downloaded list.
        /// </summary>
        private static WASAppListManager instance = new WASAppListManager();
        /// <summary>
        /// The single shared instance is created when the type is first used, so the constructor's
        /// subscriptions are made only once.
        /// </summary>
        public static WASAppListManager Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// Sets up the empty downloaded category and subscribes to the three rebuild triggers: the
        /// app-cache vconf key, the app sync completed event and USB changes from InstallManager.
        /// The list stays empty until one of these fires or a caller runs GetWASAppList.
        /// </summary>
        private WASAppListManager()
        {
            AppsCommonLogger.Debug("");

            downloadedCategory = new AppsCategoryData();
            downloadedCategory.categoryId = "DOWNLOADED";
            downloadedCategory.categoryType = "VPATDownloadaedAppTile";
            downloadedCategory.sectionTitle0 = AppsLanguageResources.GetText("COM_SID_APPS_SERVICE_DOWNLOADED_APP");
            downloadedCategory.sectionData0 = new List<TileData>();

            VconfWrapper.NotifyKeyChanged(AppsCommonDefine.DB_APPSTORE_APP_CACHE, NeedUpdateDownloadedList, null);

            EventMediator.On("EVENT_APP_SYNC_COMPLETED", OnAppSyncCompleted);

            InstallManager.Instance.OnUSBChangedEvent += UpdateDownloadList;

            WasWrapper.GetEmanualId();
        }

        /// <summary>
        /// USB handler. It rebuilds without checking the sync state, unlike
        /// UpdateDownloadedListAfterSync, then notifies listeners. GetWASAppList catches its own
        /// exceptions, so this catch only sees exceptions thrown by listeners.
        /// </summary>
        private void UpdateDownloadList()
        {
            AppsCommonLogger.Debug("");
            try
            {
                AppsCommonLogger.Debug("start");

                GetWASAppList();

                OnDownloadedListChangedEvent?.Invoke();

                AppsCommonLogger.Debug("end");
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("Exception e = " + e.Message);
            }
        }

        /// <summary>
        /// Seeds the app-cache vconf key from the older local MyApps cache, but only when the key
        /// is empty or whitespace and that local cache exists. Each app_id in the local cache's
        /// appList that also appears in the WAS applist is kept once, and the result is written
        /// back comma-separated.
        /// </summary>
        public void CheckLocalAppsCache()
        {
            try
            {
                string cacheAppIds = VconfWrapper.GetString(AppsCommonDefine.DB_APPSTORE_APP_CACHE);
                if (!string.IsNullOrWhiteSpace(cacheAppIds))
                {
                    AppsCommonLogger.Debug(" vconf is not null, just return ");
                    return;
                }

                string cacheData = AppsTabLocalStorage.Instance.GetMyAppsCacheData();
                if (string.IsNullOrWhiteSpace(cacheData))
                {
                    AppsCommonLogger.Debug(" appscache_23 MyAppsData  don't exist, just return ");
                    return;
                }

                JsonData jsonObjWAS = null;
                jsonObjWAS = WasWrapper.GetAppListWithBetaTestApp();

                if (jsonObjWAS == null)
                {
                    AppsCommonLogger.Debug("Get wasAppList is null!");
                    return;
                }

                var wasItems = jsonObjWAS["applist"];
                AppsCommonLogger.Debug("wasItems.Count :" + wasItems.Count);

                JsonData cacheObject = JsonMapper.ToObject(cacheData);
                AppsCommonFunction.Instance.PrintfWholeStr("cacheData string : ", cacheObject?.ToString());

                if (cacheObject != null && cacheObject["appList"] != null)
                {
                    JsonData cacheList = cacheObject["appList"];

                    AppsCommonLogger.Debug("applist.Count : " + cacheList?.Count);
                    if (cacheList != null && cacheList.Count > 0)
                    {
                        List<string> cachelist = new List<string>();

                        // The order is reversed because each match is inserted at the front. A
                        // local appList of a, b, c with only a and c in WAS gives "c,a".
                        // GetWASAppList then gives c sort 0 and a sort 1, and the descending sort
                        // shows a before c again.
                        foreach (var cacheItem in cacheList)
                        {
                            if (cacheItem != null && cacheItem["app_id"] != null)
                            {
                                string id = cacheItem["app_id"].ToString();

                                foreach (var wasItem in wasItems)
                                {
                                    if (wasItem["app_id"] != null && id != null && wasItem["app_id"].ToString() == id)
                                    {
                                        // Guards against an id listed twice in either source,
                                        // which would otherwise appear twice in the vconf string.
                                        if (cachelist.Contains(id))
                                        {
                                            AppsCommonLogger.Debug(id + " is already added in cacheList, no need add again.");
                                        }
                                        else
                                        {
                                            cachelist.Insert(0, id);
                                        }
                                    }
                                }
                            }
                        }

                        string cacheAppIdsString = string.Join(",", cachelist);

                        AppsCommonLogger.Debug("cacheAppIds :" + cacheAppIdsString);
                        VconfWrapper.SetString(AppsCommonDefine.DB_APPSTORE_APP_CACHE, cacheAppIdsString);
                    }
                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("Exception e = " + e.Message);
            }
        }

        /// <summary>
        /// Rebuilds the whole downloaded list, and the order of steps matters. Cached ids take sort
        /// indices first, WAS apps not already cached follow, and installing apps come last and
        /// keep their own sort_index; SortDownloadedListData then fills the display list. The first
        /// source to add an id wins, so a tile built from GetAppInfo for a cached id is never
        /// replaced by its WAS list entry and gets no limitedAge.
        /// </summary>
        public void GetWASAppList()
        {
            // These are shallow copies, so the restore in the catch brings back the same TileData
            // objects.
            List<TileData> previousList = new List<TileData>(downloadedCategory.sectionData0);
            Dictionary<string, TileData> previousDictionary = new Dictionary<string, TileData>(DownloadTileDataDictionary);
            int previousSortIndex = sortIndex;

            try
            {
                // Rebuilds everything from scratch. If an exception escapes partway through, the
                // dictionary and the list are restored to their previous contents.
                downloadedCategory.sectionData0.Clear();
                DownloadTileDataDictionary.Clear();
                sortIndex = 0;

                //Extract and deal with  the data in local cache first.
                //1.  From AppCache 2.3,  not cached yet,  cache it to local app
                AppsCommonLogger.Debug("Check cache sequence.");
                // This can write the vconf key that is read next, so it must run before that read.
                CheckLocalAppsCache();

                //2. From AppCache 2.5, It will maintain the existing order 
                // If it is an already registered image, modify the app image through was.
                string appCacheData = VconfWrapper.GetString(AppsCommonDefine.DB_APPSTORE_APP_CACHE);
                AppsCommonLogger.Debug("appCacheData :" + appCacheData);
                // Empty entries from the split, such as from "a,,b" or an empty value, are skipped
                // by the IsNullOrEmpty check below. Each remaining id costs one GetAppInfo query.
                if (appCacheData != null)
                {
                    List<string> appCachelist = new List<string>(appCacheData?.Split(','));

                    // download was list
                    if (appCachelist != null && appCachelist.Count != 0)
                    {
                        AppsCommonLogger.Debug("appCachelist.Count : " + appCachelist.Count);
                        foreach (var appId in appCachelist)
                        {
                            if (!string.IsNullOrEmpty(appId))
                            {
                                JsonData result = WasWrapper.GetAppInfo(appId);
                                if (result != null)
                                {
                                    TileData tileData = GetNewTileData(result);
                                    if (tileData != null)
                                    {
                                        // The key is the id from the returned info, not appId from
                                        // the cache string. Cached tiles get sort_index 0, 1, 2
                                        // and so on in cache order.
                                        if (DownloadTileDataDictionary.ContainsKey(tileData.extra_app_id))
                                        {
                                            AppsCommonLogger.Debug(tileData.extra_app_id + " is already added in DownloadTileDataDictionary, no need add again.");
                                        }
                                        else if (appId == AppsCommonDefine.NetFlix_ID && !AppsCommonFunction.Instance.CheckNetflixVisible())
                                        {
                                            AppsCommonLogger.Debug("Don't show Netflix!");
                                        }
                                        else
                                        {
                                            AppsCommonLogger.Debug(appId + " is " + "in cache: sort " + sortIndex);
                                            tileData.InstanceID = downloadedCategory.categoryId + "-" + "0" + "-" + appId;
                                            tileData.sort_index = sortIndex;
                                            DownloadTileDataDictionary.Add(tileData.extra_app_id, tileData);
                                            sortIndex++;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                AppsCommonLogger.Debug("Get WAS AppList");
                JsonData jsonObj = null;
                jsonObj = WasWrapper.GetAppListWithBetaTestApp();


                if (jsonObj != null)
                {
                    //3. From WAS2.0,  order by app_index
                    var wasItems = jsonObj["applist"];
                    AppsCommonLogger.Debug("wasItems.Count :" + wasItems?.Count);
                    // Worked example: 2 cached tiles (sortIndex 2) and 3 WAS items give
                    // cachedAppsCount 5, wasSortIndex 8 and sortIndex 16. Items with app_index 200
                    // to 299 take 5, 6, 7; other items take 8, 9, 10; later additions start at 16.
                    // Skipped items leave gaps, but the ranges never overlap. With the descending
                    // comparer, the display order is later additions, then other WAS apps, then
                    // 200-299 apps, then cached apps.
                    if (wasItems != null && wasItems.Count > 0)
                    {
                        //wasItemsCount: app without  app_index
                        int wasItemsCount = wasItems.Count;
                        //sortIndex: app in cache
                        //cachedAppsCount: app with app_index
                        int cachedAppsCount = sortIndex + wasItems.Count;
                        //start sort index of app without app_index
                        int wasSortIndex = cachedAppsCount + wasItemsCount;
                        //start sort index of apps added later
                        sortIndex = wasSortIndex * 2;

                        foreach (var wasItem in wasItems)
                        {
                            // Items without app_id or app_index are left out of the list entirely.
                            if (wasItem != null && wasItem["app_id"] != null && wasItem["app_index"] != null)
                            {
                                string id = wasItem["app_id"].ToString();

                                int appIndex;
                                // A non-numeric app_index leaves appIndex at 0, which falls into
                                // the else branch below.
                                int.TryParse(wasItem["app_index"].ToString(), NumberStyles.Integer, CultureInfo.InvariantCulture, out appIndex);

                                string AgeLimit = wasItem["app_age_limit"]?.ToString();
                                if (DownloadTileDataDictionary.ContainsKey(id))
                                {
                                    AppsCommonLogger.Debug(id + " is already added in DownloadTileDataDictionary, no need add again.");
                                }
                                else if (id == AppsCommonDefine.NetFlix_ID && !AppsCommonFunction.Instance.CheckNetflixVisible())
                                {
                                    AppsCommonLogger.Debug("Don't show Netflix!");
                                }
                                else
                                {
                                    TileData tileData = GetNewTileData(wasItem);
                                    if (tileData != null)
                                    {
                                        tileData.InstanceID = downloadedCategory.categoryId + "-" + "0" + "-" + id;
                                        tileData.limitedAge = AgeLimit;

                                        // The tile is added before its sort_index is set. The
                                        // dictionary holds the same object, so the assignment
                                        // below still applies.
                                        DownloadTileDataDictionary.Add(tileData.extra_app_id, tileData);
                                        // cachedAppsCount and wasSortIndex are post-incremented,
                                        // so each placed tile takes the next number in its range.
                                        if (appIndex >= 200 && appIndex < 300)
                                        {
                                            tileData.sort_index = cachedAppsCount++;
                                        }
                                        else
                                        {
                                            tileData.sort_index = wasSortIndex++;
                                        }
                                        AppsCommonLogger.Debug(id + " is " + "in was: sort " + sortIndex);
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    AppsCommonLogger.Error("GetWASAppList is null!");
                }
                //3. Install Downloaded App
                AppsCommonLogger.Debug("Get Installing App");
                // Installing tiles keep whatever sort_index and fields they already carry; only
                // InstanceID is reset. An id already added from the cache or WAS is skipped.
                if (InstallingAppManager.Instance.InstallingAppDataDict.Count > 0)
                {
                    AppsCommonLogger.Debug("Add Installing apps to Downloaded list. count = " + InstallingAppManager.Instance.InstallingAppDataDict.Count);
                    foreach (var app in InstallingAppManager.Instance.InstallingAppDataDict.Values)
                    {
                        if (app != null)
                        {
                            if (DownloadTileDataDictionary.ContainsKey(app.extra_app_id))
                            {
                                AppsCommonLogger.Debug(app.extra_app_id + " is already added in DownloadTileDataDictionary, no need add again.");
                            }
                            else
                            {
                                app.InstanceID = downloadedCategory.categoryId + "-" + "0" + "-" + app.extra_app_id;
                                DownloadTileDataDictionary.Add(app.extra_app_id, app);
                            }
                        }
                    }
                }

                AppsCommonLogger.Debug("final sortIndex = " + sortIndex);
                AppsCommonLogger.Debug("DownloadTileDataDictionary count = " + DownloadTileDataDictionary.Count);

                AppsCommonLogger.Debug("GetWASAppList End.");
                // This runs inside the try but catches its own exceptions, so a failure while
                // sorting does not trigger the restore below.
                SortDownloadedListData();
            }
            catch (Exception e)
            {
                // sectionData0 and the dictionary were cleared first, so without this restore a
                // failure would leave a partly built or empty list. The vconf key is not restored,
                // so any write made by CheckLocalAppsCache remains.
                AppsCommonLogger.Error("Exception e = " + e.Message);
                downloadedCategory.sectionData0.Clear();
                downloadedCategory.sectionData0.AddRange(previousList);
                DownloadTileDataDictionary.Clear();
                foreach (KeyValuePair<string, TileData> kvp in previousDictionary)
                {
                    DownloadTileDataDictionary.Add(kvp.Key, kvp.Value);
                }
                sortIndex = previousSortIndex;
            }
        }

        /// <summary>
        /// Linear scan of the display list by app id. The dictionary and the list are edited
        /// separately, and this check keeps a tile from entering sectionData0 twice.
        /// </summary>
        private bool IsDuplicated(String appId)
        {
            foreach (var item in downloadedCategory.sectionData0)
            {
                if (item.extra_app_id == appId)
                {
                    AppsCommonLogger.Error("Already add this app in sectionData,  don't need add again, appid = " + appId);
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Removes the first occurrence of storeId from the comma-separated vconf list and writes
        /// the list back, even when storeId was not in it. Nothing is written when the key reads as
        /// null. The dictionary and the displayed list are not touched here; the constructor's
        /// callback watches this key.
        /// </summary>
        public void RemoveAppFromCache(String storeId)
        {
            AppsCommonLogger.Debug("Remove app " + storeId + " from cache.");
            string appCacheData = VconfWrapper.GetString(AppsCommonDefine.DB_APPSTORE_APP_CACHE);
            AppsCommonLogger.Debug("appCacheData :" + appCacheData);
            if (appCacheData != null)
            {
                List<string> appCachelist = new List<string>(appCacheData?.Split(','));

                // download was list
                if (appCachelist != null && appCachelist.Count != 0)
                {
                    appCachelist.Remove(storeId);
                }
                string orderedAppIds = string.Join(",", appCachelist);
                AppsCommonLogger.Debug("orderedAppIds :" + orderedAppIds);
                VconfWrapper.SetString(AppsCommonDefine.DB_APPSTORE_APP_CACHE, orderedAppIds);
            }
        }

        /// <summary>
        /// Compares y against x, so the highest sort_index comes first: indices 16, 8, 5, 0 display
        /// in that order. List.Sort is not stable, so tiles with equal indices have no fixed order.
        /// </summary>
        private class WASAppComparer : IComparer<TileData>
        {
            public int Compare(TileData x, TileData y)
            {
                return (y.sort_index.CompareTo(x.sort_index));
            }
        }

        /// <summary>
        /// Appends each dictionary value not already in sectionData0, sorts the list, then numbers
        /// the tiles for logging. GetWASAppList clears sectionData0 before calling this, so the
        /// list ends up holding each dictionary tile once.
        /// </summary>
        private void SortDownloadedListData()
        {
            try
            {
                //sort
                AppsCommonLogger.Debug("SortDownloadedListData");
                foreach (KeyValuePair<string, TileData> kvp in DownloadTileDataDictionary)
                {
                    if (!IsDuplicated(kvp.Value?.extra_app_id))
                    {
                        downloadedCategory.sectionData0.Add(kvp.Value);
                    }
                }
                AppsCommonLogger.Debug("SortDownloadedListData downloadedCategory.sectionData0.Count = " + downloadedCategory.sectionData0.Count);

                if (downloadedCategory.sectionData0.Count > 1)
                {
                    // sort data by comparer index
                    downloadedCategory.sectionData0.Sort(new WASAppComparer());
                }

                //set index
                int index = 0;
                if (downloadedCategory.sectionData0.Count > 0)
                {
                    foreach (var tiledata in downloadedCategory.sectionData0)
                    {
                        AppsCommonLogger.Debug("sortIndex = " + tiledata.sort_index + ", appid = " + tiledata.extra_app_id);
                        //content_position use for TVISDK send log purpose,start from 1
                        index++;
                        // Positions follow the sorted order, so the tile with the highest
                        // sort_index gets "1". Row position and title come from the category.
                        tiledata.content_detail.row_position = downloadedCategory.categoryIndex;
                        tiledata.content_detail.row_title = downloadedCategory.sectionTitle0;
                        tiledata.content_detail.content_position = index.ToString();
                    }
                }
                AppsCommonLogger.Debug("SortDownloadedListData End.");
            }
            catch (Exception e)
            {
                AppsCommonLogger.Debug("Exception e = " + e.Message);
            }
        }
        /// <summary>
        /// Handler for the app sync completed event; its argument is ignored.
        /// </summary>
        private void OnAppSyncCompleted(object para)
        {
            AppsCommonLogger.Debug("");
            UpdateDownloadedListAfterSync();
        }

        /// <summary>
        /// Callback for changes of the app-cache vconf key; node and userData are not used.
        /// </summary>
        public void NeedUpdateDownloadedList(IntPtr node, IntPtr userData)
        {
            AppsCommonLogger.Debug("");
            UpdateDownloadedListAfterSync();
        }
        /// <summary>
        /// Shared by the sync event and the vconf callback. It rebuilds and notifies only when sync
        /// is Completed, Paused or Cancelled, so a key change during an active sync leaves the list
        /// unchanged until a later trigger.
        /// </summary>
        private void UpdateDownloadedListAfterSync()
        {
            AppsCommonLogger.Debug("");

            try
            {
                AppsCommonLogger.Debug("");
                AppManager.AppSyncStatus status = AppSyncManager.GetAppSyncState();
                if (status == AppManager.AppSyncStatus.Completed || status == AppManager.AppSyncStatus.Paused || status == AppManager.AppSyncStatus.Cancelled)
                {
                    GetWASAppList();
                    OnDownloadedListChangedEvent?.Invoke();
                }
                else
                {
                    AppsCommonLogger.Debug("AppSync not complete,  don't need update downloaded list.");
                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Debug("Exception e = " + e.Message);
            }
        }

        /// <summary>
        /// Builds a tile from one WAS app JSON object, either from GetAppInfo or an applist entry.
        /// Returns null for null input, or for the Netflix id when CheckNetflixVisible is false;
        /// callers skip null tiles. InstanceID, sort_index and limitedAge are left for the caller
        /// to set.
        /// </summary>
        public TileData GetNewTileData(JsonData jsonObj)
        {
            if (jsonObj == null)
            {
                AppsCommonLogger.Debug("jsonObj is null, just return ");
                return null;
            }
            AppsCommonLogger.Debug("app_title = " + jsonObj["app_title"]?.ToString());
            TileData tileData = new TileData();
            tileData.extra_app_id = jsonObj["app_id"]?.ToString();
            if (jsonObj["app_id"]?.ToString() == AppsCommonDefine.NetFlix_ID && !AppsCommonFunction.Instance.CheckNetflixVisible())
            {
                AppsCommonLogger.Debug("Don't show Netflix app!");
                return null;
            }
            tileData.title = jsonObj["app_title"]?.ToString();
            tileData.type = "VPATDownloadaedAppTile";

            /* Display iconPath on Built-in App */
            if (BetaTestDataManager.Instance.IsBuiltInApp(tileData.extra_app_id))
            {
                tileData.focused_icon = jsonObj["app_icon_path"]?.ToString();
            }
            else
            {
                //use the thumbnail with highest resolution of those provided by was
                //app_icon2(320*176)  app_icon4(260*260)  app_icon1(240*135)
                tileData.focused_icon = AppsCommonFunction.Instance.GetDownloadAppThumbnail(jsonObj);
            }

            // Check is locked, hidden, is_removable or is_need_update
            tileData.is_lock = (jsonObj["is_lock"].ToString() == "0" || jsonObj["is_lock"].ToString() == "False") ? false : true;
            // Same rule as is_lock for each flag: only "0" or "False" reads as false, so "1",
            // "True" or any other text reads as true.
            tileData.is_multi_screen2 = (jsonObj["is_multi_screen2"].ToString() == "0" || jsonObj["is_multi_screen2"].ToString() == "False") ? false : true; ;
            tileData.is_need_update = (jsonObj["is_need_update"].ToString() == "0" || jsonObj["is_need_update"].ToString() == "False") ? false : true;
            tileData.is_removable = (jsonObj["is_removable"].ToString() == "0" || jsonObj["is_removable"].ToString() == "False") ? false : true;
            tileData.is_hidden = (jsonObj["is_hidden"].ToString() == "0" || jsonObj["is_hidden"].ToString() == "False") ? false : true;

            // A path containing /opt/media marks the tile as USB installed. A null
            // app_installed_path makes the lifted comparison null > -1 false, so the tile counts
            // as not USB installed.
            if (jsonObj["app_installed_path"]?.ToString().IndexOf("/opt/media") > -1)
            {
                tileData.is_usb_installed = true;
            }
            else
            {
                tileData.is_usb_installed = false;
            }
            tileData.is_reinstall = false;

            int temp = 0;
            // A non-numeric app_featured leaves temp at 0.
            int.TryParse(jsonObj["app_featured"].ToString(), NumberStyles.Integer, CultureInfo.InvariantCulture, out temp);

            tileData.app_featured = temp;
            // Missing app_size and app_widget_category fall back to fixed defaults.
            tileData.app_size = jsonObj["app_size"] != null ? jsonObj["app_size"].ToString() : "1";
            tileData.app_widget_category = jsonObj["app_widget_category"] != null ? jsonObj["app_widget_category"].ToString() :
                                                    "d/media.category";
            AppsCommonLogger.Debug("Downloaded list : appid = " + tileData.extra_app_id + ", app_widget_category = "
                                    + tileData.app_widget_category + ", appicon = " + tileData.focused_icon);

            return tileData;

        }
        /// <summary>
        /// Adds one tile at the top of the displayed list without a full rebuild. It takes the next
        /// sortIndex before the duplicate check, so an id already present still uses up a number.
        /// Unless the status is "AppInstalled", the app is registered with InstallingAppManager,
        /// which lets GetWASAppList re-add it in its installing step. Inserting at index 0 shows
        /// the tile first without re-sorting.
        /// </summary>
        public void AddInsatallApp(TileData installingApp, string appInstallStatus)
        {
            try
            {
                AppsCommonLogger.Debug("AddInsatallApp extra_app_id = " + installingApp.extra_app_id);
                installingApp.InstanceID = downloadedCategory.categoryId + "-" + "0" + "-" + installingApp.extra_app_id;
                // render later
                installingApp.sort_index = sortIndex;
                AppsCommonLogger.Debug("final sortIndex = " + sortIndex);
                sortIndex++;

                if (DownloadTileDataDictionary.ContainsKey(installingApp.extra_app_id))
                {
                    AppsCommonLogger.Debug("Downloaded list already contain " + installingApp.extra_app_id);
                    return;
                }
                AppsCommonLogger.Debug("add to Downloaded list.");
                if (appInstallStatus != "AppInstalled")
                {
                    InstallingAppManager.Instance.AddInstallingApp(installingApp.extra_app_id);
                    InstallingAppManager.Instance.AddInstallingDataApp(installingApp.extra_app_id, installingApp);
                }
                DownloadTileDataDictionary.Add(installingApp.extra_app_id, installingApp);

                if (!IsDuplicated(installingApp.extra_app_id))
                {
                    downloadedCategory.sectionData0.Insert(0, installingApp);
                }

                //Update category
                OnDownloadedListChangedEvent?.Invoke();
            }
            catch (Exception e)
            {
                AppsCommonLogger.Debug("Exception e = " + e.Message);
            }
        }
        /// <summary>
        /// Batch form of AddInsatallApp. Every new tile is registered as installing, with no status
        /// check, and inserted at index 0. The last tile in installList therefore appears first: p,
        /// q displays as q, p, which matches their sort_index order under the descending sort. The
        /// event is raised once after the loop.
        /// </summary>
        public void InsatallMultiApp(List<TileData> installList)
        {
            try
            {
                AppsCommonLogger.Debug("InsatallMultiApp");
                foreach (TileData tileData in installList)
                {
                    tileData.InstanceID = downloadedCategory.categoryId + "-" + "0" + "-" + tileData.extra_app_id;
                    // render later
                    tileData.sort_index = sortIndex;
                    AppsCommonLogger.Debug("final sortIndex = " + sortIndex);
                    sortIndex++;
                    if (DownloadTileDataDictionary.ContainsKey(tileData.extra_app_id))
                    {
                        AppsCommonLogger.Debug("Downloaded list already contain " + tileData.extra_app_id);

                    }
                    else
                    {
                        AppsCommonLogger.Debug("add " + tileData.extra_app_id + " to Downloaded list.");
                        InstallingAppManager.Instance.AddInstallingApp(tileData.extra_app_id);
                        InstallingAppManager.Instance.AddInstallingDataApp(tileData.extra_app_id, tileData);
                        DownloadTileDataDictionary.Add(tileData.extra_app_id, tileData);

                        if (!IsDuplicated(tileData.extra_app_id))
                        {
                            downloadedCategory.sectionData0.Insert(0, tileData);
                        }
                    }
                }

                //Update category
                OnDownloadedListChangedEvent?.Invoke();
            }
            catch (Exception e)
            {
                AppsCommonLogger.Debug("Exception e = " + e.Message);
            }
        }

        /// <summary>
        /// Removes the app from InstallingAppManager, the dictionary and the first matching tile in
        /// sectionData0, then notifies listeners. An id not in the dictionary changes nothing and
        /// raises no event. The break is needed because removing from the list while its foreach
        /// continues would throw.
        /// </summary>
        public void RemoveInsatalledApp(string appId)
        {
            try
            {
                AppsCommonLogger.Debug("RemoveInsatalledApp appId = " + appId);
                if (DownloadTileDataDictionary.ContainsKey(appId))
                {
                    AppsCommonLogger.Debug("remove.");
                    InstallingAppManager.Instance.RemoveInstallingApp(appId);
                    DownloadTileDataDictionary.Remove(appId);

                    foreach (var item in downloadedCategory.sectionData0)
                    {
                        if (item.extra_app_id == appId)
                        {
                            AppsCommonLogger.Debug("remove " + appId);
                            downloadedCategory.sectionData0.Remove(item);
                            break;
                        }
                    }
                    OnDownloadedListChangedEvent?.Invoke();
                }
                else
                {
                    AppsCommonLogger.Debug("This app not shown in Downloaded list.");
                }

            }
            catch (Exception e)
            {
                AppsCommonLogger.Debug("Exception e = " + e.Message);
            }
        }

        /// <summary>
        /// Queries WAS for one app. Returns false for a null id, missing info, or an is_lock of "0"
        /// or "False", and true for any other is_lock value.
        /// </summary>
        public bool GetLockStatus(string appId)
        {
            if (appId == null)
            {
                AppsCommonLogger.Debug("appId is null");
                return false;
            }
            JsonData result = WasWrapper.GetAppInfo(appId);
            bool isLocked = false;
            if (result != null)
            {
                isLocked = (result["is_lock"].ToString() == "0" || result["is_lock"].ToString() == "False") ? false : true;
            }
            return isLocked;
        }

        /// <summary>
        /// Returns the app_age_limit text from GetAppInfo, or null for a null id, missing info or a
        /// missing field.
        /// </summary>
        public string GetAppLimitedAge(string appId)
        {
            if (appId == null)
            {
                AppsCommonLogger.Debug("appId is null");
                return null;
            }
            JsonData result = WasWrapper.GetAppInfo(appId);
            if (result != null)
            {
                string LimitedAge = result["app_age_limit"]?.ToString();
                return LimitedAge;
            }
            return null;
        }
    }
}
