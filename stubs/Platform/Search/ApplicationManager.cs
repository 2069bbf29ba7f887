// Stand-in for the platform's application manager (Tizen.Applications.ApplicationManager): the TV's other apps are
// not here, so an app is running where the device file's "runningApps" list names it; terminating one removes it
// from that list and prints `terminate <appid>`.
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using Platform;

namespace Tizen.Applications
{
    public static partial class ApplicationManager
    {
        private static JArray Running => Host.Device["runningApps"] as JArray ?? (JArray)(Host.Device["runningApps"] = new JArray());

        public static bool IsRunning(string applicationId) => Running.Any(t => t.ToString() == applicationId);

        public static void TerminateBackgroundApplication(ApplicationRunningContext app)
        {
            foreach (JToken token in Running.Where(t => t.ToString() == app.ApplicationId).ToList())
            {
                token.Remove();
            }
            Host.Print("terminate " + app.ApplicationId);
        }
    }

    public partial class ApplicationRunningContext : IDisposable
    {
        public enum AppState
        {
            Undefined,
            Foreground,
            Background,
            Service,
            Terminated,
        }

        public ApplicationRunningContext(string applicationId)
        {
            ApplicationId = applicationId;
        }

        public string ApplicationId { get; }

        public AppState State => ApplicationManager.IsRunning(ApplicationId) ? AppState.Background : AppState.Terminated;

        public void Dispose() { }
    }
}
