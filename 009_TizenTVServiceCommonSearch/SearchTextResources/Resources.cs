// The search plug-in's strings (009 names the class SearchTextResources.TextResources.Resources and loads
// SearchTextResources.dll at run time): one property an ID, looked up in Resources.resx for the current Culture.
using System.Globalization;
using System.Resources;

namespace SearchTextResources.TextResources
{
    /// <summary>
    /// Every member is static, and each property does a fresh lookup, so the text follows whatever
    /// culture is in force at the moment of the read.
    /// </summary>
    public class Resources
    {
        /// <summary>
        /// Created when the type is first used; the base name must equal the embedded resource's
        /// full name, namespace included, or every read throws MissingManifestResourceException.
        /// </summary>
        private static readonly ResourceManager resourceManager = new ResourceManager("SearchTextResources.TextResources.Resources", typeof(Resources).Assembly);

        /// <summary>
        /// A plain static property, so setting it changes lookups for all threads. When it is null,
        /// GetString uses the calling thread's CurrentUICulture.
        /// </summary>
        public static CultureInfo Culture { get; set; }

        /// <summary>
        /// Returns null when the id is found in neither the chosen culture's table nor its parent
        /// cultures or the neutral table.
        /// </summary>
        private static string Get(string id) => resourceManager.GetString(id, Culture);

