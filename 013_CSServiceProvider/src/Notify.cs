/*
 * Tracks system settings and vconf keys that affect provider setup, and reacts by clearing
 * provider state, requesting server data, or telling the wizard through MessagePortUtil whether a
 * page is supported. Init registers four system-settings callbacks and two vconf callbacks, and
 * reads pnp_source first so change detection starts from the current value. preCountryCode and
 * preSource hold the last values seen, so handlers act only on transitions. Network, disclaimer
 * and DUID changes all lead to OnNetworkChanged, which requests configuration when the network is
 * up and no strProSetting is stored.
 */
using System;
using Tizen.TV.System;
using Tizen.TV.System.Information;
using CSServiceProvider.CommonUtil;

namespace CSServiceProvider
{
    public class Notify
    {
        /// <summary>
        /// Starts empty, so the first non-empty country code always runs the full reset.
        /// </summary>
        private String preCountryCode = String.Empty;
        private String preSource = "DISPLAY_ONLY";
        public static Notify Instance { get; } = new Notify();
        public void Init()
        {
            Log.Info("");
            try
            {
                SystemSettings.SetChangedCb(SystemSettingsKey.WizardTermsCountryCode, OnCountryCodeChanged, IntPtr.Zero);
                SystemSettings.SetChangedCb(SystemSettingsKey.InMarketSerialNumberAccepted, OnAtokenChanged, IntPtr.Zero);
                SystemSettings.SetChangedCb(SystemSettingsKey.NetworkState, OnNetworkChanged, IntPtr.Zero);
                SystemSettings.SetChangedCb(SystemSettingsKey.WizardTermsDisclaimerAgreed, OnDisClaimerChanged, IntPtr.Zero);
                // Read before the vconf callback is registered, so the first notification compares
                // against the real current value.
                CheckPnpSource();
                Vconf.NotifyKeyChanged("db/wizard/pnp_source", OnPnpSourceChanged, IntPtr.Zero);
                Vconf.NotifyKeyChanged("db/comss/duid", OnDuidChanged, IntPtr.Zero);
            }
            catch (Exception e)
            {
                Log.Err("error: " + e.Message);
            }
        }
        public void DeInit()
        {
            try
            {
                Log.Err("");
                SystemSettings.UnsetChangedCb(SystemSettingsKey.WizardTermsCountryCode);
                SystemSettings.UnsetChangedCb(SystemSettingsKey.InMarketSerialNumberAccepted);
                SystemSettings.UnsetChangedCb(SystemSettingsKey.NetworkState);
                SystemSettings.UnsetChangedCb(SystemSettingsKey.WizardTermsDisclaimerAgreed);
                Vconf.IgnoreKeyChanged("db/wizard/pnp_source", OnPnpSourceChanged);
                Vconf.IgnoreKeyChanged("db/comss/duid", OnDuidChanged);
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }
        }

        private void CheckPnpSource()
        {
            preSource = VconfUtil.GetString("db/wizard/pnp_source");
            // An empty string means the key was never written.
            if (preSource == String.Empty) //never changed
            {
                //pnp source default value as disaply only type
                preSource = "DISPLAY_ONLY";
            }
        }

