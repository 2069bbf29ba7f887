/*
 * Decides whether the service-provider layer can recommend a provider or zip code for the selected
 * TV source and caches the recommended lineups. The caller receives its decisions through return
 * values, the bPrefillCase flag and the recommendationList it builds. Port, status, list and zip
 * lookups go through private wrappers. The wrappers swallow exceptions and return sentinel values:
 * port -1, FAIL, null or false. CheckAIRecommendableForZipCode sets bPrefillCase, which
 * GetRecommendZipCode later reads. Init restores the starting state before a new setup pass.
 */
using System;
using System.Collections.Generic;
using CSServiceProvider.CommonUtil;
using CSServiceProvider.Model;
using Tizen.TV.Broadcast.ServiceProvider;
using static Tizen.TV.Broadcast.ServiceProvider.ServiceProviderCommonDefines;

namespace CSServiceProvider.Recommender
{
    /// <summary>
    /// Singleton reached through Instance. Its state (recommendationList, bPrefillCase) persists
    /// across calls until Init or ResetRecommendationList.
    /// </summary>
    public class RecommenderUtil
    {
        public static RecommenderUtil Instance { get; } = new RecommenderUtil();

        /// <summary>
        /// Sentinel meaning "no selected port"; GetSPSelectedPort returns it when the lookup fails
        /// or throws.
        /// </summary>
        private const int invalidPortNumber = -1;

        /// <summary>
        /// Stays null until SetRecommendationData first runs. Init sets it back to null, while
        /// ResetRecommendationList only empties it.
        /// </summary>
        private List<LineupInfo> recommendationList = null;

        //Recommended case, stre the bool for the User only input zipcode page.
        public bool bPrefillCase = false;

        private RecommenderUtil()
        {
            Log.Start();
        }

        public void Init()
        {
            Log.Info();
            recommendationList = null;
            bPrefillCase     = false;
        }

        /// <summary>
        /// Returns SUCCESS only when the reco status is SUCCESS and at least one provider matches
        /// the entered zip code. Any other status from the service-provider layer is returned
        /// unchanged. bIsSelectedPortSucc is true only when the selected port lookup yielded a real
        /// port, not the MBR fallback, and no exception occurred.
        /// </summary>
        public SPACSRecoStatus CheckAIRecommendableForProvider(ref bool bIsSelectedPortSucc)
        {
            IntPtr TvsSource = (IntPtr)invalidPortNumber;
            SPACSRecoStatus status = SPACSRecoStatus.FAIL;
            try
            {
                GetSPSelectedPort(out TvsSource);
                bIsSelectedPortSucc = true;

                // A failed port lookup falls back to the source stored by MBR under
                // "db/mbr/pnpsource".
                if (invalidPortNumber == (int)TvsSource)
                {
                    TvsSource = (IntPtr)VconfUtil.GetInt("db/mbr/pnpsource");
                    Log.Err("Get TVsource from MBR.");
                    bIsSelectedPortSucc = false;
                }

                status = GetSPRecoStatus((int)TvsSource);
                if (SPACSRecoStatus.SUCCESS == status)
                {
                    Log.Err("Recommendation is avaliable.");
                    List<GeneralMsoInfo> MsoInfoList = GetServiceProviderList((int)TvsSource);

                    string strZipcode = VconfUtil.GetString("db/provider_setup/entered_zipcode");
                    // Without an entered zip code there is nothing to filter on, so this counts as
                    // failure even though the status was SUCCESS.
                    if (null == strZipcode)
                    {
                        return SPACSRecoStatus.FAIL;
                    }

                    int iProviderSize = 0;
                    if (MsoInfoList != null)
                    {
                        iProviderSize = SetRecommendationData(MsoInfoList, strZipcode);
                    }

                    // iProviderSize includes any items that AppendAdditionalItems added. It is 0
                    // only when no provider matched, or when MsoInfoList was null.
                    if (iProviderSize == 0)
                    {
                        return SPACSRecoStatus.FAIL;
                    }
                }
                else
                {
                    Log.Err("Recommendation is NOT avaliable,just show server data.");
                }
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
                status = SPACSRecoStatus.FAIL;
                bIsSelectedPortSucc = false;
            }

            return status;
        }

