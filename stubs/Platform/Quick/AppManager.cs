// Stand-in for the TV's app manager (Tizen.Applications.ApplicationRunningContext,
// Tizen.TV.Application.AppManagerExtension) and its process boost (Tizen.TV.System.Boost): the TV's other apps are
// not here. Running apps and their state come from the device file's "runningApps" section ({"appid":
// "Foreground"}); pausing another app prints `pause <appid>`; a boost request only logs.
using System;
using Platform;

namespace Tizen.Applications
{
    public partial class ApplicationRunningContext : IDisposable
    {
        public ApplicationRunningContext(string applicationId)
        {
            string state = (string)Host.Section("runningApps")[applicationId];
            if (state == null) throw new InvalidOperationException(applicationId + " is not running");
            ApplicationId = applicationId;
            State = Enum.Parse<AppState>(state);
        }

        public string ApplicationId { get; }

        public AppState State { get; }

        public void Dispose() { }

        public enum AppState
        {
            Foreground,
            Background,
            Service,
            Terminated,
            Undefined,
        }
    }
}

namespace Tizen.TV.Application
{
    public static partial class AppManagerExtension
    {
        public static int PauseApp(string appId)
        {
            Host.Print("pause " + appId);
            return 0;
        }
    }
}

namespace Tizen.TV.System.Boost
{
    public enum BoostTypeFramework
    {
        BOOST_FWTYPE_NONE,
        BOOST_FWTYPE_UIKIT,
    }

    public enum BoostKeyEvent
    {
        BOOST_KEY_NONE,
        BOOST_KEY_PRESS,
    }

    public partial struct BoostParent
    {
        public BoostTypeFramework frameworkType;
    }

    public partial struct BoostKeyInfo
    {
        public BoostParent parent;
        public BoostKeyEvent keyEvent;
    }

    public partial class Boost
    {
        public int BoostRequestByAppId(string appId, int pid, ref BoostKeyInfo keyInfo)
        {
            Host.Log("I", "BOOST", "boost " + appId + " for " + pid);
            return 0;
        }
    }
}
