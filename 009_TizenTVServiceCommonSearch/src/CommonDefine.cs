/*
 * Holds the search service's shared settings as constants in one static class, grouped by nested
 * static classes and enums: layout sizes in screen units, event keys, local-storage keys,
 * category, item and view codes, TV service tags, server query parameters, the REST plug-in's
 * location and time formats. It has no methods. Other code only reads these values, except for the
 * six fields at the top (screen size, partial-screen sizes, arrow size and
 * PARTIAL_DEFAULT_TIMEOUT), which are public static without readonly. Code can reassign those six
 * at runtime, and every later reader then sees the new value. Fields marked const are copied into
 * calling assemblies at compile time, so changing one means rebuilding its users. Static readonly
 * fields are read at runtime and are set up in textual order when the class first initializes.
 */
using System;
using System.Collections.Generic;

namespace Tizen.TV.Service.CommonSearch
{
    public static class CommonDefine
    {
        public static readonly string SEARCHALL_VERSION = "7.24.04240"; // "Y.WW.YYDDD" Y-Year, W-Week, YYDDD-HVerXXX
        //portrait rotation is not supported
        public static int SCREEN_W = 240;
        /// <summary>
        /// This field and SCREEN_W above have no readonly, so any code can overwrite them and all
        /// later readers get the new size. 240 by 135 is a 16:9 proportion (240 / 16 = 15, 135 / 9
        /// = 15), so keep the two in that ratio when changing them.
        /// </summary>
        public static int SCREEN_H = 135;
        /// <summary>
        /// In the same units as SCREEN_H, 74 is a little over half of the 135-unit full height. The
        /// no-result height of 35 below is smaller. Both can be reassigned at runtime, like the
        /// screen size.
        /// </summary>
        public static int PARTIAL_SCREEN_HEIGHT = 74;
        public static int PARTIAL_SCREEN_NO_RESULT_HEIGHT = 35;
        public static int PARTIAL_ARROW_UP_H_W = 4;
        /// <summary>
        /// Declared uint, so it can't be negative, and assigning it from an int needs an explicit
        /// cast.
        /// </summary>
        public static uint PARTIAL_DEFAULT_TIMEOUT = 60000;

        public static readonly int CATEGORY_COUNT_MAX = 14; //max categroy id = WEB/Apps/CH/EPG/TVP/TV/YT/MV/CN/Art/AMB/GAM/StoreApp/Recent/TR
        public static readonly int FIRST_SHOW_THUMB_COUNT = 6;
        /// <summary>
        /// The cache holds 16 images, 10 more than the 6 thumbnails shown first. If
        /// FIRST_SHOW_THUMB_COUNT grows, this value does not follow it, because it is a literal.
        /// </summary>
        public static readonly int IMAGE_CACHE_COUNT = 16; //FIRST_SHOW_THUMB_COUNT + number of min thumbnail under screen

        // layout definition
        public static readonly int ENTRY_VIEW_AREA_UNIT_H = 18;
        /// <summary>
        /// The logo text and logo image widths are separate fields that happen to share 23, so
        /// changing one leaves the other alone.
        /// </summary>
        public static readonly int ENTRY_VIEW_HEADER_LOGO_ITEM_UNIT_H = 4;
        public static readonly int ENTRY_VIEW_HEADER_LOGO_TEXT_UNIT_W = 23;
        public static readonly int ENTRY_VIEW_HEADER_LOGO_IMAGE_UNIT_W = 23;
        public static readonly int RESULT_VIEW_NO_RESULT_UNIT_W = 119;
        public static readonly int RESULT_VIEW_NO_RESULT_UNIT_H = 20;
        public static readonly int RESULT_VIEW_NO_RESULT_UNIT_TOP_PADDING = 19;
        /// <summary>
        /// All three widths pair with RESULT_ITEM_UNIT_H of 23 to approximate the ratio in their
        /// names: 15/23 ≈ 0.65 for 2:3 (0.667), 23/23 = 1 for 1:1, and 40/23 ≈ 1.74 for 16:9
        /// (1.78). Types.ImageRatio in the same namespace names these three shapes as TYPE_2_3,
        /// TYPE_1_1 and TYPE_16_9.
        /// </summary>
        public static readonly int RESULT_ITEM_UNIT_2_3_W = 15;
        public static readonly int RESULT_ITEM_UNIT_1_1_W = 23;
        public static readonly int RESULT_ITEM_UNIT_16_9_W = 40;
        public static readonly int RESULT_ITEM_UNIT_H = 23;
        public static readonly int RESULT_INFO_UNIT_H = 8;
        /// <summary>
        /// This padding and the partial one below are ushort, so they hold 0 to 65535 and widen to
        /// int without a cast when mixed with the int sizes here.
        /// </summary>
        public static readonly ushort RESULT_INFO_UNIT_L_R_PADDING = 11;
        public static readonly ushort PARTIAL_RESULT_INFO_UNIT_L_R_PADDING = 9;
        public static readonly int RESULT_INFO_CP_LOGO_UNIT_W_H = 7;

        public static readonly int RESULT_SCROLLVIEW_ITEM_GAP = 0;
        
        /// <summary>
        /// The 9-unit icon sits inside a 19-unit layout, leaving 10 units.
        /// NSCROLLVIEW_ITEM_GOTO_TOP_H is also 19 but is a separate literal, so changing one height
        /// does not change the other.
        /// </summary>
        public static readonly int RESULT_VIEW_GOTO_TOP_ICON_UNIT_H = 9;
        public static readonly int RESULT_VIEW_GOTO_TOP_LAYOUT_UNIT_H = 19;

