/*
 * Static entry points for the companion apps listed in AppLaunchConstants. Each one builds a
 * string parameter dictionary and passes it to AppLauncher, either for a user-facing launch or for
 * a background preload. LaunchSmartThingsQuickPanel gates the quick panel behind terms, SSO and
 * network checks, and shows a nudge or network popup when a check fails. LaunchSetupPages follows
 * up on such a nudge by reading the popup type back from QuickLaunchContext. The PreLaunch methods
 * query each app's state first and launch only apps that are neither in Background nor in
 * Foreground.
 */
using System.Collections.Generic;
using static Tizen.Applications.ApplicationRunningContext;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Util.Logger;
using Tizen.TV.Service.Sso;
using QuickLaunch.Action.AppLaunch;
using QuickLaunch.Apps.Model;
using QuickLaunch.Common.System.USB;
using QuickLaunch.Config;
using QuickLaunch.Action.Network;
using QuickLaunch.Action.ToastPopup;

namespace QuickLaunch.System.AppLaunch
{
    static class ActionHandler
    {
        internal static void LaunchControlUI(string type)
        {
            Log.E();

            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("type", type);

            // The USB switch is set to ResetMode before the function OSD launch is issued.
            USBManager.GetInstance().SetUsbSwitchManually(USBMode.ResetMode);

            AppLauncher.Launch(AppLaunchConstants.FunctionOSDAppID, true, true, true, param);
        }

        internal static void LaunchConnectedDevice()
        {
            Log.E();

            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("entry_point", "quick_source");
            param.Add("__NO_RAISE_WINDOW", "enable");

            // LaunchConnectedDevice and LaunchQuickSettings start the same FirstScreenAppID; only
            // the entry_point value differs.
            AppLauncher.Launch(AppLaunchConstants.FirstScreenAppID, true, true, true, param);
        }

        internal static void LaunchQuickSettings()
        {
            Log.E();

            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("entry_point", "quick_setting");
            param.Add("__NO_RAISE_WINDOW", "enable");

            AppLauncher.Launch(AppLaunchConstants.FirstScreenAppID, true, true, true, param);
        }

        internal static void LaunchSmartThingsQuickPanel()
        {
            Log.E();

            // Checks run in this order: terms, then SSO, then network. Terms not agreed gives the
            // TnC nudge. SSO enforced but not logged in leads to the panel (temporary logout), the
            // account UI (accounts exist) or the SSO nudge (no accounts). No network gives the
            // network popup. Otherwise the panel opens.
            if(!EnvironmentConfig.IsTnCAgreed())
            {
                Dictionary<string, string> nudegValue = new Dictionary<string, string>();
                nudegValue.Add("type", "nudge");
                nudegValue.Add("app_name", Tizen.Applications.Application.Current.ApplicationInfo.ApplicationId);

                // LaunchSetupPages later branches on this same ToastPopupType, read back from
                // QuickLaunchContext.NudgeType.
                AppLauncher.LaunchAlertSysPopup(nudegValue, ToastPopupConstants.ToastPopupType.TnC);
            }
            else
            {
                if(EnvironmentConfig.IsSSOEnforceCondition() && !EnvironmentConfig.IsSSOLogin())
                {
                    // With at least one account on the device the user is sent toward login; with
                    // zero accounts only the SSO nudge is shown.
                    if(EnvironmentConfig.GetAccountCount() > 0)
                    {
                        // Under the temporary-logout condition the panel opens even though
                        // IsSSOLogin returned false.
                        if(EnvironmentConfig.IsSsoTemporaryLogoutCondition())
                        {
                            AppLauncher.Launch(AppLaunchConstants.SmartThingsQuickPanelAppID, true, true, true);
                        }
                        else
                        {
                            LaunchSSOPage();
                        }
                    }
                    else
                    {
                        Dictionary<string, string> nudegValue = new Dictionary<string, string>();
                        nudegValue.Add("type", "nudge");
                        nudegValue.Add("user_param", "sso");
                        nudegValue.Add("app_name", Tizen.Applications.Application.Current.ApplicationInfo.ApplicationId);

                        AppLauncher.LaunchAlertSysPopup(nudegValue, ToastPopupConstants.ToastPopupType.SSO);
                    }
                }
                else if(!EnvironmentConfig.IsNetworkConnected())
                {
                    Singleton<NetworkHandler>.GetInstance().ShowNetworkPopup();
                }
                else
                {
                    AppLauncher.Launch(AppLaunchConstants.SmartThingsQuickPanelAppID, true, true, true);
                }
            }
        }

        /// <summary>
        /// An unhandled NudgeType only logs, so nothing is launched.
        /// </summary>
        internal static void LaunchSetupPages()
        {
            var nudgeType = Singleton<QuickLaunchContext>.GetInstance().NudgeType;
            switch(nudgeType)
            {
                case ToastPopupConstants.ToastPopupType.TnC:
                    LaunchSmartHubSetup();
                    break;
                case ToastPopupConstants.ToastPopupType.SSO:
                    LaunchSSOPage();
                    break;
                default:
                    Log.E("Not defined nudge popup");
                    break;
            }
        }

