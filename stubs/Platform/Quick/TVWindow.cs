// Stand-in for the TV window's key grabs (Tizen.TV.FLUX.TVWindow, TVKeyGrabModes): every key reaches the program
// here, so a grab is only kept in a list.
using System.Collections.Generic;
using Tizen.NUI;

namespace Tizen.TV.FLUX
{
    public enum TVKeyGrabModes
    {
        Exclusive,
        TopPosition,
        Shared,
        TopMostRegister,
    }

    public static partial class TVWindow
    {
        public static readonly Dictionary<string, TVKeyGrabModes> GrabbedKeys = new Dictionary<string, TVKeyGrabModes>();

        public static void GrabKeyList(Window window, List<KeyValuePair<string, TVKeyGrabModes>> keys)
        {
            foreach (var key in keys) GrabbedKeys[key.Key] = key.Value;
        }

        public static void UnGrabKeyList(Window window, List<KeyValuePair<string, TVKeyGrabModes>> keys)
        {
            foreach (var key in keys) GrabbedKeys.Remove(key.Key);
        }
    }
}
