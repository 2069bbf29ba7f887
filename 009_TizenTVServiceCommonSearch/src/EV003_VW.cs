/*
 * Builds the VW_SELECT KPI record for a selected result item. It mixes the constructor arguments
 * that describe the item with the current view type and the voice caller read from StateMachine.
 */
using StateMachine = Tizen.TV.Service.CommonSearch.StateMachine;

namespace Tizen.TV.Service.CommonSearch
{
    public class EV003_VW : KpiCategory
    {
        protected override string eventName => "VW_SELECT";
        public EV003_VW(string type, string itemCategory, int location, string title, string genre, string cpname, string price, string voiceSelect)
        {
            items.Add(new KpiItem(KpiLogger.KpiKey.appver));
            items.Add(new KpiItem(KpiLogger.KpiKey.target_group));
            items.Add(new KpiItem(KpiLogger.KpiKey.type,type));
            // Only PARTIAL_SEARCH_RESULT_VIEW_TYPE maps to "partial"; every other shown view type
            // is reported as "full".
            items.Add(new KpiItem(KpiLogger.KpiKey.screen, StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.PARTIAL_SEARCH_RESULT_VIEW_TYPE ? "partial" : "full"));
            items.Add(new KpiItem(KpiLogger.KpiKey.category, itemCategory));
            // The integer location is stored as its decimal text, e.g. 3 becomes "3".
            items.Add(new KpiItem(KpiLogger.KpiKey.location, location.ToString()));
            items.Add(new KpiItem(KpiLogger.KpiKey.search_method, KpiLogger.Instance.GetSearchMethod()));
            items.Add(new KpiItem(KpiLogger.KpiKey.title, title));
            items.Add(new KpiItem(KpiLogger.KpiKey.genre, genre));
            items.Add(new KpiItem(KpiLogger.KpiKey.cpname, cpname));
            items.Add(new KpiItem(KpiLogger.KpiKey.price, price));
            items.Add(new KpiItem(KpiLogger.KpiKey.va, StateMachine.SearchQueryState.voiceCallerAppID));
            items.Add(new KpiItem(KpiLogger.KpiKey.voice_select, voiceSelect));
        }
    }
}
