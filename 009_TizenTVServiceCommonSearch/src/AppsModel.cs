namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// An app ("app"): launched, or opened in the store where it is not installed.
    /// </summary>
    public class AppsModel : BaseModel
    {
        public string appID = "";

        public AppsModel(SafeJsonElement model) : base(model)
        {
            itemViewType = (int)ItemViewType.APPS;
            appID = (string)model?["app_id"] ?? "";
            imagePath = (string)model?["icon"]?["images"]?["url"] ?? (string)model?["image_url"] ?? "";
            thumbnailRatioType = Types.ImageRatio.TYPE_1_1;
        }
    }

    public class RecentAppsModel : AppsModel
    {
        public RecentAppsModel(SafeJsonElement model) : base(model)
        {
            itemViewType = (int)ItemViewType.RECENT_APPS;
        }
    }
}
