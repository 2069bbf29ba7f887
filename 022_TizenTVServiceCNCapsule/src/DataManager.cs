/*
 * Parses each JSON message from the voice message port into shared state on a singleton and tells
 * the caller which event type the message produced. ParseData first clears the previous message's
 * data, then routes on the "type" field: session-state updates, client function calls, or a full
 * voice result. For a full result, the nested "viv" payload is unpacked into JVivData, JParams,
 * JIflytekData and JRecommend, and the domain name and icons are chosen from it. After a ShowView
 * result, callers read the parsed data back through GetUiType, GetMessage, the domain fields and
 * GetRecommend. These getters work on whatever the last ParseData call left behind. The getters
 * that index into the JSON catch their own exceptions, log them and fall back to an empty string.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Web;
using LitJson;
using TextResources;
using ViewResource;

namespace Tizen.TV.Service.CNCapsule
{
    class DataManager {
        /// <summary>
        /// Set to the current time for every parsed message whose type is neither 1000 nor 1001,
        /// including messages that end as Unknown.
        /// </summary>
        public DateTime lastMessageTime;
        /// <summary>
        /// Shared instance. ParseData always clears this instance, not the object it was called on.
        /// </summary>
        public readonly static DataManager Instance = new DataManager();

        /// <summary>
        /// JData holds the whole message. JVivData is parsed from viv.vivdata, JParams from
        /// viv.params, and JIflytekData from params.iflytek or, when there are no params, from
        /// viv.iflytek. JRecommend comes from params.recommend and can be replaced by locally
        /// classified hints or reset by GetFailedUIType.
        /// </summary>
        public JsonData JRecommend { get; set; }
        public JsonData JParams { get; set; }
        public JsonData JIflytekData { get; set; }
        public JsonData JData { get; set; }
        public JsonData JVivData { get; set; }

        /// <summary>
        /// Header name and icon for the current domain, chosen by ParseDomainNameAndIcon. Clear
        /// empties them, and a "no result" domain keeps them empty.
        /// </summary>
        public string strDomainName { get; set; }
        public string strDomainIcon { get; set; }
        public string strTextViewDomainIcon { get; set; }
        public string strKPISessionId { get; set; }
        /// <summary>
        /// Number picked by a navigation select command. It is set only in IsNavigationData and is
        /// not reset by Clear.
        /// </summary>
        public int nNumberTag { get; set; }

        /// <summary>
        /// Page item from a TV_3 or TV_14 navigation command. Like nNumberTag, it keeps its value
        /// across messages.
        /// </summary>
        public string pageOperation { get; set; }

        public bool bFarFieldVoice { get; set; }
        public string keyCodeFromBixManager { get; set; }

        /// <summary>
        /// One-shot switch: when set, the next type 65535 message is dropped as Unknown and the
        /// flag is cleared.
        /// </summary>
        public bool bVIFOff { get; set; } = false;

        public bool bIsIoTViewExisted { get; set; } = false;
        /// <summary>
        /// Derived from head.match_from in JVivData. "dingdang" is tested before "lab", and any
        /// other value gives an empty name. Any failure, such as JVivData being null after Clear,
        /// is logged and yields an empty name.
        /// </summary>
        public string strCPName
        {
            get
            {
                try
                {
                    string strCPName = "";
                    if (JVivData["head"]["match_from"].ToString().Contains("dingdang"))
                    {
                        strCPName = Strings.CP_NAME_TENCENT_DINGDANG;
                    }
                    else if (JVivData["head"]["match_from"].ToString().Contains("lab")) {
                        strCPName = Strings.CP_NAME_TENCENT_AILAB;
                    }
                    return strCPName;
                }
                catch (Exception e)
                {
                    Logger.Log(e.ToString());
                    return "";
                }
            }
        }
        /// <summary>
        /// Besides setting the fields, it clears VoiceReasoning's state, so creating the static
        /// Instance also resets it.
        /// </summary>
        public DataManager () {
            strKPISessionId = "";
            bIsIoTViewExisted = false;
            VoiceReasoning.Clear();
        }

        public void Init () {
            Logger.Log ("");
        }

        /// <summary>
        /// Drops all parsed JSON and the domain strings. nNumberTag, pageOperation, bVIFOff,
        /// bIsIoTViewExisted and lastMessageTime are left as they were.
        /// </summary>
        public void Clear () {
            Logger.Log ("");
            JRecommend = null;
            JParams = null;
            JIflytekData = null;
            JData = null;
            JVivData = null;

            strDomainName = "";
            strDomainIcon = "";
            strTextViewDomainIcon = "";
            strKPISessionId = "";
        }

        /// <summary>
        /// Returns the event the caller should act on. The finishTTS test scans the raw text, so it
        /// wins over every type. It runs only after the text has parsed as JSON, though. A parse
        /// error, or any uncaught error further down, returns Unknown.
        /// </summary>
        public CommonDefine.MessagePortEventType ParseData (string response) {
            Logger.Log (response);
            // Clearing first means getters never see values from the previous message when the new
            // one lacks those fields.
            Instance.Clear ();
            try {
                JData = JsonMapper.ToObject (response);
                string strType = "";
                if ( JData != null && JData.ContainsKey("type")){
                    strType = JData["type"].ToString();
                }
                Logger.Log(strType);
                if(response.IndexOf("finishTTS") != -1) {
                    MessagePortManager.Instance.SendMsgToVCClientForIoT("finishTTS");
                    return CommonDefine.MessagePortEventType.TTSFinished;
                }	

                // Types 1000 and 1001 only report session state. A "finished" state wipes the home
                // and search UI data, and the result is always Unknown.
                if( strType == "1000" || strType == "1001") {
                    if(JData.ContainsKey("sSessionState") && JData["sSessionState"].ContainsKey("state")) {
                        string state = JData["sSessionState"]["state"].ToString();
                        Logger.Log("######### "+state);
                        if(state == "finished") {
                            HomeUiData.Instance.ClearData();
                            SearchUiData.Instance.ClearData();
                        }
                    }
                    return CommonDefine.MessagePortEventType.Unknown;
                }
                else {
                    // Every other type resets the wakeup flag and stamps lastMessageTime before it
                    // is examined further.
                    EventMediator.TriggerEvent(Events.EVENT_INIT_HANDLE_WAKEUP_FLAG, null);
                    lastMessageTime = DateTime.Now;
                    // A type 14 message without viv.ClientFunctionCall.actionId skips both
                    // branches and ends in the final else as Unknown.
                    if( strType == "14" && IsContainsActionID()) {
                        string actionId = JData["viv"]["ClientFunctionCall"]["actionId"].ToString();
                        return GetVIV14EventType(actionId);
                    }
                    else if(strType == "65535") {
                        if(bVIFOff) {
                            Logger.Log(""+bVIFOff);
                            bVIFOff = false;
                            return CommonDefine.MessagePortEventType.Unknown;
                        }else {
                            lastMessageTime = DateTime.Now;
                            // The session id and vivdata are read before params. A vivdata parse
                            // failure returns ShowView with no params, JIflytekData or domain
                            // strings set.
                            GetKPISessionID();
                            if(!IsGetVIVDataSuccess()) {
                                return CommonDefine.MessagePortEventType.ShowView;
                            }
                            else if(JData.ContainsKey("viv") && JData["viv"].ContainsKey("params")){
                                // viv.params is taken as text and parsed again, so the field holds
                                // JSON text. Its iflytek and recommend parts are then parsed from
                                // it.
                                JParams = JsonMapper.ToObject(JData["viv"]["params"].ToString());
                                if ( JParams != null){ 
                                    GetIflytekData();
                                    GetRecommendHintsData();
                                }

                                CommonDefine.MessagePortEventType enumType;
                                // Navigation commands (select by number, page turn) return here
                                // and skip the no-result and domain handling below.
                                if (JIflytekData != null && IsNavigationData(out enumType)) {
                                    return enumType;
                                }
                            } else if(JData.ContainsKey("viv") && JData["viv"].ContainsKey("iflytek")) {
                                JIflytekData = JsonMapper.ToObject(JData["viv"]["iflytek"].ToString());
                            }

                            // With no JIflytekData the message still returns ShowView, but the
                            // domain strings stay empty from Clear.
                            if (JIflytekData != null) {
                                UpdateNoResultRecommend();
                                ParseDomainNameAndIcon();
                            }

                            return CommonDefine.MessagePortEventType.ShowView;
                        }
                    }
                    else {
                        return CommonDefine.MessagePortEventType.Unknown;
                    }
                }
                
            } catch (Exception ex) {
                Logger.Log(ex.ToString());
                return CommonDefine.MessagePortEventType.Unknown;
            }
        }

        private bool IsContainsActionID() {
            return JData.ContainsKey("viv") && JData["viv"].ContainsKey("ClientFunctionCall") 
                && JData["viv"]["ClientFunctionCall"].ContainsKey("actionId");
        }

        /// <summary>
        /// Maps a client function call to an event. CNVoiceCheck and SendKeyEvent are tested first.
        /// The navigation, ordinal and toast actions do their work here through events or a toast
        /// and return Unknown. Any other actionId becomes AppLaunched.
        /// </summary>
        private CommonDefine.MessagePortEventType GetVIV14EventType(string actionId) {
            if(actionId.Contains("CNVoiceCheck") || actionId.Contains("SendKeyEvent")) {
                Logger.Log("unknown");
                return CommonDefine.MessagePortEventType.Unknown;
            }
            else if(actionId.Contains("SendNavCommand")) {
                Logger.Log("SendNavCommand");
                // argumentsJson is JSON text whose uri carries a query string. For example, uri
                // "x?NavCommand=Up&y=1" splits at '?' into "NavCommand=Up&y=1", which gives "Up".
                // A uri without '?', or without the key, throws; ParseData then returns Unknown
                // and no event is raised.
                string navCommand = HttpUtility.ParseQueryString(JsonMapper.ToObject(JData["viv"]["ClientFunctionCall"]["argumentsJson"].ToString())?["uri"].ToString().Split(new Char [] {'?'})[1])["NavCommand"].ToString();
                Logger.Log("NavCommand:  "+navCommand);
                EventMediator.TriggerEvent(Events.IOT_VOICE_NAVIGATION, navCommand);
                return CommonDefine.MessagePortEventType.Unknown;
            } 
            else if(actionId.Contains("SendOrdinalNumber")) {
                Logger.Log("SendOrdinalNumber");
                // Same uri parsing as SendNavCommand, reading OrdinalNumber instead.
                string ordinalNumber = HttpUtility.ParseQueryString(JsonMapper.ToObject(JData["viv"]["ClientFunctionCall"]["argumentsJson"].ToString())?["uri"].ToString().Split(new Char [] {'?'})[1])["OrdinalNumber"].ToString();
                Logger.Log("OrdinalNumber:  "+ordinalNumber);
                EventMediator.TriggerEvent(Events.IOT_VOICE_SELECTION, ordinalNumber);
                return CommonDefine.MessagePortEventType.Unknown;
            }
            else if(actionId.Contains("ShowToast")) {
                Logger.Log("NoWakeupUnSupport.ShowToast");
                ViewManager.Instance.ShowToastView(TextResources.TextResources.Resources.TV_SID_CHI_VOICE_CDFEB_FUNTION_NOT_SUPPORTED_CONTINUOUS_DIALOGUE);  
                return CommonDefine.MessagePortEventType.Unknown;
            }
            else {
                return CommonDefine.MessagePortEventType.AppLaunched;
            }
        }
        /// <summary>
        /// Resets the id first, so a message without viv.session_id leaves it empty.
        /// </summary>
        private void GetKPISessionID () {
            strKPISessionId = "";
            if (JData.ContainsKey ("viv") && JData["viv"].ContainsKey ("session_id")) {
                strKPISessionId = JData["viv"]["session_id"].ToString ();
            }
        }

        /// <summary>
        /// Returns false only when parsing viv.vivdata throws IndexOutOfRangeException. A missing
        /// vivdata still returns true with JVivData null. Other parse errors escape to ParseData's
        /// catch and become Unknown.
        /// </summary>
        private bool IsGetVIVDataSuccess () {
            if (JData.ContainsKey ("viv") && JData["viv"].ContainsKey ("vivdata")) {
                try {
                    JVivData = JsonMapper.ToObject(JData["viv"]["vivdata"].ToString() );
                } 
                catch (IndexOutOfRangeException e){
                    Logger.Log(e.ToString());
	                JVivData = null;
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The caller has already checked JParams for null. The iflytek value is JSON text parsed
        /// into its own object.
        /// </summary>
        private void GetIflytekData () {
            if (JParams.ContainsKey ("iflytek")) {
                JIflytekData = JsonMapper.ToObject (JParams["iflytek"].ToString ());
            }
        }

        private void GetRecommendHintsData () {
            if (JParams.ContainsKey ("recommend")) {
                JRecommend = JsonMapper.ToObject (JParams["recommend"].ToString ());
            }
        }

        /// <summary>
        /// Recognises navigation results in JIflytekData. The TV_1 test comes first and matches by
        /// substring, so an Action such as "TV_14" also takes the Select branch when params.value
        /// exists. int.Parse needs a whole number: "3" gives nNumberTag 3, and anything else throws
        /// to ParseData. TV_3 or TV_14 without params.item returns false.
        /// </summary>
        private bool IsNavigationData(out CommonDefine.MessagePortEventType type) {
            type = CommonDefine.MessagePortEventType.Unknown;
            if (JIflytekData.ContainsKey ("domain") && JIflytekData["domain"].ToString ().Contains ("Navigation") &&
                    JIflytekData.ContainsKey ("Action")) {
                if (JIflytekData["Action"].ToString ().Contains ("TV_1") && JIflytekData.ContainsKey ("params") &&
                    JIflytekData["params"].ContainsKey ("value")) {
                    nNumberTag = int.Parse (JIflytekData["params"]["value"].ToString (), CultureInfo.InvariantCulture);
                    type = CommonDefine.MessagePortEventType.Select;
                    return true;
                } else if (JIflytekData["Action"].ToString ().Contains ("TV_3") || JIflytekData["Action"].ToString ().Contains ("TV_14")) {
                    if (JIflytekData.ContainsKey ("params") && JIflytekData["params"].ContainsKey ("item")) {
                        pageOperation = JIflytekData["params"]["item"].ToString ();
                        type = CommonDefine.MessagePortEventType.PageOperation;
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// For a "no result" domain with recognised text of two or more characters, tries local
        /// intent classification to offer hints. Errors are logged, and JRecommend then keeps its
        /// current value.
        /// </summary>
        private void UpdateNoResultRecommend () {
            try {
                string strDomain = GetDomain ();
                string strAsr = GetIflyTekASRText ();
                if (strDomain.Contains ("no result") && strAsr.Length > 1) {
                    JRecommend = GetRecommandHints (strAsr, "");
                }
            } catch (Exception e) {
                Logger.Log(e.ToString());
            }
        }

        /// <summary>
        /// Replaces JRecommend with locally classified hints for the given text, then applies
        /// VoiceReasoning's search rules. Text under two characters returns false and leaves
        /// JRecommend untouched. Null text or any error also returns false.
        /// </summary>
        public bool IsHandleAsSearch(string asr, string sessionId) {
            try {
                if (asr.Length > 1) {
                    JRecommend = GetRecommandHints(asr, sessionId);
                    if (VoiceReasoning.CheckSearchRules()){
                        return true;
                    }
                }
            } catch (Exception e) {
                Logger.Log(e.ToString());
            }
            return false;
        }

        /// <summary>
        /// Builds an object with an empty "list" array and hands it to IntentClassify. If
        /// classification succeeds but VoiceReasoning.strDomainByTF is a forbidden domain, the
        /// hints are discarded and the parse of an empty text is returned instead. If
        /// classification fails, the current JRecommend is returned, so callers keep what they had.
        /// </summary>
        private JsonData GetRecommandHints (string asr, string sessionId) {
            try {
                JsonData hints = new JsonData ();
                hints["list"] = new JsonData ();
                hints["list"].SetJsonType (JsonType.Array);
                if (VoiceReasoning.IntentClassify (asr, hints, sessionId)) {
                    if (SystemManager.IsForbiddenDomain(VoiceReasoning.strDomainByTF)) {
                        return JsonMapper.ToObject("");
                    } else {
                        return hints;
                    }
                } else {
                    return JRecommend;
                }
            } catch (Exception e) {
                Logger.Log(e.ToString ());
                return JsonMapper.ToObject("");
            }
        }

        /// <summary>
        /// Empty when JIflytekData is null or has no domain.
        /// </summary>
        public string GetDomain () {
            try {
                return JIflytekData["domain"].ToString ();
            } catch (Exception e) {
                Logger.Log(e.ToString());
                return "";
            }
        }

        /// <summary>
        /// Maps the Action's Weather_N substring to a weather view. Weather_1, _4 and _6 map to
        /// today, _3 and _7 to week, and _2, _5 and _8 to their own views. No match gives an empty
        /// type.
        /// </summary>
        private string GetWeatherUiType () {
            try {
                string uitype = "";
                string action = (JIflytekData["Action"].ToString ());
                if (action.Contains ("Weather_1")) {
                    uitype = "weather_today";
                } else if (action.Contains ("Weather_2")) {
                    uitype = "weather_special_moment";
                } else if (action.Contains ("Weather_3")) {
                    uitype = "weather_week";
                } else if (action.Contains ("Weather_4")) {
                    uitype = "weather_today";
                } else if (action.Contains ("Weather_5")) {
                    uitype = "weather_future";
                } else if (action.Contains ("Weather_6")) {
                    uitype = "weather_today";
                } else if (action.Contains ("Weather_8")) {
                    uitype = "weather_index";
                } else if (action.Contains ("Weather_7")) {
                    uitype = "weather_week";
                }
                return uitype;
            } catch (Exception e) {
                Logger.Log (e.ToString ());
                return "";
            }
        }

        /// <summary>
        /// Picks one of eight fixed replies at random. Each call draws anew, so two calls may
        /// return different replies.
        /// </summary>
        public string GetFailedMsg () {
            ArrayList list = new ArrayList();
            list.Add(Strings.NO_RESULT_RESPONSE_1);
            list.Add(Strings.NO_RESULT_RESPONSE_2);
            list.Add(Strings.NO_RESULT_RESPONSE_3);
            list.Add(Strings.NO_RESULT_RESPONSE_4);
            list.Add(Strings.NO_RESULT_RESPONSE_5);
	        list.Add(Strings.NO_RESULT_RESPONSE_6);
	        list.Add(Strings.NO_RESULT_RESPONSE_7);
	        list.Add(Strings.NO_RESULT_RESPONSE_8);

            Random rnd = new Random();
            int index = rnd.Next(list.Count);
            return list[index].ToString();
        }

        /// <summary>
        /// A result array counts as non-empty only if it has at least one element. A null JVivData,
        /// or any missing level, counts as empty.
        /// </summary>
        private bool IsEmptyTencentResult () {
            try {
                if (JVivData.ContainsKey ("content_info")
                    && JVivData["content_info"].ContainsKey ("template_rsp") 
                    && JVivData["content_info"]["template_rsp"].ContainsKey ("result") 
                    && JVivData["content_info"]["template_rsp"]["result"].Count > 0) {
                    return false;
                } else {
                    return true;
                }
            } catch (Exception e) {
                Logger.Log (e.ToString ());
                return true;
            }
        }

        /// <summary>
        /// Turns the current message into a failure reply by writing viv.uitype and viv.message
        /// into JData and, if present, the chat text. GetFailedMsg is called separately for each,
        /// so the two texts may differ. If JIflytekData lacks params, the writes already made stay
        /// in place and an empty type is returned.
        /// </summary>
        public string GetFailedUIType () {
            try {
                JData["viv"]["uitype"] = "message";
                JData["viv"]["message"] = GetFailedMsg();
                if (JIflytekData != null)
                    JIflytekData["params"]["text"] = GetFailedMsg ();
                JRecommend = JsonMapper.ToObject ("");
                return "message";
            } catch (Exception e) {
                Logger.Log (e.ToString ());
                return "";
            }
        }

        /// <summary>
        /// Maps viv.uitype to a view type: "chooser" becomes "reset" and "tools" becomes "utility".
        /// "textandimage", "qna" and weather types are refined from the parsed data. Unmatched
        /// values and any error give an empty type.
        /// </summary>
        public string GetUiType () {
            try {
                string dataUIType = GetDataUIType ();
                string strUIType = "";
                if (dataUIType == "message") {
                    strUIType = "message";
                } else if (dataUIType == "textandimage" ) {
                    strUIType = GetTextAndImageUIType ();
                } else if (dataUIType == "qna") {
                    strUIType = GetQnAUIType();
                } else if (dataUIType == "chooser") {
                    strUIType = "reset";
                } else if (dataUIType == "iot") {
                    strUIType = "iot";
                } else if (dataUIType == "sso") {
                    strUIType = "sso";
                } else if (dataUIType == "source") {
                    strUIType = "source";
                } else if (dataUIType == "tools") {
                    strUIType = "utility";
                } else if (dataUIType.Contains ("weather")) {
                    strUIType = GetWeatherUiType ();
                }
                Logger.Log (strUIType);
                return strUIType;
            } catch (Exception e) {
                Logger.Log (e.ToString ());
                return "";
            }

        }

        private string GetDataUIType () {
            string uiType = "";
            if (JData.ContainsKey ("viv") && JData["viv"].ContainsKey ("uitype")) {
                uiType = JData["viv"]["uitype"].ToString ();
            }
            Logger.Log (uiType);
            return uiType;
        }

        /// <summary>
        /// The order of checks is a rule. A missing JVivData is a failure, and no intent means
        /// plain chat text. Utility domains need a non-empty operation. Text domains and empty
        /// results come next, and only then is the operation matched. JIflytekData must be set once
        /// the intent check passes; otherwise the exception surfaces as an empty type from
        /// GetUiType.
        /// </summary>
        private string GetTextAndImageUIType () {
            string uiType = "text";

            if (JVivData == null) {
                Logger.Log ("");
                strDomainName = "";
                strDomainIcon = "";
                JRecommend = null;
                return GetFailedUIType ();
            }

            if (!JVivData.ContainsKey("intent")) {
                Logger.Log ("iflytek chat");
                return uiType;
            }

            string strIflyekDomain = JIflytekData ["domain"].ToString ();

            if (IsUtilityUIType (strIflyekDomain)) {
                if (JVivData ["intent"] ["operation"].ToString () == "") {
                    return GetFailedUIType ();
                }
                uiType = "utility";
                return uiType;
            }

            if (IsTextUIType (strIflyekDomain)) {
                return "text";
            }

            if (IsEmptyTencentResult ()) {
                return GetFailedUIType ();
            }

            // Operations other than the three listed keep the default "text" type.
            string vivOperation = JVivData ["intent"] ["operation"].ToString ();
            if (vivOperation == "FLIGHT_TICKET") {
                uiType = "flight_ticket";
            } else if (vivOperation == "TRAIN_TICKET") {
                uiType = "train_ticket";
            } else if (vivOperation == "RESTAURANT_SEARCH") {
                // result[0] exists here because IsEmptyTencentResult has just found at least one
                // element.
                if (JVivData ["content_info"] ["template_rsp"] ["result"] [0] ["title"] ["text"].ToString () != "") {
                    uiType = "restaurant";
                } else {
                    uiType = GetFailedUIType ();
                }
            }

            Logger.Log (uiType);
            return uiType;
        }

        /// <summary>
        /// Expects JVivData to have an intent, which GetTextAndImageUIType checks before calling.
        /// Constellation domains and the CHAT, TRANSLATE and MARKET operations are shown as text.
        /// </summary>
        private bool IsTextUIType (string strIflyekDomain) {
            if (strIflyekDomain.Contains ("Constellation")) {
                return true;
            }

            string operation = JVivData ["intent"] ["operation"].ToString ();
            if (operation == "CHAT" || operation == "TRANSLATE") {
                return true;
            }
            if (operation == "MARKET") {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Unlike the text-and-image path, it does not read JVivData's intent. A utility domain
        /// wins over the restaurant domain, and every other domain is shown as text.
        /// </summary>
        private string GetQnAUIType()
        {
            string uiType = "";
            if (JVivData == null)
            {
                Logger.Log("");
                strDomainName = "";
                strDomainIcon = "";
                JRecommend = null;
                return GetFailedUIType();
            }
            string strIflyekDomain = JIflytekData["domain"].ToString();
            if (IsUtilityUIType(strIflyekDomain))
            {
                uiType = "utility";
            }
            else if (strIflyekDomain.Contains("LifeService_Restaurant"))
            {
                uiType = "restaurant"; // Specifically type LifeService_restaurant
            }
            else
            {
                uiType = "text"; // other qna type.
            }
            return uiType;
        }

        /// <summary>
        /// Uses substring tests, so any domain containing one of these seven names counts as
        /// utility.
        /// </summary>
        private bool IsUtilityUIType(string strIflyekDomain)
        {
            if (strIflyekDomain.Contains("Utility_Unitconvert") || strIflyekDomain.Contains("Utility_Exchangerate")
                || strIflyekDomain.Contains("Utility_Translation") || strIflyekDomain.Contains("Calendar") 
                || strIflyekDomain.Contains("Stock") || strIflyekDomain.Contains("Clock") || strIflyekDomain.Contains("Utility_Calculator"))
            {
                return true;
            }
            return false;
        }

        public string GetMessage () {
            try {
                return JData["viv"]["message"].ToString ();
            } catch (Exception e) {
                Logger.Log (e.ToString ());
                return "";
            }
        }

        public string GetIflyTekChatMessage () {
            try {
                return JIflytekData["params"]["text"].ToString ();
            } catch (Exception e) {
                Logger.Log (e.ToString ());
                return "";
            }
        }

        /// <summary>
        /// The title and the ASR text both come from JIflytekData's top-level text field.
        /// </summary>
        public string GetIflyTekChatTitle () {
            try {
                return JIflytekData["text"].ToString ();
            } catch (Exception e) {
                Logger.Log (e.ToString ());
                return "";
            }
        }

        public string GetIflyTekASRText () {
            try {
                return JIflytekData["text"].ToString ();
            } catch (Exception e) {
                Logger.Log (e.ToString ());
                return "";
            }
        }

        public JsonData GetRecommend () {
            return JRecommend;
        }

        /// <summary>
        /// Restores JRecommend from params.recommend, undoing hints that local classification
        /// replaced or GetFailedUIType cleared.
        /// </summary>
        public void ReloadJRecommend () {
            try {
                if (JParams != null && JParams.ContainsKey ("recommend")) {
                    JRecommend = JsonMapper.ToObject (JParams["recommend"].ToString ());
                }
            } catch (Exception e) {
                Logger.Log (e.ToString ());
            }
        }

        /// <summary>
        /// The first matching substring wins, so the order is a rule. "VoiceChat" comes before
        /// "Voice", and "LifeService_Restaurant" before "LifeService", so restaurants keep the
        /// default text-view icon. Domains with no match go to GetQnADomainIconAndName. An error is
        /// logged and leaves whatever had already been set.
        /// </summary>
        private void ParseDomainNameAndIcon () {
            try {
                string strIflyekDomain = JIflytekData["domain"].ToString ();
                // Default text-view icon. Only LifeService, Fitness, FM, Baike_Recipe and some QnA
                // domains replace it.
                strTextViewDomainIcon = QAIcons.QA_ICON_BAIKE_KNOWLEDGE;
                Logger.Log (strIflyekDomain);
                if (strIflyekDomain.Contains ("no result")) {
                    strDomainName = "";
                    strDomainIcon = "";
                } else if (strIflyekDomain.Contains ("Setting")) {
                    strDomainName = Strings.DOMAIN_NAME_SETTING;
                    strDomainIcon = DomainIcons.ICON_DOMAIN_SETTING;
                } else if (strIflyekDomain.Contains ("TVControl")) {
                    strDomainName = Strings.DOMAIN_NAME_TVCONTROL;
                    strDomainIcon = DomainIcons.ICON_DOMAIN_TVCONTROL;
                } else if (strIflyekDomain.Contains("IoT")) {
                    GetIOTDomainIconAndName();
                } else if (strIflyekDomain.Contains ("VoiceChat")) {
                    strDomainName = Strings.DOMAIN_NAME_CHAT;
                    strDomainIcon = DomainIcons.ICON_DOMAIN_CHAT;
                } else if (strIflyekDomain.Contains ("QuavilorAccount")) {
                    strDomainName = Strings.DOMAIN_NAME_QUAVILORACCOUNT;
                    strDomainIcon = DomainIcons.ICON_DOMAIN_QUAVILORACCOUNT;
                } else if (strIflyekDomain.Contains ("Weather")) {
                    strDomainName = Strings.DOMAIN_NAME_WEATHER;
                    strDomainIcon = DomainIcons.ICON_DOMAIN_WEATHER;
                } else if (strIflyekDomain.Contains ("Accessibility")) {
                    strDomainName = Strings.DOMAIN_NAME_ACCESSIBILITY;
                    strDomainIcon = DomainIcons.ICON_DOMAIN_ACCESSIBILITY;
                } else if (strIflyekDomain.Contains ("Ambient")) {
                    strDomainName = Strings.DOMAIN_NAME_AMBIENTMODE;
                    strDomainIcon = DomainIcons.ICON_DOMAIN_AMBIENTMODE;
                } else if (strIflyekDomain.Contains ("Gallery")) {
                    strDomainName = Strings.DOMAIN_NAME_GALLARY;
                    strDomainIcon = DomainIcons.ICON_DOMAIN_GALLARY;
                } else if (strIflyekDomain.Contains ("MediaControl")) {
                    strDomainName = Strings.DOMAIN_NAME_MEDIACONTROL;
                    strDomainIcon = DomainIcons.ICON_DOMAIN_MEDIACONTROL;
                } else if (strIflyekDomain.Contains ("Launcher")) {
                    strDomainName = Strings.DOMAIN_NAME_DEEPLINKING;
                    strDomainIcon = DomainIcons.ICON_DOMAIN_DEEPLINKING;
                } else if (strIflyekDomain.Contains ("Search")) {
                    GetSearchDomainIconAndName ();
                } else if (strIflyekDomain.Contains ("TVChannel")) {
                    strDomainName = Strings.DOMAIN_NAME_TVCHANNEL;
                    strDomainIcon = DomainIcons.ICON_DOMAIN_TVCHANNEL;
                } else if (strIflyekDomain.Contains ("Voice")) {
                    strDomainName = Strings.DOMAIN_NAME_BIXBY;
                    strDomainIcon = DomainIcons.ICON_DOMAIN_BIXBY;
                } else if (strIflyekDomain.Contains ("LifeService_Restaurant")) {
                    strDomainName = Strings.DOMAIN_NAME_LIFESERVICE;
                    strDomainIcon = DomainIcons.ICON_DOMAIN_LIFESERVICE;
                } else if (strIflyekDomain.Contains ("LifeService")) {
                    strDomainName = Strings.DOMAIN_NAME_LIFESERVICE;
                    strDomainIcon = DomainIcons.ICON_DOMAIN_LIFESERVICE;
                    strTextViewDomainIcon = QAIcons.QA_ICON_LIFESERVICE;
                } else if (strIflyekDomain.Contains ("Fitness")) {
                    strDomainName = Strings.DOMAIN_NAME_FITNESS;
                    strDomainIcon = DomainIcons.ICON_DOMAIN_FITNESS;
                    strTextViewDomainIcon = QAIcons.QA_ICON_KEEP;
                } else if (strIflyekDomain.Contains ("FM")) {
                    strDomainName = Strings.DOMAIN_NAME_FM;
                    strDomainIcon = DomainIcons.ICON_DOMAIN_FM;
                    strTextViewDomainIcon = QAIcons.QA_ICON_FM;
                } else if (strIflyekDomain.Contains ("MusicPlayback")) {
                    strDomainName = Strings.DOMAIN_NAME_MUSIC;
                    strDomainIcon = DomainIcons.ICON_DOMAIN_MUSIC;
                } else if (strIflyekDomain.Contains ("Baike_Recipe")) {
                    strDomainName = Strings.DOMAIN_NAME_FOOD;
                    strDomainIcon = DomainIcons.ICON_DOMAIN_FOOD;
                    strTextViewDomainIcon = QAIcons.QA_ICON_DIETARY;
                } else if (strIflyekDomain.Contains ("MultiView")) {
                    strDomainName = Strings.DOMAIN_NAME_MULTIVIEW;
                    strDomainIcon = DomainIcons.ICON_DOMAIN_MULTIVIEW;
                } else if (strIflyekDomain.Contains("ArtMode")) {
                    strDomainName = Strings.DOMAIN_NAME_ARTMODE;
                    strDomainIcon = DomainIcons.ICON_DOMAIN_ARTMODE;
                } else {
                    GetQnADomainIconAndName (strIflyekDomain);
                }
                Logger.Log(strDomainName);
                Logger.Log(strDomainIcon);
            } catch (Exception e) {
                Logger.Log (e.ToString ());
            }
        }

        /// <summary>
        /// Search domains default to the search name and icon, and Search_TV_10, _11 and _13
        /// actions are shown as QnA. A missing Action throws after the search values are set, so
        /// those values stay.
        /// </summary>
        private void GetSearchDomainIconAndName () {
            strDomainName = Strings.DOMAIN_NAME_SEARCH;
            strDomainIcon = DomainIcons.ICON_DOMAIN_SEARCH;
            string strIflyekAction = JIflytekData["Action"].ToString ();
            if (strIflyekAction.Contains ("Search_TV_10") || 
	        strIflyekAction.Contains ("Search_TV_11") || 
	        strIflyekAction.Contains ("Search_TV_13")) {
                strDomainName = Strings.DOMAIN_NAME_QNA;
                strDomainIcon = DomainIcons.ICON_DOMAIN_QNA;
            }
            return;
        }

        /// <summary>
        /// Reads the iot_app vconf key as JSON text. Only an iot_app value of exactly "JD" switches
        /// to the JD name and icon. A value that fails to parse throws to ParseDomainNameAndIcon,
        /// leaving the IoT defaults.
        /// </summary>
        private void GetIOTDomainIconAndName () {
            strDomainName = Strings.DOMAIN_NAME_IOT;
            strDomainIcon = DomainIcons.ICON_DOMAIN_IOT;
            string jdappname = Tizen.TV.System.Vconf.GetString("db/cnmedia/iot_app");
            Logger.Log("IOTVconf : "+ jdappname);
            JsonData json = JsonMapper.ToObject(jdappname);
            if (json != null    &&
                json.ContainsKey("iot_app")  &&
                json["iot_app"].ToString() == "JD" ) {
                strDomainName = Strings.DOMAIN_NAME_JDIOT;
                strDomainIcon = DomainIcons.ICON_DOMAIN_JDIOT;
            }
        }

        /// <summary>
        /// Starts from the QnA name and icon and returns at the first matching utility,
        /// translation, calendar, clock or constellation domain. Baike and Celebrity change the
        /// name and icon but keep the default text-view icon. Baike_Recipe never gets here, because
        /// ParseDomainNameAndIcon matches it first.
        /// </summary>
        private void GetQnADomainIconAndName (string strIflyekDomain) {
            strDomainName = Strings.DOMAIN_NAME_QNA;
            strDomainIcon = DomainIcons.ICON_DOMAIN_QNA;
            if (strIflyekDomain.Contains ("Utility_Calculator")) {
                strDomainName = Strings.DOMAIN_NAME_UTILITY_CALCULATOR;
                strDomainIcon = DomainIcons.ICON_DOMAIN_UTILITY;
                strTextViewDomainIcon = QAIcons.QA_ICON_UTILITY;
                return;
            }
            if (strIflyekDomain.Contains ("Utility_Unitconvert")) {
                strDomainName = Strings.DOMAIN_NAME_UTILITY_UNITCONVERT;
                strDomainIcon = DomainIcons.ICON_DOMAIN_UTILITY;
                strTextViewDomainIcon = QAIcons.QA_ICON_UTILITY;
                return;
            }
            if (strIflyekDomain.Contains ("Utility_Exchangerate")) {
                strDomainName = Strings.DOMAIN_NAME_UTILITY_EXCHANGE;
                strDomainIcon = DomainIcons.ICON_DOMAIN_UTILITY;
                strTextViewDomainIcon = QAIcons.QA_ICON_UNITCONV;
                return;
            }
            if (strIflyekDomain.Contains ("Utility_Translation")) {
                strDomainName = Strings.DOMAIN_NAME_TRANSLATE;
                strDomainIcon = DomainIcons.ICON_DOMAIN_TRANSLATE;
                strTextViewDomainIcon = QAIcons.QA_ICON_TRANSLATE;
                return;
            }
            if (strIflyekDomain.Contains ("Calendar")) {
                strDomainName = Strings.DOMAIN_NAME_CALENDAR;
                strDomainIcon = DomainIcons.ICON_DOMAIN_CALENDAR;
                strTextViewDomainIcon = QAIcons.QA_ICON_CALENDAR;
                return;
            }
            if (strIflyekDomain.Contains ("Clock")) {
                strDomainName = Strings.DOMAIN_NAME_CLOCK;
                strDomainIcon = DomainIcons.ICON_DOMAIN_CLOCK;
                strTextViewDomainIcon = QAIcons.QA_ICON_CLOCK;
                return;
            }
            if (strIflyekDomain.Contains ("Constellation")) {
                strDomainName = Strings.DOMAIN_NAME_CONSTELLATION;
                strDomainIcon = DomainIcons.ICON_DOMAIN_CONSTELLATION;
                strTextViewDomainIcon = QAIcons.QA_ICON_CONSTELLATION;
                return;
            }
            if (strIflyekDomain.Contains ("Baike") || strIflyekDomain.Contains ("Celebrity")) {
                strDomainName = Strings.DOMAIN_NAME_ENCYCLOPEDIA;
                strDomainIcon = DomainIcons.ICON_DOMAIN_ENCYCLOPEDIA;
            }
            return;
        }
    }
}
