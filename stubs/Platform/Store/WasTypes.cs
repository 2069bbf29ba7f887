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

    public static partial class AppLaunch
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
