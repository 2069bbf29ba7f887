/*
 * Fetches service-provider configuration, headend lineups and region lists from a metadata server,
 * and keeps one parsed response and the raw body for each kind. Callers go through SendRequest. It
 * checks preconditions, records the running kind as a bit in serverApiType, stores at most one
 * callback per kind and starts an async-void request method. Each request method builds its URL
 * from the country code, awaits HttpUtil.GetSync and passes the body to a Handle...Resp method
 * that fills the cache. In finally it clears its bit and fires and drops the callback, and callers
 * then read results through the Get and Check methods.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using Tizen.TV.System.Config;

using CSServiceProvider.Model;
using CSServiceProvider.CommonUtil;
using System.Security.Cryptography.X509Certificates;

namespace CSServiceProvider
{
    /// <summary>
    /// One shared instance is reached through Instance; the private constructor stops other code
    /// from creating a second set of caches and in-flight bits.
    /// </summary>
    internal class ApiRequest
    {
        private const string CONFIGURATION_QEURY_URL = "/meta/v1/{0}/configuration/{1}";      //{0}:countrycode,{1}:year
        private const string HEADEND_LINEUPS_URL = "/meta/v1/{0}/lineups";                    //{0}:countrycode
        /// <summary>
        /// Used instead of the all-locations path when RequestLineup gets a zipcode, e.g. country
        /// KR and zipcode 12345 give /meta/v1/KR/lineups/12345.
        /// </summary>
        private const string HEADEND_ZIPCODE_URL = "/meta/v1/{0}/lineups/{1}";                //{0}:countrycode,{1}:zipcode
        private const string HEADEND_REGIONS_URL = "/meta/v1/{0}/regions";                    //{0}:countrycode
        private const string HEADEND_CITYS_URL = "/meta/v1/{0}/citylist";                     //{0}:countrycode

        /// <summary>
        /// A parameterless completion signal; results are read through the getters after it fires.
        /// </summary>
        public delegate void ServerCallBack();

        public static ApiRequest Instance { get; } = new ApiRequest();

        /// <summary>
        /// Bit set of request kinds in flight: SendRequest ORs a kind in before starting it and
        /// each request's finally clears it, and an AND with a kind that is not InvalidType means
        /// that kind is already running.
        /// </summary>
        public ServerApiType serverApiType = ServerApiType.InvalidType;
        /// <summary>
        /// One pending callback per kind, with both lineup kinds sharing lineUpApiCallBack; each is
        /// invoked once when its request ends and then set to null.
        /// </summary>
        private ServerCallBack configurationApiCallBack = null;
        private ServerCallBack regionListApiCallBack = null;
        private ServerCallBack lineUpApiCallBack = null;

        /// <summary>
        /// Parsed results of the last request of each kind; null while a request of that kind is
        /// running, since each request method clears its field before calling the server.
        /// </summary>
        private ConfigurationResponse configResp = null;
        private LineupResponse lineupsResp = null;
        private RegionListResponse regionsResp = null;

        /// <summary>
        /// Raw response bodies as read; left empty when no response message arrived.
        /// </summary>
        public string strConfigResp = string.Empty;
        public string strLineupsResp = string.Empty;
        public string strRegionsResp = string.Empty;

        private ApiRequest()
        {
            Log.Start();
        }

        /// <summary>
        /// Deserializes into T, first unwrapping the "rsp" property when the text contains that
        /// substring, so {"rsp":{...}} is reduced to the inner object. Returns null when
        /// deserialization yields null or when anything throws, such as a null input or a body
        /// containing "rsp" with no top-level rsp property, where objectx["rsp"] is null and
        /// ToString throws.
        /// </summary>
        private static T GetResult<T>(string strResponse) where T : ResponseBase
        {
            try
            {
                Log.Err("strResponse: " + strResponse);
                string strJsonResult = strResponse;

                if (strResponse.Contains("rsp"))
                {
                    JObject objectx = JObject.Parse(strResponse);
                    strJsonResult = objectx["rsp"].ToString();
                }

                T responseResult = JsonConvert.DeserializeObject<T>(strJsonResult);
                if (responseResult == null)
                {
                    Log.Err("Failed to DeserializeObject");
                    return null;
                }
                return responseResult;
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }

            return null;
        }

        /// <summary>
        /// Handles the unwrapped form, where the body is a bare JSON array of LineupInfor.
        /// lineupsResp is created before deserializing, so on a parse error it stays a response
        /// with a null list, which HandleLineupsResp then marks with an Error.
        /// </summary>
        private void ParseLineups(string strResponse)
        {
            try
            {
                Log.Err("strResponse: " + strResponse);
                lineupsResp = new LineupResponse();
                lineupsResp.lineupList = JsonConvert.DeserializeObject<List<LineupInfor>>(strResponse);

            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }
        }

        /// <summary>
        /// The region counterpart of ParseLineups: a failed parse leaves an empty
        /// RegionListResponse with a null list.
        /// </summary>
        private void ParseRegionList(string strResponse)
        {
            try
            {
                Log.Err();
                regionsResp = new RegionListResponse();
                regionsResp.regionList = JsonConvert.DeserializeObject<List<RegionInfor>>(strResponse);

            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }
        }

        /// <summary>
        /// Async void, so the caller gets no task; completion is reported only through
        /// configurationApiCallBack, which the finally invokes after success, failure or exception
        /// alike.
        /// </summary>
        public async void RequestConfiguration()
        {
            try
            {
                configResp = null;

                Log.Err("await begin.");
                // Makes the rest of the method run as a continuation, so SendRequest returns right
                // after starting the request instead of building the URL and calling the server
                // synchronously.
                await Task.Yield();
                string url = CONFIGURATION_QEURY_URL;

                string strCountryCode = VconfUtil.GetString("db/comss/countrycode");
                string strYear = Tizen.TV.System.Config.system_info.GetString(SystemInfoKeye.tv_model_year);
                url = string.Format(url, strCountryCode, strYear);

                HttpResponseMessage responseMsg = await HttpUtil.GetSync(url);

                Log.Err("await end.");

                // Reset before reading so a null response leaves an empty body, which
                // HandleConfigurationResp marks as an HTTP error.
                strConfigResp = string.Empty;
                if (responseMsg != null)
                {
                    strConfigResp = await responseMsg?.Content?.ReadAsStringAsync();
                }

                Log.Err("strResponse = " + strConfigResp);

                HandleConfigurationResp(strConfigResp, responseMsg);
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }
            finally
            {
                // Clears only this kind's bit, so a lineup or region request that is still running
                // keeps its own.
                serverApiType &= ~ServerApiType.Configuration;

                Log.Err("CallBack?.Invoke");
                configurationApiCallBack?.Invoke();
                configurationApiCallBack = null;
            }
        }

        /// <summary>
        /// An empty zipcode asks for every lineup of the country; otherwise only those for that
        /// zipcode. The zipcode also decides which bit the finally clears, matching the bit
        /// SendRequest set.
        /// </summary>
        public async void RequestLineup(string zipcode = "")
        {
            try
            {
                lineupsResp = null;

                Log.Err("await begin.");

                await Task.Yield();

                string url = HEADEND_LINEUPS_URL;
                string strCountryCode = VconfUtil.GetString("db/comss/countrycode");

                if (!string.IsNullOrEmpty(zipcode))
                {
                    url = HEADEND_ZIPCODE_URL;
                    url = string.Format(url, strCountryCode, zipcode);
                }
                else
                {
                    url = string.Format(url, strCountryCode);
                }

                HttpResponseMessage responseMsg = await HttpUtil.GetSync(url, true);

                Log.Err("await end.");

                strLineupsResp = string.Empty;
                if (responseMsg != null)
                {
                    strLineupsResp = await responseMsg?.Content?.ReadAsStringAsync();
                }

                Log.Err("strResponse = " + strLineupsResp);

                HandleLineupsResp(strLineupsResp, responseMsg);
                // Writes the raw body to a shared-memory file and logs the parsed cache as JSON;
                // an exception here is only logged, because the cache has already been filled.
                CCommonUtil.WriteFile("/dev/shm/providerlist.txt", strLineupsResp);
                Log.All(JObject.Parse(JsonConvert.SerializeObject(lineupsResp))?.ToString());
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }
            finally
            {
                if (string.IsNullOrEmpty(zipcode))
                {
                    serverApiType &= ~ServerApiType.Lineups_AllLocations;
                }
                else
                {
                    serverApiType &= ~ServerApiType.Lineups_Zipcode;
                }

                Log.Err("CallBack?.Invoke");
                // Because both lineup kinds share one slot, whichever lineup request ends first
                // invokes and clears the callback.
                lineUpApiCallBack?.Invoke();
                lineUpApiCallBack = null;
            }
        }

        public async void RequestRegionList()
        {
            try
            {
                string strCountryCode = VconfUtil.GetCountryCodeFromTermsPage();
                // Skips the network call when the terms-page country is not KR, a non-empty region
                // list is already cached, or CheckSupportSetting is false; any cached list stays
                // as it is.
                if (strCountryCode != "KR" || (Instance.CheckRegionListAvailable() == true) || VconfUtil.CheckSupportSetting() == false)
                {
                    Log.Err("Just return.");
                    serverApiType &= ~ServerApiType.RegionList;
                    // The callback is fired and nulled here; the finally still runs on this return
                    // but finds the slot null, so the callback fires only once.
                    regionListApiCallBack?.Invoke();
                    regionListApiCallBack = null;
                    return;
                }

                regionsResp = null;

                Log.Err("await begin.");

                await Task.Yield();

                string url = HEADEND_REGIONS_URL;             
                url = string.Format(url, strCountryCode);

                HttpResponseMessage responseMsg = await HttpUtil.GetSync(url, true);

                Log.Err("await end.");

                strRegionsResp = string.Empty;
                if (responseMsg != null)
                {
                    strRegionsResp = await responseMsg?.Content?.ReadAsStringAsync();
                }

                Log.Err("strResponse = " + strRegionsResp);

                HandleRegionListResp(strRegionsResp, responseMsg);
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }
            finally
            {
                serverApiType &= ~ServerApiType.RegionList;

                Log.Err("CallBack?.Invoke");
                regionListApiCallBack?.Invoke();
                regionListApiCallBack = null;
                Log.End();
            }
        }

        /// <summary>
        /// Drops the stored callback for a kind without touching its in-flight bit, so a running
        /// request still completes but notifies nobody. Any other value, including InvalidType,
        /// clears all three slots.
        /// </summary>
        private void DeletePreCB(ServerApiType apiType)
        {
            switch (apiType)
            {
                case ServerApiType.Configuration:
                    configurationApiCallBack = null;
                    break;
                case ServerApiType.Lineups_AllLocations:
                case ServerApiType.Lineups_Zipcode:
                    lineUpApiCallBack = null;
                    break;
                case ServerApiType.RegionList:
                    regionListApiCallBack = null;
                    break;
                default:
                    configurationApiCallBack = null;
                    regionListApiCallBack = null;
                    lineUpApiCallBack = null;
                    break;
            }
        }

        /// <summary>
        /// IsDelPreCB short-circuits to clearing callbacks only. IsReplacePreCB decides whether
        /// apiCallBack overwrites a stored callback. If the kind is already running, no second
        /// request starts; with replacement on and a non-null callback, the running request will
        /// notify the new caller instead.
        /// </summary>
        public void SendRequest(ServerApiType apiType, ServerCallBack apiCallBack = null, bool IsReplacePreCB = true, string zipcode = "", bool IsDelPreCB = false)
        {
            Log.Err($"apiType = {apiType.ToString()},zipcode = {zipcode},IsReplacePreCB = {IsReplacePreCB.ToString()},IsDelPreCB = {IsDelPreCB.ToString()}");

            if (IsDelPreCB == true)
            {
                Log.Err("just to delete previous api callback.");
                DeletePreCB(apiType);
                return;
            }

            Log.Err($"serverApiType = {serverApiType}");
            switch (apiType)
            {
                case ServerApiType.Configuration:

                    // When MBR is unsupported or this is an EWBS case, no request is made. A
                    // support_setting value with strProSetting "No" is stored, which
                    // GetConfigurationResp turns into sp_supported false when it rebuilds from
                    // vconf, and the callback is dropped without being invoked.
                    if (FmsUtil.CheckIfSupportMBR() == false || EwbsUtil.CheckIfEWBSCase() == true)
                    {
                        JObject jObject = new JObject();
                        jObject["strProSetting"] = "No";
                        jObject["strCountry"] = VconfUtil.GetCountryCode();
                        string strJson = jObject.ToString();
                        Log.Err("strJson:" + strJson);

                        VconfUtil.SetString("db/ontv/support_setting", strJson);

                        serverApiType &= ~apiType;
                        configurationApiCallBack = null;
                        return;
                    }

                    // Without disclaimer agreement the request is abandoned, provider vconfs are
                    // cleared through SliveProvider and the callback is dropped uninvoked.
                    if (VconfUtil.GetDisclaimerAgree() == false)
                    {
                        Log.Err("disclaimer disagree.");

                        serverApiType &= ~apiType;
                        configurationApiCallBack = null;

                        SliveProvider.Instance.ClearVconfs();
                        return;
                    }

                    if ((serverApiType & apiType) != ServerApiType.InvalidType)
                    {
                        Log.Err(apiType.ToString() + " api is running.");
                        if (apiCallBack != null && IsReplacePreCB == true)
                        {
                            configurationApiCallBack = apiCallBack;
                        }

                        return;
                    }

                    // Example: with callback A stored and IsReplacePreCB false, a call passing B
                    // keeps A; with true, B replaces A even when B is null.
                    if (IsReplacePreCB == true || configurationApiCallBack == null)
                    {
                        configurationApiCallBack = apiCallBack;
                    }

                    serverApiType = serverApiType | apiType;
                    RequestConfiguration();
                    break;
                case ServerApiType.Lineups_AllLocations:
                case ServerApiType.Lineups_Zipcode:

                    // The incoming kind is replaced by one derived from zipcode, so passing either
                    // lineup kind gives the same result. An all-locations request and a zipcode
                    // request can run side by side because they use different bits.
                    apiType = string.IsNullOrEmpty(zipcode) ? ServerApiType.Lineups_AllLocations : ServerApiType.Lineups_Zipcode;
                    if ((serverApiType & apiType) != ServerApiType.InvalidType)
                    {
                        Log.Err(apiType.ToString() + " api is running.");
                        if (apiCallBack != null && IsReplacePreCB == true)
                        {
                            lineUpApiCallBack = apiCallBack;
                        }

                        return;
                    }

                    if (IsReplacePreCB == true || lineUpApiCallBack == null)
                    {
                        lineUpApiCallBack = apiCallBack;
                    }

                    serverApiType = serverApiType | apiType;
                    RequestLineup(zipcode);
                    break;
                case ServerApiType.RegionList:
                    // Region lists are requested only for KR; otherwise the call returns without
                    // storing or invoking the callback.
                    if (VconfUtil.GetCountryCodeFromTermsPage() != "KR")
                    {                        
                        return;
                    }

                    if ((serverApiType & apiType) != ServerApiType.InvalidType)
                    {
                        Log.Err(apiType.ToString() + " api is running.");
                        if (apiCallBack != null && IsReplacePreCB == true)
                        {
                            regionListApiCallBack = apiCallBack;
                        }

                        return;
                    }

                    if (IsReplacePreCB == true || regionListApiCallBack == null)
                    {
                        regionListApiCallBack = apiCallBack;
                    }

                    serverApiType = serverApiType | apiType;
                    RequestRegionList();
                    break;
                default:
                    break;
            }

            Log.End();
        }

        /// <summary>
        /// Returns the cached configuration. When none is cached, it rebuilds one from the JSON in
        /// the support_setting vconf and caches it, returning null if that vconf is empty. After an
        /// exception, whatever configResp holds at that moment is returned.
        /// </summary>
        public ConfigurationResponse GetConfigurationResp()
        {
            try
            {
                Log.Start();
                if (configResp == null)
                {
                    string strJson = VconfUtil.GetString("db/ontv/support_setting");
                    if (string.IsNullOrEmpty(strJson))
                    {
                        Log.Err("Vconf is empty.");
                        return null;
                    }

                    JObject objRespons = VconfUtil.GetJObject("db/ontv/support_setting");
                    configResp = new ConfigurationResponse();

                    configResp.sp_supported = false;
                    string strProSetting = VconfUtil.GetStringField(objRespons, "strProSetting");
                    // Only the exact string "Yes" enables support; any other value leaves
                    // sp_supported false.
                    if (strProSetting == "Yes")
                    {
                        configResp.sp_supported = true;
                    }

                    configResp.sp_config = new SpConfig();
                    configResp.sp_config.sp_type = VconfUtil.GetStringField(objRespons, "sp_type");
                    configResp.sp_config.sample_zipcode = VconfUtil.GetStringField(objRespons, "sample_zipcode");
                    configResp.sp_config.service_list = VconfUtil.GetStringField(objRespons, "service_list");
                    configResp.sp_config.default_guide = VconfUtil.GetStringField(objRespons, "default_guide");
                    configResp.sp_config.all_lineups_queryable = VconfUtil.GetBoolField(objRespons, "all_lineups_queryable");
                }
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }

            return configResp;
        }

        public LineupResponse GetLineupResp()
        {
            Log.Start();
            return lineupsResp;
        }

        /// <summary>
        /// True only for a cached response whose list has at least one entry; while a lineup
        /// request is running the cache is null, so this reports unavailable.
        /// </summary>
        public bool CheckLineupListAvailable()
        {
            if (lineupsResp == null || lineupsResp.lineupList == null || lineupsResp.lineupList.Count <= 0)
            {
                Log.Err("Unavailable.");
                return false;
            }

            Log.Err("Available.");
            return true;
        }

        public RegionListResponse GetRegionListResp()
        {
            Log.Start();
            return regionsResp;
        }

        /// <summary>
        /// Also consulted by RequestRegionList, where true means the server is not asked again.
        /// </summary>
        public bool CheckRegionListAvailable()
        {
            if (regionsResp == null || regionsResp.regionList == null || regionsResp.regionList.Count <= 0)
            {
                Log.Err("Unavailable.");
                return false;
            }

            Log.Err("Available.");
            return true;
        }

        /// <summary>
        /// The next GetConfigurationResp then rebuilds from the support_setting vconf.
        /// </summary>
        public void ResetConfigurationResp()
        {
            configResp = null;
        }

        /// <summary>
        /// CheckLineupListAvailable reports false until the next lineup request completes.
        /// </summary>
        public void ResetLineupResp()
        {
            lineupsResp = null;
        }

        /// <summary>
        /// Lets RequestRegionList fetch again, since a cached non-empty list makes it skip the
        /// request.
        /// </summary>
        public void ResetRegionListResp()
        {
            regionsResp = null;
        }

        /// <summary>
        /// Fills configResp from the body. On a failed parse it caches an empty response with an
        /// Error and clears the support_setting vconf, so a later rebuild in GetConfigurationResp
        /// returns null.
        /// </summary>
        public void HandleConfigurationResp(string strResponse, HttpResponseMessage responseMsg)
        {
            Log.Start();
            configResp = GetResult<ConfigurationResponse>(strResponse);
            if (configResp == null)
            {
                Log.Err("configResp == null");

                configResp = new ConfigurationResponse();

                if(configResp.err == null)
                {
                    configResp.err = new Error();
                }

                VconfUtil.SetString("db/ontv/support_setting", "");
            }

            configResp.httpResult = new HttpResult();
            // A null response message gives httpCode 0; otherwise it is the numeric status, e.g.
            // 200 for OK.
            configResp.httpResult.httpCode = Convert.ToInt32(responseMsg?.StatusCode);

            // A body still carrying the rsp wrapper, or an empty body, is marked eHttp_ERROR with
            // an Error even when parsing succeeded; other bodies leave httpStatus unset here.
            if (strResponse.Contains("rsp") == true || string.IsNullOrEmpty(strResponse))
            {
                if (configResp.err == null)
                {
                    configResp.err = new Error();
                }

                configResp.httpResult.httpStatus = HttpStatus.eHttp_ERROR;
            }
        }

        /// <summary>
        /// Wrapped bodies go through GetResult and bare arrays through ParseLineups. Afterwards
        /// lineupsResp is not null, and a missing or empty list always carries an Error, so callers
        /// can test err and CheckLineupListAvailable without null checks.
        /// </summary>
        public void HandleLineupsResp(string strResponse, HttpResponseMessage responseMsg)
        {
            Log.Start();
            if (strResponse.Contains("rsp") == true)
            {
                lineupsResp = GetResult<LineupResponse>(strResponse);
            }
            else
            {
                ParseLineups(strResponse);
            }

            if (lineupsResp == null)
            {
                Log.Err("lineupResp == null");
                lineupsResp = new LineupResponse();
            }

            if (lineupsResp.lineupList == null || lineupsResp.lineupList.Count <= 0)
            {
                Log.Err("error occured.");
                if(lineupsResp.err == null)
                {
                    lineupsResp.err = new Error();
                }
            }

            lineupsResp.httpResult = new HttpResult();
            lineupsResp.httpResult.httpCode = Convert.ToInt32(responseMsg?.StatusCode);

            if (strResponse.Contains("rsp") == true || string.IsNullOrEmpty(strResponse))
            {
                if (lineupsResp.err == null)
                {
                    lineupsResp.err = new Error();
                }

                lineupsResp.httpResult.httpStatus = HttpStatus.eHttp_ERROR;
            }
        }

        /// <summary>
        /// Follows the same steps as HandleLineupsResp for regions, but inside a try, so an
        /// exception is only logged and regionsResp keeps whatever was set before it.
        /// </summary>
        public void HandleRegionListResp(string strResponse, HttpResponseMessage responseMsg)
        {
            try
            {
                Log.Start();
                if (strResponse.Contains("rsp") == true)
                {
                    regionsResp = GetResult<RegionListResponse>(strResponse);
                }
                else
                {
                    ParseRegionList(strResponse);
                }

                Log.Err();
                if (regionsResp == null)
                {
                    Log.Err("regionResp == null");
                    regionsResp = new RegionListResponse();
                }

                if (regionsResp.regionList == null || regionsResp.regionList.Count <= 0)
                {
                    Log.Err("error occured.");
                    if (regionsResp.err == null)
                    {
                        regionsResp.err = new Error();
                    }
                }

                regionsResp.httpResult = new HttpResult();
                regionsResp.httpResult.httpCode = Convert.ToInt32(responseMsg?.StatusCode);

                if (strResponse.Contains("rsp") == true || string.IsNullOrEmpty(strResponse))
                {
                    if (regionsResp.err == null)
                    {
                        regionsResp.err = new Error();
                    }

                    regionsResp.httpResult.httpStatus = HttpStatus.eHttp_ERROR;
                }
            }
            catch (Exception e)
            {
                Log.Err(e.ToString());
            }
        }
    }
}
