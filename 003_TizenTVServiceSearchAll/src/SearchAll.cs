/*
 * Runs the TV search application as a transparent FLUX app that hosts a search UI plug-in. Main
 * pre-initializes profiling and components, decides from the launch arguments whether this is a
 * preload, and runs the one static Program. The constructor picks the plug-in, and the lifecycle
 * overrides relay to it: OnCreate initializes it, each app control request feeds data and shows
 * it, and pause, resume and terminate are passed on. Each resume schedules an idle step that
 * disables a fixed list of settings menu items under the app's caller id. Pause and terminate
 * re-enable those items.
 */
using System;
using System.Linq;
using Tizen;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX.Component.Extension;
using Tizen.TV.Service.Settings;
using Tizen.TV.Service.SAFSdk;
using Tizen.TV.System.Information;
using Tizen.Uix.InputMethodManager;
using Tizen.TV.UIFW.UIConfig;
using System.Runtime.CompilerServices;

namespace Tizen.TV.Service.SearchAll
{
    public class CAPI
    {
        /// <summary>
        /// Sets the variable through libc with overwrite on, so an existing value is replaced. It
        /// returns setenv's own result code.
        /// </summary>
        public static int SetEnv(string e, string v)
        {
            SearchLogger.Log("-----SetEnv: "+ e,"/home/abuild/rpmbuild/BUILD/com.quavilor.tv.searchall-0.0.1/SearchAll/SearchAll.cs","SetEnv",40);
            return Interop.CAPI.setenv(e, v, true);
        }
    }

    class Program : FluxApplication
    {
        private delegate void idleCallbackFunctionDelegate();
        /// <summary>
        /// The plug-in that does the actual search UI. Every later use checks it for null, so if no
        /// plug-in could be created, the lifecycle methods do nothing for it.
        /// </summary>
        private UIPlugIn commonSearch = null;
        /// <summary>
        /// This id is passed to the plug-in and used as the owner key when settings menu items are
        /// disabled and re-enabled. Using the same value in both places is what lets pause and
        /// terminate undo the idle step.
        /// </summary>
        private static readonly string callerID = "com.quavilor.tv.searchall";
        private static Program myProgram = new Program();
        /// <summary>
        /// Set in Main before Run, and read in OnCreate to skip building the root layout when the
        /// app is only being preloaded.
        /// </summary>
        private static bool isPreLoading = false;
        /// <summary>
        /// Created in OnCreate and handed to AddIdle on every resume.
        /// </summary>
        private Delegate idleEventDelegate;

        private string countryCode;

