/*
 * Builds the VOICE_HINT KPI record. It reports whether VoiceHintCollection finds any voice hint
 * matching the given utterance, and which app made the voice request.
 */
using StateMachine = Tizen.TV.Service.CommonSearch.StateMachine;

namespace Tizen.TV.Service.CommonSearch
{
    public class EV008 : KpiCategory
    {
        protected override string eventName => "VOICE_HINT";

        public EV008(string searchUtterance)
        {
            items.Add(new KpiItem(KpiLogger.KpiKey.appver));
            items.Add(new KpiItem(KpiLogger.KpiKey.target_group));
            items.Add(new KpiItem(KpiLogger.KpiKey.hint_matched, VoiceHintCollection.Instance.isThereAnyMatchedVoiceHint(searchUtterance) ? "y" : "n"));
            items.Add(new KpiItem(KpiLogger.KpiKey.va, StateMachine.SearchQueryState.voiceCallerAppID));
        }
    }
}
