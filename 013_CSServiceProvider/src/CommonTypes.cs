namespace CSServiceProvider
{
    public enum PageSupported
    {
        Supported,
        NotSupported,
        InvalidStatus
    }

    /// <summary>
    /// One bit a server request kind, so in-flight requests can be kept in one value.
    /// LocationsList and ZipLocationsList are the lineup requests under their other names.
    /// </summary>
    [System.Flags]
    public enum ServerApiType
    {
        InvalidType = 0,
        Configuration = 1,
        Lineups_AllLocations = 2,
        Lineups_Zipcode = 4,
        RegionList = 8,
        LocationsList = Lineups_AllLocations,
        ZipLocationsList = Lineups_Zipcode
    }

    /// <summary>
    /// Stored as an integer in the MSO config and in the backup.
    /// </summary>
    public enum TvSourceType
    {
        eTvSourceNone,
        eTvSourceStb,
        eTvSourceAntenna,
        eTvSourceRVU,
        eTvSourceNoTV
    }

    public enum DisplayState
    {
        PROVIDER_DISPLAY_NONE,
        PROVIDER_DISPLAY_ALL_LOC,
        PROVIDER_DISPLAY_NO_LOC,
        PROVIDER_DISPLAY_KR,
        PROVIDER_DISPLAY_PH,
        PROVIDER_DISPLAY_NO_INPUT
    }

    public enum PnpMode
    {
        PNP_LOC_NONE,
        PNP_LOC_MODE1,
        PNP_LOC_MODE2,
        PNP_LOC_MODE3
    }

    public enum PopupID
    {
        PopupIdZipCodeIsEmpty,
        PopupIdZipCodeIsInvalid,
        PopupIdChangeProvider,
        PopupIdSkipChangeProvider,
        PopupIdNotConnectToServer,
        PopupIdNetworkError,
        PopupIdATokenNotAvailable,
        PopupIdNotifyServerDown,
        PopupIdNotifyInvalidHeader,
        PopupIdSkipSettingProvider,
        PopupIdSkipSettingProviderForProvider,
        PopupIdZipCodeIsInvalidForProvider
    }

    public enum PopupBackEventType
    {
        HideByOthers,
        XF86BackClick,
        Button1Click,
        Button2Click,
        PopupTimeout
    }

    /// <summary>
    /// The popup's 0-based button index.
    /// </summary>
    public enum FocusedBtnIdx
    {
        Button1Focused,
        Button2Focused
    }

    public enum PageEvent
    {
        PageCancelFocus,
        PageCancelNoFocus,
        PageCheckBoxUnCheck,
        PageDoneFocus,
        PageDoneNoFocus,
        PageGoNextPage,
        PageGoNextPageAfterEnter,
        PageGoPrePage,
        PagePressLeftKey,
        PagePressReturnKey,
        PagePressRightKey,
        PageRefreshFocus,
        PageRefreshNoFocus,
        PageRequestRegionList,
        PageShowImeOrNumpad,
        PageSkipNextPage,
        PageTerminalApp
    }

    /// <summary>
    /// Which entry OSD the input field shows; FUNCTIONOSD_STATUS_INVISIBLE is OSD_HIDDEN.
    /// </summary>
    public enum FUNCTIONOSD_STATUS
    {
        OSD_HIDDEN,
        NUMPAD_SHOW,
        IME_SHOW,
        LOCATION_POPUP_SHOW,
        FUNCTIONOSD_STATUS_INVISIBLE = OSD_HIDDEN
    }

    /// <summary>
    /// The number pad app's state in vconf memory/function-osd/number_pad_show.
    /// </summary>
    public enum NumPadStatus
    {
        NUMBERPAD_HIDE,
        NUMBERPAD_SHOW,
        StatusDoneHidden,
        StatusReturnHidden
    }

    [System.Flags]
    public enum ActionType
    {
        EnteredNone = 0,
        EnteredNumber = 1,
        PressedEnter = 2
    }

    public enum ZipCodeStatus
    {
        ZIP_CODE_IS_EMPTY,
        ZIP_CODE_IS_CHECKING,
        ZIP_CODE_IS_NORMAL,
        ZIP_CODE_IS_INVALID
    }

    public enum CHECK_DATA_SEQUENCE
    {
        CHECK_NONE,
        CHECK_PRE_CONFIGURE
    }

    public enum CityParamter
    {
        CITY_NAME,
        CITY_CODE
    }

    public enum ProductType
    {
        ProductTypeTV,
        ProductTypeTheWall,
        ProductTypeOscarp,
        ProductTypeProjector,
        ProductTypeSmartMonitor,
        ProductTypeFlip,
        ProductTypeQuavilorKiosk,
        ProductTypeSignage
    }

    public delegate void PageEventHandler<TSender, TEvent>(TSender sender, TEvent e);

    public delegate void CSSPPopupEventHandler<T>(CSSPPopup sender, T data);

    /// <summary>
    /// A view shown over a page (the entry panel) that PartialView tracks.
    /// </summary>
    public interface IPartialView
    {
    }

    /// <summary>
    /// The answer to a mobile submit action.
    /// </summary>
    public struct SubmitDataResult
    {
        public string strAction;
        public string strStatus;
        public string strStatusDescription;
        public string strError;
    }
}

namespace CSServiceProvider.Model
{
    /// <summary>
    /// The outcome of a server request (eHttp_OK is 1: the mobile setAddress reply tests the number); SUCCESS and REST_SUCCESS are eHttp_OK under its other names.
    /// </summary>
    public enum HttpStatus
    {
        eHttp_ERROR = 0,
        eHttp_OK = 1,
        SUCCESS = eHttp_OK,
        REST_SUCCESS = eHttp_OK
    }
}

namespace CSServiceProvider.CRoutine
{
}

namespace CSServiceProvider.CommonAPI
{
}

namespace CSScanChannel.CommonUI
{
    /// <summary>
    /// Page names the wizard uses for the pages of this app.
    /// </summary>
    public static class AppPageName
    {
        public const string ProviderCompletePage = "ProviderCompletePage";
    }
}
