/*
 * Shows a PIN-entry popup plugin through one shared instance. ShowPinPopup creates the plugin the
 * first time, dims the screen, adds a transparent full-size layout under the popup parent, and
 * gives that layout and a callback to the plugin. The plugin sends events back to PinPopupCallback
 * as JSON text. Those events drive voice guidance, KPI logs and the retry message, and they close
 * the popup after a correct PIN or a button click. HideView undoes the dim and the layout and
 * restores the saved focus. It can also raise lock-view or app-exit events, depending on whether a
 * PIN was accepted.
 */
using LitJson;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.Bus;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.Service.SAFSdk;
using Tizen.TV.Service.SAFSdk.Event;
using Tizen.TV.UIFW.Utility;
using Tizen.TV.Service.Flux.SAF.Signal;

namespace Tizen.TV.Service.CommonStore
{
    public class PinPopupPluginWrapper
    {
        /// <summary>
        /// Built when the type is first used, so the constructor's handler for the deactivation
        /// event is registered at that point.
        /// </summary>
        private static PinPopupPluginWrapper instance = new PinPopupPluginWrapper();
        /// <summary>
        /// Set only after CreateUIPlugIn returns without throwing. While it is false, HideView does
        /// nothing and a failed creation is retried on the next show.
        /// </summary>
        private bool bInit = false;
        private UIPlugIn pinPopupPlugIn = null;
        public JsonData param = null;
        /// <summary>
        /// Set by callers before showing the popup. HideView moves focus back to its FocusWidget
        /// and then clears this field and lastFocusWgtName.
        /// </summary>
        public FluxViewEx lastFocusWgt = null;
        public string lastFocusWgtName = null;
        private string appId = null;

        /// <summary>
        /// Exists only while a popup is up. HideView disposes it and sets it back to null, so a
        /// null value here makes HideView skip the dim and focus teardown.
        /// </summary>
        public Layout bgView = null;

        /// <summary>
        /// Marks that the wrapper itself asked the plugin to hide. When the plugin then reports its
        /// hidden event, that event does not start a second HideView pass. It is reset on every
        /// show.
        /// </summary>
        private bool bPopupPluginHided = false;
        /// <summary>
        /// Becomes true only on the correct-PIN event. HideView reads it to decide whether to raise
        /// the lock-view and exit events.
        /// </summary>
        private bool bPinAccepted     = false;

        /// <summary>
        /// Compared against the "eventType" value parsed in PinPopupCallback; an event type not
        /// listed here is ignored.
        /// </summary>
        const string EVENT_PIN_POPUP_HIDDEN = "event_pin_popup_hidden";
        const string EVENT_PIN_POPUP_SHOWN = "event_pin_popup_shown";
        const string EVENT_PIN_POPUP_BUTTON_FOCUS_CHANGED = "event_pin_popup_button_focus_changed";
        const string EVENT_PIN_POPUP_BUTTON_CLICKED = "event_pin_popup_button_clicked";
        const string EVENT_PIN_POPUP_PINS_CORRECT = "event_pin_popup_pins_correct";
        const string EVENT_PIN_POPUP_PINS_INCORRECT_TRY_AGAIN = "event_pin_popup_pins_incorrect_try_again";
        
        /// <summary>
        /// Stays empty unless age lock is supported and the show data carries "limitAge". It keeps
        /// its value after a hide until the next show.
        /// </summary>
        private string limitAge = "";

        public PinPopupPluginWrapper()
        {
            // Any EVENT_DEACTIVE_HIDE_POPUP event closes the popup through HideView, whatever its
            // payload.
            EventMediator.On("EVENT_DEACTIVE_HIDE_POPUP", OnDeactiveHide);
        }
        public static PinPopupPluginWrapper Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// Only the first call that succeeds creates the plugin. If creation throws, the error is
        /// logged, pinPopupPlugIn stays null, and ShowPinPopup then skips the display.
        /// </summary>
        private void InitEnv()
        {
            try
            {
				AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
                if (false == bInit)
                {
                    pinPopupPlugIn = UIPlugInFactory.Instance.CreateUIPlugIn("SAFPinPopupPlugin");
                    bInit = true;
                }
				AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            }
            catch (global::System.Exception e)
            {
                AppsLogger.Log("Exception = "+e.Message, AppsLogger.LogLevel.LOG_ERROR);
            }
        }

