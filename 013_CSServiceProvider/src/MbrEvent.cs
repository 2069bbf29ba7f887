/*
 * Watches for picture-box source changes reported by the MBR setting service and rewrites the
 * current provider setup to match. Registration and unregistration happen only when the wizard was
 * entered as MBR setting or provider-recommend setup. HandleMbrEvent parses each JSON event and
 * acts only on the picture-box-set event with OnTVValue 1. An HDMI source is stored and pushed to
 * SliveProvider, the vconf keys and the MBR name; any other source clears lineup and source info
 * but keeps the zip code. Both paths end with a backup through BnrUtil.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Globalization;
using Tizen.TV.Broadcast.Hybridcast.Types;
using Tizen.TV.Logger;
using Tizen.TV.System.Mbr;
using CSServiceProvider.CommonUtil;

namespace CSServiceProvider
{
    public class MbrEvent
    {
        public static void Init()
        {
            Log.Info("");
            // DeInit tests the same two modes, so unregistering only happens where registering
            // did.
            if (CCommonUtil.wizardEntryMode == SettingActiveData.MBR_SETTING || CCommonUtil.wizardEntryMode == SettingActiveData.PROVIDER_RECOMMEND_SETUP)
            {
                RegisterMbrEvent();
            }
        }
        public static void DeInit()
        {
            try
            {
                // This runs in every entry mode, before unregistering; if it throws, the catch
                // skips UnRegisterMbrEvent as well.
                SliveProvider.Instance.AppendSourceIDIntoActivityID();
                if (CCommonUtil.wizardEntryMode == SettingActiveData.MBR_SETTING || CCommonUtil.wizardEntryMode == SettingActiveData.PROVIDER_RECOMMEND_SETUP)
                {
                    UnRegisterMbrEvent();
                }
            }
            catch (Exception e)
            {
                Log.Err(e.ToString());
            }
        }

        public static void RegisterMbrEvent()
        {
            try
            {
                Log.Start();
                // User data is IntPtr.Zero, and HandleMbrEvent never reads its userData argument.
                Mbr.RegisterEventCallback(new MBREventCallBack(HandleMbrEvent), IntPtr.Zero, ReceiveType.Setting);
            }
            catch (Exception e)
            {
                Log.Err(e.ToString());
            }
        }
        public static void UnRegisterMbrEvent()
        {
            try
            {
                Log.Start();
                Mbr.UnregisterEventCallback(new MBREventCallBack(HandleMbrEvent), IntPtr.Zero);
            }
            catch (Exception e)
            {
                Log.Err(e.ToString());
            }
        }

        private static void HandleMbrEvent(IntPtr userData, string eventData)
        {
            // A null or empty payload is dropped before any JSON parsing.
            if (string.IsNullOrEmpty(eventData))
            {
                Log.Err("paramter error.");
                return;
            }
            Log.Err("eventData = " + eventData);
            try
            {
                JObject root = JObject.Parse(eventData);
                // A missing EventType key makes ToString throw on null; the catch below logs it,
                // and nothing has been changed by then.
                MbrEventMessage eventType = (MbrEventMessage)(int.Parse(root["EventType"].ToString(), CultureInfo.InvariantCulture));
                if (eventType == MbrEventMessage.MBR_TV_EVENT_ON_TV_CHANGED_PICTUREBOXSET)
                {
                    // A missing OnTVValue passes null to int.Parse, which throws into the catch;
                    // only the value 1 goes on, so 0 does nothing.
                    int value = int.Parse(root["OnTVValue"]?.ToString(), CultureInfo.InvariantCulture);
                    if (value == 1)
                    {
                        string str = root["SourceType"]?.ToString();
                        SettingViewInfo w_settingViewInfo = CommonData.curSettingViewInfo;
                        // A copy: SetMsoConfig below overwrites the cached primary setting, and the lineup key of the
                        // source it had is the one to clear when the box leaves HDMI.
                        SettingViewInfo w_primarysettingViewInfo = CommonData.GetCacheMsoConfig();
                        // SourceType is parsed as an invariant-culture integer and cast straight
                        // to Source, so an unknown number still goes through the HDMI check.
                        Source hdmi_Source = (Source)int.Parse(str, CultureInfo.InvariantCulture);
                        if (CCommonUtil.CheciIfHdmiSource(hdmi_Source))
                        {
                            w_settingViewInfo.eTvSource = hdmi_Source;
                            // The MBR network channel is set before the config push;
                            // SetVconfsConfig then gets both the new settings and the saved
                            // primary copy.
                            SliveProvider.Instance.SetMBRNetworkChannel();
                            SliveProvider.Instance.SetMsoConfig(w_settingViewInfo);
                            CCommonUtil.SetVconfsConfig(w_settingViewInfo, w_primarysettingViewInfo);
                            MbrApi.SetMbrNameToMbr(CCommonUtil.wizardEntryMode, w_settingViewInfo);
                        }
                        else
                        {
                            Log.Err("not HDMI source,clear providervconf & sliveprovider");
                            SettingViewInfo empty_settingViewInfo = new SettingViewInfo();
                            // bClrZipCode is false, so the zip code survives while lineup and
                            // source are reset from a fresh SettingViewInfo.
                            w_settingViewInfo.bClrZipCode = false;
                            w_settingViewInfo.SetLineUpInfo(empty_settingViewInfo);
                            w_settingViewInfo.SetSourceInfo(empty_settingViewInfo);
                            SliveProvider.Instance.SetMsoConfig(w_settingViewInfo);
                            // The provider, lineup and guide-activity keys are written one by one
                            // here, where the HDMI path uses SetVconfsConfig.
                            CCommonUtil.SetProviderVconf(w_settingViewInfo);
                            CCommonUtil.SetLineUpVconf(w_settingViewInfo, w_primarysettingViewInfo);
                            CCommonUtil.SetGuideActVconf(w_settingViewInfo);
                            MbrApi.SetMbrNameToMbr(CCommonUtil.wizardEntryMode, w_settingViewInfo);
                        }
                        // Runs after either branch, but only when OnTVValue was 1.
                        BnrUtil.Instance.Backup();
                    }
                }
                else
                {
                    Log.Err("dont need to handle.");
                }
            }
            catch (Exception e)
            {
                // Steps that finished before an exception stay applied; nothing is rolled back.
                Log.All(e.ToString());
            }
        }
    }
}