        /// <summary>
        /// A width clamped to these bounds lies between 52 and 90 units. The minimum must stay no
        /// greater than the maximum for such a clamp to make sense.
        /// </summary>
        public static readonly int INFO_TOAST_W_MAX = 90;
        public static readonly int INFO_TOAST_W_MIN = 52;
        public static readonly int INFO_TOAST_L_R_PADDING = 6;

        //*** basicUI
        public static readonly int NSCROLLVIEW_ITEM_BANNER_H = 20;
        /// <summary>
        /// The recent-viewed, UG and result heights below are defined from this value, so changing
        /// 41 here moves all three. The banner, search-option and loading heights are their own
        /// literals and don't move with it.
        /// </summary>
        public static readonly int NSCROLLVIEW_ITEM_CONTENT_H = 41;
        /// <summary>
        /// 41 + 24 = 65 units. CONTENT_LIST_INFO_H is const, so its value is known at compile time
        /// even though it is declared further down. If it were static readonly, this line would
        /// read its default of 0 at initialization and yield 41.
        /// </summary>
        public static readonly int NSCROLLVIEW_ITEM_CONTENT_FOCUSED_H = NSCROLLVIEW_ITEM_CONTENT_H + CONTENT_LIST_INFO_H;
        public static readonly int NSCROLLVIEW_ITEM_RECENT_VIEWED_H = NSCROLLVIEW_ITEM_CONTENT_H;
        public static readonly int NSCROLLVIEW_ITEM_UG_H = NSCROLLVIEW_ITEM_CONTENT_H;
        public static readonly int NSCROLLVIEW_ITEM_RECENT_SEARCHED_H = 25;
        public static readonly int NSCROLLVIEW_ITEM_SEARCH_OPTION_H = 41;
        public static readonly int NSCROLLVIEW_ITEM_GOTO_TOP_H = 19;
        public static readonly int NSCROLLVIEW_ITEM_RESULT_H = NSCROLLVIEW_ITEM_CONTENT_H;
        public static readonly int NSCROLLVIEW_ITEM_RESULT_PARTIAL_H = 63;
        public static readonly int NSCROLLVIEW_ITEM_LOADING_H = 40;
        public static readonly int NSCROLLVIEW_ITEM_NO_RESULT_H = 50;
        public static readonly int NSCROLLVIEW_ITEM_NO_RESULT_PARTIAL_H = 63;

        //*** Landing Page
        public static readonly int LANDING_PAGE_BANNER_H = 20;
        public static readonly int LANDING_PAGE_CONTENT_LIST_H = 41;
        public static readonly int RECENT_KEYWORD_LIST_H = 25;
        public static readonly int SEARCH_OPTIONS_LIST_H = 41;

        public static readonly int LANDING_PAGE_SCROLL_OFFSET = 20;
        public static readonly int LANDING_PAGE_SCROLL_ITEM_GAP = 2;

        public static readonly int SEARCH_OPTION_ITEM_W = 35;
        /// <summary>
        /// Const, unlike its neighbours, which lets NSCROLLVIEW_ITEM_CONTENT_FOCUSED_H above use it
        /// safely regardless of declaration order.
        /// </summary>
        public const int CONTENT_LIST_INFO_H = 24;

        //*** Keyboard Language
        public static readonly int KEYBOARD_LANGUAGE_CHINESE = 4;
        /// <summary>
        /// The four regional variants are the consecutive codes 224 to 227, so a range test over
        /// 224..227 covers them but not the general code 4 above. Being static readonly rather than
        /// const, these cannot be used as switch case labels.
        /// </summary>
        public static readonly int KEYBOARD_LANGUAGE_CHINESE_TRADITIONAL = 224;
        public static readonly int KEYBOARD_LANGUAGE_CHINESE_SIMPLIFIED = 225;
        public static readonly int KEYBOARD_LANGUAGE_CHINESE_HONGKONG = 226;
        public static readonly int KEYBOARD_LANGUAGE_CHINESE_SINGAPORE = 227;

        /// <summary>
        /// Static readonly rather than const, so the compiler does not treat code guarded by it as
        /// unreachable; the false value is read at runtime.
        /// </summary>
        public static readonly bool SUPPORT_DS5 = false;

        /// <summary>
        /// The event keys are static readonly strings, so publishers and subscribers should refer
        /// to the same field rather than retyping the text. They can't serve as switch case labels
        /// and must be compared by value.
        /// </summary>
        public static class Event
        {
            //*** Event String
            public static readonly string COMMONSEARCH_PARSE_BEST_MATCH_RESULTS_SUCCESS = "COMMONSEARCH_PARSE_BEST_MATCH_RESULTS_SUCCESS";
            public static readonly string COMMONSEARCH_SHOW_AUTO_KEYWORDS = "COMMONSEARCH_SHOW_AUTO_KEYWORDS";

            public static readonly string COMMONSEARCH_FULLSEARCH_NO_RESULTS = "COMMONSEARCH_SHOW_FULLSEARCH_NO_RESULTS";

            public static readonly string COMMONSEARCH_SHOW_SERVER_ERROR_POPUP_4_3 = "COMMONSEARCH_SHOW_SERVER_ERROR_POPUP_4_3";
            public static readonly string COMMONSEARCH_SHOW_SERVER_ERROR_POPUP_4_13 = "COMMONSEARCH_SHOW_SERVER_ERROR_POPUP_4_13";
            public static readonly string COMMONSEARCH_SHOW_NETWORK_ERROR_POPUP = "COMMONSEARCH_SHOW_NETWORK_ERROR_POPUP";
            public static readonly string COMMONSEARCH_EXIT = "COMMONSEARCH_EXIT";
            public static readonly string COMMONSEARCH_FORCE_EXIT = "COMMONSEARCH_FORCE_EXIT";
            public static readonly string COMMONSEARCH_PINS_CORRECT = "COMMONSEARCH_PINS_CORRECT";

