/*
 * Shows a modal popup above a dimmed screen and tears it down again. ShowView reads a
 * BasePopupPara from the navigation info, dims the screen and raises the shared popup parent. It
 * then adds a full-screen transparent host layout, picks a bottom or right popup component by
 * popup type, and fills it through title, button, content and focus-rule steps, most of them
 * virtual hooks for subclasses. A 60-second timer is restarted on focus changes and key releases,
 * except for LockAppsPinPopup. HideView undoes the dim, timer, subscription and popup, and returns
 * focus to the saved widget; DestroyView disposes the host layout.
 */
using System;
using System.Text;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.Flux.SAF;
using Tizen.NUI.Binding;
using Tizen.NUI.Constants;
using Tizen.NUI.Components;
using Tizen.NUI.Text;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Actions;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX.Stores;

namespace Tizen.TV.Service.CommonStore
{
    internal class BasePopupView : IBaseView
    {
        /// <summary>
        /// Parameters that reach the view through navigateViewInfo.Parameter. The defaults give a
        /// 120x100 popup of type NONE, which RenderBasePopup does not support, so a caller must at
        /// least set Type.
        /// </summary>
        public class BasePopupPara
        {
            public BasePopupPara()
            {
                Width = 120;
                Height = 100;
                Type = CommonDefines.PopupType.NONE;
                Model = null;
                LastFocusV = null;
                Param = null;
            }

            public int Width { get; set; }
            public int Height { get; set; }
            public CommonDefines.PopupType Type { get; set; }
            public Object Model { get; set; }
            public FluxViewEx LastFocusV { get; set; }
            public Object Param { get; set; }
        }

        /// <summary>
        /// Reads straight from para, so it throws until RenderView or ShowView has stored a
        /// parameter.
        /// </summary>
        public float Width
        {
            get { return para.Width; }
        }

        public float Height
        {
            get { return para.Height; }
        }
        /// <summary>
        /// Copied into the popup component's Name in RenderBasePopup.
        /// </summary>
        protected string ViewName = "basePopup";
        /// <summary>
        /// Created again on every ShowView, only hidden by HideView, and disposed by DestroyView.
        /// </summary>
        public Layout baseBgView;
        protected BasePopupPara para;
        protected Timer timer;
        protected PopupBase basePopup;
        private Timer scrollTimer;
        /// <summary>
        /// Set to true just before the popup is built so subclass hooks can tell the first render
        /// apart; HideView clears it.
        /// </summary>
        protected bool isFirstEntered;
        private FluxView ParentView;

        public BasePopupView()
        {

        }

        /// <summary>
        /// Only captures the parent view and parameter; nothing is drawn here. A parameter that is
        /// not a BasePopupPara leaves para null through the as-cast.
        /// </summary>
        public void RenderView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if (viewInfo != null && viewInfo.navigateViewInfo.Parameter != null)
            {
                ParentView = viewInfo.navigateViewInfo.ParentView;
                para = viewInfo.navigateViewInfo.Parameter as BasePopupPara;
            }
        }

        /// <summary>
        /// Without a usable viewInfo, this falls back to the para stored by an earlier RenderView;
        /// if there is none, it logs and returns before dimming anything.
        /// </summary>
        public virtual void ShowView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log("BasePopupView");

            if (viewInfo != null && viewInfo.navigateViewInfo.Parameter != null)
            {
                ParentView = viewInfo.navigateViewInfo.ParentView;
                para = viewInfo.navigateViewInfo.Parameter as BasePopupPara;
            }

            if (para == null)
            {
                AppsLogger.Log("Wrong para!!!");
                return;
            }

            AppsLogger.Log("para:" + para.ToString() + ",width: " + para.Width + ",height:" + para.Height);
            // The dim is drawn and the popup parent raised before the host layout is added, so the
            // popup sits above both.
            DimView.Instance.RenderDim(CommonDefines.DimType.eDimPopup);
            CommonFunctions.GetPopupParent().RaiseToTop();
            RenderBaseBgView();
            isFirstEntered = true;
            RenderBasePopup();
            baseBgView.Show();

