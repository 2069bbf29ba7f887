using System.Collections.Generic;
using Tizen.TV.Service.AppsCommon;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.TV.Service.AppsTab
{
    /// <summary>
    /// Helpers shared by the Apps tab components.
    /// </summary>
    public static class ATCommonFunction
    {
        /// <summary>
        /// True while the home shows the tab as a sidebar; the tab then ignores show and hide events.
        /// </summary>
        public static bool IsSidebarMode { get; set; } = false;

        /// <summary>
        /// Reloads the rows of every live Apps tab component after its child list changed, on the main
        /// thread, after the rows' own reloads that OnUpdate queued there, whatever thread calls it.
        /// </summary>
        public static void UpdateCompAppsTab()
        {
            ATThreadManager.Instance.SendTaskToMainThread<FSEventManager.Object>(o =>
            {
                List<Component> components = new List<Component>();
                AppListManager.GetInstance().GetComponents("d/apps.tab", ref components);
                AppsCommonLogger.Debug("UpdateCompAppsTab, count : " + components.Count);
                foreach (Component comp in components)
                {
                    comp.ReloadChild();
                    comp.UpdateAll();
                }
            }, null);
        }
    }
}
