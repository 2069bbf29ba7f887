/*
 * Wraps one shared SAFMessageBoxPlugin. ShowMsgBox stores the box type, parameters and hide
 * callback, then shows the box. The plug-in's events come back to MsgBoxCallback. A button click
 * hides the box and raises COMMONSEARCH_MSG_POPUP_BUTTON_CLICKED carrying the stored type and
 * parameters. The hidden event runs the stored callback once.
 */
using System;
using LitJson;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.Service.SAFSdk;

namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// Shows the message box UI plug-in (SAFMessageBoxPlugin) in the popup background. A clicked button is
    /// raised as COMMONSEARCH_MSG_POPUP_BUTTON_CLICKED (a PopupBaseView.MsgBoxEvent) and closes the box;
    /// the hide callback runs once the box is hidden.
    /// </summary>
    public class MsgBoxPluginWrapper
    {
        private const string EVENT_MSGBOX_HIDDEN = "event_msgbox_hidden";
        private const string EVENT_MSGBOX_BUTTON_CLICKED = "event_msgbox_button_clicked";

        /// <summary>
        /// Its fields hold only the latest ShowMsgBox call, so a second box shown before the first
        /// is hidden replaces the type, parameters and callback.
        /// </summary>
        private static readonly MsgBoxPluginWrapper instance = new MsgBoxPluginWrapper();
        private UIPlugIn msgBoxPlugIn;
        private string msgBoxType;
        private JsonData msgBoxParam;
        private PopupBaseView.HidePopupcallback hideCallback;

        public static MsgBoxPluginWrapper Instance
        {
            get
            {
                return instance;
            }
        }

        public void ShowMsgBox(string popupType, JsonData param, RootLayout bgLayout, PopupBaseView.HidePopupcallback callback)
        {
            SearchLogger.Log("popupType = " + popupType);
            msgBoxType = popupType;
            msgBoxParam = param;
            hideCallback = callback;
            try
            {
                // The plug-in is created on the first call and reused; a failed creation is logged
                // and the method returns without showing anything.
                if (msgBoxPlugIn == null)
                {
                    msgBoxPlugIn = UIPlugInFactory.Instance.CreateUIPlugIn("SAFMessageBoxPlugin");
                }
            }
            catch (Exception e)
            {
                SearchLogger.E("create SAFMessageBoxPlugin failed: " + e.Message);
            }
            if (msgBoxPlugIn == null)
            {
                SearchLogger.E("SAFMessageBoxPlugin is not available");
                return;
            }
            // Init runs on every show, so each box attaches to the background layout given with
            // that call.
            msgBoxPlugIn.Init(bgLayout, CommonFunction.GetCallerID(), MsgBoxCallback);
            msgBoxPlugIn.Show(param.ToJson());
        }

        public void HideView()
        {
            SearchLogger.Log("popupType = " + msgBoxType);
            // Does nothing when no plug-in was ever created.
            msgBoxPlugIn?.Hide(null);
        }

        private void MsgBoxCallback(object sender, object data)
        {
            SafeJsonElement args = SafeJson.Parse(data?.ToString());
            string eventType = args?["eventType"]?.ToString();
            SearchLogger.Log("eventType = " + eventType);
            if (eventType == EVENT_MSGBOX_BUTTON_CLICKED)
            {
                var e = new PopupBaseView.MsgBoxEvent
                {
                    msgBoxType = msgBoxType,
                    buttonIndex = Convert.ToInt32(args["FocusButtonIndex"].ToString()),
                    param = msgBoxParam,
                };
                // The box is hidden before the event is raised; the event still carries the type
                // and parameters of the box that was shown.
                HideView();
                EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_MSG_POPUP_BUTTON_CLICKED, e);
            }
            else if (eventType == EVENT_MSGBOX_HIDDEN)
            {
                // The field is cleared before the call, so each callback runs at most once, and
                // one stored by a nested ShowMsgBox is not wiped.
                var callback = hideCallback;
                hideCallback = null;
                callback?.Invoke();
            }
        }
    }
}
