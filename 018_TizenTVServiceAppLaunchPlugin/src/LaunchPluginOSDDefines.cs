/*
 * Holds popup layout sizes and the name of the message box popup view, shared as static values.
 */
namespace Tizen.TV.Service.AppLaunchPlugin
{
    /// <summary>
    /// UX SPEC version V1.16 
    /// PopupService_UX_Specification_v1.16.xlsx 
    /// </summary>
    internal class LaunchPluginOSDDefines
    {
        /// <summary>
        /// [MultiscreenMode][MultiscreenMode][PopupWindow Framework]
        /// </summary>
        public static int Multi_SCREEN_W;
        /// <summary>
        /// The multiscreen width and height are mutable statics and stay 0 until some code assigns
        /// them.
        /// </summary>
        public static int Multi_SCREEN_H;

        //Tentative values applied before safe areas are finalized
        public static readonly int COMMON_POPUP_W = 105;
        public static readonly int COMMON_POPUP_H_OFFSET = 29;

        public static readonly int POPUP_BASIC_BOTTOM_COMMON_H = 55;

        public static readonly int PIN_POPUP_W = 121;
        public static readonly int PIN_POPUP_H = 54;

        public static readonly int POPUP_MSGTEXT_LEFT_PADDING = 9;

        public static readonly int POPUP_UPDATE_POPUP_TEXTTILE_H = 15; //15

        public static readonly int POPUP_TOAST_SINGLELINE_H = 10; //10

        //ToastPop
        public static readonly int POPUP_TOAST_W = 110;

        public const string VIEW_POPUP_MESSAGEBOX = @"MessageBoxPopup";
    }
}
