/*
 * Sets up a list of app shortcut items with fixed unit size, padding and gaps, and turns off focus
 * on the list itself, bounce-back and long-press motion. Initialize and Terminate add and remove
 * the two handlers as a pair; a second Initialize without a Terminate would subscribe each handler
 * twice. List events are passed on unchanged through OnAppsListFocusChanged. Item clicks are
 * mapped by the item's AppsItemName to one launch call on ActionHandler. SetFocus moves focus and
 * records the index in the shared QuickLaunchContext.
 */
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using QuickLaunch.System;
using QuickLaunch.Apps.Model;
using QuickLaunch.Apps.View.Item;

namespace QuickLaunch.Apps.View
{
    /// <summary>
    /// This class is to create list view composed of apps.
    /// </summary>
    class AppsListView : ListH
    {
        public AppsListView() : base("P_ListH_01")
        {
            // The height comes from ViewConstants.ListHeight, which equals ItemSize (8) with the
            // current constants.
            UnitSize = new UnitSize(60, ViewConstants.ListHeight);
            Focusable = false;
            BounceBackEnabled = false;
            LongPressMotionEnabled = false;
            // NUI Extents take start, end, top, bottom, so the 300 values extend clipping above
            // and below the list only.
            ClippingOffset = new Extents(0, 0, 300, 300);
            // Extents fields are ushort, hence the cast of the int constant (10).
            Padding = new Extents((ushort)ViewConstants.PaddingLeft, 0, 0, 0);
            ColumnGap = 2;
        }

        public delegate void DelegateOnAppsListEvent(ListBase.ListEventArgs e);
        /// <summary>
        /// Starting with an empty delegate lets OnAppsListEvent raise the event with no null check,
        /// even when nothing has subscribed.
        /// </summary>
        public event DelegateOnAppsListEvent OnAppsListFocusChanged = delegate { };

        public void Initialize()
        {
            ListEvent += OnAppsListEvent;
            ItemClickEvent += OnAppsItemClickEvent;
        }

        public void Terminate()
        {
            ListEvent -= OnAppsListEvent;
            ItemClickEvent -= OnAppsItemClickEvent;
        }

        private void OnAppsListEvent(object sender, ListBase.ListEventArgs e)
        {
            OnAppsListFocusChanged(e);
        }

        private void OnAppsItemClickEvent(object sender, ListBase.ItemClickEventArgs e)
        {
            // A click on a view that is not an AppsItemView gives null here and is ignored without
            // logging.
            AppsItemView item = e.ItemView as AppsItemView;

            if (item != null)
            {
                switch (item.GetAppsItemName())
                {
                    case AppsItemName.Color:
                        System.AppLaunch.ActionHandler.LaunchControlUI("color");
                        break;
                    case AppsItemName.ControlUI:
                        // This case and the Color case call the same launcher and differ only in
                        // the string argument.
                        System.AppLaunch.ActionHandler.LaunchControlUI("NUM_DEFAULT");
                        break;
                    case AppsItemName.ConnectedDevice:
                        System.AppLaunch.ActionHandler.LaunchConnectedDevice();
                        break;
                    case AppsItemName.QuickSettings:
                        System.AppLaunch.ActionHandler.LaunchQuickSettings();
                        break;
                    case AppsItemName.SmartThings:
                        System.AppLaunch.ActionHandler.LaunchSmartThingsQuickPanel();
                        break;
                    default:
                        Log.E("It's not pre-defined app.");
                        break;
                }
            }
        }

        public void SetFocus(int index)
        {
            // Group 0 is the only group, since AppsBridge reports a group count of 1.
            SetFocusTo(0, index);
            // The index is stored even if the list could not move focus to it.
            Singleton<QuickLaunchContext>.GetInstance().AppsLastIndex = index;
        }
    }
}
