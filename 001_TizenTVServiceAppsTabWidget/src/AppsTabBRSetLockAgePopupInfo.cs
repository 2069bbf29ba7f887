/*
 * Registers the widget command "AppsTabBRSetLockAgePopupInfo" and sends its show and hide requests
 * to the shared AppsTabBRSetLockAgePopup instance, whose Show and OnHide methods handle them.
 */
namespace Tizen.TV.Service.AppsTab.Widget
{
    public class AppsTabBRSetLockAgePopupInfo : AppsTabWidgetInfo
    {
        private static AppsTabBRSetLockAgePopupInfo instance = new AppsTabBRSetLockAgePopupInfo();

        public static AppsTabBRSetLockAgePopupInfo GetInstance()
        {
            return instance;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public AppsTabBRSetLockAgePopupInfo()
        {
            Command = "AppsTabBRSetLockAgePopupInfo";
            Doxygen = "key: uiJson, value: {title, comp, number}";
            // The handlers are bound in the constructor, so every object built with this public
            // constructor adds the same two handlers again.
            OnShow += new DelegateShow(AppsTabBRSetLockAgePopup.Instance.Show);
            OnHide += new DelegateHide(AppsTabBRSetLockAgePopup.Instance.OnHide);
        }
    }
}
