/*
 * Shows a message box through a UI plug-in and turns its button presses into JSON results for the
 * app-launch flow. ShowMsgBox stores the popup type, the focus widget, the caller's parameters and
 * the result callback on the shared instance. It then puts up a dim and a transparent full-screen
 * layer and hands the plug-in a description built by GetMsgBoxBaseInfo. The plug-in reports back
 * through MsgBoxCallback, which speaks text when TTS is on, tears the view down on a hide event,
 * and on a click hides the view and passes a numeric result to the subscribed callbacks. HideView
 * undoes the display steps and gives focus back to the saved widget.
 */
using System;
using System.Text;
using System.Text.Json.Nodes;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.SAFSdk;
using Tizen.TV.Service.AppLaunchPlugin.Logs;
using Tizen.TV.Service.AppLaunchPlugin.Utils;

namespace Tizen.TV.Service.AppLaunchPlugin
{
    /// <summary>
    /// All state for the current popup lives in fields of the one shared instance, so a second
    /// ShowMsgBox overwrites the type, focus widget and parameters of the first.
    /// </summary>
    internal class MsgBoxPluginWrapper
    {
        /// <summary>
        /// MsgBoxCallback compares the plug-in's "eventType" value with these strings exactly; any
        /// other value is ignored.
        /// </summary>
        private const string EVENT_MSGBOX_HIDDEN = "event_msgbox_hidden";
        private const string EVENT_MSGBOX_SHOWN = "event_msgbox_shown";
        private const string EVENT_MSGBOX_BUTTON_FOCUS_CHANGED = "event_msgbox_button_focus_changed";
        private const string EVENT_MSGBOX_BUTTON_CLICKED = "event_msgbox_button_clicked";

        public MsgBoxPluginWrapper() { }
        private Layout bgView;
        /// <summary>
        /// Set only after plug-in creation returns without an exception; HideView does nothing
        /// while it is false.
        /// </summary>
        private bool bInit = false;
        private UIPlugIn msgboxPlugIn;
        /// <summary>
        /// Caller-supplied JSON, read for "appTitle" in the gamepad message and for "appId" in
        /// update results; it is not cleared on hide.
        /// </summary>
        private JsonObject popupParam;
        private LaunchPluginDefines.PopupType msgBoxType;
        /// <summary>
        /// HideView gives focus back to this view and then clears it.
        /// </summary>
        private View lastFocusWgt;
        private static MsgBoxPluginWrapper instance = new MsgBoxPluginWrapper();

        public static MsgBoxPluginWrapper Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// Receives the result object as JSON text; it can hold several delegates, and each is
        /// invoked on a button click.
        /// </summary>
        private Action<string> popupCallback;

        /// <summary>
        /// Creates the plug-in at most once; if creation throws, bInit stays false and msgboxPlugIn
        /// stays null, so ShowMsgBox shows nothing and the next call tries again.
        /// </summary>
        private void Init()
        {
            try
            {
                LaunchPluginLogger.Log("");

                if (!bInit)
                {
                    msgboxPlugIn = UIPlugInFactory.Instance.CreateUIPlugIn("SAFMessageBoxPlugin");
                    bInit = true;
                }
                LaunchPluginLogger.Log("");
            }
            catch (Exception e)
            {
                LaunchPluginLogger.Log("Exception = " + e.Message);
            }
        }

