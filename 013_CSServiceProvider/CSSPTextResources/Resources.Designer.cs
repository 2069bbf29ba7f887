// The CSSPTextResources string table that 013 CSServiceProvider loads as a dll of its own
// (CSSPTextResources.TextResources.Resources), in the form the resource generator gives it.
namespace CSSPTextResources.TextResources {
    public class Resources {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources() {
        }

        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("CSSPTextResources.TextResources.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        public static global::System.Globalization.CultureInfo Culture {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        public static string COM_IDS_CATEGORY_CALENDAR_BUTTON {
            get { return ResourceManager.GetString("COM_IDS_CATEGORY_CALENDAR_BUTTON", resourceCulture); }
        }

        public static string COM_MIS_TEXT_FTP_EXAMPLE_P {
            get { return ResourceManager.GetString("COM_MIS_TEXT_FTP_EXAMPLE_P", resourceCulture); }
        }

        public static string COM_SID_POPUP_WIDGET_SHOW_GUIDE {
            get { return ResourceManager.GetString("COM_SID_POPUP_WIDGET_SHOW_GUIDE", resourceCulture); }
        }

        public static string COM_SID_PRINCIPLE_CCOCT_UNABLE_CONNECT_SERVER_UNPLUG_POWER_RESET_PATH {
            get { return ResourceManager.GetString("COM_SID_PRINCIPLE_CCOCT_UNABLE_CONNECT_SERVER_UNPLUG_POWER_RESET_PATH", resourceCulture); }
        }

        public static string COM_SID_RETURN {
            get { return ResourceManager.GetString("COM_SID_RETURN", resourceCulture); }
        }

        public static string COM_SID_SETTINGS {
            get { return ResourceManager.GetString("COM_SID_SETTINGS", resourceCulture); }
        }

        public static string COM_SID_SKIP {
            get { return ResourceManager.GetString("COM_SID_SKIP", resourceCulture); }
        }

        public static string COM_TV_SID_SELECTED_KR_SELECT {
            get { return ResourceManager.GetString("COM_TV_SID_SELECTED_KR_SELECT", resourceCulture); }
        }

        public static string SID_ANTENNA {
            get { return ResourceManager.GetString("SID_ANTENNA", resourceCulture); }
        }

        public static string SID_CANCEL {
            get { return ResourceManager.GetString("SID_CANCEL", resourceCulture); }
        }

        public static string SID_COMPLETE_COMPLETE {
            get { return ResourceManager.GetString("SID_COMPLETE_COMPLETE", resourceCulture); }
        }

        public static string SID_ERROR {
            get { return ResourceManager.GetString("SID_ERROR", resourceCulture); }
        }

        public static string SID_LATER {
            get { return ResourceManager.GetString("SID_LATER", resourceCulture); }
        }

        public static string SID_LOCATION {
            get { return ResourceManager.GetString("SID_LOCATION", resourceCulture); }
        }

        public static string SID_NEXT {
            get { return ResourceManager.GetString("SID_NEXT", resourceCulture); }
        }

        public static string SID_NO {
            get { return ResourceManager.GetString("SID_NO", resourceCulture); }
        }

        public static string SID_OK {
            get { return ResourceManager.GetString("SID_OK", resourceCulture); }
        }

        public static string SID_YES {
            get { return ResourceManager.GetString("SID_YES", resourceCulture); }
        }

        public static string TV_MIX_STEP_OF {
            get { return ResourceManager.GetString("TV_MIX_STEP_OF", resourceCulture); }
        }

        public static string TV_SID_ALL_LOCATIONS {
            get { return ResourceManager.GetString("TV_SID_ALL_LOCATIONS", resourceCulture); }
        }

        public static string TV_SID_BRAODCAST_CBJUL_SERVICE_PROVIDER_INFO_SETTINGS {
            get { return ResourceManager.GetString("TV_SID_BRAODCAST_CBJUL_SERVICE_PROVIDER_INFO_SETTINGS", resourceCulture); }
        }

        public static string TV_SID_BRODCASTING_M_MENU {
            get { return ResourceManager.GetString("TV_SID_BRODCASTING_M_MENU", resourceCulture); }
        }

        public static string TV_SID_CABLE_OR_SATELLITE_BOX {
            get { return ResourceManager.GetString("TV_SID_CABLE_OR_SATELLITE_BOX", resourceCulture); }
        }

        public static string TV_SID_CAJUL_SERVICE_PROVIDER {
            get { return ResourceManager.GetString("TV_SID_CAJUL_SERVICE_PROVIDER", resourceCulture); }
        }

        public static string TV_SID_CAJUL_SETUP_COMPLETE {
            get { return ResourceManager.GetString("TV_SID_CAJUL_SETUP_COMPLETE", resourceCulture); }
        }

