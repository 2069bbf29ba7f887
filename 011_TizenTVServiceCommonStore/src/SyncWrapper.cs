/*
 * Wraps one AppManager: Init subscribes once to its sync-list and sync-result events, and
 * StartSync asks it to run a sync. The list callback records each listed StoreId and starts
 * install monitoring for it. The result callback clears that record and raises
 * EVENT_APP_SYNC_COMPLETED. Both callbacks move their work onto the UI task scheduler before
 * touching the shared dictionary.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Tizen.TV.DownloadableApplications;
using static Tizen.TV.DownloadableApplications.AppManager;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// App sync: the install service reinstalls the apps of the signed-in account. The apps it
    /// lists are kept so that their installs are neither cancelled nor reported as failed here, and
    /// the end of a sync is raised as EVENT_APP_SYNC_COMPLETED.
    /// </summary>
    public static class SyncWrapper
    {
        private static AppManager wasAppManager = new AppManager();
        /// <summary>
        /// Used as a set: the key and the value are both the app id.
        /// </summary>
        private static readonly Dictionary<string, string> appSyncDict = new Dictionary<string, string>();
        /// <summary>
        /// Keeps Init from subscribing twice, which would make each callback run twice per event.
        /// </summary>
        private static bool bInit = false;

        public static void Init()
        {
            if (bInit)
            {
                return;
            }
            bInit = true;
            wasAppManager.SyncListNotify += AppSyncListCB;
            wasAppManager.SyncResultNotify += AppSyncResultCB;
        }

        public static void StartSync()
        {
            Init();
            try
            {
                // No user data is passed with the request.
                wasAppManager.AppSync(IntPtr.Zero);
            }
            catch (Exception e)
            {
                AppsLogger.Log("StartSync exception = " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
            }
        }

        public static AppSyncStatus GetAppSyncState()
        {
            try
            {
                // The status comes back through the out parameter; if the call throws, None is
                // returned instead.
                wasAppManager.GetAppSyncStatus(out AppSyncStatus status);
                return status;
            }
            catch (Exception e)
            {
                AppsLogger.Log("GetAppSyncState exception = " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
                return AppSyncStatus.None;
            }
        }

        /// <summary>
        /// A null id gives false here rather than reaching ContainsKey, which would throw on null.
        /// </summary>
        public static bool ValidateAppidInAppSyncList(string appID)
        {
            return appID != null && appSyncDict.ContainsKey(appID);
        }

        private static void AppSyncListCB(object sender, AppManager.MgrListEventArgs eventArgs)
        {
            // The empty task is only a way in: the body runs as its continuation on the UI
            // scheduler, not on the thread that raised the event.
            Task.Factory.StartNew(() => { }).ContinueWith((t) =>
            {
                if (eventArgs == null)
                {
                    return;
                }
                for (int i = 0; i < eventArgs.Count; ++i)
                {
                    // Ids already recorded are skipped, so listing an app again does not start a
                    // second monitor for it.
                    string appID = eventArgs.AppsList[i].StoreId;
                    if (!appSyncDict.ContainsKey(appID))
                    {
                        appSyncDict.Add(appID, appID);
                        InstallWrapper.MonitorAppInstallStatus(appID);
                    }
                }
            }, UITaskSchedulerService.Instance.GetUITaskScheduler());
        }

        private static void AppSyncResultCB(object sender, AppManager.SyncResultEventArgs eventArgs)
        {
            Task.Factory.StartNew(() => { }).ContinueWith((t) =>
            {
                AppsLogger.Log("App sync result = " + eventArgs?.Result, AppsLogger.LogLevel.LOG_ERROR);
                // Cleared on any result, success or failure, and before the event, so listeners
                // already see an empty list.
                appSyncDict.Clear();
                EventMediator.Trigger("EVENT_APP_SYNC_COMPLETED", null);
            }, UITaskSchedulerService.Instance.GetUITaskScheduler());
        }
    }
}