        /// <summary>
        /// Returns true only when a selected port exists. In that case the first recommended MSO's
        /// zip code and city are applied, cached and written to vconf, and the setup status becomes
        /// "user_only_set_zipcode". Returning false means the normal zip code page runs, prefilled
        /// only when bPrefillCase ends true.
        /// </summary>
        public bool CheckAIRecommendableForZipCode(ref SettingViewInfo SettingInfo)
        {
            try
            {
                IntPtr TvsSource = (IntPtr)invalidPortNumber;
                GetSPSelectedPort(out TvsSource);

                //To return non prefill case.
                bPrefillCase = false;

                if (invalidPortNumber != (int)TvsSource)
                {
                    Log.Err("Recommendation success,return single zipcode & provider.");

                    // A non-null list must hold at least one entry. An empty one throws at [0],
                    // and the catch returns false.
                    List<GeneralMsoInfo> RecommendMsoInfoList = GetServiceProviderList((int)TvsSource);
                    if (RecommendMsoInfoList != null)
                    {
                        SetRecommendationData(RecommendMsoInfoList, RecommendMsoInfoList[0].zip_code);
                        Log.Err("SendRequest called.");
                        // Requests lineups for the recommended zip code so server data for it is
                        // fetched alongside the local recommendation list.
                        ApiRequest.Instance.SendRequest(ServerApiType.Lineups_Zipcode, null, false, RecommendMsoInfoList[0].zip_code, false);

                        SettingInfo.strCityName    = RecommendMsoInfoList[0].zip_city_name;
                        SettingInfo.strCityZipCode = RecommendMsoInfoList[0].zip_code;
                     }
                    else
                    {
                        SettingInfo.strCityName    = string.Empty;
                        SettingInfo.strCityZipCode = string.Empty;
                    }
                    SettingInfo.bAllLocSelected = false;
                    SettingInfo.bClrZipCode     = false;

                    Log.Err("SetMSOCacheConfig");
                    CommonData.SetCacheMsoConfig(SettingInfo);
                    CommonUtil.CCommonUtil.SetEnteredZipCodeVconf(SettingInfo);
                    CommonUtil.CCommonUtil.SetProviderVconf(SettingInfo);

                    VconfUtil.SetString("db/provider_setup/status", "user_only_set_zipcode");

                    return true;
                }

                string strResultZipcode = string.Empty;
                // The zip code is accepted only when the call reports success and also yields a
                // non-empty string.
                if (IsZipRecommendable(out strResultZipcode) &&
                  (!string.IsNullOrEmpty(strResultZipcode)))
                {
                    Log.Err("Recommendation success,prefill with recomendation zipcode.");
                    SettingInfo.strCityZipCode = strResultZipcode;
                    SettingInfo.strCityName    = "";
                    CommonUtil.CCommonUtil.SetEnteredZipCodeVconf(SettingInfo);
                    //To prefill zipcode text in provider setting page.
                    bPrefillCase = true;
                }
                else
                {
                    Log.Err("Recommendation failed, act as normal case to get data from server.");
                }

                return false;
            }
            catch (Exception e)
            {
                Log.Err(e.ToString());
            }

            return false;
        }

        /// <summary>
        /// Fills the city name only in the prefill case, and only for country "KR", by searching
        /// the region list for a city whose zipcode equals the entered one. For example, region "R"
        /// with city "C" gives strCityName "R C". In other countries only strCityZipCode is set.
        /// </summary>
        public void GetRecommendZipCode(ref SettingViewInfo SettingInfo)
        {
            try
            {
                Log.Err($"bPrefillCase:{bPrefillCase}");
                bool bRetrived = false;
                if (true == bPrefillCase)
                {
                    string strCountryCode = VconfUtil.GetCountryCodeFromTermsPage();

                    string strZipCode      = VconfUtil.GetString("db/provider_setup/entered_zipcode");
                    SettingInfo.strCityZipCode = strZipCode;

                    if ("KR" == strCountryCode)
                    {
                        RegionListResponse regionList = ApiRequest.Instance.GetRegionListResp();
                        if (regionList?.httpResult?.httpStatus == Model.HttpStatus.SUCCESS)
                        {
                            foreach (RegionInfor regionItem in regionList.regionList)
                            {
                                foreach (CityInfor cityItem in regionItem.cityList)
                                {
                                    if (strZipCode == cityItem.zipcode)
                                    {
                                        Log.Err("find the recommend zipcode & city.");
                                        SettingInfo.strCityName = regionItem.name;
                                        SettingInfo.strCityName += ' ';
                                        SettingInfo.strCityName += cityItem.name;
                                        bRetrived = true;
                                        CommonUtil.CCommonUtil.SetProviderVconf(SettingInfo);

                                        break;
                                    }
                                }
                                // The inner break leaves only the city loop, so this second check
                                // stops the region loop at the first match.
                                if (bRetrived)
                                {
                                    Log.Err("find the recommend zipcode & city.");
                                    break;
                                }
                            }
                        }
                    }
                    if (!bRetrived)
                    {
                        Log.Err("get recommend zipcode & city failed.");
                    }
                }
            }
            catch (Exception e)
            {
                Log.Err(e.ToString());
            }

            return;
        }

