/*
 * A grid list that keeps its first data group as a flat model list, five items to a row, and
 * builds a GridBridge over it.
 */
using System.Collections.Generic;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>The store's grid of apps, SpanCount a row: one app item a model.</summary>
    public class GridViewEx : StoreListView
    {
        public GridViewEx(CommonDefines.GridType type, string preset) : base(preset)
        {
            GridType = type;
            SpanCount = 5;
        }

        public CommonDefines.GridType GridType { get; }

        public List<object> DataList { get; set; } = new List<object>();

        protected override void SetData(List<List<object>> groups)
        {
            // Only the first group is kept. An empty groups list gives an empty DataList.
            DataList = groups.Count > 0 ? groups[0] : new List<object>();
            base.SetData(groups);
        }

        public void CreateBridge(bool isGamerPack, string name)
        {
            // The bridge shares the DataList object, so models the bridge adds also appear in
            // DataList. A bridge made before SetData shows the old list.
            SetBridge(new GridBridge(DataList, isGamerPack, name));
        }
    }
}
