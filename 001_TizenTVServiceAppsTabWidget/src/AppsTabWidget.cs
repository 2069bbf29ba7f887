using System.Collections.Generic;
using Tizen.TV.Service.AppsCommon;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.TV.Service.AppsTab.Widget
{
    /// <summary>
    /// The widget plug-in's entry: registers the popups' commands with the home framework's service
    /// manager and shows the popup of each command it is sent. The home shell creates it through Alloc.
    /// </summary>
    public class AppsTabWidget : Singleton<AppsTabWidget>, IHandleService
    {
        private readonly Dictionary<string, AppsTabWidgetInfo> widgets = new Dictionary<string, AppsTabWidgetInfo>();

        private AppsTabWidget()
        {
            AppsCommonLogger.Debug("");
            AppsTabWidgetInfo[] infos = { AppsTabMessageBoxPopupInfo.GetInstance(), AppsTabToastPopupInfo.GetInstance(), AppsTabBRSetLockAgePopupInfo.GetInstance(), AppsTabPinPopupInfo.GetInstance() };
            foreach (AppsTabWidgetInfo info in infos)
            {
                widgets[info.Command] = info;
                Singleton<ServiceManager>.GetInstance().RegisterCommand(info.Command, info.Doxygen, this);
            }
        }

        public static AppsTabWidget Alloc()
        {
            return GetInstance();
        }

        public void OnCommand(string command, Dictionary<string, string> values, ServiceManager.ReplyCallback callback)
        {
            AppsCommonLogger.Debug("command = " + command);
            if (widgets.TryGetValue(command, out AppsTabWidgetInfo info))
            {
                info.OnShow?.Invoke(values ?? new Dictionary<string, string>(), callback);
            }
        }

        /// <summary>
        /// Told by a popup once it is torn down.
        /// </summary>
        public void NotifyPopupHide()
        {
            AppsCommonLogger.Debug("popup hidden");
        }
    }
}
