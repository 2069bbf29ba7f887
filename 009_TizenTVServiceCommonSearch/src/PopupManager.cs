/*
 * Shows one modal popup at a time over the search UI and reacts to its buttons. CreatePopup dims
 * the screen with a shared background layout that swallows touch, hover and Back key input,
 * records the focused view, then hands that layout and PopupHideCallback to a plugin wrapper or a
 * PopupBaseView subclass chosen by the popup type string. When the popup closes, PopupHideCallback
 * tears down the background and gesture detectors and asks for focus to be restored. Button
 * presses arrive separately as a mediator event and are mapped, by type string and button index,
 * to clearing history, raising an exit event, or launching another app.
 */
using System.Collections.Generic;
using NUI = Tizen.NUI;
using FLUX = Tizen.TV.FLUX;
using SAF = Tizen.TV.Service.Flux.SAF;
using System;
using LitJson;
using static Tizen.TV.Service.CommonSearch.CommonDefine;
using Tizen.TV.Service.Flux.SAF;
using System.Diagnostics;
using Tizen.TV.Service.VoiceInteraction;
using Tizen.TV.UIFW.UIConfig;
using static Tizen.Tracer;
using TextResources = SearchTextResources.TextResources;

namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// Popup state lives in instance fields, and the static Instance gives one shared copy. The
    /// same type strings must match across CreatePopup, HideCurrentPopup and OnMsgBoxButtonClicked.
    /// </summary>
    class PopupManager
    {
        public static readonly PopupManager Instance = new PopupManager();
        /// <summary>
        /// Set true by each CreatePopup branch that shows a popup and cleared by RemoveBg.
        /// CreatePopup reads it to hide an open popup before showing another.
        /// </summary>
        public bool isPopupCreated = false;
        /// <summary>
        /// Holds the type string of the popup on screen, or is empty. CreatePopup compares against
        /// it to skip a repeat request, HideCurrentPopup switches on it to pick what to hide, and
        /// PopupHideCallback resets it.
        /// </summary>
        public string currentPopupType = "";
        private string popupType = "";

        /// <summary>
        /// Assigned only by the Bixby debug and settings branches, which build a PopupBaseView in
        /// process. The plugin-backed types leave it untouched.
        /// </summary>
        private PopupBaseView currentPopup;
        /// <summary>
        /// Full-screen dim layer created lazily by CreateBg and disposed by RemoveBg. Every popup
        /// is given it as parent, and its handlers keep input from the views beneath.
        /// </summary>
        private FLUX.Component.RootLayout popupBgLayout;
        /// <summary>
        /// Focus owner captured just before a popup opens. Whether it is null decides which focus
        /// event PopupHideCallback fires.
        /// </summary>
        private FLUX.FluxView lastFocusedView = null;

        /// <summary>
        /// Gesture detectors attached to the background layout while a popup is open. They are
        /// created in Create_GestureDetector and released in Destroy_GestureDetector.
        /// </summary>
        private NUI.PanGestureDetector panGestureDetector;
        private NUI.TapGestureDetector tapGestureDetector;
        private NUI.LongPressGestureDetector longPressGestureDetector;

        public PopupManager()
        {
            // The handler is static, so constructing a second PopupManager would otherwise add the
            // same delegate twice. Removing before adding keeps exactly one registration.
            SAF.EventMediator.Remove(Event.COMMONSEARCH_MSG_POPUP_BUTTON_CLICKED, OnMsgBoxButtonClicked);
            SAF.EventMediator.On(Event.COMMONSEARCH_MSG_POPUP_BUTTON_CLICKED, OnMsgBoxButtonClicked);
        }

        /// <summary>
        /// The mediator payload is cast to PopupBaseView.MsgBoxEvent, so any other payload type
        /// raises an InvalidCastException. Index 0 is the first button and 1 the second. Index -1
        /// only logs, and only for the network popup. Any type not listed under an index is
        /// ignored.
        /// </summary>
        private static void OnMsgBoxButtonClicked(object obj)
        {
            SearchLogger.Log(" ");

            PopupBaseView.MsgBoxEvent e = (PopupBaseView.MsgBoxEvent)obj;
            SearchLogger.Log("type = "+ e.msgBoxType + ", FocusButtonIndex = " + e.buttonIndex.ToString());
            if(e.buttonIndex == 0)
            {
                switch (e.msgBoxType)
                {
                    // The stored keywords are wiped first and the keyword view is told to refresh
                    // with a Delete change afterwards, so it redraws from the emptied collection.
                    case "ask_clear_all_recent_searches_popup":
                        RecentKeywordCollection.Instance.ClearAllKeyword();
                        SAF.EventMediator.Trigger(Event.COMMONSEARCH_UPDATE_RENCENT_KEYWORD_VIEW, HistoryChangeType.Delete);
                        break;
                    case "ask_clear_all_recent_selections_popup":
                        RecentSearchSelectionCollection.Instance.ClearAllData();
                        SAF.EventMediator.Trigger(Event.COMMONSEARCH_UPDATE_RENCENT_SELECTION_VIEW, HistoryChangeType.Delete);
                        break;
                    // Both server error popups have a single OK button, so index 0 means
                    // acknowledge, which raises COMMONSEARCH_EXIT.
                    case "server_return_error":
                    case "recoverable_server_error Popup":
                        SAF.EventMediator.Trigger(Event.COMMONSEARCH_EXIT, null);
                        break;
                    case "ask_check_network":
                        // handle for network guide
                        if (string.Equals(SAF.SafeJson.Parse(e.param)["userParam"].ToString(), "wifi_connect_error"))
                        {
                            // Show Network Diagram from connection test button.
                            SearchLogger.Log("Select Wifi Connect button");
                            // The connection-test app is launched as a fallback only when
                            // ConnectWifi returns null. Any non-null result skips the launch.
                            if (NetworkUtilPluginWrapper.Instance.ConnectWifi() == null)
                            {
                                FunctionProvider.Instance.LaunchAppWithAul("org.tizen.smarthub-connection-test");
                            }
                        }
                        else
                        {
                            SearchLogger.Log("-----launch smarthub-connection-test");
                            FunctionProvider.Instance.LaunchAppWithAul("org.tizen.smarthub-connection-test");
                        }
                        break;
                    case "ask_check_terms_condition":
                        SearchLogger.Log("-----launch wizard");
                        // The wizard gets two string parameters: type set to SMARTHUB_SETUP and
                        // launcher set to the value of CommonFunction.GetSearchAllAppName.
                        Dictionary<string, string> param = new Dictionary<string, string>();
                        param.Add("type", "SMARTHUB_SETUP");
                        param.Add("launcher", CommonFunction.GetSearchAllAppName());
                        FunctionProvider.Instance.LaunchAppWithAul("org.tizen.wizard", param);
                        break;
                }
            }
            else if (e.buttonIndex == 1)
            {
                switch (e.msgBoxType)
                {
                    // Index 1 on the terms popup is its Cancel button. For that popup and the
                    // network popup, index 1 raises COMMONSEARCH_EXIT. Index 1 on the
                    // clear-history popups, also Cancel, matches no case, so the stored data
                    // stays.
                    case "ask_check_network":
                    case "ask_check_terms_condition":
                        SAF.EventMediator.Trigger(Event.COMMONSEARCH_EXIT, null);
                        break;
                }
            }
            else if (e.buttonIndex == -1)
            {
                switch (e.msgBoxType)
                {
                    case "ask_check_network":
                        SearchLogger.Log("network popup hiden!");
                        break;
                }
            }
        }

        /// <summary>
        /// Requests are dropped while the detail view is shown or when the same type is already
        /// current. Otherwise any open popup is hidden, the IME is closed, and the background and
        /// gesture detectors are created. The type-specific branch then shows the popup. Plugin
        /// branches return at once. The Bixby debug and settings branches leave the switch and
        /// share the final ShowPopup call. arg is used only by server_return_error.
        /// </summary>
        public void CreatePopup(string popupType, string arg = "")
        {
            if(StateMachine.DetailViewState.isShown)
            {
                SearchLogger.Log("detail dll is shown, no create popup, return");
                return;
            }

            SearchLogger.Log("popup Type = "+ popupType);
            SearchLogger.Log("commonsearch version :" + FunctionProvider.Instance.GetCommonSearchVer());
            this.popupType = popupType;
            // Example: two calls to CreatePopup("pippopup") in a row show one popup, because the
            // second returns here. The check comes after the popupType field is set, so that field
            // still records the latest request.
            if(popupType == currentPopupType)
            {
                SearchLogger.Log("no need create same popup, return");
                return;
            }
            if(isPopupCreated)
            {
                SearchLogger.Log("hide current popup first, then create new");
                // HideCurrentPopup switches on currentPopupType. Here it still holds the old type,
                // because the new one is only written further down.
                HideCurrentPopup();
            }

            //When the user opens a popup after stop utterance and the stt ui is closed.
            if (StateMachine.EntryViewState.isIMEShown)
            {
                SAF.EventMediator.Trigger(Event.COMMONSEARCH_HIDE_IME_PANEL, null);
            }

            if (StateMachine.EnterPointState.launchFromVIF && StateMachine.VIFState.isPlayUtterance)
            {
                SearchLogger.Log("launchFromVIF is true && isPlayUtterance is true, show popup");
                // Show parent view first and then show popup as it should show on top of entry view.
                SAF.EventMediator.Trigger(Event.COMMONSEARCH_SHOW_PARENT_VIEW, null);
                NUI.Window.Instance.Activate();
            }
            currentPopupType = popupType;

            // The cast gives null when nothing is focused or the focus owner is not a FluxView. In
            // that case focus later goes to the entry view instead.
            lastFocusedView = SAFFocusMgr.GetInstance().GetFocus() as FLUX.FluxView;
            if (lastFocusedView != null)
            {
                SearchLogger.Log("lastFocusedView = "+ lastFocusedView.ToString() + " lastFocusedView.Name = " + lastFocusedView.Name);
            }

            // The background must exist before the gesture detectors, which attach only when it is
            // non-null. It must also exist before the switch, which passes it to every popup as
            // parent.
            CreateBg();
            // Filled per type with keys such as popupType, title, preset, message, buttonNum,
            // defaultFocus and the button texts, then passed to the popup.
            var popupParam = new JsonData();
            Create_GestureDetector();
            switch (popupType)
            {
                case "ask_check_network":
                    // The network popup builds its own content, so no JSON is prepared and only
                    // the type string is passed.
                    NetErrorPopupPluginWrapper.Instance.ShowNetworkErrorPopup(popupType, popupBgLayout, PopupHideCallback);
                    isPopupCreated = true;
                    return;
                case "ask_check_terms_condition":
                    popupParam["popupType"] = "ask_check_terms_condition";
                    popupParam["title"] = TextResources.Resources.COM_TV_TERMS_AND_CONDITIONS;
                    popupParam["preset"] = "P_PopupSmallBottom_01";
                    popupParam["message"] = TextResources.Resources.TV_SID_AGREE_TERMS_CONDITIONS_FEATURE_NOW;
                    popupParam["buttonNum"] = 2;
                    popupParam["defaultFocus"] = 0;
                    popupParam["button0Text"] = TextResources.Resources.COM_STR_SETUP;
                    popupParam["button1Text"] = TextResources.Resources.COM_TV_SID_CANCEL;
                    
                    MsgBoxPluginWrapper.Instance.ShowMsgBox(popupType, popupParam, popupBgLayout, PopupHideCallback);
                    isPopupCreated = true;
                    return;
                case "app_sync_not_completed":
                    popupParam["popupType"] = "app_sync_not_completed";
                    popupParam["title"] = TextResources.Resources.COM_SID_INFORMATION_M_INFO;
                    popupParam["preset"] = "P_PopupSmallBottom_01";
                    popupParam["message"] = TextResources.Resources.COM_TV_SID_SMART_HUB_UPDATED_TRY_AGAIN_LATER_KR_SMARTHUB;
                    popupParam["buttonNum"] = 1;
                    popupParam["defaultFocus"] = 0;
                    popupParam["button0Text"] = TextResources.Resources.COM_SID_OK;
                    MsgBoxPluginWrapper.Instance.ShowMsgBox(popupType, popupParam, popupBgLayout, PopupHideCallback);
                    isPopupCreated = true;
                    return;
                case "server_return_error":
                    popupParam["popupType"] = "server_return_error";
                    popupParam["title"] = TextResources.Resources.COM_SID_ERROR_KR_ERROR;
                    // TransferMultiLanguage merges the caller's arg into the localized maintenance
                    // message.
                    popupParam["message"] = CommonFunction.TransferMultiLanguage(TextResources.Resources.TV_SID_MIX_SERVER_IS_UNDER_MAINTENANCE, arg);
                    popupParam["buttonNum"] = 1;
                    popupParam["defaultFocus"] = 0;
                    popupParam["button0Text"] = TextResources.Resources.COM_SID_OK;

                    MsgBoxPluginWrapper.Instance.ShowMsgBox(popupType, popupParam, popupBgLayout, PopupHideCallback);
                    isPopupCreated = true;
                    return;
                case "recoverable_server_error Popup":
                    popupParam["popupType"] = "recoverable_server_error Popup";
                    popupParam["title"] = TextResources.Resources.COM_SID_ERROR_KR_ERROR;
                    popupParam["message"] = TextResources.Resources.COM_SID_PRINCIPLE_CCOCT_UNABLE_CONNECT_SERVER_UNPLUG_POWER_RESET_PATH;
                    popupParam["buttonNum"] = 1;
                    popupParam["defaultFocus"] = 0;
                    popupParam["button0Text"] = TextResources.Resources.COM_SID_OK;

                    MsgBoxPluginWrapper.Instance.ShowMsgBox(popupType, popupParam, popupBgLayout, PopupHideCallback);
                    isPopupCreated = true;
                    return;
                // The value returned by GetCommonSearchVer becomes the message, under a fixed
                // English title rather than a text resource.
                case "search_version_popup":
                    popupParam["popupType"] = "search_version_popup";
                    popupParam["title"] = "Search Version";
                    popupParam["message"] = FunctionProvider.Instance.GetCommonSearchVer();
                    popupParam["buttonNum"] = 1;
                    popupParam["defaultFocus"] = 0;
                    popupParam["button0Text"] = TextResources.Resources.COM_SID_OK;

                    MsgBoxPluginWrapper.Instance.ShowMsgBox(popupType, popupParam, popupBgLayout, PopupHideCallback);
                    isPopupCreated = true;
                    return;
                case "pippopup":
                    string pinMsg = TextResources.Resources.COM_ENTER_YOUR_PIN;
                    string localSet = TVStatusGetter.Instance.GetLocalSet();
                    // Outside the three EU local sets, the message switches to the default-PIN
                    // text naming 0000 when the stored PIN is still 0000. In the EU sets, or for
                    // any other PIN, the plain enter-PIN text is kept. Example: a set outside the
                    // list with PIN 0000 gets the default-PIN text, while EU_UK with the same PIN
                    // gets the plain text.
                    if (localSet != "EU" && localSet != "EU_TOTAL" && localSet != "EU_UK")
                    {
                        if (FunctionProvider.Instance.GetPinCode() == "0000")
                            pinMsg = CommonFunction.TransferMultiLanguage(TextResources.Resources.COM_SID_MIX_ENTER_PIN_DEFAULT_PIN, "0000");
                    }
                    popupParam["popupType"] = "pippopup";
                    popupParam["title"] = TextResources.Resources.COM_SID_PIN;
                    popupParam["ThemeCustomAreaColorChip"] = "CC_BG200";
                    popupParam["message"] = pinMsg;
                    popupParam["buttonText"] = TextResources.Resources.COM_TV_SID_CANCEL;
                    // The stored PIN goes into the parameters. The same JSON object is placed on
                    // the wrapper's param field before the popup is shown.
                    popupParam["pinCode"] = FunctionProvider.Instance.GetPinCode();
                    PinPopupPluginWrapper.Instance.param = popupParam;
                    PinPopupPluginWrapper.Instance.ShowPinPopup(popupParam, popupBgLayout, PopupHideCallback);
                    isPopupCreated = true;
                    return;
                case "game_pinpopup":
                    popupParam["popupType"] = "game_pinpopup";
                    GHPinpopupPluginWrapper.Instance.param = popupParam;
                    GHPinpopupPluginWrapper.Instance.ShowPinPopup(popupParam, popupBgLayout, PopupHideCallback);
                    isPopupCreated = true;
                    return;
                case "bix_debug_popup":
                    // This branch uses the key type instead of popupType and sets only
                    // button1Text. It then falls through to the shared ShowPopup call below.
                    popupParam["type"] = "bix_debug_popup";
                    popupParam["title"] = "Bixby Debug";
                    popupParam["message"] = "";
                    popupParam["button1Text"] = TextResources.Resources.COM_SID_OK;
                    currentPopup = new BixbyDebugPopup();
                    break;
                case "ask_clear_all_recent_searches_popup":
                    popupParam["popupType"] = "ask_clear_all_recent_searches_popup";
                    popupParam["title"] = TextResources.Resources.TV_SID_SEARCH_CDAUG_CLEAR_ALL;
                    popupParam["preset"] = "P_PopupSmallBottom_01";
                    popupParam["message"] = TextResources.Resources.TV_SID_NO_GT_ABBR_CDSEP_CLEAR_YOUR_RECENT_SEARCHES_FROM_YOUR_SCREEN;
                    popupParam["buttonNum"] = 2;
                    popupParam["defaultFocus"] = 0;
                    popupParam["button0Text"] = TextResources.Resources.TV_SID_CLEAR_KR_DELETE;
                    popupParam["button1Text"] = TextResources.Resources.COM_TV_SID_CANCEL;
                    MsgBoxPluginWrapper.Instance.ShowMsgBox(popupType, popupParam, popupBgLayout, PopupHideCallback);
                    isPopupCreated = true;
                    return;
                case "ask_clear_all_recent_selections_popup":
                    popupParam["popupType"] = "ask_clear_all_recent_selections_popup";
                    popupParam["title"] = TextResources.Resources.TV_SID_SEARCH_CDAUG_CLEAR_ALL;
                    popupParam["preset"] = "P_PopupSmallBottom_01";
                    popupParam["message"] = TextResources.Resources.TV_SID_NO_GT_ABBR_CDSEP_CLEAR_RECENTLY_VIEWED_ITEMS_FROM_YOUR_SCREEN;
                    popupParam["buttonNum"] = 2;
                    popupParam["defaultFocus"] = 0;
                    popupParam["button0Text"] = TextResources.Resources.TV_SID_CLEAR_KR_DELETE;
                    popupParam["button1Text"] = TextResources.Resources.COM_TV_SID_CANCEL;
                    MsgBoxPluginWrapper.Instance.ShowMsgBox(popupType, popupParam, popupBgLayout, PopupHideCallback);
                    isPopupCreated = true;
                    return;
                case "setting_popup":
                    // The settings popup gets the empty parameter object.
                    currentPopup = new SettingsPopup();
                    break;
                default:
                    break;
            }

            // Reached only from the Bixby debug, settings and default branches. In the first two,
            // currentPopup is the instance just created.
            currentPopup.ShowPopup(popupParam, popupBgLayout, PopupHideCallback);
            isPopupCreated = true;
        }
        
        /// <summary>
        /// Every popup gets this as its hide callback. RemoveBg also clears isPopupCreated and
        /// currentPopup. Focus is then restored with COMMONSEARCH_TRY_SET_FOCUS if a view was
        /// focused before the popup, otherwise with COMMONSEARCH_SET_FOUCS_TO_ENTRY. Clearing
        /// currentPopupType last lets the same type be opened again.
        /// </summary>
        private void PopupHideCallback()
        {
            SearchLogger.Log("");
            
            RemoveBg();
            if (lastFocusedView != null)
            {
                SearchLogger.Log("lastFocusedView = "+ lastFocusedView.ToString() + " lastFocusedView.Name = " + lastFocusedView.Name);
                SAF.EventMediator.Trigger(Event.COMMONSEARCH_TRY_SET_FOCUS, null);
                lastFocusedView = null;
            }
            else
            {
                SearchLogger.Log("trigger COMMONSEARCH_SET_FOUCS_TO_ENTRY");
                SAF.EventMediator.Trigger(Event.COMMONSEARCH_SET_FOUCS_TO_ENTRY, null);
            }
            currentPopupType = "";
        }

        /// <summary>
        /// Returns the existing layout if there is one, so repeated calls share one background. A
        /// new layout is added to the default layer, centred, dimmed with the CC_Dim50 colour chip
        /// and raised above other views.
        /// </summary>
        public FLUX.Component.RootLayout CreateBg()
        {
            SearchLogger.Log("begin");
            if (popupBgLayout == null)
            {
                SearchLogger.Log("create popup bg view");

                popupBgLayout = new FLUX.Component.RootLayout(NUI.Window.Instance.GetDefaultLayer(), FLUX.Component.LayoutTypes.TYPE_ABSOLUTE_LAYOUT)
                {
                    Name = "popupBgLayout",
                    ThemeBackgroundColorChip = "CC_Dim50"
                };
                popupBgLayout.LayoutParam.Align = FLUX.Component.Aligns.ALIGN_CENTER;
                // Back key handling sits on the background so it applies to any popup. RemoveBg
                // detaches this handler and the touch and hover handlers.
                popupBgLayout.KeyEvent += BgViewKeyEventHandler;

                // Raised to the top so the dim layer, and the popups placed on it, sit above the
                // search views already in the layer.
                popupBgLayout.RaiseToTop();

                popupBgLayout.TouchEvent += PopupBgLayout_TouchEvent;
                popupBgLayout.HoverEvent += PopupBgLayout_HoverEvent;
            }

            return popupBgLayout;
        }
        /// <summary>
        /// Returning true marks the hover as consumed, so it does not reach views under the dim
        /// area. The touch handler below does the same for touches.
        /// </summary>
        private bool PopupBgLayout_HoverEvent(object source, NUI.BaseComponents.View.HoverEventArgs e)
        {
            // Blocking Hover Event
            return true;
        }

        private bool PopupBgLayout_TouchEvent(object source, NUI.BaseComponents.View.TouchEventArgs e)
        {
            // Blocking Touch Event
            return true;
        }

        /// <summary>
        /// Gestures and handlers are detached before the layout is removed and disposed, so no
        /// callback is left pointing at a disposed view. The null check makes a second call do
        /// nothing to the layout. isPopupCreated and currentPopup are reset even when no background
        /// existed.
        /// </summary>
        public void RemoveBg()
        {
            SearchLogger.Log("begin");

            if (popupBgLayout != null)
            {
                Destroy_GestureDetector();
                popupBgLayout.TouchEvent -= PopupBgLayout_TouchEvent;
                popupBgLayout.HoverEvent -= PopupBgLayout_HoverEvent;
                popupBgLayout.KeyEvent -= BgViewKeyEventHandler;

                NUI.Window.Instance.GetDefaultLayer().Remove(popupBgLayout);
                popupBgLayout.Dispose();
                popupBgLayout = null;
            }
            isPopupCreated = false;
            if(currentPopup != null)
            {
                currentPopup = null;
            }
            
        }

        /// <summary>
        /// Only a Back key press is consumed. It hides currentPopup when one was built in process.
        /// For plugin popups currentPopup is null, so Back is consumed but nothing is hidden here.
        /// Key releases and other keys return false and pass on.
        /// </summary>
        private bool BgViewKeyEventHandler(object source, NUI.BaseComponents.View.KeyEventArgs e)
        {
            SearchLogger.Log("e.Key.State = "+ e.Key.State.ToString());
            SearchLogger.Log("e.Key.KeyPressedName = " + e.Key.KeyPressedName);

            if (e.Key.State == NUI.Key.StateType.Down && e.Key.KeyPressedName == "XF86Back")
            {
                SearchLogger.Log("Return press");
                if (currentPopup != null)
                {
                    currentPopup.HidePopup();
                    currentPopup = null;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Plugin-backed types are hidden through their wrapper's HideView. Every other type,
        /// including the Bixby debug and settings popups, goes through currentPopup.HidePopup, and
        /// the reference is then dropped.
        /// </summary>
        public void HideCurrentPopup()
        {
            SearchLogger.Log("currentPopupType = "+ currentPopupType);
            switch (currentPopupType)
            {
                case "ask_check_network":
                    NetErrorPopupPluginWrapper.Instance.HideView();
                    break;
                case "ask_check_terms_condition":
                case "app_sync_not_completed":
                case "server_return_error":
                case "recoverable_server_error Popup":
                case "search_version_popup":
                case "ask_clear_all_recent_searches_popup":
                case "ask_clear_all_recent_selections_popup":
                    MsgBoxPluginWrapper.Instance.HideView();
                    break;
                case "game_pinpopup":
                    GHPinpopupPluginWrapper.Instance.HideView();
                    break;
                case "pippopup":
                    PinPopupPluginWrapper.Instance.HideView();
                    break;
                default:
                    if (currentPopup != null)
                    {
                        currentPopup.HidePopup();
                        currentPopup = null;
                    }
                    break;
            }
        }
    
        /// <summary>
        /// Each detector is created once and attached to the background. The null checks skip
        /// detectors that already exist and do nothing when there is no background, so a second
        /// call attaches no duplicates.
        /// </summary>
        private void Create_GestureDetector()
        {
            SearchLogger.Log("");

            if (panGestureDetector == null && popupBgLayout != null)
            {
                panGestureDetector = new NUI.PanGestureDetector();
                panGestureDetector.Attach(popupBgLayout);
            }

            if (tapGestureDetector == null && popupBgLayout != null)
            {
                tapGestureDetector = new NUI.TapGestureDetector();
                tapGestureDetector.Attach(popupBgLayout);
            }

            if (longPressGestureDetector == null && popupBgLayout != null)
            {
                longPressGestureDetector = new NUI.LongPressGestureDetector();
                longPressGestureDetector.Attach(popupBgLayout);
            }
        }

        /// <summary>
        /// Each detector is detached from every view, disposed and its field nulled. The next
        /// Create_GestureDetector call then builds fresh detectors for the new background.
        /// </summary>
        private void Destroy_GestureDetector()
        {
            SearchLogger.Log("");

            if (panGestureDetector != null)
            {
                panGestureDetector.DetachAll();
                panGestureDetector.Dispose();
                panGestureDetector = null;
            }

            if (tapGestureDetector != null)
            {
               tapGestureDetector.DetachAll();
                tapGestureDetector.Dispose();
                tapGestureDetector = null;
            }

            if (longPressGestureDetector != null)
            {
                longPressGestureDetector.DetachAll();
                longPressGestureDetector.Dispose();
                longPressGestureDetector = null;
            }
        }
    }
}
