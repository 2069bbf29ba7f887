/*
 * Answers questions about the TV it runs on for the search service: feature flags, version
 * strings, product type, resolution, keyboard language, ambient mode and screen orientation,
 * mostly read from system_info keys and logged through SearchLogger. Several getters keep their
 * first successful answer in instance fields, so callers go through the shared Instance to reuse
 * those caches. Many lookups catch exceptions and fall back to a default such as 0, false or an
 * empty string, so a failed read looks like a real value to the caller. CheckIfNeedRestData and
 * its helper are the only code here that writes: they rewrite reset flags in system settings and
 * clear stored search history.
 */
using System;
using System.Globalization;
using Tizen.TV.DownloadableApplications;
using Tizen.TV.System;
using Tizen.TV.System.Config;
using Tizen.TV.System.DisplayRotator;
using Tizen.TV.System.Manager;
using Tizen.TV.Device.Terms;
using Tizen.TV.Broadcast.Hybridcast.TVPlus;

namespace Tizen.TV.Service.CommonSearch
{
    class TVStatusGetter
    {
        /// <summary>
        /// Shared instance; the constructor is public too, so any other instance made elsewhere has
        /// its own separate caches.
        /// </summary>
        public static readonly TVStatusGetter Instance = new TVStatusGetter();
        /// <summary>
        /// Created lazily by GetFreesiaVersion on first use and reused afterwards.
        /// </summary>
        private ITVPlus pTVPlusAPI = null;
        /// <summary>
        /// -1 means not read yet; GetProductType replaces it with the first value read from
        /// system_info.
        /// </summary>
        private int productType = -1;
        //cache - doesn't change
        private string freesiaVer = "";
        //cache - doesn't change
        private string vendorCode = "";
        /// <summary>
        /// 0 means not read yet; GetMaxResolutionWidth caches the first successful read here, and
        /// GetMaxResolutionHeight does the same with the next field.
        /// </summary>
        private int maxResolutionWidth = 0;
        private int maxResolutionHeight = 0;
        /// <summary>
        /// Empty means not read yet, so a failed or empty read is retried on the next call to
        /// GetLocalSet.
        /// </summary>
        private string localSet = "";

        public TVStatusGetter()
        {
        }
        /// <summary>
        /// Despite the name, reads no values itself; it only registers the settings and vconf
        /// change callbacks in the two wrappers.
        /// </summary>
        public void UpdateInfoFromVconf()
        {
            SearchLogger.I("start");
            SystemSettingsWrapper.Instance.SetChangedCbEvents();
            VconfWrapper.Instance.SetNotifyKeyChangedEvents();
            SearchLogger.I("end");
        }

        public string GetFreesiaVersion()
        {
            // An empty cache is treated as not yet read, so the TV Plus API is queried again on
            // every call until it yields a non-empty version.
            if (freesiaVer != "") {
                SearchLogger.Log($"freesiaVer: {freesiaVer}");
                return freesiaVer;
            }
            if (pTVPlusAPI == null) {
                pTVPlusAPI = Broadcast.Hybridcast.HybridcastAPIFactory.GetTVPlusAPI();
            }
            // The API fills freesiaVer through the ref argument; on a false result the caller gets
            // an empty string.
            if (pTVPlusAPI.GetFreesiaVersion(ref freesiaVer) != true) {
                return "";
            }
            SearchLogger.Log($"value: {freesiaVer}");
            return freesiaVer;
        }

        public string GetSWVersion()
        {
            string ret = "";
            try
            {
                // On any exception the empty default is returned, so callers cannot tell a failed
                // read from a missing version.
                ret = system_info.GetString(SystemInfoKeye.Version);
                SearchLogger.Log("value: " + ret);
            }
            catch (Exception e)
            {
                SearchLogger.Log("Exception : " + e.Message);
            }
            return ret;
        }

        public int GetDTVType()
        {
            int ret = 0;
            try
            {
                // Falls back to 0 when the key cannot be read, and IsTripletSupported then reports
                // false.
                ret = system_info.GetInt(SystemInfoKeye.DtvType);
                SearchLogger.Log("---value: " + ret.ToString());
            }
            catch (Exception e)
            {
                SearchLogger.Log("Exception : " + e.Message);
            }
            return ret;
        }

