/*
 * Wraps the TV's downloadable-app service (AppDB, AppManager, AppLaunch) behind static calls that
 * return LitJson objects or plain values, and logs and absorbs most exceptions instead of
 * throwing. App records are copied field by field into snake_case JSON keys. GetAppListJson,
 * SetAppChange and UninstallApp are called through reflection, and only after IsWASMethodExist
 * finds the method on the service type. The list-merging path (GetAppListWithBetaTestApp or
 * GetPackageNameFromWas, then HandleAppListData, then AddBetaTestAppInfo) fills
 * BetaTestDataManager's dictionaries. UninstallApp and IsInstalledApp read those dictionaries
 * later. Init should run first, because it starts the sibling wrappers and caches the sync state
 * in IsSkipTVSyncCheck.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Reflection;
using Tizen.TV.DownloadableApplications;

using Tizen.TV.System.Information;
using Tizen.TV.Service.CommonStore;
using static Tizen.Applications.ApplicationManager;

using System.Runtime.CompilerServices;
using Tizen.NUI;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// Static-only facade; every member is static, so the service objects and flags below are
    /// shared by all callers in the process.
    /// </summary>
    public class WasWrapper
    {
        private static Timer blockTimer = null;
        /// <summary>
        /// Set to true by GetTVSyncState when the database sync reports Complete; nothing in this
        /// class ever sets it back to false.
        /// </summary>
        public static bool IsSkipTVSyncCheck = false;
        /// <summary>
        /// Shared service instances used by the direct (non-reflection) calls; the reflection-based
        /// methods below create their own fresh AppDB or AppManager instead.
        /// </summary>
        private static AppDB wasAppDB = new AppDB();
        private static AppLaunch wasAppLaunch = new AppLaunch();
        private static AppManager wasAppManager = new AppManager();
        private static Action<string> WasAppUpdateCallBack = null;
        /// <summary>
        /// Headroom subtracted from the free space reported by GetUsedMemoryByte, so free space at
        /// or below this amount counts as fully used.
        /// </summary>
        private static long PRESERVED_SIZE = 73400320L;  /* 70 x 1024 x 1024 = 70M */
        /// <summary>
        /// Stays null until GetEmanualId succeeds; the out argument there writes straight into this
        /// field.
        /// </summary>
        public static string EManualId = null;

        /// <summary>
        /// Starts the sibling wrappers in a fixed order, then reads the sync state so
        /// IsSkipTVSyncCheck is already set before any caller checks it.
        /// </summary>
        public static void Init()
        {
            AppsLogger.Log("");

            InstallWrapper.Init();
            UninstallWrapper.Init();
            AutoUpdateWrapper.Init();
            SyncWrapper.Init();
            StorageWrapper.Init();
            NetWorkWrapper.Init();
            LaunchWrapper.Init();
            GetTVSyncState();
        }

        //@preload
        public static int GetAppCount(APPFeature feature = APPFeature.All, APPViewMode viewMode = APPViewMode.TizenApp)
        {
            AppsLogger.Log("");
            // Stays 0 when the service returns a null list or throws, so callers cannot tell an
            // empty store from a failure.
            int count = 0;
            try {
                List<DownloadableApp> appList = wasAppDB.GetAppList(feature, viewMode);
                if (appList != null)
                {
                    count = appList.Count;
                }
            }
            catch (Exception e) {
                AppsLogger.Log("Exception = " + e.Message);
            }

            AppsLogger.Log( "GetAppCount count = " + count);
            return count;
        }

        //@preload   
        public static void GetEmanualId()
        {
            AppsLogger.Log("");

            try {
                // No value is returned; the result lands only in the shared EManualId field, which
                // other code reads afterwards.
                wasAppDB.GetEmanualId(out EManualId);
                AppsLogger.Log("EManualId : " + EManualId);
            }
            catch (Exception e) {
                AppsLogger.Log("Exception = " + e.Message);
            }

        }

        //@preload
        public static LitJson.JsonData GetAppInfo(string appID)
        {
            AppsLogger.Log("appID: " + appID);
            try
            {
                // Created before the lookup, so an unknown appID yields an empty JsonData (type
                // None, no keys) rather than null; null is returned only from the catch block.
                LitJson.JsonData app = new LitJson.JsonData();
                DownloadableApp poApp = wasAppDB.GetDownloadableApp(appID);

                if (poApp != null)
                {
                    // Key mapping: the store id goes to app_id and the Tizen application id goes
                    // to app_tizen_id; GetAppList and GetRecentlyUsedAppList use the same key
                    // names, so callers can treat all three outputs alike.
                    app["app_id"] = poApp.StoreId;
                    app["app_title"] = poApp.Title;
                    app["app_installed_path"] = poApp.InstalledPath;
                    app["app_icon_path"] = poApp.IconPath;
                    app["app_panel_icon_path"] = poApp.AppsPanelIconPath;
                    app["app_version"] = poApp.Version;
                    app["install_date"] = poApp.InstallDate;
                    app["app_tizen_id"] = poApp.AppId;
                    app["app_package_name"] = poApp.PackageName;
                    app["app_widget_category"] = poApp.WidgetCategory;
                    app["app_runtitle"] = poApp.Runtitle;
                    app["type"] = poApp.Type;
                    app["app_firstscreen_icon_path"] = poApp.FirstscreenIconPath;
                    // Size and use count are cast to int before storing, so the JSON always
                    // carries an integer for these keys.
                    app["app_size"] = (int)poApp.Size;
                    app["use_count"] = (int)poApp.UseCount;
                    app["app_index"] = poApp.AppIndex;
                    DownloadableApp.AppsFeature feature = poApp.Featured;
                    // The featured enum is stored as its numeric value, while app_type and
                    // is_premium_game below are stored as enum names via ToString, so consumers
                    // must compare those two as strings.
                    app["app_featured"] = (int)(feature);
                    DownloadableApp.AppsType appType = poApp.AppType;
                    app["app_type"] = appType.ToString();
                    app["installState"] = poApp.InstallState;
                    app["is_hidden"] = poApp.IsHidden;
                    app["is_support_voice"] = poApp.IsSupportVoice;
                    app["is_support_gesture"] = poApp.IsSupportGesture;
                    app["is_network"] = poApp.IsNetwork;
                    app["is_removable"] = poApp.IsRemovable;
                    app["is_display"] = poApp.IsDisplay;
                    app["is_lock"] = poApp.IsLocked;
                    DownloadableApp.AppsPremiumGame premiumGame = poApp.IsPremiumGame;
                    app["is_premium_game"] = premiumGame.ToString();
                    app["is_need_login"] = poApp.IsNeedLogin;
                    app["is_need_update"] = poApp.IsNeedUpdate;
                    app["installed_source_type"] = poApp.InstalledSourceType;
                    app["is_updated"] = poApp.IsUpdated;
                    app["is_ticker"] = poApp.IsTicker;
                    app["is_multi_screen2"] = poApp.IsMultiScreen2;
                    app["is_multi_tasking"] = poApp.IsMultiTasking;
                    app["is_usb_app"] = poApp.IsUSBApp;
                    app["is_age_auth"] = poApp.IsAgeAuth;
                    app["app_age_limit"] = poApp.AgeLimit;
                    app["gamepad"] = poApp.Gamepad;
                    app["is_need_uninstall"] = poApp.IsNeedUninstall;
                    app["app_widget_category"] = poApp.WidgetCategory;

                    AppsLogger.Log("WidgetCategory: " + poApp.WidgetCategory);
                    AppsLogger.Log("ret: " + poApp.ToString());
                }

                return app;
            }
             catch (Exception e)
            {
                // The null return here differs from the not-found case above, which returns an
                // empty object; IsInstalledApp relies on IsObject to tell the two apart.
                AppsLogger.Log("GetAppInfo Exception: " + e?.ToString());
                return null;
            }
        }

        //@prelaod
        public static LitJson.JsonData GetAppList(APPFeature feature = APPFeature.All, APPViewMode viewMode = APPViewMode.TizenApp)
        {
            // The array type is set before any lookup, so a null or empty result still serialises
            // as an "applist" key holding an empty array instead of a missing or null value.
            LitJson.JsonData data = new LitJson.JsonData();
            data["applist"] = new LitJson.JsonData();
            data["applist"].SetJsonType(LitJson.JsonType.Array);

            try {
                // Each DownloadableApp is converted with the same key set as GetAppInfo and
                // appended in the order the service returns them.
                List<DownloadableApp> appList = wasAppDB.GetAppList(feature, viewMode);
                if (appList != null)
                {
                    LitJson.JsonData app;
                    foreach (DownloadableApp poApp in appList)
                    {
                        app = new LitJson.JsonData();

                        app["app_id"] = poApp.StoreId;
                        app["app_title"] = poApp.Title;
                        app["app_installed_path"] = poApp.InstalledPath;
                        app["app_icon_path"] = poApp.IconPath;
                        app["app_panel_icon_path"] = poApp.AppsPanelIconPath;
                        app["app_version"] = poApp.Version;
                        app["install_date"] = poApp.InstallDate;
                        app["app_tizen_id"] = poApp.AppId;
                        app["app_package_name"] = poApp.PackageName;
                        app["app_widget_category"] = poApp.WidgetCategory;
                        app["app_runtitle"] = poApp.Runtitle;
                        app["type"] = poApp.Type;
                        app["app_firstscreen_icon_path"] = poApp.FirstscreenIconPath;
                        app["app_size"] = (int)poApp.Size;
                        app["use_count"] = (int)poApp.UseCount;
                        app["app_index"] = poApp.AppIndex;
                        DownloadableApp.AppsFeature feat = poApp.Featured;
                        app["app_featured"] = (int)(feat);
                        DownloadableApp.AppsType appType = poApp.AppType;
                        app["app_type"] = appType.ToString();
                        app["installState"] = poApp.InstallState;
                        app["is_hidden"] = poApp.IsHidden;
                        app["is_support_voice"] = poApp.IsSupportVoice;
                        app["is_support_gesture"] = poApp.IsSupportGesture;
                        app["is_network"] = poApp.IsNetwork;
                        app["is_removable"] = poApp.IsRemovable;
                        app["is_display"] = poApp.IsDisplay;
                        app["is_lock"] = poApp.IsLocked;
                        DownloadableApp.AppsPremiumGame premiumGame = poApp.IsPremiumGame;
                        app["is_premium_game"] = premiumGame.ToString();
                        app["is_need_login"] = poApp.IsNeedLogin;
                        app["is_need_update"] = poApp.IsNeedUpdate;
                        app["installed_source_type"] = poApp.InstalledSourceType;
                        app["is_updated"] = poApp.IsUpdated;
                        app["is_ticker"] = poApp.IsTicker;
                        app["is_multi_screen2"] = poApp.IsMultiScreen2;
                        app["is_multi_tasking"] = poApp.IsMultiTasking;
                        app["is_usb_app"] = poApp.IsUSBApp;
                        app["is_age_auth"] = poApp.IsAgeAuth;
                        app["app_age_limit"] = poApp.AgeLimit;
                        app["gamepad"] = poApp.Gamepad;
                        app["is_need_uninstall"] = poApp.IsNeedUninstall;
                        app["app_widget_category"] = poApp.WidgetCategory;

                        data["applist"].Add(app);
                    }
                }

                AppsLogger.Log("WasWrapper.GetAppList, data : " + data);

                // Result shape is {"applist":[...]}; null is returned only when an exception
                // escapes the conversion.
                return data;
            }
            catch (Exception e) {
                AppsLogger.Log("GetAppList exception : " + e);
                return null;
            }
        }

        /// <summary>
        /// Builds an app-shaped JSON object for a natively installed package; the same id string is
        /// used first as an application id for GetInstalledApplication and then as a package id for
        /// PackageManager.GetPackage.
        /// </summary>
        public static LitJson.JsonData GetPackageInfo(string packageId)
        {
            AppsLogger.Log("packageId = " + packageId);
            try {
                Tizen.Applications.ApplicationInfo appInfo2 = GetInstalledApplication(packageId);
                if (appInfo2 != null)
                {
                    // Reached only when an installed application with this id exists; otherwise
                    // the else branch logs and the method falls through to return null.
                    Tizen.Applications.Package appPkgInfo = Tizen.Applications.PackageManager.GetPackage(packageId);

                    AppsLogger.Log("appPkgInfo : " + appPkgInfo);

                    LitJson.JsonData pkgInfo = new LitJson.JsonData();

                    if (appPkgInfo != null)
                    {
                        pkgInfo["app_id"] = appPkgInfo.Id;
                        pkgInfo["iconPath"] = appPkgInfo.IconPath;
                        pkgInfo["InstalledTime"] = appPkgInfo.InstalledTime;
                        pkgInfo["IsPreloaded"] = appPkgInfo.IsPreloaded;
                        pkgInfo["IsRemovable"] = appPkgInfo.IsRemovable;
                        pkgInfo["Version"] = appPkgInfo.Version;

                        // Constant values fill the keys that GetAppInfo objects carry, so callers
                        // can read one shape; is_removable is always true here even though
                        // IsRemovable above holds the package's own flag, and app_size is the
                        // string "1" rather than a number.
                        pkgInfo["app_title"] = appPkgInfo.Id;
                        pkgInfo["app_featured"] = 1;
                        pkgInfo["app_installed_path"] = appPkgInfo.RootPath; //for Hidden installed
                        pkgInfo["app_size"] = "1";
                        pkgInfo["app_tizen_id"] = appPkgInfo.Id;
                        pkgInfo["is_lock"] = false;
                        pkgInfo["is_multi_screen2"] = false;
                        pkgInfo["is_need_update"] = false;
                        pkgInfo["is_removable"] = true;
                        pkgInfo["is_hidden"] = false;
                        pkgInfo["installed_source_type"] = 0;//APPS_INSTALLED_SOURCE_PACKAGE

                        AppsLogger.Log("pkgInfo : " + pkgInfo);
                        return pkgInfo;
                    }
                }
                else
                {
                    AppsLogger.Log(packageId + " is not installed");
                }

            }
            catch (Exception e) {
                AppsLogger.Log("GetAppInfo Exception: " + e?.ToString());
            }
            // Null covers three cases: not installed, package lookup returned null, or an
            // exception was thrown.
            return null;
        }

        // @preload
        public static LitJson.JsonData GetAppListWithBetaTestApp()
        {
            // Merges two service queries into one {"applist":[...]}: the store pass (false) adds
            // every entry, then the built-in pass (true) adds only entries tagged as beta target
            // groups.
            LitJson.JsonData tmp = new LitJson.JsonData();
            LitJson.JsonData finalAppList = new LitJson.JsonData();
            finalAppList["applist"] = new LitJson.JsonData();
            finalAppList["applist"].SetJsonType(LitJson.JsonType.Array);
            try
            {
                AppsLogger.Log("Prepare WasAppList");
                // Store pass first; its AddBetaTestAppInfo calls create dictionary entries that
                // the built-in pass later updates for the same app id, so reversing the two calls
                // would change the stored builtinApp and packageName values.
                tmp = GetAppListJson(false);  //false means BuiltInApp = False;
                if (tmp != null && tmp["app_list"]!=null)
                {
                    // HandleAppListData appends to and returns the same finalAppList object, so
                    // reassigning it keeps the accumulated entries.
                    finalAppList = HandleAppListData(finalAppList, tmp["app_list"],false);
                }
                AppsLogger.Log("Prepare BuiltInAppList");
                tmp = GetAppListJson(true);   //true means BuiltInApp = True;
                if (tmp != null && tmp["app_list"] != null)
                {
                    finalAppList = HandleAppListData(finalAppList, tmp["app_list"], true);
                }
            }
            catch (Exception e)
            {
                AppsLogger.Log("GetAppListWithBetaTestApp exception : " + e.Message);
            }
            // Returned even after an exception, so the list may hold only the entries added before
            // the failure.
            AppsLogger.Log("FinalAppList Count = " + finalAppList["applist"]?.Count);
            CommonFunctions.PrintfWholeStr("GetAppListWithBetaTestApp = ", finalAppList?.ToString());
            return finalAppList;
        }

        /// <summary>
        /// Runs only the built-in pass and discards the resulting list; its effect is the
        /// BetaTestDataManager entries that HandleAppListData registers, such as each built-in beta
        /// app's package name.
        /// </summary>
        public static void GetPackageNameFromWas()
        {
            try
            {
                LitJson.JsonData finalAppList = new LitJson.JsonData();
                finalAppList["applist"] = new LitJson.JsonData();
                finalAppList["applist"].SetJsonType(LitJson.JsonType.Array);
                AppsLogger.Log("Prepare BuiltInAppList");
                LitJson.JsonData tmp = GetAppListJson(true);   //true means BuiltInApp = True;
                if (tmp != null && tmp["app_list"] != null)
                {
                    finalAppList = HandleAppListData(finalAppList, tmp["app_list"], true);
                }
                AppsLogger.Log("FinalAppList Count = " + finalAppList["applist"]?.Count);
                CommonFunctions.PrintfWholeStr("GetAppListWithBetaTestApp = ", finalAppList?.ToString());
            }
            catch (Exception e)
            {
                AppsLogger.Log("GetAppListWithBetaTestApp exception : " + e.Message);
            }
        }

        /// <summary>
        /// Renames the service's JSON keys into this class's key names (title to app_title,
        /// tizen_id to app_tizen_id, index to app_index, category to app_widget_category, size to
        /// app_size) and appends the converted entries to finalAppList according to the pass.
        /// </summary>
        private static LitJson.JsonData HandleAppListData(LitJson.JsonData finalAppList, LitJson.JsonData tmpAppList, bool bBuildInAPP)
        {
            try
            {
                AppsLogger.Log("bBuildInAPP = " + bBuildInAPP);
                if (tmpAppList == null)
                {
                    AppsLogger.Log("tmpAppList is null");
                }
                // For a null list the conditional access yields null, which is not 0, so only the
                // null message above is logged in that case.
                if (tmpAppList?.Count == 0)
                {
                    AppsLogger.Log("app_list is 0");
                }
                if (tmpAppList != null)
                {
                    foreach (LitJson.JsonData element in tmpAppList)
                    {
                        LitJson.JsonData app = new LitJson.JsonData();
                        app["app_id"] = element["app_id"];
                        app["app_title"] = element["title"];
                        app["app_version"] = element["version"];
                        app["app_icon_path"] = element["icon_path"];
                        app["app_category"] = element["app_category"];
                        app["app_installed_path"] = element["installed_path"];
                        app["installState"] = element["installState"];
                        app["install_date"] = element["install_date"];
                        app["app_tizen_id"] = element["tizen_id"];
                        app["app_package_name"] = element["package_name"];
                        app["app_runtitle"] = element["runtitle"];
                        app["type"] = element["type"];
                        app["app_type"] = element["app_type"];
                        app["launch_type"] = element["launch_type"];
                        app["launch_user_data"] = element["launch_user_data"];
                        app["app_size"] = element["size"];
                        app["use_count"] = element["use_count"];
                        app["app_index"] = element["index"];
                        app["app_featured"] = element["featured"];
                        app["gamepad"] = element["gamepad"];
                        app["is_hidden"] = element["is_hidden"];
                        app["is_support_voice"] = element["is_support_voice"];
                        app["is_support_gesture"] = element["is_support_gesture"];
                        app["is_network"] = element["is_network"];
                        app["is_removable"] = element["is_removable"];
                        app["is_display"] = element["is_display"];
                        app["is_lock"] = element["is_lock"];
                        app["is_need_login"] = element["is_need_login"];
                        app["is_need_update"] = element["is_need_update"];
                        app["is_updated"] = element["is_updated"];
                        app["is_ticker"] = element["is_ticker"];
                        app["is_multi_screen2"] = element["is_multi_screen2"];
                        app["is_multi_tasking"] = element["is_multi_tasking"];
                        app["is_usb_app"] = element["is_usb_app"];
                        app["is_age_auth"] = element["is_age_auth"];
                        app["app_age_limit"] = element["app_age_limit"];
                        app["is_need_uninstall"] = element["is_need_uninstall"];
                        app["is_force_launch_support"] = element["is_force_launch_support"];
                        app["is_websdi_support"] = element["is_websdi_support"];
                        app["app_widget_category"] = element["category"];
                        app["content_id"] = element["content_id"];
                        app["target_group_tag"] = element["target_group_tag"];
                        app["target_group_type"] = element["target_group_type"];
                        // Tag and group type are read as strings for the filters below; they stay
                        // null when the element holds no value for them.
                        var btgid = element["target_group_tag"]!=null ? element["target_group_tag"].ToString() : null;
                        var btgidType = element["target_group_type"] != null ? element["target_group_type"].ToString() : null;

                        // Store pass: every entry is added with no tag filtering.
                        if (bBuildInAPP == false)  //WAS
                        {
                            finalAppList["applist"].Add(app);
                        }
                        else if (bBuildInAPP == true)  //Build In App.
                        {
                            // Built-in pass: an entry is added only when it has a non-empty tag
                            // and its group type is exactly "CB" or "OB"; for example tag "T1"
                            // with type "CB" is added, while tag "T1" with type "XX", or an empty
                            // tag, is skipped.
                            if (!string.IsNullOrEmpty(btgid))  //HasTag.
                            {
                                if (btgidType == "CB" || btgidType == "OB")
                                {
                                    AppsLogger.Log("add app " + element["app_id"]);
                                    finalAppList["applist"].Add(app);
                                }
                            }
                        }

                        //Take Care the Packager was.
                        if (!string.IsNullOrEmpty(btgid))  //HasTag.
                        {
                            var targetGroupType = btgidType;
                            if (targetGroupType == "CB" || targetGroupType == "OB")
                            {
                                AppsLogger.Log("target_group_type = " + targetGroupType);
                                AppsLogger.Log("target_group_tag = " + btgid);
                                // Package name and version are taken from the raw element with
                                // ToString, so they are recorded as the service reported them.
                                AddBetaTestAppInfo(element["app_id"].ToString(), btgid, bBuildInAPP, element["package_name"].ToString(), element["version"].ToString());
                            }
                        }
                    }
                }
                AppsLogger.Log("finalAppList Count = " + finalAppList["applist"].Count);
            }
            catch (Exception e)
            {
                AppsLogger.Log("Exception = " + e.Message);
            }
            // An exception partway through leaves the entries added so far in finalAppList, and
            // that list is still returned.
            return finalAppList;
        }

        /// <summary>
        /// Keeps BetaTestDataManager in step with the lists: the first sighting of an app id
        /// creates its BetaTestAppInfo, and a later built-in sighting turns the existing entry into
        /// a built-in one.
        /// </summary>
        private static void AddBetaTestAppInfo(string appid, string btgid, bool bBuildInAPP, string packagename, string version)
        {
            AppsLogger.Log("AddBetaTestAppInfo appid = " + appid + ", btgid = " + btgid + ", bBuildInAPP = " + bBuildInAPP + ", packagename = " + packagename);
            // The ContainsKey check guards Dictionary.Add, which would throw on a duplicate key
            // when the same app appears in both passes.
            if (BetaTestDataManager.Instance.betaAppDictionary.ContainsKey(appid))
            {
                AppsLogger.Log("Already contain betaApp information.");
                // Update only happens in the built-in pass; a repeat sighting in the store pass
                // leaves the entry untouched, and BetaAppVersion is never changed by this branch.
                if (bBuildInAPP == true && !string.IsNullOrEmpty(btgid))
                {
                    AppsLogger.Log("Update packagename for Built-in app");
                    AppsLogger.Log("builtinApp = " + BetaTestDataManager.Instance.betaAppDictionary[appid].builtinApp);
                    AppsLogger.Log("NormalAppSupported = " + BetaTestDataManager.Instance.betaAppDictionary[appid].NormalAppSupported);
                    // Example: app "A" seen in the store pass is stored with builtinApp "N"; seen
                    // again in the built-in pass, it gets builtinApp "Y", the built-in package
                    // name and the new tag.
                    BetaTestDataManager.Instance.betaAppDictionary[appid].packageName = packagename;
                    BetaTestDataManager.Instance.betaAppDictionary[appid].builtinApp = "Y";
                    BetaTestDataManager.Instance.betaAppDictionary[appid].betaTargetGroupTag = btgid;
                    BetaTestDataManager.Instance.betaAppDictionary[appid].IsBetaVersionInstalled = true;
                }
                
            }
            else
            {
                BetaTestAppInfo info = new BetaTestAppInfo();
                info.appid = appid;
                info.betaTargetGroupTag = btgid;
                // Stored as the strings "Y" or "N" rather than a bool.
                info.builtinApp = bBuildInAPP == true ? "Y" : "N";
                info.packageName = packagename;
                info.IsBetaVersionInstalled = true;
                info.BetaAppVersion = version;
                AppsLogger.Log("Add app information to the Dictionary.");
                BetaTestDataManager.Instance.betaAppDictionary.Add(appid, info);
            }
            //Case Built in App
            if (bBuildInAPP == true && !BetaTestDataManager.Instance.BuiltInAppDictionary.ContainsKey(appid))
            {
                AppsLogger.Log("Add built in app.");
                BetaTestDataManager.Instance.BuiltInAppDictionary.Add(appid, appid);
            }
        }

        /// <summary>
        /// Calls AppDB.GetAppListJson through reflection, so the code runs whether or not the
        /// service exposes that method; it returns the parsed JSON, or null when the method is
        /// absent, the result is empty or the call fails.
        /// </summary>
        public static LitJson.JsonData GetAppListJson(bool bBuildInAPP) {
            AppsLogger.Log("");
            try
            {
                if (IsWASMethodExist("GetAppListJson"))
                {
                    //Instance the AppDB.
                    AppDB wasAppDB = new AppDB();
                    //0.Get Method.
                    MethodInfo method = wasAppDB.GetType().GetMethod("GetAppListJson");
                    if (null != method)
                    {
                        //1.Prepare Input parameters.
                        Tizen.Applications.AppControl par = new Tizen.Applications.AppControl();
                        // The request is passed as AppControl extra data: the built-in query sends
                        // two "true" flags, and the store query sends the All feature and TizenApp
                        // view mode as their integer values in string form.
                        if (bBuildInAPP == true)
                        {
                            // The null-conditional operator skips the extras when ExtraData is
                            // null, in which case the service receives an AppControl with no
                            // filters.
                            par.ExtraData?.Add("built_in_app", "true");
                            par.ExtraData?.Add("test_app_only", "true");// 2023-05-18 Add for betauser device 
                        }
                        else
                        {
                            par.ExtraData?.Add("app_featured", ((int)APPFeature.All).ToString());
                            par.ExtraData?.Add("view_mode", ((int)APPViewMode.TizenApp).ToString());
                        }

                        object[] parameter = new object[1];
                        parameter[0] = par;
                        //2. Invoke with parameters
                        object ret = method.Invoke(wasAppDB, parameter);
                        //3. Do the result.
                        if (ret != null && (ret as string) != "null" && (ret as string) != "")
                        {
                            // Malformed text makes JsonMapper.ToObject throw, which the catch
                            // below turns into a null return.
                            return LitJson.JsonMapper.ToObject(ret.ToString());
                        }
                    }
                }
                else
                {
                    AppsLogger.Log("GetAppListJson() function is not exit, need use old API");
                }

            }
            catch (Exception e)
            {
                AppsLogger.Log("exception: " + e?.ToString());
            }
            return null;
        }

        /// <summary>
        /// Calls AppDB.SetAppChange through reflection with no arguments on a fresh AppDB; when the
        /// method is absent nothing happens and nothing is reported.
        /// </summary>
        public static void SetAppChange()
        {
            AppsLogger.Log("");
            try
            {
                if (IsWASMethodExist("SetAppChange")) {
                    AppsLogger.Log("Exist");
                    AppDB wasAppDB = new AppDB();
                    MethodInfo method = wasAppDB.GetType().GetMethod("SetAppChange");
                    if (null != method)
                    {
                        method.Invoke(wasAppDB, null);
                    }
                }
            }
            catch (Exception e) {
                AppsLogger.Log("exception : " + e.ToString());
            }
        }

        /// <summary>
        /// Calls AppManager.UninstallApp through reflection with three arguments: an AppControl
        /// carrying the id and flags, the caller's event handler, and a zero user-data pointer.
        /// </summary>
        public static void UninstallApp(string appId, bool bForceUninstall, Tizen.TV.DownloadableApplications.AppManager.InstallEventHandler UnInstallEventNotify)
        {
            try
            {
                if (IsWASMethodExist("UninstallApp"))
                {
                    AppManager wasAppManager = new AppManager();
                    MethodInfo method = wasAppManager.GetType().GetMethod("UninstallApp");
                    if (null != method)
                    {
                        //Prepare input parameter
                        Tizen.Applications.AppControl parameter = new Tizen.Applications.AppControl();
                        parameter.ExtraData?.Add("id", appId);
                        // The built-in check comes first, so an app listed in BuiltInAppDictionary
                        // gets built_in_app and never force_uninstall, even when bForceUninstall
                        // is true.
                        if (BetaTestDataManager.Instance.BuiltInAppDictionary.ContainsKey(appId))  //Beta Test App.
                        {
                            parameter.ExtraData?.Add("built_in_app", "true");
                        }
                        else if (bForceUninstall)
                        {
                            parameter.ExtraData?.Add("force_uninstall", "true");
                        }
                        object[] par = new object[3];
                        par[0] = parameter;
                        par[1] = UnInstallEventNotify;
                        par[2] = IntPtr.Zero;

                        method.Invoke(wasAppManager, par);
                        // par[0] is the AppControl request object itself, so this logs the request
                        // rather than a return value.
                        AppsLogger.Log("ret result = " + Convert.ToString(par[0]));
                    }

                }
                else  //TV
                {
                    // When the service lacks UninstallApp no uninstall is attempted and the
                    // caller's handler is never invoked; only this log line records it.
                    AppsLogger.Log("GetAppListJson() function is not exit, need use old API");
                }
            }
            catch (Exception e)
            {
                AppsLogger.Log("exception: " + e?.ToString());
            }
        }

        /// <summary>
        /// Same key mapping as GetAppList, in the service's recency order; appCount is passed
        /// through unchanged to bound the list.
        /// </summary>
        public static LitJson.JsonData GetRecentlyUsedAppList(int appCount = 30)
        {
            AppsLogger.Log("");
            LitJson.JsonData data = new LitJson.JsonData();
            data["applist"] = new LitJson.JsonData();
            data["applist"].SetJsonType(LitJson.JsonType.Array);

            try {
                List<DownloadableApp> appList = wasAppDB.GetRecentlyUsedAppList(appCount);
                if (appList != null)
                {
                    LitJson.JsonData app;
                    foreach (DownloadableApp poApp in appList)
                    {
                        app = new LitJson.JsonData();

                        app["app_id"] = poApp.StoreId;
                        app["app_title"] = poApp.Title;
                        app["app_installed_path"] = poApp.InstalledPath;
                        app["app_icon_path"] = poApp.IconPath;
                        app["app_panel_icon_path"] = poApp.AppsPanelIconPath;
                        app["app_version"] = poApp.Version;
                        app["install_date"] = poApp.InstallDate;
                        app["app_tizen_id"] = poApp.AppId;
                        app["app_package_name"] = poApp.PackageName;
                        app["app_widget_category"] = poApp.WidgetCategory;
                        app["app_runtitle"] = poApp.Runtitle;
                        app["type"] = poApp.Type;
                        app["app_firstscreen_icon_path"] = poApp.FirstscreenIconPath;
                        app["app_size"] = (int)poApp.Size;
                        app["use_count"] = (int)poApp.UseCount;
                        app["app_index"] = poApp.AppIndex;
                        DownloadableApp.AppsFeature feature = poApp.Featured;
                        app["app_featured"] = (int)(feature);
                        DownloadableApp.AppsType appType = poApp.AppType;
                        app["app_type"] = appType.ToString();
                        app["installState"] = poApp.InstallState;
                        app["is_hidden"] = poApp.IsHidden;
                        app["is_support_voice"] = poApp.IsSupportVoice;
                        app["is_support_gesture"] = poApp.IsSupportGesture;
                        app["is_network"] = poApp.IsNetwork;
                        app["is_removable"] = poApp.IsRemovable;
                        app["is_display"] = poApp.IsDisplay;
                        app["is_lock"] = poApp.IsLocked;
                        DownloadableApp.AppsPremiumGame premiumGame = poApp.IsPremiumGame;
                        app["is_premium_game"] = premiumGame.ToString();
                        app["is_need_login"] = poApp.IsNeedLogin;
                        app["is_need_update"] = poApp.IsNeedUpdate;
                        app["installed_source_type"] = poApp.InstalledSourceType;
                        app["is_updated"] = poApp.IsUpdated;
                        app["is_ticker"] = poApp.IsTicker;
                        app["is_multi_screen2"] = poApp.IsMultiScreen2;
                        app["is_multi_tasking"] = poApp.IsMultiTasking;
                        app["is_usb_app"] = poApp.IsUSBApp;
                        app["is_age_auth"] = poApp.IsAgeAuth;
                        app["app_age_limit"] = poApp.AgeLimit;
                        app["gamepad"] = poApp.Gamepad;
                        app["is_need_uninstall"] = poApp.IsNeedUninstall;

                        data["applist"].Add(app);
                    }
                }
                // Like GetAppList, this returns an object with an empty applist array when the
                // service returns null, and null only on an exception.
                return data;
            }
            catch (Exception e) {
                AppsLogger.Log("Exception = " + e.Message);
                return null;
            }
        }

        public static LitJson.JsonData GetDebugInfo()
        {
            AppsLogger.Log("");
            try {
                LitJson.JsonData data = new LitJson.JsonData();

                // A null DebugInfo produces an empty JsonData with no keys instead of null; null
                // is returned only on an exception.
                AppManager.DebugInfo debuginfo = wasAppManager.GetDebugInfo();
                if (debuginfo != null)
                {
                    data["apps_db_status"] = debuginfo.AppsDBStatus;
                    data["networks_status"] = debuginfo.NetworkStatus;
                    data["hubsite_status"] = debuginfo.HubsiteStatus;
                    data["sync_status"] = debuginfo.SyncStatus;
                    data["server_type"] = debuginfo.ServerType;
                    data["duid"] = debuginfo.Duid;
                    data["country"] = debuginfo.Country;
                    data["model_id"] = debuginfo.ModelId;
                    data["mac_addr"] = debuginfo.Mac;
                    data["firmware_version"] = debuginfo.FirmwareVer;
                    data["sef_version"] = debuginfo.SefVer;
                    data["wp_baseline"] = debuginfo.WPBaseline;
                    data["local_time"] = debuginfo.LocalTime;
                    data["product_type"] = debuginfo.ProductType;
                    data["category_type"] = debuginfo.CategoryType;
                    data["chip_info"] = debuginfo.ChipInfo;
                    data["lineup_model"] = debuginfo.Lineup;
                    data["local_set"] = debuginfo.LocalSet;
                    data["wrt_db"] = debuginfo.WebRunTimeDataBase;
                    data["webapp_launchfail"] = debuginfo.WebAppLaunchFail;

                AppsLogger.Log("ret = " + debuginfo.ToString());
                }

                return data;
            } catch (Exception e) {
                AppsLogger.Log("GetDebugInfo Exception: " + e?.ToString());
                return null;
            }
        }

        public static LitJson.JsonData GetAppRating(string appID)
        {
            AppsLogger.Log("");
            try
            {
                LitJson.JsonData data = new LitJson.JsonData();
                // Starts at 0, and the out argument overwrites it; the result always has the shape
                // {"rating": n}.
                int rate = 0;
                wasAppDB.GetAppRating(appID, out rate);
                data["rating"] = rate;
                AppsLogger.Log("ret = " + (data != null ? data.ToString() : null));
                return data;
            }
            catch (Exception e )
            {
                AppsLogger.Log("Exception = " + e.Message);
                return null;
            }
        }

        public static void SetAppRating(string appID, int rate)
        {
            try
            {
                AppsLogger.Log("appID: " + appID);
                wasAppDB.SetAppRating(appID, rate);
                AppsLogger.Log("");
            }
            catch (Exception e)
            {
                AppsLogger.Log("Exception = " + e.Message);
            }
        }

        /// <summary>
        /// Returns "used/total" in bytes for the filesystem holding /opt/usr/apps/, treating
        /// PRESERVED_SIZE of the free space as already used.
        /// </summary>
        public static string GetUsedMemoryByte()
        {
            try
            {
                DriveInfo drive = new DriveInfo("/opt/usr/apps/");
                AppsLogger.Log("drive.TotalFreeSpace : " + drive.TotalFreeSpace);
                AppsLogger.Log("drive.TotalSize : " + drive.TotalSize);
                long availableSpace = drive.TotalFreeSpace;
                // Example: total 8000000000 and free 1073741824 leave 1073741824 - 73400320 =
                // 1000341504 available, so used is 6999658496 and the result is
                // "6999658496/8000000000"; free space of 70 MiB or less makes used equal to the
                // total.
                if (availableSpace > PRESERVED_SIZE)
                {
                    availableSpace = availableSpace - PRESERVED_SIZE;
                }
                else
                {
                    availableSpace = 0;
                }
                long UsedByte = drive.TotalSize - availableSpace;
                string result = UsedByte.ToString() + "/" + drive.TotalSize.ToString();

                AppsLogger.Log("drive result : " + result);
                return result;
            }
            catch (Exception e)
            {
                AppsLogger.Log("Exception : " + e.Message);
                // The "0/0" text on failure keeps the same slash-separated format, so callers that
                // split on "/" still get two numbers.
                return "0/0";
            }
        }

        //@preload
        public static string GetInfolinkVer()
        {
            // Unlike most methods here, this one has no try/catch, so an exception from
            // SystemSettings reaches the caller.
            string infolinkVer = string.Empty;
            SystemSettings.GetValueString(SystemSettingsKey.InfoLinkVersion, out infolinkVer);
            AppsLogger.Log("infolinkVer: " + infolinkVer);
            return infolinkVer;
        }

        public static void SetAppLock(string appID, int flag)
        {
            try
            {
                AppsLogger.Log("appID:" + appID + ", flag: " + flag);
                // The int is cast to AppLock without a range check, so any integer reaches the
                // service as an AppLock value.
                wasAppDB.SetAppLock(appID,(AppLock) flag);
                AppsLogger.Log("");
            }
            catch (Exception e)
            {
                AppsLogger.Log("Exception = " + e.Message);
            }
        }

        public static string GetAppIdByRuntitle(string runtitle)
        {
            try
            {
                AppsLogger.Log("runtitle = " + runtitle);
                string storeId;
                wasAppDB.GetStoreIdByRuntitle(runtitle, out storeId);
                AppsLogger.Log("storeid = " + storeId);
                return storeId;
            }
            catch (Exception e)
            {
                AppsLogger.Log("ex:" + e.Message);
                // An exception gives an empty string; otherwise the result is whatever the out
                // argument produced, which may be null.
                return "";
            }
        }

        //@preload
        public static WASDBSyncState GetTVSyncState()
        {
            try
            {
                AppsLogger.Log("");

                WASDBSyncState syncStatus;
                wasAppDB.GetDBSyncStatus(out syncStatus);

                AppsLogger.Log("ret: " + syncStatus.ToString());
                if (syncStatus == WASDBSyncState.Complete)
                {
                    IsSkipTVSyncCheck = true;
                    AppsLogger.Log("TV Sync already complete !");
                }
                return syncStatus;
            }
            catch (Exception e)
            {
                AppsLogger.Log("Exception = " + e.Message);
                return WASDBSyncState.Unknown;
            }

        }
        //@preload
        public static LitJson.JsonData GetDeviceNeedMemory(int type)
        {
            AppsLogger.Log("");
            try
            {
                LitJson.JsonData deviceNeedMemoryAPI = null;
                int count = 0;
                List<AppManager.DeviceNeedMemory> deviceNeedMemory=null;
                // The service fills both the list and its count through ref parameters; the loop
                // below uses that count as its bound, not the list's Count.
                wasAppManager.GetDeviceNeedMemoryForOperation((AppManager.NeedMemoryType)type, ref deviceNeedMemory, ref count);
                AppsLogger.Log("wasAppManager GetDeviceNeedMemoryForOperation = " + deviceNeedMemory);
                if (deviceNeedMemory == null)
                {
                    // A null list from the service returns null, the same as the exception path.
                    return null;
                }
                LitJson.JsonData tempDeviceNeedMemoryAPI = new LitJson.JsonData();
                tempDeviceNeedMemoryAPI["devicelist"] = new LitJson.JsonData();
                tempDeviceNeedMemoryAPI["devicelist"].SetJsonType(LitJson.JsonType.Array);
                for (int i = 0; i < count; i++)
                {
                    LitJson.JsonData device = new LitJson.JsonData();
                    // The null-conditional operator stores null fields for null list entries
                    // instead of throwing.
                    device["device_path"] = deviceNeedMemory[i]?.DevicePath;
                    device["need_memory"] = deviceNeedMemory[i]?.NeedMemory;
                    tempDeviceNeedMemoryAPI["devicelist"].Add(device);
                }
                deviceNeedMemoryAPI = tempDeviceNeedMemoryAPI;
                if (deviceNeedMemoryAPI == null)
                {
                    AppsLogger.Log("get failed. ");
                }
                else
                {
                    AppsLogger.Log("ret: " + deviceNeedMemoryAPI);
                }

                return deviceNeedMemoryAPI;
            }
            catch (Exception e)
            {
                AppsLogger.Log("ex:" + e);
            }
            return null;
        }

        //@preload
        public static bool IsInstalledApp(string appID)
        {
            try
            {
                AppsLogger.Log("appID = " + appID);
                LitJson.JsonData installInfo;
                if (BetaTestDataManager.Instance.IsBuiltInApp(appID))
                {
                    installInfo = GetPackageInfo(BetaTestDataManager.Instance.GetNativeAppPackageName(appID));
                }
                else
                {
                    installInfo = GetAppInfo(appID);
                }

                AppsLogger.Log("ret = " + (installInfo != null));

                // Both lookups can return a non-null JsonData that has no keys (GetAppInfo for an
                // unknown id), and such an object is not IsObject, so it counts as not installed.
                if (installInfo == null || !installInfo.IsObject)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            catch (Exception e)
            {
                AppsLogger.Log("Exception = " + e.Message);
                return false;
            }

        }

        /// <summary>
        /// Reads the in-memory AppModel status rather than the service; only the Installing and
        /// ReInstalling states count.
        /// </summary>
        public static bool IsInstallingApp(string appID)
        {
            AppsLogger.Log("appID = " + appID);
            if (appID == null)
            {
                AppsLogger.Log("appID is null, just return");
                return false;
            }

            // No try/catch here, so any exception from GetAppModel reaches the caller.
            var installstatus = AppModelContainer.GetAppModel(appID).InstallStatus;
            AppsLogger.Log("InstallStatus = " + installstatus);
            if (installstatus == AppModel.AppInstallStatus.Status_Installing
                || installstatus == AppModel.AppInstallStatus.Status_ReInstalling)
            {
                return true;
            }
            else
            {
                return false;
            }
        }


        //@preload
        public static LitJson.JsonData GetInstallingApps()
        {
            try
            {
             AppsLogger.Log("");
                LitJson.JsonData installing_apps = new LitJson.JsonData();
                // Unlike the other list methods, the result is a bare JSON array, not an object
                // wrapped in an "applist" key.
                installing_apps.SetJsonType(LitJson.JsonType.Array);

                List<InstallingApp> list = wasAppManager.GetInstallingApps();
                if (list != null)
                {
                    foreach (InstallingApp item in list)
                    {
                        LitJson.JsonData app = new LitJson.JsonData();
                        app["app_id"] = item.Id;
                        app["app_title"] = item.Title;
                        app["is_hidden_install"] = item.IsHiddenInstall;
                        installing_apps.Add(app);
                    }
                }

                AppsLogger.Log("GetInstallingApps data :"+ installing_apps);

                return installing_apps;
            }
            catch (Exception e)
            {
                AppsLogger.Log("ex:" + e.Message);
                return null;
            }
        }

        /// <summary>
        /// This and the install, uninstall, cancel, update and monitor wrappers below forward to
        /// the shared AppManager and only log exceptions, so progress and failures reach the caller
        /// only through the event handler.
        /// </summary>
        public static void InstallApp(InstallControl installControl,AppManager.InstallEventHandler InstallEventNotify)
        {
            try
            {
                // installControl.Id is read inside the try, so a null installControl is logged
                // rather than thrown.
                AppsLogger.Log("InstallApp id = " + installControl.Id);
                wasAppManager.Install(installControl, InstallEventNotify);
            }
            catch (Exception e)
            {
                AppsLogger.Log("ex:" + e.Message);
            }
        }

        /// <summary>
        /// AppControl-based overload: it calls the service's InstallApp with a zero user-data
        /// pointer instead of Install with an InstallControl.
        /// </summary>
        public static void InstallApp(Tizen.Applications.AppControl installRequest, AppManager.InstallEventHandler InstallEventNotify)
        {
            try
            {
                AppsLogger.Log("");
                wasAppManager.InstallApp(installRequest, InstallEventNotify, IntPtr.Zero);
            }
            catch (Exception e)
            {
                AppsLogger.Log("ex:" + e.Message);
            }
        }

        public static void UninstallApp(InstallControl installControl, AppManager.InstallEventHandler InstallEventNotify)
        {
            try
            {
                AppsLogger.Log("UninstallApp id = " + installControl.Id);
                wasAppManager.Uninstall(installControl, InstallEventNotify);
            }
            catch (Exception e)
            {
                AppsLogger.Log("ex:" + e.Message);
            }
        }

        public static void CancelInstallApp(InstallControl installControl, AppManager.InstallEventHandler InstallEventNotify)
        {
            try
            {
                AppsLogger.Log("CancelInstallApp id = " + installControl.Id);
                wasAppManager.CancelDownload(installControl, InstallEventNotify);
            }
            catch (Exception e)
            {
                AppsLogger.Log("ex:" + e.Message);
            }
        }

        public static void UpdateApp(InstallControl installControl, AppManager.InstallEventHandler InstallEventNotify)
        {
            try
            {
                AppsLogger.Log("UpdateApp id = " + installControl.Id);
                wasAppManager.Update(installControl, InstallEventNotify);
            }
            catch (Exception e)
            {
                AppsLogger.Log("ex:" + e.Message);
            }
        }

        /// <summary>
        /// Registers InstallEventNotify for an existing installation; UnmonitorWebAppInstallStatus
        /// removes the registration for the same InstallControl.
        /// </summary>
        public static void MonitorWebAppInstallStatus(InstallControl installControl, AppManager.InstallEventHandler InstallEventNotify)
        {
            try
            {
                AppsLogger.Log("");
                wasAppManager.MonitorInstall(installControl, InstallEventNotify);
                AppsLogger.Log("");
            }
            catch (Exception e)
            {
                AppsLogger.Log("ex:" + e.Message);
            }
        }

        public static void UnmonitorWebAppInstallStatus(InstallControl installControl)
        {
            try
            {
                AppsLogger.Log("");
                wasAppManager.CancelMonitorInstall( installControl);
                AppsLogger.Log("");
            }
            catch (Exception e)
            {
                AppsLogger.Log("ex:" + e.Message);
            }
        }

        /// <summary>
        /// count is passed separately from storeIds and is not checked against the array length
        /// here; UserData goes to the service unchanged.
        /// </summary>
        public static void MultiUninstallApps(string[] storeIds, int count, AppManager.InstallEventHandler InstallEventNotify, IntPtr UserData)
        {
            try
            {
                AppsLogger.Log("");
                wasAppManager.MultiUninstall(storeIds, count, InstallEventNotify, UserData);
                AppsLogger.Log("");
            }
            catch (Exception e)
            {
                AppsLogger.Log("ex:" + e.Message);
            }
        }

        /// <summary>
        /// Cancels a batch started by MultiUninstallApps; the user-data pointer is always zero
        /// here.
        /// </summary>
        public static void CancelMultiUninstallApps(AppManager.InstallEventHandler InstallEventNotify)
        {
            try
            {
                AppsLogger.Log("");
                wasAppManager.CancelMultiUninstall(InstallEventNotify, IntPtr.Zero);
                AppsLogger.Log("");
            }
            catch (Exception e)
            {
                AppsLogger.Log("ex:" + e.Message);
            }
        }

        /// <summary>
        /// Expects a LitJson object shaped like {"rsp":{"return":"&lt;app id&gt;"}}; for example
        /// "abc" marks model "abc" as Installed with progress -1; any other object type is ignored.
        /// </summary>
        public static void OnAppInstall(object obj)
        {
            AppsLogger.Log("obj = " + (obj != null ? obj.ToString() : null));
            LitJson.JsonData packagerData = obj as LitJson.JsonData;
            if (packagerData != null && packagerData["rsp"] != null)
            {
                // There is no try/catch here, so an "rsp" object that lacks "return" makes the
                // indexer throw to the caller.
                string AppID = packagerData["rsp"]["return"].ToString();
                AppsLogger.Log("appID = " + AppID);
                AppModel trg = AppModelContainer.GetAppModel(AppID);
                // A progress of -1 is written together with the final status on both install and
                // uninstall completion.
                trg.InstallProgress = -1;
                trg.InstallStatus = AppModel.AppInstallStatus.Status_Installed;
            }
        }
        /// <summary>
        /// Mirror of OnAppInstall that resets the model to Status_None instead of Installed.
        /// </summary>
        public static void OnAppUninstall(object obj)
        {
            AppsLogger.Log("obj = " + (obj != null ? obj.ToString() : null));
            LitJson.JsonData packagerData = obj as LitJson.JsonData;
            if (packagerData != null && packagerData["rsp"] != null)
            {
                string AppID = packagerData["rsp"]["return"].ToString();
                AppsLogger.Log("appID = " + AppID);
                AppModel trg = AppModelContainer.GetAppModel(AppID);
                trg.InstallProgress = -1;
                trg.InstallStatus = AppModel.AppInstallStatus.Status_None;
            }
        }

        /// <summary>
        /// Checks only for a null result, which GetAppInfo returns when it catches an exception.
        /// </summary>
        public static bool IsNormalAppExist(string appID)
        {
            AppsLogger.Log("appID = " + appID);
            LitJson.JsonData installInfo = GetAppInfo(appID);
            AppsLogger.Log("ret = " + (installInfo != null));
            if (installInfo == null)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        //check whether the WAS support the Method.
        public static bool IsWASMethodExist(string methodName)
        {
            AppsLogger.Log("methodName = " + methodName);
            bool isSupport = false;
            try
            {
                //Check the method exist or not.
                Type type = null;
                switch (methodName)
                {
                    case "GetAppListJson":
                    case "SetAppChange":
                        type = typeof(AppDB);
                        break;
                    case "UninstallApp":
                        type = typeof(AppManager);
                        break;
                }
                if (null != type)
                {
                    MethodInfo[] methodArray = type.GetMethods();
                    foreach (MethodInfo m in methodArray)
                    {
                        // Substring match: any public method whose name contains methodName
                        // counts, so callers still do an exact GetMethod and check the result for
                        // null.
                        if (m.Name.IndexOf(methodName) != -1)
                        {
                            isSupport = true;
                            break;
                        }
                    }

                }

            }
            catch (Exception e)
            {
                AppsLogger.Log("exception: " + e?.ToString());
            }
            AppsLogger.Log("isSupport = " + isSupport);
            return isSupport;
        }

        //@preloadl
        public static void LaunchAppWithAUL( string packageName)
        {
            Tizen.Applications.AppControl launchRequest = new Tizen.Applications.AppControl();
            launchRequest.ApplicationId = packageName;
            AppsLogger.Log("launchRequest.ExtraData =" + launchRequest.ExtraData);

            // The extras are added only when ExtraData exists; without them the request still goes
            // out with just the application id.
            if (launchRequest.ExtraData != null)
            {
                launchRequest.ExtraData.Add("CallerId", "com.quavilor.tv.store");
                launchRequest.ExtraData.Add("__K_EX_ENABLE_HOME_RETURN", "true");
            }

            try
            {
                Tizen.Applications.AppControl.SendLaunchRequest(launchRequest);
            }
            catch(Exception e)
            {
                AppsLogger.Log("exception :" + e.ToString());
            }
        }

        /// <summary>
        /// Compares the stored installed_source_type as text, so the method returns true only when
        /// that value's ToString is exactly "3"; an app with no record is reported as false.
        /// </summary>
        public static bool IsAppInsatalledFromUsb(string appId)
        {
            LitJson.JsonData installInfo = GetAppInfo(appId);
            if (installInfo != null)
            {
                string installSouceType = installInfo["installed_source_type"]?.ToString();
                AppsLogger.Log("installedSouceType :" + installSouceType);
                if (installSouceType?.Equals("3") == true)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
