// Stand-in for more of the TV's store install service, WAS (Tizen.TV.DownloadableApplications): launching a store
// app and updating one. A launch is printed (`launch <id> <operation> ...`) and reported ToBeLaunch then Launched,
// or RequestResume then Showed for an app already running (Failed for an id that WAS does not have); an update runs
// on the host loop, reports its progress to the caller's handler and leaves the app needing no update.
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Platform;
using Tizen.Applications;

namespace Tizen.TV.DownloadableApplications
{
    public partial class AppLaunch
    {
        public enum LanchedState
        {
            ToBeLaunch,
            Launched,
            RequestResume,
            ResumeFailed,
            Showed,
            Failed,
        }

        public partial class LaunchStatusChangedEventArgs : EventArgs
        {
            public string StoreId { get; set; }

            public LanchedState State { get; set; }
        }

        public delegate void LaunchStatusChangedEventHandler(LaunchStatusChangedEventArgs args);

        public static event LaunchStatusChangedEventHandler LaunchStatusChanged;

        private static readonly HashSet<string> running = Running();

        private static HashSet<string> Running()
        {
            var set = new HashSet<string>();
            Host.ResetHooks += () => set.Clear();
            return set;
        }

        public int SendLaunchRequest(AppControl appControl)
        {
            string id = appControl.ApplicationId;
            Host.PrintLaunch(id, appControl.Operation, appControl.ExtraData.Pairs());
            var app = WasState.Find("apps", id);
            if (app == null)
            {
                LaunchStatusChanged?.Invoke(new LaunchStatusChangedEventArgs { StoreId = id, State = LanchedState.Failed });
                return -1;
            }
            // The device file may mark an app that fails to start ("LaunchFails") or to come back ("ResumeFails").
            bool resume = running.Contains(id);
            bool fails = (bool?)app[resume ? "ResumeFails" : "LaunchFails"] ?? false;
            if (!fails) running.Add(id);
            LaunchStatusChanged?.Invoke(new LaunchStatusChangedEventArgs { StoreId = id, State = resume ? LanchedState.RequestResume : LanchedState.ToBeLaunch });
            LaunchStatusChanged?.Invoke(new LaunchStatusChangedEventArgs { StoreId = id, State = resume ? (fails ? LanchedState.ResumeFailed : LanchedState.Showed) : (fails ? LanchedState.Failed : LanchedState.Launched) });
            return fails ? -1 : 0;
        }
    }

    public partial class AppManager
    {
        public void Update(InstallControl control, InstallEventHandler handler)
        {
            string id = control.Id;
            if (WasState.Find("apps", id) is not JObject app)
            {
                Host.Post(() => handler?.Invoke(id, CallBackEventType.TYPE_MONITOR_UPDATE_ERROR, 0, ErrorCodeEnum.WAS_ERROR_NOT_FOUND, IntPtr.Zero));
                return;
            }
            lock (WasState.Installing) WasState.Installing[id] = new InstallingApp { Id = id, Title = (string)app["Title"] };
            Host.Post(() =>
            {
                handler?.Invoke(id, CallBackEventType.TYPE_MONITOR_UPDATE_CREATE, 0, ErrorCodeEnum.WAS_ERROR_NONE, IntPtr.Zero);
                handler?.Invoke(id, CallBackEventType.TYPE_MONITOR_DOWNLOAD_PROGRESS, 100, ErrorCodeEnum.WAS_ERROR_NONE, IntPtr.Zero);
                lock (WasState.Installing) WasState.Installing.Remove(id);
                app["IsNeedUpdate"] = false;
                handler?.Invoke(id, CallBackEventType.TYPE_MONITOR_UPDATE_COMPLETE, 100, ErrorCodeEnum.WAS_ERROR_NONE, IntPtr.Zero);
            });
        }
    }
}
