/*
 * Gathers remote-control key names as string constants, so code can refer to a key by one shared
 * name instead of repeating literal strings.
 */
namespace QuickLaunch.System
{
    internal class RemoteKey
    {
        /** KEYS */
        public const string KEY_BACK = "XF86Back";
        /// <summary>
        /// Unprefixed names such as Cancel and Return sit alongside XF86-prefixed ones; each value
        /// is the exact key string, including case.
        /// </summary>
        public const string KEY_CANCEL = "Cancel";
        public const string KEY_ENTER = "Return";
        public const string KEY_SELECT = "Select";
        public const string KEY_EXIT = "XF86Exit";
        public const string KEY_CAPTION = "XF86Caption";
        public const string KEY_MORE = "XF86More";
        public const string KEY_HOME = "XF86Home";
        public const string KEY_CH_UP = "XF86RaiseChannel";
        public const string KEY_CH_DOWN = "XF86LowerChannel";
        public const string KEY_UP = "Up";
        public const string KEY_DOWN = "Down";
        public const string KEY_LEFT = "Left";
        public const string KEY_RIGHT = "Right";
    }
}
