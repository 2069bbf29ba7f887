/*
 * Caches device and settings values, read from vconf keys, the ComSS API and system info, in one
 * process-wide singleton, and keeps them current through vconf change callbacks. Init stores the
 * process type and then runs InitDeviceInfo, which reads the starting values and registers the
 * callbacks. For the "Business Process" process it also clears caches after a SmartHub reset,
 * watches the atoken and parental-lock keys, and subscribes to network events through a worker
 * thread. A language change raises OnChangedEvent directly, while a new atoken or a network
 * reconnect goes through CheckRefreshAppsTabData. That method retries every 5 seconds on one
 * shared timer until the country code, atoken, model id and DUID are all non-empty. Most methods
 * catch and only log exceptions, so a failure shows up as a default value rather than an error.
 */
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using static Tizen.Applications.PackageManager;
using Tizen.Network.Connection;
using Tizen.Network.WiFi;
using Tizen.TV.DownloadableApplications.ComSS;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System.Config;
using static Tizen.TV.System.Vconf;
using Timer = System.Timers.Timer;

namespace Tizen.TV.Service.AppsCommon
{
    public class AppsDeviceInfo
    {
        /// <summary>
        /// Starts with only "OFF"; SetAgeLockText appends the age entries after it, so "OFF" always
        /// stays first.
        /// </summary>
        public string[] AgeLockTextArray = { "OFF" };
        private string addToHomeType;
        private bool                    bTTSOn;
        private bool              enlarge;
        private ComSSAPI? comssApi;
        private bool highContrast;
        /// <summary>
        /// Set after the first age-lock text build, so a later InitDeviceInfo call does not append
        /// the same ages a second time.
        /// </summary>
        private bool bAgeLockTextInit;
        /// <summary>
        /// The one pending 5-second retry; CreateTimer and StopTimer replace and dispose it, so at
        /// most one timer is referenced at a time.
        /// </summary>
        private Timer? timer;

        public delegate void AppsDeviceInfoDelegate();

        public event AppsDeviceInfoDelegate? OnChangedEvent;
        /// <summary>
        /// Compared with "Business Process" to turn on cache clearing, parental-lock tracking,
        /// atoken watching and network handling; it stays empty unless Init is given that string.
        /// </summary>
        private string processType = "";

        /// <summary>
        /// Created eagerly when the type initializes; every property keeps its default until Init
        /// or InitDeviceInfo runs.
        /// </summary>
        private static AppsDeviceInfo instance = new AppsDeviceInfo();
        public static AppsDeviceInfo Instance => instance;

        public string Modelid { get; set; }

        public string Countrycode { get; set; }

        public string Language { get; set; }

        public string Resolution { get; set; }

        public string Firmcode { get; set; }

        /// <summary>
        /// True for right-to-left language prefixes; recomputed whenever the language key changes.
        /// </summary>
        public bool IsReversed { get; set; } = false;

        public bool bLiteMode { get; set; } = false;

        public bool IsHotelMode { get; set; } = false;

        public bool IsRemovableByCountry { get; set; } = false;

        public bool bParentalLock { get; set; } = false;

        /// <summary>
        /// Filled from the ComSS configuration lookup; this is empty or null when the lookup finds
        /// no method or fails.
        /// </summary>
        public string IsEnforceLogin { get; set; }

        public string IsUpdateNotification { get; set; }

        public string IsAgeLock { get; set; }

        public bool bAppsTabCacheExist { get; set; } = false;

        public string AddToHomePkgName => addToHomeType;

        public bool HighContrast => highContrast;

        public bool Enlarge => enlarge;

        public bool TTSOn => bTTSOn;

        /// <summary>
        /// processType is set first because InitDeviceInfo branches on it.
        /// </summary>
        public void Init(string currentProcess = "")
        {
            processType = currentProcess;
            InitDeviceInfo();
        }

