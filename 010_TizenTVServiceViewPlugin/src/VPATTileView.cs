/*
 * Shows an app tile that follows the install state of its own app and draws a progress circle for
 * it. Create reads the app id and tile type from the entity's UI JSON. For the two app tile types
 * it subscribes to InstallManager's status event, and if the JSON carries an install progress it
 * pushes a synthetic status through HandleAppStatusEventInVPTile. That handler starts WasWrapper
 * monitoring once per tile, and both a seeded event and the native callbacks, which are posted to
 * the main thread, go through InstallCallback. InstallCallback updates InstallManager's record,
 * the progress circle and the subclass hooks, and on failure it queues removal of the app from the
 * Downloads list on a worker thread.
 */
using System;
using System.Text.Json.Nodes;
using System.Collections.Generic;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.AppsCommon;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.Service.ViewPlugin.Page;
using Tizen.TV.DownloadableApplications;
using static Tizen.TV.Service.AppsCommon.AppsCommonDefine;

namespace Tizen.TV.Service.ViewPlugin
{
    internal class VPATTileView : ViewPluginBase
    {
        /// <summary>
        /// Passed by Alloc as the class id of every instance it creates, and shown in the log
        /// lines.
        /// </summary>
        public static readonly string CLASS_ID = "VPATTileView";
        public static readonly string DOXYGEN = "Base";
        /// <summary>
        /// Fetched once in the constructor and kept for subclasses.
        /// </summary>
        protected ResourceManager rmInstance;
        /// <summary>
        /// Set by UpdateDummyResource before UpdateImageBasedOnDummy runs, so an override already
        /// sees the new value.
        /// </summary>
        protected bool isDummy = false;
        /// <summary>
        /// Null until CreateProgress builds it. HideProgress and SetProgressValue do nothing while
        /// it is null, and Destroy disposes it.
        /// </summary>
        protected ProgressCircle progressCircle = null;
        /// <summary>
        /// Makes MonitorAppEvent register with WasWrapper only once. UnMonitorAppEvent resets it,
        /// so a later MonitorAppEvent registers again.
        /// </summary>
        private bool bAlreadyMonitorAppEvent = false;
        /// <summary>
        /// The last notification built by SetInstallNotify; Destroy drops it.
        /// </summary>
        private AppInstallNotify appInstallNotify = null;

        /// <summary>
        /// Default tile size of 25 by 25 units, meant to be overridden. UpdateTileSize picks this
        /// one or the portrait one.
        /// </summary>
        protected virtual UnitSize TileSize { get { return new UnitSize(25, 25); } }
        protected virtual UnitSize TileSize_Portraited { get { return new UnitSize(25, 25); } }
        protected string mainImageResource = string.Empty;
        protected string subAppIconResource = string.Empty;
        /// <summary>
        /// Every install handler compares incoming app ids against this value, so events for any
        /// other app are ignored.
        /// </summary>
        public string currentAppId = "";
        /// <summary>
        /// Install tracking runs only when this equals "VPATAppContentTile" or
        /// "VPATDownloadaedAppTile".
        /// </summary>
        public string appTileType = "";

        public VPATTileView(ViewPluginBase parent, string classId, string instanceId) : base(parent, classId, instanceId)
        {
            AppsCommonLogger.Debug("");
            rmInstance = ResourceManager.GetInstance();
        }

        public override string Doxygen()
        {
            return DOXYGEN;
        }

        /// <summary>
        /// Factory that builds a tile with CLASS_ID as its class id under the given parent.
        /// </summary>
        public static ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            AppsCommonLogger.Debug("Alloc : " + instanceId + " " + CLASS_ID);
            return new VPATTileView(parent, CLASS_ID, instanceId);
        }

