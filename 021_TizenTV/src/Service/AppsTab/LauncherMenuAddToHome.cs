/*
 * Builds the "add to home" entry of the launcher popup menu for whichever element is currently
 * focused in the owning component. GetUIData reads the element's UI JSON into appId,
 * appWidgetCategory and uiJson; the constructor and every Update call it so the fields follow the
 * focused element. Update sets Enable and then a product-specific Title. OnSelected may stop at a
 * nudge popup, logs a KPI event, and adds the app to home only when it is not being installed and
 * its app info can be fetched.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.Tracing;
using System.Text.Json;
using System.Text.Json.Nodes;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.AppsCommon;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.Service.ViewPlugin.Page;
using View = Tizen.NUI.BaseComponents.View;
using Page = Tizen.TV.Service.CoBA.Core.Page;

namespace Tizen.TV.Service.AppsTab
{
    /// <summary>
    /// This class provides a Add to home menu for ATLauncher popup.
    /// </summary>
    internal class LauncherMenuAddToHome : MenuItem
    {
        /// <summary>
        /// Supplies CurrentElement, which GetUIData reads on each refresh.
        /// </summary>
        private Component component = null;
        private string appId = null;
        private string appWidgetCategory = null;
        /// <summary>
        /// Not cleared when there is no current element, so it can hold the previous element's
        /// JSON; OnSelected reads it only after appId is non-null, which means it was parsed in the
        /// same refresh.
        /// </summary>
        private JsonObject uiJson = null;

        public LauncherMenuAddToHome(Component comp)
        {
            ID = "ATLauncherMenuAddToHome";
            component = comp;
            // Parsing here gives appId and the category values before the first Update.
            GetUIData();
        }

        /// <summary>
        /// Fills appId and appWidgetCategory from the "extra_app_id" and "app_widget_category"
        /// keys; with no current element, or without those keys, they are left null.
        /// </summary>
        private void GetUIData()
        {
            // Reset first so values from a previously focused element never survive a refresh that
            // finds no element or no keys.
            appId = null;
            appWidgetCategory = null;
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
                }

                if (uiJson["app_widget_category"] != null)
                {
                    string text1 = uiJson["app_widget_category"].ToFullString();
                    appWidgetCategory = text1;
                }
            }

            AppsCommonLogger.Debug("[LauncherMenuAddToHome] appId :" + appId + ", appWidgetCategory : " + appWidgetCategory);
        }

        public override void Update()
        {
            try
            {
                AppsCommonLogger.Debug("[LauncherMenuAddToHome] Update");
                // Re-read on every Update, since the focused element can change between popup
                // openings.
                GetUIData();
                if (appId == null)
                {
                    AppsCommonLogger.Debug("[LauncherMenuAddToHome] appId is null, just return");
                    return;
                }

                // Enable is set before Title because the Wall and default branches below pass or
                // test it.
                Enable = ATLauncherCommon.CheckAddToHomeEnableState(appId);

                if (AppsCommonFunction.IsLFDModel())
                {
                    if (AppsCommonFunction.IsFlipProduct())
                    {
                        Title = AppsLanguageResources.GetText("COM_SID_B2BAPPS_CDAPR_ADD_TO_TASK_BAR");
                    }
                    else
                    {
                        Title = AppsLanguageResources.GetText("COM_SID_HELP_ADDTOFAVORITES_KR_FAV");
                    }
                }
                else if (FSSystemProperty.IsTheWall)
                {
                    Title = Enable ? AppsLanguageResources.GetText("WALL_SID_ADD_TO_HOME") : AppsLanguageResources.GetText("WALL_SID_ADDED_HOME");
                }
                else
                {
                    // On products that are neither LFD nor Wall, the title text comes from the
                    // widget category, the app id and the enable state together.
                    Title = AppsCommonFunction.Instance.GetTargetCategory(appWidgetCategory, appId, Enable);
                }
            }
            catch (Exception e)
            {
                // A failure here is only logged, so Enable and Title may remain at whatever was
                // already set.
                AppsCommonLogger.Error("[LauncherMenuAddToHome], Exception = " + e.Message);
            }
        }

        public override void OnSelected()
        {
            // The base handler runs before any early return, unlike the Delete and View Details
            // items, which call it last.
            base.OnSelected();
            if (appId == null)
            {
                AppsCommonLogger.Debug("[LauncherMenuAddToHome] appId is null, just return");
                return;
            }

            // When the nudge popup is shown, the add is skipped entirely and no KPI event is
            // logged.
            if (Message.Show(Message.Type.NUDGE_POPUP, "com.quavilor.tv.store", true))
            {
                AppsCommonLogger.Debug("Nudge popup is shown");
                return;
            }

            AppsCommonLogger.Debug("[LauncherMenuAddToHome] OnSelected, Visible : " + Visible);

            //KPI
            JsonObject obj = new JsonObject();
            obj["appid"] = appId;
            // If "content_detail" or "content_position" is missing, the null-conditional chain
            // stores null rather than throwing.
            obj["appposition"] = uiJson["content_detail"]?["content_position"]?.ToFullString();

            if (SSOWrapper.GetSSOLoginState() == SSO_LOGIN_RET.LOGIN_FAIL)
                obj["ssostatus"] = "n";
            else
                obj["ssostatus"] = "y";

            AppsTabKPILogger.AddEventLog("LPADDTOHOME", obj);

            // An app that is still installing is not added, but the KPI event above has already
            // been recorded.
            if (!InstallingAppManager.Instance.IsAppInstalling(appId))
            {
                LitJson.JsonData appInfo = WasWrapper.GetAppInfo(appId);
                if (appInfo == null)
                {
                    return;
                }

                AppsCommonFunction.AddToHome(appId, appInfo["app_title"]?.ToString(), appInfo["app_icon_path"]?.ToString());
            }
        }
    }
}
