/*
 * Builds the VW_CONTENT_IMPRESSION KPI record the same way as the plain impression record, but it
 * also requires entity_id on each impression, emits it, and adds a track_info list. Incomplete or
 * null impressions are dropped whole, so the six parallel lists always have equal length and line
 * up by position.
 */
using System.Collections.Generic;
using StateMachine = Tizen.TV.Service.CommonSearch.StateMachine;

using static Tizen.TV.Service.CommonSearch.KpiLogger;

namespace Tizen.TV.Service.CommonSearch
{
    public class EV900_VW : KpiCategory
    {
        protected override string eventName => "VW_CONTENT_IMPRESSION";
        public EV900_VW(Dictionary<string, Dictionary<KpiLogger.KpiKey,string>> data)
        {

            List<string> groupName = new List<string>();
            List<string> groupPositions = new List<string>();
            List<string> tagNames = new List<string>();
            List<string> entityIDs = new List<string>();
            List<string> entityPositions = new List<string>();
            List<string> tracks = new List<string>();

            foreach(var impressionKeyValue in data)
            {
                // The ?. guards against a null inner dictionary: the comparison then yields null,
                // which is not true, so the entry is skipped.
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
                if (impressionKeyValue.Value.ContainsKey(KpiKey.entity_id) != true)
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

                entityIDs.Add(impressionKeyValue.Value[KpiKey.entity_id]);
                entityPositions.Add(impressionKeyValue.Value[KpiKey.entity_pos]);
                // Every kept impression contributes the fixed value "na", which keeps tracks
                // aligned with the other lists; three kept impressions give "na|na|na".
                tracks.Add("na");
            }

            items.Add(new KpiItem(KpiLogger.KpiKey.appver));
            items.Add(new KpiItem(KpiLogger.KpiKey.target_group));
            items.Add(new KpiItem(KpiLogger.KpiKey.previous_page, KpiLogger.Instance.prevPage));
            items.Add(new KpiItem(KpiLogger.KpiKey.current_page, KpiLogger.Instance.currentPage));
            items.Add(new KpiItem(KpiLogger.KpiKey.group_tag, string.Join("|", tagNames)));
            items.Add(new KpiItem(KpiLogger.KpiKey.group_title, string.Join("|", groupName)));
            items.Add(new KpiItem(KpiLogger.KpiKey.group_pos, string.Join("|", groupPositions)));
            // With kept impressions for entities e1 and e2 this yields "e1|e2", and their
            // entity_pos values sit at the same positions in their own list.
            items.Add(new KpiItem(KpiLogger.KpiKey.entity_id, string.Join("|", entityIDs)));
            items.Add(new KpiItem(KpiLogger.KpiKey.track_info, string.Join("|", tracks)));
            items.Add(new KpiItem(KpiLogger.KpiKey.entity_pos, string.Join("|", entityPositions)));
        }
    }
}
