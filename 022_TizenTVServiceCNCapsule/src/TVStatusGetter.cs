/*
 * Gives one shared object that reads TV settings and device details from the vconf key store and
 * from system info. Several values are cached lazily in fields whose sentinel ("", -1 or null)
 * means not yet read, and the first getter call fills them. For TTS, focus zoom and high contrast,
 * the constructor registers change callbacks that overwrite the cached field, so later getters see
 * the new value without another read. A change of the default assistant app id to anything but the
 * expected id makes the app exit. The remaining getters read fresh values on every call.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using TelephonyManager = Tizen.TV.TelephonyManager;
using Tizen.TV.System;
using Config = Tizen.TV.System.Config;
using Tizen.TV.Multimedia;
using Tizen.TV.Common;

namespace Tizen.TV.Service.CNCapsule
{
    class TVStatusGetter
    {
        /// <summary>
        /// Created when the class is first used, and its constructor registers the vconf listeners
        /// at that moment.
        /// </summary>
        public static readonly TVStatusGetter Instance = new TVStatusGetter();
        /// <summary>
        /// -1 means not yet read; GetHighContrast fills it once, and OnChangeHighConstrast keeps it
        /// current after that.
        /// </summary>
        public int highContrast = -1;
        private string menuLanguage = "";
        private string ipControl = "";
        private string mvpdType = "";
        private string psId = "";
        private string duId = "";
        private string infoLinkVersion = "";
        private string searchGpmurl = "";
        private string edenGpmurl = "";
        private int enlarge = -1;
        private int keyboardLanguage = -1;
        /// <summary>
        /// Nullable so that a value not yet read is distinct from false.
        /// </summary>
        private bool? ttsSupport = null;
        public TVStatusGetter()
        {
            UpdateInfoFromVconf();
        }

        /// <summary>
        /// Only registers listeners and reads no values, so the cached fields stay at their
        /// sentinels until a getter or a callback fills them.
        /// </summary>
        public void UpdateInfoFromVconf()
        {
            Logger.I("start");
            Vconf.NotifyKeyChanged("db/multi-assistant/default_assistant_appid", OnChangeDefaultVa);
            Vconf.NotifyKeyChanged("db/setting/accessibility/tts", OnChangeTtsSupport);
            Vconf.NotifyKeyChanged("db/menu/system/accessibility/focuszoom", OnChangeEnlarge);
            Vconf.NotifyKeyChanged("db/menu/system/accessibility/highcontrast", OnChangeHighConstrast);
            Logger.I("end");
        }

        /// <summary>
        /// True only when the always-on voice setting is active and the device also has the LUXO
        /// feature flag.
        /// </summary>
        public bool IsNoScreenMode()
        {
            return IsAOVAvailable() && IsLUXOModel();
        }

        public bool IsLUXOModel()
        {
            bool isLUXO = Config.system_info.GetCustomBoolean("com.quavilor/featureconf/luxo.lighthome_support");
            Logger.Log("LUXO model: " + isLUXO.ToString());
            return isLUXO;
        }

        public bool IsAOVAvailable()
        {
            try
            {
                // The key holds a JSON object keyed by app id, and the mode counts as on only if
                // the entry for the voice app is the exact string "on". Example:
                // {"org.tizen.voice-app":"on"} with aov_normal_off false still gives false.
                // Malformed JSON or any other exception yields false.
                LitJson.JsonData jsonObj = LitJson.JsonMapper.ToObject(Vconf.GetString("db/multi-assistant/aov_mode_setter"));
                bool isOn = jsonObj != null && jsonObj.ContainsKey("org.tizen.voice-app")
                    && jsonObj["org.tizen.voice-app"] != null
                    && "on" == jsonObj["org.tizen.voice-app"].ToString();

                bool isNormalOff;
                Vconf.GetBool("db/multi-assistant/aov_normal_off", out isNormalOff);

                return isOn && isNormalOff;
            }
            catch (Exception e)
            {
                Logger.Log(e.ToString());
                return false;
            }
        }

        /// <summary>
        /// Cached after the first non-empty read; an empty result is read again on the next call,
        /// and a null result stops the re-reading because the field no longer equals "". GetDuId
        /// and GetInfoLinkVersion follow the same rule.
        /// </summary>
        public string GetPsId()
        {
            if (psId == "")
            {
                psId = Vconf.GetString("db/adagent/psid");
            }

            Logger.Log("value: " + psId);
            return psId;
        }

        public string GetDuId()
        {
            if (duId == "")
            {
                duId = Vconf.GetString("db/comss/duid");
            }

            Logger.Log("value: " + duId);
            return duId;
        }

        public string GetInfoLinkVersion()
        {
            if (infoLinkVersion == "")
            {
                infoLinkVersion = Vconf.GetString("db/comss/infolinkversion");
            }

            Logger.Log("value: " + infoLinkVersion);
            return infoLinkVersion;
        }

        /// <summary>
        /// Not cached; system info is queried on every call.
        /// </summary>
        public string GetSWVersion()
        {
            string swVersion = Config.system_info.GetString(Config.SystemInfoKeye.SYSTEM_TV_SW_VERSION_COMPLETE);
            Logger.Log("value: " + swVersion);
            return swVersion;
        }

        public bool IsSupportAnimation()
        {
            // Animation is enabled only for the smart platform type; every other platform type
            // returns false.
            Config.SystemInfoPlatformTypeE smartType = (Config.SystemInfoPlatformTypeE)Config.system_info.GetInt(Config.SystemInfoKeye.PLATFORM_TYPE);
            Logger.Log("smartType: " + smartType.ToString());
            if (Config.SystemInfoPlatformTypeE.PLATFORM_TYPE_SMART == smartType)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Copies the native key node into a managed struct before reading its name and string
        /// value, then stores the value in ipControl; OnChangeMvpdType does the same for mvpdType.
        /// </summary>
        void OnChangeIpControl(IntPtr node, IntPtr userData)
        {
            Logger.Log("change vconf");
            VconfKeyNode new_key = Marshal.PtrToStructure<VconfKeyNode>(node);
            string keyName = Vconf.KeynodeGetName(ref new_key);
            string keyValue = Vconf.KeynodeGetStr(ref new_key);
            Logger.Log("changed name : " + keyName);
            Logger.Log("changed value : " + keyValue);
            ipControl = keyValue;
        }

        void OnChangeMvpdType(IntPtr node, IntPtr userData)
        {
            Logger.Log("change vconf");
            VconfKeyNode new_key = Marshal.PtrToStructure<VconfKeyNode>(node);
            string keyName = Vconf.KeynodeGetName(ref new_key);
            string keyValue = Vconf.KeynodeGetStr(ref new_key);
            Logger.Log("changed name : " + keyName);
            Logger.Log("changed value : " + keyValue);
            mvpdType = keyValue;
        }

        /// <summary>
        /// Falls back to a fixed app id when the key read throws, yields null or yields an empty
        /// string; otherwise the stored name is returned as read.
        /// </summary>
        public string GetEdenAppName()
        {
            string appName = "";
            try
            {
                appName = Vconf.GetString("db/first_screen/type");
            }
            catch (Exception e)
            {
                Logger.Log("Catch Exception : " + e);
            }
            if (appName == null)
            {
                appName = "";
            }
            Logger.Log("Get Vconf eden app name : " + appName);

            if (appName.Length > 0)
            {
                appName = appName == null ? "" : appName;
            }
            else
            {
                appName = "com.quavilor.tv.csfs";
            }
            Logger.Log("Eden app name : " + appName);
            return appName;
        }

        public string GetUBAppName()
        {
            return "com.quavilor.tv.UniversalBrowse";
        }

        public string GetStoreAppName()
        {
            return "com.quavilor.tv.store";
        }

        public string GetVoiceAppName()
        {
            return "org.tizen.voice-app";
        }

        /// <summary>
        /// Returns this app's own id constant rather than a literal like the getters above.
        /// </summary>
        public string GetSearchAllAppName()
        {
            return CommonDefine.APP_ID;
        }

        /// <summary>
        /// Reads the key only on the first call; after that the value changes only through
        /// OnChangeTtsSupport.
        /// </summary>
        public bool GetTtsSupport()
        {
            if (ttsSupport == null)
            {
                bool val = false;
                Vconf.GetBool("db/setting/accessibility/tts", out val);
                ttsSupport = val;
            }

			Logger.Log("value: " + ttsSupport);
            return ttsSupport.Value;
        }

        /// <summary>
        /// Not cached, unlike the TTS setting: the key is read on every call.
        /// </summary>
        public string GetDefaultVaAppId()
        {
            return Vconf.GetString("db/multi-assistant/default_assistant_appid");
        }

        void OnChangeTtsSupport(IntPtr node, IntPtr userData)
        {
            Logger.Log("change vconf");
            VconfKeyNode new_key = Marshal.PtrToStructure<VconfKeyNode>(node);
            string keyName = Vconf.KeynodeGetName(ref new_key);
            int keyValue = Vconf.KeynodeGetBool(ref new_key);
            Logger.Log("changed name : " + keyName);
            Logger.Log("changed value : " + keyValue);
            // Any nonzero value counts as enabled.
            ttsSupport = keyValue == 0 ? false : true;
            Logger.Log("ttsSupport : " + ttsSupport);
        }

        public int GetEnlarge()
        {
            if (enlarge == -1)
            {
                // The out argument writes straight into the field, so one read both fetches and
                // caches the value.
                Vconf.GetInt("db/menu/system/accessibility/focuszoom", out enlarge);
            }
            Logger.Log("enlarge: " + enlarge);
            return enlarge;
        }

        public int GetHighContrast()
        {
            if (highContrast == -1)
            {
                Vconf.GetInt("db/menu/system/accessibility/highcontrast", out highContrast);
            }
            Logger.Log("highContrast: " + highContrast);
            return highContrast;
        }
       
        void OnChangeEnlarge(IntPtr node, IntPtr userData)
        {
            Logger.Log("change vconf");
            VconfKeyNode new_key = Marshal.PtrToStructure<VconfKeyNode>(node);
            string keyName = Vconf.KeynodeGetName(ref new_key);
            int keyValue = Vconf.KeynodeGetInt(ref new_key);
            Logger.Log("changed name : " + keyName);
            Logger.Log("changed value : " + keyValue);
            enlarge = keyValue;
        }

        void OnChangeHighConstrast(IntPtr node, IntPtr userData)
        {
            Logger.Log("change vconf");
            VconfKeyNode new_key = Marshal.PtrToStructure<VconfKeyNode>(node);
            string keyName = Vconf.KeynodeGetName(ref new_key);
            int keyValue = Vconf.KeynodeGetInt(ref new_key);
            Logger.Log("changed name : " + keyName);
            Logger.Log("changed value : " + keyValue);
            highContrast = keyValue;
        }

        /// <summary>
        /// Exits the app as soon as the default assistant becomes anything other than the expected
        /// id; a matching value leaves it running.
        /// </summary>
        void OnChangeDefaultVa(IntPtr node, IntPtr userData)
        {
            VconfKeyNode new_key = Marshal.PtrToStructure<VconfKeyNode>(node);
            string keyName = Vconf.KeynodeGetName(ref new_key);
            string keyValue = Vconf.KeynodeGetStr(ref new_key);
            Logger.Log("changed name : " + keyName);
            Logger.Log("changed value : " + keyValue);
            if (keyValue != CommonDefine.BIXBY_VA_APP_ID)
            {
                Logger.Log("VA changed and its not Bixby, Exit.");
                Program.ExitApp();
            }
        }

        /// <summary>
        /// Only the exact string "OFF" returns false; an empty, null or any other value returns
        /// true.
        /// </summary>
        public bool isCurTTS()
        {
            string curttsCode = Vconf.GetString("db/mybixby/bixby_voice_eng");
            Logger.Log("curttsCode : " + curttsCode);
            if (curttsCode == "OFF")
            {
                return false;
            }
            else
            {
                return true;
            }
        }
    }
}