            public static readonly string COMMONSEARCH_CHANGE_HIGH_CONTRAST = "COMMONSEARCH_CHANGE_HIGH_CONTRAST";
            public static readonly string COMMONSEARCH_CHANGE_ENLARGE = "COMMONSEARCH_CHANGE_ENLARGE";
            public static readonly string COMMONSEARCH_CHANGE_LANGUAGE = "COMMONSEARCH_CHANGE_LANGUAGE";
            public static readonly string COMMONSEARCH_OSD_REVERSE = "COMMONSEARCH_OSD_REVERSE";
            public static readonly string COMMONSEARCH_FACTORY_SMARTHUB_RESET = "COMMONSEARCH_FACTORY_SMARTHUB_RESET";
            public static readonly string COMMONSEARCH_CHANGE_CHANNEL_INFO = "COMMONSEARCH_CHANGE_CHANNEL_INFO";
            public static readonly string COMMONSEARCH_TEXT_CHANGE = "COMMONSEARCH_TEXT_CHANGE";

            
            public static readonly string COMMONSEARCH_AUTO_KEYWORDS_RESPONSE = "COMMONSEARCH_AUTO_KEYWORDS_RESPONSE";
            public static readonly string COMMONSEARCH_BEST_MATCH_RESPONSE = "COMMONSEARCH_BEST_MATCH_RESPONSE";
            
            public static readonly string COMMONSEARCH_DOMAIN_LIST_RESPONSE = "COMMONSEARCH_DOMAIN_LIST_RESPONSE";
            public static readonly string COMMONSEARCH_DOMAIN_LIST_UPDATED = "COMMONSEARCH_DOMAIN_LIST_UPDATED";
            public static readonly string COMMONSEARCH_SCREENROTATE_DOMAIN_LIST_UPDATE= "COMMONSEARCH_SCREENROTATE_DOMAIN_LIST_UPDATE";

            public static readonly string COMMONSEARCH_UPDATE_TVINFO = "COMMONSEARCH_UPDATE_TVINFO";

            public static readonly string COMMONSEARCH_MENU_LANGUAGE_CHANGED = "COMMONSEARCH_MENU_LANGUAGE_CHANGED";
            public static readonly string COMMONSEARCH_SHOW_CHOOSER_VIEW = "COMMONSEARCH_SHOW_CHOOSER_VIEW";
            public static readonly string COMMONSEARCH_DESTORY_CHOOSER_VIEW = "COMMONSEARCH_DESTORY_CHOOSER_VIEW";
            public static readonly string COMMONSEARCH_HIDE_CHOOSER_VIEW = "COMMONSEARCH_HIDE_CHOOSER_VIEW";

            //full search
            public static readonly string COMMONSEARCH_CLEAR_FULL_SEARCH_VIEW_ALL_DATA = "COMMONSEARCH_CLEAR_FULL_SEARCH_VIEW_ALL_DATA";
            public static readonly string COMMONSEARCH_SHOW_SEARCH_VIEW_LOADING = "COMMONSEARCH_SHOW_SEARCH_VIEW_LOADING";

            public static readonly string COMMONSEARCH_SEAL_INIT_READY = "COMMONSEARCH_SEAL_INIT_READY";
            public static readonly string COMMONSEARCH_SET_FOUCS_TO_ENTRY = "COMMONSEARCH_SET_FOUCS_TO_ENTRY";
            public static readonly string COMMONSEARCH_SET_KEYWORD_TO_ENTRY = "COMMONSEARCH_SET_KEYWORD_TO_ENTRY";
            public static readonly string COMMONSEARCH_ROOTLAYOUT_ANGLE_CHANGED = "COMMONSEARCH_ROOTLAYOUT_ANGLE_CHANGED";

            public static readonly string COMMONSEARCH_VOICE_NAVIGATION = "COMMONSEARCH_VOICE_NAVIGATION";
            public static readonly string COMMONSEARCH_VOICE_ORDINAL_SELECTION = "COMMONSEARCH_VOICE_ORDINAL_SELECTION";

            public static readonly string COMMONSEARCH_PARSE_UG_DATA_SUCCESS = "COMMONSEARCH_PARSE_UG_DATA_SUCCESS";

            public static readonly string COMMONSEARCH_HIDE_IME_PANEL = "COMMONSEARCH_HIDE_IME_PANEL";
            public static readonly string COMMONSEARCH_SHOW_IME_PANEL = "COMMONSEARCH_SHOW_IME_PANEL";

            public static readonly string COMMONSEARCH_PARTIAL_TO_FULL = "COMMONSEARCH_PARTIAL_TO_FULL";

            public static readonly string COMMONSEARCH_CREATE_DETAIL_BG_LAYOUT = "COMMONSEARCH_CREATE_DETAIL_BG_LAYOUT";
            public static readonly string COMMONSEARCH_SHOW_PARENT_VIEW = "COMMONSEARCH_SHOW_PARENT_VIEW";
            public static readonly string COMMONSEARCH_MSG_POPUP_BUTTON_CLICKED = "COMMONSEARCH_MSG_POPUP_BUTTON_CLICKED";
            public static readonly string COMMONSEARCH_HIDE_PARENT_VIEW = "COMMONSEARCH_HIDE_PARENT_VIEW";
            public static readonly string COMMONSEARCH_UPDATE_RENCENT_KEYWORD_VIEW = "COMMONSEARCH_UPDATE_RENCENT_KEYWORD_VIEW";
            public static readonly string COMMONSEARCH_UPDATE_RENCENT_SELECTION_VIEW = "COMMONSEARCH_UPDATE_RENCENT_SELECTION_VIEW";

