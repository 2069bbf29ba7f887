/*
 * Builds and sends the search service's REST requests and turns their replies into events. Each
 * public Request method assembles a query from device, locale and broadcast parameters through
 * GetCommonParam and GetRequestDataParam, and most record it in StateMachine state. The query then
 * goes to SendRequest, which configures a utility plug-in and sends asynchronously, and the
 * returned rest ID is stored so stale replies can be told apart. Receive callbacks parse the raw
 * reply and trigger the matching event, or hand recommendation rows to
 * RecommendationRowsCollection on the UI scheduler. The single instance loads the broadcast
 * content config once at creation, and lastKeyword and contextID are shared static state.
 */
using System;
using Tizen.TV.Service.Sso;
using Tizen.TV.System;
using Tizen.TV.Service.SourceList;
using Tizen.TV.Service.VoiceInteraction;
using Tizen.TV.DownloadableApplications;
using Tizen.TV.Multimedia.ContentService.DTO;
using Tizen.TV.Multimedia.ContentService;
using Tizen.TV.Multimedia.ContentService.Types;
using Tizen.TV.Broadcast.Hybridcast.Types;
using Tizen.TV.Broadcast.Hybridcast.Live;
using Tizen.TV.Network.TVConnection;
using Tizen.TV.Broadcast.Hybridcast;
using Tizen.TV.Broadcast.TVService;
using Tizen.Bixby;
using Tizen.TV.Service.SAFSdk;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonSearch
{
    public class ServerAPI
    {
        /// <summary>
        /// Created eagerly with the type. The constructor is private, so this is the only instance
        /// and the config lookup in the constructor runs once.
        /// </summary>
        public static ServerAPI Instance = new ServerAPI();
                
        /// <summary>
        /// Holds the keyword of the previous RequestBestMatch call, used to spot a jump of more
        /// than one character between calls.
        /// </summary>
        private static string lastKeyword = "";
        /// <summary>
        /// Set by GetContextId just before each compound search and copied into SearchQueryState
        /// along with the query.
        /// </summary>
        private static string contextID = "";
        private const string UG_RECOMMEND_API = "/terra/service/v3/rec4search";
        private const string PROGRAMS_API = "searchall/service/v7/programs";
        private const string SENTENCES_API = "searchall/service/v7/sentences";
        private const string AUTO_KEYWORDS_API = "searchall/service/v7/keywords";
        /// <summary>
        /// Field initializers run before the constructor body, so this is ready when
        /// GetRemoteContentConfig runs. When it is null, no config is loaded and the device,
        /// headend and lineup parameters stay empty.
        /// </summary>
        ILive pLiveAPI = HybridcastAPIFactory.GetLiveAPI();
        /// <summary>
        /// Stays null until GetLiveContentConfig succeeds. The three getters below fall back to an
        /// empty string while it is null.
        /// </summary>
        LiveMSOConfigAttribute remoteContentConfig = null;

        /// <summary>
        /// Holds at most one prepared plug-in. SendRequest clears it after each send, so every
        /// request configures a fresh instance.
        /// </summary>
        IUtilityPlugInBase restPlugin = null;
        ServerAPI()
        {
            // when the ServerAPI is created, get the remote content config in advance
            GetRemoteContentConfig();
        }

        /// <summary>
        /// Creates the plug-in ahead of the first search so the next SendRequest can skip creation.
        /// Does nothing if one is already waiting.
        /// </summary>
        public void PreloadRestPlugin()
        {
            SearchLogger.Log();
            if (restPlugin == null)
            {
                restPlugin = UtilityPlugInFactory.Instance.CreateUtilityPlugIn(
                    CommonDefine.RestPlugin.Package,
                    CommonDefine.RestPlugin.AppId,
                    CommonDefine.RestPlugin.DllPath,
                    CommonDefine.RestPlugin.DllName,
                    CommonDefine.RestPlugin.ClassName);
            }
        }

        private void GetRemoteContentConfig()
        {
            SearchLogger.Log("begin");
            // Returns at once when a config is already held, so a repeat call never queries again.
            if (remoteContentConfig != null || pLiveAPI == null)
            {
                return;
            }
            // The config is requested for the HbbTV content activity. On failure only a log line
            // is written, and the parameters built from it stay empty strings.
            if (pLiveAPI.GetLiveContentConfig(LiveContentActivity.CONTENT_ACTIVITY_HBBTV, out remoteContentConfig) == true)
            {
                SearchLogger.Log("DeviceType : " + remoteContentConfig.DeviceType);
                SearchLogger.Log("Headend : " + remoteContentConfig.Headend);
                SearchLogger.Log("AdditionalInfoWithJsonFormat : " + remoteContentConfig.AdditionalInfoWithJsonFormat);

                return;
            }
            SearchLogger.Log("GetLiveContentConfig failed !");
        }

        private string GetDeviceType()
        {
            string value = "";
            // An empty string is returned rather than null, so the query still carries the
            // parameter name with no value.
            if(remoteContentConfig == null || String.IsNullOrEmpty(remoteContentConfig.DeviceType))
            {
                SearchLogger.Log("remoteContentConfig error");
                return value;
            }

            value = remoteContentConfig.DeviceType;
            SearchLogger.Log("value: " + value);
            return value;
        }

        private string GetHeadend()
        {
            string value = "";
            if (remoteContentConfig == null || String.IsNullOrEmpty(remoteContentConfig.Headend))
            {
                SearchLogger.Log("remoteContentConfig error");
                return value;
            }
            value = remoteContentConfig.Headend;
            SearchLogger.Log("value: " + value);
            return value;
        }

        private string GetLineup()
        {
            string value = "";
            SafeJsonElement parseData;
            if (remoteContentConfig == null || String.IsNullOrEmpty(remoteContentConfig.AdditionalInfoWithJsonFormat))
            {
                SearchLogger.Log("remoteContentConfig error");
                return value;
            }
            // AdditionalInfoWithJsonFormat is a JSON document. The lineup id is read from it and
            // left empty when that key is absent.
            parseData = SafeJsonElement.Parse(remoteContentConfig.AdditionalInfoWithJsonFormat);

            if (parseData[CommonDefine.JsonKeys.HbbHBBTv.StrLineUpId] != null)
            {
                value = (string)parseData[CommonDefine.JsonKeys.HbbHBBTv.StrLineUpId];
            }
            SearchLogger.Log("value: " + value);
            return value;
        }
        /// <summary>
        /// Returns the rest ID the plug-in reports for the asynchronous send, or an empty string
        /// when the plug-in could not be created or any step threw. The reply arrives later through
        /// callback, not through the return value.
        /// </summary>
        private string SendRequest(string url, string type, UIPlugInEventHandler callback = null, string body = "")
        {
            try
            {
                SearchLogger.Log("SendRequest url= " + url);
                if (restPlugin == null)
                {
                    restPlugin = UtilityPlugInFactory.Instance.CreateUtilityPlugIn(
                        CommonDefine.RestPlugin.Package,
                        CommonDefine.RestPlugin.AppId,
                        CommonDefine.RestPlugin.DllPath,
                        CommonDefine.RestPlugin.DllName,
                        CommonDefine.RestPlugin.ClassName);
                }

                // Setup runs in a fixed order before the send call: Init, then timeout and retry
                // count, then the body only when one is given, then the three headers.
                if (restPlugin != null)
                {
                    restPlugin.CallAPI("Init", null);
                    restPlugin.CallAPI("SetTimeout", CommonDefine.Server.TIMEOUT, CommonDefine.Server.REPEATCOUNT);
                    if (!String.IsNullOrEmpty(body))
                    {
                        restPlugin.CallAPI("SetBody", body);
                    }


                    restPlugin.CallAPI("SetHeader", "Content-Type", CommonDefine.Server.CONTENTTYPE);
                    restPlugin.CallAPI("SetHeader", "Country", SystemSettingsWrapper.Instance.GetCountrycode());
                    restPlugin.CallAPI("SetHeader", "X-VD-Caller", CommonFunction.GetCallerID());

                    SearchLogger.Log("SendRequestAsync start");
                    FunctionProvider.Instance.PerformanceCheck("SEARCH_SERVER_REQUEST");

                    object id = restPlugin.CallAPI("SendRequestAsyncWithoutResponseLogAndResponseParsing", url, type, callback);
                    // Dropping the reference after the send means the next request creates and
                    // initialises its own plug-in instead of reusing this one.
                    restPlugin = null;
                    // A null id from the plug-in yields a null rest ID, which callers store as it
                    // is.
                    string restID = id?.ToString();
                    SearchLogger.Log("SendRequestAsync end restID = " + restID);
                    return restID;
                }
            }
            catch (Exception e)
            {
                SearchLogger.E("SendRequest Critical Error Occurred = " + e.Message);
                SearchLogger.E("Can't get callback anymore.");
            }

            return "";
        }

        /// <summary>
        /// Builds the query part shared by every request: country, language, the three broadcast
        /// config values, dialog id, domain, firmware, two UTC-formatted times, model id, the
        /// keyword, the target group tag, and the vendor code unless it equals one excluded value.
        /// Only the keyword is URL-encoded.
        /// </summary>
        private string GetCommonParam(string keyword = "", string domain = CommonDefine.Param.Domain.All)
        {
            SearchLogger.Log("GetCommonParam in");
            string param = "";
            param += CommonDefine.Param.Parameter.Country + SystemSettingsWrapper.Instance.GetCountrycode();
            param += "&" + CommonDefine.Param.Parameter.Lang + SystemSettingsWrapper.Instance.GetLanguage();
            param += "&" + CommonDefine.Param.Parameter.Device + GetDeviceType();
            param += "&" + CommonDefine.Param.Parameter.Headend + GetHeadend();
            param += "&" + CommonDefine.Param.Parameter.Lineupid + GetLineup();
            // Non-monitor products send their PS ID as the dialog id, while monitors send the
            // fixed pair dialog_id=1.
            if (TVStatusGetter.Instance.GetProductType() != TVStatusGetter.DEVICE_TYPE_MONITOR)
            {
                param += "&" + CommonDefine.Param.Parameter.DialogId + SystemSettingsWrapper.Instance.GetPsId();
            }
            else
            {
                param += "&" + "dialog_id" + "=" + "1";
            }
            if (domain == CommonDefine.Param.Domain.App)
            {
                domain = CommonDefine.Param.Domain.App;
            }
            param += "&" + CommonDefine.Param.Parameter.Domain + domain;
            param += "&" + CommonDefine.Param.Parameter.Firmcode + SystemSettingsWrapper.Instance.GetInfoLinkVersion();
            // Localtime and Timestamp both come from UtcNow, formatted with different patterns.
            param += "&" + CommonDefine.Param.Parameter.Localtime + DateTime.UtcNow.ToString(CommonDefine.Format.TimeLocal);
            param += "&" + CommonDefine.Param.Parameter.Modelid + SystemSettingsWrapper.Instance.GetModelID();
            param += "&" + CommonDefine.Param.Parameter.Sentence + global::System.Web.HttpUtility.UrlEncode(keyword);
            param += "&" + CommonDefine.Param.Parameter.Targetgrouptag + VconfWrapper.GetTargetgrouptagSearch();
            param += "&" + CommonDefine.Param.Parameter.Timestamp + DateTime.UtcNow.ToString(CommonDefine.Format.TimeStamp);
            if (TVStatusGetter.Instance.GetVendorCode() != "Quavilor")
            {
                param += "&" + CommonDefine.Param.Parameter.Vendorcode + TVStatusGetter.Instance.GetVendorCode();
            }
            SearchLogger.Log("param : " + param);
            return param;
        }

        /// <summary>
        /// Extends the common parameters with caller, input method, model group and time zone
        /// offset. The programs and keywords requests use this fuller set.
        /// </summary>
        private string GetRequestDataParam(string keyword = "", string domain = CommonDefine.Param.Domain.All, string method = CommonDefine.Param.Method.Text)
        {
            SearchLogger.Log("GetRequestDataParam in");
            string param = GetCommonParam(keyword, domain);
            param += "&" + CommonDefine.Param.Parameter.Caller + CommonFunction.GetCallerID();
            param += "&" + CommonDefine.Param.Parameter.Method + method;
            
            // Monitors are tagged with the BD model group and an empty freesia version. Other
            // products are tagged with TV and their actual version.
            if (TVStatusGetter.Instance.GetProductType() != TVStatusGetter.DEVICE_TYPE_MONITOR)
            {
                param += "&" + CommonDefine.Param.Parameter.Modelgroup + CommonDefine.Param.Parameter.TV;
                param += "&" + CommonDefine.Param.Parameter.Freesiaver + TVStatusGetter.Instance.GetFreesiaVersion();
            }
            else
            {
                param += "&" + CommonDefine.Param.Parameter.Modelgroup + CommonDefine.Param.Parameter.BD;
                param += "&" + CommonDefine.Param.Parameter.Freesiaver + "";
            }

            SearchLogger.Log("DateTimeOffset.Now.Offset:" + TimeMgr.GetTimeOffset());
            param += "&" + CommonDefine.Param.Parameter.Vctimezone + TimeMgr.GetTimeOffset();

            SearchLogger.Log("param:" + param);
            return param;

        } 

        /// <summary>
        /// bodyData selects the transport. Empty means a text search sent by GET, and non-empty
        /// means a voice search whose body goes out by POST.
        /// </summary>
        public void RequestCompoundSearch(string keyword, string bodyData, string caller = "", string conversationID = "", string domain = CommonDefine.Param.Domain.All)
        {
            SearchLogger.Log();
            if (caller == "")
            {
                caller = CommonFunction.GetCallerID();
            }
            string method = CommonDefine.Param.Method.Text;
            if (!String.IsNullOrEmpty(bodyData))
            {
                method = CommonDefine.Param.Method.Voice;
            }
            // Refreshes the static contextID from the app currently on screen, so it must run
            // before the query below reads it.
            GetContextId();

            string query = PROGRAMS_API + "?" + GetRequestDataParam(keyword, domain, method);
            query += "&"+ CommonDefine.Param.Parameter.ConversationId + conversationID;
            query += "&" + CommonDefine.Param.Parameter.DialogSeq + CommonDefine.Param.Parameter.DialogSeqDefaultValue;
            query += "&" + CommonDefine.Param.Parameter.ContextId + contextID;
            // The query, body and context are stored before sending. State therefore reflects this
            // request even if the send fails and returns an empty rest ID.
            StateMachine.SearchQueryState.currentBody = bodyData;
            StateMachine.SearchQueryState.contextID = contextID;
            StateMachine.SearchQueryState.currentQuery = query;
            StateMachine.SearchQueryState.currentBody = bodyData;

            string restID = "";
            if (string.IsNullOrEmpty(bodyData))
            {
                SearchLogger.Log("no bodyData, use GET API");
                restID = SendRequest(query, CommonDefine.Server.GET, new UIPlugInEventHandler(BestMatchRestReceive), "");
            }
            else
            {
                SearchLogger.Log("use POST API with bodyData");
                restID = SendRequest(query, CommonDefine.Server.POST, new UIPlugInEventHandler(BestMatchRestReceive), bodyData);
            }

            // The rest ID goes into the best-match slot, separate from the auto-keyword slot, so
            // the two kinds of request in flight keep separate IDs.
            StateMachine.SearchResultViewState.currentBestMatchParsingRestID = restID;
        }

        /// <summary>
        /// The domain follows the caller: the store app asks for apps only, the ambient app for
        /// ambient, and any other caller for all.
        /// </summary>
        public void RequestAutoKeywords(string keyword, string method = CommonDefine.Param.Method.Text)
        {
            string domin = CommonDefine.Param.Domain.All;
            if (CommonFunction.GetCallerID() == CommonFunction.GetStoreAppName())
            {
                domin = CommonDefine.Param.Domain.App;
            }
            else if (CommonFunction.GetCallerID() == CommonDefine.Caller.AmbientApp)
            {
                domin = "ambient";
            }
            string query = AUTO_KEYWORDS_API + "?" + GetRequestDataParam(keyword, domin, method);

            string restID = SendRequest(query, CommonDefine.Server.GET, new UIPlugInEventHandler(AutoKeywordRestReceive),"");
            // AutoKeywordCollection.Parse compares each reply's id with this value, so only the
            // reply to the latest request is shown.
            StateMachine.SearchResultViewState.currentParsingRestID = restID;

        }

        public void RequestBestMatch(string keyword, string method = CommonDefine.Param.Method.Text)
        {
            // Example: last keyword "ne", new keyword "news" gives 4 − 2 = 2 > 1, so the search is
            // flagged as auto keyword. Going from "new" to "news" is a difference of 1 and leaves
            // the flag as it was, and this method never clears it.
            if( !String.IsNullOrEmpty(keyword) && !String.IsNullOrEmpty(lastKeyword) && (keyword.Length - lastKeyword.Length > 1 ) )
            {
                //it means that user speak longer than keyword typed manually;
                StateMachine.SearchQueryState.isAutoKeyword = true;
            }
            // Saved before the vconf check, so even a request that ends early becomes the baseline
            // for the next comparison.
            lastKeyword = keyword;
            // With no search URL in vconf, the no-results event is raised at once instead of
            // sending a request.
            if (String.IsNullOrEmpty(VconfWrapper.Instance.GetStringVconf(VconfWrapper.StringKeys.GPMURL_SEARCH)))
            {
                SearchLogger.Log("Emulator not support this.");
                EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_FULLSEARCH_NO_RESULTS, null);
                return;
            }
            // Uses the default all domain, and unlike the compound search adds no conversation or
            // context id.
            string query = PROGRAMS_API + "?" + GetRequestDataParam(keyword, method: method);
            query += "&" + CommonDefine.Param.Parameter.DialogSeq + CommonDefine.Param.Parameter.DialogSeqDefaultValue;
            StateMachine.SearchQueryState.currentQuery = query;
            StateMachine.SearchResultViewState.currentBestMatchParsingRestID = SendRequest(query, CommonDefine.Server.GET, new UIPlugInEventHandler(BestMatchRestReceive), "");
        }

        /// <summary>
        /// Sent by POST with no callback, so no reply is handled and the rest ID is discarded. The
        /// query carries an empty keyword plus the position.
        /// </summary>
        public void RequestSentences(string keyword, int position, string strBody)
        {
            string url = SENTENCES_API + "?" + GetCommonParam("", CommonDefine.Param.Domain.All) + "&position=" + position.ToString();
            SendRequest(url, CommonDefine.Server.POST, null, strBody);
        }

        public void RequestIndividualData(string keyword)
        {
            if (String.IsNullOrEmpty(VconfWrapper.Instance.GetStringVconf(VconfWrapper.StringKeys.GPMURL_SEARCH)))
            {
                SearchLogger.Log("Emulator not support this.");
                EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_FULLSEARCH_NO_RESULTS, null);
                return;
            }
            // Defaults to the app domain and switches to ambient for the ambient caller.
            string domain = CommonDefine.Param.Domain.App;
            if (CommonFunction.GetCallerID() == CommonDefine.Caller.AmbientApp)
            {
                domain = "ambient";
            }
            string query = PROGRAMS_API + "?" + GetRequestDataParam(keyword, domain);
            StateMachine.SearchQueryState.currentQuery = query;
            StateMachine.SearchResultViewState.currentBestMatchParsingRestID = SendRequest(query, CommonDefine.Server.GET, new UIPlugInEventHandler(BestMatchRestReceive));
        }

        /// <summary>
        /// Runs when a programs reply arrives. The raw text is logged and parsed, then forwarded as
        /// parsed JSON on the best-match event.
        /// </summary>
        private void BestMatchRestReceive(object sender, object obj)
        {
            SearchLogger.Log("commonsearch version :" + FunctionProvider.Instance.GetCommonSearchVer());
            FunctionProvider.Instance.PerformanceCheck("SEARCH_SERVER_RESPONSE");
            string restValue = obj?.ToString();
            FunctionProvider.Instance.PrintFullLog(restValue);
            SafeJsonElement resJson = SafeJsonElement.Parse(restValue);
            SearchLogger.Log("restValue uri : " + resJson.GetValue("requrl").ToString());
            SearchLogger.Log("restValue status : " + resJson.GetValue("status").ToString());
            EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_BEST_MATCH_RESPONSE, resJson);
        }

        /// <summary>
        /// Asks the recommendation (Terra) server for the landing page's rows. Its reply is parsed by the REST
        /// plug-in, since the rows are read from the reply's "data" object.
        /// </summary>
        public void RequestTerraRecommendadData()
        {
            try
            {
                // Uses its own local plug-in rather than restPlugin, sends no body or caller
                // header, and does not record the reply's rest ID.
                IUtilityPlugInBase plugin = UtilityPlugInFactory.Instance.CreateUtilityPlugIn(
                    CommonDefine.RestPlugin.Package,
                    CommonDefine.RestPlugin.AppId,
                    CommonDefine.RestPlugin.DllPath,
                    CommonDefine.RestPlugin.DllName,
                    CommonDefine.RestPlugin.ClassName);
                if (plugin == null)
                {
                    return;
                }
                plugin.CallAPI("Init", null);
                plugin.CallAPI("SetTimeout", CommonDefine.Server.TIMEOUT, CommonDefine.Server.REPEATCOUNT);
                plugin.CallAPI("SetHeader", "Content-Type", CommonDefine.Server.CONTENTTYPE);
                plugin.CallAPI("SetHeader", "Country", SystemSettingsWrapper.Instance.GetCountrycode());
                // Uses the common parameters with the default empty keyword and all domain.
                plugin.CallAPI("SendRequestAsyncWithoutResponseLog", UG_RECOMMEND_API + "?" + GetCommonParam(), CommonDefine.Server.GET, new UIPlugInEventHandler(MostSearchRecommendadRestReceive));
            }
            catch (Exception e)
            {
                SearchLogger.E("RequestTerraRecommendadData: " + e.Message);
            }
        }

        private void MostSearchRecommendadRestReceive(object sender, object obj)
        {
            SearchLogger.Log("commonsearch version :" + FunctionProvider.Instance.GetCommonSearchVer());
            FunctionProvider.Instance.PerformanceCheck("SEARCH_SERVER_RESPONSE");

            string restValue = obj?.ToString();
            FunctionProvider.Instance.PrintFullLog(restValue);

            SafeJsonElement resJson = SafeJsonElement.Parse(restValue);
            SearchLogger.Log("restValue uri : " + resJson.GetValue("requrl").ToString());
            SearchLogger.Log("restValue status : " + resJson.GetValue("status").ToString());

            try
            {
                // The first task only logs. The continuation does the work, and it is scheduled on
                // the UI task scheduler so the rows collection is parsed there.
                global::System.Threading.Tasks.Task.Factory.StartNew(() =>
                {
                    SearchLogger.Log("Starting to parse data...");
                }).ContinueWith(t =>
                {
                    SearchLogger.Log(resJson.ToString());
                    RecommendationRowsCollection.Instance.Parse(resJson);
                }, UITaskSchedulerService.Instance.GetUITaskScheduler());
            }
            catch (Exception e)
            {
                SearchLogger.Log("e.message = " + e.Message);
            }
        }

        /// <summary>
        /// Handles the reply the same way as BestMatchRestReceive, but sends the parsed JSON on the
        /// auto-keywords event that AutoKeywordCollection listens on.
        /// </summary>
        private void AutoKeywordRestReceive(object sender, object obj)
        {
            SearchLogger.Log("commonsearch version :" + FunctionProvider.Instance.GetCommonSearchVer());
            FunctionProvider.Instance.PerformanceCheck("SEARCH_SERVER_RESPONSE");
            string restValue = obj?.ToString();
            FunctionProvider.Instance.PrintFullLog(restValue);
            SafeJsonElement resJson = SafeJsonElement.Parse(restValue);
            SearchLogger.Log("restValue uri : " + resJson.GetValue("requrl").ToString());
            SearchLogger.Log("restValue status : " + resJson.GetValue("status").ToString());

            EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_AUTO_KEYWORDS_RESPONSE, resJson);
        }

        /// <summary>
        /// Maps the full-screen app id to the context sent with compound searches. Example: home
        /// with the game category gives the game hub caller, and the TV viewer with TV Plus on
        /// screen gives the Vc caller. Any app id not listed is sent unchanged.
        /// </summary>
        private void GetContextId()
        {
            string currentAppId = VconfWrapper.Instance.GetStringVconf(VconfWrapper.StringKeys.CURRENT_FULLSCREEN_APPID);
            SearchLogger.Log("----- current_fullscreen_appid : " + currentAppId);
            switch (currentAppId)
            {
                case CommonDefine.CurrentAppId.Home:
                String homecategory = VconfWrapper.GetHomeCategory();

                // The home category refines the context. Media clears it, game and art map to
                // their callers, and other categories fall back to the home app id.
                if (homecategory == "d/media.category")
                {
                    contextID = "";
                }
                else if (homecategory == "d/game.category")
                {
                    contextID = CommonDefine.Caller.GameHub;
                }
                else if (homecategory == "d/art.category")
                {
                    contextID = IsArtOrAmbientOrEmpty();
                }
                else
                {
                    SearchLogger.Log("-----homecategory ============ " + homecategory);
                    contextID = currentAppId;
                }
                break;
                case CommonDefine.CurrentAppId.GameHub:
                contextID = CommonDefine.Caller.GameHub;
                break;
                case CommonDefine.CurrentAppId.Art:
                contextID = IsArtOrAmbientOrEmpty();
                break;
                case CommonDefine.CurrentAppId.TvView:
                if (Tuning.Instance.IsTvPlusOnScreen() == true)
                {
                    contextID = CommonDefine.Caller.Vc;
                }
                else
                {
                    contextID = currentAppId;
                }
                break;
                case CommonDefine.CurrentAppId.Store:
                contextID = CommonDefine.Param.Domain.StoreApp;
                break;
                case CommonDefine.CurrentAppId.ContentsBrowserDetail:
                contextID = "";
                break;
                default:
                contextID = currentAppId;
                break;
            }

            SearchLogger.Log("-----contextID : " + contextID);
        }

        /// <summary>
        /// Frame TVs without ambient support give Art, and other TVs with ambient support give
        /// Ambient. A frame TV with ambient support, or a TV with neither, gives an empty context.
        /// </summary>
        private String IsArtOrAmbientOrEmpty()
        {
            if (TVStatusGetter.Instance.IsFrameTVSupport())
            {
                if (!TVStatusGetter.Instance.IsAmbientScreenSupport())
                {
                    return CommonDefine.Caller.Art;
                }
            }
            else
            {
                if (TVStatusGetter.Instance.IsAmbientScreenSupport())
                {
                    return CommonDefine.Caller.Ambient;
                }
            }

            return "";
        }

    }
}
