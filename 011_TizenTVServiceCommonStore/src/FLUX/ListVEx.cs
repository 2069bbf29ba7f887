namespace Tizen.TV.Service.CommonStore
{
    /// <summary>The store's vertical lists; their items are made for the list's type.</summary>
    public class ListVEx : StoreListView
    {
        public ListVEx(CommonDefines.ListType type, string preset) : base(preset)
        {
            ListType = type;
        }

        public CommonDefines.ListType ListType { get; }

        public void CreateBridge(string name, int groupIndex)
        {
            SetBridge(new ListVBridge(DataList, ListType, name));
        }
    }
}
