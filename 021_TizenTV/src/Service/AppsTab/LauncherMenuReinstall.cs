/*
 * Provides the menu entry that reinstalls an app. The constructor reads the app id once from the
 * focused element's UI JSON. `OnSelected` logs the "LPREINSTALL" KPI, stops if a standby nudge
 * popup appears, and then branches on `Enable`. When enabled, it fetches the app info and either
 * deep-links to the app's detail page or writes a `ReinstallApp` entry to vconf and starts the
 * install. When disabled, it asks for an error message box.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;
using Tizen.TV.Service.AppsCommon;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using static Tizen.TV.Service.CoBA.Core.ServiceManager;
using Tizen.TV.Service.CoBA.Core.Util;

namespace Tizen.TV.Service.AppsTab
{
    /// <summary>
    /// Menu item, Reinstall application menu
    /// </summary>
    internal class LauncherMenuReinstall : MenuItem
    {
        Component component = null;
        string appId;
        JsonObject uiJson = null;

        public LauncherMenuReinstall(Component comp): base()
        {
            ID = "ATLauncherMenuReinstall";
            component = comp as Component;
            // The element is read only at construction, so `appId` reflects the element focused
            // when the item was built.
            var element = component.CurrentElement;
            if (element == null)
            {
                return;
            }
            uiJson = JsonNode.Parse(element?.UIJson).AsObject();
            if (uiJson != null && uiJson["extra_app_id"] != null)
            {
                appId = AppsJsonNode.ToFullString(uiJson["extra_app_id"]);
            }
            AppsCommonLogger.Debug("[LauncherMenuReinstall] appId :" + appId);
        }

        /// <summary>
        /// Update menu title
        /// </summary>
        public override void Update()
        {
            Title = AppsLanguageResources.GetText("TV_SID_REINSTALL");
        }

        /// <summary>
        /// Reinstall application
        /// </summary>
        public override void OnSelected()
        {
            if (appId == null)
            {
                AppsCommonLogger.Debug("[LauncherMenuReinstall] appId is null, just return");
                return;
            }

            // The KPI is recorded before the nudge check, so a selection stopped by the nudge
            // popup is still counted.
            JsonObject screenKPI = new JsonObject();
            screenKPI["appid"] = appId;
            screenKPI["appposition"] = uiJson["content_detail"]?["content_position"]?.ToFullString();
            if (SSOWrapper.GetSSOLoginState() == 0)
            {
                screenKPI["ssostatus"] = "n";
            }
            else
            {
                screenKPI["ssostatus"] = "y";
            }
            AppsTabKPILogger.AddEventLog("LPREINSTALL", screenKPI);
            if (Message.Show(Message.Type.Standby, "com.quavilor.tv.store"))
            {
                AppsCommonLogger.Debug("Nudge popup is shown");
                return;
            }

            AppsCommonLogger.Debug("[LauncherMenuReinstall] OnSelected, Reinstall");
            if (Enable)
            {
                LitJson.JsonData appInfo = null;
                // This defaults to false: null app info or any exception below leads to the
                // reinstall branch rather than the detail deep link.
                Boolean bNeedUpdate = false;
                try
                {
                    appInfo = WasWrapper.GetAppInfo(appId);
                    if (appInfo != null)
                    {
                        // `bool.Parse` accepts only "true"/"false" in any case; other text throws
                        // `FormatException`, which is caught below.
                        bNeedUpdate = bool.Parse(appInfo["is_need_update"].ToString());
                    }
                    AppsCommonLogger.Debug("is_need_update : " + bNeedUpdate.ToString());
                }
                catch (Exception e)
                {
                    AppsCommonLogger.Debug("exception:" + e.ToString());
                }

                // The detail page is opened only when update notifications are supported and the
                // app reports `is_need_update` true.
                if (AppsCommonFunction.IsSupportUpdateNotification() && bNeedUpdate != false)
                {
                    AppsCommonLogger.Debug("deeplink to detail : " + AppsDeviceInfo.Instance.Countrycode);
                    Tizen.Applications.AppControl appControl = new Tizen.Applications.AppControl();
                    appControl.ApplicationId = "com.quavilor.tv.store";
                    // The null-conditional on `ExtraData` skips the extras when it is null; the
                    // request is still sent.
                    appControl.ExtraData?.Add("Sub_Menu", "detail");
                    appControl.ExtraData?.Add("widget_id", appId);
                    Tizen.Applications.AppControl.SendLaunchRequest(appControl);
                }
                else
                {
                    // This builds `{"ReinstallApp":[{"appId":<id>}]}` for the same vconf key the
                    // lock item uses.
                    LitJson.JsonData rinstallAppData = new LitJson.JsonData();
                    rinstallAppData.Add("appId", appId);
                    LitJson.JsonData content = new LitJson.JsonData();
                    content["ReinstallApp"] = new LitJson.JsonData();
                    content["ReinstallApp"].SetJsonType(LitJson.JsonType.Array);
                    content["ReinstallApp"].Add(rinstallAppData);
                    VconfWrapper.SetString(AppsCommonDefine.VCONF_APPSTORE_APP_ICON, content.ToString());

                    // The vconf entry above is written even when the app info lookup failed, but
                    // the install starts only with app info, which supplies its title and icon
                    // path.
                    if (null != appInfo)
                    {
                        InstallManager.Instance.InstallApp(appId, "", false, false, appInfo["app_title"]?.ToString(), appInfo["app_icon_path"]?.ToString(),true);
                    }
                }
            }
            else
            {
                string command = "AppsTabMessageBoxPopupInfo";
                Dictionary<string, string> param = new Dictionary<string, string>();
                param["type"] = ((int)AppsMessageBoxType.AppsTab_Error).ToString();
                param["command"] = "AppsTabMessageBoxPopupInfo";
                JsonObject extraParams = new JsonObject();
                extraParams["contentText"] = AppsLanguageResources.GetText("COM_TV_SID_APP_CANNOT_REINSTALLED");
                param["extraParams"] = AppsJsonNode.ToFullString(extraParams);
                Singleton<AppsServiceManager>.GetInstance().InvokeService(command, param, null, false);
            }
            base.OnSelected();
        }
    }
}
