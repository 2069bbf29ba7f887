/*
 * Wraps a PIN-entry UI plug-in shown over a given background layout and maps the plug-in's event
 * JSON onto search behaviour. ShowPinPopup creates the plug-in once, stores the hide callback,
 * then initialises the plug-in with PinPopupCallback and shows it with the caller's data. The
 * plug-in reports back only through that callback. The param field is passed on as it stands when
 * the correct-PIN event arrives.
 */
using System;
using LitJson;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.Service.SAFSdk;

namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// Shows a PIN popup UI plug-in (named by pluginName) in the popup background, and turns its events into
    /// the search events: a correct PIN raises COMMONSEARCH_PINS_CORRECT, a hidden popup calls the hide
    /// callback.
    /// </summary>
    public class PinPopupPluginWrapperBase
    {
        /// <summary>
        /// These are the values the plug-in reports in the "eventType" member of its callback data;
        /// any other value is ignored.
        /// </summary>
        private const string EVENT_PIN_POPUP_HIDDEN = "event_pin_popup_hidden";
        private const string EVENT_PIN_POPUP_BUTTON_CLICKED = "event_pin_popup_button_clicked";
        private const string EVENT_PIN_POPUP_PINS_CORRECT = "event_pin_popup_pins_correct";

        /// <summary>
        /// A subclass can set another plug-in name before the first ShowPinPopup. Once created, the
        /// plug-in is kept, so a later change of name has no effect.
        /// </summary>
        protected string pluginName = "SAFPinPopupPlugin";
        private UIPlugIn pinPopupPlugIn;
        private PopupBaseView.HidePopupcallback hideCallback;
        public JsonData param;

        public void ShowPinPopup(JsonData data, RootLayout bgLayout, PopupBaseView.HidePopupcallback callback)
        {
            SearchLogger.Log(pluginName);
            // The callback is stored before any check, so even a show that fails below replaces
            // the previous callback.
            hideCallback = callback;
            try
            {
                // The plug-in is created only once and reused by later calls. A creation failure
                // is logged and leaves it null, which the next check turns into a quiet return.
                if (pinPopupPlugIn == null)
                {
                    pinPopupPlugIn = UIPlugInFactory.Instance.CreateUIPlugIn(pluginName);
                }
            }
            catch (Exception e)
            {
                SearchLogger.E("create " + pluginName + " failed: " + e.Message);
            }
            if (pinPopupPlugIn == null || data == null)
            {
                SearchLogger.E(pluginName + " is not available");
                return;
            }
            // Init runs on every show, which rebinds the plug-in to the current background layout
            // and callback.
            pinPopupPlugIn.Init(bgLayout, CommonFunction.GetCallerID(), PinPopupCallback);
            pinPopupPlugIn.Show(data.ToJson());
        }

        public void HideView()
        {
            SearchLogger.Log(pluginName);
            // Before a plug-in exists this does nothing. The hide callback runs only when the
            // plug-in later reports EVENT_PIN_POPUP_HIDDEN.
            pinPopupPlugIn?.Hide(null);
        }

        private void PinPopupCallback(object sender, object data)
        {
            // Null data, unparseable text or a missing eventType all leave eventType null, which
            // no case matches.
            SafeJsonElement args = SafeJson.Parse(data?.ToString());
            string eventType = args?["eventType"]?.ToString();
            SearchLogger.Log("eventType = " + eventType);
            switch (eventType)
            {
                // The popup is hidden first and the event is raised with param after. The hidden
                // event that can follow runs the hide callback.
                case EVENT_PIN_POPUP_PINS_CORRECT:
                    HideView();
                    EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_PINS_CORRECT, param);
                    break;
                case EVENT_PIN_POPUP_BUTTON_CLICKED:
                    HideView();
                    break;
                case EVENT_PIN_POPUP_HIDDEN:
                    // The callback is cleared before it runs, so a repeated hidden event invokes
                    // it at most once per ShowPinPopup.
                    var callback = hideCallback;
                    hideCallback = null;
                    callback?.Invoke();
                    break;
            }
        }
    }
}
