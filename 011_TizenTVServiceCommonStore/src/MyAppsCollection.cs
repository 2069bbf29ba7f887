/*
 * Keeps one shared list of installed-app models in step with the app list from WasWrapper, ordered
 * by a comma-separated id list kept in the DB_APPSTORE_APP_CACHE vconf key. GetAppList builds the
 * ordered JSON array. Fetch and Parse fill an empty list from it. UpdateCollection instead diffs a
 * filled list against it, removes and inserts models, and reports each change to AppModelContainer
 * and through EVENT_APP_NUMBER_CHANGE. The private constructor wires install, uninstall, storage
 * and vconf notifications to these paths. SaveCacheData writes the current order back to the cache
 * key, and that vconf change then triggers a full Refresh.
 */
using Tizen.TV.Service.Flux.SAF;
using static Tizen.TV.System.Vconf;
using Tizen.TV.DownloadableApplications;
using static Tizen.Tracer;
using System.Collections.Generic;
using System.Globalization;
using System;

namespace Tizen.TV.Service.CommonStore
{
    public class MyAppsCollection : BaseCollection
    {
        /// <summary>
        /// Created eagerly, and the constructor is private, so the event and vconf subscriptions
        /// below are registered exactly once, when the class is first used.
        /// </summary>
        private static MyAppsCollection instance = new MyAppsCollection();
        /// <summary>
        /// Set by either storage event and consumed by the next MEMORY_WAS_APP_CHANGE notification
        /// in OnUsbAppChange, which clears it again.
        /// </summary>
        private bool bUsbConnect = false;
        /// <summary>
        /// Holds the position of the most recent removal made by UpdateCollection,
        /// RemoveModelFromCollection or RemoveData. It stays -1 until the first removal and is
        /// never reset afterwards.
        /// </summary>
        private int removedAppIndexInList = -1;

        private MyAppsCollection()
        {
            // EVENT_UNINSTALL_START is routed to OnUninstallSuccess, so the row goes away as soon
            // as uninstall begins, not when it finishes.
            EventMediator.On("EVENT_UNINSTALL_START", OnUninstallSuccess);
            EventMediator.On("EVENT_INSTALL_SUCCESS", OnInstallSuccess);
            // A canceled download removes its row through RemoveModelFromCollection. Both failure
            // events go through OnInstallFailed, which first checks whether the app is still
            // installed.
            EventMediator.On("EVENT_DOWNLOAD_CANCELED", OnInstallCanceled);
            EventMediator.On("EVENT_DOWNLOAD_FAILED", OnInstallFailed);
            EventMediator.On("EVENT_INSTALL_FAILED", OnInstallFailed);
            EventMediator.On("EVENT_WAS_APP_CHANGE", OnWasAppChange);
            // Connect and disconnect share one handler, so the flag only records that some storage
            // change happened.
            EventMediator.On("EVENT_CONNECT_STORAGE", OnUsbConnectChange);
            EventMediator.On("EVENT_DISCONNECT_STORAGE", OnUsbConnectChange);
            // Both vconf callbacks use the native (node, userData) signature. A change to the
            // cache key rebuilds the whole list through UpdateSettingList.
            VconfWrapper.NotifyKeyChanged(CommonDefines.MEMORY_WAS_APP_CHANGE, OnUsbAppChange, null);
            VconfWrapper.NotifyKeyChanged(CommonDefines.DB_APPSTORE_APP_CACHE, UpdateSettingList, null);
        }
        public static MyAppsCollection Instance { get => instance; }

        public int RemovedAppIndexInList { get => removedAppIndexInList; set => removedAppIndexInList = value; }

        /// <summary>
        /// Ignores both native arguments and always refreshes the singleton, whichever instance
        /// receives the callback.
        /// </summary>
        public void UpdateSettingList(IntPtr node, IntPtr userData)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            Instance.Refresh();
        }

