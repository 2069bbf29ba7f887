/*
 * Matches hidden key sequences and opens a message box when one completes. ProcessKey adds each
 * listed key name to a buffer and starts the buffer over after a gap of more than 1000 in key
 * time; any key not listed clears it through Init.
 */
using System.Linq;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// Hidden key sequences typed within a second of each other: 12321 (or Info, Rewind, Next)
    /// shows the store's version, 54321 (or Info, Next, Rewind) the developer information.
    /// </summary>
    public static class QuickKeyController
    {
        private static readonly string[] processKeyList = { "0", "1", "2", "3", "4", "5", "6", "7", "8", "9", "XF86Info", "XF86AudioRewind", "XF86AudioNext" };
        private static readonly string[] quickKeyList = { "12321", "54321", "XF86InfoXF86AudioRewindXF86AudioNext", "XF86InfoXF86AudioNextXF86AudioRewind" };
        private static uint lastKeyTime;
        private static string keyBuff = "";

        public static void Init()
        {
            lastKeyTime = 0;
            keyBuff = "";
        }

        public static bool ProcessKey(string keyName, uint keyTime)
        {
            if (!processKeyList.Contains(keyName))
            {
                Init();
                return false;
            }
            // Example: 1, 2, 3, 2, 1, each within 1000 of the key before, gives "12321", which
            // matches entry 0.
            keyBuff = (lastKeyTime == 0 || keyTime - lastKeyTime > 1000) ? keyName : keyBuff + keyName;
            lastKeyTime = keyTime;
            for (int i = 0; i < quickKeyList.Length; i++)
            {
                if (keyBuff.EndsWith(quickKeyList[i]))
                {
                    Init();
                    var param = new LitJson.JsonData();
                    // Even entries open the version box, odd entries the developer box.
                    param["msgBoxType"] = (int)(i % 2 == 0 ? CommonDefines.MsgBoxType.eMsgBoxTypeStoreVersion : CommonDefines.MsgBoxType.eMsgBoxTypeDevelop);
                    PopupController.ShowPopup(CommonDefines.PopupType.MessageBox, null, param);
                    return true;
                }
            }
            return false;
        }
    }
}
