/*
 * Tracks one app's install, lock and icon state for the store and reports changes through
 * ModelBase's RaisePropertyChanged for four properties. Reset, which Init also calls, asks
 * WasWrapper for the app's info. Built-in apps use package info looked up by their native package
 * name. When an info object comes back, UpdateInstalledFlags copies its fields and the status
 * becomes Installed; otherwise the status becomes None. UpdateFromInstallCB turns download and
 * install events into progress and status changes, and falls back to Reset on failure, cancel or
 * uninstall. When age lock is supported, Init also subscribes to app-sync completion so that
 * installed apps refresh their lock flag and age limit.
 */
using System;
using System.Linq;
using LitJson;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonStore
{
    public class AppModel : ModelBase
    {
        /*
         * Model-property names
         */
        public const string ProPertyChange_InstallStatus = "InstallStatus";
        public const string ProPertyChange_InstallProgress = "InstallProgress";
        public const string ProPertyChange_LockStatus = "LockStatus";
        public const string ProPertyChange_AppIconUrl = "AppIconUrl";

        public enum AppInstallStatus
        {
            Status_None,
            Status_Installing,
            Status_ReInstalling,
            Status_Installed
        }

        public string AppId { get; set; }

        public string app_title { get; set; }

        public int app_featured { get; set; }

        public string app_installed_path { get; set; }

        public string app_size { get; set; }

        public string app_tizen_id { get; set; }

        public bool is_multi_screen2 { get; set; }

        public bool is_need_update { get; set; }

        public bool is_removable { get; set; }

        public bool is_hidden { get; set; }

        public int installed_source_type { get; set; }

        public string appIconUrl { get; set; }

        public bool IsUsbInstall { get; set; }

        public bool IsReinstall { get; set; }

        public string LimitedAge { get; set; }
        public string app_widget_category { get; set; }

        /// <summary>
        /// The constructor writes this backing field directly, so creating a model raises no status
        /// notification.
        /// </summary>
        private AppInstallStatus installStatus;        
        /// <summary>
        /// The setter notifies only on a real change: a run of progress events that each set
        /// Installing notifies once.
        /// </summary>
        public AppInstallStatus InstallStatus
        {
            get { return installStatus; }
            set
            {
                if(installStatus != value)
                {
                    installStatus = value;
                    RaisePropertyChanged(ProPertyChange_InstallStatus, value);
                }
            }
        }

        /// <summary>
        /// -1 means "no progress to show". The constructor, Reset and EVENT_INSTALL_SUCCESS put it
        /// back to -1.
        /// </summary>
        private int installProgress = -1;
        public int InstallProgress
        {
            get { return installProgress; }
            set
            {
                if(installProgress != value)
                {
                    installProgress = value;
                    RaisePropertyChanged(ProPertyChange_InstallProgress, value);
                }
            }
        }

        /// <summary>
        /// Reset clears this field directly, bypassing IsLock, so that reset sends no lock
        /// notification.
        /// </summary>
        private bool is_lock = false;
        public bool IsLock
        {
            get { return is_lock; }
            set
            {
                AppsLogger.Log("Test 000", AppsLogger.LogLevel.LOG_ERROR);
                if (is_lock != value)
                {
                    AppsLogger.Log("Test 111", AppsLogger.LogLevel.LOG_ERROR);
                    is_lock = value;
                    RaisePropertyChanged(ProPertyChange_LockStatus, value);
                }
            }
        }

        /// <summary>
        /// Reads and writes the public appIconUrl auto-property. Writes made through appIconUrl
        /// itself skip the notification raised here.
        /// </summary>
        public string AppIconUrl
        {
            get { return appIconUrl; }
            set
            {
                if (appIconUrl != value)
                {
                    AppsLogger.Log("Test update url", AppsLogger.LogLevel.LOG_ERROR);
                    appIconUrl = value;
                    RaisePropertyChanged(ProPertyChange_AppIconUrl, value);
                }
            }
        }

        /// <summary>
        /// Sets defaults through fields and auto-properties, so no change notification fires.
        /// LimitedAge is not set and stays null until info is loaded.
        /// </summary>
        public AppModel(string appId = "")
        {
            AppsLogger.Log("New AppModel, appId = " + appId, AppsLogger.LogLevel.LOG_ERROR);
            AppId = appId;
            installStatus = AppInstallStatus.Status_None;
            installProgress = -1;
            app_title = "";
            app_featured = 0;
            app_installed_path = "";
            app_size = "1";
            app_tizen_id = "";
            is_multi_screen2 = false;
            is_need_update = false;
            is_removable = true;
            is_hidden = false;
            installed_source_type = 0;
            appIconUrl = "";
            IsUsbInstall = false;
            IsReinstall = false;
            app_widget_category = "";
        }

        /// <summary>
        /// Reset runs first, so the status reflects WAS data before any sync event can arrive.
        /// </summary>
        public void Init() 
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            Reset();

            if (BrazilLockController.Instance.IsAgeLockSupport())
            {
              EventMediator.On("EVENT_APP_SYNC_COMPLETED", OnAppSyncFinished);
            }

        }

        /// <summary>
        /// Runs for any status other than None, and only when the info holds both "is_lock" and
        /// "app_age_limit". LimitedAge is updated only when the lock flag differs. For example,
        /// stored false and incoming true sets IsLock, which notifies, and then copies the age
        /// limit. Any exception is logged and swallowed.
        /// </summary>
        private void OnAppSyncFinished(object obj)
        {
            try
            {
                AppsLogger.Log("Update AppModel lock status after AppSync complete. appid = " + AppId, AppsLogger.LogLevel.LOG_ERROR);
                if (this.InstallStatus != AppInstallStatus.Status_None)
                {
                    AppsLogger.Log("installed app", AppsLogger.LogLevel.LOG_ERROR);
                    // get app lock status
                    LitJson.JsonData jsonData = null;
                    jsonData = WasWrapper.GetAppInfo(this.AppId);
                    if (jsonData != null && jsonData.IsObject && jsonData["is_lock"] != null && jsonData["app_age_limit"] != null)
                    {
                        bool newLockStatus = (bool)jsonData["is_lock"];
                        AppsLogger.Log("newLockStatus = " + newLockStatus, AppsLogger.LogLevel.LOG_ERROR);
                        if (newLockStatus != this.IsLock)
                        {
                            AppsLogger.Log("Update app lock status,  oldLockStatus = " + this.IsLock + ", newLockStatus = " + newLockStatus + ", appid = " + this.AppId, AppsLogger.LogLevel.LOG_ERROR);
                            AppsLogger.Log("Update app lock status,  old LimitedAge = " + this.LimitedAge + ", new LimitedAge = " + jsonData["app_age_limit"], AppsLogger.LogLevel.LOG_ERROR);
                            this.IsLock = newLockStatus;
                            this.LimitedAge = jsonData["app_age_limit"].ToString();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                AppsLogger.Log("OnAppSyncFinished Exception = " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
            }
        }

        /// <summary>
        /// Re-reads the app's state from WAS. Progress is reset through the field, so that change
        /// is not announced.
        /// </summary>
        public void Reset()
        {
            LitJson.JsonData data = null;
            try
            {
                AppsLogger.Log("this.AppId = " + AppId, AppsLogger.LogLevel.LOG_ERROR);
                installProgress = -1;
                // get app info
                if (BetaTestDataManager.Instance.IsBuiltInApp(AppId))
                {
                    data = WasWrapper.GetPackageInfo(BetaTestDataManager.Instance.GetNativeAppPackageName(AppId));
                }
                else
                {
                    data = WasWrapper.GetAppInfo(AppId);
                }
                AppsLogger.Log("AppId: " + AppId + ", data:" + data, AppsLogger.LogLevel.LOG_ERROR);
                // Only a JSON object counts as installed. UpdateInstalledFlags copies its fields,
                // and the early return skips the clearing step below.
                if (data != null && data.IsObject)
                {
                    //If app is already installed
                    this.UpdateInstalledFlags(data);
                    this.InstallStatus = AppInstallStatus.Status_Installed;
                    AppsLogger.Log("Reset end.", AppsLogger.LogLevel.LOG_ERROR);
                    return;
                }
            }
            catch(Exception e)
            {
                AppsLogger.Log("Reset Exception = " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
            }
                    
            // Flags are cleared only when nothing came back. If data was set but was not an
            // object, or an exception came after it was set, the old flags stay and only the
            // status drops to None. AppIconUrl goes through the property and notifies; is_lock
            // does not.
            if (data == null)
            {
                is_lock = false;
                is_need_update = false;
                this.IsUsbInstall = false;
                is_multi_screen2 = false;
                this.AppIconUrl = "";
            }
            this.InstallStatus = AppInstallStatus.Status_None;
            AppsLogger.Log("End!", AppsLogger.LogLevel.LOG_ERROR);
        }

        /// <summary>
        /// Returns early when the payload, its eventType or its app_id is missing. The app_id value
        /// is not compared with AppId here.
        /// </summary>
        public void UpdateFromInstallCB(LitJson.JsonData data)
        {
            if (data == null)
            {
                AppsLogger.Log("data is empty!!!", AppsLogger.LogLevel.LOG_ERROR);
                return;
            }
            if (data["eventType"] == null)
            {
                AppsLogger.Log("eventType is empty!!!", AppsLogger.LogLevel.LOG_ERROR);
                return;
            }
            if (data["app_id"] == null)
            {
                AppsLogger.Log("app_id is empty!!!", AppsLogger.LogLevel.LOG_ERROR);
                return;
            }
            string eventType = (string)data["eventType"];
            switch (eventType)
            {
                case "EVENT_DOWNLOAD_PROGRESS":
                    //If finished notification will be notified by below
                    AppsLogger.I(data.ToString());
                    // Takes the percentage from the payload's "progress" value, cast to int.
                    InstallProgress = (int)data["progress"];
                    InstallStatus = AppInstallStatus.Status_Installing;
                    GetAppIconWhileInstallFromServer();
                    break;
                case "EVENT_DOWNLOAD_SUCCESS":
                    //If finished notification will be notified by below
                    AppsLogger.I(data.ToString());
                    // A finished download still counts as Installing; only EVENT_INSTALL_SUCCESS
                    // marks the app installed.
                    InstallProgress = 100;
                    InstallStatus = AppInstallStatus.Status_Installing;
                    GetAppIconWhileInstallFromServer();
                    break;
                case "EVENT_INSTALL_PROGRESS":
                    // Progress is pinned at 100 before the icon check, so the 50% threshold in
                    // GetAppIconWhileInstallFromServer is always met here.
                    InstallProgress = 100;
                    //If finished notification will be notified by below
                    GetAppIconWhileInstallFromServer();
                    InstallStatus = AppInstallStatus.Status_Installing;
                    break;
                case "EVENT_INSTALL_SUCCESS":
                    if (data != null)
                        AppsLogger.Log(data, AppsLogger.LogLevel.LOG_ERROR);
                    // Clears progress before the flags are refreshed. Listeners see progress -1
                    // before the status becomes Installed.
                    InstallProgress = -1;
                    //First get app data from WAS. This app model instance muste be a installed app model
                    if (BetaTestDataManager.Instance.IsBuiltInApp(AppId))
                    {
                        string native_app_package_name = BetaTestDataManager.Instance.GetNativeAppPackageName(AppId);
                       
                        UpdateInstalledFlags(WasWrapper.GetPackageInfo(native_app_package_name));
                    }
                    else
                    {
                        UpdateInstalledFlags(WasWrapper.GetAppInfo(AppId)); 
                    }
                    this.InstallStatus = AppInstallStatus.Status_Installed;
                   
                    break;
                // All four events reset the model from WAS. If the app is still present, Reset
                // leaves it Installed.
                case "EVENT_DOWNLOAD_FAILED":
                case "EVENT_INSTALL_FAILED":
                case "EVENT_DOWNLOAD_CANCELED":
                case "EVENT_UNINSTALL_SUCCESS":
                    if (data != null)
                        AppsLogger.Log(data, AppsLogger.LogLevel.LOG_ERROR);
                    Reset();
                    break;
                // Other event types are ignored.
                default:
                    break;
            }
        }

        /// <summary>
        /// Fetches a download icon only at 50% progress or more and only while no icon is set.
        /// Progress 30 does nothing. Progress 60 with an empty URL fetches once, and later calls
        /// skip if that fetch returned a non-empty URL.
        /// </summary>
        private void GetAppIconWhileInstallFromServer()
        {
            AppsLogger.Log("AppId = " + AppId + ",appIconUrl = " + appIconUrl, AppsLogger.LogLevel.LOG_ERROR);
            if (installProgress >= 50 && string.IsNullOrEmpty(appIconUrl))
            {
                this.AppIconUrl = CommonFunctions.GetDownloadAppIconWhileInstallFromServer(AppId);
                AppsLogger.Log("AppIconUrl = " + this.AppIconUrl, AppsLogger.LogLevel.LOG_ERROR);
            }
        }

        /// <summary>
        /// Ignores null data. For apps that are not built in, it also ignores data whose app_id
        /// differs from AppId; built-in apps skip that check because their data is package info.
        /// IsLock and AppIconUrl go through their properties and may notify; the other fields
        /// change silently.
        /// </summary>
        private void UpdateInstalledFlags(LitJson.JsonData data)
        {
            AppsLogger.Log(" this.AppId = " + AppId, AppsLogger.LogLevel.LOG_ERROR);
            if (data == null || (!BetaTestDataManager.Instance.IsBuiltInApp(AppId) && this.AppId != data["app_id"].ToString()))
            {
                AppsLogger.Log("wrong appid!", AppsLogger.LogLevel.LOG_ERROR);
                return;
            }
            app_title = data["app_title"].ToString();
            app_featured = (int)data["app_featured"];
            app_installed_path = data["app_installed_path"].ToString();
            app_size = data["app_size"].ToString();
            app_tizen_id = data["app_tizen_id"].ToString();
            IsLock = bool.Parse(data["is_lock"].ToString());
            LimitedAge = data["app_age_limit"].ToString();
            is_multi_screen2 = bool.Parse(data["is_multi_screen2"].ToString());
            is_need_update = bool.Parse(data["is_need_update"].ToString());
            is_removable = bool.Parse(data["is_removable"].ToString());
            is_hidden = bool.Parse(data["is_hidden"].ToString());
            installed_source_type = (int)data["installed_source_type"];
            AppsLogger.Log("5", AppsLogger.LogLevel.LOG_ERROR);
            IsReinstall = false;
            if (BetaTestDataManager.Instance.IsBuiltInApp(AppId))
            {
                // Built-in apps take their icon straight from the package's "iconPath".
                AppIconUrl = data["iconPath"].ToString();
            }
            else
            {
                AppIconUrl = CommonFunctions.GetDownloadAppThumbnail(data);
            }
            AppsLogger.Log("this.AppId = " + AppId + ", this.AppIconUrl = " + AppIconUrl, AppsLogger.LogLevel.LOG_ERROR);
            // IsUsbInstall is true exactly when the installed path contains that substring.
            if (app_installed_path.IndexOf("/opt/media") > -1)
            {
                IsUsbInstall = true;
            }
            else
            {
                IsUsbInstall = false;
            }
            // The null-conditional leaves the category null, rather than throwing, when that value
            // is null.
            app_widget_category = data["app_widget_category"]?.ToString();
            AppsLogger.Log("UpdateInstalledFlags end!", AppsLogger.LogLevel.LOG_ERROR);
        }
    }
}