        /// <summary>
        /// Returns the app array in display order, or null when WasWrapper returns nothing. With no
        /// cache, grouping by app_index sets the order; otherwise the cached id order is used and
        /// uncached apps are appended.
        /// </summary>
        private LitJson.JsonData GetAppList()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            LitJson.JsonData jsObj = null;
            // The JSON variant is used when WAS exposes it, because it also returns beta-test
            // apps. Otherwise the older call with the official feature and sort view mode is used.
            if (WasWrapper.IsWASMethodExist("GetAppListJson"))
            {
                AppsLogger.Log("Use new GetAppListJson to get BetaTest app.", AppsLogger.LogLevel.LOG_ERROR);
                jsObj = WasWrapper.GetAppListWithBetaTestApp();
            }
            else
            {
                AppsLogger.Log("Use original GetAppList", AppsLogger.LogLevel.LOG_ERROR);
                jsObj = WasWrapper.GetAppList(APPFeature.QUAVILOR_OFFICIAL,
                                                    APPViewMode.SORT);
            }
            if (jsObj == null)
            {
                AppsLogger.Log("GetAppList is null!", AppsLogger.LogLevel.LOG_ERROR);
                return null;
            }
            LitJson.JsonData wasItems = jsObj["applist"];
            AppsLogger.Log("wasItems.Count :" + wasItems.Count, AppsLogger.LogLevel.LOG_ERROR);

            string cacheItemString = VconfWrapper.GetString(CommonDefines.DB_APPSTORE_APP_CACHE);
            AppsLogger.Log("cacheItems string :" + cacheItemString, AppsLogger.LogLevel.LOG_ERROR);
            AppsLogger.Log("cacheIstring size :" + cacheItemString.Length, AppsLogger.LogLevel.LOG_ERROR);
            List<string> cacheItems;
            // A non-empty string always splits into at least one entry (",", for example, gives
            // two empty strings). So the Count == 0 test below only adds to the null case.
            if (string.IsNullOrEmpty(cacheItemString))
            {
                cacheItems = null;
            }
            else
            {
                cacheItems = new List<string>(cacheItemString.Split(','));
            }
            // No cache: two passes over the WAS list put apps with app_index in [200, 300) first
            // and everything else after, each group in WAS order. Example: indexes 5, 250, 210,
            // 301 give 250, 210, 5, 301. Items lacking app_id or app_index are dropped. An
            // unparsable index leaves appIndex at 0, so it lands in the second group. The Netflix
            // visibility filter is not applied on this path.
            if (cacheItems == null || cacheItems.Count == 0)
            {
                AppsLogger.Log("cache data not exist", AppsLogger.LogLevel.LOG_ERROR);
                LitJson.JsonData reorderItems = new LitJson.JsonData();
                reorderItems["appList"] = new LitJson.JsonData();
                reorderItems["appList"].SetJsonType(LitJson.JsonType.Array);

                foreach (LitJson.JsonData reodrerItem in wasItems)
                {
                    if (reodrerItem["app_id"] != null && reodrerItem["app_index"] != null)
                    {
                        int.TryParse(reodrerItem["app_index"].ToString(), NumberStyles.Integer, CultureInfo.InvariantCulture, out int appIndex);
                        if (appIndex >= 200 && appIndex < 300)
                        {
                            reorderItems["appList"].Add(reodrerItem);
                        }
                    }
                }

                foreach (LitJson.JsonData reodrerItem in wasItems)
                {
                    if (reodrerItem["app_id"] != null && reodrerItem["app_index"] != null)
                    {
                        int.TryParse(reodrerItem["app_index"].ToString(), NumberStyles.Integer, CultureInfo.InvariantCulture, out int appIndex);
                        if (appIndex < 200 || appIndex >= 300)
                        {
                            reorderItems["appList"].Add(reodrerItem);
                        }
                    }
                }
                CommonFunctions.PrintfWholeStr("reorderItems string = ", reorderItems?.ToString());
                return reorderItems["appList"];
            }

