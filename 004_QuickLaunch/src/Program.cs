/*
 * Runs QuickLaunch as a FLUX application and ties its lifecycle callbacks to a set of singleton
 * services. OnCreate builds the MainView once. Each app-control request is scanned for extra-data
 * keys that either open the setup pages or hide the app for a preload; otherwise it pre-launches
 * ControlUI and calls Initialize. Initialize and Terminate are guarded by
 * QuickLaunchContext.IsInitialized, so repeated resume, pause and app-control calls start or stop
 * the services at most once per cycle. Terminate stops them in the reverse of Initialize's order
 * and also stops ToastPopupController and NetworkHandler, which Initialize does not start.
 */
using System;
using System.Globalization;
using System.Text;
using System.Threading;
using Tizen.Applications;
using Tizen.NUI;

using Tizen.TV.Application.Utility;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System;
using Tizen.TV.UIFW.UIConfig;
using QuickLaunch.System;

namespace QuickLaunch
{
    class Program : FluxApplication
    {
        private MainView containerView;
        private string callerApp;
        private const string strLaunchRead = "ready";

        private const int preLaunch_CheckStateCount = 12;// check vconf 12 time(6s = 500ms x 12)
        private const int timesleep_preLaunch_CheckState = 500;// vconf check interval
        private bool bCalledPrelauchWait = false;
        /// <summary>
        /// Set in OnCreate and cleared by the first app-control request that reaches pre-launch.
        /// Only that request uses the asynchronous pre-launch followed by PreLaunchWait; later
        /// requests launch synchronously.
        /// </summary>
        private bool bControlUIPrelaunched = false;
        public const string VCONF_QUICKSETTING_LAUNCH_STATE = "memory/quick_setting_app/state_to_launch";
        public const string VCONF_CONTROL_UI_LAUNCH_STATE = "memory/function-osd/state_to_launch";
        public const string VCONF_REMOCON_KEY_EVENT_INFO = "memory/window_system/key_event_info";
        public const string VCONF_MENU_LANGUAGE = "db/menu_widget/language";
        public const string KEY_CODE_MORE = "148";

        public Program() : base(NUIApplication.WindowMode.Opaque)
        {
        }

        protected override void OnCreate()
        {
            Log.E("OnCreate ++");
            bControlUIPrelaunched = true;
            base.OnCreate();
            Tizen.TV.FLUX.Component.ComponentEntry.Initialize();
            // Create container view for handling view r/w and events.
            CreateUI();

            Log.E("OnCreate --");
        }

        protected override void OnAppControlReceived(AppControlReceivedEventArgs e)
        {
            Log.E("OnAppControlReceived ++");
            base.OnAppControlReceived(e);

            Log.E("OnAppControlReceived " + e.ReceivedAppControl.CallerApplicationId);
            // Kept so that OnResume can tell whether the last request came from the alert system
            // popup.
            callerApp = e.ReceivedAppControl.CallerApplicationId;

            var appControl = e.ReceivedAppControl as AppControl;
            AppControl.ExtraDataCollection extraData = appControl.ExtraData;

            // The loop stops at the first key that matches either check. Keys that match neither
            // are only logged.
            foreach (string key in extraData.GetKeys())
            {
                string value;
                // Get the value of the element having the key.
                extraData.TryGet(key, out value);
                // Use the received data
                Log.E("key : " + key + ", value : " + value);
                // The value "0" for key "button" opens the setup pages and returns, skipping the
                // pre-launch and Initialize.
                if (IsNudgePopupButtonClicked(key, value))
                {
                    System.AppLaunch.ActionHandler.LaunchSetupPages();
                    return;
                }
                else if (IsQLPreloading(key, value))
                {
                    // A preload request ("launch_type" = "preload") hides the app and returns
                    // before Initialize, so no services are started for it.
                    containerView.HideApp();
                    return;
                }
            }
            // Example: on the first request after OnCreate, ControlUI is pre-launched
            // asynchronously, then this thread polls for up to 6 s. Every later request
            // pre-launches synchronously with no polling.
            if(bControlUIPrelaunched)
            {
                bControlUIPrelaunched = false;
                System.AppLaunch.ActionHandler.PreLaunch(bASyncLaunch: true, bControlUILaunch: true);
                PreLaunchWait();
            }
            else
            {
                System.AppLaunch.ActionHandler.PreLaunch(bASyncLaunch: false, bControlUILaunch: true);
            }

            // After the first successful call this returns early until Terminate clears the flag.
            Initialize();

            Log.E("OnAppControlReceived --");
        }

