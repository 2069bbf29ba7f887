/*
 * Turns app install, update, remove and lock signals into downloaded-list updates and UI
 * notifications. InstallManager is one shared instance. Init registers four vconf keys, and their
 * callbacks, mostly run on a worker thread, read the key value, build an app id or tile, and pass
 * it to HandleAppStatusEvent. That method branches on the process type stored by Init. The
 * "Business Process" updates the downloaded list and the installing-app bookkeeping directly. The
 * "Presentation Process" posts to the main thread, records status in StoreAppsDictionary and
 * raises AppStatusNotifyEvent. InstallApp, UninstallApp and CancelInstallApp start WAS operations
 * whose results return through RegisterWasEventNotify. InstallApp also writes a JSON record to the
 * key OnAppChangeFromAppstore watches.
 */
using System;
using System.Text.Json.Nodes;
using System.Text.Json;
using System.Diagnostics;
using System.Collections.Generic;
using LitJson;
using Tizen.TV;
using Tizen.Network.Connection;
using Tizen.Applications;
using Tizen.TV.DownloadableApplications;
using static Tizen.TV.DownloadableApplications.AppManager;
using Tizen.TV.System;
using static Tizen.TV.System.Vconf;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.ViewPlugin.Page;
using FSEventManager = Tizen.TV.Service.CoBA.Common.FSEventManager;

namespace Tizen.TV.Service.AppsCommon
{
    /// <summary>
    /// Received event from WAS or Model
    /// </summary>
    public class InstallManager
    {
        /// <summary>
        /// Created eagerly when the class is first used; the constructor is private, so Instance is
        /// the only way to reach this object.
        /// </summary>
        private static InstallManager instance = new InstallManager();

        /// <summary>
        /// Set by Init and compared with "Business Process" and "Presentation Process"; any other
        /// value, including this initial empty string, makes HandleAppStatusEvent only log.
        /// </summary>
        private String processType = "";
        /// <summary>
        /// Keyed by app id and holding progress plus status; entries are added or overwritten by
        /// UpdateStoreAppInfo and all removed by Init.
        /// </summary>
        public Dictionary<String, StoreAppInfo> StoreAppsDictionary = new Dictionary<String, StoreAppInfo>();

        /// <summary>
        /// Raised by OnWASAppChange only when bUSBChanged is set and this is the business process,
        /// so subscribers can reload the downloaded list after USB storage changes.
        /// </summary>
        public delegate void AppsUSBDelegate();
        /// <summary>
        /// Delegate for USB in/out
        /// </summary>
        public event AppsUSBDelegate OnUSBChangedEvent;

        /// <summary>
        /// Flag for USB in/out
        /// </summary>
        public bool bUSBChanged = false;

        /// <summary>
        /// Notify event while app status changes.
        /// </summary>
        private event EventHandler<object> appTileEventHandlers;
        /// <summary>
        /// Add and remove pass straight through to the private appTileEventHandlers delegate, which
        /// HandleAppStatusEvent invokes on the main thread in the presentation process with an
        /// AppInstallNotify argument.
        /// </summary>
        public event EventHandler<object> AppStatusNotifyEvent
        {
            add
            {
                this.appTileEventHandlers += value;
            }
            remove
            {
                this.appTileEventHandlers -= value;
            }
        }


        /// <summary>
        /// Does nothing; no callbacks are registered until Init is called.
        /// </summary>
        private InstallManager()
        {

        }
        
        /// <summary>
        /// Get the instance of InstallManager.
        /// </summary>
        public static InstallManager Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Must run before any event is handled: until processType is set, HandleAppStatusEvent
        /// ignores every status. The process type is stored before registration, so a callback that
        /// fires at once already takes the right branch.
        /// </summary>
        public void Init(string currentProcess)
        {
            AppsCommonLogger.Debug("Init = " + currentProcess);

            processType = currentProcess;
            // Each key has its own handler: WAS app change for USB handling, the appstore icon
            // record, the installed app id and the uninstalled app id.
            VconfWrapper.NotifyKeyChanged(AppsCommonDefine.MEMORY_WAS_APP_CHANGE, OnWASAppChange, null);
            VconfWrapper.NotifyKeyChanged(AppsCommonDefine.VCONF_APPSTORE_APP_ICON, OnAppChangeFromAppstore, null);
            VconfWrapper.NotifyKeyChanged(AppsCommonDefine.MEMORY_WAS_APP_INSTALL, OnInstalledApp, null);
            VconfWrapper.NotifyKeyChanged(AppsCommonDefine.MEMORY_WAS_APP_UNINSTALL, OnUnInstallApp, null);
            // Drops status entries recorded by an earlier Init in this process.
            StoreAppsDictionary.Clear();
        }

