/*
 * Static wrappers over the Mbr module that catch and log every exception instead of propagating
 * it. The two getters return a default-constructed object when the underlying call throws.
 * SetMbrNameToMbr forwards the head-end, device type and name from a SettingViewInfo only for the
 * setup modes listed in its switch.
 */
using System;
using Tizen.TV.System.Mbr;
using CSServiceProvider.CommonUtil;

namespace CSServiceProvider
{
    public class MbrApi
    {
        public static ActivityInfoUnit GetActivityInfoBySourceForStb(int sourceType)
        {
            ActivityInfoUnit mbrNameObj = new ActivityInfoUnit();

            try
            {
                // If this call throws, the object constructed above is returned unchanged.
                Mbr.GetActivityInfoBySourceForStb(sourceType, out mbrNameObj);
            }
            catch (Exception exception)
            {
                Log.All(exception.ToString());
            }

            return mbrNameObj;
        }

        public static ActivityInfo GetActivityInfo()
        {
            ActivityInfo mbrNameObj = new ActivityInfo();
            try
            {
                // As above, a throwing call leaves the default-constructed object as the result.
                Mbr.GetActivityInfo(out mbrNameObj);
            }
            catch (Exception exception)
            {
                Log.All(exception.ToString());
            }

            return mbrNameObj;
        }

        /// <summary>
        /// PROVIDER_SETUP_SETTING and any mode not listed in the switch, such as LIVE_TV_SETTING,
        /// send nothing; every listed mode uses the same from-type value 4.
        /// </summary>
        public static void SetMbrNameToMbr(SettingActiveData eActivateType, SettingViewInfo settingInfo)
        {
            Log.Err($"eActivateType:{eActivateType}");

            if (eActivateType == SettingActiveData.PROVIDER_SETUP_SETTING)
            {
                // Donot use this function. 
                // Because this function tends to send MBR name to MBR module when eActivateType was LIVE_TV_SETTING
            }
            else
            {
                int nFromType = -1;
                switch (eActivateType)
                {
                    case SettingActiveData.ONTV_SETTING:
                    case SettingActiveData.PNP_SETTING:
                    case SettingActiveData.MBR_SETTING:
                    case SettingActiveData.HOT_PLUG_SETTING:
                    case SettingActiveData.TV_SETUP_SETTING:
                    case SettingActiveData.PROVIDER_RECOMMEND_SETUP:
                        {
                            nFromType = 4;
                            break;
                        }
                    default:
                        {
                            return;
                        }
                }

                SetMbrActivateData(nFromType, settingInfo);
            }
        }

        /// <summary>
        /// settingInfo is dereferenced inside the try, so a null argument is logged rather than
        /// thrown.
        /// </summary>
        private static void SetMbrActivateData(int nFromType, SettingViewInfo settingInfo)
        {
            try
            {
                Mbr.SetMbrActivateData(nFromType, settingInfo.strHeadEnd, settingInfo.strDeviceType, settingInfo.strMbrName);
            }
            catch (Exception exception)
            {
                Log.All(exception.ToString());
            }
        }
    }
}
