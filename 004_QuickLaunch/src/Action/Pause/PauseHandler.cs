/*
 * Watches the system's current full-screen app key and raises OnSelfPause whenever it changes. It
 * also pauses the current partial-screen app when that app is in a fixed list. Initialize does the
 * one-time pause check first, then removes any earlier watch before adding a new one, so only one
 * callback stays attached. Terminate removes the watch. Vconf failures and exceptions are logged
 * and never thrown to the caller.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Application;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System;
using Vconf = Tizen.TV.System.Vconf;

namespace QuickLaunch.Action.Pause
{
    class PauseHandler : Singleton<PauseHandler>
    {
        public delegate void OnSelfPauseDelegate();
        /// <summary>
        /// Starts with an empty handler so OnFullScreenAppChanged can call OnSelfPause() without a
        /// null check when nobody has subscribed.
        /// </summary>
        public event OnSelfPauseDelegate OnSelfPause = () => { };

        /// <summary>
        /// The key that is watched for changes; CurrentPartialAppId is read only once, in
        /// GetCurrentPartialApp.
        /// </summary>
        static string CurrentFullScreenAppId = "memory/appfw/current_fullscreen_appid";
        static string CurrentPartialAppId = "memory/appfw/current_partial_appid";

        /// <summary>
        /// Matching uses List.Contains, an exact, case-sensitive string comparison, so only these
        /// exact app ids are ever paused.
        /// </summary>
        static readonly List<string> TargetPauseAppList = new List<string>()
        {
            "com.quavilor.tv.csfs",
            "com.quavilor.tv.quicksetting",
            "com.quavilor.tv.stpreview-quickpanel"
        };

        public PauseHandler()
        {
        }

        public void Initialize()
        {
            PauseTargetApps();
            UnregisterCallback();
            RegisterCallback();
        }
        public void Terminate()
        {
            UnregisterCallback();
        }

        private void RegisterCallback()
        {
            try
            {
                // A nonzero return is treated as failure and only logged, so the class carries on
                // without a callback and OnSelfPause will not fire.
                if (Vconf.NotifyKeyChanged(CurrentFullScreenAppId, OnFullScreenAppChanged, IntPtr.Zero) != 0)
                {
                    Log.E("vconf[" + CurrentFullScreenAppId + "] Notify error");
                }
            }
            catch (Exception e)
            {
                Log.E("Fail to get vconf callback err : " + e.Message);
            }
        }

        private void UnregisterCallback()
        {
            try
            {
                if (Vconf.IgnoreKeyChanged("memory/appfw/current_fullscreen_appid",
                    OnFullScreenAppChanged) != 0)
                {
                    Log.E("vconf[" + CurrentFullScreenAppId + "] Ignore error");
                }
            }
            catch (Exception e)
            {
                Log.E("Fail to ignore vconf callback err : " + e.Message);
            }
        }

        /// <summary>
        /// Fires on every change of the key, whatever the new value is; node and userData are not
        /// read.
        /// </summary>
        private void OnFullScreenAppChanged(IntPtr node, IntPtr userData)
        {
            Log.E("Full Screen App is changed. So pause QuickLaunch.");
            OnSelfPause();
        }

        private void PauseTargetApps()
        {
            Log.E("PauseCurrentPartialApp");
            string curPartApp = GetCurrentPartialApp();

            // If the key is unset and GetString returns null, Contains finds no match (the list
            // holds no null), so no app is paused.
            if (TargetPauseAppList.Contains(curPartApp))
            {
                Log.E($"{curPartApp} is target pause case. So pause app.");
                AppManagerExtension.PauseApp(curPartApp);
            }
        }

        private static string GetCurrentPartialApp()
        {
            string app = Vconf.GetString(CurrentPartialAppId);
            Log.E(app ?? "");
            return app;
        }
    }
}