        public bool IsTripletSupported()
        {
            int dtvType = GetDTVType();
            // Only DTV types 1 and 2 report triplet support; every other value, including the
            // fallback 0, returns false.
            if (dtvType == 1 || dtvType == 2)
            {
                SearchLogger.Log("--Triplet is supported! need to use TVS API to get major / minor / channel_number.");
                return true;
            }

            return false;
        }

        public void CheckIfNeedRestData()
        {
            try
            {
                // The reset flag is either 1 or 2 (a fresh request), a four-digit code above 1000
                // (a request already handled by one side), or exactly 1000 (handled by both).
                int ret = SystemSettingsWrapper.Instance.GetSearchAllReset();
                SearchLogger.Log("factory reset vocnf value : " + ret.ToString());
                if (ret == 1 || ret == 2)
                {
                    // Digits of the code being built are, in order, a leading 1, the request
                    // value, and two slots that hold the request value while a side has not yet
                    // cleared its data.
                    string[] vconfValues = { "1", "0", "0", ret.ToString() };
                    if (CommonFunction.GetCallerID() == CommonFunction.GetSearchAllAppName())
                    { // send by searchall
                        vconfValues[1] = ret.ToString();
                        vconfValues[2] = ret.ToString();
                        vconfValues[3] = "0";
                        // Example: ret 1 from the search-all caller gives "1","1","1","0", so 1110
                        // is stored; the remaining 1 in the third slot marks the other side as
                        // still pending.
                        ClearDataAfterFactoryRest(int.Parse(vconfValues[0] + vconfValues[1] + vconfValues[2] + vconfValues[3], CultureInfo.InvariantCulture));
                    }
                    else
                    { // send by smart hub
                        vconfValues[1] = ret.ToString();
                        // Example: ret 2 from any other caller gives "1","2","0","2", so 1202 is
                        // stored, leaving the fourth slot pending for the search-all caller.
                        ClearDataAfterFactoryRest(int.Parse(vconfValues[0] + vconfValues[1] + vconfValues[2] + vconfValues[3], CultureInfo.InvariantCulture));
                    }
                }
                else if (ret > 1000)
                {
                    string vconfStr = ret.ToString();
                    // Only the first four digits are read, one character each, so the code is
                    // expected to have exactly four digits.
                    string[] vconfValues = { vconfStr.Substring(0, 1), vconfStr.Substring(1, 1),
                                             vconfStr.Substring(2, 1), vconfStr.Substring(3, 1) };
                    if (CommonFunction.GetCallerID() == CommonFunction.GetSearchAllAppName())
                    {  // update smart hub value
                        // Example: the search-all caller sees 1101, clears the fourth digit and
                        // stores 1100; a code with that digit already 0 causes no write and no
                        // clearing.
                        if (vconfValues[3] == "1" || vconfValues[3] == "2")
                        {
                            vconfValues[3] = "0";
                            ClearDataAfterFactoryRest(int.Parse(vconfValues[0] + vconfValues[1] + vconfValues[2] + vconfValues[3], CultureInfo.InvariantCulture));
                        }
                    }
                    else
                    {  // update searchall value
                        // Example: another caller sees 1110, clears the third digit and stores
                        // 1100.
                        if (vconfValues[2] == "1" || vconfValues[2] == "2")
                        {
                            vconfValues[2] = "0";
                            ClearDataAfterFactoryRest(int.Parse(vconfValues[0] + vconfValues[1] + vconfValues[2] + vconfValues[3], CultureInfo.InvariantCulture));
                        }
                    }
                }
                else if (ret == 1000)
                {
                    SystemSettingsWrapper.Instance.SetSearchAllReset(0);
                }
                // A separate flag, checked on every call whatever the reset code was: 0 asks for
                // history to be cleared once, and it is set to 1 before clearing so the request is
                // not handled twice.
                int smartHubVconf = SystemSettingsWrapper.Instance.GetSmartHubResetSearchAll();
                SearchLogger.Log("smart hub value : " + smartHubVconf.ToString());
                if (smartHubVconf == 0)
                {
                    SearchLogger.Log("need reset history keywords");
                    SystemSettingsWrapper.Instance.SetSmartHubResetSearchAll(1);
                    //clear data
                    RecentSearchSelectionCollection.Instance.ClearAllData();
                    RecentKeywordCollection.Instance.ClearAllKeyword();
                    SearchStorage.Instance.SetItem("UseUSBData", "");
                    SearchStorage.Instance.SetItem("TunableCheck", "");
                }
            }
            catch (Exception e)
            {
                // Any failure, for example an int.Parse or Substring error on an unexpected code,
                // stops the rest of the reset handling for this call and is only logged.
                SearchLogger.Log("Catch Exception : " + e);
            }
        }

