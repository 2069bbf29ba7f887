/*
 * Holds per-app beta-test records keyed by app id and answers whether an app is in beta, built in,
 * has a guide, a released version or an installed beta. It also keeps the comma-separated list of
 * beta group tags in the DB_WAS_BTGID vconf key, adding or removing an app's tag on request. A
 * watch on that key drops the record of an installed beta app whose id no longer appears in the
 * stored value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Tizen.TV.Service.AppsCommon
{
    public class BetaTestDataManager
    {
        private static BetaTestDataManager instance = new BetaTestDataManager();

        public static BetaTestDataManager Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// Keyed by app id; the queries below answer false or an empty string for ids not present
        /// here.
        /// </summary>
        public Dictionary<string, BetaTestAppInfo> betaAppDictionary = new Dictionary<string, BetaTestAppInfo>();
        public string BetaTermsInformation = "";
        public string tempActivateCode = "";
        public Dictionary<string, string> BuiltInAppDictionary = new Dictionary<string, string>();
        /// <summary>
        /// Watching starts when the instance is created, on first use of the type.
        /// </summary>
        private BetaTestDataManager()
        {
            VconfWrapper.NotifyKeyChanged(AppsCommonDefine.DB_WAS_BTGID, OnWasAppChanged, null);
        }

        /// <summary>
        /// An app counts as still enrolled when its id occurs anywhere in the stored value, as a
        /// substring rather than a whole entry. With a null value nothing is checked. Only apps
        /// whose beta version is installed are dropped.
        /// </summary>
        private void OnWasAppChanged(IntPtr node, IntPtr userData)
        {
            AppsCommonLogger.Debug("");
            if (betaAppDictionary.Count > 0)
            {
                string wasBtgid = VconfWrapper.GetString(AppsCommonDefine.DB_WAS_BTGID);
                AppsCommonLogger.Debug("'db/was/btgid' value :" + wasBtgid);

                foreach (KeyValuePair<string, BetaTestAppInfo> e in betaAppDictionary)
                {
                    string appId = e.Key;
                    if (null != wasBtgid)
                    {
                        var idx = wasBtgid.IndexOf(appId);
                        AppsCommonLogger.Debug("idx = " + idx);

                        if (idx > -1)
                        {
                            AppsCommonLogger.Debug("the cur appId " + appId + " is still in vconf.");
                        }
                        else if (IsBetaVersionInstalled(appId))
                        {
                            // beta test app has been removed from vconf in WAS -> need to refresh the store
                            AppsCommonLogger.Debug("cur appId " + appId + " has been removed from vconf in WAS side, need refesh store ");
                            RemoveBetaTestApp(appId);
                        }
                        else
                        {
                            AppsCommonLogger.Debug("The beta version of cur appId " + appId + " has not installed.");
                        }
                    }
                }
            }
        }

        public void RemoveBetaTestApp(string appid)
        {
            AppsCommonLogger.Debug("RemoveBetaTestApp appid = " + appid);
            if (betaAppDictionary.ContainsKey(appid))
            {
                betaAppDictionary.Remove(appid);
            }
        }

        public bool IsBetaVersionInstalled(string appID)
        {
            bool isBeta = false;
            if (betaAppDictionary.ContainsKey(appID))
            {
                isBeta = betaAppDictionary[appID].IsBetaVersionInstalled;
                if (isBeta)
                {
                    AppsCommonLogger.Debug("BetaVersion Installed");
                    return true;
                }
            }
            AppsCommonLogger.Debug("BetaVersion not Install");
            return false;
        }

        /// <summary>
        /// Presence of a record alone decides the answer; its contents are not read.
        /// </summary>
        public bool IsBetaTestApp(string appID)
        {
            bool isBeta = false;
            if (betaAppDictionary.ContainsKey(appID))
            {
                isBeta = betaAppDictionary.ContainsKey(appID);
                AppsCommonLogger.Debug("This is BetaTestApp");
                return true;
            }
            return false;
        }

        public bool IsBuiltInApp(string appID)
        {
            BetaTestAppInfo currBetaAppInfo = null;
            bool isBuiltInApp = false;
            if (betaAppDictionary.ContainsKey(appID))
            {
                currBetaAppInfo = betaAppDictionary[appID];
                // Exact, case-sensitive match on "Y"; any other value, including the default empty
                // string, means not built in.
                if (currBetaAppInfo.builtinApp == "Y")
                {
                    AppsCommonLogger.Debug(appID + " is Built-in app");
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Only built-in apps take the name straight from their record. Otherwise, or when that
        /// name is empty, WasWrapper.GetPackageNameFromWas is called and the record read again. For
        /// an id with no record that read throws KeyNotFoundException, which is logged, and "" is
        /// returned.
        /// </summary>
        public string GetNativeAppPackageName(string appID)
        {
            AppsCommonLogger.Debug("appID = " + appID);
            string packageName = "";
            try
            {
                if (IsBuiltInApp(appID))
                {
                    packageName = betaAppDictionary[appID].packageName;
                }

                if (null == packageName || packageName == "")
                {
                    AppsCommonLogger.Debug("packageName is null,  try get it again.");
                    // if still null/"", try get package name from was
                    WasWrapper.GetPackageNameFromWas();

                    packageName = betaAppDictionary[appID].packageName;
                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("Exception = " + e.Message);
            }

            AppsCommonLogger.Debug("packageName = " + packageName);

            return packageName;
        }

        /// <summary>
        /// True for a beta-test record with a non-empty guide text.
        /// </summary>
        public bool IsAppGuideExist(string appID)
        {
            if (IsBetaTestApp(appID) && !string.IsNullOrEmpty(betaAppDictionary[appID].betaAppGuide))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Whether a beta-test app also has a released (non-beta) version: the record says so, or the
        /// app database holds the app.
        /// </summary>
        public bool IsNormalAppExistence(string appID)
        {
            if (!IsBetaTestApp(appID))
            {
                return false;
            }
            return betaAppDictionary[appID].NormalAppSupported || WasWrapper.IsNormalAppExist(appID);
        }

        /// <summary>
        /// The released version of a beta-test app; "" for an unknown id.
        /// </summary>
        public string GetNormalAppVersion(string appID)
        {
            if (IsBetaTestApp(appID))
            {
                return betaAppDictionary[appID].NormalAppVersion;
            }
            return "";
        }

        /// <summary>
        /// Joins the app's beta group: its tag is added to the comma-separated list in db/was/btgid.
        /// </summary>
        public void SaveBTGIDToVconf(string appID)
        {
            if (!IsBetaTestApp(appID) || string.IsNullOrEmpty(betaAppDictionary[appID].betaTargetGroupTag))
            {
                return;
            }
            // Example: a stored "t1,,t2" reads as [t1, t2], and adding t3 writes "t1,t2,t3". Empty
            // entries vanish on each rewrite, and nothing is written when the tag is already
            // present.
            List<string> btgids = ReadBTGIDs();
            string btgid = betaAppDictionary[appID].betaTargetGroupTag;
            AppsCommonLogger.Debug("appID = " + appID + ", btgid = " + btgid);
            if (!btgids.Contains(btgid))
            {
                btgids.Add(btgid);
                VconfWrapper.SetString(AppsCommonDefine.DB_WAS_BTGID, string.Join(",", btgids));
            }
        }

        /// <summary>
        /// Leaves the app's beta group: its tag is taken out of db/was/btgid.
        /// </summary>
        public void RemoveBTGIDFromVconf(string appID)
        {
            if (!IsBetaTestApp(appID))
            {
                return;
            }
            List<string> btgids = ReadBTGIDs();
            AppsCommonLogger.Debug("appID = " + appID + ", btgid = " + betaAppDictionary[appID].betaTargetGroupTag);
            // List.Remove takes out only the first match, and vconf is written only when one was
            // found. An empty tag never matches because empty entries are dropped on read.
            if (btgids.Remove(betaAppDictionary[appID].betaTargetGroupTag))
            {
                VconfWrapper.SetString(AppsCommonDefine.DB_WAS_BTGID, string.Join(",", btgids));
            }
        }

        /// <summary>
        /// After an install, the installed version of a beta-test app is its beta version, and its
        /// activation code is used up.
        /// </summary>
        public void UpdateActivationStateAfterInstall(string appID)
        {
            if (IsBetaTestApp(appID))
            {
                // This flag is what IsBetaVersionInstalled and the vconf watch test.
                betaAppDictionary[appID].IsBetaVersionInstalled = true;
                betaAppDictionary[appID].activationcode = "";
            }
        }

        /// <summary>
        /// A missing value reads as an empty list.
        /// </summary>
        private static List<string> ReadBTGIDs()
        {
            string value = VconfWrapper.GetString(AppsCommonDefine.DB_WAS_BTGID) ?? "";
            return new List<string>(value.Split(',', StringSplitOptions.RemoveEmptyEntries));
        }
    }

    /// <summary>
    /// Plain record; builtinApp holds "Y" for built-in apps, and string fields default to "" rather
    /// than null.
    /// </summary>
    public class BetaTestAppInfo
    {
        public string appid = "";
        public string betaTargetGroupTag = "";
        public bool NormalAppSupported = false;
        public string betaAppGuide = "";
        public string builtinApp = "";
        public string packageName = "";
        public string activationcode = "";
        public string NormalAppVersion = "";
        public string BetaAppVersion = "";
        public bool IsBetaVersionInstalled = false;
    }
}
