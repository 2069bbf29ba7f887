// Stand-in for the platform services' members that search calls beyond the shared ones: the store app database's
// app ids and launch service (Tizen.TV.DownloadableApplications, from the device file's "was" apps), an
// app's executable path (Tizen.Applications, the device file's "applications" section), the usage log's synchronous send
// (Tizen.TV.Logger), the account's id (Tizen.TV.Service.Sso), the trace codes, the source list's fields, the bundle's
// size, a loaded view's life cycle (SAF) and the UI type of an app.
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using Platform;
using Tizen.Applications;

namespace Tizen.TV.DownloadableApplications
{
    public partial class AppDB
    {
        /// <summary>The app id of a store app (its record's "AppId"), or "".</summary>
        public string GetAppId(string storeId) => WasState.Apps.FirstOrDefault(a => a.StoreId == storeId)?.AppId ?? "";
    }

}

namespace Tizen.Applications
{
    public partial class ApplicationInfo
    {
        /// <summary>The app's executable: preloaded apps live under /usr/apps, the others under /opt/usr/apps.</summary>
        public string ExecutablePath => (string)Host.Section("applications")[ApplicationId ?? ""]?["executablePath"] ?? "/opt/usr/apps/" + ApplicationId + "/bin/" + ApplicationId;
    }

    public partial class Bundle
    {
        public int Count => items.Count;
    }
}

namespace Tizen.TV.Logger
{
    public partial class LoggerException : Exception
    {
        public LoggerException(string message) : base(message) { }
    }

}

namespace Tizen.TV.Service.Sso
{
    public static partial class Sso
    {
        /// <summary>The signed-in account's id; "" while signed out.</summary>
        public static string GetGuid() => LoginStatus == 1 ? "guid-" + GetAccountNumber() : "";
    }
}

namespace Tizen.TV.Service.SourceList
{
    public partial class SourceItem
    {
        public int connectionState = 1;
        public string detectedName = "";
        public string editName = "";
    }

    public partial class USBData
    {
        public int deviceType;
    }
}

namespace Tizen
{
    public static partial class Tracer
    {
        public static class TRACE_CODE
        {
            public const int COMMON_TV_CANNOT_RUN = 1;
        }
    }
}

namespace Tizen.TV.Service.Flux.SAF
{
    public partial class SAFBaseView
    {
        public virtual void RenderView(object viewInfo = null) { }

        public virtual void ShowView(object viewInfo = null) => Show();

        public virtual void HideView(object viewInfo = null) => Hide();

        public virtual void PauseView(object viewInfo = null) { }

        public virtual void DestroyView(object viewInfo = null) => Dispose();

        public virtual void WinFocusChange(bool focused) { }
    }

    public static partial class AppContextExtension
    {
        /// <summary>The UI type the app set for itself (SetUIType; TV until it sets one): the running app is the only one here.</summary>
        public static UIType GetUITypeByApplicationId(string applicationId) => CurrentUIType;
    }
}
