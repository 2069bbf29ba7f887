using System;
using System.Collections.Generic;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// The beta-test apps that WAS reports (built-in test apps and apps of a beta target group),
    /// kept by app id; WasWrapper fills the records as it reads WAS's app lists. A beta app whose
    /// group is joined has its group id in vconf db/was/btgid, separated by commas.
    /// </summary>
    public class BetaTestDataManager
    {
        private static readonly BetaTestDataManager instance = new BetaTestDataManager();

        public static BetaTestDataManager Instance => instance;

        public Dictionary<string, BetaTestAppInfo> betaAppDictionary = new Dictionary<string, BetaTestAppInfo>();
        public string BetaTermsInformation = "";
        public Dictionary<string, string> BuiltInAppDictionary = new Dictionary<string, string>();

        private BetaTestDataManager()
        {
        }

        /// <summary>Reads WAS's app lists into the records, then tells the screens that they are ready.</summary>
        public void GetSupportedAppsData()
        {
            WasWrapper.GetAppListWithBetaTestApp();
            EventMediator.Trigger(CommonDefines.EVENT_BETATEST_APP_SUPPORTEDAPPS_DATA_READY, null);
        }

        /// <summary>The terms of the beta programme, as the settings screen shows them.</summary>
        public void GetBetaTestTermsData()
        {
            BetaTermsInformation = StoreResources.GetText("COM_SID_BETA_TEST_TERMS");
            EventMediator.Trigger(CommonDefines.EVENT_BETATEST_APP_TERMS_DATA_READY, null);
        }

        public bool IsBetaTestApp(string appID)
        {
            return appID != null && betaAppDictionary.ContainsKey(appID);
        }

        public bool IsBetaVersionInstalled(string appID)
        {
            return IsBetaTestApp(appID) && betaAppDictionary[appID].IsBetaVersionInstalled;
        }

        /// <summary>Only the exact string "Y" marks a record as built-in.</summary>
        public bool IsBuiltInApp(string appID)
        {
            return IsBetaTestApp(appID) && betaAppDictionary[appID].builtinApp == "Y";
        }

        public bool IsAppGuideExist(string appID)
        {
            return IsBetaTestApp(appID) && !string.IsNullOrEmpty(betaAppGuide(appID));
        }

        private string betaAppGuide(string appID) => betaAppDictionary[appID].betaAppGuide;

        /// <summary>Whether the app also has a released (non-beta) version.</summary>
        public bool IsNormalAppExistence(string appID)
        {
            return IsBetaTestApp(appID) && (betaAppDictionary[appID].NormalAppSupported || WasWrapper.IsNormalAppExist(appID));
        }

        public string GetNormalAppVersion(string appID)
        {
            return IsBetaTestApp(appID) ? betaAppDictionary[appID].NormalAppVersion : "";
        }

        /// <summary>The package name of a built-in app; WAS is read again where the record has none.</summary>
        public string GetNativeAppPackageName(string appID)
        {
            string packageName = IsBuiltInApp(appID) ? betaAppDictionary[appID].packageName : "";
            if (string.IsNullOrEmpty(packageName))
            {
                WasWrapper.GetPackageNameFromWas();
                packageName = IsBetaTestApp(appID) ? betaAppDictionary[appID].packageName : "";
            }
            return packageName ?? "";
        }

        /// <summary>Joins the app's beta group: its group id is added to db/was/btgid.</summary>
        public void SaveBTGIDToVconf(string appID)
        {
            if (!IsBetaTestApp(appID) || string.IsNullOrEmpty(betaAppDictionary[appID].betaTargetGroupTag))
            {
                return;
            }
            List<string> ids = ReadBTGIDs();
            string btgid = betaAppDictionary[appID].betaTargetGroupTag;
            if (!ids.Contains(btgid))
            {
                ids.Add(btgid);
                VconfWrapper.SetString(CommonDefines.DB_WAS_BTGID, string.Join(",", ids));
            }
        }

        /// <summary>Leaves the app's beta group: its group id is taken out of db/was/btgid.</summary>
        public void RemoveBTGIDFromVconf(string appID)
        {
            if (!IsBetaTestApp(appID))
            {
                return;
            }
            List<string> ids = ReadBTGIDs();
            if (ids.Remove(betaAppDictionary[appID].betaTargetGroupTag))
            {
                VconfWrapper.SetString(CommonDefines.DB_WAS_BTGID, string.Join(",", ids));
            }
        }

        /// <summary>After an install, the installed version of a beta app is its beta version.</summary>
        public void UpdateActivationStateAfterInstall(string appID)
        {
            if (IsBetaTestApp(appID))
            {
                betaAppDictionary[appID].IsBetaVersionInstalled = true;
                betaAppDictionary[appID].activationcode = "";
            }
        }

        private static List<string> ReadBTGIDs()
        {
            string value = VconfWrapper.GetString(CommonDefines.DB_WAS_BTGID) ?? "";
            return new List<string>(value.Split(',', StringSplitOptions.RemoveEmptyEntries));
        }
    }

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
