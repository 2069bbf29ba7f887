using LitJson;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// The network error popup: a message box whose userParam tells the click handler whether to offer the
    /// Wi-Fi connection ("wifi_connect_error", when the TV is on Wi-Fi) or the connection test.
    /// </summary>
    public class NetErrorPopupPluginWrapper
    {
        private static readonly NetErrorPopupPluginWrapper instance = new NetErrorPopupPluginWrapper();

        public static NetErrorPopupPluginWrapper Instance
        {
            get
            {
                return instance;
            }
        }

        public void ShowNetworkErrorPopup(string popupType, RootLayout bgLayout, PopupBaseView.HidePopupcallback callback)
        {
            var param = new JsonData();
            param["popupType"] = popupType;
            param["title"] = SearchTextResources.TextResources.Resources.COM_SID_ERROR_KR_ERROR;
            param["message"] = SearchTextResources.TextResources.Resources.COM_SID_INTERNET_KR_NOTMODE;
            param["buttonNum"] = 2;
            param["defaultFocus"] = 0;
            param["button0Text"] = SearchTextResources.TextResources.Resources.COM_STR_SETUP;
            param["button1Text"] = SearchTextResources.TextResources.Resources.COM_TV_SID_CANCEL;
            param["userParam"] = Tizen.TV.System.Vconf.GetString("db/menu/network/network_type") == "Wireless" ? "wifi_connect_error" : "network_error";
            MsgBoxPluginWrapper.Instance.ShowMsgBox(popupType, param, bgLayout, callback);
        }

        public void HideView()
        {
            MsgBoxPluginWrapper.Instance.HideView();
        }
    }
}
