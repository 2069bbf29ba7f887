/*
 * Handles ZIP-code page messages from the mobile setup flow and answers them through the wizard
 * message port. OnMessageFromMobile splits each message into page and action. For "getUiData" it
 * tells the wizard whether the ZIP-code and provider pages apply, then builds the UI-data reply
 * once configuration (and, for KR, region list) responses are cached, polling with a timer while
 * requests are still outstanding. For "setAddress" it deserializes the submitted address and sends
 * a lineup request; the callback applies the chosen location and replies OK or FAIL. The last raw
 * message is kept in a field so the timer and the callback can build replies by editing that
 * original JSON.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CSServiceProvider.CommonUtil;
using CSServiceProvider.Model;

/// <summary>
/// for mobile casting , add for KR
/// </summary>
namespace CSServiceProvider.MobileOOBE
{
    /// <summary>
    /// Maps the "data" object of a submit message; a message without "data" keeps the default empty
    /// object.
    /// </summary>
    public class SubmitField
    {
        [JsonProperty(PropertyName = "data")]
        public DataFiled dataField { get; set; } = new DataFiled();
    }

    /// <summary>
    /// Root of a setAddress message, shaped as { "submit": { "data": { ... } } }; later code reads
    /// submitField.dataField.strZipCode and strCityName from it.
    /// </summary>
    public class SetAddressMsg
    {
        [JsonProperty(PropertyName = "submit")]
        public SubmitField submitField { get; set; } = new SubmitField();
    }

    /// <summary>
    /// Single shared object: the private constructor leaves Instance as the only one, so the fields
    /// below are shared by every message, timer tick and server callback.
    /// </summary>
    public class ZipCodeMobileOOBE
    {
        private ZipCodeMobileOOBE()
        {
            Log.Start();
        }

        public static ZipCodeMobileOOBE Instance { get; } = new ZipCodeMobileOOBE();

        private Tizen.NUI.Timer requestDataTimer = null;
        /// <summary>
        /// Counts ticks of requestDataTimer; it is reset to 0 each time the timer is started for a
        /// getUiData request.
        /// </summary>
        private int requestDataTimerSecs = 0;
        /// <summary>
        /// Last setAddress message; SelectConfigForMobile reads it when the lineup reply arrives,
        /// so a newer setAddress before that reply replaces the values used.
        /// </summary>
        private SetAddressMsg setAddressMsg = null;
        /// <summary>
        /// Overwritten by every incoming message, so the timer and the lineup callback always reply
        /// to the latest message received.
        /// </summary>
        private string messageFromMobile = "";

        /// <summary>
        /// get region list just for korea
        /// </summary>
        /// <returns></returns>
        private JObject AssembleCityListForKR()
        {
            try
            {
                // A missing cached response and an empty list both take the fallback path below.
                var regionList = ApiRequest.Instance.GetRegionListResp()?.regionList;
                if (regionList == null || regionList.Count <= 0)
                {
                    Log.Err("GetCachCityListForMobile failed.");
                    // Fallback re-parses whatever ApiRequest holds in strRegionsResp instead of
                    // building the structure; an exception here is caught and the method returns
                    // null.
                    return JObject.Parse(JsonConvert.SerializeObject(ApiRequest.Instance.strRegionsResp));
                }

                // Builds { "rsp": { "state": [ { "name", "city": [ { "name", "code" } ] } ],
                // "stat": "ok" } }; for example one region with two cities yields one state entry
                // whose city array holds two objects, each code taken from that city's zipcode.
                JObject ret = new JObject();
                ret["rsp"] = new JObject();
                JArray regions = new JArray();
                for (int j = 0; j < regionList.Count; ++j)
                {
                    JObject region = new JObject();
                    region["name"] = regionList[j].name;
                    JArray cityArray = new JArray();
                    for (int k = 0; k < regionList[j].cityList.Count; ++k)
                    {
                        JObject city = new JObject();
                        city["name"] = regionList[j].cityList[k].name;
                        city["code"] = regionList[j].cityList[k].zipcode;
                        cityArray.Add(city);
                    }

                    region["city"] = cityArray;
                    regions.Add(region);
                }

                ret["rsp"]["state"] = regions;
                ret["rsp"]["stat"] = "ok";

                return ret;
            }
            catch (Exception exp)
            {
                Log.All(exp.ToString());
            }

            // A null result is stored as the "address" value by AssembleZipCodeUiData.
            return null;
        }

        /// <summary>
        /// for mobile casting
        /// </summary>
        /// <param name="strMessageFromMobile"></param>
        /// <param name="IsReady"></param>
        private void AssembleZipCodeUiData(string strMessageFromMobile, bool IsReady)
        {
            Log.Err();
            JObject root = null;
            try
            {
                // The incoming request JSON becomes the reply itself: its "request" is removed and
                // "error" and "response" are added, so any other fields the mobile sent are echoed
                // back.
                root = JObject.Parse(strMessageFromMobile);
                if (root == null)
                {
                    Log.Err("wrong message.");
                    MessagePortUtil.Instance.SendMessageToWizard("Mobile_Oobe_Setup", strMessageFromMobile);
                }

                string country = VconfUtil.GetCountryCode();

                // current locale
                SettingViewInfo tmpInfo = CommonData.curSettingViewInfo;
                // In auto setup mode the current setting view info is used as it stands; otherwise
                // GetLocationInfor refreshes tmpInfo first.
                if (!BnrUtil.Instance.isAutoSetupMode)
                {
                    //cache location if not Advanced BnR case
                    CCommonUtil.GetLocationInfor(ref tmpInfo);
                }

                JObject template = new JObject();
                template["action"] = "getUiData";
                template["data"] = new JObject();

                // Only KR gets the "address" region list; for other countries the key is left out.
                if (country == "KR")
                {
                    template["data"]["address"] = AssembleCityListForKR();
                }

                // Every later use of configResponse is null-conditional, so missing configuration
                // gives a null sample_zipcode and location mode "3".
                var configResponse = ApiRequest.Instance?.GetConfigurationResp();
                
                JObject pnp_notice_result = new JObject();
                pnp_notice_result["rsp"] = new JObject();
                pnp_notice_result["rsp"]["stat"] = "ok";
                pnp_notice_result["rsp"]["pnp_provider_avail"] = "";
                pnp_notice_result["rsp"]["default_guide"] = "No";
                pnp_notice_result["rsp"]["sample_zipcode"] = configResponse?.sp_config?.sample_zipcode;
                // mso_list always holds exactly one entry with an empty name.
                var msoListArray = new JArray();
                var mso_list = new JObject();
                mso_list["name"] = "";
                msoListArray.Add(mso_list);
                pnp_notice_result["rsp"]["mso_list"] = msoListArray;
                if (tmpInfo.bAllLocSelected)
                {
                    pnp_notice_result["rsp"]["pnp_all_provider"] = "Yes";
                }
                else
                {
                    pnp_notice_result["rsp"]["pnp_all_provider"] = "No";
                }
                // case 1. zip code case 
                if (configResponse?.sp_config?.sp_type == "zipcode")
                {
                    // Mode rule: an sp_type of "zipcode" gives "1" whatever the all-location flag
                    // is; "list" gives "2" only when not all locations are selected; anything
                    // else, including a null sp_type or "list" with all locations, gives "3".
                    pnp_notice_result["rsp"]["pnp_location_mode"] = "1";
                }
                // case 2. city list
                else if (configResponse?.sp_config?.sp_type == "list" && !tmpInfo.bAllLocSelected)
                {
                    pnp_notice_result["rsp"]["pnp_location_mode"] = "2";
                }
                // case 3.
                else
                {
                    pnp_notice_result["rsp"]["pnp_location_mode"] = "3";
                }
                template["data"]["pnp_notice_result"] = pnp_notice_result;

                // Sent as an object whose "rsp" is empty.
                JObject geo_detection_result = new JObject();
                geo_detection_result["rsp"] = new JObject();
                template["data"]["geo_detection_result"] = geo_detection_result;

                // pre_configure_result
                template["data"]["pre_configure_result"] = new JObject();
                // Echoes the current city name, ZIP code and all-location flag so the mobile can
                // show the values already chosen.
                template["data"]["pre_configure_result"]["strCityName"] = tmpInfo.strCityName;
                template["data"]["pre_configure_result"]["strZipCode"] = tmpInfo.strCityZipCode;
                template["data"]["pre_configure_result"]["bAllLocation"] = tmpInfo.bAllLocSelected;

                template["data"]["Country"] = country;
                template["data"]["ewbs"] = EwbsUtil.CheckIfEWBSCase() ? "Yes" : "No";

                // The EWBS case always reports OK, even when called with IsReady false from the
                // not-supported path or the polling timeout; statusDescription is empty either
                // way.
                if (IsReady || EwbsUtil.CheckIfEWBSCase())
                {
                    template["status"] = "OK";
                    template["statusDescription"] = "";
                }
                else
                {
                    template["status"] = "FAIL";
                    template["statusDescription"] = "";
                }

                // A parse failure throws before this point, so the catch forwards the original
                // message unchanged to the wizard instead of a built reply.
                if (root != null)
                {
                    // modify the original JSON
                    root.Remove("request");
                    root["error"] = "0";
                    root["response"] = template;

                    Log.All(root.ToString());
                    SendZipCodeUIData(root.ToString());
                }
            }
            catch (Exception exp)
            {
                Log.All(exp.ToString());
                MessagePortUtil.Instance.SendMessageToWizard("Mobile_Oobe_Setup", strMessageFromMobile);
            }
        }

        /// <summary>
        /// select config for mobile casting 
        /// </summary>
        /// <param name="strErrorMsg"></param>
        /// <param name="strErrorCode"></param>
        /// <returns></returns>
        private bool SelectConfigForMobile(ref string strErrorMsg, ref string strErrorCode)
        {
            // Decides the setAddress outcome after the lineup reply: true with code "0" on
            // success, false with a message and code on failure; on an exception it returns false
            // and leaves the ref values as the caller passed them.
            try
            {
                SettingViewInfo tmpInfo = CommonData.curSettingViewInfo;
                // The EWBS path never looks at the lineup response; it stores the submitted ZIP
                // code and applies the MSO config straight away.
                if (EwbsUtil.CheckIfEWBSCase())
                {
                    EwbsUtil.SetEWBSZipCode(setAddressMsg.submitField.dataField.strZipCode);
                    tmpInfo.strCityZipCode = setAddressMsg.submitField.dataField.strZipCode;
                    SliveProvider.Instance.SetMsoConfig(tmpInfo, Tizen.TV.Broadcast.Hybridcast.Types.LiveContentActivity.Oobe);
                    strErrorMsg = "";
                    strErrorCode = "0";
                    return true;
                }

                LineupResponse finalLineup = ApiRequest.Instance.GetLineupResp();
                // A missing or empty lineup list is reported with the fixed code 1015401 formatted
                // into the server-unreachable text.
                if (finalLineup == null || finalLineup.lineupList == null || finalLineup.lineupList.Count <= 0)
                {
                    Log.Err("no lineuplist.");
                    strErrorMsg = string.Format(CSSPTextResources.TextResources.Resources.TV_SID_IOTTHINGS_MIX_UNABLE_CONNECT_QUAVILOR_SERVER_CHECK, "1015401");
                    strErrorCode = "1015401";
                    return false;
                }

                Log.Err($"e_status = {finalLineup?.httpResult?.httpStatus},str_error_code = {finalLineup?.err?.code},str_error_msg = {finalLineup?.err?.msg}");

                // Only an httpStatus value of 1 counts as success; a missing status becomes a null
                // int?, which compares unequal and takes the error branch.
                if (1 == (int?)finalLineup?.httpResult?.httpStatus)
                {
                    tmpInfo.strCityName = setAddressMsg.submitField.dataField.strCityName;
                    tmpInfo.strCityZipCode = setAddressMsg.submitField.dataField.strZipCode;
                    tmpInfo.bClrZipCode = false;
                    // An empty submitted ZIP marks all locations as selected; a non-empty one
                    // leaves bAllLocSelected as it was.
                    if (string.IsNullOrEmpty(tmpInfo.strCityZipCode))
                    {
                        tmpInfo.bAllLocSelected = true;
                    }
                    // case korea only. change info for next time use 
                    Log.Err("SetMSOCacheConfig");
                    // Applies the MSO config first, then caches it and writes the entered ZIP code
                    // and provider to vconf.
                    SliveProvider.Instance.SetMsoConfig(tmpInfo, Tizen.TV.Broadcast.Hybridcast.Types.LiveContentActivity.Oobe);
                    CommonData.SetCacheMsoConfig(tmpInfo);
                    CCommonUtil.SetEnteredZipCodeVconf(tmpInfo);
                    CCommonUtil.SetProviderVconf(tmpInfo);

                    strErrorMsg = "";
                    strErrorCode = "0";
                    return true;
                }
                else
                {
                    // Compared in lower case, so "Invalid Zipcode" also matches; these three texts
                    // give the invalid-ZIP message, any other text (null included) gives the
                    // server message carrying the error code.
                    string strErrMag = finalLineup?.err?.msg?.ToLowerInvariant();
                    if ("invalid zipcode" == strErrMag ||
                    "invalid parameter" == strErrMag ||
                    "data not found" == strErrMag)
                    {
                        strErrorMsg = CSSPTextResources.TextResources.Resources.TV_SID_ZIP_CODE_INVALID_TRY_AGAIN;
                    }
                    else
                    {
                        strErrorMsg = string.Format(CSSPTextResources.TextResources.Resources.TV_SID_IOTTHINGS_MIX_UNABLE_CONNECT_QUAVILOR_SERVER_CHECK, finalLineup?.err?.code);
                    }

                    strErrorCode = finalLineup?.err?.code;
                    return false;
                }
            }
            catch (Exception exp)
            {
                Log.All(exp.ToString());
            }

            return false;
        }

        /// <summary>
        /// set adreess response callback
        /// </summary>
        private void SetAddressReqProviderListCB()
        {
            try
            {
                Log.Err("server reply response");
                string strErrorMsg = "";
                string strErrorCode = "";
                // Runs when the lineup request sent for setAddress completes; on failure the
                // wizard is told to skip the provider selection page before the result goes back
                // to the mobile.
                var ret = SelectConfigForMobile(ref strErrorMsg, ref strErrorCode);
                if (false == ret)
                {
                    Log.Err("Need to skip ProviderSelPage");
                    MessagePortUtil.Instance.SendMessageToWizard("ProviderSelPage", "NotSupport");
                }

                // Declared without new, so every field must be assigned before the value is used.
                SubmitDataResult submitResult;
                submitResult.strAction = "setAddress";
                submitResult.strStatus = (ret == true ? "OK" : "FAIL");
                submitResult.strStatusDescription = strErrorMsg;
                submitResult.strError = strErrorCode;

                // Built from messageFromMobile, the latest message, which is the setAddress one
                // unless another message arrived while the request was pending.
                string strJson = AssembleSubmitActionResult(messageFromMobile, submitResult);
                Log.Err("sent data to mobile");
                MessagePortUtil.Instance.SendMessageToWizard("Mobile_Oobe_Setup", strJson);
            }
            catch (Exception exp)
            {
                Log.All(exp.ToString());
            }
        }

        private bool CheckUiDataReadyForMobile()
        {
            try
            {
                Log.Start();
                var configResponse = ApiRequest.Instance.GetConfigurationResp();
                // Missing or failed configuration sends a new Configuration request and reports
                // not ready; since the polling timer calls this each tick, a request is sent on
                // every tick until the response is cached.
                if (configResponse == null || configResponse?.httpResult?.httpStatus == CSServiceProvider.Model.HttpStatus.eHttp_ERROR)
                {
                    Log.Err("SendRequest called.");
                    ApiRequest.Instance.SendRequest(ServerApiType.Configuration, new ApiRequest.ServerCallBack(SettingDataProvider.ConfigurationRequestCB), true, "");
                    return false;
                }

                string country = VconfUtil.GetCountryCode();
                // For KR the region list is also required; it is requested with no callback, and
                // later polls find out when it has arrived.
                if (country == "KR")
                {
                    bool bRegionAvailable = ApiRequest.Instance.CheckRegionListAvailable();
                    if (!bRegionAvailable)
                    {
                        Log.Err("SendRequest called.");
                        ApiRequest.Instance.SendRequest(ServerApiType.RegionList, null, true);
                        return false;
                    }
                }

                return true;
            }
            catch (Exception exp)
            {
                // Any exception counts as not ready.
                Log.All(exp.ToString());
            }

            return false;
        }

        /// <summary>
        /// for mobile casting,message for common "ZipCodePage","Mobile_Oobe_Setup"
        /// </summary>
        /// <param name="message"></param>
        /// <param name="pageSupport"></param>
        /// <param name="bIsFirstShow"></param>
        public void OnMessageFromMobile(string message, ref PageSupported pageSupport, ref bool bIsFirstShow)
        {
            try
            {
                Log.Err("message = " + message);
                string strPage = "";
                string strAction = "";
                // Stored before parsing so the timer and lineup callback reply to this message.
                messageFromMobile = message;
                CCommonUtil.ParseMobileOOBEMsgEvent(message, ref strPage, ref strAction);

                if (strPage == "ZipCodePage" && strAction == "getUiData")
                {
                    // CheckToSkip may change bIsFirstShow through ref; both values go back to the
                    // caller.
                    pageSupport = ZipCodePageUtil.CheckToSkip(ref bIsFirstShow);
                    if (pageSupport == PageSupported.NotSupported)
                    {
                        // Even when the page is not supported a reply is still sent (FAIL, or OK
                        // in the EWBS case) before both pages are marked NotSupport.
                        AssembleZipCodeUiData(message, false);
                        MessagePortUtil.Instance.SendMessageToWizard("ZipCodePage", "NotSupport");
                        MessagePortUtil.Instance.SendMessageToWizard("ProviderSelPage", "NotSupport");
                        return;
                    }
                    MessagePortUtil.Instance.SendMessageToWizard("ZipCodePage", "Support");
                    // The EWBS case keeps the ZIP-code page but always skips provider selection.
                    if (EwbsUtil.CheckIfEWBSCase())
                    {
                        MessagePortUtil.Instance.SendMessageToWizard("ProviderSelPage", "NotSupport");
                    }
                    else
                    {
                        MessagePortUtil.Instance.SendMessageToWizard("ProviderSelPage", "Support");
                    }

                    //should get config and provider to get address
                    bool bUiReady = CheckUiDataReadyForMobile();
                    if (bUiReady)
                    {
                        AssembleZipCodeUiData(message, true);
                    }
                    else
                    {
                        //timer
                        requestDataTimerSecs = 0;
                        // Restarts the tick count; WaitingTimeOutForMobileCB then runs on each
                        // tick until the data is ready or it gives up.
                        TimerUtil.StartTimer(ref requestDataTimer, 1000, WaitingTimeOutForMobileCB);
                    }
                }
                else if (strPage == "ZipCodePage" && strAction == "setAddress")
                {
                    setAddressMsg = StringUtil.Deserialize<SetAddressMsg>(message);
                    // The request type is chosen from the submitted ZIP code.
                    ServerApiType serverReqType = SettingDataProvider.UpdateHeadendType(setAddressMsg.submitField.dataField.strZipCode);
                    // The request is sent when a ZIP code was entered or when the type is
                    // all-locations even with an empty ZIP; a null ZIP also passes because it
                    // differs from string.Empty. Otherwise an immediate FAIL with error "100" is
                    // returned.
                    if (setAddressMsg.submitField.dataField.strZipCode != string.Empty || ServerApiType.Lineups_AllLocations == serverReqType)
                    {
                        Log.Err("SendRequest called.");
                        ApiRequest.Instance.SendRequest(serverReqType, new ApiRequest.ServerCallBack(SetAddressReqProviderListCB), true, setAddressMsg.submitField.dataField.strZipCode);
                    }
                    else
                    {
                        SubmitDataResult submitResult;
                        submitResult.strAction = "setAddress";
                        submitResult.strStatus = "FAIL";
                        submitResult.strStatusDescription = CSSPTextResources.TextResources.Resources.TV_SID_NEED_TO_ENTER_ZIP_CODE;
                        submitResult.strError = "100";

                        string strJson = AssembleSubmitActionResult(message, submitResult);
                        MessagePortUtil.Instance.SendMessageToWizard("ProviderSelPage", "NotSupport");
                        Log.Err("sent data to mobile");
                        MessagePortUtil.Instance.SendMessageToWizard("Mobile_Oobe_Setup", strJson);
                    }
                }
            }
            catch (Exception exp)
            {
                Log.All(exp.ToString());
            }
        }

        private void SendZipCodeUIData(string strJson)
        {
            Log.Err("sent data to mobile");
            string country = VconfUtil.GetCountryCode();
            // For KR the receiver gets only "ReadFromFile:" and the path and must read the JSON
            // from that file, which each KR reply overwrites; other countries get the JSON inline.
            if (country == "KR")
            {
                //filepath longer than 108 will occur error: Resource temporarily unavailable(EAGAIN) at client side
                CCommonUtil.WriteFile("/dev/shm/regionlist.txt", strJson);
                //transfer fail base on the length, so try to send file name
                strJson = "ReadFromFile:";
                strJson += "/dev/shm/regionlist.txt";
            }

            MessagePortUtil.Instance.SendMessageToWizard("Mobile_Oobe_Setup", strJson);
        }

        /// <summary>
        /// assemble result after push 'next' button
        /// </summary>
        /// <param name="strMessageFromMobile"></param>
        /// <param name="submitResult"></param>
        /// <returns></returns>
        private string AssembleSubmitActionResult(string strMessageFromMobile, SubmitDataResult submitResult)
        {
            string strJson = string.Empty;
            try
            {
                Log.Err("strMessageFromMobile = " + strMessageFromMobile);
                JObject root = Newtonsoft.Json.Linq.JObject.Parse(strMessageFromMobile);
                if (root == null)
                {
                    Log.Err("reader.parse failed,this is not a json format");
                    return strMessageFromMobile;
                }

                // Reply shape: "submit" is removed, "response" holds the action, an empty "data",
                // the status and its description, and "error" carries the code; an empty ZIP
                // entry, for example, gives status FAIL and error "100".
                JObject template = new JObject();
                template["action"] = submitResult.strAction;
                template["data"] = "";
                template["status"] = submitResult.strStatus;
                template["statusDescription"] = submitResult.strStatusDescription;
                root.Remove("submit");
                root["response"] = template;
                root["error"] = submitResult.strError;
                strJson = JsonConvert.SerializeObject(root);
                Log.Err("strJson: " + strJson);

                return strJson;
            }
            catch (Exception exp)
            {
                Log.All(exp.ToString());
            }

            // On a parse failure the original message is returned unchanged, so the mobile
            // receives its own message back.
            return strMessageFromMobile;
        }

        /// <summary>
        /// Timer tick handler for getUiData: returning true keeps the timer running, false ends
        /// polling after a reply has been sent.
        /// </summary>
        private bool WaitingTimeOutForMobileCB(object source, EventArgs args)
        {
            try
            {
                requestDataTimerSecs++;
                Log.Err($"requestDataTimerSecs = {requestDataTimerSecs}");
                // On the 32nd tick it gives up and sends the not-ready reply, which is FAIL unless
                // in the EWBS case.
                if (requestDataTimerSecs >= 32)
                {
                    AssembleZipCodeUiData(messageFromMobile, false);
                    TimerUtil.StopTimer(ref requestDataTimer, WaitingTimeOutForMobileCB);
                    return false;
                }
                bool bUiReady = CheckUiDataReadyForMobile();
                if (bUiReady)
                {
                    AssembleZipCodeUiData(messageFromMobile, true);
                    TimerUtil.StopTimer(ref requestDataTimer, WaitingTimeOutForMobileCB);
                    return false;
                }
                else
                {
                    Log.Err("Waiting request data.");
                    return true;
                }
            }
            catch (Exception exp)
            {
                Log.All(exp.ToString());
            }
            // Reached only after an exception: the timer is stopped and no reply is sent.
            TimerUtil.StopTimer(ref requestDataTimer, WaitingTimeOutForMobileCB);
            return false;
        }
    }
}
