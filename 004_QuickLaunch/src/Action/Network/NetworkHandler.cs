/*
 * Works out why the network is unavailable and shows a matching two-button popup, then acts on the
 * confirming button. ShowNetworkPopup classifies the failure and calls one of three popup methods,
 * each of which shows its popup through ToastPopupController and subscribes OnPopupButtonClicked.
 * That handler unsubscribes itself on the first button event and, unless canceled, opens network
 * settings, turns WiFi on, or opens the connection-test app. Turning WiFi on also subscribes to
 * WiFi connection-state changes and shows a connecting toast. The state handler ends the flow with
 * a connected toast or with the common error popup. Terminate detaches that WiFi listener.
 */
using Tizen.TV.Network.TVConnection;
using Tizen.TV.Service.CoBA.Common;
using Tizen.Network.WiFi;
using Tizen.Applications;
using System.Collections.Generic;
using System.Linq;
using Tizen.NUI;
using Tizen.TV.UIFW.UIConfig;
using QuickLaunch.Action.ToastPopup;
using static QuickLaunch.Action.ToastPopup.Popup.TwoButtonPopupView;
using QuickLaunch.System.AppLaunch;
using QuickLaunch.System;
using QuickLaunch.Action.AppLaunch;

namespace QuickLaunch.Action.Network
{
    class NetworkHandler : Singleton<NetworkHandler>
    {
        /// <summary>
        /// The three outcomes GetConnectionErrorType can return, each mapped to its own popup.
        /// </summary>
        public enum ErrorType
        {
            NoSettingInfo,
            WifiOff,
            ErrorCommon,
        };

        public void Initialize()
        {

        }

        public void Terminate()
        {
            WiFiManager.ConnectionStateChanged -= OnWiFiConnectionStateChanged;
        }

        /// <summary>
        /// Checks run in order and the first decisive result wins. A default gateway, a model type
        /// other than "Wireless", or any exception gives ErrorCommon; zero saved WiFi
        /// configurations gives NoSettingInfo; WiFi state 0 gives WifiOff; anything else ends in
        /// ErrorCommon. Example: a wireless model with 2 saved configurations and WiFi state 0
        /// returns WifiOff.
        /// </summary>
        ErrorType GetConnectionErrorType()
        {
            bool isGateway = false;
            int setupInfoCnt = 0;

            try
            {
                isGateway = false;
                // The result comes back through the ref argument, so isGateway is reset just
                // before the call.
                NetworkProfileAPIs.ConnProfileCheckDefaultGateway(ref isGateway);
                Log.E($"Gateway : {isGateway}");
                if (isGateway)
                {
                    return ErrorType.ErrorCommon;
                }
            }
            catch
            {
                Log.E("Gateway Exception");
                return ErrorType.ErrorCommon;
            }

            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.MODEL_TYPE, out string type);
            Log.E("Network type : " + type);
            // string.Equals here is an ordinal, case-sensitive comparison, so "wireless" or a null
            // type also returns ErrorCommon.
            if (!string.Equals(type, "Wireless"))
            {
                Log.E("Not wireless");
                return ErrorType.ErrorCommon;
            }

            try
            {
                // The configurations are materialized with ToList only to count them.
                setupInfoCnt = WiFiManager.GetWiFiConfigurations().ToList().Count;
                Log.E($"Setup Info Count : {setupInfoCnt}");
            }
            catch
            {
                Log.E("Get Setup info Exception");
                return ErrorType.ErrorCommon;
            }

            if(0 == setupInfoCnt)
            {
                return ErrorType.NoSettingInfo;
            }

            int nResult = 0;
            try
            {
                WifiAPIs.GetWifiState(ref nResult);
                Log.E($"WIFI State : {nResult}");
                // Only 0 is read as WiFi off; any other state falls through to ErrorCommon below.
                if (0 == nResult)
                {
                    return ErrorType.WifiOff;
                }
            }
            catch
            {
                Log.E("Get WIFI State Exception");
                return ErrorType.ErrorCommon;
            }

            return ErrorType.ErrorCommon;

        }

        public void ShowNetworkPopup()
        {
            Log.E("ShowNetworkPopup");
            ErrorType errorType = GetConnectionErrorType();
            switch(errorType)
            {
                case ErrorType.NoSettingInfo:
                    ShowNoSettingInfo();
                    break;

                case ErrorType.WifiOff:
                    ShowWifiOff();
                    break;

                case ErrorType.ErrorCommon:
                    ShowNetworkErrorCommon();
                    break;

                // Reached only for values outside the three enum members.
                default:
                    Log.E("It's not defined error type");
                    break;
            }
        }

        void ShowNoSettingInfo()
        {
            Log.E("ShowNoSettingInfo");
            // The popup takes title, body text and two button labels from these keys.
            Dictionary<string, string> payLoad = new Dictionary<string, string>()
            {
                { "title",QuickLaunchAppTextResource.TextResource.Resources.TV_SID_PRINCIPLE_CBJAN_NO_NETWORK_CONNECTION },
                { "text", QuickLaunchAppTextResource.TextResource.Resources.TV_SID_NW_NO_NETWORK_CONNECTION_SETTINGS },
                { "btn1_txt", QuickLaunchAppTextResource.TextResource.Resources.TV_SID_CONNECT},
                { "btn2_txt", QuickLaunchAppTextResource.TextResource.Resources.SID_CANCEL}
            };

            ToastPopupController.GetInstance().ShowPopup(payLoad, TwoButtonPopupType.NoSetting);
            // Subscribed after the popup is shown; OnPopupButtonClicked removes this subscription
            // on the first button event.
            ToastPopupController.GetInstance().OnPopupButton += OnPopupButtonClicked;
        }

