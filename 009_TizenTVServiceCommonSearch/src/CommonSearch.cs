/*
 * Implements a UI plug-in that the SAF Flux host drives through its lifecycle overrides. The
 * constructor starts background tasks that warm up singletons, the search database and the
 * localized text resources. Init records the caller, builds the search root inside the host's
 * layout, optionally starts TTS and subscribes to window and mediator events. Show, Hide, Pause,
 * Resume and Destroy then move the one ViewManager and these subscriptions between states, and
 * SetData decides before Show whether a call is a preload or a real launch. Much of the behaviour
 * depends on whether the static caller ID equals the search-all app name; in this class, Bixby
 * setup and the power-state callback start only for that caller.
 */
using Tizen.TV.System;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.System.Information;
using Tizen.TV.Service.SAFSdk;
using Tizen.TV.System.Manager;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using System;
using global::System.Threading.Tasks;
using Tizen.TV.Service.CommonSearch.StateMachine;

namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// CommonSearch represents the commonSearch plugin class, this plugin provider UI swith in apps
    /// </summary>
    public class CommonSearch : UIPlugIn
    {
        /// <summary>
        /// Static, so every instance shares it. Init assigns it, and it stays set until another
        /// Init overwrites it; Show, Destroy, SetData, OnExit and the key handler all branch on it.
        /// </summary>
        static string callerID; //caller app identity
        /// <summary>
        /// Holds the FluxView passed to Init as a plain object. Init and InitCommonSearch test it
        /// for null, and Init casts it to RootLayout.
        /// </summary>
        object parentObject; //parent rootlayout for search view
        /// <summary>
        /// Created in Init or InitCommonSearch only when null and set to null in Destroy, so one
        /// instance lives from the first Init until Destroy.
        /// </summary>
        private ViewManager viewMgr;
        //callback to hide search container
        private UIPlugInEventHandler hideHandler;
        /// <summary>
        /// Takes the sender and a readiness flag; the custom event below forwards subscriptions to
        /// the private delegate field.
        /// </summary>
        private delegate void SealEventHandler(object sender, bool isReady);
        private event SealEventHandler SealReadyEvent
        {
            add
            {
                this.sealReadyCallbacks += value;
            }
            remove
            {
                this.sealReadyCallbacks -= value;
            }
        }
        /// <summary>
        /// Backing multicast delegate for SealReadyEvent; the add and remove accessors combine into
        /// it and take away from it.
        /// </summary>
        private SealEventHandler sealReadyCallbacks;
        /// <summary>
        /// Set true only on the non-preloading full-show path of Show, and cleared by Hide and
        /// Pause. The search key handler and the preload branch of Show read it.
        /// </summary>
        private bool isCommonSearchLaunched;
        /// <summary>
        /// Guards InitVoice so Init's background task and Resume run it at most once. The flag is
        /// set before the call, so it stays true even when InitVoice logs an exception.
        /// </summary>
        private bool isVoiceInit;
        /// <summary>
        /// Guards InitBixby across Show and DoInitAsync; Destroy resets it for the search-all
        /// caller so that a later Show initializes Bixby again.
        /// </summary>
        private bool isBixbyInit;
        /// <summary>
        /// Becomes true the first time SetData sees a preloading request, and is never cleared in
        /// this class.
        /// </summary>
        private bool isPreloaded;
        /// <summary>
        /// Guards RegisterStateChangedCallbackSync, which Show, DoInitAsync and Resume can all
        /// reach; Destroy resets it after it unsubscribes.
        /// </summary>
        private bool isDevicePowerStateChangedCallbackRegistered;
        /// <summary>
        /// Static, so Destroy can take away from Deviced.StateChanged the same delegate that
        /// RegisterStateChangedCallbackSync added; a later registration overwrites it.
        /// </summary>
        static EventHandler<PowerStateChangedEventArgs> DevicePowerStateChangedCallback;
        /// <summary>
        /// SetData sets this when a preload repeats after an earlier preload, and Show then returns
        /// at once. Every later SetData call clears it first.
        /// </summary>
        private bool doNotShow;
        /// <summary>
        /// Constructor
        /// </summary>
        public CommonSearch()
        {
            // The constructor only starts three background tasks and returns; they are not
            // awaited, and nothing orders them against each other or against Init.
            SearchLogger.Log("commonsearch constructor");
            FunctionProvider.Instance.PerformanceCheck("CommonSearch Constructor START");

            /*
             * Time consuming function could move to a task, to let UI show as soon as possible
             * Performance: 111
             */
            try
            {
                // Task 111 reads vconf-backed TV status and touches several singleton Instance
                // properties. The results are thrown away, so the reads exist only for whatever
                // work accessing Instance performs, done here away from the calling thread.
                Task.Factory.StartNew(() =>
                {
                    try
                    {
                        SearchLogger.Log("commonsearch task in 111");
                        FunctionProvider.Instance.PerformanceCheck("CommonSearch Constructor Task START 111");
                        TVStatusGetter.Instance.UpdateInfoFromVconf();
                        var dummySearchDataInst = ImageCachePluginWrapper.Instance;
                        var dummyRecentSelectionImageCacheinst = RecentSelectionImageCache.Instance;
                        var dummyParentLockPluginWrapperInst = ParentLockPluginWrapper.Instance;
                        // The return value is unused; the call runs here only for what it does as
                        // it is evaluated.
                        var isSupport = FunctionProvider.Instance.IsSupportUMD();
                        FunctionProvider.Instance.PerformanceCheck("CommonSearch Constructor Task END 111");
                        SearchLogger.Log("commonsearch task out 111");
                    }
                    catch (Exception exception)
                    {
                        // Each task catches its own exceptions and logs them; an unobserved
                        // failure in one task does not stop the other two.
                        SearchLogger.Log("Catch Exception : " + exception.ToString());
                    }
                });

                /*
                 * Time consuming function could move to a task, to let UI show as soon as possible
                 * Performance: 444
                 */
                Task.Factory.StartNew(() =>
                {
                    try
                    {
                        SearchLogger.Log("commonsearch task in 444");
                        FunctionProvider.Instance.PerformanceCheck("CommonSearch Constructor Task START 444");
                        // init search db
                        var dummySearchDataInst = SearchStorage.Instance;
                        // init RecommendationRowsCollection
                        var dummyRecommendationRowsCollectionInst = RecommendationRowsCollection.Instance;
                        FunctionProvider.Instance.PerformanceCheck("CommonSearch Constructor Task END 444");
                        SearchLogger.Log("commonsearch task out 444");
                    }
                    catch (Exception exception)
                    {
                        SearchLogger.Log("Catch Exception : " + exception.ToString());
                    }
                });

                // Task 555 loads the text-resource assemblies into the default load context and
                // sets their culture before any UI string lookup.
                Task.Factory.StartNew(() =>
                {
                    try
                    {
                        SearchLogger.Log("commonsearch task in 555");
                        FunctionProvider.Instance.PerformanceCheck("CommonSearch Constructor Task START 555");

                       /*
                          * Here, we load 'SearchTextResources.dll' and a 'locale resource .dll' file
                          * into AssemblyLoadContext.Default using LoadFromAssemblyPath.
                          *
                          * This approach ensures that the main 'SearchTextResources.dll' is found
                          * consistently in the Default context, preventing the 'Resource file not found'
                          * error that occurs when the satellite attempts to resolve its parent via reflection.
                          */

                        SearchLogger.Log("start load text resources dll");
                        var sRes_path = FunctionProvider.Instance.GetCommonSearchPath() + "shared/res/";
                        // callerID is static and only Init assigns it. This task may run before or
                        // after Init, so the comparison below sees whatever value is present at
                        // that moment. A null value differs from the search-all name, so in that
                        // case the main resource assembly is loaded.
                        SearchLogger.Log("Load dll path: " + sRes_path);

                        // CommonSearch(SAF) is dependent on Search app, So "Store" app need to load the SearchTextResources.dll
                        if (callerID != CommonFunction.GetSearchAllAppName())
                        {
                            SearchLogger.Log("store need to load SearchTextResources dll");
                            // sRes_path/en/SearchTextResources.dll
                            global::System.Runtime.Loader.AssemblyLoadContext.Default.LoadFromAssemblyPath(sRes_path + "SearchTextResources.dll");
                        }
                        else
                        {
                            SearchLogger.Log("search all do not need to load SearchTextResources dll");
                        }

                        // Set Textresources region and culture
                        string menuLanguage;
                        // Reads the Tizen locale setting, converts it to a .NET culture name, and
                        // uses that name both as the satellite folder under shared/res and as the
                        // resource culture.
                        Tizen.TV.System.Information.SystemSettings.GetValueString(Tizen.TV.System.Information.SystemSettingsKey.LocaleCountry, out menuLanguage);
                        string dotnetLanguage = CommonFunction.TizenToDotnetLocale(menuLanguage);
                        SearchLogger.Log("menu language = " + menuLanguage + ", TizenToDotnetLocale(menuLanguage) = " + dotnetLanguage);
                        // sRes_path/en/SearchTextResources.resources.dll
                        global::System.Runtime.Loader.AssemblyLoadContext.Default.LoadFromAssemblyPath(sRes_path + dotnetLanguage + "/SearchTextResources.resources.dll");
                        SearchLogger.Log("end load text resources dll");
                        // Setting Culture makes later property reads on Resources return strings
                        // from the satellite just loaded, if one matches.
                        SearchTextResources.TextResources.Resources.Culture = new global::System.Globalization.CultureInfo(dotnetLanguage);
                        SearchLogger.Log("Resources.Culture.englishName = " + SearchTextResources.TextResources.Resources.Culture.EnglishName);

                        // Reading one string inside this try block makes the resource lookup run
                        // now, so a missing or bad assembly is logged here.
                        var testStr = SearchTextResources.TextResources.Resources.TV_SID_BIXBY_CANOV_TRY_SAYING;
                        FunctionProvider.Instance.PerformanceCheck("CommonSearch Constructor Task END 555");
                        SearchLogger.Log("commonsearch task out 555");
                    }
                    catch (Exception exception)
                    {
                        SearchLogger.Log("Catch Exception : " + exception.ToString());
                    }
                });
            }
            catch (Exception e)
            {
                // Catches only failures in starting the tasks; exceptions thrown inside the task
                // bodies are handled by their own catch blocks.
                SearchLogger.Log("Catch Exception : " + e.ToString());
            }

            FunctionProvider.Instance.PerformanceCheck("CommonSearch Constructor END");
        }

        /// <summary>
        /// Active, Deactive and Render are empty, so host calls to them have no effect;
        /// focus-driven activation goes through WindowFocusChanged instead.
        /// </summary>
        public override void Active(object viewinfo = null)
        {
        }

        public override void Deactive(object viewinfo = null)
        {
        }


        //SAF  will call this interface to init commonsearch
        public override void Init(FluxView parentView, string callerID, UIPlugInEventHandler hideAction)
        {
            // Init must run before Show, OnExit or OnForceExit do anything useful, because it
            // stores the hide callback, the parent view and the caller ID that those methods rely
            // on.
            SearchLogger.Log("commonsearch init");
            SearchLogger.Log("commonsearch version : " + FunctionProvider.Instance.GetCommonSearchVer());

            // Voice setup runs on the thread pool without being awaited, so Init continues while
            // it runs.
            Task.Factory.StartNew(() =>
            {
                try
                {
                    SearchLogger.Log("commonsearch task in vvv");
                    if (!this.isVoiceInit)
                    {
                        this.isVoiceInit = true;
                        InitVoice();
                    }
                    SearchLogger.Log("commonsearch task out vvv");
                }
                catch (Exception exception)
                {
                    SearchLogger.Log("Catch Exception : " + exception.ToString());
                }
            });

            SearchLogger.Log("callerID : " + callerID);
            // The parameter has the same name as the static field, so the class name is needed to
            // assign the field.
            CommonSearch.callerID = callerID;
            CommonFunction.SetCallerID(callerID);

            // hideAction is what OnExit and OnForceExit invoke to close the container.
            this.hideHandler = hideAction;
            this.parentObject = parentView;

            if (this.parentObject != null)
            {
                SearchLogger.Log("----- parentObject != null, preloadng == false case, call RootView.UpdateLayout() at here, try to optimize 301 performance "); // Load SceneView at preload time
                if (viewMgr == null)
                {
                    SearchLogger.Log("create main view");
                    viewMgr = new ViewManager();
                }
                // The cast needs the parent view to be a RootLayout; any other type throws here,
                // and Init does not catch it.
                viewMgr.CreateSearchRoot((RootLayout)this.parentObject);
            }

            // search all can not have voice, tts not support in TV, only online mic
            if (SystemSettingsWrapper.Instance.GetTtsSupport())
            {
                SearchLogger.Log("start init tts");
                TtsWrapper.GetInstance().Init();
                SearchLogger.Log("end init tts");
                // Destroy reads this flag to decide whether TTS needs Deinitialize.
                EnterPointState.isTTSInit = true;
            }
            else
            {
                SearchLogger.Log("tts not support, not init TtsWrapper in launch time for saving performance, init it after UI-302");
            }

            // On a first Init with a parent, viewMgr already exists at this point, so
            // InitCommonSearch takes its RenderView branch.
            InitCommonSearch();

            SearchLogger.Log("-----");
        }

        // invoke by SAF Flux
        public override void Render(object viewinfo = null)
        {
        }

        /// <summary>
        /// Starts voice-hint preloading, subscribes to window and mediator events, and either
        /// creates the ViewManager or renders the existing one into the parent.
        /// </summary>
        private void InitCommonSearch()
        {
            SearchLogger.Log("Init");

            DoInitAsyncWithOnCreate();

            // Show and Resume later call RemoveRegisteredEvent(true) before RegisterEvent again,
            // which keeps these handlers paired with one removal each.
            RegisterEvent();
            TVStatusGetter.Instance.CheckIfNeedRestData();

            if (viewMgr == null)
            {
                // main view only create once(first launch)
                SearchLogger.Log("create main view");
                // When Init had no parent view, the manager is created without a search root and
                // nothing is rendered.
                viewMgr = new ViewManager();
            }
            else
            {
                if (this.parentObject != null)
                {
                    viewMgr.RenderView(); //render view in parent view
                }
            }
        }

        /// <summary>
        /// Passes the current viewMgr to Bixby, so it should run after Init has created it.
        /// Exceptions are logged and not rethrown, and callers set isBixbyInit before calling.
        /// </summary>
        public void InitBixby()
        {
            SearchLogger.Log("");
            try
            {
                FunctionProvider.Instance.PerformanceCheck("INIT_BIXBY_START");
                BixbyMgr.Instance.Init(this.viewMgr);
                FunctionProvider.Instance.PerformanceCheck("INIT_BIXBY_END");
            }
            catch (Exception e)
            {
                SearchLogger.Log("Catch Exception : " + e.ToString());
            }
        }
        /// <summary>
        /// Initializes voice interaction and preloads the REST plug-in. Exceptions are only logged,
        /// so a failure leaves isVoiceInit true and does not retry.
        /// </summary>
        public void InitVoice()
        {
            SearchLogger.Log("");
            try
            {
                FunctionProvider.Instance.PerformanceCheck("INIT_VOICE_START");
                VoiceInteractionMgr.Instance.Init();
                ServerAPI.Instance.PreloadRestPlugin(); // Load REST UI plugin at preload time
                FunctionProvider.Instance.PerformanceCheck("INIT_VOICE_END");
            }
            catch (Exception e)
            {
                SearchLogger.Log("Catch Exception : " + e.ToString());
            }
        }



        /// <summary>
        /// Subscribes the AOV controller's handler to device power-state changes and stores the
        /// delegate in the static field so that Destroy can unsubscribe it.
        /// </summary>
        private void RegisterStateChangedCallbackSync()
        {
            FunctionProvider.Instance.PerformanceCheck("POWER_STATE_CALLBACK_REGISTER_START");

            // Register a callback to add/remove Device State changed event
            DevicePowerStateChangedCallback = AOVController.Instance.OnPowerStateChanged;
            // Callers guard this with isDevicePowerStateChangedCallbackRegistered, so the handler
            // is added once per registration cycle.
            Deviced.StateChanged += DevicePowerStateChangedCallback;

            FunctionProvider.Instance.PerformanceCheck("POWER_STATE_CALLBACK_REGISTER_END");
        }

        /// <summary>
        /// isExit true removes every subscription RegisterEvent adds; false removes only the two
        /// window handlers.
        /// </summary>
        private void RemoveRegisteredEvent(bool isExit)
        {
            try
            {
                // Show, Resume and Destroy pass true. Hide and Pause pass false, so the exit,
                // force-exit and locale handlers stay active while the view is hidden or paused.
                Window.Instance.FocusChanged -= WindowFocusChanged;
                Window.Instance.KeyEvent -= KeyEventHandler;

                if (isExit)
                {
                    EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_MENU_LANGUAGE_CHANGED, OnLocaleChanged);
                    EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_EXIT, this.OnExit);
                    EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_FORCE_EXIT, this.OnForceExit);
                }
            }
            catch (Exception e)
            {
                SearchLogger.Log("Catch Exception : " + e.ToString());
            }
        }
        /// <summary>
        /// Adds two NUI window handlers and three EventMediator handlers; the whole block shares
        /// one catch, so a throw stops the remaining subscriptions and is only logged.
        /// </summary>
        private void RegisterEvent()
        {
            try
            {
                //register state change event
                Window.Instance.FocusChanged += WindowFocusChanged;

                Window.Instance.KeyEvent += KeyEventHandler;

                EventMediator.On(CommonDefine.Event.COMMONSEARCH_MENU_LANGUAGE_CHANGED, OnLocaleChanged);

                EventMediator.On(CommonDefine.Event.COMMONSEARCH_EXIT, this.OnExit);
                EventMediator.On(CommonDefine.Event.COMMONSEARCH_FORCE_EXIT, this.OnForceExit);
            }
            catch (Exception e)
            {
                SearchLogger.Log("Catch Exception : " + e.ToString());
            }
        }

        /// <summary>
        /// async void, so callers cannot await it. The first task only logs, and the continuation
        /// runs whatever that task's outcome, on the default scheduler.
        /// </summary>
        private async void DoInitAsyncWithOnCreate()
        {
            await Task.Factory.StartNew(() =>
                {
                    SearchLogger.Log("Starting to init async jobs...");
                }
            ).ContinueWith(
                        (t) =>
                        {
                            // Voice hints load on a pool thread after Init has returned.
                            VoiceHintCollection.Instance.PreloadVoiceHint();
                        }
                    );
        }
        /// <summary>
        /// Used by Show for search-all launches that are not preload-from-elsewhere. It delays
        /// Bixby and power-callback setup by three seconds, then runs it on the UI task scheduler.
        /// </summary>
        private async void DoInitAsync()
        {
            // 3000 ms delay; the setup therefore happens after the launch path of Show has
            // finished.
            await Task.Delay(3000);
            await Task.Factory.StartNew(() =>
                {
                    SearchLogger.Log("Starting to init async jobs...");
                }
            ).ContinueWith(
                        (t) =>
                        {
                            // Show's synchronous preload branch may already have done this work;
                            // each flag check makes the second path skip it.
                            if (!isBixbyInit)
                            {
                                isBixbyInit = true;
                                InitBixby();
                            }
                            if (!isDevicePowerStateChangedCallbackRegistered)
                            {
                                isDevicePowerStateChangedCallbackRegistered = true;
                                RegisterStateChangedCallbackSync();
                            }
                        }, UITaskSchedulerService.Instance.GetUITaskScheduler()
                    );
        }

        /// <summary>
        /// Show order: the doNotShow check, the search-all Bixby or power setup, the viewMgr null
        /// check, re-subscription, then either hiding for a Bixby device-key launch or showing by
        /// launch type and preload state.
        /// </summary>
        public override void Show(object viewinfo = null)
        {
            SearchLogger.Log("show commonsearch");
            // doNotShow comes from SetData, so a repeated preload returns before any setup or UI
            // work.
            if (doNotShow == true)
            {
                SearchLogger.Log("Do not show flag is set!! return!");
                return;
            }
            if (callerID == CommonFunction.GetSearchAllAppName())
            {
                // A preload that did not come from home initializes Bixby and the power callback
                // now, synchronously; every other search-all launch defers them through
                // DoInitAsync.
                if (EnterPointState.preloading == true && EnterPointState.launchFromHome == false)
                {
                    if (!isBixbyInit)
                    {
                        isBixbyInit = true;
                        SearchLogger.Log("Bixby module will be init sync mode!");

                        this.InitBixby();
                        // Requests the voice-tunable channel list only together with this first
                        // Bixby initialization.
                        Tuning.Instance.GetVCTuableCHListAsnyc();
                    }
                    if (!isDevicePowerStateChangedCallbackRegistered)
                    {
                        isDevicePowerStateChangedCallbackRegistered = true;
                        RegisterStateChangedCallbackSync();
                    }
                }
                else
                {
                    // Callbacks registration task
                    DoInitAsync();
                }
            }

            // The search-all setup above runs even when no view exists yet; only the UI part below
            // needs viewMgr.
            if (viewMgr == null)
            {
                SearchLogger.Log("main view is null, please invoke create search first");
                return;
            }

            // Removing before adding leaves one subscription per handler even when Show runs many
            // times.
            RemoveRegisteredEvent(true);
            RegisterEvent();

            //if it is device key, just hide root view when show common search
            if (EnterPointState.launchFromBixby && !BixbyActionType.isNeedShowSearchResultView && SearchResultViewState.shownViewType != Shown_View_Type.PARTIAL_SEARCH_RESULT_VIEW_TYPE)
            {
                SearchLogger.Log("launchFromBixby = true and isNeedShowSearchResultView = false, hide root view");
                // Reached when launched from Bixby without a result view to show and no partial
                // result view on screen: both the view and the NUI window are hidden.
                viewMgr.HideWindow();
                Tizen.NUI.Window.Instance.Hide();
            }
            else
            {
                //Time Check - Common Search *start*
                TimeMgr.UpdateLaunchTime();

                //switch from search all to controlpanel, if we preload UI, then flux will cook data again, so comment 'if', and always need update UI
                if (EnterPointState.preloading == false)
                {
                    SearchLogger.Log("MainView.mainViewData.preloading == false");
                    // VIF and Bixby launches return after the launch time is updated but before
                    // the view is shown or the launched flag is set.
                    if (EnterPointState.launchFromVIF == true)
                    {
                        SearchLogger.Log("StateMachine.EnterPointState.launchFromVIF == true");
                        return;
                    }
                    else if (EnterPointState.launchFromBixby == true)
                    {
                        SearchLogger.Log("StateMachine.EnterPointState.launchFromBixby == true");
                        return;
                    }

                    else
                    {
                        viewMgr.ShowSearchViewByEnterPoint();
                        //partial UI is showing, it will be cover current full UI, need hide it first.
                        if (viewMgr.GetSearchRootLayout() != null && SearchResultViewState.shownViewType == Shown_View_Type.PARTIAL_SEARCH_RESULT_VIEW_TYPE)
                        {
                            // A partial result view is on screen, so this launch asks for the full
                            // view, marks it as a relaunch and clears the Bixby launch flag.
                            SearchLogger.Log("launch partial UI, then launch from eden again, it should show full search view");
                            EnterPointState.isReLaunchFromHidePartial = true;
                            EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_PARTIAL_TO_FULL);
                            EnterPointState.launchFromBixby = false;
                        }
                        // This is the only place that sets the flag, which the search key handler
                        // and the preload branch then read.
                        isCommonSearchLaunched = true;
                        SearchLogger.Log("StateMachine.SearchResultViewState.shownViewType = " + SearchResultViewState.shownViewType.ToString());
                        //display special case
                        if (!(callerID == CommonFunction.GetSearchAllAppName()) ||
                            (FunctionProvider.Instance.IsSupportUMD() == false &&
                             RecentSearchSelectionCollection.Instance.GetRecentSearchDataCount() == 0) ||
                            CommonFunction.GetLandingPageImageloadedCount() >= CommonFunction.GetLandingPageImageCount() ||
                            SearchResultViewState.shownViewType != Shown_View_Type.INIT_LANDING_PAGE_VIEW_TYPE
                        )
                        {
                            // The window is shown here when any one condition holds: the caller is
                            // not search-all, UMD is unsupported with zero recent searches, all
                            // landing-page images have loaded, or the view is not the initial
                            // landing page. Example: search-all, UMD supported, 3 of 5 images
                            // loaded, landing page shown, so the window is left as it is.
                            SearchLogger.Log("call Window.Instance.SetTransparency(false)");
                            Tizen.NUI.Window.Instance.SetTransparency(false);  // already processed UI in MainView.cs->InitRootView()
                            Tizen.NUI.Window.Instance.Show();
                            Tizen.NUI.Window.Instance.Activate();
                        }
                    }
                }
                else
                {
                    // Preload path: the window is not shown here.
                    SearchLogger.Log("MainView.mainViewData.preloading == true");
                    SearchLogger.Log("preloading time UTC timestamp = " + TimeMgr.GetLaunchedTime().ToString());
                    // Sidebar preloads skip the TV-info refresh and the VIF listening check.
                    if (EnterPointState.isSidebarPreloading == false)
                    {
                        BixbyMgr.Instance.GetTVInfo();
                        VoiceInteractionMgr.Instance.EnsureVIFListening();   // if voice loses notification or VIF state, call de-/Init()
                    }
                    // After a real show, a later preload does nothing more.
                    if (isCommonSearchLaunched)
                    {
                        SearchLogger.Log("search all has been show before , don't need do preload action");
                        return;
                    }
                    // During a force exit the preload hides both the view and the window.
                    if (EnterPointState.isDoingForceExit)
                    {
                        viewMgr.HideWindow();
                        Tizen.NUI.Window.Instance.Hide();
                    }
                }
            }
        }

        /// <summary>
        /// Keeps viewMgr alive, so a later Show reuses it; only the window handlers are removed.
        /// </summary>
        public override void Hide(object viewinfo = null)
        {
            SearchLogger.Log("hide commonsearch");
            // Cleared so the search key is ignored and a preload is not mistaken for an earlier
            // show.
            isCommonSearchLaunched = false;

            RemoveRegisteredEvent(false);

            if (viewMgr != null)
            {
                SearchLogger.Log("main view did not destory now");
                viewMgr.HideView();
            }
        }

        // Invoked by SAF Flux framework 
        public override void Destroy(object viewinfo = null)
        {
            // Every step shares one try, so an exception skips the remaining steps and is only
            // logged.
            try
            {
                SearchLogger.Log("destory commonsearch");

                // Removes all handlers, including the mediator ones that Hide and Pause leave in
                // place.
                RemoveRegisteredEvent(true);
                NetworkUtil.Instance.UnregisterNetworkEvent();
                Tuning.Instance.RemoveSliveEventListener();

                ImageDownloadManager.Instance.Dispose();

                // TTS is deinitialized only if Init set the flag, and the flag is cleared so a
                // second Destroy skips it.
                if (EnterPointState.isTTSInit)
                {
                    SearchLogger.Log("call tts Deinitialize");
                    // #759910
                    // Make sure that Deinitialize() API is called before process ends.
                    TtsWrapper.GetInstance().Deinitialize();
                    EnterPointState.isTTSInit = false;
                }
                else
                {
                    SearchLogger.Log("tts not init, not need call tts Deinitialize");
                }

                // Bixby and power-callback teardown apply only to the search-all caller, which is
                // the caller that set them up.
                if (callerID == CommonFunction.GetSearchAllAppName())
                {
                    BixbyMgr.Instance.Deinitialize(); //must let bixby do deinit
                    VoiceInteractionMgr.Instance.StopVIFListening();
                    // Deregister power state event
                    SearchLogger.Log("[AOV] deregister power event...");
                    // Uses the delegate stored at registration, so the same handler is removed.
                    Deviced.StateChanged -= DevicePowerStateChangedCallback;
                    // Resetting both flags lets the next Show, DoInitAsync or Resume set them up
                    // again.
                    isBixbyInit = false;
                    isDevicePowerStateChangedCallbackRegistered = false;
                    SearchLogger.Log("[AOV] deregister power event... end.");
                }
                if (viewMgr != null)
                {
                    SearchLogger.Log("main view did not destory now");
                    viewMgr.DestoryView();
                    // Nulled so that the next Init or InitCommonSearch creates a fresh
                    // ViewManager.
                    viewMgr = null;
                }
            }
            catch (Exception e)
            {
                SearchLogger.Log("Catch Exception : " + e.ToString());
            }
        }


        #region EVENT

        /// <summary>
        /// Mediator handler for the exit event. Callers other than search-all reset the REST
        /// parsing ID and send a KPI page-out with the exit method the key handler recorded; every
        /// caller then closes through the hide callback.
        /// </summary>
        public void OnExit(object o)
        {
            SearchLogger.Log("commonsearch version is:" + FunctionProvider.Instance.GetCommonSearchVer());
            if (!(callerID == CommonFunction.GetSearchAllAppName()))
            {
                SearchResultViewState.currentParsingRestID = "";
                KpiLogger.Instance.SendKpiPageOut(KpiLogger.Instance.pgExitMethod);
            }
            // hideHandler comes from Init, so this needs Init to have run; it passes null for both
            // arguments.
            hideHandler.Invoke(null, null);
        }
        /// <summary>
        /// Closes through the same hide callback as OnExit, but without the caller check or KPI
        /// logging.
        /// </summary>
        public void OnForceExit(object o)
        {
            // currently this handler should be called after boot only
            SearchLogger.Log("");
            hideHandler.Invoke(null, null);
        }


        // this window focus event is forwarded by flux        
        private void WindowFocusChanged(object sender, Window.FocusChangedEventArgs e)
        {
            // The performance marker name includes the focus state, for example
            // WINDOW_FOCUS_CHANGED_True_START.
            FunctionProvider.Instance.PerformanceCheck("WINDOW_FOCUS_CHANGED_" + e.FocusGained.ToString() + "_START");
            SearchLogger.Log("windows focus status: " + e.FocusGained.ToString());
            SearchLogger.Log("commonsearch version :" + FunctionProvider.Instance.GetCommonSearchVer());

            // While preloading, focus changes are ignored, including the forwarding to the detail
            // view.
            if (EnterPointState.preloading)
            {
                SearchLogger.Log("window active when preload, do nothing");
                return;
            }

            //send to ContentsBrowserDetail
            if (DetailViewState.isShown && DHDetailView.Instance.DHdetailInstance != null)
            {
                SearchLogger.Log("-----send windows focus state to ContentsBrowserDetail");
                DHDetailView.Instance.DHdetailInstance.WinFocusChange(e.FocusGained);
            }

            //if window focusd change, call corresponding view active/deactive api
            if (e.FocusGained == true)
            {
                // Gaining focus activates the view; losing it deactivates the view and clears the
                // NUI focus so no control keeps focus while the window is inactive.
                if (viewMgr != null)
                {
                    viewMgr.Active();
                }
            }
            else
            {
                SearchLogger.Log("windows deactive");
                if (viewMgr != null)
                {
                    viewMgr.Deactive();
                    Tizen.NUI.FocusManager.Instance.ClearFocus();
                }
            }
            FunctionProvider.Instance.PerformanceCheck("WINDOW_FOCUS_CHANGED_" + e.FocusGained.ToString() + "_END");
        }

        //key event forwarded by flux  
        private void KeyEventHandler(object sender, Window.KeyEventArgs e)
        {
            // Only key-down events are handled; key-up events fall through with no action.
            SearchLogger.Log("e.Key.State : " + e.Key.State.ToString());
            SearchLogger.Log("e.Key.KeyPressedName: " + e.Key.KeyPressedName);

            if (e.Key.State == Key.StateType.Down) //when key down
            {
                switch (e.Key.KeyPressedName)
                {
                    // The search key works only after a full show; search-all then exits, and
                    // other callers do nothing in the switch.
                    case "XF86Search":
                        if (!isCommonSearchLaunched)
                        {
                            SearchLogger.Log("common search did not shown, do nothing");
                            // This return also skips the quick-key processing below.
                            return;
                        }

                        if (callerID == CommonFunction.GetSearchAllAppName())
                        {
                            EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_EXIT); //exit app
                        }
                        break;

                    case "XF86Exit":
                        {
                            // The exit method is recorded on every Exit key press, but the exit
                            // event fires only from the partial result view.
                            KpiLogger.Instance.pgExitMethod = "exit";
                            if (StateMachine.SearchResultViewState.shownViewType == Shown_View_Type.PARTIAL_SEARCH_RESULT_VIEW_TYPE)
                            {
                                EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_EXIT); //exit app
                            }
                        }
                        break;
                    case "XF86Back":
                        {
                            // In the partial result view Back exits with method "return"; in other
                            // views it clears the keyword, refocuses the entry field and clears
                            // all full-view data.
                            if (StateMachine.SearchResultViewState.shownViewType == Shown_View_Type.PARTIAL_SEARCH_RESULT_VIEW_TYPE)
                            {
                                KpiLogger.Instance.pgExitMethod = "return";
                                EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_EXIT); //exit app
                            }
                            else
                            {
                                //reset keyword
                                viewMgr.SetEntryViewKeyword("");
                                // Example: Back in the full view empties the keyword, moves focus
                                // to the entry view, fires the clear event, and then passes
                                // XF86Back to the quick-key controller if no detail view is shown.
                                viewMgr.SetFocusToEntryView();
                                EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_CLEAR_FULL_SEARCH_VIEW_ALL_DATA);
                            }
                        }
                        break;
                    default:
                        break;
                }
                if (!DetailViewState.isShown)
                {
                    // Every key-down except an ignored search key reaches here, together with its
                    // timestamp.
                    QuickKeyController.Instance.ProcessKey(e.Key.KeyPressedName, e.Key.Time);
                }
            }
        }


        // Invoked by SAF Flux framework 
        public override void Resume(object viewinfo = null)
        {
            // Resume re-subscribes all handlers and resumes the view. For search-all it also
            // lazily starts voice and the power callback, but not Bixby.
            SearchLogger.Log("ResumeView");
            RemoveRegisteredEvent(true);
            RegisterEvent();

            if (viewMgr != null)
            {
                viewMgr.ResumeView();
                viewMgr.Active();
            }

            if (callerID == CommonFunction.GetSearchAllAppName())
            {
                if (!isVoiceInit)
                {
                    isVoiceInit = true;
                    InitVoice();
                }
                if (!isDevicePowerStateChangedCallbackRegistered)
                {
                    isDevicePowerStateChangedCallbackRegistered = true;
                    RegisterStateChangedCallbackSync();
                }
            }
        }

        // Invoked by SAF Flux framework 
        public override void Pause(object viewinfo = null)
        {
            // Pause does the reverse of Resume: it clears the launched flag, removes the window
            // handlers, and deactivates then pauses the view.
            SearchLogger.Log("PauseView");
            isCommonSearchLaunched = false;

            RemoveRegisteredEvent(false);

            if (viewMgr != null)
            {
                viewMgr.Deactive();
                viewMgr.PauseView();
            }
            //pause ContentsBrowserDetail manually
            if (DHDetailView.Instance.DHdetailInstance != null)
            {
                // The detail view is paused separately whenever an instance exists, whether or not
                // a view manager does.
                DHDetailView.Instance.DHdetailInstance.PauseView();
            }
        }

        /// <summary>
        /// The host calls this before Show; its outcome decides what Show does through
        /// EnterPointState and doNotShow.
        /// </summary>
        public override void SetData(object data)
        {
            SearchLogger.Log("invoke this callback to cook data");

            if (callerID != CommonFunction.GetSearchAllAppName())
            {
                if (data != null)
                {
                    // The as cast gives null for any data that is not a string, so non-string data
                    // clears the keyword.
                    EnterPointState.strKeyWords = data as string;
                    SearchLogger.Log("show commonsearch with keyword : " + EnterPointState.strKeyWords);
                }
            }

            else
            {
                // Search-all data goes through four cases set by isPreloaded and whether this
                // request is a preload.
                bool isPreloading = EnterPointState.CheckPreloading(data);
                // Cleared on every search-all call, so only the repeated-preload case below leaves
                // it set.
                doNotShow = false;
                if (isPreloaded == true) //not first time set data, clear before call EnterPointState.ChangeState
                {
                    if (isPreloading == true)
                    {
                        SearchLogger.Log("Preloaded before, and preloading case, set do not show flag.");

                        VoiceInteractionMgr.Instance.EnsureVIFListening(); // if voice loses notification or VIF state, call de-/Init()
                        // A repeated preload keeps the existing state untouched, and the following
                        // Show returns immediately.
                        doNotShow = true;

                        return;
                    }
                }
                if (isPreloaded == true && isPreloading == false)
                {
                    SearchLogger.Log("Preloaded before, and is *NOT* preloading case, proceed...");
                    // Each remaining case clears the state and then applies the new data when it
                    // is not null.
                    EnterPointState.ClearState();
                    if (data != null)
                    {
                        EnterPointState.ChangeState(data);
                    }
                }
                else if (isPreloaded == false && isPreloading == true)
                {
                    SearchLogger.Log("*NOT* Preloaded before, and preloading case, proceed...");
                    // Recorded only here, so a first non-preload call leaves isPreloaded false and
                    // a later preload still counts as the first one.
                    isPreloaded = true;
                    EnterPointState.ClearState();
                    if (data != null)
                    {
                        EnterPointState.ChangeState(data);
                    }
                }
                else
                {
                    SearchLogger.Log("*NOT* Preloaded before, and is *NOT* preloading case, proceed...");
                    EnterPointState.ClearState();
                    if (data != null)
                    {
                        EnterPointState.ChangeState(data);
                    }
                }
            }
        }

        /// <summary>
        /// Always returns null; nothing is passed back to the host.
        /// </summary>
        public override object GetData()
        {
            return null;
        }

        //not using
        public override void SetFocus(object viewinfo = null)
        {
        }
        /// <summary>
        /// Reloads the satellite resource assembly for the new menu locale, switches the resource
        /// culture, and broadcasts the language and OSD-direction changes.
        /// </summary>
        public void OnLocaleChanged(object o)
        {
            string menuLanguage;
            Tizen.TV.System.Information.SystemSettings.GetValueString(Tizen.TV.System.Information.SystemSettingsKey.LocaleCountry, out menuLanguage);
            string dotnetLanguage = CommonFunction.TizenToDotnetLocale(menuLanguage);
            SearchLogger.Log("menu language = " + menuLanguage + ", TizenToDotnetLocale(menuLanguage) = " + dotnetLanguage);

            try
            {
                // A load failure is only logged; the culture is still switched below.
                global::System.Runtime.Loader.AssemblyLoadContext.Default.LoadFromAssemblyPath(FunctionProvider.Instance.GetCommonSearchPath() + "shared/res/" + dotnetLanguage + "/SearchTextResources.resources.dll");
            }
            catch (Exception e)
            {
                SearchLogger.Log("Catch Exception : " + e.ToString());
            }

            SearchTextResources.TextResources.Resources.Culture = new global::System.Globalization.CultureInfo(dotnetLanguage);

            // The language event fires before the OSD-reverse event, and the reverse flag is
            // queried after the culture has changed.
            EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_CHANGE_LANGUAGE);

            bool isReversed;

            isReversed = FunctionProvider.Instance.IsOSDReversed();
            EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_OSD_REVERSE, isReversed);
        }

        #endregion

        static void Main(string[] args)
        {
            try
            {
                // Records a trace value and logs; it does not create the plug-in.
                Tizen.Tracer.TraceValue(0, "SEARCHALL:MAIN");
            }
            catch (Exception e)
            {
                SearchLogger.Log("Catch Exception : " + e.ToString());
            }

            SearchLogger.Log("main function");
        }
    }
}
