/*
 * Defines the constants the service provider app shares: vconf setting keys and values,
 * provider-setup status strings, application IDs, AppControl bundle keys and their values,
 * message-port commands and port names, key names, page names, GUI sizes, HTTP status codes,
 * feature-configuration keys and mobile setup JSON keys. Nothing here has behaviour. Consumers
 * compare or look up these values verbatim, so changing a string changes what the app reads, sends
 * or matches. Most members are const and are copied into calling code at compile time, while a few
 * are static readonly and are read at run time.
 */
namespace CSServiceProvider
{
    public static class CommonDefines
    {
        /// <summary>
        /// Static readonly rather than const, so it is read at run time and cannot be used where C#
        /// requires a constant, such as a case label.
        /// </summary>
        public static readonly int MAX_TEXT_LEN = 20;
        /// <summary>
        /// Like the other keys starting with memory/, this follows the vconf convention for values
        /// held in memory rather than persisted under db/.
        /// </summary>
        public static readonly string NUMBERPAD_STATUS   = "memory/function-osd/number_pad_show";
        // Vconf
        public const string Vconf_Key_CountryCode = "db/comss/countrycode";
        /// <summary>
        /// Each vconf key is a path-like string that must match the setting's name exactly; a
        /// one-character change silently reads or writes a different key.
        /// </summary>
        public const string Vconf_Key_ModelId = "db/comss/modelid";
        public const string Vconf_Key_InfolinkVersion = "db/comss/infolinkversion";
        public const string Vconf_Key_Enlarge = "db/menu/system/accessibility/focuszoom";
        public const string Vconf_Key_HighContrast = "db/menu/system/accessibility/highcontrast";
        public const string Vconf_Key_DisclaimerAgree = "db/menu/smart_hub/homedatacontrol/defaultdisclaimeragree";
        public const string Vconf_Key_Atoken = "db/comss/atoken";
        public const string Vconf_Key_Duid = "db/comss/duid";
        public const string Vconf_Key_InternetStatus = "db/menu/network/internet_status";
        public const string Vconf_Key_MenuLanguage = "db/menu_widget/language";
        public const string Vconf_Key_AccessibilityTts = "db/setting/accessibility/tts";
        public const string Vconf_Key_Support_Setting = "db/ontv/support_setting";
        public const string Vconf_Key_ZipCode = "db/menu/system/zip_code";
        public const string Vconf_Key_SmartHub_SetupProvider = "db/menu/smarthub/setup_provider";
        public const string Vconf_Key_Ontv_SetupProvider = "db/menu/smart_hub/ontvsetting/setupprovider";
        public const string Vconf_Key_Provider_SetupInfor = "db/provider_setup/info";
        public const string Vconf_Key_Entered_Zipcode = "db/provider_setup/entered_zipcode";
        public const string Vconf_Key_Menu_Entry_Support = "db/ontv/menu_entry_support";
        /// <summary>
        /// The six HDMI keys differ only in their trailing digit, one key per input from 1 to 6.
        /// </summary>
        public const string Vconf_Key_Sysman_Hdmi1 = "memory/sysman/hdmi1";
        public const string Vconf_Key_Sysman_Hdmi2 = "memory/sysman/hdmi2";
        public const string Vconf_Key_Sysman_Hdmi3 = "memory/sysman/hdmi3";
        public const string Vconf_Key_Sysman_Hdmi4 = "memory/sysman/hdmi4";
        public const string Vconf_Key_Sysman_Hdmi5 = "memory/sysman/hdmi5";
        public const string Vconf_Key_Sysman_Hdmi6 = "memory/sysman/hdmi6";
        public const string Vconf_Key_Wizard_PnpSource = "db/wizard/pnp_source";
        public const string Vconf_Key_Mbr_PnpSource = "db/mbr/pnpsource";
        public const string Vconf_Key_Mbr_PnpMsoName = "db/mbr/pnpmsoname";
        public const string Vconf_Key_Ontv_GuideKey = "db/ontv/guidekey_action";
        public const string Vconf_Key_ProviderSetup_AntennaLineup = "db/provider_setup/antenna_lineup_info";
        /// <summary>
        /// Lineup keys exist for the antenna and HDMI inputs 1 to 4 only, not for inputs 5 and 6,
        /// which do have Sysman keys above.
        /// </summary>
        public const string Vconf_Key_ProviderSetup_Hdmi1Lineup = "db/provider_setup/hdmi1_lineup_info";
        public const string Vconf_Key_ProviderSetup_Hdmi2Lineup = "db/provider_setup/hdmi2_lineup_info";
        public const string Vconf_Key_ProviderSetup_Hdmi3Lineup = "db/provider_setup/hdmi3_lineup_info";
        public const string Vconf_Key_ProviderSetup_Hdmi4Lineup = "db/provider_setup/hdmi4_lineup_info";
        /// <summary>
        /// Compared as ordinary C# strings, so matching against these values is case-sensitive and
        /// exact.
        /// </summary>
        public const string Vconf_Value_Online = "ONLINE";
        public const string Vconf_Value_Support_Setting_Yes = "Yes";
        public const string Vconf_Value_Support_Setting_No = "No";
        /// <summary>
        /// Integer pair rather than strings: 1 for agree and 0 for disagree.
        /// </summary>
        public const int Vconf_Value_Disclaimer_Agree = 1;
        public const int Vconf_Value_Disclaimer_Disagree = 0;

