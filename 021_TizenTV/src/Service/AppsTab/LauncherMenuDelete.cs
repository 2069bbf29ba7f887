/*
 * Builds the "delete" entry of the launcher popup menu for the focused app element. GetUIData
 * captures appId, the app's title and its lock status; Update uses them to set Enable and the
 * title. OnSelected logs a KPI event, may stop at a nudge popup, and otherwise walks a chain of
 * popups through callbacks. A locked app goes PIN popup → UnLockCallback → confirm popup; an
 * unlocked app goes straight to the confirm popup. OnDeletePopupCallback uninstalls the app when
 * the first button is chosen, and a disabled item shows a "cannot delete" message instead.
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
using Tizen.TV.Service.ViewPlugin.Page;

namespace Tizen.TV.Service.AppsTab
{
    /// <summary>
    /// This class provides a Delete menu for ATLauncher popup.
    /// </summary>
    internal class LauncherMenuDelete : MenuItem
    {
        private Component component = null;
        private string appId = null;
        /// <summary>
        /// The lock status captured at the last refresh decides in OnSelected whether a PIN is
        /// asked first.
        /// </summary>
        private bool bLocked = false;
        private string appTitle = null;
        private JsonObject uiJson = null;

        public LauncherMenuDelete(Component comp)
        {
            ID = "ATLauncherMenuDelete";
            component = comp;
            GetUIData();
        }

        /// <summary>
        /// bLocked and appTitle are refreshed together with appId, and only when "extra_app_id" is
        /// present; otherwise all three are cleared.
        /// </summary>
        private void GetUIData()
        {
            appId = null;
            bLocked = false;
            appTitle = null;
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
                    // Lock status is looked up here, once per refresh, not at selection time.
                    bLocked = WASAppListManager.Instance.GetLockStatus(appId);
                    appTitle = uiJson["title"].ToFullString();
                }
            }

            AppsCommonLogger.Debug("[LauncherMenuDelete] GetUIData : " + appId + ", bLocked : " + bLocked);
        }


        public override void Update()
        {
            GetUIData();
            // With a null appId, the availability check receives null; OnSelected then returns
            // early anyway.
            Enable = AppsCommonFunction.CheckOptionAvailable(AppsCommonFunction.OptionType.DELETE, appId);
            Title = AppsLanguageResources.GetText("COM_SID_DELETE");
        }

        public override void OnSelected()
        {
            AppsCommonLogger.Debug("[LauncherMenuDelete] OnSelected ");
            if (appId == null)
            {
                AppsCommonLogger.Debug("[LauncherMenuDelete] appId is null, just return");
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

            AppsTabKPILogger.AddEventLog("LPDELETEAPP", obj);

            // In retail mode, an app that supports forced running skips the nudge check and goes
            // on to the delete flow; every other case may be stopped by the nudge popup.
            if (AppsCommonFunction.Instance.IsSystemRetailMode())
            {
                if (AppsCommonFunction.Instance.IsSupportEnforceRuninRetailMode(appId?.ToString()))
                {
                    AppsCommonLogger.Debug("It is force running app in retail mode");
                }
                else if (Message.Show(Message.Type.NUDGE_POPUP, "com.quavilor.tv.store", true))
                {
                    AppsCommonLogger.Debug("Nudge popup is shown");
                    return;
                }
            }
            else if (Message.Show(Message.Type.NUDGE_POPUP, "com.quavilor.tv.store", true))
            {
                AppsCommonLogger.Debug("Nudge popup is shown");
                return;
            }

            if (Enable)
            {
                // Example: a locked app with Enable true opens the PIN popup; only a
                // "PIN_ACCEPTED" value of "1" in the callback leads on to the delete confirmation.
                if (bLocked)
                {
                    string command = "AppsTabPinPopupInfo";
                    Dictionary<string, string> parameters = new Dictionary<string, string>();
                    parameters["command"] = "AppsTabPinPopupInfo";
                    parameters["appId"] = appId;
                    parameters["isLocked"] = bLocked.ToString();
                    parameters["listType"] = "Downloaded";

                    // The flow continues asynchronously in UnLockCallback; OnSelected does not
                    // wait for the PIN result.
                    Singleton<AppsServiceManager>.GetInstance().InvokeService(command, parameters, UnLockCallback);
                }
                else
                {
                    DisplayDeleteConfirmPopup();
                }
            }
            else
            {
                string command = "AppsTabMessageBoxPopupInfo";
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                // The popup type travels as the enum's integer value converted to a string.
                parameters["type"] = ((int)AppsCommonConstants.PopupType.CANNOT_DELETE_APP).ToString();
                parameters["command"] = "AppsTabMessageBoxPopupInfo";
                Singleton<AppsServiceManager>.GetInstance().InvokeService(command, parameters, null);
            }

            // Reached only when no early return happened, so the base handler runs after the popup
            // has been requested.
            base.OnSelected();
        }

        /// <summary>
        /// Shared by the unlocked path and the post-PIN path, so both end in the same confirmation
        /// popup.
        /// </summary>
        private void DisplayDeleteConfirmPopup()
        {
            AppsCommonLogger.Debug("[LauncherMenuDelete] DisplayDeleteConfirmPopup ");
            string command = "AppsTabMessageBoxPopupInfo";
            Dictionary<string, string> Params = new Dictionary<string, string>();
            Params["type"] = ((int)AppsCommonConstants.PopupType.DELETE_CONFIRM).ToString();
            Params["command"] = "AppsTabMessageBoxPopupInfo";
            JsonObject msgObj = new JsonObject();

            msgObj["app_title"] = appTitle;
            msgObj["app_id"] = appId;
            // Title and id are packed as a JSON string in extraParams; the callback later reads
            // "app_id" from the "param" value that the popup returns.
            Params["extraParams"] = msgObj.ToFullString();

            Singleton<AppsServiceManager>.GetInstance().InvokeService(command, Params, OnDeletePopupCallback);
        }

        private void OnDeletePopupCallback(object obj)
        {
            AppsCommonLogger.Debug("[LauncherMenuDelete] OnDeletePopupCallback ");
            try
            {
                // The result must be a string dictionary with a non-empty "button_clicked" entry;
                // anything else is silently ignored.
                if (obj is Dictionary<string, string> dict && dict.TryGetValue("button_clicked", out string retParam) && !string.IsNullOrEmpty(retParam))
                {
                    AppsCommonLogger.Debug("[LauncherMenuDelete] retParam: " + retParam);

                    JsonObject resultObj = JsonNode.Parse(retParam).AsObject();

                    if (resultObj != null)
                    {
                        // Only button index "0" leads to uninstalling; any other button does
                        // nothing.
                        if (resultObj["buttonIdx"]?.ToFullString() == "0")
                        {
                            string paramString = resultObj["param"]?.ToFullString();
                            // A missing "param" or unparsable JSON throws, and the catch below
                            // only logs it, so nothing is uninstalled.
                            JsonObject paramObj = JsonNode.Parse(paramString).AsObject();
                            string app_id = paramObj["app_id"]?.ToFullString();

                            if (app_id != null)
                            {
                                // The id passed to uninstall is the one returned by the popup, not
                                // the appId field, which may have been refreshed since.
                                InstallManager.Instance.UninstallApp(app_id);
                            }
                        }
                    }
                }
            }
            catch (global::System.Exception e)
            {
                AppsCommonLogger.Debug("exception : " + e.Message);
            }
        }

        private void UnLockCallback(object obj)
        {
            AppsCommonLogger.Debug("[LauncherMenuDelete]  UnLockCallback");
            try
            {
                // Any other outcome, including a missing key, leaves the app untouched.
                if (obj is Dictionary<string, string> dict && dict.TryGetValue("PIN_ACCEPTED", out string retParam) && retParam == "1")
                {
                    OnUnlocked();
                }
            }
            catch (global::System.Exception e)
            {
                AppsCommonLogger.Debug("[LauncherMenuDelete]  exception : " + e.Message);
            }
        }

        private void OnUnlocked()
        {
            AppsCommonLogger.Debug("[LauncherMenuDelete]  OnUnlocked");
            DisplayDeleteConfirmPopup();
        }
    }
}
