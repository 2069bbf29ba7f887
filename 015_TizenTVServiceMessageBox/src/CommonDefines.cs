/*
 * Holds the popup name and the eventType strings that MessageBoxView puts into the JSON objects it
 * sends to the caller's callback.
 */
namespace Tizen.TV.Service.MessageBox
{
    public static class CommonDefines
    {
        // Names
        public const string NAME_POPUP_MESSAGEBOX = "MessageBoxPopup";

        // Events
        public const string EVENT_MSGBOX_HIDDEN = "event_msgbox_hidden";
        public const string EVENT_MSGBOX_SHOWN = "event_msgbox_shown";
        public const string EVENT_MSGBOX_BUTTON_FOCUS_CHANGED = "event_msgbox_button_focus_changed";
        public const string EVENT_MSGBOX_BUTTON_CLICKED = "event_msgbox_button_clicked";
    }
}
