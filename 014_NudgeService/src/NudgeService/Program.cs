/*
 * Entry point of a transparent FLUX/NUI application that shows a StartPage only when Sso reports
 * no logged-in account. OnCreate sets up the components, menu language and TTS, puts a centered
 * root layout on its own layer, and grabs the exit key. Each app control reads the
 * IsHalfOfMaxDuration extra, then either builds and renders the page once or exits when an account
 * is logged in. Resume and pause toggle the zoom-fill hooks and focus acceptance, and OnTerminate
 * cleans up the components and the page.
 */
using System;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Sso;
using NudgeService.Common;
using NudgeService.Common.KPI;
using Tizen.TV.System;
using com.quavilor.tv.NudgeService;

namespace NudgeService
{
    class Program : FluxApplication
    {
        /// <summary>
        /// Created in OnCreate and passed to StartPage, so it must exist before the first app
        /// control arrives.
        /// </summary>
        private RootLayout rootLayout;
        /// <summary>
        /// Null until the first app control with no login; once built it is reused, so later
        /// launches don't render a second page.
        /// </summary>
        private StartPage startPage;

        public Program() : base(NUIApplication.WindowMode.Transparent)
        {
        }

        protected override void OnCreate()
        {
            Logger.Start();
            base.OnCreate();
            ComponentEntry.Initialize();
            Util.InitMenuLanguage();
            // Does nothing while the TTS setting is off; TtsWrapper runs Init itself when the
            // setting turns on later.
            TtsWrapper.Instance.Init();

            Window.Instance.SetTransparency(false);
            Window.Instance.BackgroundColor = Color.Transparent;

            Tizen.NUI.Layer nuiLayer = new Tizen.NUI.Layer();
            rootLayout = new RootLayout(nuiLayer) { Name = "MyAccount_RootLayout", ClippingMode = ClippingModeType.ClipToBoundingBox };
            ((FluxLayoutParam)rootLayout.LayoutParam).Align = Tizen.TV.FLUX.Component.Aligns.Center;
            Window.Instance.AddLayer(nuiLayer);

            // Registers the exit key with top-most priority for this window.
            TVWindow.GrabKey(Window.Instance, "XF86Exit", TVKeyGrabModes.TopMostRegister);

            Logger.Err("Current App version : " + Util.GetAppVersion());
            // The handler only logs; OnTerminate removes it.
            Window.Instance.FocusChanged += new EventHandler<Window.FocusChangedEventArgs>(Instance_FocusChanged);
            Logger.End();
        }

        private void Instance_FocusChanged(object sender, Window.FocusChangedEventArgs e)
        {
            Logger.Start();
            Logger.Err("[FocusGained] " + e.FocusGained.ToString());
        }

        protected override void OnLocaleChanged(LocaleChangedEventArgs e)
        {
            Logger.Start();
            base.OnLocaleChanged(e);
            Logger.End();
        }

        protected override void OnResume()
        {
            base.OnResume();
            Logger.Start();
            // Makes sure the window can take focus again each time the app resumes.
            if (!Window.Instance.IsFocusAcceptable())
            {
                Window.Instance.SetAcceptFocus(true);
            }
            UtilExtend.DisableZoomFill();
            Logger.End();
        }

        protected override void OnPause()
        {
            Logger.Start();
            UtilExtend.EnableZoomFill();
            base.OnPause();
        }

        protected override void OnAppControlReceived(AppControlReceivedEventArgs e)
        {
            Logger.Start();
            //For KPI
            SSOKPILog.Init(e.ReceivedAppControl);
            // A null app control returns without building a page or exiting, and without the End
            // log line.
            if (e.ReceivedAppControl == null)
            {
                Logger.Err("Received AppControl is NULL");
                return;
            }
            else
            {
                bool halfOfMaxDuration = false;
                string isHalfStr = string.Empty;
                if (e.ReceivedAppControl.ExtraData.TryGet("IsHalfOfMaxDuration", out isHalfStr))
                {
                    // Case-insensitive: "TRUE" gives true, while "yes", an empty value or a
                    // missing extra gives false.
                    halfOfMaxDuration = !string.IsNullOrEmpty(isHalfStr) && "true".Equals(isHalfStr.ToLowerInvariant());
                }
                // Any status other than 1 counts as no login.
                if (Sso.GetLoginStatus() != 1)
                {
                    Logger.Err("no account login");
                    // Later app controls with no login skip this, so a changed halfOfMaxDuration
                    // does not reach the existing page.
                    if (startPage == null)
                    {
                        startPage = new StartPage(rootLayout, halfOfMaxDuration);
                        startPage.RenderView();
                    }
                }
                else
                {
                    Logger.Err("have account login, exit");
                    Current.Exit();
                }
            }
            Logger.End();
        }

        protected override void OnTerminate()
        {
            Logger.Start();
            ComponentEntry.CleanUp();
            startPage?.DestroyView();
            // A new delegate over the same method and target equals the one added in OnCreate, so
            // this removes that handler.
            Window.Instance.FocusChanged -= new EventHandler<Window.FocusChangedEventArgs>(Instance_FocusChanged);
            base.OnTerminate();
        }

        /// <summary>
        /// Run blocks until the application's main loop ends; the app is disposed only after that.
        /// </summary>
        static void Main(string[] args)
        {
            Logger.Start();
            var app = new Program();
            app.Run(args);
            Logger.End("Main Func Dispose");
            app.Dispose();
        }
    }
}
