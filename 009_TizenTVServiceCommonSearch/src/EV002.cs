/*
 * Builds the IME_SEARCH KPI record for a typed search. The constructor adds items in a fixed
 * order: the typed keyword comes from StateMachine.EntryViewState, result flags come from the
 * query and result-view states, and the search method, expected category and caller come from
 * KpiLogger and CommonFunction.
 */
using StateMachine = Tizen.TV.Service.CommonSearch.StateMachine;

namespace Tizen.TV.Service.CommonSearch
{
    public class EV002 : KpiCategory
    {
        protected override string eventName => "IME_SEARCH";
        public EV002(string resultCount, string firstResultCategory)
        {
            items.Add(new KpiItem(KpiLogger.KpiKey.appver));
            items.Add(new KpiItem(KpiLogger.KpiKey.target_group));
            items.Add(new KpiItem(KpiLogger.KpiKey.keyword, StateMachine.EntryViewState.inputKeyword));
            // The length is the character count of inputKeyword itself, which is read directly and
            // so must not be null here.
            items.Add(new KpiItem(KpiLogger.KpiKey.keyword_length, StateMachine.EntryViewState.inputKeyword.Length.ToString()));
            items.Add(new KpiItem(KpiLogger.KpiKey.result_n, resultCount));
            items.Add(new KpiItem(KpiLogger.KpiKey.dms, StateMachine.SearchQueryState.isDeepMediaSearchResult ? "y" : "n"));
            // Each boolean state flag is written as "y" or "n".
            items.Add(new KpiItem(KpiLogger.KpiKey.yt, StateMachine.SearchResultViewState.isYoutubeResultShow ? "y" : "n"));
            items.Add(new KpiItem(KpiLogger.KpiKey.autokeyword, StateMachine.SearchQueryState.isAutoKeyword ? "y" : "n"));
            items.Add(new KpiItem(KpiLogger.KpiKey.search_method, KpiLogger.Instance.GetSearchMethod()));
            items.Add(new KpiItem(KpiLogger.KpiKey.search_domain, CommonFunction.GetCallerID()));
            items.Add(new KpiItem(KpiLogger.KpiKey.expected_category, KpiLogger.Instance.expectedCategory));
            items.Add(new KpiItem(KpiLogger.KpiKey.result_category, firstResultCategory));
        }
    }
}