        public void InitDeviceInfo()
        {
            AppsCommonLogger.Debug("InitDeviceInfo");
            Language = VconfWrapper.GetString(AppsCommonDefine.DB_MENU_WIDGET_LANGUAGE);
            Modelid = VconfWrapper.GetString(AppsCommonDefine.DB_COMSS_MODELID);
            Countrycode = VconfWrapper.GetString(AppsCommonDefine.DB_COMSS_COUNTRYCODE);
            Resolution = AppsCommonDefine.RESOLUTION;
            Firmcode = WasWrapper.GetInfolinkVer();
            bTTSOn = VconfWrapper.GetBool(AppsCommonDefine.DB_SETTING_ACCESSIBILITY_TTS);
            // The int settings go through Convert.ToBoolean, so any non-zero value counts as on
            // and only 0 counts as off.
            highContrast = Convert.ToBoolean(VconfWrapper.GetInt(AppsCommonDefine.DB_MENU_SYSTEM_ACCESSIBILITY_HIGHCONTRAST));
            enlarge = Convert.ToBoolean(VconfWrapper.GetInt(AppsCommonDefine.DB_MENU_SYSTEM_ACCESSIBILITY_FOCUSZOOM));
            // Callbacks are registered after the initial reads, so OnLanguageChange and
            // OnCountryCodeChange compare new values against these starting values.
            VconfWrapper.NotifyKeyChanged(AppsCommonDefine.DB_MENU_WIDGET_LANGUAGE, OnLanguageChange, null);
            VconfWrapper.NotifyKeyChanged(AppsCommonDefine.DB_COMSS_COUNTRYCODE, OnCountryCodeChange, null);
            VconfWrapper.NotifyKeyChanged(AppsCommonDefine.DB_SETTING_ACCESSIBILITY_TTS, OnTTSChange, null);
            VconfWrapper.NotifyKeyChanged(AppsCommonDefine.DB_MENU_SYSTEM_ACCESSIBILITY_HIGHCONTRAST, OnHighConstrastChange, null);
            VconfWrapper.NotifyKeyChanged(AppsCommonDefine.DB_MENU_SYSTEM_ACCESSIBILITY_FOCUSZOOM, OnEnlargeChange, null);

            // Must follow the Language read above, because IsOSDReversed inspects Language.
            IsReversed = IsOSDReversed();
            AppsCommonLogger.Debug("IsReversed :" + IsReversed);
            bLiteMode = IsLiteMode();
            AppsCommonLogger.Debug("bLiteMode:" + bLiteMode);

            // Fills IsEnforceLogin, IsUpdateNotification and IsAgeLock; it must run before the
            // age-lock block, which reads IsAgeLock.
            GetCommonConfigurationInfoFromComSSAPI();
            if (BrazilLockManager.Instance.IsAgeLockSupport())
            {
                AppsCommonLogger.Debug("IsAgeLock = " + IsAgeLock);
                // Example: IsAgeLock "0,7,12" gives {"OFF","12+","7+"}; with the default
                // "10,12,14,16,18" the array becomes {"OFF","18+","16+","14+","12+","10+"}.
                if (!bAgeLockTextInit)
                {
                    if (!string.IsNullOrEmpty(IsAgeLock))
                    {
                        SetAgeLockText(IsAgeLock);
                    }
                    else
                    {
                        SetAgeLockText("10,12,14,16,18");
                    }

                    bAgeLockTextInit = true;
                }
            }

            if (processType == "Business Process")
            {
                bAppsTabCacheExist = false;
                bParentalLock = CheckParentalLock();
                VconfWrapper.NotifyKeyChanged(AppsCommonDefine.DB_SETTING_PARENTAL_LOCK,
                    OnParentalLockStateChanged, null);
                // A SmartHub reset value of 0 clears the app-cache key, the local apps cache and
                // the age-lock key.
                if (VconfWrapper.GetInt(AppsCommonDefine.DB_SMARTHUB_RESET) == 0)
                {
                    AppsCommonLogger.Debug("SmartHub Reset. Clear app cache data");
                    VconfWrapper.SetString(AppsCommonDefine.DB_APPSTORE_APP_CACHE, "");
                    AppsTabLocalStorage.Instance.ClearLocalAppsCache();

                    VconfWrapper.SetString(AppsCommonDefine.DB_AGE_LOCK, "");
                }

                // Until the terms are agreed the atoken may not exist yet, so a listener waits for
                // it and triggers a refresh once a non-empty token arrives.
                if (VconfWrapper.GetInt(AppsCommonDefine.DB_SMARTHUB_TEARMS_AGREE) == 0)
                {
                    AppsCommonLogger.Debug("Terms not agree,  need listen atoken change event.");
                    VconfWrapper.NotifyKeyChanged(AppsCommonDefine.DB_COMSS_ATOKEN, OnAtokenChange, null);
                }

                IsRemovableByCountry = GetRemovableByCountry();
                AppsCommonLogger.Debug("IsRemovableByCountry : " + IsRemovableByCountry);

                addToHomeType = VconfWrapper.GetString(AppsCommonDefine.DB_ADDTOHOME_TYPE);
                AppsCommonLogger.Debug("addToHomeType :" + addToHomeType);

                // Network events schedule the delayed refresh through CreateTimer, so this
                // subscription is made last, after the state it relies on is set.
                AddNetworkChangedCB();
            }
        }