        /// <summary>
        /// Vonf notify while WAS app has changed, only deal with it when USB changed.
        /// </summary>
        private void OnWASAppChange(IntPtr node, IntPtr userData)
        {
            try{
                // WAS app-change notifications are ignored unless other code has set the public
                // bUSBChanged flag.
                if (bUSBChanged)
                {
                    AppsCommonLogger.Debug("Only handle WASAppChange event in USB in / out case.");
                    // Only the business process raises the event and clears the flag; in the
                    // presentation process the flag stays set.
                    if (processType == "Business Process")
                    {
                        AppsCommonLogger.Debug("OnWASAppChange,  refresh downloaded list.");
                        if(OnUSBChangedEvent != null)
                        {
                           OnUSBChangedEvent(); 
                        }
                        // Cleared after raising, so later WAS changes are ignored until the flag
                        // is set again.
                        bUSBChanged = false;
                    }
                }
            }catch(Exception ex){
                AppsCommonLogger.Debug("Exception = " + ex.Message);
            }
        }

        private void OnUnInstallApp(IntPtr node, IntPtr userData)
        {
            // The key is read inside the worker task, not in the callback, so the task sees the
            // value current when it runs.
            Singleton<ATThreadManager>.GetInstance().SendTaskToWorkerThread((object o) =>
            {
                AppsCommonLogger.Debug("OnAppUnInstall start.");
                string apppId = VconfWrapper.GetString(AppsCommonDefine.MEMORY_WAS_APP_UNINSTALL);

                // A null id skips notification; an empty string is still passed on.
                if(apppId != null){
                    // No tile is passed, so in the presentation process UpdateAppInfoWhileDownload
                    // records nothing for this removal; the business process removes by id alone.
                    HandleAppStatusEvent(apppId, AppsCommonDefine.APP_INSTALL_STATUS_AppRemoved);
                }
                AppsCommonLogger.Debug("OnAppUnInstall end.");
                return null;
            }, null);
        }

        private void OnInstalledApp(IntPtr node, IntPtr userData)
        {
            Singleton<ATThreadManager>.GetInstance().SendTaskToWorkerThread((object o) =>
            {
                AppsCommonLogger.Debug("OnInstallApp start.");

                string apppId = VconfWrapper.GetString(AppsCommonDefine.MEMORY_WAS_APP_INSTALL);
                // The installing mark is cleared before the tile is built. The app then stops
                // counting as installing even when no tile is produced or the tile is hidden.
                InstallingAppManager.Instance.RemoveInstallingApp(apppId);

                JsonData content = WasWrapper.GetAppInfo(apppId);
                TileData tile = WASAppListManager.Instance.GetNewTileData(content);
                // A missing or hidden tile produces no notification, so hidden apps never enter
                // the downloaded list through this path.
                if(tile != null && (!tile.is_hidden))
                {
                    HandleAppStatusEvent(apppId, AppsCommonDefine.APP_INSTALL_STATUS_AppInstalled, tile);
                }
                
                AppsCommonLogger.Debug("OnInstallApp end.");
                return null;
            }, null);
        }

