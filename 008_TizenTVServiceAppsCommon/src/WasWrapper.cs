/*
 * Wraps the platform DownloadableApplications service for the store. App records from AppDB are
 * copied into LitJson objects under fixed snake_case keys, and install, uninstall, cancel and
 * monitor requests go to AppManager with the caller's event handler. GetAppListJson, the
 * AppControl form of UninstallApp, and SetAppChange are bound by reflection, and only after
 * IsWASMethodExist finds the name on the platform type. HandleAppListData converts the platform
 * JSON list into the store shape and records CB or OB tagged apps in BetaTestDataManager. Those
 * records later steer UninstallApp and IsInstalledApp. Shared static state is the AppDB and
 * AppManager instances, IsSkipTVSyncCheck and EManualId.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using LitJson;
using Tizen.Applications;
using Tizen.TV.DownloadableApplications;
using Tizen.TV.System.Information;
using System.Diagnostics;

namespace Tizen.TV.Service.AppsCommon 
{
    // The platform's Tizen.TV.DownloadableApplications, not the store's Tizen.TV.Service.DownloadableApplications.
    using DownloadableApplications = Tizen.TV.DownloadableApplications;


	public class WasWrapper
	{
 
        /// <summary>
        /// Set to true by GetTVSyncState once the platform reports WASDBSyncState.DONE. Nothing in
        /// this class sets it back to false, so after one DONE result it stays true for the life of
        /// the process.
        /// </summary>
        public static bool IsSkipTVSyncCheck = false;
		/// <summary>
		/// Shared AppDB instance for the direct calls. The reflection-based calls in GetAppListJson
		/// and SetAppChange create a fresh AppDB of their own instead of using this one.
		/// </summary>
		private static DownloadableApplications.AppDB wasAppDB = new DownloadableApplications.AppDB();
		private static DownloadableApplications.AppLaunch wasAppLaunch = new DownloadableApplications.AppLaunch();
		/// <summary>
		/// Shared AppManager for Install, Uninstall, CancelDownload, monitoring and debug info. The
		/// AppControl form of UninstallApp builds a separate AppManager for its reflection call.
		/// </summary>
		private static DownloadableApplications.AppManager wasAppManager = new DownloadableApplications.AppManager();
        private static long PRESERVED_SIZE = 73400320L; // 70 * 1024 * 1024

        /// <summary>
        /// Holds the e-manual store id once GetEmanualId has run. It is null until then, and a
        /// failing call only logs.
        /// </summary>
        public static string EManualId = null;

		/// <summary>
		/// Runs the sync-state query once so IsSkipTVSyncCheck is already set before callers read
		/// it. The returned state itself is discarded.
		/// </summary>
		public static void Init()
		{
			AppsCommonLogger.Debug("");
			GetTVSyncState();
		}

        public static void GetEmanualId()
        {
            AppsCommonLogger.Debug("");
            try
            {
                // The out argument writes straight into the static field, so every reader sees the
                // latest value without a return path.
                wasAppDB.GetEmanualId(out EManualId);
                AppsCommonLogger.Debug("EManualId : " + EManualId);
            }
            catch (Exception e)
            {
                AppsCommonLogger.Debug("Exception = " + e.Message);
            }
        }

        /// <summary>
        /// Counts the apps AppDB lists for the given feature and view mode. A null list or any
        /// exception yields 0, so a return of 0 covers both an empty store and a failed query.
        /// </summary>
        public static int GetAppCount(DownloadableApplications.APPFeature feature = DownloadableApplications.APPFeature.DOWNLOADABLE_APP, DownloadableApplications.APPViewMode viewMode = DownloadableApplications.APPViewMode.VIEW_FEATURED)
		{
			AppsCommonLogger.Debug("");
			int count = 0;
            try
            {
                List<DownloadableApp> ret = wasAppDB.GetAppList(feature, viewMode);
                if (ret != null)
                {
                    count = ret.Count;
                }
            }
            catch (global::System.Exception e)
            {
                AppsCommonLogger.Error("Exception = " + e.Message);
            }

			AppsCommonLogger.Debug("GetAppCount count = " + count.ToString());
			return count;
		}

        /// <summary>
        /// Copies one AppDB record into a flat JSON object under the same keys GetAppList and
        /// GetRecentlyUsedAppList use. There are three outcomes: a filled object; an empty, untyped
        /// JsonData when AppDB returns no record for appID; and null when anything throws.
        /// IsInstalledApp and IsNormalAppExist rely on this split and treat only an object as
        /// installed.
        /// </summary>
        public static JsonData GetAppInfo(string appID)
		{
			AppsCommonLogger.Debug("appID: " + appID);
			try
			{
				JsonData ret = new JsonData();
                DownloadableApp app = wasAppDB.GetDownloadableApp(appID);
				if (app != null)
				{
					ret["app_id"] = app.StoreId;
					ret["app_title"] = app.Title;
					ret["app_installed_path"] = app.InstalledPath;
					ret["app_icon_path"] = app.IconPath;
					ret["app_panel_icon_path"] = app.AppsPanelIconPath;
					ret["app_version"] = app.Version;
					ret["install_date"] = app.InstallDate;
					ret["app_tizen_id"] = app.AppId;
					ret["app_package_name"] = app.PackageName;
					ret["app_widget_category"] = app.WidgetCategory;
					ret["app_runtitle"] = app.Runtitle;
					ret["type"] = app.Type;
					ret["app_firstscreen_icon_path"] = app.FirstscreenIconPath;
					// Size and UseCount are stored as int. The enums go in either as their int
					// value (Featured) or as their ToString name (AppType, IsPremiumGame), so
					// consumers must read each key in the matching form.
					ret["app_size"] = (int)app.Size;
					ret["use_count"] = (int)app.UseCount;
					ret["app_index"] = app.AppIndex;
                    DownloadableApp.AppsFeature featured = app.Featured;
					ret["app_featured"] = (int)featured;
                    DownloadableApp.AppsType appType = app.AppType;
					ret["app_type"] = appType.ToString();
					ret["installState"] = app.InstallState;
					ret["is_hidden"] = app.IsHidden;
					ret["is_support_voice"] = app.IsSupportVoice;
					ret["is_support_gesture"] = app.IsSupportGesture;
					ret["is_network"] = app.IsNetwork;
					ret["is_removable"] = app.IsRemovable;
					ret["is_display"] = app.IsDisplay;
					ret["is_lock"] = app.IsLocked;
                    DownloadableApp.AppsPremiumGame premiumGame = app.IsPremiumGame;
					ret["is_premium_game"] = premiumGame.ToString();
					ret["is_need_login"] = app.IsNeedLogin;
					ret["is_need_update"] = app.IsNeedUpdate;
					ret["installed_source_type"] = app.InstalledSourceType;
					ret["is_updated"] = app.IsUpdated;
					ret["is_ticker"] = app.IsTicker;
					ret["is_multi_screen2"] = app.IsMultiScreen2;
					ret["is_multi_tasking"] = app.IsMultiTasking;
					ret["is_usb_app"] = app.IsUSBApp;
					ret["is_age_auth"] = app.IsAgeAuth;
					ret["app_age_limit"] = app.AgeLimit;
					ret["gamepad"] = app.Gamepad;
					ret["is_need_uninstall"] = app.IsNeedUninstall;
					// Routed through PrintfWholeStr so the whole serialized record appears in the
					// log across several 800-character lines.
					PrintfWholeStr("GetAppInfo = ", ret != null ? ret.ToString() : null);
				}

				return ret;
			}
			catch (Exception e)
			{
				AppsCommonLogger.Error("GetAppInfo Exception: " + e.ToString());
			}

			return null;
		}

        /// <summary>
        /// Builds {"applist": [...]} from AppDB, one object per app with the same keys as
        /// GetAppInfo. The applist member is typed as an array up front, so a null list from AppDB
        /// still gives an empty array. An exception gives null instead.
        /// </summary>
        public static JsonData GetAppList(DownloadableApplications.APPFeature feature = DownloadableApplications.APPFeature.DOWNLOADABLE_APP, DownloadableApplications.APPViewMode viewMode = DownloadableApplications.APPViewMode.VIEW_FEATURED)
		{
			JsonData appListRet = new JsonData();
			appListRet["applist"] = new JsonData();
			appListRet["applist"].SetJsonType(JsonType.Array);

            try
            {
                List<DownloadableApp> ret = wasAppDB.GetAppList(feature, viewMode);

                if (ret != null)
                {
                    foreach (DownloadableApp app in ret)
                    {
						JsonData appInfo = new JsonData();
						appInfo["app_id"] = app.StoreId;
						appInfo["app_title"] = app.Title;
						appInfo["app_installed_path"] = app.InstalledPath;
						appInfo["app_icon_path"] = app.IconPath;
						appInfo["app_panel_icon_path"] = app.AppsPanelIconPath;
						appInfo["app_version"] = app.Version;
						appInfo["install_date"] = app.InstallDate;
						appInfo["app_tizen_id"] = app.AppId;
						appInfo["app_package_name"] = app.PackageName;
						appInfo["app_widget_category"] = app.WidgetCategory;
						appInfo["app_runtitle"] = app.Runtitle;
						appInfo["type"] = app.Type;
						appInfo["app_firstscreen_icon_path"] = app.FirstscreenIconPath;
						appInfo["app_size"] = (int)app.Size;
						appInfo["use_count"] = (int)app.UseCount;
						appInfo["app_index"] = app.AppIndex;
                        DownloadableApp.AppsFeature featured = app.Featured;
						appInfo["app_featured"] = (int)featured;
                        DownloadableApp.AppsType appType = app.AppType;
						appInfo["app_type"] = appType.ToString();
						appInfo["installState"] = app.InstallState;
						appInfo["is_hidden"] = app.IsHidden;
						appInfo["is_support_voice"] = app.IsSupportVoice;
						appInfo["is_support_gesture"] = app.IsSupportGesture;
						appInfo["is_network"] = app.IsNetwork;
						appInfo["is_removable"] = app.IsRemovable;
						appInfo["is_display"] = app.IsDisplay;
						appInfo["is_lock"] = app.IsLocked;
                        DownloadableApp.AppsPremiumGame premiumGame = app.IsPremiumGame;
						appInfo["is_premium_game"] = premiumGame.ToString();
						appInfo["is_need_login"] = app.IsNeedLogin;
						appInfo["is_need_update"] = app.IsNeedUpdate;
						appInfo["installed_source_type"] = app.InstalledSourceType;
						appInfo["is_updated"] = app.IsUpdated;
						appInfo["is_ticker"] = app.IsTicker;
						appInfo["is_multi_screen2"] = app.IsMultiScreen2;
						appInfo["is_multi_tasking"] = app.IsMultiTasking;
						appInfo["is_usb_app"] = app.IsUSBApp;
						appInfo["is_age_auth"] = app.IsAgeAuth;
						appInfo["app_age_limit"] = app.AgeLimit;
						appInfo["gamepad"] = app.Gamepad;
						appInfo["is_need_uninstall"] = app.IsNeedUninstall;
						appInfo["app_widget_category"] = app.WidgetCategory;
						appListRet["applist"].Add(appInfo);
                    }
                }

				AppsCommonLogger.Debug("WasWrapper.GetAppList, data : " + (appListRet != null ? appListRet.ToString() : null));
				return appListRet;
            }
            catch (global::System.Exception e)
            {
                AppsCommonLogger.Error("GetAppList exception : " + e.ToString());
            }

			return null;
		}

        /// <summary>
        /// Builds an app-shaped JSON object for a natively installed package. The same string is
        /// used as the application id for ApplicationManager and as the package id for
        /// PackageManager. Only a few fields come from the Package: title and tizen id reuse the
        /// package Id, and the remaining keys are fixed values. Returns null when the application
        /// is not installed, when the package lookup gives null, or when a call throws.
        /// </summary>
        public static JsonData GetPackageInfo(string packageId)
        {
            AppsCommonLogger.Debug("packageId = " + packageId);
            try
            {
                ApplicationInfo appInfo = ApplicationManager.GetInstalledApplication(packageId);
                if (appInfo != null)
                {
                    Package assPkgInfo = PackageManager.GetPackage(packageId);
                    AppsCommonLogger.Debug("appPkgInfo : " + (assPkgInfo != null ? assPkgInfo.ToString() : null));
                    JsonData pkgInfo = new JsonData();
                    if (assPkgInfo != null)
                    {
                        pkgInfo["app_id"] = assPkgInfo.Id;
                        pkgInfo["iconPath"] = assPkgInfo.IconPath;
                        pkgInfo["InstalledTime"] = assPkgInfo.InstalledTime;
                        pkgInfo["IsPreloaded"] = assPkgInfo.IsPreloaded;
                        pkgInfo["IsRemovable"] = assPkgInfo.IsRemovable;
                        pkgInfo["Version"] = assPkgInfo.Version;
                        pkgInfo["app_title"] = assPkgInfo.Id;
                        pkgInfo["app_featured"] = 1;
                        pkgInfo["app_installed_path"] = assPkgInfo.RootPath;
                        // app_size is the string "1" here, whereas GetAppInfo stores an int under
                        // the same key.
                        pkgInfo["app_size"] = "1";
                        pkgInfo["app_tizen_id"] = assPkgInfo.Id;
                        pkgInfo["is_lock"] = false;
                        pkgInfo["is_multi_screen2"] = false;
                        pkgInfo["is_need_update"] = false;
                        pkgInfo["is_removable"] = true;
                        pkgInfo["is_hidden"] = false;
                        pkgInfo["installed_source_type"] = 0;
                        AppsCommonLogger.Debug("pkgInfo : " + (pkgInfo != null ? pkgInfo.ToString() : null));
                        return pkgInfo;
                    }
                }
                else
                {
                    AppsCommonLogger.Debug(packageId + " is not installed");
                }
            }
            catch (global::System.Exception e)
            {
                AppsCommonLogger.Error("GetAppInfo Exception: " + e.ToString());
            }

            return null;
        }

        /// <summary>
        /// Merges two JSON lists from GetAppListJson into one applist. The regular list comes
        /// first, and every entry is kept. The built-in test-app list follows, and only its CB or
        /// OB tagged entries are kept. Both passes also register tagged apps with
        /// BetaTestDataManager. The method never returns null: after a failure the caller gets
        /// whatever entries were appended before it, possibly an empty array.
        /// </summary>
        public static JsonData GetAppListWithBetaTestApp()
        {
            JsonData appListRet = new JsonData();
            appListRet["applist"] = new JsonData();
            appListRet["applist"].SetJsonType(JsonType.Array);
            try
            {
                AppsCommonLogger.Debug("Prepare WasAppList");
                JsonData tmpList = GetAppListJson(false);
                if (tmpList != null && tmpList["app_list"] != null)
                {
                    // HandleAppListData appends into the object it is given and returns that same
                    // object, so the second pass continues on the same instance.
                    appListRet = HandleAppListData(appListRet, tmpList["app_list"], false);
                }
                AppsCommonLogger.Debug("Prepare BuiltInAppList");
                JsonData tmpList2 = GetAppListJson(true);
                if (tmpList2 != null && tmpList2["app_list"] != null)
                {
                    appListRet = HandleAppListData(appListRet, tmpList2["app_list"], true);
                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("GetAppListWithBetaTestApp exception : " + e.Message);
            }
            AppsCommonLogger.Debug("FinalAppList Count = " + appListRet["applist"]?.Count);
            PrintfWholeStr("GetAppListWithBetaTestApp = ", appListRet != null ? appListRet.ToString() : null);

            return appListRet;
        }

        /// <summary>
        /// Runs only the built-in pass of GetAppListWithBetaTestApp. The list it builds is logged
        /// and then dropped. Its lasting effect is the BetaTestDataManager updates made through
        /// AddBetaTestAppInfo: package names and BuiltInAppDictionary entries for built-in test
        /// apps.
        /// </summary>
        public static void GetPackageNameFromWas()
        {

            try
            {
                JsonData appListRet = new JsonData();
                appListRet["applist"] = new JsonData();
                appListRet["applist"].SetJsonType(JsonType.Array);
                AppsCommonLogger.Debug("Prepare BuiltInAppList");
                JsonData tmpList2 = GetAppListJson(true);
                if (tmpList2 != null && tmpList2["app_list"] != null)
                {
                    appListRet = HandleAppListData(appListRet, tmpList2["app_list"], true);
                }

                AppsCommonLogger.Debug("FinalAppList Count = " + appListRet["applist"]?.Count);
                PrintfWholeStr("GetAppListWithBetaTestApp = ", appListRet != null ? appListRet.ToString() : null);
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("GetAppListWithBetaTestApp exception : " + e.Message);
            }
        }

        /// <summary>
        /// Renames keys from the platform JSON list into the store shape (title to app_title,
        /// tizen_id to app_tizen_id, category to app_widget_category, and so on). Results are
        /// appended to finalAppList["applist"], which must already be an array. For a regular list
        /// every entry is appended. For a built-in list an entry is appended only when
        /// target_group_tag is non-empty and target_group_type is CB or OB.
        /// </summary>
        private static JsonData HandleAppListData(JsonData finalAppList, JsonData tmpAppList, bool bBuildInAPP)
		{
			try
			{
				AppsCommonLogger.Debug("bBuildInAPP = " + bBuildInAPP.ToString());
				if (tmpAppList == null)
				{
					AppsCommonLogger.Debug("tmpAppList is null");
				}

				if (tmpAppList?.Count == 0)
				{
					AppsCommonLogger.Debug("app_list is 0");
				}

				// A null or empty list appends nothing and returns finalAppList as it came in.
				if (tmpAppList != null)
				{
					foreach (JsonData info in tmpAppList)
					{
						JsonData appInfo = new JsonData();
						appInfo["app_id"] = info["app_id"];
						appInfo["app_title"] = info["title"];
						appInfo["app_version"] = info["version"];
						appInfo["app_icon_path"] = info["icon_path"];
						appInfo["app_category"] = info["app_category"];
						appInfo["app_installed_path"] = info["installed_path"];
						appInfo["installState"] = info["installState"];
						appInfo["install_date"] = info["install_date"];
						appInfo["app_tizen_id"] = info["tizen_id"];
						appInfo["app_package_name"] = info["package_name"];
						appInfo["app_runtitle"] = info["runtitle"];
						appInfo["type"] = info["type"];
						appInfo["app_type"] = info["app_type"];
						appInfo["launch_type"] = info["launch_type"];
						appInfo["launch_user_data"] = info["launch_user_data"];
						appInfo["app_size"] = info["size"];
						appInfo["use_count"] = info["use_count"];
						appInfo["app_index"] = info["index"];
						appInfo["app_featured"] = info["featured"];
						appInfo["gamepad"] = info["gamepad"];
						appInfo["is_hidden"] = info["is_hidden"];
						appInfo["is_support_voice"] = info["is_support_voice"];
						appInfo["is_support_gesture"] = info["is_support_gesture"];
						appInfo["is_network"] = info["is_network"];
						appInfo["is_removable"] = info["is_removable"];
						appInfo["is_display"] = info["is_display"];
						appInfo["is_lock"] = info["is_lock"];
						appInfo["is_need_login"] = info["is_need_login"];
						appInfo["is_need_update"] = info["is_need_update"];
						appInfo["is_updated"] = info["is_updated"];
						appInfo["is_ticker"] = info["is_ticker"];
						appInfo["is_multi_screen2"] = info["is_multi_screen2"];
						appInfo["is_multi_tasking"] = info["is_multi_tasking"];
						appInfo["is_usb_app"] = info["is_usb_app"];
						appInfo["is_age_auth"] = info["is_age_auth"];
						appInfo["app_age_limit"] = info["app_age_limit"];
						appInfo["is_need_uninstall"] = info["is_need_uninstall"];
						appInfo["is_force_launch_support"] = info["is_force_launch_support"];
						appInfo["is_websdi_support"] = info["is_websdi_support"];
						appInfo["app_widget_category"] = info["category"];
                        appInfo["content_id"] = info["content_id"];
                        appInfo["target_group_tag"] = info["target_group_tag"];
                        appInfo["target_group_type"] = info["target_group_type"];
						
                        // The LitJson string indexer throws for a missing key, and ToString on a
                        // null value throws too. Either way the catch below ends the whole loop,
                        // and the entries appended before it stay in the list.
                        string base_group_tag = info["target_group_tag"].ToString();
                        string target_group_type = info["target_group_type"].ToString();
                        if (bBuildInAPP == false)
                        {
                            finalAppList["applist"].Add(appInfo);
                        }
                        else if (bBuildInAPP == true && !string.IsNullOrEmpty(base_group_tag) && (target_group_type == "CB" || target_group_type == "OB"))
                        {
                            AppsCommonLogger.Debug("add app " + info["app_id"].ToString()); 
                            finalAppList["applist"].Add(appInfo);
                        }

                        // This test does not depend on bBuildInAPP, so in a regular list a tagged
                        // CB or OB app is both listed and registered as a beta app.
                        if (!string.IsNullOrEmpty(base_group_tag) && (target_group_type == "CB" || target_group_type == "OB"))
                        {
                            AppsCommonLogger.Debug("target_group_type = " + target_group_type);
                            AppsCommonLogger.Debug("target_group_tag = " + base_group_tag);
                            // package_name and version are also read with ToString, so every
                            // tagged entry must carry both.
                            AddBetaTestAppInfo(info["app_id"].ToString(), base_group_tag, bBuildInAPP, info["package_name"].ToString(), info["version"].ToString());
						}
					}
				}

				AppsCommonLogger.Debug("finalAppList Count = " + finalAppList["applist"].Count);
			}
			catch (global::System.Exception e)
			{
				AppsCommonLogger.Error("Exception = " + e.Message);
			}

			return finalAppList;
		}

        /// <summary>
        /// Keeps one BetaTestAppInfo per appid in betaAppDictionary. A new appid gets a fresh
        /// record with builtinApp "Y" or "N" and the given version. An existing record is left
        /// untouched for regular apps. For built-in apps with a non-empty tag, its package name,
        /// tag and installed flag are refreshed and builtinApp becomes "Y", but BetaAppVersion
        /// keeps its earlier value. Because GetAppListWithBetaTestApp runs the regular pass first,
        /// an app found in both lists ends with the regular version and the built-in package name.
        /// </summary>
        private static void AddBetaTestAppInfo(string appid, string btgid, bool bBuildInAPP, string packagename, string version)
		{
			AppsCommonLogger.Debug("AddBetaTestAppInfo appid = " + appid + ", btgid = " + btgid + ", bBuildInAPP = "+ bBuildInAPP.ToString() + ", packagename = "+ packagename);

            if (BetaTestDataManager.Instance.betaAppDictionary.ContainsKey(appid))
            {
                AppsCommonLogger.Debug("Already contain betaApp information.");
                if (bBuildInAPP == true && !string.IsNullOrEmpty(btgid))
                {
                    AppsCommonLogger.Debug("Update packagename for Built-in app. , NormalAppSupported = " + BetaTestDataManager.Instance.betaAppDictionary[appid].NormalAppSupported.ToString());
                    BetaTestDataManager.Instance.betaAppDictionary[appid].packageName = packagename;
                    BetaTestDataManager.Instance.betaAppDictionary[appid].builtinApp = "Y";
                    BetaTestDataManager.Instance.betaAppDictionary[appid].betaTargetGroupTag = btgid;
                    BetaTestDataManager.Instance.betaAppDictionary[appid].IsBetaVersionInstalled = true;
                }
            }
            else
            {
                BetaTestAppInfo appinfo = new BetaTestAppInfo();
                appinfo.appid = appid;
                appinfo.betaTargetGroupTag = btgid;
                appinfo.builtinApp = bBuildInAPP ? "Y" : "N";
                appinfo.packageName = packagename;
                appinfo.IsBetaVersionInstalled = true;
                appinfo.BetaAppVersion = version;

                AppsCommonLogger.Debug("Add app information to the Dictionary.");
                BetaTestDataManager.Instance.betaAppDictionary.Add(appid, appinfo);
            }

            // BuiltInAppDictionary maps each appid to itself and serves as a set. The ContainsKey
            // check stops Dictionary.Add from throwing when the same app is seen on a later load.
            if (bBuildInAPP == true && !BetaTestDataManager.Instance.BuiltInAppDictionary.ContainsKey(appid))
            {
                AppsCommonLogger.Debug("Add built in app.");
                BetaTestDataManager.Instance.BuiltInAppDictionary.Add(appid, appid);
            }
		}

        /// <summary>
        /// Calls AppDB.GetAppListJson through reflection, passing an AppControl whose extra data
        /// selects the list. For the built-in test list it sets built_in_app and test_app_only;
        /// otherwise it sends the DOWNLOADABLE_APP feature and the VIEW_FEATURED mode as int
        /// strings. The answer is JSON text parsed with JsonMapper.ToObject, and callers read its
        /// app_list member. A missing method, a null, "null" or empty answer, or any exception
        /// gives null.
        /// </summary>
        public static JsonData GetAppListJson(bool bBuildInAPP)
		{
			AppsCommonLogger.Debug("");
			try
			{
				if (IsWASMethodExist("GetAppListJson"))
				{
					DownloadableApplications.AppDB wasApp = new DownloadableApplications.AppDB();
					// GetMethod matches the exact name, while IsWASMethodExist matches a
					// substring, so this can still be null; the check below covers that case.
					MethodInfo method = wasApp.GetType().GetMethod("GetAppListJson");
					if (null != method)
					{
						AppControl req = new AppControl();
					    if (bBuildInAPP)
						{
							// The ?. operator means no keys are added when ExtraData is null, and
							// the request then goes out without these entries.
							req.ExtraData?.Add("built_in_app", "true");
							req.ExtraData?.Add("test_app_only", "true");
						}
						else
						{
							req.ExtraData?.Add("app_featured", ((int)DownloadableApplications.APPFeature.DOWNLOADABLE_APP).ToString());
							req.ExtraData?.Add("view_mode", ((int)DownloadableApplications.APPViewMode.VIEW_FEATURED).ToString());
						}

						object[] parameters = { req };
						object ret = method.Invoke(wasApp, parameters);
                        // `as string` gives null for a non-string result, so only string answers
                        // equal to "null" or empty are rejected here. Any other object is parsed
                        // from its ToString.
                        if (ret != null && ret as string != "null" && ret as string != "")
						{
							return JsonMapper.ToObject(ret.ToString());
						}
					}
				}
				else
				{
					AppsCommonLogger.Error("GetAppListJson() function is not exit, need use old API");
				}
			}
			catch(Exception e)
			{
				AppsCommonLogger.Debug("exception: " + e.ToString());
			}

			return null;
		}

        /// <summary>
        /// Uninstalls by store id through AppManager.UninstallApp, found by reflection. It passes
        /// the request, the caller's handler and IntPtr.Zero. If the argument array does not fit
        /// the platform signature, Invoke throws and the catch only logs. Progress and outcome
        /// arrive through UnInstallEventNotify, not through a return value.
        /// </summary>
        public static void UninstallApp(string appId, bool bForceUninstall, DownloadableApplications.AppManager.InstallEventHandler UnInstallEventNotify)
		{
			try
			{
                if (IsWASMethodExist("UninstallApp"))
                {
                    DownloadableApplications.AppManager appmanager = new DownloadableApplications.AppManager();
                    MethodInfo method = appmanager.GetType().GetMethod("UninstallApp");
                    if (null != method)
				    {
					    AppControl req = new AppControl();
					    req.ExtraData?.Add("id", appId);
					    // An app found in BuiltInAppDictionary is sent with built_in_app and never
					    // with force_uninstall, even when bForceUninstall is true. The outcome
					    // therefore depends on which apps earlier list loads have registered.
					    if (BetaTestDataManager.Instance.BuiltInAppDictionary.ContainsKey(appId))
					    {
						    req.ExtraData?.Add("built_in_app", "true");
					    }
					    else if (bForceUninstall == true)
					    {
						    req.ExtraData?.Add("force_uninstall", "true");
					    }

					    object[] parameters = { req, UnInstallEventNotify, IntPtr.Zero };
					    method.Invoke(appmanager, parameters);
					    // parameters[0] is the AppControl itself, so this logs the request object,
					    // not a result from the platform.
					    AppsCommonLogger.Debug("ret result = " + Convert.ToString(parameters[0]));
				    }
                }
                else
                {
                    AppsCommonLogger.Error("GetAppListJson() function is not exit, need use old API");
                }
			}
			catch(Exception e)
			{
				AppsCommonLogger.Error("exception: " + e.ToString());
			}
		}

        /// <summary>
        /// Uninstalls through the typed Uninstall call on the shared AppManager. Exceptions are
        /// logged at debug level and not rethrown, so this method itself gives the caller no
        /// failure signal.
        /// </summary>
        public static void UninstallApp(DownloadableApplications.InstallControl installControl, DownloadableApplications.AppManager.InstallEventHandler InstallEventNotify)
		{
			try
			{
                AppsCommonLogger.Debug("UninstallApp id = " + installControl.Id);
                wasAppManager.Uninstall(installControl, InstallEventNotify);
			}
			catch(Exception e)
			{
				AppsCommonLogger.Debug("ex:" + e.Message);
			}
		}

        /// <summary>
        /// Same per-app keys as GetAppList, wrapped in an applist array. appCount (default 30) is
        /// passed straight to AppDB.GetRecentlyUsedAppList. A null list gives an empty array and an
        /// exception gives null.
        /// </summary>
        public static JsonData GetRecentlyUsedAppList(int appCount = 30)
		{
			AppsCommonLogger.Debug("");
			JsonData ret = new JsonData();
			ret["applist"] = new JsonData();
			ret["applist"].SetJsonType(JsonType.Array);

            try
            {
                List<DownloadableApp> list = wasAppDB.GetRecentlyUsedAppList(appCount);
                if (list != null)
                {
                    foreach (DownloadableApp app in list)
                    {
                        JsonData appInfo = new JsonData();
						appInfo["app_id"] = app.StoreId;
						appInfo["app_title"] = app.Title;
						appInfo["app_installed_path"] = app.InstalledPath;
						appInfo["app_icon_path"] = app.IconPath;
						appInfo["app_panel_icon_path"] = app.AppsPanelIconPath;
						appInfo["app_version"] = app.Version;
						appInfo["install_date"] = app.InstallDate;
						appInfo["app_tizen_id"] = app.AppId;
						appInfo["app_package_name"] = app.PackageName;
						appInfo["app_widget_category"] = app.WidgetCategory;
						appInfo["app_runtitle"] = app.Runtitle;
						appInfo["type"] = app.Type;
						appInfo["app_firstscreen_icon_path"] = app.FirstscreenIconPath;
						appInfo["app_size"] = (int)app.Size;
						appInfo["use_count"] = (int)app.UseCount;
						appInfo["app_index"] = app.AppIndex;
                        DownloadableApp.AppsFeature featured = app.Featured;
						appInfo["app_featured"] = (int)featured;
                        DownloadableApp.AppsType appType = app.AppType;
						appInfo["app_type"] = appType.ToString();
						appInfo["installState"] = app.InstallState;
						appInfo["is_hidden"] = app.IsHidden;
						appInfo["is_support_voice"] = app.IsSupportVoice;
						appInfo["is_support_gesture"] = app.IsSupportGesture;
						appInfo["is_network"] = app.IsNetwork;
						appInfo["is_removable"] = app.IsRemovable;
						appInfo["is_display"] = app.IsDisplay;
						appInfo["is_lock"] = app.IsLocked;
                        DownloadableApp.AppsPremiumGame premiumGame = app.IsPremiumGame;
						appInfo["is_premium_game"] = premiumGame.ToString();
						appInfo["is_need_login"] = app.IsNeedLogin;
						appInfo["is_need_update"] = app.IsNeedUpdate;
						appInfo["installed_source_type"] = app.InstalledSourceType;
						appInfo["is_updated"] = app.IsUpdated;
						appInfo["is_ticker"] = app.IsTicker;
						appInfo["is_multi_screen2"] = app.IsMultiScreen2;
						appInfo["is_multi_tasking"] = app.IsMultiTasking;
						appInfo["is_usb_app"] = app.IsUSBApp;
						appInfo["is_age_auth"] = app.IsAgeAuth;
						appInfo["app_age_limit"] = app.AgeLimit;
						appInfo["gamepad"] = app.Gamepad;
						appInfo["is_need_uninstall"] = app.IsNeedUninstall;
                        ret["applist"].Add(appInfo);
                    }
                }

                return ret;
            }
            catch (global::System.Exception e)
            {
                AppsCommonLogger.Error("Exception = " + e.Message);
                return null;
            }
		}

        /// <summary>
        /// Copies the AppManager debug fields into JSON. A null DebugInfo yields an empty, untyped
        /// JsonData, and an exception yields null.
        /// </summary>
        public static JsonData GetDebugInfo()
		{
			AppsCommonLogger.Debug("");
			try
			{
				JsonData ret = new JsonData();
                DownloadableApplications.AppManager.DebugInfo debugInfo = wasAppManager.GetDebugInfo();
				if (debugInfo != null)
				{
					ret["apps_db_status"] = debugInfo.AppsDBStatus;
					ret["networks_status"] = debugInfo.NetworkStatus;
					ret["hubsite_status"] = debugInfo.HubsiteStatus;
					ret["sync_status"] = debugInfo.SyncStatus;
					ret["server_type"] = debugInfo.ServerType;
					ret["duid"] = debugInfo.Duid;
					ret["country"] = debugInfo.Country;
					ret["model_id"] = debugInfo.ModelId;
					ret["mac_addr"] = debugInfo.Mac;
					ret["firmware_version"] = debugInfo.FirmwareVer;
					ret["sef_version"] = debugInfo.SefVer;
					ret["wp_baseline"] = debugInfo.WPBaseline;
					ret["local_time"] = debugInfo.LocalTime;
					ret["product_type"] = debugInfo.ProductType;
					ret["category_type"] = debugInfo.CategoryType;
					ret["chip_info"] = debugInfo.ChipInfo;
					ret["lineup_model"] = debugInfo.Lineup;
					ret["local_set"] = debugInfo.LocalSet;
					ret["wrt_db"] = debugInfo.WebRunTimeDataBase;
					ret["webapp_launchfail"] = debugInfo.WebAppLaunchFail;
					AppsCommonLogger.Debug("ret = " + debugInfo.ToString());
				}

				return ret;
			}
			catch (Exception e)
			{
				AppsCommonLogger.Error("GetDebugInfo Exception: " + e.ToString());
			}

			return null;
		}

		public static string GetInfolinkVer()
		{
			// The value returned is whatever SystemSettings writes to the out argument.
			String infolinkVer = string.Empty;
			SystemSettings.GetValueString(SystemSettingsKey.InfoLinkVersion, out infolinkVer);
			AppsCommonLogger.Debug("infolinkVer: " + infolinkVer);
			return infolinkVer;
		}

        /// <summary>
        /// Maps a runtitle to a store id through AppDB. On an exception it returns an empty string,
        /// so callers see "" for a failed lookup.
        /// </summary>
        public static string GetAppIdByRuntitle(string runtitle)
        {
            try
            {
                AppsCommonLogger.Debug("runtitle = " + runtitle);
                string storeId;
                wasAppDB.GetStoreIdByRuntitle(runtitle, out storeId);
                AppsCommonLogger.Debug("storeid = " + storeId);
                return storeId;
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("ex:" + e.Message);

                return "";
            }
        }

		/// <summary>
		/// Asks AppDB for the DB sync state and returns it. Only DONE flips IsSkipTVSyncCheck to
		/// true; other states leave it as it was. An exception returns WASDBSyncState.ERROR, which
		/// looks the same to callers as an ERROR reported by the platform.
		/// </summary>
		public static DownloadableApplications.WASDBSyncState GetTVSyncState()
		{
			try
			{
				AppsCommonLogger.Debug("");
				WASDBSyncState syncState;
				wasAppDB.GetDBSyncStatus(out syncState);
				AppsCommonLogger.Debug("ret: " + syncState.ToString());

				if (WASDBSyncState.DONE == syncState)
				{
					IsSkipTVSyncCheck = true;
					AppsCommonLogger.Debug("TV Sync already complete !");
				}

                return syncState;
			}
			catch (Exception e)
			{
				AppsCommonLogger.Error("Exception = " + e.Message);
			}

			return WASDBSyncState.ERROR;
		}

		public static bool IsInstalledApp(string appID)
		{
			try
			{
				AppsCommonLogger.Debug("appID = " + appID);
				JsonData ret;
				// Apps that BetaTestDataManager reports as built-in are checked as native packages
				// through GetPackageInfo, using the package name it supplies. All other ids go
				// through the AppDB record.
				if (BetaTestDataManager.Instance.IsBuiltInApp(appID))
				{
					ret = GetPackageInfo(BetaTestDataManager.Instance.GetNativeAppPackageName(appID));
				}
				else
				{
					// Example: for an id AppDB does not know, GetAppInfo returns an empty JsonData
					// whose IsObject is false, so the method returns false without any exception.
					ret = GetAppInfo(appID);
				}

				AppsCommonLogger.Debug("ret = " + (ret != null).ToString());
				// Any non-empty result counts as installed. An exception counts as not installed.
				if (ret == null || !ret.IsObject)
				{
					return false;
				}

				return true;
			}
			catch (Exception e)
			{
				AppsCommonLogger.Error("Exception = " + e.Message);
				return false;
			}
		}

		/// <summary>
		/// Returns a bare JSON array of objects with app_id, app_title and is_hidden_install, not
		/// wrapped in an applist member like the other list methods. The array type is set first,
		/// so no running installs gives an empty array; an exception gives null.
		/// </summary>
		public static JsonData GetInstallingApps()
		{
			try
			{
                AppsCommonLogger.Debug("");
				JsonData installingList = new JsonData();
                installingList.SetJsonType(JsonType.Array);
                List<InstallingApp> list = wasAppManager.GetInstallingApps();
                if (list != null)
                {
                    foreach (InstallingApp app in list)
                    {
						JsonData appInfo = new JsonData();
						appInfo["app_id"] = app.Id;
						appInfo["app_title"] = app.Title;
						appInfo["is_hidden_install"] = app.IsHiddenInstall;
						installingList.Add(appInfo);
                    }
                }

				AppsCommonLogger.Debug("GetInstallingApps data :" + (installingList != null ? installingList.ToString() : null));
				return installingList;
			}
			catch(Exception e)
			{
				AppsCommonLogger.Error("ex:" + e.Message);
				return null;
			}
		}

        /// <summary>
        /// Registers InstallEventNotify for progress of the install identified by installControl.
        /// UnmonitorWebAppInstallStatus is the counterpart that cancels monitoring for an
        /// installControl.
        /// </summary>
        public static void MonitorWebAppInstallStatus(DownloadableApplications.InstallControl installControl, DownloadableApplications.AppManager.InstallEventHandler InstallEventNotify)
        {
            try
            {
                AppsCommonLogger.Debug("");
                wasAppManager.MonitorInstall(installControl, InstallEventNotify);
                AppsCommonLogger.Debug("");
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("ex:" + e.Message);
            }
        }

        public static void UnmonitorWebAppInstallStatus(DownloadableApplications.InstallControl installControl)
        {
            try
            {
                AppsCommonLogger.Debug("");
                wasAppManager.CancelMonitorInstall(installControl);
                AppsCommonLogger.Debug("");
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("ex:" + e.Message);
            }
        }

        /// <summary>
        /// Like IsInstalledApp, but it always checks AppDB and skips the built-in beta path. A
        /// built-in app with no AppDB record therefore reports false here. Exceptions cannot
        /// escape, because GetAppInfo already catches them and returns null.
        /// </summary>
        public static bool IsNormalAppExist(string appID)
        {
            AppsCommonLogger.Debug("appID = " + appID);
            JsonData ret = GetAppInfo(appID);
            AppsCommonLogger.Debug("ret = " + (ret != null).ToString());
            if (ret == null || !ret.IsObject)
            {
                return false;
            }
            return true;
        }

		/// <summary>
		/// Reports whether the platform type for a known name has a public method whose name
		/// contains that text. Only GetAppListJson and SetAppChange (on AppDB) and UninstallApp (on
		/// AppManager) are mapped; any other name leaves testType null and returns false. Because
		/// this is a substring match, an AppManager method named UninstallAppEx would also satisfy
		/// "UninstallApp".
		/// </summary>
		public static bool IsWASMethodExist(string bMethodName)
		{
			AppsCommonLogger.Debug("methodName : " + bMethodName);
			bool ret = false;

			try
			{
				Type testType = null;
				switch (bMethodName)
				{
					case "GetAppListJson":
                    case "SetAppChange":
						testType = typeof(DownloadableApplications.AppDB);
						break;
					case "UninstallApp":
						testType = typeof(DownloadableApplications.AppManager);
                        break;
				}

				if (null != testType)
				{
					// GetMethods with no arguments lists public instance and static methods,
					// including inherited ones.
					MethodInfo[] methodinfos = testType.GetMethods();
					foreach (MethodInfo mInfo in methodinfos)
					{
						if (mInfo.Name.IndexOf(bMethodName) != -1)
						{
							ret = true;
							break;
						}
					}
				}
			}
			catch (Exception e)
			{
                AppsCommonLogger.Error("exception: " + e.ToString());
			}

			AppsCommonLogger.Debug("isSupport = " + ret.ToString());
			return ret;
		}

		/// <summary>
		/// Launches an application through AppControl.SendLaunchRequest, using packageName directly
		/// as the ApplicationId, with no reply handling. The extra data adds a fixed caller id and
		/// __K_EX_ENABLE_HOME_RETURN set to "true", and both are skipped when ExtraData is null. A
		/// failed launch is only logged.
		/// </summary>
		public static void LaunchAppWithAUL(string packageName)
		{
			AppControl req = new AppControl();
			req.ApplicationId = packageName;
			AppsCommonLogger.Debug("launchRequest.ExtraData =" + req.ExtraData?.ToString());
            if (req.ExtraData != null)
            {
                req.ExtraData.Add("CallerId", "com.quavilor.tv.store");
                req.ExtraData.Add("__K_EX_ENABLE_HOME_RETURN", "true");
            }

			try
			{
                AppControl.SendLaunchRequest(req);
			}
			catch (Exception e)
			{
				AppsCommonLogger.Error("exception :" + e.ToString());
			}
		}

        /// <summary>
        /// Forwards a typed install request to AppManager.Install. Progress and completion are
        /// reported only through InstallEventNotify, and exceptions are logged and swallowed.
        /// </summary>
        public static void InstallApp(DownloadableApplications.InstallControl installControl, DownloadableApplications.AppManager.InstallEventHandler InstallEventNotify)
		{
			try
			{
                AppsCommonLogger.Debug("InstallApp id = " + installControl.Id);
                wasAppManager.Install(installControl, InstallEventNotify);
			}
			catch(Exception e)
			{
				AppsCommonLogger.Debug("ex:" + e.Message);
			}
		}

        /// <summary>
        /// AppControl form of install: the request goes to AppManager.InstallApp unchanged, with
        /// IntPtr.Zero as the third argument. Exceptions are logged and swallowed.
        /// </summary>
        public static void InstallApp(AppControl installRequest, DownloadableApplications.AppManager.InstallEventHandler InstallEventNotify)
		{
			try
			{
				AppsCommonLogger.Debug("");
				wasAppManager.InstallApp(installRequest, InstallEventNotify, IntPtr.Zero);
			}
			catch(Exception e)
			{
				AppsCommonLogger.Debug("ex:" + e.Message);
			}
		}

		/// <summary>
		/// flag is cast to AppLock with no range check. A C# enum cast accepts any int, so an
		/// unknown value reaches AppDB as it is.
		/// </summary>
		public static void SetAppLock(string appID, int flag)
		{
			try
			{
				AppsCommonLogger.Debug("appID:" + appID + ", flag: " + flag.ToString());
                wasAppDB.SetAppLock(appID, (DownloadableApplications.AppLock)flag);
				AppsCommonLogger.Debug("");
			}
			catch(Exception e)
			{
				AppsCommonLogger.Debug("Exception = " + e.Message);
			}
		}

        /// <summary>
        /// Cancels an ongoing download for installControl through CancelDownload, which reports
        /// back through the given handler. Exceptions are logged at debug level only.
        /// </summary>
        public static void CancelInstallApp(DownloadableApplications.InstallControl installControl, DownloadableApplications.AppManager.InstallEventHandler InstallEventNotify)
        {
            try
            {
                AppsCommonLogger.Debug("CancelInstallApp id = " + installControl.Id);
                wasAppManager.CancelDownload(installControl, InstallEventNotify);
            }
            catch(Exception e)
            {
                AppsCommonLogger.Debug("ex:" + e.Message);
            }
        }

		/// <summary>
		/// Invokes AppDB.SetAppChange by reflection with a null argument array, which fits only a
		/// method with no parameters. Nothing happens when the platform type lacks the method.
		/// </summary>
		public static void SetAppChange()
        {
            AppsCommonLogger.Debug("");
            try
            {
                if (IsWASMethodExist("SetAppChange") == true)
               {
                   AppsCommonLogger.Debug("Exist");
                   DownloadableApplications.AppDB wasApp = new DownloadableApplications.AppDB();
                    MethodInfo method = wasApp.GetType().GetMethod("SetAppChange");
                    if (null != method)
                    {
                        method.Invoke(wasApp, null);
                    }
               }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Debug("exception : " + e.ToString());
            }
        }

        /// <summary>
        /// Logs str in pieces of at most 800 characters, between a header line with the name and an
        /// end marker. Null or empty input logs nothing, not even the header. Example with 1700
        /// characters: pieces start at 0 and 800 with length 800; at 1600 the length shrinks to
        /// 100, the loop steps to 1700 and stops.
        /// </summary>
        private static void PrintfWholeStr(string name, string str)
        {
            if (String.IsNullOrEmpty(str))
            {
                return;
            }
            int print_len = 800;
            AppsCommonLogger.Debug(name + ":");
            for (int strPos = 0; strPos < str.Length; strPos += print_len)
            {
                // Shortening print_len for the last piece keeps Substring inside the string. It
                // also changes the loop step, but only after the final piece, so the loop still
                // ends.
                if (strPos + print_len >= str.Length)
                {
                    print_len = str.Length - strPos;
                }
                AppsCommonLogger.Debug(str.Substring(strPos, print_len));

            }
            AppsCommonLogger.Debug("end~");
        }       

	}
}
