namespace Tizen.TV.Service.PinPopup
{
    /// <summary>
    /// define a constant   
    /// </summary>
    public static class CommonDefines
    {
        /// <summary>
        /// popup type
        /// </summary>
        public const string NAME_POPUP_PIN = "PinPopup";
        // pin popup events
        /// <summary>
        /// event when popup is hidden
        /// </summary>
        public const string EVENT_PIN_POPUP_HIDDEN = "event_pin_popup_hidden";
        /// <summary>
        /// event when popup is shown
        /// </summary>
        public const string EVENT_PIN_POPUP_SHOWN = "event_pin_popup_shown";
        /// <summary>
        /// event when button is focused
        /// </summary>
        public const string EVENT_PIN_POPUP_BUTTON_FOCUS_CHANGED = "event_pin_popup_button_focus_changed";
        /// <summary>
        /// event when button is clicked
        /// </summary>
        public const string EVENT_PIN_POPUP_BUTTON_CLICKED = "event_pin_popup_button_clicked";
        /// <summary>
        /// event when pins are correct
        /// </summary>
        public const string EVENT_PIN_POPUP_PINS_CORRECT = "event_pin_popup_pins_correct";
        /// <summary>
        /// event when pins are incorrect
        /// </summary>
        public const string EVENT_PIN_POPUP_PINS_INCORRECT_TRY_AGAIN = "event_pin_popup_pins_incorrect_try_again";
        /// <summary>
        /// Popup size in layout units, applied through UnitSize in CreatePopup as 121 x 65.
        /// </summary>
        static public readonly int PIN_POPUP_W = 121;
        static public readonly int PIN_POPUP_H = 65;
        /// <summary>
        /// Size of the PIN row inside the popup. CreatePin uses 109 x 34 when the model id contains
        /// "21" and 109 x 19 (34 - 15) for all other models.
        /// </summary>
        static public readonly int PIN_POPUP_PIN1LINE_W = 109;
        static public readonly int PIN_POPUP_PIN1LINE_H = 34;
     }
  
}
