/*
 * Forwards an app launch request to another application, and sets the UI text culture from the
 * system menu language when the singleton is created. Reading Instance runs the private
 * constructor, which reads the locale setting, converts it with UIUtil.TizenToDotnetLocale and
 * assigns the result to Resources.Culture. Callers set ReceivedEventArgs before calling LaunchApp.
 * LaunchApp takes the target application ID from the CalleeId entry of the received extra data
 * through GetCalleeAppId, removes that entry, copies the remaining string entries into a new
 * AppControl and sends it. SettingViewInfo is a mutable record of provider-setup choices; its Set
 * methods each copy one group of fields from another instance.
 */
using System;
using System.Globalization;
using CSSPTextResources.TextResources;
using Tizen.Applications;
using Tizen.TV.System.Information;
using Hybridcast = Tizen.TV.Broadcast.Hybridcast;

namespace CSServiceProvider
{
    /// <summary>
    /// AppManager Instance
    /// </summary>
    class AppManager
    {
        #region static
		/// <summary>
		/// Private, so the only instance is the one built for Instance, and the culture is set
		/// exactly when that instance is created.
		/// </summary>
		private AppManager()
        {
            InitEnvironment();
        }

		/// <summary>
		/// Assigned by the static initializer, so the constructor and its locale setup run at most
		/// once for the type.
		/// </summary>
		public static AppManager Instance { get; } =new AppManager();	

        /// <summary>
        /// When this is null, GetCalleeAppId returns an empty string and LaunchApp returns without
        /// sending anything.
        /// </summary>
        public AppControlReceivedEventArgs ReceivedEventArgs { get; set; }
        public void LaunchApp()
        {
            // A missing or empty CalleeId ends the launch here, and no request is sent.
            var calleeAppId = GetCalleeAppId();
            if (string.IsNullOrEmpty(calleeAppId))
            {
                Log.Err("CalleeId is empty ");
                return;
            }

            var extraData = ReceivedEventArgs.ReceivedAppControl.ExtraData;
            // Drops the routing key so it is not forwarded to the callee. This changes the
            // received bundle itself, so a later GetCalleeAppId call on the same args finds no
            // CalleeId.
            extraData.Remove(@"CalleeId");

            var launchRequest = new AppControl();

            // Only entries that TryGet can read as a string are copied; entries of other types are
            // skipped.
            foreach (string key in extraData.GetKeys())
            {
                if (extraData.TryGet(key, out string value))
                {
                    launchRequest.ExtraData?.Add(key, value);
                }
            }

            launchRequest.ApplicationId = calleeAppId;

            // Uses the overload without a reply callback, so the outcome of the launch is not
            // observed here.
            AppControl.SendLaunchRequest(launchRequest);
        }
        /// <summary>
        /// Returns empty when there are no event args or no extra data. If extra data exists but
        /// has no CalleeId, TryGet leaves calleeId null and null is returned, which LaunchApp's
        /// IsNullOrEmpty check also rejects.
        /// </summary>
        public string GetCalleeAppId()
        {
            if (ReceivedEventArgs == null)
            {
                Log.Err("ReceivedEventArgs = null ");
                return string.Empty;
            }
            var extraData = ReceivedEventArgs.ReceivedAppControl.ExtraData;
            if (extraData != null)
            {
                extraData.TryGet(@"CalleeId", out string calleeId);

                Log.Info(@"CalleeId = " + calleeId + " ");
                return calleeId;

            }
            return string.Empty;
        }

        /// <summary>
        /// Creates the AppManager Instance.
        /// </summary>
        public static void CreateInstance()
        {
            // Reading Instance is enough to force creation of the singleton and its locale setup.
            AppManager tmp = Instance;
        }

        /// <summary>
        /// Init Environment 
        /// </summary>
        private void InitEnvironment()
        {
            InitMenuLanguage();
        }
        /// <summary>
        /// Init MenuLanguage
        /// </summary>
        private void InitMenuLanguage()
        {
            Log.Start();

            // Get menu language
            _ = SystemSettings.GetValueString(SystemSettingsKey.LocaleLanguage, out var menuLanguage);
            // The Tizen-format locale value is converted into the name used to build the
            // CultureInfo below. The status returned by GetValueString is discarded.
            var langCountry = UIUtil.TizenToDotnetLocale(menuLanguage);

            Log.Info("menu language = " + menuLanguage + ", TizenToDotnetLocale(menuLanguage) = " + langCountry + "");

            // Set menu language
            Resources.Culture = new CultureInfo(langCountry);

            Log.End();
        }
        #endregion
    }
    /// <summary>
    /// Holds one set of provider-setup selections as public mutable fields. CommonData keeps
    /// current, primary and secondary instances of this type.
    /// </summary>
    public class SettingViewInfo
    {
        public string strTvSource;
        public string strCityZipCode;
        public string strCityName;
        public Hybridcast.Types.AntennaMode antennaMode;
        public Hybridcast.Types.ServiceMode serviceMode;
        public string strHeadEnd;
        public string strHeadEndCity;
        public string strProviderName;
        public string strMbrName;
        public string strDeviceType;
        public string strGuideAct;
        public Hybridcast.Types.LiveContentActivity liveActivityID;
        public TvSourceType eTvSourceType;
        public Hybridcast.Types.Source eTvSource;
        public string strLineUpID;
        public string strMsoName;
        public string strMsoId;
        public string strMsoType;
        public string strPopupMethod;
        public bool bClrZipCode;
        public bool bAllLocSelected;

