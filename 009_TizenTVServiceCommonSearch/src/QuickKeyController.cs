/*
 * Collects remote-control key names into a buffer and, when the recent keys contain one of a fixed
 * set of sequences, opens a matching debug or info view. The constructor fills the sequence list
 * and derives the shortest and longest sequence lengths. ProcessKey appends each listed key that
 * arrives within 1000 time units of the previous one, searches the buffer once it is long enough,
 * and clears it after a match or once it outgrows every sequence. Close clears the same pending
 * buffer and timestamp.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Tizen.TV.Service.CommonSearch {
    public class QuickKeyController {
        public static readonly QuickKeyController Instance = new QuickKeyController();

        /// <summary>
        /// Timestamp of the last accepted key; 0 means no sequence is pending, so the next key
        /// starts a new buffer.
        /// </summary>
        private uint lastKeyTime = 0;
        /// <summary>
        /// Length in characters, not key presses, of the longest sequence: 36 for the two XF86Info
        /// entries of that size.
        /// </summary>
        private int nMaxLen = 0;

        private List<string> quickKeyList = new List<string>();

        private string keyBuff = "";
        /// <summary>
        /// Starts at 100 so any shorter entry replaces it; AddQuickKeyList brings it down to 5.
        /// </summary>
        private int nMinLen = 100;

        public QuickKeyController() {
            SearchLogger.I("start");
            AddQuickKeyList();
            SearchLogger.I("end");
        }

        public void Close() {
            SearchLogger.Log("");

            lastKeyTime = 0;
            keyBuff = "";
        }

        public bool ProcessKey(string keyName, uint keyTime) {
            SearchLogger.Log(" ");
            string[] processKeyList = new string[] { "0", "1", "2", "3", "4", "5", "6", "7", "8", "9", "XF86Info", "XF86AudioRewind", "XF86AudioNext", "XF86AudioPause", "XF86AudioPlay", "XF86AudioStop" };
            // The buffer restarts when nothing is pending, when more than 1000 units passed, or
            // when the key is not in processKeyList. Because the subtraction is on uint, a keyTime
            // earlier than lastKeyTime wraps to a large value and also restarts.
            if (lastKeyTime == 0 || keyTime - lastKeyTime > 1000 || processKeyList.All(item => item != keyName)) {
                lastKeyTime = keyTime;
                keyBuff = keyName;
            } else {
                lastKeyTime = keyTime;
                keyBuff += keyName;

                // Example: 1,2,3,2,1 pressed quickly gives "12321", length 5 ≥ 5, which matches
                // index 0.
                if (keyBuff.Length >= nMinLen) {
                    SearchLogger.Log("keyBuff = " + keyBuff);
                    for (int i = 0; i < quickKeyList.Count; i++) {
                        SearchLogger.Log("i = " + i + ", quickKeyList[i] = " + quickKeyList[i]);
                        // A substring test, so stray leading keys still allow a match. The
                        // earliest list entry wins.
                        if (keyBuff.IndexOf(quickKeyList[i]) != -1) {
                            HandleQuickKey(i);
                            lastKeyTime = 0;
                            keyBuff = "";
                            return true;
                        }
                    }
                    // With no match once the buffer is longer than 36 characters, the whole buffer
                    // is dropped rather than trimmed.
                    if (keyBuff.Length > nMaxLen) {
                        lastKeyTime = 0;
                        keyBuff = "";
                    }
                }
            }
            SearchLogger.Log("lastKeyTime = " + lastKeyTime + ", keyBuff = " + keyBuff);
            return false;
        }

        /// <summary>
        /// List order matters because HandleQuickKey dispatches on the index.
        /// </summary>
        private void AddQuickKeyList() {
            SearchLogger.Log("begian");

            quickKeyList.Add("12321");
            quickKeyList.Add("20200706");
            quickKeyList.Add("54321");
            quickKeyList.Add("XF86InfoXF86AudioRewindXF86AudioNext");
            quickKeyList.Add("XF86InfoXF86AudioNextXF86AudioRewind");
            quickKeyList.Add("XF86InfoXF86AudioNextXF86AudioNext");

            for(int i=0; i<quickKeyList.Count; i++) {
                if(quickKeyList[i].Length < nMinLen) {
                    nMinLen = quickKeyList[i].Length;
                }
                if(quickKeyList[i].Length > nMaxLen) {
                    nMaxLen = quickKeyList[i].Length;
                }
            }
        }

        /// <summary>
        /// Indices 0/3, 1/4 and 2/5 share an action, pairing each digit sequence with an XF86 key
        /// sequence.
        /// </summary>
        private void HandleQuickKey(int index) {
            SearchLogger.Log("index = " + index);
            switch (index) {
                case 0:
                case 3: {
                        PopupManager.Instance.CreatePopup("search_version_popup", "");
                    }
                    break;
                case 1:
                case 4:
                    PopupManager.Instance.CreatePopup("bix_debug_popup", "");
                    break;
                case 2:
                case 5:
                    SafeJsonElement vifDebugElement = CommonFunction.GetVIFDebugInfo();
                    TvInfoView.Instance.ShowTvInfo(vifDebugElement);
                    break;
                default:
                    break;
            }
        }
    }
}
