// Stand-in for the TV's store install service, WAS (Tizen.TV.DownloadableApplications: AppDB, AppLaunch,
// AppManager, DownloadableApp ...). Its records of store apps come from the device file's "wasApps" section,
// keyed by store id, each field named as DownloadableApp's property ({"3201": {"Title": "Game",
// "InstallState": 3, "IsNeedLogin": true, ...}}). A launch is printed (`launch <id> <operation> ...`) and
// reported ToBeLaunch then Launched (Failed for an id with no record); an update runs on the host loop and
// reports its progress to the caller's handler.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Platform;
using Tizen.Applications;

namespace Tizen.TV.DownloadableApplications
{
    public enum APPFeature
    {
        ALL,
        All,
        DOWNLOADABLE_APP,
        Installed,
        QUAVILOR_OFFICIAL,
    }

    public enum APPViewMode
    {
        AppListViewMode,
        Normal,
        SORT,
        TizenApp,
        VIEW_FEATURED,
        ViewAll,
    }

    public enum AppLock
    {
        Lock,
        Unlock,
    }

    public partial class DownloadableApp
    {
        public enum AppsPremiumGame
        {
            None,
            Gamepad,
        }

        public string StoreId { get; set; }

        public string Title { get; set; }

        public int InstallState { get; set; }

        public bool IsNeedLogin { get; set; }

        public bool IsNeedUpdate { get; set; }

        public AppsPremiumGame IsPremiumGame { get; set; }

        public string Gamepad { get; set; }

        public bool IsLocked { get; set; }

        public bool IsNeedUninstall { get; set; }

        public bool IsAgeAuth { get; set; }

        public int AgeLimit { get; set; }

        public uint Size { get; set; }

        /// <summary>The WAS record of that store id in the device file, or null.</summary>
        internal static DownloadableApp FromDevice(string storeId)
        {
            if (storeId == null || Host.Section("wasApps")[storeId] is not JObject record)
            {
                return null;
            }
            var app = record.ToObject<DownloadableApp>();
            app.StoreId = storeId;
            return app;
        }
    }

    public partial class AppDB
    {
        public DownloadableApp GetDownloadableApp(string storeId) => DownloadableApp.FromDevice(storeId);

        public List<DownloadableApp> GetAppList(APPFeature feature, APPViewMode mode) =>
            Host.Section("wasApps").Properties().Select(p => DownloadableApp.FromDevice(p.Name)).ToList();

        /// <summary>The store id of the app with that run title (its Title), left unchanged where none has it.</summary>
        public int GetStoreIdByRuntitle(string runTitle, ref string storeId)
        {
            string found = GetAppList(APPFeature.All, APPViewMode.ViewAll).FirstOrDefault(a => a.Title == runTitle)?.StoreId;
            if (found == null)
            {
                return -1;
            }
            storeId = found;
            return 0;
        }

        public int SetAppLock(string storeId, AppLock appLock)
        {
            if (Host.Section("wasApps")[storeId] is not JObject record)
            {
                return -1;
            }
            record["IsLocked"] = appLock == AppLock.Lock;
            return 0;
        }
    }

    public partial class AppLaunch
    {
        public enum LanchedState
        {
            ToBeLaunch,
            Launched,
            RequestResume,
            ResumeFailed,
            Showed,
            Failed,
        }

        public partial class LaunchStatusChangedEventArgs : EventArgs
        {
            public string StoreId { get; set; }

            public LanchedState State { get; set; }
        }

        public delegate void LaunchStatusChangedEventHandler(LaunchStatusChangedEventArgs args);

        public static event LaunchStatusChangedEventHandler LaunchStatusChanged;

        public int SendLaunchRequest(AppControl appControl)
        {
            Host.PrintLaunch(appControl.ApplicationId, appControl.Operation, appControl.ExtraData.Pairs());
            if (DownloadableApp.FromDevice(appControl.ApplicationId) == null)
            {
                LaunchStatusChanged?.Invoke(new LaunchStatusChangedEventArgs { StoreId = appControl.ApplicationId, State = LanchedState.Failed });
                return -1;
            }
            LaunchStatusChanged?.Invoke(new LaunchStatusChangedEventArgs { StoreId = appControl.ApplicationId, State = LanchedState.ToBeLaunch });
            LaunchStatusChanged?.Invoke(new LaunchStatusChangedEventArgs { StoreId = appControl.ApplicationId, State = LanchedState.Launched });
            return 0;
        }
    }

    public partial class InstallControl
    {
        public InstallControl(string storeId)
        {
            StoreId = storeId;
        }

        public string StoreId { get; }
    }

    public partial class InstallingApp
    {
        public string Id { get; set; }
    }

