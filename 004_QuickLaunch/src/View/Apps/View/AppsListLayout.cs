/*
 * Builds the shortcut row: an AppsListView fed by an AppsBridge that holds the items made by
 * CreateAppsItemList. Each item gets its icon paths and spoken text from the resources. The list's
 * focus events are forwarded through OnAppsListFocusChanged. Initialize and Terminate attach and
 * detach that forwarding around the view's own lifecycle. Destroy then ends the bridge and
 * disposes the view.
 */
using System.Collections.Generic;
using QuickLaunch.Apps.Model;
using QuickLaunch.Apps.View;
using QuickLaunch.Common.System;
using QuickLaunch.Config;
using QuickLaunch.System;
using Tizen.TV.FLUX.Component;
using TextResources = QuickLaunchAppTextResource.TextResource.Resources;

namespace QuickLaunch.View.Apps.View
{
    /// <summary>
    /// The row of shortcut buttons: an AppsListView fed by an AppsBridge with the items of this model. The Color
    /// button is there only where the remote's colour keys are combined (IsSeperatedColorKeyCase), the case in which
    /// it is the default focus.
    /// </summary>
    class AppsListLayout : Layout
    {
        private AppsListView appsListView;
        private AppsBridge appsBridge;
        private List<AppsItem> appsItemList;

        /// <summary>
        /// Starts with an empty handler so forwarding works with no subscriber.
        /// </summary>
        public event AppsListView.DelegateOnAppsListEvent OnAppsListFocusChanged = delegate { };

        public AppsListLayout() : base(LayoutTypes.Normal)
        {
            Log.E("AppsListLayout Create");
            UnitSizeHeight = ViewConstants.AppsListHeight;
            LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            LayoutParam.Align = Aligns.CenterLeft;

            // Built once, here; AIHintLayout builds its own list the same way, so the two agree on
            // indexes only while SupportConfig gives the same answer to both.
            appsItemList = CreateAppsItemList();
            appsBridge = new AppsBridge();
            appsBridge.UpdateData(appsItemList);

            appsListView = new AppsListView();
            appsListView.SetBridge(appsBridge);
            Add(appsListView);
        }

        /// <summary>
        /// The items in the order they are shown. AIHintLayout reads the same list to find the hints of an index.
        /// </summary>
        internal static List<AppsItem> CreateAppsItemList()
        {
            List<AppsItem> list = new List<AppsItem>();
            // With the Color button the order is Color, ControlUI, ConnectedDevice, QuickSettings,
            // SmartThings at indexes 0 to 4; without it, ControlUI is index 0 and there are four
            // items.
            if (SupportConfig.IsSeperatedColorKeyCase())
            {
                list.Add(CreateAppsItem(AppsItemName.Color, "quicklaunch_color"));
            }
            list.Add(CreateAppsItem(AppsItemName.ControlUI, "quicklaunch_control"));
            list.Add(CreateAppsItem(AppsItemName.ConnectedDevice, "quicklaunch_connected_device"));
            list.Add(CreateAppsItem(AppsItemName.QuickSettings, "quicklaunch_quick_settings"));
            list.Add(CreateAppsItem(AppsItemName.SmartThings, "quicklaunch_smartthings"));
            return list;
        }

        private static AppsItem CreateAppsItem(AppsItemName itemName, string icon)
        {
            // The spoken text comes from key "QL_ITEM_" plus the enum name, and is null if that
            // key is missing.
            string ttsText = TextResources.ResourceManager.GetString("QL_ITEM_" + itemName, TextResources.Culture);
            // Icon paths are the base name with "_unfocused" or "_focused" appended; for example,
            // "quicklaunch_control" becomes "quicklaunch_control_focused".
            return new AppsItem(itemName, ResourceUtil.GetResourcePath(icon + "_unfocused"), ResourceUtil.GetResourcePath(icon + "_focused"), ttsText);
        }

        public void Initialize()
        {
            Log.E("");
            appsListView.Initialize();
            // Subscribes after the view is initialized; a second Initialize without Terminate
            // would subscribe twice and forward each focus change twice.
            appsListView.OnAppsListFocusChanged += OnAppsListViewFocusChanged;
        }

        public void Terminate()
        {
            Log.E("");
            // Reverses Initialize: the handler comes off before the view is terminated.
            appsListView.OnAppsListFocusChanged -= OnAppsListViewFocusChanged;
            appsListView.Terminate();
        }

        public void Destroy()
        {
            Log.E("");
            appsBridge.Terminate();
            // After this, the view field no longer points at the disposed view, so SetFocus and
            // the other view calls must not come after Destroy.
            EraseUtil.DisposeAndErase(ref appsListView);
        }

        public void SetFocus(int index)
        {
            appsListView.SetFocus(index);
        }

        public void UpdateHighContrast(bool isHighContrast)
        {
            appsBridge.UpdateHighContrast(isHighContrast);
        }

        public AppsBridge GetAppsBridge()
        {
            return appsBridge;
        }

        public List<AppsItem> GetAppsItemList()
        {
            // Returns the list object itself, not a copy.
            return appsItemList;
        }

        private void OnAppsListViewFocusChanged(ListBase.ListEventArgs e)
        {
            OnAppsListFocusChanged(e);
        }
    }
}
