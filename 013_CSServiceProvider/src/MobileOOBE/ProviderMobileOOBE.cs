/*
 * Handles mobile OOBE setup messages for the provider selection page and builds the JSON replies
 * sent back through the wizard message port. OnMessageFromMobile reads the app name and action
 * from each message and dispatches on them. A "getUiData" request returns the filtered lineup
 * list. A "setProvider" request applies the chosen provider's configuration, runs a backup and
 * replies with a fixed OK result. Both replies reuse the incoming JSON object, swapping its
 * request or submit part for a "response" object, and fall back to the unmodified message when
 * building the reply fails.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Globalization;
using CSServiceProvider.CommonUtil;
using static CSServiceProvider.CommonUtil.CCommonUtil;

namespace CSServiceProvider.MobileOOBE
{
    /// <summary>
    /// Singleton reached through Instance; the private constructor stops other instances from being
    /// created.
    /// </summary>
    public class ProviderMobileOOBE
    {
        public static ProviderMobileOOBE Instance { get; } = new ProviderMobileOOBE();

        private ProviderMobileOOBE()
        {
            Log.Start();
        }

        /// <summary>
        /// Only the two ProviderSelPage actions get a reply; any other app name or action is parsed
        /// and then ignored. An exception anywhere, such as a missing "submit.data" key, is only
        /// logged, so no reply is sent for that message.
        /// </summary>
        public void OnMessageFromMobile(string message, ref ProviderSelPage providerselpage)
        {
            try
            {
                Log.Err("message = " + message);
                string strAppName = "";
                string strAction = "";
                ParseMobileOOBEMsgEvent(message, ref strAppName, ref strAction);

                if (strAppName == "ProviderSelPage" && strAction == "getUiData")
                {
                    // pageSupport is refreshed before the UI data is built and sent, so the
                    // "NotSupport" notice below follows the list message rather than replacing it.
                    providerselpage.pageSupport = providerselpage.CheckToSkip();
                    string strAssembledMessage = AssembleProviderUiData(message);

                    Log.Err("sent data to mobile");
                    MessagePortUtil.Instance.SendMessageToWizard("Mobile_Oobe_Setup", strAssembledMessage);

                    if (providerselpage.pageSupport == PageSupported.NotSupported)
                    {
                        MessagePortUtil.Instance.SendMessageToWizard("ProviderSelPage", "NotSupport");
                    }
                }
                else if (strAppName == "ProviderSelPage" && strAction == "setProvider")
                {
                    JObject provider = JObject.Parse(message);
                    if (provider == null)
                    {
                        Log.Err("wrong message.");
                    }
                    else
                    {
                        int selectIndex = int.Parse(provider["submit"]["data"]["index"].ToString(), CultureInfo.InvariantCulture);
                        int length = int.Parse(provider["submit"]["data"]["size"].ToString(), CultureInfo.InvariantCulture);
                        Log.Err("msoID: " + provider["submit"]["data"]["item"]["MSO_ID"].ToString());
                        SetConfigForMobile(selectIndex, length);
                    }

                    // The backup runs even when the message could not be used. The reply below is
                    // always status "OK" with error "0", whatever SetConfigForMobile did.
                    BnrUtil.Instance.Backup();

                    SubmitDataResult result;
                    result.strAction = "setProvider";
                    result.strStatus = "OK";
                    result.strStatusDescription = "";
                    result.strError = "0";

                    string strAssembledMessage = AssembleSubmitActionResult(message, result);
                    Log.Err("sent data to mobile");
                    MessagePortUtil.Instance.SendMessageToWizard("Mobile_Oobe_Setup", strAssembledMessage);
                }
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }
        }

        /// <summary>
        /// The last two positions of a list of `length` entries, and any out-of-range index, take
        /// the default path. For example, with length 10, index 7 goes to SetFixedMsoData, while
        /// index 8 or 9 goes to the default lineup with only the MBR name copied from the filter
        /// result.
        /// </summary>
        private void SetConfigForMobile(int selectIndex, int length)
        {
            try
            {
                SettingViewInfo svi     = CommonData.curSettingViewInfo;
                GetLocationInfor(ref svi);

                List<LineupInfo> result = Filter.Filter.Instance.GetFilterResult();
                Log.Err($"index : {selectIndex}, length : {length}");

                // length == 0 always takes this branch. In that case the inner range check also
                // fails, so no MBR name is copied.
                if (length == 0 || selectIndex < 0 || selectIndex >= length - 2)
                {
                   SettingViewInfo defaultSVI = new SettingViewInfo();
                   svi.SetLineUpInfo(defaultSVI);


                   // result is indexed by selectIndex, so this relies on the filter result holding
                   // at least `length` entries.
                   if (result != null && selectIndex >= 0 && selectIndex < length)
                   {
                       Log.Err("mbr_name: " + result[selectIndex].msoMbrName);
                       svi.strMbrName = result[selectIndex].msoMbrName;
                   }

                   // for skip the zipcode page
                   svi.bClrZipCode = false;
                   // The MSO config is written first, then the vconf values are derived from it
                   // together with the primary settings, and the MBR name is pushed last.
                   SliveProvider.Instance.SetMsoConfig(svi, default(Tizen.TV.Broadcast.Hybridcast.Types.LiveContentActivity));
                   CommonUtil.CCommonUtil.SetVconfsConfig(svi, CommonData.primarySettingViewInfo);
                   MbrApi.SetMbrNameToMbr(wizardEntryMode, svi);
                }
                else
                {
                   SliveProvider.Instance.SetFixedMsoData(ref svi, selectIndex);
                }
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }
        }

        /// <summary>
        /// An empty or null filter result still produces a reply: provider_list becomes an empty
        /// JSON object and status becomes "FAIL". Otherwise each lineup becomes one object in a
        /// JSON array, in filter order.
        /// </summary>
        private string AssembleProviderUiData(string strMessageFromMobile)
        {
            Log.Err("");
            JObject reader = null;
            string strJson;
            try
            {
                reader = JObject.Parse(strMessageFromMobile);
                if (reader == null)
                {
                    Log.Err("wrong message.");
                    return strMessageFromMobile;
                }

                JObject jsonReq = new JObject();
                JObject jsonRes = new JObject();

                List<LineupInfo> result = Filter.Filter.Instance.GetFilterResult();
                if (result == null || result.Count <= 0)
                {
                    jsonReq["provider_list"] = new JObject();
                    jsonRes["status"] = "FAIL";
                }
                else
                {
                    JArray providerJsonArray = new JArray();
                    for (int i = 0; i < result.Count; i++)
                    {
                        JObject provider = new JObject();
                        provider["MSO_ID"] = result[i].msoID;
                        provider["MSO_NAME"] = result[i].msoName;
                        provider["MSO_SERVICE_TYPE"] = result[i].msoServiceType;
                        provider["HEADEND_ID"] = result[i].headendID;
                        provider["HEADEND_DTV"] = result[i].headendDTV;
                        provider["HEADEND_CITY"] = result[i].headendCity;
                        provider["DEVICE_NAME"] = result[i].deviceName;
                        provider["DEVICE_TYPE"] = result[i].deviceType;
                        provider["DEVICE_DISPLAY_NAME"] = result[i].deviceDisplayName;
                        provider["MSO_MBR_NAME"] = result[i].msoMbrName;
                        provider["LINE_UP_ID"] = result[i].lineupID;

                        providerJsonArray.Add(provider);
                    }

                    jsonReq["provider_list"] = providerJsonArray;

                    jsonRes["status"] = "OK";
                }

                jsonRes["action"] = "getUiData";
                jsonRes["data"] = jsonReq;
                jsonRes["statusDescription"] = "";
                // The incoming "request" member is dropped and replaced by "response", so the
                // reply keeps every other field of the original message, such as identifiers.
                reader.Remove("request");
                reader["error"] = "0";
                reader["response"] = jsonRes;

                strJson = reader.ToString();
                Log.Err("strJson:" + strJson);

                return strJson;
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }
            return strMessageFromMobile;
        }

        /// <summary>
        /// Mirrors AssembleProviderUiData for submit actions: "submit" is removed and "response"
        /// plus "error" are filled from result. The reply uses JsonConvert, so it is compact rather
        /// than the indented ToString output used for UI data.
        /// </summary>
        private string AssembleSubmitActionResult(string strMessageFromMobile, SubmitDataResult result)
        {
            string strJson = string.Empty;
            try
            {
                Log.Err("strMessageFromMobile = " + strMessageFromMobile);

                JObject reader = JObject.Parse(strMessageFromMobile);
                if (reader == null)
                {
                    Log.Err("reader.parse failed,this is not a json format");
                    return strMessageFromMobile;
                }

                JObject jsonRes = new JObject();
                jsonRes["action"] = result.strAction;
                jsonRes["data"] = "";
                jsonRes["status"] = result.strStatus;
                jsonRes["statusDescription"] = result.strStatusDescription;
                reader.Remove("submit");
                reader["response"] = jsonRes;
                reader["error"] = result.strError;

                strJson = JsonConvert.SerializeObject(reader);
                Log.Err("strJson: " + strJson);

                return strJson;
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }

            return strMessageFromMobile;
        }
    }

    /// <summary>
    /// Plain JSON-mapped holder for a zip code and city name; both properties start as empty
    /// strings, not null.
    /// </summary>
    public class DataFiled
    {
        [JsonProperty("strZipCode")]
        public string strZipCode { get; set; } = string.Empty;

        [JsonProperty("strCityName")]
        public string strCityName { get; set; } = string.Empty;
    }
}