        public SettingViewInfo()
        {
            Reset();
        }

        /// <summary>
        /// Sets every string field to empty and both flags to false. Every enum field becomes its
        /// Unknown or None value, except liveActivityID, which becomes Live.
        /// </summary>
        public void Reset()
        {
            liveActivityID = Hybridcast.Types.LiveContentActivity.Live;
            strTvSource = "";
            strCityZipCode = "";
            strCityName = "";
            strHeadEnd = "";
            strHeadEndCity = "";
            strProviderName = "";
            strMbrName = "";
            strDeviceType = "";
            strGuideAct = "";
            strLineUpID = "";
            strMsoName = "";
            strMsoId = "";
            strMsoType = "";
            strPopupMethod = "";
            bClrZipCode = false;
            bAllLocSelected = false;
            eTvSourceType = TvSourceType.eTvSourceNone;
            eTvSource = Hybridcast.Types.Source.Unknown;
            antennaMode = Hybridcast.Types.AntennaMode.Unknown;
            serviceMode = Hybridcast.Types.ServiceMode.Unknown;
        }
        /// <summary>
        /// Compares only twelve fields. strMbrName, strGuideAct, strLineUpID, the three MSO fields,
        /// strPopupMethod, bClrZipCode and bAllLocSelected are ignored, so two infos that differ
        /// only there compare equal. This overload does not override object.Equals and is not used
        /// by ==.
        /// </summary>
        public bool Equals(SettingViewInfo value)
        {
            if (value == null)
            {
                Log.Err(@"null reference.");
                return false;
            }
            return liveActivityID == value.liveActivityID
                && eTvSourceType == value.eTvSourceType
                && strTvSource == value.strTvSource
                && strHeadEnd == value.strHeadEnd
                && strHeadEndCity == value.strHeadEndCity
                && strCityZipCode == value.strCityZipCode
                && eTvSource == value.eTvSource
                && antennaMode == value.antennaMode
                && serviceMode == value.serviceMode
                && strDeviceType == value.strDeviceType
                && strCityName == value.strCityName
                && strProviderName == value.strProviderName;
        }
        /// <summary>
        /// Each Set method copies one group of fields from viewInfo and leaves the rest untouched,
        /// so a partial change can be merged into an existing info. A null viewInfo throws.
        /// </summary>
        public void SetCommonInfo(SettingViewInfo viewInfo)
        {
            liveActivityID = viewInfo.liveActivityID;
            strGuideAct = viewInfo.strGuideAct;
            strPopupMethod = viewInfo.strPopupMethod;
            bClrZipCode = viewInfo.bClrZipCode;
            antennaMode = viewInfo.antennaMode;
            serviceMode = viewInfo.serviceMode;
        }
        /// <summary>
        /// bAllLocSelected is copied together with zip code and city because the check box that
        /// sets it also clears those two fields.
        /// </summary>
        public void SetZipCodeInfo(SettingViewInfo viewInfo)
        {
            strCityZipCode = viewInfo.strCityZipCode;
            strCityName = viewInfo.strCityName;
            bAllLocSelected = viewInfo.bAllLocSelected;
        }
        public void SetSourceInfo(SettingViewInfo viewInfo)
        {
            strTvSource = viewInfo.strTvSource;
            eTvSourceType = viewInfo.eTvSourceType;
            eTvSource = viewInfo.eTvSource;
        }
        /// <summary>
        /// Copies the lineup and MSO fields. Together, SetCommonInfo, SetZipCodeInfo, SetSourceInfo
        /// and this method cover every field of the class.
        /// </summary>
        public void SetLineUpInfo(SettingViewInfo viewInfo)
        {
            strHeadEnd = viewInfo.strHeadEnd;
            strHeadEndCity = viewInfo.strHeadEndCity;
            strProviderName = viewInfo.strProviderName;
            strMbrName = viewInfo.strMbrName;
            strDeviceType = viewInfo.strDeviceType;
            strLineUpID = viewInfo.strLineUpID;
            strMsoName = viewInfo.strMsoName;
            strMsoId = viewInfo.strMsoId;
            strMsoType = viewInfo.strMsoType;
        }
    }
}
