/*
 * Sends requests to the application identified by URID through Tizen AppControl launch requests,
 * using one shared instance. SetState reports a recommender state with the current full utterance
 * from StateMachine.SearchQueryState.currentFullUtterance. For the two partial states it also
 * sends the raw voice data from StateMachine.VIFState.rawData. VoiceInteractionMgr's RunVIFSearch
 * writes both fields, so SetState returns false until a voice search has run.
 * UpdateCustomizedVoiceHintCacheAsync asks the same application for seasonal hints, then stores
 * the returned display texts, the time and the language in SearchStorage.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using Tizen.Applications;

namespace Tizen.TV.Service.CommonSearch
{
    public class UtteranceRecommenderController
    {
        public static readonly UtteranceRecommenderController Instance = new UtteranceRecommenderController();
        
        /// <summary>
        /// Maps each URState to the text sent as state_id. All three enum values are present, so
        /// the lookup in SetState gives the member's own name, e.g. partialResultState gives
        /// "partialResultState".
        /// </summary>
        private static readonly Dictionary<URState, string> URStateMap = new Dictionary<URState, string> {
        {URState.None, "None"},
        {URState.partialNoResultState, "partialNoResultState"},
        {URState.partialResultState, "partialResultState"}
        };

        public enum URState
        {
            None,
            partialNoResultState,
            partialResultState
        }

        private static readonly string URID = "com.quavilor.tv.utterance-recommender-core";
        private static readonly string SEASONAL_HINT = "SeasonalEvent";
        private static readonly string SEASONAL_CMD = "cmd_dummy";

        private UtteranceRecommenderController()
        {
            SearchLogger.Log("");
        }

        /// <summary>
        /// Returns true once the launch request was sent without an exception, which does not show
        /// that the recommender acted on it. Any exception while building or sending is logged and
        /// turns into false. Example: with currentFullUtterance "find movies" and state None,
        /// context_hint carries state_id "None" and hint_list ["find movies"], and no search_query
        /// is added.
        /// </summary>
        public bool SetState(URState state)
        {
            if (string.IsNullOrWhiteSpace(StateMachine.SearchQueryState.currentFullUtterance))
            {
                SearchLogger.Log("No current user full utterance, early return!");
                return false;
            }

            try
            {

                AppControl appControl = new AppControl();

                appControl.ApplicationId = URID;

                var ContextHint = new Dictionary<string, object>();
                ContextHint.Add("app_id", CommonFunction.GetSearchAllAppName());
                ContextHint.Add("state_id", URStateMap.GetValueOrDefault(state));
                ContextHint.Add("hint_list", new string[] { StateMachine.SearchQueryState.currentFullUtterance });

                SearchLogger.Log("Context_Hint: " + ContextHint.ToJsonString());

                if (appControl.ExtraData != null)
                {
                    appControl.ExtraData.Add("context_hint", ContextHint.ToJsonString());
                }


                // search_query is added only for the two partial states, and only when a raw
                // utterance exists; state None sends the context hint alone.
                if (!string.IsNullOrEmpty(StateMachine.VIFState.rawData))
                {
                    if (URState.partialNoResultState == state || URState.partialResultState == state)
                    {
                        if (appControl.ExtraData != null)
                        {
                            appControl.ExtraData.Add("search_query", StateMachine.VIFState.rawData);
                        }
                        SearchLogger.Log("Search_Query: " + StateMachine.VIFState.rawData);
                    }
                }


                AppControl.SendLaunchRequest(appControl);

            }
            catch (Exception e)
            {
                SearchLogger.Log("Catch Exception : " + e);

                return false;
            }

            return true;
        }

        /// <summary>
        /// updateCutomizedVoiceHintCache
        /// </summary>
        public async void UpdateCustomizedVoiceHintCacheAsync(string curLang = "")
        {
            // The method is async void, so the caller cannot await it or observe its completion,
            // and it returns at the first await. Every call waits three seconds, then builds and
            // sends the request on a thread-pool task.
            SearchLogger.Log("");
            await Task.Delay(3000);
             

            await Task.Run(() => {

                try
                {
                    AppControl appControl = new AppControl();

                    appControl.ApplicationId = URID;


                    

                    var ContextHint = new Dictionary<string, object>();
                    ContextHint.Add("app_id", CommonFunction.GetSearchAllAppName());
                    ContextHint.Add("state_id", SEASONAL_HINT);
                    ContextHint.Add("cmd", SEASONAL_CMD);

                    if (appControl.ExtraData != null)
                    {
                        appControl.ExtraData.Add("customized_hint_request", ContextHint.ToJsonString());
                    }


                    // This callback handles the reply after the surrounding try has already
                    // finished, so it needs its own try/catch. The reply's ExtraData is first
                    // copied key by key into respReceived.
                    AppControl.SendLaunchRequestAsync(appControl, (launchRequest, replyRequest, result)=>
                    {
                        SearchLogger.Log($"Reqest:[{launchRequest.ApplicationId}] reply result: [{result}]");

                        try {
                            var respReceived = new Dictionary<string, dynamic>();

                            if (replyRequest.ExtraData?.GetKeys() != null)
                            {
                                foreach (string key in replyRequest.ExtraData.GetKeys())
                                {
                                    replyRequest.ExtraData.TryGet(key, out string value);
                                    respReceived.Add(key, value);
                                }
                            }

                            string ExtraData = respReceived.ToJsonString();                          

                            SearchLogger.Log("ExtraData: [" + ExtraData + "]");

                            if (respReceived.ContainsKey("recommended_uttarance"))
                            {
                                string recommendedUttrance = respReceived["recommended_uttarance"];
                                SearchLogger.Log("recommended_uttarance: [" + recommendedUttrance + "]");

                                // The reply value is itself JSON that holds an array under the
                                // same recommended_uttarance key, and each element's displaytext
                                // is collected in order. Example:
                                // {"recommended_uttarance":[{"displaytext":"Find
                                // movies"},{"displaytext":"Watch Deadpool"}]} gives the cache
                                // string "Find movies,Watch Deadpool".
                                SafeJsonElement safeJsonElement = SafeJsonElement.Parse(recommendedUttrance);
                                List<string> randomHint = new List<string>();
                                for (int i=0; i < safeJsonElement["recommended_uttarance"].Count; i++) {
                                    string displayText = (string)safeJsonElement["recommended_uttarance"][i]["displaytext"];
                                    SearchLogger.Log(displayText);
                                    randomHint.Add(displayText);
                                }

                                SearchLogger.Log((string)randomHint.ToSafeJsonElement());

                                // cache to query
                                if (randomHint.Count > 0)
                                {
                                    // Written only when at least one hint came back, so an empty
                                    // list keeps the earlier cache. The three keys are written
                                    // together so the text, the UTC time and the language (as
                                    // passed, possibly "") describe the same reply.
                                    SearchStorage.Instance.SetItem("voicehint_cache_data", String.Join(",", randomHint));
                                    long CurUtcTimestamp = TimeMgr.GetCurUtcTimestamp();
                                    SearchStorage.Instance.SetItem("voicehint_cache_time", CurUtcTimestamp.ToString());
                                    SearchStorage.Instance.SetItem("voicehint_cache_lang", curLang);
                                }
                            }

                            

                            
                        }
                        catch (Exception ex) {
                            SearchLogger.Log($"Exception: {ex.ToString()}"); 
                        }
                    });
                }
                catch (Exception e)
                {
                    SearchLogger.Log("Catch Exception : " + e);
                }
            });


        }
    }
}
