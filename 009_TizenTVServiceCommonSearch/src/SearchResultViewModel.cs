/*
 * Drives best-match search results. The constructor attaches the domain and category collections
 * to a SearchResultCollection and binds SearchResultDataReady as its parse-finish callback.
 * FetchBestMatch and FetchVoiceData first clear all result data and store the keyword in
 * EntryViewState. FetchBestMatch then picks a text or voice method and sends a request through
 * ServerAPI, while FetchVoiceData parses voice JSON it already holds. Each parse outcome becomes
 * mediator events and, while a partial result view is visible, an utterance recommender state.
 */
using Tizen.TV.Service.Flux;
using Tizen.TV.Service.Flux.SAF;
using static Tizen.TV.Service.CommonSearch.CommonDefine;
using Tizen.TV.Service.CommonSearch.StateMachine;
using Tizen.NUI;
using System;
using System.Text.Json;

namespace Tizen.TV.Service.CommonSearch
{
    class SearchResultViewModel : ViewModelBase
    {    
        public SearchResultCollection searchResultCollection;

        public DomainCollection DomainList
        {
            get
            {
                return searchResultCollection.domainCollection;
            }
        }

        public CategoryCollection[] CategoryLists
        {
            get
            {
                return searchResultCollection.categoryCollections.getCollectionArray();
            }
        }

        /// <summary>
        /// Reset by every FetchBestMatch call before it is sent to RequestBestMatch. FetchVoiceData
        /// sets it to voice but does not send it anywhere.
        /// </summary>
        string searchMethod = "text";

        public SearchResultViewModel(SearchResultCollection collectionA,  DomainCollection collectionB, CategoryCollections collectionC) 
        : base(null)
        {
            SearchLogger.Log("start");
            this.searchResultCollection = collectionA;
            this.searchResultCollection.BindParseFinishAction(SearchResultDataReady);

            searchResultCollection.domainCollection = collectionB;

            searchResultCollection.categoryCollections = collectionC;
        }

        /// <summary>
        /// Every failure branch first triggers the full-search no-results event and then its
        /// specific popup. Server-error payloads are passed as a string, which is empty when o is
        /// null, so the popup never receives a null object.
        /// </summary>
        private void SearchResultDataReady(eParseResultType result, Object o = null)
        {
            SearchLogger.Log("result: " + result.ToString());
            if (result == eParseResultType.TYPE_SUCCESS)
            {
                EventMediator.Trigger(Event.COMMONSEARCH_PARSE_BEST_MATCH_RESULTS_SUCCESS, null);
                // The recommender state changes only when the partial result view is the shown
                // type and the window is visible. Full views and hidden windows skip this step,
                // and so do all failure branches.
                if (SearchResultViewState.shownViewType == Shown_View_Type.PARTIAL_SEARCH_RESULT_VIEW_TYPE && Window.Instance.IsVisible())
                {
                    UtteranceRecommenderController.Instance.SetState(UtteranceRecommenderController.URState.partialResultState);
                }
            }
            else if (result == eParseResultType.TYPE_FAIL_NO_RESULTS)
            {
                EventMediator.Trigger(Event.COMMONSEARCH_FULLSEARCH_NO_RESULTS, null);
                if (SearchResultViewState.shownViewType == Shown_View_Type.PARTIAL_SEARCH_RESULT_VIEW_TYPE && Window.Instance.IsVisible())
                {
                    UtteranceRecommenderController.Instance.SetState(UtteranceRecommenderController.URState.partialNoResultState);
                }
            }
            else if (result == eParseResultType.TYPE_FAIL_SERVER_ERROR)
            {
                EventMediator.Trigger(Event.COMMONSEARCH_FULLSEARCH_NO_RESULTS, null);
                string content = "";
                if (o != null)
                {
                    content = o.ToString();
                }
                EventMediator.Trigger(Event.COMMONSEARCH_SHOW_SERVER_ERROR_POPUP_4_3, content);
            }
            else if (result == eParseResultType.TYPE_FAIL_VDCURL_ERROR)
            {
                EventMediator.Trigger(Event.COMMONSEARCH_FULLSEARCH_NO_RESULTS, null);
                EventMediator.Trigger(Event.COMMONSEARCH_SHOW_NETWORK_ERROR_POPUP, null);
            }
            else if (result == eParseResultType.TYPE_RECOVERABLE_SERVER_ERROR)
            {
                EventMediator.Trigger(Event.COMMONSEARCH_FULLSEARCH_NO_RESULTS, null);
                string content = "";
                if (o != null)
                {
                    content = o.ToString();
                }
                EventMediator.Trigger(Event.COMMONSEARCH_SHOW_SERVER_ERROR_POPUP_4_13, content);
            }
        }


        public void Dispose()
        {
            SearchLogger.Log("-----");
            this.searchResultCollection.UnBindParseFinishAction(SearchResultDataReady);
            searchResultCollection.Dispose();
        }

        public void FetchBestMatch(string keyword)
        {
            SearchLogger.Log("-----inputed keyword : " + keyword);
            ClearSearchResultData();

            // Voice is chosen only when no JSON is stored (length zero) and the enter point is
            // voice. Any other combination, for example a voice entry that already has JSON, sends
            // text.
            if(EnterPointState.strJson.Length <= 0 && EnterPointState.enterPoint == "voice")
            {
                SearchLogger.Log(" MainView.mainViewData.enterPoint == org.tizen.voice-app, set method == voice");
                searchMethod = "voice";
            }
            else
            {
                SearchLogger.Log(" MainView.mainViewData.enterPoint != org.tizen.voice-app, set method == text");
                searchMethod = "text";
            }


            EntryViewState.inputKeyword = keyword;

            // When the caller is the search-all app, a best-match request goes out with the method
            // chosen above. Any other caller gets RequestIndividualData, which takes no method
            // argument.
            if (CommonFunction.GetCallerID() == CommonFunction.GetSearchAllAppName())
            {
                ServerAPI.Instance.RequestBestMatch(keyword, searchMethod);
            }
            else
            {
                ServerAPI.Instance.RequestIndividualData(keyword);
            }
        }

        public void FetchVoiceData(string keyword, SafeJsonElement jsonData)
        {
            SearchLogger.Log("-----inputed keyword : " + keyword);
            ClearSearchResultData();
            
            searchMethod = "voice";
            EntryViewState.inputKeyword = keyword;
            // No server request is made here. The voice JSON is parsed directly into the freshly
            // cleared collection.
            searchResultCollection.ParseVoiceData(jsonData);
        }

        public void ClearSearchResultData()
        {
            this.searchResultCollection.ClearAllCollection();
        }
    }
}