        void LaunchNetworkSetting()
        {
            Log.E("LaunchNetworkSetting");
            // caller_id passes this package's name and start_page selects the wireless page of the
            // settings app.
            Dictionary<string, string> extraData = new Dictionary<string, string>()
                {
                    { "caller_id", DB.PACKAGE_NAME},
                    { "start_page", "NetworkWireless"}
                };
            // Opened synchronously with no splash and no boost.
            AppLauncher.Launch(AppLaunchConstants.NetworkSettingAppID, false, false, false, extraData);
        }

        void ShowWifiOff()
        {
            Log.E("ShowWifiOff");
            Dictionary<string, string> payLoad = new Dictionary<string, string>()
            {
                { "title", QuickLaunchAppTextResource.TextResource.Resources.TV_SID_CBJAN_NO_WIFI_CONNECTION },
                { "text", QuickLaunchAppTextResource.TextResource.Resources.COM_SID_TV_CONNECT_WIFI_CONNECTION_CONNECT_WIFI_NETWORK_KR_PRINCIPLE },
                { "btn1_txt", QuickLaunchAppTextResource.TextResource.Resources.TV_SID_CONNECT},
                { "btn2_txt", QuickLaunchAppTextResource.TextResource.Resources.SID_CANCEL}
            };

            ToastPopupController.GetInstance().ShowPopup(payLoad, TwoButtonPopupType.WifiOff);
            ToastPopupController.GetInstance().OnPopupButton += OnPopupButtonClicked;

        }

        void ConnectNetwork()
        {
            Log.E("ConnectNetwork");
            WifiAPIs.SetWifiState(true);
            // Subscribed after WiFi is switched on, so the listener only observes state changes
            // that arrive after the request.
            WiFiManager.ConnectionStateChanged += OnWiFiConnectionStateChanged;
            ShowNetworkConnectingToast();
        }

        void OnWiFiConnectionStateChanged(object sender, ConnectionStateChangedEventArgs e)
        {
            Log.E($"OnWiFiConnectionStateChanged {e.State}");
            try
            {
                // The listener stays attached until Connected, Failure or Disconnected arrives, or
                // Terminate runs. Failure and Disconnected show the error popup.
                if (e.State == WiFiConnectionState.Connected)
                {
                    ShowNetworkConnectedToast();
                    WiFiManager.ConnectionStateChanged -= OnWiFiConnectionStateChanged;
                }
                else if (WiFiConnectionState.Failure == e.State || WiFiConnectionState.Disconnected == e.State)
                {
                    WiFiManager.ConnectionStateChanged -= OnWiFiConnectionStateChanged;
                    // The connecting toast is hidden before the error popup replaces it.
                    ToastPopupController.GetInstance().HideToast();
                    ShowNetworkErrorCommon();
                }
            }
            catch (global::System.Exception ex)
            {
                Log.E(ex.Message);
            }
        }

        void ShowNetworkErrorCommon()
        {
            Log.E("ShowNetworkErrorCommon");
            Dictionary<string, string> payLoad = new Dictionary<string, string>()
            {
                { "title", QuickLaunchAppTextResource.TextResource.Resources.TV_SID_FRAMETV_NETWORK_ERROR },
                { "text", QuickLaunchAppTextResource.TextResource.Resources.TV_SID_CBJAN_UNABLE_CONNECT_NW_TROUBLESHOOT_CONNECTION },
                { "btn1_txt", QuickLaunchAppTextResource.TextResource.Resources.TV_SID_TROUBLESHOOT},
                { "btn2_txt", QuickLaunchAppTextResource.TextResource.Resources.SID_CANCEL}
            };

            ToastPopupController.GetInstance().ShowPopup(payLoad, TwoButtonPopupType.ErrorCommon);
            ToastPopupController.GetInstance().OnPopupButton += OnPopupButtonClicked;
        }

        void LaunchTroubleShootPage()
        {
            Log.E("LaunchTroubleShootPage");
            Dictionary<string, string> extraData = new Dictionary<string, string>()
                {
                    { "caller_id", DB.PACKAGE_NAME}
                };
            // Same launch options as the settings app, but only caller_id is passed, with no start
            // page.
            AppLauncher.Launch(AppLaunchConstants.SmartHubConnectionTestAppID, false, false, false, extraData);
        }

        void OnPopupButtonClicked(int index, TwoButtonPopupType type)
        {
            // Unsubscribing first makes the handler run once per shown popup, whether the user
            // confirms or cancels.
            ToastPopupController.GetInstance().OnPopupButton -= OnPopupButtonClicked;
            // Index 1 is treated as cancel; any other index runs the action tied to the popup
            // type.
            if (1 == index)
            {
                Log.E($"{type} popup was canceled.");
                return;
            }

            // No default case, so an unlisted popup type does nothing.
            switch (type)
            {
                case TwoButtonPopupType.NoSetting:
                    LaunchNetworkSetting();
                    break;

                case TwoButtonPopupType.WifiOff:
                    ConnectNetwork();
                    break;

                case TwoButtonPopupType.ErrorCommon:
                    LaunchTroubleShootPage();
                    break;
            }

        }

        void ShowNetworkConnectingToast()
        {
            Log.E("ShowNetworkConnectToast");
            //up to 10sec
            ToastPopupController.GetInstance().ShowToast(QuickLaunchAppTextResource.TextResource.Resources.TV_SID_CBJAN_CONNECTING_WIFI_NW, 10000);
        }

        void ShowNetworkConnectedToast()
        {
            Log.E("ShowNetworkConnectToast");
            // Shown for 3000 ms once the WiFi connection is reported as Connected.
            ToastPopupController.GetInstance().ShowToast(QuickLaunchAppTextResource.TextResource.Resources.TV_SID_CONNECTED_POINT, 3000);
        }
    }
}
