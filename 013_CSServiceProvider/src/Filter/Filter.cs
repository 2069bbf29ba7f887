/*
 * Decides which provider lineups to offer for the current TV input. GetTvSource must run first: it
 * reads stored setup keys and the wizard entry mode, picks a source type, fills the shared filter
 * data and the current setting view info, and clears the cached result. GetFilterResult then
 * returns the recommender's list if it has one; otherwise it walks the server lineups. For each
 * entry it writes that entry's device, provider and member name into filterData before calling the
 * two filter methods, which read those shared fields. Entries passing both filters are preferred
 * over those passing only the server filter, and the outcome is cached in filteredLineupList.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using Tizen.TV.System.Config;
using Tizen.TV.Broadcast.TVService;
using CSServiceProvider.CommonUtil;
using CSServiceProvider.Recommender;
using CSServiceProvider.Model;

using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

using static Tizen.TV.Broadcast.TVService.Types;

namespace CSServiceProvider.Filter
{
    public class Filter
    {
        /// <summary>
        /// Shared instance; the constructor is also public, so any other instance would have its
        /// own filterData and cache.
        /// </summary>
        public static Filter Instance { get; } = new Filter();
        /// <summary>
        /// The reference is readonly, but its fields are rewritten by GetTvSource and by every
        /// entry in GetFilterResult.
        /// </summary>
        public readonly FilterPara filterData = null;

        /// <summary>
        /// Cached result: null until the first GetFilterResult, and emptied by GetTvSource.
        /// </summary>
        List<LineupInfo> filteredLineupList = null;
        public Filter()
        {
            filterData = new FilterPara();
        }

        //
        //func: Server Filter List condition.
        //
        public bool FilterServerLineups()
        {
            // Judges the entry currently in filterData by source type and device code. STB needs
            // "X". Antenna needs "Y" in terrestrial mode or "P" in dual mode, and both of these
            // also need a tuner. Antenna CATV cable mode accepts "N" or "S". RVU needs "R". Any
            // other combination, or an exception, gives false.
            try
            {
                Log.All(JObject.Parse(JsonConvert.SerializeObject(filterData)).ToString());
                if (filterData.eSourceType == TvSourceType.eTvSourceStb)
                {
                    if (filterData.device == "X")
                    {
                        return true;
                    }
                    return false;
                }
                else if (TvSourceType.eTvSourceAntenna == filterData.eSourceType)
                {
                    if ((AntennaMode.ANTENNA_MODE_TERRESTRIAL == filterData.antennaMode && filterData.device == "Y")
                        || (AntennaMode.ANTENNA_MODE_DUAL == filterData.antennaMode && filterData.device == "P"))
                    {
                        // A terrestrial or dual match is still refused when the system reports no
                        // built-in tuner.
                        if (system_info.GetInt(SystemInfoKeye.InTunerSupport) == 0)
                        {
                            Log.Err("No tuner.");
                            return false;
                        }
                        return true;
                    }

                    if (AntennaMode.ANTENNA_MODE_CATVCABLE == filterData.antennaMode &&
                        (filterData.device == "N" || filterData.device == "S"))
                    {
                        return true;
                    }

                    return false;
                }
                else if (TvSourceType.eTvSourceRVU == filterData.eSourceType && filterData.device == "R")
                {
                    return true;
                }

                Log.Err("error tvsource");
                return false;
            }
            catch (Exception exp)
            {
                Log.All(exp.ToString());
            }
            return false;
        }

        public bool FilterDetectLineups()
        {
            Log.Err("mbrname: " + filterData.mbrname);
            bool result = false;
            try
            {
                // Only applies when GetTvSource took the detection path; otherwise every entry
                // fails this filter.
                if (filterData.bIsUsingDetectPrd)
                {
                    CompareInfo cmp = CultureInfo.InvariantCulture.CompareInfo;
                    if (filterData.detectedLineupList.Count > 0)
                    {
                        foreach (string data in filterData.detectedLineupList)
                        {
                            // Tests whether the detected provider name occurs in the entry's
                            // member name, ignoring case: a detected "abc" matches a member name
                            // of "ABC Cable" but not the reverse case where the member name is
                            // shorter.
                            if (cmp.IndexOf(filterData.mbrname, data, CompareOptions.IgnoreCase) >= 0)
                            {
                                Log.Err("filiter one provider");
                                result = true;
                                break;
                            }
                        }
                    }
                }

            }
            catch (Exception exp)
            {
                Log.All(exp.ToString());
            }

            return result;
        }

        public List<LineupInfo> GetFilterResult()
        {
            try
            {
                Log.Start();

                List<LineupInfo> vRecommendationList = RecommenderUtil.Instance.GetRecommendationList();
                // A non-empty recommender list wins outright, replaces the cache, and skips both
                // filters and the additional items.
                if (vRecommendationList?.Count > 0)
                {
                    filteredLineupList = vRecommendationList;
                    Log.Err($"vRecommendationList.Count= {filteredLineupList.Count}");
                    return filteredLineupList;
                }

                LineupResponse resp = ApiRequest.Instance.GetLineupResp();
                // An empty server response returns null and leaves the cache as it was.
                if (resp == null || resp.lineupList == null || resp.lineupList.Count <= 0)
                {
                    Log.Err("no lineuplist.");
                    return null;
                }

                // A cache of more than two entries is reused without filtering again; a cache of
                // two or fewer entries is rebuilt from the response.
                if (filteredLineupList?.Count > 2)
                {
                    Log.Err($"ListCount = {filteredLineupList.Count}");
                    return filteredLineupList;
                }

                List<LineupInfo> allLisupList = new List<LineupInfo>();
                List<LineupInfo> mathLineupList = new List<LineupInfo>();
                foreach (LineupInfor data in resp.lineupList)
                {
                    // The initializer also assigns filterData.device, provider and mbrname, so the
                    // two filter calls below judge this entry; they must come after it is built.
                    LineupInfo item = new LineupInfo
                    {
                        deviceType = filterData.device = data.str_device_type ?? string.Empty,
                        deviceName = filterData.provider = data.str_lineup_name ?? string.Empty,
                        msoMbrName = filterData.mbrname = data.str_mbr_name ?? string.Empty,
                        msoID = data.str_mso_id ?? string.Empty,
                        msoName = data.str_mso_name ?? string.Empty,
                        lineupID = data.str_lineup_id ?? string.Empty,
                        deviceDisplayName = data.str_lineup_name ?? string.Empty
                    };


                    Log.Err("deviceDisplayName = " + item.deviceDisplayName);
                    if (!FilterServerLineups())
                    {
                        continue;
                    }

                    // Server-approved entries are kept whether or not detection matches, to serve
                    // as the fallback list.
                    allLisupList.Add(item);

                    if (!FilterDetectLineups())
                    {
                        continue;
                    }

                    mathLineupList.Add(item);
                }

                // Detection matches take priority. For example, if 3 entries pass the server
                // filter and 1 matches detection, only that 1 is returned; if none match, all 3
                // are.
                if (mathLineupList.Count > 0)
                {
                    filteredLineupList = mathLineupList;
                }
                else
                {
                    filteredLineupList = allLisupList;
                }

                Log.Err($"after filter, there're {filteredLineupList?.Count} valid provider.");
                if (filteredLineupList?.Count <= 0)
                {
                    Log.Err("after filter, no valid provider.");
                    return null;
                }

                // Passes the cache by reference, so the helper can extend or replace the list that
                // is returned.
                CCommonUtil.AppendAdditionalItems(ref filteredLineupList);
            }
            catch (Exception e)
            {
                // After an exception, the cache is returned as it stands, which may have been set
                // just before the failure.
                Log.Err(e.ToString());
            }

            return filteredLineupList;
        }

        //
        // filter tvsource logic.
        //
        public bool GetTvSource()
        {
            // Returns true once a supported source is settled. In that case it fills tmpInfo and
            // filterData with the source type, source label and antenna mode. False means the
            // source is unsupported or inconsistent, or a failure occurred.
            try
            {
                filterData.Reset();
                TvSourceType esource = TvSourceType.eTvSourceNone;
                SettingViewInfo tmpSettingViewInfo = new SettingViewInfo();
                string strSource = CSSPTextResources.TextResources.Resources.TV_SID_CABLE_OR_SATELLITE_BOX;
                string mbrSelectedProvider = VconfUtil.GetString("db/mbr/pnpmsoname");
                int mbrPnpSource = VconfUtil.GetInt("db/mbr/pnpsource");
                Log.Err($"mbrPnpSource: {mbrPnpSource}, strMsoName: {mbrSelectedProvider}");
                var tmpInfo = CommonData.curSettingViewInfo;
                TvMode tvMode = GetTvMode();
                tmpInfo.liveActivityID = Tizen.TV.Broadcast.Hybridcast.Types.LiveContentActivity.None;
                tmpInfo.antennaMode = tvMode.antennaMode;
                tmpInfo.serviceMode = tvMode.serviceMode;
                // Detection stays off unless the branch below enables it.
                filterData.bIsUsingDetectPrd = false;

                SettingActiveData wizardEntryMode = CCommonUtil.wizardEntryMode;

                TvSourceType tempEsource = MapSourceType((Tizen.TV.Broadcast.Hybridcast.Types.Source)mbrPnpSource);
                // Detection path: the setup source maps to antenna, a provider name was stored,
                // and the wizard was entered by PnP, hot plug or provider recommendation. The
                // stored name becomes the detected provider, and the raw setup source is kept.
                if (TvSourceType.eTvSourceAntenna ==tempEsource 
                    && string.Empty != mbrSelectedProvider 
                    && (SettingActiveData.PNP_SETTING == wizardEntryMode || SettingActiveData.HOT_PLUG_SETTING == wizardEntryMode 
                        || SettingActiveData.PROVIDER_RECOMMEND_SETUP == wizardEntryMode))
                {
                    Log.Err("detection result is sucessful");
                    filterData.detectedLineupList.Add(mbrSelectedProvider);
                    filterData.bIsUsingDetectPrd = true;
                    esource = tempEsource;
                    strSource = CSSPTextResources.TextResources.Resources.SID_ANTENNA;
                    tmpInfo.eTvSourceType = tempEsource;
                    tmpInfo.eTvSource = (Tizen.TV.Broadcast.Hybridcast.Types.Source)mbrPnpSource;
                }
                else
                {
                    string strSourceTmp = String.Empty;
                    // Otherwise a source string is derived. MBR setting forces "HDMI", an STB
                    // setup source gives "HDMI", and an antenna setup source gives "TV". Raw
                    // values 1–3 and 7–9 are refused outright. Any other value falls back to the
                    // wizard's stored source string.
                    if(SettingActiveData.MBR_SETTING == CCommonUtil.wizardEntryMode)
                    {
                        strSourceTmp = "HDMI";
                    }
                    else
                    {
                        if (tempEsource == TvSourceType.eTvSourceStb)
                        {
                            strSourceTmp = "HDMI";
                        }
                        else if (tempEsource == TvSourceType.eTvSourceAntenna)
                        {
                            strSourceTmp = "TV";
                        }
                        else
                        {
                            if ((1 <= mbrPnpSource && 3 >= mbrPnpSource)
                                || (7 <= mbrPnpSource && 9 >= mbrPnpSource))
                            {
                                Log.Err("dont support this source type: " + mbrPnpSource);
                                return false;
                            }
                            else
                            {
                                strSourceTmp = VconfUtil.GetString("db/wizard/pnp_source");
                            }
                        }
                    }

                    Log.Err("strSource:" + strSourceTmp);
                    if ("TV" == strSourceTmp)
                    {
                        esource = TvSourceType.eTvSourceAntenna;
                        strSource = CSSPTextResources.TextResources.Resources.SID_ANTENNA;
                        tmpInfo.eTvSource = Tizen.TV.Broadcast.Hybridcast.Types.Source.Atv;
                    }
                    else if ("HDMI" == strSourceTmp)
                    {
                        esource = TvSourceType.eTvSourceStb;
                        strSource = CSSPTextResources.TextResources.Resources.TV_SID_CABLE_OR_SATELLITE_BOX;
                        // HDMI keeps the real setup source only when it maps to STB. Under MBR
                        // setting without one, the source is None. Any other case is a mismatch.
                        if(tempEsource == TvSourceType.eTvSourceStb)
                        {
                            tmpInfo.eTvSource = (Tizen.TV.Broadcast.Hybridcast.Types.Source)mbrPnpSource;
                        }
                        else
                        {
                            if (SettingActiveData.MBR_SETTING == CCommonUtil.wizardEntryMode)
                            {
                                tmpInfo.eTvSource = Tizen.TV.Broadcast.Hybridcast.Types.Source.None;
                            }
                            else
                            {
                                Log.Err("source infor mismatch.");
                                // On mismatch, source info is copied from a freshly built
                                // SettingViewInfo before failing; the same happens for unknown
                                // source strings.
                                tmpInfo.SetSourceInfo(tmpSettingViewInfo);
                                return false;
                            }
                        }                        
                    }
                    else if ("RVU" == strSourceTmp)
                    {
                        esource = TvSourceType.eTvSourceRVU;
                        strSource = CSSPTextResources.TextResources.Resources.TV_SID_RVU;
                        tmpInfo.eTvSource = Tizen.TV.Broadcast.Hybridcast.Types.Source.None;
                    }
                    else
                    {
                        Log.Err("dont support this source type, skip the page(strSourceTmp:" + strSourceTmp + ")");
                        tmpInfo.SetSourceInfo(tmpSettingViewInfo);                        
                        return false;
                    }                   
                }

                tmpInfo.eTvSourceType = esource;
                tmpInfo.strTvSource = strSource;

                filterData.eSourceType = esource;
                filterData.antennaMode = tvMode.antennaMode;
                // Both objects are logged as JSON for tracing.
                Log.All(JObject.Parse(JsonConvert.SerializeObject(filterData)).ToString());
                Log.All(JObject.Parse(JsonConvert.SerializeObject(tmpInfo)).ToString());
                // Emptying the cache makes the next GetFilterResult rebuild for the new source,
                // since an empty cache fails the more-than-two reuse test.
                filteredLineupList?.Clear();

                return true;
            }
            catch (Exception exp)
            {
                Log.All(exp.ToString());
            }

            return false;
        }

        /// <summary>
        /// Atv maps to antenna. Raw values 13–16, 38 and 39 map to STB, and everything else maps to
        /// eTvSourceNoTV; for example, 14 gives STB and 17 gives NoTV.
        /// </summary>
        public TvSourceType MapSourceType(Tizen.TV.Broadcast.Hybridcast.Types.Source sourcetype)
        {
            TvSourceType esource = TvSourceType.eTvSourceNoTV;
            switch (sourcetype)
            {
                case Tizen.TV.Broadcast.Hybridcast.Types.Source.Atv:
                    esource = TvSourceType.eTvSourceAntenna;
                    break;
                default:
                    int sourceValue = (int)sourcetype;
                    if ((sourceValue >= 13 && sourceValue <= 16) || sourceValue == 38 || sourceValue == 39)
                    {
                        esource = TvSourceType.eTvSourceStb;
                    }
                    break;
            }

            Log.Err($"esource:{esource}");
            return esource;
        }

        public TvMode GetTvMode()
        {
            Log.Err();
            TvMode modeType = new TvMode();
            try
            {
                // Queries the DVB service navigation interface, which the using block disposes
                // even if the query throws.
                using (Tizen.TV.Broadcast.TVService.API.Interface.IServiceNavigation iServiceNav = TVServiceAPI.Instance().CreateServiceNavigation(Profile.DVB))
                {
                    iServiceNav.GetTvMode(modeType);
                }

                Log.Err($"tvMode is: [antenna = {modeType.antennaMode}, service = {modeType.serviceMode}]");
            }
            catch (Exception exp)
            {
                Log.Err(exp.ToString());
            }

            // On failure the default-constructed mode is returned, so callers always get an
            // object.
            return modeType;
        }
    }
}
