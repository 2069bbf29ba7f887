using System.Collections.Generic;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// The result categories in the order the result page shows them: index 0 is the best match, the others
    /// are the server's domains and the USB kinds. It also keeps the domains the search server offers
    /// (DomainAPI), cached in SearchStorage, from which the keyword field's hint is made.
    /// </summary>
    public class DomainCollection
    {
        private static readonly List<string> domainList = new List<string>
        {
            CommonDefine.ItemType.ESA_PARSE_TOP_RESULT_BEST_MATCH,
            CommonDefine.ItemType.ESA_PARSE_MOVIE_DATA,
            CommonDefine.ItemType.ESA_PARSE_TVSHOW_DATA,
            CommonDefine.ItemType.ESA_PARSE_UMD_CHANNEL_DATA,
            CommonDefine.ItemType.ESA_PARSE_VC_DATA,
            CommonDefine.ItemType.ESA_PARSE_APP_DATA,
            CommonDefine.ItemType.ESA_PARSE_YOUTUBE_DATA,
            CommonDefine.ItemType.ESA_PARSE_GAME_DATA,
            CommonDefine.ItemType.ESA_PARSE_ART_DATA,
            CommonDefine.ItemType.ESA_PARSE_AMBIENT_DATA,
            CommonDefine.ItemType.ESA_PARSE_WEB_DATA,
            CommonDefine.ItemType.ESA_PARSE_USB_VIDEO_DATA,
            CommonDefine.ItemType.ESA_PARSE_USB_PHOTO_DATA,
            CommonDefine.ItemType.ESA_PARSE_USB_MUSIC_DATA,
        };

        private static readonly Dictionary<string, string> categoryNames = new Dictionary<string, string>
        {
            { CommonDefine.ItemType.ESA_PARSE_TOP_RESULT_BEST_MATCH, "Top results" },
            { CommonDefine.ItemType.ESA_PARSE_MOVIE_DATA, "Movies" },
            { CommonDefine.ItemType.ESA_PARSE_TVSHOW_DATA, "TV shows" },
            { CommonDefine.ItemType.ESA_PARSE_UMD_CHANNEL_DATA, "Live TV" },
            { CommonDefine.ItemType.ESA_PARSE_VC_DATA, "TV Plus" },
            { CommonDefine.ItemType.ESA_PARSE_APP_DATA, "Apps" },
            { CommonDefine.ItemType.ESA_PARSE_YOUTUBE_DATA, "YouTube" },
            { CommonDefine.ItemType.ESA_PARSE_GAME_DATA, "Games" },
            { CommonDefine.ItemType.ESA_PARSE_ART_DATA, "Art" },
            { CommonDefine.ItemType.ESA_PARSE_AMBIENT_DATA, "Ambient" },
            { CommonDefine.ItemType.ESA_PARSE_WEB_DATA, "Internet" },
            { CommonDefine.ItemType.ESA_PARSE_USB_VIDEO_DATA, "USB videos" },
            { CommonDefine.ItemType.ESA_PARSE_USB_PHOTO_DATA, "USB photos" },
            { CommonDefine.ItemType.ESA_PARSE_USB_MUSIC_DATA, "USB music" },
        };

        public int DomainSize() => domainList.Count;

        public string GetDomainByIndex(int index) => index >= 0 && index < domainList.Count ? domainList[index] : "";

        /// <summary>
        /// The category index of an item type; "umd_epg" items go with the channels, "vc_tvod" with TV Plus
        /// and "webapp" with the internet. Unknown types give -1.
        /// </summary>
        public int Index(string domain)
        {
            switch (domain)
            {
                case CommonDefine.ItemType.ESA_PARSE_UMD_EPG_DATA:
                    domain = CommonDefine.ItemType.ESA_PARSE_UMD_CHANNEL_DATA;
                    break;
                case CommonDefine.ItemType.ESA_PARSE_VC_TVOD_DATA:
                    domain = CommonDefine.ItemType.ESA_PARSE_VC_DATA;
                    break;
                case CommonDefine.ItemType.ESA_PARSE_WEB_APP:
                    domain = CommonDefine.ItemType.ESA_PARSE_WEB_DATA;
                    break;
            }
            return domainList.IndexOf(domain);
        }

        public static string GetCategoryName(string domain) =>
            domain != null && categoryNames.TryGetValue(domain, out string name) ? name : domain ?? "";

        /// <summary>
        /// The keyword field's hint from the cached server domains ("Movies, TV shows, Apps"), or "" when none
        /// is cached for this country.
        /// </summary>
        public static string GetCachedDomainHintString()
        {
            string country = SearchStorage.Instance.GetItem("domain_cache_country");
            if (country != SystemSettingsWrapper.Instance.GetCountrycode())
            {
                return "";
            }
            SafeJsonElement domains = SafeJsonElement.Parse(SearchStorage.Instance.GetItem("domain_cache_data"));
            if (domains == null || !domains.IsArray)
            {
                return "";
            }
            var names = new List<string>();
            foreach (SafeJsonElement domain in domains)
            {
                names.Add(GetCategoryName(domain.ToString()));
            }
            return string.Join(", ", names);
        }

        /// <summary>
        /// Keeps the server's domain list for this country and tells the views.
        /// </summary>
        public static void CacheDomains(SafeJsonElement domains)
        {
            SearchStorage.Instance.SetItem("domain_cache_data", domains.ToJsonString());
            SearchStorage.Instance.SetItem("domain_cache_time", TimeMgr.GetCurUtcTimestamp().ToString());
            SearchStorage.Instance.SetItem("domain_cache_country", SystemSettingsWrapper.Instance.GetCountrycode());
            EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_DOMAIN_LIST_UPDATED, null);
        }
    }
}
