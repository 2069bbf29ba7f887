/*
 * Builds query-string requests to the app store server, sends them asynchronously through a REST
 * plugin, and routes each response to an EventMediator event. Each Get*Data method appends the
 * device parameters from CombineHeaderParm, calls SendRequest, and saves the returned request id
 * in its own field. RestReceive later compares the response "id" with those fields to decide which
 * event to trigger. The main-page request and its response handler share EtagValue: a main
 * response carrying an ETag header stores it, and later main requests send it as If-None-Match, so
 * a 304 reply is reported as main data ready with no payload.
 */
using System;
using System.Text.Json;
using LitJson;
using System.Text.Json.Nodes;
using System.Globalization;
using Tizen.TV.Service.SAFSdk;

namespace Tizen.TV.Service.AppsCommon
{
    public class AppsCommonServerAPI
    {
        /// <summary>
        /// Created on first use of the type and returned by GetInstance; the public constructor
        /// still allows other instances, each with its own request ids and ETag.
        /// </summary>
        private static AppsCommonServerAPI instance = new AppsCommonServerAPI();
        private string serverRspRestID;
        private string serverRspErrorCode;

        /// <summary>
        /// Device values that CombineHeaderParm turns into query parameters; it reads Modelid,
        /// Countrycode, VDLangCode, Resolution and Firmcode.
        /// </summary>
        private struct HttpHeaderParm
        {
            public string Modelid { get; set; }
            public string Countrycode { get; set; }
            public string Lang { get; set; }
            public string VDLangCode { get; set; }
            public string Resolution { get; set; }
            public string Firmcode { get; set; }
            public string Duid { get; set; }
        }
        /// <summary>
        /// A struct field rather than a property, so the setters in SetHttpParm change this stored
        /// value directly instead of a temporary copy.
        /// </summary>
        private HttpHeaderParm httpParm;

        /// <summary>
        /// Request ids returned by SendRequest, used by RestReceive to match responses to requests;
        /// an empty string means nothing is pending or the send failed. volatile makes writes
        /// visible to the callback when it runs on another thread.
        /// </summary>
        volatile private string mainRestID = "";
        volatile private string recommendedID = "";
        volatile private string editorChoiceID = "";
        volatile private string bestappsID = "";
        volatile private string recommendationRowID = "";
        /// <summary>
        /// An empty value means no If-None-Match header is sent on the main request.
        /// </summary>
        public string EtagValue = "";

        public AppsCommonServerAPI()
        {
            SetHttpParm();
        }

        /// <summary>
        /// Reads the device and language values once; URLs built later use whatever this last read,
        /// so call it again after those values change.
        /// </summary>
        public void SetHttpParm()
        {
            httpParm.Modelid = AppsDeviceInfo.Instance.Modelid;
            httpParm.Countrycode = AppsDeviceInfo.Instance.Countrycode;
            httpParm.Lang = AppsCommonFunction.Instance.GetLanguage();
            httpParm.VDLangCode = AppsCommonFunction.Instance.GetLanguageCode();
            httpParm.Resolution = AppsDeviceInfo.Instance.Resolution;
            httpParm.Firmcode = AppsDeviceInfo.Instance.Firmcode;
        }

        public static AppsCommonServerAPI GetInstance()
        {
            return instance;
        }

        /// <summary>
        /// Results arrive only through events from RestReceive, keyed by the id stored in
        /// mainRestID.
        /// </summary>
        public void GetMainData()
        {
            string frontURL = "apps/marketplace/v3/categories/home?";
            frontURL += CombineHeaderParm();
            frontURL += "&start=1&rows=20&numapps=100";

            mainRestID = SendRequest(frontURL, "GET");
        }

        public void GetRecommendedData()
        {
            string frontURL = "store/firstscreen/v2/accelerator/APPS?";
            frontURL += CombineHeaderParm();

            recommendedID = SendRequest(frontURL, "GET");
        }

        /// <summary>
        /// Returns the request id as well as storing it. For example, categoryID "C" and page 2
        /// give ".../dynamic/C/apps?modelid=...&amp;timestamp=...&amp;page=2&amp;perpage=30";
        /// categoryID is inserted unencoded.
        /// </summary>
        public string GetEditorChoiceData(string categoryID, int page, int perpage = 30)
        {
            AppsCommonLogger.Debug("page = " + page + ", perpage =" + perpage);
            string frontURL = "apps/marketplace/v2/dynamic/" + categoryID + "/apps?";
            frontURL += CombineHeaderParm();
            frontURL += "&page=" + page;
            frontURL += "&perpage=" + perpage;

            editorChoiceID = SendRequest(frontURL, "GET");
            return editorChoiceID;
        }