        /// <summary>
        /// Runs when the static myProgram field is initialized, so the plug-in is chosen before Run
        /// starts the lifecycle.
        /// </summary>
        public Program() : base(WindowMode.Transparent)
        {
            SearchLogger.Log("init Program","/home/abuild/rpmbuild/BUILD/com.quavilor.tv.searchall-0.0.1/SearchAll/SearchAll.cs",".ctor",58);

            SearchLogger.Log("countryCode: "+countryCode,"/home/abuild/rpmbuild/BUILD/com.quavilor.tv.searchall-0.0.1/SearchAll/SearchAll.cs",".ctor",60);
            // countryCode is an instance field with no initializer, so at this point it is still
            // null and the system locale country is always read here.
            if (string.IsNullOrEmpty(countryCode))
            {
                Tizen.TV.System.Information.SystemSettings.GetValueString(Tizen.TV.System.Information.SystemSettingsKey.LocaleCountry, out countryCode);
                SearchLogger.Log("countryCode: "+countryCode,"/home/abuild/rpmbuild/BUILD/com.quavilor.tv.searchall-0.0.1/SearchAll/SearchAll.cs",".ctor",64);
            }

            // For CN, the plug-in is first tried from the net6.0-tizen8.0 build, then from the
            // netcoreapp2.0 build if that returns null. An exception in either try resets
            // commonSearch to null, so the generic plug-in below is used instead.
            if (countryCode == "CN")
            {
                try
                {
                    FunctionProvider.Instance.PerformanceCheck("ON_CREATE_CNCOMMONSEARCH_START");
                    string id = "CNCommonSearchPlugin";
                    string callerId = "com.quavilor.tv.cnsearch";
                    string path = "/opt/usr/apps/com.quavilor.tv.cnsearch/shared/lib/net6.0-tizen8.0/CNCommonSearch.dll";
                    string name = "CNCommonSearch.dll";
                    string type = "Tizen.TV.Service.CNCommonSearch.CommonSearch";

                    commonSearch = UIPlugInFactory.Instance.CreateUIPlugIn(id, callerId, path, name, type);
                    if (commonSearch == null)
                    {
                        path = "/opt/usr/apps/com.quavilor.tv.cnsearch/shared/lib/netcoreapp2.0/CNCommonSearch.dll";
                        SearchLogger.Log("CNsearch.dll path ==> "+path,"/home/abuild/rpmbuild/BUILD/com.quavilor.tv.searchall-0.0.1/SearchAll/SearchAll.cs",".ctor",87);
                        commonSearch = UIPlugInFactory.Instance.CreateUIPlugIn(id, callerId, path, name, type);
                    }

                    FunctionProvider.Instance.PerformanceCheck("ON_CREATE_CNCOMMONSEARCH_END");
                }
                catch (Exception err)
                {
                    SearchLogger.Log("error "+err,"/home/abuild/rpmbuild/BUILD/com.quavilor.tv.searchall-0.0.1/SearchAll/SearchAll.cs",".ctor",100);
                    commonSearch = null;
                }
            }

            // Also reached when the CN attempts fail. If this call returns null as well, the app
            // runs with no plug-in.
            if (commonSearch == null)
            {
                string id = "CommonSearchPlugin";
                string callerId = "com.quavilor.tv.searchall";
                string path = "/opt/usr/apps/com.quavilor.tv.searchall/shared/res/CommonSearch.dll";
                string name = "CommonSearch.dll";
                string type = "Tizen.TV.Service.CommonSearch.CommonSearch";

                FunctionProvider.Instance.PerformanceCheck("ON_CREATE_COMMONSEARCH_START");
                commonSearch = UIPlugInFactory.Instance.CreateUIPlugIn(id, callerId, path, name, type);
                FunctionProvider.Instance.PerformanceCheck("ON_CREATE_COMMONSEARCH_END");
            }
        }
        /// <summary>
        /// Sets the remote-control pointing mode and initializes the FLUX component sets before
        /// base.OnCreate. The window is then kept hidden, so nothing appears until the plug-in
        /// shows itself.
        /// </summary>
        protected override void OnCreate()
        {
            FunctionProvider.Instance.PerformanceCheck("ON_CREATE_START");
            FunctionProvider.Instance.PerformanceCheck("INIT_FLUX_START");
            Tizen.TV.UIFW.UIConfig.UIConfig.SupportPointingMode = Tizen.TV.UIFW.UIConfig.UIConfig.PointingMode.Rc;
            ComponentEntry.Initialize();
            ComponentExtensionEntry.Initialize();
            FunctionProvider.Instance.PerformanceCheck("INIT_FLUX_END");
            base.OnCreate();
            SearchLogger.Log("base.OnCreate() finished","/home/abuild/rpmbuild/BUILD/com.quavilor.tv.searchall-0.0.1/SearchAll/SearchAll.cs","OnCreate",140);
            Window.Instance.Hide();
            RootLayout _layout = null;
            // When preloading, or when building the layout throws, _layout stays null and the
            // plug-in's Init receives null as its parent.
            if (isPreLoading != true)
            {
                FunctionProvider.Instance.PerformanceCheck("CREATE_ROOT_VIEW_START");
                try
                {
                    _layout = new RootLayout(Window.Instance.GetDefaultLayer(), LayoutTypes.LinearLayout, true)
                    {
                        Name = "rootLayout",
                        LayoutParam = { Align = Aligns.HCenterVCenter },
                    };
                }
                catch (Exception e)
                {
                    SearchLogger.Log("----- error : " + e,"/home/abuild/rpmbuild/BUILD/com.quavilor.tv.searchall-0.0.1/SearchAll/SearchAll.cs","OnCreate",164);
                }
                FunctionProvider.Instance.PerformanceCheck("CREATE_ROOT_VIEW_END");
            }

            Window.Instance.BackgroundColor = Color.Transparent;

            if (commonSearch != null)
            {
                FunctionProvider.Instance.PerformanceCheck("CREATE_COMMON_SEARCH_START");
                // HideSearchHandler is the close callback: the plug-in calls it to dismiss search,
                // and that ends the app.
                commonSearch.Init(_layout, callerID, HideSearchHandler);
                FunctionProvider.Instance.PerformanceCheck("CREATE_COMMON_SEARCH_END");
            }

            // Must exist before OnResume passes it to AddIdle.
            idleEventDelegate = new idleCallbackFunctionDelegate(IdleCallbackFunction);

            FunctionProvider.Instance.PerformanceCheck("ON_CREATE_END");
        }

