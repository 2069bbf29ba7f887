using System;
using Tizen.TV.DownloadableApplications;
using Tizen.TV.Service.Flux.SAF;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Tizen.TV.Service.CommonStore
{
    public class AutoUpdateWrapper
    {
        private static AppManager wasAppManager = new AppManager();
        static Dictionary<string, string> autoUpdateAppDict = new Dictionary<string, string>();
        public static Dictionary<string, string> AutoUpdateFailedDict = new Dictionary<string, string>();
        public static void Init()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            wasAppManager.AutoUpdateResultNotify += AutoUpdateResultCB;
            wasAppManager.AutoUpdateListNotify += AutoUpdateListCB;
        }

        private static void AutoUpdateResultCB(object sender, AppManager.AutoUpdateResultEventArgs EventArgs)
        {
            // The empty task exists only so the continuation runs on the UI scheduler; both
            // dictionaries are changed only from these UI-thread continuations.
            Task.Factory.StartNew(() =>
            {
                //do nothing;
            }).ContinueWith((t) =>
            {
                // Only the two terminal results end a round; any other result leaves the records
                // and handlers unchanged.
                if (EventArgs.Result == AppManager.AutoUpdateResult.AllAppFinished
                    || EventArgs.Result == AppManager.AutoUpdateResult.AllAppFailed)
                {
                    AppsLogger.Log("AutoUpdateResultCB EventArgs.Result = " + EventArgs.Result.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                    AppsLogger.Log("Auto Update finished,  clear the autoUpdateAppList", AppsLogger.LogLevel.LOG_ERROR);

                    //clear autoUpdateAppList
                    autoUpdateAppDict.Clear();

                    //Remove event handler
                    wasAppManager.AutoUpdateResultNotify -= AutoUpdateResultCB;
                    // After this, no notices arrive until Init subscribes again; calling Init
                    // twice without an end in between delivers each notice twice, and the
                    // ContainsKey checks keep records unique.
                    wasAppManager.AutoUpdateListNotify -= AutoUpdateListCB;
                    CommonOperation.OnCheckAutoUpdate();
                }
            }, UITaskSchedulerService.Instance.GetUITaskScheduler());
        }
        private static void AutoUpdateListCB(object sender, AppManager.MgrListEventArgs EventArgs)
        {
            // The try covers only scheduling the task; exceptions thrown inside the continuation
            // are not caught here.
            try
            {
                Task.Factory.StartNew(() =>
                {
                    //do nothing
                }).ContinueWith((t) =>
                {
                    if (EventArgs == null)
                    {
                        AppsLogger.Log("EventArgs is null.", AppsLogger.LogLevel.LOG_ERROR);
                        return;
                    }
                    AppsLogger.Log("AutoUpdateListCB EventArgs.Count = " + EventArgs.Count.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                    for (int i = 0; i < EventArgs.Count; ++i)
                    {
                        string appID = EventArgs.AppsList[i].StoreId;
                        // Failure is checked first, so a failed app is recorded even if it is
                        // hidden or not displayed.
                        if (EventArgs.AppsList[i].State == (int)Tizen.TV.DownloadableApplications.AppInterface.AppState.UpdateFailed)
                        {
                            AppsLogger.Log("This app update failed,  need show as Update button in Apps detail page, appid = " + appID, AppsLogger.LogLevel.LOG_ERROR);
                            if (!(AutoUpdateFailedDict.ContainsKey(appID)))
                            {
                                AutoUpdateFailedDict.Add(appID, appID);
                            }
                        }
                        else if (EventArgs.AppsList[i].IsHiddenInstall || EventArgs.AppsList[i].IsDisplay != 1 || EventArgs.AppsList[i].State != (int)Tizen.TV.DownloadableApplications.AppInterface.AppState.Updateable)
                        {
                            AppsLogger.Log("Skip hidden app, appid = " + appID, AppsLogger.LogLevel.LOG_ERROR);
                        }
                        else if (!(autoUpdateAppDict.ContainsKey(appID)))
                        {
                            AppsLogger.Log("Auto update app,  appid = " + appID, AppsLogger.LogLevel.LOG_ERROR);
                            autoUpdateAppDict.Add(appID, appID);
                            InstallWrapper.MonitorAppInstallStatus(appID);
                        }
                        else
                        {
                            AppsLogger.Log("This app already in autoUpdate list, appid = " + appID, AppsLogger.LogLevel.LOG_ERROR);
                        }
                    }
                }, UITaskSchedulerService.Instance.GetUITaskScheduler());
            }
            catch (Exception ex)
            {
                AppsLogger.Log("AutoUpdateListCB Exception = " + ex.Message, AppsLogger.LogLevel.LOG_ERROR);
            }
        }

        /// <summary>
        /// An empty record set or a null appID returns false; with entries present, ContainsKey
        /// throws on null and the catch yields false.
        /// </summary>
        public static bool ValidateAppidInAutoUpdateList(string appID)
        {
            bool isFound = false;
            AppsLogger.Log("ValidateAppidInAutoUpdateList appID = " + appID, AppsLogger.LogLevel.LOG_ERROR);
            try
            {
                if (autoUpdateAppDict != null && autoUpdateAppDict.Count == 0)
                {
                    isFound = false;
                }
                else if (autoUpdateAppDict != null && autoUpdateAppDict.ContainsKey(appID))
                {
                    AppsLogger.Log("This app already exist in AutoUpdateList", AppsLogger.LogLevel.LOG_ERROR);
                    isFound = true;
                }
            }
            catch (Exception ex)
            {
                AppsLogger.Log("ValidateAppidInAutoUpdateList Exception = " + ex.Message, AppsLogger.LogLevel.LOG_ERROR);
            }
            return isFound;
        }

        public static void MonitorAppAutoUpdate()
        {
            try
            {
                AppsLogger.Log("MonitorAppAutoUpdate IN", AppsLogger.LogLevel.LOG_ERROR);
                // Failures are kept after a round ends and dropped only here, when the next round
                // starts.
                AutoUpdateFailedDict.Clear(); //clear failed dictionary first.

                Task.Factory.StartNew(() =>
                {
                    AppsLogger.Log("MonitorAppAutoUpdate in child thread", AppsLogger.LogLevel.LOG_ERROR);
                    // Runs on a worker thread, so this method returns before monitoring has
                    // started.
                    wasAppManager.MonitorAppAutoUpdate(IntPtr.Zero);
                }).ContinueWith((t) =>
                {
                    AppsLogger.Log("MonitorAppAutoUpdate END.", AppsLogger.LogLevel.LOG_ERROR);

                }, UITaskSchedulerService.Instance.GetUITaskScheduler());
            }
            catch (Exception ex1)
            {
                AppsLogger.Log("ex:" + ex1.Message, AppsLogger.LogLevel.LOG_ERROR);
            }
        }

        public static AppManager.AutoUpdateStatus CheckAppAutoUpdateState()
        {
            AppManager.AutoUpdateStatus autoUpdateStatus;
            try
            {
                AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);

                wasAppManager.GetAppAutoUpdateStatus(out autoUpdateStatus);
                AppsLogger.Log("Status : " + autoUpdateStatus.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                return autoUpdateStatus;
            }
            catch (Exception ex1)
            {
                AppsLogger.Log("ex:" + ex1.Message, AppsLogger.LogLevel.LOG_ERROR);
                // Any failure to read the setting is reported as Unknown instead of being thrown.
                return AppManager.AutoUpdateStatus.Unknown;
            }
        }
    }
}
