/*
 * Single and batch deletes both raise EVENT_UNINSTALL_START for each app before asking WasWrapper,
 * and both route the install service's callbacks through UninstallEventNotify on the UI scheduler.
 * A removal raises EVENT_UNINSTALL_SUCCESS and updates the app model, while a failure raises
 * EVENT_UNINSTALL_FAILED. A batch keeps count of the apps still pending; when the count reaches
 * zero it clears the flag and raises EVENT_MULTI_UNINSTALL_FINISHED. TriggerEvent sends each app
 * event twice, under its own name and under EVENT_ID_ plus the app id.
 */
using System;
using System.Threading.Tasks;
using LitJson;
using Tizen.TV.DownloadableApplications;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// Deletes one app or several: the start is raised at once as EVENT_UNINSTALL_START (the screens
    /// drop the tile), and each app the install service removed as EVENT_UNINSTALL_SUCCESS.
    /// </summary>
    public static class UninstallMgr
    {
        /// <summary>
        /// Lowered only by removed or failed callbacks; other callback types, such as progress, do
        /// not count.
        /// </summary>
        private static int multiUninstallLeft = 0;

        /// <summary>True while several apps are being deleted together.</summary>
        public static bool IsMultiUninstall { get; private set; } = false;

        public static void UninstallApp(string appId)
        {
            AppsLogger.Log("UninstallApp appId = " + appId, AppsLogger.LogLevel.LOG_ERROR);
            if (string.IsNullOrEmpty(appId))
            {
                return;
            }
            TriggerEvent("EVENT_UNINSTALL_START", appId);
            WasWrapper.UninstallApp(appId, false, UninstallEventNotify);
        }

        public static void MultiUninstallApps(JsonData appList)
        {
            if (appList == null || !appList.IsArray || appList.Count == 0)
            {
                return;
            }
            string[] storeIds = new string[appList.Count];
            for (int i = 0; i < appList.Count; i++)
            {
                // An element without "app_id" throws here, before the flag, the counter or any
                // event is set.
                storeIds[i] = appList[i]["app_id"].ToString();
            }
            IsMultiUninstall = true;
            // E.g. three apps set the counter to 3; each removed or failed callback takes one off,
            // and the third brings it to 0 and ends the batch.
            multiUninstallLeft = storeIds.Length;
            foreach (string appId in storeIds)
            {
                TriggerEvent("EVENT_UNINSTALL_START", appId);
            }
            // The whole batch goes out as one request, the array together with its length.
            WasWrapper.MultiUninstallApps(storeIds, storeIds.Length, UninstallEventNotify, IntPtr.Zero);
        }

        private static void UninstallEventNotify(string storeId, AppManager.CallBackEventType type, int progress, AppManager.ErrorCodeEnum errorcode, IntPtr userData)
        {
            Task.Factory.StartNew(() => { }).ContinueWith(t =>
            {
                AppsLogger.Log("storeId = " + storeId + ", type = " + type, AppsLogger.LogLevel.LOG_ERROR);
                bool done = false;
                switch (type)
                {
                    case AppManager.CallBackEventType.EVENT_INSTALL_REMOVED:
                    case AppManager.CallBackEventType.EVENT_SYNC_REMOVED:
                        JsonData data = TriggerEvent("EVENT_UNINSTALL_SUCCESS", storeId);
                        // The model gets the same payload the listeners just received.
                        AppModelContainer.GetAppModel(storeId).UpdateFromInstallCB(data);
                        done = true;
                        break;
                    case AppManager.CallBackEventType.EVENT_INSTALL_FAILED:
                    case AppManager.CallBackEventType.EVENT_SYNC_FAILED:
                        TriggerEvent("EVENT_UNINSTALL_FAILED", storeId);
                        done = true;
                        break;
                }
                // The decrement runs only when the callback ended an app during a batch; "<= 0"
                // also ends the batch if more callbacks arrive than were counted.
                if (done && IsMultiUninstall && --multiUninstallLeft <= 0)
                {
                    IsMultiUninstall = false;
                    EventMediator.Trigger("EVENT_MULTI_UNINSTALL_FINISHED", null);
                }
            }, UITaskSchedulerService.Instance.GetUITaskScheduler());
        }

        private static JsonData TriggerEvent(string eventName, string appId)
        {
            JsonData data = new JsonData();
            // The id is stored under both key spellings, so listeners may read either.
            data["app_id"] = appId;
            data["appID"] = appId;
            data["eventType"] = eventName;
            EventMediator.Trigger(eventName, data);
            // A second, per-app event, so a screen can listen for a single app's changes.
            EventMediator.Trigger("EVENT_ID_" + appId, data);
            return data;
        }
    }
}
