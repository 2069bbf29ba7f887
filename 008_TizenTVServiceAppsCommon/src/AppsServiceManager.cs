/*
 * Invokes a named service command from a background task, waiting for the service to become ready
 * first. InvokeService hands its polling loop to the worker route of ATThreadManager. The loop
 * checks readiness up to twenty times with a one-second sleep after each failed check. It then
 * calls ServiceManager.InvokeService either inline on that worker or posted to the main thread at
 * very high priority. If the service never becomes ready, it launches a toast popup saying the
 * feature is unavailable. IsViewPluginReady is a single readiness check that does not wait.
 */
using System.Threading;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.Applications;

namespace Tizen.TV.Service.AppsCommon
{
    public class AppsServiceManager : Singleton<AppsServiceManager>
    {
        /// <summary>
        /// Bounds the readiness checks: with the counter starting at 1 and incremented after each
        /// failure, the loop makes 20 checks and 20 one-second sleeps, so a service that is never
        /// ready is given up on after about 20 seconds.
        /// </summary>
        private readonly int RETRY_MAX_NUM = 20;
        private readonly int RETRY_SLEEP_TIME_MSEC = 1000;

        private AppsServiceManager()
        {

        }

        public void InvokeService(string command, Dictionary<string, string> param, ServiceManager.ReplyCallback replyCB = null, bool useMainthread = false)
        {
            AppsCommonLogger.Debug("");
            // Called from the main thread, this returns at once; called from a worker thread, the
            // whole wait, sleeps included, runs inline and blocks the caller.
            ATThreadManager.GetInstance().SendTaskToWorkerThread((o) =>
            {
                AppsCommonLogger.Debug("");
                int nRetryNum = 1;
                bool isServiceReady = false;
                do
                {
                    if (ServiceManager.GetInstance().IsServiceReady(command))
                    {
                        isServiceReady = true;
                        if (useMainthread)
                        {
                            ATThreadManager.GetInstance().SendTaskToMainThread<FSEventManager.Object>(s =>
                            {
                                AppsCommonLogger.Debug("Debug for #SendTaskToMainThread# start,  function : InvokeService");
                                AppsCommonLogger.Debug("Invoke Service in main thread,command = ", command);
                                ServiceManager.GetInstance().InvokeService(command, param, replyCB);
                                AppsCommonLogger.Debug("Debug for #SendTaskToMainThread# end,  function : InvokeService");
                            }, null, true, FSEventManager.Priority.PRIORITY_VERY_HIGH);
                        }
                        else
                        {
                            AppsCommonLogger.Debug("Invoke Service command : ", command);
                            ServiceManager.GetInstance().InvokeService(command, param, replyCB);
                        }
                        // Leaving after one invoke sends the command at most once per
                        // InvokeService call.
                        break;
                    }
                    else
                    {
                        Thread.Sleep(RETRY_SLEEP_TIME_MSEC);
                        AppsCommonLogger.Debug("service is not ready, command & retryNubm : ", command + " & " + nRetryNum++);
                    }
                } while (nRetryNum <= RETRY_MAX_NUM);
                // Reached only after every check failed; the popup text comes from a localized
                // resource key and is shown through AppsLaunchUtil.
                if (!isServiceReady)
                {
                    var reqControl = new AppControl();
                    reqControl.ApplicationId = "org.tizen.alert-syspopup";
                    reqControl.ExtraData.Add("type", "toast");
                    reqControl.ExtraData.Add("text", AppsLanguageResources.GetText("TV_SID_FEATURE_CURRENTLY_UNAVAIL_TRY_AGAIN"));
                    reqControl.ExtraData.Add("timeout", "5");
                    reqControl.ExtraData.Add("app_name", "com.quavilor.tv.store");
                    AppsLaunchUtil.GetInstance().LaunchApp(reqControl);
                }
                return null;
            }, null);
        }

        public bool IsViewPluginReady(string command)
        {

            bool isReady = ServiceManager.GetInstance().IsServiceReady(command);
            AppsCommonLogger.Debug("command : " + command + " & Is Service Ready? " + isReady);
            return isReady;
        }
    }
}
