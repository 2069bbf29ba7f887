/*
 * Builds the VIEWMORE KPI record, holding the common appver and target_group items plus the method
 * string passed by the caller.
 */
using StateMachine = Tizen.TV.Service.CommonSearch.StateMachine;

namespace Tizen.TV.Service.CommonSearch
{
    public class EV004 : KpiCategory
    {
        protected override string eventName => "VIEWMORE";
        public EV004(string method)
        {
            items.Add(new KpiItem(KpiLogger.KpiKey.appver));
            items.Add(new KpiItem(KpiLogger.KpiKey.target_group));
            items.Add(new KpiItem(KpiLogger.KpiKey.method, method));
        }
    }
}