        /// <summary>
        /// Reuses an existing layer; a new one is built only after HideView has disposed and nulled
        /// the previous one. It fills its parent and is transparent, so it only hosts the plug-in's
        /// content.
        /// </summary>
        private void CreateBgView()
        {
            LaunchPluginLogger.Log("");
            if (bgView == null)
            {
                bgView = new Layout(LayoutTypes.Absolute);
                bgView.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillInParent;
                bgView.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillInParent;
                bgView.LayoutParam.Align = Aligns.Center;
                bgView.Name = "MsgBoxPluginWrapperLayout";
                bgView.BackgroundColor = Color.Transparent;
                LaunchPluginCommonUtils.GetPopupParent().Add(bgView);
            }
        }
        /// <summary>
        /// Exceptions are logged and swallowed, so the caller gets no sign of failure; callerID is
        /// passed through to the plug-in's Init.
        /// </summary>
        public void ShowMsgBox(LaunchPluginDefines.PopupType type, View FocusWidget, JsonObject jsonParam, Action<string> cb, string callerID = "")
        {
            try
            {
                Init();
                LaunchPluginLogger.Log("");
                msgBoxType = type;
                lastFocusWgt = FocusWidget;
                popupParam = jsonParam;
                // Removing before adding keeps a single subscription when the same delegate is
                // passed again; a null cb leaves the existing subscribers as they are.
                if(cb != null)
                {
                    if(popupCallback != null)
                    {
                        popupCallback -= cb;
                    }
                    popupCallback += cb;
                }
                if (msgboxPlugIn != null)
                {
               
                    // The dim and the layer stay in place until HideView destroys them.
                    LaunchPluginDimView.Instance.RenderDim(null, null);
                    CreateBgView();

                    JsonObject data = new JsonObject();
                    data = GetMsgBoxBaseInfo(msgBoxType);
                    LaunchPluginLogger.Log("data = " + AppsJsonNode.ToFullString(data));
                    // The plug-in is given the layer on every show, because the layer may be a new
                    // object after a hide; its events arrive in MsgBoxCallback.
                    msgboxPlugIn.Init(bgView, callerID, MsgBoxCallback);
                    msgboxPlugIn.Show(data);
                }
                LaunchPluginLogger.Log("ShowMsgBox end.");
            }
            catch (Exception e)
            {
                LaunchPluginLogger.Log("ShowMsgBox exception = " + e.Message);
            }
        }

