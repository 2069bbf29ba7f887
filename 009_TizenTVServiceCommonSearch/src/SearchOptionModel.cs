namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// A button of the search options row or a list's end (web search, settings, clear all): its view type
    /// (CommonDefine.ItemViewType), name, icon and text.
    /// </summary>
    public class SearchOptionModel
    {
        public const int SEARCH_OPTION_WEB = CommonDefine.ItemViewType.SEARCH_OPTION_SETTINGS;

        public int viewType;
        public string name = "";
        public string imageUrl = "";
        public string text = "";
    }
}
