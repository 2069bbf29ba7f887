/*
 * A full-screen lock screen that keeps the store behind a PIN popup until the PIN is accepted,
 * then moves on to the view the user first asked for. RenderView builds the background layout and
 * header once. ShowView needs that layout; it maps the requested target to a view name, hooks key
 * and PIN events, and opens the popup. An accepted PIN starts a one-shot timer whose tick clears
 * router history, hides this view and navigates onward, while a hidden popup instead raises an
 * app-exit event. HideView removes the subscriptions and timer, and DestroyView disposes the
 * components so a later render rebuilds them.
 */
using System;
using LitJson;
using Tizen.NUI;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonStore
{
    class BrazilLockView : BaseView
    {
        public BrazilLockView() {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);

            ViewName = "BrazilLockView";
        }

        /// <summary>
        /// Taken from the navigation info on first render; if it is not a MainRoot, the background
        /// is never attached to anything.
        /// </summary>
        private MainRoot ParentView = null;
        private Layout BgLayout = null;
        private Layout headerBg = null;
        private Header LockViewHeader = null;

        /// <summary>
        /// Written by ShowView and read by NavigateNextView. detailAppid is set only for the
        /// "detail" target and used only when the target is DetailView.
        /// </summary>
        private string nextViewName = "";
        private string detailAppid = "";

        /// <summary>
        /// Holds the pending navigation timer after PIN acceptance; null when nothing is pending.
        /// </summary>
        private Timer navigateTimer = null;

        /// <summary>
        /// The BgLayout check makes rendering happen once, so repeated calls neither duplicate
        /// components nor replace ParentView.
        /// </summary>
        public override void RenderView(ViewInfo viewInfo = null)
        {
            if (BgLayout == null)
            {
                AppsLogger.Log("Render BrazilLockView!", AppsLogger.LogLevel.LOG_ERROR);
                ParentView = viewInfo?.navigateViewInfo?.ParentView as MainRoot;

                RenderbgLayout();
                RenderHeaderView();

                CommonFunctions.UpdateLayout(ParentView);
            }
            else
            {
                AppsLogger.Log("BrazilLockView already exist!", AppsLogger.LogLevel.LOG_ERROR);
            }
        }

        /// <summary>
        /// Fills its parent in both directions and is focusable, because ShowView gives it focus
        /// and listens for key events on it.
        /// </summary>
        private void RenderbgLayout()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            BgLayout = new Layout(LayoutTypes.GridLayout);
            BgLayout.Name = "LockViewBGLayout";

            BgLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            BgLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            BgLayout.LayoutParam.ItemGap = 0;
            BgLayout.LayoutParam.ExpandWidthToUIArea = true;
            BgLayout.Focusable = true;

            ParentView?.Add(BgLayout);
        }

        /// <summary>
        /// Must run after RenderbgLayout, since the header container is added to BgLayout. The
        /// inner "MainHeader" element gets equal left and right padding only if it exists and is a
        /// Layout.
        /// </summary>
        private void RenderHeaderView()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);

            headerBg = new Layout(LayoutTypes.BoxLayout);
            headerBg.UnitSizeHeight = OSDDefines.MAIN_HEADER_H;

            headerBg.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            headerBg.BackgroundColor = Color.Transparent;
            headerBg.Name = "LockViewHeaderBg";

            BgLayout.Add(headerBg);

            LockViewHeader = new Header("C_Header_01");
            LockViewHeader.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            LockViewHeader.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;

            LockViewHeader.Text = BrazilLockController.Instance.GetMainHeaderTitle();

            LockViewHeader.BackgroundColor = Color.Transparent;

            LockViewHeader.Name = "LockViewHeader";
            LockViewHeader.ExpandBgWidthToUIArea = false;

            Layout HeaderContainer = LockViewHeader.GetElement("MainHeader") as Layout;
            if (HeaderContainer != null)
            {
                HeaderContainer.LayoutParam.Padding.Left = HeaderContainer.LayoutParam.Padding.Right = OSDDefines.COMMON_PADDING_LEFT;
            }

            headerBg.Add(LockViewHeader);
        }

        /// <summary>
        /// Does nothing until RenderView has built BgLayout. An unknown Title falls back to
        /// MainView, as does "main".
        /// </summary>
        public override void ShowView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log("AppsVersion: " + CommonDefines.AppsVersion, AppsLogger.LogLevel.LOG_ERROR);

            if (BgLayout == null)
            {
                AppsLogger.Log(" BgLayout is null", AppsLogger.LogLevel.LOG_ERROR);
                return;
            }

            if(viewInfo != null && viewInfo.currentViewInfo.Parameter != null)
            {
                AppsViewInfo data = viewInfo.currentViewInfo.Parameter as AppsViewInfo;
                if(data != null)
                {
                    switch(data.Title)
                    {
                        case "main":
                            nextViewName = "MainView";
                            break;

                        case "setting":
                            nextViewName = "SettingView";
                            break;

                        case "detail":
                            nextViewName = "DetailView";
                            detailAppid = data.AppID;
                            break;

                        default:
                            nextViewName = "MainView";
                            break;
                    }
                    AppsLogger.Log("nextViewName = " + nextViewName + ", detailAppid = " + detailAppid, AppsLogger.LogLevel.LOG_ERROR);
                }
            }

            BgLayout.Show();
            // Paired with the removal in HideView.
            BgLayout.KeyEvent += KeyEventHandler;
            StoreFocusController.SetFocus(BgLayout);

            // Both subscriptions are removed in HideView, which NavigateNextView calls before
            // leaving.
            EventMediator.On("EVENT_PIN_ACCEPTED_LOCKVIEW", OnPinAccepted);
            EventMediator.On("EVENT_PIN_HIDE_LOCKVIEW", OnHidePinPopup);

            ShowPinPopup();
        }
            
        private void ShowPinPopup()
        {
            AppsLogger.Log("" , AppsLogger.LogLevel.LOG_ERROR);

            // The popup is anchored to the current focus, which ShowView has just moved to
            // BgLayout. The "ShowBrazilLockView" appId tags the request in the popup data.
            FluxViewEx currentFocus = StoreFocusController.GetCurrentFocus();
            JsonData data = new JsonData();
            data["appId"] = "ShowBrazilLockView";
            PopupController.ShowPopup(CommonDefines.PopupType.LockAppsPinPopup, currentFocus, data);
        }

        private void OnPinAccepted(object obj)
        {
            AppsLogger.Log("Pin accepted,  destroy the LockView,  Navigate to next View.", AppsLogger.LogLevel.LOG_ERROR);

            CreateDelayTimer();
        }

        /// <summary>
        /// Stopping first leaves at most one pending timer; NUI timers count in milliseconds, so
        /// navigation follows about 20 ms after acceptance.
        /// </summary>
        private void CreateDelayTimer()
        {
            StopDelayTimer();

            if (navigateTimer == null)
            {
                navigateTimer = new Timer(20);
                navigateTimer.Tick += DelayTimerTick;
                navigateTimer.Start();
            }
        }

        private void StopDelayTimer()
        {
            if (navigateTimer != null)
            {
                navigateTimer.Stop();
                navigateTimer.Tick -= DelayTimerTick;
                navigateTimer.Dispose();
                navigateTimer = null;
            }
        }

        /// <summary>
        /// Returning false stops the timer after its first tick, so navigation runs once. HideView,
        /// reached through NavigateNextView, also disposes the timer.
        /// </summary>
        private bool DelayTimerTick(object source, Timer.TickEventArgs e)
        {
            NavigateNextView();
            return false;
        }

        /// <summary>
        /// Order matters: the setting-view reset event fires and router history is cleared before
        /// this view hides and the next one is opened.
        /// </summary>
        private void NavigateNextView()
        {
            AppsLogger.Log("Navigate to " + nextViewName, AppsLogger.LogLevel.LOG_ERROR);

            EventMediator.Trigger("EVENT_RESET_SETTING_VIEW_STATUS", null);

            AppsLogger.Log("Clear the Router history.", AppsLogger.LogLevel.LOG_ERROR);
            Router.GetInstance().ClearHistory(false);

            HideView(null);

            ViewInfo viewInfo = new ViewInfo();
            AppsViewInfo data = new AppsViewInfo();

            if(nextViewName == "DetailView")
            {
                data.AppID = detailAppid;
            }

            // For MainView the ViewID is left at its default; other targets name their view
            // explicitly.
            if(nextViewName != "MainView")
            {
                viewInfo.navigateViewInfo.ViewID = nextViewName;
            }

            viewInfo.navigateViewInfo.Parameter = data;
            viewInfo.navigateViewInfo.ParentView = CommonFunctions.GetRootParent();
            
            Router.GetInstance().Navigate(nextViewName, viewInfo);

            AppsLogger.Log("Navigate end.", AppsLogger.LogLevel.LOG_ERROR);
        }

        /// <summary>
        /// Dismissing the PIN popup without a PIN exits the app rather than showing the store.
        /// </summary>
        private void OnHidePinPopup(object obj)
        {
            AppsLogger.Log("PinPopup hide,  exit Apps.", AppsLogger.LogLevel.LOG_ERROR);

            EventMediator.Trigger("EVENT_EXIT_APP", null);
        }

        /// <summary>
        /// Tolerates a null BgLayout and a missing timer, so it can run before rendering or more
        /// than once.
        /// </summary>
        public override void HideView(ViewInfo viewInfo = null)
        {
            EventMediator.Remove("EVENT_PIN_ACCEPTED_LOCKVIEW", OnPinAccepted);
            EventMediator.Remove("EVENT_PIN_HIDE_LOCKVIEW", OnHidePinPopup);

            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);

            StopDelayTimer();

            if (BgLayout != null)
            {
                BgLayout.Hide();
                BgLayout.KeyEvent -= KeyEventHandler;
            }
        }

        /// <summary>
        /// Disposes header, then its container, then the background, nulling each so RenderView's
        /// null check rebuilds them next time.
        /// </summary>
        public override void DestroyView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if (null != LockViewHeader)
            {
                CommonFunctions.ComponentDispose(LockViewHeader);
                LockViewHeader = null;
            }

            if (null != headerBg)
            {
                CommonFunctions.ComponentDispose(headerBg);
                headerBg = null;
            }

            if (null != BgLayout)
            {
                CommonFunctions.ComponentDispose(BgLayout);
                BgLayout = null;
            }
        }

        public override void ResumeView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
        }

        public override void PauseView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
        }

        public void SetDefaultFocus(ViewInfo viewInfo = null)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
        }

        public override void UpdateKPIOption()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
        }

        /// <summary>
        /// Only key-down of Back, Return or an arrow re-opens the PIN popup and consumes the event;
        /// key-up and other keys return false and pass through.
        /// </summary>
        public bool KeyEventHandler(object source, Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            AppsLogger.Log("  [KeyPressedName] : " + e.Key.KeyPressedName + " [KeyState] : " + e.Key.State.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            
            if (e.Key.State == Key.StateType.Down)
            {
                if(e.Key.KeyPressedName.Equals("XF86Back") ||
                   e.Key.KeyPressedName.Equals("Return") ||
                   e.Key.KeyPressedName.Equals("Up") ||
                   e.Key.KeyPressedName.Equals("Down") ||
                   e.Key.KeyPressedName.Equals("Left") ||
                   e.Key.KeyPressedName.Equals("Right"))
                {
                    AppsLogger.Log("Press on LockView,  show PinPopup", AppsLogger.LogLevel.LOG_ERROR);
                    ShowPinPopup();
                    return true;
                }
            }

            return false;
        }
    }
}
