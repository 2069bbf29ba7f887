// Stand-in for the FLUX window helper's single key grab (Tizen.TV.FLUX.TVWindow.GrabKey): kept in the list of
// grabbed keys, since every key reaches the program here.
using Tizen.NUI;

namespace Tizen.TV.FLUX
{
    public static partial class TVWindow
    {
        public static bool GrabKey(Window window, string keyName, TVKeyGrabModes mode)
        {
            GrabbedKeys[keyName] = mode;
            return true;
        }
    }
}
