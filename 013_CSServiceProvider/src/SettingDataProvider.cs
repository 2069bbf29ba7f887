/*
 * Decides whether provider setup is offered and which lineup request applies. On Init, the country
 * code from the terms page is compared with the country stored in the cached JSON under
 * "db/ontv/support_setting". If they differ, a configuration request is sent with
 * ConfigurationRequestCB as its callback; otherwise only the region list is requested. The
 * callback stores the configuration as JSON, or clears stored setup state on failure, and then
 * tells the wizard pages whether they are supported. The other methods read the current
 * configuration response, which the EWBS check can override, to map sp_type to a PnP mode, that
 * mode to a display state, and that state to a lineup API type.
 */
using System;
using System.Text.RegularExpressions;
using System.Net.Http;
using Tizen.Network.Curl;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CSServiceProvider.Model;

namespace CSServiceProvider
{
    public class SettingDataProvider
    {
        public static void Init()
        {
            Log.Info();
            CheckConfiguration();
        }

        private static void CheckConfiguration()
        {
            Log.Start();

            string strLastCountryCode = VconfUtil.GetCountryCodeFromTermsPage();
            string strCountryCodeCached = VconfUtil.GetStringField("db/ontv/support_setting", "strCountry");

            // An empty terms-page country code sends no request at all.
            if (strLastCountryCode != string.Empty)
            {
                // When the country matches the cached one, the configuration is not re-requested
                // and only the region list is fetched.
                if (strLastCountryCode != strCountryCodeCached)
                {
                    Log.Err("SendRequest called.");
                    ApiRequest.Instance.SendRequest(ServerApiType.Configuration, ConfigurationRequestCB, true, "", false);
                }
                else
                {
                    ApiRequest.Instance.SendRequest(ServerApiType.RegionList, null, false, "", false);
                }
            }
        }

        public static void ConfigurationRequestCB()
        {
            Log.Start();
            // Stays "NotSupport" when the request fails or the server reports sp_supported as
            // false.
            string strSetting = "NotSupport";
            ConfigurationResponse configResp = ApiRequest.Instance.GetConfigurationResp();
            if (configResp?.httpResult?.httpStatus == HttpStatus.eHttp_OK)
            {
                // The stored strCountry is what CheckConfiguration compares on the next start. A
                // successful fetch therefore stops further configuration requests while the
                // country stays the same. The sp_config fields are stored only when the service is
                // supported.
                JObject configRespCached = new JObject();
                configRespCached["strCountry"] = VconfUtil.GetCountryCodeFromTermsPage();
                configRespCached["strProSetting"] = configResp.sp_supported ? "Yes" : "No";

                if (configResp.sp_supported)
                {
                    strSetting = "Support";
                    configRespCached["sp_type"] = configResp?.sp_config?.sp_type;
                    configRespCached["all_lineups_queryable"] = configResp?.sp_config?.all_lineups_queryable;
                    configRespCached["sample_zipcode"] = configResp?.sp_config?.sample_zipcode;
                    configRespCached["default_guide"] = configResp?.sp_config?.default_guide;
                    configRespCached["service_list"] = configResp?.sp_config?.service_list;
                }

                VconfUtil.SetString("db/ontv/support_setting", configRespCached.ToString());

                // The region list is requested only after a successful configuration, which keeps
                // it behind the stored result.
                ApiRequest.Instance.SendRequest(ServerApiType.RegionList, null, false, "", false);
            }
            else
            {
                Log.Err("Configuration request failed");
                // On failure, the in-memory configuration and lineup responses are dropped and the
                // stored zip code, provider and status keys are cleared, so no stale configuration
                // remains.
                ApiRequest.Instance.ResetConfigurationResp();
                ApiRequest.Instance.ResetLineupResp();
                VconfUtil.SetString("db/ontv/support_setting", "");
                VconfUtil.SetString("db/menu/system/zip_code", "");
                VconfUtil.SetString("db/provider_setup/entered_zipcode", "");
                VconfUtil.SetString("db/menu/smarthub/setup_provider", "");
                VconfUtil.SetString("db/provider_setup/status", "initialized_value");
            }
            // This runs after both success and failure. In the EWBS case, the zip code page is
            // always supported and provider selection never is, whatever the server returned.
            if (EwbsUtil.CheckIfEWBSCase())
            {
                MessagePortUtil.Instance.SendMessageToWizard("ZipCodePage", "Support");
                MessagePortUtil.Instance.SendMessageToWizard("ProviderSelPage", "NotSupport");
            }
            else
            {
                MessagePortUtil.Instance.SendMessageToWizard("ZipCodePage", strSetting);
                MessagePortUtil.Instance.SendMessageToWizard("ProviderSelPage", strSetting);
            }
        }

