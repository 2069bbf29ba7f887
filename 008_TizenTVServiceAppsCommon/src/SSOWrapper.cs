/*
 * Wraps the Sso login calls so that callers get a plain int or bool and never see an exception.
 * Each method catches failures and returns a fixed answer instead: zero for the login state, and
 * true for both IsLogin and the enforce-login check. IsLogin reads a stored config flag first and
 * only queries Sso when that flag is not 1.
 */
using System;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.AppsCommon
{
    /// <summary>
    /// wrapper methods for WAS library
    /// </summary>
    public class SSOWrapper
    {
        public static void Init()
        {
            AppsCommonLogger.Debug($"");
        }

        /// <summary>
        /// Gets the login status with server
        /// </summary>
        /// <returns> Returns the login status</returns>
        public static int GetSSOLoginState()
        {
            AppsCommonLogger.Debug($"");
            int ret = 0;

            try
            {
                ret = Sso.Sso.GetLoginStatus();
            }
            catch (Exception e)
            {
                AppsCommonLogger.Debug($"Exceptions : {e}");
            }
            // A -1 result and a thrown call, which leaves ret at its initial 0, both end as 0, so
            // callers cannot tell them apart.
            if (ret == -1) ret = 0;
            AppsCommonLogger.Debug($"Sso.GetLoginStatus()  ret = {ret}");
            return ret;
        }

        public static bool IsLogin()
        {
            try
            {
                using (var checkTime = new CheckTime("IsLogin", "IsLogin"))
                {
                    Int32 login_db = 0;
                    FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.LOGIN_STATUS, out login_db);
                    AppsCommonLogger.Debug("db/sso/login_status: " + login_db);
                    if (login_db == 1)
                    {
                        return true;
                    }
                    else
                    {
                        // Without the stored flag, login needs a nonzero account number and a true
                        // temporary-logout check; the && skips the second call when the number is
                        // 0.
                        return Sso.Sso.GetAccountNumber() != 0 && Sso.Sso.CheckTemporaryLogoutCondition();
                    }
                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Debug($"Exceptions : {e.Message}");
                // Any failure here, including one from the config read, counts as logged in.
                return true;
            }
        }

        public static bool CheckEnforceLogin()
        {
            bool blEnforce = false;
            try
            {
                blEnforce = Sso.Sso.CheckEnforceLoginCondition();
                AppsCommonLogger.Debug($"enforce : {blEnforce}");
            }
            catch (Exception e)
            {
                AppsCommonLogger.Debug($"Exceptions : {e.Message}");
                blEnforce = true;
            }
            return blEnforce;
        }
    }
}
