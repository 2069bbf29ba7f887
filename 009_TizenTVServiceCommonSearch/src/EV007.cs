/*
 * Builds the HISTORY KPI record from its four arguments, placed after the common appver and
 * target_group items.
 */
using StateMachine = Tizen.TV.Service.CommonSearch.StateMachine;

namespace Tizen.TV.Service.CommonSearch
{
    public class EV007 : KpiCategory
    {
        protected override string eventName => "HISTORY";
        public EV007(string type,int order,string status,string keyword)
        {
            items.Add(new KpiItem(KpiLogger.KpiKey.appver));
            items.Add(new KpiItem(KpiLogger.KpiKey.target_group));
            items.Add(new KpiItem(KpiLogger.KpiKey.type, type));
            // The integer order is stored as decimal text, so position 2 is logged as "2".
            items.Add(new KpiItem(KpiLogger.KpiKey.order, order.ToString()));
            items.Add(new KpiItem(KpiLogger.KpiKey.status, status));
            items.Add(new KpiItem(KpiLogger.KpiKey.keyword, keyword));
        }
    }
}
