/*
 * Static helpers for the zip code page. CheckToSkip decides in a fixed order whether the page is
 * shown, skipped or left undecided, and records the reason under the vconf key
 * db/provider_setup/status. Title and subtitle text is chosen from the emergency (EWBS) state, the
 * support setting, the input field's OSD state and the server configuration.
 * SetRemoteContentConfig sends the shared CommonData.curSettingViewInfo to the Hybridcast live
 * service, the cache and vconf. The remaining methods set focus, fill the input field, or only
 * log.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;
using TextResources = CSSPTextResources.TextResources;
using Tizen.TV.Broadcast.Hybridcast;
using CSServiceProvider.CommonUtil;
using CSServiceProvider.Model;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX;
using Tizen.Uix.Tts;

namespace CSServiceProvider
{
    static class ZipCodePageUtil
    {
        public static void SetFocus(View view)
        {
            // Focus moves only when the focused app is this app or the native app and the view is
            // non-null; otherwise nothing happens.
            if ((UIUtil.GetFocusedAppId() == CommonData.curAppID || UIUtil.GetFocusedAppId() == CommonData.nativeAppID) && view != null)
            {
                FocusManager.Instance.SetCurrentFocusView(view);
            }
        }

        /// <summary>
        /// The text is always cleared. The hint is cleared while the function OSD is visible and
        /// shows the press-select prompt while it is invisible.
        /// </summary>
        public static void SetSampleZipcode(ref CSSPInputFieldS inputField)
        {
            if (inputField != null)
            {
                Log.Err("showingOSDStyle = " + inputField.showingOSDStyle);
                if (inputField.showingOSDStyle != FUNCTIONOSD_STATUS.FUNCTIONOSD_STATUS_INVISIBLE)
                {
                    SetInputFieldText(ref inputField, string.Empty, string.Empty);
                }
                else
                {
                    SetInputFieldText(ref inputField, string.Empty, TextResources.Resources.TV_SID_PRESS_SELECT_BUTTON);
                }
            }
        }

        /// <summary>
        /// A null argument leaves that property unchanged, and an empty string clears it; for
        /// example, ("", null) clears the text and keeps the hint.
        /// </summary>
        public static void SetInputFieldText(ref CSSPInputFieldS inputField, string text = null, string hintText = null)
        {

            Log.Err("text: " + text + ",hintText: " + hintText);
            if (inputField != null)
            {
                if (text != null)
                {
                    inputField.Text = text;
                }
                if (hintText != null)
                {
                    inputField.HintText = hintText;
                }
            }
        }

        public static bool GetSourceAndProvider(SettingViewInfo SettingInfo, out string strTvSource, out string strProvider)
        {
            strTvSource = SettingInfo.strTvSource;
            strProvider = SettingInfo.strProviderName;
            Log.Err("strTvSource:" + strTvSource + ",strProvider:" + strProvider);
            // Only an exact empty string fails this check; a null source or provider still returns
            // true. Both out values are assigned before the check.
            if (strTvSource == string.Empty || strProvider == string.Empty)
            {
                return false;
            }
            return true;
        }

        public static CHECK_DATA_SEQUENCE GetCheckSequence()
        {
            CHECK_DATA_SEQUENCE checkSeq = CHECK_DATA_SEQUENCE.CHECK_NONE;
            // With auto setup off, a zip code saved in vconf decides the sequence; with auto setup
            // on, the current setting info's zip code does.
            if (BnrUtil.Instance.GetAutoSetupFlag() == false)
            {
                if (VconfUtil.CheckEnteredZipcode() == true)
                {
                    checkSeq = CHECK_DATA_SEQUENCE.CHECK_PRE_CONFIGURE;
                }
                else
                {
                    checkSeq = CHECK_DATA_SEQUENCE.CHECK_NONE;
                }
            }
            else
            {
                if (CommonData.curSettingViewInfo.strCityZipCode != string.Empty)
                {
                    checkSeq = CHECK_DATA_SEQUENCE.CHECK_PRE_CONFIGURE;
                }
                else
                {
                    checkSeq = CHECK_DATA_SEQUENCE.CHECK_NONE;
                }
            }

            Log.Err("sequence:" + checkSeq);
            return checkSeq;
        }

        public static bool ShowNumberDirect()
        {
            bool ret = false;
            bool bVoiceEnable = TtsUtil.Instance.IsTtsOn();

            Log.Err("bVoiceEnable:" + bVoiceEnable);

            DisplayState state = SettingDataProvider.GetProviderDisPlayState();
            // All four conditions must hold: TTS off, a display state of ALL_LOC or NO_LOC, a
            // numeric zip code, and no EWBS case. If any one fails, the result is false.
            if (!bVoiceEnable && (DisplayState.PROVIDER_DISPLAY_ALL_LOC == state || DisplayState.PROVIDER_DISPLAY_NO_LOC == state) && SettingDataProvider.IsNumZipCode() && !EwbsUtil.CheckIfEWBSCase())
            {
                ret = true;
            }
            else
            {
                ret = false;
            }

            Log.Err("ret:" + ret);

            return ret;
        }

        public static string GetTitleText()
        {
            // In the EWBS case, the title asks the user to enter a zip code until one is saved,
            // and to confirm it after that.
            if (EwbsUtil.CheckIfEWBSCase())
            {
                if (!VconfUtil.CheckEnteredZipcode())
                {
                    return TextResources.Resources.TV_SID_OOBE_ENTER_YOUR_ZIP_CODE;
                }
                else
                {
                    return TextResources.Resources.TV_SID_OOBE_CONFIRM_YOUR_ZIP_CODE;
                }
            }
            else
            {
                return TextResources.Resources.TV_SID_OOBE_CAJUL_REMOTE_FYSP;
            }
        }

        public static string GetSubTitleText(CSSPInputFieldS inputFieldS, ButtonBasicText basicButton)
        {
            // EWBS takes priority over the support setting. When the setting is unsupported, an
            // empty string is returned.
            if (EwbsUtil.CheckIfEWBSCase())
            {
                return TextResources.Resources.TV_SID_OOBE_ENTER_ZIP_CODE_EMERENCY_ALERTS_EWBS;
            }
            if (VconfUtil.CheckSupportSetting() == true)
            { 
                var curSettingViewInfo = CommonData.curSettingViewInfo;
                Log.Err("showingOSDStyle = " + inputFieldS?.showingOSDStyle);
                Log.Err("strCityZipCode: " + curSettingViewInfo?.strCityZipCode + 
                    ",bAllLocSelected : " + curSettingViewInfo?.bAllLocSelected);
                // The confirm-area text appears only when the OSD is invisible, the button does
                // not read "later", and either all locations are selected or a zip code is
                // present.
                if (FUNCTIONOSD_STATUS.FUNCTIONOSD_STATUS_INVISIBLE == inputFieldS?.showingOSDStyle
                    && basicButton?.Text != TextResources.Resources.SID_LATER
                    && ((true == curSettingViewInfo?.bAllLocSelected) || (curSettingViewInfo?.strCityZipCode != string.Empty))
                )
                {
                    Log.Start("");
                    return TextResources.Resources.TV_SID_OOBE_CAJUL_REMOTE_IS_AREA_ENTR_CORRECT;
                }
                Log.Start("");
                var configResponse = ApiRequest.Instance.GetConfigurationResp();
                // Only sp_type "list" picks the location wording; any other type, or a missing
                // configuration, falls through to the postal-code wording.
                if("list" == configResponse?.sp_config?.sp_type)
                {
                    return TextResources.Resources.TV_SID_OOBE_CAJUL_REMOTE_ENTR_UR_LOCATION_FIND_FASTER;
                }
                return TextResources.Resources.TV_SID_OOBE_CAJUL_REMOTE_ENTR_UR_POST_FIND_FASTER;
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Checks run in this order: EWBS, MBR support, disclaimer, support setting, OOBE restart,
        /// network, auto setup, recommendation, configuration. Every NotSupported return writes a
        /// reason to db/provider_setup/status. InvalidStatus means the answer is not yet known, and
        /// it writes no status.
        /// </summary>
        public static PageSupported CheckToSkip(ref bool bIsFirstShow)
        {
            Log.Start("");
            //check emergency mode
            if (EwbsUtil.CheckIfEWBSCase() == true)
            {
                // An emergency page without a tuner is skipped. With a tuner, the page is shown
                // even when the checks below would skip it.
                if (!FmsUtil.CheckIfSupportTuner())
                {
                    Log.Err("EWBS Scene,but don't support tuner,skip the page.");
                    VconfUtil.SetString("db/provider_setup/status", "zipcode_not_support");
                    return PageSupported.NotSupported;
                }
                Log.Err("EWBS Scene, show the ZipCodePage");
                VconfUtil.SetString("db/provider_setup/status", "only_support_zipcode");
                return PageSupported.Supported;
            }

            if (FmsUtil.CheckIfSupportMBR() == false)
            {
                Log.Err("don't support MBR, skip the ZipCodePage");
                VconfUtil.SetString("db/provider_setup/status", "zipcode_not_support");
                return PageSupported.NotSupported;
            }

            /*
             * check if agree with ToC
             */
            if (VconfUtil.GetDisclaimerAgree() == false)
            {
                Log.Err("dont agree with T&C, skip the ZipCodePage");
                VconfUtil.SetString("db/provider_setup/status", "disclaimer_disagree");
                SliveProvider.Instance.ClearVconfs(); // clear below value if user agree with T&C and enter OOBE again.
                return PageSupported.NotSupported;
            }

            try
            {
                ConfigurationResponse configResponse;
                if (VconfUtil.CheckSupportSetting() == false)
                {
                    if (string.IsNullOrEmpty(VconfUtil.GetString("db/ontv/support_setting")))
                    {
                        Log.Err("Vconf is empty,waiting to request from server.");
                        return PageSupported.InvalidStatus;
                    }
                    /*
                     * support setting can only be set to "No", "Yes" won't be saved in vconf.
                     * check field "strProSetting" to avoid bug
                     */
                    var strProSetting = VconfUtil.GetStringField("db/ontv/support_setting", "strProSetting");
                    // When this page opens the wizard and the field is not an explicit "No", the
                    // decision waits instead of skipping.
                    if (CSServiceProvider.CommonUtil.CCommonUtil.WizardFirstShowingPageName == "ZipCodePage" && "No" != strProSetting)
                    {
                        Log.Err("FirstPage case,need to check delay.");
                        return PageSupported.InvalidStatus;
                    }
                    Log.Err("support setting vconf is No");
                    VconfUtil.SetString("db/provider_setup/status", "zipcode_not_support");
                    return PageSupported.NotSupported;
                }
                // Both flags are cleared before the configuration check, so later calls skip this
                // branch even if this one returns InvalidStatus.
                if (bIsFirstShow && CommonUtil.CCommonUtil.isOOBERestarted && CommonUtil.CCommonUtil.WizardFirstShowingPageName == "ZipCodePage")
                {
                    Log.Err("OOBErestart case.");
                    bIsFirstShow = false;
                    CommonUtil.CCommonUtil.isOOBERestarted = false;
                    /*
                     * when OOBE restart with network connect, avoid crash if sp_config is null;
                     */
                    ConfigurationResponse configurationResponse = ApiRequest.Instance.GetConfigurationResp();
                    if (configurationResponse == null || configurationResponse?.sp_config == null)
                    {
                        Log.Err("Configuration is invalid.");
                        return PageSupported.InvalidStatus;
                    }
                    return PageSupported.Supported;
                }
                // A missing network skips the page only during OOBE. Outside OOBE, it makes the
                // page wait only when the page is the wizard's first page; otherwise the checks
                // continue.
                if (CommonUtil.CCommonUtil.isDuringOOBE == true && CommonUtil.CCommonUtil.IsNetworkEabled() == false)
                {
                    Log.Err("network disconnect, skip the ZipCodePage");
                    VconfUtil.SetString("db/provider_setup/status", "network_disconnect");
                    return PageSupported.NotSupported;
                }
                //ZipCodePage is the first page, wait to check setup status.
                if (CommonUtil.CCommonUtil.WizardFirstShowingPageName == "ZipCodePage" && CommonUtil.CCommonUtil.IsNetworkEabled() == false)
                {
                    Log.Err("ZipCodePage is firstpage");
                    return PageSupported.InvalidStatus;
                }

                // Auto setup mode shows the page without checking the configuration.
                if (BnrUtil.Instance.isAutoSetupMode)
                {
                    Log.Err("Show ZipCodePage.");
                    return PageSupported.Supported;
                }
                if (CommonUtil.CCommonUtil.wizardEntryMode == SettingActiveData.PROVIDER_RECOMMEND_SETUP)
                {
                    try
                    {
                        CSServiceProvider.Recommender.RecommenderUtil.Instance.ResetRecommendationList();
                        SettingViewInfo curSettingViewInfo = CommonData.curSettingViewInfo;
                        // When a recommendation fits, KPI logs record the page direction and the
                        // zip code as "auto", and the configuration is pushed. NotSupported then
                        // makes the wizard move past the page.
                        if (CSServiceProvider.Recommender.RecommenderUtil.Instance.CheckAIRecommendableForZipCode(ref curSettingViewInfo))
                        {
                            Log.Err("recommendation case,skip directly.");
                            VconfUtil.SetString("db/provider_setup/status", "user_only_set_zipcode");
                            if (LaunchManager.Instance.pageDirection == "next")
                            {
                                CSSPKPILog.Instance.SendKpiPG024PageLog(NextStepType.NEXT_STEP_SUCESS, LaunchManager.Instance.kpiData);
                            }
                            else
                            {
                                CSSPKPILog.Instance.SendKpiPG024PageLog(NextStepType.NEXT_STEP_BACK, LaunchManager.Instance.kpiData);
                            }
                            CSSPKPILog.Instance.SendKpiEvent082Log(CommonData.curSettingViewInfo.strCityZipCode, "auto");

                            // set Remote Content Config to MW.
                            SetRemoteContentConfig(isSkip: false);

                            return PageSupported.NotSupported;

                        }
                    }
                    catch (Exception e)
                    {
                        Log.All(e.ToString());
                    }
                }
                // The final gate: a configuration missing its sp_config leaves the status
                // undecided rather than skipped.
                configResponse = ApiRequest.Instance.GetConfigurationResp();
                if (configResponse == null || configResponse?.sp_config == null)
                {
                    Log.Err("Configuration is invalid.");
                    return PageSupported.InvalidStatus;
                }
                Log.Err("will show zipcode page.");
                return PageSupported.Supported;
            }
            catch (Exception e)
            {
                Log.Err(e.ToString());
                return PageSupported.InvalidStatus;
            }
        }

        /// <summary>
        /// Only logs the step change; the three Notify handlers below have empty bodies.
        /// </summary>
        public static void NotifyStepChanged(string curStep, string preStep)
        {
            Log.Err("pre[" + preStep + "], cur[" + curStep + "]");
        }

        public static void NotifyPreButtonClicked()
        {

        }

        public static void NotifyNextButtonClicked()
        {

        }

        public static void NotifySkipButtonClicked()
        {

        }

        public static void SetRemoteContentConfig(bool isSkip)
        {
            Log.Err($"isSkip = {isSkip}");
            var curSettingViewInfo = CommonData.curSettingViewInfo;
            // A skip resets the setting info and marks the zip code to be cleared; otherwise the
            // entered data is kept and the clear flag is reset.
            if (isSkip)
            {
                curSettingViewInfo.Reset();
                curSettingViewInfo.bClrZipCode = true;
            }
            else
            {
                Log.Err("strCityName is " + curSettingViewInfo.strCityName + ",strCityZipCode is " + curSettingViewInfo.strCityZipCode);
                curSettingViewInfo.bClrZipCode = false;
            }
            // The same info goes, in order, to the live service with Normal activity, the MSO
            // config cache, and the entered-zipcode and provider vconf keys.
            SliveProvider.Instance.SetMsoConfig(curSettingViewInfo, Tizen.TV.Broadcast.Hybridcast.Types.LiveContentActivity.Normal);

            CommonData.SetCacheMsoConfig(curSettingViewInfo);

            CCommonUtil.SetEnteredZipCodeVconf(curSettingViewInfo);
            CCommonUtil.SetProviderVconf(curSettingViewInfo);
        }

        public static bool IsSupportLocationCity()
        {
            string strCountryCode = VconfUtil.GetCountryCode();
            Log.Err("strCountryCode : " + strCountryCode);
            // Only the exact codes "PH" and "KR" return true, and the comparison is
            // case-sensitive.
            if ("PH" == strCountryCode || "KR" == strCountryCode)
            {
                return true;
            }

            return false;
        }
    }
}