        /// <summary>
        /// Each status value below is a lowercase snake_case string; when tested with ==, the
        /// comparison is exact and ordinal.
        /// </summary>
        public const string Vconf_Key_ProviderSetup_Status    = "db/provider_setup/status";
        public const string Status_Initialized                = "initialized_value";
        public const string Status_Network_Disconnect         = "network_disconnect";
        public const string Status_Disclaimer_Disagree        = "disclaimer_disagree";
        public const string Status_Zipcode_Not_Support      = "zipcode_not_support";
        public const string Status_Only_Support_Zipcode       = "only_support_zipcode";
        public const string Status_No_Valid_Provider          = "no_valid_provider"; // no provider list for mcp
        public const string Status_Invalid_Source             = "invalid_source";
        public const string Status_User_Only_Set_Zipcode      = "user_only_set_zipcode";
        public const string Status_User_Select_Skip_Zipcode   = "user_select_skip_zipcode";
        public const string Status_User_Select_Valid_Provider = "user_select_valid_provider";
        public const string Status_User_Select_Skip_Provider  = "user_select_skip_provider";
        public const string Status_User_Select_Provider_Not_Listed  = "user_select_provider_not_listed";
        public const string Status_User_Select_Have_No_Provider  = "user_select_have_no_provider"; // have no services
        // Application ID
        public const string CsSp_Package_Name = "com.quavilor.tv.CSSP";
        /// <summary>
        /// The same string as CsSp_Package_Name and CommonData.PKG_ID, so the package and its
        /// application share one identifier.
        /// </summary>
        public const string CsSp_AppID = "com.quavilor.tv.CSSP";
        /// <summary>
        /// Differs from CsSp_AppID only by its trailing suffix.
        /// </summary>
        public const string CsSp_AppID_Mbr = "com.quavilor.tv.CSSPMBR";
        public const string Wizard_AppID = "org.tizen.wizard";

