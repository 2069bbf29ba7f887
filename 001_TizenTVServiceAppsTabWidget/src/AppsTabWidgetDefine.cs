/*
 * Holds fixed sizes, in FLUX units, for the set-lock-age popup and its dropdown button, plus a
 * generic dispose helper for View fields.
 */
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.AppsCommon;

namespace Tizen.TV.Service.AppsTab.Widget
{
    /// <summary>
    /// Sizes of the widgets, in FLUX units, and their shared helpers.
    /// </summary>
    public static class AppsTabWidgetDefine
    {
        public static readonly int SET_LOCK_AGE_POPUP_W = 112;
        public static readonly int SET_LOCK_AGE_POPUP_H = 44;
        public static readonly int SET_LOCK_AGE_DROPDOWN_BT_W = 60;
        public static readonly int SET_LOCK_AGE_DROPDOWN_BT_H = 10;
        public static readonly int SET_LOCK_AGE_DROPDOWN_BT_LIST_ITEM_H = 10;

        /// <summary>
        /// The reference is passed through by ref, so whatever AppsCommonFunction.ComponentDispose
        /// does to it reaches the caller's own variable.
        /// </summary>
        public static void ComponentDispose<T>(ref T component) where T : View
        {
            AppsCommonFunction.ComponentDispose(ref component);
        }
    }
}