            // Runs after RenderBasePopup so an override can refer to the buttons and content that
            // already exist.
            SetFocusRule();
            if (para.Type != CommonDefines.PopupType.LockAppsPinPopup)
            {
                StartTimer();
            }
        }

        /// <summary>
        /// Builds an absolute, fill-sized, centred, transparent layer on the popup parent that
        /// serves as the container for the popup component.
        /// </summary>
        private void RenderBaseBgView()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            baseBgView = new Layout(LayoutTypes.Absolute);
            baseBgView.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fill;
            baseBgView.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fill;
            baseBgView.BackgroundColor = Color.Transparent;
            baseBgView.LayoutParam.Align = Aligns.Center;
            CommonFunctions.GetPopupParent().Add(baseBgView);
        }

        /// <summary>
        /// Maps the popup type to one of three component styles: basic bottom, large bottom or
        /// large right. Any other type, including NONE, logs and returns without creating a
        /// component or calling the hooks, but ShowView still shows the empty host and starts the
        /// timer.
        /// </summary>
        private void RenderBasePopup()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            switch (para.Type)
            {
                case CommonDefines.PopupType.AutoUpdatePopup:
                case CommonDefines.PopupType.SettingUserCountPopup:
                case CommonDefines.PopupType.SettingActivationPopup:
                case CommonDefines.PopupType.LockAppsPinPopup:
                case CommonDefines.PopupType.SmartHubInfoPopup:
                    basePopup = new PopupBottom("P_PopupBasicBottom_01");
                    break;
                case CommonDefines.PopupType.RatingPopup:
                case CommonDefines.PopupType.DetailMorePopup:
                case CommonDefines.PopupType.SettingCopyRightPopup:
                case CommonDefines.PopupType.DeveloperPopup:
                    basePopup = new PopupBottom("P_PopupLargeBottom_01");
                    break;

                case CommonDefines.PopupType.UsbInstallPopup:
                case CommonDefines.PopupType.DeletePopup:
                    basePopup = new PopupRight("P_PopupLargeRight_01");
                    break;

                default:
                    AppsLogger.Log("Unsupported popup type: " + para.Type);
                    return;
            }

            // With the BasePopupPara defaults, this gives a UnitSize of 120 by 100.
            basePopup.UnitSize = new UnitSize(para.Width, para.Height);
            basePopup.Name = ViewName;
            // HideView removes this subscription before disposing the component.
            basePopup.ButtonEvent += PopupButtonEventHandler;
            baseBgView.Add(basePopup);
            // Title first, then buttons, then content; the last two are the overridable hooks.
            RenderTitleView();
            RenderButtonView();
            RenderContentView();
        }

        /// <summary>
        /// Sets a localized title per type. DeveloperPopup keeps no title, and LockAppsPinPopup
        /// gets one only when Param is a LitJson JsonData object. Types without a case leave the
        /// title untouched.
        /// </summary>
        private void RenderTitleView()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            switch (para.Type)
            {
                case CommonDefines.PopupType.DetailMorePopup:
                    basePopup.TitleText = StoreResources.GetText("TV_SID_MORE_INFORMATION");
                    break;
                case CommonDefines.PopupType.AutoUpdatePopup:
                    basePopup.TitleText = StoreResources.GetText("COM_AUTO_UPDATE");
                    break;
                case CommonDefines.PopupType.DeletePopup:
                    basePopup.TitleText = StoreResources.GetText("TV_SID_DELETE_APP");
                    break;
                case CommonDefines.PopupType.UsbInstallPopup:
                    basePopup.TitleText = StoreResources.GetText("COM_SID_INSTALL");
                    break;
                case CommonDefines.PopupType.DeepLink3rdPartyPopup:
                    basePopup.TitleText = "Deeplink to Third Party Apps";
                    break;
                case CommonDefines.PopupType.SettingCopyRightPopup:
                    basePopup.TitleText = StoreResources.GetText("TV_SID_COPYRIGHT");
                    break;
                case CommonDefines.PopupType.SettingUserCountPopup:
                    basePopup.TitleText = StoreResources.GetText("COM_SID_INFORMATION_KR_AENNAE");
                    break;
                case CommonDefines.PopupType.LockAppsPinPopup:
                    if (para.Param is LitJson.JsonData)
                    {
                        basePopup.TitleText = StoreResources.GetText("SID_LOCK_KR_HOTEL");
                    }
                    break;
                case CommonDefines.PopupType.SmartHubInfoPopup:
                    basePopup.TitleText = StoreResources.GetText("COM_SID_INFORMATION_KR_AENNAE");
                    break;

                case CommonDefines.PopupType.DeveloperPopup:
                    break;

                case CommonDefines.PopupType.SettingActivationPopup:
                    // Joins two localized strings with a single space to form the activation-code
                    // title.
                    basePopup.TitleText = StoreResources.GetText("COM_SID_VG_ENTER") + " " + StoreResources.GetText("COM_TV_SID_ACTIVATION_CODE");
                    break;
            }
        }

        /// <summary>
        /// Empty in the base class; subclasses add their own content to basePopup here.
        /// </summary>
        protected virtual void RenderContentView()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
        }

        protected virtual void RenderButtonView()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
        }

        protected virtual void SetFocusRule()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
        }

        public void ResumeView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log("ResumeView");
        }

        public void PauseView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log("PauseView");
        }

        /// <summary>
        /// Lowers the layer and removes the dim, then stops the timer before the popup is disposed,
        /// so no tick runs against a released component. The host layout is hidden but kept. Focus
        /// goes back to para.LastFocusV.FocusWidget only when each link in that chain is non-null.
        /// </summary>
        public virtual void HideView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log(" HideView");
            CommonFunctions.GetPopupParent().LowerToBottom();
            DimView.Instance.DestroyDim();
            StopTimer();
            if (basePopup != null)
            {
                basePopup.ButtonEvent -= PopupButtonEventHandler;
            }
            CommonFunctions.ComponentDispose(basePopup);
            basePopup = null;
            if (baseBgView != null)
            {
                baseBgView.Hide();
            }
            isFirstEntered = false;
            AppsLogger.Log(" para.LastFocusV :" + para?.LastFocusV);
            if (para != null && para.LastFocusV != null && para.LastFocusV.FocusWidget != null)
            {
                StoreFocusController.SetFocus(para.LastFocusV.FocusWidget);
            }
        }

        /// <summary>
        /// Removes the dim again and disposes the host layout. On devices in LiteMode it also
        /// forces a full garbage collection and waits for pending finalizers, blocking the caller
        /// until they finish.
        /// </summary>
        public void DestroyView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log("DestroyView");
            DimView.Instance.DestroyDim();
            CommonFunctions.ComponentDispose(baseBgView);
            baseBgView = null;
            if (DeviceInfo.GetInstance().LiteMode)
            {
                AppsLogger.Log("This is low end model,  call GC manually to release memory.");
                GC.Collect();
                GC.WaitForPendingFinalizers();
                AppsLogger.Log("BasePopup GC Called end!");
            }
        }

        /// <summary>
        /// Stops any running timer first, so at most one exists; the default of 60000 ms is 60
        /// seconds.
        /// </summary>
        public void StartTimer(uint millisecond = 60000)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            StopTimer();
            AppsLogger.Log("CreateTimer! ");
            timer = new Timer(millisecond);
            timer.Tick += TimerTick;
            timer.Start();
        }

        /// <summary>
        /// Unsubscribes before disposing so the handler is not left attached; with no timer, it
        /// does nothing.
        /// </summary>
        public void StopTimer()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if (timer != null)
            {
                timer.Stop();
                timer.Tick -= TimerTick;
                timer.Dispose();
                timer = null;
            }
        }

        /// <summary>
        /// Returning false from an NUI Timer tick stops the timer, so the base version fires once
        /// per StartTimer.
        /// </summary>
        protected virtual bool TimerTick(object source, EventArgs e)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);

            return false;
        }

        /// <summary>
        /// Same replace-then-start pattern as StartTimer, with a fixed one-second interval.
        /// </summary>
        public void CreateScrollTimer()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            RemoveScrollTimer();
            scrollTimer = new Timer(1000);
            scrollTimer.Tick += ScrollTimerTick;
            scrollTimer.Start();
        }

        public void RemoveScrollTimer()
        {
            if (scrollTimer != null)
            {
                scrollTimer.Stop();
                scrollTimer.Tick -= ScrollTimerTick;
                scrollTimer.Dispose();
                scrollTimer = null;
            }
        }

        /// <summary>
        /// The base version returns false, so the scroll timer fires once unless an override
        /// returns true.
        /// </summary>
        public virtual bool ScrollTimerTick(object source, EventArgs e)
        {
            AppsLogger.Log(" ");

            return false;
        }

        /// <summary>
        /// Restarts the timer for every sender. Only a ButtonBasicText is voiced: with TTS on, it
        /// speaks its text, the localized word for button and, if disabled, the disabled word, all
        /// joined by commas.
        /// </summary>
        public void OnFocusGained(object sender, EventArgs e)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if (para.Type != CommonDefines.PopupType.LockAppsPinPopup)
            {
                StartTimer();
            }

            ButtonBasicText button = sender as ButtonBasicText;
            if (button == null)
            {
                return;
            }

            if (DeviceInfo.Instance.TTSOn)
            {
                StringBuilder displayText = new StringBuilder();
                displayText.Append(button.Text).Append(",").Append(StoreResources.GetText("TV_SID_BUTTON"));
                if (button.Disabled)
                {
                    displayText.Append(",").Append(StoreResources.GetText("TV_SID_DISABLED"));
                }
                VoiceGuideMgr.Instance.VoiceGuide(displayText.ToString(), false);
            }
        }

        /// <summary>
        /// The list indices are ignored; any focus move within the list simply restarts the timer.
        /// </summary>
        public void OnListFocusChanged(ListHEx listView, int fromIndex, int toIndex)
        {
            if (para.Type != CommonDefines.PopupType.LockAppsPinPopup)
            {
                StartTimer();
            }
        }

        /// <summary>
        /// On key down, Back navigates back and consumes the event. Left calls
        /// OnFocusCustomerComponent but still returns false, so the event continues. On key up,
        /// every key except Back restarts the timer (except for LockAppsPinPopup) and is consumed.
        /// A Back release returns false. The key-up branch reads para, so it needs a shown popup.
        /// </summary>
        public bool KeyEventHandler(object source, View.KeyEventArgs e)
        {
            AppsLogger.Log(e.Key.KeyPressedName + " [KeyState] : " + e.Key.State.ToString() + " [KeyTime] : " + e.Key.Time);
            switch (e.Key.State)
            {
                case Key.StateType.Down:
                    if (e.Key.KeyPressedName.Equals("XF86Back"))
                    {
                        Router.GetInstance().Back();
                        return true;
                    }
                    else if (e.Key.KeyPressedName.Equals("Left"))
                    {
                        OnFocusCustomerComponent(source, e);
                    }
                    break;
                case Key.StateType.Up:
                    if (e.Key.KeyPressedName != "XF86Back")
                    {
                        if (para.Type != CommonDefines.PopupType.LockAppsPinPopup)
                        {
                            StartTimer();
                        }
                        return true;
                    }
                    break;
            }
            return false;
        }

        /// <summary>
        /// Routes component button events to the two virtual hooks; event types other than click
        /// and focus change are ignored.
        /// </summary>
        private void PopupButtonEventHandler(object sender, PopupBase.ButtonEventArgs e)
        {
            AppsLogger.Log ("e.EventType:" + e.EventType.ToString());
            if (e.EventType == PopupBase.EventTypes.ButtonClicked)
            {
                OnPopupButtonClicked(sender, e);
            }
            else if (e.EventType == PopupBase.EventTypes.ButtonFocusChanged)
            {
                OnPopupFocusChanged(sender, e);
            }
        }

        /// <summary>
        /// Called on a Left key press; empty here so subclasses can move focus into their own
        /// components.
        /// </summary>
        protected virtual void OnFocusCustomerComponent(object sender, View.KeyEventArgs args)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
        }

        protected virtual void OnPopupButtonClicked(object sender, PopupBase.ButtonEventArgs args)
        {
            AppsLogger.Log ("ButtonIndex: " + args.ButtonIndex);
        }

        protected virtual void OnPopupFocusChanged(object sender, PopupBase.ButtonEventArgs args)
        {
            AppsLogger.Log ("ButtonIndex: " + args.ButtonIndex);
        }


    }
}
