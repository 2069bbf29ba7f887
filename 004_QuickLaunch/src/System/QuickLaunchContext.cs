/*
 * Holds app-wide state in one shared instance; AppLauncher writes NudgeType here when launching
 * the alert popup.
 */
using Tizen.TV.Service.CoBA.Common;
using QuickLaunch.Action.ToastPopup;

namespace QuickLaunch.System
{
    class QuickLaunchContext : Singleton<QuickLaunchContext>
    {
        public int AppsLastIndex { get; set; } = -1;

        public ShowMode ShowingMode { get; set; }

        public bool IsInitialized { get; set; }

        public ToastPopupConstants.ToastPopupType NudgeType { get; set; }
    }
}
