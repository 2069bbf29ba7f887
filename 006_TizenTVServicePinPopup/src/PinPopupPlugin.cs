/*
 * Connects the framework's UI plug-in interface to the shared PinPopupView singleton. Init,
 * SetData, Show and Hide forward to that one instance, so every plug-in object drives the same
 * popup state. Render, Destroy, Active, Deactive, Pause and Resume do nothing, SetFocus only logs,
 * and GetData returns null.
 */
using Tizen.TV.Service.SAFCommonPluginLog;
using Tizen.TV.Service.SAFCommonPluginLog; 
using Tizen.TV.FLUX;
using Tizen.TV.Service.SAFSdk;
using Tizen.TV.Service.PinPopup;

namespace Tizen.TV.Service.PinPopup
{
    /// <summary>
    /// A plug-in for PinPopup
    /// </summary>
    class PinPopupPlugin : UIPlugIn
    {
        public PinPopupPlugin() 
        {
            //print init success
            PluginLogger.I("PinPopupPlugin constructor");
        }
        /// <summary>
        /// Init
        /// </summary>
        public override void Init(FluxView parentView, string callerID, UIPlugInEventHandler callback=null)
        {
            PluginLogger.I("");
            // Init must come before Show, because it hands over the parent view and callback that
            // the popup attaches to and reports through. Hide clears both, so each new showing
            // needs Init again.
            PinPopupView.Instance.Init(parentView, callerID, callback);
        }
        public override void SetData(object mdata)
        {
            // Only changes the message and title of a popup already on screen; before Show it has
            // no effect.
            PinPopupView.Instance.UpdateText(mdata);
        }
        public override object GetData()
        {
            return null;
        }
        /// <summary>
        /// Show
        /// </summary>
        public override void Show(object viewinfo = null)
        {
            PluginLogger.I("");
            PinPopupView.Instance.Show(viewinfo);
        }
        /// <summary>
        /// Hide
        /// </summary>
        public override void Hide(object viewinfo = null)
        {
            PluginLogger.I("");
            // Hiding disposes the popup and the PIN line rather than just making them invisible.
            PinPopupView.Instance.HidePopup();
        }
        public override void Render(object viewinfo = null)
        {
        }
        public override void Destroy(object viewinfo = null)
        {
        }
        public override void SetFocus(object viewinfo = null)
        {
            PluginLogger.I("");
        }
        public override void Deactive(object viewinfo = null)
        {
        }
        public override void Active(object viewinfo = null)
        {
        }
        public override void Resume(object viewinfo = null)
        {
        }
        public override void Pause(object viewinfo = null)
        {
        }
    }
}
