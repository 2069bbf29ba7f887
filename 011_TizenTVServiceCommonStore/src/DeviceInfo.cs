/*
 * Keeps one shared snapshot of TV device settings for the store: model, country, language, memory,
 * accessibility flags, parental lock, remote configuration values and firmware type. Init fills
 * every value once through InitDeviceInfo, which reads system configuration keys, system info and
 * wrapper calls. Init then registers change callbacks for language, accessibility and parental
 * lock. Those callbacks refresh the cached fields and pass the change on through EventMediator, or
 * clear local storage and request an app exit. Callers read the values back through Instance or
 * GetInstance.
 */
using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.System;
using Tizen.TV.System.Config;

namespace Tizen.TV.Service.CommonStore
{
    public class DeviceInfo
    {
        /// <summary>
        /// Created eagerly with the class, so Instance and GetInstance return the same object; its
        /// fields stay empty until Init or InitDeviceInfo runs.
        /// </summary>
        private static DeviceInfo instance = new DeviceInfo();
        /// <summary>
        /// Byte count that UpdateMemoryInfo reserves for wall contents when that feature is
        /// supported; it is reduced by whatever wall content size is already stored.
        /// </summary>
        private long MAX_WALL_CONTENTS_SIZE = 7340032000;
        /// <summary>
        /// The backing fields below are written only by InitDeviceInfo and the change callbacks;
        /// callers see them through read-only properties.
        /// </summary>
        private bool highContrast;
        private bool enlarge;
        private string addToHomeType;
        private bool bTTSOn;

        /// <summary>
        /// Replaced with a new object on each GetCommonConfigurationInfo call; it stays null if
        /// that method never runs.
        /// </summary>
        private Tizen.TV.DownloadableApplications.ComSS.ComSSAPI comssApi = null;
        /// <summary>
        /// Starts as NONE, which GetFarmwareType treats as "not yet resolved".
        /// </summary>
        private CommonDefines.FIRMWARE_TYPE firmwareType = CommonDefines.FIRMWARE_TYPE.NONE;

        public static DeviceInfo Instance { get { return instance; } }
        public static DeviceInfo GetInstance()
        {
                 return instance;
        }


        public DeviceInfo() { }

        public string Modelid { get; set; }
        public string ProductName { get; set; }
        public string Countrycode { get; set; }
        public string Lang { get; set; }
        public string Resolution { get; set; }
        public string Firmcode { get; set; }
        public string Duid { get; set; }
        public string ShareResPath { get; set; }

        /// <summary>
        /// UsedMemory, AvailableMemory and TotalMemory are filled together by UpdateMemoryInfo;
        /// wall-content adjustments can leave Used plus Available different from Total.
        /// </summary>
        public long UsedMemory { get; set; }

        public long AvailableMemory { get; set; }

        public long TotalMemory { get; set; }

        public bool LiteMode { get; set; }

        /// <summary>
        /// Right to Left
        /// </summary>
        public bool IsReversed { get; set; } = false;

        public bool IsHotelMode { get; set; }
        public bool IsSeroMode { get; set; }
        public bool IsRemovableByCountry { get; set; }

        public bool bParentalLock { get; set; }

        /// <summary>
        /// Read once from a custom system-info integer during InitDeviceInfo and not refreshed
        /// later.
        /// </summary>
        public long MovieRemoveThreshold { get; set; }

        /// <summary>
        /// IsEnforceLogin, IsUpdateNotification and IsAgeLock hold raw strings from the remote
        /// configuration lookup; each is "" when that lookup is unavailable, and can be null if the
        /// lookup returns a non-string.
        /// </summary>
        public string IsEnforceLogin { get; set; }

        public string IsUpdateNotification { get; set; }
        public string IsAgeLock { get; set; }

        /// <summary>
        /// Returns the value read from the add-to-home key, cached at init time.
        /// </summary>
        public string AddToHomePkgName
        {
            get { return addToHomeType; }
        }

        public bool HighContrast
        {
            get
            {
                return highContrast;
            }
        }

        public bool Enlarge
        {
            get
            {
                return enlarge;
            }
        }

        public bool TTSOn
        {
            get
            {
                return bTTSOn;
            }
        }