            public static readonly string COMMONSEARCH_UPDATE_USB_DATA = "COMMONSEARCH_UPDATE_USB_DATA";
            public static readonly string COMMONSEARCH_UPDATE_APP_STATE = "COMMONSEARCH_UPDATE_APP_STATE";
            public static readonly string COMMONSEARCH_UPDATE_GAME_STATE = "COMMONSEARCH_UPDATE_GAME_STATE";
            public static readonly string COMMONSEARCH_UPDATE_VIF_STATE = "COMMONSEARCH_UPDATE_VIF_STATE";
            public static readonly string COMMONSEARCH_SHOW_SEARCH_EACH_CATEGORY = "COMMONSEARCH_SHOW_SEARCH_EACH_CATEGORY";
            public static readonly string COMMONSEARCH_TRY_SET_FOCUS = "COMMONSEARCH_TRY_SET_FOCUS";
        }

        public static class LocalStorageKey
        {
            /// <summary>
            /// Readonly fixes only the list reference. Any code can still Add or Remove entries,
            /// and every reader sees the change. The 13 names are distinct and case matters, so
            /// "UseUSBData" and "usebusdata"-style variants are different keys.
            /// </summary>
            public static readonly List<string> LocalStorageKeyList = new List<string>
            {
                "domain_cache_data",
                "domain_cache_time",
                "domain_cache_country",
                "recent_keywords",
                "recent_search_selection",
                "ug_data",
                "banner_image",
                "voicehint_cache_data",
                "voicehint_cache_time",
                "voicehint_cache_lang",
                "UseUSBData",
                "TunableCheck",
                "launch_count"
            };
        }

        public static class AppState
        {
            /// <summary>
            /// Plain int constants 0, 1 and 2. AppStatusType.NOT_INSTALLED further down is also 0
            /// but is an enum, so comparing it with these needs a cast.
            /// </summary>
            public const int UN_INSTALLED = 0;
            public const int UN_LOCKED = 1;
            public const int LOCKED = 2;
        }

        public static class CategoryID
        {
            /// <summary>
            /// The category codes are const strings, so unlike the Event keys they can be switch
            /// case labels. A change here takes effect in other assemblies only after they are
            /// recompiled.
            /// </summary>
            public const string INTERNET = "WEB";
            public const string APPS = "APP";
            public const string CHANNELS = "CH";
            public const string LIVE_TV = "EPG";
            public const string TV_PLUS = "TVP";
            public const string TV_SHOW = "TV";
            public const string YOUTUBE = "YT";
            public const string MOVIES = "MV";
            public const string CNVOD = "CN";
            public const string ART = "ART";
            public const string AMBIENT = "AMB";
            public const string GAME = "GAM";
            public const string TOP_RESULTS = "TR";
        }

        public static class CategoryName
        {
            /// <summary>
            /// These names are non-ASCII literals that are compared as exact strings, so the source
            /// file's encoding must keep the characters intact.
            /// </summary>
            public const string IMGO = "芒果互联网电视";
            public const string TENCENT = "NewTV星光";
            public const string IQIYI = "爱奇艺TV";
            public const string YOUKU_CIBN = "CIBN优喵影视";
            public const string YOUKU_HUASHU = "华数优喵影视";
        }

        public static class ChannelType
        {
            public const string CHANNEL_TYPE_UNDEFINED = "undefined";
            public const string CHANNEL_TYPE_RF = "RF";
            public const string CHANNEL_TYPE_MBR = "MBR";
            public const string CHANNEL_TYPE_IP = "IP";
        }

        public static class CoBA
        {
            public static class CategoryNames
            {
                public const string GAME = "d/game.category";
                public const string ART = "d/art.category";
                public const string MEDIA = "d/media.category";
            }
        }

        public static class EnterPointType
        {
            /// <summary>
            /// RECENT_SEARCH's value begins with FIRST_SCREEN's value, so a prefix test against
            /// "firstscreen" matches both; only an equality check tells them apart.
            /// </summary>
            public const string ALL = "all";
            public const string VOICE = "voice";
            public const string FIRST_SCREEN = "firstscreen";
            public const string RECENT_SEARCH = "firstscreen_recent";
            public const string UG = "ug";
        }

        public static class FMSName
        {
            /// <summary>
            /// Each value is a complete feature-configuration key path, and all of them share one
            /// prefix. A lookup needs the whole string, not just the final segment.
            /// </summary>
            public const string THE_WALL_OR_MICROLED_SUPPORT = "com.quavilor/featureconf/the_wall_version";
            public const string PRODUCT_MANUFACTURER = "com.quavilor/featureconf/product.manufacturer";
            public const string PRODUCT_TYPE = "com.quavilor/featureconf/product.product_type";
            public const string DISPLAY_ROTATOR_SUPPORTED = "com.quavilor/featureconf/display_rotator_supported";
            public const string BOOSERVICE_PERF_MODE = "com.quavilor/featureconf/bootservice.perf_mode";
            public const string IS_KR_LOCAL_SET = "com.quavilor/featureconf/searchall.adult_lock";
            public const string SMART_MONITOR_SUPPORTED = "com.quavilor/featureconf/product.smart_monitor_feature_support";
            public const string PANEL_RESOLUTION_WIDTH = "com.quavilor/featureconf/panel_resolution_width";
            public const string VOICE_RECOG_SUPPORT = "com.quavilor/featureconf/voice.voice_recognition_support";
            public const string FRAME_TV_SUPPORT = "com.quavilor/featureconf/frame_tv";
            public const string AMBIENT_SCREEN_SUPPORT = "com.quavilor/featureconf/ambient_screen_support";
            public const string SCREEN_RESOLUTION = "com.quavilor/featureconf/appfw.aul_extension.pillarbox_resolution";