        /// <summary>
        /// Stores the updated reset code first and then clears recent selections, recent keywords
        /// and the two storage items, the same set cleared by the smart-hub flag branch above.
        /// </summary>
        private void ClearDataAfterFactoryRest(int vconfValue)
        {
            SearchLogger.Log("need reset history keywords");
            SearchLogger.Log("vconfValue : " + vconfValue.ToString());
            SystemSettingsWrapper.Instance.SetSearchAllReset(vconfValue);
            //clear data
            RecentSearchSelectionCollection.Instance.ClearAllData();
            RecentKeywordCollection.Instance.ClearAllKeyword();
            SearchStorage.Instance.SetItem("UseUSBData", "");
            SearchStorage.Instance.SetItem("TunableCheck", "");
        }

        public bool IsChineseKeyboard()
        {
            int val = SystemSettingsWrapper.Instance.GetKeyboardLanguage();
            // Chinese in any of its five keyboard variants counts; every other keyboard value
            // returns false.
            if (val == CommonDefine.KEYBOARD_LANGUAGE_CHINESE
                || val == CommonDefine.KEYBOARD_LANGUAGE_CHINESE_HONGKONG
                || val == CommonDefine.KEYBOARD_LANGUAGE_CHINESE_SIMPLIFIED
                || val == CommonDefine.KEYBOARD_LANGUAGE_CHINESE_SINGAPORE
                || val == CommonDefine.KEYBOARD_LANGUAGE_CHINESE_TRADITIONAL)
            {
                return true;
            }
            return false;
        }

        public string GetVendorCode()
        {
            // Like the version cache, an empty value counts as not read, so a failed lookup is
            // retried on the next call.
            if (vendorCode != "") {
                SearchLogger.Log($"vendorCode: "+ vendorCode);
                return vendorCode;
            }
            try
            {
                vendorCode = system_info.GetCustomString("com.quavilor/featureconf/product.manufacturer");
                SearchLogger.Log($"vendorCode: " + vendorCode);
            }
            catch (Exception e)
            {
                SearchLogger.Log("Exception : " + e.Message);
            }
            return vendorCode;
        }

        /// <summary>
        /// The product type (feature product.product_type) of a monitor, which gets the BD model group.
        /// </summary>
        public const int DEVICE_TYPE_MONITOR = 2;

        public int GetProductType()
        {
            try
            {
                // The cached value is read once; if that read throws, productType stays -1 and
                // both the return value and the next call's retry follow from that.
                if (productType == -1) {
                    productType = system_info.GetCustomInt("com.quavilor/featureconf/product.product_type");
                }
                SearchLogger.Log("type: " + productType.ToString());
            }
            catch (Exception e)
            {
                SearchLogger.Log("Exception : " + e.Message);
            }
            return productType;
        }

        public bool IsLicenseModel()
        {
            // Any vendor code other than "Quavilor" counts, including an empty string when the
            // lookup failed.
            if (GetVendorCode() != "Quavilor")
            {
                return true;
            }
            return false;
        }

        public bool IsSeroTv()
        {
            // A new rotator is created and subscribed on every call; the return value comes from
            // its current Orientation, while the handler updates the entry state later if a
            // DataUpdated event arrives.
            DisplayRotator dispRot = new DisplayRotator();
            dispRot.DataUpdated += DispRot_DataUpdated;
            SearchLogger.Log("dispRot.Orientation = " + dispRot.Orientation);
            if (dispRot.Orientation == DisplayRotatorOrientation.PortraitReverse
                || dispRot.Orientation == DisplayRotatorOrientation.PortraitNormal) {
                return true;
            }
            return false;
        }