        private bool IsNudgePopupButtonClicked(string key, string value)
        {
            bool ret = key == "button" && value == "0";
            Log.E(string.Format("IsNudgePopupButtonClicked : {0}", ret));
            return ret;
        }

        private bool IsQLPreloading(string key, string value)
        {
            bool ret = key == "launch_type" && value == "preload";
            Log.E(string.Format("IsQLPreloading : {0}", ret));
            return ret;
        }

        protected override void OnPause()
        {
            Log.E("OnPause");
            // Only the services are stopped here; the MainView stays alive, so a later OnResume or
            // app-control request can Initialize again.
            Terminate();
        }

        protected override void OnTerminate()
        {
            Log.E("OnTerminate");
            // Services are stopped before DestroyUI, because Terminate still calls into
            // containerView.
            Terminate();
            DestroyUI();
            base.OnTerminate();
        }

        protected override void OnResume()
        {
            Log.E("OnResume " + callerApp);
            // When the alert system popup was the caller, resuming only hides the root view and
            // skips both Initialize and base.OnResume.
            if(callerApp == System.AppLaunch.AppLaunchConstants.AlertSysPopupAppID)
            {
                containerView.HideRootView();
            }
            else
            {
                Initialize();
                base.OnResume();
            }
        }

        protected override void OnLocaleChanged(LocaleChangedEventArgs e)
        {
            base.OnLocaleChanged(e);
            Log.E("OnLocaleChanged " + e.Locale);

            string locale = e.Locale;
            // An empty or null locale falls back to "en-US".
            if (string.IsNullOrEmpty(locale))
            {
                locale = "en-US";
            }

            try
            {
                QuickLaunchAppTextResource.TextResource.Resources.Culture = new CultureInfo(LanguageUtil.ConvertTizenLocaleToDotnetLocale(locale));
            }
            catch (Exception exc)
            {
                Log.E("Failed to change Culture : " + exc.Message);
                QuickLaunchAppTextResource.TextResource.Resources.Culture = new CultureInfo(LanguageUtil.ConvertTizenLocaleToDotnetLocale("en-US"));
            }
        }

        private void Initialize()
        {
            Log.E("Initialize");
            Log.E(Application.Current.ApplicationInfo.ApplicationId + " Version : " + Application.Current.Version);
            if (Singleton<QuickLaunchContext>.GetInstance().IsInitialized)
            {
                Log.E("Already initialized. So no need to initialize");
                return;
            }
            Singleton<QuickLaunchContext>.GetInstance().IsInitialized = true;
            Singleton<Action.Pause.PauseHandler>.GetInstance().Initialize();
            Singleton<Common.System.Key.KeyMonitor>.GetInstance().Initialize();
            Singleton<Source.SourceCheckManager>.GetInstance().Initialize();
            Singleton<QuickLaunch.System.AutoRotation.AutoRotationController>.GetInstance().Initialize();
            Singleton<TTS.TTSManager>.GetInstance().Initialize();
            Singleton<Accessibility.AccessibilityManager>.GetInstance().Initialize();
            containerView.Initialize();

            // The root view and the app are shown only after containerView.Initialize has run.
            containerView.ShowRootView();
            containerView.ShowApp();
            // USB monitoring starts last, and Terminate stops it first.
            Singleton<Common.System.USB.USBManager>.GetInstance().Initialize();
        }

