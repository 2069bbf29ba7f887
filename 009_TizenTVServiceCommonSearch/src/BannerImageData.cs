namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// One banner of the landing page's multi banner: its image and where it leads.
    /// </summary>
    public class BannerImageData
    {
        public string imageUrl = "";
        public string title = "";
        public string deeplink = "";

        public BannerImageData(SafeJsonElement banner)
        {
            imageUrl = (string)banner?["image_url"] ?? "";
            title = (string)banner?["title"] ?? "";
            deeplink = (string)banner?["deeplink"] ?? "";
        }
    }
}
