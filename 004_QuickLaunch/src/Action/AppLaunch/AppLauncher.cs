/*
 * Launches applications by id through AppControl launch requests. Before sending a request it can
 * ask the platform boost service to boost the current process. For apps that are not already
 * running it can add a splash entry to the extra data. GetAppState reads the app's running context
 * and falls back to Undefined on any exception, and Launch uses that state to decide on the
 * splash. One Boost object is created on first use and reused for every later request.
 * LaunchAlertSysPopup launches the alert popup app asynchronously, then records the popup type in
 * the shared QuickLaunchContext.
 */
using System;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.TV.Service.CoBA.Common;
using QuickLaunch.System.AppLaunch;
using System.Diagnostics;
using Tizen.TV.System.Boost;
using QuickLaunch.Action.ToastPopup;
using QuickLaunch.System;

namespace QuickLaunch.Action.AppLaunch
{
    static class AppLauncher
    {
        /// <summary>
        /// Created lazily by BoostRequestByAppId on the first boost and shared by every later boost
        /// request.
        /// </summary>
        static Boost boost;

        /**
         *  Get an app state
         *
         * @param appId to get state
         * @return Enumeration value for ApplicationRunningContext.AppState
         */
        public static ApplicationRunningContext.AppState GetAppState(string appId)
        {
            Log.E("GetAppState " + appId);
            // Declared outside the try so the finally block can dispose it even when reading State
            // throws.
            ApplicationRunningContext appCtx = null;
            // Stays Undefined when the context cannot be built or read, so Launch treats a failed
            // lookup like an app that is not running.
            ApplicationRunningContext.AppState state = ApplicationRunningContext.AppState.Undefined;

            try
            {
                appCtx = new ApplicationRunningContext(appId);
                state = appCtx.State;
                Log.E(string.Format("GetAppState() - App {0} is {1}.", appId, state));
            }
            catch (InvalidOperationException e)
            {
                Log.E(e.ToString());
            }
            catch (Exception e)
            {
                Log.E(e.ToString());
            }
            finally
            {
                // Null-conditional because the constructor may throw before anything is assigned.
                appCtx?.Dispose();
            }

            return state;
        }

        /**
        * Launch an Preload App.
        * By default, Application will be launched with needSplash is true,
        * When you use launch for push key(like Home, Back), You have to set needSplash to false.
        *
        * @param appId to launch
        */
        internal static void Launch(string appId, bool needSplash = true, bool needBoost = true, bool async = false, Dictionary<string, string> extraData = null)
        {
            Log.E($"Launch AppId : {appId}, async : {async}");
            // Default operation with an explicit application id, so the request targets exactly
            // this app.
            AppControl appControl = new AppControl();
            appControl.Operation = AppControlOperations.Default;
            appControl.ApplicationId = appId;
            // A null extraData simply adds no entries; each pair is copied into the AppControl's
            // extra data.
            if (null != extraData)
            {
                foreach (KeyValuePair<string, string> item in extraData)
                {
                    Log.E("Launch ExtraData key : " + item.Key + ", value : " + item.Value);
                    appControl.ExtraData.Add(item.Key, item.Value);
                }
            }

            // Exceptions from the boost, the state lookup or the launch request are logged here
            // and not rethrown, so callers cannot tell whether the launch succeeded.
            try
            {
                // The boost is requested before the state lookup and the launch request are sent.
                if(needBoost)
                {
                    BoostRequestByAppId(appId);
                }
                ApplicationRunningContext.AppState state = GetAppState(appId);

                // The splash entry is added only when needSplash is set and the app is neither
                // Background nor Foreground. For example, an app in Background gets no splash,
                // while an app whose lookup returned Undefined gets one.
                if (needSplash && (state != ApplicationRunningContext.AppState.Background
                    && state != ApplicationRunningContext.AppState.Foreground))
                {
                    appControl.ExtraData.Add("__K_SPLASH_SCREEN", "LA_UI_VR_TRANSPARENT");
                }

                if (async)
                {
                    // A null reply callback means no launch result is delivered back to this code.
                    AppControl.SendLaunchRequestAsync(appControl, null);
                }
                else
                {
                    AppControl.SendLaunchRequest(appControl);
                }
            }
            catch (Exception e)
            {
                Log.E("launch failed " + e.Message);
            }
        }

        internal static void LaunchAlertSysPopup(Dictionary<string, string> payLoad, ToastPopupConstants.ToastPopupType type)
        {
            // Positional arguments give no splash, no boost, async launch, and the payload as
            // extra data. NudgeType is set even if the launch failed, because Launch swallows its
            // exceptions.
            Launch(AppLaunchConstants.AlertSysPopupAppID, false, false, true, payLoad);
            QuickLaunchContext.GetInstance().NudgeType = type;

        }

        internal static void QuickSettingBoostRequest()
        {
            Log.I("QuickSettingBoostRequest");
            BoostRequestByAppId(AppLaunchConstants.QuickSettingAppID);
        }

        private static void BoostRequestByAppId(string appId)
        {
            try
            {
                Log.I("BoostRequestByAppId: " + appId);
                if (null == boost)
                {
                    boost = new Boost();
                }

                // The using block disposes the Process object once its id has been read.
                using (Process process = Process.GetCurrentProcess())
                {
                    int pid = process.Id;
                    BoostKeyInfo keyInfo = new BoostKeyInfo();
                    // Describes a key press from the UI framework, and this process's pid is
                    // passed as the requester.
                    keyInfo.parent.frameworkType = BoostTypeFramework.BOOST_FWTYPE_UIKIT;
                    keyInfo.keyEvent = BoostKeyEvent.BOOST_KEY_PRESS;
                    boost.BoostRequestByAppId(appId, pid, ref keyInfo);
                }
            }
            catch (Exception e)
            {
                // A failed boost is only logged, so Launch goes on to send the launch request
                // anyway.
                Log.E("Boost Fail : " + e.Message);
            }
        }


    }
}
