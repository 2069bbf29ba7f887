/*
 * Adapts the UIPlugIn host interface to the shared MessageBoxView instance. Init, Show and Hide
 * forward to it. Every other lifecycle and data method does nothing, and GetData returns null.
 */
using Tizen.TV.FLUX;
using Tizen.TV.Service.SAFCommonPluginLog;
using Tizen.TV.Service.SAFSdk;
using Tizen.TV.Service.MessageBox;

namespace Tizen.TV.Service.MessageBox
{
    /*
    * Constructor: MessageBoxPlugin constructor
    */
    class MessageBoxPlugin : UIPlugIn
    {
        public MessageBoxPlugin()
        {
            PluginLogger.I("MessageBoxPlugin constructor");
        }

        public override void Init(FluxView parentView, string callerID, UIPlugInEventHandler callback = null)
        {
            PluginLogger.I();
            // All plugin objects share the one MessageBoxView.Instance, so an Init from any of
            // them replaces the parent, caller id and callback used by the others.
            MessageBoxView.Instance.Init(parentView, callerID, callback);
        }

        public override void Show(object viewinfo = null)
        {
            PluginLogger.I();
            MessageBoxView.Instance.Show(viewinfo);
        }

        public override void Hide(object viewinfo = null)
        {
            PluginLogger.I();
            // The viewinfo argument is not passed on. Hide closes the current popup and also
            // clears the parent and callback, so Init must run again before the next Show.
            MessageBoxView.Instance.Hide();
        }

        public override void Render(object viewinfo = null)
        {
        }

        public override void Pause(object viewinfo = null)
        {
        }

        public override void Destroy(object viewinfo = null)
        {
        }

        public override void Resume(object viewinfo = null)
        {
        }

        public override void Active(object viewinfo = null)
        {
        }

        public override void Deactive(object viewinfo = null)
        {
        }

        public override void SetData(object mdata)
        {
        }

        public override object GetData()
        {
            return null;
        }

        public override void SetFocus(object viewinfo = null)
        {
        }
    }
}