        /// <summary>
        /// Callback for appInstall ,from Appstore
        /// </summary>
        private void OnAppChangeFromAppstore(IntPtr node, IntPtr userData)
        {
            // The try covers only the posting of the task; the lambda itself has no try of its
            // own.
            try{
                Singleton<ATThreadManager>.GetInstance().SendTaskToWorkerThread((object o) =>
                {
                    AppsCommonLogger.Debug("OnAppChangeFromAppstore start.");
                    JsonData installInfo = GetAppIcon();
                    // The record is checked for one top-level key at a time, in this order:
                    // InstallAppIcon, RemoveApp, LockApp, ReinstallApp, UpdateApp. Only the first
                    // key present is handled. SaveInstalledAppIcon writes records with either
                    // InstallAppIcon or ReinstallApp and one entry.
                    if(installInfo != null && installInfo.ContainsKey("InstallAppIcon") && installInfo["InstallAppIcon"] != null)
                    {
                        AppsCommonLogger.Debug("Install app.");
                        // One tile is shared by the loop. If no entry has both appId and appIcon,
                        // it keeps its default values and is still reported below.
                        TileData tileData = new TileData();
                        foreach(JsonData item in installInfo["InstallAppIcon"])
                        {
                            if(item != null && item["appId"] != null && item["appIcon"] != null)
                            {
                                
                                tileData.extra_app_id = item["appId"].ToString();
                                tileData.focused_icon = item["appIcon"].ToString();
                                tileData.type = "VPATDownloadaedAppTile";

                                // An empty appIcon is replaced by an icon looked up by app id.
                                // InstallApp's default iconUrl of "" leads to this case.
                                if( item["appIcon"].ToString() == "")
                                {
                                    tileData.focused_icon = AppsCommonFunction.Instance.GetDownloadAppIconWhileInstallFromServer(tileData.extra_app_id);
                                }
                                else
                                {
                                    tileData.focused_icon = item["appIcon"].ToString();
                                }

                                AppsCommonLogger.Debug("installingApp appId = " + item["appId"].ToString() + ", appIcon = " + item["appIcon"].ToString());

                                // Only the first qualifying entry is used; later entries in the
                                // array are ignored.
                                break;
                            }
                        }

                        // Reported as a start of installation, so the business process adds the
                        // tile with install_progress forced to 0.
                        HandleAppStatusEvent(tileData.extra_app_id, AppsCommonDefine.APP_INSTALL_STATUS_AppStartInstall, tileData);
                    }
                    else if(installInfo != null && installInfo.ContainsKey("RemoveApp") && installInfo["RemoveApp"] != null)
                    {
                        AppsCommonLogger.Debug("Remove app.");
                        // Unlike the install branch, every qualifying entry is reported, each as a
                        // separate AppRemoved event.
                        foreach(JsonData item in installInfo["RemoveApp"])
                        {
                            if(item != null && item["appId"] != null)
                            {
                                AppsCommonLogger.Debug("Remove appId = " + item["appId"].ToString());
                                HandleAppStatusEvent(item["appId"].ToString(), AppsCommonDefine.APP_INSTALL_STATUS_AppRemoved);
                            }
                        }
                    }
                    else if(installInfo != null && installInfo.ContainsKey("LockApp") && installInfo["LockApp"] != null)
                    {
                        AppsCommonLogger.Debug("app lock status changed");
                        // Not tied to one app, so the id is empty. HandleAppStatusEvent ignores
                        // LockApp in both processes, so only log lines result.
                        HandleAppStatusEvent("", AppsCommonDefine.APP_INSTALL_STATUS_LockApp);
                    }
                    else if(installInfo != null && installInfo.ContainsKey("ReinstallApp") && installInfo["ReinstallApp"] != null)
                    {
                        AppsCommonLogger.Debug("ReinstallApp");
                        // Each entry is reported as AppReinstall without a tile. The business
                        // process marks it installing; the presentation process records nothing in
                        // StoreAppsDictionary, because no tile is given.
                        foreach(JsonData item in installInfo["ReinstallApp"])
                        {
                            if(item != null && item["appId"] != null)
                            {
                                AppsCommonLogger.Debug("ReinstallApp appId = " + item["appId"].ToString());
                                HandleAppStatusEvent(item["appId"].ToString(), AppsCommonDefine.APP_INSTALL_STATUS_AppReinstall);
                            }
                        }
                    }
                    else if(installInfo != null && installInfo.ContainsKey("UpdateApp") && installInfo["UpdateApp"] != null)
                    {
                        AppsCommonLogger.Debug("Update app.");
                        // Updates reuse the install handling: the first qualifying entry becomes a
                        // tile reported as AppStartInstall, not as UpdateApp.
                        TileData tileData = new TileData();
                        foreach(JsonData item in installInfo["UpdateApp"])
                        {
                            if(item != null && item["appId"] != null && item["appIcon"] != null)
                            {
                                
                                tileData.extra_app_id = item["appId"].ToString();
                                tileData.focused_icon = item["appIcon"].ToString();
                                tileData.type = "VPATDownloadaedAppTile";

                                if( item["appIcon"].ToString() == "")
                                {
                                    tileData.focused_icon = AppsCommonFunction.Instance.GetDownloadAppIconWhileInstallFromServer(tileData.extra_app_id);
                                }
                                else
                                {
                                    tileData.focused_icon = item["appIcon"].ToString();
                                }

                                AppsCommonLogger.Debug("installingApp appId = " + item["appId"].ToString() + ", appIcon = " + item["appIcon"].ToString());

                                break;
                            }
                        }
                        HandleAppStatusEvent(tileData.extra_app_id, AppsCommonDefine.APP_INSTALL_STATUS_AppStartInstall, tileData);
                    }
                    else
                    {
                        // Reached when GetAppIcon returns null, for example after
                        // ClearAppIconCache writes an empty string, or when no known key is
                        // present.
                        AppsCommonLogger.Debug("error occur.");
                    }

                    AppsCommonLogger.Debug("OnAppChangeFromAppstore end.");
                    return null;
                }, null);
            }catch(Exception e)
            {
                AppsCommonLogger.Error("Exception e = " + e.Message);
            }
        }