        private void Terminate()
        {
            Log.E("Terminate");
            // Without this check a second pause or the OnTerminate that follows OnPause would stop
            // the services twice.
            if (!Singleton<QuickLaunchContext>.GetInstance().IsInitialized)
            {
                Log.E("It's not initialized. So no need to terminate");
                return;
            }
            Singleton<QuickLaunchContext>.GetInstance().IsInitialized = false;
            Singleton<Common.System.USB.USBManager>.GetInstance().Terminate();
            containerView.Terminate();
            containerView.HideApp();
            Singleton<Action.ToastPopup.ToastPopupController>.GetInstance().Terminate();
            Singleton<Accessibility.AccessibilityManager>.GetInstance().Terminate();
            Singleton<TTS.TTSManager>.GetInstance().Terminate();
            Singleton<QuickLaunch.System.AutoRotation.AutoRotationController>.GetInstance().Terminate();
            Singleton<Source.SourceCheckManager>.GetInstance().Terminate();
            Singleton<Common.System.Key.KeyMonitor>.GetInstance().Terminate();
            Singleton<Action.Pause.PauseHandler>.GetInstance().Terminate();
            Singleton<Action.Network.NetworkHandler>.GetInstance().Terminate();
        }

        private static void Main(string[] args)
        {
            // Runs before the Program instance is created, so it is set up before any lifecycle
            // callback.
            FSEventManager.Initialize();

            Program app = new Program();
            // Run enters the application main loop, which drives the On* overrides above.
            app.Run(args);
        }

        private void CreateUI()
        {
            if (Singleton<QuickLaunchContext>.GetInstance().IsInitialized)
            {
                Log.E("Already initialized. So no need to create UI");
                return;
            }
            Log.E("CreateUI ++");
            // Set language of the application.
            SetCultureInfo();

            containerView = new MainView();

            Log.E("CreateUI --");
        }

        private void DestroyUI()
        {
            Log.E("DestroyUI");
            containerView.Destroy();
        }

        private bool IsRemoconTriggered()
        {
            // Returns false when the key value is null or the read throws. Because Contains tests
            // for a substring, any value that includes "148" anywhere counts as a match.
            bool ret = false;
            try
            {
                string vconf_keycode = Vconf.GetString(VCONF_REMOCON_KEY_EVENT_INFO);
                if (vconf_keycode != null)
                {
                    Log.I("VCONF_KEYCODE : " + vconf_keycode);
                    ret = vconf_keycode.Contains(KEY_CODE_MORE);
                }
            }
            catch (Exception ex)
            {
                Log.E("Get Key Code Exception: " + ex.ToString());
            }
            return ret;
        }

        private void SetCultureInfo()
        {
            try
            {
                string vconf_language = Vconf.GetString(VCONF_MENU_LANGUAGE);
                // A null value leaves the current culture unchanged. A conversion or read failure
                // is only logged.
                if (vconf_language != null)
                {
                    Log.E("VCONF_MENU_LANGUAGE: " + vconf_language);
                    QuickLaunchAppTextResource.TextResource.Resources.Culture = new CultureInfo(LanguageUtil.ConvertTizenLocaleToDotnetLocale(vconf_language));
                }
            }
            catch (Exception ex)
            {
                Log.E("SetCultureInfo Exception: " + ex.ToString());
            }
        }

        /// <summary>
        /// Blocks the calling thread, polling the ControlUI state key up to 12 times with a 500 ms
        /// sleep after each miss. Example: if the third read returns "ready", the loop sleeps twice
        /// (about 1 s) and stops. An exception from Vconf ends the wait early.
        /// </summary>
        private void PreLaunchWait()
        {
            Log.E("PreLaunchWait!!!");
            string key = VCONF_CONTROL_UI_LAUNCH_STATE;
            Log.I("vconf key : " + key);

            try
            {
                for (int i = 0; i < preLaunch_CheckStateCount; i++)
                {
                    string value = Vconf.GetString(key);
                    Log.E("vconf value : " + value);

                    // String == compares by value. A null read never matches, so it counts as a
                    // miss and leads to a sleep.
                    if (value == strLaunchRead)
                    {
                        Log.E("Launched !!!");
                        break;
                    }
                    Log.E(String.Format("sleep {0}ms {1}", timesleep_preLaunch_CheckState, i));
                    Thread.Sleep(timesleep_preLaunch_CheckState);
                }
            }
            catch (Exception e)
            {
                Log.E("Fail to get vconf err : " + e.Message + " ");
            }
        }
    }
}
