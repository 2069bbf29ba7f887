/*
 * Builds the "view details" entry of the launcher popup menu for the focused app element.
 * GetUIData captures appId, the app's title and its age limit; Update uses them to set Enable and
 * the title. OnSelected logs a KPI event and may stop at a nudge popup. Otherwise it either opens
 * the store detail page through a deeplink, first asking for a PIN when the age limit requires a
 * lock, or shows a "no details" message when the item is disabled.
 */
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Nodes;
using Tizen.Applications;
using Tizen.TV.Service.AppsCommon;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Util;

namespace Tizen.TV.Service.AppsTab
{
    /// <summary>
    /// This class provides a View Details menu for ATLauncher popup.
    /// </summary>
    internal class LauncherMenuViewDetail : MenuItem
    {
        private Component component = null;
        private string appId = null;
        private string appTitle = null;
        /// <summary>
        /// The age limit captured at refresh time decides in OnSelected whether the PIN popup comes
        /// before the detail page.
        /// </summary>
        private string appLimitAge = null;
        private JsonObject uiJson = null;

        public LauncherMenuViewDetail(Component comp)
        {
            ID = "ATLauncherMenuViewDetail";
            component = comp;
            GetUIData();
        }

        private void GetUIData()
        {
            appId = null;
            appTitle = null;
            appLimitAge = null;
            Element element = component.CurrentElement;
            if (element == null)
            {
                return;
            }

            uiJson = JsonNode.Parse(element?.UIJson).AsObject();

            if (uiJson != null)
            {
                if (uiJson["extra_app_id"] != null)
                {
                    appId = uiJson["extra_app_id"].ToFullString();
                    appTitle = uiJson["title"].ToFullString();
                    // Looked up only when "extra_app_id" is present, so it stays null for elements
                    // without an app id.
                    appLimitAge = WASAppListManager.Instance.GetAppLimitedAge(appId);
                }
            }

            AppsCommonLogger.Debug("[LauncherMenuViewDetail] appId :" + appId);
        }

        public override void Update()
        {
            GetUIData();
            // Enable decides in OnSelected between the detail flow and the "has no details"
            // message.
            Enable = AppsCommonFunction.CheckOptionAvailable(AppsCommonFunction.OptionType.VIEW_DETAILS, appId);
            Title = AppsLanguageResources.GetText("TV_SID_VIEW_DETAILS");
        }

        public override void OnSelected()
        {
            AppsCommonLogger.Debug("[LauncherMenuViewDetail] OnSelected, View Detail");
            if (appId == null)
            {
                AppsCommonLogger.Debug("[LauncherMenuViewDetail] appId is null, just return");
                return;
            }

            //KPI
            JsonObject obj = new JsonObject();
            obj["appid"] = appId;
            obj["appposition"] = uiJson["content_detail"]?["content_position"]?.ToFullString();

            if (SSOWrapper.GetSSOLoginState() == SSO_LOGIN_RET.LOGIN_FAIL)
                obj["ssostatus"] = "n";
            else
                obj["ssostatus"] = "y";

            // Unlike the add-to-home item, the KPI event is logged before the nudge check, so it
            // is recorded even when the nudge popup stops the flow.
            AppsTabKPILogger.AddEventLog("LPVIEWDETAILS", obj);

            if (Message.Show(Message.Type.NUDGE_POPUP, "com.quavilor.tv.store", true))
            {
                AppsCommonLogger.Debug("Nudge popup is shown");
                return;
            }

            if (Enable)
            {
                // When the age limit calls for a lock, the detail page opens only from the PIN
                // popup's callback.
                if (BrazilLockManager.Instance.IsNeedShowLockImage(appLimitAge))
                {
                    DisplayPinPopup(appTitle);
                }
                else
                {
                    DeeplinkAppsDetail();
                }
            }
            else
            {
                // The message text itself is sent in extraParams under "contentText", next to the
                // popup type.
                string command = "AppsTabMessageBoxPopupInfo";
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters["type"] = ((int)AppsCommonConstants.PopupType.APP_HAVENT_DETAILS).ToString();
                parameters["command"] = "AppsTabMessageBoxPopupInfo";

                JsonObject msgObj = new JsonObject();
                msgObj["contentText"] = AppsLanguageResources.GetText("COM_TV_SID_APP_HAS_NOT_DETAILS");
                parameters["extraParams"] = msgObj.ToFullString();

                Singleton<AppsServiceManager>.GetInstance().InvokeService(command, parameters, null);
            }

            // Reached only when no early return happened, so the base handler runs after the
            // chosen popup or deeplink has been requested.
            base.OnSelected();
        }

        private void DisplayPinPopup(string title)
        {
            AppsCommonLogger.Debug("");
            string command = "AppsTabPinPopupInfo";
            Dictionary<string, string> @params = new Dictionary<string, string>();
            @params["command"] = "AppsTabPinPopupInfo";
            @params["title"] = title;
            // The PIN popup is identified only by the app title; no app id is passed to it.
            Singleton<AppsServiceManager>.GetInstance().InvokeService(command, @params, AppClickPinPopupCallback);
        }

        private void AppClickPinPopupCallback(object obj)
        {
            AppsCommonLogger.Debug("AppClickPinPopupCallback");
            // The callback does not inspect obj, so every invocation of it opens the detail page.
            DeeplinkAppsDetail();
        }

        /// <summary>
        /// method called to make app view deeplink to detail page
        /// </summary>
        private void DeeplinkAppsDetail()
        {
            // Reads the appId field at launch time, so after a PIN popup it uses the value from
            // the latest refresh.
            AppControl control = new AppControl();
            control.ApplicationId = "com.quavilor.tv.store";
            // CoBA part not supports using appwichget and subpage, use extra data here recommand
            if (control.ExtraData != null)
            {
                // The keys "Sub_Menu" and "widget_id" tell the launched store which subpage and
                // app to show; if ExtraData is null, the launch goes out without them.
                control.ExtraData.Add("Sub_Menu", "detail");
                control.ExtraData.Add("widget_id", appId);
            }
            AppControl.SendLaunchRequest(control);
        }
    }
}
