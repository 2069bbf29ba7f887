/*
 * Launches applications with retries. One overload sends a prepared AppControl and reports
 * success; the other launches by application ID through AppLauncher with an optional extra-data
 * dictionary and reports nothing. Both try up to MAX_TRY_NUM times, back to back with no wait.
 * When no reply callback is given, both use one that only logs the launch result.
 */
using System;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.Applications.Exceptions;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Util;

namespace Tizen.TV.Service.AppsCommon
{
    public class AppsLaunchUtil : Singleton<AppsLaunchUtil>
    {
        /// <summary>
        /// Returns false at once for a null AppControl; otherwise returns true as soon as one
        /// SendLaunchRequest call returns without throwing.
        /// </summary>
        public bool LaunchApp(AppControl appControl, AppControlReplyCallback replyCB = null)
        {
            if (appControl == null)
            {
                AppsCommonLogger.Debug("app control instance is null");
                return false;
            }

            if (replyCB == null)
            {
                replyCB = ReplyCallback;
            }

            // trialTimes counts failed tries, and the loop stops when it reaches MAX_TRY_NUM. With
            // the limit of 5 there are at most five attempts, after which ret stays false.
            int trialTimes = 0;
            bool ret = false;
            AppsCommonLogger.Debug("Launch :" + appControl.ApplicationId);
            do
            {
                // Only launch-rejected, launch-failed and timeout exceptions count as a failed
                // try; any other exception leaves the method uncaught.
                try
                {
                    AppControl.SendLaunchRequest(appControl, replyCB);
                    ret = true;
                    break;
                }
                catch (Exception e) when (e is LaunchRejectedException || e is LaunchFailedException || e is TimeoutException)
                {
                    AppsCommonLogger.Debug(e.Message);
                    trialTimes++;
                    AppsCommonLogger.Debug("launch app failed, retry launch (retry num :" + trialTimes + ")");
                    continue;
                }
            } while (trialTimes < MAX_TRY_NUM);

            return ret;
        }

        /// <summary>
        /// Each false result from LaunchAppWithResult counts as one failed try, up to MAX_TRY_NUM.
        /// Because this overload returns nothing, the outcome shows only in the log.
        /// </summary>
        public void LaunchApp(string launchAppName, Dictionary<string, string> payLoad = null, AppControlReplyCallback replyCB = null)
        {
            if (replyCB == null)
            {
                replyCB = ReplyCallback;
            }

            int trialTimes = 0;
            AppsCommonLogger.Debug("Launch " + launchAppName);
            do
            {
                var ret = AppLauncher.LaunchAppWithResult(launchAppName, payLoad, false, replyCB);
                if (ret)
                {
                    break;
                }
                trialTimes++;
                AppsCommonLogger.Debug("launch app failed, retry launch (retry num :" + trialTimes + ")");
            } while (trialTimes < MAX_TRY_NUM);
        }

        private readonly int MAX_TRY_NUM = 5;

        private void ReplyCallback(AppControl launchRequest, AppControl replyRequest, AppControlReplyResult result)
        {
            AppsCommonLogger.Debug("result of app control launch : " + FSLogger.GetEnumName(result));
        }
    }
}
