using System;
using LitJson;
using Tizen.TV.Service.SAFSdk;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// The network utility plug-in ("SAFNetworkUtilPlugin"): the network's state, turning Wi-Fi on,
    /// and the network error message box, which is shown through the message-box wrapper.
    /// </summary>
    public class NetworkUtilPluginWrapper
    {
        private static readonly NetworkUtilPluginWrapper instance = new NetworkUtilPluginWrapper();
        private IUtilityPlugInBase networkPlugIn = null;

        public static NetworkUtilPluginWrapper Instance => instance;

        private IUtilityPlugInBase PlugIn
        {
            get
            {
                if (networkPlugIn == null)
                {
                    try
                    {
                        networkPlugIn = UtilityPlugInFactory.Instance.CreateUtilityPlugIn("SAFNetworkUtilPlugin");
                    }
                    catch (Exception e)
                    {
                        AppsLogger.Log("Exception = " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
                    }
                }
                return networkPlugIn;
            }
        }

        /// <summary>0 when the network is connected, 2 when Wi-Fi is off, 1 for another error.</summary>
        public int CheckNetwork()
        {
            object result = PlugIn?.CallAPI("CheckNetwork");
            return result is int state ? state : 1;
        }

        /// <summary>Turns Wi-Fi on; true where the plug-in did it.</summary>
        public bool ConnectWifi()
        {
            if (PlugIn == null)
            {
                return false;
            }
            PlugIn.CallAPI("SetWifiEnable", 1);
            return true;
        }

        /// <summary>
        /// The network error message box; when Wi-Fi is off it offers to connect it
        /// ("wifi_connect_error").
        /// </summary>
        public void ShowNetworkErrorPopup(CommonDefines.MsgBoxType type, FluxViewEx focusWidget, JsonData param, string callerID = "")
        {
            if (param == null)
            {
                param = new JsonData();
            }
            if (CheckNetwork() == 2)
            {
                param["userParam"] = "wifi_connect_error";
            }
            MsgBoxPluginWrapper.Instance.ShowMsgBox(type, focusWidget, param, callerID);
        }
    }
}