            public const string MAX_RESOLUTION_WIDTH = "com.quavilor/featureconf/graphics.max_resolution_width";
            public const string MAX_RESOLUTION_HEIGHT = "com.quavilor/featureconf/graphics.max_resolution_height";
            public const string EDEN_BASIC_THUMBNAIL_WIDTH = "com.quavilor/featureconf/eden.basic_thumbnail_width";
            public const string EDEN_BASIC_THUMBNAIL_HEIGHT = "com.quavilor/featureconf/eden.basic_thumbnail_height";
        }

        public enum HistoryChangeType
        {
            /// <summary>
            /// Delete and DeleteItem both equal 0, so either name parses to the same value.
            /// ToString on 0 may give either name, and 0 is also default(HistoryChangeType).
            /// </summary>
            Delete = 0,
            DeleteItem = Delete,
            AddItem = 1,
        }

        public static class ItemType
        {
            public const string ESA_PARSE_TOP_RESULT_BEST_MATCH = "best_match";
            public const string ESA_PARSE_UMD_CHANNEL_DATA = "umd_channel";
            public const string ESA_PARSE_UMD_EPG_DATA = "umd_epg";
            public const string ESA_PARSE_TVSHOW_DATA = "umd_show";
            public const string ESA_PARSE_MOVIE_DATA = "umd_movie";
            public const string ESA_PARSE_APP_DATA = "app";
            public const string ESA_PARSE_VC_DATA = "vc";
            public const string ESA_PARSE_VC_TVOD_DATA = "vc_tvod";
            public const string ESA_PARSE_IMGO_DATA = "imgo";
            public const string ESA_PARSE_YOUTUBE_DATA = "youtube";
            public const string ESA_PARSE_WEB_DATA = "web";
            public const string ESA_PARSE_WEB_APP = "webapp";
            public const string ESA_PARSE_TENCENT_DATA = "tencent";
            public const string ESA_PARSE_IQIYI_DATA = "iqiyi";
            public const string ESA_PARSE_YOUKU_DATA = "youku";
            public const string ESA_PARSE_ART_DATA = "art";
            public const string ESA_PARSE_AMBIENT_DATA = "ambient";
            public const string ESA_PARSE_GAME_DATA = "game_hub";
            public const string ESA_PARSE_USB_DATA = "USB";
            public const string ESA_PARSE_USB_MUSIC_DATA = "USB_MUSIC";
            public const string ESA_PARSE_USB_PHOTO_DATA = "USB_PHOTO";
            public const string ESA_PARSE_USB_VIDEO_DATA = "USB_VIDEO";
        }

        public static class ItemViewType
        {
            public const int THUMB_WEB_VIEW = 0;
            public const int THUMB_APPS_VIEW = 1;
            public const int THUMB_PROGRAM_VIEW = 2;
            public const int THUMB_CHANNEL_VIEW = 3;
            public const int THUMB_VIDEO_VIEW = 4;
            public const int THUMB_VC_CHANNEL_VIEW = 5;
            public const int THUMB_PROGRAM_MORE_ICON_VIEW = 6;
            public const int THUMB_YOUTUBE_VIEW = 7;
            public const int THUMB_UG_VIEW = 8;
            public const int THUMB_UG_MORE_VIEW = 9;
            public const int THUMB_ART_VIEW = 10;
            public const int THUMB_AMBIENT_VIEW = 11;
            public const int THUMB_USB_VIEW = 12;
            public const int THUMB_GAME_VIEW = 13;

            public const int THUMB_RECENT_VIEW = 10000;
            public const int RECENT_THUMB_APPS_VIEW = 10001;
            public const int RECENT_THUMB_ART_VIEW = 10002;
            public const int RECENT_THUMB_AMBIENT_VIEW = 10003;
            public const int RECENT_THUMB_GAME_VIEW = 10004;
            public const int RECENT_THUMB_PROGRAM_VIEW = 10005;

            public const int RECENT_DELETE_BUTTON = 20001;
            public const int SEARCH_OPTION_SETTINGS = 30000;

            public const int UNDEFINED = -1;
        }

        public static class LicenseInfo
        {
            public const string RENT = "rental";
            public const string FREE = "free";
            public const string PURCHASE = "purchase";
            public const string SUBSCRIPTION = "subscription";
            public const string AUTHENTICATION = "authentication";
        }

        public static class MessageType
        {
            public const string ASK_CHECK_NETWORK = "ask_check_network";
            public const string ASK_CHECK_TERMS_AND_CONDITIONS = "ask_check_terms_condition";
            public const string APP_SYNC_NOT_COMPLETED = "app_sync_not_completed";
            public const string SERVER_RETURN_ERR = "server_return_error";
            public const string RECOVERABLE_SERVER_ERR = "recoverable_server_error Popup";
            public const string PIP_POPUP = "pippopup";
            public const string GAME_PIN_POPUP = "game_pinpopup";

            public const string SEARCH_VERSION_POPUP = "search_version_popup"; // for test
            public const string BIXBY_DEBUG_POPUP = "bix_debug_popup";

            public const string ASK_CLEAR_ALL_RECENT_SEARCHES = "ask_clear_all_recent_searches_popup";
            public const string ASK_CLEAR_ALL_RECENT_SELECTIONS = "ask_clear_all_recent_selections_popup";

            public const string SETTINGS_POPUP = "setting_popup";

        }

        public enum ProgramAgeRatingValue
        {
            /// <summary>
            /// Only the listed ages plus -1 and 31 are named, but an enum variable can still hold
            /// any int cast into it. Enum.IsDefined is needed to tell whether a value is one of
            /// these.
            /// </summary>
            RATING_NO_LIMIT = -1,
            RATING_AGE_3 = 3,
            RATING_AGE_4 = 4,
            RATING_AGE_5 = 5,
            RATING_AGE_6 = 6,
            RATING_AGE_7 = 7,
            RATING_AGE_8 = 8,
            RATING_AGE_9 = 9,
            RATING_AGE_10 = 10,
            RATING_AGE_11 = 11,
            RATING_AGE_12 = 12,
            RATING_AGE_13 = 13,
            RATING_AGE_14 = 14,
            RATING_AGE_15 = 15,
            RATING_AGE_16 = 16,
            RATING_AGE_17 = 17,
            RATING_AGE_18 = 18,
            RATING_AGE_19 = 19,
            RATING_AGE_31 = 31,

        }