        public void ResetRecommendationList()
        {
            Log.Start();
            // Empties the existing list in place, so references obtained earlier from
            // GetRecommendationList also see it empty. It does nothing while the list is still
            // null.
            recommendationList ?.Clear();
        }

        /// <summary>
        /// Returns the live list, not a copy. Callers see later changes made by
        /// SetRecommendationData or ResetRecommendationList.
        /// </summary>
        public List<LineupInfo> GetRecommendationList()
        {
            return recommendationList;
        }

        /// <summary>
        /// Rebuilds recommendationList from the MSO entries and returns its final count. An empty
        /// zip code keeps every entry; otherwise only entries whose zip_code matches are kept. For
        /// example, three entries with two matching "12345" give two lineups, then
        /// AppendAdditionalItems adds its items and the count returned includes them.
        /// </summary>
        private int SetRecommendationData(List<GeneralMsoInfo> RecomMsoInfo, string strZipcode)
        {
            try
            {
                recommendationList ??= new List<LineupInfo>();
                recommendationList.Clear();

                Log.Err("strZipcode:" + strZipcode);
                int nIndex = 0;

                for (; nIndex < RecomMsoInfo.Count; nIndex++)
                {
                    LineupInfo info = new LineupInfo();

                    info.msoID = ((GeneralMsoInfo)RecomMsoInfo[nIndex]).mso_id.ToString();
                    info.msoName = RecomMsoInfo[nIndex].mso_name;
                    info.msoServiceType = "";
                    info.headendID = "";
                    info.headendCity = "";
                    info.msoMbrName = RecomMsoInfo[nIndex].headend_mbr_name;
                    info.lineupID = RecomMsoInfo[nIndex].headend_id.ToString(); ;

                    info.deviceName = RecomMsoInfo[nIndex].headend_name;
                    info.deviceDisplayName = RecomMsoInfo[nIndex].headend_name;
                    info.deviceType = RecomMsoInfo[nIndex].headend_device_type;

                    LineupInfo _lineupInfo = info as LineupInfo;
                    Log.All(Newtonsoft.Json.Linq.JObject.Parse(Newtonsoft.Json.JsonConvert.SerializeObject(_lineupInfo))?.ToString());

                    if (strZipcode == string.Empty ||
                       (strZipcode != string.Empty && strZipcode == (RecomMsoInfo[nIndex]).zip_code))
                    {
                        recommendationList.Add(_lineupInfo);
                    }
                }

                // Additional items are appended only when at least one real provider matched, so a
                // zero count still signals failure to the callers.
                if (recommendationList.Count > 0)
                {
                    CommonUtil.CCommonUtil.AppendAdditionalItems(ref recommendationList);
                }

                Log.Err($"m_vProviderList.size()= {recommendationList.Count}");
                return recommendationList.Count;
            }
            catch (Exception exc)
            {
                Log.Err(exc.ToString());
            }

            return recommendationList.Count;
        }

        /// <summary>
        /// TvsSource is preset to the invalid sentinel, and the bool result is only logged. Callers
        /// therefore detect failure by the -1 value alone.
        /// </summary>
        private void GetSPSelectedPort(out IntPtr TvsSource)
        {
            TvsSource = (IntPtr)invalidPortNumber;
            try
            {
                Log.Start();
                bool ret = ServiceProvider.GetServiceProviderSelectedPort(ref TvsSource);
                Log.Err($"bRet = {ret},TvsSource = {TvsSource}");
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }
        }

        /// <summary>
        /// Defaults to FAIL when the service-provider call throws.
        /// </summary>
        private SPACSRecoStatus GetSPRecoStatus(int TvsSource)
        {
            SPACSRecoStatus status = SPACSRecoStatus.FAIL;
            try
            {
                Log.Err($"TvsSource: {TvsSource}");
                status = ServiceProvider.GetServiceProviderRecoStatus(ref TvsSource);
                Log.Err($"status: {status}");
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }

            return status;
        }

        /// <summary>
        /// Returns null on exception. Both callers check for null before using the list.
        /// </summary>
        private List<GeneralMsoInfo> GetServiceProviderList(int TvsSource)
        {
            try
            {
                Log.Err($"TvsSource: {TvsSource}");
                return ServiceProvider.GetServiceProviderList(ref TvsSource);
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }

            return null;
        }

        /// <summary>
        /// On exception this returns false with an empty zip code, which the caller treats as "not
        /// recommendable".
        /// </summary>
        private bool IsZipRecommendable(out string zipcode)
        {
            bool status = false;
            zipcode = string.Empty;
            try
            {
                Log.Err("");
                status = ServiceProvider.IsZipRecommendable(ref zipcode);
                Log.Err($"zipcode: {zipcode},bRet: {status}");
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }
            return status;
        }
    }
}