        // bundle key of AppControl
        public const string Launch_Type = "Launch_Type";
        public const string Launch_Type_Oobe_Restart = "Oobe_Restart";
        /// <summary>
        /// Page_Direction is a bundle key; its values are the lowercase strings next and previous
        /// defined below.
        /// </summary>
        public const string Page_Direction = "Page_Direction";
        public const string Total_Step_Count = "Total_Step_Count";
        public const string Current_Step_Num = "Current_Step_Num";
        public const string Wizard_Entry_Type = "Wizard_Entry_Type";
        public const string Native_AppID = "Native_AppID";
        public const string CSharp_AppID = "CSharp_AppID";
        public const string First_Showing_Page = "First_Showing_Page";
        public const string Oobe_Restart_Case = "Oobe_Restart_Case";
        // value for key of Wizard_Entry_Type
        public const string Wizard_Pnp = "WIZARD_PNP";
        public const string Wizard_Init_Setup = "WIZARD_INIT_SETUP";
        public const string Wizard_SmartHub_Setup = "WIZARD_SMARTHUB_SETUP";
        public const string Wizard_Tv_Setup = "WIZARD_TV_SETUP";
        public const string Wizard_Hotplug_Setup = "WIZARD_HOTPLUG_SETUP";
        public const string Wizard_Universal_Remote_Setup = "WIZARD_UNIVERSAL_REMOTE_SETUP";
        public const string Wizard_Provider_Setup = "WIZARD_PROVIDER_SETUP";
        public const string Wizard_Mobile_Initial_Setup = "WIZARD_MOBILE_INITIAL_SETUP";
        public const string Wizard_Provider_Recommend_Setup = "WIZARD_PROVIDER_RECOMMEND_SETUP";

        // value of Page_Direction
        public const string Page_Direction_Next = "next";
        /// <summary>
        /// Must match exactly, including the lowercase first letter, unlike the uppercase
        /// Wizard_Entry_Type values.
        /// </summary>
        public const string Page_Direction_Previous = "previous";
        // Message Port
        /// <summary>
        /// MessagePort_Cmd_Skip is only used for entering Ontv setting page.
        /// </summary>
        public const string MessagePort_Cmd_Skip = "Skip_Page";
        /// <summary>
        /// The message-port command values use PascalCase words joined with underscores, and the
        /// receiving side has to use the same spelling.
        /// </summary>
        public const string MessagePort_Cmd_Show = "Show_Page";
        public const string MessagePort_Cmd_Goto_Prev = "Goto_Prev";
        public const string MessagePort_Cmd_Goto_Next = "Goto_Next";
        public const string MessagePort_Cmd_Exit_App = "Exit_App";
        // only show button of mbr app
        public const string MessagePort_Cmd_Show_Next_Btn = "Show_Next_Btn";
        public const string MessagePort_Cmd_Show_Skip_Btn = "Show_Skip_Btn";
        // hide loading page, only for mbr app
        public const string MessagePort_Cmd_Hide_Loading = "Hide_Loading";

        /// <summary>
        /// Support and NotSupport form a pair of command values that differ only by the Not prefix.
        /// </summary>
        public const string MessagePort_Cmd_Support = "Support";
        public const string MessagePort_Cmd_NotSupport = "NotSupport";
        /// <summary>
        /// This constant and those that follow are bundle key names, not command values; each key's
        /// name and value are the same string.
        /// </summary>
        public const string Message_From_Csharp = "Message_From_Csharp";
        public const string Current_Csharp_Page = "Current_Csharp_Page";
        /// <summary>
        /// Names of the local port and the remote port; the two must differ for messages to be
        /// routed between the sides.
        /// </summary>
        public const string MessagePort_From = "CSServiceProvider_MessagePort";
        public const string MessagePort_To = "UGProviderSetup_MessagePort";
        public const string Message_Type = "Message_Type";
        public const string Exit_Csharp_App = "Exit_Csharp_App";
        public const string Init_Csharp_App = "Init_Csharp_App";
        public const string Hide_Csharp_App = "Hide_Csharp_App";
        public const string Show_Page_Name = "Show_Page_Name";
        public const string Hide_Page_Name = "Hide_Page_Name";
        /// <summary>
        /// sent by OobeTv/MBR(UG) app, when Oobe provider setup is requested.
        /// </summary>
        public const string Init_Bnr_For_Oobe = "Init_Bnr_For_Oobe";
        /// <summary>
        /// if "true" will display On Tv setting page after provider setup is completed. otherwise, exit direct.
        /// </summary>
        public const string Need_Ontv_Setting = "Need_Ontv_Setting";
        public const string Mobile_Oobe_Setup = "Mobile_Oobe_Setup";
        public const string Wizard_Step_Visible = "Wizard_Step_Visible";

