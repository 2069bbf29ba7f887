/*
 * Connects the search application to voice-assistant action requests from Tizen.Bixby. A shared
 * instance registers one handler per named action. Each handler reads string parameters from the
 * request, then launches an app, tunes a channel or opens the search UI, and completes the request
 * with a JSON reply. Init must run before any action arrives, because it wires the handlers and
 * stores the ViewManager that the UI paths draw with; Deinitialize unhooks them and disposes the
 * service object. TV status and tunable-channel data are cached in a dictionary that is built
 * lazily on the first TV-info request and rebuilt whenever the TV-info update event fires. Most
 * handlers first set static StateMachine flags marking the entry as voice-launched, and a stored
 * "TunableCheck" setting decides whether TV-info replies carry an is_dummy marker.
 */
using System;
using Tizen.Bixby;
using static Tizen.TV.Service.CommonSearch.Interop;
using Tizen.NUI;
using static Tizen.Tracer;
using Tizen.TV.Service.Flux.SAF;
using System.Collections.Generic;
using global::System.Globalization;

using Tizen.TV.FLUX.Component;
using LitJson;


namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// Instance is created when the type is first used, so the constructor's event subscription and
    /// service lookup happen at that point.
    /// </summary>
    internal class BixbyMgr
    {
        /// <summary>
        /// Assigned only in Init; GetSearchResults, GetPOSTSearchResults and SBixbyLaunchSearch
        /// dereference it, so those paths depend on Init having succeeded.
        /// </summary>
        private ViewManager viewManager;
        /// <summary>
        /// Stays null when the constructor's lookup throws; Init, Deinitialize, SBixbySearch and
        /// SBixbyResponse each test it for null before use.
        /// </summary>
        private Tizen.Bixby.Bixby sBixby;
        public static readonly BixbyMgr Instance = new BixbyMgr();
        /// <summary>
        /// Holds the "action" parameter of the most recent SBixbySearch call; it is an empty string
        /// until the first search request arrives.
        /// </summary>
        public static String bixbyAction = "";

        /// <summary>
        /// Cache used by GetTVInfoData, keyed "tv_status" and "channel_array", plus "is_dummy" when
        /// CheckIsDummy adds it; UpdateTVInfoData empties it.
        /// </summary>
        private IDictionary<string, object> TVInfoData = new Dictionary<string, object>();

        public BixbyMgr()
        {
            // The event subscription comes before the service lookup, so it stays in place even if
            // the lookup throws. Any exception is only logged, leaving sBixby null.
            try
            {
                SearchLogger.Log("");
                EventMediator.On(CommonDefine.Event.COMMONSEARCH_UPDATE_TVINFO, new _EventHandler(UpdateTVInfoData));

                sBixby = Tizen.Bixby.Bixby.Instance;
            }
            catch (Exception e)
            {
                SearchLogger.Log("Exception : " + e);
            }
        }

        /// <summary>
        /// Stores the view manager and attaches the state handler plus seven action handlers, keyed
        /// by action name. If sBixby is null it returns early, so nothing is attached and
        /// viewManager stays unset.
        /// </summary>
        public void Init(ViewManager viewManager)
        {
            if (sBixby == null)
            {
                SearchLogger.Log("Bixby cannot be initialized.");
                return;
            }

            this.viewManager = viewManager;
            // State queries are answered by SBixbyStateRequest, which replies "SUCCESS" whatever
            // the app state is.
            sBixby.ApplicationStateRequestedEventHandler = SBixbyStateRequest;
            sBixby.ActionExecutionRequestedEventHandler["TVSearchAll.CPSearchDeeplink"] = SBixbyCPSearchDeeplink;
            sBixby.ActionExecutionRequestedEventHandler["TVSearchAll.Deeplink"] = SBixbyDeeplink;
            sBixby.ActionExecutionRequestedEventHandler["TVSearchAll.Launch"] = SBixbyLaunch;
            sBixby.ActionExecutionRequestedEventHandler["TVSearchAll.Tune"] = SBixbyTune;
            sBixby.ActionExecutionRequestedEventHandler["TVSearchAll.Search"] = SBixbySearch;
            sBixby.ActionExecutionRequestedEventHandler["tvLauncher.Open"] = SBixbyLaunchSearch;
            sBixby.ActionExecutionRequestedEventHandler["tvLauncher.Close"] = SBixbyCloseSearch;
        }

        /// <summary>
        /// Mirror of Init: clears the state handler and the same seven action keys to null, and
        /// only then disposes the service object. With a null sBixby it only logs.
        /// </summary>
        public void Deinitialize()
        {
            if (sBixby == null)
            {
                SearchLogger.Log("Bixby cannot be deinitialized.");
                return;
            }

            sBixby.ApplicationStateRequestedEventHandler = null;
            sBixby.ActionExecutionRequestedEventHandler["TVSearchAll.CPSearchDeeplink"] = null;
            sBixby.ActionExecutionRequestedEventHandler["TVSearchAll.Deeplink"] = null;
            sBixby.ActionExecutionRequestedEventHandler["TVSearchAll.Launch"] = null;
            sBixby.ActionExecutionRequestedEventHandler["TVSearchAll.Tune"] = null;
            sBixby.ActionExecutionRequestedEventHandler["TVSearchAll.Search"] = null;
            sBixby.ActionExecutionRequestedEventHandler["tvLauncher.Open"] = null;
            sBixby.ActionExecutionRequestedEventHandler["tvLauncher.Close"] = null;

            sBixby.Dispose();
        }
        /// <summary>
        /// Handler for COMMONSEARCH_UPDATE_TVINFO; its argument is ignored. Clearing the cache
        /// removes both keys, so the following GetTVInfoData call rebuilds tv_status and
        /// channel_array from scratch and throws away the JSON string it returns.
        /// </summary>
        public void UpdateTVInfoData(Object o)
        {
            SearchLogger.Log("env changed");
            TVInfoData.Clear();
            // Resets the tunable-list flag on Tuning before the rebuild reaches MakeTVChannelData,
            // which reads Tuning's channel list.
            Tuning.Instance.isTunableListChecked = false;

            GetTVInfoData();
        }
        /// <summary>
        /// Returns a request parameter as a string. The result is "" when Parameters is null, when
        /// the key is absent, or when reading it throws, so callers test against "" rather than
        /// null.
        /// </summary>
        private string GetParamtersItem(ActionRequestEventArgs e, string key)
        {
            string ret = "";
            try
            {
                if (e.Parameters != null)
                {
                    if (e.Parameters.Contains(key))
                    {
                        ret = e.Parameters.GetItem<string>(key);
                    }
                    else
                    {
                        SearchLogger.Log("no key : " + key);
                    }
                }
            }
            catch (Exception ex)
            {
                SearchLogger.Log("Catch Exception : " + ex);
            }
            return ret;
        }

        // TVSearchAll.CPSearchDeeplink
        private void SBixbyCPSearchDeeplink(object sender, ActionRequestEventArgs e)
        {
            // Handler for "TVSearchAll.CPSearchDeeplink". It branches on the "type" parameter; any
            // other type does nothing. SBixbyResponse runs after the try/catch, so the caller gets
            // a SUCCESS reply even when a branch threw.
            SearchLogger.Log("start");
            // Set before the try, so the voice-launch flag stays set even if parameter handling
            // fails.
            StateMachine.EnterPointState.launchFromBixby = true;
            try
            {
                // Emits the same trace marker to the clock log and the tracer before any parameter
                // is read.
                const string strTraceMsgCallbackRequest = "[SEARCHALL:BIXBY_CALLBACK_CP_SEARCH_DEEPLINK]";
                HWClockLog.prctl(666, strTraceMsgCallbackRequest, strTraceMsgCallbackRequest.Length);
                Tracer.TraceValue(TRACE_CODE.COMMON_TV_CANNOT_RUN, strTraceMsgCallbackRequest);

                string type = GetParamtersItem(e, "type");
                SearchLogger.Log("_____type : " + type);

                if (type == "youtube")
                {
                    string utterance = GetParamtersItem(e, "utterance");
                    string param = GetParamtersItem(e, "param");
                    string intent = GetParamtersItem(e, "intent");
                    SearchLogger.Log("utterance : " + utterance);
                    SearchLogger.Log("param : " + param);
                    SearchLogger.Log("intent : " + intent);
                    // Only non-empty values are unescaped; an absent parameter is passed on as "".
                    if (utterance != "")
                        utterance = Uri.UnescapeDataString(utterance);


                    if (param != "")
                        param = Uri.UnescapeDataString(param);
                    RunDetail.Instance.LaunchSearchPageDeeplinkForYoutube(utterance, param, intent);
                }
                else if (type == "webapp")
                {
                    string param = GetParamtersItem(e, "param");
                    string appId = GetParamtersItem(e, "appid");
                    string caller = GetParamtersItem(e, "caller");
                    // Here param is unescaped without an emptiness check. An absent param gives
                    // "", and a value such as "a%20b" becomes "a b".
                    RunDetail.Instance.LaunchSearchPageDeeplinkForWebApp(Uri.UnescapeDataString(param), appId, caller);
                }
            }
            catch (Exception ex)
            {
                SearchLogger.Log("Catch Exception : " + ex);
            }
            SBixbyResponse(e);
            SearchLogger.Log("end");
        }


        //BixbyCallback
        private void SBixbyDeeplink(object sender, ActionRequestEventArgs e)
        {
            // Handler for "TVSearchAll.Deeplink". It launches appid with the decoded content id
            // and, except for the "youtube" type, a mapped program type. As in the other handlers,
            // the reply is SUCCESS even after an exception.
            SearchLogger.Log("start");
            StateMachine.EnterPointState.launchFromBixby = true;
            try
            {
                FunctionProvider.Instance.PerformanceCheck("BIXBY_CALLBACK_LAUNCH");

                string type = GetParamtersItem(e, "type");
                string appid = GetParamtersItem(e, "appid");
                string contentId = GetParamtersItem(e, "contentid");
                string umdPorgramType = GetParamtersItem(e, "umdProgramType");
                if (umdPorgramType != null || umdPorgramType != "")
                {
                    // Maps "movie" to "umd_movie" and "show" to "umd_show"; any other value,
                    // including "" for an absent parameter, passes through unchanged.
                    if (umdPorgramType == "movie")
                    {
                        umdPorgramType = "umd_movie";
                    }
                    else if (umdPorgramType == "show")
                    {
                        umdPorgramType = "umd_show";
                    }

                }

                SearchLogger.Log("_____type : " + type);
                SearchLogger.Log("_____appid : " + appid);
                SearchLogger.Log("_____contentid : " + contentId);
                SearchLogger.Log("_____umdPorgramType : " + umdPorgramType);

                // 표준 RFC3986(UTF-8)방식으로 디코딩
                String deCodeContentId = Uri.UnescapeDataString(contentId);
                SearchLogger.Log("_____decodecontentid : " + deCodeContentId);

                if (type == "youtube")
                {
                    // The "youtube" type launches with an empty program type, so umdPorgramType is
                    // ignored for it.
                    RunDetail.Instance.LaunchAppWithPayLoad(appid, deCodeContentId, "");
                }
                else
                {
                    RunDetail.Instance.LaunchAppWithPayLoad(appid, deCodeContentId, umdPorgramType);
                }
            }
            catch (Exception ex)
            {
                SearchLogger.Log("Catch Exception : " + ex);
            }
            SBixbyResponse(e);
            SearchLogger.Log("end");
        }

        // TVSearchAll.Launch
        private void SBixbyLaunch(object sender, ActionRequestEventArgs e)
        {
            // Handler for "TVSearchAll.Launch". Besides the voice-launch flag it requests the
            // search result view, then launches appid; "type" is only logged.
            SearchLogger.Log("start");
            StateMachine.EnterPointState.launchFromBixby = true;
            StateMachine.BixbyActionType.isNeedShowSearchResultView = true;
            try
            {
                FunctionProvider.Instance.PerformanceCheck("BIXBY_CALLBACK_DEEPLINK");
                string type = GetParamtersItem(e, "type");
                string appid = GetParamtersItem(e, "appid");
                SearchLogger.Log("_____type : " + type);
                SearchLogger.Log("_____appid : " + appid);
                RunDetail.Instance.LaunchApp(appid);
            }
            catch (Exception ex)
            {
                SearchLogger.Log("Catch Exception : " + ex);
            }
            SBixbyResponse(e);
            SearchLogger.Log("end");
        }

        // TVSearchAll.Tune
        private void SBixbyTune(object sender, ActionRequestEventArgs e)
        {
            // Handler for "TVSearchAll.Tune". For each known type it builds a JSON description,
            // asks Tuning.CheckTunable, and tunes only when that returns true. An unknown type or
            // a failed check tunes nothing, yet the reply is still SUCCESS.
            SearchLogger.Log("start");
            StateMachine.EnterPointState.launchFromBixby = true;
            try
            {
                FunctionProvider.Instance.PerformanceCheck("BIXBY_CALLBACK_TUNE");
                string type = GetParamtersItem(e, "type");
                SearchLogger.Log("_____type : " + type);
                string channelnumber = GetParamtersItem(e, "channelnumber");
                SearchLogger.Log("_____channelnumber : " + channelnumber);

                if (type == "umd_channel")
                {
                    // For channelnumber "7" this yields
                    // {"type":"umd_channel","umd_channel":{"channel_number":"7"}}, and the same
                    // object is later passed to TuneUMDChannel.
                    SafeJsonElement jo = new Dictionary<string, object>
                    {
                        { "type", type },
                        { "umd_channel", new Dictionary<string, object>{
                            { "channel_number", channelnumber},
                        }}
                    }.ToSafeJsonElement();
                    SearchLogger.Log(jo.ToPrettyJsonString());

                    if (!Tuning.Instance.CheckTunable(jo))
                    {
                        SearchLogger.Log("_____[" + type + "] not tunable ! error !!! return !!!!");
                    }
                    else
                    {
                        Tuning.Instance.TuneUMDChannel(jo);
                    }
                }
                else if (type == "vc")
                {
                    // The check object nests the number under "vc_channel"/"number", but tuning
                    // itself uses only the raw channelnumber string.
                    SafeJsonElement jo = new Dictionary<string, object>
                    {
                        { "type", type },
                        { "vc_channel", new Dictionary<string, object>{
                            { "number", channelnumber}
                        }}
                    }.ToSafeJsonElement();
                    SearchLogger.Log(jo.ToPrettyJsonString());
                    if (!Tuning.Instance.CheckTunable(jo))
                    {
                        SearchLogger.Log("_____[" + type + "] not tunable ! error !!! return !!!!");
                    }
                    else
                    {
                        Tuning.Instance.TuneVcChannel(channelnumber);
                    }
                }
                else if (type == "vc_tvod")
                {
                    // vc_tvod reads five more parameters. cert_flag and id go only into the check
                    // object; DeeplinkVcTvodChannel receives number, provider, service and title.
                    string serviceid = GetParamtersItem(e, "serviceid");
                    SearchLogger.Log("_____serviceid : " + serviceid);
                    string providerid = GetParamtersItem(e, "providerid");
                    SearchLogger.Log("_____providerid : " + providerid);

                    string certflag = GetParamtersItem(e, "certflag");
                    SearchLogger.Log("_____certflag : " + certflag);
                    string id = GetParamtersItem(e, "id");
                    SearchLogger.Log("_____id : " + id);
                    string title = GetParamtersItem(e, "title");
                    SearchLogger.Log("_____title : " + title);

                    SafeJsonElement jo = new Dictionary<string, object>
                    {
                        { "type", type },
                        { "vc_channel", new Dictionary<string, object>{
                            { "number", channelnumber},
                            { "service_id", serviceid},
                            { "provider_id", providerid}
                        }},
                        { "vc_program", new Dictionary<string, object> {
                            {"cert_flag", certflag},
                            { "id", id},
                            { "title", title}
                         }}
                    }.ToSafeJsonElement();

                    SearchLogger.Log(jo.ToPrettyJsonString());
                    if (!Tuning.Instance.CheckTunable(jo))
                    {
                        SearchLogger.Log("_____[" + type + "] not tunable ! error !!! return !!!!");
                    }
                    else
                    {
                        Tuning.Instance.DeeplinkVcTvodChannel(channelnumber, providerid, serviceid, title);
                    }
                }
            }
            catch (Exception ex)
            {
                SearchLogger.Log("Catch Exception : " + ex);
            }
            SBixbyResponse(e);
            SearchLogger.Log("end");
        }

        // TVSearchAll.Search
        private void SBixbySearch(object sender, ActionRequestEventArgs e)
        {
            // Handler for "TVSearchAll.Search"; the "action" parameter picks the branch. "search"
            // and "post_search" reply first and then start the UI and the request. The info
            // actions return their JSON as the reply body. An unrecognized action replies with "".
            SearchLogger.Log("start, commonsearch version :" + FunctionProvider.Instance.GetCommonSearchVer());

            FunctionProvider.Instance.PerformanceCheck("BIXBY_CALLBACK_SEARCH_START");
            string action = GetParamtersItem(e, "action");
            bool isTVInfoAction = false;
            // Recorded before branching, so every action is stored, even an unrecognized one.
            bixbyAction = action;

            SearchLogger.Log("action = " + action);
            // search , getTVInfo, getTVStatus, getTVChannel,  post_search

            StateMachine.BixbyActionType.isNeedShowSearchResultView = false;
            // Stays "" for an unrecognized action, and that empty string becomes the reply body.
            string ret = "";
            if (action == "search")
            {
                StateMachine.BixbyActionType.isNeedShowSearchResultView = true;
                // The SUCCESS reply goes out before the search UI and the server request start, so
                // the reply does not wait for them.
                SBixbyResponse(e);
                GetSearchResults(e);
                return;
            }
            else if (action == "post_search")
            {
                StateMachine.BixbyActionType.isNeedShowSearchResultView = true;
                SBixbyResponse(e);
                GetPOSTSearchResults(e);
                return;
            }
            else if (action == "getTVInfo" || action == "GetTVInfoWithTVPlus")
            {
                // "GetTVInfoWithTVPlus" is handled exactly like "getTVInfo"; the flag enables the
                // license-model exit below.
                isTVInfoAction = true;
                ret = GetTVInfo();

                if (ret != null)
                {
                    // The UTC and local timestamps are only logged; they are not added to the
                    // reply.
                    SearchLogger.Log("timestamp = " + TimeMgr.GetCurUtcTimeStr("%Y-%m-%dT%H:%M:%SZ"));
                    SearchLogger.Log("localtime = " + TimeMgr.GetCurLocalTimeStr("%Y-%m-%dT%H:%M:%S"));
                }
            }
            else if (action == "getTVStatus")
            {
                ret = GetTVStatus();
            }
            else if (action == "getTVChannel")
            {
                ret = GetTVChannel();
            }

            // The reply body is set on the event args and also handed to
            // CompleteExecutionRequestHandler, the same pattern SBixbyResponse uses but carrying
            // data instead of a result code.
            e.Response = ret;



            if (sBixby != null)
            {
                sBixby.CompleteExecutionRequestHandler(e.ActionHandlerKey, ret);

                // On a license model the app exit event fires after a TV-info reply is completed,
                // so the reply is delivered before the exit.
                if (isTVInfoAction && TVStatusGetter.Instance.IsLicenseModel())
                {
                    SearchLogger.Log("LIC Model, End GetClientContext, EXIT.");
                    EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_EXIT, null);
                }
            }
            else
            {
                SearchLogger.Log("Bixby cannot be initialized.");
            }
            // Reached only by the info branches and unrecognized actions; the two search branches
            // return before this end mark.
            FunctionProvider.Instance.PerformanceCheck("BIXBY_CALLBACK_SEARCH_END");
            SearchLogger.Log("end");
        }

        /// <summary>
        /// Opens the full search UI and starts a compound search. The order is: activate the
        /// window, create and render the root, show the parent, clear old results, show the view
        /// with the keyword, show loading, record the keyword, then send the request. An absent
        /// keyword unescapes to "" and still goes through this whole sequence.
        /// </summary>
        private void GetSearchResults(Tizen.Bixby.ActionRequestEventArgs e)
        {
            SearchLogger.Log("");
            StateMachine.EnterPointState.launchFromBixby = true;

            string keyword = GetParamtersItem(e, "keyword");
            SearchLogger.Log("undecodekeyword : " + keyword);
            // 표준 RFC3986(UTF-8)방식으로 디코딩
            String keywordUTF8 = Uri.UnescapeDataString(keyword);

            SearchLogger.Log("keyword : " + keywordUTF8);
            string caller = GetParamtersItem(e, "caller");
            SearchLogger.Log("caller : " + caller);

            Window.Instance.Activate();
            viewManager.CreateSearchRoot(null);
            viewManager.RenderView();
            viewManager.ShowParentView(null);
            EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_CLEAR_FULL_SEARCH_VIEW_ALL_DATA, null);
            viewManager.ShowSearchViewFromBixby(keywordUTF8);
            EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_SHOW_SEARCH_VIEW_LOADING, null);

            StateMachine.EntryViewState.inputKeyword = keywordUTF8;
            // The plain search sends an empty post body, the caller parameter ("" when absent) and
            // the domain "all".
            ServerAPI.Instance.RequestCompoundSearch(keywordUTF8, "", caller, "", "all");
        }

        
        /// <summary>
        /// POST variant of GetSearchResults. A non-empty "body" is rebuilt into a server query;
        /// otherwise a non-empty "completedBody" is forwarded unchanged; if both are empty,
        /// postData stays "". When both are present, body wins and completedBody is ignored.
        /// </summary>
        private void GetPOSTSearchResults(Tizen.Bixby.ActionRequestEventArgs callbackEvent)
        {
            SearchLogger.Log("start");
            StateMachine.EnterPointState.launchFromBixby = true;

            string caller = GetParamtersItem(callbackEvent, "caller");
            // The keyword is unescaped inline; an absent keyword stays "".
            string keyword = Uri.UnescapeDataString(GetParamtersItem(callbackEvent, "keyword"));
            string body = GetParamtersItem(callbackEvent, "body");
            string completedBody = GetParamtersItem(callbackEvent, "completedBody");

            SearchLogger.Log("caller : " + caller);
            SearchLogger.Log("keyword : " + keyword);
            SearchLogger.Log("body : " + body);
            SearchLogger.Log("completedBody : " + completedBody);

            JsonData bodyData = new JsonData();
            string postData = "";
            if (body != "")
            {
                bodyData = Flux.SAF.JsonHelper.ParseJson(body);
                
                // subQuery is added to the queries array before its "fields" member is set. Since
                // JsonData is a reference type, the fields added later still appear in
                // serverPostData.
                JsonData subQuery = new JsonData();
                subQuery["condition"] = new JsonData("AND");
   

                JsonData serverPostData = new JsonData();
                serverPostData["condition"] = new JsonData("AND");
                serverPostData["domain"] = new JsonData("all");
                serverPostData["intent"] = new JsonData("search_general");
                JsonData serverPostDatas = new JsonData();
                serverPostDatas.SetJsonType(JsonType.Array);
                serverPostDatas.Add(subQuery);
                serverPostData["queries"] = serverPostDatas;
                subQuery["fields"] = new JsonData();
                subQuery["fields"].SetJsonType(JsonType.Array);

                JsonData bodyDataFields = null;
                if (bodyData != null && bodyData["fields"] != null)
                {
                    bodyDataFields = bodyData["fields"];
                    SearchLogger.Log("bodyDataFields : " + bodyDataFields.ToString());
                }

                // Example: body {"fields":[{"field":"title","keyword":"a%20b"}]} produces
                // {"search":{"condition":"AND","domain":"all","intent":"search_general","queries":[{"condition":"AND","fields":[{"field":"title","keyword":"a
                // b"}]}]}}.
                if (bodyDataFields != null && bodyDataFields.Count > 0)
                {
                    for (int i = 0; i < bodyDataFields.Count; i++)
                    {
                        SearchLogger.Log("i = " + i.ToString());
                        JsonData field = new JsonData();
                        field["field"] = bodyDataFields[i]["field"];
                        // Each field's keyword is unescaped on its own, while "field" is copied as
                        // it is.
                        field["keyword"] = new JsonData(Uri.UnescapeDataString(bodyDataFields[i]["keyword"].ToString()));
                        subQuery["fields"].Add(field);
                    }
                }

                JsonData obj2 = new JsonData();
                obj2["search"] = serverPostData;
                postData = obj2.ToString();


            }
            else if (completedBody != "")
            {
                postData = completedBody;
            }


            // Same UI sequence as GetSearchResults, but the request below carries the built or
            // forwarded post body.
            Window.Instance.Activate();
            viewManager.CreateSearchRoot(null);
            viewManager.RenderView();
            viewManager.ShowParentView(null);
            EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_CLEAR_FULL_SEARCH_VIEW_ALL_DATA, null);
            viewManager.ShowSearchViewFromBixby(keyword);
            EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_SHOW_SEARCH_VIEW_LOADING, null);

            StateMachine.EntryViewState.inputKeyword = keyword;
            ServerAPI.Instance.RequestCompoundSearch(keyword, postData, caller, "", "all");
            SearchLogger.Log("end");

        }

        /// <summary>
        /// When the stored "UseUSBData" item is "ON" and the USB data is non-empty, that text is
        /// parsed, its is_dummy value adjusted, and returned in place of live data, bypassing the
        /// TVInfoData cache. Every other case falls through to GetTVInfoData.
        /// </summary>
        public string GetTVInfo()
        {
            SearchLogger.Log("");

            if (SearchStorage.Instance.GetItem("UseUSBData") == "ON")
            {
                String UsbdummyData = FunctionProvider.Instance.GetDummyDataFromUSB();
                if (UsbdummyData != "")
                {
                    SearchLogger.Log("use usb tv info return to capsule");
                    SafeJsonElement usbData = SafeJsonElement.Parse(UsbdummyData);
                    CheckIsDummy(ref usbData);
                    return usbData.ToString();
                }
                else
                {
                    SearchLogger.Log("use the real time tv info return to capsule");
                    return GetTVInfoData();
                }
            }
            SearchLogger.Log("use real time tv info return to capsule");
            return GetTVInfoData();
        }


        /// <summary>
        /// Returns the cached JSON when both keys exist. Otherwise it builds only the missing
        /// entries and stores them for later calls. If building tv_status throws, the catch skips
        /// channel_array as well, and the next call retries both.
        /// </summary>
        public string GetTVInfoData()
        {
            SearchLogger.Log("");

            if (TVInfoData.ContainsKey("tv_status")
             && TVInfoData.ContainsKey("channel_array"))
            {
                SearchLogger.Log("has got tv info before, print it =>");
                // CheckIsDummy edits the cache itself, so the is_dummy key it adds or removes
                // persists between calls until the next UpdateTVInfoData.
                CheckIsDummy(ref TVInfoData);
                return TVInfoData.ToJsonString();
            }

            try
            {
                if (!TVInfoData.ContainsKey("tv_status"))
                {
                    SearchLogger.Log("no tv_status data, need get it");
                    TVInfoData.Add("tv_status", MakeTVStatusData());
                }

                if (!TVInfoData.ContainsKey("channel_array"))
                {
                    SearchLogger.Log("no channel_array data, need get it");
                    TVInfoData.Add("channel_array", MakeTVChannelData());
                }
            }
            catch(Exception e)
            {
                SearchLogger.Log("Catch Exception : " + e);
            }

            CheckIsDummy(ref TVInfoData);
            return TVInfoData.ToJsonString();
        }

        /// <summary>
        /// Builds fresh status data on every call and does not read or fill TVInfoData.
        /// </summary>
        private string GetTVStatus()
        {

            SearchLogger.Log("");
            return MakeTVStatusData().ToJsonString();
        }

        /// <summary>
        /// Builds a fresh channel list on every call, also outside the cache.
        /// </summary>
        private string GetTVChannel()
        {

            SearchLogger.Log("");
            return MakeTVChannelData().ToJsonString();
        }

        /// <summary>
        /// Assembles the tv_status object: server URLs, channel type, device identifiers and
        /// versions, the remote content config, and lock states. remotecontentconfig always has the
        /// shape {"config":{...}}. When Tuning has no remoteContentConfig, config holds only an
        /// empty additional_info_with_json_format object.
        /// </summary>
        private IDictionary<string, object> MakeTVStatusData()
        {
            SearchLogger.Log ("start");
            Dictionary<string, object> tvStatus = new Dictionary<string, object>();
            tvStatus.Add("gpmurl_eden", VconfWrapper.GetEdenGpmurl());
            tvStatus.Add("gpmurl_search", VconfWrapper.GetSearchGpmurl());
            tvStatus.Add("gpmurl_terra", VconfWrapper.GetTerraGpmurl());

            tvStatus.Add("is_ipcontrol", Tuning.Instance.GetChannelType());

            tvStatus.Add("psid", SystemSettingsWrapper.Instance.GetPsId());
            tvStatus.Add("duid", SystemSettingsWrapper.Instance.GetDuId());
            tvStatus.Add("atoken", SystemSettingsWrapper.Instance.GetAToken());
            tvStatus.Add("infolinkversion", SystemSettingsWrapper.Instance.GetInfoLinkVersion());
            tvStatus.Add("swversion", TVStatusGetter.Instance.GetSWVersion());
            tvStatus.Add("freesiaver", TVStatusGetter.Instance.GetFreesiaVersion());
            tvStatus.Add("modelid", SystemSettingsWrapper.Instance.GetModelID());
            
            tvStatus.Add("targetgrouptag", VconfWrapper.GetTargetgrouptagSearch());

            Dictionary<string, object> remoteContentConfig = new Dictionary<string, object>();
            Dictionary<string, object> additionConfig = new Dictionary<string, object>();
            if (Tuning.Instance.remoteContentConfig != null)
            {
                SearchLogger.Log("remoteContentConfig.DeviceType : " + Tuning.Instance.remoteContentConfig.DeviceType);
                SearchLogger.Log("remoteContentConfig.Headend : " + Tuning.Instance.remoteContentConfig.Headend);
                SearchLogger.Log("remoteContentConfig.ZipCode : " + Tuning.Instance.remoteContentConfig.ZipCode);


                remoteContentConfig.Add("DeviceType", Tuning.Instance.remoteContentConfig.DeviceType);
                remoteContentConfig.Add("Headend", Tuning.Instance.remoteContentConfig.Headend);
                remoteContentConfig.Add("ZipCode", Tuning.Instance.remoteContentConfig.ZipCode);

                if (!string.IsNullOrEmpty(Tuning.Instance.remoteContentConfig.AdditionalInfoWithJsonFormat))
                {

                    SearchLogger.Log("remoteContentConfig additional is valid");

                    // Parses the additional JSON. eTvSourceType is converted to an int with
                    // invariant culture, and the other four string values are copied under keys
                    // without the "str" prefix. A parse or conversion failure propagates to the
                    // caller.
                    SafeJsonElement jo = SafeJsonElement.Parse(Tuning.Instance.remoteContentConfig.AdditionalInfoWithJsonFormat);

                    additionConfig.Add("eTvSourceType", int.Parse(jo["eTvSourceType"].ToString(), CultureInfo.InvariantCulture));
                    additionConfig.Add("DeviceType", jo["strDeviceType"].ToString());
                    additionConfig.Add("HeadendId", jo["strHeadendId"].ToString());
                    additionConfig.Add("LineUpID", jo["strLineUpID"].ToString());
                    additionConfig.Add("TvSource", jo["strTvSource"].ToString());

                }
            }


            remoteContentConfig.Add("additional_info_with_json_format",additionConfig);
            tvStatus.Add("remotecontentconfig", new Dictionary<string, object>{
                            { "config", remoteContentConfig}
                        });
            
            Dictionary<string, object> lockStatus = new Dictionary<string, object>();
            // The two boolean locks are reported as the strings "True" or "False" rather than JSON
            // booleans.
            lockStatus.Add("channellock", VconfWrapper.GetCHLock() ? "True" : "False");
            lockStatus.Add("programratinglock", SystemSettingsWrapper.Instance.GetProgramLock() ? "True" : "False");
            lockStatus.Add("programratinglock_dvb", SystemSettingsWrapper.Instance.GetProgramLockDVB().ToString());
            List<string> lockRatingValues = new List<string>();
            // Always added as an empty list.
            lockStatus.Add("us_lock_rating_values", lockRatingValues);

            tvStatus.Add("lock_status", lockStatus);
            SearchLogger.Log ("end");
            return tvStatus;
        }

        /// <summary>
        /// Converts Tuning's tunable channels into dictionaries. GetTuableCHList is called before
        /// tunableCHList is read. A null or empty list gives an empty array, not null.
        /// </summary>
        private List<IDictionary<string, object>> MakeTVChannelData()
        {
            SearchLogger.Log("start");
            Tuning.Instance.GetTuableCHList();

            List<IDictionary<string, object>> channelArr = new List<IDictionary<string, object>>();
            List<Tizen.TV.Broadcast.Hybridcast.Types.LiveChannelAttribute> tunableCHListf = Tuning.Instance.tunableCHList;
            if (tunableCHListf != null && tunableCHListf.Count > 0)
            {
                SearchLogger.Log("add tunable channel list, ret : " + tunableCHListf.Count);
                string ch_type = Tuning.Instance.GetChannelType();

                // When triplets are supported and the channel type is "RF", major and minor come
                // from the channel's TC service id, and ch_number repeats major. Otherwise the
                // attribute's own number, major and minor are copied. virtual_svc_id is "" in both
                // layouts.
                if (TVStatusGetter.Instance.IsTripletSupported() && ch_type == "RF") // air
                {
                    for (int i = 0; i < tunableCHListf.Count; i++)
                    {
                        string tc = Tuning.Instance.GetTCServiceIdByProgramSourceID(tunableCHListf[i].ProgramSourceID);
                        int major, minor;
                        TuneWrapper.Instance.GetMajroAndMinor(tc, out major, out minor);

                        IDictionary<string, object> chInfoData = new Dictionary<string, object>();
                        chInfoData.Add("ch_type", ch_type);
                        chInfoData.Add("ch_name", tunableCHListf[i].ChannelName);
                        chInfoData.Add("ch_number", major);
                        chInfoData.Add("icon_url", tunableCHListf[i].IconUrl);
                        chInfoData.Add("major", major);
                        chInfoData.Add("minor", minor);
                        chInfoData.Add("source_id", tunableCHListf[i].ProgramSourceID);
                        chInfoData.Add("url_index", tunableCHListf[i].UrlIndex);
                        chInfoData.Add("virtual_svc_id", "");
                        channelArr.Add(chInfoData);
                    }
                }
                else
                {
                    for (int i = 0; i < tunableCHListf.Count; i++)
                    {
                        IDictionary<string, object> chInfoData = new Dictionary<string, object>();
                        chInfoData.Add("ch_type", ch_type);
                        chInfoData.Add("ch_name", tunableCHListf[i].ChannelName);
                        chInfoData.Add("ch_number", tunableCHListf[i].ChannelNumber);
                        chInfoData.Add("icon_url", tunableCHListf[i].IconUrl);
                        chInfoData.Add("major", tunableCHListf[i].Major);
                        chInfoData.Add("minor", tunableCHListf[i].Minor);
                        chInfoData.Add("source_id", tunableCHListf[i].ProgramSourceID);
                        chInfoData.Add("url_index", tunableCHListf[i].UrlIndex);
                        chInfoData.Add("virtual_svc_id", "");
                        channelArr.Add(chInfoData);
                    }
                }


            }
            else
            {
                SearchLogger.Log("tunableCHList is empty");
            }
            SearchLogger.Log("end");
            return channelArr;
        }

        /// <summary>
        /// Starts from str_channel_number. For "RF" with a positive str_major it switches to the
        /// major number, appending "-minor" when str_minor is also positive. Example: "7", "11",
        /// "3" gives "11-3"; with minor "0" it gives "11". A non-numeric major or minor makes
        /// Convert.ToInt32 throw.
        /// </summary>
        private string GetChannelNumber(JsonData data)
        {
            string ch_number = "";
            if (!string.IsNullOrEmpty(data["str_channel_number"].ToString()))
            {
                ch_number = data["str_channel_number"].ToString();
            }
            if (Tuning.Instance.GetChannelType() == "RF")
            {
                //Antenna CableCard
                if (!string.IsNullOrEmpty(data["str_major"].ToString()) && global::System.Convert.ToInt32(data["str_major"].ToString())>0)
                {
                    ch_number = data["str_major"].ToString();
                    if (!string.IsNullOrEmpty(data["str_minor"].ToString()) && global::System.Convert.ToInt32(data["str_minor"].ToString())>0)
                    {
                        ch_number = ch_number + "-" + data["str_minor"].ToString();
                    }
                }

            }

            return ch_number;
        }


        // this api only launch search ui
        private void SBixbyLaunchSearch(object sender, ActionRequestEventArgs e)
        {
            // Handler for "tvLauncher.Open"; it only opens the search UI. The keyword is shown as
            // received, without unescaping. IsBixbyLaunchCommand is set after the UI work and
            // before the reply.
            SearchLogger.Log("start");

            string keyword = GetParamtersItem(e, "keyword");
            SearchLogger.Log("keyword = " + keyword);


            // If partial results are already on screen, they are promoted to the full UI; the AOV
            // window level is restored first when AOV mode is on.
            if (StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.PARTIAL_SEARCH_RESULT_VIEW_TYPE)
            {
                if (AOVController.Instance.IsAOVModeOn())
                {
                    SearchLogger.Log("[AOV] AOV Mode -> Launch Search App case, restore Noti Layer..");
                    AOVController.Instance.RestoreWindowLevelForcibily();
                }

                SearchLogger.Log("Search is already shown in Partial Mode, shows full UI forcibly...");
                StateMachine.BixbyActionType.isNeedShowSearchResultView = true;
                EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_PARTIAL_TO_FULL, (uint)500);


                Window.Instance.Activate();

                viewManager.CreateSearchRoot(null);
                viewManager.RenderView();
                viewManager.ShowParentView(null);
                if(keyword != "")
                {
                    viewManager.ShowSearchViewFromBixby(keyword);
                }
            }
            else
            {
                // Outside the partial case the entry state is cleared before the UI is rebuilt;
                // the partial branch keeps the existing state.
                StateMachine.EnterPointState.ClearState();

                Window.Instance.Activate();

                viewManager.CreateSearchRoot(null);
                viewManager.RenderView();
                viewManager.ShowParentView(null);
                if(keyword != "")
                {
                    viewManager.ShowSearchViewFromBixby(keyword);
                }
            }

            StateMachine.EnterPointState.IsBixbyLaunchCommand = true;
            SBixbyResponse(e);
            SearchLogger.Log("end");
        }

        /// <summary>
        /// Handler for "tvLauncher.Close"; the exit event fires before the SUCCESS reply is sent.
        /// </summary>
        private void SBixbyCloseSearch(object sender, ActionRequestEventArgs e)
        {
            SearchLogger.Log("start");
            EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_EXIT, null);
            SBixbyResponse(e);
            SearchLogger.Log("end");
        }

        /// <summary>
        /// Answers every application-state query with "SUCCESS".
        /// </summary>
        private void SBixbyStateRequest(object sender, StateRequestEventArgs e)
        {

            FunctionProvider.Instance.PerformanceCheck("BIXBY_CALLBACK_STATE_REQUEST");
            string response = "SUCCESS";

            e.ApplicationState = response;
        }

        /// <summary>
        /// Shared success reply {"result_code":"SUCCESS"}. It is set on e.Response and, when sBixby
        /// exists, passed to CompleteExecutionRequestHandler; with a null sBixby only e.Response is
        /// set.
        /// </summary>
        private void SBixbyResponse(ActionRequestEventArgs e)
        {
            FunctionProvider.Instance.PerformanceCheck("RESPONSE_TO_CAPSULE");

            JsonData response = new JsonData();
            response["result_code"] = "SUCCESS";


            SearchLogger.Log("response.ToString() = " + response.ToString());

            e.Response = response.ToString();
            if (sBixby != null)
            {
                sBixby.CompleteExecutionRequestHandler(e.ActionHandlerKey, response.ToString());
            }
            else
            {
                SearchLogger.Log("Bixby cannot be initialized.");
            }
        }

        /// <summary>
        /// JSON overload. With "TunableCheck" "OFF" it sets is_dummy to "true". With "ON" or "" it
        /// sets a non-empty is_dummy to "false" rather than removing it. Any other stored value
        /// leaves data untouched.
        /// </summary>
        public void CheckIsDummy(ref SafeJsonElement data)
        {
            String TunableResult = SearchStorage.Instance.GetItem("TunableCheck");
            SearchLogger.Log("TunableCheck = " + TunableResult);
            if (TunableResult == "OFF")
            {
                if (data != null)
                {
                    SearchLogger.Log("add is_dummy: true ");
                    data.Update("is_dummy", "true");
                }
            }
            else if (TunableResult == "ON" || TunableResult == "")
            {
                if (!string.IsNullOrEmpty((string)data["is_dummy"]))
                {
                    SearchLogger.Log("remove is_dummy field");
                    data.Update("is_dummy", "false");
                }
                else
                {
                    SearchLogger.Log("not hava is_dummy field, not need remove");
                }
            }
        }


        /// <summary>
        /// Dictionary overload. With "OFF" it adds is_dummy or overwrites it with "true". With "ON"
        /// or "" it removes the key. Example: "ON" applied to a cache holding is_dummy returns JSON
        /// without that key. Other values leave data unchanged.
        /// </summary>
        public void CheckIsDummy(ref IDictionary<string, object> data)
        {
            String TunableResult = SearchStorage.Instance.GetItem("TunableCheck");
            SearchLogger.Log("TunableCheck = " + TunableResult);
            if (TunableResult == "OFF")
            {
                if (data != null)
                {
                    SearchLogger.Log("add is_dummy: true ");
                    if (!data.ContainsKey("is_dummy"))
                    {
                        data.Add("is_dummy", "true");
                    }
                    else
                    {
                        data["is_dummy"] = "true";
                    }
                }
            }
            else if (TunableResult == "ON" || TunableResult == "")
            {
                if (data.ContainsKey("is_dummy"))
                {
                    SearchLogger.Log("remove is_dummy field");
                    data.Remove("is_dummy");
                }
                else
                {
                    SearchLogger.Log("not hava is_dummy field, not need remove");
                }
            }
        }
    }
}
