/*
 * Caches TV system setting values for the search service and reacts when those settings change.
 * SetChangedCbEvents registers one callback per watched key. Some callbacks refresh a cached
 * field, and others read the new value only to log it and then raise an EventMediator event for
 * the rest of the app. Most getters return the cached field and read SystemSettings only while the
 * field still holds its "not read" marker ("", -1, false or null). GetAToken, GetProgramLock,
 * GetProgramLockDVB and the reset getters read fresh on every call.
 */
using System;
using Tizen.TV.System.Information;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.Device.Terms;
using Tizen.NUI;
using Tizen.TV.Service.Sso;

namespace Tizen.TV.Service.CommonSearch
{
    internal class SystemSettingsWrapper
    {
        public static SystemSettingsWrapper Instance = new SystemSettingsWrapper();
        /// <summary>
        /// The string and int fields from here down use "" or -1 to mean "not read yet"; the
        /// matching getter loads the value on first use and keeps it afterwards.
        /// </summary>
        private string menuLanguage = "";
        /// <summary>
        /// Nullable so that "not queried yet" (null) stays distinct from a queried result of false.
        /// </summary>
        private bool? viewingHistoryPrivacy = null;
        /// <summary>
        /// Here false also means "not read", so GetTtsSupport keeps re-reading the setting for as
        /// long as the value is false.
        /// </summary>
        private bool ttsSupport = false;
        private int enlarge = -1;
        private string ipControl = "";
        private int keyboardLanguage = -1;
        private string mvpdType = "";
        private int highContrast = -1;
        private string psId = "";
        private string duId = "";
        private string infoLinkVersion = "";
        private string countryCode = "";
        private string ugConfig = "";
        private string modelId = "";
        /// <summary>
        /// The private constructor leaves Instance as the only object, so all callbacks and getters
        /// share one set of cached fields.
        /// </summary>
        private SystemSettingsWrapper() { }
        /// <summary>
        /// Call this once; until it runs, no cached field is ever refreshed after its first lazy
        /// read. Each handler receives the changed key, so one handler can serve several keys.
        /// </summary>
        public void SetChangedCbEvents()
        {
            SystemSettings.SetChangedCb(SystemSettingsKey.SYSTEM_SETTINGS_KEY_KEYBOARD_SETTINGS_KEYBOARD_OPTIONS_KEYBOARD_LANGUAGE, OnKeyboardLanguageChanged, IntPtr.Zero);
            SystemSettings.SetChangedCb(SystemSettingsKey.SYSTEM_SETTINGS_LOCALE_LANGUAGE, OnChangeLanguage, IntPtr.Zero);
            SystemSettings.SetChangedCb(SystemSettingsKey.SYSTEM_SETTINGS_KEY_TTS_SUPPORT, OnChangeTtsSupport, IntPtr.Zero);
            SystemSettings.SetChangedCb(SystemSettingsKey.SYSTEM_SETTINGS_KEY_UX_GAMEMODE_HIGH_CONTRAST, OnChangeHighConstrast, IntPtr.Zero);
            SystemSettings.SetChangedCb(SystemSettingsKey.SYSTEM_SETTINGS_KEY_UX_GAMEMODE_BACKGROUND_MAGNIFICATION, OnChangeEnlarge, IntPtr.Zero);
            SystemSettings.SetChangedCb(SystemSettingsKey.SYSTEM_SETTING_KEY_SEARCH_ALL_RESET, OnSetupChanged, IntPtr.Zero);
            SystemSettings.SetChangedCb(SystemSettingsKey.SYSTEM_SETTING_KEY_SMARTHUB_RESET_SEARCH_ALL, OnSetupChanged, IntPtr.Zero);
            SystemSettings.SetChangedCb(SystemSettingsKey.SYSTEM_SETTING_KEY_CHANNEL_TUNE_PARAMS, OnProvideChanged, IntPtr.Zero);
            SystemSettings.SetChangedCb(SystemSettingsKey.SYSTEM_SETTINGS_KEY_ATOKEN, OnAtokenChanged, IntPtr.Zero);
            // PROXY_ADDRESS is registered here to update ipControl and again further down with
            // OnUpDateBixbyTVInfoData; both registrations pass the same key.
            SystemSettings.SetChangedCb(SystemSettingsKey.SYSTEM_SETTING_KEY_PROXY_ADDRESS, OnChangeIpControl, IntPtr.Zero);
            SystemSettings.SetChangedCb(SystemSettingsKey.SYSTEM_SETTINGS_KEY_SI_CURRENT_MVPD_TYPE, OnChangeMvpdType, IntPtr.Zero);
            SystemSettings.SetChangedCb(SystemSettingsKey.SYSTEM_SETTINGS_KEY_CHANNEL_INFO, OnChannelInfoChanged, IntPtr.Zero);
            SystemSettings.SetChangedCb(SystemSettingsKey.SYSTEM_SETTINGS_KEY_HOMESVC_MSO_CONFIG, OnChangeMSOConfig, IntPtr.Zero);
            // These keys share one handler that logs the new value and raises
            // COMMONSEARCH_UPDATE_TVINFO. It does not write psId, duId or infoLinkVersion, so
            // those cached fields are not updated by this handler.
            SystemSettings.SetChangedCb(SystemSettingsKey.SYSTEM_SETTINGS_KEY_SI_PRESENTATION_SELECTION_ID, OnUpDateBixbyTVInfoData, IntPtr.Zero);
            SystemSettings.SetChangedCb(SystemSettingsKey.SYSTEM_SETTINGS_KEY_SI_DOWNLOADABLE_USER_ID, OnUpDateBixbyTVInfoData, IntPtr.Zero);
            SystemSettings.SetChangedCb(SystemSettingsKey.SYSTEM_SETTINGS_KEY_SI_NOTARGET_INFOLINK_VERSION, OnUpDateBixbyTVInfoData, IntPtr.Zero);
            SystemSettings.SetChangedCb(SystemSettingsKey.SYSTEM_SETTINGS_KEY_SI_NTVTV_ORIGIN_COUNTRY_CODE, OnUpDateBixbyTVInfoData, IntPtr.Zero);
            SystemSettings.SetChangedCb(SystemSettingsKey.SYSTEM_SETTINGS_KEY_SYSTEM_SETTINGS_VIDEO_OPTIONS_PICTURE_OPTIONS_BLOCK_PROGRAM, OnUpDateBixbyTVInfoData, IntPtr.Zero);
            SystemSettings.SetChangedCb(SystemSettingsKey.SYSTEM_SETTING_KEY_PROXY_ADDRESS, OnUpDateBixbyTVInfoData, IntPtr.Zero);
            SystemSettings.SetChangedCb(SystemSettingsKey.SYSTEM_SETTINGS_KEY_SYSTEM_SETTINGS_VIDEO_OPTIONS_PICTURE_OPTIONS_BLOCK, OnChangeViewingHistoryPrivacy, IntPtr.Zero);
            SystemSettings.SetChangedCb(SystemSettingsKey.SYSTEM_SETTINGS_KEY_UNIVERSALGUIDE_CONFIG, OnChangeUGConfig, IntPtr.Zero);
        }