        public void OnDuidChanged(IntPtr node, IntPtr userData)
        {
            Log.Err("SendRequest called.");
            // Reuses the network handler; the NetworkState key passed here is not read there.
            OnNetworkChanged(SystemSettingsKey.NetworkState, userData);
        }
        public void OnPnpSourceChanged(IntPtr node, IntPtr userData)
        {
            try
            {
                string source = VconfUtil.GetString("db/wizard/pnp_source");

                //support status => display only
                if (source == "DISPLAY_ONLY" && preSource != source)
                {
                    Log.Err("clear freesia data and vconf data, but except zipcode vconf");
                    SettingViewInfo empty_settingViewInfo = new SettingViewInfo();
                    SettingViewInfo w_settingViewInfo = CommonData.curSettingViewInfo;
                    w_settingViewInfo.SetLineUpInfo(empty_settingViewInfo);
                    w_settingViewInfo.SetSourceInfo(empty_settingViewInfo);
                    w_settingViewInfo.bClrZipCode = false;

                    // The order matters: the blank lineup and source go to SliveProvider, then the
                    // vconfs are written against primarySettingViewInfo, then the cached config is
                    // refreshed.
                    SliveProvider.Instance.SetMsoConfig(w_settingViewInfo);
                    CCommonUtil.SetVconfsConfig(w_settingViewInfo, CommonData.primarySettingViewInfo);
                    SliveProvider.Instance.UpdateCachMsoConfig();

                    MessagePortUtil.Instance.SendMessageToWizard("ProviderSelPage", "NotSupport");
                }


                // Fires on the reverse move, for example from DISPLAY_ONLY to any other value. The
                // two conditions can't both hold in one call.
                if (source != "DISPLAY_ONLY" && preSource == "DISPLAY_ONLY")
                {
                    /// UI is Slive provider page now
                    MessagePortUtil.Instance.SendMessageToWizard("ProviderSelPage", "Support");
                }
                // Updated even when neither branch fired, so the next comparison uses the latest
                // value.
                preSource = source;
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }
        }
        private void OnCountryCodeChanged(SystemSettingsKey key, IntPtr userData)
        {
            try
            {
                Log.Start();
                string countryCode = VconfUtil.GetCountryCodeFromTermsPage();

                //same with source country  & non-support country
                if (string.IsNullOrEmpty(countryCode))
                {
                    Log.Err("countrycode is empty.");
                    return;
                }

                // The same country is skipped only when CheckSupportSetting is true. The same
                // country without support still goes through the reset below.
                if (preCountryCode == countryCode && VconfUtil.CheckSupportSetting())
                {
                    Log.Err("same country and support zipcode.");
                    return;
                }
                else
                {
                    preCountryCode = countryCode;
                    // Cached responses, provider vconfs, setup status and the remote content
                    // environment are all reset before the new configuration request goes out.
                    ApiRequest.Instance.ResetConfigurationResp();
                    ApiRequest.Instance.ResetLineupResp();

                    //set sliveprovider data as null when change another country recommend
                    SliveProvider.Instance.ClearVconfs();
                    //reset wizard
                    VconfUtil.SetString("db/provider_setup/status", "initialized_value");

                    SliveProvider.Instance.ReSetRemoteContentEnv();

                    // These three pages are flagged to show as if for the first time after a
                    // country change.
                    LaunchManager.Instance.SetPageFirstShowFlag("ZipCodePage", true);
                    LaunchManager.Instance.SetPageFirstShowFlag("ProviderSelPage", true);
                    LaunchManager.Instance.SetPageFirstShowFlag("ProviderCompletePage", true);

                    Log.Err("SendRequest called.");

                    //sliveprovider page
                    if (EwbsUtil.CheckIfEWBSCase())
                    {
                        MessagePortUtil.Instance.SendMessageToWizard("ProviderSelPage", "NotSupport");
                    }
                    MessagePortUtil.Instance.SendMessageToWizard("ZipCodePage", "Support");
                    // Passes true as a third argument, which the request in OnNetworkChanged does
                    // not.
                    ApiRequest.Instance.SendRequest(ServerApiType.Configuration, SettingDataProvider.ConfigurationRequestCB, true);

                }
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }
        }
        private void OnAtokenChanged(SystemSettingsKey key, IntPtr userData)
        {
            Log.Start("");
            // Any change of this setting triggers a region-list request, whatever its new value.
            ApiRequest.Instance.SendRequest(ServerApiType.RegionList);
        }

        private void OnNetworkChanged(SystemSettingsKey key, IntPtr userData)
        {
            Log.Err("");
            if (CCommonUtil.IsNetworkEabled())
            {
                string proSetting = VconfUtil.GetStringField("db/ontv/support_setting", "strProSetting");
                // Configuration is requested only when the strProSetting field of
                // db/ontv/support_setting is empty.
                if (string.IsNullOrEmpty(proSetting))
                {
                    Log.Err("SendRequest called.");
                    ApiRequest.Instance.SendRequest(ServerApiType.Configuration, SettingDataProvider.ConfigurationRequestCB);
                }
            }
        }

        private void OnDisClaimerChanged(SystemSettingsKey key, IntPtr userData)
        {
            Log.Err("");
            // Only an agreed disclaimer goes on to the network check.
            if (VconfUtil.GetDisclaimerAgree())
            {
                OnNetworkChanged(key, userData);
            }
        }
    }
}