        // value of key event
        public const string Key_Left = "Left";
        /// <summary>
        /// The key constants hold key names and are compared with the output of UIUtil.ReverseKey,
        /// as in CSSPCheckBox.
        /// </summary>
        public const string Key_Right = "Right";
        /// <summary>
        /// The XF86 names are X keysym names for remote-control keys; Return and KP_Enter are the
        /// main and keypad Enter keys.
        /// </summary>
        public const string Key_Exit = "XF86Exit";
        public const string Key_Return = "XF86Back";
        public const string Key_Enter = "Return";
        /// <summary>
        /// CSSPCheckBox treats this and Key_Enter the same way, so either Enter key toggles the
        /// box.
        /// </summary>
        public const string Key_Enter_InDigital = "KP_Enter";
        public const string Key_Up = "Up";
        public const string Key_Down = "Down";
        public const string Key_More = "XF86More";
        public const string Key_Color = "XF86Color";
        public const string Source_Display_Only = "DISPLAY_ONLY";
        public const string MenuitemAboutServiceProvider = "about-service-provider";
        /// <summary>
        /// Page names are matched as exact strings, so renaming a page class does not change them.
        /// </summary>
        public const string ZipCodePage = "ZipCodePage";
        public const string ProviderSelPage = "ProviderSelPage";
        public const string ProviderCompletePage = "ProviderCompletePage";
        /// <summary>
        /// A dotted key name, unlike the slash-separated vconf keys above.
        /// </summary>
        public const string Floating_Menu_Support = "wm.cursormanager.floating.menu.support";

        // error string for Name
        public const string InvalidZipcode = "invalid zipcode";
        /// <summary>
        /// Lowercase, space-separated error strings that are compared or reported verbatim.
        /// </summary>
        public const string InvalidParameter = "invalid parameter";
        public const string DataNotFound = "data not found";
        /// <summary>
        /// CiD of This Package
        /// </summary>
        public const string Bnr_ProviderSetup_Cid = "YOUR_BNR_CID";
        /// <summary>
        /// App name of This Package
        /// </summary>
        public const string Bnr_ProviderSetup_AppName = "OOBEProvider";

        // Zipcode Type for Mobile OOBE Setup
        public const string ZipCode_Type_List = "list";
        /// <summary>
        /// The two zip code types for mobile setup: the list value and the zipcode value.
        /// </summary>
        public const string ZipCode_Type_Zipcode = "zipcode";

        #region Oobe restart case definition
		/// <summary>
		/// The only restart-case value defined here.
		/// </summary>
		public const string All_Location_Case = "all_location_case";
		#endregion

		#region popup method cases
		/// <summary>
		/// The popup-method values are stored in SettingViewInfo.strPopupMethod.
		/// </summary>
		public const string Change_Provider_FirstPopup_Yes = "first_yes";
		/// <summary>
		/// CommonData.SetCacheMsoConfig treats this value specially and updates only strPopupMethod
		/// on the primary info.
		/// </summary>
		public const string Change_Provider_SecondPopup_Yes = "second_yes";
		#endregion