        /// <summary>
        /// Uses the same URL as GetEditorChoiceData, so only the stored id tells the two responses
        /// apart. A second call before the first reply arrives overwrites bestappsID, and the
        /// earlier reply then matches no success branch.
        /// </summary>
        public string GetBestAppsData(string categoryID, int page, int perpage = 30)
        {
            AppsCommonLogger.Debug("page = " + page + ", perpage =" + perpage);
            string frontURL = "apps/marketplace/v2/dynamic/" + categoryID + "/apps?";
            frontURL += CombineHeaderParm();
            frontURL += "&page=" + page;
            frontURL += "&perpage=" + perpage;

            bestappsID = SendRequest(frontURL, "GET");
            return bestappsID;
        }

        /// <summary>
        /// Always asks for the first 14 apps sorted by popularity.
        /// </summary>
        public string GetRecommendationRowData()
        {
            AppsCommonLogger.Debug("GetRecommendationRowData");
            string frontURL = "apps/marketplace/v1/categories/apps?";
            frontURL += CombineHeaderParm();
            frontURL += "&start=1";
            frontURL += "&applimit=14";
            frontURL += "&sort=popularity";

            recommendationRowID = SendRequest(frontURL, "GET");
            return recommendationRowID;
        }

        /// <summary>
        /// Only the main view is cancelled, by forgetting its id; the plugin request itself keeps
        /// running. A late success then fires no event, and a late error falls into the generic
        /// error path. Detail, group and any other view types change nothing.
        /// </summary>
        public void CancelRequest(AppsCommonDefine.ViewType viewType)
        {
            AppsCommonLogger.Debug("CancelRequest:" + viewType.ToString());
            switch (viewType)
            {
                case AppsCommonDefine.ViewType.eMainView:
                    mainRestID = "";
                    break;
                case AppsCommonDefine.ViewType.eDetailView:
                case AppsCommonDefine.ViewType.eGroupView:
                    break;
            }
        }

        /// <summary>
        /// Creates and initialises a new plugin for each call. Returns the plugin's request id, or
        /// "" when the plugin is missing or an exception is thrown; it returns null if
        /// SendRequestAsync itself returns null.
        /// </summary>
        private string SendRequest(string url, string type, string? putFunction = null)
        {
            try
            {
                AppsCommonLogger.Debug("");
                IUtilityPlugInBase? restPlugin = UtilityPlugInFactory.Instance.CreateUtilityPlugIn("SAFRestPlugin");
                if (restPlugin != null)
                {
                    restPlugin.CallAPI("Init");
                    restPlugin.CallAPI("SetTimeout", 10000, 3);
                    restPlugin.CallAPI("SetHeader", "X-VD-Caller", "com.quavilor.tv.store");
                    // The ETag is only attached when the URL contains the main-page path, since
                    // only main responses store it.
                    if(url.Contains("apps/marketplace/v3/categories/home") && EtagValue != "")
                    {
                        AppsCommonLogger.Debug("Add ETag for Main request,  ETag = " + EtagValue);
                        restPlugin.CallAPI("SetHeader", "If-None-Match", EtagValue);
                    }

                    AppsCommonLogger.Error("url= " + url);
                    AppsCommonLogger.Debug("SendRequestAsync start");
                    // Every request shares the same handler, so responses can only be told apart
                    // by their id.
                    UIPlugInEventHandler eventHandler = new UIPlugInEventHandler(RestReceive);
                    string? restID = restPlugin.CallAPI("SendRequestAsync", url, type, eventHandler)?.ToString();
                    AppsCommonLogger.Debug("SendRequestAsync end restID = " + restID);
                    return restID;
                }
                else
                    AppsCommonLogger.Error("restPlugin is null,  SAFCommonPlugin is not ready!");
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("SendRequest Exception = " + e.Message);
            }

            return "";
        }

        /// <summary>
        /// Joins the parameters in a fixed order without URL encoding. The timestamp is whole
        /// milliseconds since the Unix epoch in UTC, rounded by Convert.ToInt64; for example, 1.5
        /// seconds after the epoch gives "timestamp=1500".
        /// </summary>
        private string CombineHeaderParm()
        {
            //get timestamp
            TimeSpan ts = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0);
            string unixTime = Convert.ToInt64(ts.TotalMilliseconds).ToString();