        public static DisplayState GetProviderDisPlayState()
        {
            // Also returned unchanged if anything in the try block throws.
            DisplayState eDisState = DisplayState.PROVIDER_DISPLAY_NONE;
            try
            {
                ConfigurationResponse configResp = ApiRequest.Instance.GetConfigurationResp();
                switch (GetPnpMode())
                {
                    case PnpMode.PNP_LOC_NONE:
                        eDisState = DisplayState.PROVIDER_DISPLAY_NONE;
                        break;

                    case PnpMode.PNP_LOC_MODE1:
                        // Comparing with true also covers a null response or config: null gives
                        // false here, so PROVIDER_DISPLAY_NO_LOC is chosen.
                        if (configResp?.sp_config?.all_lineups_queryable == true)
                        {
                            eDisState = DisplayState.PROVIDER_DISPLAY_ALL_LOC;
                        }
                        else
                        {
                            eDisState = DisplayState.PROVIDER_DISPLAY_NO_LOC;
                        }
                        break;

                    case PnpMode.PNP_LOC_MODE2:
                        // List mode is displayed only for KR or PH, taken from the current country
                        // code rather than the terms-page one; any other country gives NONE.
                        if (VconfUtil.GetCountryCode() == "KR")
                        {
                            eDisState = DisplayState.PROVIDER_DISPLAY_KR;
                        }
                        else if (VconfUtil.GetCountryCode() == "PH")
                        {
                            eDisState = DisplayState.PROVIDER_DISPLAY_PH;
                        }
                        else
                        {
                            eDisState = DisplayState.PROVIDER_DISPLAY_NONE;
                        }
                        break;

                    case PnpMode.PNP_LOC_MODE3:
                        eDisState = DisplayState.PROVIDER_DISPLAY_NO_INPUT;
                        break;

                    default:
                        eDisState = DisplayState.PROVIDER_DISPLAY_NONE;
                        break;
                }
            }
            catch (Exception ex)
            {
                Log.Err(ex.ToString());
            }

            Log.Err("nDisState = " + eDisState.ToString());
            return eDisState;
        }

        public static PnpMode GetPnpMode()
        {
            Log.Start();
            // EWBS forces zip code mode without looking at the configuration.
            if (EwbsUtil.CheckIfEWBSCase())
            {
                return PnpMode.PNP_LOC_MODE1;
            }
            PnpMode nPnpMode = PnpMode.PNP_LOC_NONE;
            ConfigurationResponse configResp = ApiRequest.Instance.GetConfigurationResp();
            // A missing response or sp_config yields PNP_LOC_NONE, which GetProviderDisPlayState
            // maps to PROVIDER_DISPLAY_NONE.
            if (configResp == null || configResp?.sp_config == null)
            {
                Log.Err("Configuration is invalid.");
                return nPnpMode;
            }
            Log.Err("sp_type:" + configResp?.sp_config?.sp_type + ",all_lineups_queryable:" + configResp?.sp_config?.all_lineups_queryable);
            // sp_type "zipcode" gives MODE1, "list" gives MODE2, and any other string gives MODE3.
            if (configResp.sp_config.sp_type.CompareTo("zipcode") == 0)
            {
                nPnpMode = PnpMode.PNP_LOC_MODE1;
            }
            else if (configResp.sp_config.sp_type.CompareTo("list") == 0)
            {
                nPnpMode = PnpMode.PNP_LOC_MODE2;
            }
            else
            {
                nPnpMode = PnpMode.PNP_LOC_MODE3;
            }
            Log.Err("nPnpMode:" + nPnpMode.ToString());
            return nPnpMode;
        }

        public static ServerApiType UpdateHeadendType(string strCityZipCode)
        {
            Log.Err("strCityZipCode = " + strCityZipCode);
            ConfigurationResponse configResp = ApiRequest.Instance.GetConfigurationResp();
            switch (GetProviderDisPlayState())
            {
                case DisplayState.PROVIDER_DISPLAY_KR:
                    return ServerApiType.Lineups_Zipcode;

                case DisplayState.PROVIDER_DISPLAY_ALL_LOC:
                    // Only an exact empty string selects all locations. For example, sp_type
                    // "zipcode" with all_lineups_queryable true and input "" gives
                    // Lineups_AllLocations, while input "10001" gives Lineups_Zipcode.
                    if ("" == strCityZipCode)
                    {
                        return ServerApiType.Lineups_AllLocations;
                    }
                    else
                    {
                        return ServerApiType.Lineups_Zipcode;
                    }

                case DisplayState.PROVIDER_DISPLAY_NO_LOC:
                    return ServerApiType.Lineups_Zipcode;

                case DisplayState.PROVIDER_DISPLAY_NO_INPUT:
                    return ServerApiType.Lineups_AllLocations;

                default:
                    return ServerApiType.Lineups_Zipcode;
            }
        }

        public static bool IsNumZipCode()
        {
            ConfigurationResponse configResp = ApiRequest.Instance?.GetConfigurationResp();
            string strSimpleCode = configResp?.sp_config?.sample_zipcode;
            Log.Err("strSimpleCode: " + strSimpleCode);
            if (!string.IsNullOrEmpty(strSimpleCode))
            {
                // The pattern needs at least two digits, with optional commas between the leading
                // and trailing digits. For example, "12345" and "1,234" match, while "7" and "A1B"
                // do not.
                string strNumPattern = "^[0-9]+[,]*[0-9]+$";
                Regex re = new Regex(strNumPattern);
                if (re.IsMatch(strSimpleCode))
                {
                    return true;
                }
                else return false;
            }
            else
            {
                // With no sample zip code available, numeric entry is assumed only in the EWBS
                // case.
                return EwbsUtil.CheckIfEWBSCase();
            }
        }
    }
}
