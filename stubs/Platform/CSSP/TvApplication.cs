// Stand-in for the TV's application manager extensions (Tizen.TV.Application), window embedding
// (ApplicationManager.AttachWindow). The focused app is the
// device file's "focusedApp" (this app where there is none); pids are this process's. The host loop's
// `appstate PID STATE` (STATE an AppStateChangeEvent name) tells that another app's state changed.
using System;
using Newtonsoft.Json.Linq;
using Platform;

namespace Tizen.TV.Application
{
    public enum AppStateChangeEvent
    {
        OnForeground,
        OnBackground,
        OnVisible,
        OnInvisible,
    }

    public partial class AppStateChangeEventArgs : EventArgs
    {
        public int Pid { get; set; }

        public AppStateChangeEvent State { get; set; }
    }

    public static partial class AppManagerExtension
    {
        static AppManagerExtension()
        {
            Host.Commands["appstate"] = words =>
                appStateChanged?.Invoke(null, new AppStateChangeEventArgs { Pid = int.Parse(words[0]), State = Enum.Parse<AppStateChangeEvent>(words[1]) });
        }

        public static event EventHandler<AppStateChangeEventArgs> appStateChanged;

        public static int GetLastCallerPid(int pid) => (int?)Host.Device["callerPid"] ?? 0;

        public static void SetProcessGroup(int ownerPid, int childPid) => Host.Log("I", "APPMGR", "process group " + ownerPid + " " + childPid);

        public static string GetFocusedAppId() => (string)Host.Device["focusedApp"] ?? Tizen.Applications.Application.Current?.ApplicationInfo?.ApplicationId ?? "";
    }

    public enum Priority
    {
        Level0,
        Level1,
    }

    public static partial class AppContextExtension
    {
        public static void SetPriority(Priority priority) => Host.Log("I", "APPMGR", "priority " + priority);
    }

}

namespace Tizen.Applications
{
    public static partial class ApplicationManager
    {
        /// <summary>Embeds the child app's window in the parent's; the window stays this program's.</summary>
        public static void AttachWindow(string parentAppId, string childAppId) => Host.Log("I", "APPMGR", "attach " + childAppId + " to " + parentAppId);

        public static void DetachWindow(string childAppId) => Host.Log("I", "APPMGR", "detach " + childAppId);
    }
}
