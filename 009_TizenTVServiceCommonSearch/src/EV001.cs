/*
 * Builds the VOICE_SEARCH KPI record. The constructor fills the inherited items list by combining
 * the two result values passed in with fields read from StateMachine.SearchQueryState when the
 * object is constructed, so that state must already describe the finished voice query.
 */
using StateMachine = Tizen.TV.Service.CommonSearch.StateMachine;

namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// Voice-search KPI event that reads the query state shared through StateMachine.
    /// </summary>
    public class EV001 : KpiCategory
    {
        protected override string eventName => "VOICE_SEARCH";
        public EV001(string resultCount, string firstResultCategory)
        {
            items.Add(new KpiItem(KpiLogger.KpiKey.appver));
            items.Add(new KpiItem(KpiLogger.KpiKey.target_group));
            items.Add(new KpiItem(KpiLogger.KpiKey.va, StateMachine.SearchQueryState.voiceCallerAppID));
            // A null parameter list becomes an empty string; otherwise the entries are
            // comma-joined, e.g. ["a","b"] gives "a,b".
            items.Add(new KpiItem(KpiLogger.KpiKey.parameter, StateMachine.SearchQueryState.voiceParameters == null ? "" : string.Join(",",StateMachine.SearchQueryState.voiceParameters)));
            string voiceKeyword = StateMachine.SearchQueryState.voiceKeywords != null ? string.Join(",", StateMachine.SearchQueryState.voiceKeywords) : "";
            items.Add(new KpiItem(KpiLogger.KpiKey.keyword, voiceKeyword));
            // The length counts the joined text with its commas, so keywords ["tv","news"] give
            // "tv,news" and a length of 7.
            items.Add(new KpiItem(KpiLogger.KpiKey.keyword_length, voiceKeyword.Length.ToString()));
            items.Add(new KpiItem(KpiLogger.KpiKey.result_n, resultCount));
            items.Add(new KpiItem(KpiLogger.KpiKey.dms, StateMachine.SearchQueryState.isDeepMediaSearchResult ? "y" : "n"));
            items.Add(new KpiItem(KpiLogger.KpiKey.result_category, firstResultCategory));
            items.Add(new KpiItem(KpiLogger.KpiKey.context_id, StateMachine.SearchQueryState.contextID));
            items.Add(new KpiItem(KpiLogger.KpiKey.contextual_search, StateMachine.SearchQueryState.isContextualSearchResult ? "y" : "n"));
        }
    }
}
