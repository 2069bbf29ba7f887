/*
 * Shows a message box through the SAF message box UI plug-in and turns the plug-in's events into
 * speech, hiding and replies to the caller. Show copies the request keys into fields, creates the
 * plug-in once, and hands it the JSON that AppsTabMsgBoxInfoProvider builds from the popup type
 * and the extra parameters. The plug-in reports back through MsgBoxCallback. When TTS is on, that
 * method speaks the popup text. It hides the popup on a hidden or clicked event and passes a click
 * to ButtonClicked. For the sign-in types, a confirmed account login starts a one-second timer
 * that replays the saved command, parameters and callback through AppsTabWidget.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Json.Nodes;
using System.Text.Json;

using Tizen.NUI;
using Tizen.NUI.BaseComponents;

using Tizen.TV.Service.AppsCommon;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.SAFSdk;
using Tizen.TV.Service.Sso;

namespace Tizen.TV.Service.AppsTab.Widget
{
    /// <summary>
    /// There is a single shared instance, so every field below holds the state of the popup
    /// currently on screen, and each new Show overwrites it.
    /// </summary>
    internal class AppsTabMessageBoxPopup : AppsTabPopupEx
    {
        /// <summary>
        /// Created when the type is first used. The constructor only logs, so the plug-in is set up
        /// by Init on the first Show.
        /// </summary>
        private static AppsTabMessageBoxPopup instance = new AppsTabMessageBoxPopup();
        public static AppsTabMessageBoxPopup Instance { get { return instance; } }
        /// <summary>
        /// True from a plug-in Show until Destory. It guards Destory, so a second hide request does
        /// nothing.
        /// </summary>
        private bool bShowing;
        /// <summary>
        /// Set only after the plug-in was created, so a failed creation is tried again on the next
        /// Show.
        /// </summary>
        private bool bInit;
        private UIPlugIn msgboxPlugIn;
        private JsonObject extraParams;

        /// <summary>
        /// Command name from the request, kept so it can be replayed after a sign-in.
        /// </summary>
        private string command = "";
        /// <summary>
        /// Chooses the message content, the reply format in ButtonClicked and the KPI event.
        /// Destory resets it to MSGBOX_NONE.
        /// </summary>
        private AppsCommonDefine.MsgBoxType popupType;
        /// <summary>
        /// Holds the one-shot replay timer that is started after a successful sign-in.
        /// </summary>
        private Timer commondTimer;
        /// <summary>
        /// Only written to the log, in GetMsgData.
        /// </summary>
        private string data = String.Empty;

        #region = Const key =

        private const string COMMAND = "command";
        private const string POPUPTYPE = "type";
        private const string PRE_GROUP_ID = "prev_group_id";
        private const string CONTENT_ID = "content_id";
        private const string CONTENT_TITLE = "content_title";
        private const string DATA = "data";
        private const string EXTRA_PARAMS = "extraParams";
        /// <summary>
        /// Result key in the dictionary passed to the reply callback. The two values below are used
        /// by the update popups.
        /// </summary>
        private const string RESULT_CLICKED_BUTTON = "button_clicked";
        private const string RESULT_CLICKED_BUTTON_NO = "0";
        private const string RESULT_CLICKED_BUTTON_YES = "1";
        private const string EVENT_MSGBOX_HIDDEN = "event_msgbox_hidden";
        private const string EVENT_MSGBOX_SHOWN = "event_msgbox_shown";
        private const string EVENT_MSGBOX_BUTTON_FOCUS_CHANGED = "event_msgbox_button_focus_changed";
        private const string EVENT_MSGBOX_BUTTON_CLICKED = "event_msgbox_button_clicked";
        #endregion = Const key =

        public AppsTabMessageBoxPopup()
        {
            AppsCommonLogger.Debug(" ");
        }

        /// <summary>
        /// Creates the plug-in lazily. An exception is logged and leaves msgboxPlugIn null, so Show
        /// then skips the plug-in.
        /// </summary>
        private void Init()
        {
            AppsCommonLogger.Debug("Init");
            try
            {
                if (bInit == false)
                {
                    msgboxPlugIn = UIPlugInFactory.Instance.CreateUIPlugIn("SAFMessageBoxPlugin");
                    bInit = true;
                }
            }
            catch (Exception exception)
            {
                AppsCommonLogger.Debug("Exception : ", exception.Message);
            }
        }

        /// <summary>
        /// show Apps Message Box Popup
        /// </summary>
        /// <param name="messageBoxPopupParam">has a type for a messagebox</param>
        public void Show(Dictionary<string, string> messageBoxPopupParam, ServiceManager.ReplyCallback callback = null)
        {
            AppsCommonLogger.Debug("Show");

            // Get param to param variable
            _param = messageBoxPopupParam;
            _pageCB = callback;
            // Each field is overwritten only when its key is present, so a key left out keeps the
            // value from an earlier Show on this shared instance.
            if (messageBoxPopupParam.ContainsKey(COMMAND))
            {
                command = messageBoxPopupParam[COMMAND];
            }

            if (messageBoxPopupParam.ContainsKey(POPUPTYPE))
            {
                AppsCommonLogger.Debug(messageBoxPopupParam[POPUPTYPE]);
                // A type that is not a number parses to 0, and that 0 is cast to the enum.
                int.TryParse(messageBoxPopupParam[POPUPTYPE].ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out int popType);
                popupType = (AppsCommonDefine.MsgBoxType)popType;
            }
            if (messageBoxPopupParam.ContainsKey(PRE_GROUP_ID))
            {
                _pre_group_id = messageBoxPopupParam[PRE_GROUP_ID];
            }
            if (messageBoxPopupParam.ContainsKey(CONTENT_ID))
            {
                _content_id = messageBoxPopupParam[CONTENT_ID];
            }
            if (messageBoxPopupParam.ContainsKey(CONTENT_TITLE))
            {
                _content_title = messageBoxPopupParam[CONTENT_TITLE];
            }
            if (messageBoxPopupParam.ContainsKey(DATA))
            {
                data = messageBoxPopupParam[DATA];
            }
            AppsCommonLogger.Debug("param.ContainsKey('extraParams' ):" + messageBoxPopupParam.ContainsKey(EXTRA_PARAMS).ToString());
            if (messageBoxPopupParam.ContainsKey(EXTRA_PARAMS))
            {
                // extraParams must be a JSON object. It goes to the info provider and, for the
                // VoDepot not-found popup, is echoed back in the click reply.
                extraParams = JsonNode.Parse(messageBoxPopupParam[EXTRA_PARAMS]).AsObject();
                AppsCommonLogger.Debug("extraParams :" + AppsJsonNode.ToFullString(extraParams));
            }

            Init();
            // Without a plug-in nothing is shown and bShowing stays false, but the KPI event below
            // is still logged.
            if (msgboxPlugIn != null)
            {
                CreatePopupEx();

                // The plug-in gets dimView and MsgBoxCallback before it is shown, so the events it
                // raises reach this class.
                msgboxPlugIn.Init(dimView, null, MsgBoxCallback);

                msgboxPlugIn.Show(GetMsgData());
                bShowing = true;
            }

            SetKPIPageName();

            AppsCommonLogger.Debug("ShowMsgBox end.");
        }

        #region Override AppsPopup
        protected override void CreatePopup()
        {
            AppsCommonLogger.Debug("CreatePopup");
        }

        protected override void CreateCustomArea()
        {
            AppsCommonLogger.Debug("CreateCustomArea");
        }

        public override void OnShow()
        {
            AppsCommonLogger.Debug("OnShow");
        }

        /// <summary>
        /// Reached from the plug-in's hidden and clicked events and from the hide delegate
        /// registered by AppsTabMessageBoxPopupInfo.
        /// </summary>
        public override void OnHide()
        {
            AppsCommonLogger.Debug("OnHide");
            Destory();
        }
        #endregion Override AppsPopup

        /// <summary>
        /// Tears down only while bShowing is true. It clears the type, stops the timer, hides the
        /// plug-in, runs the base teardown and clears the KPI page name. Any exception is logged
        /// and swallowed.
        /// </summary>
        protected override void Destory()
        {
            AppsCommonLogger.Debug("");
            try
            {
                if (bShowing)
                {
                    bShowing = false;
                    popupType = AppsCommonDefine.MsgBoxType.MSGBOX_NONE;
                    StopTimer();
                    HideMsgBox();
                    base.Destory();
                    kpiPageName = ""; // KPI Log
                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Debug("error message : ", e.Message);
            }
        }

        private void HideMsgBox()
        {
            AppsCommonLogger.Debug("");
            if (msgboxPlugIn != null)
            {
                msgboxPlugIn.Hide(null);
            }
            AppsCommonLogger.Debug("HideMsgBox end.");
        }

        /// <summary>
        /// The plug-in sends a JSON string, and events without eventType are ignored. Missing
        /// values fall back to defaults: preset to P_PopupSmallBottom_01, popupType to the stored
        /// type, FocusButtonIndex to 0, and title, message and buttonText to empty text.
        /// </summary>
        private void MsgBoxCallback(object sender, object obj)
        {
            AppsCommonLogger.Debug("obj : ", obj.ToString());
            var val = JsonNode.Parse(obj.ToString()).AsObject();
            AppsCommonLogger.Debug("val = ", val != null ? AppsJsonNode.ToFullString(val) : null);

            if (val == null ||
                val["eventType"] == null)
            {
                return;
            }
            string preset = "P_PopupSmallBottom_01";
            if (val["preset"] != null)
            {
                preset = (string)val["preset"];
            }
            AppsCommonLogger.Debug("preset = " + preset);

            string eventType = (string)val["eventType"];

            AppsCommonLogger.Debug("eventType = ", eventType);

            if (val["popupType"] != null)
            {
                // A popupType in the event replaces the stored type, so ButtonClicked and later
                // events use the plug-in's value.
                int.TryParse(AppsJsonNode.ToFullString(val["popupType"]), NumberStyles.Any, CultureInfo.InvariantCulture, out int popupId);
                popupType = (AppsCommonDefine.MsgBoxType)popupId;
                AppsCommonLogger.Debug("popupType = ", CoBA.Common.FSLogger.GetEnumName(popupType));
            }

            int buttonIndex = 0;
            if (val["FocusButtonIndex"] != null)
            {
                buttonIndex = (int)val["FocusButtonIndex"];
                AppsCommonLogger.Debug("buttonIndex = ", buttonIndex.ToString());

            }
            //TTS
            string title = "";
            if (val["title"] != null)
            {
                title = (string)val["title"];
                AppsCommonLogger.Debug("title = ", title);
            }
            string message = "";
            if (val["message"] != null)
            {
                message = (string)val["message"];
                AppsCommonLogger.Debug("message = ", message);
            }
            string buttonText = "";
            if (val["buttonText"] != null)
            {
                buttonText = (string)val["buttonText"];
                AppsCommonLogger.Debug("buttonText = ", buttonText);
            }

            switch (eventType)
            {
                case EVENT_MSGBOX_HIDDEN:
                    OnHide();
                    return;
                case EVENT_MSGBOX_SHOWN:
                    // Example for the default preset: message "Update\nnow" and button "OK" are
                    // spoken as "Update now,OK " followed by the localized button word. Other
                    // presets put the title and a comma first.
                    if (AppsDeviceInfo.Instance.TTSOn)
                    {
                        StringBuilder sb = new StringBuilder();
                        if (preset == "P_PopupSmallBottom_01")
                        {
                            sb.Append(message?.Replace("\n", " ")).Append(",").Append(buttonText).Append(" ").Append(AppsLanguageResources.GetText("TV_SID_BUTTON"));
                        }
                        else
                        {
                            sb.Append(title).Append(",").Append(message?.Replace("\n", " ")).Append(",").Append(buttonText).Append(" ").Append(AppsLanguageResources.GetText("TV_SID_BUTTON"));
                        }
                        AppsCommonFunction.TtsPlay(sb.ToString());
                        AppsCommonLogger.Debug("VoiceGuide ~~~ : " + sb.ToString());
                    }
                    return;
                case EVENT_MSGBOX_BUTTON_FOCUS_CHANGED:
                    AppsCommonLogger.Debug("buttonIndex = " + buttonIndex.ToString());
                    AppsCommonLogger.Debug("TTSOn = " + AppsDeviceInfo.Instance.TTSOn.ToString());
                    // A negative focus index speaks nothing.
                    if (buttonIndex >= 0 && AppsDeviceInfo.Instance.TTSOn)
                    {
                        AppsCommonFunction.TtsPlay(buttonText + ", " + AppsLanguageResources.GetText("TV_SID_BUTTON"));
                    }
                    return;
                // The popup is hidden first, and then the click is reported with the pressed
                // index.
                case EVENT_MSGBOX_BUTTON_CLICKED:
                    OnHide();
                    ButtonClicked(buttonIndex);
                    return;
                default:
                    break;
            }
        }

        /// <summary>
        /// The content comes entirely from AppsTabMsgBoxInfoProvider for the stored type and
        /// extraParams.
        /// </summary>
        private JsonObject GetMsgData()
        {
            AppsCommonLogger.Debug("popupType : " + popupType.ToString());

            JsonObject parameters = new();

            parameters = AppsTabMsgBoxInfoProvider.Instance.GetMsgBoxInfo(popupType, extraParams);
            AppsCommonLogger.Debug("" + data.ToString());

            return parameters;
        }

        /// <summary>
        /// Builds the reply for the stored type. Types not listed here, and indexes without a rule,
        /// send no reply.
        /// </summary>
        private void ButtonClicked(int buttonIndex)
        {
            AppsCommonLogger.Debug("");
            Dictionary<string, string> param = new Dictionary<string, string>();
            switch (popupType)
            {
                // Index 0 sends {"button_title":"n"}, index 1 sends "y", and any other index sends
                // an empty string. The object is serialized as JSON text.
                case AppsCommonDefine.MsgBoxType.APPS_TV_CHANGE_TV_SETTING_CONFIRM:
                    JsonObject jsonObject = new JsonObject
                    {
                        ["button_title"] = buttonIndex == 0 ? "n" : buttonIndex == 1 ? "y" : ""
                    };
                    param.Add(RESULT_CLICKED_BUTTON, AppsJsonNode.ToFullString(jsonObject));
                    InvokeReplyCB(param);
                    break;
                // Indexes 0 and 1 map to "0" and "1". Other indexes send nothing.
                case AppsCommonDefine.MsgBoxType.APPS_LAUNCHPAGE_UPDATE_POPUP:
                    if (buttonIndex == 0)
                    {
                        param.Add(RESULT_CLICKED_BUTTON, RESULT_CLICKED_BUTTON_NO);
                        InvokeReplyCB(param);
                    }
                    else if (buttonIndex == 1)
                    {
                        param.Add(RESULT_CLICKED_BUTTON, RESULT_CLICKED_BUTTON_YES);
                        InvokeReplyCB(param);
                    }
                    break;
                // Only the first button sends a reply.
                case AppsCommonDefine.MsgBoxType.APPS_LAUNCHPAGE_UPDATE_POPUP_WEAK:
                    if (buttonIndex == 0)
                    {
                        param.Add(RESULT_CLICKED_BUTTON, RESULT_CLICKED_BUTTON_NO);
                        InvokeReplyCB(param);
                    }
                    break;
                // Index 0 replies with JSON holding buttonIdx 0 and the extraParams from Show.
                case AppsCommonDefine.MsgBoxType.MSGBOX_APP_NOT_FOUND_MS_VODEPOT_EXPERIENCE:
                    if (buttonIndex == 0)
                    {
                        JsonObject jsonData = new JsonObject
                        {
                            ["buttonIdx"] = 0,
                            ["param"] = extraParams
                        };

                        param.Add(RESULT_CLICKED_BUTTON, AppsJsonNode.ToFullString(jsonData));
                        InvokeReplyCB(param);
                    }
                    break;
                // Any index is sent as its decimal text, so 2 becomes "2".
                case AppsCommonDefine.MsgBoxType.MSGBOX_APPS_APP_NOT_FOUND_TV_SHOP_EXPEIENCE:
                    param.Add(RESULT_CLICKED_BUTTON, buttonIndex.ToString());
                    InvokeReplyCB(param);
                    break;
                // Sign In opens the account view; once signed in, the saved command is replayed.
                case AppsCommonDefine.MsgBoxType.eMsgBoxTypeNeedSignInSso:
                case AppsCommonDefine.MsgBoxType.eMsgBoxTypeQuavilorAccountLogInReminderSso:
                    // Only the first button opens the account view, and LaunchSSOCallback then
                    // decides whether to replay the command.
                    if (buttonIndex == 0)
                    {
                        Sso.Sso.ShowAccountView(AppsCommonDefine.AppsPackageName, LaunchSSOCallback);
                    }
                    break;
            }
        }

        /// <summary>
        /// Runs when the account view returns. The command is replayed only if the login status
        /// reads 1. Otherwise no replay and no reply follow.
        /// </summary>
        private void LaunchSSOCallback(IntPtr userData, int result, int state)
        {
            AppsCommonLogger.Debug("result & state & command:", result.ToString() + " " + state.ToString() + " " + command);

            if (Sso.Sso.GetLoginStatus() == 1)
            {
                StartCommondTimer();
            }
        }

        /// <summary>
        /// Any running timer is stopped first, so only one replay can be pending. The default
        /// interval is 1000 ms.
        /// </summary>
        private void StartCommondTimer(uint time = 1000)
        {
            AppsCommonLogger.Debug("StartTime !!!");
            StopCommondTimer();
            commondTimer = new Timer(time);
            commondTimer.Tick += CommondTimerTick;
            commondTimer.Start();
        }

        private void StopCommondTimer()
        {
            AppsCommonLogger.Debug("StopTimer !!!");
            if (commondTimer != null)
            {
                commondTimer.Stop();
                commondTimer.Tick -= TimerTick;
                commondTimer.Dispose();
                commondTimer = null;
            }
        }

        /// <summary>
        /// Replays the original command with the saved parameters and reply callback, so the
        /// request runs again once the user is signed in. Returning false stops the NUI timer after
        /// this single tick.
        /// </summary>
        private bool CommondTimerTick(object source, EventArgs e)
        {
            AppsCommonLogger.Debug("TimerTick !!!");
            CoBA.Common.Singleton<AppsTabWidget>.GetInstance().OnCommand(command, _param, _pageCB);
            return false;
        }

        /// <summary>
        /// Only the launch-page update popup writes a KPI event.
        /// </summary>
        private void SetKPIPageName()
        {
            AppsCommonLogger.Debug("");
            switch (popupType)
            {
                case AppsCommonDefine.MsgBoxType.APPS_LAUNCHPAGE_UPDATE_POPUP:
                    AppsTabKPILogger.AddEventLog("P11_UPDATE", null);
                    break;
            }
        }
    }
}
