using LitJson;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// The network check before a server request: without a connection the network error message
    /// box is shown (where asked) and the request is not made.
    /// </summary>
    public static class NetWorkWrapper
    {
        public static void Init()
        {
            NetworkUtilPluginWrapper.Instance.CheckNetwork();
        }

        public static bool GetNetworkStatus()
        {
            return NetworkUtilPluginWrapper.Instance.CheckNetwork() == 0;
        }

        /// <summary>
        /// True when connected; else the network error popup opens over focus. Closing it leaves the
        /// store where there is nothing to show, unless bKeepApp.
        /// </summary>
        public static bool CheckNetWork(FluxViewEx focus, bool bKeepApp = false)
        {
            if (GetNetworkStatus())
            {
                return true;
            }
            AppsLogger.Log("network is disconnected", AppsLogger.LogLevel.LOG_ERROR);
            JsonData param = new JsonData();
            param["msgBoxType"] = (int)(bKeepApp ? CommonDefines.MsgBoxType.eMsgBoxTypeNetworkErrorKeepApp : CommonDefines.MsgBoxType.eMsgBoxTypeNetwork);
            PopupController.ShowPopup(CommonDefines.PopupType.NetworkErrorPopup, focus, param);
            return false;
        }
    }
}
