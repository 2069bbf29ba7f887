/*
 * Decides whether the device is in the EWBS case, which requires the feature value to equal 1 and
 * the country code to be "ID". It also stores the EWBS area code in vconf, falling back to "00000"
 * for any value that is not five characters long.
 */
using System;

namespace CSServiceProvider
{
    class EwbsUtil
    {
        /// <summary>
        /// Cached flag that starts at -1 and is re-read on each call until it becomes 1; after that
        /// the read is skipped.
        /// </summary>
        private static int ewbsSupport = -1;
        public static bool CheckIfEWBSCase()
        {
            try
            {
                Log.Err("ewbsSupport = " + ewbsSupport);
                if (ewbsSupport != 1)
                {
                    ewbsSupport = FmsUtil.GetEwbsFMSValue();
                }
                if (ewbsSupport != 1)
                {
                    Log.Err("Not EWBS case.");
                    return false;
                }
                string strCountryCode = VconfUtil.GetCountryCode();
                Log.Err("strCountryCode : " + strCountryCode);
                if ("ID" == strCountryCode)
                {
                    return true;
                }
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }
            return false;
        }

        public static void SetEWBSZipCode(string strCityZipCode)
        {
            try
            {
                Log.Err("strCityZipCode:" + strCityZipCode);
                // Only input of exactly five characters is stored; null, empty or a value such as
                // "1234" stores "00000" instead.
                if (String.IsNullOrEmpty(strCityZipCode) || 5 != strCityZipCode.Length)
                {
                    VconfUtil.SetString("db/menu/broadcasting/ewbs_area_code", "00000");
                }
                else
                {
                    VconfUtil.SetString("db/menu/broadcasting/ewbs_area_code", strCityZipCode);
                }
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }
        }
    }
}
