/*
 * Answers device, model and mode questions for the store app, mostly as booleans, by reading
 * system info feature keys, system settings, vconf values, an environment variable and the
 * DeviceInfo singleton. Each method queries its source again on every call; nothing is cached, so
 * the methods can be called in any order. Some checks are built from others: the Apps tab and SSO
 * checks reuse the product-type test, the B2B-gated visibility check calls the B2B test before the
 * hotel key test, and the auto-upgrade check defers to the update-notification check. Failure
 * handling differs per method: some catch exceptions and return a fixed default, while others have
 * no try block and let the exception reach the caller. The only state written here is the public
 * IsCommonDetail flag, which this class never changes, and an app ID field in CommonDefines.
 */
using System;
using Tizen.TV.DownloadableApplications;
using Tizen.TV.System.Information;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.TV.System;
using System.Globalization;
using Tizen.TV.System.Config;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// CommnStatusFunction contains all the static functions that are common through out the application.
    /// It includes all status methods like whether a model is dev or promotion.
    /// </summary>
    public class CommonStatusFunction
    {
        /// <summary>
        /// Bool value to determine whether common detail popup is present.
        /// </summary>
        public static bool IsCommonDetail = false;

        /// <summary>
        /// Checks whether the model is B2B.
        /// </summary>
        /// <returns>True if B2B else false</returns>
        public static bool IsB2BSupport()
        {
            // Reads the B2B option feature key. Any exception from the lookup is logged and
            // reported as false, so callers such as SkipCheckSSO and the visibility gate below
            // treat an unreadable key as a non-B2B device.
            try
            {
                AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
                bool isB2B = system_info.GetCustomBoolean("com.quavilor/featureconf/product.b2b_option_support");
                AppsLogger.Log("IsB2BSupport: " + isB2B.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                return isB2B;

            }
            catch (Exception e)
            {
                AppsLogger.Log("Exception e = " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
                return false;
            }
        }

        /// <summary>
        /// To Check whether AppsTab is supported or not
        /// </summary>
        /// <returns></returns>
        public static bool IsAppsTabSupport()
        {
            try
            {
                // The tab is supported by default. Only a positive IsLFDModel result returns
                // false, and an exception inside the try is logged and then falls through to the
                // true result below.
                AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);

                if (IsLFDModel())
                {
                    AppsLogger.Log("This is LFD model,  not support Apps Tab.", AppsLogger.LogLevel.LOG_ERROR);

                    return false;
                }
            }
            catch (Exception e)
            {
                AppsLogger.Log("Exception e = " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
            }

            AppsLogger.Log("AppsTab Support", AppsLogger.LogLevel.LOG_ERROR);

            return true;
        }

        /// <summary>
        /// To Set Netflix ID
        /// </summary>
        public static void GetNetflixID()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);

            string strNetflixID = "";

            // Resolves an app ID from its run title through the WAS wrapper. The result is written
            // to the shared CommonDefines field only when it is non-empty, so a failed lookup
            // keeps whatever value that field held before, and the final log shows that kept
            // value.
            strNetflixID = WasWrapper.GetAppIdByRuntitle("Netflix");

            if (strNetflixID == null || string.IsNullOrEmpty(strNetflixID))
            {
                AppsLogger.Log("Fail to get Netflix id from WAS api.", AppsLogger.LogLevel.LOG_ERROR);
            }
            else
            {
                CommonDefines.NetFlix_ID = strNetflixID;
            }

            AppsLogger.Log("CommonDefines.NetFlix_ID = " + CommonDefines.NetFlix_ID, AppsLogger.LogLevel.LOG_ERROR);
        }

        /// <summary>
        /// To Check whether Netflix is visible
        /// </summary>
        /// <returns></returns>
        public static bool CheckNetflixVisible()
        {
            AppsLogger.Log("Check Netflix Visible", AppsLogger.LogLevel.LOG_ERROR);

            // Non-B2B devices skip the hotel visibility key and always report visible. Only B2B
            // devices defer to the key-based check below, whose fallbacks also return true.
            if (IsB2BSupport())
            {
                AppsLogger.Log("IsB2BSupport", AppsLogger.LogLevel.LOG_ERROR);
                bool isNetflixVisible = IsNetflixVisible();
                AppsLogger.Log("SYSTEM_INFO_KEY_HOTEL_PVOD_APPS_VISIBILITY = " + isNetflixVisible.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                return isNetflixVisible;
            }

            return true;
        }

        /// <summary>
        /// To Check whether Netflix is visible
        /// </summary>
        /// <returns></returns>
        public static bool IsNetflixVisible()
        {
            try
            {
                AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);

                // Confirms that the hotel key is a defined member of SystemInfoKeye before reading
                // it. The value is passed as a uint, and Enum.IsDefined throws an
                // ArgumentException when the type passed differs from the enum's underlying type;
                // the catch below turns that case into true.
                bool bExist = Enum.IsDefined(typeof(SystemInfoKeye), (uint)SystemInfoKeye.HOTEL_PVOD_APPS_VISIBILITY);
                AppsLogger.Log("bExist = " + bExist.ToString(), AppsLogger.LogLevel.LOG_ERROR);

                // When the key is not defined, or any step throws, the method reports visible.
                // Only an explicit false read from system info hides the app.
                if (bExist)
                {
                    AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);

                    bool bVisible = system_info.GetBoolean(SystemInfoKeye.HOTEL_PVOD_APPS_VISIBILITY);
                    AppsLogger.Log("IsNetflixVisible : " + bVisible.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                    return bVisible;
                }
                else
                {
                    return true;
                }

            }
            catch (Exception e)
            {
                AppsLogger.Log("IsNetflixVisible Exception = " + e.Message, AppsLogger.LogLevel.LOG_ERROR);

                return true;
            }
        }

        /// <summary>
        /// To Check whether The Wall is supported or not
        /// </summary>
        /// <returns></returns>
        public static bool IsTheWallSupport()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);

            // Unlike most checks here this read has no try block, so an exception from the feature
            // key reaches the caller instead of becoming false.
            bool bSupport = system_info.GetCustomBoolean("com.quavilor/featureconf/the_wall_support");
            AppsLogger.Log("IsTheWallSupport: " + bSupport.ToString(), AppsLogger.LogLevel.LOG_ERROR);

            return bSupport;
        }

        /// <summary>
        /// To Get the product name of this device.
        /// </summary>
        /// <returns></returns>
        public static string GetProductName()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);

            // The localized generic TV text is the default. Later branches only replace it with a
            // non-empty text or a fixed resource text, and an exception anywhere in the try keeps
            // the value chosen up to that point.
            string strProductName = StoreResources.GetText("SID_TV");
            try
            {
                string strDeviceSID = system_info.GetCustomString("com.quavilor/featureconf/product.device_sid");
                AppsLogger.Log("strDeviceSID = " + strDeviceSID, AppsLogger.LogLevel.LOG_ERROR);

                // A null, empty or literal NOT_READY device SID means the dedicated key cannot be
                // used. The name then comes from older feature keys in priority order: wall
                // version first, then the projector flag, then the smart monitor flag.
                if (strDeviceSID == null || strDeviceSID == "NOT_READY" || strDeviceSID == "")
                {
                    AppsLogger.Log("The FMS key is not ready,  use old logic.", AppsLogger.LogLevel.LOG_ERROR);

                    int isTheWall = system_info.GetCustomInt("com.quavilor/featureconf/the_wall_version");
                    AppsLogger.Log("the_wall_version :" + isTheWall.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                    // Only versions 1 and 2 map to their own resource texts. For example, a
                    // version of 0 or 3 falls through to the projector check.
                    if (isTheWall == 1)
                    {
                        strProductName = StoreResources.GetText("COM_SID_THE_WALL");
                    }
                    else if (isTheWall == 2)
                    {
                        strProductName = StoreResources.GetText("TV_SID_MLED_CAOCT_NON_MICRO_LED");
                    }
                    else
                    {
                        bool bProjector = false;
                        bProjector = system_info.GetCustomBoolean("com.quavilor/featureconf/projector_feature_support");
                        AppsLogger.Log("IsProjectorSupport: " + bProjector.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                        if (bProjector)
                        {
                            strProductName = StoreResources.GetText("PJT_SID_TV");
                        }
                        else
                        {

                            // The bProjector variable is reused here to hold the smart monitor
                            // flag. If both flags are false, the default TV text set above is
                            // kept.
                            bProjector = system_info.GetCustomBoolean("com.quavilor/featureconf/product.smart_monitor_feature_support");
                            AppsLogger.Log("IsSmartMonitorSupport: " + bProjector.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                            if (bProjector)
                            {
                                strProductName = StoreResources.GetText("COM_SID_SMNT_CAAUG_MNT");
                            }
                        }
                    }

                }
                else
                {
                    AppsLogger.Log("Get Device Name vis FMS key.", AppsLogger.LogLevel.LOG_ERROR);
                    // The device SID itself is used as the resource ID. If that lookup returns
                    // null or an empty string, the default TV text stays in place.
                    string strDeviceName = StoreResources.GetText(strDeviceSID);
                    AppsLogger.Log("strDeviceName = " + strDeviceName, AppsLogger.LogLevel.LOG_ERROR);
                    if (!string.IsNullOrEmpty(strDeviceName))
                    {
                        strProductName = strDeviceName;
                    }
                }

            }
            catch (Exception e)
            {
                AppsLogger.Log("Exception = " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
            }

            AppsLogger.Log("GetProductName = " + strProductName, AppsLogger.LogLevel.LOG_ERROR);

            return strProductName;
        }

        /// <summary>
        /// To Check whether server operating mode is used or staging mode.
        /// </summary>
        /// <returns></returns>
        public static bool IsOperatingServer()
        {
            // There is no try block, so a failing read throws to the caller.
            int serverType = system_info.GetInt(SystemInfoKeye.SCSINFRADOMAINTYPE);
            AppsLogger.Log("GetServerType: " + serverType.ToString(), AppsLogger.LogLevel.LOG_ERROR);

            // Only an exact match with ServerType.OPERATING gives true. Every other domain type
            // value counts as not operating.
            if (serverType != (int)ServerType.OPERATING)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Checks whether Bixby is supported or not
        /// </summary>
        /// <returns></returns>
        public static bool IsBixbySupport()
        {
            // IsSDKEmulator is called once for this log and again for the decision below, so each
            // call reads the emulator setting twice.
            AppsLogger.Log("IsSDKEmulator() :" + IsSDKEmulator().ToString(), AppsLogger.LogLevel.LOG_ERROR);

            // Support is the default. Only a device whose SDK emulator setting is exactly 1 is
            // excluded.
            if (IsSDKEmulator())
            {
                AppsLogger.Log("Bixby Not Support.", AppsLogger.LogLevel.LOG_ERROR);
                return false;
            }
            

            AppsLogger.Log("Bixby Support.", AppsLogger.LogLevel.LOG_ERROR);

            return true;
        }


        /// <summary>
        /// To Check whether current device is SDKEmulator
        /// </summary>
        /// <returns></returns>
        public static bool IsSDKEmulator()
        {
            int iSDKEmul = 0;
            // The return value of GetValueInt is not checked, and iSDKEmul starts at 0 so the
            // comparison always has a value to test.
            SystemSettings.GetValueInt((SystemSettingsKey)SystemSettingsKeye.SDK_EMULATOR, out iSDKEmul);

            AppsLogger.Log("Is SDKEmulator = " + iSDKEmul.ToString(), AppsLogger.LogLevel.LOG_ERROR);

            // Only exactly 1 means emulator; values such as 2 or -1 give false. IsDevelopMode
            // differs here and accepts any non-zero value.
            if (iSDKEmul == 1)
            {
                AppsLogger.Log("Is SDKEmulator.", AppsLogger.LogLevel.LOG_ERROR);
                return true;
            }

            return false;
        }

        /// <summary>
        /// To Check whether sso check is skip or nor.
        /// </summary>
        /// <returns></returns>
        public static bool SkipCheckSSO()
        {
            bool bSkip = false;

            // The conditions are evaluated left to right and stop at the first true one. Once
            // hotel mode or country code CN matches, the B2B and product-type queries are not
            // made. The country comparison is an exact, case-sensitive string match.
            if (DeviceInfo.Instance.IsHotelMode || DeviceInfo.Instance.Countrycode == "CN" || IsB2BSupport() || IsLFDModel())
            {
                bSkip = true;
            }

            AppsLogger.Log("bSkip :" + bSkip.ToString(), AppsLogger.LogLevel.LOG_ERROR);

            return bSkip;
        }

        /// <summary>
        /// To Check whether it is Develop mode or not
        /// </summary>
        /// <returns></returns>
        public static bool IsDevelopMode()
        {
            AppsLogger.Log("IsDevelopMode in", AppsLogger.LogLevel.LOG_ERROR);

            int isDevelopM = 0;
            SystemSettings.GetValueInt((SystemSettingsKey)SystemSettingsKeye.DEVELOPMENT_STATUS, out isDevelopM);

            AppsLogger.Log("isDevelopM = " + isDevelopM.ToString(), AppsLogger.LogLevel.LOG_ERROR);

            // Any non-zero development status, such as 1 or 2, counts as develop mode. Only 0
            // means the mode is off.
            if (isDevelopM != 0)
            {
                AppsLogger.Log("It's Develop mode.", AppsLogger.LogLevel.LOG_ERROR);
                return true;
            }

            return false;
        }

        /// <summary>
        /// To check whether the system animation is supported or not
        /// </summary>
        /// <returns></returns>
        public static bool IsSystemAniSupported()
        {
            string type = global::System.Environment.GetEnvironmentVariable("PlatformSmartType");
            AppsLogger.Log("type = " + type, AppsLogger.LogLevel.LOG_ERROR);

            // An unset variable yields null, which differs from Entry, so animation is reported as
            // supported. Only the exact, case-sensitive value Entry disables it.
            if (type != "Entry")
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// To Check whether Hotel Admin TV
        /// </summary>
        /// <returns></returns>
        public static bool IsHotelAdminModel()
        {
            // Returns the vconf boolean stored under the hotel factory mode key as it is, with no
            // further checks.
            bool bIsHotelAdminMode = VconfWrapper.GetBool(CommonDefines.MEMORY_HOTEL_FACTORYMODE);
            AppsLogger.Log("Hotel TV case, isHotelAdminMode = " + bIsHotelAdminMode.ToString(), AppsLogger.LogLevel.LOG_ERROR);

            return bIsHotelAdminMode;
        }

        /// <summary>
        /// To Check whether KPI service ready
        /// </summary>
        /// <returns></returns>
        public static bool IsKpiServiceReady()
        {
            int isReady = VconfWrapper.GetInt(CommonDefines.MEMORY_DATA_SERVICE_READY);
            AppsLogger.Log("KPI data service isReady = " + isReady.ToString(), AppsLogger.LogLevel.LOG_ERROR);

            // Only a stored value of exactly 1 means ready. A value of 0 or any other integer
            // gives false.
            if (isReady == 1)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Checks whether an app is installing or not.
        /// </summary>
        /// <param name="appID">PackageID of the app</param>
        /// <returns></returns>
        public static bool IsAppInstalling(string appID)
        {
            AppsLogger.Log("Case IsAppInstalling: appID = " + appID, AppsLogger.LogLevel.LOG_ERROR);
            List<InstallingApp> installingAppInfoList = null;

            try
            {
                // A new AppManager is created on every call and asked for the current installing
                // list. If that throws, the list stays null and the method reports false.
                AppManager dlappManager = new AppManager();
                installingAppInfoList = dlappManager.GetInstallingApps();
                AppsLogger.Log(installingAppInfoList?.Count + " items", AppsLogger.LogLevel.LOG_ERROR);
            }
            catch (Exception e)
            {
                AppsLogger.Log("exception : " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
            }

            if (installingAppInfoList != null && installingAppInfoList.Count > 0)
            {
                foreach (InstallingApp item in installingAppInfoList)
                {
                    // IDs are compared with case-sensitive string equality, and the first match
                    // returns true. An empty list or no match falls through to false.
                    if (item.Id == appID)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Gets the version of app based on the appID
        /// </summary>
        /// <param name="appID">PackageID of the app</param>
        /// <returns>Version of the package installed</returns>
        public static string GetPluginVersion(string appID)
        {
            AppsLogger.Log("plugin app : " + appID, AppsLogger.LogLevel.LOG_ERROR);

            string appVersion = "";
            // Resolves the app ID to its ApplicationInfo so that its package ID can be used for
            // the package lookup. An exception from this constructor is outside the try and
            // reaches the caller.
            ApplicationInfo appInfo = new ApplicationInfo(appID);
            if (appInfo != null)
            {
                try
                {
                    // If GetPackage returns null, the null-conditional operator sets appVersion to
                    // null rather than keeping the empty default. Callers can therefore receive
                    // null as well as a version string.
                    appVersion = PackageManager.GetPackage(appInfo.PackageId)?.Version;
                }
                catch (Exception ex)
                {
                    AppsLogger.Log("ex.message = " + ex.Message, AppsLogger.LogLevel.LOG_ERROR);
                    // A lookup failure is reported with this fixed fallback string instead of an
                    // empty one.
                    appVersion = "0000-00000";
                }

                // The ApplicationInfo is disposed after the package read, both after success and
                // after a caught exception.
                appInfo.Dispose();

            }
            else
            {
                AppsLogger.Log("appInfo is null", AppsLogger.LogLevel.LOG_ERROR);
            }

            AppsLogger.Log("End, appVersion = " + appVersion, AppsLogger.LogLevel.LOG_ERROR);

            return appVersion;
        }

        /// <summary>
        /// To Check whether AutoUpgrade is supported by MODEL
        /// </summary>
        /// <returns></returns>
        public static bool IsAutoUpgradeSupport()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);

            int ret = system_info.GetCustomInt("com.quavilor/featureconf/product.apps_auto_upgrade");
            AppsLogger.Log("ret =" + ret.ToString(), AppsLogger.LogLevel.LOG_ERROR);

            // Only -1 disables the feature at this step. Any other value, including 0, goes on to
            // the update notification check.
            if (ret == -1)
            {
                return false;
            }

            //For case that some coutry(Eg. France) want to use the "update all" and "auto update" feature,
            //so "update all" and "auto update" button cannot show at same time with "update notification" button
            if (IsSupportUpdateNotification())
            {
                AppsLogger.Log("Support UpdateNotification,  don't show UpdateAll and AutoUpdate button.", AppsLogger.LogLevel.LOG_ERROR);
                return false;
            }

            return true;
        }

        /// <summary>
        /// To Check whether Update notification is supported by this Model
        /// </summary>
        /// <returns></returns>
        public static bool IsSupportUpdateNotification()
        {
            // Because && binds tighter than ||, the condition is true for country code FR whatever
            // the flag holds. For other countries it is true only when IsUpdateNotification is
            // exactly the string 1. For example, country DE with the flag set to 0 or null returns
            // false.
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);

            // France still need to use the "update all" and "auto update" feature,
            // so "update all" and "auto update" button cannot show at same time with "update notification" button
            if (DeviceInfo.Instance.Countrycode == "FR" || !string.IsNullOrEmpty(DeviceInfo.Instance.IsUpdateNotification) && DeviceInfo.Instance.IsUpdateNotification == "1")
            {
                AppsLogger.Log("This country supports UpdateNotification.", AppsLogger.LogLevel.LOG_ERROR);
                return true;
            }

            return false;
        }

        /// <summary>
        /// To Check whether this is Retail mode or not
        /// </summary>
        /// <returns></returns>
        public static bool IsRetailMode()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);

            int bRetailMode;
            // bRetailMode is assigned only through the out parameter. A value of 0 returns false
            // at once, before the network status and terms values are read.
            SystemSettings.GetValueInt((SystemSettingsKey)SystemSettingsKeye.RETAIL_MODE, out bRetailMode);
            AppsLogger.Log("bRetailMode = " + bRetailMode.ToString(), AppsLogger.LogLevel.LOG_ERROR);

            if (bRetailMode == 0)
            {
                AppsLogger.Log("This is not Retail mode,  enter Apps normally.", AppsLogger.LogLevel.LOG_ERROR);
                return false;
            }

            bool bNetworkStatus = NetWorkWrapper.GetNetworkStatus();
            AppsLogger.Log("NetworkStatus = " + bNetworkStatus.ToString(), AppsLogger.LogLevel.LOG_ERROR);

            int termsAgree = VconfWrapper.GetInt(CommonDefines.DB_SMARTHUB_TEARMS_AGREE);
            AppsLogger.Log("termsAgree = " + termsAgree.ToString(), AppsLogger.LogLevel.LOG_ERROR);

            // Only mode 1 can restrict the list. Any other non-zero mode, such as 2, falls through
            // to normal entry after the network and terms reads.
            if (bRetailMode == 1)
            {
                // Because && binds tighter than ||, the restriction applies when terms were never
                // agreed (0), or when they were agreed (1) but the network is down. For example,
                // mode 1 with terms 1 and the network up returns false, while terms 1 with the
                // network down returns true. A terms value of 2 never restricts.
                if (termsAgree == 0 || termsAgree == 1 && !bNetworkStatus)
                {
                    AppsLogger.Log("It's retail mode, only show downloaded list.", AppsLogger.LogLevel.LOG_ERROR);

                    return true;
                }
            }

            AppsLogger.Log("Enter Apps normally.", AppsLogger.LogLevel.LOG_ERROR);

            return false;
        }


        /// <summary>
        /// To Check whether this is LFD product
        /// </summary>
        /// <returns></returns>
        public static bool IsLFDModel()
        {
            try {

                AppsLogger.Log("Check whether this is Signage product or Flip product.", AppsLogger.LogLevel.LOG_ERROR);

                int productType = Tizen.TV.System.Config.system_info.GetCustomInt("com.quavilor/featureconf/product.product_type");
                AppsLogger.Log("ProductType = " + productType.ToString(), AppsLogger.LogLevel.LOG_ERROR);

                // Product type 4 alone decides the result. The pensee flag read inside only
                // chooses which message is logged, and both paths return true.
                if (productType == 4)
                {
                    bool isFlip = system_info.GetCustomBoolean("com.quavilor/featureconf/pensee_support");
                    AppsLogger.Log("IsFlip = " + isFlip.ToString(), AppsLogger.LogLevel.LOG_ERROR);

                    if (isFlip)
                    {
                        AppsLogger.Log("This is Flip product.", AppsLogger.LogLevel.LOG_ERROR);
                    }
                    else
                    {
                        AppsLogger.Log("This is Signage product.", AppsLogger.LogLevel.LOG_ERROR);
                    }

                    return true;
                }

            } catch (Exception e)
            {
                // Any exception ends in false, including one from the pensee read after type 4 was
                // seen.
                AppsLogger.Log("Exception e = " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
            }

            return false;
        }


        /// <summary>
        /// To Check whether it is Flip Product.
        /// </summary>
        /// <returns></returns>
        public static bool IsFlipProduct()
        {
            AppsLogger.Log("Check whether it is FlipProduct", AppsLogger.LogLevel.LOG_ERROR);

            // Reads the same pensee flag as IsLFDModel and IsTouchSupport but without a try block,
            // so a read failure throws to the caller instead of returning false.
            bool isFlip = Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/pensee_support");
            AppsLogger.Log("pensee_support = " + isFlip.ToString(), AppsLogger.LogLevel.LOG_ERROR);

            if (isFlip)
            {
                AppsLogger.Log("This is Flip product", AppsLogger.LogLevel.LOG_ERROR);
                return true;
            }
            else
            {
                AppsLogger.Log("This is not Flip product", AppsLogger.LogLevel.LOG_ERROR);
            }

            return false;
        }

        /// <summary>
        /// To Check whether it is Touch Product.
        /// </summary>
        /// <returns></returns>
        public static bool IsTouchSupport()
        {
            try
            {
                AppsLogger.Log("Check whether it is support touch.", AppsLogger.LogLevel.LOG_ERROR);

                //Direct touch support + Indirect touch support(PenSee)
                bool isFlip = Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/pensee_support");
                AppsLogger.Log("pensee_support = " + isFlip.ToString(), AppsLogger.LogLevel.LOG_ERROR);

                // A true pensee flag returns true before the product type is even read.
                if (isFlip)
                {
                    AppsLogger.Log("This is Flip product, support touch.", AppsLogger.LogLevel.LOG_ERROR);
                    return true;
                }

                //Indirect touch support but no PenSee, then means support IR touch method.
                int productType = Tizen.TV.System.Config.system_info.GetCustomInt("com.quavilor/featureconf/product.product_type");
                AppsLogger.Log("ProductType = " + productType.ToString(), AppsLogger.LogLevel.LOG_ERROR);

                // Within product type 4, touch needs both the lfd_touch_support feature flag and
                // the touch_enable vconf setting. A product of any other type without the pensee
                // flag reaches false.
                if (productType == 4 && !isFlip)
                {
                    bool isLFDTouchSupt = system_info.GetCustomBoolean("com.quavilor/featureconf/lfd_touch_support");
                    AppsLogger.Log("lfd_touch_support = " + isLFDTouchSupt.ToString(), AppsLogger.LogLevel.LOG_ERROR);

                    if (!isLFDTouchSupt)
                    {
                        AppsLogger.Log("This is LFD model and not support touch functional!", AppsLogger.LogLevel.LOG_ERROR);
                        return false;
                    }

                    //Check Touch_Enable for LFD product
                    bool touchEnable = VconfWrapper.GetBool("db/menu/system/touch_control/touch_enable");
                    AppsLogger.Log("touchEnable = " + touchEnable.ToString(), AppsLogger.LogLevel.LOG_ERROR);

                    // For example, type 4 with the feature flag true but touch_enable false falls
                    // through to false. Any exception in these reads is logged and also ends in
                    // false.
                    if (touchEnable)
                    {
                        AppsLogger.Log("This is LFD model and support touch.", AppsLogger.LogLevel.LOG_ERROR);
                        return true;
                    }
                }

            }
            catch (Exception e)
            {
                AppsLogger.Log("Exception e = " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
            }

            return false;
        }

        /// <summary>
        /// To Check whether it is support Removable Tuner.
        /// </summary>
        /// <returns></returns>
        public static bool IsTunerSupport()
        {
            try { 
                AppsLogger.Log("Check whether it is support Tuner.", AppsLogger.LogLevel.LOG_ERROR);

                bool isTuner = Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/broadcast.removable_rf_tuner_support");
                AppsLogger.Log("tuner_support = " + isTuner.ToString(), AppsLogger.LogLevel.LOG_ERROR);

                // Returns the removable RF tuner feature flag. A false flag and a failed read both
                // end in false.
                if (isTuner)
                {
                    AppsLogger.Log("it is support Tuner", AppsLogger.LogLevel.LOG_ERROR);
                    return true;
                }
                
            }catch (Exception e)
            {
                AppsLogger.Log("Exception e = " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
            }

            return false;
        }

        /// <summary>
        /// Checks whether the model supports wheel
        /// </summary>
        /// <returns>True if the model is a game screen monitor else false</returns>
        public static bool IsWheelSupport()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);

            bool isGameModel = false;
            try
            {
                // isGameModel starts false, so a failed read of the game screen monitor key
                // reports no wheel support.
                isGameModel = system_info.GetCustomBoolean("com.quavilor/featureconf/product.is_game_screen_monitor");
                AppsLogger.Log("IsWheelSupport: " + isGameModel.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            }
            catch (Exception e)
            {
                AppsLogger.Log("exception : " + e.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            }

            return isGameModel;
        }

        /// <summary>
        /// Checks whether mouse pointing is supported
        /// </summary>
        /// <returns>True if mouse cursor is supported</returns>
        public static bool IsMousePointingSupport()
        {
            try
            {
                // Three feature flags are checked in order: smart monitor, then default mouse
                // support, then IR touch detection. The first true flag returns true. An exception
                // stops the sequence, so a failure on a later key returns false even though the
                // earlier keys were only read as false.
                bool isSupporteMouse = false;
                //For smart monitor: default is support mouse
                isSupporteMouse = system_info.GetCustomBoolean("com.quavilor/featureconf/product.smart_monitor_feature_support"); //smart monitor
                AppsLogger.Log("smart_monitor_feature_support: " + isSupporteMouse.ToString(), AppsLogger.LogLevel.LOG_ERROR);

                if (isSupporteMouse)
                {
                    AppsLogger.Log("This is Smart Monitor product,  need support Mouse Pointing.", AppsLogger.LogLevel.LOG_ERROR);
                    return true;
                }

                isSupporteMouse = system_info.GetCustomBoolean("com.quavilor/featureconf/product.default_mouse_support");
                AppsLogger.Log("default_mouse_support: " + isSupporteMouse.ToString(), AppsLogger.LogLevel.LOG_ERROR);

                if (isSupporteMouse)
                {
                    AppsLogger.Log("This is Mouse support product,  need support Mouse Pointing.", AppsLogger.LogLevel.LOG_ERROR);
                    return true;
                }

                //For projector
                isSupporteMouse = system_info.GetCustomBoolean("com.quavilor/featureconf/touch_detection.ir_touch_detection_support"); //projector touch
                AppsLogger.Log("ir_touch_detection_support: " + isSupporteMouse.ToString(), AppsLogger.LogLevel.LOG_ERROR);

                if (isSupporteMouse)
                {
                    AppsLogger.Log("This is Projector Touch model,  need support touch.", AppsLogger.LogLevel.LOG_ERROR);
                    return true;
                }
            }
            catch (Exception e)
            {
                AppsLogger.Log("exception : " + e.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            }

            return false;
        }


        /// <summary>
        /// To Check whether this model is Wide Screen model
        /// </summary>
        /// <returns></returns>
        public static bool IsWideScreen()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);

            // There is no try block, so an exception from this read reaches the caller.
            int isWide = system_info.GetCustomInt("com.quavilor/featureconf/appfw.aul_extension.pillarbox_resolution");
            AppsLogger.Log("GetPanelResolution AppFWPillarboxResolution : " + isWide.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            // Only the two PanelResolution values for the 3840x2160 and 1920x1080 wide resolutions
            // count as wide. Any other pillarbox value returns false.
            if (isWide == (int)PanelResolution.RESOLUOTION_WX_UHD_3840_2160 || isWide == (int)PanelResolution.RESOLUOTION_WX_FHD_1920_1080)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// To Get Current Week
        /// </summary>
        /// <returns></returns>
        public static string GetCurrentWeek()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);

            GregorianCalendar gcCalendar = new GregorianCalendar();
            // Weeks start on Monday, and week 1 is the first full Monday-to-Sunday week, so days
            // before the year's first Monday belong to the previous year's last week. If a year
            // starts on a Wednesday, its first five days return 52 or 53, and the following Monday
            // returns 1. The date comes from local time through DateTime.Now.
            int currentWeek = gcCalendar.GetWeekOfYear(DateTime.Now, CalendarWeekRule.FirstFullWeek, DayOfWeek.Monday);
            AppsLogger.Log("currentWeek = " + currentWeek.ToString(), AppsLogger.LogLevel.LOG_ERROR);

            return currentWeek.ToString();
        }

        /// <summary>
        /// To Check whether the firmware is PERF firmare of DEBUG firmware
        /// </summary>
        /// <returns></returns>
        public static bool IsPerfOrDebugFirmware()
        {
            CommonDefines.FIRMWARE_TYPE firmwareType = DeviceInfo.GetInstance().FirmwareType;

            // PERF and DEBUG firmware both return true, and RELEASE returns false.
            if (firmwareType == CommonDefines.FIRMWARE_TYPE.PERF || firmwareType == CommonDefines.FIRMWARE_TYPE.DEBUG)
            {
                return true;
            }
            else
            {
                return false;
            }

        }

        /// <summary>
        /// To Check whether the firmware is RELEASE firmware
        /// </summary>
        /// <returns></returns>
        public static bool IsReleaseFirmware()
        {
            // Only RELEASE returns true. If FirmwareType holds a value other than RELEASE, PERF or
            // DEBUG, both this method and IsPerfOrDebugFirmware return false.
            if (DeviceInfo.GetInstance().FirmwareType == CommonDefines.FIRMWARE_TYPE.RELEASE)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