            // Cache present: the cache order comes first. For each cached id, the matching WAS
            // item is added once, with addedApps guarding against an id repeated in the cache.
            // Cached ids that WAS no longer reports produce nothing.
            AppsLogger.Log("cache data exist", AppsLogger.LogLevel.LOG_ERROR);
            LitJson.JsonData newItems = new LitJson.JsonData();
            newItems["appList"] = new LitJson.JsonData();
            newItems["appList"].SetJsonType(LitJson.JsonType.Array);
            List<string> addedApps = new List<string>();
            addedApps.Clear();
            if (cacheItems != null && cacheItems.Count != 0)
            {
                foreach (string cacheItem in cacheItems)
                {
                    foreach (LitJson.JsonData item in wasItems)
                    {
                        if (item["app_id"] != null && cacheItem != null
                            && item["app_id"].ToString() == cacheItem
                            && !addedApps.Contains(item["app_id"].ToString()))
                        {
                            // Netflix is left out when CheckNetflixVisible is false. It is also
                            // not recorded in addedApps.
                            if (item["app_id"].ToString() == CommonDefines.NetFlix_ID &&
                            !CommonStatusFunction.CheckNetflixVisible())
                            {
                                AppsLogger.Log("Don't show Netflix!", AppsLogger.LogLevel.LOG_ERROR);
                            }
                            else
                            {
                                newItems["appList"].Add(item);
                                addedApps.Add(item["app_id"].ToString());
                            }
                        }
                    }
                }
            }
            // cacheItems cannot be null here, because the empty-cache case returned above. Apps
            // missing from the cache are appended in WAS order. Example: cache "b,a" and WAS
            // [a,b,c] give b, a, c.
            foreach (LitJson.JsonData item in wasItems)
            {
                if (item["app_id"] != null
                    && !cacheItems.Contains(item["app_id"].ToString()))
                {
                    AppsLogger.Log(item["app_title"].ToString() + " is new app", AppsLogger.LogLevel.LOG_ERROR);
                    if (item["app_id"].ToString() == CommonDefines.NetFlix_ID &&
                        !CommonStatusFunction.CheckNetflixVisible())
                    {
                        AppsLogger.Log("Don't show Netflix!", AppsLogger.LogLevel.LOG_ERROR);
                    }
                    else
                    {
                        newItems["appList"].Add(item);
                    }
                }
            }
            CommonFunctions.PrintfWholeStr("newItems string = ", newItems?.ToString());
            AppsLogger.Log("addedApps.count:" + addedApps.Count, AppsLogger.LogLevel.LOG_ERROR);
            AppsLogger.Log("newItems.Count :" + newItems["appList"].Count, AppsLogger.LogLevel.LOG_ERROR);
            return newItems["appList"];
        }

        /// <summary>
        /// Diffs the current models against a fresh GetAppList. Nothing happens when that returns
        /// null, so a failed WAS query never empties the list.
        /// </summary>
        private void UpdateCollection()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            LitJson.JsonData newItems = GetAppList();
            if (newItems == null)
            {
                return;
            }
            AppsLogger.Log("newItems.Count: " + newItems.Count, AppsLogger.LogLevel.LOG_ERROR);

            List<object> dataList = GetDataList();
            AppsLogger.Log("dataList.Count: " + dataList.Count, AppsLogger.LogLevel.LOG_ERROR);
            List<ChangeItem> changeList = new List<ChangeItem>();

            for (int i = 0; i < dataList.Count; i++)
            {
                ListItemModel model = dataList[i] as ListItemModel;
                // A model survives when WAS says it is still installing, even if it is absent from
                // the installed list. This keeps in-progress downloads visible.
                if (model != null && !WasWrapper.IsInstallingApp(model.Id)
                    && !IsExist(model.Id, newItems))
                {
                    AppsLogger.Log("remove data : id =" + model.Id +
                                                    ",title = " + model.MainText, AppsLogger.LogLevel.LOG_ERROR);
                    removedAppIndexInList = i;
                    RemoveModel(i);
                    // Steps the index back after a removal, so the model that moves into slot i is
                    // checked too.
                    --i;
                    ChangeItem changeItem = new ChangeItem();
                    changeItem.appId = model.Id;
                    changeItem.changeType = CommonDefines.ChangeType.eRemove;
                    changeList.Add(changeItem);
                }
            }

            // Ids not already modelled are inserted at index 0. Several new apps therefore end up
            // in reverse of their order in newItems, ahead of the existing rows.
            for (int i = 0; i < newItems.Count; i++)
            {
                LitJson.JsonData item = newItems[i];
                if (IsExist((string)item["app_id"], null, dataList) == false)
                {
                    if (item["app_id"].ToString() == CommonDefines.NetFlix_ID &&
                    !CommonStatusFunction.CheckNetflixVisible())
                    {
                        AppsLogger.Log("Don't show Netflix!", AppsLogger.LogLevel.LOG_ERROR);
                    }
                    else
                {
                    ListItemModel model = new ListItemModel();
                    model.Id = item["app_id"].ToString();
                    model.MainText = item["app_title"].ToString();
                    model.limitedAge = item["app_age_limit"].ToString();
                    model.AppWidgeCategory = item["app_widget_category"].ToString();
                    AppsLogger.Log("add new model data : id =" + model.Id + ",title = " + model.MainText +
                        ",limitedAge = newItemModel.limitedAge", AppsLogger.LogLevel.LOG_ERROR);
                    InsertModel(0, model);
                    ChangeItem changeItem = new ChangeItem();
                    changeItem.appId = model.Id;
                    changeItem.changeType = CommonDefines.ChangeType.eAdd;
                    changeList.Add(changeItem);
                }
                }
            }
            // AppModelContainer and listeners are notified only when at least one add or remove
            // happened. Both get the same change list.
            if (changeList.Count > 0)
            {
                AppsLogger.Log("event app change", AppsLogger.LogLevel.LOG_ERROR);
                AppModelContainer.UpdateAppModel(changeList);
                EventMediator.Trigger("EVENT_APP_NUMBER_CHANGE", changeList);
            }
        }

        /// <summary>
        /// Returns true if appId matches an entry in any supplied source; null sources are skipped,
        /// so passing none gives false. cacheItem is expected to be an object whose "appList"
        /// member is the array to search.
        /// </summary>
        private bool IsExist(string appId, LitJson.JsonData jsObj = null, List<object> dataList = null, LitJson.JsonData cacheItem = null)
        {
            bool hasFound = false;
            if (jsObj != null)
            {
                foreach (LitJson.JsonData jsonData in jsObj)
                {
                    if ((string)jsonData["app_id"] != null && (string)jsonData["app_id"] == appId)
                    {
                        hasFound = true;
                        break;
                    }
                }
            }

            if (dataList != null)
            {
                foreach (ListItemModel listItemModel in dataList)
                {
                    if (listItemModel.Id != null && appId == listItemModel.Id)
                    {
                        hasFound = true;
                        break;
                    }
                }
            }

            if (cacheItem != null)
            {
                foreach (LitJson.JsonData cacheData in cacheItem["appList"])
                {
                    if (cacheData["app_id"] != null && appId == cacheData["app_id"].ToString())
                    {
                        hasFound = true;
                        break;
                    }
                }
            }
            return hasFound;
        }

        /// <summary>
        /// Collects the model ids, reverses them and drops repeats, keeping the first occurrence.
        /// Parse inserts each item at index 0, which reverses GetAppList order, so reversing here
        /// restores it. Example: models [c,b,a] are saved as "a,b,c". The string is written only
        /// when bSettingListMove is true. That write fires the DB_APPSTORE_APP_CACHE notification
        /// and so a Refresh.
        /// </summary>
        public void SaveCacheData(bool bSettingListMove = false)
        {
            AppsLogger.Log("SaveCacheData start.", AppsLogger.LogLevel.LOG_ERROR);
            List<string> appIdList = new List<string>();
            List<string> settingItems = new List<string>();
            foreach (ListItemModel listItemModel in GetDataList())
            {
                appIdList.Add(listItemModel.Id);
            }

            appIdList.Reverse();
            foreach (string appIditem in appIdList)
            {
                if (!settingItems.Contains(appIditem))
                {
                    settingItems.Add(appIditem);
                }
            }

            AppsLogger.Log("count after :" + settingItems.Count, AppsLogger.LogLevel.LOG_ERROR);
            if (bSettingListMove)
            {
                AppsLogger.Log("SettingListMove", AppsLogger.LogLevel.LOG_ERROR);
                string settingItemsString = string.Join(",", settingItems);
                CommonFunctions.PrintfWholeStr("settingItems string = ", settingItemsString);
                VconfWrapper.SetString(CommonDefines.DB_APPSTORE_APP_CACHE, settingItemsString);
            }
            AppsLogger.Log("SaveCacheData end.", AppsLogger.LogLevel.LOG_ERROR);
        }

        /// <summary>
        /// Parse builds from scratch only when the list is empty; otherwise it defers to
        /// UpdateCollection. The value returned by GetEmanualId is not used here.
        /// </summary>
        public void Fetch()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            LitJson.JsonData items = GetAppList();
            Parse(items);
            WasWrapper.GetEmanualId();
        }

        /// <summary>
        /// Empties the list first so that Fetch and Parse take the build-from-scratch branch and
        /// apply the current cache order. The count taken beforehand is only logged.
        /// </summary>
        public void Refresh()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            int listCountBeforeRefresh = GetDataList().Count;
            AppsLogger.Log("clear all data", AppsLogger.LogLevel.LOG_ERROR);
            // Every model is removed one by one before ClearAll runs.
            RemoveAllData();
            ClearAll();
            Fetch();
            AppsLogger.Log("listCountBeforeRefresh : " + listCountBeforeRefresh + ",dataList.count: "
                + GetDataList().Count, AppsLogger.LogLevel.LOG_ERROR);
            EventMediator.Trigger("EVENT_UPDATE_MAIN_DOWNLOAD_LIST", null);
        }

        /// <summary>
        /// When models already exist, the passed items are ignored and UpdateCollection queries WAS
        /// again itself. On an empty list, each item is inserted at index 0, so [a,b,c] becomes
        /// [c,b,a]. A missing key throws, and the exception is caught and logged; models inserted
        /// before the failure remain. The method always returns 0.
        /// </summary>
        private int Parse(LitJson.JsonData items)
        {
            try
            {
                AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
                if (items != null)
                {
                    AppsLogger.Log("items.Count:" + items.Count, AppsLogger.LogLevel.LOG_ERROR);
                    AppsLogger.Log("items:" + items.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                    AppsLogger.Log("this.DataList.Count:" + DataList.Count, AppsLogger.LogLevel.LOG_ERROR);
                    if (DataList.Count > 0)
                    {
                        CommonFunctions.PrintfWholeStr("DataList string = ", this.DataList?.ToString());
                        UpdateCollection();
                    }
                    else
                    {
                        foreach (LitJson.JsonData item in items)
                        {
                            if (item["app_id"].ToString() == CommonDefines.NetFlix_ID &&
                            !CommonStatusFunction.CheckNetflixVisible())
                            {
                                AppsLogger.Log("Don't show Netflix!", AppsLogger.LogLevel.LOG_ERROR);
                            }
                            else
                            {
                                ListItemModel model = new ListItemModel();
                                model.Id = item["app_id"].ToString();
                                model.MainText = item["app_title"].ToString();
                                model.limitedAge = item["app_age_limit"].ToString();
                                model.AppWidgeCategory = item["app_widget_category"].ToString();
                                AppsLogger.Log("model data : id =" + model.Id + ",title = " + model.MainText +
                                            ",limitedAge = " + model.limitedAge, AppsLogger.LogLevel.LOG_ERROR);
                                // Items whose app_id is an empty string are never turned into
                                // models.
                                if (model.Id != "")
                                {
                                    InsertModel(0, model);
                                }
                                else
                                {
                                    AppsLogger.Log("[MyAppsCollection] app_id is empty, skip", AppsLogger.LogLevel.LOG_ERROR);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                AppsLogger.Log("Exception e = " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
            }
            return 0;
        }

        /// <summary>
        /// Only refreshes the id, title and widget category of a model that already has the
        /// installed app id. It adds no model when none matches and leaves limitedAge unchanged.
        /// The payload is expected to carry the id under "appID".
        /// </summary>
        private void OnInstallSuccess(object obj)
        {
            AppsLogger.Log((obj as LitJson.JsonData), AppsLogger.LogLevel.LOG_ERROR);
            LitJson.JsonData items = obj as LitJson.JsonData;
            if (items == null)
            {
                return;
            }
            ListItemModel tempModel = null;
            List<object> list = GetDataList();
            AppsLogger.Log("datalist count before: " + GetDataList().Count, AppsLogger.LogLevel.LOG_ERROR);
            foreach (ListItemModel model in list)
            {
                if (model.Id == (string)items["appID"])
                {
                    tempModel = model;
                    break;
                }
            }

            if (tempModel != null)
            {
                LitJson.JsonData appInfo = WasWrapper.GetAppInfo((string)items["appID"]);
                AppsLogger.Log("appInfo: " + appInfo, AppsLogger.LogLevel.LOG_ERROR);
                if (appInfo != null)
                {
                    tempModel.Id = appInfo["app_id"].ToString();
                    tempModel.MainText = appInfo["app_title"].ToString();
                    tempModel.AppWidgeCategory = appInfo["app_widget_category"].ToString();
                }
            }
            AppsLogger.Log("datalist count after: " + GetDataList().Count, AppsLogger.LogLevel.LOG_ERROR);
        }

        /// <summary>
        /// Runs when uninstall starts. During a multi-uninstall nothing happens here. Otherwise the
        /// focus event fires before the removal and the data-count check after it.
        /// </summary>
        private void OnUninstallSuccess(object obj)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if (UninstallMgr.IsMultiUninstall == false)
            {
                EventMediator.Trigger("EVENT_SETTING_LIST_FOCUS", null);
                LitJson.JsonData items = obj as LitJson.JsonData;
                if (items != null)
                {
                    RemoveData((string)items["appID"]);
                }
                EventMediator.Trigger("EVENT_SETTING_CHECK_DATA_COUNT", null);
            }
        }

        private void OnInstallCanceled(object obj)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            RemoveModelFromCollection(obj);
        }

        /// <summary>
        /// The row is kept when WAS still reports the app as installed, so a failed install or
        /// download of an app that is already installed does not remove it.
        /// </summary>
        private void OnInstallFailed(object obj)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            LitJson.JsonData items = obj as LitJson.JsonData;
            if (items != null && WasWrapper.IsInstalledApp((string)items["appID"]) == false)
            {
                RemoveModelFromCollection(obj);
            }
        }

        /// <summary>
        /// Removes the first model whose id matches the payload's "appID" and records its position.
        /// The installed check is repeated so that a canceled download of an installed app keeps
        /// its row.
        /// </summary>
        private void RemoveModelFromCollection(object obj)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            LitJson.JsonData items = obj as LitJson.JsonData;
            if (items == null)
            {
                return;
            }
            AppsLogger.Log("datalist count before: " + GetDataList().Count, AppsLogger.LogLevel.LOG_ERROR);

            if (WasWrapper.IsInstalledApp((string)items["appID"]) == false)
            {
                // The count is reread on each pass, but the loop breaks right after the single
                // removal.
                for (int i = 0; i < GetDataList().Count; i++)
                {
                    ListItemModel appModel = GetModel(i) as ListItemModel;
                    if (appModel != null)
                    {
                        if (appModel.Id == (string)items["appID"])
                        {
                            removedAppIndexInList = i;
                            RemoveModel(i);
                            break;
                        }
                    }
                }
            }
            AppsLogger.Log("datalist count after: " + GetDataList().Count, AppsLogger.LogLevel.LOG_ERROR);
        }

        /// <summary>
        /// Always sets the flag, for connect as well as disconnect.
        /// </summary>
        private void OnUsbConnectChange(object obj)
        {
            AppsLogger.Log("OnUsbConnectChange", AppsLogger.LogLevel.LOG_ERROR);
            bUsbConnect = true;
        }

        /// <summary>
        /// A MEMORY_WAS_APP_CHANGE notification is acted on only if a storage event arrived since
        /// the last one. The flag is cleared after the update, so one storage event allows one
        /// update.
        /// </summary>
        private void OnUsbAppChange(IntPtr node, IntPtr userData)
        {
            AppsLogger.Log("OnUsbAppChange bUsbConnect:" + bUsbConnect, AppsLogger.LogLevel.LOG_ERROR);
            if (bUsbConnect == true)
            {
                OnWasAppChange(null);
                bUsbConnect = false;
            }
        }

        /// <summary>
        /// The update runs only once app sync has settled: not started, succeeded, failed or failed
        /// on the network. In any other sync state the change is dropped with no retry from this
        /// method.
        /// </summary>
        private void OnWasAppChange(object obj)
        {
            AppsLogger.Log("OnWasAppChange", AppsLogger.LogLevel.LOG_ERROR);
            switch (SyncWrapper.GetAppSyncState())
            {
                case AppManager.AppSyncStatus.None:
                case AppManager.AppSyncStatus.Succeed:
                case AppManager.AppSyncStatus.Error:
                case AppManager.AppSyncStatus.NetworkError:
                    break;
                default:
                    AppsLogger.Log("app sync not complete", AppsLogger.LogLevel.LOG_ERROR);
                    return;
            }
            UpdateCollection();
        }

        /// <summary>
        /// Adds at the front unless a model with the same id exists, so calling it twice with one
        /// id adds one row.
        /// </summary>
        public void AddData(ListItemModel model)
        {
            List<object> list = GetDataList();
            AppsLogger.Log("AddData", AppsLogger.LogLevel.LOG_ERROR);
            foreach (ListItemModel item in list)
            {
                if (item.Id == model.Id)
                {
                    AppsLogger.Log("app already exist", AppsLogger.LogLevel.LOG_ERROR);
                    return;
                }
            }
            InsertModel(0, model);
        }

        /// <summary>
        /// Returns on the first matching id; otherwise the result stays false.
        /// </summary>
        public bool ValidateAppidInDownloadList(string appID)
        {
            AppsLogger.Log("ValidateAppidInDownloadList appID :" + appID, AppsLogger.LogLevel.LOG_ERROR);
            bool result = false;
            foreach (ListItemModel item in GetDataList())
            {
                if (item.Id == appID)
                {
                    AppsLogger.Log("app already exist", AppsLogger.LogLevel.LOG_ERROR);
                    return true;
                }
            }
            return result;
        }

        /// <summary>
        /// Removes only the first model with this id and records its index. An empty list or no
        /// match leaves everything unchanged.
        /// </summary>
        private void RemoveData(string appId)
        {
            AppsLogger.Log("appId = " + appId, AppsLogger.LogLevel.LOG_ERROR);
            List<object> list = GetDataList();
            if (list != null && list.Count > 0)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    ListItemModel model = list[i] as ListItemModel;
                    if (model != null)
                    {
                        if (appId == model.Id)
                        {
                            AppsLogger.Log("Find index = " + i, AppsLogger.LogLevel.LOG_ERROR);
                            removedAppIndexInList = i;
                            RemoveModel(i, true, 1);
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Removes index 0 as many times as there were models at the start. Example: with 3 models,
        /// RemoveModel(0, true, 1) is called three times. The Count &gt; 0 check skips calls if the
        /// list shrinks sooner.
        /// </summary>
        private void RemoveAllData()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            List<object> list = GetDataList();
            if (list != null && list.Count > 0)
            {
                int listCountBeforeRefresh = GetDataList().Count;
                AppsLogger.Log("listCountBeforeRefresh  = " + listCountBeforeRefresh, AppsLogger.LogLevel.LOG_ERROR);
                for (int i = 0; i < listCountBeforeRefresh; i++)
                {
                    if (GetDataList().Count > 0)
                    {
                        AppsLogger.Log("remove app data: " + i, AppsLogger.LogLevel.LOG_ERROR);
                        RemoveModel(0, true, 1);
                    }
                }
            }
        }
    }
}