        /// <summary>
        /// GetCommonConfigurationInfo catches its own exceptions, so a failed lookup yields "" or
        /// null for that property, and the remaining lookups still run.
        /// </summary>
        private void GetCommonConfigurationInfoFromComSSAPI()
        {
            try
            {
                AppsCommonLogger.Debug("GetCommonConfigurationInfoFromComSSAPI In");
                IsEnforceLogin = GetCommonConfigurationInfo("enforceLogin");
                AppsCommonLogger.Debug("IsEnforceLogin = " + IsEnforceLogin);

                IsUpdateNotification = GetCommonConfigurationInfo("updateNotification");
                AppsCommonLogger.Debug("IsUpdateNotification = " + IsUpdateNotification);
                // Only the exact value "1" turns the auto-update setting off; any other value
                // leaves that setting untouched.
                if (!string.IsNullOrEmpty(IsUpdateNotification) && IsUpdateNotification == "1")
                {
                    AppsCommonLogger.Debug("IsUpdateNotification == 1,  need hide autoupdate button.");
                    VconfWrapper.SetBool(AppsCommonDefine.DB_MENU_SMARTHUB_APP_AUTO_UPDATE, false);
                }

                IsAgeLock = GetCommonConfigurationInfo("ageLock");
                AppsCommonLogger.Debug("IsAgeLock = " + IsAgeLock);
            }
            catch (Exception e)
            {
                AppsCommonLogger.Debug("Exception = " + e.Message);
            }
        }

        /// <summary>
        /// Walks the comma-separated list backwards, skips "0" entries and appends each age with
        /// "+". The array is assigned only at the end, so an exception, such as from a null
        /// argument, leaves the previous contents in place.
        /// </summary>
        private void SetAgeLockText(string ageLockStr)
        {
            try
            {
                var ageSplitData = ageLockStr.Split(",");
                // Copies the current array so that its existing entries, "OFF" at least, stay
                // ahead of the appended ages.
                var ageArray = new ArrayList(AgeLockTextArray.ToList());

                for (int i = ageSplitData.Length - 1; i > -1; i--)
                {
                    AppsCommonLogger.Debug("age : " + ageSplitData[i]);
                    if (!ageSplitData[i].Equals("0"))
                    {
                        ageArray.Add(ageSplitData[i] + "+");
                    }
                }

                AgeLockTextArray = (string[])ageArray.ToArray(typeof(string));
                AppsCommonLogger.Debug("AgeLockTextArray.Length : " + AgeLockTextArray.Length);
            }
            catch (Exception e)
            {
                AppsCommonLogger.Debug("Exception = " + e.Message);
            }
        }