        public enum ProgramAvailableType
        {
            /// <summary>
            /// NONE is 0, so an unassigned field of this type reads as NONE.
            /// </summary>
            NONE = 0,

            ONE_CP_ONE_OPTION = 1,
            ONE_CP_MORE_OPTION = 2,
            ONE_CHANNEL = 3,

            MORE_CP_OR_CHANNELS = 4
        }

        public enum Service_Data_Tag_e
        {
            /// <summary>
            /// Members without an explicit value take the previous member's value plus one, even
            /// after a jump back to a lower number. This keeps MIN at -1 below every tag and MAX at
            /// 122 above the highest other tag, which is 121. Inserting a member in the middle
            /// shifts the implicit numbers after it.
            /// </summary>
            SERVICE_DATA_TAG_MIN = -1,

            CHANNEL_TYPE = 1,
            CHANNEL_NUMBER,
            SERVICE_PROFILE,
            FREQUENCY,
            BANDWIDTH,
            MODULATION,
            SYMBOL_RATE,
            POLARISATION = 93,
            /// <summary>
            /// POLARISATION above is 93, but LNA restarts at 8, so DIGITAL is 9, GROUP_ID 10 and
            /// SYNC_SERVICE 11.
            /// </summary>
            LNA = 8,
            DIGITAL,
            GROUP_ID,
            SYNC_SERVICE,
            TUNE_TIME = 85,
            SIGNAL_STRENGTH = 99,
            SIGNAL_QUALITY,
            BIT_ERROR_RATE = 102,
            FIRST_SGNL_LOSS_TIME = 109,
            /// <summary>
            /// From 12, the implicit run gives MAJOR 13 through SCRAMBLED 29. SCRAMBLED_IN_PMT then
            /// jumps to 101 and DEFAULT_SERVICE returns to 30, so the run ends without a clash.
            /// </summary>
            SERVICE_ID = 12,
            MAJOR,
            MINOR,
            PROGRAM_NUMBER,
            SERVICE_NAME,
            SERVICE_TYPE,
            TRANSPORT_STREAM_ID,
            VIDEO_ENCODE_TYPE,
            VIDEO_PID,
            PROGRAM_CLOCK_REFERENCE_PID,
            LOCKED_MODE,
            REMEMBERED,
            REMEMBERED_BY_SI,
            ELIMINATED,
            HIDE_GUIDE,
            HIDDEN,
            SERVICE_3D,
            SCRAMBLED,
            SCRAMBLED_IN_PMT = 101,
            DEFAULT_SERVICE = 30,

            RESOLUTION_INFO_TYPE = 117,
            RESOLUTION_INFO_WIDTH,
            RESOLUTION_INFO_HEIGHT,
            RESOLUTION_INFO_FR_NUM,
            RESOLUTION_INFO_FR_DENOM,

            /// <summary>
            /// MFT_TYPE 31 starts a run up to SUB_VIDEO_ENCODE_TYPE_3D at 39. NETWORK_ID then
            /// resumes at 40 and runs to GUIDANCE at 46; HIERARCHY_PRIORITY 47 and PLP_ID 48
            /// follow, with PLP_ID continuing to HD_VIRTUAL_SERVICE_ID at 57.
            /// </summary>
            MFT_TYPE = 31,
            MFT_FREQUENCY,

            AUTO_COLOR,
            COLOR_SYSTEM,
            SOUND_SYSTEM,

            CROSS_TALK_NR,
            SOURCE_ID,
            SUB_VIDEO_PID_3D,
            SUB_VIDEO_ENCODE_TYPE_3D,

            STREAM_COUNT = 111,
            META_DATA_FORMAT,

            NETWORK_ID = 40,
            ORIGINAL_NETWORK_ID,
            LCN,
            HD_LCN,
            HD_SIMULCAST,
            SERVICE_STATE,
            GUIDANCE,
            BOUQUET_ID = 65,
            PROVIDER_ID = 68,
            PROVIDER_NAME,

            MULTILANG_SERVICE_NAME_LANG = 86,
            MULTILANG_SERVICE_NAME,
            SHORT_SERVICE_NAME,
            DEFAULT_AUTHORITY_ID,
            DEFAULT_AUTHORITY,
            NUMERIC_SELECT,
            DATA_STREAM,

            RUNNING_STATUS = 94,
            EIT_PF_FLAG,

            CAROUSEL_ID = 106,

            HIERARCHY_PRIORITY = 47,
            RCT_PID = 98,
            PLP_ID = 48,
            LOCKED_TIME_START,
            LOCKED_TIME_END,
            FREESAT_ID,
            FREESAT_ADULT_SERVICE,
            FREESAT_REGION,
            DP_SERVICE_ID,
            DP_TRANSPORT_STREAM_ID,
            DP_SERVICE_THEME,
            HD_VIRTUAL_SERVICE_ID,

            NC_SERVICE_LOOKED_BY_SI = 61,
            /// <summary>
            /// SERVICE_FAV and FAVORITE_ID share 63, the only shared value in this enum, and
            /// FAVORITE_ORDER follows as 64.
            /// </summary>
            SERVICE_FAV = 63,
            FAVORITE_ID = 63,
            FAVORITE_ORDER,