        /// <summary>
        /// Both parameters default to null, so it also matches a callback that passes nothing. The
        /// order is: stop the video player, lower and hide the window, then Exit. If any step
        /// throws, only the exception message is logged and the later steps are skipped.
        /// </summary>
        public void HideSearchHandler(object sender=null, object data=null)
        {
            try{

                SearchLogger.Log("search all hiden callback","/home/abuild/rpmbuild/BUILD/com.quavilor.tv.searchall-0.0.1/SearchAll/SearchAll.cs","HideSearchHandler",192);
                    
                TerminateVideoPlayerApp();

                Window.Instance.Lower();

                Window.Instance.Hide();

                Exit();
                }catch (Exception e){
                    SearchLogger.Log("got exception error : "+e.Message,"/home/abuild/rpmbuild/BUILD/com.quavilor.tv.searchall-0.0.1/SearchAll/SearchAll.cs","HideSearchHandler",204);
                }
        }

        /// <summary>
        /// SetData runs before Show, so the plug-in shows with the data from this request. Every
        /// new request goes through both steps.
        /// </summary>
        protected override void OnAppControlReceived(AppControlReceivedEventArgs e)
        {
            FunctionProvider.Instance.PerformanceCheck("ON_APP_CONTROL_RECEIVED_START");

            SearchLogger.Log("OnAppControlReceived","/home/abuild/rpmbuild/BUILD/com.quavilor.tv.searchall-0.0.1/SearchAll/SearchAll.cs","OnAppControlReceived",218);
            if (commonSearch != null)
                commonSearch.SetData(e);

            if (commonSearch != null)
                commonSearch.Show();

            FunctionProvider.Instance.PerformanceCheck("ON_APP_CONTROL_RECEIVED_END");
        }

        /// <summary>
        /// Removing this app's disabled items gives back the menu entries that IdleCallbackFunction
        /// turned off. Errors there are logged and not rethrown.
        /// </summary>
        protected override void OnPause()
        {
            SearchLogger.Log("OnPause","/home/abuild/rpmbuild/BUILD/com.quavilor.tv.searchall-0.0.1/SearchAll/SearchAll.cs","OnPause",240);
            base.OnPause();

            if (commonSearch != null)
                commonSearch.Pause();

            try{
                    SearchLogger.Log("enable menu item start","/home/abuild/rpmbuild/BUILD/com.quavilor.tv.searchall-0.0.1/SearchAll/SearchAll.cs","OnPause",249);
                    Settings.Settings.RemoveDisabledItemsByAppname(callerID);
                    SearchLogger.Log("enable menu item end","/home/abuild/rpmbuild/BUILD/com.quavilor.tv.searchall-0.0.1/SearchAll/SearchAll.cs","OnPause",251);
                }catch (Exception e){
                    SearchLogger.Log("Catch Exception : "+e,"/home/abuild/rpmbuild/BUILD/com.quavilor.tv.searchall-0.0.1/SearchAll/SearchAll.cs","OnPause",255);
                } 
        }