        /// <summary>
        /// Builds the layout only if none exists, so a second show without a hide reuses the same
        /// transparent container that fills the popup parent.
        /// </summary>
        void CreateBgView()
        {
            if (bgView == null)
            {
                AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);

                bgView = new Layout(Tizen.TV.FLUX.Component.LayoutTypes.LinearLayout)
                {
                    LayoutParam =
                    {
                        WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT,
                        HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT,
                        Align = Aligns.Center
                    },
                    Name = "PinPopupPluginWrapperLayout",
                    BackgroundColor = Tizen.NUI.Color.Transparent
                };
                CommonFunctions.GetPopupParent().Add(bgView);
            }
        }

        /// <summary>
        /// The per-show flags and limitAge are reset before the null checks. Because of that, a
        /// call with null data still clears the accepted state even though nothing is shown.
        /// </summary>
        public void ShowPinPopup(JsonData data, string callerID = "")
        {
            InitEnv();
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            bPopupPluginHided = false;
            bPinAccepted      = false;
            limitAge = "";

            if (pinPopupPlugIn != null && data != null)
            {
                //show dim
                DimView.Instance.RenderDim(CommonDefines.DimType.eDimPopup);
                // Registers the PIN popup with PopupController, so HideView's NotifyPopupHide and
                // IsPopupShow can decide whether the dim may be removed.
                PopupController.NotifyPopupShow(CommonDefines.PopupType.PinPopup); // Notify popup show
                CreateBgView();
                // The show data is expected to carry "appId". This value is sent with every KPI
                // log and with EVENT_PIN_ACCEPTED, and it is compared in HideView.
                appId = data["appId"].ToString();

                AppsLogger.Log("data = "+data.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                if (BrazilLockController.Instance.IsAgeLockSupport() && data["limitAge"] != null)
                {
                    AppsLogger.Log("limitAge = "+data["limitAge"].ToString(), AppsLogger.LogLevel.LOG_ERROR);
                    limitAge = data["limitAge"].ToString();
                }

                // The plugin gets its parent layout and callback before Show, so events raised
                // during Show reach PinPopupCallback.
                pinPopupPlugIn.Init(bgView, callerID, PinPopupCallback);
                pinPopupPlugIn.Show(data);
            }

            AppsLogger.Log("ShowPinPopup end.", AppsLogger.LogLevel.LOG_ERROR);
        }

        void OnDeactiveHide(object obj)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            HideView();
        }

        /// <summary>
        /// The flag is set before plugin.Hide, so the hidden event the plugin echoes back does not
        /// trigger HideView again.
        /// </summary>
        void HidePinPopup()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            bgView?.Hide();
            if (pinPopupPlugIn != null)
            {
                bPopupPluginHided = true;
                pinPopupPlugIn.Hide(null);
            }