        public CommonDefines.FIRMWARE_TYPE FirmwareType
        {
            get
            {
                return firmwareType;
            }
        }

        /// <summary>
        /// Call once before reading values; it loads everything first so that no callback can see
        /// unset fields.
        /// </summary>
        public void Init()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);

            InitDeviceInfo();

            // Each registration passes null user data, so callbacks rely on this singleton's state
            // rather than on the native arguments.
            VconfWrapper.NotifyKeyChanged(CommonDefines.DB_MENU_WIDGET_LANGUAGE, OnLanguageChange, null);
            VconfWrapper.NotifyKeyChanged(CommonDefines.DB_MENU_SYSTEM_ACCESSIBILITY_HIGHCONTRAST, OnHighConstrastChange, null);
            VconfWrapper.NotifyKeyChanged(CommonDefines.DB_MENU_SYSTEM_ACCESSIBILITY_FOCUSZOOM, OnEnlargeChange, null);
            VconfWrapper.NotifyKeyChanged(CommonDefines.DB_SETTING_ACCESSIBILITY_TTS, OnTTSChange, null);

            VconfWrapper.NotifyKeyChanged(CommonDefines.DB_SETTING_PARENTAL_LOCK, OnParentalLockStateChanged, null);
            
        }

        /// <summary>
        /// Order matters here: Lang must be read before IsOSDReversed, which calls StartsWith on
        /// it, and Init calls this method before any callback is registered.
        /// </summary>
        public void InitDeviceInfo()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);

            // LiteMode comes from the platform smart type reported by system info, not from a
            // setting key.
            LiteMode = IsLiteMode();
            AppsLogger.Log("liteMode:" + LiteMode.ToString(), AppsLogger.LogLevel.LOG_ERROR);

            Modelid = VconfWrapper.GetString(CommonDefines.DB_COMSS_MODELID);
            AppsLogger.Log("Modelid :" + Modelid, AppsLogger.LogLevel.LOG_ERROR);
            Countrycode = VconfWrapper.GetString(CommonDefines.DB_COMSS_COUNTRYCODE);
            // Stored in raw form, for example en_US.UTF-8; GetLanguage and GetLanguageCode turn it
            // into shorter forms.
            Lang = VconfWrapper.GetString(CommonDefines.DB_MENU_WIDGET_LANGUAGE);
            Resolution = CommonDefines.RESOLUTION;
            Firmcode = WasWrapper.GetInfolinkVer();
            AppsLogger.Log("infolink version:" + Firmcode, AppsLogger.LogLevel.LOG_ERROR);
            Duid = VconfWrapper.GetString(CommonDefines.DB_COMSS_DUID);
            // The accessibility keys hold integers; Convert.ToBoolean maps 0 to false and any
            // other value to true.
            highContrast = Convert.ToBoolean(VconfWrapper.GetInt(CommonDefines.DB_MENU_SYSTEM_ACCESSIBILITY_HIGHCONTRAST));
            enlarge = Convert.ToBoolean(VconfWrapper.GetInt(CommonDefines.DB_MENU_SYSTEM_ACCESSIBILITY_FOCUSZOOM));
            addToHomeType = VconfWrapper.GetString(CommonDefines.DB_ADDTOHOME_TYPE);
            AppsLogger.Log("addToHomeType :" + addToHomeType, AppsLogger.LogLevel.LOG_ERROR);
            UpdateMemoryInfo();
            // get movie threshold value.
            MovieRemoveThreshold = system_info.GetCustomInt("com.quavilor/featureconf/store_mode_movie_removal_threshold");
            // OSD Reversed information.
            IsReversed = IsOSDReversed();
            AppsLogger.Log("IsReversed :" + IsReversed.ToString(), AppsLogger.LogLevel.LOG_ERROR);

            // Resolves the shared resource folder of the store package; it is logged but not
            // checked.
            ShareResPath = CommonOperation.GetPkgSharedResPath("com.quavilor.tv.store");
            AppsLogger.Log("ShareResPath :" + ShareResPath, AppsLogger.LogLevel.LOG_ERROR);

            // Read a second time inside the log call only for comparison in the log; the stored
            // value is the first read.
            bTTSOn = VconfWrapper.GetBool(CommonDefines.DB_SETTING_ACCESSIBILITY_TTS);
            AppsLogger.Log("bTTSOn :" + bTTSOn.ToString() + ",GetVconfBool:" + VconfWrapper.GetBool(CommonDefines.DB_SETTING_ACCESSIBILITY_TTS), AppsLogger.LogLevel.LOG_ERROR);

            // Always false after init; nothing in this class sets it to true.
            IsSeroMode = false;

            // add isRemovableByCountry information
            ProductName = CommonStatusFunction.GetProductName();
            // ProductName is set just before this; GetRemovableByCountry itself reads only its own
            // key.
            IsRemovableByCountry = GetRemovableByCountry();
            AppsLogger.Log("IsRemovableByCountry : " + IsRemovableByCountry.ToString(), AppsLogger.LogLevel.LOG_ERROR);

            // Uses the static helper, so a failed read leaves the lock on, as CheckParentalLock
            // defaults to true.
            bParentalLock = CheckParentalLock();

            // May also turn off the app auto-update setting as a side effect; see below.
            GetCommonConfigurationInfoFromComSSAPI();
            // firmwareType is still NONE on the first pass, so this probes the marker files; a
            // later InitDeviceInfo call returns the cached type unless it was NONE.
            firmwareType = GetFarmwareType();
            AppsLogger.Log("firmwareType :" + firmwareType.ToString(), AppsLogger.LogLevel.LOG_ERROR);

            string debugInfo = system_info.GetString(SystemInfoKeye.SystemInfoKeyBuildString);
            AppsLogger.Log("SystemInfoKeyBuildString: " + debugInfo, AppsLogger.LogLevel.LOG_ERROR);
        }

        /// <summary>
        /// Fetches three remote configuration keys in turn; one try block wraps them, so an
        /// exception skips the remaining keys and leaves them at their previous values.
        /// </summary>
        private void GetCommonConfigurationInfoFromComSSAPI() {
            try{
                AppsLogger.Log("GetCommonConfigurationInfoFromComSSAPI In", AppsLogger.LogLevel.LOG_ERROR);
                IsEnforceLogin = GetCommonConfigurationInfo("enforceLogin");
                AppsLogger.Log("IsEnforceLogin = "+IsEnforceLogin, AppsLogger.LogLevel.LOG_ERROR);
                IsUpdateNotification = GetCommonConfigurationInfo("updateNotification");
                AppsLogger.Log("IsUpdateNotification = "+IsUpdateNotification, AppsLogger.LogLevel.LOG_ERROR);
                // When updateNotification is exactly "1", the auto-update menu setting is forced
                // to false; any other value, including empty, leaves it as is.
                if(!String.IsNullOrEmpty(IsUpdateNotification) && IsUpdateNotification == "1"){
                    AppsLogger.Log("IsUpdateNotification == 1,  need hide autoupdate button.", AppsLogger.LogLevel.LOG_ERROR);
                    VconfWrapper.SetBool(CommonDefines.DB_MENU_SMARTHUB_APP_AUTO_UPDATE, false);
                }
                IsAgeLock = GetCommonConfigurationInfo("ageLock");
                AppsLogger.Log("IsAgeLock = "+IsAgeLock, AppsLogger.LogLevel.LOG_ERROR);
            }catch(Exception e){
                AppsLogger.E("Exception = "+e.Message);
            }


        }

        /// <summary>
        /// Looks up one configuration key through a ComSS method found by reflection, so this code
        /// still runs on builds whose API lacks that method. It returns "" when the method is
        /// absent or throws, and null when the result is not a string.
        /// </summary>
        private string GetCommonConfigurationInfo(string propertyKey)
        {
            AppsLogger.Log("propertyKey = "+propertyKey, AppsLogger.LogLevel.LOG_ERROR);
            string ret = "";
            try
            {
                AppsLogger.Log("GetCommonConfigurationInfo In", AppsLogger.LogLevel.LOG_ERROR);
                comssApi = new Tizen.TV.DownloadableApplications.ComSS.ComSSAPI();
                // GetMethod by name alone; with more than one overload of this name it throws,
                // which the catch below turns into "".
                var methodInfo = comssApi.GetType().GetMethod("GetGPMUrlConfigProperties");
                AppsLogger.Log("methodInfo = "+methodInfo, AppsLogger.LogLevel.LOG_ERROR);
                if (null != methodInfo)
                {
                    AppsLogger.Log("comSS API : GetGPMUrlConfigProperties exist!", AppsLogger.LogLevel.LOG_ERROR);
                    var param = new object[] {
                        propertyKey
                    };
                    // The cast with "as" gives null rather than throwing when the call returns
                    // something other than a string.
                    ret = methodInfo.Invoke(comssApi, param) as string;
                    AppsLogger.Log("propertyValue = "+ret, AppsLogger.LogLevel.LOG_ERROR);
                }
                else
                {
                    AppsLogger.Log("There is no ComSS API : GetGPMUrlConfigProperties", AppsLogger.LogLevel.LOG_ERROR);
                }

            }
            catch (Exception e)
            {
                AppsLogger.E("Exception = " + e.Message);
            }

            return ret;
        }

        /// <summary>
        /// Returns the stored previous hardware DUID, or null when it is missing, empty or the read
        /// throws, so callers only need a null check.
        /// </summary>
        public string GetPreHwduid()
        {
            AppsLogger.Log("GetPreHwduid In", AppsLogger.LogLevel.LOG_ERROR);
            try
            {
                string preHwduid = VconfWrapper.GetString(CommonDefines.DB_COMSS_PRE_HWDUID);
                AppsLogger.Log("GetPreHwduid preHwduid = " + preHwduid, AppsLogger.LogLevel.LOG_ERROR);
                if (preHwduid != null && preHwduid != "")
                {
                    return preHwduid;
                }
            }catch(Exception e)
            {
                AppsLogger.Log("GetPreHwduid Exception = " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
            }
            return null;
        }

        /// <summary>
        /// Only the exact lowercase string "true" counts; "True", "1", null or a read error all
        /// give false.
        /// </summary>
        private bool GetRemovableByCountry()
        {
            try
            {
                AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
                string removableByCountry = VconfWrapper.GetString("db/was/removable_by_country");
                AppsLogger.Log("removable_by_country value = " + removableByCountry, AppsLogger.LogLevel.LOG_ERROR);
                // if value of removable_by_country is "true", return true.
                if (removableByCountry == "true")
                {
                    return true;
                }
            }
            catch (Exception e)
            {
                AppsLogger.Log("Exception = " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
            }

            return false;
        }

        /// <summary>
        /// Parses a "used/total" byte string from the web application service, then, on
        /// wall-capable devices, takes stored wall content out of used memory and reserves the rest
        /// of the wall allowance from available memory. Example: "0/717000" gives Used 0, Total
        /// 717000, Available 717000.
        /// </summary>
        public void UpdateMemoryInfo()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);

            string localMemory = WasWrapper.GetUsedMemoryByte();

            //Example: 0/717000 (current/cap)
            AppsLogger.Log("localMemory=" + localMemory, AppsLogger.LogLevel.LOG_ERROR);
            // No catch here: a value without '/' or with non-numeric parts makes long.Parse throw
            // to the caller, which during init stops InitDeviceInfo at this step.
            this.UsedMemory = long.Parse(localMemory.Substring(0, localMemory.IndexOf('/')), CultureInfo.InvariantCulture);
            this.TotalMemory = long.Parse(localMemory.Substring(localMemory.IndexOf('/') + 1), CultureInfo.InvariantCulture);
            // Computed before any wall adjustment, so Available starts as Total minus Used.
            this.AvailableMemory = this.TotalMemory - this.UsedMemory;
            AppsLogger.Log("UsedMemory=" + UsedMemory + ", TotalMemory =" + TotalMemory + ", AvailableMemory =" + AvailableMemory, AppsLogger.LogLevel.LOG_ERROR);
            #region Changes for the wall content
            // The region below runs only on devices reporting wall support; otherwise the plain
            // values stand.
            if(CommonStatusFunction.IsTheWallSupport())
            {
                AppsLogger.Log("Old this.UsedMemory = " + this.UsedMemory, AppsLogger.LogLevel.LOG_ERROR);
                AppsLogger.Log("Old this.AvailableMemory = " + this.AvailableMemory, AppsLogger.LogLevel.LOG_ERROR);
                long wallSize = GetReadVconfValueForWALL();
                wallSize = wallSize * 1000;// Convert kb to bytes
                // Case where the wall contents are stored in residence memory
                this.UsedMemory = this.UsedMemory - wallSize > 0 ? this.UsedMemory - wallSize : 0;
                // Reserves the unused part of the wall allowance. Example: Available 8,000,000,000
                // and a stored value of 1000 (1,000,000 bytes) gives 8,000,000,000 −
                // (7,340,032,000 − 1,000,000) = 660,968,000; a negative result is clamped to 0 on
                // the next line.
                long remainingAvailableMemory = (this.AvailableMemory - (MAX_WALL_CONTENTS_SIZE - wallSize));
                this.AvailableMemory = remainingAvailableMemory > 0 ? remainingAvailableMemory : 0;
                AppsLogger.Log("New this.UsedMemory = " + this.UsedMemory, AppsLogger.LogLevel.LOG_ERROR);
                AppsLogger.Log("New this.AvailableMemory = " + this.AvailableMemory, AppsLogger.LogLevel.LOG_ERROR);
            }
            #endregion
        }

        /// <summary>
        /// Get VCONF_WALL_CONTENTSIZE value
        /// </summary>
        private long GetReadVconfValueForWALL()
        {
            // Returns the wall content size as stored in the key, or 0 when reading fails, which
            // makes UpdateMemoryInfo reserve the full allowance.
            try
            {
                AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
                int readVconfValue = VconfWrapper.GetInt("memory/ambientscreen/wallcontentsize");
                AppsLogger.Log("readVconfValue = " + readVconfValue, AppsLogger.LogLevel.LOG_ERROR);
                return readVconfValue;
            }
            catch (Exception e)
            {
                AppsLogger.Log("Exception = " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
            }
            return 0;
        }

        /// <summary>
        /// Get the language as {xx-XX} expect to be used in TTS format.
        /// Some content, like translated text, are expect to use in long format
        /// Some content, like translated multimedia, are expect to use in short format
        /// </summary>
        public string GetLanguage()
        {
            //Normal Language has format : {xx_XX}, that is 2 English letters, 1 underscore and 2 more English letters
            String strLang = "en";
            // Re-reads the setting on each call and overwrites the cached Lang, so
            // OnLanguageChange compares later values against this read.
            Lang = VconfWrapper.GetString(CommonDefines.DB_MENU_WIDGET_LANGUAGE); //en_US.UTF-8
            AppsLogger.Log("this.Lang: " + Lang, AppsLogger.LogLevel.LOG_ERROR);
            // A null setting skips all mapping and returns the default "en".
            if (Lang != null)
            {
                string getLang = Lang;
                // Remove extensdion format from language string.
                // Ex) en_US.UTF-8 --> en_US
                int posEx = getLang.IndexOf('.');
                // Example: en_US.UTF-8 is cut at '.' to en_US; a value without '.' is used whole.
                if (posEx != -1)
                {
                    getLang = getLang.Substring(0, posEx); //en_US
                }

                // Diff language
                if (getLang == "fr_CA")
                {
                    getLang = "fr-US"; //fr-US
                }
                else if (getLang == "es_MX")
                {
                    getLang = "es-US";// es-US
                }
                else if (getLang == "pt_BR")
                {
                    getLang = "pt-US";//pt-US
                }
                else if (getLang == "en_GB")
                {
                    getLang = "en-GB"; //en-GB
                }
                else if (getLang == "zh_CN")
                {
                    getLang = "zh-CN"; //zh-CN
                }
                else if (getLang == "zh_HK")
                {
                    getLang = "zh-HK";
                }
                else if (getLang == "zh_TW")
                {
                    getLang = "zh-TW"; // zh-TW
                }
                else
                {
                    // Any locale not matched above is reduced to the part before '_', for example
                    // ko_KR becomes ko; a value without '_' passes through unchanged.
                    int pos = getLang.IndexOf('_');
                    if (pos != -1)
                    {
                        getLang = getLang.Substring(0, pos);
                        //Ex) fr_FR ---> fr
                    }
                }
                // Seven locales keep a region part, joined with '-', while all others return only
                // the language part.
                strLang = getLang;
            }
            AppsLogger.Log("strLang: " + strLang, AppsLogger.LogLevel.LOG_ERROR);
            return strLang;
        }

        /// <summary>
        /// Returns the locale before its '.' suffix, for example en_US from en_US.UTF-8. It also
        /// overwrites the cached Lang.
        /// </summary>
        public String GetLanguageCode()
        {
            //Normal Language has format : {xx_XX}, that is 2 English letters, 1 underscore and 2 more English letters
            String strLangCode = "en";
            Lang = VconfWrapper.GetString(CommonDefines.DB_MENU_WIDGET_LANGUAGE); //en_US.UTF-8
            AppsLogger.Log("this.Lang: " + Lang, AppsLogger.LogLevel.LOG_ERROR);
            if (Lang != null)
            {
                
                string getLang = Lang;
                // Remove extensdion format from language string.
                // Ex) en_US.UTF-8 --> en_US
                int posEx = getLang.IndexOf('.');
                // Only a value containing '.' replaces the default; null or a value without '.'
                // yields "en".
                if (posEx != -1)
                {
                    strLangCode = getLang.Substring(0, posEx); //en_US
                }
            }
            AppsLogger.Log("strLangCode: " + strLangCode, AppsLogger.LogLevel.LOG_ERROR);
            return strLangCode;
        }

        /// <summary>
        /// Refreshes the cached flag from the key rather than from the callback arguments, then
        /// publishes the new value to listeners.
        /// </summary>
        private void OnHighConstrastChange(nint node, nint userData)
        {
            highContrast = Convert.ToBoolean(VconfWrapper.GetInt(CommonDefines.DB_MENU_SYSTEM_ACCESSIBILITY_HIGHCONTRAST));
            AppsLogger.Log("OnHighConstrastChange: " + highContrast, AppsLogger.LogLevel.LOG_ERROR);

            EventMediator.Trigger("EVENT_HIGH_CONTRAST_CHANGE", highContrast);

        }

        /// <summary>
        /// Same pattern as the high-contrast handler: reread, cache, then publish the boolean
        /// through EventMediator.
        /// </summary>
        private void OnEnlargeChange(nint node, nint userData)
        {
            enlarge = Convert.ToBoolean(VconfWrapper.GetInt(CommonDefines.DB_MENU_SYSTEM_ACCESSIBILITY_FOCUSZOOM));
            AppsLogger.Log("OnEnlargeChange:" + enlarge, AppsLogger.LogLevel.LOG_ERROR);
            EventMediator.Trigger("EVENT_ENLARGE_CHANGE", enlarge);

        }

        /// <summary>
        /// The TTS wrapper is initialised each time TTS turns on; turning it off only updates the
        /// cached flag, and no event is raised.
        /// </summary>
        private void OnTTSChange(nint node, nint userData)
        {
            bTTSOn = VconfWrapper.GetBool(CommonDefines.DB_SETTING_ACCESSIBILITY_TTS);
            if (bTTSOn == true)
            {
                AppsTTSWrapper appsTTSWrapper = AppsTTSWrapper.GetInstance();
                appsTTSWrapper.Init();
            }
            AppsLogger.Log("bTTSOn:" + bTTSOn, AppsLogger.LogLevel.LOG_ERROR);
        }

        /// <summary>
        /// Compares the new setting with the cached Lang, which InitDeviceInfo, GetLanguage and
        /// GetLanguageCode also write.
        /// </summary>
        private void OnLanguageChange(nint node, nint userNode)
        {
            String langNow = VconfWrapper.GetString(CommonDefines.DB_MENU_WIDGET_LANGUAGE);
            AppsLogger.Log("Previous lang:" + Lang + ", Current lang:" + langNow, AppsLogger.LogLevel.LOG_ERROR);

            // Equal values, such as a repeated notification, do nothing; a real change clears
            // cached local store data before the exit event so stale strings in the old language
            // are not reused.
            if (langNow != Lang)
            { //language is changed
                AppsLogger.Log("Lang Changed, exit store!", AppsLogger.LogLevel.LOG_ERROR);
                Lang = langNow;
                //reset storeLocalStorage because language is changed.
                StoreLocalStorage.Instance.Clear();
                EventMediator.Trigger("EVENT_EXIT_APP", null);
            }
        }


        /// <summary>
        /// True when the language prefix is one of the right-to-left set listed here, for example
        /// ar_AE. Matching uses the raw Lang value, so Lang must already be set.
        /// </summary>
        private bool IsOSDReversed()
        {
            AppsLogger.Log("Lang = " + Lang, AppsLogger.LogLevel.LOG_ERROR);
            if (Lang.StartsWith("ur_") || Lang.StartsWith("fa_") || Lang.StartsWith("ar_")
                || Lang.StartsWith("he_") || Lang.StartsWith("ckb_"))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Smart type 1 counts as lite mode; every other value, including 0, does not.
        /// </summary>
        private bool IsLiteMode()
        {
            int platformSmartType = system_info.GetInt(Tizen.TV.System.Config.SystemInfoKeye.SystemInfoKeyPlatformSmartType);
            AppsLogger.Log("platformSmartType = " + platformSmartType, AppsLogger.LogLevel.LOG_ERROR);
            if (platformSmartType == 1)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns false when the custom feature key cannot be read, so rounded corners are only
        /// used when the flag is explicitly true.
        /// </summary>
        public bool IsRoundCornerSupport()
        {
            bool ret = false;
            try
            {
                ret = system_info.GetCustomBoolean("com.quavilor/featureconf/uifw.round_corner_support");
                AppsLogger.Log("isRoundCornerSupport = " + ret, AppsLogger.LogLevel.LOG_ERROR);
            }catch(Exception e)
            {
                AppsLogger.Log("exception = " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
            }
            return ret;
        }

        /// <summary>
        /// Static so it can be called without the singleton; a read failure returns true, keeping
        /// the lock on.
        /// </summary>
        public static bool CheckParentalLock()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            bool ret = true;
            try {
                ret = VconfWrapper.GetBool(CommonDefines.DB_SETTING_PARENTAL_LOCK);
            }catch(Exception e)
            {
                AppsLogger.Log("exception: " + e.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            }
            AppsLogger.Log("ret =" + ret, AppsLogger.LogLevel.LOG_ERROR);
            return ret;
        }
        /// <summary>
        /// Unlike the accessibility handlers, this event carries no value; listeners read
        /// bParentalLock afterwards.
        /// </summary>
        private void OnParentalLockStateChanged(nint node, nint userData)
        {
            bParentalLock = VconfWrapper.GetBool(CommonDefines.DB_SETTING_PARENTAL_LOCK);
            AppsLogger.Log("bParentalLock = "+bParentalLock, AppsLogger.LogLevel.LOG_ERROR);
            EventMediator.Trigger("EVENT_PARENTALLOCK_STATUS_CHANGED", null);
        }

        /// <summary>
        /// Caches the first non-NONE result; a NONE result is not cached, so later calls check the
        /// marker files again.
        /// </summary>
        public CommonDefines.FIRMWARE_TYPE GetFarmwareType()
        {
            if(firmwareType != CommonDefines.FIRMWARE_TYPE.NONE){
                return firmwareType;
            }
            try{
                // The files are checked in the order debug, perf, release, so a device with more
                // than one marker is reported as the first one found.
                if(global::System.IO.File.Exists("/etc/debug")){
                    firmwareType =  CommonDefines.FIRMWARE_TYPE.DEBUG;
                }else if(global::System.IO.File.Exists("/etc/perf")){
                    firmwareType = CommonDefines.FIRMWARE_TYPE.PERF;
                }else if(global::System.IO.File.Exists("/etc/release")){
                    firmwareType = CommonDefines.FIRMWARE_TYPE.RELEASE;
                }else{
                    firmwareType = CommonDefines.FIRMWARE_TYPE.NONE;
                }
                return firmwareType;
            }catch (Exception e){
                AppsLogger.Log("Exception : " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
                // An error during the file checks returns NONE without changing the cached field.
                return CommonDefines.FIRMWARE_TYPE.NONE;
            }
        }

    }
}
