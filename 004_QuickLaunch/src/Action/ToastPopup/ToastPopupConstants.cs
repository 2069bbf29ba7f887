/*
 * Declares the ToastPopupType enumeration with three values: None, TnC and SSO.
 */
using System;

namespace QuickLaunch.Action.ToastPopup
{
    class ToastPopupConstants
    {
        public enum ToastPopupType
        {
            None,
            TnC,
            SSO
        }
    }
}
