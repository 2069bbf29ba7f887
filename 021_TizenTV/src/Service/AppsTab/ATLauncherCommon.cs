/*
 * Builds the context menu for an app tile in the apps tab and attaches it to the tile's element.
 * AttachMenu stores the component in the static eleComp, reads extra_app_id from the element's UI
 * JSON, and calls GetMenuList. GetMenuList creates the menu items around eleComp and sets each
 * item's Enable flag through IsVisible. Because eleComp is shared static state, GetMenuList
 * returns null until AttachMenu has stored a component, and later calls reuse the last one stored.
 */
using System.Collections.Generic;
using System.Text.Json;
using Tizen.TV.Service.AppsCommon;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.TV.Service.AppsTab
{
    /// <summary>
    /// 어플리케이션 간 런치어플 모달 관련 화면의 함수
    /// </summary>
    public class ATLauncherCommon
    {
        /// <summary>
        /// Holds the component last passed to AttachMenu; every menu item is constructed with it.
        /// </summary>
        private static Component eleComp;
        public ATLauncherCommon()
        {
        }

        #region functions
        /// <summary>
        /// Returns true only when a menu list was built and assigned to the element. A null
        /// component, a null element or a null list leaves element.Menu unchanged and returns
        /// false.
        /// </summary>
        public static bool AttachMenu(Component comp)
        {
            if (comp == null)
            {
                return false;
            }

            AppsCommonLogger.Debug("comp.InstanceID :" + comp.InstanceID);
            // The component is stored before the element check, so it stays in eleComp even when
            // this call returns false further down.
            eleComp = comp;
            Element element = comp.CurrentElement;
            if (element == null)
            {
                return false;
            }

            AppsCommonLogger.Debug("element.UIJson :" + element.UIJson?.ToString());

            // The element's UI JSON is parsed into an object so that extra_app_id can be read.
            // Every menu check below is keyed on that app id.
            var eleJson = global::System.Text.Json.Nodes.JsonNode.Parse(element?.UIJson).AsObject();
            if (eleJson == null)
            {
                return false;
            }
            string appId = AppsJsonNode.ToFullString(eleJson["extra_app_id"]);
            AppsCommonLogger.Debug("appId :" + appId + "");
            var menuItems = GetMenuList(appId);


            if (menuItems != null)
            {
                element.Menu = menuItems;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns null when appId is the empty string or no component is stored; a null appId
        /// passes this test. For an app that InstallingAppManager reports as installing, the list
        /// holds only a Cancel item, and its Enable is left as constructed. Otherwise the items are
        /// Add to Home (only when available), Delete, Lock (skipped on LFD models), Reinstall and
        /// View Detail. For example, an LFD model with Add to Home unavailable gets Delete,
        /// Reinstall and View Detail.
        /// </summary>
        public static List<MenuItem> GetMenuList(string appId)
        {
            AppsCommonLogger.Debug("appId :" + appId + ",eleComp : " + eleComp);

            if (appId != "" && eleComp != null)
            {
                List<MenuItem> menus = new List<MenuItem>();

                if (InstallingAppManager.Instance.IsAppInstalling(appId))
                {
                    menus.Add(new LauncherMenuCancel(eleComp));
                }
                else
                {
                    if (IsNeedDisplayAddToHome(appId))
                    {
                        menus.Add(new LauncherMenuAddToHome(eleComp));
                    }
                    else
                    {
                        AppsCommonLogger.Debug(appId + " has added to home");
                    }

                    menus.Add(new LauncherMenuDelete(eleComp));
                    if (!AppsCommonFunction.IsLFDModel())
                    {
                        menus.Add(new LauncherMenuLock(eleComp));
                    }
                    menus.Add(new LauncherMenuReinstall(eleComp));
                    menus.Add(new LauncherMenuViewDetail(eleComp));

                    // An item can be listed yet disabled. With a null appId, IsVisible returns
                    // false, so every item ends up disabled.
                    for (int i = 0; i < menus.Count; i++)
                    {
                        menus[i].Enable = IsVisible(menus[i].ID, appId);
                    }
                }

                return menus;
            }

            return null;
        }
        /// <summary>
        /// IsAvailableAddToHome also reports whether the app has run before, but only the Available
        /// flag decides whether the item is added.
        /// </summary>
        private static bool IsNeedDisplayAddToHome(string appId)
        {
            bool IsFirstRunned = false;
            bool Available = false;
            AppsCommonFunction.IsAvailableAddToHome(appId, out Available, out IsFirstRunned);
            AppsCommonLogger.Debug("IsNeedDisplayAddToHome :" + Available);

            return Available;

        }
        /// <summary>
        /// Maps a menu ID string to its availability check, so the ID strings must match the items'
        /// ID values exactly. Cancel and any unmatched ID count as visible.
        /// </summary>
        private static bool IsVisible(string menuID, string appId)
        {
            if (appId == null)
            {
                return false;
            }

            AppsCommonLogger.Debug("appId : " + appId + ", menuID : " + menuID);
            bool bVisible = false;

            switch (menuID)
            {
                case "ATLauncherMenuAddToHome":
                    bVisible = CheckAddToHomeEnableState(appId);
                    break;
                case "ATLauncherMenuDelete":
                    bVisible = AppsCommonFunction.CheckOptionAvailable((int)AppsCommonConstants.Popup_MenuType.Delete, appId);
                    break;
                case "ATLauncherMenuLock":
                    bVisible = AppsCommonFunction.CheckOptionAvailable((int)AppsCommonConstants.Popup_MenuType.Lock, appId);
                    break;
                case "ATLauncherMenuReinstall":
                    bVisible = AppsCommonFunction.CheckOptionAvailable((int)AppsCommonConstants.Popup_MenuType.Reinstall, appId);
                    break;
                case "ATLauncherMenuViewDetail":
                    bVisible = AppsCommonFunction.CheckOptionAvailable((int)AppsCommonConstants.Popup_MenuType.ViewDetail, appId);
                    break;
                case "ATLauncherMenuCancel":
                    bVisible = true;
                    break;
                default:
                    bVisible = true;
                    break;
            }

            return bVisible;
        }

        /// <summary>
        /// Uses the same option check as the other menu types, with the AddToHome popup type.
        /// </summary>
        public static bool CheckAddToHomeEnableState(string appId)
        {
            return AppsCommonFunction.CheckOptionAvailable((int)AppsCommonConstants.Popup_MenuType.AddToHome, appId);
        }

        #endregion
    }
}
