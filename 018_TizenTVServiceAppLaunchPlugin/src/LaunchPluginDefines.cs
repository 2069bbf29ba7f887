/*
 * Holds the plugin's shared constants: app ids, launch type names, storage keys, and the integer
 * codes for launch helper results, login, terms, gamepad, certification, update and popup replies.
 * Event codes for plugin, download and install, and launch results are kept in separate number
 * ranges, so one integer can carry any of them without clashing. Nothing here has state or
 * behaviour, but several enums number their members implicitly, so where a member sits in the list
 * sets its value.
 */
namespace Tizen.TV.Service.AppLaunchPlugin
{
    internal class LaunchPluginDefines
    {
        public const string NETFLIX_APPID = "Netflix";
        public const string AMAZON_APPID = "AmazonInstantVideo";
        public const string YOUTOBE_APPID = "YouTobe";
        public const string YOUTUBE_PATH = "rtc/memory/WebApp/9Ur5IzDKqV.TizenYouTube_URL";
        public const string YOUTUBE_FILE_PATH = "/opt/usr/apps/voltapps/youtube_file.txt";
        public const string LAUNCHTYPE_DEFAULT = "default";
        public const string LAUNCHTYPE_FORCE = "ForceLaunch";
        public const string LAUNCHTYPE_DEEPLINK = "DeepLink";
        public const string LAUNCHTYPE_PRELOAD = "PreLoad";
        public const string LAUNCHTYPE_BACKGROUND = "BackGround";
        public const string LAUNCHTYPE_BCANDDEEPLINK = "BackgroundAndDeeplink";
        public const string POPUP_TYPE_SMALL_BOTTOM = "P_PopupSmallBottom_01";
        //version
        public static string AppLaunchPluginVersion = "7.24.03201";
        /// <summary>
        /// Static readonly rather than const, so callers read these keys from this assembly at run
        /// time instead of copying them in when they are compiled.
        /// </summary>
        public readonly static string DB_GAMINGHUB_SUPPORTED_CLOUDGAMES = "db/gamehome/gamelist";
        public readonly static string VCONF_APPSTORE_APP_ICON = "memory/appstore/apps_icon";

        public enum AppType
        {
            eNativeApp = 0,
            eWebApp = 1,
            eCsharpApp = 2
        }

        /// <summary>
        /// eEmpty and eNative have no matching LAUNCHTYPE_ string above, and the enum numbers are
        /// not tied to those strings anywhere in this class.
        /// </summary>
        public enum LaunchType
        {
            eEmpty = 0,
            eNormal = 1,
            eNative = 2,
            eForce = 3,
            eDeeplink = 4,
            ePreload = 5,
            eBackground = 6,
            eBackgroundAndDeeplink = 7
        }

        /// <summary>
        /// The results run from 1 to 20, with SEND_RESPONSE_EXCEPTION set far away at -1000 so it
        /// cannot meet any normal result.
        /// </summary>
        public enum LAUNCH_HELPER_RETURN_VAL
        {
            LAUNCH_SUCCEED = 1,
            PARAMA_ERROR = 2,
            PARAMA_NORMAL = 3,
            ENTERINTO_DETAIL = 4,
            NEED_TO_UNINSTALL = 5,
            DISPLAY_LOGIN_POPUP = 6,
            DISPLAY_UPDATE_POPUP = 7,
            NEED_ACCOUNT_CERTIFICATION = 8,
            DENY_AGE_VERIFIED = 9,
            NEED_INSTALL_APPS = 10,
            UPDATE_SUCCESS = 11,
            NOT_ENOUGH_STORAGE = 12,
            GAMEPAD_POPUP_CANCELED = 13,
            GAMEPAD_CONNECTION_GUIDE = 14,
            GAME_TNC_CANCELED = 15,
            POPUP_EXPIRED = 16,
            POPUP_TERMINATED = 17,
            DISPLAY_GAMEPAD_POPUP = 18,
            TERMINATE_POPUP_CANCELED = 19,
            UNINSTALL_APP_SUCCESS = 20,

            SEND_RESPONSE_EXCEPTION = -1000
        }

        public enum LAUNCH_HELPER_TNC_AGREE
        {
            SSO_SHOW_TNC_AGREED_ERROR = -2,
            SSO_TNC_AGREED_STATE_ERROR = -1,
            SSO_TNC_AGREED_CANCELED_BY_USER = 0,
            SSO_TNC_AGREED_SUCCESS_BY_USER = 1,
            SSO_TNC_AGREED_ALREADY_AGREED = 2
        }