    public partial class AppManager
    {
        public enum CallBackEventType
        {
            EVENT_INSTALL_CANCELED,
            EVENT_INSTALL_CANCELED_DOWNLOAD,
            EVENT_INSTALL_CANCELING,
            EVENT_INSTALL_COMPLETED,
            EVENT_INSTALL_FAILED,
            EVENT_INSTALL_PROGRESS,
            EVENT_INSTALL_REMOVED,
            EVENT_INSTALL_REMOVING,
            EVENT_INSTALL_START,
            EVENT_SYNC_COMPLETED,
            EVENT_SYNC_FAILED,
            EVENT_SYNC_NO_ACTION,
            EVENT_SYNC_REMOVED,
            EVENT_SYNC_REMOVING,
            EVENT_SYNC_START,
            TYPE_MONITOR_CANCEL_COMPLETE,
            TYPE_MONITOR_DOWNLOAD_PROGRESS,
            TYPE_MONITOR_GETSIZE_READY,
            TYPE_MONITOR_INSTAIL_CREATE,
            TYPE_MONITOR_INSTAIL_PROGRESS,
            TYPE_MONITOR_PAUSE_STATE,
            TYPE_MONITOR_UPDATE_COMPLETE,
            TYPE_MONITOR_UPDATE_CREATE,
            TYPE_MONITOR_UPDATE_CREATE_LOAD,
            TYPE_MONITOR_UPDATE_ERROR,
            WAS_EVENT_DOWNLOAD_PROGRESS,
            WAS_EVENT_INFO_READY,
            WAS_EVENT_INSTALLED_FAILED_TIMEOUT,
            WAS_EVENT_INSTALL_CANCEL,
            WAS_EVENT_INSTALL_FAIL,
            WAS_EVENT_INSTALL_FAIL_BROKEN_DOWNLOAD,
            WAS_EVENT_INSTALL_FAIL_UNKNOWN,
            WAS_EVENT_INSTALL_PROGRESS,
            WAS_EVENT_INSTALL_START,
            WAS_EVENT_INSTALL_SUCCESS,
            WAS_EVENT_QES_DOWNLOAD_NOT_STARTED,
            WAS_EVENT_UNINSTALL_CANCEL,
            WAS_EVENT_UNINSTALL_FAIL,
            WAS_EVENT_UNINSTALL_START,
            WAS_EVENT_UNINSTALL_SUCCESS,
        }

        public enum ErrorCodeEnum
        {
            ERROR_NONE = 0,
            ERROR_FAIL = -1,
        }

        public delegate void InstallEventHandler(string storeId, CallBackEventType type, int progress, ErrorCodeEnum errorCode, IntPtr userData);

        private static readonly List<string> installing = new List<string>();

        static AppManager()
        {
            Host.ResetHooks += () => installing.Clear();
        }

        public List<InstallingApp> GetInstallingApps() => installing.Select(id => new InstallingApp { Id = id }).ToList();

        /// <summary>Updates the app on the host loop: created, downloaded, complete; the record then needs no update.</summary>
        public int Update(InstallControl control, InstallEventHandler callback)
        {
            string id = control.StoreId;
            if (DownloadableApp.FromDevice(id) == null)
            {
                return -1;
            }
            installing.Add(id);
            Host.Post(() =>
            {
                callback?.Invoke(id, CallBackEventType.TYPE_MONITOR_UPDATE_CREATE, 0, ErrorCodeEnum.ERROR_NONE, IntPtr.Zero);
                callback?.Invoke(id, CallBackEventType.TYPE_MONITOR_DOWNLOAD_PROGRESS, 100, ErrorCodeEnum.ERROR_NONE, IntPtr.Zero);
                installing.Remove(id);
                Host.Section("wasApps")[id]["IsNeedUpdate"] = false;
                callback?.Invoke(id, CallBackEventType.TYPE_MONITOR_UPDATE_COMPLETE, 100, ErrorCodeEnum.ERROR_NONE, IntPtr.Zero);
            });
            return 0;
        }

        public int CancelDownload(InstallControl control, InstallEventHandler callback)
        {
            if (!installing.Remove(control.StoreId))
            {
                return -1;
            }
            Host.Post(() => callback?.Invoke(control.StoreId, CallBackEventType.TYPE_MONITOR_CANCEL_COMPLETE, 0, ErrorCodeEnum.ERROR_NONE, IntPtr.Zero));
            return 0;
        }
    }
}

namespace Tizen.TV.DownloadableApplications.ComSS
{
    /// <summary>The device's server configuration: its properties come from the device file's "comss" section.</summary>
    public partial class ComSSAPI
    {
        public string GetGPMUrlConfigProperties(string key) => (string)Host.Section("comss")[key] ?? "";
    }
}
