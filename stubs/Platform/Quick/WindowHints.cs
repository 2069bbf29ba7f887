// Stand-in for the TV window's type, notification level and auxiliary hints (Tizen.NUI.Window): a window manager is
// not here, so they are only kept.
using System.Collections.Generic;

namespace Tizen.NUI
{
    public enum WindowType
    {
        Normal,
        Notification,
        Utility,
        Dialog,
    }

    public enum NotificationLevel
    {
        None,
        Base,
        Medium,
        High,
        Top,
    }

    public partial class Window
    {
        public Dictionary<string, string> AuxiliaryHints { get; } = new Dictionary<string, string>();

        public WindowType Type { get; set; }

        public NotificationLevel NotificationLevel { get; private set; }

        public uint AddAuxiliaryHint(string hint, string value)
        {
            AuxiliaryHints[hint] = value;
            return (uint)AuxiliaryHints.Count;
        }

        public bool SetNotificationLevel(NotificationLevel level)
        {
            NotificationLevel = level;
            return true;
        }
    }
}