            AppsLogger.Log("HideMsgBox end.", AppsLogger.LogLevel.LOG_ERROR);
        }

        /// <summary>
        /// The payload's string form is parsed as JSON, and anything without "eventType" is
        /// dropped. Optional text fields default to empty and the button index defaults to 0.
        /// </summary>
        void PinPopupCallback(object sender, object obj)
        {
            AppsLogger.Log("obj : "+obj.ToString(), AppsLogger.LogLevel.LOG_ERROR);

            JsonData val = JsonMapper.ToObject(obj.ToString());
            AppsLogger.Log("val = "+val?.ToString(), AppsLogger.LogLevel.LOG_ERROR);

            if (val == null || val["eventType"] == null) { return; }
            string eventType = (string)val["eventType"];
            AppsLogger.Log("eventType = "+eventType, AppsLogger.LogLevel.LOG_ERROR);

            string popupType = "";
            if (val["popupType"] != null)
            {
                popupType = (string)val["popupType"];
                AppsLogger.Log("popupType = "+popupType, AppsLogger.LogLevel.LOG_ERROR);
            }

            string title = "";
            if (val["title"] != null)
            {
                title = (string)val["title"];
                AppsLogger.Log("title = "+title, AppsLogger.LogLevel.LOG_ERROR);
            }

            string messageText = "";
            if (val["messageText"] != null)
            {
                messageText = (string)val["messageText"];
                AppsLogger.Log("messageText = "+messageText, AppsLogger.LogLevel.LOG_ERROR);
            }

            string message = "";
            if (val["message"] != null)
            {
                message = (string)val["message"];
                AppsLogger.Log("message = "+message, AppsLogger.LogLevel.LOG_ERROR);
            }

            string buttonText = "";
            if (val["buttonText"] != null)
            {
                buttonText = (string)val["buttonText"];
                AppsLogger.Log("buttonText = "+buttonText, AppsLogger.LogLevel.LOG_ERROR);
            }

            // A click event without "FocusButtonIndex" is treated as index 0, so it is logged as a
            // cancel.
            int buttonIndex = 0;
            if (val["FocusButtonIndex"] != null)
            {
                buttonIndex = (int)val["FocusButtonIndex"];
                AppsLogger.Log("buttonIndex = "+buttonIndex, AppsLogger.LogLevel.LOG_ERROR);
            }

            if (eventType == EVENT_PIN_POPUP_HIDDEN)
            {
                AppsLogger.Log("PIN_POPUP_HIDDEN,bPopupPluginHided = "+bPopupPluginHided, AppsLogger.LogLevel.LOG_ERROR);
                // A hidden event that the wrapper did not start, for example the plugin closing
                // itself, still runs the full teardown.
                if (!bPopupPluginHided)
                {
                    HideView();
                }
            }
            else if (eventType == EVENT_PIN_POPUP_SHOWN)
            {
                AppsLogger.Log("PIN_POPUP_SHOWN", AppsLogger.LogLevel.LOG_ERROR);

                // The popup parent is laid out again and raised above other views once the plugin
                // reports it is visible.
                CommonFunctions.UpdateLayout(CommonFunctions.GetPopupParent());
                CommonFunctions.GetPopupParent().RaiseToTop();
                bgView?.Show();

                //READ TEXT
                if (DeviceInfo.Instance.TTSOn)
                {
                    AppsLogger.Log("paras.defaultfocus : " + buttonIndex, AppsLogger.LogLevel.LOG_ERROR);
                    var tmpText = new global::System.Text.StringBuilder();
                    // Spoken text is title, messageText, message and buttonText joined by commas,
                    // followed by the button word. For example, title "PIN" and messageText "a\nb"
                    // give "PIN,a b,,<buttonText> <button word>".
                    tmpText.Append(title)
                        .Append(",")
                        .Append(messageText.Replace("\n"," "))       // TTS bug, '\n' not correct print
                        .Append(",")
                        .Append(message.Replace("\n"," "))
                        .Append(",")
                        .Append(buttonText)
                        .Append(" ")
                        .Append(StoreResources.GetText("TV_SID_BUTTON"));

                    VoiceGuideMgr.Instance.VoiceGuide(tmpText.ToString(), false);
                    AppsLogger.Log("VoiceGuide ~~~ : " + tmpText, AppsLogger.LogLevel.LOG_ERROR);
                }

                //KPI
                JsonData jsonData = new JsonData();
                // A lock-unlock KPI event is logged on every shown event, tagged with the current
                // appId.
                jsonData["appid"] = appId;
                AppsKPILogger.AddEventLog("P09_LOCKUNLOCK", jsonData);

                AppsLogger.Log("end", AppsLogger.LogLevel.LOG_ERROR);
            }
            else if (eventType == EVENT_PIN_POPUP_BUTTON_FOCUS_CHANGED)
            {
                AppsLogger.Log("buttonIndex = "+buttonIndex, AppsLogger.LogLevel.LOG_ERROR);
                AppsLogger.Log("TTSOn = "+DeviceInfo.Instance.TTSOn, AppsLogger.LogLevel.LOG_ERROR);
                // Only the focused button's text is read aloud; a negative index is skipped.
                if (buttonIndex >= 0 && DeviceInfo.Instance.TTSOn)
                {
                    string tmpStr = "";
                    tmpStr = buttonText + " " + StoreResources.GetText("TV_SID_BUTTON");
                    VoiceGuideMgr.Instance.VoiceGuide(tmpStr, false);
                }
            }
            else if (eventType == EVENT_PIN_POPUP_BUTTON_CLICKED)
            {
                AppsLogger.Log("[StoreMessageBox] ButtonClicked index : " + buttonIndex, AppsLogger.LogLevel.LOG_ERROR);
                // Index 0 is logged as a cancel, but every click, whatever its index, closes the
                // popup.
                if (buttonIndex == 0)
                {
                    AppsLogger.Log("HidePopup", AppsLogger.LogLevel.LOG_ERROR);
                    //KPI
                    JsonData jsonData = new JsonData();
                    jsonData["appid"] = appId;
                    AppsKPILogger.AddEventLog("LOCKUNLOCKCANCEL", jsonData);
                }
                HideView();
            }
            else if (eventType == EVENT_PIN_POPUP_PINS_CORRECT)
            {
                AppsLogger.Log("PINS_CORRECT", AppsLogger.LogLevel.LOG_ERROR);
                //KPI
                JsonData jsonData = new JsonData();
                jsonData["appid"] = appId;
                AppsKPILogger.AddEventLog("LOCKUNLOCKNUMBER", jsonData);

                // ACCEPT TTS
                if (DeviceInfo.Instance.TTSOn)
                {
                    VoiceGuideMgr.Instance.VoiceGuide(StoreResources.GetText("TV_SID_PIN_ACCEPTED"), false);
                }
                // The flag is set before HideView, so the teardown skips the lock-view and exit
                // events. Listeners receive EVENT_PIN_ACCEPTED before the layout is disposed.
                bPinAccepted = true;
                EventMediator.Trigger("EVENT_PIN_ACCEPTED", appId);
                HideView();
            }
            else if (eventType == EVENT_PIN_POPUP_PINS_INCORRECT_TRY_AGAIN)
            {
                AppsLogger.Log("PINS_INCORRECT", AppsLogger.LogLevel.LOG_ERROR);
                // On a wrong PIN the popup stays open and only its message is swapped for the
                // retry text.
                JsonData data = new JsonData
                {
                    ["message"] = StoreResources.GetText("COM_TV_SID_INCORRECT_PIN_TRY_MSG")
                };
                pinPopupPlugIn?.SetData(data);

                //not pin code,  tts read
                if (DeviceInfo.Instance.TTSOn)
                {
                    VoiceGuideMgr.Instance.VoiceGuide(StoreResources.GetText("COM_TV_SID_INCORRECT_PIN_TRY_MSG"), false);
                }
            }
        }

        /// <summary>
        /// Public and repeatable. After the first full pass bgView is null, so a second call only
        /// hides the plugin and returns early.
        /// </summary>
        public void HideView()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if (false == bInit)
            {
                AppsLogger.Log("PinpopupPluginWrapper not init,  just return!", AppsLogger.LogLevel.LOG_ERROR);
                return;
            }

            HidePinPopup();
            if (bgView == null)
            {
                return;
            }

            //hide Dim
            PopupController.NotifyPopupHide(CommonDefines.PopupType.PinPopup); // Notify popup hide
            // The dim is destroyed only when PopupController reports that no other popup is still
            // shown.
            if (PopupController.IsPopupShow() == false)
            {
                DimView.Instance.DestroyDim();
            }

            CommonFunctions.GetPopupParent().LowerToBottom();

            AppsLogger.Log("bgView :"+bgView?.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            bgView?.Hide();
            // Unparenting and disposing the layout, then setting it to null, makes the next
            // ShowPinPopup build a fresh container.
            bgView.Unparent();
            bgView.Dispose();
            bgView = null;

            if (lastFocusWgt != null)
            {
                SAFFocusMgr.GetInstance().SetFocus(lastFocusWgt?.FocusWidget);
            }
            lastFocusWgt = null;
            lastFocusWgtName = null;

            // The Brazil lock view's PIN popup closed without the PIN: the lock view hears it.
            if (bPinAccepted == false && appId == "ShowBrazilLockView")
            {
                EventMediator.Trigger(CommonDefines.EVENT_PIN_HIDE_LOCKVIEW, null);
            }

            //exit directly when back or click cancel button
            if (bPinAccepted == false && BrazilLockController.Instance.BR_DeepLink_Detail && BrazilLockController.Instance.IsNeedShowLockImage(limitAge))
            {
                // The exit needs three conditions: no accepted PIN, the deep-link detail flag, and
                // a lock image required for limitAge, which still holds the value from the last
                // show.
                AppsLogger.Log("Error : no pin code,  exit Apps directly!", AppsLogger.LogLevel.LOG_ERROR);
                EventMediator.Trigger("EVENT_EXIT_APP", null);
            }
        }
    }
}
