// Stand-in for Tizen.TV.DownloadableApplications, the TV's downloadable-app service (WAS): the app database and
// the install service. Its state lives in memory, loaded from the device file's "was" section: "apps" (installed
// apps, by DownloadableApp's property names), "catalog" (apps that an install request can fetch), "syncList"
// (the apps an app sync brings), "syncStatus", "dbSyncState", "emanualId", "runtitles" ({runtitle: storeId}) and
// "installing" (installs that another app started and that are still running, by InstallingApp's property names).
// Install and uninstall requests change that state on the host loop, set the vconf keys that WAS sets
// (memory/was/app_install, memory/was/app_uninstall) and call the request's event handler and the monitors of the
// app. An install runs in the loop's virtual time: a fifth more every 20 ms, then the app is installed.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Platform;
using Tizen.Applications;

namespace Tizen.TV.DownloadableApplications
{
    /// <summary>
    /// Keeps the app service's state as JSON in the device file's "was" section, which WasState
    /// reads and writes for both AppDB and AppManager; running installs sit in a separate
    /// dictionary that is filled once from "installing" and cleared on host reset. AppDB queries
    /// return DownloadableApp copies, so changes only stick through SetAppLock or the install
    /// paths, which edit the JSON itself. StartInstall registers the install and its timer stops
    /// when that registration is gone (a cancel), fails on the first tick for an id with no entry,
    /// and on success clones the entry into "apps" with InstallState 3, replacing any older copy.
    /// Notify calls the handler, then the id's monitor unless it is the same delegate, and AppSync
    /// chains each install's completion to the next.
    /// </summary>
    public enum APPFeature
    {
        ALL = 0,
        All = ALL,
        DOWNLOADABLE_APP = 1,
        Installed = 2,
        QUAVILOR_OFFICIAL = 3,
    }

    public enum APPViewMode
    {
        VIEW_FEATURED = 0,
        AppListViewMode = 1,
        TizenApp = 2,
        Normal = 3,
        SORT = 4,
        ViewAll = 5,
    }

    public enum WASDBSyncState
    {
        NONE,
        DONE,
        Complete = DONE,
        Completed = DONE,
        ERROR,
        Unknown,
    }

    public enum AppLock
    {
        UNLOCK = 0,
        Unlock = UNLOCK,
        LOCK = 1,
        Lock = LOCK,
    }



    public partial class DownloadableApp
    {
        public enum AppsFeature { NONE = 0, DOWNLOADABLE = 1, PRELOADED = 2 }

        public enum AppsType { WEB, NATIVE, FLASH }

        public enum AppsPremiumGame { NONE, PREMIUM, Gamepad }

        public string StoreId { get; set; }
        public string Title { get; set; }
        public string InstalledPath { get; set; }
        public string IconPath { get; set; }
        public string AppsPanelIconPath { get; set; }
        public string Version { get; set; }
        public string InstallDate { get; set; }
        public string AppId { get; set; }
        public string PackageName { get; set; }
        public string WidgetCategory { get; set; }
        public string Runtitle { get; set; }
        public string Type { get; set; }
        public string FirstscreenIconPath { get; set; }
        public string Category { get; set; }
        public uint Size { get; set; }
        public uint UseCount { get; set; }
        public int AppIndex { get; set; }
        public AppsFeature Featured { get; set; } = AppsFeature.DOWNLOADABLE;
        public AppsType AppType { get; set; }
        public int InstallState { get; set; }
        public bool IsHidden { get; set; }
        public bool IsSupportVoice { get; set; }
        public bool IsSupportGesture { get; set; }
        public bool IsNetwork { get; set; }
        public bool IsRemovable { get; set; } = true;
        public bool IsDisplay { get; set; } = true;
        public bool IsLocked { get; set; }
        public AppsPremiumGame IsPremiumGame { get; set; }
        public bool IsNeedLogin { get; set; }
        public bool IsNeedUpdate { get; set; }
        public int InstalledSourceType { get; set; }
        public bool IsUpdated { get; set; }
        public bool IsTicker { get; set; }
        public bool IsMultiScreen2 { get; set; }
        public bool IsMultiTasking { get; set; }
        public bool IsUSBApp { get; set; }
        public bool IsAgeAuth { get; set; }
        public int AgeLimit { get; set; }
        public string Gamepad { get; set; }
        public bool IsNeedUninstall { get; set; }
        public bool IsBuiltIn { get; set; }
        public string TargetGroupTag { get; set; } = "";
        public string TargetGroupType { get; set; } = "";
    }

