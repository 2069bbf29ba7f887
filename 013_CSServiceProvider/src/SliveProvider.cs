/*
 * Connects the app's SettingViewInfo model to the platform live-content API (ILive), which stores
 * the provider (MSO) configuration per live activity. Init obtains the API, loads the stored
 * primary configuration into CommonData.curSettingViewInfo and reconciles the remote-content
 * country with the terms-page country. SetMsoConfig flattens a SettingViewInfo into a
 * LiveMSOConfigAttribute plus a JSON string of extra fields, and GetMsoConfig reads the primary
 * activity back the same way. The remaining methods manage MBR activity IDs for set-top-box
 * sources and clear stored settings. State is shared through CommonData's static fields, and
 * nearly every method catches and logs its own exceptions instead of throwing.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Broadcast.Hybridcast;
using Tizen.TV.Broadcast.Hybridcast.Live;
using Tizen.TV.Broadcast.Hybridcast.Types;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Tizen.TV.System.Mbr;
using CSServiceProvider.CommonUtil;
using CSServiceProvider.Filter;

namespace CSServiceProvider
{
    /// <summary>Mso Config slive provider.</summary>
    public class SliveProvider
    {
        /// <summary>
        /// Singleton; the methods below call each other through Instance, so they act on this
        /// object and not on any other instance.
        /// </summary>
        public static SliveProvider Instance { get; } = new SliveProvider();
        /// <summary>
        /// Assigned only in Init. Calls that dereference it directly throw before Init runs, and
        /// the surrounding catch only logs the error; calls using ?. quietly do nothing.
        /// </summary>
        private ILive tvLiveApi;

        /// <summary>
        /// The order matters here. The API has to exist before GetMsoConfig, which skips the
        /// platform read while tvLiveApi is null. curSettingViewInfo has to exist before the copy,
        /// and ReSetRemoteContentEnv reads it last.
        /// </summary>
        public void Init()
        {
            Log.Err();
            try
            {
                tvLiveApi = HybridcastAPIFactory.GetLiveAPI();

                // ObjectCopy writes into an existing object, and ReSetRemoteContentEnv
                // dereferences curSettingViewInfo, so the object is created here if it is missing.
                if (CommonData.curSettingViewInfo == null)
                {
                    CommonData.curSettingViewInfo = new SettingViewInfo();
                }
                VconfUtil.ObjectCopy(CommonData.curSettingViewInfo, GetMsoConfig());
                // Runs after the copy so that whatever it writes into curSettingViewInfo is not
                // overwritten by the stored values.
                CCommonUtil.GetLocationInfor(ref CommonData.curSettingViewInfo);
                Instance.ReSetRemoteContentEnv();
            }
            catch (Exception ex)
            {
                Log.All(ex.ToString());
            }
        }

        /// <summary>
        /// Writes the configuration for one activity, which is primary by default, and then caches
        /// a copy in CommonData. The cache is updated even when the platform call returns false,
        /// because ret is only logged. Activities other than primary and secondary are written but
        /// not cached.
        /// </summary>
        public void SetMsoConfig(SettingViewInfo settingInfo,
                                        LiveContentActivity eActivity = LiveContentActivity.LIVE_CONTENT_ACTIVITY_PRIMARY)
        {
            try
            {
                // The serialize-then-parse round trip only produces indented JSON for the log.
                Log.All(JObject.Parse(JsonConvert.SerializeObject(settingInfo))?.ToString());
                // This check must run before SetRemoteContentConfigByActivityID below. Until then
                // GetMsoConfig still returns the previously stored source, so a non-STB save can
                // release the activity ID held by an earlier HDMI source.
                if(settingInfo.eTvSourceType != TvSourceType.eTvSourceStb)
                {
                    Log.Err("Not STB.");
                    SettingViewInfo preMsoInfo = Instance.GetMsoConfig();
                    if(CCommonUtil.CheciIfHdmiSource(preMsoInfo.eTvSource))
                    {
                        Log.Err("preSource is STB, delete it.");
                        MBRActivityID activityId = GetActivityIDBySourceID(preMsoInfo.eTvSource);
                        Log.Err("DeleteActivityID called !");
                        if (!tvLiveApi.DeleteActivityID(activityId))
                        {
                            Log.Err("Failed to DeleteActivityID !");
                        }
                    }
                }

                // Six fields map directly onto attribute properties. Everything else travels in
                // the JSON string built next.
                LiveMSOConfigAttribute attribute = new LiveMSOConfigAttribute();
                attribute.Headend = settingInfo.strHeadEnd;
                attribute.ZipCode = settingInfo.strCityZipCode;
                attribute.SourceType = settingInfo.eTvSource;
                attribute.AntennaMode = settingInfo.antennaMode;
                attribute.ServiceMode = settingInfo.serviceMode;
                attribute.DeviceType = settingInfo.strDeviceType;

                // GetMsoConfig reads these keys back through LiveMSOAdditionInfor. The source is
                // stored twice: as attribute.SourceType and as its int value here.
                JObject addInfo = new JObject();
                addInfo["eTvSource"] = (int)settingInfo.eTvSource;
                addInfo["strCityName"] = settingInfo.strCityName;
                addInfo["strMsoName"] = settingInfo.strMsoName;
                addInfo["strMsoId"] = settingInfo.strMsoId;
                addInfo["strMsoType"] = settingInfo.strMsoType;
                addInfo["strMbrName"] = settingInfo.strMbrName;
                addInfo["strHeadendId"] = settingInfo.strHeadEnd;
                addInfo["strHeadendCity"] = settingInfo.strHeadEndCity;
                addInfo["strDeviceType"] = settingInfo.strDeviceType;
                addInfo["strLineUpID"] = settingInfo.strLineUpID;
                addInfo["strProviderName"] = settingInfo.strProviderName;
                addInfo["eTvSourceType"] = (int)settingInfo.eTvSourceType;

                // RVU gets a fixed label, and every other type derives the label from the source
                // and its type.
                if (settingInfo.eTvSourceType == TvSourceType.eTvSourceRVU)
                {
                    Log.Err("Set RVU");
                    addInfo["strTvSource"] = "RVU";
                }
                else
                {
                    string str = CCommonUtil.GetSourceStr(settingInfo.eTvSource, settingInfo.eTvSourceType);
                    addInfo["strTvSource"] = str;
                }

                attribute.AdditionalInfoWithJsonFormat = addInfo.ToString();
                Log.All(JObject.Parse(JsonConvert.SerializeObject(attribute))?.ToString());
                bool ret = tvLiveApi.SetRemoteContentConfigByActivityID(eActivity, attribute);
                Log.Err("ret: " + ret.ToString());

                // Keeps CommonData's per-activity copy in step with what was just written, so
                // later code can compare against it without a platform read.
                if (eActivity == LiveContentActivity.LIVE_CONTENT_ACTIVITY_PRIMARY)
                {
                    if (CommonData.primarySettingViewInfo == null)
                    {
                        CommonData.primarySettingViewInfo = new SettingViewInfo();
                    }
                    VconfUtil.ObjectCopy(CommonData.primarySettingViewInfo, settingInfo);
                }
                else if (LiveContentActivity.LIVE_CONTENT_ACTIVITY_SECONDARY == eActivity)
                {
                    if (CommonData.secondarySettingViewInfo == null)
                    {
                        CommonData.secondarySettingViewInfo = new SettingViewInfo();
                    }
                    VconfUtil.ObjectCopy(CommonData.secondarySettingViewInfo, settingInfo);
                }

            }
            catch (Exception ex)
            {
                Log.All(ex.ToString());
            }
        }

        /// <summary>
        /// Always reads the primary activity, whichever activity was last written. It returns a new
        /// SettingViewInfo even on failure. Fields that were not read keep their defaults, and
        /// liveActivityID is set to primary before the JSON step can fail.
        /// </summary>
        public SettingViewInfo GetMsoConfig()
        {
            Log.Err();
            SettingViewInfo settingInfo = new SettingViewInfo();
            try
            {
                LiveMSOConfigAttribute attribute = new LiveMSOConfigAttribute();
                // With tvLiveApi still null the call is skipped, and the values come from a
                // freshly constructed attribute.
                tvLiveApi?.GetLiveContentConfig(LiveContentActivity.LIVE_CONTENT_ACTIVITY_PRIMARY, out attribute);
                Log.All(JObject.Parse(JsonConvert.SerializeObject(attribute))?.ToString());

                settingInfo.liveActivityID = LiveContentActivity.LIVE_CONTENT_ACTIVITY_PRIMARY;
                settingInfo.strHeadEnd = attribute.Headend;
                settingInfo.strCityZipCode = attribute.ZipCode;
                settingInfo.eTvSource = attribute.SourceType;
                settingInfo.antennaMode = attribute.AntennaMode;
                settingInfo.serviceMode = attribute.ServiceMode;
                settingInfo.strDeviceType = attribute.DeviceType;

                // Headend and source come from the attribute properties, so the strHeadendId and
                // eTvSource JSON keys written by SetMsoConfig are not read here. A null result
                // leaves all the extra fields at their defaults.
                var jsonObj = JsonConvert.DeserializeObject<LiveMSOAdditionInfor>(attribute.AdditionalInfoWithJsonFormat);
                if (jsonObj != null)
                {
                    settingInfo.strCityName = jsonObj.strCityName;
                    settingInfo.strMsoName = jsonObj.strMsoName;
                    settingInfo.strMsoId = jsonObj.strMsoId;
                    settingInfo.strMsoType = jsonObj.strMsoType;
                    settingInfo.strLineUpID = jsonObj.strLineUpID;
                    settingInfo.strProviderName = jsonObj.strProviderName;
                    settingInfo.eTvSourceType = jsonObj.eTvSourceType;
                    settingInfo.strTvSource = jsonObj.strTvSource;
                    settingInfo.strMbrName = jsonObj.strMbrName;
                    settingInfo.strHeadEndCity = jsonObj.strHeadendCity;
                }

            }
            catch (Exception ex)
            {
                Log.All(ex.ToString());
            }
            return settingInfo;
        }

        /// <summary>
        /// Refreshes the primary cache from the platform. Unlike SetMsoConfig, it does not create
        /// primarySettingViewInfo when it is missing.
        /// </summary>
        public void UpdateCachMsoConfig()
        {
            try
            {
                Log.Start();
                VconfUtil.ObjectCopy(CommonData.primarySettingViewInfo, GetMsoConfig());
            }
            catch (Exception ex)
            {
                Log.All(ex.ToString());
            }
        }

        /// <summary>
        /// The values come back through the ref parameters. If the API is null, the caller's values
        /// stay unchanged.
        /// </summary>
        public void GetRemoteContentEnv(ref string strCountryInfo, ref string strLanguageInfo)
        {
            try
            {
                Log.Start();
                tvLiveApi?.GetRemoteContentEnv(ref strCountryInfo, ref strLanguageInfo);
                Log.Err($"country:{strCountryInfo},language:{strLanguageInfo}");
            }
            catch (Exception ex)
            {
                Log.All(ex.ToString());
            }
        }

        /// <summary>
        /// The boolean result is only logged, and callers get no failure signal.
        /// </summary>
        public void SetRemoteContentEnv(string country, string language)
        {
            try
            {
                Log.Err($"country:{country},language:{language}");
                bool bRet = tvLiveApi.SetRemoteContentEnv(country, language);
                Log.Err("bRet = " + bRet.ToString());
            }
            catch (Exception ex)
            {
                Log.All(ex.ToString());
            }
        }

        /// <summary>
        /// Compares the terms-page country with the remote-content country and falls back to the
        /// vconf setup_provider strCountry field when the remote value is empty. For example, with
        /// terms "US", an empty remote value and "CA" in vconf, the values differ. The zip-clearing
        /// reset then runs, and the environment becomes ("US", "").
        /// </summary>
        public void ReSetRemoteContentEnv()
        {
            try
            {
                Log.Start();
                string countryInfo = string.Empty;
                string languageInfo = string.Empty;
                string strTermsCountry = VconfUtil.GetCountryCodeFromTermsPage();
                GetRemoteContentEnv(ref countryInfo, ref languageInfo);
                if (countryInfo == string.Empty)
                {
                    countryInfo = VconfUtil.GetStringField("db/menu/smarthub/setup_provider", "strCountry");
                }
                Log.Err($"strTermsCountry: {strTermsCountry},strSmartHubCountry:{countryInfo}");
                // Two empty values count as equal, so nothing is reset when neither source knows a
                // country.
                if (strTermsCountry != countryInfo) 
                {
                    // The fresh object holds only what the two calls put into it from the current
                    // settings. Every other field stays at its default when it is saved as the
                    // primary configuration.
                    SettingViewInfo settingInfo = new SettingViewInfo();
                    CommonData.curSettingViewInfo.SetZipCodeInfo(settingInfo);
                    CommonData.curSettingViewInfo.SetLineUpInfo(settingInfo);

                    settingInfo.bClrZipCode = true;
                    Instance.SetMsoConfig(settingInfo);
                    CCommonUtil.SetVconfsConfig(settingInfo, CommonData.primarySettingViewInfo);
                    MbrApi.SetMbrNameToMbr(CCommonUtil.wizardEntryMode, settingInfo);
                    // The language is passed as empty; only the country is realigned.
                    SetRemoteContentEnv(strTermsCountry, "");
                }
                // Runs in both branches so the primary cache mirrors the platform afterwards.
                UpdateCachMsoConfig();
            }
            catch (Exception ex)
            {
                Log.All(ex.ToString());
            }
        }

        /// <summary>
        /// Picks the lineup at index and saves it as the primary configuration, then writes vconf
        /// and the MBR name. The recommendation list is used unless it is null or too short, and
        /// then the filter result is used. For example, with index 2 and a two-entry recommendation
        /// list, Count &lt;= 2 selects the filter result. If that list is also too short, the
        /// provider fields stay untouched but are still saved.
        /// </summary>
        public void SetFixedMsoData(ref SettingViewInfo SettingInfo, int index = 0)
        {
            try
            {
                Log.Start();
                List<LineupInfo> result = CSServiceProvider.Recommender.RecommenderUtil.Instance.GetRecommendationList();
                if(result == null || result.Count <= index)
                {
                    result = Filter.Filter.Instance.GetFilterResult();
                }
                if(result != null && result.Count > index)
                {
                    SettingInfo.strProviderName = result[index].deviceDisplayName;  //provider_name
                    SettingInfo.strMsoName = result[index].msoName;
                    SettingInfo.strMsoId = result[index].msoID;
                    SettingInfo.strMbrName = result[index].msoMbrName;
                    SettingInfo.strLineUpID = result[index].lineupID;
                    SettingInfo.strHeadEnd = result[index].headendID;
                    SettingInfo.strHeadEndCity = result[index].headendCity;
                    SettingInfo.strDeviceType = result[index].deviceType;
                }

                // RVU overrides the service type from the list entry.
                if(SettingInfo.eTvSourceType == TvSourceType.eTvSourceRVU)
                {
                    SettingInfo.strMsoType = "RVU";
                }
                else
                {
                    if(result != null && result.Count > index)
                    {
                        SettingInfo.strMsoType = result[index].msoServiceType;
                    }
                }

                // Only an exactly empty zip falls back, so null skips this block. The primary
                // cache's zip and city are used when it has a zip; otherwise a location lookup
                // runs.
                if(SettingInfo.strCityZipCode == string.Empty)
                {
                    if(CommonData.primarySettingViewInfo.strCityZipCode == string.Empty)
                    {
                        CCommonUtil.GetLocationInfor(ref SettingInfo);
                    }
                    else
                    {
                        SettingInfo.strCityZipCode = CommonData.primarySettingViewInfo.strCityZipCode;
                        SettingInfo.strCityName = CommonData.primarySettingViewInfo.strCityName;
                    }
                }
                // The null-conditional chain gives null if the response, its sp_config or the API
                // instance is null.
                SettingInfo.strGuideAct = ApiRequest.Instance?.GetConfigurationResp()?.sp_config?.default_guide;
                // The STB check reads the current settings' source type, not the type of the
                // configuration being saved.
                if (CommonData.curSettingViewInfo.eTvSourceType == TvSourceType.eTvSourceStb)
                {
                    Log.Err("STB source.");
                    // Runs before SetMsoConfig, so GetMsoConfig inside SetMBRNetworkChannel still
                    // sees the previously stored source.
                    SetMBRNetworkChannel();
                }

                Instance.SetMsoConfig(SettingInfo);
                CCommonUtil.SetVconfsConfig(SettingInfo, CommonData.primarySettingViewInfo);
                MbrApi.SetMbrNameToMbr(CCommonUtil.wizardEntryMode, SettingInfo);

            }
            catch (Exception ex)
            {
                Log.All(ex.ToString());
            }
            return;
        }

        /// <summary>
        /// Moves the MBR activity ID from the previously stored source to the current source. It
        /// deletes the old ID first and then allocates a new one. The method returns early for the
        /// "second_yes" popup method, for non-STB sources and when either step fails, and it
        /// reports nothing to the caller.
        /// </summary>
        public void SetMBRNetworkChannel()
        {
            try
            {
                if (CommonData.curSettingViewInfo.strPopupMethod == "second_yes")
                {
                    Log.Err("strPopupMethod = second_yes");
                    return;
                }
                if (CSServiceProvider.Filter.Filter.Instance.MapSourceType(CommonData.curSettingViewInfo.eTvSource) != TvSourceType.eTvSourceStb)
                {
                    Log.Err("Not STB.");
                    return;
                }
                SettingViewInfo preInfo = Instance.GetMsoConfig();
                Log.Err($"PreSettingInfo: {preInfo.strLineUpID}-{preInfo.eTvSource}" +
                    $",SettingInfo: {CommonData.curSettingViewInfo.strLineUpID}-{CommonData.curSettingViewInfo.eTvSource}");
                MBRActivityID activityID = GetActivityIDBySourceID(preInfo.eTvSource);
                Log.Err("activityID: " + activityID.ToString());
                Log.Err("DeleteActivityID called !");
                if (!tvLiveApi.DeleteActivityID(activityID))
                {
                    Log.Err("Failed to DeleteActivityID !");
                    return;
                }
                Log.Err("AllocateActivityIDBySourceID called !");
                // MAX_ACTIVITY_NUM serves as the "no valid ID" sentinel, the same value
                // GetActivityIDBySourceID starts from, so a successful call that returns it still
                // counts as a failure.
                if (!tvLiveApi.AllocateActivityIDBySourceID(CommonData.curSettingViewInfo.eTvSource, ref activityID) || activityID == MBRActivityID.MAX_ACTIVITY_NUM)
                {
                    Log.Err("Failed to AllocateActivityIDBySourceID !");
                    return;
                }

                Log.Err("SetMBRNetworkChannel successed");
            }
            catch (Exception ex)
            {
                Log.All(ex.ToString());
            }
            return;
        }

        /// <summary>
        /// Returns MAX_ACTIVITY_NUM if the call throws. If the call returns false, the result is
        /// whatever the API left in the ref variable. bRet is only logged.
        /// </summary>
        public MBRActivityID GetActivityIDBySourceID(Source source)
        {
            MBRActivityID activityID = MBRActivityID.MAX_ACTIVITY_NUM;
            bool bRet = true;
            try
            {
                bRet = tvLiveApi.GetActivityIDBySourceID(source, ref activityID);
            }
            catch (Exception ex)
            {
                Log.All(ex.ToString());
            }
            Log.Err($"activityID = {activityID},bRet = {bRet.ToString()}");
            return activityID;
        }

        /// <summary>
        /// For an STB source, this looks up the activity name for that source and scans every MBR
        /// activity entry. Each entry with the same name but a different video source triggers an
        /// append of secondarySourceId to the source's activity ID, or an allocation for
        /// secondarySourceId if no valid ID exists.
        /// </summary>
        public void AppendSourceIDIntoActivityID()
        {
            try
            {
                TvSourceType eTvSourceType = CSServiceProvider.Filter.Filter.Instance.MapSourceType(CommonData.curSettingViewInfo.eTvSource);
                if (eTvSourceType == TvSourceType.eTvSourceStb)
                {
                    ActivityInfoUnit activity1 = MbrApi.GetActivityInfoBySourceForStb((int)CommonData.curSettingViewInfo.eTvSource);
                    ActivityInfo activityInfo2 = MbrApi.GetActivityInfo();
                    if (activity1 != null && activityInfo2 != null)
                    {
                        MBRActivityID activityID = GetActivityIDBySourceID(CommonData.curSettingViewInfo.eTvSource);
                        Log.Err($"activityID: {activityID}");
                        Log.Err($"strActivity1: {activity1.activityName},nActivityNumber: {activityInfo2.activityNumber}");
                        for (int i = 0; i < activityInfo2.activityNumber; i++)
                        {
                            Log.Err($"strActivity2: {activityInfo2.activityInfoUnit[i].activityName},videoSource: {activityInfo2.activityInfoUnit[i].videoSource}");

                            if (activity1.activityName == activityInfo2.activityInfoUnit[i].activityName
                                && activityInfo2.activityInfoUnit[i].videoSource != (int)(CommonData.curSettingViewInfo.eTvSource))
                            {

                                // activityID is passed by ref, so a successful allocation for one
                                // matching entry makes the ID valid. Later matches in the same
                                // loop then take the append branch.
                                if (activityID < MBRActivityID.MAX_ACTIVITY_NUM)
                                {
                                    Log.Err("AppendSourceIDIntoActivityID called !");
                                    if (!tvLiveApi.AppendSourceIDIntoActivityID(ref activityID, ref CommonData.secondarySourceId))
                                    {
                                        Log.Err("Failed to AppendSourceIDIntoActivityID !");
                                    }
                                }
                                else
                                {
                                    Log.Err("AllocateActivityIDBySourceID called !");
                                    Source curSourceID = CommonData.secondarySourceId;
                                    if (!tvLiveApi.AllocateActivityIDBySourceID(curSourceID, ref activityID))
                                    {
                                        Log.Err("Failed to AllocateActivityIDBySourceID !");
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.All(ex.ToString());
            }
            return;
        }

        /// <summary>
        /// Acts only in the PNP or provider-recommend wizard modes. It maps the stored primary
        /// source HDMI1–HDMI6 to its vconf state key, and other sources leave hdmiState at -1. A
        /// state of 2, meaning disconnected per the log text, saves a default configuration and
        /// returns true. Every other case, including exceptions, returns false.
        /// </summary>
        public bool CheckMsoSourceConnection()
        {
            try
            {
                SettingActiveData eWizardEntryMode = CCommonUtil.wizardEntryMode;
                Log.Err($"wizardEntryMode: {eWizardEntryMode}");
                if(eWizardEntryMode == SettingActiveData.PNP_SETTING || eWizardEntryMode == SettingActiveData.PROVIDER_RECOMMEND_SETUP)
                {
                    int hdmiState = -1;
                    SettingViewInfo info = GetMsoConfig();
                    if(info.eTvSource == TvSourceIndex.SOURCE_HDMI1)
                        hdmiState = VconfUtil.GetInt("memory/sysman/hdmi1");
                    else if(info.eTvSource == TvSourceIndex.SOURCE_HDMI2)
                        hdmiState = VconfUtil.GetInt("memory/sysman/hdmi2");
                    else if(info.eTvSource == TvSourceIndex.SOURCE_HDMI3)
                        hdmiState = VconfUtil.GetInt("memory/sysman/hdmi3");
                    else if(info.eTvSource == TvSourceIndex.SOURCE_HDMI4)
                        hdmiState = VconfUtil.GetInt("memory/sysman/hdmi4");
                    else if(info.eTvSource == TvSourceIndex.SOURCE_HDMI5)
                        hdmiState = VconfUtil.GetInt("memory/sysman/hdmi5");
                    else if(info.eTvSource == TvSourceIndex.SOURCE_HDMI6)
                        hdmiState = VconfUtil.GetInt("memory/sysman/hdmi6");
                    else
                        Log.Err("Source of stored slive is not HDMIs");
                    Log.Err($"The source state is {hdmiState} (disconnect:2 connect:1)");
                    if(hdmiState == 2)
                    {
                        // A default SettingViewInfo with bClrZipCode false is written to the
                        // primary activity in place of the stored provider data.
                        SettingViewInfo msoConfig = new SettingViewInfo();
                        msoConfig.bClrZipCode = false;
                        SetMsoConfig(msoConfig);
                        return true;
                    }
                }
            }
            catch(Exception ex)
            {
                Log.Err(ex.ToString());
            }
            return false;
        }

        /// <summary>
        /// Blanks four vconf keys and then rewrites the stored primary configuration with the
        /// current source, source type, antenna mode and service mode, keeping the other stored
        /// fields. Only the lineup ID is checked; when it is null or empty, just the vconf keys are
        /// cleared.
        /// </summary>
        public void ClearVconfs()
        {
            VconfUtil.SetString("db/ontv/support_setting","");
            VconfUtil.SetString("db/menu/system/zip_code","");
            VconfUtil.SetString("db/provider_setup/entered_zipcode","");
            VconfUtil.SetString("db/menu/smarthub/setup_provider","");
            SettingViewInfo msoConfig = Instance.GetMsoConfig();
            if(string.IsNullOrEmpty(msoConfig.strLineUpID))
            {
                Log.Err("lineup_id & cityname is empty.");
                return;
            }
            msoConfig.eTvSource = CommonData.curSettingViewInfo.eTvSource;
            msoConfig.eTvSourceType = CommonData.curSettingViewInfo.eTvSourceType;
            msoConfig.antennaMode = CommonData.curSettingViewInfo.antennaMode;
            msoConfig.serviceMode = CommonData.curSettingViewInfo.serviceMode;
            // Saves to the primary activity by default, which also refreshes the primary cache in
            // CommonData.
            Instance.SetMsoConfig(msoConfig);
        }
    }
}