        static void LaunchSmartHubSetup()
        {
            Log.E();
            Singleton<Disclaimer>.GetInstance().Launch();
        }

        static void LaunchSSOPage()
        {
            Log.E();

            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("CallerId", Tizen.Applications.Application.Current.ApplicationInfo.ApplicationId);

            // The account UI is resolved at run time from Sso and gets this app's own ID as
            // CallerId; all three flags are false, unlike the user-facing launches above.
            AppLauncher.Launch(Sso.GetAccountUIApplicationPackageID(), false, false, false, param);
        }

        internal static void QuickSettingBoostRequest()
        {
            AppLauncher.QuickSettingBoostRequest();
        }

        internal static void PreLaunchQS(bool bASyncLaunch, ref bool IsCalledPrelauch)
        {
            Log.I("Preload QuickSetting");
            AppState state = AppLauncher.GetAppState(AppLaunchConstants.QuickSettingAppID);
            // A preload is issued only when the app is neither in Background nor in Foreground, so
            // a running app is left alone.
            if(state != AppState.Background && state != AppState.Foreground)
            {
                Dictionary<string, string> preParam = new Dictionary<string, string>();
                preParam.Add("launch_mode", "init");
                preParam.Add("__K_BG_LAUNCH", "enable");
                preParam.Add("__K_EX_FORCE_BOOST", "enable");
                // The flag is set only when a preload is issued and is never cleared here; the
                // caller owns resetting it.
                IsCalledPrelauch = true;

                AppLauncher.Launch(AppLaunchConstants.QuickSettingAppID, false, false, bASyncLaunch, preParam);
            }
        }

        internal static bool PreLaunchOneApp(bool bASyncLaunch, bool bByRemocon)
        {
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("__K_BG_LAUNCH", "enable");

            // Force boost is requested only for remote-control triggers; a plain background launch
            // is used otherwise.
            if(bByRemocon)
            {
                param.Add("__K_EX_FORCE_BOOST", "enable");
            }

            AppState state = AppLauncher.GetAppState(AppLaunchConstants.FunctionOSDAppID);
            if(state != AppState.Background && state != AppState.Foreground)
            {
                AppLauncher.Launch(AppLaunchConstants.FunctionOSDAppID, false, false, bASyncLaunch, param);
                // Returns true only when a launch was issued; false means the app was already in
                // Background or Foreground.
                return true;
            }

            return false;
        }

        internal static void PreLaunch(bool bASyncLaunch, bool bControlUILaunch)
        {
            Log.I("Preload Apps");
            AppState state = AppState.Undefined;

            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("__K_BG_LAUNCH", "enable");
            param.Add("__K_EX_FORCE_BOOST", "enable");

            // The function OSD app is preloaded only when bControlUILaunch is set, while the quick
            // panel is always checked.
            if(bControlUILaunch)
            {
                state = AppLauncher.GetAppState(AppLaunchConstants.FunctionOSDAppID);
                if(state != AppState.Background && state != AppState.Foreground)
                {
                    AppLauncher.Launch(AppLaunchConstants.FunctionOSDAppID, false, false, bASyncLaunch, param);
                }
            }

            state = AppLauncher.GetAppState(AppLaunchConstants.SmartThingsQuickPanelAppID);
            if(state != AppState.Background && state != AppState.Foreground)
            {
                // Both preloads share one dictionary, and launch_type is added after the function
                // OSD call, so it was not in the dictionary when that app was launched.
                param.Add("launch_type", "preload");
                AppLauncher.Launch(AppLaunchConstants.SmartThingsQuickPanelAppID, false, false, bASyncLaunch, param);
            }
        }

        internal static void LaunchVoiceApp(string hint)
        {
            Dictionary<string, string> param = new Dictionary<string, string>();
            // The hint is passed verbatim as the only parameter, with all launch flags false.
            param.Add("cmd_from_mybixby", hint);
            AppLauncher.Launch(AppLaunchConstants.VoiceAppID, false, false, false, param);
        }
    }

    /// <summary>
    /// App IDs used as AppLauncher targets by ActionHandler.
    /// </summary>
    static class AppLaunchConstants
    {
        public static string FunctionOSDAppID = "org.tizen.function-osd";
        public static string SmartThingsQuickPanelAppID = "com.quavilor.tv.stpreview-quickpanel";
        public static string QuickSettingAppID = "com.quavilor.tv.quicksetting";
        public static string FirstScreenAppID = "com.quavilor.tv.csfs";
        public static string NetworkSettingAppID = "org.tizen.NetworkSetting-Tizen";
        public static string SmartHubConnectionTestAppID = "org.tizen.smarthub-connection-test";
        public static string AlertSysPopupAppID = "org.tizen.alert-syspopup";
        public static string VoiceAppID = "org.tizen.voice-app";
    }
}
