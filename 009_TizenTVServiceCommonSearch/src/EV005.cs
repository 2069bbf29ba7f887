/*
 * Builds the OPEN_IME KPI record from the common appver and target_group items, the caller ID from
 * CommonFunction.GetCallerID and the method string passed in.
 */
using StateMachine = Tizen.TV.Service.CommonSearch.StateMachine;

namespace Tizen.TV.Service.CommonSearch
{
    public class EV005 : KpiCategory
    {
        protected override string eventName => "OPEN_IME";
        public EV005(string method)
        {
            items.Add(new KpiItem(KpiLogger.KpiKey.appver));
            items.Add(new KpiItem(KpiLogger.KpiKey.target_group));
            items.Add(new KpiItem(KpiLogger.KpiKey.caller, CommonFunction.GetCallerID()));
            items.Add(new KpiItem(KpiLogger.KpiKey.method, method));
        }
    }
}
