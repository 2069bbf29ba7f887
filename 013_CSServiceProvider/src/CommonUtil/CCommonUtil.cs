using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;
using Hybridcast = Tizen.TV.Broadcast.Hybridcast;

namespace CSServiceProvider.CommonUtil
{
    /// <summary>
    /// State of the current wizard session and the vconf writes shared by the pages and services.
    /// </summary>
    public static class CCommonUtil
    {
        public static SettingActiveData wizardEntryMode = SettingActiveData.UNKNOW_CASE;
        public static bool isDuringOOBE = false;
        public static bool isOOBERestarted = false;
        public static bool isWizardStepVisible = false;
        public static string WizardFirstShowingPageName = string.Empty;

        public static bool IsNetworkEabled()
        {
            return VconfUtil.GetString(CommonDefines.Vconf_Key_InternetStatus) == CommonDefines.Vconf_Value_Online;
        }

        /// <summary>
        /// Fills zip code, city name and the all-locations flag from the stored location.
        /// </summary>
        public static void GetLocationInfor(ref SettingViewInfo info)
        {
            if (info == null)
            {
                info = new SettingViewInfo();
            }
            info.strCityZipCode = VconfUtil.GetString(CommonDefines.Vconf_Key_Entered_Zipcode);
            VconfUtil.GetCityName(ref info.bAllLocSelected, ref info.strCityName);
        }

        public static void SetEnteredZipCodeVconf(SettingViewInfo info)
        {
            string zipCode = info.bClrZipCode ? "" : info.strCityZipCode;
            VconfUtil.SetString(CommonDefines.Vconf_Key_Entered_Zipcode, zipCode);
            VconfUtil.SetString(CommonDefines.Vconf_Key_ZipCode, zipCode);
        }

        public static void SetProviderVconf(SettingViewInfo info)
        {
            JObject json = new JObject();
            json["strCityName"] = info.bClrZipCode ? "" : info.strCityName;
            json["bAllLocSelected"] = !info.bClrZipCode && info.bAllLocSelected;
            json["strCountry"] = VconfUtil.GetCountryCode();
            json["strProvider"] = info.strProviderName;
            VconfUtil.SetString(CommonDefines.Vconf_Key_SmartHub_SetupProvider, json.ToString());
        }

        /// <summary>
        /// Writes the lineup to the key of its source. A setting that has lost its source clears
        /// the key of the source the primary setting had.
        /// </summary>
        public static void SetLineUpVconf(SettingViewInfo info, SettingViewInfo primaryInfo)
        {
            string key = GetLineUpVconfKey(info.eTvSource);
            if (key == null)
            {
                key = GetLineUpVconfKey(primaryInfo?.eTvSource ?? Hybridcast.Types.Source.Unknown);
                if (key != null)
                {
                    VconfUtil.SetString(key, "");
                }
                return;
            }
            JObject json = new JObject();
            json["strHeadEnd"] = info.strHeadEnd;
            json["strHeadEndCity"] = info.strHeadEndCity;
            json["strLineUpID"] = info.strLineUpID;
            json["strProviderName"] = info.strProviderName;
            json["strDeviceType"] = info.strDeviceType;
            json["strMbrName"] = info.strMbrName;
            json["strMsoId"] = info.strMsoId;
            json["strMsoName"] = info.strMsoName;
            json["strMsoType"] = info.strMsoType;
            VconfUtil.SetString(key, json.ToString());
        }

        private static string GetLineUpVconfKey(Hybridcast.Types.Source source)
        {
            switch ((int)source)
            {
                case (int)Hybridcast.Types.Source.Atv: return CommonDefines.Vconf_Key_ProviderSetup_AntennaLineup;
                case 13: return CommonDefines.Vconf_Key_ProviderSetup_Hdmi1Lineup;
                case 14: return CommonDefines.Vconf_Key_ProviderSetup_Hdmi2Lineup;
                case 15: return CommonDefines.Vconf_Key_ProviderSetup_Hdmi3Lineup;
                case 16: return CommonDefines.Vconf_Key_ProviderSetup_Hdmi4Lineup;
                default: return null;
            }
        }

        public static void SetGuideActVconf(SettingViewInfo info)
        {
            VconfUtil.SetString(CommonDefines.Vconf_Key_Ontv_GuideKey, info.strGuideAct);
        }

        public static void SetVconfsConfig(SettingViewInfo info, SettingViewInfo primaryInfo)
        {
            SetEnteredZipCodeVconf(info);
            SetProviderVconf(info);
            SetLineUpVconf(info, primaryInfo);
            SetGuideActVconf(info);
        }

        /// <summary>
        /// HDMI1 to HDMI4 are the sources 13 to 16, HDMI5 and HDMI6 are 38 and 39.
        /// </summary>
        public static bool CheciIfHdmiSource(Hybridcast.Types.Source source)
        {
            return GetHdmiNumber(source) > 0;
        }

        private static int GetHdmiNumber(Hybridcast.Types.Source source)
        {
            int value = (int)source;
            if (value >= 13 && value <= 16)
            {
                return value - 12;
            }
            if (value == 38 || value == 39)
            {
                return value - 33;
            }
            return 0;
        }

        /// <summary>
        /// The source name stored with the MSO config: "TV" for the antenna, "HDMIn" for a box.
        /// </summary>
        public static string GetSourceStr(Hybridcast.Types.Source source, TvSourceType sourceType)
        {
            int hdmi = GetHdmiNumber(source);
            if (hdmi > 0)
            {
                return "HDMI" + hdmi;
            }
            if (sourceType == TvSourceType.eTvSourceAntenna || source == Hybridcast.Types.Source.Atv)
            {
                return "TV";
            }
            return "";
        }

        /// <summary>
        /// Adds the two choices that follow the providers: "not listed" (Count-2) and "no
        /// provider" (Count-1).
        /// </summary>
        public static void AppendAdditionalItems(ref List<LineupInfo> lineupList)
        {
            if (lineupList == null)
            {
                lineupList = new List<LineupInfo>();
            }
            lineupList.Add(new LineupInfo { deviceDisplayName = CSSPTextResources.TextResources.Resources.TV_SID_MY_PROVIDER_NOT_LISTED });
            lineupList.Add(new LineupInfo { deviceDisplayName = CSSPTextResources.TextResources.Resources.TV_SID_I_HAVE_NO_PROVIDER });
        }

        /// <summary>
        /// Reads the page ("step") and the action of a request or submit message from the phone.
        /// </summary>
        public static void ParseMobileOOBEMsgEvent(string message, ref string page, ref string action)
        {
            try
            {
                JObject json = JObject.Parse(message);
                page = json[CommonDefines.Mobile_Oobe_Step]?.ToString() ?? "";
                JToken body = json[CommonDefines.Mobile_Oobe_Request] ?? json[CommonDefines.Mobile_Oobe_Submit];
                action = body?[CommonDefines.Mobile_Oobe_Action]?.ToString() ?? "";
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }
            Log.Err($"page = {page}, action = {action}");
        }

        public static void WriteFile(string path, string text)
        {
            try
            {
                File.WriteAllText(path, text ?? "");
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }
        }

        /// <summary>
        /// CPU boosting is asked while a page is shown and dropped when it is switched away;
        /// the TV's boost service is not here, so the request is logged.
        /// </summary>
        public static void UpdateCpuBoosting()
        {
            Log.Err("cpu boosting on");
        }

        public static void ClearCpuBoosting()
        {
            Log.Err("cpu boosting off");
        }
    }
}