        public static string TV_SID_CAJUL_YOUR_SERVICE_PROVIDER_SET_AS_BELOW {
            get { return ResourceManager.GetString("TV_SID_CAJUL_YOUR_SERVICE_PROVIDER_SET_AS_BELOW", resourceCulture); }
        }

        public static string TV_SID_CHECKBOX_ACC {
            get { return ResourceManager.GetString("TV_SID_CHECKBOX_ACC", resourceCulture); }
        }

        public static string TV_SID_CONNECTING_SERVER_PROVIDRS_LOAD {
            get { return ResourceManager.GetString("TV_SID_CONNECTING_SERVER_PROVIDRS_LOAD", resourceCulture); }
        }

        public static string TV_SID_EDEN_INFORMATION_SINGULAR {
            get { return ResourceManager.GetString("TV_SID_EDEN_INFORMATION_SINGULAR", resourceCulture); }
        }

        public static string TV_SID_IOTTHINGS_MIX_UNABLE_CONNECT_QUAVILOR_SERVER_CHECK {
            get { return ResourceManager.GetString("TV_SID_IOTTHINGS_MIX_UNABLE_CONNECT_QUAVILOR_SERVER_CHECK", resourceCulture); }
        }

        public static string TV_SID_MIX_CURRENT_PROVIDER_ {
            get { return ResourceManager.GetString("TV_SID_MIX_CURRENT_PROVIDER_", resourceCulture); }
        }

        public static string TV_SID_MIX_SERVER_IS_UNDER_MAINTENANCE {
            get { return ResourceManager.GetString("TV_SID_MIX_SERVER_IS_UNDER_MAINTENANCE", resourceCulture); }
        }

        public static string TV_SID_MIX_SERVICES_PROVIDED {
            get { return ResourceManager.GetString("TV_SID_MIX_SERVICES_PROVIDED", resourceCulture); }
        }

        public static string TV_SID_NEED_TO_ENTER_ZIP_CODE {
            get { return ResourceManager.GetString("TV_SID_NEED_TO_ENTER_ZIP_CODE", resourceCulture); }
        }

        public static string TV_SID_NOT_SETUP_NEW_SERVICE_PROVIDER_SOME_DEVICE_NOT_AVAIL {
            get { return ResourceManager.GetString("TV_SID_NOT_SETUP_NEW_SERVICE_PROVIDER_SOME_DEVICE_NOT_AVAIL", resourceCulture); }
        }

        public static string TV_SID_OOBE_CAJUL_REMOTE_ENTR_UR_LOCATION_FIND_FASTER {
            get { return ResourceManager.GetString("TV_SID_OOBE_CAJUL_REMOTE_ENTR_UR_LOCATION_FIND_FASTER", resourceCulture); }
        }

        public static string TV_SID_OOBE_CAJUL_REMOTE_ENTR_UR_POST_FIND_FASTER {
            get { return ResourceManager.GetString("TV_SID_OOBE_CAJUL_REMOTE_ENTR_UR_POST_FIND_FASTER", resourceCulture); }
        }

        public static string TV_SID_OOBE_CAJUL_REMOTE_FYSP {
            get { return ResourceManager.GetString("TV_SID_OOBE_CAJUL_REMOTE_FYSP", resourceCulture); }
        }

        public static string TV_SID_OOBE_CAJUL_REMOTE_IS_AREA_ENTR_CORRECT {
            get { return ResourceManager.GetString("TV_SID_OOBE_CAJUL_REMOTE_IS_AREA_ENTR_CORRECT", resourceCulture); }
        }

        public static string TV_SID_OOBE_CONFIRM_YOUR_ZIP_CODE {
            get { return ResourceManager.GetString("TV_SID_OOBE_CONFIRM_YOUR_ZIP_CODE", resourceCulture); }
        }

        public static string TV_SID_OOBE_ENTER_YOUR_ZIP_CODE {
            get { return ResourceManager.GetString("TV_SID_OOBE_ENTER_YOUR_ZIP_CODE", resourceCulture); }
        }

        public static string TV_SID_OOBE_ENTER_ZIP_CODE_EMERENCY_ALERTS_EWBS {
            get { return ResourceManager.GetString("TV_SID_OOBE_ENTER_ZIP_CODE_EMERENCY_ALERTS_EWBS", resourceCulture); }
        }

        public static string TV_SID_OOBE_SET_YOUR_SERVICE_PROVIDER {
            get { return ResourceManager.GetString("TV_SID_OOBE_SET_YOUR_SERVICE_PROVIDER", resourceCulture); }
        }

