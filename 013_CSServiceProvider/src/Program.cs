/*
 * Runs a transparent-window TV application that sets up helper singletons on creation and on its
 * first app control, sends key and focus events to a launch manager, and shuts those helpers down
 * on termination. One static instance holds the state shared by the static app-state callback and
 * the lifecycle overrides. The app-state handler subscribed in OnCreate puts this process in a
 * process group with the last caller reported for it, once that caller becomes foreground or
 * visible. OnResume then unsubscribes that handler and clears the flag. A small resource class
 * returns two fixed image directory paths.
 */
using Tizen.Applications;
using Tizen.NUI;
using System;
using Tizen.TV.UIFW.UIConfig;
using Wnd = global::Tizen.NUI.Window;
using WndKey = global::Tizen.NUI.Window.KeyEventArgs;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.System;
using Tizen.TV.Broadcast.ServiceProvider;
using Tizen.TV.Broadcast.Hybridcast;
using Tizen.TV.Application;
using Tizen.TV.Service.Bnr;
using Tizen.Uix.Tts;
using Tizen.TV.Network.Curl;

namespace CSServiceProvider
{
    internal class Program : FluxApplication
    {
        // This can be accessed globally.
        public static Program Instance { get; } = new Program();

        /// <summary>
        /// Kept so that OnResume can remove the same delegate instance that OnCreate added.
        /// </summary>
        private EventHandler<AppStateChangeEventArgs> appStateHandler { get; set; }
        /// <summary>
        /// The private constructor runs once, when the static Instance is initialized, so the
        /// window mode and the AppManager instance are set before any lifecycle callback.
        /// </summary>
        private Program() : base(WindowMode.Transparent)
        {
            AppManager.CreateInstance();
        }

        /// <summary>
        /// Set after the first app control finishes full initialization, so later app controls only
        /// re-initialize the message port.
        /// </summary>
        private bool bInitialFlag = false;

        /// <summary>
        /// Set after SetProcessGroup succeeds and checked on entry, so the grouping happens at most
        /// once until OnResume resets it.
        /// </summary>
        private bool bIsSetProcessGroupCalled = false;

        /// <summary>
        /// Static so it can be wrapped in a plain delegate, so it reaches per-app state through
        /// Instance.
        /// </summary>
        public static void OnAppStateChanged(object sender, Tizen.TV.Application.AppStateChangeEventArgs e)
        {
            try
            {
                if (Instance.bIsSetProcessGroupCalled)
                {
                    Log.Err("SetProcessGroup already called.");
                    return;
                }

                Log.Err("pid : " + e.Pid.ToString() + ", state : " + e.State.ToString());

                var process = System.Diagnostics.Process.GetCurrentProcess();
                int childPid = process.Id;
                // The owner is the last caller reported for this process's own pid, not the pid
                // carried by the event.
                int ownerPid = AppManagerExtension.GetLastCallerPid(childPid);
                Log.Err($"OwnerPID: {ownerPid}, ChildPID: {childPid}");

                // Events from any other pid, or states other than foreground or visible, are
                // logged and ignored, and the flag stays false so a later event can still trigger
                // the grouping.
                if (e.Pid == ownerPid && (e.State == AppStateChangeEvent.OnForeground || e.State == AppStateChangeEvent.OnVisible))
                {
                    Log.Err("AppStateExtension: Visible, calling SetProcessGroup.");
                    AppManagerExtension.SetProcessGroup(ownerPid, childPid);
                    Instance.bIsSetProcessGroupCalled = true;
                }

                process.Dispose();
            }
            catch (Exception ex)
            {
                Log.All(ex.ToString());
            }
        }

        protected override void OnAppControlReceived(AppControlReceivedEventArgs e)
        {
            Log.Err("OnAppControlReceived");

            try
            {
                if (e == null)
                {
                    Log.Err("e is null");
                    return;
                }

                // The control message is handled before the one-time initialization below, on
                // every call including the first.
                LaunchManager.Instance.HandleControlMsg(e);

                if (!bInitialFlag)
                {
                    RemotePortUtil.Instance.Init();
                    MessagePortUtil.Instance.Init();
                    MbrEvent.Init();
                    SliveProvider.Instance.Init();
                    SettingDataProvider.Init();
                    bInitialFlag = true;
                }
                else
                {
                    // On later calls only the message port is set up again; the other helpers keep
                    // their first initialization.
                    MessagePortUtil.Instance.Init();
                }
            }
            catch (Exception ex)
            {
                Log.All(ex.ToString());
            }
        }