        /// <summary>
        /// The key comes from nameof, so it is the property's name exactly as spelled; renaming a
        /// property changes the key it looks up, and the resx entry has to change with it.
        /// </summary>
        public static string COM_ENTER_YOUR_PIN => Get(nameof(COM_ENTER_YOUR_PIN));
        public static string COM_IDS_BTN_CLOSE => Get(nameof(COM_IDS_BTN_CLOSE));
        public static string COM_SEARCH_RESULTS => Get(nameof(COM_SEARCH_RESULTS));
        public static string COM_SID_CATEGORY => Get(nameof(COM_SID_CATEGORY));
        public static string COM_SID_ERROR_KR_ERROR => Get(nameof(COM_SID_ERROR_KR_ERROR));
        public static string COM_SID_FREE_M_FREE => Get(nameof(COM_SID_FREE_M_FREE));
        public static string COM_SID_INFORMATION_M_INFO => Get(nameof(COM_SID_INFORMATION_M_INFO));
        public static string COM_SID_INTERNET_KR_NOTMODE => Get(nameof(COM_SID_INTERNET_KR_NOTMODE));
        public static string COM_SID_LOCKED => Get(nameof(COM_SID_LOCKED));
        public static string COM_SID_MIX_CHANNEL => Get(nameof(COM_SID_MIX_CHANNEL));
        public static string COM_SID_MIX_ENTER_PIN_DEFAULT_PIN => Get(nameof(COM_SID_MIX_ENTER_PIN_DEFAULT_PIN));
        public static string COM_SID_OK => Get(nameof(COM_SID_OK));
        public static string COM_SID_PIN => Get(nameof(COM_SID_PIN));
        public static string COM_SID_PRINCIPLE_CCOCT_UNABLE_CONNECT_SERVER_UNPLUG_POWER_RESET_PATH => Get(nameof(COM_SID_PRINCIPLE_CCOCT_UNABLE_CONNECT_SERVER_UNPLUG_POWER_RESET_PATH));
        public static string COM_SID_SECURITY_OFF_FEMALEID => Get(nameof(COM_SID_SECURITY_OFF_FEMALEID));
        public static string COM_SID_SECURITY_ON_FEMALEID => Get(nameof(COM_SID_SECURITY_ON_FEMALEID));
        public static string COM_STR_SETUP => Get(nameof(COM_STR_SETUP));
        public static string COM_TV_SEARCH_KEYWORD => Get(nameof(COM_TV_SEARCH_KEYWORD));
        public static string COM_TV_SID_BUTTON => Get(nameof(COM_TV_SID_BUTTON));
        /// <summary>
        /// Reading a property never caches its text, so text read before a Culture change stays in
        /// the old language until it is read again.
        /// </summary>
        public static string COM_TV_SID_CANCEL => Get(nameof(COM_TV_SID_CANCEL));
        public static string COM_TV_SID_HOTEL_NO_SEARCH_RESULTS_FOUND => Get(nameof(COM_TV_SID_HOTEL_NO_SEARCH_RESULTS_FOUND));
        public static string COM_TV_SID_RENT => Get(nameof(COM_TV_SID_RENT));
        public static string COM_TV_SID_SEARCH => Get(nameof(COM_TV_SID_SEARCH));
        public static string COM_TV_SID_SMART_HUB_UPDATED_TRY_AGAIN_LATER_KR_SMARTHUB => Get(nameof(COM_TV_SID_SMART_HUB_UPDATED_TRY_AGAIN_LATER_KR_SMARTHUB));
        public static string COM_TV_SID_VOICE_GUIDE_ITEM => Get(nameof(COM_TV_SID_VOICE_GUIDE_ITEM));
        public static string COM_TV_SID_VOICE_GUIDE_TIMTES => Get(nameof(COM_TV_SID_VOICE_GUIDE_TIMTES));
        public static string COM_TV_TERMS_AND_CONDITIONS => Get(nameof(COM_TV_TERMS_AND_CONDITIONS));
        public static string SID_PLEASE_ENTER_A_KEYWORD => Get(nameof(SID_PLEASE_ENTER_A_KEYWORD));
        public static string TV_SID_AGREE_TERMS_CONDITIONS_FEATURE_NOW => Get(nameof(TV_SID_AGREE_TERMS_CONDITIONS_FEATURE_NOW));
        public static string TV_SID_BIXBY_CANOV_TRY_SAYING => Get(nameof(TV_SID_BIXBY_CANOV_TRY_SAYING));
        public static string TV_SID_CLEAR_KR_DELETE => Get(nameof(TV_SID_CLEAR_KR_DELETE));
        public static string TV_SID_EDEN_MOVE_TO_TOP => Get(nameof(TV_SID_EDEN_MOVE_TO_TOP));
        public static string TV_SID_HOME_CDJUL_IMDB_RATING => Get(nameof(TV_SID_HOME_CDJUL_IMDB_RATING));
        public static string TV_SID_HOME_CDSEP_AVAILABLE_WITH_A_SUBSCRIPTION => Get(nameof(TV_SID_HOME_CDSEP_AVAILABLE_WITH_A_SUBSCRIPTION));
        public static string TV_SID_INSTALLED => Get(nameof(TV_SID_INSTALLED));
        public static string TV_SID_MIX_SERVER_IS_UNDER_MAINTENANCE => Get(nameof(TV_SID_MIX_SERVER_IS_UNDER_MAINTENANCE));
        public static string TV_SID_MIX_VIEWS_KR_VIEW => Get(nameof(TV_SID_MIX_VIEWS_KR_VIEW));
        public static string TV_SID_NO_GT_ABBR_CDSEP_CLEAR_RECENTLY_VIEWED_ITEMS_FROM_YOUR_SCREEN => Get(nameof(TV_SID_NO_GT_ABBR_CDSEP_CLEAR_RECENTLY_VIEWED_ITEMS_FROM_YOUR_SCREEN));
        public static string TV_SID_NO_GT_ABBR_CDSEP_CLEAR_YOUR_RECENT_SEARCHES_FROM_YOUR_SCREEN => Get(nameof(TV_SID_NO_GT_ABBR_CDSEP_CLEAR_YOUR_RECENT_SEARCHES_FROM_YOUR_SCREEN));
        /// <summary>
        /// Long names are the keys themselves; no shorter alias exists for them.
        /// </summary>
        public static string TV_SID_NO_GT_ABBR_CDSEP_ENABLE_OR_DISABLE_THE_PRIVACY_SETTINGS_THE_SEARCH_HISTORY_WILL_BE_DELETED_WHEN_DISABLED => Get(nameof(TV_SID_NO_GT_ABBR_CDSEP_ENABLE_OR_DISABLE_THE_PRIVACY_SETTINGS_THE_SEARCH_HISTORY_WILL_BE_DELETED_WHEN_DISABLED));
        public static string TV_SID_NO_GT_ABBR_CDSEP_RECENTLY_VIEWED => Get(nameof(TV_SID_NO_GT_ABBR_CDSEP_RECENTLY_VIEWED));
        public static string TV_SID_NO_GT_ABBR_CDSEP_SHOW_RECENTLY_VIEWED => Get(nameof(TV_SID_NO_GT_ABBR_CDSEP_SHOW_RECENTLY_VIEWED));
        public static string TV_SID_PURCHASE => Get(nameof(TV_SID_PURCHASE));
        public static string TV_SID_SEARCH_BY_MIX_YOUTUBE => Get(nameof(TV_SID_SEARCH_BY_MIX_YOUTUBE));
        public static string TV_SID_SEARCH_CBJUL_HDR10_PLUS => Get(nameof(TV_SID_SEARCH_CBJUL_HDR10_PLUS));
        public static string TV_SID_SEARCH_CBJUL_SEARCH_HISTORY => Get(nameof(TV_SID_SEARCH_CBJUL_SEARCH_HISTORY));
        public static string TV_SID_SEARCH_CBOCT_SEARCH_VIDEO_CONTENT_OVER_WORLD => Get(nameof(TV_SID_SEARCH_CBOCT_SEARCH_VIDEO_CONTENT_OVER_WORLD));
        public static string TV_SID_SEARCH_CDAUG_CLEAR_ALL => Get(nameof(TV_SID_SEARCH_CDAUG_CLEAR_ALL));
        public static string TV_SID_SEARCH_CDAUG_PRIVACY_SETTINGS => Get(nameof(TV_SID_SEARCH_CDAUG_PRIVACY_SETTINGS));
        public static string TV_SID_SEARCH_CDAUG_RECENT_SEARCHES => Get(nameof(TV_SID_SEARCH_CDAUG_RECENT_SEARCHES));
        public static string TV_SID_SEARCH_CDAUG_SEARCH_OPTION => Get(nameof(TV_SID_SEARCH_CDAUG_SEARCH_OPTION));
        public static string TV_SID_SEARCH_CDAUG_SHOW_RECENT_SEARCHES => Get(nameof(TV_SID_SEARCH_CDAUG_SHOW_RECENT_SEARCHES));
        public static string TV_SID_SEARCH_MIX_CAJUL_BEST_MATCH_FOR => Get(nameof(TV_SID_SEARCH_MIX_CAJUL_BEST_MATCH_FOR));
        public static string TV_SID_SEARCH_MIX_CBJUL_TRY_SEARCHING => Get(nameof(TV_SID_SEARCH_MIX_CBJUL_TRY_SEARCHING));
        public static string TV_SID_SEARH_CBAUG_FIND_YOUR_FAVORITE_CONTENT => Get(nameof(TV_SID_SEARH_CBAUG_FIND_YOUR_FAVORITE_CONTENT));
        public static string TV_SID_SEARH_CBAUG_SEARCH_VIDEO_DECOR_ARTWORK_MSG => Get(nameof(TV_SID_SEARH_CBAUG_SEARCH_VIDEO_DECOR_ARTWORK_MSG));
        public static string TV_SID_TEXT_BOX => Get(nameof(TV_SID_TEXT_BOX));
        public static string TV_SID_UB_CAMAY_PROVIDED_BY => Get(nameof(TV_SID_UB_CAMAY_PROVIDED_BY));
        public static string TV_SID_UG_CCAPR_AUTHENTICATION_WHATCH_AFTER_SIGN_IN => Get(nameof(TV_SID_UG_CCAPR_AUTHENTICATION_WHATCH_AFTER_SIGN_IN));
    }
}
