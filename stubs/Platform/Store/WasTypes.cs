// More of the stand-in for the TV's installed-apps service "WAS" (Tizen.TV.DownloadableApplications) that the store
// uses: auto update, multi-uninstall, ratings and storage need, on the state of stubs/Platform/AppsCommon's WAS.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Platform;

namespace Tizen.TV.DownloadableApplications
{




    public partial class AppManager
    {
    }


    public partial class AppDB
    {
    }

    public partial class AppLaunch
    {
    }
}

namespace Tizen.TV.Service.CoBA.Common
{
    public enum FSDLResult
    {
        Success,
        Exist,
        Fail,
    }

    public partial class FSDownloadManager
    {
        public partial class FSUrl
        {
            public FSUrl(string url, string key)
            {
                this.url = url;
                this.key = key;
            }

            public string key;

            public override string ToString() => url;
        }
    }

    public partial interface IFSGlobalHandler
    {
        void OnDownloadComponet(FSDownloadManager.FSUrl url, FSDLResult result);
        void OnRemove(string url);
    }
}

namespace Tizen.TV.Service.CoBA { internal static class StoreNamespaceMarker { } }
namespace Tizen.TV.Service.CommonStore.FLUX { internal static class StoreNamespaceMarker { } }

namespace Tizen.TV.DownloadableApplications
{
    public partial class AppManager
    {
        /// <summary>
        /// The service's install events. The store names them by their older names: EVENT_INSTALL_* for the
        /// download, EVENT_SYNC_COMPLETED for the installed app; the launch plug-in names an update's by its
        /// monitor names (TYPE_MONITOR_UPDATE_*); those have the values of the WAS_EVENT_* ones.
        /// </summary>
        public enum CallBackEventType
        {
            EVENT_INSTALL_COMPLETED,
            EVENT_INSTALL_CANCELED_DOWNLOAD,
            EVENT_INSTALL_CANCELING,
            EVENT_SYNC_FAILED,
            EVENT_SYNC_NO_ACTION,
            EVENT_SYNC_REMOVED,
            EVENT_SYNC_REMOVING,
            EVENT_SYNC_START,
            TYPE_MONITOR_CANCEL_COMPLETE,
            TYPE_MONITOR_GETSIZE_READY,
            TYPE_MONITOR_INSTAIL_CREATE,
            TYPE_MONITOR_INSTAIL_PROGRESS,
            TYPE_MONITOR_PAUSE_STATE,
            TYPE_MONITOR_UPDATE_CREATE_LOAD,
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
            EVENT_INSTALL_CANCELED = WAS_EVENT_INSTALL_CANCEL,
            EVENT_SYNC_COMPLETED = WAS_EVENT_INSTALL_SUCCESS,
            EVENT_INSTALL_FAILED = WAS_EVENT_INSTALL_FAIL,
            EVENT_INSTALL_PROGRESS = WAS_EVENT_INSTALL_PROGRESS,
            EVENT_INSTALL_REMOVED = WAS_EVENT_UNINSTALL_SUCCESS,
            EVENT_INSTALL_REMOVING = WAS_EVENT_UNINSTALL_START,
            EVENT_INSTALL_START = WAS_EVENT_INSTALL_START,
            TYPE_MONITOR_UPDATE_CREATE = WAS_EVENT_INSTALL_START,
            TYPE_MONITOR_DOWNLOAD_PROGRESS = WAS_EVENT_INSTALL_PROGRESS,
            TYPE_MONITOR_UPDATE_COMPLETE = WAS_EVENT_INSTALL_SUCCESS,
            TYPE_MONITOR_UPDATE_ERROR = WAS_EVENT_INSTALL_FAIL,
        }

        public enum ErrorCodeEnum
        {
            WAS_ERROR_NONE,
            WAS_ERROR_NOT_FOUND,
        }

        /// <summary>Where the last auto-update round stands: not run, running, complete, failed, failed for lack of room.</summary>
        public enum AutoUpdateStatus
        {
            Unknown = -1,
            Init = 0,
            Start = 1,
            Complete = 2,
            FailedOther = 3,
            FailedMemoryFull = 4,
        }

        public enum AutoUpdateResult
        {
            AllAppFinished,
            AllAppFailed,
        }



        public partial class AutoUpdateResultEventArgs : EventArgs
        {
            public AutoUpdateResult Result { get; set; }
        }


        public partial class AppSyncResultEventArgs : EventArgs
        {
            public AppSyncStatus Status { get; set; }
        }

        public enum NeedMemoryType
        {
            Install = 0,
            AutoUpdate = 1,
        }

        public partial class DeviceNeedMemory
        {
            public string DevicePath { get; set; }

            public long NeedMemory { get; set; }
        }

