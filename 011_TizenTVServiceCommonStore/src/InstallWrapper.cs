/*
 * Starts, updates, cancels and watches app installs through WasWrapper, and turns the native
 * progress callbacks into EventMediator events for the store's views. InstallApp, UpdateApp,
 * CancelInstallApp and MonitorAppInstallStatus all pass RegisterWasEventNotify to WasWrapper. That
 * callback moves onto the UI task scheduler and calls InstallCallback, which maps each
 * CallBackEventType code to a store event name, updates the AppModel and triggers the mapped
 * event. Init must run first: it hooks EVENT_ON_ACTIVE to the installing-app rescan, the vconf key
 * for WAS installs, and the launch-update event. Shared static state is the single rescan timer,
 * plus the VCONF_APPSTORE_APP_ICON key, which several methods overwrite with a one-entry JSON
 * object whose top-level key ("InstallAppIcon", "RemoveApp" or "UpdateApp") differs per action.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Threading.Tasks;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.TV.DownloadableApplications;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.Service.Settings;
using LitJson;
using static Tizen.TV.Service.CommonStore.AppModel;
using static Tizen.TV.DownloadableApplications.AppManager;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// this class for install model: use for install apps and save data for install path4
    /// </summary>
    public class InstallWrapper
    {
        /// <summary>
        /// App ids whose native install monitoring UnmonitorApp stops; it reads each entry as a
        /// string.
        /// </summary>
        private static List<object> monitorAppList = new List<object>();

        /// <summary>
        /// The one pending delayed-rescan timer, or null; CreateTimer disposes any previous one
        /// first, so at most one is live.
        /// </summary>
        private static Timer GetInstallingAppTimer = null;

        /// <summary>
        /// init for InstallWrapper
        /// </summary>
        public static void Init()
        {
            AppsLogger.Log();
            // Each activation rescans the apps the platform reports as installing, either at once
            // or after a delay (see GetInstallingApps).
            EventMediator.On("EVENT_ON_ACTIVE", new _EventHandler(GetInstallingApps));
            AppsLogger.Log("1");
            // register was install in vconf
            VconfWrapper.NotifyKeyChanged(CommonDefines.MEMORY_WAS_APP_INSTALL, OnWASAppInstall, null);
            AppsLogger.Log("2");
            // Launch-update events go straight into InstallCallback, so their payload must have
            // the same shape as the native callback data: app_id, an integer eventType and,
            // optionally, bLaunchUpdate.
            EventMediator.On("EVENT_LAUNCH_WRAPPER_UPDATE_EVENT", InstallCallback);
            AppsLogger.Log("3");
        }

        /// <summary>
        /// Handles local UI actions whose eventType is a CommonDefines.SyncEvent name string.
        /// InstallButtonClicked becomes EVENT_DOWNLOAD_START and registers the app in MyApps.
        /// RattingButtonClicked becomes EVENT_SYNC_RATTING_STATE. Any other value triggers nothing.
        /// The mutated object itself is then broadcast twice, once by name and once on the per-app
        /// channel. Every step sits inside the try, so a parse or lookup failure is logged and no
        /// event is sent.
        /// </summary>
        private static void InstallNotifyCallback(object obj)
        {
            AppsLogger.Log();
            JsonData jsonData = obj as JsonData;
            AppsLogger.Log("InstallNotifyCallback:" + jsonData);
            try
            {
                if (jsonData == null || jsonData["eventType"] == null || jsonData["appID"] == null)
                {
                    AppsLogger.Log("eventType || appID is empty!!!");
                    return;
                }
                // Enum.Parse throws ArgumentException for a name that is not a SyncEvent member;
                // the catch below absorbs it.
                CommonDefines.SyncEvent tempEvent = (CommonDefines.SyncEvent)Enum.Parse(typeof(CommonDefines.SyncEvent), jsonData["eventType"].ToString());
                string appID = jsonData["appID"].ToString();
                string strEvent = string.Empty;

                switch (tempEvent)
                {
                    case CommonDefines.SyncEvent.InstallButtonClicked:
                        AppsLogger.Log("InstallButtonClicked event");
                        strEvent = "EVENT_DOWNLOAD_START";
                        // The same JsonData is rewritten in place, so listeners receive the
                        // caller's original fields plus the new eventType string.
                        jsonData["eventType"] = strEvent;
                        string path = jsonData["path"].ToString();
                        string title = jsonData["title"].ToString();
                        string iconUrl = jsonData["icon"].ToString();
                        // bool.Parse accepts only true/false text (case-insensitive) and throws
                        // FormatException otherwise, which aborts the whole notification.
                        bool bPremiumGame = bool.Parse(jsonData["bPremiumGame"].ToString());
                        bool bMultiScreen = bool.Parse(jsonData["bMultiScreen"].ToString());
                        AppsLogger.Log("appID:" + appID + ",eventType:" + strEvent + ",path:" + path + ",bPremiumGame:" + bPremiumGame + ",bMultiScreen:" + bMultiScreen + ",title:" + title + ",icon:" + iconUrl);
                        AddAppToMyapps(appID, path, title, iconUrl);
                        break;

                    case CommonDefines.SyncEvent.RattingButtonClicked:
                        AppsLogger.Log("RattingButtonClicked event");
                        strEvent = "EVENT_SYNC_RATTING_STATE";
                        jsonData["eventType"] = strEvent;
                        AppsLogger.Log("appID:" + appID + ",eventType:" + strEvent + ",starNum:" + jsonData["starNum"]?.ToString());
                        break;

                    default:
                        AppsLogger.Log("Unknow event");
                        break;
                }

                // strEvent is still empty only in the default branch, so unknown events stop here.
                if (string.Empty != strEvent)
                {
                    //register install event, such as olderd mso install process
                    EventMediator.Trigger(strEvent, jsonData);
                    // The per-app channel is "EVENT_ID_" plus the id, e.g. EVENT_ID_abc, matching
                    // the one InstallCallback uses.
                    EventMediator.Trigger("EVENT_ID_" + appID, jsonData);
                }
            }
            catch (Exception e)
            {
                AppsLogger.Log("InstallNotifyCallback exception e = " + e.Message);
            }
        }

        /// <summary>
        /// Native progress callback passed to every WasWrapper install, update, cancel and monitor
        /// call. It can arrive off the UI thread, so it starts an empty task only to have something
        /// to chain from, and it does the real work in a continuation on the UI scheduler. The
        /// continuation captures the arguments and packs them with eventType and errorCode as
        /// integers, which is the shape InstallCallback casts back.
        /// </summary>
        private static void RegisterWasEventNotify(string storeId, Tizen.TV.DownloadableApplications.AppManager.CallBackEventType type, int progress, Tizen.TV.DownloadableApplications.AppManager.ErrorCodeEnum errorcode, IntPtr userData)
        {
            _ = Task.Factory.StartNew(() =>
                {
                    return;
                }).ContinueWith(t =>
                {
                    AppsLogger.Log("storeId = " + storeId + ", type = " + type.ToString() + ", progress = " + progress);
                    JsonData data = new JsonData();
                    data["app_id"] = storeId;
                    data["eventType"] = (int)type;
                    data["progress"] = progress;
                    data["errorCode"] = (int)errorcode;
                    InstallCallback(data);
                }, UITaskSchedulerService.Instance.GetUITaskScheduler());
        }

        /// <summary>
        /// Central handler for install progress, from the native callback or the launch-update
        /// event. It needs app_id and an integer eventType, and it returns early with a log if
        /// either key, or the data itself, is absent. The install phase is reported to views as
        /// "download" and the sync phase as "install". For example, EVENT_INSTALL_COMPLETED becomes
        /// EVENT_DOWNLOAD_SUCCESS and EVENT_SYNC_COMPLETED becomes EVENT_INSTALL_SUCCESS. A
        /// bLaunchUpdate of 1 marks an update started from app launch: failures then show a toast
        /// instead of the popup, and the app entry is left in place.
        /// </summary>
        private static void InstallCallback(object obj)
        {
            JsonData jsonData = obj as JsonData;
            AppsLogger.Log(jsonData);
            if (jsonData == null)
            {
                AppsLogger.Log("data is empty!!!");
                return;
            }
            if (jsonData["eventType"] == null)
            {
                AppsLogger.Log("eventType is empty!!!");
                return;
            }
            if (jsonData["app_id"] == null)
            {
                AppsLogger.Log("app_id is empty!!!");
                return;
            }

            int iLaunchUpdate = 0;
            if (jsonData["bLaunchUpdate"] != null)
            {
                // The explicit cast requires bLaunchUpdate to be stored as an integer; any value
                // other than 1 counts as a normal install.
                iLaunchUpdate = (int)jsonData["bLaunchUpdate"];
            }
            AppsLogger.Log("bLaunchUpdate : " + iLaunchUpdate);

            // The model is fetched once and used without a null check by every branch and by
            // UpdateFromInstallCB below.
            var appModel = AppModelContainer.GetAppModel((string)jsonData["app_id"]);
            switch ((CallBackEventType)(int)jsonData["eventType"])
            {
                case CallBackEventType.EVENT_INSTALL_START:
                    jsonData["eventType"] = "EVENT_DOWNLOAD_PROGRESS";
                    if (appModel.IsReinstall && DeviceInfo.Instance.TTSOn)
                    {
                        StringBuilder msg = new StringBuilder();
                        string key = StoreResources.GetText("COM_SID_START");
                        // Any language code containing "en" uses the literal word "started"
                        // instead of the COM_SID_START text.
                        if (DeviceInfo.Instance.Lang.Contains("en"))
                        {
                            key = "started";
                        }
                        msg.Append(appModel.app_title).Append(" ").Append(StoreResources.GetText("TV_SID_REINSTALL")).Append(" ").Append(key);
                        VoiceGuideMgr.Instance.VoiceGuide(msg.ToString(), false);
                    }
                    // Progress restarts at 0 on each install start, so a reinstall does not show
                    // the previous run's percentage.
                    appModel.InstallProgress = 0;
                    if (iLaunchUpdate == 1)
                    {
                        DisplayToastWhileUpdating(CommonDefines.ToastType.eStartUpdate);
                    }
                    break;

                case CallBackEventType.EVENT_INSTALL_PROGRESS:
                    jsonData["eventType"] = "EVENT_DOWNLOAD_PROGRESS";
                    break;

                case CallBackEventType.EVENT_INSTALL_COMPLETED:
                    jsonData["eventType"] = "EVENT_DOWNLOAD_SUCCESS";
                    break;

                case CallBackEventType.EVENT_INSTALL_FAILED:
                    jsonData["eventType"] = "EVENT_DOWNLOAD_FAILED";
                    if (iLaunchUpdate == 1)
                    {
                        DisplayToastWhileUpdating(CommonDefines.ToastType.eUpdateFailed);
                    }
                    else
                    {
                        // For a normal install failure, the popup is shown and the app's vconf
                        // entry is replaced by a RemoveApp record.
                        ShowInstallFailPopup(jsonData);
                        RemoveAppFromAppsTab(appModel.AppId);
                    }
                    break;

                case CallBackEventType.EVENT_INSTALL_CANCELED:
                    jsonData["eventType"] = "EVENT_DOWNLOAD_CANCELED";
                    // A cancel also replaces the vconf entry with RemoveApp, but it shows no
                    // popup.
                    RemoveAppFromAppsTab(appModel.AppId);
                    break;

                case CallBackEventType.EVENT_SYNC_START:
                    jsonData["eventType"] = "EVENT_INSTALL_PROGRESS";
                    break;

                case CallBackEventType.EVENT_SYNC_COMPLETED:
                    jsonData["eventType"] = "EVENT_INSTALL_SUCCESS";
                    if (appModel.IsReinstall && DeviceInfo.Instance.TTSOn)
                    {
                        StringBuilder msg = new StringBuilder();
                        // The {0} placeholder in TV_SID_MIX_COMPLETE is replaced by a space, since
                        // the title has already been spoken before it.
                        msg.Append(appModel.app_title).Append(" ").Append(StoreResources.GetText("TV_SID_REINSTALL")).Append(" ").Append(StoreResources.GetText("TV_SID_MIX_COMPLETE").Replace("{0}", " "));
                        VoiceGuideMgr.Instance.VoiceGuide(msg.ToString(), false);
                    }
                    if (iLaunchUpdate == 1)
                    {
                        DisplayToastWhileUpdating(CommonDefines.ToastType.eUpdateComplete);
                    }
                    if (BetaTestDataManager.Instance.IsBetaTestApp(appModel.AppId))
                    {
                        AppsLogger.Log("Install BetaTest app success.");
                        // The beta entry is flagged as installed before its activation state is
                        // recomputed, so UpdateActivationStateAfterInstall sees the new flag.
                        BetaTestDataManager.Instance.betaAppDictionary[appModel.AppId].IsBetaVersionInstalled = true;
                        BetaTestDataManager.Instance.UpdateActivationStateAfterInstall(appModel.AppId);
                    }

                    // remove update failed app while manual update sucess
                    if (AutoUpdateWrapper.AutoUpdateFailedDict.ContainsKey(appModel.AppId))
                    {
                        AppsLogger.Log("remove UpdateFailed appID = " + appModel.AppId);
                        AutoUpdateWrapper.AutoUpdateFailedDict.Remove(appModel.AppId);
                    }
                    break;

                case CallBackEventType.EVENT_SYNC_FAILED:
                    jsonData["eventType"] = "EVENT_INSTALL_FAILED";
                    if (iLaunchUpdate == 1)
                    {
                        DisplayToastWhileUpdating(CommonDefines.ToastType.eUpdateFailed);
                    }
                    else
                    {
                        ShowInstallFailPopup(jsonData);
                        RemoveAppFromAppsTab(appModel.AppId);
                    }
                    break;
                // This branch leaves eventType as an integer, so the IsString check below sends no
                // event for it.
                case CallBackEventType.EVENT_SYNC_NO_ACTION:
                    AppsLogger.Log("Need check more about this event!");
                    break;
                // These codes also keep their integer eventType; the model still receives them,
                // but no event is triggered.
                case CallBackEventType.EVENT_INSTALL_CANCELING:
                case CallBackEventType.EVENT_INSTALL_REMOVING:
                case CallBackEventType.EVENT_INSTALL_REMOVED:
                case CallBackEventType.EVENT_SYNC_REMOVING:
                case CallBackEventType.EVENT_SYNC_REMOVED:
                case CallBackEventType.EVENT_INSTALL_CANCELED_DOWNLOAD:
                    // Not change
                    break;
            }

            // This runs before the IsString check, so the model sees every callback, both mapped
            // (string eventType) and unmapped (integer eventType).
            appModel.UpdateFromInstallCB(jsonData);
            // Listeners read appID, as in InstallNotifyCallback's payloads, so the native app_id
            // is copied under that key.
            jsonData["appID"] = jsonData["app_id"];

            if (!jsonData["eventType"].IsString)
            {
                AppsLogger.Log("eventType not mapped, no event sent");
                return;
            }

            // Every mapped event is sent twice: under its store name for general listeners, and as
            // EVENT_ID_<app id> for that one app's views, e.g. EVENT_ID_abc.
            EventMediator.Trigger((string)jsonData["eventType"], jsonData);

            string strSubscribeID = "EVENT_ID_" + jsonData["app_id"]?.ToString();
            AppsLogger.I("trigger ID:" + strSubscribeID);
            EventMediator.Trigger(strSubscribeID, jsonData);
        }

        /// <summary>
        /// Use for Updating toast displaying.
        /// </summary>
        /// <param name="type"></param>
        /// <param name="appId"></param>
        public static void DisplayToastWhileUpdating(CommonDefines.ToastType type, string appId = null)
        {
            // Builds the toast text for the given type. eUpdating needs an appId with a known
            // model, e.g. progress 40 gives the COM_SID_UPDATING_MSG text followed by "(40%)";
            // without a model the text stays empty. Unhandled types also leave it empty.
            StringBuilder sb = new StringBuilder();
            sb.Clear();
            switch (type)
            {
                case CommonDefines.ToastType.eStartUpdate:
                    sb.Append(StoreResources.GetText("TV_SID_APPS_CAAUG_UPDATING_THIS_TAKE_SOME_TIME"));
                    break;
                case CommonDefines.ToastType.eUpdating:
                    if (appId != null)
                    {
                        AppModel appModel = AppModelContainer.GetAppModel(appId);
                        if (appModel != null)
                        {
                            sb.Append(StoreResources.GetText("COM_SID_UPDATING_MSG")).Append("(").Append(appModel.InstallProgress).Append("%)");
                        }
                    }
                    break;
                case CommonDefines.ToastType.eUpdateComplete:
                    sb.Append(StoreResources.GetText("TV_UPDATE_COMPLETED"));
                    break;
                case CommonDefines.ToastType.eUpdateFailed:
                    sb.Append(StoreResources.GetText("TV_SID_APPS_CAAUG_UPDATE_FAILED_PLZ_TRY_AGAIN_LATER"));
                    break;
            }
            // The toast is shown only when update notifications are not supported; otherwise the
            // built text is discarded.
            if (!CommonStatusFunction.IsSupportUpdateNotification())
            {
                AppsLogger.Log("No need to display toast in SupportUpdateNotification country.");
                _ = ToastPopupView.Instance.ShowView(sb.ToString(), type);
            }
        }

        /// <summary>
        /// vconf change handler registered in Init. It reads the key's current value as the app id
        /// and broadcasts an install/uninstall event with it, then a general WAS-change event with
        /// no payload.
        /// </summary>
        private static void OnWASAppInstall(IntPtr node, IntPtr userData)
        {
            string appid = VconfWrapper.GetString(CommonDefines.MEMORY_WAS_APP_INSTALL);

            JsonData jsonData = new JsonData();
            jsonData["appID"] = appid;
            AppsLogger.Log("OnWASAppInstall appID = " + appid);
            EventMediator.Trigger("EVENT_APP_INSTALL_UNINSTALL", jsonData);
            EventMediator.Trigger("EVENT_WAS_APP_CHANGE", null);
        }

        /// <summary>
        /// Install was app
        /// </summary>
        /// <param name="appID"> id of app to be installed</param>
        /// <param name="path">install's path</param>
        /// <param name="bPremiumGame">is premiumgame</param>
        /// <param name="bMultiScreen">is multiscren</param>
        /// <param name="title">install app's title</param>
        /// <param name="iconUrl">install's icon url</param>
        public static void InstallApp(string appID, string path = "", bool bPremiumGame = false, bool bMultiScreen = false, string title = "", string iconUrl = "", bool bReinstall = false)
        {
            // Returns at once if the platform already reports the app as installing. Otherwise,
            // InstallNotifyCallback first marks the model as installing, adds it to MyApps and
            // fires EVENT_DOWNLOAD_START, all before the install request is sent. The AppControl
            // then carries the id plus flags chosen by category: beta built-in apps and other
            // built-in apps get built_in_app and install_now, and normal apps get install_path
            // when one is given. Beta apps that are not built in get neither set of flags.
            AppsLogger.Log("appID: " + appID + ",path :" + path + " ,iconUrl:" + iconUrl);
            if (WasWrapper.IsInstallingApp(appID))
            {
                AppsLogger.Log("[InstallController] installApp already installing");
                return;
            }
            InstallNotifyCallback(new JsonData
            {
                { "eventType", CommonDefines.SyncEvent.InstallButtonClicked.ToString() },
                { "appID", appID },
                { "path", path },
                { "bPremiumGame", bPremiumGame },
                { "bMultiScreen", bMultiScreen },
                { "title", title },
                { "icon", iconUrl }
            });

            // ExtraData is accessed with ?., so the id and flags are added only when the bundle
            // exists.
            AppControl appControl = new AppControl();
            appControl.ExtraData?.Add("id", appID);
            AppsLogger.Log("bReinstall = " + bReinstall);
            if (bReinstall)
            {
                appControl.ExtraData?.Add("reinstall", "true");
            }
            if (BetaTestDataManager.Instance.IsBetaTestApp(appID))
            {
                AppsLogger.Log("Install Beta Test app, appID = " + appID);
                if (BetaTestDataManager.Instance.IsBuiltInApp(appID))
                {
                    AppsLogger.Log("install built in app.");
                    appControl.ExtraData?.Add("built_in_app", "true");
                    appControl.ExtraData?.Add("install_now", "true");
                }
                else
                {
                    AppsLogger.Log("Install Beta Test was app.");
                }
                WasWrapper.InstallApp(appControl, RegisterWasEventNotify);
            }
            else if (BetaTestDataManager.Instance.BuiltInAppDictionary.ContainsKey(appID))
            {
                AppsLogger.Log("reinstall built in app.");
                appControl.ExtraData?.Add("built_in_app", "true");
                appControl.ExtraData?.Add("install_now", "true");
                WasWrapper.InstallApp(appControl,  RegisterWasEventNotify);
            }
            else
            {
                AppsLogger.Log("Install normal was app");
                if(!string.IsNullOrEmpty(path))
                {
                    appControl.ExtraData?.Add("install_path", path);
                }
                WasWrapper.InstallApp(appControl, RegisterWasEventNotify);
            }
            // set reinstall flag if already installed
            if (WasWrapper.IsInstalledApp(appID))
            {
                AppsLogger.Log("This is reinstall case.");
                // InstallCallback reads IsReinstall to decide whether to speak the reinstall start
                // and completion messages.
                AppModelContainer.GetAppModel(appID).IsReinstall = true;
            }
            // save for need update app path
            AppsLogger.Log();
            // Records the app and icon in vconf; an empty iconUrl is stored as is.
            SaveInstalledAppIcon(appID, iconUrl);
        }

        /// <summary>
        /// save install app in vconf
        /// </summary>
        /// <param name="appId"> id of app</param>
        /// <param name="appIcon">path of icon of installing app</param>
        private static void SaveInstalledAppIcon(string appId, string appIcon)
        {
            // Writes {"InstallAppIcon":[{"appId":...,"appIcon":...}]} to VCONF_APPSTORE_APP_ICON.
            // Each call overwrites the key with this single entry, and it does not append to
            // earlier ones. Any exception is logged and ignored.
            try
            {
                AppsLogger.Log("SaveInstalledAppIcon appId = " + appId + ", appIcon = " + appIcon);
                JsonData data = new JsonData();
                data.Add("appId", appId);
                data.Add("appIcon", appIcon);
                JsonData jsonData = new JsonData();
                jsonData["InstallAppIcon"] = new JsonData();
                // The type is set explicitly so the value serializes as a JSON array even though
                // it is built from an empty JsonData.
                jsonData["InstallAppIcon"].SetJsonType(JsonType.Array);
                jsonData["InstallAppIcon"].Add(data);
                VconfWrapper.SetString(CommonDefines.VCONF_APPSTORE_APP_ICON, jsonData.ToString());
                AppsLogger.Log("SaveInstalledAppIcon End.");
            }
            catch (Exception e)
            {
                AppsLogger.Log("Exception e = " + e.Message);
            }
        }

        /// <summary>
        /// remove cached app
        /// </summary>
        /// <param name="appId"> id of app</param>
        public static void RemoveAppFromAppsTab(string appId)
        {
            // Same vconf key as SaveInstalledAppIcon, but the top-level key is "RemoveApp", e.g.
            // {"RemoveApp":[{"appId":"abc"}]}. It replaces whatever entry was stored before.
            try
            {
                AppsLogger.Log("RemoveAppFromAppsTab appId = " + appId);
                JsonData data = new JsonData();
                data.Add("appId", appId);
                AppsLogger.Log("cachedApp is empty");
                JsonData jsonData = new JsonData();
                jsonData["RemoveApp"] = new JsonData();
                jsonData["RemoveApp"].SetJsonType(JsonType.Array);
                jsonData["RemoveApp"].Add(data);
                VconfWrapper.SetString(CommonDefines.VCONF_APPSTORE_APP_ICON, jsonData.ToString());
                AppsLogger.Log("RemoveAppFromAppsTab End.");
            }
            catch (Exception e)
            {
                AppsLogger.Log("Exception e = " + e.Message);
            }
        }

        /// <summary>
        /// Update was app
        /// </summary>
        /// <param name="appID">id to be updated</param>
        public static void UpdateApp(string appID)
        {
            // Returns if the app is already installing. Otherwise, it sends the update request,
            // overwrites the vconf entry with an empty icon, and sets the model to installing at
            // 0%. It fires EVENT_DOWNLOAD_START itself, because this path does not go through
            // InstallNotifyCallback; only the general event is sent here, not the EVENT_ID_ one.
            AppsLogger.Log();
            if (WasWrapper.IsInstallingApp(appID))
            {
                AppsLogger.Log("[InstallController] UpdateApp already installing");
                return;
            }
            InstallControl installControl = new InstallControl(appID);
            WasWrapper.UpdateApp(installControl, RegisterWasEventNotify);
            AppsLogger.Log("UpdateApp");
            SaveInstalledAppIcon(appID, "");
            AppModel appModel = AppModelContainer.GetAppModel(appID);
            appModel.InstallProgress = 0;
            appModel.InstallStatus = AppInstallStatus.Status_Installing;

            JsonData data = new JsonData
            {
                ["eventType"] = "EVENT_DOWNLOAD_START",
                ["appID"] = appID
            };
            EventMediator.Trigger("EVENT_DOWNLOAD_START", data);
        }

        /// <summary>
        /// cancel install app
        /// </summary>
        /// <param name="appID"> app id to be canceled</param>
        public static void CancelInstallApp(string appID)
        {
            // Does nothing unless the app is currently installing. It also refuses while sync is
            // still in STATUS_INIT or STATUS_APPLIST, when the app belongs to the auto-update or
            // app-sync list, or once progress reaches 99. For example, InstallProgress 99 returns
            // without cancelling, while 98 proceeds.
            AppsLogger.Log("CancelInstallApp appID = " + appID);
            if (WasWrapper.IsInstallingApp(appID))
            {
                AppSyncStatus syncState = SyncWrapper.GetAppSyncState();

                AppsLogger.Log("syncState = " + syncState);
                if (syncState == AppSyncStatus.STATUS_INIT || syncState == AppSyncStatus.STATUS_APPLIST)
                {
                    AppsLogger.Log("Sync not complete, can not cancel");
                    return;
                }
                else if (AutoUpdateWrapper.ValidateAppidInAutoUpdateList(appID))
                {
                    AppsLogger.Log("This app is in autoupdatelist,  can't cancel install.");
                    return;
                }
                else if (SyncWrapper.ValidateAppidInAppSyncList(appID))
                {
                    AppsLogger.Log("This app is in AppSynclist,  can't cancel install.");
                    return;
                }

                if (AppModelContainer.GetAppModel(appID).InstallProgress >= 99)
                {
                    AppsLogger.Log("Downloading is finished, can not cancel");
                    return;
                }

                // The outcome of the cancel comes back through RegisterWasEventNotify like any
                // other install event.
                WasWrapper.CancelInstallApp(new InstallControl(appID), RegisterWasEventNotify);
                AppsLogger.Log("CancelInstallApp() ");
            }
        }

        /// <summary>
        /// get installing apps
        /// </summary>
        public static void GetInstallingApps(object obj)
        {
            // Called on EVENT_ON_ACTIVE. When update notifications are supported, the rescan is
            // delayed by 2000 ms through the timer; otherwise it runs at once. Exceptions are
            // logged and swallowed.
            try
            {
                if (CommonStatusFunction.IsSupportUpdateNotification())
                {
                    AddTimeIntervalToGetInstallingApp(2000);
                }
                else
                {
                    MonitorStatus();
                }
            }
            catch (Exception e)
            {
                AppsLogger.Log("GetInstallingApps e = " + e.Message);
            }
        }

        /// <summary>
        /// Add time interval to make sure that GetInstallingApp() can get value.
        /// </summary>
        /// <param name="milliSec">time span</param>
        private static void AddTimeIntervalToGetInstallingApp(uint milliSec = 2000)
        {
            AppsLogger.Log("Add time interval to make sure that GetInstallingApp() can get value.");
            // Any pending timer is dropped first, so repeated activations restart the 2000 ms wait
            // instead of stacking rescans.
            RemoveTimer(null);
            CreateTimer(milliSec);
        }

        /// <summary>
        /// create Timer
        /// </summary>
        /// <param name="milliSec">time interval</param>
        private static void CreateTimer(uint milliSec)
        {
            AppsLogger.Log("milliSec = " + milliSec);
            RemoveTimer(null);
            // The interval is in milliseconds; TimerTick is detached again in RemoveTimer.
            GetInstallingAppTimer = new Timer(milliSec);
            GetInstallingAppTimer.Tick += TimerTick;
            GetInstallingAppTimer.Start();
        }

        /// <summary>
        /// remove Timer
        /// </summary>
        /// <param name="obj"></param>
        private static void RemoveTimer(object obj)
        {
            // Stops, unhooks, disposes and clears the timer. It does nothing when no timer exists,
            // so it can be called repeatedly.
            if (GetInstallingAppTimer != null)
            {
                GetInstallingAppTimer.Stop();
                GetInstallingAppTimer.Tick -= TimerTick;
                GetInstallingAppTimer.Dispose();
                GetInstallingAppTimer = null;
            }
        }

        /// <summary>
        /// monitor all software install status
        /// </summary>
        private static void MonitorStatus()
        {
            // Fetches the installing list on a worker thread, then processes it in a continuation
            // on the UI scheduler. The continuation runs even if the fetch throws; installingList
            // then stays null and the loop is skipped. For each entry with an app_id, it skips
            // hidden installs and apps on the auto-update or app-sync lists. It attaches progress
            // monitoring to every other entry, and adds the app to MyApps if it is not already in
            // the download list.
            AppsLogger.Log("GetInstallingApps IN.");
            JsonData installingList = null;
            _ = Task.Factory.StartNew(() =>
                {
                    AppsLogger.Log("GetInstallingApps in child thread");
                    installingList = WasWrapper.GetInstallingApps();
                    AppsLogger.Log("installingList = " + installingList);
                }).ContinueWith(t =>
                {
                    AppsLogger.Log("send InstallingApps data to Main thread.");
                    if (installingList != null && installingList.Count > 0)
                    {
                        foreach (JsonData item in installingList)
                        {
                            if (item["app_id"] != null)
                            {
                                string appId = item["app_id"].ToString();
                                string appTitle = item["app_title"].ToString();
                                AppsLogger.Log("is_hidden_install = " + item["is_hidden_install"]);
                                AppsLogger.Log(appId + " is installing.");
                                // is_hidden_install is compared as text through bool.Parse, so it
                                // must read true or false.
                                if (item["is_hidden_install"] != null && bool.Parse(item["is_hidden_install"].ToString()))
                                {
                                    AppsLogger.Log("it is hidden app, no need display on screen");
                                    continue;
                                }
                                if (AutoUpdateWrapper.ValidateAppidInAutoUpdateList(appId) || SyncWrapper.ValidateAppidInAppSyncList(appId))
                                {
                                    continue;
                                }

                                MonitorAppInstallStatus(appId);
                                // Due the kinds of MSO model are incrementing, it would be too much code if implementing view update for every MSO.
                                // Next [TV ONLY] modeles can automatically achieve view action update.
                                if (CommonStatusFunction.IsSupportUpdateNotification() && !WasWrapper.IsInstallingApp(appId))
                                {
                                    // Writes an UpdateApp entry with an empty icon, e.g.
                                    // {"UpdateApp":[{"appIcon":"","appId":"abc"}]}, overwriting
                                    // the shared key.
                                    JsonData app = new JsonData()
                                    {
                                        { "appIcon", "" },
                                        { "appId", appId }
                                    };
                                    JsonData jsonData = new JsonData();
                                    jsonData["UpdateApp"] = new JsonData();
                                    jsonData["UpdateApp"].SetJsonType(JsonType.Array);
                                    jsonData["UpdateApp"].Add(app);
                                    // There will trigger a event which is monitored in Launching progress. 
                                    VconfWrapper.SetString(CommonDefines.VCONF_APPSTORE_APP_ICON, jsonData.ToString());
                                }

                                if (!MyAppsCollection.Instance.ValidateAppidInDownloadList(appId))
                                {
                                    // Path and icon are unknown here, so the model gets empty
                                    // values for both, and IsUsbInstall becomes false.
                                    AddAppToMyapps(appId, "", appTitle, "");
                                }
                            }
                        }
                    }
                    AppsLogger.Log("GetInstallingApps END.");
                }, UITaskSchedulerService.Instance.GetUITaskScheduler());
        }

        /// <summary>
        /// Runs one rescan per timer start; returning false tells the NUI Timer not to repeat the
        /// tick.
        /// </summary>
        private static bool TimerTick(object source, EventArgs e)
        {
            MonitorStatus();
            return false;
        }

        /// <summary>
        /// monitor app's install status
        /// </summary>
        /// <param name="appID">app's id </param>
        public static void MonitorAppInstallStatus(string appID)
        {
            // Attaches RegisterWasEventNotify to an install that is already running, so its later
            // progress flows into InstallCallback.
            AppsLogger.Log("Monitor appId = " + appID);
            InstallControl installControl = new InstallControl(appID);
            WasWrapper.MonitorWebAppInstallStatus(installControl, RegisterWasEventNotify);
        }

        /// <summary>
        /// add sync app into app's list
        /// </summary>
        /// <param name="model">app's info</param>
        public static void AddSyncApp(ListItemModel model)
        {
            // Adds a synced app to MyApps. If the detail view for that same app is the current
            // view, it also fires EVENT_DOWNLOAD_START so that view's listeners learn the install
            // has started.
            AddAppToMyapps(model.Id, "", model.MainText, model.Icon);
            var currentView = RouterController.GetInstance().GetCurrentView() as BaseView;
            // Both the view name and the runtime type are checked before the cast to DetailView.
            if (currentView != null && currentView.ViewName == "DetailView" && currentView is DetailView)
            {
                string strCurrentDetailAppid = (currentView as DetailView).AppId;
                if (strCurrentDetailAppid == model.Id)
                {
                    AppsLogger.Log("strCurrentDetailAppid = " + strCurrentDetailAppid);
                    JsonData data = new JsonData
                    {
                        ["appID"] = model.Id,
                        ["eventType"] = "EVENT_DOWNLOAD_START"
                    };
                    EventMediator.Trigger("EVENT_DOWNLOAD_START", data);
                }
            }
        }

        /// <summary>
        /// add app to myapps
        /// </summary>
        /// <param name="appID">app's id </param>
        /// <param name="path">app's installed path</param>
        /// <param name="title">app's ttile</param>
        /// <param name="icon">app's icon url</param>
        private static void AddAppToMyapps(string appID, string path = "", string title = "", string icon = "")
        {
            // Resets the model to installing at 0% and stores the title, icon and path; the list
            // item itself carries only the id and title. path must not be null, because IndexOf is
            // called on it. IsUsbInstall is set when the path contains "/opt/media", e.g.
            // "/opt/media/USB1/x" gives true and "" gives false.
            AppsLogger.Log("appID = " + appID);
            ListItemModel model = new ListItemModel();
            model.Id = appID;
            model.MainText = title;
            var appModel = AppModelContainer.GetAppModel(appID);
            appModel.AppIconUrl = icon;
            appModel.InstallProgress = 0;
            appModel.InstallStatus = AppInstallStatus.Status_Installing;
            appModel.app_installed_path = path;
            appModel.app_title = title;
            if (path.IndexOf("/opt/media") > -1)
                appModel.IsUsbInstall = true;
            else
                appModel.IsUsbInstall = false;
            MyAppsCollection.Instance.AddData(model);
        }

        /// <summary>
        /// show app install failed popup
        /// </summary>
        /// <param name="data">app's data</param>
        private static void ShowInstallFailPopup(JsonData data)
        {
            // Suppresses the popup for apps on the auto-update or app-sync lists. It also
            // suppresses it unless WasWrapper.IsSkipTVSyncCheck is true and app sync has moved
            // past STATUS_INIT and STATUS_APPLIST. Failures are logged and swallowed.
            try
            {
                AppsLogger.Log();
                if (data == null || data["app_id"] == null || data["errorCode"] == null)
                {
                    AppsLogger.Log("app_id or errorCode is null");
                    return;
                }
                string appId = data["app_id"].ToString();
                if (AutoUpdateWrapper.ValidateAppidInAutoUpdateList(appId))
                {
                    AppsLogger.Log("This app is in autoupdatelist,  don't need show fail popup. appId = " + appId);
                    return;
                }
                else if (SyncWrapper.ValidateAppidInAppSyncList(appId))
                {
                    AppsLogger.Log("This app is in AppSynclist,  don't need show fail popup. appId = " + appId);
                    return;
                }
                string appTitle = "";
                var syncState = SyncWrapper.GetAppSyncState();
                AppsLogger.Log("syncState : " + syncState);
                AppsLogger.Log("WasWrapper.IsSkipTVSyncCheck : " + WasWrapper.IsSkipTVSyncCheck);
                if (!WasWrapper.IsSkipTVSyncCheck || syncState == AppSyncStatus.STATUS_INIT || syncState == AppSyncStatus.STATUS_APPLIST)
                {
                    AppsLogger.Log("no need show error popup while TVSync not complete or appsync not complete");
                    return;
                }

                AppsLogger.Log("ShowInstallFailPopup appId = " + appId);
                appTitle = AppModelContainer.GetAppModel(appId)?.app_title;
                AppsLogger.Log(data);

                JsonData jsonData = new JsonData();
                jsonData["msgBoxType"] = (int)CommonDefines.MsgBoxType.DownloadError;
                // The error code is shown alone when the title is empty, e.g. " (5)", and prefixed
                // with the title otherwise, e.g. " (Foo: 5)".
                if (appTitle == "")
                {
                    jsonData["errorCode"] = " (" + data["errorCode"].ToString() + ")";
                }
                else
                {
                    jsonData["errorCode"] = " (" + appTitle + ": " + data["errorCode"].ToString() + ")";
                }

                PopupController.ShowPopup(CommonDefines.PopupType.MessageBox, null, jsonData);
            }
            catch (Exception e)
            {
                AppsLogger.Log("ShowInstallFailPopup exception = " + e.Message);
            }
        }

        /// <summary>
        /// unmonitor app
        /// </summary>
        public static void UnmonitorApp()
        {
            // Calls UnmonitorWebAppInstallStatus for the ids in monitorAppList and removes them;
            // an empty list does nothing.
            AppsLogger.Log();
            if (monitorAppList.Count > 0)
            {
                foreach (string appId in monitorAppList)
                {
                    AppsLogger.Log("app id : " + appId);
                    WasWrapper.UnmonitorWebAppInstallStatus(new InstallControl(appId));
                    monitorAppList.Remove(appId);
                }
            }
        }
    }
}
