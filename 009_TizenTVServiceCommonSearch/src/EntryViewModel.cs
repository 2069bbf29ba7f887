/*
 * Connects an auto-keyword collection to the app's event system. Fetch clears the collection,
 * stores the keyword in EntryViewState and requests auto keywords from ServerAPI. When parsing
 * finishes, the collection calls DataReady, which turns the parse result into a show-keywords
 * event or an error-popup event. Dispose unbinds that callback before disposing the collection.
 */
using Tizen.TV.Service.Flux;
using Tizen.TV.Service.Flux.SAF;
using static Tizen.TV.Service.CommonSearch.CommonDefine;
using Tizen.TV.Service.CommonSearch.StateMachine;
using System;
using System.Text.Json;
using Tizen.Applications;

namespace Tizen.TV.Service.CommonSearch
{
    public class EntryViewModel : ViewModelBase
    {
        public BaseCollection autoKeywordCollection;
        public EntryViewModel(BaseCollection collection)
            : base(null)
        {
            SearchLogger.Log("start");
            this.autoKeywordCollection = collection;
            // Dispose must unbind this same DataReady delegate, or the collection keeps calling
            // back into a disposed view model.
            this.autoKeywordCollection.BindParseFinishAction(DataReady);
        }

        public void Dispose()
        {
            SearchLogger.Log();
            this.autoKeywordCollection.UnBindParseFinishAction(DataReady);
            autoKeywordCollection.Dispose();
        }
        /// <summary>
        /// Result types not matched below, such as TYPE_FAIL_NO_RESULTS, trigger no event. Only the
        /// two server-error branches pass o on to their popup.
        /// </summary>
        public void DataReady(eParseResultType result, Object o = null)
        {
            SearchLogger.Log("result: " + result.ToString());
            if (result == eParseResultType.TYPE_SUCCESS)
            {
                EventMediator.Trigger(Event.COMMONSEARCH_SHOW_AUTO_KEYWORDS, null);
            }
            else if (result == eParseResultType.TYPE_FAIL_SERVER_ERROR)
            {
                EventMediator.Trigger(Event.COMMONSEARCH_SHOW_SERVER_ERROR_POPUP_4_3, o);
            }
            else if (result == eParseResultType.TYPE_FAIL_VDCURL_ERROR)
            {
                EventMediator.Trigger(Event.COMMONSEARCH_SHOW_NETWORK_ERROR_POPUP, null);
            }
            else if (result == eParseResultType.TYPE_RECOVERABLE_SERVER_ERROR)
            {
                EventMediator.Trigger(Event.COMMONSEARCH_SHOW_SERVER_ERROR_POPUP_4_13, o);
            }
        }


        public void Fetch(string keyword)
        {
            SearchLogger.Log("inputed keyword : " + keyword);
            // Null or empty input returns before anything is cleared, so the previous suggestions
            // and the stored keyword stay as they were.
            if (String.IsNullOrEmpty(keyword))
            {
                return;
            }
            autoKeywordCollection.ClearAll();
            EntryViewState.inputKeyword = keyword;

            ServerAPI.Instance.RequestAutoKeywords(keyword, "text");
        }
    }
}