        /// <summary>
        /// Builds the plug-in's description: popupType holds the enum's integer, texts come from
        /// ResourcesMgr by id, buttonNum matches the number of buttonNText keys, and defaultFocus 0
        /// selects the first button. An unlisted type yields an empty object.
        /// </summary>
        private JsonObject GetMsgBoxBaseInfo(LaunchPluginDefines.PopupType type)
        {
            JsonObject info = new JsonObject();

            switch (type)
            {
                case LaunchPluginDefines.PopupType.NeedLoginPopup:
                    info["popupType"] = Convert.ToInt32(LaunchPluginDefines.PopupType.NeedLoginPopup);
                    info["title"] = ResourcesMgr.GetText("COM_TV_SID_LOGIN_SIGN_IN");
                    info["message"] = ResourcesMgr.GetText("COM_TV_SID_NEED_SIGN_IN_QUAVILOR_ACCOUNT_SIGN");
                    info["button0Text"] = ResourcesMgr.GetText("COM_TV_SID_LOGIN_SIGN_IN");
                    info["button1Text"] = ResourcesMgr.GetText("COM_SID_CANCEL");
                    info["buttonNum"] = 2;
                    info["defaultFocus"] = 0;
                    info["preset"] = "P_PopupSmallBottom_01";
                    break;
                case LaunchPluginDefines.PopupType.NeedUpdatePopup:
                    info["popupType"] = Convert.ToInt32(LaunchPluginDefines.PopupType.NeedUpdatePopup);

                    info["title"] = ResourcesMgr.GetText("COM_SID_INFORMATION_M_INFO");
                    info["message"] = ResourcesMgr.GetText("COM_TV_SID_NEW_VERSION_APP_AVIAL_UPDATE");
                    info["button0Text"] = ResourcesMgr.GetText("COM_SID_UPDATE");
                    info["button1Text"] = ResourcesMgr.GetText("COM_UPDATE_LATER");
                    info["buttonNum"] = 2;
                    info["defaultFocus"] = 0;
                    info["preset"] = "P_PopupSmallBottom_01";
                    break;
                case LaunchPluginDefines.PopupType.GamepadConnectionPopup:
                    info["popupType"] = Convert.ToInt32(LaunchPluginDefines.PopupType.GamepadConnectionPopup);
                    info["title"] = ResourcesMgr.GetText("COM_SID_INFORMATION_M_INFO");
                    // Needs popupParam to be set; when it has no "appTitle", Replace receives null
                    // and simply removes the "{0}" placeholder.
                    info["message"] = ResourcesMgr.GetText("TV_SID_APPS_MIX_CCSEP_CONNECT_GAMEPAD_ENJOY_APP").Replace("{0}", popupParam["appTitle"]?.ToFullString());
                    info["button0Text"] = ResourcesMgr.GetText("COM_TV_OPEN_M_START_KR_RUN");
                    info["button1Text"] = ResourcesMgr.GetText("COM_SID_CANCEL");
                    info["button2Text"] = ResourcesMgr.GetText("COM_TV_SID_GAMES_MSG_GAMEPAD_GUIDE");
                    info["buttonNum"] = 3;
                    info["defaultFocus"] = 0;
                    info["preset"] = "P_PopupSmallBottom_01";
                    break;
                // The two age popups set no preset and have one button; OnMsgPopupButtonClick has
                // no case for them, so a click reports an empty object.
                case LaunchPluginDefines.PopupType.AccountAgeTooSmallPopup:
                    info["popupType"] = Convert.ToInt32(LaunchPluginDefines.PopupType.AccountAgeTooSmallPopup);
                    info["title"] = ResourcesMgr.GetText("COM_SID_INFORMATION_M_INFO");
                    info["message"] = "본 게임은 청소년 이용불가 게임물로 이용하실 수 없습니다";
                    info["button0Text"] = ResourcesMgr.GetText("SID_OK");
                    info["buttonNum"] = 1;
                    info["defaultFocus"] = 0;
                    break;
                case LaunchPluginDefines.PopupType.AccountNoAgeInfoPopup:
                    info["popupType"] = Convert.ToInt32(LaunchPluginDefines.PopupType.AccountNoAgeInfoPopup);
                    info["title"] = ResourcesMgr.GetText("COM_SID_INFORMATION_M_INFO");
                    info["message"] = "본 게임은 청소년 이용불가 게임물로 본인인증이 필요합니다. PC나 모바일을 통해 아래 사이트에서 삼성계정 로그인 후 본인인증을 하실 수 있습니다. << A >> ";
                    info["button0Text"] = ResourcesMgr.GetText("SID_OK");
                    info["buttonNum"] = 1;
                    info["defaultFocus"] = 0;
                    break;
                default:
                    break;
            }

            return info;
        }
        /// <summary>
        /// Called only from HideView, before the layer is removed.
        /// </summary>
        private void HideMsgBox()
        {
            LaunchPluginLogger.Log("msgboxPlugIn :" + msgboxPlugIn?.ToString());
            if (msgboxPlugIn != null)
            {
                msgboxPlugIn.Hide(null);
            }
            LaunchPluginLogger.Log("HideMsgBox end.");
        }


