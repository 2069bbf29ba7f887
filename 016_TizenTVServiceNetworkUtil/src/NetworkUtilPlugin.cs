/*
 * Reports whether the network is reachable and helps switch Wi-Fi on. CheckNetworkAsync subscribes
 * to the NetworkAPIs online-state event and stores the caller's callback and user data in shared
 * fields. Each event becomes a JSON object with a "result" string, which is passed to the stored
 * callback. CheckNetwork returns a status code at once, from the default-gateway check and vconf
 * keys. ConnectWifi writes the Wi-Fi vconf key, shows a toast and listens for connection-state
 * changes until one of its end states arrives.
 */
using System;
using Newtonsoft.Json.Linq;
using Tizen.Applications;
using Tizen.Network.WiFi;
using Tizen.TV.Service.SAFSdk;
using Tizen.TV.Network.TVConnection;
using TextResources = PluginTextResources.TextResources;
using Tizen.TV.Service.SAFCommonPluginLog;

namespace Tizen.TV.Service.NetworkUtil
{
    public class NetworkUtilPlugin : UtilityPlugIn
    {
        /// <summary>
        /// Holds every callback registered through CheckNetworkAsync on this instance; all of them
        /// run on each online-state event.
        /// </summary>
        private Action<JObject, object> pluginCallback = null;
        private object userData = null;

        public NetworkUtilPlugin()
        {
            PluginLogger.I("SAFCommonPlugin version: 4.24.01221");
        }

        public void CheckNetworkAsync(Action<JObject, object> cb, object user_Data = null)
        {
            PluginLogger.I("");
            try
            {
                // Removing before adding keeps this handler subscribed at most once, however often
                // CheckNetworkAsync is called.
                NetworkAPIs.IsOnlineAsyncStateEventArgs -= OnCheckNetworkAsyncCallback;
                NetworkAPIs.IsOnlineAsyncStateEventArgs += OnCheckNetworkAsyncCallback;
                if (pluginCallback != null) 
                {
                    // Removing cb first stops the same delegate from being combined twice, while
                    // other callbacks already stored stay subscribed.
                    pluginCallback -= cb;
                }
                pluginCallback += cb;
                // A single field shared by all combined callbacks, so the user data from the most
                // recent call is the one passed to every callback.
                userData = user_Data;
            }
            catch (Exception e)
            {
                PluginLogger.E("Exception : " + e.Message);
            }
        }

        private void OnCheckNetworkAsyncCallback(object sender, IsOnlineAsyncStateChangedEventArgs e)
        {
            PluginLogger.I("result : " + e.Result.ToString());
            try
            {
                JObject jsonObj = new JObject();
                jsonObj["result"] = e.Result.ToString();
                pluginCallback?.Invoke(jsonObj, userData);
            }
            catch(Exception exp)
            {
                PluginLogger.E("error : " + exp);
            }
            PluginLogger.I("OnCheckNetworkAsyncCallback end");
        }

        /// <summary>
        /// Returns 0 when a default gateway exists, 2 when the type is "Wireless" and Wi-Fi is
        /// disabled, and 1 otherwise; for example, a "Wired" type with no gateway gives 1.
        /// </summary>
        public int CheckNetwork()
        {
            bool defaultGateway = false;
            NetworkProfileAPIs.ConnProfileCheckDefaultGateway(ref defaultGateway);
            if (defaultGateway)
            {
                PluginLogger.I("network connect well");
                return 0; //normal status
            }
            string strNetworkType = Tizen.TV.System.Vconf.GetString("db/menu/network/network_type");
            PluginLogger.I("strNetworkType = " + strNetworkType);
            Tizen.TV.System.Vconf.GetInt("db/wifi/enabled", out int nWifiEnable);
            PluginLogger.I("nWifiEnable = " + nWifiEnable);
            if (strNetworkType == "Wireless" && nWifiEnable == 0)
            {
                PluginLogger.E("network error, wifi not enable");
                return 2; //wifi is not on
            }
            else
            {
                PluginLogger.E("network error, other error");
                return 1; //default, other error
            }
        }

        public void SetWifiEnable(int iMode = 1)
        {
            PluginLogger.I("iMode : " + iMode.ToString());
            Tizen.TV.System.Vconf.SetInt("db/wifi/enabled", iMode);
        }

        public bool ConnectWifi()
        {
            PluginLogger.I("");
            SetWifiEnable(1);
            ShowConnectingWifiToast();
            // No removal comes before this add, so each call to ConnectWifi adds another
            // subscription until the handler removes it.
            WiFiManager.ConnectionStateChanged += OnWifiConnectionChangedCB;
            return true;
        }

        private void OnWifiConnectionChangedCB(object sender, ConnectionStateChangedEventArgs e)
        {
            if (e != null)
            {
                PluginLogger.E("wifi connect state changed, state: " + e.State);
                if (e.State == WiFiConnectionState.Connected)
                {
                    ShowConnectedWifiToast();
                }
                // The handler unsubscribes only on Connected, Disconnected or a raw value of -1;
                // any other state keeps it listening.
                if ((int)e.State == -1 || e.State == WiFiConnectionState.Disconnected || e.State == WiFiConnectionState.Connected)
                {
                    WiFiManager.ConnectionStateChanged -= OnWifiConnectionChangedCB;
                }
            }
        }

        private void ShowConnectingWifiToast()
        {
            PluginLogger.I("");
            AppControl toastAppCtrl = new AppControl();
            toastAppCtrl.Operation = AppControlOperations.Default;
            toastAppCtrl.ApplicationId = "org.tizen.alert-syspopup";
            // The null-conditional skips each Add when ExtraData is null; the launch request is
            // still sent.
            toastAppCtrl.ExtraData?.Add("type", "toast");
            toastAppCtrl.ExtraData?.Add("text", TextResources.Resources.TV_SID_CBJAN_CONNECTING_WIFI_NW);
            // The value is the literal text "null", not a null reference.
            toastAppCtrl.ExtraData?.Add("app_name", "null");
            AppControl.SendLaunchRequest(toastAppCtrl);
        }

        private void ShowConnectedWifiToast()
        {
            PluginLogger.I("");
            AppControl toastAppCtrl = new AppControl();
            toastAppCtrl.Operation = AppControlOperations.Default;
            toastAppCtrl.ApplicationId = "org.tizen.alert-syspopup";
            toastAppCtrl.ExtraData?.Add("type", "toast");
            toastAppCtrl.ExtraData?.Add("text", TextResources.Resources.TV_SID_CONNECTED_POINT);
            toastAppCtrl.ExtraData?.Add("app_name", "null");
            AppControl.SendLaunchRequest(toastAppCtrl);
        }
    }
}