        /// <summary>
        /// Only these two negative failure values are named.
        /// </summary>
        public enum LAUNCH_HELPER_CHECK_INSTALL
        {
            CHECK_INSTALL_WAS_ERROR = -2,
            CHECK_INSTALL_NOT_INSTALLED = -1,
        }

        public enum LAUNCH_HELPER_LAUNCH_APP
        {
            LAUNCH_APP_FAILED = -1,
            LAUNCH_APP_SUCCESS = 0,
            LAUNCH_APP_PARAM_ERROR = 1
        }

        /// <summary>
        /// Only the first member has a value set, so the rest count up from it: POPUP_LOGIN_SIGNIN
        /// is 0, POPUP_UPDATE is 2, POPUP_GAMEPAD_OPEN is 7 and TERMINATE_APP_FAILED is 18. Adding
        /// or reordering a member shifts every number after it, and PopupResult with it.
        /// </summary>
        public enum LAUNCH_HELPER_POPUP_RETURN_VAL
        {
            POPUP_AUL_LAUNCH_FAILED = -1,
            POPUP_LOGIN_SIGNIN,
            POPUP_LOGIN_CANCELED,
            POPUP_UPDATE,
            POPUP_UPDATE_LATER,
            POPUP_UPDATE_CANCEL,
            POPUP_PIN_CANCEL,
            POPUP_PIN_UNLOCK_SUCCESS,
            POPUP_GAMEPAD_OPEN,
            POPUP_GAMEPAD_CANCELED,
            POPUP_GAMEPAD_CONNECTION_GUIDE,
            POPUP_OK_CERTIFICATION,
            POPUP_OK_AUTHENTICATE,
            POPUP_ABNORMAL_CASE,
            CONTINUE_LOGIC,
            POPUP_TIMEOUT,
            POPUP_TERMINATED_BY_USER,
            POPUP_TERMINATE_CANCELED,
            TERMINATE_APP_SUCCESS,
            TERMINATE_APP_FAILED
        }

        /// <summary>
        /// The popup replies by the names the popups give them. They are the replies of
        /// LAUNCH_HELPER_POPUP_RETURN_VAL, with its numbers, which PopupCallback switches on.
        /// </summary>
        public enum PopupResult
        {
            /// <summary>
            /// Traced through the implicit numbering, OK is 0, CANCEL 1, UPDATE 2, NOT_UPDATE 3,
            /// OPEN_AND_RUN 7, CANCEL_AND_RUN 8 and GAMEPAD_GUIDE 9. Replies from 4 to 6 and from
            /// 10 upward have no name here.
            /// </summary>
            OK = (int)LAUNCH_HELPER_POPUP_RETURN_VAL.POPUP_LOGIN_SIGNIN,
            CANCEL = (int)LAUNCH_HELPER_POPUP_RETURN_VAL.POPUP_LOGIN_CANCELED,
            UPDATE = (int)LAUNCH_HELPER_POPUP_RETURN_VAL.POPUP_UPDATE,
            NOT_UPDATE = (int)LAUNCH_HELPER_POPUP_RETURN_VAL.POPUP_UPDATE_LATER,
            OPEN_AND_RUN = (int)LAUNCH_HELPER_POPUP_RETURN_VAL.POPUP_GAMEPAD_OPEN,
            CANCEL_AND_RUN = (int)LAUNCH_HELPER_POPUP_RETURN_VAL.POPUP_GAMEPAD_CANCELED,
            GAMEPAD_GUIDE = (int)LAUNCH_HELPER_POPUP_RETURN_VAL.POPUP_GAMEPAD_CONNECTION_GUIDE
        }

        public enum LAUNCH_HELPER_LOGIN_STATE
        {
            SSO_SHOW_ERROR = -2,
            SSO_LOGIN_STATE_ERROR = -1,
            SSO_LOGIN_CANCELED_BY_USER = 0,
            SSO_LOGIN_ALREADY_LOGEDIN = 1,
            SSO_LOGIN_SUCCESS_BY_USER = 2,
            SSO_LOGIN_FAILED = 3
        }

        public enum LAUNCH_HELPER_CHECK_GAMEPAD
        {
            GAMEPAD_ERROR = -1,
            GAMEPAD_NOT_CONNECTED = 0,
            GAMEPAD_CONNECTED = 1,
        }

        public enum LAUNCH_HELPER_CHECK_DUALSHOCK
        {
            DUALSHOCK_ERROR = -1,
            DUALSHOCK_NOT_CONNECTED = 0,
            DUALSHOCK_CONNECTED = 1,
        }

