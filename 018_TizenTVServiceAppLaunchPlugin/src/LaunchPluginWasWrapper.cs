/*
 * Wraps the platform app database, install manager and launcher behind one shared instance for the
 * plugin. Init must run first, because the two store ids it looks up by title stay null until
 * then. Updates go through UpdateApp, which skips apps already installing. Each install event that
 * InstallCallback receives becomes a JSON string for the single multicast callback registered
 * through AddWasCallback. Query and action methods log and swallow exceptions, then fall back to
 * null, 0, false or doing nothing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;
using Tizen.Applications;
using Tizen.TV.DownloadableApplications;

namespace Tizen.TV.Service.AppLaunchPlugin
{
    internal class LaunchPluginWasWrapper
    {
        /// <summary>
        /// Shared instance, created when the class is first used; callers reach every member
        /// through it rather than constructing their own.
        /// </summary>
        public static LaunchPluginWasWrapper Instance = new LaunchPluginWasWrapper();
        /// <summary>
        /// Null until Init has resolved it from the app database.
        /// </summary>
        public string NetflixAppID { get => NetflixAppId; }
        public string AmazonAppID { get => AmazonAppId; }
        public string YoutobeAppID { get => YoutobeAppId; }

        public string YoutobePkgName { get => YoutobePkgname; }

        /// <summary>
        /// Multicast delegate that receives each JSON event string built in InstallCallback; it is
        /// null while no callback is registered.
        /// </summary>
        private Action<string> WasAppUpdateCallBack;

        private AppDB pluginAppDB = new AppDB();
        private AppLaunch pluginAppLaunch = new AppLaunch();
        private AppManager pluginAppManager = new AppManager();

        private string NetflixAppId = null;
        private string AmazonAppId = null;
        /// <summary>
        /// Fixed id and package name, unlike the two ids that Init looks up at runtime.
        /// </summary>
        private string YoutobeAppId = "111299001912";
        private string YoutobePkgname = "9Ur5IzDKqV";

        /// <summary>
        /// Resolves the two title-based store ids; call it before reading NetflixAppID or
        /// AmazonAppID.
        /// </summary>
        public void Init()
        {
            LaunchPluginLogger.Log();
            NetflixAppId = GetAppIdByTitle("Netflix");
            AmazonAppId = GetAppIdByTitle("AmazonInstantVideo");
            Precondition();

        }
        /// <summary>
        /// Only logs; it has no other effect on state.
        /// </summary>
        private void Precondition()
        {
            LaunchPluginLogger.Log();
        }

        /// <summary>
        /// Removing cb before adding it keeps one copy per delegate, so registering the same
        /// callback twice still delivers each event to it once.
        /// </summary>
        public void AddWasCallback(Action<string> cb)
        {
            LaunchPluginLogger.Log("cb = " + cb);
            if (WasAppUpdateCallBack != null)
            {
                WasAppUpdateCallBack -= cb;
            }
            WasAppUpdateCallBack += cb;
        }

        public void RemoveWasCallback(Action<string> cb)
        {
            LaunchPluginLogger.Log("cb = " + cb);
            WasAppUpdateCallBack -= cb;
        }

        /// <summary>
        /// Asks the app database for the store id of a run title; a thrown exception is only
        /// logged, so the returned id can be null.
        /// </summary>
        private string GetAppIdByTitle(string appTitle)
        {
            LaunchPluginLogger.Log();
            string runtimeAppId = null;
            try
            {
                pluginAppDB.GetStoreIdByRuntitle(appTitle, out runtimeAppId);
            }
            catch (Exception e)
            {
                LaunchPluginLogger.Log("exception: " + e.ToString());
            }
            LaunchPluginLogger.Log("appTitle = " + appTitle + ", appId = " + runtimeAppId);

            return runtimeAppId;
        }

        /// <summary>
        /// Returns null when the database lookup throws, so callers must check the result.
        /// </summary>
        public DownloadableApp GetAppInfo(string appId)
        {
            LaunchPluginLogger.Log("appId ：" + appId);
            try
            {
                return pluginAppDB.GetDownloadableApp(appId);
            }
            catch (Exception e)
            {
                LaunchPluginLogger.Log("exception: " + e.ToString());
            }

            return null;
        }

        /// <summary>
        /// Free space in bytes on the filesystem holding the app directory; it returns 0 if the
        /// drive query throws, which callers cannot tell apart from a full disk.
        /// </summary>
        public long GetDeviceMemory()
        {
            LaunchPluginLogger.Log();
            long FreeSize = 0;
            try
            {
                DriveInfo drive = new DriveInfo("/opt/usr/apps/");
                FreeSize = drive.AvailableFreeSpace;
                LaunchPluginLogger.Log("AvailableFreeSize = " + FreeSize.ToString());
            }
            catch (Exception e)
            {
                LaunchPluginLogger.Log("exception: " + e.Message);
            }

            return FreeSize;
        }

        /// <summary>
        /// Starts an update unless the app is already in the installing list; progress and
        /// completion arrive later through InstallCallback, not as a return value.
        /// </summary>
        public void UpdateApp(string appId)
        {
            LaunchPluginLogger.Log();
            if (IsInstallingApp(appId))
            {
                LaunchPluginLogger.Log("UpdateApp already installing");
                return;
            }

            try
            {
                LaunchPluginLogger.Log("appId:" + appId);
                InstallControl installControl = new InstallControl(appId);
                // InstallCallback is passed as the event handler, so every monitor event for this
                // update is forwarded to WasAppUpdateCallBack.
                pluginAppManager.Update(installControl, InstallCallback);
            }
            catch (Exception e)
            {
                LaunchPluginLogger.Log("Send monitor install  to WAS module fail ." + e.Message);
            }
        }

        /// <summary>
        /// Linear search of the manager's installing list by Id; if the list cannot be fetched it
        /// returns false, so UpdateApp will go ahead and request the update.
        /// </summary>
        public bool IsInstallingApp(string appID)
        {
            LaunchPluginLogger.Log("Case IsInstallingApp: appID = " + appID);
            List<InstallingApp> app_list = null;
            try
            {
                app_list = pluginAppManager.GetInstallingApps();
                LaunchPluginLogger.Log(app_list?.Count + " items");
            }
            catch (Exception e)
            {
                LaunchPluginLogger.Log("Send get installing apps list to WAS module fail" + e.Message);
            }

            if (app_list != null && app_list.Count > 0)
            {
                foreach (var app in app_list)
                {
                    if (app.Id == appID)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Turns each install-monitor event into a JSON payload whose result and eventType come
        /// from the event type. For example, a download progress event at 40 gives result 2,
        /// eventType 130, progress 40, the error code as an int, and the store id under both app_id
        /// and appId.
        /// </summary>
        private void InstallCallback(string storeId, AppManager.CallBackEventType type,
            int progress, AppManager.ErrorCodeEnum errorcode, IntPtr userData)
        {
            LaunchPluginLogger.Log("appId :" + storeId + ",type:" + type + ",progress:" + progress +
                ",errorCode:" + (int)errorcode + ",userData:" + userData);

            JsonObject data = new JsonObject();
            switch (type)
            {
                case AppManager.CallBackEventType.TYPE_MONITOR_INSTAIL_CREATE:
                    data["result"] = 1;
                    data["eventType"] = 103;
                    break;
                case AppManager.CallBackEventType.TYPE_MONITOR_INSTAIL_PROGRESS:
                    data["result"] = 2;
                    data["eventType"] = 104;
                    break;
                case AppManager.CallBackEventType.TYPE_MONITOR_GETSIZE_READY:
                    data["result"] = 3;
                    data["eventType"] = 131;
                    break;
                case AppManager.CallBackEventType.TYPE_MONITOR_DOWNLOAD_PROGRESS:
                    data["result"] = 2;
                    data["eventType"] = 130;
                    break;
                case AppManager.CallBackEventType.TYPE_MONITOR_UPDATE_CREATE:
                    data["result"] = 3;
                    data["eventType"] = 101;
                    break;
                case AppManager.CallBackEventType.TYPE_MONITOR_UPDATE_COMPLETE:
                    data["result"] = 4;
                    data["eventType"] = 102;
                    break;
                case AppManager.CallBackEventType.TYPE_MONITOR_UPDATE_CREATE_LOAD:
                    data["result"] = 3;
                    data["eventType"] = 100;
                    break;
                case AppManager.CallBackEventType.TYPE_MONITOR_UPDATE_ERROR:
                    data["result"] = 3;
                    data["eventType"] = 109;
                    break;
                case AppManager.CallBackEventType.TYPE_MONITOR_PAUSE_STATE:
                    data["result"] = 1;
                    data["eventType"] = 111;
                    break;
                case AppManager.CallBackEventType.TYPE_MONITOR_CANCEL_COMPLETE:
                    data["result"] = 4;
                    data["eventType"] = 110;
                    break;
                // Event types without a case leave result and eventType out of the payload, but
                // progress, errorCode and the ids are still sent.
                default:
                    break;
            }

            data["progress"] = progress;
            data["errorCode"] = (int)errorcode;
            data["app_id"] = storeId;
            data["appId"] = storeId;

            // Sent only when a callback is registered; otherwise the event is dropped after
            // logging.
            WasAppUpdateCallBack?.Invoke(AppsJsonNode.ToFullString(data));
        }

        /// <summary>
        /// Requests cancellation of a running download; outcomes reach only CancelInstallCallback,
        /// which logs them and does not notify WasAppUpdateCallBack.
        /// </summary>
        public void CancelInstallApp(string appId)
        {
            LaunchPluginLogger.Log();
            try
            {
                InstallControl installControl = new InstallControl(appId);
                pluginAppManager.CancelDownload(installControl, CancelInstallCallback);
            }
            catch (Exception e)
            {
                LaunchPluginLogger.Log("exceptions while CancelInstallApp : " + e);
            }
        }

        private void CancelInstallCallback(string storeId, AppManager.CallBackEventType type,
            int progress, AppManager.ErrorCodeEnum errorcode, IntPtr userData)
        {
            LaunchPluginLogger.Log("appId :" + storeId + ",type:" + type + ",progress:" + progress +
                ",errorCode:" + (int)errorcode + ",userData:" + userData);
        }

        /// <summary>
        /// Scans every installed app across all features and view modes and matches on StoreId; a
        /// failed query yields false.
        /// </summary>
        public bool IsInstalledApp(string appID)
        {
            LaunchPluginLogger.Log("Case IsInstalledApp: appID = " + appID);
            List<DownloadableApp> app_list = null;
            try
            {
                app_list = pluginAppDB.GetAppList(APPFeature.All, APPViewMode.ViewAll);
                LaunchPluginLogger.Log(app_list?.Count + " items");
            }
            catch (Exception e)
            {
                LaunchPluginLogger.Log("Send get installed apps list to WAS module fail" + e.Message);
            }

            if (app_list != null && app_list.Count > 0)
            {
                foreach (var app in app_list)
                {
                    if (app.StoreId == appID)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Clears the lock flag for the app in the database; failures are logged and not reported
        /// to the caller.
        /// </summary>
        public void UnlockApp(string appId)
        {
            LaunchPluginLogger.Log("appId :" + appId);
            try
            {
                pluginAppDB.SetAppLock(appId, AppLock.Unlock);
            }
            catch (Exception e)
            {
                LaunchPluginLogger.Log("exception :" + e.ToString());
            }
        }

        /// <summary>
        /// Builds an AppControl for appId and sends it. The optional status handler is attached to
        /// the static AppLaunch.LaunchStatusChanged event only while this method runs.
        /// </summary>
        public void LaunchWebAppWithWAS(string appId, string callerId, string payload,
            string operation = "default", string relocateApp = null,
            AppLaunch.LaunchStatusChangedEventHandler callback = null)
        {
            LaunchPluginLogger.Log("operation :" + operation + ", relocateApp :" + relocateApp);
            // Adding a null callback leaves the event unchanged, so the default argument is
            // harmless here.
            AppLaunch.LaunchStatusChanged += callback;
            try
            {
                var launchRequest = new AppControl();
                launchRequest.ApplicationId = appId;
                LaunchPluginLogger.Log("launchRequest.ExtraData :" + launchRequest.ExtraData?.ToString());
                // The extra keys are added only when ExtraData exists; if it is null, the request
                // is still sent, just without caller, operation, payload or relocation data.
                if (launchRequest.ExtraData != null)
                {
                    launchRequest.ExtraData.Add("CallerId", callerId);
                    launchRequest.ExtraData.Add("Operation", operation);
                    // Empty or null payload and relocateApp values are left out rather than sent
                    // as blank entries.
                    if (!((payload == null) || (payload == "")))
                    {
                        launchRequest.ExtraData.Add("PayLoad", payload);
                    }

                    if (!((relocateApp == null) || (relocateApp == "")))
                    {
                        launchRequest.ExtraData.Add("RelocateBelowApp", relocateApp);
                    }
                }

                pluginAppLaunch.SendLaunchRequest(launchRequest);
            }
            catch (Exception e)
            {
                LaunchPluginLogger.Log("exceptin:" + e);
            }
            // Runs even after a failed send, because the catch swallows the exception, so the
            // handler never stays subscribed past this call.
            AppLaunch.LaunchStatusChanged -= callback;
        }
    }
}