        /// <summary>
        /// Handles every plug-in event; an event without "eventType" is ignored. Missing optional
        /// fields fall back to the small-bottom preset, an empty popupType, button index 0 and
        /// empty texts.
        /// </summary>
        private void MsgBoxCallback(object sender, object obj)
        {
            // The message box sends its events as Newtonsoft objects, so they are read from their JSON text.
            JsonObject val = obj == null ? null : JsonNode.Parse(obj.ToString()) as JsonObject;
            LaunchPluginLogger.Log("val = " + val?.ToFullString());
            if (val == null || val["eventType"] == null)
            {
                return;
            }

            string preset = "P_PopupSmallBottom_01";
            if (val["preset"] != null)
            {
                preset = (string)val["preset"];
            }
            LaunchPluginLogger.Log("preset = " + preset);
            string eventType = (string)val["eventType"];
            string popupType = "";
            if (val["popupType"] != null)
            {
                popupType = (string)val["popupType"];
            }
            int btnIndex = 0;
            if (val["FocusButtonIndex"] != null)
            {
                btnIndex = (int)val["FocusButtonIndex"];
            }
            string titleTTS = "";
            if (val["title"] != null)
            {
                titleTTS = (string)val["title"];
            }
            string messageTTS = "";
            if (val["message"] != null)
            {
                messageTTS = (string)val["message"];
            }
            string buttonText = "";
            if (val["buttonText"] != null)
            {
                buttonText = (string)val["buttonText"];
            }
            if (eventType == EVENT_MSGBOX_SHOWN)
            {
                // Laying out and raising the shared popup parent brings the layer holding the
                // message box above other content before it is shown.
                LaunchPluginCommonUtils.GetPopupParent().UpdateLayout();
                LaunchPluginCommonUtils.GetPopupParent().RaiseToTop();
                bgView.Show();
                if (LaunchPluginTTSWrapper.GetInstance().IsTtsOn())
                {
                    LaunchPluginLogger.Log("paras.defaultfocus : " + btnIndex);
                   
                    StringBuilder sb = new StringBuilder();
                    // For the small-bottom preset the title is left out of speech, e.g. message
                    // "A\nB" with button "OK" is spoken as "A B, OK " followed by the resource
                    // text for the button word.
                    if (preset == "P_PopupSmallBottom_01")
                    {
                        sb.Append(messageTTS?.Replace("\n", " "))
                          .Append(", ").Append(buttonText)
                          .Append(" ").Append(ResourcesMgr.GetText("TV_SID_BUTTON"));

                    }
                    else
                    {
                        sb.Append(titleTTS)
                      .Append(", ").Append(messageTTS?.Replace("\n", " "))
                      .Append(", ").Append(buttonText)
                      .Append(" ").Append(ResourcesMgr.GetText("TV_SID_BUTTON"));
                    }

                    LaunchPluginTTSWrapper.GetInstance().Play(sb.ToString(), false);
                    LaunchPluginLogger.Log("VoiceGuide ~~~ : " + sb.ToString());
                }
                
            }
            else if (eventType == EVENT_MSGBOX_HIDDEN)
            {
                // Closing without a click only tears the view down; no result is sent to the
                // callbacks.
                OnMsgPopupReturnOrTimeout();
            }
            else if (eventType == EVENT_MSGBOX_BUTTON_FOCUS_CHANGED)
            {
                LaunchPluginLogger.Log("buttonIndex = " + btnIndex);
                LaunchPluginLogger.Log("TTSOn = " + LaunchPluginTTSWrapper.GetInstance().IsTtsOn());

                // A negative focus index skips the spoken button text.
                if (btnIndex >= 0)
                {
                    if (LaunchPluginTTSWrapper.GetInstance().IsTtsOn())
                    {
                        string ttsStr = "";

                        ttsStr = buttonText + " " + ResourcesMgr.GetText("TV_SID_BUTTON");
                        LaunchPluginTTSWrapper.GetInstance().Play(ttsStr, false);
                    }
                }
            }
            else if (eventType == EVENT_MSGBOX_BUTTON_CLICKED)
            {
                LaunchPluginLogger.Log("ButtonClicked index : " + btnIndex);

                MsgBoxEvent eveObj;
                eveObj.buttonIndex = btnIndex;
                // popupType arrives as text and is converted through its integer back to the enum,
                // matching the integer that GetMsgBoxBaseInfo puts into "popupType".
                eveObj.msgBoxType = (LaunchPluginDefines.PopupType)Convert.ToInt32(popupType);
                eveObj.paramObj = popupParam;
                // The view is torn down and focus restored before the callbacks run, so
                // subscribers act on a screen without the popup.
                HideView();
                OnMsgPopupButtonClick(eveObj);
      
            }
        }
        private void OnMsgPopupReturnOrTimeout()
        {
            LaunchPluginLogger.Log("");

            HideView();
        }