            TRANSPONDER_ID = 75,
            SATELLITE_ID = 71,
            LOGO_ID = 103,
            LOGO_VERSION,
            AIRTEL_GENRE = 114,
            ONTV_JSON_META = 110,
            RELATED_ANTENNA_MODE = 115,
            SERVICE_DATA_TAG_MAX = 122
        }

        public enum Source_e
        {
            /// <summary>
            /// TV is 0 and the implicit run counts up to SOURCE_TYPE_ANALYSIS at 30 (HDMI1 is 13,
            /// DVI3 is 22).
            /// </summary>
            SOURCE_TYPE_UNDEFINED = -1,
            SOURCE_TYPE_TV = 0,
            SOURCE_TYPE_AV1,
            SOURCE_TYPE_AV2,
            SOURCE_TYPE_AV3,
            SOURCE_TYPE_SVIDEO1,
            SOURCE_TYPE_SVIDEO2,
            SOURCE_TYPE_SVIDEO3,
            SOURCE_TYPE_COMP1,
            SOURCE_TYPE_COMP2,
            SOURCE_TYPE_COMP3,
            SOURCE_TYPE_PC1,
            SOURCE_TYPE_PC2,
            SOURCE_TYPE_PC3,
            SOURCE_TYPE_HDMI1,
            SOURCE_TYPE_HDMI2,
            SOURCE_TYPE_HDMI3,
            SOURCE_TYPE_HDMI4,
            SOURCE_TYPE_SCART1,
            SOURCE_TYPE_SCART2,
            SOURCE_TYPE_SCART3,
            SOURCE_TYPE_DVI1,
            SOURCE_TYPE_DVI2,
            SOURCE_TYPE_DVI3,
            SOURCE_DUAL_VIEW_DTV,
            SOURCE_DUAL_VIEW_HDMI,
            SOURCE_DUAL_VIEW_AV,
            SOURCE_DUAL_VIEW_SCART,
            SOURCE_DUAL_VIEW_COMP,
            SOURCE_DUAL_VIEW_PC,
            SOURCE_TYPE_PLAYBACK,
            SOURCE_TYPE_ANALYSIS,
            /// <summary>
            /// The explicit 31 equals what implicit numbering would give. Inserting a member above
            /// it would push ANALYSIS to 31 and make the two share a value.
            /// </summary>
            SOURCE_TYPE_HYBRID_TV = 31
        }

        public static class WidgetID
        {
            public const string AMAZON_APP_ID = "3201910019365";
            public const string YOUTUBE_APP_ID = "111299001912";
            public const string WEB_APP_ID = "org.tizen.browser";
            public const string IMOG_APP_ID = "3201511006181";
            public const string TENCENT_APP_ID = "3201711015216";
            public const string IQIYI_APP_ID = "3201712015317";
            public const string YOUKU_CIBN_APP_ID = "3201610010820";
            public const string YOUKU_HUASHU_APP_ID = "3201908019072";
        }
    
        // Gaps filled from their callers: query-string parameters of the search server, the REST plug-in that sends
        // them, app ids, formats and JSON keys.
        public const int UIFW_SEARCH_MAX_DISPLAY_COUNT_MUSIC = 20;
        /// <summary>
        /// The music, photo and video counts are three separate consts of 20, and callers have them
        /// compiled in.
        /// </summary>
        public const int UIFW_SEARCH_MAX_DISPLAY_COUNT_PHOTO = 20;
        public const int UIFW_SEARCH_MAX_DISPLAY_COUNT_VIDEO = 20;

        public static class Param
        {
            public static class Domain
            {
                public const string All = "all";
                public const string App = "app";
                public const string StoreApp = "storeapp";
            }

            public static class Method
            {
                public const string Text = "text";
                public const string Voice = "voice";
            }

            /// <summary>
            /// Each name carries its "=", the value follows it (see ServerAPI.GetCommonParam).
            /// </summary>
            public static class Parameter
            {
                /// <summary>
                /// A query piece is the name followed directly by its value, so Country with "US"
                /// yields "country=US". The separator between pieces is not part of these strings.
                /// </summary>
                public const string Country = "country=";
                public const string Lang = "lang=";
                public const string Device = "device=";
                public const string Headend = "headend=";
                public const string Lineupid = "lineupid=";
                public const string DialogId = "dialog_id=";
                public const string DialogSeq = "dialog_seq=";
                /// <summary>
                /// Used as the value after DialogSeq, giving "dialog_seq=1".
                /// </summary>
                public const string DialogSeqDefaultValue = "1";
                public const string Domain = "domain=";
                public const string Firmcode = "firmcode=";
                public const string Freesiaver = "freesiaver=";
                public const string Modelgroup = "modelgroup=";
                public const string Modelid = "modelid=";
                public const string Sentence = "sentence=";
                public const string Targetgrouptag = "targetgrouptag=";
                public const string Timestamp = "timestamp=";
                public const string Vctimezone = "vctimezone=";
                public const string Vendorcode = "vendorcode=";
                public const string Caller = "caller=";
                public const string ContextId = "context_id=";
                public const string ConversationId = "conversation_id=";
                public const string Localtime = "localtime=";
                public const string Method = "method=";
                // Values of the model group parameter.
                public const string TV = "TV";
                /// <summary>
                /// Model group values: Modelgroup followed by TV gives "modelgroup=TV", and with BD
                /// gives "modelgroup=BD".
                /// </summary>
                public const string BD = "BD";
            }
        }

