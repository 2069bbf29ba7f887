using System;
using Tizen.TV.Service.SAFSdk;

namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// The network utility plug-in (SAFNetworkUtilPlugin): ConnectWifi asks it to connect the TV's Wi-Fi and
    /// gives its answer, or null where the plug-in or the call is not there.
    /// </summary>
    public class NetworkUtilPluginWrapper
    {
        private static readonly NetworkUtilPluginWrapper instance = new NetworkUtilPluginWrapper();
        private IUtilityPlugInBase networkUtilPlugIn;

        public static NetworkUtilPluginWrapper Instance
        {
            get
            {
                return instance;
            }
        }

        public object ConnectWifi()
        {
            try
            {
                if (networkUtilPlugIn == null)
                {
                    networkUtilPlugIn = UtilityPlugInFactory.Instance.CreateUtilityPlugIn("SAFNetworkUtilPlugin");
                }
                return networkUtilPlugIn?.CallAPI("ConnectWifi");
            }
            catch (Exception e)
            {
                SearchLogger.E("ConnectWifi: " + e.Message);
                return null;
            }
        }
    }
}