        private void DispRot_DataUpdated(object sender, DisplayRotatorDataUpdatedEventArgs e)
        {
            SearchLogger.Log("e.Status = " + e.Status);
            SearchLogger.Log("e.Orientation = " + e.Orientation);
            // Updates from a status other than Succeed leave the stored flag unchanged.
            if (e.Status == DisplayRotatorStatus.Succeed) {
                if (e.Orientation == DisplayRotatorOrientation.PortraitReverse
                    || e.Orientation == DisplayRotatorOrientation.PortraitNormal) {
                    StateMachine.EnterPointState.isSeroTV = true;
                }
                else {
                    StateMachine.EnterPointState.isSeroTV = false;
                }
            }
        }

        public bool IsSmartMonitor()
        {
            bool ret = false;
            try
            {
                // false when the feature key cannot be read.
                ret = system_info.GetCustomBoolean("com.quavilor/featureconf/product.smart_monitor_feature_support");
                SearchLogger.Log("isSmartMonitor: " + ret.ToString());
            }
            catch (Exception e)
            {
                SearchLogger.Log("Exception : " + e.Message);
            }
            return ret;
        }

        private bool IsAmbientModeOn()
        {
            try
            {
                AmbientMode mode = Deviced.GetAmbientMode();
                SearchLogger.Log("-----GetAmbientMode === " + mode.ToString());
                // Any mode other than Off counts as on; an exception while reading the mode is
                // treated as off.
                if (mode != AmbientMode.Off)
                {
                    return true;
                }
            }
            catch (Exception e)
            {
                SearchLogger.Log("----- exception error " + e);
            }
            return false;
        }

        public bool IsAmbientOrArtStoreType()
        {
            // The type is only queried when the mode is on, so an off mode returns false without
            // calling GetAmbientModeType.
            bool bRet = IsAmbientModeOn();
            if (bRet != true)
            {
                SearchLogger.Log("----- AmbientMode is Off , no need to check GetAmbientModeType()");
                return false;
            }

            try
            {
                AmbientModeType type = Deviced.GetAmbientModeType();
                SearchLogger.Log("-----GetAmbientModeType === " + type.ToString());
                // Only the Ambient and ArtStore types return true; other types and read failures
                // return false.
                if (type == AmbientModeType.Ambient || type == AmbientModeType.ArtStore)
                {
                    return true;
                }
            }
            catch (Exception e)
            {
                SearchLogger.Log("----- exception error " + e);
            }
            return false;
        }

        public bool IsServerTypeDevelopmentOrDeveloping()
        {
            AppManager appManager = new AppManager();
            AppManager.DebugInfo debugInfo = appManager.GetDebugInfo();
            // A null debug info, or any server type other than the two listed strings, returns
            // false.
            if (debugInfo != null)
            {
                if (debugInfo.ServerType == "development"
                    || debugInfo.ServerType == "developing")
                {
                    return true;
                }
            }
            return false;
        }

        public bool IsGameSupported()
        {
            return VconfWrapper.Instance.IsCategorySupported("d/game.category");
        }

        public int GetScreenResolution()
        {
            int ret = 0;
            try
            {
                // Returns 0 when the key cannot be read.
                ret = system_info.GetCustomInt("com.quavilor/featureconf/appfw.aul_extension.pillarbox_resolution");
                SearchLogger.Log("value: " + ret.ToString());
            }
            catch (Exception e)
            {
                SearchLogger.Log("Exception : " + e.Message);
            }
            return ret;
        }

        public bool Is4KTV()
        {
            // Both the cached maximum width and height must match exactly; the fallback sizes 1920
            // and 1080 used on a failed read therefore give false.
            if (GetMaxResolutionWidth() == 3840
                && GetMaxResolutionHeight() == 2160) {
                return true;
            }
            return false;
        }

        public double GetScreenRatio()
        {
            SearchLogger.Log("CommonDefine.SCREEN_W: " + CommonDefine.SCREEN_W);
            SearchLogger.Log("CommonDefine.SCREEN_H: " + CommonDefine.SCREEN_H);
            // The value is computed from the two CommonDefine constants on every call and is not
            // cached.
            return CommonDefine.SCREEN_W / CommonDefine.SCREEN_H;
        }

