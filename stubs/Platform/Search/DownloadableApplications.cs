// Stand-in for the TV's store app database (Tizen.TV.DownloadableApplications) as search uses it: the sync state and
// records come from the device file's "wasApps" section ({"<id>": {"AppId", "IsLocked"}}) and "wasSyncState".
using System;
using Newtonsoft.Json.Linq;
using Platform;
using Tizen.Applications;

namespace Tizen.TV.DownloadableApplications
{
    public enum WASDBSyncState
    {
        NotStarted,
        InProgress,
        Complete,
    }
}
