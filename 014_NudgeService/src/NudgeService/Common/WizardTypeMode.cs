/*
 * Tells whether a key is one of a fixed set of setup-wizard type names.
 */
using System;
using System.Linq;
using Tizen.Applications;
using Tizen.TV.Logger;
using Tizen.TV.Service.Sso;

namespace NudgeService.Common
{
    public static class WizardTypeMode
    {
        public static readonly string[] types = { "PNP_SETUP", "INITIAL_SETUP", "MOBILE_INITIAL_SETUP", "SMARTHUB_SETUP", "TV_SETUP", "TERMS_SETUP", "HOTPLUG_SETUP", "FULL_SSO_SETUP"};
        /// <summary>
        /// Exact, case-sensitive match against types; a null or unknown key returns false.
        /// </summary>
        public static bool IsBelong(string key)
        {
            Logger.Info(key);
            if (types.Contains(key))
            {
                return true;
            }
            return false;
        }  
    }
}
