/*
 * Provides the menu entry that locks or unlocks an app behind a PIN. `GetUIData` reloads the app
 * id, the lock flag and the age limit from the focused element and `WASAppListManager`. `Update`
 * calls it before computing `Enable` and the title, so the menu reflects the current state.
 * `OnSelected` routes to one of three outcomes: a PIN popup service request, a silent skip for
 * age-locked apps, or an error message box. The PIN callback flips the shared `bLocked` field,
 * stores the new state and publishes it to a vconf key as JSON.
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
    /// Menu item, lock in & lock out
    /// </summary>
    internal class LauncherMenuLock : MenuItem
    {
        Component component = null;
        string appId;
        bool bLocked;
        JsonObject uiJson = null;
        /// <summary>
        /// Age limit string for the app; `BrazilLockManager.IsNeedShowLockImage` uses it to decide
        /// whether an age lock applies.
        /// </summary>
        string appLimitAge = null;

        public LauncherMenuLock(Component comp): base()
        {
            ID = "ATLauncherMenuLock";
            component = comp as Component;
            GetUIData();
        }

        /// <summary>
        /// Refreshes appId, lock state and age limit. Update calls it again, so Enable and the title reflect
        /// the state when the menu opens rather than when the item was built.
        /// </summary>
        private void GetUIData()
        {
            // These are cleared first so that a missing element or `extra_app_id` leaves no values
            // from a previously focused app.
            appId = null;
            bLocked = false;
            appLimitAge = null;
            var element = component.CurrentElement;
            if (element == null)
            {
                return;
            }
            uiJson = JsonNode.Parse(element?.UIJson).AsObject();
            if (uiJson != null && uiJson["extra_app_id"] != null)
            {
                appId = AppsJsonNode.ToFullString(uiJson["extra_app_id"]);
                bLocked = WASAppListManager.Instance.GetLockStatus(appId);
                appLimitAge = WASAppListManager.Instance.GetAppLimitedAge(appId);
            }
            AppsCommonLogger.Debug("[LauncherMenuLock] appId :" + appId + ", bLocked : " + bLocked);
        }

        /// <summary>
        /// Update menu title
        /// </summary>
        public override void Update()
        {
            AppsCommonLogger.Debug("[LauncherMenuLock] Update");
            GetUIData();
            // `Enable` decides in `OnSelected` whether the PIN popup or the "cannot be locked"
            // error is shown.
            Enable = AppsCommonFunction.CheckOptionAvailable(ActiveMenu.LOCK, appId);
            bool agelockStatus = BrazilLockManager.Instance.IsNeedShowLockImage(appLimitAge);
            AppsCommonLogger.Debug("agelockStatus : " + agelockStatus);
            // An age lock takes precedence: the title reads Unlock regardless of `bLocked`.
            if (agelockStatus == true)
            {
                Title = AppsLanguageResources.GetText("COM_SID_UNLOCK_M_UNLOCK");
            }
            else
            {
                AppsCommonLogger.Debug("ParentalLock : " + AppsDeviceInfo.CheckParentalLock());

                // The title is Unlock only when the app is locked and `CheckParentalLock` is true.
                // For example, `bLocked` true with parental lock false still shows the lock text.
                Title = bLocked && AppsDeviceInfo.CheckParentalLock() ? AppsLanguageResources.GetText("COM_SID_UNLOCK_M_UNLOCK") :
                                            AppsLanguageResources.GetText("SID_LOCK_KR_HOTEL");

            }
        }

        /// <summary>
        /// Lock in/out application, and update vconf of apps icon
        /// </summary>
        public override void OnSelected()
        {
            AppsCommonLogger.Debug("[LauncherMenuLock] OnSelected, appId :" + appId);
            if (appId == null)
            {
                AppsCommonLogger.Debug("[LauncherMenuLock] appId is null, just return");
                return;
            }

            // When `Message.Show` reports that a standby nudge popup appeared, the action stops
            // here and no KPI is logged.
            if (Message.Show(Message.Type.Standby, "com.quavilor.tv.store"))
            {
                AppsCommonLogger.Debug("Nudge popup is shown");
                return;
            }

            // Only the enabled path records the "SETTINGSLOCK" KPI and asks for a PIN; the other
            // two branches act without logging.
            if (Enable)
            {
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
                AppsTabKPILogger.AddEventLog("SETTINGSLOCK", screenKPI);

                AppsCommonLogger.Debug("");
                string command = "AppsTabPinPopupInfo";
                Dictionary<string, string> param = new Dictionary<string, string>();
                param["command"] = "AppsTabPinPopupInfo";
                param["appId"] = appId;
                param["listType"] = "Downloaded";
                // `bool.ToString` yields "True" or "False" and tells the popup which state is
                // being changed.
                param["isLocked"] = bLocked.ToString();
                // The result arrives asynchronously in `PinPopupCallback`; nothing changes until
                // the PIN is accepted there.
                Singleton<AppsServiceManager>.GetInstance().InvokeService(command, param, PinPopupCallback, false);
            }
            else if (BrazilLockManager.Instance.IsNeedShowLockImage(appLimitAge))
            {
                AppsCommonLogger.Debug("Current app is age locked, no need display popup");
            }
            else
            {
                string command = "AppsTabMessageBoxPopupInfo";
                Dictionary<string, string> param = new Dictionary<string, string>();
                // The message box type is sent as the integer value of `AppsTab_Error`. The text
                // travels inside a serialized `extraParams` JSON object.
                param["type"] = ((int)AppsMessageBoxType.AppsTab_Error).ToString();
                param["command"] = "AppsTabMessageBoxPopupInfo";
                JsonObject extraParams = new JsonObject();
                extraParams["contentText"] = AppsLanguageResources.GetText("TV_SID_THIS_APP_CANNOT_LOCKED");
                param["extraParams"] = AppsJsonNode.ToFullString(extraParams);
                Singleton<AppsServiceManager>.GetInstance().InvokeService(command, param, null, false);
            }
            base.OnSelected();
        }

        /// <summary>
        /// Any argument other than a string dictionary, a missing "PIN_ACCEPTED" key or any value
        /// except "1" leaves the lock state unchanged. Exceptions are logged and swallowed.
        /// </summary>
        private void PinPopupCallback(object obj)
        {
            try
            {
                AppsCommonLogger.Debug("[LauncherMenuLock] PinPopupCallback");
                Dictionary<string, string> param = obj as Dictionary<string, string>;

                if (param != null && param.TryGetValue("PIN_ACCEPTED", out var pinParam))
                {
                    AppsCommonLogger.Debug("[LauncherMenuLock] ret :" + pinParam);
                    if (pinParam == "1")
                    {
                        OnPinAccepted();
                    }
                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Debug("[LauncherMenuLock]  exception : " + e.Message);
            }
        }

        private void OnPinAccepted()
        {
            AppsCommonLogger.Debug("[LauncherMenuLock] OnPinAccepted");

            // `nFlag` inverts the current state: a locked app gets 0 (unlock) and an unlocked app
            // gets 1 (lock). `Convert.ToBoolean` maps 1 to true and 0 to false, so `bLocked`
            // follows the new state.
            int nFlag = bLocked == true ? 0 : 1;
            WasWrapper.SetAppLock(appId, nFlag);
            bLocked = Convert.ToBoolean(nFlag);
            // This builds `{"LockApp":[{"appLock":<bool>,"appId":<id>}]}`, the shape written to
            // the app icon vconf key.
            LitJson.JsonData lockAppData = new LitJson.JsonData();
            lockAppData.Add("appLock", bLocked);
            lockAppData.Add("appId", appId);
            LitJson.JsonData content = new LitJson.JsonData();
            content["LockApp"] = new LitJson.JsonData();
            content["LockApp"].SetJsonType(LitJson.JsonType.Array);
            content["LockApp"].Add(lockAppData);

            VconfWrapper.SetString(AppsCommonDefine.VCONF_APPSTORE_APP_ICON, content.ToString());
            AppsCommonLogger.Debug("after is_lock :" + bLocked);

        }
    }
}
