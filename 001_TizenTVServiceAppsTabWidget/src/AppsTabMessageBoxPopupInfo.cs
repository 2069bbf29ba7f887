/*
 * Registers the widget command "AppsTabMessageBoxPopupInfo" and sends its show and hide requests
 * to the shared AppsTabMessageBoxPopup instance. That instance's Show reads the request dictionary
 * and the optional reply callback, and its OnHide tears the message box down.
 */
using Tizen.TV.Service.AppsCommon;

namespace Tizen.TV.Service.AppsTab.Widget
{
    public class AppsTabMessageBoxPopupInfo : AppsTabWidgetInfo
    {
        private static AppsTabMessageBoxPopupInfo instance = new AppsTabMessageBoxPopupInfo();

        public static AppsTabMessageBoxPopupInfo GetInstance()
        {
            return instance;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public AppsTabMessageBoxPopupInfo()
        {
            AppsCommonLogger.Debug("AppsTabMessageBoxPopupInfo");
            Command = "AppsTabMessageBoxPopupInfo";
            Doxygen = "key: uiJson, value: {title, comp, number}";
            OnShow += new DelegateShow(AppsTabMessageBoxPopup.Instance.Show);
            // Each object built with the public constructor subscribes the same popup methods
            // again, while GetInstance hands out the one created when the type is first used.
            OnHide += new DelegateHide(AppsTabMessageBoxPopup.Instance.OnHide);
        }
    }
}