        /// <summary>
        /// HandleAppStatusEvent   Notify while app status changes.
        /// appInstallStatus:    "LockApp", "UpdateApp", "AppInstalled", "AppReinstall", "AppRemoved", "AppStartInstall","AppStartMultiInstall"
        /// appid:    app id
        /// installApp :  if appInstallStatus == "AppInstalled",  pass in the installed app info, so that update the downloaded list
        /// installList:  if appInstallStatus == "AppStartMultiInstall",  pass in the multi apps info, so that update the downloaded list
        /// </summary>
        public void HandleAppStatusEvent(String appid, String appInstallStatus, TileData? installApp = null, List<TileData?>? installList = null)
        {
            try{
                AppsCommonLogger.Debug("HandleAppStatusEvent appid = " + appid + ", appInstallStatus = "+appInstallStatus);

                // In the business process the lists are changed on the calling thread. In the
                // presentation process the work is posted to the main thread and this method
                // returns before it runs.
                if (processType == "Business Process")
                {
                    AppsCommonLogger.Debug("handle event in BusinessProcess" );
                    switch (appInstallStatus)
                    {
                        // These statuses need no list change in the business process.
                        case AppsCommonDefine.APP_INSTALL_STATUS_UpdateApp:
                        case AppsCommonDefine.APP_INSTALL_STATUS_LockApp:
                            break;
                        // installApp goes to the list manager unchecked and may be null.
                        case AppsCommonDefine.APP_INSTALL_STATUS_AppInstalled:
                            WASAppListManager.Instance.AddInsatallApp(installApp, appInstallStatus);
                            break;

                        case AppsCommonDefine.APP_INSTALL_STATUS_AppRemoved:
                            {
                                // Beta-test bookkeeping for the id is dropped before the app
                                // leaves the downloaded list.
                                if (BetaTestDataManager.Instance.IsBetaTestApp(appid))
                                {
                                    BetaTestDataManager.Instance.RemoveBetaTestApp(appid);
                                }
                                WASAppListManager.Instance.RemoveInsatalledApp(appid);
                            }
                            break;

                        case AppsCommonDefine.APP_INSTALL_STATUS_AppStartInstall:
                        {
                            AppsCommonLogger.Debug("Need show progress in Downloaded list,  install_progress = 0.");
                            if (installApp != null)
                            {
                                // Sets the progress on the caller's own TileData object, so the
                                // caller's tile also shows 0 afterwards.
                                installApp.install_progress = 0;
                            }
                            WASAppListManager.Instance.AddInsatallApp(installApp, appInstallStatus);
                        }
                            break;

                        case AppsCommonDefine.APP_INSTALL_STATUS_AppStartMultiInstall:
                        {
                            AppsCommonLogger.Debug("Install Multi app,  count = " + installList?.Count);
                            // A null list makes the comparison false, just as an empty one does,
                            // so neither reaches the list manager.
                            if (installList?.Count > 0)
                            {
                                WASAppListManager.Instance.InsatallMultiApp(installList);
                            }
                        }
                            break;
                        case AppsCommonDefine.APP_INSTALL_STATUS_AppReinstall:
                            AppsCommonLogger.Debug("AppReinstall ");
                            // Marking the id as installing makes InstallApp reject a second
                            // request for it until RemoveInstallingApp runs for it.
                            InstallingAppManager.Instance.AddInstallingApp(appid);
                            break;

                        default:
                            break;
                    }
                }
                else if (processType == "Presentation Process")
                {
                    // The closure captures appid, appInstallStatus and installApp.
                    // StoreAppsDictionary is updated before the event is raised, so handlers see
                    // the new status.
                    Singleton<ATThreadManager>.GetInstance().SendTaskToMainThread( (FSEventManager.Object s) =>
                    {
                        AppsCommonLogger.Debug("Debug for #SendTaskToMainThread# start,  function : HandleAppStatusEvent");

                        if (appInstallStatus == AppsCommonDefine.APP_INSTALL_STATUS_LockApp)
                        {
                            AppsCommonLogger.Debug("don't need handle this event in PresentationProcess.");
                        }
                        else{
                            AppsCommonLogger.Debug("handle event in PresentationProcess");
                            AppInstallNotify notify = new AppInstallNotify();
                            notify.appId = appid;
                            notify.appInstallStatus = appInstallStatus;
                            UpdateAppInfoWhileDownload(appid, appInstallStatus, installApp);

                            // With no subscribers the null-conditional call does nothing.
                            appTileEventHandlers?.Invoke(this, notify);
                            AppsCommonLogger.Debug("Debug for #SendTaskToMainThread# end,  function : HandleAppStatusEvent");
                        }
                    }, null, true, FSEventManager.Priority.DEFAULT);
                }
            }catch(Exception e)
            {
                AppsCommonLogger.Debug("Exception = " + e.Message);
            }
        }
        /// <summary>
        /// Update app info for downloaded list while app downloaded.
        /// appInstallStatus:    "UpdateApp", "AppInstalled", "AppReinstall", "AppRemoved", "AppStartInstall"
        /// appid:    app id
        /// installApp :  if appInstallStatus == "AppInstalled",  pass in the installed app info, so that update the downloaded list
        /// </summary>
        private void UpdateAppInfoWhileDownload(String appId, String appInstallStatus, TileData? installApp = null)
        {
            AppsCommonLogger.Debug("appId : " + appId + ", installApp : " + installApp);
            // With no tile nothing is recorded, and the key used is installApp.extra_app_id, not
            // the appId argument. A progress of -1 means none and 0 means just started. Example:
            // AppStartInstall with a tile sets that tile's entry to progress 0 and AppInstalling.
            if(installApp != null)
            {
                switch (appInstallStatus)
                {
                    case AppsCommonDefine.APP_INSTALL_STATUS_AppInstalled:
                        UpdateStoreAppInfo(installApp.extra_app_id, -1, AppsCommonDefine.AppStatus.AppInstalled);
                        break;
                    case AppsCommonDefine.APP_INSTALL_STATUS_AppRemoved:
                        UpdateStoreAppInfo(installApp.extra_app_id, -1, AppsCommonDefine.AppStatus.AppRemoved);
                        break;
                    case AppsCommonDefine.APP_INSTALL_STATUS_AppStartInstall:
                        UpdateStoreAppInfo(installApp.extra_app_id, 0, AppsCommonDefine.AppStatus.AppInstalling);
                        break;
                    case AppsCommonDefine.APP_INSTALL_STATUS_AppReinstall:
                        UpdateStoreAppInfo(installApp.extra_app_id, 0, AppsCommonDefine.AppStatus.AppInstalling);
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// While app need to update  or uninstall, such as LockApp, should update app icon info.
        /// </summary>
        public void ClearAppIconCache()
        {
            try{
                AppsCommonLogger.Debug("ClearAppIconCache");
                // After the empty string is written, GetAppIcon returns null. If the change
                // callback runs, OnAppChangeFromAppstore reaches its error branch and only logs.
                VconfWrapper.SetString(AppsCommonDefine.VCONF_APPSTORE_APP_ICON, "");

                AppsCommonLogger.Debug("ClearAppIconCache end");
                
            }catch(Exception e)
            {
                AppsCommonLogger.Error("Exception e = " + e.Message);
            }
        }

        /// <summary>
        /// Get cached app icon, while install app, save the app icon from appstore.
        /// </summary>
        public JsonData? GetAppIcon()
        { 
            try{
                AppsCommonLogger.Debug("GetAppIcon");
                string cachedAppIcons = VconfWrapper.GetString(AppsCommonDefine.VCONF_APPSTORE_APP_ICON);
                // A null or empty value yields null; malformed JSON throws inside the try, is
                // logged, and also yields null.
                if (String.IsNullOrEmpty(cachedAppIcons))
                {
                    AppsCommonLogger.Debug("There is no cached icon.");
                }
                else
                {
                    JsonData iconInfo = JsonMapper.ToObject(cachedAppIcons);
                    return iconInfo;
                }
            }catch(Exception e)
            {
                AppsCommonLogger.Error("Exception e = " + e.Message);
            }

            return null;
        }

        /// <summary>
        /// Install app from WAS.
        /// </summary>
        public void InstallApp(String appID, String path = "", bool bPremiumGame = false,
                                        bool bMultiScreen = false, String title = "", String iconUrl = "", bool bReinstall = false)
        {
            AppsCommonLogger.Debug("appID: " + appID + ",path :" + path +" ,iconUrl:" + iconUrl);

            // A duplicate request for an id already marked installing returns before anything is
            // sent to WAS or stored in vconf.
            if (InstallingAppManager.Instance.IsAppInstalling(appID))
            {
                AppsCommonLogger.Debug("[InstallController] installApp already installing");
                return;
            }

            AppControl info = new AppControl();

            // The null-conditional calls skip these keys silently if ExtraData is null.
            info.ExtraData?.Add("id", appID);

            AppsCommonLogger.Debug("bReinstall = " + bReinstall.ToString());

            if(bReinstall)
            {
                info.ExtraData?.Add("reinstall", "true");
            }
            // There are three paths. Beta-test apps, built-in or not, are installed with no
            // callback, so RegisterWasEventNotify never hears about them. Apps in the built-in
            // dictionary get the built_in_app and install_now flags plus the callback. All other
            // apps get the callback only.
            if (BetaTestDataManager.Instance.IsBetaTestApp(appID))
            {
                AppsCommonLogger.Debug("Install Beta Test app, appID = " + appID );
                if (BetaTestDataManager.Instance.IsBuiltInApp(appID))
                {
                    AppsCommonLogger.Debug("install built in app.");
                    info.ExtraData?.Add("built_in_app", "true");
                    info.ExtraData?.Add("install_now", "true");
                }
                else
                {
                    AppsCommonLogger.Debug("Install Beta Test was app.");
                }
                WasWrapper.InstallApp(info, null);
            }
            else if(BetaTestDataManager.Instance.BuiltInAppDictionary.ContainsKey(appID))
            {
                AppsCommonLogger.Debug("reinstall built in app.");
                info.ExtraData?.Add("built_in_app", "true");
                info.ExtraData?.Add("install_now", "true");

                WasWrapper.InstallApp(info, RegisterWasEventNotify);
            }
            else
            {
                AppsCommonLogger.Debug("Install normal was app");
                WasWrapper.InstallApp(info, RegisterWasEventNotify);
            }


            AppsCommonLogger.Debug("");

            // Runs on every path after the WAS call, so the appstore icon record is written even
            // for beta-test installs.
            SaveInstalledAppIcon(appID, iconUrl, bReinstall);
        }

        /// <summary>
        /// Save app  installed / updated app info.
        /// </summary>
        private void SaveInstalledAppIcon(String appId, String appIcon, bool bReinstall = false)
        {
            try{
                AppsCommonLogger.Debug("SaveInstalledAppIcon appId = " + appId + ", appIcon = " + appIcon);

                // Builds a record such as {"InstallAppIcon":[{"appId":id,"appIcon":icon}]}, or
                // ReinstallApp in place of InstallAppIcon. OnAppChangeFromAppstore parses this
                // record.
                JsonData installedInfo = new JsonData();
                installedInfo.Add("appId", appId);
                installedInfo.Add("appIcon", appIcon);

                JsonData appIconInfo = new JsonData();
                if(bReinstall)
                {
                    appIconInfo["ReinstallApp"] = new JsonData();
                    // Forces the value to be an array, so the reader's foreach goes over entries
                    // rather than properties.
                    appIconInfo["ReinstallApp"].SetJsonType(JsonType.Array);
                    appIconInfo["ReinstallApp"].Add(installedInfo);
                }
                else
                {
                    appIconInfo["InstallAppIcon"] = new JsonData();
                    appIconInfo["InstallAppIcon"].SetJsonType(JsonType.Array);
                    appIconInfo["InstallAppIcon"].Add(installedInfo);
                }

                // Overwrites the whole key, so only the most recent install or reinstall record is
                // kept.
                VconfWrapper.SetString(AppsCommonDefine.VCONF_APPSTORE_APP_ICON, appIconInfo.ToString());
                

                AppsCommonLogger.Debug("SaveInstalledAppIcon End.");
            }catch(Exception e)
            {
                AppsCommonLogger.Debug("Exception e = " + e.Message);
            }
        }

        /// <summary>
        /// Wrapper the WAS callback events.
        /// </summary>
        private void RegisterWasEventNotify(string storeId, CallBackEventType type, int progress, ErrorCodeEnum errorcode, IntPtr userData)
        {
            try{
                AppsCommonLogger.Debug("installEvent : appId = " + storeId + ", eventType = " + type.ToString() + ", progress = " + progress.ToString()
                    + ", errorCode = " + errorcode.ToString());
                // Passed as the WAS callback by InstallApp (except for beta-test apps),
                // UninstallApp and CancelInstallApp. It keeps the installing marks and the
                // downloaded list in step with WAS results.
                switch (type)
                {
                    case CallBackEventType.WAS_EVENT_INSTALL_SUCCESS:
                        AppsCommonLogger.Debug("WAS_EVENT_INSTALL_SUCCESS, appId = " + storeId);
                        // Cleared before the list refresh, so the refreshed list no longer treats
                        // the app as installing.
                        InstallingAppManager.Instance.RemoveInstallingApp(storeId);

                        WASAppListManager.Instance.NeedUpdateDownloadedList(IntPtr.Zero, IntPtr.Zero);
                        break;

                    // Install failure, install cancel and all four uninstall events share the same
                    // handling: clear the installing mark, then refresh the downloaded list.
                    case CallBackEventType.WAS_EVENT_INSTALL_FAIL:
                    case CallBackEventType.WAS_EVENT_INSTALL_CANCEL:

                    case CallBackEventType.WAS_EVENT_UNINSTALL_START:
                    case CallBackEventType.WAS_EVENT_UNINSTALL_SUCCESS:
                    case CallBackEventType.WAS_EVENT_UNINSTALL_FAIL:
                    case CallBackEventType.WAS_EVENT_UNINSTALL_CANCEL:
                        AppsCommonLogger.Debug("Failed to install app,  hide progress and remove from Downloaded list. appId = " + storeId);
                        InstallingAppManager.Instance.RemoveInstallingApp(storeId);

                        WASAppListManager.Instance.NeedUpdateDownloadedList(IntPtr.Zero, IntPtr.Zero);

                        if (type == CallBackEventType.WAS_EVENT_UNINSTALL_START)
                        {
                             AppsCommonLogger.Debug("WAS_EVENT_UNINSTALL_START");
                             // The deleted-successfully toast is shown when uninstall starts, not
                             // when it succeeds.
                             DisplayToastWhileDeleted();
                        }

                        if (type == CallBackEventType.WAS_EVENT_UNINSTALL_SUCCESS)
                        {
                            AppsCommonLogger.Debug("WAS_EVENT_UNINSTALL_SUCCESS");
                            // Only a successful uninstall removes the app from the list manager's
                            // cache.
                            WASAppListManager.Instance.RemoveAppFromCache(storeId);
                        }

                        break;

                    default:

                        // Any other event type is only logged; no progress value is forwarded
                        // anywhere.
                        AppsCommonLogger.Debug("Need check more about this event! eventType = " + type.ToString());
                        break;
                }
            }catch(Exception e)
            {
                AppsCommonLogger.Debug("Exception e = " + e.Message);
            }
        }

        /// <summary>
        /// Display toast While deleted
        /// </summary>
        private void DisplayToastWhileDeleted()
        {
            AppsCommonLogger.Debug("");
            // The message text comes from the language resources for the current locale.
            BPIFactory.GetInstance().ShowToastPopup( new ToastPopup(AppsLanguageResources.GetText("COM_TV_SID_DELETED_SUCCESSFULLY"), ToastPopup.Type.Success));
        }

        /// <summary>
        /// Wrapper app status info.
        /// </summary>
        public void UpdateStoreAppInfo(String appId, int progress = -1, AppsCommonDefine.AppStatus status = AppsCommonDefine.AppStatus.None)
        {
            AppsCommonLogger.Debug("appId = " + appId + ", progress = " + progress.ToString() + ",status = " + status.ToString());
            try{
                // Adds a new entry or overwrites both fields of an existing one. Because of the
                // defaults, a call with only an id on an existing app resets it to progress -1 and
                // None. A null appId makes the dictionary throw, and the exception is caught and
                // logged.
                if(StoreAppsDictionary.ContainsKey(appId) == false)
                {
                    AppsCommonLogger.Debug("added new one");
                    StoreAppInfo appInfo = new StoreAppInfo();
                    appInfo.appId = appId;
                    appInfo.installProgress= progress;
                    appInfo.status = status;
                    StoreAppsDictionary.Add(appId, appInfo);

                    AppsCommonLogger.Debug("StoreAppsDictionary.Count = " + StoreAppsDictionary.Count.ToString());
                }
                else
                {
                    AppsCommonLogger.Debug("App " + appId + " has existed in StoreAppsDictionary. need update its status");
                    StoreAppInfo? appInfo;
                    StoreAppsDictionary.TryGetValue(appId, out appInfo);
                    AppsCommonLogger.Debug("appInfo :" + appInfo?.ToString());
                    if(appInfo != null)
                    {
                        appInfo.installProgress = progress;
                        appInfo.status = status;
                    }
                }
            }catch(Exception ex)
            {
                AppsCommonLogger.Debug("ex:" + ex.Message);
            }
        }
        /// <summary>
        /// Uninstall app from WAS.
        /// </summary>
        public void UninstallApp(String appID)
        {
            AppsCommonLogger.Debug("UninstallApp start.");
            // Beta-test and built-in ids use the id-and-flag overload only when WAS reports that
            // method exists. Otherwise every id falls back to a forced InstallControl uninstall,
            // and every path reports through RegisterWasEventNotify.
            if (BetaTestDataManager.Instance.IsBetaTestApp(appID) && WasWrapper.IsWASMethodExist("UninstallApp"))
            {
                AppsCommonLogger.Debug("Uninstall beta test app.");

                WasWrapper.UninstallApp(appID, true, RegisterWasEventNotify);
            }
            else if(BetaTestDataManager.Instance.BuiltInAppDictionary.ContainsKey(appID) && WasWrapper.IsWASMethodExist("UninstallApp"))
            {
                AppsCommonLogger.Debug("After Leave,  Uninstall built in app.");

                WasWrapper.UninstallApp(appID, true, RegisterWasEventNotify);
            }
            else
            {
                AppsCommonLogger.Debug("use original api to Uninstall was app");
                WasWrapper.UninstallApp(new InstallControl(appID) { IsForced = true }, RegisterWasEventNotify);
            }

            AppsCommonLogger.Debug("UninstallApp end.");
        }
        /// <summary>
        /// Cancel install app from WAS.
        /// </summary>
        public void CancelInstallApp(String appID)
        {
            AppsCommonLogger.Debug("CancelInstallApp appID = " + appID);
            // Only ids marked installing can be cancelled; all other requests return silently.
            if (InstallingAppManager.Instance.IsAppInstalling(appID))
            {
                AppManager.AppSyncStatus syncState = AppSyncManager.GetAppSyncState();
                AppsCommonLogger.Debug("syncState = " + syncState.ToString());
                // Cancelling is refused while app sync is ready to update or still required.
                if (syncState == AppManager.AppSyncStatus.WAS_SYNC_READY_TO_UPDATE || syncState == AppManager.AppSyncStatus.WAS_SYNC_REQUIRED)
                {
                    AppsCommonLogger.Debug("Sync not complete, can not cancel");
                    return;
                }

                // Apps that belong to the app sync list cannot be cancelled.
                if(AppSyncManager.ValidateAppidInAppSyncList(appID))
                {
                    AppsCommonLogger.Debug("This app is in AppSynclist,  can't cancel install.");
                    return;

                }
                // The installing mark is not cleared here; it is cleared when
                // RegisterWasEventNotify receives the cancel or fail event.
                WasWrapper.CancelInstallApp(new InstallControl(appID), RegisterWasEventNotify);

                AppsCommonLogger.Debug("CancelInstallApp() ");
            }
        }
    }
}
