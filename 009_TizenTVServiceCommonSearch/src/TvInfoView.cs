using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// The debug overlay that shows the TV information JSON (from the debug popup and the hidden keys) as
    /// text over the search screen, until it is hidden.
    /// </summary>
    public class TvInfoView
    {
        public static readonly TvInfoView Instance = new TvInfoView();
        private TextLabel infoText;

        public void ShowTvInfo(SafeJsonElement tvInfo)
        {
            if (infoText == null)
            {
                infoText = new TextLabel { Name = "tvInfoView", Focusable = false };
                Window.Instance.GetDefaultLayer().Add(infoText);
            }
            infoText.Text = tvInfo?.ToPrettyJsonString() ?? "";
            infoText.Show();
        }

        public void HideTvInfo()
        {
            if (infoText != null)
            {
                infoText.Unparent();
                infoText.Dispose();
                infoText = null;
            }
        }
    }
}
