using System;
using System.Collections.Generic;
using Tizen.TV.Service.SAFSdk;

namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// The landing page's poster cache over the image cache utility plug-in (SAFImageCachePlugin). Posters
    /// are queued by AddImage and downloaded together by AddImageList; a banner is downloaded at once and
    /// its address kept for GetCachedBannerImagePath.
    /// </summary>
    public class ImageCachePluginWrapper
    {
        private static readonly ImageCachePluginWrapper instance = new ImageCachePluginWrapper();
        private readonly List<string> pendingList = new List<string>();
        private readonly IUtilityPlugInBase imageCachePlugIn;
        private string bannerUrl;

        public static ImageCachePluginWrapper Instance
        {
            get
            {
                return instance;
            }
        }

        protected ImageCachePluginWrapper(string cacheFolder = "ImageCache", int fileCountLimit = 50)
        {
            try
            {
                imageCachePlugIn = UtilityPlugInFactory.Instance.CreateUtilityPlugIn("SAFImageCachePlugin");
                imageCachePlugIn?.CallAPI("InitEnv", FunctionProvider.Instance.GetCommonSearchPath() + "shared/trusted/" + cacheFolder, 1024, 10240, fileCountLimit);
            }
            catch (Exception e)
            {
                SearchLogger.E("SAFImageCachePlugin: " + e.Message);
            }
        }

        public void AddImage(string url, bool isBanner = false)
        {
            if (string.IsNullOrEmpty(url))
            {
                return;
            }
            if (isBanner)
            {
                bannerUrl = url;
                imageCachePlugIn?.CallAPI("AddImage", url, true);
                return;
            }
            lock (pendingList)
            {
                pendingList.Add(url);
            }
        }

        public void AddImageList()
        {
            List<string> urlList;
            lock (pendingList)
            {
                urlList = new List<string>(pendingList);
                pendingList.Clear();
            }
            if (urlList.Count > 0)
            {
                imageCachePlugIn?.CallAPI("AddImageList", urlList, true);
            }
        }

        /// <summary>
        /// The cached file of the url, or the url itself where it is not cached (yet).
        /// </summary>
        public string GetCachedImagePath(string url)
        {
            if (string.IsNullOrEmpty(url) || imageCachePlugIn == null)
            {
                return url;
            }
            return imageCachePlugIn.CallAPI("GetCachedImagePath", url) as string ?? url;
        }

        /// <summary>
        /// The cached banner file, or null while no banner has been cached.
        /// </summary>
        public string GetCachedBannerImagePath()
        {
            if (string.IsNullOrEmpty(bannerUrl))
            {
                return null;
            }
            string path = GetCachedImagePath(bannerUrl);
            return path == bannerUrl ? null : path;
        }
    }
}
