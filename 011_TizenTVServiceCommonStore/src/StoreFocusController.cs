using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// The store's focus: moves it through the SAF focus manager, keeps the last focused widget
    /// (the cached focus) so that it can come back after the store was hidden, and reads the focused
    /// item of a list together with its widget.
    /// </summary>
    public static class StoreFocusController
    {
        private static FluxView cacheFocus = null;

        /// <summary>False while the store is inactive: focus moves are then only remembered.</summary>
        public static bool IsActive { get; set; } = true;

        public static void Init()
        {
            IsActive = true;
            cacheFocus = null;
        }

        /// <summary>The focused widget, else the cached one while the store is inactive.</summary>
        public static FluxView GetFocus()
        {
            FluxView focus = SAFFocusMgr.GetInstance().GetFocus() as FluxView;
            if (focus != null)
            {
                cacheFocus = focus;
            }
            else if (!IsActive)
            {
                focus = cacheFocus;
            }
            return focus;
        }

        /// <summary>The focused widget with the group and item indexes where it is a list.</summary>
        public static FluxViewEx GetCurrentFocus()
        {
            FluxViewEx current = new FluxViewEx();
            current.FocusWidget = GetFocus();
            if (current.FocusWidget is ListBase list)
            {
                list.GetFocusedItemIndex(out int groupIndex, out int itemIndex);
                current.FocusWidgetGroupIndex = groupIndex;
                current.FocusWidgetItemIndex = itemIndex;
            }
            return current;
        }

        public static FluxView GetCacheFocus()
        {
            return cacheFocus;
        }

        public static void ClearCacheFocus()
        {
            cacheFocus = null;
        }

        public static void SetFocus(FluxView view)
        {
            if (view == null)
            {
                AppsLogger.Log("SetFocus: no widget", AppsLogger.LogLevel.LOG_ERROR);
                return;
            }
            cacheFocus = view;
            if (IsActive)
            {
                SAFFocusMgr.GetInstance().SetFocus(view);
            }
        }

        /// <summary>
        /// Focuses a list at the item given; -1 indexes leave the list's own focused item.
        /// </summary>
        public static void SetListFocus(ListBase list, int groupIndex, int itemIndex)
        {
            if (list == null)
            {
                return;
            }
            if (groupIndex >= 0 && itemIndex >= 0)
            {
                list.SetFocusedItemIndex(groupIndex, itemIndex);
            }
            SetFocus(list);
        }

        /// <summary>Moves the focused item of an option list without taking the focus to it.</summary>
        public static void SetOptionListFocus(ListBase optionList, int itemIndex)
        {
            optionList?.SetFocusedItemIndex(0, itemIndex);
        }
    }
}
