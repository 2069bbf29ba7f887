/*
 * Backs the app store's app-item actions: adding an app to a home launcher, deciding which per-app
 * options and uninstall are allowed, launching or opening detail for My Apps items, counting
 * views, converting locale strings, leaving a beta test, and checking sync and auto-update status.
 * Add-to-home starts in AddToHome, which asks IsAvailableAddToHome; that method picks a launcher
 * list stored in vconf from the app's widget category. It then searches that list with
 * FindAppInHome after IsCategoryExist has confirmed the category. CheckOptionAvailable uses
 * CheckAppRemovable for the uninstall option. The only shared state is the static
 * bAutoUpdateChecked flag, which limits the auto-update popup to one showing.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using System.Text.Json;

using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.Service.Flux.UI;
using Tizen.TV.FLUX;
using Tizen.TV.Service.UserAccount;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

using LitJson;
using Tizen.TV.Service.Flux.UI.Component;

using Tizen.TV.Service.Flux.UIConfig.Flow;
using Tizen.TV.Service.Flux.UIConfig.View;

using Tizen.TV.Service.CoBA.Common.Enums;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// Static helpers only; every member is static and works on singletons and wrappers, so no
    /// instance is ever needed.
    /// </summary>
    public class CommonOperation
    {
        /// <summary>
        /// Set to true once OnCheckAutoUpdate has shown the auto-update popup; nothing in this
        /// class resets it, so the popup shows at most once while this static state lives.
        /// </summary>
        private static bool bAutoUpdateChecked;
        /// <summary>
        /// Checks run in a fixed order, and the first failing check shows its own message box and
        /// returns: hotel mode or a built-in app, then already on a launcher, then launcher full.
        /// Only when all pass is the add-to-home package launched. lastFocusWidget is handed to
        /// each popup as the widget it opens from.
        /// </summary>
        public static void AddToHome(string appId, string appTitle, string iconURL, FluxViewEx lastFocusWidget)
        {
            // Built-in apps are found by their presence as keys in the beta test manager's
            // built-in dictionary; the same test blocks several options elsewhere in this class.
            if (DeviceInfo.Instance.IsHotelMode || BetaTestDataManager.Instance.BuiltInAppDictionary.ContainsKey(appId))
            {
                AppsLogger.Log("Hotel Mode / builtin app doesn't support!");
                JsonData popupData = new JsonData();
                popupData["msgBoxType"] = (int)CommonDefines.MessageBoxType.NotSupportAddHome1;
                PopupController.ShowPopup(CommonDefines.PopupType.MessageBox, lastFocusWidget, popupData);
                return;
            }

            AppsLogger.I("AddToHome, appId: " + appId + ",appTitle:" + appTitle + ",iconURL:" + iconURL);

            bool bAvailable = false;
            bool bReachMax = false;

            // The return value is ignored; only the two out flags drive the popups below.
            IsAvailableAddToHome(appId, out bAvailable, out bReachMax);
            if (!bAvailable)
            {
                AppsLogger.Log("It has already added to home,failed to add to home. ");
                JsonData popupData = new JsonData();
                popupData["msgBoxType"] = (int)CommonDefines.MessageBoxType.NotSupportAddHome2;
                popupData["appId"] = appId;
                PopupController.ShowPopup(CommonDefines.PopupType.MessageBox, lastFocusWidget, popupData);
                return;
            }

            // IsAvailableAddToHome leaves bReachMax at false on every path it takes, so this
            // branch runs only if that method changes.
            if (bReachMax)
            {
                AppsLogger.Log("It has reached to max count,failed to add to home. ");
                JsonData popupData = new JsonData();
                popupData["msgBoxType"] = (int)CommonDefines.MessageBoxType.ReachMaxToAddHome;
                PopupController.ShowPopup(CommonDefines.PopupType.MessageBox, lastFocusWidget, popupData);
                return;
            }

            AppsLogger.I("Add to home");

            // The target of the launch request is the add-to-home package name from DeviceInfo,
            // used as is as the application id; the same name also builds the --root extra path.
            string pkgNameOfAddToHome = DeviceInfo.GetInstance().AddToHomePkgName;
            string appIdOfAddToHome = pkgNameOfAddToHome;

            try
            {
                Tizen.Applications.AppControl appControl = new Tizen.Applications.AppControl();
                appControl.ApplicationId = appIdOfAddToHome;
                AppsLogger.Log("ApplicationId : " + appIdOfAddToHome);
                // Extras go in only when ExtraData exists; otherwise the request is still sent
                // with no app details.
                if (appControl.ExtraData != null)
                {
                    appControl.ExtraData.Add("--root", "/usr/apps/" + DeviceInfo.GetInstance().AddToHomePkgName + "/");
                    appControl.ExtraData.Add("type", "web_app");
                    appControl.ExtraData.Add("appId", appId);
                    appControl.ExtraData.Add("title", appTitle);
                    // The same iconURL is passed as both the focused and unfocused icon.
                    appControl.ExtraData.Add("iconPathFocus", iconURL);
                    appControl.ExtraData.Add("iconPathUnfocus", iconURL);
                }
                // Any exception from building or sending the request is caught and only logged, so
                // the user gets no popup when the launch fails.
                Tizen.Applications.AppControl.SendLaunchRequest(appControl);
            }
            catch (Exception e)
            {
                AppsLogger.Log("SendLaunchRequest exception e: " + e.ToString());
            }
            AppsLogger.Log("Add to home end");
        }
        /// <summary>
        /// Tells the UI whether to show the add-to-home entry for an app, using only the bAvailable
        /// flag; the launcher-full flag is not considered here.
        /// </summary>
        public static bool IsNeedDisplayAddToHome(string appId)
        {
            bool bAvailable = false;
            bool bReachMax = false;
            IsAvailableAddToHome(appId, out bAvailable, out bReachMax);
            AppsLogger.Log("IsNeedDisplayAddToHome :" + bAvailable.ToString());
            return bAvailable;
        }
        /// <summary>
        /// Sets bAvailable to false only when the app is found in the launcher list chosen for its
        /// category; every other path, including exceptions, ends with bAvailable true and
        /// bReachMax false. The bool result is true on each path, so callers must read the out
        /// parameters.
        /// </summary>
        public static bool IsAvailableAddToHome(string appId, out bool bAvailable, out bool bReachMax)
        {
            // Defaults are set first so that an early return or a caught exception still leaves
            // both out parameters assigned.
            bAvailable = true;
            bReachMax = false;
            AppsLogger.Log("appId = " + appId);
            try
            {
                #region Available or not 
                string wasWgtCate = "";
                // The widget category is read only for installed apps; an uninstalled or null
                // appId leaves it empty, which sends the check to the media launcher list in the
                // else branch.
                if ((appId != null) && WasWrapper.IsInstalledApp(appId))
                {
                    AppsLogger.Log("current app is installed");
                    JsonData appInfo = WasWrapper.GetAppInfo(appId);
                    if (appInfo != null)
                    {
                        // The null-conditional keeps a null category node from throwing and yields
                        // a null category, which the later IsNullOrEmpty test treats like an empty
                        // one.
                        wasWgtCate = appInfo["app_widget_category"]?.ToString();
                        AppsLogger.Log("wasWgtCate :" + wasWgtCate);
                    }
                }

                // The category list must exist, the app must have a category, and that category
                // must be listed in it; if any of these fails, the media launcher list is searched
                // instead.
                string edenCateListData = VconfWrapper.GetString(CommonDefines.DB_EDEN_CATEGORY_LIST);
                // Example: category "d/game.category" that appears in the category list selects
                // the game launcher list; a category missing from the list falls to the else
                // branch.
                if ((edenCateListData != null) &&
                    (!string.IsNullOrEmpty(wasWgtCate)) &&
                    IsCategoryExist(wasWgtCate, edenCateListData))
                {
                    // Each case reads a different vconf key holding that launcher's JSON, and each
                    // treats a match as not available.
                    switch (wasWgtCate)
                    {
                        case "d/media.category":
                            {
                                string curMediaData = VconfWrapper.GetString(CommonDefines.DB_EDEN_LAUNCHER_LIST);
                                CommonFunctions.PrintfWholeStr("Media Launcher value :", curMediaData);

                                if (FindAppInHome(appId, curMediaData))
                                {
                                    AppsLogger.Log("Find this app in Media Launcher list,  just return!");
                                    bAvailable = false;
                                    return true;
                                }
                            }
                            break;
                        case "d/work.category":
                            {
                                string curMediaData = VconfWrapper.GetString(CommonDefines.DB_WORKSPACE_LAUNCHER_LIST);
                                CommonFunctions.PrintfWholeStr("WorkSpaceList Launcher value :", curMediaData);

                                if (FindAppInHome(appId, curMediaData))
                                {
                                    AppsLogger.Log("Find this app in Work Space List,  just return!");
                                    bAvailable = false;
                                    return true;
                                }
                            }
                            break;
                        // Two category strings share the game launcher list.
                        case "d/game.category":
                        case "d/game.cnaot.category":
                            {
                                string curGameList = VconfWrapper.GetString(CommonDefines.DB_GAME_HOME_LAUNCHER_LIST);
                                CommonFunctions.PrintfWholeStr("Game Launcher value :", curGameList);

                                if (FindAppInHome(appId, curGameList))
                                {
                                    AppsLogger.Log("Find this app in Media Launcher list,  just return!");
                                    bAvailable = false;
                                    return true;
                                }
                            }
                            break;
                        // Both lifeplus category strings share one launcher list.
                        case "d/lifeplus.category":
                        case "d/lifeplus.aot.category":
                            {
                                string curMediaData = VconfWrapper.GetString(CommonDefines.DB_LifePlus_LAUNCHER_LIST);
                                CommonFunctions.PrintfWholeStr("LifePlusList Launcher value :", curMediaData);

                                if (FindAppInHome(appId, curMediaData))
                                {
                                    AppsLogger.Log("Find this app in LifePlusList,  just return!");
                                    bAvailable = false;
                                    return true;
                                }
                            }
                            break;
                        case "d/art.category":
                            {
                                string curAmbientList = VconfWrapper.GetString(CommonDefines.DB_AMBIENT_LAUNCHER_LIST);
                                CommonFunctions.PrintfWholeStr("AmbientList Launcher value :", curAmbientList);

                                if (FindAppInHome(appId, curAmbientList))
                                {
                                    AppsLogger.Log("Find this app in AmbientList,  just return!");
                                    bAvailable = false;
                                    return true;
                                }
                            }
                            break;
                        // A listed category with no case here is never searched, so the app counts
                        // as available.
                        default:
                            break;
                    }
                }
                else
                {
                    // Fallback when the category is missing, the category list is missing, or the
                    // category is not listed.
                    string curMediaData = VconfWrapper.GetString(CommonDefines.DB_EDEN_LAUNCHER_LIST);
                    CommonFunctions.PrintfWholeStr("Media Launcher value :", curMediaData);

                    if (FindAppInHome(appId, curMediaData))
                    {
                        AppsLogger.Log("Find this app in Media Launcher list,  just return!");
                        bAvailable = false;
                        return true;
                    }
                }
                #endregion
            }
            catch (Exception e)
            {
                AppsLogger.Log("Exception Happen! ex = " + e);
            }

            // Reached when no list held a blocking match or when an exception was caught above;
            // both count as available.
            bAvailable = true;
            AppsLogger.Log("Didn't Find this app in home,  Available AddToHome");
            return true;
        }
        /// <summary>
        /// Parses cateListData as JSON of the form {"categories":[{"id":...},...]} and returns true
        /// on the first entry whose id string equals cateId exactly. Malformed JSON or a missing
        /// node throws inside the try, is logged, and gives false.
        /// </summary>
        private static bool IsCategoryExist(string cateId, string cateListData)
        {
            try
            {
                #region Check list
                // An empty or null string is handed straight to the parser; any exception it
                // raises ends in the false result below.
                JsonData jsonData = JsonMapper.ToObject(cateListData);
                if ((jsonData != null) && (jsonData["categories"] != null))
                {
                    JsonData jsonAAA = jsonData["categories"];

                    int count = 0;
                    count = jsonAAA.Count;
                    AppsLogger.Log("list count = " + count);
                    // Entries that are null or lack an id are skipped rather than ending the
                    // search.
                    for (int i = 0; i < count; i++)
                    {
                        JsonData jsonNode = jsonAAA[i];
                        if (jsonNode != null && jsonNode["id"] != null)
                        {
                            AppsLogger.Log("category id:" + jsonNode["id"]?.ToString());
                            // The comparison is ordinal and case-sensitive.
                            if (jsonNode["id"].ToString().Equals(cateId))
                            {
                                AppsLogger.Log("Find this category, category id is : " + cateId);
                                return true;
                            }
                        }
                    }
                }
                #endregion
                AppsLogger.Log("Didn't find this category.");
            }
            catch (Exception e)
            {
                AppsLogger.Log("FindAppInHome Exception Happen! e = " + e.Message);
            }
            return false;
        }
        /// <summary>
        /// Looks for appId in a launcher list shaped
        /// {"app_layer":{"list":[{"id":...,"exclusive":...},...]}}. A matching id blocks
        /// add-to-home when exclusive is "T" or absent; a match with any other exclusive value is
        /// passed over and the search continues. Parse or access failures are logged and give
        /// false.
        /// </summary>
        private static bool FindAppInHome(string appId, string homeData)
        {
            try
            {
                #region Check list
                JsonData jsonData = JsonMapper.ToObject(homeData);
                // Example: list [{"id":"a","exclusive":"F"},{"id":"b"}] gives false for "a",
                // because it is not exclusive, and true for "b", because exclusive is missing.
                if ((jsonData != null) && (jsonData["app_layer"] != null))
                {
                    JsonData dataNode = jsonData["app_layer"];
                    if ((dataNode != null) && (dataNode["list"] != null))
                    {
                        int count = 0;
                        count = dataNode["list"].Count;
                        AppsLogger.Log("list count = " + count);
                        for (int i = 0; i < count; i++)
                        {
                            JsonData jsonNode = dataNode["list"][i];
                            if (jsonNode != null && jsonNode["id"] != null)
                            {
                                AppsLogger.Log("id:" + jsonNode["id"]?.ToString());
                                // Exact string match of the stored id against appId.
                                if (jsonNode["id"].ToString().Equals(appId))
                                {
                                    AppsLogger.Log("Find this app in home,  app id is : " + appId);
                                    AppsLogger.Log("exclusive is : " + (jsonNode["exclusive"] != null ? jsonNode["exclusive"]?.ToString() : ""));
                                    // Only the literal "T" counts as exclusive; values such as "F"
                                    // or "t" leave the app addable.
                                    if (jsonNode["exclusive"] != null)
                                    {
                                        if (jsonNode["exclusive"]?.ToString() == "T")
                                        {
                                            AppsLogger.Log("This app is exclusive,  can't add to other launcher list,  disable AddToHome button.");
                                            return true;
                                        }
                                    }
                                    else
                                    {
                                        // A missing exclusive field is treated the same as
                                        // exclusive.
                                        AppsLogger.Log("There is no exclusive parameter,  disable AddToHome button.");
                                        return true;
                                    }
                                }
                            }
                        }
                    }
                }
                #endregion
                AppsLogger.Log("Didn't find this app.");
            }
            catch (Exception e)
            {
                AppsLogger.Log("FindAppInHome Exception Happen! e = " + e.Message);
            }
            return false;
        }
        /// <summary>
        /// Precedence decides the result: an installing, reinstalling, e-manual or built-in app is
        /// never removable; otherwise the country flag makes every app removable; otherwise
        /// featured level and fixed titles or ids decide. A null model gives false.
        /// </summary>
        public static bool CheckAppRemovable(AppModel appModel)
        {
            if (appModel == null)
            {
                AppsLogger.Log("appModel is null!");
                return false;
            }
            AppsLogger.Log("CheckAppRemovable appModel id = " + appModel.AppId + ", app_title = " + appModel.app_title);
            AppsLogger.Log("WasWrapper.EManualId = " + WasWrapper.EManualId);

            // Starts as true, so an exception thrown before any assignment leaves the app reported
            // as removable.
            bool bRemovable = true;
            try
            {
                // This test runs before the country check, so even in removable-by-country regions
                // these apps cannot be removed.
                if (appModel.InstallStatus == AppModel.AppInstallStatus.Status_Installing
                    || appModel.InstallStatus == AppModel.AppInstallStatus.Status_ReInstalling
                    || appModel.AppId.Equals(WasWrapper.EManualId)
                    || BetaTestDataManager.Instance.BuiltInAppDictionary.ContainsKey(appModel.AppId))
                {
                    // doesn't support uninstall this app!
                    bRemovable = false;
                }
                else if (DeviceInfo.Instance.IsRemovableByCountry)
                {
                    // The country flag overrides all of the featured and title rules below.
                    bRemovable = true;
                }
                else
                {
                    // Matches by either title or app id; a match blocks removal only when featured
                    // is 2 or the model says it is not removable.
                    if ((appModel.app_title.Equals("Web Browser")
                        || appModel.app_title.Equals("Internet")
                        || appModel.AppId.Equals("org.tizen.browser")
                        || appModel.AppId.Equals("3202010022079")) && (appModel.app_featured == 2 || !appModel.is_removable))
                    {
                        // Web Browser featured type is 2(second), need to disabled for uninstall
                        bRemovable = false;
                    }
                    else if (appModel.app_featured == 2 || (appModel.app_featured == 1 && !appModel.is_removable)
                        || appModel.AppId.Equals("3202106024199") || appModel.AppId.Equals("Ja2mti1oVw.PSBWebApp"))
                    {
                        // Example: featured 1 with is_removable false gives false, featured 1 with
                        // is_removable true stays true, and featured 2 gives false whatever
                        // is_removable holds.
                        bRemovable = false;
                    }
                }
            }
            catch (Exception e)
            {
                // The exception is only logged; bRemovable keeps whatever it held when the
                // exception was thrown.
                AppsLogger.Log("CheckAppRemovable e = " + e.Message);
            }
            AppsLogger.Log("CheckAppRemovable bRemovable = " + bRemovable.ToString());
            return bRemovable;
        }
        /// <summary>
        /// Maps an option index to whether that option is enabled for the item. Indices 0, 1, 2, 4,
        /// 5, 6 and 7 have rules; any other index gives true. A null model gives false. The app
        /// model is looked up by the item id and used without a null check.
        /// </summary>
        public static bool CheckOptionAvailable(int optionIndex, ListItemModel model)
        {
            if (model == null)
            {
                return false;
            }
            // Each case only ever clears this flag, apart from case 1, which copies the removable
            // result.
            bool bAvailable = true;
            AppModel appModel = AppModelContainer.GetAppModel(model.Id);
            string app_age_limit = "";
            // The age limit is fetched only when age lock is supported; otherwise it stays empty
            // when passed to the lock-image check in case 2.
            if (BrazilLockController.Instance.IsAgeLockSupport())
            {
                try
                {
                    JsonData appInfo = WasWrapper.GetAppInfo(model.Id);
                    if (appInfo != null)
                    {
                        app_age_limit = appInfo["app_age_limit"]?.ToString();
                    }
                }
                catch (Exception e)
                {
                    AppsLogger.Log("exception :" + e.ToString());
                }
            }
            AppsLogger.Log("model.Id = " + model.Id + ", app_title = " + appModel.app_title);
            // Cases appear out of numeric order; only the index value selects the rule.
            switch (optionIndex)
            {
                // The view option is blocked only in hotel mode, while installing or reinstalling,
                // or for built-in apps.
                case 0:
                    // view will be enabled always except app is installing / reinstalling or hotel mode
                    if (DeviceInfo.Instance.IsHotelMode || appModel.InstallStatus == AppModel.AppInstallStatus.Status_Installing
                        || appModel.InstallStatus == AppModel.AppInstallStatus.Status_ReInstalling
                        || BetaTestDataManager.Instance.BuiltInAppDictionary.ContainsKey(model.Id))
                        bAvailable = false;
                    break;
                // The lock option needs parental lock on and is blocked in hotel mode, on LFD
                // models, while installing or reinstalling, for the listed ids, when the age lock
                // image applies, or for built-in apps.
                case 2:
                    AppsLogger.Log("IsHotelMode = " + DeviceInfo.Instance.IsHotelMode + " ,IsParentalLock = " + DeviceInfo.Instance.bParentalLock);
                    if ((DeviceInfo.Instance.IsHotelMode) || CommonStatusFunction.IsLFDModel()
                        || (!DeviceInfo.Instance.bParentalLock)     // setting parental is OFF,  doesn't support lock
                        || appModel.InstallStatus == AppModel.AppInstallStatus.Status_Installing
                        || appModel.InstallStatus == AppModel.AppInstallStatus.Status_ReInstalling
                        || model.Id.Equals("3202106024199") || model.Id.Equals("Ja2mti1oVw.PSBWebApp")
                        || model.Id.Equals("3202108024633")
                        || BrazilLockController.Instance.IsNeedShowLockImage(app_age_limit)
                        || BetaTestDataManager.Instance.BuiltInAppDictionary.ContainsKey(model.Id))
                        bAvailable = false;
                    break;
                // Uninstall availability is exactly the CheckAppRemovable result.
                case 1:
                    if (CheckAppRemovable(appModel))
                    {
                        bAvailable = true;
                    }
                    else
                    {
                        bAvailable = false;
                    }
                    break;
                // Blocked in retail mode. Otherwise available only when the app is neither
                // installing nor reinstalling and is outside the exclusion set: source type 3,
                // e-manual, the browser title or ids, USB installs and built-in apps.
                case 4:
                    if (CommonStatusFunction.IsRetailMode())
                    {
                        bAvailable = false;
                    }
                    else
                    {
                        // The break leaves bAvailable true; every other outcome falls to the else
                        // and clears it.
                        if (appModel.InstallStatus != AppModel.AppInstallStatus.Status_Installing
                            && appModel.InstallStatus != AppModel.AppInstallStatus.Status_ReInstalling
                            && !(appModel.installed_source_type.Equals(3) || model.Id.Equals(WasWrapper.EManualId)
                            || model.MainText.Equals("Web Browser") || model.Id.Equals("org.tizen.browser")
                            || model.Id.Equals("3202010022079") || appModel.IsUsbInstall
                            || BetaTestDataManager.Instance.BuiltInAppDictionary.ContainsKey(model.Id)))
                            break;
                        else
                            bAvailable = false;
                    }
                    break;
                // Blocked in retail mode and for the exclusion set listed here; unlike case 4,
                // install status does not matter.
                case 5:
                    if (CommonStatusFunction.IsRetailMode())
                    {
                        bAvailable = false;
                    }
                    else if (appModel.installed_source_type.Equals(3) || model.Id.Equals(WasWrapper.EManualId)
                        || model.MainText.Equals("Web Browser") || model.Id.Equals("org.tizen.browser")
                        || model.Id.Equals("3202010022079") || model.Id.Equals("3202106024199")
                        || model.Id.Equals("Ja2mti1oVw.PSBWebApp")
                        || BetaTestDataManager.Instance.BuiltInAppDictionary.ContainsKey(model.Id))
                    {
                        bAvailable = false;
                    }
                    break;
                // Options 6 and 7 share one rule: blocked only while installing or reinstalling.
                case 6:
                case 7:
                    if (appModel.InstallStatus == AppModel.AppInstallStatus.Status_Installing
                        || appModel.InstallStatus == AppModel.AppInstallStatus.Status_ReInstalling)
                        bAvailable = false;
                    break;
            }
            AppsLogger.Log("CheckOptionAvailable, optionIndex = " + optionIndex + ", bAvailable = " + bAvailable);
            return bAvailable;
        }
        /// <summary>
        /// Returns the localized "add to home" text when bAvailable is true and the "added to home"
        /// text otherwise; the category and id arguments play no part in the result.
        /// </summary>
        public static string GetAppTargetCategory(string appWidgetCategory, string appId, bool bAvailable)
        {
            AppsLogger.Log("");
            StringBuilder targetCategory = new StringBuilder("");
            if (bAvailable)
            {
                targetCategory.Append($"{StoreResources.GetText("TV_SID_ADD_TO_HOME")}");
            }
            else
            {
                targetCategory.Append($"{StoreResources.GetText("TV_SID_ADDED_HOME")}");
            }
            return targetCategory.ToString();
        }
        /// <summary>
        /// Builds ApplicationInfo for pkgName and returns its shared resource path, or an empty
        /// string if no info object was made; the info object is disposed after the path is read.
        /// </summary>
        public static string GetPkgSharedResPath(string pkgName)
        {
            string resPath = "";
            // The name is passed to ApplicationInfo, which treats it as an application id.
            var detailAppInfo = new Tizen.Applications.ApplicationInfo(pkgName);
            if (detailAppInfo != null)
            {
                AppsLogger.Log("detailAppInfo.SharedResourcePath = " + detailAppInfo.SharedResourcePath);
                resPath = detailAppInfo.SharedResourcePath;
                // The path string is read before Dispose, so the value returned stays usable after
                // the native handle is freed.
                detailAppInfo.Dispose();
            }
            AppsLogger.Log("resPath = " + resPath);
            return resPath;
        }
        /// <summary>
        /// Hides the loading view, asks the main view to refresh its layout, then shows the
        /// server-not-ready box carrying errorCode. The popup has no focus widget to return to.
        /// </summary>
        public static void ShowSeverErrorMsgBox(string errorCode = "")
        {
            AppsLogger.Log("");
            LoadingView.Instance.HideLoading();

            // This layout-update event is sent only here and not in the not-supported variant
            // below.
            EventMediator.Trigger("EVENT_MAIN_UPDATE_LAYOUT", null);

            JsonData popupData = new JsonData();
            popupData["msgBoxType"] = (int)CommonDefines.MessageBoxType.ServerNotReady;
            popupData["errorCode"] = errorCode;
            PopupController.ShowPopup(CommonDefines.PopupType.MessageBox, null, popupData);
        }

        /// <summary>
        /// Same flow as the server error box but with the app-not-supported type and no layout
        /// update event.
        /// </summary>
        public static void ShowAppNotSupportMsgBox(string errorCode = "")
        {
            AppsLogger.Log("");
            LoadingView.Instance.HideLoading();

            JsonData popupData = new JsonData();
            popupData["msgBoxType"] = (int)CommonDefines.MessageBoxType.AppNotSupported;
            popupData["errorCode"] = errorCode;
            PopupController.ShowPopup(CommonDefines.PopupType.MessageBox, null, popupData);
        }
        /// <summary>
        /// Installed apps are launched directly, unless they are still installing, in which case an
        /// updating toast is shown instead. Apps that are not installed open DetailView. The
        /// focused widget and its group and item indices are saved as the current view's parameter,
        /// and the app id becomes the target's parameter. A null linearView does nothing.
        /// </summary>
        public static void ClickMyAppsItem(ListHEx linearView, ListItemModel model, int groupIndex, int itemIndex)
        {
            if (linearView == null)
            {
                AppsLogger.Log("linearView.is null");
                return;
            }
            AppsLogger.Log("linearView.Name = " + linearView.Name);
            // Installation is judged by WasWrapper, not by the app model, so an installed app with
            // no model is still launched.
            if (WasWrapper.IsInstalledApp(model.Id))
            {
                AppModel appModel = AppModelContainer.GetAppModel(model.Id);
                AppsLogger.Log("IsAppInstalling = " + appModel?.InstallStatus);
                // Only Status_Installing blocks the launch; a reinstalling app is launched.
                if ((appModel != null) && (appModel.InstallStatus == AppModel.AppInstallStatus.Status_Installing))
                {
                    InstallWrapper.DisplayToastWhileUpdating(CommonDefines.ToastType.eUpdating, model.Id);
                    return;
                }
                // Reached for installed apps whose model is null or not installing.
                LaunchWrapper.LaunchApp(model.Id);
            }
            else
            {
                // Both ViewInfo and the current AppsViewInfo record the focused widget; the
                // indices let the list restore its focused item when the user returns.
                ViewInfo viewInfo = new ViewInfo();

                viewInfo.navigateViewInfo.ParentView = CommonFunctions.GetRootParent();
                viewInfo.navigateViewInfo.ViewID = "DetailView";
                viewInfo.currentViewInfo.FocusWidget = StoreFocusController.GetFocus();
                AppsViewInfo currentView = new AppsViewInfo();
                currentView.FocusWidget = StoreFocusController.GetFocus();
                currentView.FocusWidgetGroupIndex = groupIndex;
                currentView.FocusWidgetItemIndex = itemIndex;
                AppsViewInfo targetView = new AppsViewInfo();
                targetView.AppID = model.Id;
                viewInfo.currentViewInfo.Parameter = currentView;
                viewInfo.navigateViewInfo.Parameter = targetView;

                // The route name and the ViewID set above must match.
                Router.GetInstance().Navigate("DetailView", viewInfo);
            }
        }
        /// <summary>
        /// Counts every view attached under the layer, not the layer itself, by summing GetChildCnt
        /// over its direct children. Example: a layer with one child that has two children of its
        /// own gives 3. A null or empty layer gives 0.
        /// </summary>
        public static int GetAttachedViewCnt(Layer layer)
        {
            if (layer == null)
            {
                return 0;
            }
            int count = 0;
            // Null children are skipped and add nothing.
            uint childCount = layer.GetChildCount();

            if (childCount == 0)
            {
                return count;
            }

            // Each direct child contributes itself plus all its descendants through the recursion.
            for (uint i = 0; i < childCount; i++)
            {
                View child = layer.GetChildAt(i);
                if (child != null)
                {
                    count += GetChildCnt(child);
                }
            }
            return count;
        }
        /// <summary>
        /// Recursively counts the view plus all of its descendants; the recursion is as deep as the
        /// view tree. A null view gives 0 and a leaf gives 1.
        /// </summary>
        public static int GetChildCnt(View view)
        {
            if (view == null)
            {
                return 0;
            }
            // Starts at 1 so the view counts itself before its children are added.
            int count = 1;
            uint childCount = view.GetChildCount();

            if (childCount == 0)
            {
                return count;
            }

            for (uint i = 0; i < childCount; i++)
            {
                View child = view.GetChildAt(i);
                if (child != null)
                {
                    count += GetChildCnt(child);
                }
            }
            return count;
        }
        /// <summary>
        /// Turns a Tizen locale string into a .NET culture name. It drops everything from the first
        /// '.' on, remaps a fixed set of codes, then turns every underscore into a hyphen. Example:
        /// "en_US.UTF-8" becomes "en_US" and then "en-US"; "ckb_I" becomes "ckb_IQ" and then
        /// "ckb-IQ".
        /// </summary>
        public static string TizenToDotnetLocale(string language)
        {
            // The suffix is cut before the switch, so cases are matched without any encoding part.
            if (language.Contains("."))
            {
                language = language.Substring(0, language.IndexOf('.'));
            }

            // Codes not listed pass through unchanged apart from the underscore replacement below;
            // mapped values that keep underscores, such as "kok_IN", become hyphenated there.
            switch (language)
            {
                case "az_AZ":
                    language = "az-Cyrl-AZ";
                    break;
                case "bs_BA":
                    language = "bs";
                    break;
                case "ckb-I":
                case "ckb_I":
                    language = "ckb_IQ";
                    break;
                case "kok_I":
                    language = "kok_IN";
                    break;
                case "sr_RS":
                    language = "sr";
                    break;
                case "uz_UZ":
                case "uz_UZ@cyrillic":
                    language = "uz-Cyrl-UZ";
                    break;
                case "pa_PK":
                    language = "pa-IN";
                    break;
                case "ha_NG":
                    language = "ha-Latn-NG";
                    break;
                case "ku_TR":
                    language = "ku";
                    break;
                case "mni_I":
                    language = "mni_IN";
                    break;
                case "sat_I":
                    language = "sat_IN";
                    break;
                case "mai_I":
                    language = "mai_IN";
                    break;
                default:
                    break;
            }
            // Replace works on every underscore in the string, so "uz_UZ@cyrillic" is mapped
            // before this point and never reaches it in raw form.
            return language.Replace('_', '-');
        }
        /// <summary>
        /// Handles leaving a beta test for the item's app. It resets the detail page's terms check
        /// and its shown version. If a normal release exists, it drops the beta id from vconf and
        /// reinstalls that release, then for built-in apps also fires an uninstall-start event so
        /// the app leaves the Apps list. Otherwise it uninstalls the app and then drops the beta
        /// id. Non-beta apps and a null itemView are ignored, and every exception is logged only.
        /// </summary>
        public static void OnPressLeave(Tizen.TV.FLUX.Component.Component itemView, ListItemModel itemModel, AppModel appModel)
        {
            try
            {
                AppsLogger.Log("");
                if (itemView == null)
                {
                    return;
                }
                // Every step below applies only to apps the beta test manager reports as beta.
                if (!BetaTestDataManager.Instance.IsBetaTestApp(itemModel.Id))
                {
                    AppsLogger.Log("Not betaTest app.");
                    return;
                }
                // The detail view model is looked up by view name and app id; a missing model just
                // skips the UI reset.
                DetailViewModel detailViewModel = ViewModelContainer.GetViewModel("DetailView", null, itemModel.Id) as DetailViewModel;
                if ((detailViewModel != null) && (detailViewModel.model != null))
                {
                    // The terms check is cleared so joining the beta again needs fresh consent.
                    detailViewModel.model.IsTermsChecked = false;
                    string normalVersion = BetaTestDataManager.Instance.GetNormalAppVersion(itemModel.Id);
                    AppsLogger.Log("normalVersion = " + normalVersion);
                    // The detail version is swapped to the normal version only when a normal
                    // release exists and its version string is not empty.
                    if (BetaTestDataManager.Instance.IsNormalAppExistence(itemModel.Id) && (!string.IsNullOrEmpty(normalVersion)))
                    {
                        detailViewModel.model.version = normalVersion;
                    }
                }
                // A normal release decides reinstall versus uninstall.
                if (BetaTestDataManager.Instance.IsNormalAppExistence(itemModel.Id))
                {
                    AppsLogger.Log("reinstall case");
                    // In the reinstall case the beta id is removed before the install request; in
                    // the uninstall case it is removed after the uninstall call.
                    BetaTestDataManager.Instance.RemoveBTGIDFromVconf(itemModel.Id);
                    InstallMgr.InstallApp(itemModel.Id, itemModel.MainText, appModel.app_size, false, appModel.AppIconUrl);

                    // The event data carries the id under both "app_id" and "appID" keys.
                    if (BetaTestDataManager.Instance.BuiltInAppDictionary.ContainsKey(itemModel.Id))
                    {
                        AppsLogger.Log("After reinstall built in app,  need remove it from Apps.");
                        JsonData jsonAppData = new JsonData();
                        jsonAppData["app_id"] = itemModel.Id;
                        jsonAppData["appID"] = itemModel.Id;
                        jsonAppData["eventType"] = "EVENT_UNINSTALL_START";
                        EventMediator.Trigger("EVENT_UNINSTALL_START", jsonAppData);
                    }
                }
                else
                {
                    // No normal release exists, so the beta app is removed outright.
                    AppsLogger.Log("uninstall case");
                    UninstallMgr.UninstallApp(itemModel.Id);
                    // Use new API to uninstall BetaTest App: Remove BetaTest DataBase
                    AppsLogger.Log("use new api to uninstall betatest app then remove BTGID.");
                    BetaTestDataManager.Instance.RemoveBTGIDFromVconf(itemModel.Id);
                }
            }
            catch (Exception e)
            {
                AppsLogger.Log("Exception = " + e.Message);
            }
        }
        /// <summary>
        /// Starts app sync, auto-update monitoring and the installing-apps query. These run only
        /// when the /run/was_ready marker file exists, because the AppManager calls need that
        /// process up. Otherwise it returns without scheduling a retry.
        /// </summary>
        public static void CheckAppSyncAndAutoUpdate()
        {
            AppsLogger.Log("CheckAppSyncAndAutoUpdate");
            // Only the file's existence is checked; its content is not read.
            bool wasReady = File.Exists("/run/was_ready");
            AppsLogger.Log("wasReady = " + wasReady);
            if (!wasReady)
            {
                AppsLogger.Log("WAS process not ready,  can't call was AppManager API!");
                return;
            }
            // These three calls run in this order each time the marker is present; no guard here
            // stops repeated calls from starting them again.
            SyncWrapper.StartSync();
            AutoUpdateWrapper.MonitorAppAutoUpdate();
            InstallWrapper.GetInstallingApps(null);
        }
        /// <summary>
        /// Reads the YouTube update status from vconf and, when auto-update is on and the status is
        /// 0, shows the auto-update popup and writes 2 back.
        /// </summary>
        public static void OnCheckYoutubeUpdate()
        {
            try
            {
                AppsLogger.Log("Check Youtube Update status when first enter Appstore.");
                // Starting at -1 lets the guard below detect a value that was never filled in.
                int youtubeUpdateStatus = -1;
                int isYoutubeUpdateGot = Tizen.TV.System.Vconf.GetInt(CommonDefines.DB_COBALT_YOUTUBE_UPDATE, out youtubeUpdateStatus);
                AppsLogger.Log("result = " + isYoutubeUpdateGot);
                AppsLogger.Log("youtubeUpdateStatus = " + youtubeUpdateStatus);
                // Both the read result and the value must differ from -1; either one means no
                // usable status.
                if (isYoutubeUpdateGot != -1 && youtubeUpdateStatus != -1)
                {
                    bool isAutoUpdateOn = VconfWrapper.GetBool(CommonDefines.DB_MENU_SMARTHUB_APP_AUTO_UPDATE);
                    AppsLogger.Log("isAutoUpdateOn = " + isAutoUpdateOn);
                    // Only status 0 shows the popup; after the write of 2, later calls skip it.
                    if (isAutoUpdateOn && youtubeUpdateStatus == 0)
                    {
                        PopupController.ShowPopup(CommonDefines.PopupType.AutoUpdatePopup);
                        AppsLogger.Log("After show youtube update fail popup,  set vconf value to 2.");
                        //Show update popup then set the vconf value to 2 , so we will not show popup again.
                        VconfWrapper.SetInt(CommonDefines.DB_COBALT_YOUTUBE_UPDATE, 2);
                    }
                }
            }
            catch (Exception e)
            {
                AppsLogger.Log("Exception e = " + e.Message);
            }
        }
        /// <summary>
        /// Shows the auto-update popup when auto-update is on, the update state is 2 or 4, and the
        /// update list has entries; the popup appears at most once because the static flag is then
        /// set.
        /// </summary>
        public static void OnCheckAutoUpdate()
        {
            AppsLogger.Log("");
            bool isAutoUpdateOn = VconfWrapper.GetBool(CommonDefines.DB_MENU_SMARTHUB_APP_AUTO_UPDATE);
            // The state enum is cast to int; the log text gives its values as 0 init, 1 start, 2
            // complete, 3 failed other and 4 failed memory full.
            int autoUpdateStatus = (int)AutoUpdateWrapper.CheckAppAutoUpdateState();
            AppsLogger.Log("autoUpdateStatus[0:init, 1:start, 2:complete, 3:failed other, 4: failed memory full] = " + autoUpdateStatus);
            if (isAutoUpdateOn)
            {
                // Only the completed and memory-full states lead to the popup.
                if (autoUpdateStatus == 2 || autoUpdateStatus == 4)
                {
                    // The flag is checked before GetDeviceNeedMemory runs, so after the first
                    // popup that call is skipped too.
                    if (!bAutoUpdateChecked)
                    {
                        AutoUpdateViewModel.GetDeviceNeedMemory();
                        AppsLogger.Log("AutoUpdateViewModel.AutoUpdateCollection.DataList.Count = "
                            + AutoUpdateViewModel.autoUpdateCollection?.DataList?.Count);
                        // With a null collection or list the lifted comparison is false, so no
                        // popup shows and the flag stays clear for a later call.
                        if (AutoUpdateViewModel.autoUpdateCollection?.DataList?.Count > 0)
                        {
                            PopupController.ShowPopup(CommonDefines.PopupType.AutoUpdatePopup);
                            bAutoUpdateChecked = true;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Takes a JsonData response and stores data.rsp.content as a string in local storage under
        /// "EUUserCountData". A non-JsonData object or null content stores nothing, and exceptions
        /// from walking the path are caught and logged.
        /// </summary>
        public static void OnParseUserCountData(object obj)
        {
            try
            {
                AppsLogger.Log(" ");
                JsonData jsonObject = obj as JsonData;
                if (jsonObject == null)
                {
                    AppsLogger.Log("no jsonObject, no UserCount data");
                    return;
                }
                // Only the final content node is tested for null; a missing data or rsp node is
                // left to the catch below.
                if (jsonObject["data"]["rsp"]["content"] == null)
                {
                    AppsLogger.Log("UserCount data is null");
                    return;
                }
                String dataStr = jsonObject["data"]["rsp"]["content"].ToString();
                // Each stored string replaces the previous one under the same key.
                StoreLocalStorage.Instance.SetItem("EUUserCountData", dataStr);
                AppsLogger.Log("EUUserCountData is : " + dataStr);
            }
            catch (Exception e)
            {
                AppsLogger.Log("Exception = " + e.Message);
                return;
            }
        }
    }
}