        /// <summary>
        /// Looks up GetGPMUrlConfigProperties by reflection on a new ComSSAPI, which replaces the
        /// instance stored in comssApi on each call. If the runtime type has no such public method,
        /// the result stays "".
        /// </summary>
        private string GetCommonConfigurationInfo(string propertyKey)
        {
            AppsCommonLogger.Debug("propertyKey = " + propertyKey);
            var propertyValue = "";
            try
            {
                AppsCommonLogger.Debug("GetCommonConfigurationInfo In");
                comssApi = new ComSSAPI();

                var methodInfo = comssApi.GetType().GetMethod("GetGPMUrlConfigProperties");
                AppsCommonLogger.Debug("methodInfo = " + methodInfo?.ToString());
                if (null != methodInfo)
                {
                    AppsCommonLogger.Debug("comSS API : GetGPMUrlConfigProperties exist!");
                    object[] args = { propertyKey };

                    // The result is cast with "as", so a non-string return gives null rather than
                    // "".
                    propertyValue = methodInfo.Invoke(comssApi, args) as string;

                    AppsCommonLogger.Debug("propertyValue = " + propertyValue);
                }
                else
                {
                    AppsCommonLogger.Debug("There is no ComSS API : GetGPMUrlConfigProperties");
                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Debug("Exception = " + e.Message);
            }

            return propertyValue;
        }

        /// <summary>
        /// Ignores null and unchanged values. Language is updated before IsOSDReversed, which reads
        /// it, and before the culture update and the change event.
        /// </summary>
        private void OnLanguageChange(IntPtr          node,
                                      IntPtr          userNode)
        {
            var newLang = VconfWrapper.GetString(AppsCommonDefine.DB_MENU_WIDGET_LANGUAGE);

            AppsCommonLogger.Debug("Previous Language:" + Language + ", Current Language:" + newLang);
            if (newLang != null && newLang != Language)
            {
                AppsCommonLogger.Debug("Lang Changed");
                Language = newLang;

                IsReversed = IsOSDReversed();

                AppsCommonLogger.Debug("UpdateCulture");
                AppsLanguageResources.UpdateCulture();

                AppsCommonLogger.Debug("Refresh AppsTab data");
                OnChangedEvent?.Invoke();
            }
        }

        /// <summary>
        /// Unlike the language handler, this accepts a null new value, since it only checks for
        /// inequality. In the business process it clears the app-cache and age-lock keys but raises
        /// no change event.
        /// </summary>
        private void OnCountryCodeChange(IntPtr          node,
                                         IntPtr          userNode)
        {
            var newCountryCode = VconfWrapper.GetString(AppsCommonDefine.DB_COMSS_COUNTRYCODE);

            AppsCommonLogger.Debug("Previous countrycode:" + Countrycode + ", Current countrycode:" + newCountryCode);
            if (newCountryCode != Countrycode)
            {
                AppsCommonLogger.Debug("countrycode Changed");
                Countrycode = newCountryCode;

                if (processType == "Business Process")
                {
                    AppsCommonLogger.Debug("country code is diff. clear app cache data");
                    VconfWrapper.SetString(AppsCommonDefine.DB_APPSTORE_APP_CACHE, "");
                    VconfWrapper.SetString(AppsCommonDefine.DB_AGE_LOCK, "");
                }
            }
        }

        /// <summary>
        /// An empty or missing atoken is ignored; only a non-empty token starts the refresh check.
        /// </summary>
        private void OnAtokenChange(IntPtr          node,
                                    IntPtr          userNode)
        {
            try
            {
                var atokenStr = VconfWrapper.GetString(AppsCommonDefine.DB_COMSS_ATOKEN);
                AppsCommonLogger.Debug("atoken empty = " + string.IsNullOrEmpty(atokenStr));
                if (!string.IsNullOrEmpty(atokenStr))
                {
                    AppsCommonLogger.Debug("Atoken is changed.");
                    CheckRefreshAppsTabData();
                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Debug("Exception = " + e.Message);
            }
        }

        private void OnTTSChange(IntPtr         node,
                                IntPtr          userData)
        {
            bTTSOn = VconfWrapper.GetBool(AppsCommonDefine.DB_SETTING_ACCESSIBILITY_TTS);
            AppsCommonLogger.Debug("bTTSOn:" + bTTSOn);
        }

        /// <summary>
        /// Reads all four keys fresh. If any is empty, it schedules a retry and returns. TimerTick
        /// calls back here, so the check repeats every 5 seconds until all four are present, then
        /// updates Modelid and raises OnChangedEvent.
        /// </summary>
        private void CheckRefreshAppsTabData()
        {
            try
            {
                var countryCode = VconfWrapper.GetString(AppsCommonDefine.DB_COMSS_COUNTRYCODE);
                var atoken = VconfWrapper.GetString(AppsCommonDefine.DB_COMSS_ATOKEN);
                var modelid = VconfWrapper.GetString(AppsCommonDefine.DB_COMSS_MODELID);
                var duid = VconfWrapper.GetString(AppsCommonDefine.DB_COMSS_DUID);

                if (string.IsNullOrEmpty(countryCode) || string.IsNullOrEmpty(atoken) || string.IsNullOrEmpty(modelid) ||
                    string.IsNullOrEmpty(duid))
                {
                    AppsCommonLogger.Debug("countryCode or atoken or modelid or duid is empty, "
                                           + " wait 5 second then try again.");
                    CreateTimer();
                    return;
                }

                // Only Modelid is taken from these reads; Countrycode is kept in step by
                // OnCountryCodeChange.
                Modelid = modelid;

                AppsCommonLogger.Debug("Refresh Apps Tab data.");
                OnChangedEvent?.Invoke();
            }
            catch (Exception e)
            {
                AppsCommonLogger.Debug("Exception = " + e.Message);
            }
        }

        /// <summary>
        /// Stops any existing timer first, so repeated triggers restart the 5-second wait instead
        /// of stacking timers.
        /// </summary>
        private void CreateTimer()
        {
            StopTimer();

            AppsCommonLogger.Debug("CreateTimer! ");
            timer = new Timer(5000);
            timer.Elapsed    += TimerTick;
            // System.Timers.Timer raises Elapsed on a thread-pool thread, so the retry and
            // OnChangedEvent run there and not on the caller's thread.
            timer.Start();
        }

        /// <summary>
        /// Unhooks the handler before disposing and then clears the field; it does nothing when no
        /// timer exists.
        /// </summary>
        private void StopTimer()
        {
            AppsCommonLogger.Debug("StopTimer! ");
            if (null != timer)
            {
                timer.Stop();
                timer.Elapsed -= TimerTick;
                timer.Dispose();
                timer = null;
            }
        }

        /// <summary>
        /// Stops the timer first, so it fires only once per CreateTimer; CheckRefreshAppsTabData
        /// may then start a new one.
        /// </summary>
        private void TimerTick(object source, EventArgs e)
        {
            AppsCommonLogger.Debug("TimerTick! ");
            StopTimer();
            CheckRefreshAppsTabData();
        }

        /// <summary>
        /// Returns false when the connectivity query throws.
        /// </summary>
        public bool GetNetworkStatus()
        {
            AppsCommonLogger.Debug("GetNetworkStatus");
            var networkStatus = false;
            try
            {
                networkStatus = FSNetworkUtil.FlagNetworkConnected();
                AppsCommonLogger.Debug("GetNetworkStatus networkStatus = " + networkStatus);
            }
            catch (Exception e)
            {
                AppsCommonLogger.Debug("Exception = " + e.Message);
            }

            return networkStatus;
        }

        private void OnHighConstrastChange(IntPtr          node,
                                           IntPtr          userData)
        {
            // Same conversion as at startup, so any non-zero value means high contrast is on.
            highContrast = Convert.ToBoolean(VconfWrapper.GetInt(AppsCommonDefine.DB_MENU_SYSTEM_ACCESSIBILITY_HIGHCONTRAST));
            AppsCommonLogger.Debug("OnHighConstrastChange: " + highContrast);
        }

        private void OnEnlargeChange(IntPtr        node,
                                     IntPtr          userData)
        {
            enlarge = Convert.ToBoolean(VconfWrapper.GetInt(AppsCommonDefine.DB_MENU_SYSTEM_ACCESSIBILITY_FOCUSZOOM));
            AppsCommonLogger.Debug("OnEnlargeChange:" + enlarge);
        }

        // ar_AE, ar_BH, ar_DZ, ar_EG, ar_IL, ar_IQ, ar_JO, ar_KW, ar_LB, ar_LY, ar_MA, ar_OM, ar_PS, ar_QA, ar_SA,
        // ar_SD, ar_SY, ar_TN, ar_YE, ckb_IQ, ckb_IR, fa_AF, fa_IR, he_IL, ur_IN, ur_PK
        private bool IsOSDReversed()
        {
            // Matches on language prefixes that include the underscore: "ar_SA" gives true,
            // "en_US" gives false, and a null Language gives false.
            AppsCommonLogger.Debug("Language = " + Language);
            if (Language != null)
            {
                if (Language.StartsWith("ur_") ||
                    Language.StartsWith("fa_") ||
                    Language.StartsWith("ar_") ||
                    Language.StartsWith("he_") ||
                    Language.StartsWith("ckb_"))
                {
                    return true;
                }
            }

            return false;
        }

        private bool IsLiteMode()
        {
            // Only the value 1 counts as lite mode; any other value gives false.
            var platformSmartType = system_info.GetInt(SystemInfoKeye.TELECHIPS_TYPE);
            AppsCommonLogger.Debug("platformSmartType = " + platformSmartType);
            if (platformSmartType == 1)
            {
                return true;
            }

            return false;
        }

        public bool IsRoundCornerSupport()
        {
            var isRoundCornerSupport = false;
            try
            {
                // Stays false when the custom feature lookup throws.
                isRoundCornerSupport = system_info.GetCustomBoolean("com.quavilor/featureconf/uifw.round_corner_support");
                AppsCommonLogger.Debug("isRoundCornerSupport = " + isRoundCornerSupport);
            }
            catch (Exception e)
            {
                AppsCommonLogger.Debug("exception = " + e.Message);
            }

            return isRoundCornerSupport;
        }

        /// <summary>
        /// Defaults to true, so a failed read reports the parental lock as on.
        /// </summary>
        public static bool CheckParentalLock()
        {
            AppsCommonLogger.Debug("");
            var parentalLock = true;
            try
            {
                parentalLock =  VconfWrapper.GetBool(AppsCommonDefine.DB_SETTING_PARENTAL_LOCK);
            }
            catch (Exception e)
            {
                AppsCommonLogger.Debug("exception: " + e);
            }

            AppsCommonLogger.Debug("ret =" + parentalLock);
            return parentalLock;
        }

        private void OnParentalLockStateChanged(IntPtr          node,
                                                IntPtr          userData)
        {
            // Registered only in the business process, so bParentalLock stays at its startup value
            // in other processes.
            bParentalLock =  VconfWrapper.GetBool(AppsCommonDefine.DB_SETTING_PARENTAL_LOCK);
            AppsCommonLogger.Debug("bParentalLock = " + bParentalLock);
        }

        private bool GetRemovableByCountry()
        {
            try
            {
                AppsCommonLogger.Debug("");
                // Only the exact string "true" counts; values such as "True" or "1", an empty
                // value and any exception all give false.
                var countryList = VconfWrapper.GetString("db/was/removable_by_country");
                AppsCommonLogger.Debug("removable_by_country value = " + countryList);
                if (countryList == "true")
                {
                    return true;
                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Debug("Exception = " + e.Message);
            }

            return false;
        }
        private void AddNetworkChangedCB()
        {
            try
            {
                // The six event subscriptions are handed to a worker thread through
                // ATThreadManager; the delegate returns null as its result.
                Singleton<ATThreadManager>.GetInstance().SendTaskToWorkerThread(delegate (object arg)
                {
                    AppsCommonLogger.Debug("Send to worker Thread.NetworkCB init start");
                    ConnectionManager.ConnectionTypeChanged += OnNetworkChangedCallback;
                    ConnectionManager.EthernetCableStateChanged += OnNetworkChangedCallback;
                    ConnectionManager.IPAddressChanged += OnNetworkChangedCallback;
                    ConnectionManager.ProxyAddressChanged += OnNetworkChangedCallback;

                    WiFiManager.ConnectionStateChanged += OnNetworkChangedCallback;
                    WiFiManager.DeviceStateChanged += OnNetworkChangedCallback;
                    AppsCommonLogger.Debug("NetworkCB init end");
                    return null;
                }, null);
            }
            catch (Exception ex)
            {
                AppsCommonLogger.Debug("Exception: " + ex.Message);
            }
        }

        /// <summary>
        /// Removes the same six handlers that AddNetworkChangedCB adds, using the same method
        /// group.
        /// </summary>
        public void RemoveNetworkChangedCB()
        {
            try
            {
                ConnectionManager.ConnectionTypeChanged -= OnNetworkChangedCallback;
                ConnectionManager.EthernetCableStateChanged -= OnNetworkChangedCallback;
                ConnectionManager.IPAddressChanged -= OnNetworkChangedCallback;
                ConnectionManager.ProxyAddressChanged -= OnNetworkChangedCallback;

                WiFiManager.ConnectionStateChanged -= OnNetworkChangedCallback;
                WiFiManager.DeviceStateChanged -= OnNetworkChangedCallback;
            }
            catch (Exception ex)
            {
                AppsCommonLogger.Debug("Exception: " + ex.Message);
            }
        }

        /// <summary>
        /// Only a connected state schedules the refresh; disconnect events are ignored. Because
        /// CreateTimer restarts the timer, a burst of events leads to one refresh 5 seconds after
        /// the last of them.
        /// </summary>
        private void OnNetworkChangedCallback(object sender, EventArgs e)
        {
            try
            {
                var isNetworkConnected = GetNetworkStatus();
                AppsCommonLogger.Debug("isNetworkConnected " + isNetworkConnected);
                if (isNetworkConnected)
                {
                    CreateTimer();
                }
            }
            catch (Exception ex)
            {
                AppsCommonLogger.Debug("Exception:" + ex.Message);
            }
        }
    }
}
