/*
 * Loads cached banner data from search storage into a list of BannerImageData, but only when the
 * cache matches the current country, language and time window, and keeps a launch counter in
 * storage. All of the work happens once, in the constructor; afterwards callers only read the
 * parsed list. When the cache check fails, the list stays empty and the launch counter is neither
 * read nor advanced.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Tizen.TV.Service.CommonSearch;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonSearch
{
    class MultiBannerCollection
    {
        /// <summary>
        /// Shared object built by the constructor below; Instance always hands out this same
        /// object.
        /// </summary>
        private static readonly MultiBannerCollection instance = new MultiBannerCollection();
        /// <summary>
        /// Holds the stored launch_count as it was before this launch's increment; stays 0 when the
        /// cache is rejected or nothing is stored.
        /// </summary>
        private int launchCount = 0;
        /// <summary>
        /// Filled by ParseBannersData in array order; GetBannerImageDatas returns this list itself,
        /// not a copy.
        /// </summary>
        private List<BannerImageData> bannerImages = new List<BannerImageData>();
        public static MultiBannerCollection Instance
        {
            get
            {
                return instance;
            }
        }
        public MultiBannerCollection()
        {
            var jsonFromStorage = SafeJsonElement.Parse(SearchStorage.Instance.GetItem("ug_data"));
            long currentTimestamp = TimeMgr.GetLaunchedTime();
            // The cache is rejected if any field is missing or if country or language differ from
            // the current settings. It is also rejected if the stored timestamp is more than
            // 3600000 behind the launch time. For example, stored 1000 and launch 3601001 differ
            // by 3600001 and are rejected, while a difference of exactly 3600000 is accepted.
            if (jsonFromStorage == null || jsonFromStorage["timestamp"] == null || ((currentTimestamp - long.Parse((string)jsonFromStorage["timestamp"], NumberStyles.Any, CultureInfo.InvariantCulture)) > 3600000) ||
                jsonFromStorage["countrycode"] == null || jsonFromStorage["vdlangcode"] == null || jsonFromStorage["cache_data"] == null ||
                (string)jsonFromStorage["countrycode"] != SystemSettingsWrapper.Instance.GetCountrycode() || (string)jsonFromStorage["vdlangcode"] != SystemSettingsWrapper.Instance.GetLanguage())
            {
                SearchLogger.Log("invalid cache data !!!");
                // Details are logged only when the stored text parsed into JSON at all.
                if (jsonFromStorage != null)
                {
                    SearchLogger.Log("Time : current:" + currentTimestamp + ", cache : " + (string)jsonFromStorage["timestamp"]);
                    SearchLogger.Log("country : current : " + SystemSettingsWrapper.Instance.GetCountrycode() + ", cache : " + (string)jsonFromStorage["countrycode"]);
                    SearchLogger.Log("Language : current : " + SystemSettingsWrapper.Instance.GetLanguage() + ", cache : " + (string)jsonFromStorage["vdlangcode"]);
                }
                // Returning here skips both banner parsing and the launch count update.
                return;
            }

            FunctionProvider.Instance.PerformanceCheck("BANNER_DATA_CACHE_PARSING_START");
            // cache_data is turned back into text and parsed again, and the banner array is taken
            // from data.rsp.payload.banners inside it.
            var bannerData = SafeJsonElement.Parse(jsonFromStorage["cache_data"].ToString());
            ParseBannersData(bannerData["data"]["rsp"]["payload"]["banners"]);
            FunctionProvider.Instance.PerformanceCheck("BANNER_DATA_CACHE_PARSING_END");

            SearchLogger.Log("----start get launch count----");
            string launchCountStr = SearchStorage.Instance.GetItem("launch_count");

            SearchLogger.Log("----launchCountStr:" + launchCountStr);

            // A missing or empty value leaves the count at 0, so the first launch stores 1; a
            // stored 4 gives launchCount 4 and writes 5.
            if (!string.IsNullOrEmpty(launchCountStr))
            {
                launchCount = int.Parse(launchCountStr, CultureInfo.InvariantCulture);
            }

            SearchStorage.Instance.SetItem("launch_count", (launchCount + 1).ToString());

            SearchLogger.Log("----launchCount = " + launchCount.ToString());

            SearchLogger.Log("----start get launch count----");

        }

        public string GetBannerImage()
        {

            return "";
        }

        public List<BannerImageData> GetBannerImageDatas()
        {
            return bannerImages;
        }

        public int GetBannerImageDatasCount()
        {
            return bannerImages.Count;
        }

        private void ParseBannersData(SafeJsonElement banners)
        {
            // Anything other than a non-empty array leaves bannerImages unchanged.
            if (banners == null || !banners.IsArray || banners.Count < 1)
            {
                SearchLogger.Log("----- banners error !!! banners == null || banners.IsArray == false || banners.Count < 1 !!! return !!! ");
                return;
            }
            // Each array element becomes one BannerImageData, in the same order.
            for (int i = 0; i < banners.Count; i++)
            {
                BannerImageData bannerImageData = new BannerImageData(banners[i]);
                bannerImages.Add(bannerImageData);
            }
            SearchLogger.Log("----- end");
        }
    }
}
