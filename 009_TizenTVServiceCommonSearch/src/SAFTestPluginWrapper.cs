using System;
using Tizen.NUI;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.SAFSdk;

namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// The SAF test UI plug-in (SAFTestPlugin) that the debug popup opens; Init is false where it is not
    /// installed.
    /// </summary>
    public class SAFTestPluginWrapper
    {
        public static readonly SAFTestPluginWrapper Instance = new SAFTestPluginWrapper();
        private UIPlugIn testPlugIn;

        public bool Init()
        {
            try
            {
                testPlugIn = testPlugIn ?? UIPlugInFactory.Instance.CreateUIPlugIn("SAFTestPlugin");
                testPlugIn?.Init(new RootLayout(Window.Instance.GetDefaultLayer()), CommonFunction.GetCallerID());
            }
            catch (Exception e)
            {
                SearchLogger.E("SAFTestPlugin: " + e.Message);
                testPlugIn = null;
            }
            return testPlugIn != null;
        }

        public void ShowView()
        {
            testPlugIn?.Show();
        }
    }
}
