/*
 * Singleton that keeps a sliding window of the latest key names, as long as a fixed secret
 * sequence, and checks the window after every key. On a match it shows a toast with the package
 * version and empties the window, so the sequence must be typed again to show it again. Init only
 * empties the window.
 */
using System.Collections.Generic;
using Tizen.Applications;

namespace CSServiceProvider.CommonUtil
{
    public class CSSPMagicKey
    {
        public static CSSPMagicKey Instance
        {
            get
            {
                return instance;
            }
        }

        public void Init()
        {
            Log.Start();
            ClearKeyList();
            return;
        }

        public void AddKey(string key)
        {
            Log.Info(key);
            if (pressedKeyList != null)
            {
                // The window never grows past the sequence length (5): pressing 9,0,0,1,1,4 drops
                // the 9 on the last key, leaving 0,0,1,1,4, which matches.
                if (pressedKeyList.Count == showVersion.Count)
                    pressedKeyList.RemoveAt(0);
                pressedKeyList.Add(key);

                if(CheckMagicKey())
                {
                    ClearKeyList();
                    return;
                }
            }
            return;
        }

        private void ClearKeyList()
        {
            if (pressedKeyList != null)
                pressedKeyList.Clear();
        }

        private bool MatchedKey(List<string> source, List<string> dest)
        {
            if (source.Count != dest.Count)
                return false;

            for(int i = 0; i < source.Count; i++)
            {

                Log.Err($"dest[{i}]={dest[i]},source[{i}] = {source[i]}");
                if (dest[i] != source[i])
                    return false;
            }

            return true;
        }

        private bool CheckMagicKey()
        {
            Log.Start();
            if (MatchedKey(showVersion, pressedKeyList))
            {
                DisplayVerionInfo();
                return true;
            }
            return false;
        }

        private void DisplayVerionInfo()
        {
            Log.Start();
            // If the package is not found, the null-conditional gives null, and the concatenation
            // below treats it as an empty string.
            string appId = Tizen.Applications.PackageManager.GetPackage("com.quavilor.tv.CSSP")?.Version;
            string key = "com.quavilor.tv.CSSP:" + appId + "\n";
            CSSPToast.Instance.ShowView(key);
        }

        List<string> showVersion = new List<string> { "0", "0", "1", "1", "4" };
        List<string> pressedKeyList = new List<string>();


        static CSSPMagicKey instance = new CSSPMagicKey();
        private CSSPMagicKey()
        {
        }
    };
}
