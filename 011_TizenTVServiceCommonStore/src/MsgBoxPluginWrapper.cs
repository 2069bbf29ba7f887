/*
 * Wraps the message-box plug-in as a single instance that shows one box at a time. ShowMsgBox
 * creates the plug-in on first use, dims the screen, lays a full-screen transparent layout on the
 * popup parent and passes the texts from MsgBoxInfoProvider. The plug-in reports back through
 * MsgBoxCallback. On a click, or on a hide that was not a click, Close removes the layout and the
 * dim, tells PopupController and restores the saved focus. Send then raises the result with the
 * box type and the caller's parameters. The type, focus and parameter fields belong to the box
 * shown last.
 */
using System;
using LitJson;
using Tizen.NUI;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.Service.SAFSdk;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// Shows the store's message boxes through the message-box UI plug-in ("SAFMessageBoxPlugin"):
    /// the texts come from MsgBoxInfoProvider, and a button click or a close by return or timeout
    /// comes back as MSG_POPUP_BUTTON_CLICKED (button index, -1 for a close) to PopupController.
    /// </summary>
    public class MsgBoxPluginWrapper
    {
        private const string EVENT_MSGBOX_HIDDEN = "event_msgbox_hidden";
        private const string EVENT_MSGBOX_SHOWN = "event_msgbox_shown";
        private const string EVENT_MSGBOX_BUTTON_FOCUS_CHANGED = "event_msgbox_button_focus_changed";
        private const string EVENT_MSGBOX_BUTTON_CLICKED = "event_msgbox_button_clicked";

        private static readonly MsgBoxPluginWrapper instance = new MsgBoxPluginWrapper();
        /// <summary>
        /// Set only after the plug-in is created, so a failed creation is tried again on the next
        /// show.
        /// </summary>
        private bool bInit = false;
        private UIPlugIn msgboxPlugIn = null;
        private Layout bgView = null;
        private CommonDefines.MsgBoxType msgBoxType;
        private JsonData popupParam = null;
        private FluxViewEx lastFocusWgt = null;
        /// <summary>
        /// Stops a hide event that follows a click from reporting a second result.
        /// </summary>
        private bool bClicked = false;

        /// <summary>The name of the widget that had focus when a network message box opened.</summary>
        public string lastFocusWgtName = null;

        public static MsgBoxPluginWrapper Instance => instance;

        private void Init()
        {
            try
            {
                if (!bInit)
                {
                    msgboxPlugIn = UIPlugInFactory.Instance.CreateUIPlugIn("SAFMessageBoxPlugin");
                    bInit = true;
                }
            }
            catch (Exception e)
            {
                AppsLogger.Log("Exception = " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
            }
        }

        private void CreateBgView()
        {
            // Made once per shown box; Close disposes it and clears the field.
            if (bgView == null)
            {
                bgView = new Layout(LayoutTypes.LayoutAbsolute)
                {
                    LayoutParam =
                    {
                        WidthResizePolicy = ResizePolicyTypes.FillToParent,
                        HeightResizePolicy = ResizePolicyTypes.FillToParent,
                        Align = Aligns.Center
                    },
                    Name = "MsgBoxPluginWrapperLayout",
                    BackgroundColor = Color.Transparent
                };
                CommonFunctions.GetPopupParent().Add(bgView);
            }
        }

        public void ShowMsgBox(CommonDefines.MsgBoxType type, FluxViewEx focusWidget, JsonData param, string callerID = "")
        {
            Init();
            msgBoxType = type;
            lastFocusWgt = focusWidget;
            popupParam = param;
            // Reset for each box, so this box's hide reports -1 unless one of its buttons is
            // clicked.
            bClicked = false;
            if (msgboxPlugIn == null)
            {
                AppsLogger.Log("no message box plug-in", AppsLogger.LogLevel.LOG_ERROR);
                // Without a plug-in the box is reported hidden at once and no button result is
                // raised.
                PopupController.NotifyPopupHide(CommonDefines.PopupType.MessageBox);
                return;
            }
            DimView.Instance.RenderDim(CommonDefines.DimType.eDimPopup);
            CreateBgView();
            // The network box that keeps the store open has the texts and buttons of the plain one.
            JsonData info = MsgBoxInfoProvider.Instance.GetMsgBoxInfo(type == CommonDefines.MsgBoxType.eMsgBoxTypeNetworkErrorKeepApp ? CommonDefines.MsgBoxType.eMsgBoxTypeNetwork : type, param);
            // Init runs before every Show, tying the callback and the caller ID to this box.
            msgboxPlugIn.Init(bgView, callerID, MsgBoxCallback);
            msgboxPlugIn.Show(info.ToJson());
        }

        public void HideView()
        {
            msgboxPlugIn?.Hide(null);
        }

        private void MsgBoxCallback(object sender, object obj)
        {
            JsonData val = null;
            try
            {
                val = obj == null ? null : JsonMapper.ToObject(obj.ToString());
            }
            catch (Exception e)
            {
                AppsLogger.Log("bad message box event: " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
            }
            if (val == null || val["eventType"] == null)
            {
                return;
            }
            string eventType = val["eventType"].ToString();
            if (eventType == EVENT_MSGBOX_SHOWN)
            {
                CommonFunctions.GetPopupParent().RaiseToTop();
                // The voice guide speaks the title, message and button text joined by commas.
                VoiceGuideMgr.Instance.VoiceGuide((val["title"]?.ToString() ?? "") + ", " + (val["message"]?.ToString() ?? "") + ", " + (val["buttonText"]?.ToString() ?? ""));
            }
            else if (eventType == EVENT_MSGBOX_BUTTON_FOCUS_CHANGED)
            {
                VoiceGuideMgr.Instance.VoiceGuide((val["buttonText"]?.ToString() ?? "") + " " + StoreResources.GetText("TV_SID_BUTTON"));
            }
            else if (eventType == EVENT_MSGBOX_BUTTON_CLICKED)
            {
                bClicked = true;
                // A missing index counts as the first button. Example: FocusButtonIndex "1" sends
                // 1.
                int index = val["FocusButtonIndex"] != null ? int.Parse(val["FocusButtonIndex"].ToString()) : 0;
                // Close runs before Send, so result handlers find the box gone, the dim removed
                // and the focus back.
                Close();
                Send(index);
            }
            else if (eventType == EVENT_MSGBOX_HIDDEN)
            {
                // A hide without a click, such as one by return or timeout, reports -1.
                if (!bClicked)
                {
                    Close();
                    Send(-1);
                }
            }
        }

        private void Close()
        {
            msgboxPlugIn?.Hide(null);
            if (bgView != null)
            {
                CommonFunctions.GetPopupParent()?.Remove(bgView);
                bgView.Dispose();
                bgView = null;
            }
            DimView.Instance.DestroyDim();
            PopupController.NotifyPopupHide(CommonDefines.PopupType.MessageBox);
            // Focus returns to the widget saved when the box was shown.
            StoreFocusController.SetFocus(lastFocusWgt?.FocusWidget);
        }

        private void Send(int buttonIndex)
        {
            MsgBoxInfoProvider.MsgBoxEvent msgBoxEvent = new MsgBoxInfoProvider.MsgBoxEvent
            {
                msgBoxType = msgBoxType,
                buttonIndex = buttonIndex,
                param = popupParam,
            };
            EventMediator.Trigger(CommonDefines.MSG_POPUP_BUTTON_CLICKED, msgBoxEvent);
        }
    }
}
