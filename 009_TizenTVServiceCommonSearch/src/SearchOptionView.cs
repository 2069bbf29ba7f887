using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// A button of the search options row (settings, web search, clear all): its icon and text.
    /// </summary>
    internal class SearchOptionView : ButtonBasicText
    {
        public SearchOptionModel Model { get; private set; }

        public SearchOptionView() : base("C_ButtonBasicIcon_01")
        {
            Focusable = true;
        }

        public void BindData(SearchOptionModel model)
        {
            Model = model;
            Name = model?.name;
            Text = model?.text;
        }
    }
}
