/*
 * Provides the long-press menu entry that cancels an application install still in progress. The
 * constructor reads the component's focused element once and takes the app id from the
 * `extra_app_id` field of its UI JSON. `Update` only sets the localized title. `OnSelected` sends
 * the cancel to `InstallManager` only while the item is enabled. It logs the "LPCANCEL" KPI event
 * either way, then hands control to `base.OnSelected`.
 */
using System.Text.Json.Nodes;
using Tizen.TV.Service.AppsCommon;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Util;

namespace Tizen.TV.Service.AppsTab
{
    /// <summary>
    /// Menu item, cancel installing application
    /// </summary>
    internal class LauncherMenuCancel : MenuItem
    {
        /// <summary>
        /// Owning component; its `CurrentElement` is the only source of the app data this item acts
        /// on.
        /// </summary>
        Component component = null;        
        private string appId;
        JsonObject uiJson = null;

        public LauncherMenuCancel(Component comp) : base()
        {
            ID = "ATLauncherMenuCancel";
            component = comp as Component;
            // With no focused element, `uiJson` and `appId` both stay null.
            if (component.CurrentElement == null)
            {
                return;
            }

            GetUIData();
            return;
        }

        private void GetUIData()
        {
            var element = component.CurrentElement;
            if (element == null)
            {
                return;
            }
            // `appId` is set only when `extra_app_id` exists; otherwise it stays null and is
            // passed to the cancel call and the KPI as null.
            uiJson = JsonNode.Parse(element?.UIJson).AsObject();
            if (uiJson != null && uiJson["extra_app_id"] != null)
            {
                appId = AppsJsonNode.ToFullString(uiJson["extra_app_id"]);
            }
            AppsCommonLogger.Debug("[LauncherMenuCancel] appId :" + appId);

            return;
        }

        /// <summary>
        /// Update menu Title
        /// </summary>
        public override void Update()
        {
            AppsCommonLogger.Debug("[LauncherMenuCancel], Update");
            Title = AppsLanguageResources.GetText("COM_SID_CANCEL");;
            return;
        }

        /// <summary>
        /// Cancel installing applictaion
        /// </summary>
        public override void OnSelected()
        {
            AppsCommonLogger.Debug("[LauncherMenuCancel], OnSelected");
            // The cancel request is gated by `Enable`, but the KPI below is recorded whether or
            // not it ran.
            if (Enable) 
            {
                InstallManager.Instance.CancelInstallApp(appId);
            }
            JsonObject screenKPI = new JsonObject();
            screenKPI["appid"] = appId;
            // The null-conditional chain stores null for "appposition" when `content_detail` or
            // `content_position` is missing.
            screenKPI["appposition"] = uiJson["content_detail"]?["content_position"]?.ToFullString();
            // A login state of 0 is reported as "n"; every other value is reported as "y".
            if (SSOWrapper.GetSSOLoginState() == 0)
            {
                screenKPI["ssostatus"] = "n";
            }
            else
            {
                screenKPI["ssostatus"] = "y";
            }
            AppsTabKPILogger.AddEventLog("LPCANCEL", screenKPI);
            base.OnSelected();
        }
    }
}
