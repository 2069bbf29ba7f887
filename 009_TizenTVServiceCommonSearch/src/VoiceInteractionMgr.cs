/*
 * Connects the common search to the Tizen voice interaction framework. MyHandler's search
 * callbacks take the raw utterance from the incoming bundle and pass it to RunVIFSearch.
 * RunVIFSearch clears the current results, builds the query with VoiceQueryGenerator, starts a
 * compound search and records the voice context in StateMachine before announcing it with an
 * event. Navigation and selection callbacks become EventMediator events. VoiceInteractionMgr keeps
 * the one handler it creates and starts, re-checks or stops its listening.
 * UtteranceRecommenderController.SetState later reads VIFState.rawData and
 * SearchQueryState.currentFullUtterance, which are set here.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Tizen.Applications;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.Service.VoiceInteraction;

namespace Tizen.TV.Service.CommonSearch
{
    class MyHandler : VoiceInteractionHandler
    {
        public MyHandler() : base()
        {
            SearchLogger.Log("[VIF] VoiceInteractionHandler created.");
        }

        /// <summary>
        /// Always reports Foreground to the framework, whatever the application's real state is.
        /// </summary>
        protected override VoiceApplicationState AppState()
        {
            return VoiceApplicationState.Foreground;
        }


        /// <summary>
        /// Returning false tells the framework that title selection is not handled here; the title
        /// is only logged.
        /// </summary>
        protected override bool OnTitleSelection(String title)
        {
            SearchLogger.Log("OnTitleSelection = " + title);

            return false;
        }

        protected override bool OnSearch(Tizen.Applications.Bundle bundle)
        {
            SearchLogger.Log("OnSearch");

            return VIFSearch(bundle);
        }

        /// <summary>
        /// Same path as OnSearch, except that it first resets EnterPointState.searchCount to 0.
        /// </summary>
        protected override bool OnDefaultSearch(Tizen.Applications.Bundle bundle)
        {
            SearchLogger.Log("OnDefaultSearch");

            StateMachine.EnterPointState.searchCount = 0;

            return VIFSearch(bundle);
        }

        /// <summary>
        /// Returns false for a null bundle, when reading the Raw field throws, or when no search
        /// term is found. It returns true after RunVIFSearch even when RunVIFSearch stops early
        /// because the generator gave an empty keyword.
        /// </summary>
        public bool VIFSearch(Bundle bundle)
        {
            FunctionProvider.Instance.PerformanceCheck("VIF_ON_SEARCH");

            string searchTermRaw = "";

            if (bundle != null)
            {
                SearchLogger.Log("Bundle Count: " + bundle.Count);

                // Every key is logged, and the value of the "raw" key is kept as the search term.
                foreach (string key in bundle.Keys)
                {
                    bundle.TryGetItem(key, out string value);

                    SearchLogger.Log(" * * * key[" + key + "]: " + value);

                    if (key == "raw")
                    {
                        searchTermRaw = value;
                        SearchLogger.Log("searchTermRaw = " + searchTermRaw);
                    }
                }
            }
            else
            {
                SearchLogger.Log("No bundle! Cannot proceed the VIFSearch scenario! / Result Code : Fail");
                return false;
            }

            // When the bundle has no "raw" key or it is empty, the framework helper is asked for
            // the Raw search-term field instead; only if that is also empty does the search fail.
            if (searchTermRaw == "" || searchTermRaw == null)
            {
                try
                {
                    searchTermRaw = VoiceInteractionSearchTerm.GetStringDataFromSearchTerm(bundle, VoiceSearchTermField.Raw);
                    SearchLogger.Log("searchTermRaw = " + searchTermRaw);
                }
                catch (Exception e)
                {

                    SearchLogger.Log("Catch Exception : " + e);
                    SearchLogger.Log("There is error happening during get search_term_raw... / Result Code : Fail");
                    return false;
                }

                if (searchTermRaw == "" || searchTermRaw == null)
                {
                    SearchLogger.Log("There is no searchTerm / Result Code : Fail");
                    return false;
                }
            }

            RunVIFSearch(searchTermRaw);

            FunctionProvider.Instance.PerformanceCheck("SHOW_VOICE_RESULT_END");
            SearchLogger.Log("Result Code : Success");
            return true;
        }

        public void RunVIFSearch(String searchTermRaw)
        {
            // hide current result because of reset speech icon
            EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_CLEAR_FULL_SEARCH_VIEW_ALL_DATA, null);


            // All query values used below come from this generator's fields, built from the raw
            // utterance.
            VoiceQueryGenerator voiceQueryGenerator = new VoiceQueryGenerator(searchTermRaw);



            // This check runs after the view has been cleared but before any StateMachine field
            // changes. An empty keyword therefore leaves a blank view and the previous voice
            // state.
            if (voiceQueryGenerator.searchKeyword == "")
            {
                SearchLogger.Log("There is no data from VIF! / Result Code : Fail");

                return;
            }

            // The caller is prefixed with "voice_", e.g. searchCaller "org.tizen.voice-client" is
            // sent as "voice_org.tizen.voice-client". The request gets its values as arguments,
            // since the StateMachine fields below are updated only after this call.
            ServerAPI.Instance.RequestCompoundSearch(voiceQueryGenerator.searchKeyword, voiceQueryGenerator.searchQueryBody, "voice_" + voiceQueryGenerator.searchCaller, voiceQueryGenerator.conversationID, voiceQueryGenerator.domain);


            // Marks the voice framework as the entry point and clears the preloading and Bixby
            // flags. rawData is what SetState adds as search_query.
            StateMachine.EnterPointState.preloading = false;
            StateMachine.EnterPointState.launchFromBixby = false;
            StateMachine.EnterPointState.launchFromVIF = true;
            StateMachine.VIFState.isPlayUtterance = voiceQueryGenerator.isPlayUtterance;
            StateMachine.VIFState.isFullscreenNeeded = voiceQueryGenerator.isFullscreenNeeded;
            StateMachine.VIFState.rawData = searchTermRaw;   // Raw User Utterance


            SearchLogger.Log("searchKeyword =" + voiceQueryGenerator.searchKeyword);
            SearchLogger.Log("searchQueryBody =" + voiceQueryGenerator.searchQueryBody);
            SearchLogger.Log("searchFullUtterance =" + voiceQueryGenerator.searchFullUtterance);
            SearchLogger.Log("is Play Utterance : " + StateMachine.VIFState.isPlayUtterance);
            SearchLogger.Log("is Full Screen Needed : " + StateMachine.VIFState.isFullscreenNeeded);
            SearchLogger.Log("StateMachine.SearchResultViewState.shownViewType = " + StateMachine.SearchResultViewState.shownViewType);
            FunctionProvider.Instance.PerformanceCheck("SHOW_VOICE_RESULT_START");

            StateMachine.EntryViewState.inputKeyword = voiceQueryGenerator.searchKeyword;
            StateMachine.SearchQueryState.conversationID = voiceQueryGenerator.conversationID;
            StateMachine.SearchQueryState.isVoiceQuery = true;
            StateMachine.SearchQueryState.voiceParameters = voiceQueryGenerator.searchParams;
            StateMachine.SearchQueryState.voiceKeywords = voiceQueryGenerator.searchKeywords;
            // SetState returns false while this is empty or whitespace.
            StateMachine.SearchQueryState.currentFullUtterance = voiceQueryGenerator.searchFullUtterance;
            StateMachine.SearchQueryState.numOfVoiceKeywords = voiceQueryGenerator.searchKeywords.Count;
            StateMachine.SearchQueryState.voiceCallerAppID = voiceQueryGenerator.searchCaller;
            // A substring test: any caller ID that does not contain "org.tizen.voice-client"
            // counts as a third-party assistant.
            StateMachine.EnterPointState.launchFromThirdPartVoiceAssistant = !voiceQueryGenerator.searchCaller.Contains("org.tizen.voice-client");
            // isFallback takes precedence over isVPS. The message is "(fallback)", then
            // "(presearch)", otherwise empty.
            if (voiceQueryGenerator.isFallback)
            {
                StateMachine.VIFState.fallbackMessage = "(fallback)";
            }
            else if (voiceQueryGenerator.isVPS)
            {
                StateMachine.VIFState.fallbackMessage = "(presearch)";
            }
            else
            {
                StateMachine.VIFState.fallbackMessage = "";
            }
            // KPI EV008 is sent only when the KPI page is the landing page and the shown view is
            // still the initial landing view.
            if (KpiLogger.Instance.currentPage == KpiConstants.PageName.LandingPage
                && StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.INIT_LANDING_PAGE_VIEW_TYPE)
            {
                KpiLogger.Instance.SendKpiEV008(voiceQueryGenerator.searchFullUtterance);
            }
            // Fired last, so listeners see every field set above already updated.
            EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_UPDATE_VIF_STATE, null);
         }

        protected override bool OnChangeScreenFitMode(MediaFunctionMode value) // "MORE" for up arrow
        {
            SearchLogger.Log(value.ToString());
            // Minimize and any other mode are declined. Maximize sends the same "MORE" event as
            // VoiceNavigation.More, but only when the up arrow may be shown.
            switch (value)
            {
                case MediaFunctionMode.Minimize:
                    return false;
                case MediaFunctionMode.Maximize: // "MORE" for up arrow
                    if (UpArrow.CheckArrowShowCondition())
                    {
                        EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_VOICE_NAVIGATION, "MORE");
                        return true;
                    }
                    return false;

                default:
                    return false;
            }
        }

        protected override bool OnNavigation(VoiceNavigation vn) // "MORE" for up arrow
        {
            SearchLogger.Log(vn.ToString());
            switch (vn)
            {

                case VoiceNavigation.More:
                    if (UpArrow.CheckArrowShowCondition())
                    {
                        EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_VOICE_NAVIGATION, "MORE");
                        return true;
                    }
                    return false;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Ignored while the detail view is shown. The enum value is used as a number, so only
        /// positive values pass, e.g. a selection whose value is 3 triggers the ordinal-selection
        /// event with 3, while 0 or below is rejected.
        /// </summary>
        protected override bool OnSelection(VoiceSelection vs)
        {
            SearchLogger.Log(vs.ToString());
            if(StateMachine.DetailViewState.isShown)
            {
                SearchLogger.Log("Detail View is shown, return");
                return false;
            }
            int idx = (int)vs;
            if(idx <= 0)
            {
                SearchLogger.Log("VoiceSelection idx is not valid!");
                return false;
            }
            else
            {
                EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_VOICE_ORDINAL_SELECTION, idx);
                return true;
            }      
        }
    }

    /// <summary>
    /// Owns the single MyHandler that receives framework callbacks, and manages starting,
    /// re-checking and stopping its listening.
    /// </summary>
    class VoiceInteractionMgr
    {
        public static readonly VoiceInteractionMgr Instance = new VoiceInteractionMgr();

        /// <summary>
        /// Stays null while nothing is listening or after every connection attempt has failed; the
        /// methods below use null to decide whether to create a new handler.
        /// </summary>
        private MyHandler myHandler = null;

        public VoiceInteractionMgr()
        {
            
        }

        public void Init()
        {
            SearchLogger.Log("[VIF] Init called!");

            StartVIFListening(3);
        }

        /// <summary>
        /// A recursive retry that is not awaited: with counter 3, a failure waits 2000 ms and calls
        /// again with 2, then 1, and the call with 0 logs the final failure. That gives three
        /// attempts in all, and Init returns before any retry runs. A non-null handler makes this a
        /// no-op.
        /// </summary>
        public async void StartVIFListening(int counter = 3)
        {
            SearchLogger.Log("");

            if(counter <= 0)
            {
                SearchLogger.Log("Counter = 0, failed finally...");

                myHandler = null;
                return;
            }

            if (myHandler == null)
            {
                try
                {

                    // The handler is assigned before listening starts. If starting throws, it is
                    // set back to null so that the retry builds a new handler.
                    myHandler = new MyHandler();
                    myHandler.StartListeningVoiceInteractionAction();

                }
                catch (Exception e)
                {
                    myHandler = null;
                    SearchLogger.Log("VIF Connection Failed! Wait for 2000 ms and reconnect...");
                    SearchLogger.Log(e.ToString());
                    await Task.Delay(2000);
                    StartVIFListening(counter - 1);
                }
            }
            else
            {
                SearchLogger.Log("Already init!");
            }
        }

        /// <summary>
        /// With an existing handler it calls StartListeningVoiceInteractionAction again. If that
        /// throws, it discards the handler and begins a new three-attempt sequence. With no handler
        /// it starts that sequence directly.
        /// </summary>
        public void EnsureVIFListening()
        {
            SearchLogger.Log("[VIF] EnsureVIFListening called!");
            if (myHandler != null)
            {
                try
                {
                    myHandler.StartListeningVoiceInteractionAction();
                    SearchLogger.Log("Connection Ensured!");
                }
                catch (Exception e)
                {
                    myHandler = null;
                    SearchLogger.Log("VIF Connection Failed! Start Reconnection!");
                    SearchLogger.Log(e.ToString());
                    StartVIFListening(3);
                }
            }
            else 
            {
                StartVIFListening(3);
            }
            
        }

        public void StopVIFListening()
        {
            SearchLogger.Log("");
            // The handler is kept after stopping, so a later StartVIFListening only logs "Already
            // init!". EnsureVIFListening restarts listening on the same handler.
            myHandler?.StopListeningVoiceInteractionAction();
        }

        public void RunVIFSearch(string searchTermRaw)
        {
            // Does nothing when no handler exists, e.g. before Init or after all attempts have
            // failed.
            myHandler?.RunVIFSearch(searchTermRaw);
        }

    }
}
