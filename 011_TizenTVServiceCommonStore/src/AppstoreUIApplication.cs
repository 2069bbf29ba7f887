using System;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// The store's application: a FLUX application on its own window (or a flip product's desktop
    /// window) that can run work once the loop is idle, and that names the store's views and view
    /// models for the router.
    /// </summary>
    public class AppstoreUIApplication : FluxApplication
    {
        public AppstoreUIApplication(string appId, WindowMode windowMode) : base(windowMode)
        {
            RegisterViews();
        }

        public AppstoreUIApplication(string appId, Size2D windowSize, Position2D windowPosition, IBorderInterface borderInterface, WindowMode windowMode) : base(windowMode)
        {
            RegisterViews();
        }

        /// <summary>The window's focus changes reach OnWindowFocusIn and OnWindowFocusOut.</summary>
        protected override void OnCreate()
        {
            base.OnCreate();
            Window.Instance.FocusChanged += (sender, e) =>
            {
                if (e.FocusGained)
                {
                    OnWindowFocusIn();
                }
                else
                {
                    OnWindowFocusOut();
                }
            };
        }

        /// <summary>Runs the delegate once the loop is idle; false where it can't be queued.</summary>
        public bool AddIdle(Delegate func)
        {
            if (func == null)
            {
                return false;
            }
            Platform.Host.Post(() => func.DynamicInvoke());
            return true;
        }

        /// <summary>The store's window got the focus.</summary>
        public virtual void OnWindowFocusIn()
        {
        }

        /// <summary>The store's window lost the focus.</summary>
        public virtual void OnWindowFocusOut()
        {
        }

        /// <summary>The store's pages and popups by the names it navigates to, and the view model of each page.</summary>
        private static void RegisterViews()
        {
            Router.RegisterView("MainView", typeof(MainView));
            Router.RegisterView("DetailView", typeof(DetailView));
            Router.RegisterView("MainGroupView", typeof(MainGroupView));
            Router.RegisterView("SettingView", typeof(SettingView));
            Router.RegisterView("BrazilLockView", typeof(BrazilLockView));
            Router.RegisterView("PinPopupView", typeof(PinPopupView));
            Router.RegisterView("SmartHubView", typeof(SmartHubView));
            Router.RegisterView("SearchAllView", typeof(SearchAllView));
            Router.RegisterView("AutoUpdatePopupView", typeof(AutoUpdatePopupView));
            Router.RegisterView("SettingCopyRightPopupView", typeof(SettingCopyRightPopupView));
            Router.RegisterView("SettingUserCountPopupView", typeof(SettingUserCountPopupView));
            Router.RegisterView("DeleteAppPopupView", typeof(DeleteAppPopupView));
            Router.RegisterView("DetailMorePopupView", typeof(DetailMorePopupView));
            ViewModelContainer.RegisterViewModel("DetailView", typeof(DetailViewModel));
            ViewModelContainer.RegisterViewModel("MainGroupView", typeof(MainGroupViewModel));
            ViewModelContainer.RegisterViewModel("SettingView", typeof(SettingViewModel));
            ViewModelContainer.RegisterViewModel("DeleteAppPopupView", typeof(DeleteAppsViewModel));
        }
    }
}
