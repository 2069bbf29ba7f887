/*
 * Builds artwork and ambient search results from server JSON. Each field is read from the first
 * source that is present and defaults to an empty string. The recent-items variant only swaps the
 * view type.
 */
namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// An artwork or ambient content ("art", "ambient"), opened in its app with deeplinkInfo.
    /// </summary>
    public class LifeStyleModel : BaseModel
    {
        public string deeplinkInfo = "";

        public LifeStyleModel(SafeJsonElement model) : base(model)
        {
            // Any type other than "ambient", null included, becomes ART.
            itemViewType = type == "ambient" ? (int)ItemViewType.AMBIENT : (int)ItemViewType.ART;
            // "deeplink_info" is preferred, then "content_id", then "".
            deeplinkInfo = (string)model?["deeplink_info"] ?? (string)model?["content_id"] ?? "";
            // The poster's image url is preferred, then "image_url", then "".
            imagePath = (string)model?["poster"]?["images"]?["url"] ?? (string)model?["image_url"] ?? "";
            CheckImageRatio(model?["poster"]?["images"]);
        }
    }

    public class RecentLifeStyleModel : LifeStyleModel
    {
        public RecentLifeStyleModel(SafeJsonElement model) : base(model)
        {
            // Runs after the base constructor, so this view type replaces AMBIENT or ART.
            itemViewType = (int)ItemViewType.RECENT_LIFESTYLE;
        }
    }
}