        /// <summary>
        /// First clears anything this app already disabled, then disables the nine listed menu ids
        /// under callerID. Each resume therefore starts again from the same state instead of adding
        /// to it. In lite mode the input method is prelaunched; a failure there is logged and does
        /// not stop the end mark.
        /// </summary>
        void IdleCallbackFunction()
        {
            SearchLogger.Log("disable menu item start","/home/abuild/rpmbuild/BUILD/com.quavilor.tv.searchall-0.0.1/SearchAll/SearchAll.cs","IdleCallbackFunction",262);
            Settings.Settings.RemoveDisabledItemsByAppname(callerID);
            string[] disableAppMenus = { "picturesize", "3d", "pip", "resetpicture", "broadcasting","setup","osd-language","self-diagnosis-reset","sm-zoom-to-fill"};
            Settings.Settings.DisableItemsByList(disableAppMenus, disableAppMenus.Length, callerID);
            SearchLogger.Log("disable menu item end","/home/abuild/rpmbuild/BUILD/com.quavilor.tv.searchall-0.0.1/SearchAll/SearchAll.cs","IdleCallbackFunction",266);

            if (FunctionProvider.Instance.IsLiteMode())
            {
                SearchLogger.Log("it is lite mode, need to preload IME","/home/abuild/rpmbuild/BUILD/com.quavilor.tv.searchall-0.0.1/SearchAll/SearchAll.cs","IdleCallbackFunction",269);
                FunctionProvider.Instance.PerformanceCheck("IMEMANAGER_PRELAUNCH_IME_START");
                try
                {
                    Tizen.Uix.InputMethodManager.Manager.PrelaunchIME();
                }catch (Exception e){
                    SearchLogger.Log("Catch Exception : "+e,"/home/abuild/rpmbuild/BUILD/com.quavilor.tv.searchall-0.0.1/SearchAll/SearchAll.cs","IdleCallbackFunction",278);
                }
                FunctionProvider.Instance.PerformanceCheck("IMEMANAGER_PRELAUNCH_IME_END");
            }
            else
            {
                SearchLogger.Log("it is not lite mode, not need to preload IME","/home/abuild/rpmbuild/BUILD/com.quavilor.tv.searchall-0.0.1/SearchAll/SearchAll.cs","IdleCallbackFunction",287);
            }
        }

        protected override void OnResume()
        {
            FunctionProvider.Instance.PerformanceCheck("ON_RESUME_START");

            SearchLogger.Log("OnResume","/home/abuild/rpmbuild/BUILD/com.quavilor.tv.searchall-0.0.1/SearchAll/SearchAll.cs","OnResume",297);
            base.OnResume();

            SearchLogger.Log("base.OnResume finished","/home/abuild/rpmbuild/BUILD/com.quavilor.tv.searchall-0.0.1/SearchAll/SearchAll.cs","OnResume",299);
            if (commonSearch != null)
                commonSearch.Resume();

            // AddIdle runs IdleCallbackFunction once the main loop is idle. If it cannot be
            // registered, the callback runs right away, so the menu items are still disabled on
            // this resume.
            if (myProgram.AddIdle(idleEventDelegate) != true)
            {
                SearchLogger.Log("Error Add Idle function.","/home/abuild/rpmbuild/BUILD/com.quavilor.tv.searchall-0.0.1/SearchAll/SearchAll.cs","OnResume",309);
                IdleCallbackFunction();
            }

            FunctionProvider.Instance.PerformanceCheck("ON_RESUME_END");
        }