        public event EventHandler<AutoUpdateResultEventArgs> AutoUpdateResultNotify;

        public event EventHandler<MgrListEventArgs> AutoUpdateListNotify;

        private static readonly Queue<string> multiUninstall = new Queue<string>();

        /// <summary>
        /// One auto-update round: the installed apps that need an update are announced, then updated one by one on
        /// the host loop; the round ends AllAppFinished (status Complete).
        /// </summary>
        public void MonitorAppAutoUpdate(IntPtr userData)
        {
            var apps = WasState.Apps.Where(a => a.IsNeedUpdate).ToList();
            WasState.Set("autoUpdateStatus", AutoUpdateStatus.Start.ToString());
            AutoUpdateListNotify?.Invoke(this, new MgrListEventArgs
            {
                AppsList = apps.Select(a => new SyncApp { StoreId = a.StoreId, Title = a.Title, State = (int)AppInterface.AppState.Updateable }).ToList(),
            });
            foreach (DownloadableApp app in apps)
            {
                Update(new InstallControl(app.StoreId), null);
            }
            Host.Post(() =>
            {
                WasState.Set("autoUpdateStatus", AutoUpdateStatus.Complete.ToString());
                AutoUpdateResultNotify?.Invoke(this, new AutoUpdateResultEventArgs { Result = AutoUpdateResult.AllAppFinished });
            });
        }

        public void GetAppAutoUpdateStatus(out AutoUpdateStatus status)
        {
            status = Enum.TryParse(WasState.Value("autoUpdateStatus"), out AutoUpdateStatus value) ? value : AutoUpdateStatus.Init;
        }

        /// <summary>The storage devices short of room for that operation: the device file's was.needMemory list.</summary>
        public void GetDeviceNeedMemoryForOperation(NeedMemoryType type, ref List<DeviceNeedMemory> list, ref int count)
        {
            list = WasState.Array("needMemory").Select(d => d.ToObject<DeviceNeedMemory>()).ToList();
            count = list.Count;
        }

        /// <summary>Uninstalls the apps one after another, then moves memory/was/app_change on; a cancel stops those not yet begun.</summary>
        public void MultiUninstall(string[] storeIds, int count, InstallEventHandler handler, IntPtr userData)
        {
            foreach (string id in storeIds.Take(count))
            {
                multiUninstall.Enqueue(id);
            }
            NextUninstall(handler);
        }

        public void CancelMultiUninstall(InstallEventHandler handler, IntPtr userData)
        {
            while (multiUninstall.Count > 0)
            {
                string id = multiUninstall.Dequeue();
                Host.Post(() => handler?.Invoke(id, CallBackEventType.WAS_EVENT_UNINSTALL_CANCEL, 0, ErrorCodeEnum.WAS_ERROR_NONE, IntPtr.Zero));
            }
        }

        private void NextUninstall(InstallEventHandler handler)
        {
            Host.Post(() =>
            {
                if (multiUninstall.Count == 0)
                {
                    return;
                }
                string id = multiUninstall.Dequeue();
                Uninstall(new InstallControl(id), (storeId, type, progress, error, data) =>
                {
                    handler?.Invoke(storeId, type, progress, error, data);
                    if (type != CallBackEventType.WAS_EVENT_UNINSTALL_START)
                    {
                        if (multiUninstall.Count == 0)
                        {
                            // The batch is done: WAS tells the TV that its app list changed.
                            new AppDB().SetAppChange();
                        }
                        NextUninstall(handler);
                    }
                });
            });
        }
    }

    /// <summary>WAS's error for an app it does not hold.</summary>
    public partial class DownLoadableAppException : Exception
    {
        public DownLoadableAppException(string message) : base(message) { }
    }

    public partial class AppDB
    {
        /// <summary>The user's rating of the app (its record's Rating), 0 where there is none.</summary>
        public void GetAppRating(string storeId, out int rating)
        {
            rating = (int?)WasState.Find("apps", storeId)?["Rating"] ?? 0;
        }

        public void SetAppRating(string storeId, int rating)
        {
            if (WasState.Find("apps", storeId) is JObject app)
            {
                app["Rating"] = rating;
            }
        }
    }

    public partial class AppInterface
    {
        public enum AppState
        {
            Installed,
            Updateable,
            UpdateFailed,
        }

        public string StoreId { get; set; }
        public int State { get; set; }
        public bool IsHiddenInstall { get; set; }
        public int IsDisplay { get; set; } = 1;
    }
}

namespace Tizen.TV.DownloadableApplications.ComSS
{
    public partial class ComSSAPI
    {
    }
}

namespace Tizen.TV.Service.CoBA.Common
{
    public static partial class FSDataUtils
    {
    }
}
