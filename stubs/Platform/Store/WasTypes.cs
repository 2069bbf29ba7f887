// Stand-in for the TV's installed-apps service "WAS" (Tizen.TV.DownloadableApplications): the apps come from the
// device file's "apps" section; installs and removals report through the handlers the caller gives.
using System;
using System.Collections.Generic;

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
            WAS_ERROR_NONE,
            WAS_ERROR_NOT_FOUND,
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



        public partial class AutoUpdateResultEventArgs : EventArgs
        {
            public AutoUpdateResult Result { get; set; }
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