            //combine header
            string headerParam = string.Join("&",
                                    "modelid=" + httpParm.Modelid,
                                    "countrycode=" + httpParm.Countrycode,
                                    "vdlangcode=" + httpParm.VDLangCode,
                                    "resolution=" + httpParm.Resolution,
                                    "firmcode=" + httpParm.Firmcode,
                                    "timestamp=" + unixTime
                                    );

            AppsCommonLogger.Debug("combineHeaderParm:" + headerParam);

            return headerParam;
        }

        /// <summary>
        /// Parses the plugin's payload with LitJson and reads "id", "status", "headers.ETag",
        /// "data.rsp.err.code" and "data.rsp.desc". It sorts the response into an error or a
        /// success, then picks an event by matching the id.
        /// </summary>
        private void RestReceive(object sender, object obj)
        {
            try
            {
                AppsCommonLogger.Debug("");
                LitJson.JsonData? rspObj = LitJson.JsonMapper.ToObject(obj?.ToString());
                if (rspObj == null)
                {
                    AppsCommonLogger.Error("rspObj is null!!!");
                    return;
                }

                string? rspStr = rspObj.ToString();
                AppsCommonFunction.Instance.PrintfWholeStr("ServerAPI.RestReceive,rsp", rspStr);
                if (rspStr == null || rspStr.Length <= 0)
                {
                    AppsCommonLogger.Error("rspStr is null!!!");
                    return;
                }

                // Without an id the response cannot be matched to any request, so it is dropped.
                if (rspObj["id"] == null || rspObj["id"].ToString() == null)
                {
                    AppsCommonLogger.Error("rspObj/id/ is null!!!");
                    return;
                }
                else
                {
                    AppsCommonLogger.Debug("restID:" + rspObj["id"].ToString());
                    AppsCommonLogger.Debug("requrl:" + (rspObj["requrl"] != null ? rspObj["requrl"]!.ToString() : ""));
                    AppsCommonLogger.Debug("status:" + (rspObj["status"] != null ? rspObj["status"]!.ToString() : ""));
                    AppsCommonLogger.Debug("stat:" + (rspObj["stat"] != null ? rspObj["stat"]!.ToString() : ""));
                }

                Boolean hasError = false;
                string restIDStr = rspObj["id"].ToString();
                AppsCommonLogger.Debug("restID = " + restIDStr);
                String? errRsp = "";
                // Stored for any main response that has the header, whether or not its status is
                // 200.
                if (rspObj["headers"] != null && rspObj["headers"]!["ETag"] != null && restIDStr == mainRestID)
                {
                    AppsCommonLogger.Debug("Etag ETag = " + rspObj["headers"]!["ETag"]!.ToString());
                    EtagValue = rspObj["headers"]!["ETag"]!.ToString();
                }

                // Status is compared as a string. A response with no "status" key skips both error
                // checks and is treated as a success.
                if (rspObj["status"] != null && rspObj["status"]!.ToString() != "200")
                {
                    hasError = true;
                    AppsCommonLogger.Debug("mainRestID = " + mainRestID);
                    if (restIDStr == mainRestID)
                    {
                        AppsCommonLogger.Debug("in this case");
                        // For the main request, status "22" leads to the retry event and "304" to
                        // the not-modified path; otherwise the server's error code is used if one
                        // is present.
                        if (rspObj["status"]!.ToString() == "22")
                        {
                            AppsCommonLogger.Debug("Error happened during request..");
                            errRsp = "22";
                        }
                        else if (rspObj["status"]!.ToString() == "304")
                        {
                            AppsCommonLogger.Debug("304 Not Modified.");
                            errRsp = "304";
                        }
                        else if (rspObj["data"] != null && rspObj["data"]!["rsp"] != null && rspObj["data"]!["rsp"]!["err"] != null)
                        {
                            errRsp = rspObj["data"]!["rsp"]!["err"]!["code"] != null ? rspObj["data"]!["rsp"]!["err"]!["code"]!.ToString() : "";
                        }
                    }
                    else
                    {
                        AppsCommonLogger.Error("other api request error.");
                    }
                }
                else if (rspObj["status"] != null && rspObj["status"]!.ToString() == "200" && rspObj["data"] != null && rspObj["data"]!["rsp"] != null && rspObj["data"]!["rsp"]!["err"] != null)
                {
                    // A 200 status still counts as an error when the body carries data.rsp.err;
                    // this applies to every request, not just the main one.
                    hasError = true;
                    if (rspObj["data"]!["rsp"]!["desc"] != null)
                    {
                        AppsCommonLogger.Error("server error:" + rspObj["data"]!["rsp"]!["desc"]!.ToString());
                    }
                    errRsp = rspObj["data"]!["rsp"]!["err"]!["code"] != null ? rspObj["data"]!["rsp"]!["err"]!["code"]!.ToString() : "";
                    AppsCommonLogger.Error("server errorCode:" + errRsp);
                }

                AppsCommonLogger.Debug("Send to DataManager");
                if (hasError == true)
                {
                    AppsCommonLogger.Error("server errorCode : " + errRsp);
                    // A 304 triggers the ready event with null data, so listeners must keep the
                    // content they already have.
                    if (restIDStr == mainRestID && errRsp == "304")
                    {
                        AppsCommonLogger.Error("Server data Not Modified!!  304");
                        EventMediator.Trigger("EVENT_MAIN_DATA_READY", null);
                    }
                    else if (restIDStr == mainRestID && errRsp == "22")
                    {
                        AppsCommonLogger.Debug("Error happened during request..");
                        EventMediator.Trigger("EVENT_RETRY_REQUEST_MAIN_DATA", null);
                    }
                    else
                    {
                        AppsCommonLogger.Debug("Need handle other error case.");

                        // Reached by main errors other than 304 and 22, and by errors on any other
                        // request. Without an Apps tab cache, even a failed non-main request
                        // raises EVENT_NO_MAIN_CONTENT_DATA.
                        if (AppsDeviceInfo.Instance.bAppsTabCacheExist)
                        {
                            AppsCommonLogger.Debug("Already contain Apps Tab cache,  don't need do anything.");
                        }
                        else
                        {
                            AppsCommonLogger.Debug("There is no Apps Tab cache,  show Setting row only.");
                            EventMediator.Trigger("EVENT_NO_MAIN_CONTENT_DATA", null);
                        }
                    }
                }
                else if (restIDStr == mainRestID)
                {
                    // Success branches are checked in order (main, recommended, editor choice,
                    // best apps, recommendation row), and the first id match wins. An id matching
                    // none of them, such as one from a cancelled or superseded request, fires
                    // nothing.
                    AppsCommonLogger.Debug("home data is ready");
                    EventMediator.Trigger("EVENT_MAIN_DATA_READY", rspObj);
                }
                else if (restIDStr == recommendedID)
                {
                    AppsCommonLogger.Debug("recommended data is ready");
                    EventMediator.Trigger("EVENT_RECOMMENDED_DATA_READY", rspObj);
                }
                else if (restIDStr == editorChoiceID)
                {
                    AppsCommonLogger.Debug("editor choice data is ready");
                    EventMediator.Trigger("EVENT_EDITOR_CHOICE_DATA_READY", rspObj);
                }
                else if (restIDStr == bestappsID)
                {
                    AppsCommonLogger.Debug("bestapps data is ready");
                    EventMediator.Trigger("EVENT_BEST_APPS_DATA_READY", rspObj);
                }
                else if (restIDStr == recommendationRowID)
                {
                    AppsCommonLogger.Debug("recommendationRow data is ready");
                    EventMediator.Trigger("EVENT_RECOMMENDATION_ROW_DATA_READY", rspObj);
                }
            }
            catch (Exception ex)
            {
                // Parse failures and missing-key errors are logged and swallowed, so no event is
                // raised for that response.
                AppsCommonLogger.Error("error : " + ex);
            }
        }

        /// <summary>
        /// Returns early when jObj or its "result" is missing, and parses "result" as an integer
        /// using the invariant culture; a non-integer throws and is caught below. After logging, it
        /// only checks whether serverRspRestID still equals mainRestID and returns in either case.
        /// </summary>
        private void NetworkPluginCallback(JsonObject jObj, object userData)
        {
            try
            {
                if (jObj == null || jObj["result"] == null)
                    return;
                
                AppsCommonLogger.Debug("Jobj = " + AppsJsonNode.ToFullString(jObj));
                AppsCommonLogger.Debug("obj = " + userData);
                int result = Int32.Parse(AppsJsonNode.ToFullString(jObj["result"]), CultureInfo.InvariantCulture);
                AppsCommonLogger.Debug("result = " + result);
                AppsCommonLogger.Debug("restId = " + serverRspRestID);
                AppsCommonLogger.Debug("errorCode = " + serverRspErrorCode);

                if (serverRspRestID != mainRestID)
                {
                    AppsCommonLogger.Error("Invalid serverRspRestID, Should be expired!!!");
                    return;
                }
            }
            catch (Exception ex)
            {
                AppsCommonLogger.Error("error : " + ex);
            }
        }
    }
}
