/*
 * A vertical list that keeps every data group and builds a ListVBridge over them. The bridge makes
 * its item views according to ListType.
 */
using System.Collections.Generic;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>The store's vertical lists; their items are made for the list's type.</summary>
    public class ListVEx : StoreListView
    {
        public ListVEx(CommonDefines.ListType type, string preset) : base(preset)
        {
            ListType = type;
        }

        public List<List<object>> DataList { get; set; } = new List<List<object>>();

        protected override void SetData(List<List<object>> groups)
        {
            // The groups list is kept as given, not copied, so the bridge made later shares it.
            DataList = groups;
            base.SetData(groups);
        }

        public CommonDefines.ListType ListType { get; }

        public void CreateBridge(string name, int groupIndex)
        {
            // The bridge is built over the DataList current at this call. A later SetData replaces
            // DataList but not the bridge's data.
            SetBridge(new ListVBridge(DataList, ListType, name));
        }
    }
}