    public partial class InstallingApp
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public bool IsHiddenInstall { get; set; }
    }

    public partial class InstallControl
    {
        public InstallControl(string id)
        {
            Id = id;
        }

        public string Id { get; set; }

        public string StoreId { get => Id; set => Id = value; }

        public bool IsForced { get; set; }
    }

    public partial class AppLaunch
    {
    }

    /// <summary>The service's state, shared by AppDB and AppManager.</summary>
    internal static class WasState
    {
        private static JObject Section => Host.Section("was");

        internal static JArray Array(string name)
        {
            if (Section[name] is not JArray array)
            {
                array = new JArray();
                Section[name] = array;
            }
            return array;
        }

        internal static string Value(string name) => Section[name]?.ToString();

        internal static void Set(string name, string value) => Section[name] = value;

        internal static List<DownloadableApp> Apps => Array("apps").Select(a => a.ToObject<DownloadableApp>()).ToList();

        internal static JToken Find(string array, string storeId) => Array(array).FirstOrDefault(a => (string)a["StoreId"] == storeId);

        private static readonly Dictionary<string, InstallingApp> installing = new Dictionary<string, InstallingApp>();
        private static bool seeded;

        /// <summary>The installs running now, at first those that the device file lists.</summary>
        internal static Dictionary<string, InstallingApp> Installing
        {
            get
            {
                lock (installing)
                {
                    if (!seeded)
                    {
                        seeded = true;
                        foreach (JToken app in Array("installing")) installing[(string)app["Id"]] = app.ToObject<InstallingApp>();
                    }
                }
                return installing;
            }
        }

        static WasState()
        {
            Host.ResetHooks += () =>
            {
                lock (installing)
                {
                    installing.Clear();
                    seeded = false;
                }
            };
        }
    }

    public partial class AppDB
    {
        public List<DownloadableApp> GetAppList(APPFeature feature, APPViewMode viewMode)
        {
            return WasState.Apps.Where(a => !a.IsBuiltIn && (feature == APPFeature.ALL || a.Featured != DownloadableApp.AppsFeature.PRELOADED)).ToList();
        }

        /// <summary>The installed app with that store id; an id with none throws DownLoadableAppException, as WAS does.</summary>
        public DownloadableApp GetDownloadableApp(string storeId)
        {
            return WasState.Apps.FirstOrDefault(a => a.StoreId == storeId) ?? throw new DownLoadableAppException("no installed app " + storeId);
        }

        public string GetDownloadableAppJson(string storeId)
        {
            var info = new JArray();
            DownloadableApp app = WasState.Apps.FirstOrDefault(a => a.StoreId == storeId);
            if (app != null)
            {
                info.Add(new JObject { ["app_id"] = app.StoreId, ["title"] = app.Title, ["app_category"] = app.Category ?? "" });
            }
            return new JObject { ["app_info"] = info }.ToString();
        }

        /// <summary>The most used apps first.</summary>
        public List<DownloadableApp> GetRecentlyUsedAppList(int count)
        {
            return WasState.Apps.Where(a => !a.IsBuiltIn).OrderByDescending(a => a.UseCount).Take(count).ToList();
        }

        public void GetDBSyncStatus(out WASDBSyncState state)
        {
            state = Enum.TryParse(WasState.Value("dbSyncState"), out WASDBSyncState value) ? value : WASDBSyncState.DONE;
        }

        public void GetEmanualId(out string id)
        {
            id = WasState.Value("emanualId");
        }

        public void GetStoreIdByRuntitle(string runtitle, out string storeId)
        {
            storeId = Host.Section("was")["runtitles"]?[runtitle]?.ToString() ?? "";
        }

        public void SetAppLock(string storeId, AppLock appLock)
        {
            if (WasState.Find("apps", storeId) is JObject app)
            {
                app["IsLocked"] = appLock == AppLock.LOCK;
            }
        }

        /// <summary>
        /// The app lists as WAS's JSON: the downloadable apps, or with built_in_app the built-in test apps.
        /// </summary>
        public string GetAppListJson(AppControl request)
        {
            bool builtIn = request.ExtraData.TryGet("built_in_app", out string value) && value == "true";
            var list = new JArray();
            foreach (DownloadableApp app in WasState.Apps.Where(a => a.IsBuiltIn == builtIn))
            {
                list.Add(new JObject
                {
                    ["app_id"] = app.StoreId, ["title"] = app.Title, ["version"] = app.Version ?? "", ["icon_path"] = app.IconPath ?? "",
                    ["app_category"] = app.Category ?? "", ["installed_path"] = app.InstalledPath ?? "", ["installState"] = app.InstallState,
                    ["tizen_id"] = app.AppId ?? "", ["package_name"] = app.PackageName ?? "", ["runtitle"] = app.Runtitle ?? "",
                    ["type"] = app.Type ?? "", ["app_type"] = app.AppType.ToString(), ["size"] = app.Size, ["use_count"] = app.UseCount,
                    ["index"] = app.AppIndex, ["featured"] = (int)app.Featured, ["is_hidden"] = app.IsHidden, ["is_removable"] = app.IsRemovable,
                    ["is_display"] = app.IsDisplay, ["is_lock"] = app.IsLocked, ["is_need_update"] = app.IsNeedUpdate,
                    ["is_multi_screen2"] = app.IsMultiScreen2, ["is_usb_app"] = app.IsUSBApp, ["app_age_limit"] = app.AgeLimit == 0 ? "" : app.AgeLimit.ToString(),
                    ["category"] = app.WidgetCategory ?? "", ["target_group_tag"] = app.TargetGroupTag, ["target_group_type"] = app.TargetGroupType,
                });
            }
            return new JObject { ["app_list"] = list }.ToString();
        }

        /// <summary>Tells the TV that the app list changed: memory/was/app_change moves on.</summary>
        public void SetAppChange()
        {
            Tizen.TV.System.Vconf.GetInt("memory/was/app_change", out int change);
            Tizen.TV.System.Vconf.SetInt("memory/was/app_change", change + 1);
        }
    }

    public partial class AppManager
    {
        public enum AppSyncStatus
        {
            APP_SYNC_IDLE,
            APP_SYNC_WORKING,
            Cancelled,
            Completed,
            Error,
            IDLE,
            InProgress,
            NetworkError,
            None,
            NotStarted,
            Paused,
            STATUS_APPLIST,
            STATUS_INIT,
            UNKNOWN,
            WAS_SYNC_READY_TO_UPDATE,
            WAS_SYNC_REQUIRED,
            // The store's spelling of a finished sync.
            Succeed = Completed,
        }

        public enum SyncResult
        {
            SUCCESS,
            FAIL,
            NUMBER_OF_APPS_REACHED_LIMIT,
        }

        public delegate void InstallEventHandler(string storeId, CallBackEventType type, int progress, ErrorCodeEnum errorCode, IntPtr userData);

        public delegate void SyncEventHandler(object sender, SyncResultEventArgs e);

        public delegate void SyncListEventHandler(object sender, MgrListEventArgs e);

        public partial class SyncResultEventArgs : EventArgs
        {
            public SyncResult Result { get; set; }
        }

        public partial class SyncApp
        {
            public string StoreId { get; set; }
            public string Title { get; set; }
            public string AppIcon { get; set; }
            public string AppPanelIcon { get; set; }
            public bool IsHiddenInstall { get; set; }
            public int IsDisplay { get; set; } = 1;
            public int State { get; set; } = 1;
        }

        public partial class MgrListEventArgs : EventArgs
        {
            public int Count => AppsList.Count;

            public List<SyncApp> AppsList { get; set; } = new List<SyncApp>();
        }

        public partial class DebugInfo
        {
            public string AppsDBStatus { get; set; }
            public string NetworkStatus { get; set; }
            public string HubsiteStatus { get; set; }
            public string SyncStatus { get; set; }
            public string ServerType { get; set; }
            public string Duid { get; set; }
            public string Country { get; set; }
            public string ModelId { get; set; }
            public string Mac { get; set; }
            public string FirmwareVer { get; set; }
            public string SefVer { get; set; }
            public string WPBaseline { get; set; }
            public string LocalTime { get; set; }
            public string ProductType { get; set; }
            public string CategoryType { get; set; }
            public string ChipInfo { get; set; }
            public string Lineup { get; set; }
            public string LocalSet { get; set; }
            public string WebRunTimeDataBase { get; set; }
            public string WebAppLaunchFail { get; set; }
        }

        public event SyncEventHandler SyncResultNotify;

        public event SyncListEventHandler SyncListNotify;

        private static readonly Dictionary<string, InstallEventHandler> monitors = new Dictionary<string, InstallEventHandler>();

        /// <summary>Brings the device's sync list: it is announced, its apps install one after another, then the
        /// sync completes.</summary>
        public void AppSync(IntPtr userData)
        {
            var args = new MgrListEventArgs { AppsList = WasState.Array("syncList").Select(a => a.ToObject<SyncApp>()).ToList() };
            WasState.Set("syncStatus", AppSyncStatus.APP_SYNC_WORKING.ToString());
            SyncListNotify?.Invoke(this, args);
            SyncNext(new Queue<JToken>(WasState.Array("syncList")));
        }

        private void SyncNext(Queue<JToken> apps)
        {
            if (apps.Count > 0)
            {
                JToken app = apps.Dequeue();
                StartInstall((string)app["StoreId"], null, app, () => SyncNext(apps));
                return;
            }
            WasState.Set("syncStatus", AppSyncStatus.Completed.ToString());
            SyncResultNotify?.Invoke(this, new SyncResultEventArgs { Result = SyncResult.SUCCESS });
        }

        public void GetAppSyncStatus(out AppSyncStatus status)
        {
            status = Enum.TryParse(WasState.Value("syncStatus"), out AppSyncStatus value) ? value : AppSyncStatus.Completed;
        }

        public List<InstallingApp> GetInstallingApps()
        {
            lock (WasState.Installing) return WasState.Installing.Values.ToList();
        }

        public DebugInfo GetDebugInfo()
        {
            return Host.Section("was")["debugInfo"]?.ToObject<DebugInfo>() ?? new DebugInfo();
        }

        public void MonitorInstall(InstallControl control, InstallEventHandler handler)
        {
            lock (monitors) monitors[control.Id] = handler;
        }

        public void CancelMonitorInstall(InstallControl control)
        {
            lock (monitors) monitors.Remove(control.Id);
        }

        public void Install(InstallControl control, InstallEventHandler handler)
        {
            StartInstall(control.Id, handler, WasState.Find("catalog", control.Id));
        }

        public void InstallApp(AppControl request, InstallEventHandler handler, IntPtr userData)
        {
            request.ExtraData.TryGet("id", out string id);
            StartInstall(id, handler, WasState.Find("catalog", id));
        }

        public void Uninstall(InstallControl control, InstallEventHandler handler)
        {
            StartUninstall(control.Id, handler);
        }

        public void UninstallApp(AppControl request, InstallEventHandler handler, IntPtr userData)
        {
            request.ExtraData.TryGet("id", out string id);
            StartUninstall(id, handler);
        }

        public void CancelDownload(InstallControl control, InstallEventHandler handler)
        {
            bool installing;
            lock (WasState.Installing) installing = WasState.Installing.Remove(control.Id);
            Host.Post(() => Notify(control.Id, handler, installing ? CallBackEventType.WAS_EVENT_INSTALL_CANCEL : CallBackEventType.WAS_EVENT_INSTALL_FAIL, 0));
        }

        /// <summary>
        /// The app (its catalog or sync list entry) is fetched in steps of the loop's clock and then installed; an
        /// app with no entry fails at the first step. A cancel (CancelDownload) before the end stops it. Then done runs.
        /// </summary>
        private void StartInstall(string id, InstallEventHandler handler, JToken entry, Action done = null)
        {
            var running = new InstallingApp { Id = id, Title = (string)entry?["Title"], IsHiddenInstall = (bool?)entry?["IsHiddenInstall"] ?? false };
            lock (WasState.Installing) WasState.Installing[id] = running;
            Notify(id, handler, CallBackEventType.WAS_EVENT_INSTALL_START, 0);
            int progress = 0;
            Host.AddTimer(20, () =>
            {
                lock (WasState.Installing)
                {
                    if (!WasState.Installing.TryGetValue(id, out InstallingApp now) || now != running)
                    {
                        done?.Invoke();
                        return false;
                    }
                    progress += 20;
                    if (entry == null || progress == 100)
                    {
                        WasState.Installing.Remove(id);
                    }
                }
                if (entry == null)
                {
                    Notify(id, handler, CallBackEventType.WAS_EVENT_INSTALL_FAIL, 0, ErrorCodeEnum.WAS_ERROR_NOT_FOUND);
                    done?.Invoke();
                    return false;
                }
                if (progress < 100)
                {
                    Notify(id, handler, CallBackEventType.WAS_EVENT_DOWNLOAD_PROGRESS, progress);
                    return true;
                }
                if (WasState.Find("apps", id) is JToken old)
                {
                    old.Remove();
                }
                JToken installed = entry.DeepClone();
                installed["InstallState"] = 3;
                WasState.Array("apps").Add(installed);
                Notify(id, handler, CallBackEventType.WAS_EVENT_INSTALL_PROGRESS, 100);
                Tizen.TV.System.Vconf.SetString("memory/was/app_install", id);
                Notify(id, handler, CallBackEventType.WAS_EVENT_INSTALL_SUCCESS, 100);
                done?.Invoke();
                return false;
            });
        }

        private void StartUninstall(string id, InstallEventHandler handler)
        {
            Host.Post(() =>
            {
                Notify(id, handler, CallBackEventType.WAS_EVENT_UNINSTALL_START, 0);
                if (WasState.Find("apps", id) is not JToken app)
                {
                    Notify(id, handler, CallBackEventType.WAS_EVENT_UNINSTALL_FAIL, 0, ErrorCodeEnum.WAS_ERROR_NOT_FOUND);
                    return;
                }
                app.Remove();
                Tizen.TV.System.Vconf.SetString("memory/was/app_uninstall", id);
                Notify(id, handler, CallBackEventType.WAS_EVENT_UNINSTALL_SUCCESS, 100);
            });
        }

        private static void Notify(string id, InstallEventHandler handler, CallBackEventType type, int progress, ErrorCodeEnum error = ErrorCodeEnum.WAS_ERROR_NONE)
        {
            InstallEventHandler monitor;
            lock (monitors) monitors.TryGetValue(id, out monitor);
            handler?.Invoke(id, type, progress, error, IntPtr.Zero);
            if (monitor != handler)
            {
                monitor?.Invoke(id, type, progress, error, IntPtr.Zero);
            }
        }
    }
}

namespace Tizen.TV.DownloadableApplications.ComSS
{
    /// <summary>The server's common configuration: the device file's "comss" section, by property key.</summary>
    public partial class ComSSAPI
    {
        public string GetGPMUrlConfigProperties(string key)
        {
            return Host.Section("comss")[key]?.ToString() ?? "";
        }
    }
}
