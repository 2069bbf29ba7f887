/*
 * Collects the fixed values an apps tab reads by name: string identifiers for tiles, categories,
 * posted events, class IDs, packages and settings keys, style names for fonts and colors, layout
 * sizes and gaps, and enums for thumbnails, views, app states, message boxes, toasts and tile
 * menus. Nothing here runs code. Members declared const are copied into each caller when it is
 * compiled, so a changed const value reaches another assembly only after that assembly is rebuilt,
 * while static readonly members are read at run time. Most enums use implicit numbering, so
 * inserting or reordering members shifts the numbers of every member after them.
 */
using Tizen.NUI;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.AppsCommon
{
    /// <summary>
    /// In this class, store the common defines / constants that are used in the Apps Tab view plugin
    /// </summary>
    public static class AppsCommonDefine
    {
        #region VPAT FMS keys
        //--------------------------------------------------------------
        public class AppsTileType
        {
            /// <summary>
            /// Each tile type value is the same text as its constant's name; new entries should
            /// keep that pairing so the identifier and the string stay interchangeable.
            /// </summary>
            public const string VPATAppContentTile = "VPATAppContentTile";
            public const string VPATDownloadaedAppTile = "VPATDownloadaedAppTile";
            public const string VPATGroupContentTile = "VPATGroupContentTile";
            public const string VPATGenreContentTile = "VPATGenreContentTile";
            public const string VPATSettingOptionTile = "VPATSettingOptionTile";
            public const string VPATPreviewGuide = "VPATPreviewGuide";
        }

        /// <summary>
        /// Category identifiers are upper-case and do not always repeat the member name:
        /// GenreContent is GENRE and SettingOption is SETTING. The instance IDs further down are
        /// written out by hand from these values, so changing one here does not change them.
        /// </summary>
        public class CategoryIdType
        {
            public const string Recommended = "RECOMMENDED";
            public const string Downloaded = "DOWNLOADED";
            public const string PopularThisWeek = "POPULAR_THIS_WEEK";
            public const string EditorsChoice = "EDITORSCHOICE";
            public const string GroupContent = "GROUPCONTENT";
            public const string GenreContent = "GENRE";
            public const string SettingOption = "SETTING";
            public const string ProvidedByQuavilor = "PROVIDEDBYQUAVILOR";
            public const string BESTAPPS = "BESTAPPS";
            public const string ATLiveTVBanner = "ATLIVETVBANNER";
        }
        //--------------------------------------------------------------
        public const string AppsPackageName = "com.quavilor.tv.store";
        /// <summary>
        /// Package identifiers are plain reverse-domain strings; nothing in this class checks that
        /// such a package exists.
        /// </summary>
        public const string PKG_NAME_APPSTAB_BP = "com.quavilor.tv.home.apps";
        public const string PKG_NAME_SYSPOPUP = "org.tizen.alert-syspopup";
        public const string PKG_NAME_SAFCOMMONPLUGIN = "com.quavilor.tv.SAFCommonPlugin";
        public const string PKG_NAME_SYSTEM_MENU = "org.tizen.menu";

        /// <summary>
        /// The fms keys information
        /// </summary>
        public const string FMSKeyInfoStart = "com.quavilor/featureconf/";
        /// <summary>
        /// Every feature key below repeats the FMSKeyInfoStart prefix in full rather than appending
        /// to it, so changing that prefix leaves these values as they are; the width key, for
        /// example, is the prefix followed by panel_resolution_width.
        /// </summary>
        public const string FMSKeyInfoPanelResolutionWidth = "com.quavilor/featureconf/panel_resolution_width";
        public const string FMSKeyInfoPanelResolutionHeight = "com.quavilor/featureconf/panel_resolution_height";
        public const string FMSKeyInfoB2bOptionSupport = "com.quavilor/featureconf/product.b2b_option_support";
        public const string FMSKeyInfoGraphicsMaxResolutionWidth = "com.quavilor/featureconf/graphics.max_resolution_width";
        public const string FMSKeyInfoGraphicsMaxResolutionHeight = "com.quavilor/featureconf/graphics.max_resolution_height";
        /// <summary>
        /// Although it lacks the FMSKeyInfo naming, this key starts with the same prefix as the
        /// other feature keys.
        /// </summary>
        public const string IsProjectorFeatureSupport = "com.quavilor/featureconf/projector_feature_support";

        //------------------------------EventRegistry.Post---------------------------------------------------------
        public const string EVENT_MAIN_DATA_READY = "EVENT_MAIN_DATA_READY";
        /// <summary>
        /// Each event value equals its constant's name letter for letter. Main, recommended, editor
        /// choice and recommendation row data each have both a DATA_READY and a PARSE_..._COMPLETE
        /// name, while best apps has only the DATA_READY one.
        /// </summary>
        public const string EVENT_RECOMMENDED_DATA_READY = "EVENT_RECOMMENDED_DATA_READY";
        public const string EVENT_EDITOR_CHOICE_DATA_READY = "EVENT_EDITOR_CHOICE_DATA_READY";
        public const string EVENT_BEST_APPS_DATA_READY = "EVENT_BEST_APPS_DATA_READY";
        public const string EVENT_RECOMMENDATION_ROW_DATA_READY = "EVENT_RECOMMENDATION_ROW_DATA_READY";

        public const string EVENT_PARSE_MAIN_CATEGORY_DATA_COMPLETE = "EVENT_PARSE_MAIN_CATEGORY_DATA_COMPLETE";
        public const string EVENT_PARSE_RECOMMEND_DATA_COMPLETE = "EVENT_PARSE_RECOMMEND_DATA_COMPLETE";
        public const string EVENT_PARSE_EDITORCHOICE_DATA_COMPLETE = "EVENT_PARSE_EDITORCHOICE_DATA_COMPLETE";
        public const string EVENT_PARSE_RECOMMENDATION_ROW_DATA_COMPLETE = "EVENT_PARSE_RECOMMENDATION_ROW_DATA_COMPLETE";
        public const string EVENT_DEACTIVE_HIDE_POPUP = "EVENT_DEACTIVE_HIDE_POPUP";
        public const string EVENT_RETRY_REQUEST_MAIN_DATA = "EVENT_RETRY_REQUEST_MAIN_DATA";
        public const string EVENT_ON_APPS_TAB_FOCUSED = "EVENT_ON_APPS_TAB_FOCUSED";
        public const string EVENT_MAINTAIN_BASIC_APPS_LIST = "EVENT_MAINTAIN_BASIC_APPS_LIST";
        public const string EVENT_NO_MAIN_CONTENT_DATA = "EVENT_NO_MAIN_CONTENT_DATA";
        public const string EVENT_SAVE_EDITOR_CHOICE_DATA_TO_CACHE = "EVENT_SAVE_EDITOR_CHOICE_DATA_TO_CACHE";
        public const string EVENT_SAVE_RECOMMENDATION_ROW_DATA_TO_CACHE = "EVENT_SAVE_RECOMMENDATION_ROW_DATA_TO_CACHE";
        public const string EVENT_UPDATE_DOWNLOADED_LIST = "EVENT_UPDATE_DOWNLOADED_LIST";
        public const string EVENT_UPDATE_START = "EVENT_UPDATE_START";
        public const string EVENT_APP_LIST_SYNC = "EVENT_APP_LIST_SYNC";
        public const string EVENT_APP_SYNC_COMPLETED = "EVENT_APP_SYNC_COMPLETED";
        public const string EVENT_APP_SYNC_FAILED = "EVENT_APP_SYNC_FAILED";
        public const string EVENT_INSTALL_SUCCESS = "EVENT_INSTALL_SUCCESS";
        public const string EVENT_UNINSTALL_SUCCESS = "EVENT_UNINSTALL_SUCCESS";

        //-------------------------------Class ID----------------------------------------------------------------
        public const string CLASSID_APPSTAB = "d/apps.tab";
        /// <summary>
        /// The content class IDs form a chain in which each extends the previous by one dotted
        /// segment: apps.tab, then .content, then .layer, then .tile, all under the d/ prefix.
        /// </summary>
        public const string CLASSID_CONTENT_CATEGORY = "d/apps.tab.content";
        public const string CLASSID_CONTENT_LAYER = "d/apps.tab.content.layer";
        public const string CLASSID_CONTENT_TILE = "d/apps.tab.content.layer.tile";
        public const string CategoryID_Content = "CategoryID_Content";
        /// <summary>
        /// This value is CategoryID_Content, an underscore, and CategoryIdType.Downloaded joined by
        /// hand, so it does not follow changes to either of them.
        /// </summary>
        public const string DownloadCategoryInstanceId = "CategoryID_Content_DOWNLOADED";
        public const string POPUP_TYPE_SMALL_BOTTOM = "P_PopupSmallBottom_01";
        /// <summary>
        /// These file names encode pixel size: the default thumbnail is 198 by 198.
        /// </summary>
        public const string AppDefaultThumbnail = "apps_default_thumbnail_198x198.png";
        public const string FileName_AppLauncher_WasAppIcon = "152x152.png";
        /// <summary>
        /// The 8K icon file is 208 pixels square against 152 for the regular one, roughly 1.37
        /// times larger.
        /// </summary>
        public const string FileName_AppLauncher_WasAppIcon_8K = "208x208.png";
        /// <summary>
        /// Class IDs beginning with s/ sit beside the d/ ones above; here both are kept as opaque
        /// strings.
        /// </summary>
        public const string CLASSID_TERRABOTTOM = "s/terra.bottom";
        public const string CLASSID_MEDIACATEGORY = "d/media.category";
        public const string CLASSID_LIVETVBANNER = "s/livetv.banner_layer.tvp";
        public const string COMMAND_MESSAGEBOX = "AppsTabMessageBoxPopupInfo";
        public const string KEY_BUTTON_CLICKED = "button_clicked";
        public const string EVENT_PIN_ACCEPTED = "PIN_ACCEPTED";
        /// <summary>
        /// These are const copies of constants from the component library, which compiles only
        /// while those library members are themselves constants; their values are fixed when this
        /// assembly is built.
        /// </summary>
        public const string APP_INSTALL_STATUS_AppInstalled = AppInstallStatus.AppInstalled;
        public const string APP_INSTALL_STATUS_AppRemoved = AppInstallStatus.AppRemoved;
        public const string APP_INSTALL_STATUS_AppStartInstall = AppInstallStatus.AppStartInstall;
        public const string APP_INSTALL_STATUS_AppStartMultiInstall = AppInstallStatus.AppStartMultiInstall;
        public const string APP_INSTALL_STATUS_AppReinstall = AppInstallStatus.AppReinstall;
        public const string APP_INSTALL_STATUS_UpdateApp = AppInstallStatus.UpdateApp;
        public const string APP_INSTALL_STATUS_LockApp = AppInstallStatus.LockApp;
        /// <summary>
        /// These are key names in X keysym form, not numeric key codes, so they only match other
        /// key name strings.
        /// </summary>
        public const string KEY_SELECT = "Return";
        public const string KEY_BACK = "XF86Back";
        public const string KEY_PREV = "Up";
        /// <summary>
        /// The downloaded and genre section instance IDs both begin with the matching
        /// CategoryIdType value followed by a hyphen.
        /// </summary>
        public const string ATDOWNLOADED_CATEGORY_SETCTION_INSTANCEID = "DOWNLOADED-0";
        public const string ATGENRE_CATEGORY_SETCTION_INSTANCEID = "GENRE-0-1000000025";
        /// <summary>
        /// Setting option identifiers all share the Apps prefix followed by the option's own word.
        /// </summary>
        public const string APPSTAB_APPS_SETTING = "AppsSetting";
        public const string APPSTAB_APPS_UPDATE_ALL = "AppsUpdateAll";
        public const string APPSTAB_APPS_AUTO_UPDATE = "AppsAutoUpdate";
        public const string APPSTAB_APPS_APP_LOCK = "AppsAppLock";
        public const string APPSTAB_APPS_COPYRIGHT = "AppsCopyright";
        public const string APPSTAB_APPS_EU_DSA = "AppsEUDSA";
        /// <summary>
        /// Being static readonly rather than const, the version string is read at run time and is
        /// not copied into other assemblies when they compile.
        /// </summary>
        public static readonly string AppsVersion = "7.24.06301";
        /// <summary>
        /// The resolution is kept as a string, not a number, so numeric use needs parsing first.
        /// </summary>
        public static readonly string RESOLUTION = "1080";

        //--------------------------------FMS vconf------------------------------------------------
        public static string NetFlix_ID = "3201907018807";
        //-----------------------------Parameter------------------------------------------------------------
        public static readonly int TimeOfRefreshAppsTab = 7200000;
        /// <summary>
        /// The refresh interval is 240 times this retry interval: 7200000 divided by 30000.
        /// </summary>
        public static readonly int TimeOfRetryGetMainData = 30000;
        //---------------------------------File ------------------------------------------------
        public static readonly string DB_COMSS_DUID = "db/comss/duid";
        /// <summary>
        /// In Tizen vconf, keys under db/ persist across reboots while keys under memory/ do not;
        /// this group mixes both kinds.
        /// </summary>
        public static readonly string DB_COMSS_MODELID = "db/comss/modelid";
        public static readonly string DB_COMSS_COUNTRYCODE = "db/comss/countrycode";
        public static readonly string DB_MENU_WIDGET_LANGUAGE = "db/menu_widget/language";
        public static readonly string DB_SMARTHUB_TEARMS_AGREE = "db/menu/smart_hub/homedatacontrol/defaultdisclaimeragree";
        public static readonly string DB_COMSS_ATOKEN = "db/comss/atoken";
        public static readonly string DB_EDEN_LAUNCHER_LIST = "db/eden/launcher/list";
        public static readonly string DB_EDEN_CATEGORY_LIST = "db/eden/category/list";
        public static readonly string VCONF_FIRSTSCREEN_STATE = "memory/volt/firstscreen_state";
        public static readonly string DB_GAME_HOME_LAUNCHER_LIST = "db/gamehome/launcher/list";
        public static readonly string DB_WORKSPACE_LAUNCHER_LIST = "db/workspace/launcher/list";
        public static readonly string DB_AMBIENT_LAUNCHER_LIST = "db/lifestylehome/launcher/list";
        public static readonly string DB_LifePlus_LAUNCHER_LIST = "db/lifeplus/launcher/list";
        public static readonly string DB_APPSTORE_BR_LOCK = "db/appstore/brazil_lock_status";
        public static readonly string DB_MENU_SYSTEM_ACCESSIBILITY_HIGHCONTRAST = "db/menu/system/accessibility/highcontrast";
        public static readonly string DB_MENU_SYSTEM_ACCESSIBILITY_FOCUSZOOM = "db/menu/system/accessibility/focuszoom";
        public static readonly string DB_WAS_BTGID = "db/was/btgid";
        public static readonly string DB_SETTING_PARENTAL_LOCK = "db/menu/security/parental-lock";
        public static readonly string DB_ADDTOHOME_TYPE = "db/first_screen/add_to_home_type";
        public static readonly string DB_AGE_LOCK = "db/appstore/ratingvalue";
        public static readonly string DB_SMARTHUB_RESET = "db/smarthub/reset/apps";
        public static readonly string DB_SSO_LOGIN_STATUS = "db/sso/login_status";
        public static readonly string DB_MENU_SMARTHUB_APP_AUTO_UPDATE = "db/apps/auto_update";
        public static readonly string DB_SETTING_ACCESSIBILITY_TTS = "db/setting/accessibility/tts";
        /// <summary>
        /// The WAS keys here cover sync, change, install and uninstall as separate memory/ entries.
        /// </summary>
        public static readonly string MEMORY_WAS_APP_SYNC = "memory/was/appsync";
        public static readonly string MEMORY_WAS_APP_CHANGE = "memory/was/app_change";
        public static readonly string MEMORY_WAS_APP_INSTALL = "memory/was/app_install";
        public static readonly string MEMORY_WAS_APP_UNINSTALL = "memory/was/app_uninstall";
        public static readonly string MEMORY_DATA_SERVICE_READY = "memory/data-service/ready";
        public static readonly string VCONF_EDEN_SHOW_STATUS = "memory/eden/show_status";
        public static readonly string VCONF_EDEN_CURRENT_PAGE = "memory/eden/current_page";
        public static readonly string VCONF_EDEN_CURRENT_TAB = "memory/eden/current_tab";
        public static readonly string DB_APPSTORE_APP_CACHE = "db/appstore/apps_cache";
        public static readonly string VCONF_APPSTORE_APP_ICON = "memory/appstore/apps_icon";
        public static readonly string DB_APPSTORE_IS_APPSTAB_SUPPORT = "db/appstore/is_appstab_support";
        /// <summary>
        /// Screenshot size is stored as strings; 312 by 175 is close to a 16:9 shape, since 175
        /// times 16 over 9 is about 311.
        /// </summary>
        public static readonly string SCREENSHOT_W = "312";
        public static readonly string SCREENSHOT_H = "175";
        /// <summary>
        /// App icons and promoted icons are both square, 80 and 304 on a side.
        /// </summary>
        public static readonly string APPICON_W = "80";
        public static readonly string APPICON_H = "80";
        public static readonly string PROMOTED_ICON_W = "304";
        public static readonly string PROMOTED_ICON_H = "304";

        #endregion


        #region V-Pat Font, Text Color, Background Color

        /// <summary>
        /// Font names end in a weight number from 400 to 700 that matches each constant's suffix.
        /// </summary>
        public static readonly string FONT_TYPE_400 = "QuavilorOneUI_400";
        public static readonly string FONT_TYPE_500 = "QuavilorOneUI_500";
        public static readonly string FONT_TYPE_600 = "QuavilorOneUI_600";
        public static readonly string FONT_TYPE_700 = "QuavilorOneUI_700";

        /// <summary>
        /// These are color names, not color values; the CC_ prefix goes with the CHIP constants and
        /// CP_ with the PRESET ones.
        /// </summary>
        public static readonly string TEXT_COLOR_CHIP_BASIC_1100 = "CC_Basic1100";
        public static readonly string TEXT_COLOR_CHIP_BASIC_180 = "CC_Basic180";
        public static readonly string TEXT_COLOR_CHIP_BACKGROUND_200 = "CC_BG200";

        public static readonly string TEXT_COLOR_PRESET_INFO_1100 = "CP_Info1100";
        public static readonly string TEXT_COLOR_PRESET_PLANE_200 = "CP_Plane200";
        public static readonly string TEXT_COLOR_PRESET_PLANE_220 = "CP_Plane220";
        public static readonly string TEXT_COLOR_PRESET_PLANE_110 = "CP_Plane110";

        /// <summary>
        /// The background preset uses the same CP_Plane family as the text presets, at level 270.
        /// </summary>
        public static readonly string BACKGROUND_COLOR_PRESET_270 = "CP_Plane270";
        public static readonly string BACKGROUND_COLOR_CHIP_BG_14100 = "CC_BG14100";

        #endregion


        #region V-Pat Font, Text Color, Background Color End

        #region V-Pat definition

        // Font Size
        public static readonly int FONT_SIZE_12 = 12;
        /// <summary>
        /// Each font size value equals the number in its constant's name.
        /// </summary>
        public static readonly int FONT_SIZE_16 = 16;
        public static readonly int FONT_SIZE_20 = 20;
        public static readonly int FONT_SIZE_24 = 24;
        public static readonly int FONT_SIZE_28 = 28;
        public static readonly int FONT_SIZE_32 = 32;

        // APPS category
        public static readonly int APP_RECOMMEND_CATEGORY_LIST_H = 28;
        /// <summary>
        /// The apps content list is the tallest at 49; the recommend, downloaded and genre lists
        /// share a height of 28.
        /// </summary>
        public static readonly int APP_APPS_CONTENT_CATEGORY_LIST_H = 49;
        public static readonly int APP_DOWNLOADED_CATEGORY_LIST_H = 28;
        public static readonly int APP_GROUP_CONTENT_CATEGORY_LIST_H = 37;
        public static readonly int APP_GENRE_CATEGORY_LIST_H = 28;
        public static readonly int APP_SETTING_CATEGORY_LIST_H = 38;

        //////////////////////////////////////////////////////////////////////////
        public static readonly int APPS_RECOMMENDED_LIST_GROUP_GAP = 14;
        /// <summary>
        /// Item gaps run from 2 for downloaded items to 4 for group content, with the recommended
        /// list using a larger group gap of 14.
        /// </summary>
        public static readonly int APPS_DOWNLOAD_LIST_ITEM_GAP = 2;
        public static readonly int APPS_APP_LIST_ITEM_GAP = 3;
        public static readonly int APPS_GENRE_LIST_ITEM_GAP = 3;
        public static readonly int APPS_GROUP_CONTENT_LIST_ITEM_GAP = 4;
        public static readonly int APPS_SETTING_OPTION_ITEM_GAP = 3;

        /// <summary>
        /// The main info block has a 2 gap, a 2 left padding and a 26 text width.
        /// </summary>
        public static readonly int APPS_APP_LIST_MAININFO_ITEM_GAP = 2;
        public static readonly int APPS_APP_LIST_MAININFO_TEXT_W = 26;
        public static readonly int APPS_APP_LIST_MAININFO_LEFT_PADING = 2;
        //////////////////////////////////////////////////////////////////////////

        // APPS preview guide
        public static readonly int APPS_PREVIEW_GUIDE_WIDTH = 217;
        /// <summary>
        /// With top and bottom padding of 2 each, 31 of the 35 height remains, and the 9 left
        /// padding leaves 208 of the 217 width.
        /// </summary>
        public static readonly int APPS_PREVIEW_GUIDE_HEIGHT = 35;
        /// <summary>
        /// The portrait guide is 100 wide against 217, and its title shrinks from 110 to 90.
        /// </summary>
        public static readonly int APPS_PREVIEW_GUIDE_PORTRIAIT_WIDTH = 100;
        public static readonly int APPS_PREVIEW_GUIDE_PADDING_LEFT = 9;
        public static readonly int APPS_PREVIEW_GUIDE_PADDING_TOP = 2;
        public static readonly int APPS_PREVIEW_GUIDE_PADDING_BOTTOM = 2;
        public static readonly int APPS_PREVIEW_GUIDE_ITEM_GAP = 4;
        public static readonly int APPS_PREVIEW_GUIDE_TITLE_W = 110;
        public static readonly int APPS_PREVIEW_GUIDE_TITLE_PORTRIAIT_W = 90;
        public static readonly int APPS_PREVIEW_GUIDE_TITLE_H = 10;
        /// <summary>
        /// The preview button is 43 by 9.
        /// </summary>
        public static readonly int APPS_PREVIEW_BUTTON_WIDTH = 43;
        public static readonly int APPS_PREVIEW_BUTTON_HEIGHT = 9;

        // Image focus action value
        public static readonly float APPS_FOCUSED_SCALE_120 = 1.2f;
        /// <summary>
        /// Scale names encode the factor times 100, so _138 means 1.38; the selected scale of 1.22
        /// sits just above the 1.2 focus scale.
        /// </summary>
        public static readonly float APPS_FOCUSED_SCALE_110 = 1.1f;
        public static readonly float APPS_FOCUSED_SCALE_138 = 1.38f;
        public static readonly float APPS_SELECTED_SCALE_122 = 1.22f;
        /// <summary>
        /// A factor of 1 leaves the image at its normal size.
        /// </summary>
        public static readonly float APPS_FOCUSED_SCALE_100 = 1f;

        // Content category
        public static readonly int APPS_CONTENT_CATEGORY_TILE_W = 40;
        /// <summary>
        /// Content category tiles are 40 wide and 35 tall.
        /// </summary>
        public static readonly int APPS_CONTENT_CATEGORY_TILE_H = 35;

        /** Genre category **/
        public static readonly int GENRE_CATEGORY_TILE_W = 34;
        /// <summary>
        /// Inside a 34 by 14 genre tile, an 8 wide image plus 20 wide text use 28, leaving 6 of the
        /// width.
        /// </summary>
        public static readonly int GENRE_CATEGORY_TILE_H = 14;
        public static readonly int GENRE_CATEGORY_IMAGE_W = 8;
        public static readonly int GENRE_CATEGORY_IMAGE_H = 8;
        public static readonly int GENRE_CATEGORY_TEXT_W = 20;
        public static readonly int GENRE_CATEGORY_TEXT_H = 5;

        /** Group content category **/
        public static readonly int GROUP_CATEGORY_TILE_W = 53;
        /// <summary>
        /// The text background is 51 by 21, two less than the 53 by 23 tile in each direction; main
        /// text height 12 plus subtext height 8 gives 20, within that 21.
        /// </summary>
        public static readonly int GROUP_CATEGORY_TILE_H = 23;
        public static readonly int GROUP_TEXTBGLAYOUT_W = 51;
        public static readonly int GROUP_TEXTBGLAYOUT_H = 21;
        public static readonly int GROUP_CATEGORY_TEXTLAYOUT_PADDING_LEFT = 1;
        public static readonly int GROUP_CATEGORY_TEXTLAYOUT_PADDING_TOP = 1;
        public static readonly int GROUP_CATEGORY_MAINTEXT_W = 51;
        /// <summary>
        /// Right-to-left text widths are 49, two narrower than the 51 used otherwise.
        /// </summary>
        public static readonly int GROUP_CATEGORY_MAINTEXT_RTL_W = 49;
        public static readonly int GROUP_CATEGORY_MAINTEXT_H = 12;
        public static readonly int GROUP_CATEGORY_SUBTEXT_W = 51;
        public static readonly int GROUP_CATEGORY_SUBTEXT_RTL_W = 49;
        public static readonly int GROUP_CATEGORY_SUBTEXT_H = 8;

        /** Setting category **/
        public static readonly int SETTING_CATEGORY_TILE_W = 22;
        /// <summary>
        /// Setting tiles are 22 by 24, and the normal and unlock icons share the same 8 by 8 size.
        /// </summary>
        public static readonly int SETTING_CATEGORY_TILE_H = 24;
        public static readonly int SETTING_CATEGORY_ICON_W = 8;
        public static readonly int SETTING_CATEGORY_ICON_H = 8;
        public static readonly int SETTING_UNLOCK_ICON_W = 8;
        public static readonly int SETTING_UNLOCK_ICON_H = 8;

        /** Download category **/
        public static readonly int DOWNLOAD_CATEGORY_TILE_W = 14;
        /// <summary>
        /// The info width of 15 is one wider than the 14 wide tile; the progress circle width of 11
        /// matches PROGRESS_CIRCLE_W.
        /// </summary>
        public static readonly int DOWNLOAD_CATEGORY_TILE_H = 14;
        public static readonly int DOWNLOAD_CATEGORY_INFO_W = 15;
        public static readonly int DOWNLOAD_CATEGORY_INFOTRAY_H = 4;
        public static readonly int DOWNLOAD_CATEGORY_PROGRESSCIRCLE_W = 11;
        public static readonly int DOWNLOAD_CATEGORY_PROGRESSCIRCLE_H = 12;

        /** Popup **/
        public static readonly int POPUP_TOAST_SINGLELINE_H = 10;
        /// <summary>
        /// The multi-line toast height of 18 is less than twice the single-line height of 10.
        /// </summary>
        public static readonly int POPUP_TOAST_MULTILINE_H = 18;
        public static readonly int POPUP_TOAST_W = 112;

        /** Common Progress **/
        public static readonly int PROGRESS_CIRCLE_W = 11;

        /// <summary>
        /// Numbering runs from eThumbnailNone at 0 to eDetailScreenShotThumbnail at 9, so
        /// eThumbnailTypeMax is 10, the count of members before it.
        /// </summary>
        public enum ThumbnailType
        {
            // Default
            eThumbnailNone = 0,

            // Main Content view
            eRecommendedIcon,
            ePopularThisWeekIcon,

            // Category
            eDownloadedIcon,
            eSettingIcon,

            // Detail view
            eDetailBigIcon,
            eDetailRelatedAppIcon,

            // Group/Genre view
            eAppContentIcon,
            eAppContentThumbnail,

            // Screen shot
            eDetailScreenShotThumbnail,
            /// <summary>
            /// This sentinel stays last; a new type inserted before it raises its value by one.
            /// </summary>
            eThumbnailTypeMax
        }

        #endregion

        #region AppsTab general

        /// <summary>
        /// Values run 0 to 2, so a default-initialised ViewType is eMainView.
        /// </summary>
        public enum ViewType
        {
            eMainView,
            eDetailView,
            eGroupView
        }
        /// <summary>
        /// These numeric states are separate from the string install status constants above; a
        /// default AppStatus is None.
        /// </summary>
        public enum AppStatus
        {
            None,
            AppInstalling,
            AppInstalled,
            AppRemoved
        }

        // Message Box Type
        /// <summary>
        /// Specifies message box type to show proper message box
        /// </summary>
        public enum MsgBoxType
        {
            /// <summary>
            /// MSGBOX_NONE and the other aliases share their target's number, so Enum.ToString on a
            /// shared value may return either name, and a switch cannot have case labels for both
            /// names of one value.
            /// </summary>
            eMsgBoxTypeNone,
            MSGBOX_NONE = eMsgBoxTypeNone,
            /// <summary>
            /// Implicit numbering continues from the alias's value 0, so this member is 1 and
            /// eMsgBoxTypeDeleteMyApps is 12.
            /// </summary>
            eMsgBoxTypeMemoryFullConnectUsbInstall,
            eMsgBoxTypeDldBeforeRate,
            eMsgBoxTypeAppsyncError,
            eMsgBoxTypeNetworkError,
            eMsgBoxTypeInstallFail,
            eMsgBoxTypeRequireNetwork,
            eMsgBoxTypeInvalidCoupon,
            eMsgBoxTypeRateing,
            eMsgBoxTypePin,
            eMsgBoxTypeLatestVersionsOfAllApps,
            eMsgBoxTypeServerErrorGuide,
            eMsgBoxTypeDeleteMyApps,
            // Its reply carries the button and the extraParams given, as deleting needs them back.
            MSGBOX_APP_NOT_FOUND_MS_VODEPOT_EXPERIENCE = eMsgBoxTypeDeleteMyApps,
            /// <summary>
            /// The explicit 14 leaves 13 unused; C# allows duplicate enum values without error, so
            /// adding two members after eMsgBoxTypeDeleteMyApps would silently give the second one
            /// the same number as this member.
            /// </summary>
            eMsgBoxTypeFailDownload = 14,
            eMsgBoxTypeCanntDownloadtousb,
            eMsgBoxTypeSmarthubInfo,
            eMsgBoxTypeNetwork,
            eMsgBoxTypeOptionMenu,
            eMsgBoxTypeContextMenu,
            eMsgBoxTypeDevelop,
            eMsgBoxTypeFailToUninstall,
            eMsgBoxTypeNotSupportMls,
            eMsgBoxTypeUsbNotConnect,
            eMsgBoxTypeSmarthubInfoView,
            eMsgBoxTypeNoAppDelete,
            eMsgBoxTypeDim,
            eMsgBoxTypeAppCanNotDelete,
            eMsgBoxTypeFailAddToHome,
            eMsgBoxTypeDldBeforeAddHome,
            eMsgBoxTypeAlreadyAddAppHomeScreen,
            eMsgBoxTypeRechedMaxximumItemAllowed,
            eMsgBoxTypeInsufficientToUpdate,
            eMsgBoxTypeInsufficientToDownload,
            eMsgBoxTypeInsufficientToDownloadInternal,
            eMsgBoxTypeLaunchHelper,
            eMsgBoxTypeExpiredApp,
            MSGBOX_APPS_APP_NOT_FOUND_TV_SHOP_EXPEIENCE = eMsgBoxTypeExpiredApp,
            eMsgBoxTypeNeedSignInSso,
            eMsgBoxTypeSetHeaderFail,
            /// <summary>
            /// eMsgBoxTypeSetHeaderFail is 38, so the explicit 40 leaves 39 unused, and the members
            /// that follow count up from 41.
            /// </summary>
            eMsgBoxTypePressReturnButton = 40,
            eMsgBoxTypeConnectSeverError,
            eMsgBoxTypeStoreVersion,
            eMsgBoxTypeFunctionNotSupport,
            eMsgBoxTypeNetworkErrorPopupHTV,
            eMsgBoxTypeServerErrorNetwork,
            eMsgBoxTypeAppNotSupport,
            eMsgBoxTypeGroupEmpty,
            eMsgBoxTypeEUUserCount,
            eMsgBoxTypeBetaTestError,
            eMsgBoxTypeIsNeedUpdate,
            /// <summary>
            /// This alias shares 50 with eMsgBoxTypeIsNeedUpdate; numbering then resumes at 51.
            /// </summary>
            APPS_LAUNCHPAGE_UPDATE_POPUP = eMsgBoxTypeIsNeedUpdate,
            eMsgBoxTypeTermsAgreement,
            APPS_LAUNCHPAGE_UPDATE_POPUP_WEAK,
            APPS_TV_CHANGE_TV_SETTING_CONFIRM,
            eMsgBoxTypeQuavilorAccountLogInReminderSso,
            /// <summary>
            /// eMsgBoxTypeQuavilorAccountLogInReminderSso is 54, so eMsgBoxTypeMax is a fixed bound
            /// of 100 rather than a member count.
            /// </summary>
            eMsgBoxTypeMax = 100
        }

        /// <summary>
        /// eDefault is -1 and numbering restarts at 0, so a default-initialised ATToastType is
        /// eStartUpdate rather than eDefault; INFO ends at 7.
        /// </summary>
        public enum ATToastType
        {
            ///<summary>Default</summary>
            eDefault = -1,
            ///<summary>Start updating</summary>
            eStartUpdate = 0,
            ///<summary>Updating</summary>
            eUpdating,
            ///<summary>Update failed</summary>
            eUpdateFailed,
            ///<summary>Update completed</summary>
            eUpdateComplete,
            ///<summary>Download all applications</summary>
            eDimUpdateAll,
            ///<summary>Deleted (Move to trash)</summary>
            eDeleteSuccessfully,
            ///<summary>Two-line toast</summary>
            BOTTOM_2LINE,
            ///<summary>Information toast, two lines</summary>
            INFO
        }

        /// <summary>
        /// Values run None 0, Move 1, Delete 2, AddToHome 3, Reinstall 4, Lock 5, ViewDetail 6,
        /// which differs from LongpressMenuItems even where the names match.
        /// </summary>
        public enum ATSubMenu
        {
            None = 0,
            Move = 1, /*!< Move an app */
            Delete, /*!< Delete an app */
            AddToHome, /*!< Add to home an app */
            Reinstall, /*!< Reinstall an app */
            Lock, /*!< Lock an age_lock app */
            ViewDetail
        }

        /// <summary>
        /// Longpress menu options for app tile
        /// </summary>
        public enum LongpressMenuItems
        {
            /// <summary>
            /// Numbering here is AddToHome 0 through ViewDetail 5, with MAX 6 as the entry count;
            /// converting between this enum and ATSubMenu by number mismatches, since
            /// ATSubMenu.Move is 1, which here is Delete.
            /// </summary>
            AddToHome = 0, /*!< Add to home an app */
            Delete, /*!< Delete an app */
            Lock, /*!< Lock an age_lock app */
            Move, /*!< Move an app */
            Reinstall, /*!< Reinstall an app */
            ViewDetail, /*!< View detail of the app */
            /** Entry Count */
            MAX
        }

        #endregion
        #endregion
    }
}