        /// <summary>
        /// Static and best-effort: the player is terminated only if it is reported as running. The
        /// running context is disposed by the using block, and any exception is logged at error
        /// level and swallowed.
        /// </summary>
        public static void TerminateVideoPlayerApp()
        {
            try{
                SearchLogger.E("terminate video app","/home/abuild/rpmbuild/BUILD/com.quavilor.tv.searchall-0.0.1/SearchAll/SearchAll.cs","TerminateVideoPlayerApp",319);
                string appId = "org.tizen.mycontent-video-player-tv";
                bool videoplayerExist = ApplicationManager.IsRunning(appId);
                SearchLogger.E("videoplayerExist = ["+videoplayerExist+"]","/home/abuild/rpmbuild/BUILD/com.quavilor.tv.searchall-0.0.1/SearchAll/SearchAll.cs","TerminateVideoPlayerApp",322);
                if ( videoplayerExist == true)
                {
                    using (ApplicationRunningContext context = new ApplicationRunningContext(appId)){
                        SearchLogger.E(context.ApplicationId+"state is "+context.State.ToString(),"/home/abuild/rpmbuild/BUILD/com.quavilor.tv.searchall-0.0.1/SearchAll/SearchAll.cs","TerminateVideoPlayerApp",328);
                        ApplicationManager.TerminateBackgroundApplication(context);
                    }
                }


            }
            catch (Exception e){
                    SearchLogger.E("exceptin:"+e,"/home/abuild/rpmbuild/BUILD/com.quavilor.tv.searchall-0.0.1/SearchAll/SearchAll.cs","TerminateVideoPlayerApp",335);
                } 
        }

        /// <summary>
        /// The plug-in is destroyed and the Recycler cleared only if a plug-in exists; the menu
        /// items are re-enabled in every case. ComponentEntry.CleanUp and base.OnTerminate sit
        /// outside the try, so they run even when those steps throw.
        /// </summary>
        protected override void OnTerminate()
        {
            SearchLogger.Log("OnTerminate","/home/abuild/rpmbuild/BUILD/com.quavilor.tv.searchall-0.0.1/SearchAll/SearchAll.cs","OnTerminate",344);
            try
            {
                if (commonSearch != null)
                {
                    commonSearch.Destroy();
                    commonSearch = null;
                    Recycler.Instance.ClearAll();
                }
                SearchLogger.Log("enable menu item start","/home/abuild/rpmbuild/BUILD/com.quavilor.tv.searchall-0.0.1/SearchAll/SearchAll.cs","OnTerminate",360);
                Settings.Settings.RemoveDisabledItemsByAppname(callerID);
                SearchLogger.Log("enable menu item end","/home/abuild/rpmbuild/BUILD/com.quavilor.tv.searchall-0.0.1/SearchAll/SearchAll.cs","OnTerminate",362);
            }catch (Exception e){
                    SearchLogger.Log("Catch Exception : "+e,"/home/abuild/rpmbuild/BUILD/com.quavilor.tv.searchall-0.0.1/SearchAll/SearchAll.cs","OnTerminate",366);
                }
            ComponentEntry.CleanUp();
            base.OnTerminate();
            SearchLogger.Log("OnTerminate end","/home/abuild/rpmbuild/BUILD/com.quavilor.tv.searchall-0.0.1/SearchAll/SearchAll.cs","OnTerminate",372);
        }

        protected override void OnLowMemory(LowMemoryEventArgs e)
        {
            SearchLogger.Log("OnLowMemory","/home/abuild/rpmbuild/BUILD/com.quavilor.tv.searchall-0.0.1/SearchAll/SearchAll.cs","OnLowMemory",381);
            base.OnLowMemory(e);
        }

