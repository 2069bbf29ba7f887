// Stand-in for the FLUX window helper that grabs remote keys for a window: the host's keys all reach this
// one window, so a grab is only recorded.
using System.Collections.Generic;
using Tizen.NUI;

namespace Tizen.TV.FLUX
{
    public enum TVKeyGrabModes
    {
        TopMostRegister,
        Exclusive,
        Shared,
    }

    public static partial class TVWindow
    {
        public static readonly Dictionary<string, TVKeyGrabModes> GrabbedKeys = new Dictionary<string, TVKeyGrabModes>();

        public static bool GrabKey(Window window, string keyName, TVKeyGrabModes mode)
        {
            GrabbedKeys[keyName] = mode;
            return true;
        }
    }
}
