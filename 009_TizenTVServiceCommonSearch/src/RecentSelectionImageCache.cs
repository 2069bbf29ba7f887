namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// The posters of the recently viewed items, cached by the image cache plug-in in a folder of their own
    /// and downloaded as soon as they are added.
    /// </summary>
    public class RecentSelectionImageCache : ImageCachePluginWrapper
    {
        private static readonly RecentSelectionImageCache instance = new RecentSelectionImageCache();

        public new static RecentSelectionImageCache Instance
        {
            get
            {
                return instance;
            }
        }

        private RecentSelectionImageCache() : base("RecentSelectionCache", 20)
        {
        }

        public void AddImage(string url)
        {
            AddImage(url, false);
            AddImageList();
        }
    }
}