		/// <summary>
		/// A plain string value, so it can collide with a real value that has the same text.
		/// </summary>
		public const string Default_Value = "defaultValue";
		// GUI Constant
		public static readonly int SCREEN_W = 240;
		/// <summary>
		/// Static readonly, like SCREEN_W; 240 by 135 has a 16:9 ratio.
		/// </summary>
		public static readonly int SCREEN_H = 135;
		/// <summary>
		/// Const, unlike the screen sizes, so it is copied into callers when they compile.
		/// </summary>
		public const int TOP_H_LANDSCAPE = 13;
		public const int TOP_H_PORTRAIT = 30;
		public const int Btn_Width_In_TopPart = 25;

        // HSC Response
		public const int Int_EWBS_Support = 1;
		/// <summary>
		/// -1 lies outside the HTTP status range, so it cannot collide with a real status code.
		/// </summary>
		public const int Response_HttpCode_Invalid = -1;
        /// <summary>
        /// The values 200, 400, 404, 500 and 503 match the standard HTTP status codes of those
        /// numbers.
        /// </summary>
        public const int Response_HttpCode_200 = 200;
        public const int Response_HttpCode_400 = 400;
        public const int Response_HttpCode_500 = 500;
        public const int Response_HttpCode_503 = 503;
        public const int Response_HttpCode_404 = 404;

        /// <summary>
        /// No unit is given in these declarations for the timeout values.
        /// </summary>
        public const int Hsc_Http_Connect_Retry = 3;
        public const int Hsc_Http_Connect_Timeout = 3;
        public const int Hsc_Http_Response_Timeout = 32;

        // Fms Key
        public const string Fms_Key_Ewbs_Support = "com.quavilor/featureconf/ewbs_support";
        /// <summary>
        /// Every feature key shares the same prefix followed by featureconf/ and a setting name.
        /// </summary>
        public const string Fms_Key_Rf_Tuner_Support = "com.quavilor/featureconf/product.connectivity.rf_tuner_support";
        public const string Fms_Key_Mbr_Support = "com.quavilor/featureconf/mbr_support";
        public const string Fms_Key_Projector_Support = "com.quavilor/featureconf/projector_feature_support";
        public const string Fms_Key_SmartMonitor_Support = "com.quavilor/featureconf/product.smart_monitor_feature_support";
        public const string Fms_Key_Flip_Support = "com.quavilor/featureconf/pensee_support";
        public const string Fms_Key_Kiosk_Support = "com.quavilor/featureconf/product.kiosk_feature_support";
        public const string Fms_Key_Product_Type = "com.quavilor/featureconf/product.product_type";
        public const string Fms_Key_TheWall_Version = "com.quavilor/featureconf/the_wall_version";
        public const string Fms_Key_Mvpd_Support = "com.quavilor/featureconf/autodetection.mvpd_support";
        public const string Fms_Key_Osd_Resolution_Height = "com.quavilor/featureconf/product.osd_resolution_height";
        public const string Fms_Key_Device_Sid = "com.quavilor/featureconf/product.device_sid";
        // Mobile Oobe JsonKey
        public const string Mobile_Oobe_Step = "step";
        /// <summary>
        /// The JSON key names used by the mobile setup flow, in lowerCamelCase for the action
        /// values.
        /// </summary>
        public const string Mobile_Oobe_Request = "request";
        public const string Mobile_Oobe_Submit = "submit";
        public const string Mobile_Oobe_Action = "action";
        public const string Mobile_Oobe_GetUiData = "getUiData";
        public const string Mobile_Oobe_SetAddress = "setAddress";
        public const string Mobile_Oobe_SetProvider = "setProvider";
        /// <summary>
        /// Both list files sit under /dev/shm, a memory-backed filesystem on Linux, so their
        /// content does not survive a reboot.
        /// </summary>
        public const string Mobile_Oobe_RegionList_File = "/dev/shm/regionlist.txt";
        public const string Mobile_Oobe_ProviderList_File = "/dev/shm/providerlist.txt";
        /// <summary>
        /// Ends with a colon, so it can directly precede the text that follows it.
        /// </summary>
        public const string Mobile_Oobe_Read_File = "ReadFromFile:";
    }
}