        public int GetMaxResolutionWidth()
        {
            if (maxResolutionWidth != 0) {
                SearchLogger.Log("maxResolutionWidth: " + maxResolutionWidth.ToString());
                return maxResolutionWidth;
            }
            try
            {
                maxResolutionWidth = system_info.GetCustomInt("com.quavilor/featureconf/graphics.max_resolution_width");
                SearchLogger.Log("maxResolutionWidth: " + maxResolutionWidth.ToString());
            }
            catch (Exception e)
            {
                SearchLogger.Log("Exception : " + e.Message);
                // The fallback width is returned but not stored, so the field stays 0 and the next
                // call tries system_info again.
                return 1920;
            }
            return maxResolutionWidth;
        }

        public int GetMaxResolutionHeight()
        {
            if (maxResolutionHeight != 0) {
                SearchLogger.Log("maxResolutionHeight: " + maxResolutionHeight.ToString());
                return maxResolutionHeight;
            }
            try
            {
                maxResolutionHeight = system_info.GetCustomInt("com.quavilor/featureconf/graphics.max_resolution_height");
                SearchLogger.Log("maxResolutionHeight: " + maxResolutionHeight.ToString());
            }
            catch (Exception e)
            {
                SearchLogger.Log("Exception : " + e.Message);
                // As with the width, the fallback height is not cached and the next call retries
                // the read.
                return 1080;
            }
            return maxResolutionHeight;
        }

        public bool IsSystemInfoKey360vrSupport()
        {
            bool ret = false;
            try
            {
                // false when the key cannot be read.
                ret = system_info.GetBoolean(SystemInfoKeye.Ro360vrSupport);
                SearchLogger.Log("isSupport: " + ret.ToString());
            }
            catch (Exception e)
            {
                SearchLogger.Log("Exception : " + e.Message);
            }
            return ret;

        }
        public bool IsFrameTVSupport()
        {
            bool ret = false;
            try
            {
                // false when the key cannot be read, which also makes GetPromtionMessage pick the
                // general message.
                ret = system_info.GetCustomBoolean("com.quavilor/featureconf/frame_tv");
                SearchLogger.Log("isSupport: " + ret.ToString());
            }
            catch (Exception e)
            {
                SearchLogger.Log("Exception : " + e.Message);
            }
            return ret;

        }
        public bool IsAmbientScreenSupport()
        {
            bool ret = false;
            try
            {
                // false when the key cannot be read.
                ret = system_info.GetCustomBoolean("com.quavilor/featureconf/ambient_screen_support");
                SearchLogger.Log("isSupport: " + ret.ToString());
            }
            catch (Exception e)
            {
                SearchLogger.Log("Exception : " + e.Message);
            }
            return ret;

        }
        public string GetPromtionMessage()
        {
            SearchLogger.Log("---start---");
            try
            {
                // The artwork message needs both features; if either check is false the general
                // video message is used, and the same message is returned if anything in this
                // block throws.
                if (IsFrameTVSupport() && IsAmbientScreenSupport())
                {
                    return SearchTextResources.TextResources.Resources.TV_SID_SEARH_CBAUG_SEARCH_VIDEO_DECOR_ARTWORK_MSG;
                }
                return SearchTextResources.TextResources.Resources.TV_SID_SEARCH_CBOCT_SEARCH_VIDEO_CONTENT_OVER_WORLD;
            }
            catch (Exception e)
            {
                SearchLogger.E("Exception : " + e.Message);
                return SearchTextResources.TextResources.Resources.TV_SID_SEARCH_CBOCT_SEARCH_VIDEO_CONTENT_OVER_WORLD;
                
            }
        }

        public string GetLocalSet()
        {
            if (localSet == "") {
                try
                {
                    // Stays empty on failure, so the next call tries system_info again.
                    localSet = system_info.GetString(SystemInfoKeye.LocalSet);
                    SearchLogger.Log($"value: {localSet}");
                }
                catch (Exception e)
                {
                    SearchLogger.Log("Exception : " + e.Message);
                }
            }
            return localSet;
        }
    }
}