        /// <summary>
        /// A change of menu language closes the app, after the video player is stopped, instead of
        /// updating the UI in place.
        /// </summary>
        protected override void OnLocaleChanged(LocaleChangedEventArgs e)
        {
            SearchLogger.Log("menu language changed","/home/abuild/rpmbuild/BUILD/com.quavilor.tv.searchall-0.0.1/SearchAll/SearchAll.cs","OnLocaleChanged",391);
                try{

                    SearchLogger.Log("Exit searchall.","/home/abuild/rpmbuild/BUILD/com.quavilor.tv.searchall-0.0.1/SearchAll/SearchAll.cs","OnLocaleChanged",394);
                    TerminateVideoPlayerApp();
                    Exit();
                }catch (Exception ex){
                    SearchLogger.Log("got exception error : "+ex.Message,"/home/abuild/rpmbuild/BUILD/com.quavilor.tv.searchall-0.0.1/SearchAll/SearchAll.cs","OnLocaleChanged",400);
                }
        }

        /// <summary>
        /// Streamline setup and component pre-initialization run before the arguments are read and
        /// before Run. Any exception, including one that escapes Run, is logged and Main returns
        /// normally.
        /// </summary>
        static void Main(string[] args)
        {
            try
            {
                /********* PRE-INITIALIZING OF "SearchAll" applcation *********/
                Streamline.Instance.AnnotateSetup();
                // The first PerformanceCheck is the first Streamline annotation, so it only comes
                // after setup has run.
                FunctionProvider.Instance.PerformanceCheck("MAIN");
                FunctionProvider.Instance.PerformanceCheck("PreInitializeAsync_START");
                ComponentEntry.PreInitializeAsync();
                FunctionProvider.Instance.PerformanceCheck("PreInitializeAsync_END");
                /******************* END OF PRE-INITIALIZING ******************/
                string argStr = string.Join(" // ", args);

                SearchLogger.Log("args = "+argStr,"/home/abuild/rpmbuild/BUILD/com.quavilor.tv.searchall-0.0.1/SearchAll/SearchAll.cs","Main",420);

                foreach(string str in args)
                {
                    SearchLogger.Log(str,"/home/abuild/rpmbuild/BUILD/com.quavilor.tv.searchall-0.0.1/SearchAll/SearchAll.cs","Main",423);
                }

                // The arguments are joined with " // " and searched as one string, so "preloading"
                // anywhere in any argument counts. isPreLoading has to be set here, before Run,
                // because OnCreate reads it.
                if (argStr.Contains("preloading"))
                {
                    isPreLoading = true;
                }

                // can check if App launched by power button
                if (argStr.Contains("PAAAAAEEAAAQAAAAX19BUFBfU1ZDX1VSSV9fABwAAABwb3dlcjovL1BPV0VSX1NUQVRFX1NUQU5EQlkA") ||
                        argStr.Contains("power://POWER_STATE_STANDBY"))
                {
                    // A power standby marker, in either of the two forms checked, also switches
                    // the app to preload mode.
                    SearchLogger.Log("power://POWER_STATE_STANDBY flag is detected! preloading first!","/home/abuild/rpmbuild/BUILD/com.quavilor.tv.searchall-0.0.1/SearchAll/SearchAll.cs","Main",439);
                    isPreLoading = true; 
                }

                SearchLogger.Log("main function preloading == "+isPreLoading,"/home/abuild/rpmbuild/BUILD/com.quavilor.tv.searchall-0.0.1/SearchAll/SearchAll.cs","Main",443);

                if (myProgram != null)
                {
                    SearchLogger.Log("myProgram runing","/home/abuild/rpmbuild/BUILD/com.quavilor.tv.searchall-0.0.1/SearchAll/SearchAll.cs","Main",447);
                    myProgram.Run(args);
                }
            }
            catch (Exception e) 
            {
                SearchLogger.Log("Catch Exception : "+e,"/home/abuild/rpmbuild/BUILD/com.quavilor.tv.searchall-0.0.1/SearchAll/SearchAll.cs","Main",453);
            }

        }
    }
}