        public static string TV_SID_PRESS_SELECT_BUTTON {
            get { return ResourceManager.GetString("TV_SID_PRESS_SELECT_BUTTON", resourceCulture); }
        }

        public static string TV_SID_RVU {
            get { return ResourceManager.GetString("TV_SID_RVU", resourceCulture); }
        }

        public static string TV_SID_SELECT_SERVICE_PROVIDER_LIST {
            get { return ResourceManager.GetString("TV_SID_SELECT_SERVICE_PROVIDER_LIST", resourceCulture); }
        }

        public static string TV_SID_SELECT_YOUR_LOCATION_POINT {
            get { return ResourceManager.GetString("TV_SID_SELECT_YOUR_LOCATION_POINT", resourceCulture); }
        }

        public static string TV_SID_SETUP_NEW_SERVICE_PORVIDER_EXPERIENCE_LISTED {
            get { return ResourceManager.GetString("TV_SID_SETUP_NEW_SERVICE_PORVIDER_EXPERIENCE_LISTED", resourceCulture); }
        }

        public static string TV_SID_SETUP_NEW_SERVICE_PROVIDER_CONNECTED_DEVICE {
            get { return ResourceManager.GetString("TV_SID_SETUP_NEW_SERVICE_PROVIDER_CONNECTED_DEVICE", resourceCulture); }
        }

        public static string TV_SID_SETUP_SERVICE_PROVIDER_CURRENT_TV {
            get { return ResourceManager.GetString("TV_SID_SETUP_SERVICE_PROVIDER_CURRENT_TV", resourceCulture); }
        }

        public static string TV_SID_SETUP_SERVICE_PROVIDER_EXPERIENCE_SERVICE {
            get { return ResourceManager.GetString("TV_SID_SETUP_SERVICE_PROVIDER_EXPERIENCE_SERVICE", resourceCulture); }
        }

        public static string TV_SID_SKIP_STEP_BROADCAST_NOT_AVAIL_SKIP {
            get { return ResourceManager.GetString("TV_SID_SKIP_STEP_BROADCAST_NOT_AVAIL_SKIP", resourceCulture); }
        }

        public static string TV_SID_SOURCE {
            get { return ResourceManager.GetString("TV_SID_SOURCE", resourceCulture); }
        }

        public static string TV_SID_SP_CAAUG_DO_WANT_COMPLETE_SETUP {
            get { return ResourceManager.GetString("TV_SID_SP_CAAUG_DO_WANT_COMPLETE_SETUP", resourceCulture); }
        }

        public static string TV_SID_SP_CAAUG_NO_SP {
            get { return ResourceManager.GetString("TV_SID_SP_CAAUG_NO_SP", resourceCulture); }
        }

        public static string TV_SID_SP_CAAUG_SOME_BC_FEATURE_WILL_UNAVAILABLE {
            get { return ResourceManager.GetString("TV_SID_SP_CAAUG_SOME_BC_FEATURE_WILL_UNAVAILABLE", resourceCulture); }
        }

        public static string TV_SID_SP_CAAUG_U_NOT_SELECTED_SP {
            get { return ResourceManager.GetString("TV_SID_SP_CAAUG_U_NOT_SELECTED_SP", resourceCulture); }
        }

        public static string TV_SID_SP_MIX_CAAUG_A_WILL_DISABLED {
            get { return ResourceManager.GetString("TV_SID_SP_MIX_CAAUG_A_WILL_DISABLED", resourceCulture); }
        }

        public static string TV_SID_SP_MIX_CAAUG_U_CAN_A_IN_B {
            get { return ResourceManager.GetString("TV_SID_SP_MIX_CAAUG_U_CAN_A_IN_B", resourceCulture); }
        }

        public static string TV_SID_TEXT_BOX {
            get { return ResourceManager.GetString("TV_SID_TEXT_BOX", resourceCulture); }
        }

        public static string TV_SID_ZIP_CODE_INVALID_TRY_AGAIN {
            get { return ResourceManager.GetString("TV_SID_ZIP_CODE_INVALID_TRY_AGAIN", resourceCulture); }
        }

        public static string WALL_SID_SETUP_SERVICE_PROVIDER_CURRENT_TV {
            get { return ResourceManager.GetString("WALL_SID_SETUP_SERVICE_PROVIDER_CURRENT_TV", resourceCulture); }
        }

        public static string TV_SID_MY_PROVIDER_NOT_LISTED {
            get { return ResourceManager.GetString("TV_SID_MY_PROVIDER_NOT_LISTED", resourceCulture); }
        }

        public static string TV_SID_I_HAVE_NO_PROVIDER {
            get { return ResourceManager.GetString("TV_SID_I_HAVE_NO_PROVIDER", resourceCulture); }
        }
    }
}
