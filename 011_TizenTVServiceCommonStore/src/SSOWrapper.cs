using LitJson;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// The account state for installs that need a signed-in account: the app waiting for the
    /// sign-in is kept, and once the account view reports a signed-in account its install goes on.
    /// The sign-in state itself is AppsCommon's SSOWrapper's.
    /// </summary>
    public static class SSOWrapper
    {
        private static JsonData pendingApp;

        public static void Init()
        {
            pendingApp = null;
        }

        /// <summary>1 when an account is signed in, else 0: AppsCommon's SSOWrapper asks the account service.</summary>
        public static int GetSSOLoginState() => Tizen.TV.Service.AppsCommon.SSOWrapper.GetSSOLoginState();

        public static void SaveAppInfo(string appId, string icon, string title, string size, bool bUsbInstall, FluxViewEx lastFocus)
        {
            pendingApp = new JsonData
            {
                ["appID"] = appId, ["icon"] = icon, ["appTitle"] = title, ["size"] = size, ["bUsbInstall"] = bUsbInstall,
            };
        }

        /// <summary>Opens the account view; a sign-in there installs the app that waits for it.</summary>
        public static void ShowSSOPopup()
        {
            Tizen.TV.Service.Sso.Sso.ShowAccountView(CommonDefines.AppsPackageName, (userData, result, state) =>
            {
                AppsLogger.Log("account view result = " + result + ", state = " + state);
                JsonData app = pendingApp;
                pendingApp = null;
                if (app != null && GetSSOLoginState() == 1)
                {
                    InstallWrapper.InstallApp(app["appID"].ToString(), bUsbInstall(app), title: app["appTitle"].ToString(), iconUrl: app["icon"].ToString());
                }
            });
        }

        private static string bUsbInstall(JsonData app) => (bool)app["bUsbInstall"] ? "/opt/media" : "";
    }
}
