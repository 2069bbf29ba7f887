/*
 * Grabs a fixed set of remote-control keys on the main NUI window when initialized, and releases
 * the same set when terminated. The key list is rebuilt on every call, so grab and ungrab always
 * pass identical name and mode pairs, and adding a key in one place covers both. Nothing here
 * tracks whether the keys are currently grabbed, so Initialize and Terminate are meant to be
 * called as a pair.
 */
using System.Collections.Generic;
using Tizen.TV.FLUX;
using Tizen.TV.Service.CoBA.Common;

namespace QuickLaunch.Common.System.Key
{
    class KeyMonitor : Singleton<KeyMonitor>
    {
        public void Initialize()
        {
            GrabKeysForMainWindow();
        }

        public void Terminate()
        {
            UnGrabKeysForMainWindow();
        }

        /// <summary>
        /// Back, Exit, Return, More and the four arrows use Exclusive grabs, while Home and the two
        /// channel keys use TopPosition. Each call returns a new list.
        /// </summary>
        private List<KeyValuePair<string, TVKeyGrabModes>> GetGrabKeyList() 
        {
            return new List<KeyValuePair<string, TVKeyGrabModes>>
            {
                new KeyValuePair<string, TVKeyGrabModes>("XF86Back", TVKeyGrabModes.Exclusive),
                new KeyValuePair<string, TVKeyGrabModes>("XF86Exit", TVKeyGrabModes.Exclusive),
                new KeyValuePair<string, TVKeyGrabModes>("Return", TVKeyGrabModes.Exclusive),
                new KeyValuePair<string, TVKeyGrabModes>("Left", TVKeyGrabModes.Exclusive),
                new KeyValuePair<string, TVKeyGrabModes>("Right", TVKeyGrabModes.Exclusive),
                new KeyValuePair<string, TVKeyGrabModes>("Up", TVKeyGrabModes.Exclusive),
                new KeyValuePair<string, TVKeyGrabModes>("Down", TVKeyGrabModes.Exclusive),
                new KeyValuePair<string, TVKeyGrabModes>("XF86More", TVKeyGrabModes.Exclusive),
                new KeyValuePair<string, TVKeyGrabModes>("XF86Home", TVKeyGrabModes.TopPosition),
                new KeyValuePair<string, TVKeyGrabModes>("XF86RaiseChannel", TVKeyGrabModes.TopPosition),
                new KeyValuePair<string, TVKeyGrabModes>("XF86LowerChannel", TVKeyGrabModes.TopPosition) 
            };
        }

        private void GrabKeysForMainWindow()
        {
            Log.E("GrabKeysForMainWindow START");
            var keyList = GetGrabKeyList();
            TVWindow.GrabKeyList(Tizen.NUI.Window.Instance, keyList);
            Log.E("GrabKeysForMainWindow END");
        }

        private void UnGrabKeysForMainWindow()
        {
            Log.E("UnGrabKeysForMainWindow START");
            var keyList = GetGrabKeyList();
            TVWindow.UnGrabKeyList(Tizen.NUI.Window.Instance, keyList);
            Log.E("UnGrabKeysForMainWindow END");
        }
    }
}