        /// <summary>
        /// Reads the new value only for the log line; the event is raised with a null payload.
        /// </summary>
        private void OnChannelInfoChanged(SystemSettingsKey key, IntPtr userData)
        {
            int value;

            SystemSettings.GetValueInt(key, out value);

            SearchLogger.Log($"SystemSettingsKey.{key} value changed to [{value}]");
            EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_CHANGE_CHANNEL_INFO, null);
        }

        /// <summary>
        /// Reads every key as a string, even the program-block key, purely for logging; listeners
        /// must re-query whatever they need after COMMONSEARCH_UPDATE_TVINFO.
        /// </summary>
        private void OnUpDateBixbyTVInfoData(SystemSettingsKey key, IntPtr userData)
        {
            string iptvUrl;

            SystemSettings.GetValueString(key, out iptvUrl);

            SearchLogger.Log($"SystemSettingsKey.{key} value changed to [{iptvUrl}]");
            EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_UPDATE_TVINFO, null);
        }

        private void OnChangeIpControl(SystemSettingsKey key, IntPtr userData)
        {
            SystemSettings.GetValueString(key, out ipControl);

            SearchLogger.Log($"SystemSettingsKey.{key} value changed to [{ipControl}]");
        }

        private void OnChangeMvpdType(SystemSettingsKey key, IntPtr userData)
        {
            SystemSettings.GetValueString(key, out mvpdType);

            SearchLogger.Log($"SystemSettingsKey.{key} value changed to [{mvpdType}]");
        }

        /// <summary>
        /// Ignores the key and asks Terms for the "viewing" disclaimer agreement instead. If
        /// Terms.GetInstance() returns null, value stays 0 and the field becomes false. Any
        /// positive agreement value becomes true.
        /// </summary>
        private void OnChangeViewingHistoryPrivacy(SystemSettingsKey key, IntPtr userData)
        {
            int value = 0;
            SearchLogger.Log("in");
            Terms.GetInstance()?.GetDisclaimerItemAgreement("viewing", ref value);
            SearchLogger.Log($"isagreed: {value}");
            this.viewingHistoryPrivacy = value > 0;
        }

        private void OnChangeUGConfig(SystemSettingsKey key, IntPtr userData)
        {
            SystemSettings.GetValueString(key, out this.ugConfig);

            SearchLogger.Log($"SystemSettingsKey.{key} value changed to [{this.ugConfig}]");
        }

        /// <summary>
        /// Refreshes the cache before raising the event, so listeners that call GetLanguage already
        /// get the new language.
        /// </summary>
        private void OnChangeLanguage(SystemSettingsKey key, IntPtr userData)
        {
            SystemSettings.GetValueString(key, out menuLanguage);

            SearchLogger.Log($"SystemSettingsKey.{key} value changed to [{menuLanguage}]");
            EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_MENU_LANGUAGE_CHANGED, null);
        }

        /// <summary>
        /// Initialises TTS only on a change to true, and only once, using the shared
        /// StateMachine.EnterPointState.isTTSInit flag. A change to false updates the cache but
        /// does not tear TTS down.
        /// </summary>
        private void OnChangeTtsSupport(SystemSettingsKey key, IntPtr userData)
        {
            SystemSettings.GetValueBool(key, out ttsSupport);

            SearchLogger.Log($"SystemSettingsKey.{key} value changed to [{ttsSupport}]");
            if (ttsSupport == true)
            {
                if (StateMachine.EnterPointState.isTTSInit == false)
                {
                    SearchLogger.Log("start init tts");
                    TtsWrapper.GetInstance().Init();
                    SearchLogger.Log("end init tts");

                    StateMachine.EnterPointState.isTTSInit = true;
                }
                else
                {
                    SearchLogger.Log("tts has init, do nothing");
                }
            }
        }

        /// <summary>
        /// The new magnification value is sent as the event payload, so listeners do not need to
        /// call GetEnlarge.
        /// </summary>
        private void OnChangeEnlarge(SystemSettingsKey key, IntPtr userData)
        {
            SystemSettings.GetValueInt(key, out enlarge);

            SearchLogger.Log($"SystemSettingsKey.{key} value changed to [{enlarge}]");
            EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_CHANGE_ENLARGE, enlarge);
        }

        private void OnChangeHighConstrast(SystemSettingsKey key, IntPtr userData)
        {
            SystemSettings.GetValueInt(key, out highContrast);

            SearchLogger.Log($"SystemSettingsKey.{key} value changed to [{highContrast}]");
            EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_CHANGE_HIGH_CONTRAST, highContrast);
        }

        /// <summary>
        /// The outcome depends on window visibility. While the search window is visible, a
        /// tune-parameter change refreshes channel info; when it is hidden, the app is told to exit
        /// instead.
        /// </summary>
        private void OnProvideChanged(SystemSettingsKey key, IntPtr userData)
        {
            string value;

            SystemSettings.GetValueString(key, out value);

            SearchLogger.Log($"SystemSettingsKey.{key} value changed to [{value}]");
            SearchLogger.Log($"-----callerID: {CommonFunction.GetCallerID()}");
            if (Window.Instance.IsVisible())
            {
                EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_CHANGE_CHANNEL_INFO, null);
            }
            else
            {
                EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_EXIT, null);
            }
        }

        private void OnChangeMSOConfig(SystemSettingsKey key, IntPtr userData)
        {
            string iptvUrl;

            SystemSettings.GetValueString(key, out iptvUrl);

            SearchLogger.Log($"SystemSettingsKey.{key} value changed to [{iptvUrl}]");

            EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_UPDATE_TVINFO, null);
        }

        /// <summary>
        /// Serves both reset keys. The new int is logged only, and every change raises the same
        /// factory/Smart Hub reset event.
        /// </summary>
        private void OnSetupChanged(SystemSettingsKey key, IntPtr userData)
        {
            int value;

            SystemSettings.GetValueInt(key, out value);

            SearchLogger.Log($"SystemSettingsKey.{key} value changed to [{value}]");
            EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_FACTORY_SMARTHUB_RESET, null);
        }

        private void OnKeyboardLanguageChanged(SystemSettingsKey key, IntPtr userData)
        {
            SystemSettings.GetValueInt(key, out keyboardLanguage);

            SearchLogger.Log($"SystemSettingsKey.{key} value changed to [{keyboardLanguage}]");
        }

        /// <summary>
        /// Logs only whether the token is empty, never the token itself.
        /// </summary>
        private void OnAtokenChanged(SystemSettingsKey key, IntPtr userData)
        {
            string aToken;

            SystemSettings.GetValueString(key, out aToken);

            SearchLogger.Log($"SystemSettingsKey.{key} value changed, empty: [{string.IsNullOrEmpty(aToken)}]");
            EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_UPDATE_TVINFO, null);
        }

        /// <summary>
        /// Once ipControl is non-empty, the value is returned from cache; OnChangeIpControl keeps
        /// it current after registration.
        /// </summary>
        public string GetIpControl()
        {
            if (ipControl == "")
            {
                SystemSettings.GetValueString(SystemSettingsKey.SYSTEM_SETTING_KEY_PROXY_ADDRESS, out ipControl);
            }
            SearchLogger.Log($"value: {ipControl}");

            return ipControl;
        }

        /// <summary>
        /// Once non-empty, psId is returned from cache for the life of the process, because no
        /// callback writes to this field.
        /// </summary>
        public string GetPsId()
        {
            if (psId == "")
            {
                SystemSettings.GetValueString(SystemSettingsKey.SYSTEM_SETTINGS_KEY_SI_PRESENTATION_SELECTION_ID, out psId);
            }
            SearchLogger.Log($"value: {psId}");

            return psId;
        }

        public string GetDuId()
        {
            if (duId == "")
            {
                SystemSettings.GetValueString(SystemSettingsKey.SYSTEM_SETTINGS_KEY_SI_DOWNLOADABLE_USER_ID, out duId);
            }
            SearchLogger.Log($"value: {duId}");

            return duId;
        }

        public string GetGuid()
        {
            return Sso.Sso.GetGuid();
        }

        public string GetInfoLinkVersion()
        {
            if (infoLinkVersion == "")
            {
                SystemSettings.GetValueString(SystemSettingsKey.SYSTEM_SETTINGS_KEY_SI_NOTARGET_INFOLINK_VERSION, out infoLinkVersion);
            }
            SearchLogger.Log($"value: {infoLinkVersion}");

            return infoLinkVersion;
        }

        public string GetMvpdType()
        {
            if (mvpdType == "")
            {
                SystemSettings.GetValueString(SystemSettingsKey.SYSTEM_SETTINGS_KEY_SI_CURRENT_MVPD_TYPE, out mvpdType);
            }
            SearchLogger.Log($"value: {mvpdType}");

            return mvpdType;
        }

        /// <summary>
        /// Unlike the other string getters, this one uses IsNullOrEmpty, so a null result is also
        /// re-read on the next call. No callback updates countryCode.
        /// </summary>
        public string GetCountrycode()
        {
            SearchLogger.Log("countryCode: " + countryCode);
            if(string.IsNullOrEmpty(countryCode))
            {
                SystemSettings.GetValueString(SystemSettingsKey.SYSTEM_SETTINGS_LOCALE_COUNTRY, out countryCode);
                SearchLogger.Log("countryCode: " + countryCode);
            }

            return countryCode;
        }

        /// <summary>
        /// Strips everything from the first '.' onward. For example, "en_US.UTF-8" gives "en_US",
        /// while a value with no dot is returned whole.
        /// </summary>
        public string GetLanguage()
        {
            if (menuLanguage == "")
            {
                SystemSettings.GetValueString(SystemSettingsKey.SYSTEM_SETTINGS_LOCALE_LANGUAGE, out menuLanguage);
            }
            SearchLogger.I($"menuLanguage: {menuLanguage}");

            string language = "";

            int index = menuLanguage.IndexOf('.');

            if (index != -1)
            {
                language = menuLanguage.Substring(0, index);
            }
            else
            {
                language = menuLanguage;
            }
            SearchLogger.I($"language: {language}");

            return language;
        }

        /// <summary>
        /// Reads the same program-block key as GetProgramLock, but as an int, and always fresh.
        /// </summary>
        public int GetProgramLockDVB()
        {
            int value;

            SystemSettings.GetValueInt(SystemSettingsKey.SYSTEM_SETTINGS_KEY_SYSTEM_SETTINGS_VIDEO_OPTIONS_PICTURE_OPTIONS_BLOCK_PROGRAM, out value);

            SearchLogger.Log($"value: {value}");
            return value;
        }

        /// <summary>
        /// Reads the same key as GetProgramLockDVB, but as a bool, with no caching.
        /// </summary>
        internal bool GetProgramLock()
        {
            bool value;

            SystemSettings.GetValueBool(SystemSettingsKey.SYSTEM_SETTINGS_KEY_SYSTEM_SETTINGS_VIDEO_OPTIONS_PICTURE_OPTIONS_BLOCK_PROGRAM, out value);

            SearchLogger.Log($"value: {value}");
            return value;
        }

        /// <summary>
        /// On the first call this runs the change handler directly to fill the field. After that,
        /// the cached value is returned until the registered callback fires again.
        /// </summary>
        public bool GetViewingHistoryPrivacy()
        {
            if (this.viewingHistoryPrivacy == null)
            {
                OnChangeViewingHistoryPrivacy(SystemSettingsKey.SYSTEM_SETTINGS_KEY_SYSTEM_SETTINGS_VIDEO_OPTIONS_PICTURE_OPTIONS_BLOCK, IntPtr.Zero);
            }

            return (bool)viewingHistoryPrivacy;
        }

        /// <summary>
        /// A cached true is returned without reading; a false is re-read every call, so a setting
        /// that stays off costs one read per call.
        /// </summary>
        public bool GetTtsSupport()
        {
            if (ttsSupport == false)
            {
                SystemSettings.GetValueBool(SystemSettingsKey.SYSTEM_SETTINGS_KEY_TTS_SUPPORT, out ttsSupport);
            }

            SearchLogger.Log($"value: {ttsSupport}");
            return ttsSupport;
        }

        /// <summary>
        /// If the platform itself returns -1, that value matches the marker and is re-read on each
        /// call.
        /// </summary>
        public int GetEnlarge()
        {
            if (enlarge == -1)
            {
                SystemSettings.GetValueInt(SystemSettingsKey.SYSTEM_SETTINGS_KEY_UX_GAMEMODE_BACKGROUND_MAGNIFICATION, out enlarge);
            }

            SearchLogger.Log($"enlarge: {enlarge}");
            return enlarge;
        }

        /// <summary>
        /// Logs the cached value before the check, so the first call shows -1 before the fresh
        /// read.
        /// </summary>
        public int GetHighContrast()
        {
            SearchLogger.Log($"highContrast: {highContrast}");
            if (highContrast == -1)
            {
                SystemSettings.GetValueInt(SystemSettingsKey.SYSTEM_SETTINGS_KEY_UX_GAMEMODE_HIGH_CONTRAST, out highContrast);

                SearchLogger.Log($"highContrast: {highContrast}");
            }

            return highContrast;
        }

        /// <summary>
        /// Always read fresh, since the token may change between calls; only its emptiness is
        /// logged.
        /// </summary>
        public string GetAToken()
        {
            string value;

            SystemSettings.GetValueString(SystemSettingsKey.SYSTEM_SETTINGS_KEY_ATOKEN, out value);

            SearchLogger.Log($"value empty: {string.IsNullOrEmpty(value)}");
            return value;
        }

        public string GetModelID()
        {
            if (modelId == "")
            {
                SystemSettings.GetValueString(SystemSettingsKey.SYSTEM_SETTINGS_KEY_TV_MODELCODE, out modelId);
            }
            SearchLogger.Log($"value: {modelId}");

            return modelId;
        }

        /// <summary>
        /// After SetChangedCbEvents, OnSetupChanged also watches this key and raises
        /// COMMONSEARCH_FACTORY_SMARTHUB_RESET when the platform reports a change.
        /// </summary>
        public void SetSearchAllReset(int vconfValue)
        {
            SystemSettings.SetValueInt(SystemSettingsKey.SYSTEM_SETTING_KEY_SEARCH_ALL_RESET, vconfValue);
        }

        public int GetSearchAllReset()
        {
            int value;

            SystemSettings.GetValueInt(SystemSettingsKey.SYSTEM_SETTING_KEY_SEARCH_ALL_RESET, out value);

            SearchLogger.Log($"SystemSettingsKey.SYSTEM_SETTINGS_KEY_SEARCH_ALL_RESET : {value}");

            return value;
        }

        /// <summary>
        /// Writes the second reset key, which is watched by the same OnSetupChanged handler as
        /// SEARCH_ALL_RESET.
        /// </summary>
        public void SetSmartHubResetSearchAll(int vconfValue)
        {
            SystemSettings.SetValueInt(SystemSettingsKey.SYSTEM_SETTING_KEY_SMARTHUB_RESET_SEARCH_ALL, vconfValue);
        }

        public int GetSmartHubResetSearchAll()
        {
            int value;

            SystemSettings.GetValueInt(SystemSettingsKey.SYSTEM_SETTING_KEY_SMARTHUB_RESET_SEARCH_ALL, out value);

            SearchLogger.Log($"SystemSettingsKey.SYSTEM_SETTINGS_KEY_SMARTHUB_RESET_SEARCH_ALL : {value}");

            return value;
        }

        /// <summary>
        /// The -1 marker means the first call reads from SystemSettings; later values come from
        /// OnKeyboardLanguageChanged.
        /// </summary>
        public int GetKeyboardLanguage()
        {
            if (keyboardLanguage == -1)
            {
                SystemSettings.GetValueInt(SystemSettingsKey.SYSTEM_SETTINGS_KEY_KEYBOARD_SETTINGS_KEYBOARD_OPTIONS_KEYBOARD_LANGUAGE, out keyboardLanguage);
                SearchLogger.Log($"SystemSettingsKey.SYSTEM_SETTINGS_KEY_KEYBOARD_SETTINGS_KEYBOARD_OPTIONS_KEYBOARD_LANGUAGE : {keyboardLanguage}");
            }

            return keyboardLanguage;
        }

        /// <summary>
        /// Re-read whenever the cache is null or empty; OnChangeUGConfig overwrites the cache on
        /// change.
        /// </summary>
        public string GetUGConfig()
        {
            if (String.IsNullOrEmpty(ugConfig))
            {
                SystemSettings.GetValueString(SystemSettingsKey.SYSTEM_SETTINGS_KEY_UNIVERSALGUIDE_CONFIG, out ugConfig);
                SearchLogger.Log($"SystemSettingsKey.SYSTEM_SETTINGS_KEY_UNIVERSALGUIDE_CONFIG : {ugConfig}");
            }
            SearchLogger.Log($"UGConfig: {ugConfig}");
            return ugConfig;
        }
    }  // class SystemSettingsWrapper
}  // namespace Tizen.TV.Service.CommonSearch