        /// <summary>
        /// The REST utility plug-in (SAFRestPlugin.dll), created through the five-argument factory call.
        /// </summary>
        public static class RestPlugin
        {
            /// <summary>
            /// Package is DllName without its ".dll" extension, and ClassName is the fully
            /// qualified type to create from that assembly.
            /// </summary>
            public const string Package = "SAFRestPlugin";
            public const string AppId = "com.quavilor.tv.searchall";
            /// <summary>
            /// The path ends in the same file name as DllName, so a change to one must be made to
            /// the other.
            /// </summary>
            public const string DllPath = "/opt/usr/apps/com.quavilor.tv.SAFCommonPlugin/shared/lib/netcoreapp2.0/SAFRestPlugin.dll";
            public const string DllName = "SAFRestPlugin.dll";
            public const string ClassName = "Tizen.TV.Service.RestPlugin.RestPlugin";
        }

        public static class Server
        {
            /// <summary>
            /// The standard HTTP method names and the JSON media type. TIMEOUT and REPEATCOUNT are
            /// const, so callers hold copies fixed at build time.
            /// </summary>
            public const string GET = "GET";
            public const string POST = "POST";
            public const string CONTENTTYPE = "application/json";
            public const int TIMEOUT = 10000;
            public const int REPEATCOUNT = 3;
        }

        /// <summary>
        /// Context ids sent to the server for the app in front.
        /// </summary>
        public static class Caller
        {
            public const string Ambient = "ambient";
            public const string AmbientApp = "com.quavilor.tv.ambient";
            public const string Art = "art";
            public const string GameHub = "gamehub";
            public const string Vc = "vc";
        }

        /// <summary>
        /// App ids of the app in front (vconf CURRENT_FULLSCREEN_APPID).
        /// </summary>
        public static class CurrentAppId
        {
            /// <summary>
            /// These are matched against the full-screen app id as exact strings.
            /// </summary>
            public const string Art = "org.tizen.art-app";
            public const string ContentsBrowserDetail = "com.quavilor.tv.ContentsBrowserDetail";
            public const string GameHub = "com.quavilor.tv.gamehome";
            public const string Home = "com.quavilor.tv.coba";
            public const string Store = "com.quavilor.tv.store";
            public const string TvView = "org.tizen.tv-viewer";
        }

        public static class Format
        {
            /// <summary>
            /// The T is not a .NET format specifier and is copied literally, and HH is the 24-hour
            /// hour. A moment at 14:07:09 gives a four-digit year, two-digit month and day, then
            /// "T14:07:09". The colon is the culture's time separator, so passing the invariant
            /// culture keeps it a colon.
            /// </summary>
            public const string TimeLocal = "yyyy-MM-ddTHH:mm:ss";
            /// <summary>
            /// This gives 14 digits with no separators, for example a time of 14:07:09 ends in
            /// "140709". Values in this format sort as strings in time order.
            /// </summary>
            public const string TimeStamp = "yyyyMMddHHmmss";
        }

        public static class JsonKeys
        {
            /// <summary>
            /// JSON key names, matched with the case shown. LineupId in HbbHBBTv differs in case
            /// from the lineupid query parameter.
            /// </summary>
            public const string Id = "id";
            public const string Stat = "stat";

            public static class HbbHBBTv
            {
                public const string StrLineUpId = "LineupId";
            }
        }

        /// <summary>
        /// The kinds of item whose info area ThumbInfoView fills, each the item code (BaseModel.itemViewType) of the
        /// models of that kind.
        /// </summary>
        public enum Type_ItemView
        {
            /// <summary>
            /// Each member takes its number from the BaseModel.ItemViewType member on its line,
            /// which must be a compile-time constant convertible to int. A change there renumbers
            /// this enum at the next build. Go by the right-hand side, not the member name, when
            /// mapping a model to its info area.
            /// </summary>
            ITEM_VIEW_TYPE_VOD = BaseModel.ItemViewType.UG_MOVIE,
            ITEM_VIEW_TYPE_LIVE = BaseModel.ItemViewType.CHANNEL,
            ITEM_VIEW_TYPE_MSHOW = BaseModel.ItemViewType.UG_MEDIA,
            ITEM_VIEW_TYPE_RADIO = BaseModel.ItemViewType.ACTIVE_TUNER,
            ITEM_VIEW_TYPE_GREEN_MUSIC = BaseModel.ItemViewType.PROGRAM,
            ITEM_VIEW_TYPE_VOD_LOCKED = BaseModel.ItemViewType.ACTIVE_TUNER_PROGRAM,
            ITEM_VIEW_TYPE_RECENT_WATCHED = BaseModel.ItemViewType.RECENT_PROGRAM,
            ITEM_VIEW_TYPE_YOUTUBE = BaseModel.ItemViewType.YOUTUBE,
            ITEM_VIEW_TYPE_INSTALL_APP = BaseModel.ItemViewType.APPS,
            ITEM_VIEW_TYPE_OPEN_APP = BaseModel.ItemViewType.RECENT_APPS,
            ITEM_VIEW_TYPE_SEARCH_HISTORY = BaseModel.ItemViewType.ART,
            ITEM_VIEW_TYPE_RECOMMENDATION = BaseModel.ItemViewType.AMBIENT,
            ITEM_VIEW_TYPE_TV_SETUP_GUIDE = BaseModel.ItemViewType.USB,
            ITEM_VIEW_TYPE_BROWSE_SERARCH = BaseModel.ItemViewType.VIDEO,
            ITEM_VIEW_TYPE_ENTERTAINMENT_KEYBOARD = BaseModel.ItemViewType.WEB,
            ITEM_VIEW_TYPE_GAME_ADVANCED = BaseModel.ItemViewType.GAME,
            ITEM_VIEW_TYPE_GAME_SIMPLE = BaseModel.ItemViewType.RECENT_GAME,
        }

        public enum AppStatusType
        {
            /// <summary>
            /// NOT_INSTALLED is 0, so an unassigned AppStatusType reads as NOT_INSTALLED.
            /// </summary>
            NOT_INSTALLED = 0,
            INSTALLED = 1,
        }
    }
}