        /* Overrides */
        protected override void OnCreate()
        {
            PrintAppVersion();

            Log.Info("OnCreate");
            // Base creation runs before the component entry and window setup below.
            base.OnCreate();

            ComponentEntry.Initialize();

            Wnd.Instance.KeyEvent += Instance_KeyEvent;
            // A transparent background colour together with window transparency lets content
            // behind the app show through.
            Wnd.Instance.BackgroundColor = Color.Transparent;
            Wnd.Instance.SetTransparency(true);
            Wnd.Instance.FocusChanged += Instance_FocusChanged;

            ActionHandler.WidgetMouseSupport.AddWidgetMouseSupport();

            LaunchManager.Instance.Init();
            CommonUtil.CSSPMagicKey.Instance.Init();
            BnrUtil.Instance.Init();
            TtsUtil.Instance.Init();
            Notify.Instance.Init();
            Recommender.RecommenderUtil.Instance.Init();
            // Subscribed once per creation; OnResume removes it after the process group has been
            // set.
            appStateHandler = new EventHandler<Tizen.TV.Application.AppStateChangeEventArgs>(OnAppStateChanged);
            Tizen.TV.Application.AppManagerExtension.appStateChanged += appStateHandler;
        }

        private void Instance_FocusChanged(object sender, Wnd.FocusChangedEventArgs e)
        {
            Log.Err("[FocusGained] " + e.FocusGained.ToString());
            LaunchManager.Instance.HandleWindowFocusEvent(e.FocusGained);
        }

        private void Instance_KeyEvent(object sender, WndKey e)
        {
            Log.Start();

            try
            {
                // Only key-down events are acted on; key-up events are ignored.
                if (e.Key.State == Key.StateType.Down)
                {
                    switch (e.Key.KeyPressedName)
                    {
                        // Handle key event
                        case "XF86Exit":
                            Log.Info("Pressed ExitKey.");
                            LaunchManager.Instance.HandleExitKey();
                            break;
                        default:
                            // A null key name is logged as an empty string but still passed to
                            // AddKey.
                            Log.Info(e.Key.KeyPressedName ?? "");
                            CommonUtil.CSSPMagicKey.Instance.AddKey(e.Key.KeyPressedName);
                            break;
                    }
                }
            }
            catch (Exception exception)
            {
                Log.All(exception.ToString());
            }
        }

        protected override void OnPause()
        {
            Log.Info("OnPause");
        }

        protected override void OnResume()
        {
            Log.Info("OnResume");

            // Unsubscribing here stops further app-state events, and clearing the flag leaves the
            // handler unable to run again unless it is subscribed again.
            if (Instance.bIsSetProcessGroupCalled)
            {
                Log.Err("delete appStateHandler.");
                Tizen.TV.Application.AppManagerExtension.appStateChanged -= Instance.appStateHandler;
                Instance.bIsSetProcessGroupCalled = false;
            }

            base.OnResume();

            LaunchManager.Instance.HandleWindowFocusEvent(true);
        }

        protected override void OnTerminate()
        {
            try
            {
                Log.Info("OnTerminate");

                // Window handlers are removed first so no key or focus event reaches helpers that
                // are being shut down.
                Wnd.Instance.KeyEvent -= Instance_KeyEvent;
                Wnd.Instance.FocusChanged -= Instance_FocusChanged;

                BnrUtil.Instance.FinalizeBnr();
                MbrEvent.DeInit();
                Notify.Instance.DeInit();
                LaunchManager.Instance.DeInit();
                MessagePortUtil.Instance.DeInit();
                RemotePortUtil.Instance.DeInit();
                TtsUtil.Instance.OnTerminate();
                ComponentEntry.CleanUp();

                // Base termination runs only if every cleanup call above returns without an
                // exception.
                base.OnTerminate();
            }

            catch (Exception e)
            {
                Log.All(e.ToString());
            }
        }

        public static void PrintAppVersion() {
            // If the package lookup returns null, the null-conditional access logs the prefix with
            // no version.
            Log.Err("Version: " + Tizen.Applications.PackageManager.GetPackage("com.quavilor.tv.CSSP")?.Version);
        }
    }

    /// <summary>
    /// Returns fixed directory strings ending in a slash, so callers can append a file name
    /// directly.
    /// </summary>
    class CommonResource {
        public static string GetResourceURL() {
            return "/usr/share/resources/image/";
        }

        public static string GetLocalResourceURL() {
            return "/home/owner/apps_rw/com.quavilor.tv.fluxus/res/images/";
        }
    }
}
