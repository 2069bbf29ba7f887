using System.Collections.Generic;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>The store's horizontal lists; their items are made for the list's linear type.</summary>
    public class ListHEx : StoreListView
    {
        public ListHEx(CommonDefines.LinearType type, string preset) : base(preset)
        {
            LinearType = type;
        }

        public List<List<object>> DataList { get; set; } = new List<List<object>>();

        protected override void SetData(List<List<object>> groups)
        {
            DataList = groups;
            base.SetData(groups);
        }

        public CommonDefines.LinearType LinearType { get; }

        /// <summary>A bridge for the given data, else for the list's own DataList.</summary>
        public void CreateBridge(List<List<object>> data, int groupIndex, string name)
        {
            SetBridge(new ListHBridge(data ?? DataList, LinearType, "", groupIndex, name));
        }
    }
}
