/*
 * Handles the "AppsTabPinPopupInfo" request by showing the shared PIN popup plug-in over a dimmed
 * screen and answering the stored callback from the plug-in's events. Show keeps the caller's
 * callback in a field. OnPinPopupEvent hides the popup on a correct PIN or a button click. The
 * "hidden" event removes the dim and drops the callback, so nothing stored outlives the popup.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Tizen.NUI;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.AppsCommon;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.SAFSdk;

namespace Tizen.TV.Service.AppsTab.Widget
{
    /// <summary>
    /// Serves "AppsTabPinPopupInfo": asks for the TV's PIN with the PIN popup plug-in. The reply is
    /// PIN_ACCEPTED "1" once the right PIN is entered; a popup closed without it (Back, Cancel, its timer) gets none,
    /// as some callers go on at any reply.
    /// </summary>
    public class AppsTabPinPopupInfo : AppsTabWidgetInfo
    {
        /// <summary>
        /// The shared object that GetInstance returns; its fields carry one request at a time.
        /// </summary>
        private static AppsTabPinPopupInfo instance = new AppsTabPinPopupInfo();
        private UIPlugIn pinPopup;
        private RootLayout rootLayout;
        private ServiceManager.ReplyCallback reply;

        public static AppsTabPinPopupInfo GetInstance()
        {
            return instance;
        }

        public AppsTabPinPopupInfo()
        {
            Command = "AppsTabPinPopupInfo";
            Doxygen = "key: title, appId, isLocked, listType, entry; reply: PIN_ACCEPTED";
            OnShow += new DelegateShow(Show);
            OnHide += new DelegateHide(Hide);
        }

        private void Show(Dictionary<string, string> param, ServiceManager.ReplyCallback callback = null)
        {
            AppsCommonLogger.Debug("appId = " + (param.TryGetValue("appId", out string appId) ? appId : ""));
            // The plug-in and its root layout are made on the first Show only, then reused by
            // every later request.
            if (pinPopup == null)
            {
                pinPopup = UIPlugInFactory.Instance.CreateUIPlugIn("SAFPinPopupPlugin");
                rootLayout = new RootLayout(Window.Instance.GetDefaultLayer()) { Name = "AppsTabPinPopupRoot" };
            }
            // Overwrites any callback still held from an earlier Show, so that request can no
            // longer be answered.
            reply = callback;
            JObject data = new JObject { ["popupType"] = "PinPopup", ["buttonText"] = AppsLanguageResources.GetText("COM_SID_CANCEL") };
            if (param.TryGetValue("title", out string title))
            {
                data["title"] = title;
            }
            // Init runs on every Show, so the event handler and root are set again before each
            // Show of the plug-in.
            pinPopup.Init(rootLayout, AppsCommonDefine.AppsPackageName, OnPinPopupEvent);
            pinPopup.Show(data.ToString());
            // Dims the screen for the popup; the call at the "event_pin_popup_hidden" branch takes
            // the dim away again.
            BPIFactory.GetInstance().VisibleChange(true, true, DimType.Dim, true);
        }

        private void Hide()
        {
            pinPopup?.Hide();
        }

        private void OnPinPopupEvent(object sender, object data)
        {
            // The event data must be JSON text; a missing "eventType" gives null, which matches no
            // branch.
            string eventType = JObject.Parse(data.ToString())["eventType"]?.ToString();
            AppsCommonLogger.Debug("eventType = " + eventType);
            if (eventType == "event_pin_popup_pins_correct")
            {
                // The answer goes out before the Hide call, while the callback is still held.
                Reply("1");
                pinPopup.Hide();
            }
            else if (eventType == "event_pin_popup_button_clicked")
            {
                pinPopup.Hide();
            }
            else if (eventType == "event_pin_popup_hidden")
            {
                BPIFactory.GetInstance().VisibleChange(false, true, DimType.Dim, false);
                // Clears the callback whichever way the popup closed, so a later event cannot
                // answer a finished request.
                reply = null;
            }
        }

        /// <summary>
        /// Answers the request once.
        /// </summary>
        private void Reply(string accepted)
        {
            // Takes the callback out of the field before calling it, so a second correct-PIN event
            // or a re-entrant Show cannot answer twice.
            ServiceManager.ReplyCallback callback = reply;
            reply = null;
            callback?.Invoke(new Dictionary<string, string> { ["PIN_ACCEPTED"] = accepted });
        }
    }
}
