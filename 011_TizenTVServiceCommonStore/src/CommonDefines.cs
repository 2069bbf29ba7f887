/*
 * Holds the store app's shared vocabulary as members of one static class. It has enums for
 * background, view, list, popup, message-box, thumbnail and toast kinds, and string names that
 * identify views and their widgets. It also has event-name strings, deep-link keywords,
 * voice-action names, and key strings for feature-configuration and settings lookups. The class
 * holds no methods, so other code only compares against these values or passes them along, and a
 * value must stay identical everywhere it is used. Some enums take their numbers from others
 * through casts. Most strings are const, while a few are static fields read at runtime.
 */
using System.Collections.Generic;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// Being static, the class cannot be instantiated, so every member is reached through the class
    /// name, as in CommonDefines.MsgBoxType.eMsgBoxTypePin or CommonDefines.VIEW_MAIN.
    /// </summary>
    public static class CommonDefines
    {
        /// <summary>
        /// Numbered implicitly: eBgNone is 0, eBgGray 1 and eBgBlack 2. An uninitialised
        /// BackGroundType field therefore reads as eBgNone.
        /// </summary>
        public enum BackGroundType
        {
            eBgNone = 0,
            eBgGray,
            eBgBlack,
        };

        /// <summary>
        /// Declared static readonly rather than const, so the value is read from this class at
        /// runtime. Other assemblies see the value of the build that is loaded, instead of a copy
        /// taken when they were compiled.
        /// </summary>
        public static readonly string AppsVersion = "7.24.06301";
        /// <summary>
        /// As a const, this string is copied into every caller at compile time, so changing it
        /// needs callers to be rebuilt. The same package name is also written literally inside
        /// CACHIMAGEEPATH and FSDMPATH, so those paths do not follow a change made here.
        /// </summary>
        public const string AppsPackageName = "com.quavilor.tv.store";
        public const string SearchAllPackageName = "com.quavilor.tv.searchall";
        public const string VoicePackageName = "org.tizen.voice-client";
        public const string SafPackageName = "com.quavilor.tv.safLaunchBridge";
        public const string SafCommonPlugin = "com.quavilor.tv.SAFCommonPlugin";

        public const string MediaPackageName = "com.quavilor.tv.home.media";

        /// <summary>
        /// Kept as text, so any check against it is a string comparison: "7.0" and "7" are
        /// different values.
        /// </summary>
        public const string TizenAPIVersion = "7.0";

        /// <summary>
        /// This is the markup character reference for the left-to-right mark, stored as eight plain
        /// characters rather than the mark itself. It only becomes the mark where the text is
        /// interpreted as markup.
        /// </summary>
        public const string LTR_MARKER = "&#x200e;";

        //VIEW list
        public const string VIEW_DEFAULT = "DefaultView";
        /// <summary>
        /// Names of the top-level views. String equality in C# is case-sensitive and ordinal, so
        /// any lookup by these names must match them exactly.
        /// </summary>
        public const string VIEW_MAIN = "MainView";
        public const string VIEW_DETAIL = "DetailView";
        public const string VIEW_SETTING = "SettingView";
        public const string VIEW_MAINGROUP = "MainGroupView";
        public const string VIEW_HOTEL = "HotelGuestView";
        public const string VIEW_SMARTHUB = "SmartHubView";
        public const string VIEW_SEARCHALL = "SearchAllView";
        public const string VIEW_BRAZILLOCK = "BrazilLockView";

        //VIEW item
        public const string VIEW_ROOTLAYOUT = "Base.RootLayout";
        public const string VIEW_LOADING = "Base.LoadingView";

        //MainView
        public const string VIEW_MAINBGLAYOUT = "MainBgLayout";
        public const string VIEW_MAINHEADERBG = "MainHeaderBG";
        public const string VIEW_MAINHEADER = "MainHeader";
        public const string VIEW_MAINHEADERBUTTONAREA = "HeaderButtonArea";

        //DetailView
        public const string VIEW_DETAIL_BGLAYOUT = "DetailBgLayout";
        public const string VIEW_DETAIL_BIGIMAGELAYOUT = "BigThumbnailViewLayout";
        public const string VIEW_DETAIL_BIGIMAGE = "BigThumbnailView";
        public const string VIEW_DETAIL_INSTALLPROGRESSBAR = "InstallProgressBar";
        public const string VIEW_DETAIL_TITLEANDCATEGORYLAYOUT = "TitleAndCategoryLayout";
        public const string VIEW_DETAIL_APPTITLE = "AppTitle";
        public const string VIEW_DETAIL_CATEGORYLINEVIEW = "CategoryLineViewTextBox";
        public const string VIEW_DETAIL_CLOSEBUTTONLAYOUT = "closeButtonLayout";
        public const string VIEW_DETAIL_PREVIOUSBUTTONLAYOUT = "preViousButtonLayout";
        public const string VIEW_DETAIL_PRE_CLOSE_LAYOUT = "preAndCloseLayout";
        public const string VIEW_DETAIL_INFOLAYOUT = "InfoLayout";
        public const string VIEW_DETAIL_BUTTONLAYOUT = "ButtonLayout";
        public const string VIEW_DETAIL_DESCLAYOUT = "DescLayout";
        public const string VIEW_DETAIL_SCROLLVIEW = "DetailScroll";
        public const string VIEW_DETAIL_SCROLLVIEWBG = "ScrollBgLayout";

        //POPUP
        public const string VIEW_POPUP_DELETEAPP = "DeleteAppPopupView";
        public const string VIEW_POPUP_DETAILMORE = "DetailMorePopupView";
        public const string VIEW_POPUP_AUTOUPDATE = "AutoUpdatePopupView";
        public const string VIEW_POPUP_USBINSTALL = "UsbInstallPopupView";
        public const string VIEW_POPUP_DEVELOPER = "DevModeSettingPopupView";
        public const string VIEW_POPUP_MESSAGEBOX = "MessageBoxPopup";
        public const string VIEW_POPUP_PIN = "PinPopupView";
        public const string VIEW_POPUP_CONTEXTMENU = "ContextMenuPopup";
        public const string VIEW_POPUP_RATING = "RatingPopup";
        public const string VIEW_POPUP_DEEPLINK_THIRDPARTY = "DeepLink3rdPartyPopupView";
        public const string VIEW_POPUP_COPYRIGHT = "SettingCopyRightPopupView";
        public const string VIEW_POPUP_SMARTHUBINFO = "SmartHubInfoPopup";
        public const string VIEW_POPUP_USERCOUNT = "SettingUserCountPopupView";
        public const string VIEW_POPUP_ACTIVATION = "ActivationPopupView";

        /// <summary>
        /// Category type strings are compared as exact upper-case text.
        /// </summary>
        public const string CategoryType_APPLIST = "APPLIST";
        public const string CategoryType_GROUP_APP = "GROUP_APP";
        public const string CategoryType_DEEPLINK = "DEEPLINK";
        /// <summary>
        /// The value is "EMPTY", not a form of the constant's name, so anything compared against
        /// CategoryType_DOWLOADED is matching the text "EMPTY".
        /// </summary>
        public const string CategoryType_DOWLOADED = "EMPTY";
        public const string CategoryType_CATEGORY = "CATEGORY";
        public const string CategoryType_GENRE = "GENRE";
        public const string CategoryType_DETAIL_RELATEDAPPS = "RELATEDAPPS";
        public const string CategoryType_DETAIL_SCREENSHOT = "SCREENSHOT";
        public const string CategoryType_SETTING = "SETTING";
        public const string CategoryType_PROMOTEDAPPS = "PROMOTEDAPPS";
        public const string CategoryType_RECOMMENDATIONROW = "RECOMMENDATIONROW";

        /// <summary>
        /// Deep-link keywords are lower camel case. With ordinal string equality, "Main" would not
        /// equal DeepLink_Main unless the caller normalises case first.
        /// </summary>
        public const string DeepLink_Main = "main";
        public const string DeepLink_Detail = "detail";
        public const string DeepLink_Setting = "setting";
        public const string DeepLink_Group = "group";
        public const string DeepLink_Hotel = "hotel";
        public const string DeepLink_Search = "search";
        public const string DeepLink_SmartHubInfo = "smartHubInfo";
        /// <summary>
        /// The keyword is "insufficient", which differs from the constant name
        /// DeepLink_InsufficientPopup.
        /// </summary>
        public const string DeepLink_InsufficientPopup = "insufficient";

        //Main
        public const string Name_Main_SSO_Button = "MainView.SSO";
        public const string Name_Main_Search_Button = "MainView.Search";
        public const string Name_Main_Setting_Button = "MainView.Setting";
        public const string Name_Main_Close_Button = "MainView.Close";

        public const string Name_Main_Banner_View = "MainView.BannerView";
        public const string Name_Main_App_List = "MainView.AppList";
        public const string Name_Main_DownLoad_List = "MainView.DownloadList";
        public const string Name_Main_PromotedApps_List = "MainView.PromotedAppsList";
        public const string Name_Main_RecommendationRow_List = "MainView.RecommendationRowList";
        public const string Name_Main_Category_List = "MainView.CategoryList";
        public const string Name_Main_Genre_List = "MainView.GenreList";
        public const string Name_Main_DeepLink_List = "MainView.DeepLinkList";

        public const string Name_Main_Pre_Button = "MainView.Previous";
        /// <summary>
        /// The layout names drop the "MainView." prefix, even though the previous button itself
        /// keeps it.
        /// </summary>
        public const string Name_Main_Pre_Button_Layout = "MainPreBtLayout";

        //Footer image
        public const string Name_Footer_MinIcon = "FooterMinIcon";
        public const string Name_Footer_MaxIcon = "FooterMaxIcon";
        public const string Name_Footer_CloseIcon = "FooterCloseIcon";

        //Setting
        public const string Name_Setting_List = "SettingView.List";
        public const string Name_Setting_Option = "SettingView.OptionList";
        public const string Name_Setting_CopyRight = "SettingView.CopyRight";
        public const string Name_Setting_UpdateAll = "SettingView.UpdateAll";
        public const string Name_Setting_AutoUpdate = "SettingView.AutoUpdate";
        public const string Name_Setting_Switcher = "Switcher";
        public const string Name_Setting_LockSwitch = "SettingView.LockSwitch";
        public const string Name_Setting_LockSwitcherBg = "LockSwitcherBg";
        public const string Name_Setting_LockSwitcher = "LockSwitcher";

        public const string Name_Setting_Close_Button = "SettingView.Close";
        public const string Name_Setting_UserCount_Button = "SettingView.UserCount";
        public const string Name_Setting_Pre_Button = "SettingView.Previous";
        public const string Name_Setting_Pre_Button_Layout = "SettingPreBtLayout";
        public const string Name_Setting_SettingBGView = "SettingBGView";
        public const string Name_Setting_MovePromotion = "MovePromotion";

        public const string Name_Setting_HeaderBg = "SettingHeaderBg";
        public const string Name_Setting_Header = "SettingHeader";
        public const string Name_Setting_SwitchBgLayout = "SwitchBgLayout";
        public const string Name_Setting_MemoryLayout = "MemoryLayout";
        public const string Name_Setting_SettingProgressBar = "SettingProgressBar";

        /// <summary>
        /// Lock view names use their own "LockView" stems. No VIEW_ constant in this class carries
        /// that name; the closest is VIEW_BRAZILLOCK ("BrazilLockView").
        /// </summary>
        public const string Name_LockView_LockViewBG = "LockViewBGLayout";
        public const string Name_LockView_HeaderBg = "LockViewHeaderBg";
        public const string Name_LockView_Header = "LockViewHeader";

        //Detail
        public const string Name_Detail_AddToHome_Button = "DetailView.AddToHome";
        public const string Name_Detail_Install_Button = "DetailView.Install";
        public const string Name_Detail_Rating_Button = "DetailView.Rating";
        public const string Name_Detail_More_Button = "DetailView.More";
        /// <summary>
        /// The value is spelled "ReleatedList", and lookups must use this exact spelling.
        /// </summary>
        public const string Name_Detail_List = "DetailView.ReleatedList";
        public const string Name_Detail_List_Screen = "DetailView.ScreenList";
        public const string Name_Detail_PreviousButton = "DetailView.PreviousButton";
        public const string Name_Detail_CloseButton = "DetailView.CloseButton";

        /// <summary>
        /// Plain element names inside the detail view, without the "DetailView." prefix.
        /// </summary>
        public const string Name_Detail_DefaultStarLayout = "DefaultStarLayout";
        public const string Name_Detail_DefaultStar = "DefaultStar";

        public const string Name_Detail_PrivilegeLayout = "PrivilegeLayout";
        public const string Name_Detail_LineViewLayout = "LineViewLayout";
        public const string Name_Detail_DescriptionLayout = "DescriptionLayout";

        public const string Name_Detail_DescriptionView = "DescriptionView";
        public const string Name_Detail_PrivilegeView = "PrivilegeView";

        /// <summary>
        /// Names of the information boxes and text views within the detail view's information area,
        /// all without a prefix.
        /// </summary>
        public const string Name_Detail_RateBox = "RateBox";
        public const string Name_Detail_SizeBox = "SizeBox";
        public const string Name_Detail_DeveloperBox = "DeveloperBox";
        public const string Name_Detail_ControllerBox = "ControllerBox";
        public const string Name_Detail_PriceBox = "PriceBox";
        public const string Name_Detail_UpdateDateView = "UpdateDateView";
        public const string Name_Detail_VersionView = "VersionView";
        public const string Name_Detail_LanguageView = "LanguageView";
        public const string Name_Detail_BetaView = "BetaView";

        //Group
        public const string Name_Group_Grid_View = "MainGroupView.GridList";
        public const string Name_Group_GroupBGView = "GroupBGView";
        public const string Name_Group_HeaderBg = "GroupHeaderBg";
        public const string Name_Group_Header = "GroupHeader";
        public const string Name_Group_Pre_Button_Layout = "GroupPreBtLayout";
        public const string Name_Group_Pre_Button = "GroupPreButton";
        public const string Name_Group_Close_Button = "GroupCloseButton";

        // Popup
        public const string POPUP_TYPE_SMALL_BOTTOM = "P_PopupSmallBottom_01";
        public const string POPUP_TYPE_BASIC_BOTTOM_02 = "P_PopupBasicBottom_02";
        /// <summary>
        /// Each list or button name here starts with its popup's VIEW_POPUP_ value and a dot. For
        /// example, VIEW_POPUP_RATING + ".RatingList" gives "RatingPopup.RatingList".
        /// </summary>
        public const string Name_Popup_Rating_List = "RatingPopup.RatingList";
        public const string Name_Popup_ContextMenu_List = "ContextMenuPopup.List";
        public const string Name_Popup_AutoUpdate_DeviceList = "AutoUpdatePopupView.DeviceList";
        public const string Name_Popup_DeleteAPP_DropDown_Button = "DeleteAppPopupView.DropDown";
        public const string Name_Popup_DeleteAPP_DropDown_List = "DeleteAppPopupView.DropDownList";
        public const string Name_Popup_DeleteAPP_List = "DeleteAppPopupView.List";
        public const string Name_Popup_Developer_On_Button = "DevModeSettingPopupView.On";
        public const string Name_Popup_Developer_Off_Button = "DevModeSettingPopupView.Off";
        public const string Name_Popup_Developer_Input_Button = "DevModeSettingPopupView.Input";
        public const string Name_Popup_UsbInstall_UsbList = "UsbInstallPopupView.UsbList";

        /// <summary>
        /// NONE is -1, so default(FIRMWARE_TYPE), or an unassigned field, reads as DEBUG (0), not
        /// NONE.
        /// </summary>
        public enum FIRMWARE_TYPE
        {
            NONE = -1,
            DEBUG = 0,
            PERF = 1,
            RELEASE = 2,
        };

        /// <summary>
        /// Values 0 to 2, with eGridNone as the default.
        /// </summary>
        public enum GridType
        {
            eGridNone = 0,
            eGridTypeGroupView,
            eGridTypeHotelView,
        };

        /// <summary>
        /// Numbered implicitly from eLinearNone = 0, which makes eLinearMax 13, one past
        /// eLinearMainRecommendationRow (12). Adding a member before eLinearMax keeps it the count
        /// of real kinds plus one. Inserting in the middle renumbers every later member, which
        /// matters wherever these values are stored or compared as integers.
        /// </summary>
        public enum LinearType
        {
            eLinearNone = 0, //for init this only, DO NOT USE this type
            eLinearMainBanner,
            eLinearMainApp,
            eLinearMainDownload,
            eLinearMainCategory,
            eLinearMainGenre,
            eLinearMainDeeplink,
            eLinearDetail,
            eLinearDetailThumbnail,
            eLinearSetting,
            eLinearDetailScreenShot,
            eLinearMainPromotedApps,
            eLinearMainRecommendationRow,
            eLinearMax,
        };

        /// <summary>
        /// eListMax comes out as 8 (eListNone 0 through eListDeleteDropdown 7). The same rule about
        /// where to add members holds as for LinearType.
        /// </summary>
        public enum ListType
        {
            eListNone = 0,
            eListAutoUpdate,//for auto update item
            eListUsbInstall,//for usb install item
            eListOptionSetting,//for main option item
            eListOptionLongPress,
            eListDeleteApps,
            eListRatingStar,
            eListDeleteDropdown,
            eListMax,
        };

        /// <summary>
        /// eDimTypeNone is -1, so default(DimType) is eDimLoading (0). eDimTypeMax is 4, counting
        /// eDimLoading to eDimDeleteAppItem.
        /// </summary>
        public enum DimType
        {
            eDimTypeNone = -1,
            eDimLoading = 0,
            eDimLongpress,
            eDimPopup,
            eDimDeleteAppItem,
            eDimTypeMax,
        };

        /// <summary>
        /// Members without an initialiser continue one past the previous member. This runs from 0
        /// up to eMsgBoxTypeDeleteMyApps = 12 before the explicit values below take over.
        /// </summary>
        public enum MsgBoxType
        {
            eMsgBoxTypeNone = 0,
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
            /// <summary>
            /// The explicit 14 leaves 13 without a name. eMsgBoxTypeCanntDownloadtousb then becomes
            /// 15, and the count continues to eMsgBoxTypeSetHeaderFail = 38.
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
            eMsgBoxTypeNeedSignInSso,
            eMsgBoxTypeSetHeaderFail,
            /// <summary>
            /// The explicit 40 leaves 39 without a name. Numbering restarts here, so
            /// eMsgBoxTypeAppNotSupport is 46 and eMsgBoxTypeSingleText is 51.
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
            eMsgBoxTypeNetworkErrorKeepApp,
            eMsgBoxTypeSingleText,
            /// <summary>
            /// DownloadError and TYPE_EXIT_APP are aliases with the values 14 and 40. A switch
            /// cannot hold case labels for both an alias and its original, and ToString on a shared
            /// value does not define which of the two names it returns.
            /// </summary>
            DownloadError = eMsgBoxTypeFailDownload,
            TYPE_EXIT_APP = eMsgBoxTypePressReturnButton,
            /// <summary>
            /// Fixed at 100 rather than derived, so it stays above the highest real member (51) as
            /// long as new members remain below 100.
            /// </summary>
            eMsgBoxTypeMax = 100,
        };

        /// <summary>
        /// Values 0 to 7, from AddToHome to Leave.
        /// </summary>
        public enum OptionListItems
        {
            AddToHome = 0,
            Delete,
            Lock,
            Move,
            Reinstall,
            ViewDetail,
            OpenWithInspector,
            Leave,
        };

        /// <summary>
        /// NONE is -1, so default(PopupType) is ToastPopup (0). MAX comes out as 17, one past
        /// SmartHubInfoPopup.
        /// </summary>
        public enum PopupType
        {
            NONE = -1,
            ToastPopup = 0,
            MessageBox,
            NetworkErrorPopup,
            PinPopup,
            ContextMenu,
            RatingPopup,
            DeletePopup,
            LockAppsPinPopup,
            DetailMorePopup,
            AutoUpdatePopup,
            UsbInstallPopup,
            DeveloperPopup,
            DeepLink3rdPartyPopup,
            SettingCopyRightPopup,
            SettingUserCountPopup,
            SettingActivationPopup,
            SmartHubInfoPopup,
            MAX,
            /// <summary>
            /// MSG_POPUP shares the value 1 with MessageBox, so the two names cannot both appear as
            /// case labels in one switch.
            /// </summary>
            MSG_POPUP = MessageBox,
        };

        /// <summary>
        /// The message boxes that callers name by what they show; each is the MsgBoxType that
        /// MsgBoxInfoProvider builds its texts for.
        /// </summary>
        public enum MessageBoxType
        {
            /// <summary>
            /// Each value is cast from MsgBoxType, so converting back gives the matching member.
            /// For example, (MsgBoxType)MessageBoxType.AppNotSupported is eMsgBoxTypeAppNotSupport,
            /// which is 46. ReInstallFailedByCapacityMessage maps to 33 and ServerNotReady to 11.
            /// </summary>
            AppNotSupported = (int)MsgBoxType.eMsgBoxTypeAppNotSupport,
            CannotdeletedOption = (int)MsgBoxType.eMsgBoxTypeAppCanNotDelete,
            DeleteMyAppsOption = (int)MsgBoxType.eMsgBoxTypeDeleteMyApps,
            NotSupportAddHome1 = (int)MsgBoxType.eMsgBoxTypeFunctionNotSupport,
            NotSupportAddHome2 = (int)MsgBoxType.eMsgBoxTypeFailAddToHome,
            ReInstallFailedByCapacityMessage = (int)MsgBoxType.eMsgBoxTypeInsufficientToDownload,
            ReachMaxToAddHome = (int)MsgBoxType.eMsgBoxTypeRechedMaxximumItemAllowed,
            ServerNotReady = (int)MsgBoxType.eMsgBoxTypeServerErrorGuide,
            SingleTextOption = (int)MsgBoxType.eMsgBoxTypeSingleText,
            UninstallFailOption = (int)MsgBoxType.eMsgBoxTypeFailToUninstall,
        }

        public enum MATContentTypes
        {
            /// <summary>
            /// This is 40, the same number as MsgBoxType.eMsgBoxTypePressReturnButton and its alias
            /// TYPE_EXIT_APP.
            /// </summary>
            PRESS_RETURN_FOR_EXIT = (int)MsgBoxType.eMsgBoxTypePressReturnButton,
        }

        public enum APP_SERVICE_STATE
        {
            /// <summary>
            /// Enum initialisers are compile-time constants, so this value is taken from the
            /// referenced AppState member when this class is compiled, and only follows a change
            /// there after a rebuild.
            /// </summary>
            STATE_NORMAL = (int)Tizen.TV.Service.Flux.SAF.AppController.AppState.Stat_Active,
        }

        /// <summary>
        /// UNLOCK is 0, so an unassigned value reads as UNLOCK.
        /// </summary>
        public enum APP_LOCK_STATE
        {
            UNLOCK = 0,
            LOCK = 1,
        }

        /// <summary>
        /// Values 0 and 1.
        /// </summary>
        public enum SyncEvent
        {
            InstallButtonClicked = 0,
            RattingButtonClicked,
        };

        /// <summary>
        /// eThumbnailTypeMax comes out as 11 (eThumbnailNone 0 through
        /// eDetailScreenShotLargerThumbnail 10). Members added before it keep it the count plus
        /// one.
        /// </summary>
        public enum ThumbnailType
        {
            eThumbnailNone = 0,
            eRecommendedIcon,
            ePopularThisWeekIcon,
            eDownloadedIcon,
            eSettingIcon,
            eDetailBigIcon,
            eDetailRelatedAppIcon,
            eAppContentIcon,
            eAppContentThumbnail,
            eDetailScreenShotThumbnail,
            eDetailScreenShotLargerThumbnail,
            eThumbnailTypeMax,
        };

        /// <summary>
        /// eDefault is -1, so default(ToastType) is eStartUpdate (0), not eDefault.
        /// </summary>
        public enum ToastType
        {
            eDefault = -1,
            eStartUpdate = 0,
            eUpdating,
            eUpdateFailed,
            eUpdateComplete,
            eDimUpdateAll,
        };

        /// <summary>
        /// Values 0 to 2, with eMainView as the default.
        /// </summary>
        public enum ViewType
        {
            eMainView = 0,
            eDetailView,
            eGroupView,
        };

        //Event List
        public const string EVENT_ROTATION_CHANGED = "EVENT_ROTATION_CHANGED";
        public const string EVENT_SETUP_AFTER_SHOW_MAINVIEW = "EVENT_SETUP_AFTER_SHOW_MAINVIEW";
        /// <summary>
        /// The value ends in an underscore. Appending an id such as 42 gives "EVENT_ID_42", which
        /// is a different string from the prefix itself.
        /// </summary>
        public const string EVENT_ID = "EVENT_ID_";//EVENT for the unique id, used by rating popup

        public const string EVENT_REQUEST_FAILED = "EVENT_REQUEST_FAILED";
        public const string EVENT_EXIT_APP = "EVENT_EXIT_APP";
        public const string EVENT_HIDE_APP = "EVENT_HIDE_APP";


        public const string EVENT_MAIN_DATA_READY = "EVENT_MAIN_DATA_READY";
        public const string EVENT_RECOMMENDED_DATA_READY = "EVENT_RECOMMENDED_DATA_READY";
        public const string EVENT_GROUP_DATA_READY = "EVENT_GROUP_DATA_READY";
        public const string EVENT_DETAIL_DATA_READY = "EVENT_DETAIL_DATA_READY";
        public const string EVENT_IAP_DATA_READY = "EVENT_IAP_DATA_READY";

        public const string EVENT_GRADE_POINT_RESULT_READY = "EVENT_GRADE_POINT_RESULT_READY";

        public const string EVENT_UPDATE_GRADE_POINT = "EVENT_UPDATE_GRADE_POINT";

        public const string EVENT_COPYRIGHT_DATA_READY = "EVENT_COPYRIGHT_DATA_READY";

        public const string EVENT_EU_USERCOUNT_DATA_READY = "EVENT_EU_USERCOUNT_DATA_READY";

        public const string EVENT_EDITOR_CHOICE_DATA_READY = "EVENT_EDITOR_CHOICE_DATA_READY";
        public const string EVENT_SAVE_EDITOR_CHOICE_DATA_TO_CACHE = "EVENT_SAVE_EDITOR_CHOICE_DATA_TO_CACHE";

        public const string EVENT_START_REQUEST_BEST_APPS_DATA = "EVENT_START_REQUEST_BEST_APPS_DATA";
        public const string EVENT_BEST_APPS_DATA_READY = "EVENT_BEST_APPS_DATA_READY";
        public const string EVENT_SAVE_BEST_APPS_DATA_TO_CACHE = "EVENT_SAVE_BEST_APPS_DATA_TO_CACHE";

        public const string EVENT_RECOMMENDATION_ROW_DATA_READY = "EVENT_RECOMMENDATION_ROW_DATA_READY";
        public const string EVENT_REQUEST_RECOMMENDATION_ROW_SERVER_DATA = "EVENT_REQUEST_RECOMMENDATION_ROW_SERVER_DATA";
        public const string EVENT_SAVE_RECOMMENDATION_ROW_DATA_TO_CACHE = "EVENT_SAVE_RECOMMENDATION_ROW_DATA_TO_CACHE";

        public const string EVENT_BETATEST_APP_AUTHENTICATION_DATA_READY = "EVENT_BETATEST_APP_AUTHENTICATION_DATA_READY";
        public const string EVENT_BETATEST_APP_TERMS_DATA_READY = "EVENT_BETATEST_APP_TERMS_DATA_READY";
        public const string EVENT_BETATEST_APP_SUPPORTEDAPPS_DATA_READY = "EVENT_BETATEST_APP_SUPPORTEDAPPS_DATA_READY";
        public const string EVENT_UPDATE_INSTALL_FOR_BETATEST = "EVENT_UPDATE_INSTALL_FOR_BETATEST";
        public const string EVENT_BETATEST_APP_AUTHENTICATION_FAILED = "EVENT_BETATEST_APP_AUTHENTICATION_FAILED";

        public const string EVENT_BETATEST_APP_TARGET_GRPUP_TYPE_CHANGED = "EVENT_BETATEST_APP_TARGET_GRPUP_TYPE_CHANGED";

        public const string EVENT_SHOW_DETAIL = "EVENT_SHOW_DETAIL";

        public const string EVENT_SHOW_MAIN_CONTENT = "EVENT_SHOW_MAIN_CONTENT";
        public const string EVENT_SHOW_MAIN_EMPTY_CONTENT = "EVENT_SHOW_MAIN_EMPTY_CONTENT";

        public const string EVENT_SHOW_GROUP = "EVENT_SHOW_GROUP";
        public const string EVENT_UPDATE_GROUP = "EVENT_UPDATE_GROUP";
        public const string EVENT_SHOW_GROUP_EMPTY = "EVENT_SHOW_GROUP_EMPTY";
        public const string EVENT_SET_DETAIL_DEFAULT_FOCUS = "EVENT_SET_DETAIL_DEFAULT_FOCUS";

        /// <summary>
        /// The value is "EVENT_MOUSE_CLICK", not the constant's own name, so code using either the
        /// constant or that literal refers to the same event.
        /// </summary>
        public const string EVENT_PREBUTTON_CLICK = "EVENT_MOUSE_CLICK";
        public const string EVENT_SHOW_PRE_CLOSE_BUTTON = "EVENT_SHOW_PRE_CLOSE_BUTTON";

        public const string EVENT_SYNC_RATTING_STATE = "EVENT_SYNC_RATTING_STATE";

        /// <summary>
        /// Download, install and uninstall names come in START, PROGRESS, SUCCESS, FAILED groups.
        /// Download also has CANCELED, and uninstall also has a multi-uninstall completion event.
        /// </summary>
        public const string EVENT_DOWNLOAD_START = "EVENT_DOWNLOAD_START";
        public const string EVENT_DOWNLOAD_PROGRESS = "EVENT_DOWNLOAD_PROGRESS";
        public const string EVENT_DOWNLOAD_SUCCESS = "EVENT_DOWNLOAD_SUCCESS";
        public const string EVENT_DOWNLOAD_FAILED = "EVENT_DOWNLOAD_FAILED";
        public const string EVENT_DOWNLOAD_CANCELED = "EVENT_DOWNLOAD_CANCELED";

        public const string EVENT_INSTALL_PROGRESS = "EVENT_INSTALL_PROGRESS";
        public const string EVENT_INSTALL_SUCCESS = "EVENT_INSTALL_SUCCESS";
        public const string EVENT_INSTALL_FAILED = "EVENT_INSTALL_FAILED";

        public const string EVENT_UNINSTALL_START = "EVENT_UNINSTALL_START";
        public const string EVENT_UNINSTALL_PROGRESS = "EVENT_UNINSTALL_PROGRESS";
        public const string EVENT_UNINSTALL_SUCCESS = "EVENT_UNINSTALL_SUCCESS";
        public const string EVENT_UNINSTALL_FAILED = "EVENT_UNINSTALL_FAILED";
        public const string EVENT_MULTI_UNINSTALL_COMPLETE = "EVENT_MULTI_UNINSTALL_COMPLETE";

        public const string EVENT_LAUNCH_RESULT = "EVENT_LAUNCH_RESULT";


        public const string EVENT_UPDATE_START = "EVENT_UPDATE_START";
        public const string EVENT_APP_LIST_SYNC = "EVENT_APP_LIST_SYNC";
        public const string EVENT_APP_SYNC_COMPLETED = "EVENT_APP_SYNC_COMPLETED";
        public const string EVENT_APP_SYNC_FAILED = "EVENT_APP_SYNC_FAILED";
        public const string EVENT_APP_NUMBER_CHANGE = "EVENT_APP_NUMBER_CHANGE";
        public const string EVENT_MYAPP_ITEM_ADDED = "EVENT_MYAPP_ITEM_ADDED";


        public const string EVENT_START_MOVE = "EVENT_START_MOVE";

        public const string EVENT_SIGN_STATE_UPDATE = "EVENT_SIGN_STATE_UPDATE";
        public const string EVENT_NETWORK_STATUS_CHANGED = "EVENT_NETWORK_STATUS_CHANGED";

        public const string EVENT_REFRESH_MAIN_PROMOTED_APPS_LIST = "EVENT_REFRESH_MAIN_PROMOTED_APPS_LIST";
        public const string EVENT_MAINTAIN_BASIC_APPS_LIST = "EVENT_MAINTAIN_BASIC_APPS_LIST";
        public const string EVENT_ADD_BASIC_APP_ITEM = "EVENT_ADD_BASIC_APP_ITEM";
        public const string EVENT_REMOVE_BASIC_APP_ITEM = "EVENT_REMOVE_BASIC_APP_ITEM";
        public const string EVENT_UPDATE_MAIN_DOWNLOAD_LIST = "EVENT_UPDATE_MAIN_DOWNLOAD_LIST";

        public const string EVENT_MAIN_LIST_DRAWDONE = "EVENT_MAIN_LIST_DRAWDONE";
        public const string EVENT_SCROLL_LIST_ON_SCREEN = "EVENT_SCROLL_LIST_ON_SCREEN";
        public const string EVENT_MAIN_SET_FOCUS = "EVENT_MAIN_SET_FOCUS";
        public const string EVENT_MAIN_SET_DEFAULT_FOCUS = "EVENT_MAIN_SET_DEFAULT_FOCUS";
        public const string EVENT_MAIN_UPDATE_LAYOUT = "EVENT_MAIN_UPDATE_LAYOUT";

        public const string EVENT_UPDATE_INSTALL_ICON_FOR_COMMON_DETAIL = "EVENT_UPDATE_INSTALL_ICON_FOR_COMMON_DETAIL";
        public const string EVENT_LAUNCH_WRAPPER_UPDATE_EVENT = "EVENT_LAUNCH_WRAPPER_UPDATE_EVENT";

        public const string EVENT_DELETEPOPUP_LIST_DATA_CHANGED = "EVENT_DELETEPOPUP_LIST_DATA_CHANGED";

        /// <summary>
        /// These message-popup names use an MSG_ prefix instead of EVENT_.
        /// </summary>
        public const string MSG_POPUP_BUTTON_CLICKED = "MSG_POPUP_BUTTON_CLICKED";
        public const string MSG_POPUP_PRESS_RETURN = "MSG_POPUP_PRESS_RETURN";

        //AD event
        public const string EVENT_REQUEST_AD = "EVENT_REQUEST_AD";
        public const string EVENT_IMPRESSION_AD = "EVENT_IMPRESSION_AD";
        public const string EVENT_HOVER_AD = "EVENT_HOVER_AD";
        public const string EVENT_CLICK_AD = "EVENT_CLICK_AD";
        public const string EVENT_CLOSE_AD = "EVENT_CLOSE_AD";
        public const string EVENT_UPDATE_AD_DATA = "EVENT_UPDATE_AD_DATA";
        public const string EVENT_REFRESH_BANNER_VIEW = "EVENT_REFRESH_BANNER_VIEW";

        //Active/Deactive
        public const string EVENT_ON_ACTIVE = "EVENT_ON_ACTIVE";
        public const string EVENT_ON_DEACTIVE = "EVENT_ON_DEACTIVE";
        public const string EVENT_DEACTIVE_HIDE_POPUP = "EVENT_DEACTIVE_HIDE_POPUP";
        public const string EVENT_PRESSDIM_HIDE_MENU = "EVENT_PRESSDIM_HIDE_MENU";

        public const string EVENT_PIN_ACCEPTED = "EVENT_PIN_ACCEPTED";
        public const string EVENT_PIN_ACCEPTED_LOCKVIEW = "EVENT_PIN_ACCEPTED_LOCKVIEW";
        public const string EVENT_PIN_HIDE_LOCKVIEW = "EVENT_PIN_HIDE_LOCKVIEW";

        //USB
        public const string EVENT_CONNECT_STORAGE = "EVENT_CONNECT_STORAGE";
        public const string EVENT_DISCONNECT_STORAGE = "EVENT_DISCONNECT_STORAGE";
        public const string EVENT_SHOW_USB_INSTALL_POPUP = "EVENT_SHOW_USB_INSTALL_POPUP";
        public const string EVENT_UPDATE_USB_INSTALL_POPUP_LIST = "EVENT_UPDATE_USB_INSTALL_POPUP_LIST";
        public const string EVENT_DETAIL_IAP_CHANGE = "EVENT_DETAIL_IAP_CHANGE";
        public const string EVENT_MAIN_UPDATE_FOCUSRULE = "EVENT_MAIN_UPDATE_FOCUSRULE";
        public const string EVENT_EXIT_AD_VIEW = "EVENT_EXIT_AD_VIEW";
        public const string EVENT_UPDATE_AD_VIEWABLE = "EVENT_UPDATE_AD_VIEWABLE";
        public const string EVENT_RESET_BANNER_OPACITY = "EVENT_RESET_BANNER_OPACITY";
        public const string EVENT_WAS_APP_CHANGE = "EVENT_WAS_APP_CHANGE";
        public const string EVENT_APP_INSTALL_UNINSTALL = "EVENT_APP_INSTALL_UNINSTALL";
        public const string EVENT_HIGH_CONTRAST_CHANGE = "EVENT_HIGH_CONTRAST_CHANGE";
        public const string EVENT_ENLARGE_CHANGE = "EVENT_ENLARGE_CHANGE";
        public const string EVENT_SETTING_LIST_FOCUS = "EVENT_SETTING_LIST_FOCUS";
        public const string EVENT_SETTING_CHECK_DATA_COUNT = "EVENT_SETTING_CHECK_DATA_COUNT";
        public const string EVENT_SETTING_OPTION_LIST_REFRESH = "EVENT_SETTING_OPTION_LIST_REFRESH";
        public const string EVENT_SETTING_OPTION_HIDE = "EVENT_SETTING_OPTION_HIDE";
        public const string EVENT_DELETE_APP_POPUP_HIDE = "EVENT_DELETE_APP_POPUP_HIDE";
        public const string EVENT_EU_USER_COUNT_POPUP_HIDE = "EVENT_EU_USER_COUNT_POPUP_HIDE";

        public const string EVENT_MAIN_UPDATE_TITLE = "EVENT_MAIN_UPDATE_TITLE";
        public const string EVENT_SETTING_UPDATE_TITLE = "EVENT_SETTING_UPDATE_TITLE";

        //Available Actions
        public const string EVENT_VOICE_CONTROL_MAIN = "EVENT_VOICE_CONTROL_MAIN";
        public const string EVENT_BIXBY_ACTION_DEEPLINK = "EVENT_BIXBY_ACTION_DEEPLINK";
        /// <summary>
        /// Action names use a dotted "area.Action" form, unlike the EVENT_ strings. These are
        /// matched as exact text.
        /// </summary>
        public const string ACTION_APP_SETTING = "tvApps.MoveApp";
        public const string ACTION_OPEN_SETTINGS = "tvSettings.OpenSettings";
        public const string ACTION_CLOSE_SETTINGS = "tvSettings.CloseSettings";
        public const string ACTION_APP_SEARCH = "tvApps.SearchApp";
        public const string ACTION_LAUNCHER_OPEN = "tvLauncher.Open";
        public const string ACTION_LAUNCHER_CLOSE = "tvLauncher.Close";

        public const string EVENT_RESET_FOCUS_FOR_MODEL_REMOVED = "EVENT_RESET_FOCUS_FOR_MODEL_REMOVED";

        public const string EVENT_ENTER_DEEPLINK_MODE = "EVENT_ENTER_DEEPLINK_MODE";

        public const string EVENT_DEEPLINK_TO_SMARTHUB_VIEW = "EVENT_DEEPLINK_TO_SMARTHUB_VIEW";
        public const string EVENT_UPDATE_INFO = "EVENT_UPDATE_INFO";

        #region internal info
        /// <summary>
        /// Every FMSKeyInfo key below begins with this prefix, followed by the feature name. Some
        /// tails contain dots, such as "graphics.max_resolution_width", which are part of the key.
        /// </summary>
        public const string FMSKeyInfoStart = "com.quavilor/featureconf/";
        public const string FMSKeyInfoPanelResolutionWidth = "com.quavilor/featureconf/panel_resolution_width";
        public const string FMSKeyInfoPanelResolutionHeight = "com.quavilor/featureconf/panel_resolution_height";
        public const string FMSKeyInfoGraphicsMaxResolutionWidth = "com.quavilor/featureconf/graphics.max_resolution_width";
        public const string FMSKeyInfoGraphicsMaxResolutionHeight = "com.quavilor/featureconf/graphics.max_resolution_height";
        public const string FMSKeyInfoAppFWPillarboxResolution = "com.quavilor/featureconf/appfw.aul_extension.pillarbox_resolution";
        public const string FMSKeyInfoStoreModeMovieRemovalThreshold = "com.quavilor/featureconf/store_mode_movie_removal_threshold";
        public const string FMSKeyInfoB2bOptionSupport = "com.quavilor/featureconf/product.b2b_option_support";
        public const string FMSKeyInfoTheWallSupport = "com.quavilor/featureconf/the_wall_support";
        public const string FMSKeyInfoProductAppsAutoUpgrade = "com.quavilor/featureconf/product.apps_auto_upgrade";

        /// <summary>
        /// Stored as the text "1080" in a static readonly field, so it is read at runtime and any
        /// numeric use has to parse it.
        /// </summary>
        public static readonly string RESOLUTION = "1080";//by default
        public const string EVENT_RENDER_HEADER_AFTER_FIRSTLIST_DONE = "EVENT_RENDER_HEADER_AFTER_FIRSTLIST_DONE";
        public const string EVENT_DELAY_TO_SETAPPID_FOR_FIRSTLIST = "EVENT_DELAY_TO_SETAPPID_FOR_FIRSTLIST";
        #endregion
        #region settings keys
        /// <summary>
        /// Settings keys are path-like strings. Most begin with "db/", the runtime ones with
        /// "memory/", and DB_COMSS_PRE_HWDUID with "rtc/db/". The store is chosen by the string's
        /// prefix, not by the constant's name.
        /// </summary>
        public static readonly string DB_COMSS_MODELID = "db/comss/modelid";
        public static readonly string DB_COMSS_COUNTRYCODE = "db/comss/countrycode";
        public static readonly string DB_COMSS_DUID = "db/comss/duid";
        public static readonly string DB_COMSS_HWDUID = "db/comss/hwduid";
        public static readonly string DB_COMSS_PRE_HWDUID = "rtc/db/comss/pre_hwduid";
        public static readonly string DB_MENU_WIDGET_LANGUAGE = "db/menu_widget/language";
        public static readonly string DB_MENU_SMARTHUB_APP_AUTO_UPDATE = "db/apps/auto_update";
        public static readonly string DB_COBALT_YOUTUBE_UPDATE = "db/cobalt/evergreen/update";
        public static readonly string DB_ADDTOHOME_TYPE = "db/first_screen/add_to_home_type";
        public static readonly string DB_MENU_SYSTEM_ACCESSIBILITY_HIGHCONTRAST = "db/menu/system/accessibility/highcontrast";
        public static readonly string DB_MENU_SYSTEM_ACCESSIBILITY_FOCUSZOOM = "db/menu/system/accessibility/focuszoom";
        public static readonly string DB_SDK_DEVELOPER_MODE = "db/sdk/develop/mode";
        public static readonly string DB_SDK_DEVELOPER_IP = "db/sdk/develop/ip";
        public static readonly string DB_SMARTHUB_RESET = "db/smarthub/reset/apps";
        public static readonly string DB_EDEN_LAUNCHER_LIST = "db/eden/launcher/list";
        public static readonly string DB_EDEN_CATEGORY_LIST = "db/eden/category/list";
        public static readonly string DB_GAME_HOME_LAUNCHER_LIST = "db/gamehome/launcher/list";
        public static readonly string DB_WORKSPACE_LAUNCHER_LIST = "db/workspace/launcher/list";
        public static readonly string DB_AMBIENT_LAUNCHER_LIST = "db/lifestylehome/launcher/list";
        public static readonly string DB_LifePlus_LAUNCHER_LIST = "db/lifeplus/launcher/list";
        public static readonly string DB_SMARTHUB_TEARMS_AGREE = "db/menu/smart_hub/homedatacontrol/defaultdisclaimeragree";
        public static readonly string DB_INSPECT = "db/rwi/inspected_appid";
        public static readonly string DB_SETTING_ACCESSIBILITY_TTS = "db/setting/accessibility/tts";
        public static readonly string DB_ADAG_VCONF_AD_MONIKER = "db/adagent/ad-moniker";
        public static readonly string DB_SETTING_PARENTAL_LOCK = "db/menu/security/parental-lock";
        public static readonly string DB_AGE_LOCK = "db/appstore/ratingvalue";
        public static readonly string DB_WAS_BTGID = "db/was/btgid";
        public static readonly string DB_APPSTORE_BR_LOCK = "db/appstore/brazil_lock_status";
        public static readonly string DB_APPSTORE_APP_CACHE = "db/appstore/apps_cache";
        /// <summary>
        /// Named VCONF_ but its value starts with "memory/", like the MEMORY_ keys below it.
        /// </summary>
        public static readonly string VCONF_APPSTORE_APP_ICON = "memory/appstore/apps_icon";
        public static readonly string DB_APPSTORE_IS_APPSTAB_SUPPORT = "db/appstore/is_appstab_support";
        public static readonly string MEMORY_WAS_APP_SYNC = "memory/was/appsync";
        public static readonly string MEMORY_WAS_APP_CHANGE = "memory/was/app_change";
        public static readonly string MEMORY_WAS_APP_INSTALL = "memory/was/app_install";
        public static readonly string MEMORY_WAS_APP_UNINSTALL = "memory/was/app_uninstall";
        public static readonly string MEMORY_WAS_NOFITY_APPID = "memory/was/notify_app_id";
        public static readonly string MEMORY_HOTEL_FACTORYMODE = "memory/ephotel/hotelmenu/hotelfactorymode";
        public static readonly string MEMORY_DATA_SERVICE_READY = "memory/data-service/ready";

        /// <summary>
        /// Unlike the other fields, this one is neither const nor readonly, so any code can
        /// reassign it and every later reader sees the new value.
        /// </summary>
        public static string NetFlix_ID = "3201907018807";
        #endregion
        #region tuner
        /// <summary>
        /// eAdd is 0 and eRemove is 1.
        /// </summary>
        public enum ChangeType
        {
            eAdd = 0,
            eRemove
        };
        #endregion
        #region VC Handlers
        public const string EVENT_ACTIONS_WHILE_NO_DOWNLOADED_APP = "EVENT_ACTIONS_WHILE_NO_DOWNLOADED_APP";
        #endregion
        #region parental lock event
        public const string EVENT_PARENTALLOCK_STATUS_CHANGED = "EVENT_PARENTALLOCK_STATUS_CHANGED";
        #endregion
        #region parental lock event
        public const string EVENT_DEEPLINK_MENU_PARENTALOCK = "EVENT_DEEPLINK_MENU_PARENTALOCK";
        #endregion
        #region Activation
        public const string EVENT_DISPLAY_ACTIVATION_POPUP = "EVENT_DISPLAY_ACTIVATION_POPUP";
        #endregion
        #region Imagecache
        /// <summary>
        /// An absolute directory path ending in a slash, so a file name can be appended directly.
        /// It embeds the same package name as AppsPackageName as literal text.
        /// </summary>
        public const string CACHIMAGEEPATH = "/home/owner/apps_rw/com.quavilor.tv.store/data/ImageCache/";
        #endregion
        #region FSDM
        /// <summary>
        /// An absolute directory path ending in a slash, with the same package directory as
        /// CACHIMAGEEPATH.
        /// </summary>
        public const string FSDMPATH = "/home/owner/apps_rw/com.quavilor.tv.store/data/fsdm/";
        #endregion
        //for flip
        public const string EVENT_WINDOW_RESIZED_ON_FLIP = "EVENT_WINDOW_RESIZED_ON_FLIP";
        public const string EVENT_QUIT_FROM_MENUBAR_ON_FLIP = "EVENT_QUIT_FROM_MENUBAR_ON_FLIP";
        public const string EVENT_RESET_SETTING_VIEW_STATUS = "EVENT_RESET_SETTING_VIEW_STATUS";
        public const string EVENT_SET_HEADER_BUTTON_ICON_RESOURCES = "EVENT_SET_HEADER_BUTTON_ICON_RESOURCES";
        //for flip end

        public const string EVENT_VERIFY_VALIDATION_OF_CATEGORY_ID = "EVENT_VERIFY_VALIDATION_OF_CATEGORY_ID";
        public const string EVENT_REFRESH_GROUP_GENRE_LIST = "EVENT_REFRESH_GROUP_GENRE_LIST"; //for update group and genre list on rotation

        public const string EVENT_NEED_SHOW_LOADING_ON_ACTIVE = "EVENT_NEED_SHOW_LOADING_ON_ACTIVE"; // for show loading view when launch app from smart hub on by one
        //event for icon update when dtv screen resolution changed
        public const string EVENT_UPDATE_ICON_STATUS = "EVENT_UPDATE_ICON_STATUS";
        public const string EVENT_SERVER_ERROR_HANDLER_ON_GROUPVIEW = "EVENT_SERVER_ERROR_HANDLER_ON_GROUPVIEW";
        public const string EVENT_SAVE_MEMORY = "EVENT_SAVE_MEMORY";
        public const string EVENT_RESET_THUMBNAIL = "EVENT_RESET_THUMBNAIL";
    }
}
