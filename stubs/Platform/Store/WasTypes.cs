// Stand-in for the TV's installed-apps service "WAS" (Tizen.TV.DownloadableApplications): the apps come from the
// device file's "apps" section; installs and removals report through the handlers the caller gives.
using System;
using System.Collections.Generic;

namespace Tizen.TV.DownloadableApplications
{
    public enum APPFeature
    {
        All,
    }

    public enum APPViewMode
    {
        TizenApp,
    }

    public enum WASDBSyncState
    {
        None,
        Syncing,
        Completed,
    }

    public enum AppSyncStatus
    {
        None,
        NotStarted,
        InProgress,
        Succeed,
        Error,
        NetworkError,
        STATUS_INIT,
        STATUS_APPLIST,
    }

    public partial class AppManager
    {
    }

    public partial class InstallControl
    {
        public InstallControl(string appId)
        {
            StoreId = appId;
        }

        public string StoreId { get; set; }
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

            public string url;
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
        public enum CallBackEventType
        {
            EVENT_INSTALL_START,
            EVENT_INSTALL_PROGRESS,
            EVENT_INSTALL_COMPLETED,
            EVENT_INSTALL_FAILED,
            EVENT_INSTALL_CANCELING,
            EVENT_INSTALL_CANCELED,
            EVENT_INSTALL_CANCELED_DOWNLOAD,
            EVENT_INSTALL_REMOVING,
            EVENT_INSTALL_REMOVED,
            EVENT_SYNC_START,
            EVENT_SYNC_COMPLETED,
            EVENT_SYNC_FAILED,
            EVENT_SYNC_NO_ACTION,
            EVENT_SYNC_REMOVING,
            EVENT_SYNC_REMOVED,
        }

        public enum ErrorCodeEnum
        {
            ERROR_NONE,
            ERROR_FAILED,
        }

        public enum AutoUpdateStatus
        {
            Unknown,
            On,
            Off,
        }

        public enum AutoUpdateResult
        {
            AllAppFinished,
            AllAppFailed,
        }

        public enum AppSyncStatus
        {
            None,
            NotStarted,
            InProgress,
            Succeed,
            Error,
            NetworkError,
        }

        public delegate void InstallEventHandler(string storeId, CallBackEventType type, int progress, ErrorCodeEnum errorcode, IntPtr userData);

        public partial class AutoUpdateResultEventArgs : EventArgs
        {
            public AutoUpdateResult Result { get; set; }
        }

        public partial class MgrListEventArgs : EventArgs
        {
            public int Count => AppsList.Count;
            public List<AppInterface> AppsList { get; set; } = new List<AppInterface>();
        }

        public partial class AppSyncResultEventArgs : EventArgs
        {
            public AppSyncStatus Status { get; set; }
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
