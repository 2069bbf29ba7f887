/*
 * Builds a web-link search item with view type 0, taking both title and voice-touch text from
 * web_info.web_link, and speaks that link followed by a fixed resource string and a period.
 */
namespace Tizen.TV.Service.CommonSearch
{
    public class WebModel : BaseModel
    {
        public WebModel(SafeJsonElement model) : base(model)
        {
            this.itemViewType = 0;
            this.title = (string)model["web_info"]["web_link"];
            this.voiceTouchText = title;
        }

        public override string GetTtsText()
        {
            SearchLogger.Log("----- -----");
            ttsText.Clear();
            ttsText.Append(title);
            ttsText.Append(", ");

            ttsText.Append(SearchTextResources.TextResources.Resources.COM_SID_INTERNET_KR_NOTMODE);
            ttsText.Append(". ");
            return ttsText.ToString();
        }
    }
}
