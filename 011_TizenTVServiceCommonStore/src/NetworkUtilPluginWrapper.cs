using System;
using LitJson;
using Tizen.Applications;
using Tizen.TV.Service.Flux.SAF;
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

        /// <summary>
        /// Connects Wi-Fi through the plug-in (Wi-Fi on, its connecting and connected toasts); null where the
        /// plug-in can't, and the caller launches the connection test instead.
        /// </summary>
        public object ConnectWifi()
        {
            return PlugIn?.CallAPI("ConnectWifi");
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
            EventMediator.Remove(CommonDefines.MSG_POPUP_BUTTON_CLICKED, OnMsgBoxButtonClicked);
            EventMediator.On(CommonDefines.MSG_POPUP_BUTTON_CLICKED, OnMsgBoxButtonClicked);
            MsgBoxPluginWrapper.Instance.ShowMsgBox(type, focusWidget, param, callerID);
        }

        /// <summary>
        /// Troubleshoot on the box that keeps the store open (PopupController has no case for it) does what it does
        /// on the plain network box, without leaving the store: Wi-Fi off, it connects Wi-Fi, else it launches the
        /// connection test.
        /// </summary>
        private void OnMsgBoxButtonClicked(object obj)
        {
            MsgBoxInfoProvider.MsgBoxEvent msgBoxEvent = (MsgBoxInfoProvider.MsgBoxEvent)obj;
            if (msgBoxEvent.msgBoxType != CommonDefines.MsgBoxType.eMsgBoxTypeNetworkErrorKeepApp || msgBoxEvent.buttonIndex != 0)
            {
                return;
            }
            if (msgBoxEvent.param?["userParam"]?.ToString() == "wifi_connect_error" && ConnectWifi() != null)
            {
                return;
            }
            AppControl control = new AppControl();
            control.ApplicationId = "org.tizen.smarthub-connection-test";
            AppControl.SendLaunchRequest(control);
        }
    }
}
