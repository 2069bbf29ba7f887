/*
 * Runs the TV app store: Main builds one Program, adding a desktop window with a header and footer
 * border on flip products, and runs it. OnCreate sets up the UI framework, subscribes to exit,
 * hide and post-show events, and queues IdleCallbackFunction. That callback builds the root
 * layouts and controllers, reconciles cached data with the current country, language and model,
 * and shows the first view. Launch requests and Bixby actions fill an AulEventArgs;
 * DeepLinkNavigate routes on its SubMenu once bFirstEnter is cleared, and the idle callback
 * replays any earlier request. IsTerminate, set by the hide and exit handlers, marks a hidden
 * window.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Tizen.Applications;
using Tizen.TV.DownloadableApplications;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX.Event;
using Tizen.TV.UIFW.UIConfig;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.System;
using Tizen.TV.System.Information;
using Tizen.Bixby;


namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// Application class whose lifecycle overrides (create, pause, resume, terminate, app control,
    /// window focus) drive the store; the single instance is kept in MyProgram so the static event
    /// handlers can reach it.
    /// </summary>
    internal class Program : AppstoreUIApplication
    {
        /// <summary>
        /// Assigned once in Main before Run; OnCreate publishes it as AppController.AppInstant, and
        /// OnExit calls Exit on it, doing nothing while it is null.
        /// </summary>
        public static Program MyProgram = null;
        /// <summary>
        /// Static because Main creates it before any instance exists and passes it to the
        /// constructor as the border interface; set only on flip products, and disposed and nulled
        /// in OnTerminate.
        /// </summary>
        private static DesktopWindow desktopWindow = null;
        /// <summary>
        /// Created in CreateBorder on flip products and null elsewhere, which IdleCallbackFunction
        /// checks before writing the localized title.
        /// </summary>
        private HeaderLayout headerUI = null;
        /// <summary>
        /// Set when a launch or Bixby request carries a routable SubMenu; IdleCallbackFunction
        /// reads it together with bFirstEnter to choose a deep link over the default main view on
        /// the first display.
        /// </summary>
        private bool isDeepLink = false;
        /// <summary>
        /// Becomes true only after the Bixby callback is registered, so later
        /// EVENT_SETUP_AFTER_SHOW_MAINVIEW triggers return early instead of registering again.
        /// </summary>
        private bool bRegisterBixbyCB = false;
        /// <summary>
        /// Parameters of the most recent launch or Bixby request; DeepLinkNavigate reads SubMenu,
        /// AppId, CategoryId, CategoryType and Keyword from it, and OnAppControlReceived reads
        /// Command.
        /// </summary>
        private AulEventArgs aulEventArgs;
        /// <summary>
        /// Wraps IdleCallbackFunction; created in OnCreate and handed to AddIdle.
        /// </summary>
        private Delegate idleEventDelegate;
        /// <summary>
        /// True between OnPause and OnResume; the re-open path in OnAppControlReceived uses it to
        /// decide whether the Brazil age-lock view must be shown again.
        /// </summary>
        private bool bAppPauseStatus = false;
        /// <summary>
        /// True until the idle callback has shown the first view. While it is true, deep links are
        /// only recorded, because the root layouts and router are not yet set up; once it is false,
        /// they navigate at once.
        /// </summary>
        private bool bFirstEnter = true;
        /// <summary>
        /// Caller application id from the last app control that carried one; it keeps its old value
        /// when an app control arrives without ReceivedAppControl.
        /// </summary>
        private string callerID = "";

        /// <summary>
        /// Non-flip path: default window size and position, opaque mode, no border.
        /// </summary>
        public Program()
               : base("com.quavilor.tv.store", WindowMode.Opaque)
        {

        }

        /// <summary>
        /// Flip path, called from Main after desktopWindow has been created, so the KeepRatio
        /// assignment below sees a non-null window on that path.
        /// </summary>
        public Program(string appName, Size2D windowSize, Position2D windowPosition, IBorderInterface borderInterface, WindowMode windowMode = WindowMode.Opaque)
                 : base(appName, windowSize, windowPosition, borderInterface, windowMode)
        {
            // Flip windows keep their aspect ratio when resized.
            if (CommonStatusFunction.IsFlipProduct())
            {
                desktopWindow.KeepRatio = true;
            }
        }

        /// <summary>
        /// Prepares only the platform and component framework, and defers all UI and data setup to
        /// the idle callback; the HWCLog markers bracket each phase.
        /// </summary>
        protected override void OnCreate()
        {
            AppsLogger.Log("OnCreate AppsVersion = " + CommonDefines.AppsVersion);
            HWCLog.LogCheck("ON_CREATE_START");
            AppsLogger.Log("Start OnCreate");
            // base.OnCreate runs before ComponentEntry.Initialize, so the application base is set
            // up before the component framework.
            base.OnCreate();
            HWCLog.LogCheck("INIT_FLUX_START");
            AppsLogger.Log("INIT_FLUX_START");
            ComponentEntry.Initialize();
            HWCLog.LogCheck("INIT_FLUX_END");
            AppsLogger.Log("INIT_FLUX_END");

            //enable flux function which need in smart mintor
            if (CommonStatusFunction.IsLFDModel() || CommonStatusFunction.IsMousePointingSupport())
            {
                // Smart-monitor and LFD products take mouse plus keypad input; flip products set
                // the same mode below regardless.
                AppsLogger.Log("smart monitor product / LFDModel Support Pointing Mode");
                UIConfig.SupportPointingMode = UIConfig.PointingMode.MouseAndKeyPad;
            }

            if (CommonStatusFunction.IsFlipProduct())
            {
                UIConfig.SupportPointingMode = UIConfig.PointingMode.MouseAndKeyPad;
                // Minimum window size in layout units, so the flip window cannot shrink below 90
                // by 40 units.
                desktopWindow.MinimumUnitSize = new UnitSize(90, 40);
                // Resize notifications are forwarded through the event mediator; CreateBorder then
                // attaches the header and footer, which requires the desktopWindow created in
                // Main.
                Window.Instance.Resized += OnResized;
                CreateBorder();
            }

            // These subscriptions are made before the idle callback is queued, so a hide or exit
            // request raised during first setup already has a handler.
            idleEventDelegate = new idleCallbackFunctionDelegate(IdleCallbackFunction);
            EventMediator.On("EVENT_SETUP_AFTER_SHOW_MAINVIEW", SetupAfterShowMainView);
            EventMediator.On("EVENT_EXIT_APP", OnExit);
            EventMediator.On("EVENT_HIDE_APP", OnHideToBackground);
            // MyProgram was assigned in Main before Run, so AppInstant refers to this instance by
            // the time AddIdle is called on it.
            AppController.AppInstant = MyProgram;
            // AddIdle returning false means the callback was not queued, so it runs synchronously
            // right here. If AppInstant were null, the null-conditional result would be null, null
            // does not equal false, and neither path would run.
            if (false == AppController.AppInstant?.AddIdle(idleEventDelegate))
            {
                AppsLogger.Log("Error Add Idle function.");
                IdleCallbackFunction();
            }
            AppsLogger.Log("OnCreate End");
            HWCLog.LogCheck("ON_CREATE_END");
        }

        private void OnResized(object sender, Window.ResizedEventArgs e)
        {
            AppsLogger.Log("args: " + e.ToString() + ",width = " + e.WindowSize.Width.ToString() + ",height = " + e.WindowSize.Height.ToString());
            // Listeners receive the new Size2D as the event payload.
            EventMediator.Trigger("EVENT_WINDOW_RESIZED_ON_FLIP", e.WindowSize);
        }

        /// <summary>
        /// The footer is created before the header, and UpdateLayout runs once both are assigned so
        /// the window lays out with both borders. The header title stays blank here until
        /// IdleCallbackFunction loads the string resources.
        /// </summary>
        private void CreateBorder()
        {
            FooterLayout footerUI = new FooterLayout(desktopWindow);
            desktopWindow.Footer = footerUI;
            headerUI = new HeaderLayout(desktopWindow);
            desktopWindow.Header = headerUI;
            desktopWindow.UpdateLayout();
        }

        /// <summary>
        /// Entry point: chooses the window type, constructs the single Program and runs it. Any
        /// exception from construction or Run is logged and Main returns without rethrowing.
        /// </summary>
        static void Main(string[] args)
        {
            HWCLog.LogCheck("MAIN_FUNCTION_START");
            AppsLogger.Log("Main function ");
            try
            {
                // Flip products get a DesktopWindow; the null size and position are passed
                // straight to the base constructor.
                if (CommonStatusFunction.IsFlipProduct())
                {
                    try
                    {
                        string[] argsOp = new string[args == null ? 1 : args.Length + 1];
                        if (args != null && args.Length > 1)
                            args.CopyTo(argsOp, 1);
                        argsOp[0] = string.Empty;
                    }
                    catch (Exception ex) { AppsLogger.Log("Bundle exception = " + ex.Message); }

                    Size2D windowSize = null;
                    Position2D windowPos = null;
                    desktopWindow = new DesktopWindow();
                    AppsLogger.Log("Flip desktopwindow~");
                    MyProgram = new Program("com.quavilor.tv.store", windowSize, windowPos, desktopWindow, WindowMode.Opaque);
                }
                else
                {
                    AppsLogger.Log("Start new Program.");
                    MyProgram = new Program();
                }

                // Run stays in the application's main loop until Exit is called, for example from
                // OnExit.
                if (MyProgram != null)
                {
                    AppsLogger.Log("myProgram.Run");
                    MyProgram.Run(args);
                }
            }
            catch (Exception e)
            {
                AppsLogger.Log("Main function exception e = " + e.Message);
            }
            HWCLog.LogCheck("MAIN_FUNCTION_END");
        }

        /// <summary>
        /// Finishes setup that follows display of the main view. It is called directly at the end
        /// of IdleCallbackFunction, and again through EVENT_SETUP_AFTER_SHOW_MAINVIEW from
        /// DeepLinkNavigate and from voice-client launches.
        /// </summary>
        void SetupAfterShowMainView(object obj)
        {
            // The early return applies only where Bixby was registered; on models without Bixby
            // support, and on LFD models, the flag stays false and QuickKeyController.Init runs on
            // every call.
            if (bRegisterBixbyCB == true)
            {
                AppsLogger.Log("Already register Bixby callback, just return!");
                return;
            }

            AppsLogger.Log("SetupAfterShowMainView");
            QuickKeyController.Init();

            try
            {
                // The Bixby deep-link handler is subscribed before BixbyMgr.Initialize, so an
                // action delivered during initialisation already has a handler; OnTerminate
                // removes the subscription.
                if (CommonStatusFunction.IsBixbySupport() == true && CommonStatusFunction.IsLFDModel() == false)
                {
                    EventMediator.On("EVENT_BIXBY_ACTION_DEEPLINK", OnActionDeeplink);
                    BixbyMgr.Initialize();
                    AppsLogger.Log("BixbyMgr Initialize");
                    bRegisterBixbyCB = true;
                }
                bool bFileExist = File.Exists("/opt/usr/apps/com.quavilor.tv.store/bin/Tizen.TV.Service.SAFSdk.dll");
                AppsLogger.Log("SAFSDK bFileExist = " + bFileExist);
            }
            catch (Exception e)
            {
                AppsLogger.Log("exception e = " + e.Message);
            }

            AppsLogger.Log("SetupAfterShowMainView End!");
        }

        private void SetupForSettingPage()
        {
            if (CommonStatusFunction.IsLFDModel() == false)
            {
                AppsLogger.Log("SetupForSettingPage IN");
                if (CommonStatusFunction.IsRetailMode() == false)
                {
                    var viewm = ViewModelContainer.GetViewModel("SettingView", null) as SettingViewModel;
                    string countryCode = DeviceInfo.Instance.Countrycode;
                    AppsLogger.Log("country code " + countryCode);
                    if (countryCode == "US")
                    {
                        AppsLogger.Log("request copy right data");
                        viewm?.FetchCopyRightData();
                    }

                    AppsLogger.Log("FetchEUUserCountData");
                    viewm?.FetchEUUserCountData();
                }
                BetaTestDataManager.Instance.GetSupportedAppsData();
                AppsLogger.Log("SetupForSettingPage End");
            }
        }

        /// <summary>
        /// Signature used to wrap IdleCallbackFunction for AddIdle.
        /// </summary>
        delegate void idleCallbackFunctionDelegate();
        /// <summary>
        /// Runs once the main loop is idle after OnCreate and performs the real startup in
        /// dependency order: root layouts, then the controllers that use them, then storage,
        /// resources, device info and downloads, then cache reconciliation, then data loads, and
        /// finally the first navigation. It clears bFirstEnter, after which deep links navigate
        /// directly.
        /// </summary>
        private void IdleCallbackFunction()
        {
            AppsLogger.Log("IdleCallbackFunction IN");
            // Both root layouts are created before the popup, focus, dim and loading controllers
            // are initialised; the loading indicator is shown until the first view replaces it.
            CommonFunctions.CreateRootLaylout();
            CommonFunctions.CreatePopupRootLaylout();

            PopupController.Init();
            StoreFocusController.Init();
            DimView.Instance.Init();
            LoadingView.Instance.Init();
            LoadingView.Instance.ShowLoading();
            StoreLocalStorage.Init();
            SSOWrapper.Init();

            string menuLanguage = "";
            // The system locale is converted to a .NET culture name before the resource assemblies
            // are loaded, so StoreResources.GetText calls after this point return localized text.
            SystemSettings.GetValueString(SystemSettingsKey.LocaleLanguage, out menuLanguage);
            AppsLogger.Log("menu language = " + menuLanguage + ", TizenToDotnetLocale(menuLanguage) = " + CommonOperation.TizenToDotnetLocale(menuLanguage));
            StoreResources.LoadResourceAssemblies(CommonOperation.TizenToDotnetLocale(menuLanguage));

            // Replaces the blank title set in HeaderLayout with the localized apps string;
            // headerUI is non-null only on flip products.
            if (CommonStatusFunction.IsFlipProduct() && headerUI != null && headerUI.Title != null)
            {
                headerUI.Title.Text = StoreResources.GetText("COM_SID_HOME_CEFEB_APPS");
                headerUI.UpdateLayout();
            }

            // DeviceInfo and the download manager are initialised before CheckTVSetup, which reads
            // the device country, language, model and firmware values and clears the download
            // cache.
            DeviceInfo.Instance.Init();
            AppsDownloadMgr.Instance.Init();
            //check smarthub reset/cache data/country switch
            CheckTVSetup();

            AppsKPILogger.Init();
            CommonStatusFunction.GetNetflixID();
            // CheckTVSetup has already run, so these collections and the editor's-choice cache
            // read see storage after any clearing it did.
            RecommendedAppsCollection.Instance.Init();
            MyAppsCollection.Instance.Fetch();
            EditorChoiceDataManager.Instance.ReadEditorChoiceCacheData();
            AppsLogger.Log("");
            // The root parent is the view the first screen is attached under.
            ViewInfo viewInfo = new ViewInfo();
            viewInfo.navigateViewInfo.ParentView = CommonFunctions.GetRootParent();

            AppsLogger.Log("isDeepLink : " + isDeepLink.ToString());
            // A deep link recorded by OnAppControlReceived before this point is replayed here;
            // bFirstEnter is still true, so DeepLinkNavigate takes its first-entry branches. The
            // SDK emulator opens the settings view, and every other launch opens the main view.
            if (isDeepLink == true && bFirstEnter == true)
            {
                AppsLogger.Log("DeepLink, Enter handler");
                DeepLinkNavigate();
            }
            else if (CommonStatusFunction.IsSDKEmulator())
            {
                AppsLogger.Log("Enter settingView ");
                viewInfo.navigateViewInfo.ViewID = "SettingView";
                Router.GetInstance().Navigate("SettingView", viewInfo);
                SetupForSettingPage();
            }
            else
            {
                AppsLogger.Log("Enter mainView ");
                Router.GetInstance().Navigate("MainView", viewInfo);
            }
            // From here on, launch requests and Bixby actions call DeepLinkNavigate directly
            // instead of waiting for this callback.
            bFirstEnter = false;

            // The TTS wrapper is initialised only when text-to-speech is on; DeepLinkNavigate
            // repeats the same check.
            WasWrapper.Init();
            if (DeviceInfo.Instance.TTSOn == true)
            {
                AppsTTSWrapper.GetInstance().Init();
            }

            // Called directly with no payload, after the first view has been requested.
            SetupAfterShowMainView(null);

            CommonOperation.CheckAppSyncAndAutoUpdate();
            CommonOperation.OnCheckYoutubeUpdate();
            AppsLogger.Log("IdleCallbackFunction end");
        }

        /// <summary>
        /// Compares the stored device context with the current one and clears cached data to match.
        /// A SmartHub reset flag of 0 clears everything and returns. Otherwise a country change
        /// clears everything, a language or model change clears only server-derived entries, and
        /// the current values are then stored in the background.
        /// </summary>
        private void CheckTVSetup()
        {
            HWCLog.LogCheck("CHECK_TV_SETUP_START");
            AppsLogger.Log("");
            // After a reset the flag is set to 1, so the full clear happens only once. This path
            // returns without saving country, language, model or firmware, so on the next start
            // the stored values are empty and the comparisons below clear nothing.
            if (VconfWrapper.GetInt(CommonDefines.DB_SMARTHUB_RESET) == 0)
            {
                AppsLogger.Log("SmartHub Reset!!!!");
                StoreLocalStorage.Instance.Clear();
                AppsDownloadMgr.Instance.ClearCache();
                VconfWrapper.SetString(CommonDefines.DB_APPSTORE_APP_CACHE, "");
                // Where update notifications are not supported, app auto-update is switched on as
                // part of the reset.
                VconfWrapper.SetInt(CommonDefines.DB_SMARTHUB_RESET, 1);
                if (CommonStatusFunction.IsSupportUpdateNotification() == false)
                {
                    VconfWrapper.SetBool(CommonDefines.DB_MENU_SMARTHUB_APP_AUTO_UPDATE, true);
                }
                // This return also skips the CHECK_TV_SETUP_END markers at the end of the method.
                return;
            }
            else
            {
                string currentCountry = DeviceInfo.Instance.Countrycode;
                string currentLanguage = DeviceInfo.Instance.Lang;
                string currentModelID = DeviceInfo.Instance.Modelid;
                string curInfolinkVersion = DeviceInfo.Instance.Firmcode;

                // Values saved on the previous start; each is null or empty on a first start and
                // after a reset or full clear.
                string lastCountry = (string)StoreLocalStorage.Instance.GetItem("countryCode");
                string lastLanguage = (string)StoreLocalStorage.Instance.GetItem("language");
                string lastModelID = (string)StoreLocalStorage.Instance.GetItem("modelID");
                string lastInfolinkVersion = (string)StoreLocalStorage.Instance.GetItem("infolinkVersion");
                AppsLogger.Log("lastCountry:" + lastCountry + "  currentCountry:" + currentCountry);
                AppsLogger.Log("lastLanguage:" + lastLanguage + "  currentLanguage:" + currentLanguage);
                AppsLogger.Log("lastModelID:" + lastModelID + "  currentModelID:" + currentModelID);
                AppsLogger.Log("lastInfolinkV:" + lastInfolinkVersion + "  curInfolinkVersion:" + curInfolinkVersion);

                // An empty last value leaves nothing to compare, so no clearing happens. Example:
                // last country "DE" and current "FR" give a full clear, while an empty last
                // country with current "FR" clears nothing. A country change takes priority, so a
                // simultaneous language change does not also run the partial clear.
                if (!string.IsNullOrEmpty(lastCountry) && currentCountry != lastCountry)
                {
                    AppsLogger.Log("country code is diff. clear cache data");
                    StoreLocalStorage.Instance.Clear();
                    AppsDownloadMgr.Instance.ClearCache();
                    VconfWrapper.SetString(CommonDefines.DB_APPSTORE_APP_CACHE, "");
                }
                else if ((!string.IsNullOrEmpty(lastLanguage) && currentLanguage != lastLanguage) || (!string.IsNullOrEmpty(lastModelID) && currentModelID != lastModelID))
                {
                    // Only server-data entries are removed here, and user-operation entries stay.
                    // Example: last language "en", current "ko", same country: these six keys and
                    // the download cache are cleared.
                    AppsLogger.Log("language or model id is diff. clear cache data");
                    StoreLocalStorage.Instance.RemoveItem("MainContentData");
                    StoreLocalStorage.Instance.RemoveItem("RecommendedAppData");
                    StoreLocalStorage.Instance.RemoveItem("EditorChioceCacheData");
                    StoreLocalStorage.Instance.RemoveItem("RecommendationRowCacheData");
                    StoreLocalStorage.Instance.RemoveItem("CategoryPriorityCacheData");
                    StoreLocalStorage.Instance.RemoveItem("EUUserCountData");

                    AppsDownloadMgr.Instance.ClearCache();
                    AppsLogger.Log("in this case,  just clear server data cache,  don't need clear user operation cache.");
                }
                // The current values are saved on a thread-pool task so the idle callback does not
                // wait for storage writes; the continuation runs on the UI scheduler and only
                // logs. Because this runs after the clears above, the saved values become the
                // baseline for the next start's comparison.
                Task.Factory.StartNew(() =>
                {
                    AppsLogger.Log("StoreLocalStorage SetItem start ");
                    StoreLocalStorage.Instance.SetItem("countryCode", currentCountry);
                    StoreLocalStorage.Instance.SetItem("language", currentLanguage);
                    StoreLocalStorage.Instance.SetItem("modelID", currentModelID);
                    StoreLocalStorage.Instance.SetItem("infolinkVersion", curInfolinkVersion);
                }
                ).ContinueWith((task) =>
                {
                    AppsLogger.E("StoreLocalStorage SetItem end ");
                }
                , UITaskSchedulerService.Instance.GetUITaskScheduler());
            }
            HWCLog.LogCheck("CHECK_TV_SETUP_END");
            AppsLogger.Log("CHECK_TV_SETUP_END");
        }

        /// <summary>
        /// The app controller is notified and EVENT_SAVE_MEMORY is raised before the base pause
        /// handler runs.
        /// </summary>
        protected override void OnPause()
        {
            HWCLog.LogCheck("ON_PAUSE_START");
            AppsLogger.Log("OnPause");
            // Read later by the re-open path in OnAppControlReceived.
            bAppPauseStatus = true;
            AppController.OnPause();
            EventMediator.Trigger("EVENT_SAVE_MEMORY", null);

            base.OnPause();
            // Clears the detail deep-link age-lock flag set by DeepLinkNavigate; each new app
            // control and OnTerminate clear it as well.
            if (BrazilLockController.Instance.IsAgeLockSupport())
                BrazilLockController.Instance.BR_DeepLink_Detail = false;
            HWCLog.LogCheck("ON_PAUSE_END");
        }

        /// <summary>
        /// Mirrors OnPause: clears the pause flag, resumes the controller and raises
        /// EVENT_RESET_THUMBNAIL before the base handler.
        /// </summary>
        protected override void OnResume()
        {
            HWCLog.LogCheck("ON_RESUME_START");
            AppsLogger.Log("OnResume");
            bAppPauseStatus = false;
            AppController.OnResume();
            EventMediator.Trigger("EVENT_RESET_THUMBNAIL", null);
            base.OnResume();
            HWCLog.LogCheck("ON_RESUME_END");
        }

        /// <summary>
        /// Tears down in order: the ad-view exit event, the flip window borders and window, the
        /// download manager and component framework, then Bixby, the controller and the event
        /// subscriptions. The second part is wrapped in try, so an exception there is logged and
        /// the end marker is still written.
        /// </summary>
        protected override void OnTerminate()
        {
            HWCLog.LogCheck("ON_TERMINATE_START");
            AppsLogger.Log("OnTerminate In");
            EventMediator.Trigger("EVENT_EXIT_AD_VIEW", null);
            AppsLogger.Log("EXIT_AD_VIEW success");

            // Header and footer are disposed and detached before the window itself; HeaderLayout's
            // Dispose releases its title and icon on this explicit call.
            if (CommonStatusFunction.IsFlipProduct() && desktopWindow != null)
            {
                AppsLogger.Log("Dispose desktopWindow");
                desktopWindow.Header.Dispose();
                desktopWindow.Header = null;
                desktopWindow.Footer.Dispose();
                desktopWindow.Footer = null;
                desktopWindow.Dispose();
                desktopWindow = null;
            }

            AppsDownloadMgr.Instance.Destroy();
            ComponentEntry.CleanUp();
            AppsLogger.Log("CleanUp");

            try
            {
                if (CommonStatusFunction.IsBixbySupport())
                {
                    BixbyMgr.Close();
                    AppsLogger.Log("BixbyMgr.Close");
                    EventMediator.Remove("EVENT_BIXBY_ACTION_DEEPLINK", OnActionDeeplink);
                }
                AppController.OnTerminate();

                // The exit and hide handlers are removed only after base.OnTerminate has run.
                base.OnTerminate();
                EventMediator.Remove("EVENT_EXIT_APP", OnExit);
                EventMediator.Remove("EVENT_HIDE_APP", OnHideToBackground);
                if (BrazilLockController.Instance.IsAgeLockSupport())
                    BrazilLockController.Instance.BR_DeepLink_Detail = false;
                AppsLogger.Log("OnTerminate End");
            }
            catch (Exception e)
            {
                AppsLogger.Log("OnTerminate exception e = " + e.Message);
            }
            HWCLog.LogCheck("ON_TERMINATE_END");
        }

        /// <summary>
        /// Only logs and defers to the base handler.
        /// </summary>
        protected override void OnLowMemory(LowMemoryEventArgs e)
        {
            AppsLogger.Log("");
            base.OnLowMemory(e);
        }

        protected override void OnLocaleChanged(LocaleChangedEventArgs e)
        {
            base.OnLocaleChanged(e);
        }

        /// <summary>
        /// Handles every launch request, including relaunches while running or hidden. It records
        /// the caller and resets router history where the apps tab is supported. It then parses the
        /// extra data into a new AulEventArgs and, depending on the result, records a deep link for
        /// the idle callback, navigates at once, re-shows a hidden window, redirects to an
        /// installed app, or exits.
        /// </summary>
        protected override void OnAppControlReceived(AppControlReceivedEventArgs e)
        {
            HWCLog.LogCheck("ON_APP_CONTROL_RECEIVED_START");
            AppsLogger.Log("e.ReceivedAppControl.CallerApplicationId = " + e.ReceivedAppControl?.CallerApplicationId);
            AppControl.ExtraDataCollection dataCollection = null;

            // Reset on every request; DeepLinkNavigate sets it again only for a detail deep link.
            BrazilLockController.Instance.BR_DeepLink_Detail = false;
            if (e.ReceivedAppControl != null)
            {
                callerID = e.ReceivedAppControl.CallerApplicationId;
                dataCollection = e.ReceivedAppControl.ExtraData;

                // Where the apps tab is supported, the current view is hidden and the history
                // cleared, so the new request starts from an empty back stack.
                if (CommonStatusFunction.IsAppsTabSupport())
                {
                    AppsLogger.Log("Clear the view history here");
                    EventMediator.Trigger("EVENT_RESET_SETTING_VIEW_STATUS");
                    Router.GetInstance().GetCurrentView()?.HideView();
                    Router.GetInstance().ClearHistory();
                }
                else
                {
                    AppsLogger.Log("don't need clear router history.");
                }
            }

            // A launch from the voice client triggers the post-show setup, which registers Bixby
            // if that has not happened yet. The check reads callerID even when this request
            // carried no ReceivedAppControl, in which case it holds the previous caller.
            if (callerID == "org.tizen.voice-client")
            {
                AppsLogger.Log("Check Bixby register");
                EventMediator.Trigger("EVENT_SETUP_AFTER_SHOW_MAINVIEW", null);
            }

            // Without extra data nothing else is parsed, isDeepLink keeps its previous value, and
            // the end marker is skipped.
            if (dataCollection == null)
            {
                AppsLogger.Log("datacollection is null. ");
                return;
            }

            IEnumerable<string> keys = dataCollection.GetKeys();
            AppsLogger.Log("key.num = " + dataCollection.Count());
            // isDeepLink is cleared and aulEventArgs replaced before parsing, so values from an
            // earlier request do not carry into this one.
            isDeepLink = false;
            int list_count = dataCollection.Count();
            aulEventArgs = new AulEventArgs();

            // With zero keys the parse is skipped, and the fresh AulEventArgs keeps SubMenu null,
            // which leads to the re-open path below.
            if (list_count > 0)
            {
                if (keys != null)
                {
                    foreach (string key in keys)
                    {
                        AppsLogger.Log("key: " + key);
                        if (key != null)
                        {
                            string value;
                            // Keys are handled in the order the collection yields them, and a
                            // later key overwrites an earlier one. For example, a Sub_Menu key
                            // that comes after PayLoad replaces the "detail" set by the PayLoad
                            // case.
                            dataCollection.TryGet(key, out value);
                            AppsLogger.Log("key = " + key + ",value = " + value);
                            switch (key)
                            {
                                case "Sub_Menu":
                                    aulEventArgs.SubMenu = value;
                                    break;
                                case "caller_id":
                                    aulEventArgs.CallId = value;
                                    break;
                                case "widget_id":
                                    aulEventArgs.AppId = value;
                                    break;
                                case "launcherType":
                                    aulEventArgs.LauncherType = value;
                                    break;
                                // Both key names fill the same property.
                                case "__K_RELOCATE_BELOW":
                                case "RelocateBelowApp":
                                    aulEventArgs.RelocateBelow = value;
                                    break;
                                case "category_id":
                                    aulEventArgs.CategoryId = value;
                                    break;
                                case "category_Type":
                                    aulEventArgs.CategoryType = value;
                                    break;
                                // PayLoad holds JSON whose "values" member is itself serialized
                                // JSON, so it is parsed twice to reach PreviewAppId. A break
                                // inside the try leaves the switch and moves on to the next key; a
                                // parse exception leaves previewAppId null, which has the same
                                // effect.
                                case "PayLoad":
                                    string previewAppId = null;
                                    try
                                    {
                                        LitJson.JsonData jsObj = LitJson.JsonMapper.ToObject(value);
                                        if (jsObj == null || jsObj["values"] == null)
                                            break;
                                        AppsLogger.Log("deeplinkData = " + jsObj["values"].ToString());
                                        LitJson.JsonData whValues = LitJson.JsonMapper.ToObject(jsObj["values"].ToString());
                                        if (whValues == null || whValues["PreviewAppId"] == null)
                                            break;
                                        previewAppId = whValues["PreviewAppId"].ToString();
                                    }
                                    catch (Exception ex)
                                    {
                                        AppsLogger.Log("PayLoad parse exception = " + ex.Message);
                                    }
                                    if (previewAppId == null)
                                        break;
                                    AppsLogger.Log("PreviewAppId = " + previewAppId);
                                    //Check if the app has been installed or not
                                    AppDB db = new AppDB();
                                    // The app database lookup throws for an app that is not
                                    // installed, and the catch turns that into a null appInfo.
                                    AppLaunch appLaunch = new AppLaunch();
                                    DownloadableApp appInfo = null;

                                    try
                                    {
                                        appInfo = db.GetDownloadableApp(previewAppId);
                                    }
                                    catch (Exception)
                                    {
                                        appInfo = null;
                                        AppsLogger.Log("The app not installed, appid = " + previewAppId);
                                    }
                                    AppsLogger.Log("appInfo = " + appInfo?.ToString());

                                    //if Yes, redirect to this app and exit the Apps.
                                    if (appInfo != null)
                                    {
                                        // Installed: the preview app is launched. On the very
                                        // first launch the store also exits, since it has shown
                                        // nothing yet; when already running it stays as it was.
                                        // The return skips the remaining keys, the caller-id
                                        // update and the deep-link decision.
                                        AppsLogger.Log("Already installed, redirect to CP App and exit Apps");
                                        AppControl ac = new AppControl();
                                        ac.ApplicationId = previewAppId;
                                        appLaunch.SendLaunchRequest(ac);
                                        if (bFirstEnter)
                                        {
                                            EventMediator.Trigger("EVENT_EXIT_APP", null);
                                        }
                                        return;
                                    }
                                    else
                                    {
                                        // Not installed: the request becomes a detail deep link
                                        // for the preview app, and the window is shown and
                                        // activated before routing.
                                        AppsLogger.Log("Not installed case, will deeplink to Apps detail");
                                        aulEventArgs.SubMenu = "detail";
                                        aulEventArgs.AppId = previewAppId;
                                        Window.Instance.Show();
                                        Window.Instance.Activate();
                                    }
                                    break;
                                case "Command":
                                    aulEventArgs.Command = value;
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                }
                AppsLogger.Log("after get keys, aulEventArgs :" + aulEventArgs?.ToString() + ",aulEventArgs.SubMenu :" + aulEventArgs.SubMenu);
                // Stored through CommonFunctions even when no deep link results.
                CommonFunctions.SetCallerID(callerID);

                if (aulEventArgs != null)
                {
                    // Only these eight SubMenu values are routable. On the first launch only
                    // isDeepLink is set and IdleCallbackFunction performs the navigation;
                    // afterwards DeepLinkNavigate runs at once. Any other non-null SubMenu does
                    // nothing here.
                    if (aulEventArgs.SubMenu == "main" ||
                    aulEventArgs.SubMenu == "detail" ||
                    aulEventArgs.SubMenu == "setting" ||
                    aulEventArgs.SubMenu == "group" ||
                    aulEventArgs.SubMenu == "hotel" ||
                    aulEventArgs.SubMenu == "search" ||
                    aulEventArgs.SubMenu == "smartHubInfo" ||
                    aulEventArgs.SubMenu == "insufficient")
                    {
                        isDeepLink = true;
                        if (bFirstEnter == false)
                            DeepLinkNavigate();
                    }
                    else if (aulEventArgs != null && aulEventArgs.SubMenu == null)
                    {
                        // for fold launch and side tap launch product 
                        if (false == bFirstEnter)
                        {
                            // Relaunch without a SubMenu while running: if the store was hidden by
                            // the hide or exit handlers, the flag is cleared and main-view focus
                            // is restored, and the window is then brought forward.
                            AppsLogger.Log("Appstore re-open case!");
                            if (AppController.IsTerminate)
                            {
                                AppController.IsTerminate = false;
                                EventMediator.Trigger("EVENT_MAIN_SET_FOCUS", null);
                            }
                            Window.Instance.Show();
                            Window.Instance.Activate();

                            AppsLogger.Log("SAFFocusMgr.GetInstance().DeactiveFocusedView = " + SAFFocusMgr.GetInstance().DeactiveFocusedView?.ToString());
                            AppsLogger.Log("bAppPauseStatus = " + bAppPauseStatus.ToString());
                            // The Brazil age-lock view is shown again only for country "BR", only
                            // when the app had been paused, and only when the lock controller
                            // reports it is needed.
                            if (DeviceInfo.Instance.Countrycode == "BR" &&
                                bAppPauseStatus == true &&
                                true == BrazilLockController.Instance.bNeedShowBrazilLockView())
                            {
                                AppsLogger.Log("Enter LockView");
                                BrazilLockController.Instance.NavigateBrazilLockView("main", "");
                            }
                        }

                        // for Flip product key Exit
                        if (CommonStatusFunction.IsFlipProduct())
                        {
                            // On flip products a "Terminate" command from the menu bar exits
                            // through the same event as other exits; this check runs on the first
                            // launch too.
                            if (aulEventArgs.Command == "Terminate")
                            {
                                AppsLogger.Log("Terminate : Quit from menu bar on FLIP.");
                                EventMediator.Trigger("EVENT_EXIT_APP", null);
                            }
                        }
                    }
                }
            }

            HWCLog.LogCheck("ON_APP_CONTROL_RECEIVED_END");
        }

        /// <summary>
        /// Subscribed to EVENT_HIDE_APP: the process keeps running with its window hidden.
        /// IsTerminate marks that state for relaunch handling, DeepLinkNavigate and
        /// OnWindowFocusOut.
        /// </summary>
        private static void OnHideToBackground(object obj)
        {
            AppsLogger.Log("");
            AppController.IsTerminate = true;
            AppsLogger.Log("when hide to background,  clear all the saved foucs!");
            StoreFocusController.ClearCacheFocus();
            Window.Instance.Hide();
        }

        /// <summary>
        /// Subscribed to EVENT_EXIT_APP: hides the window at once, then ends the run loop through
        /// Exit when MyProgram exists, which leads to OnTerminate.
        /// </summary>
        private static void OnExit(object obj)
        {
            HWCLog.LogCheck("ON_EXIT_START");
            AppsLogger.Log("");
            AppController.IsTerminate = true;
            Window.Instance.Hide();
            if (MyProgram != null)
            {
                AppController.OnExit();
                MyProgram.Exit();
                AppsLogger.Log("myProgram.Exit");
            }
            HWCLog.LogCheck("ON_EXIT_END");
        }

        /// <summary>
        /// Window focus changes are forwarded to the app controller as active and inactive states.
        /// </summary>
        public override void OnWindowFocusIn()
        {
            AppsLogger.Log("OnWindowFocusIn.");
            AppController.OnActive();
        }

        public override void OnWindowFocusOut()
        {
            AppsLogger.Log("OnWindowFocusOut.");
            AppController.OnDeactive();
            // When the window loses focus while hidden or exiting, the cached focus and the saved
            // deactivated view are dropped, so the next show starts from default focus.
            if (AppController.IsTerminate == true)
            {
                AppsLogger.Log("hide apps to background,  ClearCacheFocus .");
                StoreFocusController.ClearCacheFocus();
                SAFFocusMgr.GetInstance().DeactiveFocusedView = null;
            }
        }

        /// <summary>
        /// Subscribed in SetupAfterShowMainView for Bixby actions. A payload that is not an
        /// AulEventArgs is ignored; otherwise it replaces the current request and follows the same
        /// deferred-or-immediate rule as launch requests.
        /// </summary>
        public void OnActionDeeplink(object obj)
        {
            AppsLogger.Log("OnActionDeeplink");

            AulEventArgs bixbyEvent = obj as AulEventArgs;
            if (bixbyEvent != null)
            {
                // Clears the caller id kept by CommonFunctions; the callerID field itself keeps
                // its last value.
                CommonFunctions.SetCallerID("");
                aulEventArgs = bixbyEvent;
                isDeepLink = true;
                if (bFirstEnter == false)
                    DeepLinkNavigate();
            }
        }

        /// <summary>
        /// Routes to the view named by aulEventArgs.SubMenu, which OnAppControlReceived or
        /// OnActionDeeplink must have set beforehand. A SubMenu outside the handled cases leaves
        /// the current view as it is. In most cases the view being left is recorded in
        /// viewInfo.currentViewInfo with its app id and focused widget, and passed to the router
        /// together with the target.
        /// </summary>
        private void DeepLinkNavigate()
        {
            // Show apps first
            if (AppController.IsTerminate)
            {
                // A hidden store is refocused, shown and activated before any routing, and the
                // hidden flag is cleared.
                AppsLogger.Log("Appstore was hiden, show first");
                EventMediator.Trigger("EVENT_MAIN_SET_FOCUS", null);
                Window.Instance.Show();
                Window.Instance.Activate();
                AppController.IsTerminate = false;
            }

            if (DeviceInfo.Instance.TTSOn == true)
            {
                AppsTTSWrapper.GetInstance().Init();
            }
            // Hotel mode is cleared for every deep link and set again only by the "hotel" case.
            DeviceInfo.Instance.IsHotelMode = false;

            // An open popup is closed before routing.
            if (PopupController.IsPopupShow())
            {
                AppsLogger.Log("DeepLink case,  hide the popup first.");
                PopupController.HideView();
            }

            AppsLogger.Log("Check Bixby register");
            // Registers Bixby if that is not yet done; SetupAfterShowMainView returns early after
            // the first registration.
            EventMediator.Trigger("EVENT_SETUP_AFTER_SHOW_MAINVIEW", null);

            AppsLogger.Log("bAppPauseStatus = " + bAppPauseStatus.ToString());
            EventMediator.Trigger("EVENT_ENTER_DEEPLINK_MODE", null);

            ViewInfo viewInfo = new ViewInfo();
            AppsViewInfo appsViewInfo = new AppsViewInfo();
            viewInfo.navigateViewInfo.ParentView = CommonFunctions.GetRootParent();

            AppsLogger.Log("aulEventArgs.SubMenu = " + aulEventArgs.SubMenu);
            AppsLogger.Log("aulEventArgs.AppId = " + aulEventArgs.AppId);
            AppsLogger.Log("aulEventArgs.Type = " + aulEventArgs?.CategoryType);

            switch (aulEventArgs.SubMenu)
            {
                case "main":
                    {
                        // Main deep link: CategoryId is passed as the parameter's AppID and is
                        // also stored on AppController as the list to focus.
                        viewInfo.navigateViewInfo.ViewID = null;
                        appsViewInfo.AppID = aulEventArgs.CategoryId;
                        viewInfo.navigateViewInfo.Parameter = appsViewInfo;
                        AppController.DeeplinkToMainPublicTVList = aulEventArgs.CategoryId;

                        // On first entry no view has been shown yet, so nothing about a current
                        // view is recorded.
                        if (false == bFirstEnter)
                        {
                            BaseView currentView = RouterController.GetInstance().GetCurrentView() as BaseView;
                            if (currentView != null
                        && currentView.ViewName == "DetailView"
                        && currentView is DetailView)
                            {
                                AppsViewInfo currentViewInfo = new AppsViewInfo();
                                currentViewInfo.AppID = (currentView as DetailView).AppId;
                                currentViewInfo.FocusWidget = StoreFocusController.GetFocus();
                                viewInfo.currentViewInfo.Parameter = currentViewInfo;
                                viewInfo.currentViewInfo.focusWidgetID = "deeplink";
                                viewInfo.currentViewInfo.FocusWidget = StoreFocusController.GetFocus();
                            }
                            else if (currentView != null && currentView.ViewName == "MainView")
                            {
                                AppsLogger.Log("currentView == CommonDefines.VIEW_MAIN");
                                AppsLogger.Log("move focus to PUBLICTV list");
                                // An idle controller is switched to active, with focus enabled,
                                // before the focus event is raised. The break then leaves the
                                // switch without navigating, since the main view is already
                                // current.
                                if (AppController.AppState.Idle == AppController.GetAppState())
                                {
                                    AppsLogger.Log("AppState is Deactive, set Active first.");
                                    RecommendedAppsCollection.Instance.CheckEdenLauncherVariation(null);
                                    AppController.SetAppState(AppController.AppState.Active);
                                    StoreFocusController.IsActive = true;
                                }
                                EventMediator.Trigger("EVENT_MAIN_SET_DEFAULT_FOCUS", appsViewInfo);
                                break;
                            }
                            else if (currentView != null && currentView.ViewName == "MainGroupView"
                        && currentView is MainGroupView)
                            {
                                AppsViewInfo currentViewInfo = new AppsViewInfo();
                                MainGroupView gv = currentView as MainGroupView;
                                currentViewInfo.AppID = gv?.CategoryId;
                                currentViewInfo.FocusWidget = StoreFocusController.GetFocus();
                                AppsLogger.Log("current group category: " + currentViewInfo.AppID);
                                viewInfo.currentViewInfo.Parameter = currentViewInfo;
                                viewInfo.currentViewInfo.FocusWidget = StoreFocusController.GetFocus();
                            }
                        }
                        Router.GetInstance().Navigate("MainView", viewInfo);
                        break;
                    }
                case "detail":
                    {
                        // Detail deep link: the target app id comes from AppId.
                        viewInfo.navigateViewInfo.ViewID = "DetailView";
                        appsViewInfo.AppID = aulEventArgs.AppId;
                        viewInfo.navigateViewInfo.Parameter = appsViewInfo;

                        // Sets the detail age-lock flag unless the caller is the home media app;
                        // the comment below gives the reason.
                        if (BrazilLockController.Instance.IsAgeLockSupport() && callerID != "com.quavilor.tv.home.media")
                        {
                            // caller == Home/Media,  Launch CP app is NOT need to show lock view.
                            BrazilLockController.Instance.BR_DeepLink_Detail = true;
                        }

                        if (false == bFirstEnter)
                        {
                            BaseView currentView = RouterController.GetInstance().GetCurrentView() as BaseView;
                            if (currentView != null
                        && currentView.ViewName == "DetailView"
                        && currentView is DetailView)
                            {
                                AppsViewInfo currentViewInfo = new AppsViewInfo();
                                currentViewInfo.AppID = (currentView as DetailView).AppId;
                                currentViewInfo.FocusWidget = StoreFocusController.GetFocus();
                                AppsLogger.Log("current detail view appId : " + currentViewInfo.AppID);
                                // The same app is already on screen: return without navigating,
                                // which also skips the end log.
                                if (currentViewInfo.AppID == aulEventArgs.AppId)
                                    return;
                                viewInfo.currentViewInfo.Parameter = currentViewInfo;
                                viewInfo.currentViewInfo.focusWidgetID = "deeplink";
                                viewInfo.currentViewInfo.FocusWidget = StoreFocusController.GetFocus();
                            }
                            else if (currentView != null && currentView.ViewName == "MainView")
                            {
                                AppsLogger.Log("currentView == CommonDefines.VIEW_MAIN");
                                AppsViewInfo currentViewInfo = new AppsViewInfo();
                                // Falls back to the cached focus when no widget currently has
                                // focus.
                                FluxView focusView = StoreFocusController.GetFocus();
                                if (focusView == null)
                                {
                                    focusView = StoreFocusController.GetCacheFocus();
                                }
                                currentViewInfo.FocusWidget = focusView;
                                viewInfo.currentViewInfo.Parameter = currentViewInfo;
                                viewInfo.currentViewInfo.FocusWidget = focusView;
                            }
                            else if (currentView != null && currentView.ViewName == "MainGroupView"
                        && currentView is MainGroupView)
                            {
                                AppsViewInfo currentViewInfo = new AppsViewInfo();
                                MainGroupView gv = currentView as MainGroupView;
                                currentViewInfo.AppID = gv?.CategoryId;
                                currentViewInfo.FocusWidget = StoreFocusController.GetFocus();
                                AppsLogger.Log("current group category: " + currentViewInfo.AppID);
                                viewInfo.currentViewInfo.Parameter = currentViewInfo;
                                viewInfo.currentViewInfo.FocusWidget = StoreFocusController.GetFocus();
                            }
                        }
                        Router.GetInstance().Navigate("DetailView", viewInfo);
                        break;
                    }
                case "setting":
                    {
                        // Settings deep link; unlike main and detail, it records the current focus
                        // on first entry as well, in the else branch.
                        viewInfo.navigateViewInfo.ViewID = "SettingView";
                        appsViewInfo.AppID = aulEventArgs.AppId;
                        viewInfo.navigateViewInfo.Parameter = appsViewInfo;
                        if (false == bFirstEnter)
                        {
                            BaseView currentView = RouterController.GetInstance().GetCurrentView() as BaseView;
                            if (currentView != null
                            && currentView.ViewName == "DetailView"
                            && currentView is DetailView)
                            {
                                AppsViewInfo currentViewInfo = new AppsViewInfo();
                                currentViewInfo.AppID = (currentView as DetailView).AppId;
                                currentViewInfo.FocusWidget = StoreFocusController.GetFocus();
                                AppsLogger.Log("Same current detail view appId : " + currentViewInfo.AppID);
                                viewInfo.currentViewInfo.Parameter = currentViewInfo;
                                viewInfo.currentViewInfo.focusWidgetID = "deeplink";
                                viewInfo.currentViewInfo.FocusWidget = StoreFocusController.GetFocus();
                            }
                            else if (currentView != null && currentView.ViewName == "MainView")
                            {
                                AppsLogger.Log("currentView == CommonDefines.VIEW_MAIN");
                                AppsViewInfo currentViewInfo = new AppsViewInfo();
                                currentViewInfo.FocusWidget = StoreFocusController.GetFocus();
                                viewInfo.currentViewInfo.Parameter = currentViewInfo;
                                viewInfo.currentViewInfo.FocusWidget = StoreFocusController.GetFocus();
                            }
                            else if (currentView != null && currentView.ViewName == "MainGroupView"
                                && currentView is MainGroupView)
                            {
                                AppsViewInfo currentViewInfo = new AppsViewInfo();
                                MainGroupView gv = currentView as MainGroupView;
                                currentViewInfo.AppID = gv?.CategoryId;
                                currentViewInfo.FocusWidget = StoreFocusController.GetFocus();
                                AppsLogger.Log("current group category: " + currentViewInfo.AppID);
                                viewInfo.currentViewInfo.Parameter = currentViewInfo;
                                viewInfo.currentViewInfo.FocusWidget = StoreFocusController.GetFocus();
                            }
                        }
                        else
                        {
                            AppsViewInfo currentViewInfo = new AppsViewInfo();
                            currentViewInfo.FocusWidget = StoreFocusController.GetFocus();
                            viewInfo.currentViewInfo.Parameter = currentViewInfo;
                            viewInfo.currentViewInfo.FocusWidget = StoreFocusController.GetFocus();
                        }

                        // The parental-lock event is raised before navigation, and
                        // SetupForSettingPage then loads the page's data.
                        EventMediator.Trigger("EVENT_DEEPLINK_MENU_PARENTALOCK", null);
                        Router.GetInstance().Navigate("SettingView", viewInfo);
                        SetupForSettingPage();
                        break;
                    }
                case "group":
                    AppsLogger.Log("categoryId----" + aulEventArgs.CategoryId);
                    AppsLogger.Log("categoryType----" + aulEventArgs.CategoryType);
                    // Group deep link: CategoryId and CategoryType go into the parameter, and the
                    // current focus is recorded whatever the current view or bFirstEnter.
                    viewInfo.navigateViewInfo.ViewID = "MainGroupView";
                    appsViewInfo.AppID = aulEventArgs.CategoryId;
                    appsViewInfo.CategoryType = aulEventArgs.CategoryType;
                    AppsViewInfo currentViewInfo2 = new AppsViewInfo();
                    currentViewInfo2.FocusWidget = StoreFocusController.GetFocus();
                    viewInfo.currentViewInfo.Parameter = currentViewInfo2;
                    viewInfo.currentViewInfo.FocusWidget = StoreFocusController.GetFocus();
                    viewInfo.navigateViewInfo.Parameter = appsViewInfo;
                    Router.GetInstance().Navigate("MainGroupView", viewInfo);
                    break;
                case "hotel":
                    // Hotel links are honoured only on hotel admin models; any other model exits
                    // the store at once.
                    if (!CommonStatusFunction.IsHotelAdminModel())
                    {
                        AppsLogger.Log("Sorry, Hotel guest model is not support.");
                        EventMediator.Trigger("EVENT_EXIT_APP", null);
                        return;
                    }
                    AppsLogger.Log("This is Hotel admin model");
                    DeviceInfo.Instance.IsHotelMode = true;
                    Router.GetInstance().Navigate("MainView", viewInfo);
                    break;
                case "smartHubInfo":
                    // Opens the SmartHub information view with no parameter.
                    AppsViewInfo currentViewInfo5 = new AppsViewInfo();
                    currentViewInfo5.FocusWidget = StoreFocusController.GetFocus();
                    viewInfo.currentViewInfo.Parameter = currentViewInfo5;
                    viewInfo.currentViewInfo.FocusWidget = StoreFocusController.GetFocus();
                    viewInfo.navigateViewInfo.ViewID = "SmartHubView";
                    Router.GetInstance().Navigate("SmartHubView", viewInfo);
                    break;
                case "search":
                    viewInfo.navigateViewInfo.ViewID = "SearchAllView";
                    // The search keyword travels in the AppID field. The app-control parser in
                    // this class never sets Keyword, so on that path it is null.
                    appsViewInfo.AppID = aulEventArgs.Keyword;
                    AppsViewInfo currentViewInfo6 = new AppsViewInfo();
                    currentViewInfo6.FocusWidget = StoreFocusController.GetFocus();
                    viewInfo.currentViewInfo.Parameter = currentViewInfo6;
                    viewInfo.currentViewInfo.FocusWidget = StoreFocusController.GetFocus();
                    viewInfo.navigateViewInfo.Parameter = appsViewInfo;
                    Router.GetInstance().Navigate("SearchAllView", viewInfo);
                    break;
                case "insufficient":
                    {
                        // Shows the reinstall-failed-by-capacity message with the app's title and
                        // size from WasWrapper; if no app info comes back, nothing is shown.
                        LitJson.JsonData appInfo = WasWrapper.GetAppInfo(aulEventArgs.AppId);
                        if (appInfo != null)
                        {
                            LitJson.JsonData extDataTable = new LitJson.JsonData();
                            extDataTable["msgBoxType"] = (int)CommonDefines.MessageBoxType.ReInstallFailedByCapacityMessage;
                            extDataTable["appID"] = aulEventArgs.AppId;
                            extDataTable["appTitle"] = appInfo["app_title"];
                            extDataTable["size"] = appInfo["app_size"];

                            FluxViewEx focus = new FluxViewEx();
                            focus.FocusWidget = StoreFocusController.GetCacheFocus();

                            // The cached focus is passed to the popup only when the store was
                            // hidden, and null otherwise; the temporary FluxViewEx is disposed
                            // after ShowPopup returns.
                            if (AppController.IsTerminate)
                            {
                                PopupController.ShowPopup(CommonDefines.PopupType.MSG_POPUP, focus, extDataTable);
                            }
                            else
                            {
                                PopupController.ShowPopup(CommonDefines.PopupType.MSG_POPUP, null, extDataTable);
                            }
                            focus.Dispose();
                        }
                        break;
                    }
            }
            AppsLogger.Log("DeepLinkNavigate end.");
        }

        /// <summary>
        /// Holder for launch and Bixby request parameters; every property starts null, and a null
        /// SubMenu selects the re-open path in OnAppControlReceived.
        /// </summary>
        public class AulEventArgs
        {
            public AulEventArgs()
            {
                SubMenu = null;
                CallId = null;
                AppId = null;
                CategoryId = null;
                CategoryType = null;
                LauncherType = null;
                RelocateBelow = null;
                Keyword = null;
                Command = null;
            }

            public string SubMenu
            {
                get;
                set;
            }

            public string CallId
            {
                get;
                set;
            }

            public string AppId
            {
                get;
                set;
            }

            public string CategoryId
            {
                get;
                set;
            }

            public string CategoryType
            {
                get;
                set;
            }

            public string LauncherType
            {
                get;
                set;
            }

            public string RelocateBelow
            {
                get;
                set;
            }

            public string Keyword
            {
                get;
                set;
            }

            public string Command
            {
                get;
                set;
            }
        }

        //Header UI
        internal class HeaderLayout : WindowHeader
        {
            /// <summary>
            /// Starts as a single space and is set by IdleCallbackFunction once resources are
            /// loaded.
            /// </summary>
            public TextBox Title;
            public ImageBox appsImageBox;
            /// <summary>
            /// Window this header belongs to, kept from the constructor.
            /// </summary>
            private DesktopWindow windowDesktop;

            /// <summary>
            /// Header for the flip desktop window: an apps icon and a single-line, ellipsized
            /// title, centred in the information area when the base provides one.
            /// </summary>
            public HeaderLayout(DesktopWindow desktopWindow) : base("P_WindowHeader_01")
            {
                windowDesktop = desktopWindow;
                UnitHeight = OSDDefines.DESKTOP_WINDOW_HEADER_UINT_HEIGHT;
                Name = "headerUI";

                if (InformationArea != null)
                {
                    InformationArea.LayoutParam.Align = Aligns.Midle;
                }

                int imageSize = 3; //54px
                appsImageBox = new ImageBox("C_ImageBox_01");
                appsImageBox.UnitSize = new UnitSize(imageSize, imageSize);
                appsImageBox.ResourceUrl = ResourceManager.GetImagePath() + "window_decorator/flip_ic_apps.svg";
                // With no information area, the icon and title are created but not added to the
                // header.
                InformationArea?.Add(appsImageBox);

                Title = new TextBox("C_TextBoxSingleLine_01");
                Title.OverflowOption = TextWidget.OverflowOptions.Ellpsis;
                Title.PointSize = OSDDefines.FONT_SIZE_24;
                Title.TextColor = Color.Black;
                Title.Text = " ";
                InformationArea?.Add(Title);
            }

            /// <summary>
            /// Repeat calls return at once through the Disposed check. An explicit dispose, as from
            /// OnTerminate, detaches and disposes the title and icon and nulls the fields; other
            /// dispose types leave them to the base.
            /// </summary>
            protected override void Dispose(DisposeTypes type)
            {
                if (Disposed)
                {
                    return;
                }

                if (type == DisposeTypes.Explicit)
                {
                    //Release your own managed resources 
                    Title.Unparent();
                    Title.Dispose();
                    Title = null;

                    appsImageBox.Unparent();
                    appsImageBox.Dispose();
                    appsImageBox = null;
                }

                //You must call the base class Dispose
                base.Dispose(type);
            }
        }
    }
}