        /// <summary>
        /// Maps the clicked index and popup type to a result code: button 0 gives 0 for login, 2
        /// for update and 7 for gamepad; button 1 gives 1, 3 and 8; button 2 gives 9 for gamepad
        /// only. Any other pair produces "{}". Example: an update popup, button 1 and appId "x"
        /// give {"result":3,"appId":"x"}.
        /// </summary>
        private void OnMsgPopupButtonClick(MsgBoxEvent eveObj)
        {
            LaunchPluginLogger.Log("");
            JsonObject result = new JsonObject();
            if (eveObj.buttonIndex == 0)
            {
                switch (eveObj.msgBoxType)
                {
                    case LaunchPluginDefines.PopupType.NeedLoginPopup:
                        LaunchPluginLogger.Log("show sso popup");
                        result["result"] = 0;
                        break;
                    case LaunchPluginDefines.PopupType.NeedUpdatePopup:
                        LaunchPluginLogger.Log("update this app");
                        result["result"] = 2;
                        if(popupParam != null && popupParam["appId"] != null)
                        {
                            // A JsonNode can belong to only one parent, so the value is cloned
                            // rather than moved out of popupParam.
                            result["appId"] = popupParam["appId"].DeepClone();
                        }
                        break;
                    case LaunchPluginDefines.PopupType.GamepadConnectionPopup:
                        LaunchPluginLogger.Log("gamepad OPEN and run app.");
                        result["result"] = 7;
                        break;
                    default:
                        break;
                }
            }
            else if(eveObj.buttonIndex == 1)
            {
                switch (eveObj.msgBoxType)
                {
                    case LaunchPluginDefines.PopupType.NeedLoginPopup:
                        LaunchPluginLogger.Log("cancel login.");
                        result["result"] = 1;
                        break;
                    case LaunchPluginDefines.PopupType.NeedUpdatePopup:
                        LaunchPluginLogger.Log("update this app later. The old version will be launched.");
                        result["result"] = 3;
                        if(popupParam != null && popupParam["appId"] != null)
                        {
                            result["appId"] = popupParam["appId"].DeepClone();
                        }
                        break;
                    case LaunchPluginDefines.PopupType.GamepadConnectionPopup:
                        LaunchPluginLogger.Log("gamepad cancel.");
                        result["result"] = 8;
                        break;
                    default:
                        break;
                }
            }
            else if(eveObj.buttonIndex == 2 && eveObj.msgBoxType == LaunchPluginDefines.PopupType.GamepadConnectionPopup)
            {
                LaunchPluginLogger.Log("gamepad guide.");
                result["result"] = 9;
            }


            // Nothing is sent when no callback is subscribed.
            popupCallback?.Invoke(result.ToFullString());
        }

        /// <summary>
        /// Carries the clicked index and popup type from MsgBoxCallback to OnMsgPopupButtonClick.
        /// </summary>
        public struct MsgBoxEvent
        {
            public LaunchPluginDefines.PopupType msgBoxType;
            public int buttonIndex;
            public JsonObject paramObj;
        }

        /// <summary>
        /// Hides the plug-in first, then returns if no layer exists, in which case focus is not
        /// restored. Otherwise it lowers the popup parent, hides the popup controller, destroys the
        /// dim, then disposes and nulls the layer so that CreateBgView builds a fresh one on the
        /// next show.
        /// </summary>
        public void HideView()
        {
            LaunchPluginLogger.Log("");
            if (!bInit)
            {
                LaunchPluginLogger.Log("MsgBoxPluginWrapper not init,  just return!");
                return;
            }
            HideMsgBox();

            if (bgView == null)
            {
                return;
            }
            LaunchPluginCommonUtils.GetPopupParent().LowerToBottom();

            LaunchPluginPopupController.Instance.HidePopup();
            LaunchPluginDimView.Instance.DestroyDim();
            LaunchPluginLogger.Log("bgView :" + bgView?.ToString());
            bgView.Hide();
            bgView.Unparent();
            bgView.Dispose();
            bgView = null;
            FocusManager.Instance.SetCurrentFocusView(lastFocusWgt);
            lastFocusWgt = null;
        }
    }
}