        public enum LAUNCH_HELPER_ACCOUNT_CERTIFICATION
        {
            ERROR_CERTIFICATION = -1,
            NEED_CERTIFICATION = 0,
            ALREADY_CERTIFICATED = 1,
        }

        public enum LAUNCH_HELPER_DETAIL_PAGE
        {
            DETAIL_PAGE_ERROR = -1, 
            DETAIL_PAGE_GAME = 0, 
            DETAIL_PAGE_APPS = 1
        }

        public enum LAUNCH_HELPER_UPDATE
        {
            NOT_ENOUGH_MEMORY = -1, 
            GET_MEMORY_ERROR = 0, 
            ERROR_UPDATE = 1,
            UPDATE_LATER = 2, 
            UPDATING = 3, 
            SUCCESS_UPDATE = 4, 
            UPDATE_NONE = 5
        }

        /// <summary>
        /// NONE is -1 and the popup kinds count up from NeedLoginPopup at 0 to ToastPopup at 7. MAX
        /// is then 8, the number of kinds, but only while it stays last.
        /// </summary>
        public enum PopupType
        {
            NONE = -1,
            NeedLoginPopup,
            NeedUpdatePopup,
            CSFUpdatePopup,
            GamepadConnectionPopup,
            AccountAgeTooSmallPopup,
            AccountNoAgeInfoPopup,
            PinPopup,
            ToastPopup,

            MAX
        }

        /// <summary>
        /// Plugin events use 13 to 19, download and install events 100 to 111 and 130 to 131, and
        /// launch results 150 to 155.
        /// </summary>
        public const int PLUGIN_EVENT_SHOW_SSO_LOGIN_POPUP = 13;
        public const int PLUGIN_EVENT_SHOW_UPDATE_POPUP = 14;
        public const int PLUGIN_EVENT_SHOW_PIN_POPUP = 15;
        public const int PLUGIN_EVENT_SHOW_GAMEPAD_POPUP = 16;
        public const int PLUGIN_EVENT_ENTER_DETAIL = 17;
        public const int PLUGIN_EVENT_START_UPDAING = 18;
        public const int PLUGIN_EVENT_KPIINFO = 19;

        public const int WAS_EVENT_INSTALL_START            = 100;
        public const int WAS_EVENT_DOWNLOAD_PROGRESS        = 101;
        public const int WAS_EVENT_DOWNLOAD_SUCCESS         = 102;
        public const int WAS_EVENT_DOWNLOAD_FAILED          = 103;
        public const int WAS_EVENT_DOWNLOAD_CANCELED        = 104;
        public const int WAS_EVENT_INSTALL_PLUGIN           = 105;
        public const int WAS_EVENT_DOWNLOAD_PLUGIN_FAILED   = 106;

        public const int WAS_EVENT_INSTALL_PLUGIN_SUCCESS   = 107;
        public const int WAS_EVENT_INSTALL_PLUGIN_FAILED    = 108;

        public const int WAS_EVENT_INSTALL_PROGRESS         = 109;
        public const int WAS_EVENT_INSTALL_SUCCESS          = 110;
        public const int WAS_EVENT_INSTALL_FALIED           = 111;

        public const int WAS_EVENT_INSTALL_CANCELED_SUCCESS  = 130;
        public const int WAS_EVENT_INSTALL_CANCELED_FAILED   = 131;

        public const int PLUGIN_LAUNCH_RESULT_LAUNCHED = 150;
        public const int PLUGIN_LAUNCH_RESULT_LAUNCH_START = 151;
        public const int PLUGIN_LAUNCH_RESULT_RESUME = 152;
        public const int PLUGIN_LAUNCH_RESULT_RESUME_FAILED = 153;
        public const int PLUGIN_LAUNCH_RESULT_SHOWED = 154;
        public const int PLUGIN_LAUNCH_RESULT_FAILED = 155;
    }
}

// Namespaces that the popup files name in using directives; their classes live in
// Tizen.TV.Service.AppLaunchPlugin itself.
namespace Tizen.TV.Service.AppLaunchPlugin.Logs { }
namespace Tizen.TV.Service.AppLaunchPlugin.Utils { }
// Platform namespaces that CommonPopupEx and LaunchPluginSSOWrapper import and use nothing of. A namespace
// with no types does not pass from one assembly to another, so they are declared here.
namespace Tizen.System { }
namespace Tizen.TV.Service.SAFAPI { }
