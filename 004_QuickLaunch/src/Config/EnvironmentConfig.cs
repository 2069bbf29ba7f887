/*
 * Static queries on device and account state, drawn from vconf keys, system info, the disclaimer,
 * the network and SSO. Country id and DTV type are read lazily and cached in nullable fields after
 * their first successful read. The other checks read their source on every call. Every getter logs
 * its result, and the vconf and system-info readers catch exceptions and return a fixed fallback
 * instead of throwing.
 */
using System;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.Service.Sso;
using Tizen.TV.System;
using Tizen.TV.System.Config;

namespace QuickLaunch.Config
{
    class EnvironmentConfig
    {
        private static readonly string VCONF_COUNTRY = "db/system/country";
        /// <summary>
        /// Stays null until a read succeeds; after a failed read it is still null, so the next call
        /// retries.
        /// </summary>
        private static int? countryId = null;
        private static SystemInfoDtvTypeE? dtvType = null;

        /// <summary>
        /// Reads db/system/country on first use and returns the cached id after that. If the read
        /// throws, it returns -1 for that call only.
        /// </summary>
        private static int CountryId
        {
            get
            {
                if (countryId == null)
                {
                    try
                    {
                        Vconf.GetInt(VCONF_COUNTRY, out int id);
                        countryId = id;
                    }
                    catch (Exception e)
                    {
                        Log.E("Fail to get '" + VCONF_COUNTRY + "'. error " + e.Message);
                        return -1;
                    }
                }

                Log.E(VCONF_COUNTRY + " is " + countryId.ToString());

                return (int)countryId;
            }
        }

        /// <summary>
        /// Follows the same lazy pattern as CountryId. A failed system_info read returns Analog for
        /// that call, which makes IsDtvType report false.
        /// </summary>
        private static SystemInfoDtvTypeE DTVType
        {
            get
            {
                if (dtvType == null)
                {
                    try
                    {
                        dtvType = (SystemInfoDtvTypeE)system_info.GetInt(SystemInfoKeye.DTV_TYPE);
                    }
                    catch (Exception e)
                    {
                        Log.E("Fail to get 'DTV type'. error " + e.Message);
                        return SystemInfoDtvTypeE.Analog;
                    }
                }

                Log.E("DTV type is " + dtvType.ToString());

                return (SystemInfoDtvTypeE)dtvType;
            }
        }

        private static readonly string VCONF_MAINTENANCE_MODE = "db/menu/maintenance_mode";

        public static bool IsMaintenanceMode()
        {
            try
            {
                Vconf.GetInt(VCONF_MAINTENANCE_MODE, out int maintenance_mode);

                Log.E($"{VCONF_MAINTENANCE_MODE} is {maintenance_mode}");

                // Only the integer 1 counts as maintenance mode. Any other value, or a read
                // failure, gives false.
                return maintenance_mode == 1 ? true : false;
            }
            catch (Exception invalidException)
            {
                Log.E("Fail to get " + VCONF_MAINTENANCE_MODE + ", err = " + invalidException.Message);
                return false;
            }
        }

        private static readonly string VCONF_CHINA_AOT_KIDS_MODE = "db/cnmedia/kids_mode";

        public static bool IsKidsMode()
        {
            try
            {
                string kidsModeValue = Vconf.GetString(VCONF_CHINA_AOT_KIDS_MODE);
                Log.E($"{kidsModeValue} {VCONF_CHINA_AOT_KIDS_MODE} is {(kidsModeValue == "1" ? true : false)}");

                // The flag is stored as a string, so only the exact text "1" is true. Any other
                // value, or an exception, gives false.
                return kidsModeValue == "1" ? true : false;
            }
            catch (Exception invalidException)
            {
                Log.E("Fail to get " + VCONF_CHINA_AOT_KIDS_MODE + ", err = " + invalidException.Message);
                return false;
            }
        }

        /// <summary>
        /// Euroean Region
        /// </summary>
        public static bool IsEuropeanModel()
        {
            // Example: country id 23 or 37 returns true at once. A failed country read gives -1,
            // which matches neither, so the code falls through to the DTV type check and a DtvOnly
            // device still counts.
            if ((CountryId == 23) ||
                (CountryId == 37))
            {
                return true;
            }

            if (IsDtvType())
            {
                return true;
            }

            return false;
        }

        public static bool IsDtvType()
        {
            if (DTVType == SystemInfoDtvTypeE.DtvOnly)
            {
                return true;
            }

            return false;
        }

        public static bool IsTnCAgreed()
        {
            bool isDisclaimerAgreeDefault = Singleton<Disclaimer>.GetInstance().IsDisclaimerAgreeDefault();
            Log.E($"IsTnCAgreed : {isDisclaimerAgreeDefault}");
            return isDisclaimerAgreeDefault;
        }


        public static bool IsNetworkConnected()
        {
            bool isNetworkConnected = FSNetworkUtil.FlagNetworkConnected();
            Log.E($"IsNetworkConnected : {isNetworkConnected}");
            return isNetworkConnected;
        }

        /// <summary>
        /// The SSO, network and disclaimer checks have no try/catch, so any exception from those
        /// calls reaches the caller.
        /// </summary>
        public static bool IsSSOEnforceCondition()
        {
            bool isSSOEnforceCondition = Sso.CheckEnforceLoginCondition();
            Log.E($"IsSSOEnforceCondition {isSSOEnforceCondition}");
            return isSSOEnforceCondition;
        }

        public static bool IsSSOLogin()
        {
            // Only a login status of exactly 1 counts as logged in.
            bool isLogin = Sso.GetLoginStatus() == 1;
            Log.E($"IsSSOLogin {isLogin}");
            return isLogin;
        }

        public static int GetAccountCount()
        {
            int accountCount = Sso.GetAccountNumber();
            Log.E($"GetAccountCount {accountCount}");
            return accountCount;
        }

        public static bool IsSsoTemporaryLogoutCondition()
        {
            bool result = Sso.CheckTemporaryLogoutCondition();
            Log.E($"IsSsoTemporaryLogoutCondition {result}");
            return result;
        }
    }
}