        /// <summary>
        /// The entity must carry UI JSON text holding an object, because parsing runs before any
        /// other check. For the two app tile types the subscription is made here and only here, and
        /// Update does not repeat it.
        /// </summary>
        public override void Create(FluxView myView, Entity entity)
        {
            AppsCommonLogger.Debug("Create = " + ClassID + " - " + InstanceID);
            JsonObject uiJson = JsonNode.Parse(entity?.CurrentElement?.UIJson).AsObject();
            currentAppId = uiJson["extra_app_id"]?.ToFullString();
            AppsCommonLogger.Debug("TileView is Create, currentAppId = " + currentAppId);
            appTileType = uiJson["type"]?.ToFullString();
            // Other tile types skip install tracking completely and only run base.Create.
            if(appTileType == "VPATAppContentTile" || appTileType == "VPATDownloadaedAppTile")
            {
                InstallManager.Instance.AppStatusNotifyEvent += HandleAppStatusEventInVPTile;
                // A present, non-negative install_progress means the tile arrives while its app is
                // being installed. A missing key skips the int cast.
                if(uiJson["install_progress"] != null && (int)uiJson["install_progress"] >= 0)
                {
                    AppsCommonLogger.Debug("Need show progress in Downloaded list.");
                    AppManager.AppSyncStatus syncState = AppSyncManager.GetAppSyncState();
                    // While app sync is idle or working, the JSON progress is first written to
                    // InstallManager as AppInstalling. SetInstallNotify then reads AppInstalling
                    // and starts monitoring.
                    if( AppManager.AppSyncStatus.APP_SYNC_IDLE == syncState || AppManager.AppSyncStatus.APP_SYNC_WORKING == syncState)
                    {
                        AppsCommonLogger.Debug("This is AppSync status,  need show progress for AppSync app.");
                        InstallManager.Instance.UpdateStoreAppInfo(currentAppId, (int)uiJson["install_progress"], AppStatus.AppInstalling);
                    }
                    SetInstallNotify();
                }
            }
            base.Create(myView, entity);
        }

        /// <summary>
        /// Hook for subclasses to swap images after the dummy flag changes; here it only logs.
        /// </summary>
        public virtual void UpdateImageBasedOnDummy()
        {
            AppsCommonLogger.Debug("isDummy: " + isDummy.ToString());
        }

        public override void UpdateDummyResource(bool isDummy)
        {
            base.UpdateDummyResource(isDummy);
            this.isDummy = isDummy;
            UpdateImageBasedOnDummy();
        }

        ///<summary>
        ///* destroy views and release all resources
        /// such as custom instances, image resources, etc. used in this scope                     <br>
        ///*   example) EraseUtil.DisposeAndEraseComponent(ref component);
        ///</summary>
        public override void Destroy()
        {
            AppsCommonLogger.Debug("Destroy " + ClassID + " - " + InstanceID);
            AppsCommonLogger.Debug("TileView is deleted,  remove registered event! currentAppId = " + currentAppId);
            // Only the tile types that subscribed in Create unsubscribe, matching the += there.
            if(appTileType == "VPATAppContentTile" || appTileType == "VPATDownloadaedAppTile")
            {
                InstallManager.Instance.AppStatusNotifyEvent -= HandleAppStatusEventInVPTile;
                UnMonitorAppEvent(currentAppId);
                appInstallNotify = null;
            }
            // Once the id is cleared, any main-thread task still queued by RegisterWasEventNotify
            // compares a real store id against "" and drops it.
            currentAppId = "";
            appTileType = "";
            // Disposes the circle and clears the field through the ref argument, so HideProgress
            // and SetProgressValue become no-ops afterwards.
            EraseUtil.DisposeAndEraseComponent(ref progressCircle);
            base.Destroy();
        }

        /// <summary>
        /// Only logs; base.Hide is not called here.
        /// </summary>
        public override void Hide()
        {
            AppsCommonLogger.Debug($"Hide {ClassID} - {InstanceID} ");
        }

        ///<summary>
        ///* similar to Create, called when this view is shown, if added
        /// if it is the first time view is created, please do its job in Create() only instead of Show()
        ///</summary>
        public override void Show()
        {
            AppsCommonLogger.Debug("Show " + ClassID + " - " + InstanceID);
        }

