/*
 * Builds the CLOSE_IME KPI record with the same items as the OPEN_IME record, then appends du
 * last, taken unchanged from the constructor argument.
 */
using StateMachine = Tizen.TV.Service.CommonSearch.StateMachine;

namespace Tizen.TV.Service.CommonSearch
{
    public class EV006 : KpiCategory
    {
        protected override string eventName => "CLOSE_IME";
        public EV006(string method, string du)
        {
            items.Add(new KpiItem(KpiLogger.KpiKey.appver));
            items.Add(new KpiItem(KpiLogger.KpiKey.target_group));
            items.Add(new KpiItem(KpiLogger.KpiKey.caller, CommonFunction.GetCallerID()));
            items.Add(new KpiItem(KpiLogger.KpiKey.method, method));
            items.Add(new KpiItem(KpiLogger.KpiKey.du, du));
        }
    }
}
