namespace Tizen.TV.Service.AppsCommon
{
    /// <summary>
    /// Numbers that the Apps tab's long-press menu sends: the popups go to AppsTabMessageBoxPopupInfo
    /// as the MsgBoxType they name, the menu types to CheckOptionAvailable as the option index it handles.
    /// </summary>
    public static class AppsCommonConstants
    {
        public enum PopupType
        {
            DELETE_CONFIRM = AppsCommonDefine.MsgBoxType.eMsgBoxTypeDeleteMyApps,
            APP_HAVENT_DETAILS = AppsCommonDefine.MsgBoxType.eMsgBoxTypeDim,
            CANNOT_DELETE_APP = AppsCommonDefine.MsgBoxType.eMsgBoxTypeAppCanNotDelete,
        }

        /// <summary>
        /// CheckOptionAvailable's indices: 1 uninstall, 3 not checked (view details), 5 lock,
        /// 6 reinstall; add to home has its own check and no index there.
        /// </summary>
        public enum Popup_MenuType
        {
            Delete = 1,
            ViewDetail = 3,
            Lock = 5,
            Reinstall = 6,
            AddToHome = 7,
        }
    }

    /// <summary>
    /// An error popup with the caller's text (contentText).
    /// </summary>
    public enum AppsMessageBoxType
    {
        AppsTab_Error = AppsCommonDefine.MsgBoxType.eMsgBoxTypeDim,
    }

    public enum AppsTabMsgBox
    {
        APPS_TAB_EXPIRED_APP_POPUP = AppsCommonDefine.MsgBoxType.eMsgBoxTypeExpiredApp,
        APPS_TAB_PORTAL_UPDATE_POPUP = AppsCommonDefine.MsgBoxType.eMsgBoxTypeIsNeedUpdate,
    }

    /// <summary>
    /// CheckOptionAvailable's index of the lock option.
    /// </summary>
    public static class ActiveMenu
    {
        public const int LOCK = 5;
    }

    /// <summary>
    /// SSOWrapper.GetSSOLoginState's values.
    /// </summary>
    public enum SSOStatus
    {
        LOGGED_OUT = 0,
        LOGGED_IN = 1,
    }

    public static class SSO_LOGIN_RET
    {
        public const int LOGIN_FAIL = 0;
    }
}