        ///<summary>
        ///* when focused, called by system
        ///<param >notifyEvent if Flux class is called by other modules then it is true
        /// if false, means it is called within this view, so do not notify event to that module</param>
        ///</summary>
        public override void OnFocused(bool notifyEvent = true)
        {
            AppsCommonLogger.Debug("OnFocused " + ClassID + " - " + InstanceID);
            base.OnFocused(notifyEvent);
        }

        ///<summary>
        ///* when unfocused, called by system
        ///<param >selected focused component is being SELECTED
        /// obsulate boolean value "selected"
        ///</param>
        ///<param >notifyEvent if Flux class is called by other modules then it is true
        /// if false, means it is called within this view, so do not notify event to that module</param>
        ///</summary>
        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            AppsCommonLogger.Debug($"OnUnfocused {ClassID} - {InstanceID} ");
            base.OnUnfocused(selected, notifyEvent);
        }

        ///<summary>
        ///* called by system
        /// when this component is clicked or pressed (enter key)
        ///</summary>
        public override void OnSelected()
        {
            // When update notification is supported, selection always goes to the base class.
            // Otherwise an installed app whose stored status is AppInstalling, as during an
            // update, shows a toast and the selection is consumed. For example, an installed app
            // at AppInstalling gets the toast and base.OnSelected is not called.
            if(AppsCommonFunction.IsSupportUpdateNotification())
            {
                base.OnSelected();
            }
            else
            {
                AppStatus appInstallStatus = GetAppInstallStatus(currentAppId);
                if(WasWrapper.IsInstalledApp(currentAppId) && appInstallStatus == AppStatus.AppInstalling)
                {
                    try
                    {
                        // A failure while showing the toast is caught and logged, so selection
                        // never throws.
                        BPIFactory.GetInstance().ShowToastPopup(new ToastPopup(AppsLanguageResources.GetText("TV_SID_APPS_CAAUG_UPDATING_THIS_TAKE_SOME_TIME"), ToastPopup.Type.SHORT));
                    }
                    catch(Exception e)
                    {
                        AppsCommonLogger.Debug("exception = " + e);
                    }
                }
                else
                {
                    base.OnSelected();
                }
            }
            AppsCommonLogger.Debug($"OnSelected {ClassID} - {InstanceID} ");
        }

        ///<summary>
        ///* called by system
        /// to update some attributes with data(Entity).
        ///<param name = "entity">data of this tile</param>
        ///</summary>
        public override void Update(Entity entity)
        {
            AppsCommonLogger.Debug("Update " + ClassID + " - " + InstanceID);
            base.Update(entity);
            JsonObject uiJson = JsonNode.Parse(entity?.CurrentElement?.UIJson).AsObject();
            string updateAppId= uiJson["extra_app_id"]?.ToFullString();
            AppsCommonLogger.Debug("Update Appid = " + updateAppId);
            // tile's app icon is changed when navigating up/down/left/right
            if(updateAppId != currentAppId)
            {
                AppsCommonLogger.Debug("old AppId = " + currentAppId);
                // Hides the old app's progress and resets the monitor flag before the fields
                // switch to the new app, so the circle does not show stale values.
                if(appTileType == "VPATAppContentTile" || appTileType == "VPATDownloadaedAppTile")
                {
                    // clear old app progress
                    HideProgress();
                    // remove event monitor for old appid
                    UnMonitorAppEvent(currentAppId);
                }
                AppsCommonLogger.Debug("The tile appid was changed, updateAppId = " + updateAppId);
                currentAppId = updateAppId;
                appTileType = uiJson["type"]?.ToFullString();
                // Unlike Create, only the Downloaded tile type seeds progress here, and only for
                // an app that WasWrapper does not yet report as installed.
                if(appTileType == "VPATDownloadaedAppTile")
                {
                    if(uiJson["install_progress"] != null && (int)uiJson["install_progress"] >= 0
                        && !WasWrapper.IsInstalledApp(currentAppId))
                    {
                        AppsCommonLogger.Debug("Need show progress in Downloaded list.");
                        AppManager.AppSyncStatus syncState = AppSyncManager.GetAppSyncState();
                        if( AppManager.AppSyncStatus.APP_SYNC_IDLE == syncState || AppManager.AppSyncStatus.APP_SYNC_WORKING == syncState)
                        {
                            AppsCommonLogger.Debug("This is AppSync status,  need show progress for AppSync app.");
                            InstallManager.Instance.UpdateStoreAppInfo(currentAppId, (int)uiJson["install_progress"], AppStatus.AppInstalling);
                        }
                        SetInstallNotify();
                    }
                }
            }
        }

        /// <summary>
        /// Returns the status stored in InstallManager for the app, or AppStatus.None when it has
        /// no record.
        /// </summary>
        AppStatus GetAppInstallStatus(string appId)
        {
            InstallManager.Instance.StoreAppsDictionary.TryGetValue(appId, out StoreAppInfo appInfo);
            AppsCommonLogger.Debug("appId : " + appId + ",appInfo :" + appInfo);
            if(appInfo != null)
            {
                return appInfo.status;
            }
            return AppStatus.None;
        }

        /// <summary>
        /// Turns the stored status into one of the strings that HandleAppStatusEventInVPTile
        /// switches on, and calls the handler directly with this as the sender. Any status other
        /// than the three listed becomes "AppNone", which the handler ignores. For example, a
        /// stored AppInstalling becomes "AppInstalling", which starts MonitorAppEvent.
        /// </summary>
        void SetInstallNotify()
        {
            AppsCommonLogger.Debug("SetInstallNotify");
            appInstallNotify = new AppInstallNotify();
            appInstallNotify.appId = currentAppId;
            AppStatus state = GetAppInstallStatus(currentAppId);
            AppsCommonLogger.Debug("status :" + state.ToString());
            switch (state)
            {
                case AppStatus.AppInstalling:
                    appInstallNotify.appInstallStatus = "AppInstalling";
                    break;
                case AppStatus.AppInstalled:
                    appInstallNotify.appInstallStatus = "AppInstalled";
                    break;
                case AppStatus.AppRemoved:
                    appInstallNotify.appInstallStatus = "AppRemoved";
                    break;
                default:
                    appInstallNotify.appInstallStatus = "AppNone";
                    break;
            }
            HandleAppStatusEventInVPTile(this, appInstallNotify);
        }

        ///<summary>
        ///* called by system
        /// Returns UnitSize of this component
        ///<returns>
        ///UnitSize unit structure that has  width and height values
        ///</returns>
        ///</summary>
        public override UnitSize UnfocusedUnitSize()
        {
            // Returns a zero size when no view is attached yet.
            return MyFluxView?.UnitSize ?? new UnitSize(0, 0);
        }

        /// <summary>
        /// MyFluxView must already exist, since it is dereferenced without a check.
        /// </summary>
        protected void UpdateTileSize()
        {
            MyFluxView.UnitSize = PortraitMode ? TileSize_Portraited : TileSize;
            AppsCommonLogger.Debug(PortraitMode ? "TRUE" : "FALSE");
            AppsCommonLogger.Debug("UnitSize.Width = " + MyFluxView.UnitSize.Width);
            AppsCommonLogger.Debug("UnitSize.Height = " + MyFluxView.UnitSize.Height);
        }

        /// <summary>
        /// Subclass hooks that InstallCallback and the status handler call; here they do nothing.
        /// </summary>
        protected virtual void UpdateInstallStatus(bool bInstalled){}
        protected virtual void UpdateProgressCircle(AppInstallEventData installEvent){}

        /// <summary>
        /// Does nothing when the tile is null or a circle already exists, so it builds at most one
        /// circle per tile. Exceptions are logged and not rethrown.
        /// </summary>
        protected void CreateProgress(ImageTileBase imageTile)
        {
            AppsCommonLogger.Debug("CreateProgress");

            if(imageTile == null)
            {
                AppsCommonLogger.Debug("imageTile is null, just return.");
                return;
            }

            if(progressCircle == null)
            {
                AppsCommonLogger.Debug("before create progress");
                try
                {
                    progressCircle = new ProgressCircle("C_ProgressCircle_01");
                    // The width constant is used for both sides, so the circle is square.
                    progressCircle.UnitSize = new UnitSize(PROGRESS_CIRCLE_W, PROGRESS_CIRCLE_W);
                    progressCircle.ParentOrigin = Tizen.NUI.ParentOrigin.Center;
                    progressCircle.PivotPoint = Tizen.NUI.PivotPoint.Center;
                    progressCircle.PositionUsesPivotPoint = true;
                    AppsCommonLogger.Debug("creating progress");
                    progressCircle.UpdateLayout();

                    // If the tile has no "AdditionalInfo2" element, the circle is built but not
                    // attached. Later calls do not retry, because the field is no longer null.
                    imageTile.GetElement("AdditionalInfo2")?.Add(progressCircle);
                }
                catch(Exception e)
                {
                    AppsCommonLogger.Debug("exception: " + e.ToString());
                }
                AppsCommonLogger.Debug("after create progress");
            }
        }

        /// <summary>
        /// Resets both the value and its text to 0, so the next Show starts from an empty circle.
        /// </summary>
        protected void HideProgress()
        {
            AppsCommonLogger.Debug("HideProgress");
            if(progressCircle!= null)
            {
                progressCircle.Hide();
                progressCircle.CurrentValue = 0;
                progressCircle.CurrentValueText = "0";
            }
        }

        /// <summary>
        /// A value of -1 hides the circle; any other value is shown as it is, with no clamping. For
        /// example, 42 sets CurrentValue to 42 and the text to "42".
        /// </summary>
        protected void SetProgressValue(int value)
        {
            try
            {
                AppsCommonLogger.Debug("progressValue = " + value);
                if(value == -1)
                {
                    HideProgress();
                }
                else
                {
                    AppsCommonLogger.Debug("progressCircle = " + progressCircle);
                    if(progressCircle != null)
                    {
                        progressCircle.Show();
                        progressCircle.CurrentValue = value;
                        progressCircle.CurrentValueText = value.ToString();
                    }
                }
            }
            catch(Exception e)
            {
                AppsCommonLogger.Debug("Exception = " + e.Message);
            }
        }

        /// <summary>
        /// Drops parameters that are not an AppInstallNotify and notifications for other apps, then
        /// acts on the status string. "UpdateApp" and unknown strings do nothing.
        /// </summary>
        void HandleAppStatusEventInVPTile(object sender, object param)
        {
            try
            {
                AppInstallNotify appStatus = param as AppInstallNotify;
                if(appStatus == null)
                {
                    return;
                }
                if(appStatus.appId != currentAppId)
                {
                    return;
                }

                AppsCommonLogger.Debug("HandleAppStatusEventInVPTile, appTileType = " + appTileType
                    + ", currentAppId = " + currentAppId + ", appInstallStatus = " + appStatus.appInstallStatus);
                switch (appStatus.appInstallStatus)
                {
                    case "AppInstalled":
                        UpdateInstallStatus(true);
                        break;
                    // Installing, reinstall and start-install all start monitoring, which also
                    // replays the stored state at once.
                    case "AppInstalling":
                    case "AppReinstall":
                        MonitorAppEvent(currentAppId);
                        break;
                    case "AppRemoved":
                        // On removal the subclass shows the not-installed state and the circle is
                        // cleared.
                        UpdateInstallStatus(false);
                        // clear progress
                        HideProgress();
                        break;
                    case "AppStartInstall":
                        MonitorAppEvent(currentAppId);
                        break;
                    case "UpdateApp":
                        break;
                    default:
                        break;
                }
                return;
            }
            catch(Exception e)
            {
                AppsCommonLogger.Debug("Exception e = " + e.Message);
            }
        }

        /// <summary>
        /// Registers the native callback at most once while the flag is set, then always builds one
        /// event from InstallManager's record and feeds it to InstallCallback, so the tile catches
        /// up before any native event arrives.
        /// </summary>
        void MonitorAppEvent(string appId)
        {
            AppsCommonLogger.Debug("MonitorAppEvent appId = " + appId);
            if(bAlreadyMonitorAppEvent)
            {
                AppsCommonLogger.Debug("Already Monitor AppEvent,  don't need Monitor again! appId = " + appId);
            }
            else
            {
                WasWrapper.MonitorWebAppInstallStatus(new InstallControl(appId), RegisterWasEventNotify);
                bAlreadyMonitorAppEvent = true;
            }

            AppsCommonLogger.Debug("Add initialize install event, appId = " + appId);
            AppInstallEventData item = new AppInstallEventData();
            item.appId = appId;

            InstallManager.Instance.StoreAppsDictionary.TryGetValue(appId, out StoreAppInfo appInfo);
            AppsCommonLogger.Debug("appInfo = " + appInfo);
            // Installing maps to a progress event with the stored progress. Installed maps to
            // success with -1. Removed maps to INSTALL_FAIL, which in InstallCallback removes the
            // app from the list and may show the popup. A status outside these three leaves the
            // event type unset.
            if(appInfo != null)
            {
                AppsCommonLogger.Debug("appId = " + appId + ", status = " + appInfo.status.ToString());
                switch(appInfo.status)
                {
                    case AppStatus.AppInstalling:
                        item.eventType = (int)AppManager.CallBackEventType.WAS_EVENT_DOWNLOAD_PROGRESS;
                        item.progress = appInfo.installProgress;
                        break;
                    case AppStatus.AppInstalled:
                        item.eventType = (int)AppManager.CallBackEventType.WAS_EVENT_INSTALL_SUCCESS;
                        item.progress = -1;
                        break;
                    case AppStatus.AppRemoved:
                        item.eventType = (int)AppManager.CallBackEventType.WAS_EVENT_INSTALL_FAIL;
                        item.progress = -1;
                        break;
                    default:
                        break;
                }
            }
            else
            {
                // An app with no record is treated as a fresh install start at 0.
                item.eventType = (int)AppManager.CallBackEventType.WAS_EVENT_INSTALL_START;
                item.progress = 0;
            }
            item.errorCode = 0;
            InstallCallback(item);
        }

        /// <summary>
        /// Only clears the flag, so the next MonitorAppEvent registers with WasWrapper again.
        /// </summary>
        void UnMonitorAppEvent(string appId)
        {
            // when this tile view deleted, no need to stop/unregister WAS install event monitor.
            bAlreadyMonitorAppEvent = false;
        }

        /// <summary>
        /// Native install callback. It copies its arguments into an event and posts the work to the
        /// main thread, so the UI and InstallManager are touched only there. Exceptions are caught
        /// only while posting the task.
        /// </summary>
        private void RegisterWasEventNotify(string storeId, AppManager.CallBackEventType type, int progress, AppManager.ErrorCodeEnum errorcode, IntPtr userData)
        {
            try
            {
                Singleton<ATThreadManager>.GetInstance().SendTaskToMainThread(
                    new FSEventManager.FunctionCallback<FSEventManager.Object>((FSEventManager.Object s) =>
                    {
                        AppsCommonLogger.Debug("Debug for #SendTaskToMainThread# start,  function : RegisterWasEventNotify");
                        AppsCommonLogger.Debug("storeId = " + storeId + ", type = " + type.ToString() + ", progress = "
                            + progress.ToString() + ", errorcode = " + errorcode.ToString());
                        AppInstallEventData item = new AppInstallEventData();
                        item.appId = storeId;
                        item.eventType = (int)type;
                        item.progress = progress;
                        item.errorCode = (int)errorcode;
                        // The id check runs when the main-thread task executes, not when the
                        // callback fired. So after Update or Destroy changes currentAppId, events
                        // for the old app are dropped.
                        if(storeId == currentAppId)
                        {
                            InstallCallback(item);
                        }
                        AppsCommonLogger.Debug("Debug for #SendTaskToMainThread# end,  function : RegisterWasEventNotify");
                    }), null
                );
            }
            catch(Exception e)
            {
                AppsCommonLogger.Debug("Exception e = " + e.Message);
            }
        }

        /// <summary>
        /// Turns one install event into a record update in InstallManager plus UI changes. A
        /// progress of -1 in the record marks a finished or failed install.
        /// </summary>
        private void InstallCallback(AppInstallEventData installEvent)
        {
            try
            {
                AppsCommonLogger.Debug("installEvent : appId = " + installEvent.appId + ", eventType = " + installEvent.eventType.ToString()
                    + ", progress = " + installEvent.progress.ToString() + ", errorCode = " + installEvent.errorCode.ToString());
                switch(installEvent.eventType)
                {
                    case (int)AppManager.CallBackEventType.WAS_EVENT_INSTALL_START:
                        AppsCommonLogger.Debug("WAS_EVENT_INSTALL_START, appId = " + installEvent.appId);
                        // Any progress value reported with the start event is replaced by 0.
                        installEvent.progress = 0;
                        InstallManager.Instance.UpdateStoreAppInfo(installEvent.appId, installEvent.progress, AppStatus.AppInstalling);
                        UpdateProgressCircle(installEvent);
                        // show uninstall button if the app is in Downloaded app list
                        UpdateInstallStatus(false);
                        break;
                    case (int)AppManager.CallBackEventType.WAS_EVENT_DOWNLOAD_PROGRESS:
                        AppsCommonLogger.Debug("WAS_EVENT_DOWNLOAD_PROGRESS, progress = " + installEvent.progress.ToString());
                        InstallManager.Instance.UpdateStoreAppInfo(installEvent.appId, installEvent.progress, AppStatus.AppInstalling);
                        UpdateProgressCircle(installEvent);
                        break;
                    case (int)AppManager.CallBackEventType.WAS_EVENT_INFO_READY:
                    // INFO_READY and INSTALL_PROGRESS both pin progress to 100 in the record and
                    // the UI, ignoring the reported value. For example, an INSTALL_PROGRESS of 37
                    // shows as 100.
                    case (int)AppManager.CallBackEventType.WAS_EVENT_INSTALL_PROGRESS:
                        AppsCommonLogger.Debug("WAS_EVENT_INSTALL_PROGRESS, progress = " + installEvent.progress.ToString());
                        // set as 100% to let the progress uncharge completely
                        installEvent.progress = 100;
                        InstallManager.Instance.UpdateStoreAppInfo(installEvent.appId, 100, AppStatus.AppInstalling);
                        UpdateProgressCircle(installEvent);
                        break;
                    case (int)AppManager.CallBackEventType.WAS_EVENT_INSTALL_FAIL:
                    case (int)AppManager.CallBackEventType.WAS_EVENT_INSTALL_FAIL_UNKNOWN:
                        // just for the download App need failed, or else, happen some uninstall deletion error
                    case (int)AppManager.CallBackEventType.WAS_EVENT_INSTALL_FAIL_BROKEN_DOWNLOAD:
                    case (int)AppManager.CallBackEventType.WAS_EVENT_INSTALLED_FAILED_TIMEOUT:
                    case (int)AppManager.CallBackEventType.WAS_EVENT_QES_DOWNLOAD_NOT_STARTED:
                        AppsCommonLogger.Debug("Failed to install app,  hide progress and remove from Downloaded list. appId = " + installEvent.appId);
                        // All five failure types mark the record AppRemoved with -1, but only
                        // INSTALL_FAIL and TIMEOUT try to show the popup.
                        InstallManager.Instance.UpdateStoreAppInfo(installEvent.appId, -1, AppStatus.AppRemoved);
                        if(installEvent.eventType == (int)AppManager.CallBackEventType.WAS_EVENT_INSTALLED_FAILED_TIMEOUT
                            || installEvent.eventType == (int)AppManager.CallBackEventType.WAS_EVENT_INSTALL_FAIL)
                        {
                            // Display install failed popup in APPS, but this popup cannot count TT
                            DisplayInstallFailedPopup(installEvent.appId, installEvent.errorCode.ToString());
                        }
                        HideProgress();
                        UpdateInstallStatus(false);
                        // Remove app from Downloads list
                        RemoveAppFromAppsTab(installEvent.appId);
                        break;
                    case (int)AppManager.CallBackEventType.WAS_EVENT_INSTALL_SUCCESS:
                        AppsCommonLogger.Debug("WAS_EVENT_INSTALL_SUCCESS, appId = " + installEvent.appId);
                        // On success the record stores -1 with AppInstalled, and the circle is
                        // reset and hidden.
                        InstallManager.Instance.UpdateStoreAppInfo(installEvent.appId, -1, AppStatus.AppInstalled);
                        HideProgress();
                        UpdateInstallStatus(true);
                        break;
                    default:
                        // Unlisted event types leave the record and the UI unchanged.
                        AppsCommonLogger.Debug("Need check more about this event! eventType = " + installEvent.eventType.ToString());
                        break;
                }
            }
            catch(Exception e)
            {
                AppsCommonLogger.Debug("Exception e = " + e.Message);
            }
        }

        /// <summary>
        /// Shows the failure popup only when the apps tab is resumed, both arguments are non-null,
        /// the app is not in the app sync list, and app sync is neither idle nor working. Any of
        /// these checks can return early, and exceptions are logged.
        /// </summary>
        void DisplayInstallFailedPopup(string appId, string errorCode)
        {
            try
            {
                if(!AppsCommonFunction.Instance.IsAppsTabResumeState())
                {
                    AppsCommonLogger.Debug("AppsTab is not resumed. No need display popup");
                    return;
                }

                if(appId == null || errorCode == null)
                {
                    AppsCommonLogger.Debug("app_id or errorCode is null");
                    return;
                }

                if(AppSyncManager.ValidateAppidInAppSyncList(appId))
                {
                    AppsCommonLogger.Debug("This app is in AppSynclist,  don't need show fail popup. appId = " + appId);
                    return;
                }
                AppManager.AppSyncStatus syncState = AppSyncManager.GetAppSyncState();
                AppsCommonLogger.Debug("syncState : " + syncState.ToString());
                // no need show error popup while TVSync not complete or appsync not complete
                if( AppManager.AppSyncStatus.APP_SYNC_IDLE == syncState || AppManager.AppSyncStatus.APP_SYNC_WORKING == syncState)
                {
                    AppsCommonLogger.Debug("no need show error popup while TVSync not complete or appsync not complete");
                    return;
                }
                // The same command string is passed as the service name and again inside the
                // parameters.
                string commandName = "AppsTabMessageBoxPopupInfo";  // AppsTab define according
                Dictionary<string, string> hashParam = new Dictionary<string, string>
                {
                    ["type"] = 14.ToString(),
                    ["command"] = "AppsTabMessageBoxPopupInfo", // AppsTab define
                    ["extraParams"] = new JsonObject()
                    {
                        ["errorCode"] = errorCode
                    }.ToFullString(),
                };
                // The parameters hold the type, the command and an extraParams JSON object whose
                // only field is errorCode, with the code as text.
                Singleton<AppsServiceManager>.GetInstance().InvokeService(commandName, hashParam);
            }
            catch(Exception e)
            {
                AppsCommonLogger.Debug("Exception e = " + e.Message);
            }
        }

        /// <summary>
        /// Request removal of the app from the apps tab
        /// </summary>
        /// <param name="appId"></param>
        public void RemoveAppFromAppsTab(string appId)
        {
            try
            {
                Singleton<ATThreadManager>.GetInstance().SendTaskToWorkerThread(
                    new WorkerTask((object o) =>
                    {
                        AppsCommonLogger.Debug("RemoveAppFromAppsTab appId = " + appId);
                        JsonObject appObject = new JsonObject();
                        appObject.Add("appId", appId);
                        AppsCommonLogger.Debug("cachedApp is empty");
                        JsonArray jsonArray = new JsonArray();
                        jsonArray.Add(appObject);
                        // add to removed app jarray
                        JsonObject removeAppJsonObject = new JsonObject();
                        removeAppJsonObject.Add("RemoveApp", jsonArray);
                        VconfWrapper.SetString(VCONF_APPSTORE_APP_ICON, removeAppJsonObject.ToFullString());
                        AppsCommonLogger.Debug("RemoveAppFromAppsTab End.");
                        return null;
                    }), null);
            }
            catch(Exception e)
            {
                AppsCommonLogger.Debug("Exception e = " + e.Message);
            }
        }
    }
}
