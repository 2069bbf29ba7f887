namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// A button of the search options row or a list's end (web search, settings, clear all): its view type
    /// (CommonDefine.ItemViewType), name, icon and text.
    /// </summary>
    public class SearchOptionModel
    {
        /// <summary>
        /// The option that DataBridge shows in a row of items: the recently viewed row's Clear all (the settings
        /// option, SEARCH_OPTION_SETTINGS, is SearchOptionsBridge's).
        /// </summary>
        public const int SEARCH_OPTION_WEB = CommonDefine.ItemViewType.RECENT_DELETE_BUTTON;

        public int viewType;
        public string name = "";
        public string imageUrl = "";
        public string text = "";
    }
}
