/*
 * Reads device feature flags from system configuration and uses them to decide whether a named
 * domain is blocked on this device. IsForbiddenDomain builds a fresh block list on every call by
 * calling each feature check in turn, so the flags are re-read each time and nothing is cached.
 * Stock and LifeService domains are blocked no matter what the flags say.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.System;
using Config = Tizen.TV.System.Config;

namespace Tizen.TV.Service.CNCapsule
{
    static class SystemManager
    {
        public static bool IsSupportAmbient() {
            return Config.system_info.GetCustomBoolean("com.quavilor/featureconf/ambient_screen_support");
        }

        public static bool IsSupportMultiView() {
            bool isMultiViewSupport = Config.system_info.GetCustomBoolean("com.quavilor/featureconf/multiview.support");
            Logger.Log("isMultiViewSupport " + isMultiViewSupport.ToString());
            return isMultiViewSupport;
        }

        public static bool IsSmartMonitor()
        {
            bool isSmartMonitor = Config.system_info.GetCustomBoolean("com.quavilor/featureconf/product.smart_monitor_feature_support");
            Logger.Log("isSmartMonitor " + isSmartMonitor.ToString());
            return isSmartMonitor;
        }

        public static bool IsSupportQuavilorConnect() {
            bool isClientSupport = Config.system_info.GetCustomBoolean("com.quavilor/featureconf/digitalbutler.support");
            Logger.Log("isClientSupport " + isClientSupport.ToString());
            return isClientSupport;
        }

        /// <summary>
        /// Returns true when the domain equals "Stock", contains "LifeService" anywhere, or exactly
        /// matches a name in the list, and matching is case-sensitive. Example: on a smart monitor
        /// "Gallery" returns true while "gallery" does not. A null domain reaches Contains and
        /// throws.
        /// </summary>
        public static bool IsForbiddenDomain(string domain) {
            List<string> forbiddenDomainlist = new List<string>();
            Logger.Log("########### check forbidden domain ##############");
            if (!IsSupportAmbient()){   
                Logger.Log("########### Not Support Ambient ##############");
                forbiddenDomainlist.Add("Ambient"); 
            }
            if (!IsSupportQuavilorConnect()) {
                Logger.Log("########### Not Support QuavilorConnect ##############");
                forbiddenDomainlist.Add("IoT"); 
            }
            if (!IsSupportMultiView()){
                Logger.Log("########### Not Support MultiView ##############");
                forbiddenDomainlist.Add("MultiView"); 
            }
            // Unlike the checks above, here a set flag adds domains to the list: a smart monitor
            // blocks three at once.
            if (IsSmartMonitor()) {
                Logger.Log("########### SmartMonitor Not Support Gallery, TVChannel, MusicPlayback ##############");
                forbiddenDomainlist.Add("Gallery"); 
                forbiddenDomainlist.Add("TVChannel"); 
                forbiddenDomainlist.Add("MusicPlayback"); 
            }
            Logger.Log("######################################" + domain);
            if (domain == "Stock" || domain.Contains("LifeService"))
            {
                Logger.Log("Not support Stock, LifeService");
                return true;
            }
            if (forbiddenDomainlist.IndexOf(domain) >= 0)
            {
                return true;
            }
            return false;
        }
    }
}
