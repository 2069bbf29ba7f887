/*
 * Builds the CONTENT_IMPRESSION KPI record by folding a map of impressions into pipe-separated
 * lists. Each inner dictionary describes one impression, and only those carrying all four of
 * group_title, group_pos, group_tag and entity_pos are kept. Their values are appended to four
 * parallel lists, so the n-th field of every list belongs to the same impression. The page values
 * come from KpiLogger.Instance.
 */
using System.Collections.Generic;
using StateMachine = Tizen.TV.Service.CommonSearch.StateMachine;

using static Tizen.TV.Service.CommonSearch.KpiLogger;

namespace Tizen.TV.Service.CommonSearch
{
    public class EV900 : KpiCategory
    {
        protected override string eventName => "CONTENT_IMPRESSION";
        public EV900(Dictionary<string, Dictionary<KpiLogger.KpiKey,string>> data)
        {
            List<string> groupName = new List<string>();
            List<string> groupPositions = new List<string>();
            List<string> tagNames = new List<string>();
            List<string> entityPositions = new List<string>();

            foreach(var impressionKeyValue in data)
            {
                // For a null inner dictionary the ?. chain yields null, and != true treats that
                // like a missing key, so the entry is skipped like an incomplete one.
                if (impressionKeyValue.Value?.ContainsKey(KpiKey.group_title) != true)
                {
                    continue;
                }
                if (impressionKeyValue.Value.ContainsKey(KpiKey.group_pos) != true)
                {
                    continue;
                }
                if (impressionKeyValue.Value.ContainsKey(KpiKey.group_tag) != true)
                {
                    continue;
                }
                if (impressionKeyValue.Value.ContainsKey(KpiKey.entity_pos) != true)
                {
                    continue;
                }
                groupName.Add(impressionKeyValue.Value[KpiKey.group_title]);
                tagNames.Add(impressionKeyValue.Value[KpiKey.group_tag]);
                groupPositions.Add(impressionKeyValue.Value[KpiKey.group_pos]);
                entityPositions.Add(impressionKeyValue.Value[KpiKey.entity_pos]);
            }

            items.Add(new KpiItem(KpiLogger.KpiKey.appver));
            items.Add(new KpiItem(KpiLogger.KpiKey.target_group));
            items.Add(new KpiItem(KpiLogger.KpiKey.previous_page, KpiLogger.Instance.prevPage));
            items.Add(new KpiItem(KpiLogger.KpiKey.current_page, KpiLogger.Instance.currentPage));
            // Lists are joined in the dictionary's enumeration order: two kept impressions titled
            // A and B give "A|B", and an empty or fully skipped map gives empty strings.
            items.Add(new KpiItem(KpiLogger.KpiKey.group_tag, string.Join("|", tagNames)));
            items.Add(new KpiItem(KpiLogger.KpiKey.group_title, string.Join("|", groupName)));
            items.Add(new KpiItem(KpiLogger.KpiKey.group_pos, string.Join("|", groupPositions)));
            items.Add(new KpiItem(KpiLogger.KpiKey.entity_pos, string.Join("|", entityPositions)));
        }
    }
}
