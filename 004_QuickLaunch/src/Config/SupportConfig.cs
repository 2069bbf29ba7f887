/*
 * Reads product feature settings from system_info custom keys and caches each one in a nullable
 * static field. The platform is therefore queried until the first successful read. A failed read
 * is logged and returns a default (DefaultType0 or false) without caching, so the next access
 * tries again. The smart-control type is matched against two fixed lists to decide whether the
 * remote has separated or combined color keys. IsSeperatedColorKeyCase returns false on smart
 * monitor models, and otherwise true only for a combined-key remote on a European model.
 */
using System.Collections.Generic;
using Tizen.TV.System.Config;

namespace QuickLaunch.Config
{
    internal class SupportConfig
    {
        private static readonly string VDFMS_SC_TYPE = "com.quavilor/featureconf/sc_type";
        /// <summary>
        /// Null means the value has not been read successfully yet.
        /// </summary>
        private static SystemInfoSmartControlTypeE? scType;

        /// <summary>
        /// Types counted as having separated color keys; HasSeparatedColorKey checks membership in
        /// this list.
        /// </summary>
        private static readonly List<SystemInfoSmartControlTypeE> SeparatedColorKeySCTypes = new List<SystemInfoSmartControlTypeE>()
        {
            SystemInfoSmartControlTypeE.ForceFocus4Color1938Microphone,
            SystemInfoSmartControlTypeE.ForceFocusTizen3Color1816Back,
        };

        /// <summary>
        /// Types counted as having combined color keys; HasCombinedColorKey checks membership in
        /// this list.
        /// </summary>
        private static readonly List<SystemInfoSmartControlTypeE> CombinedColorKeySCTypes = new List<SystemInfoSmartControlTypeE>()
        {
            SystemInfoSmartControlTypeE.Acceptance3Color1938Microphone,
            SystemInfoSmartControlTypeE.Acceptance3inch2Color1938Microphone,
            SystemInfoSmartControlTypeE.Acceptance3inch2ColorExceptEUR1938Microphone,
            SystemInfoSmartControlTypeE.Acceptance3ColorExceptEUR1938Microphone
        };

        /// <summary>
        /// Examples: on a smart monitor it logs and returns false. With
        /// Acceptance3Color1938Microphone on a European model it returns true. With a type from the
        /// separated list it returns false, because only the combined list is consulted here.
        /// </summary>
        public static bool IsSeperatedColorKeyCase()
        {
            if (IsSmartMonitorSupport)
            {
                Log.E("Color Key is not supported in smart monitor model.");
                return false;
            }
            if (HasCombinedColorKey() && EnvironmentConfig.IsEuropeanModel()) return true;
            else return false;
        }

        internal static SystemInfoSmartControlTypeE SmartControlType
        {
            get
            {
                if (scType == null)
                {
                    try
                    {
                        // The integer is cast straight to the enum, so a value that is not a named
                        // member is still cached and then matches neither list.
                        scType = (SystemInfoSmartControlTypeE)system_info.GetCustomInt(VDFMS_SC_TYPE);
                    }
                    catch (global::System.Exception e)
                    {
                        Log.E("Fail to get '" + VDFMS_SC_TYPE + "'. error " + e.Message);
                        // Returns without caching, so the next access queries system_info again.
                        return SystemInfoSmartControlTypeE.DefaultType0;
                    }
                }

                // Logged on every access, cached or not.
                Log.E(VDFMS_SC_TYPE + " is " + scType.ToString());
                return (SystemInfoSmartControlTypeE)scType;
            }
        }

        public static bool HasSeparatedColorKey()
        {
            return SeparatedColorKeySCTypes.Contains(SmartControlType);
        }

        public static bool HasCombinedColorKey()
        {
            return CombinedColorKeySCTypes.Contains(SmartControlType);
        }

        private static readonly string VDFMS_DIGITAL_BUTLER_SUPPORT = "com.quavilor/featureconf/digitalbutler.support";
        private static bool? isDigitalButlerSupport;

        internal static bool IsDigitalButlerSupport
        {
            get
            {
                if (isDigitalButlerSupport == null)
                {
                    try
                    {
                        // The first successful read is cached, and later accesses skip
                        // system_info.
                        isDigitalButlerSupport = system_info.GetCustomBoolean(VDFMS_DIGITAL_BUTLER_SUPPORT);
                    }
                    catch (global::System.Exception e)
                    {
                        Log.E("Fail to get '" + VDFMS_DIGITAL_BUTLER_SUPPORT + "'. error " + e.Message);
                        // A failure reads as unsupported and is retried on the next access.
                        return false;
                    }
                }

                Log.E(VDFMS_DIGITAL_BUTLER_SUPPORT + " is " + isDigitalButlerSupport.ToString());
                // Non-null here, because a failed read already returned above.
                return (bool)isDigitalButlerSupport;
            }
        }

        private static readonly string VDFMS_FREESTYLE_SUPPORT = "com.quavilor/featureconf/luxo.lighthome_support";
        private static bool? isFreestyle;

        internal static bool IsFreestyle
        {
            get
            {
                if (isFreestyle == null)
                {
                    try
                    {
                        isFreestyle = system_info.GetCustomBoolean(VDFMS_FREESTYLE_SUPPORT);
                    }
                    catch (global::System.Exception e)
                    {
                        Log.E("Fail to get '" + VDFMS_FREESTYLE_SUPPORT + "'. error " + e.Message);
                        // A failure reads as not supported and is retried on the next access.
                        return false;
                    }
                }

                Log.E(VDFMS_FREESTYLE_SUPPORT + " is " + isFreestyle.ToString());
                return (bool)isFreestyle;
            }
        }

        private static readonly string VDFMS_SMART_MONITOR_SUPPORT = "com.quavilor/featureconf/product.smart_monitor_feature_support";
        private static bool? isSmartMonitorSupport;

        internal static bool IsSmartMonitorSupport
        {
            get
            {
                if (isSmartMonitorSupport == null)
                {
                    try
                    {
                        isSmartMonitorSupport = system_info.GetCustomBoolean(VDFMS_SMART_MONITOR_SUPPORT);
                    }
                    catch (global::System.Exception e)
                    {
                        Log.E("Fail to get '" + VDFMS_SMART_MONITOR_SUPPORT + "'. error " + e.Message);
                        // A failure reads as not a smart monitor, so IsSeperatedColorKeyCase goes
                        // on to check the color keys.
                        return false;
                    }
                }
                Log.E(VDFMS_SMART_MONITOR_SUPPORT + " is " + isSmartMonitorSupport.ToString());
                return (bool)isSmartMonitorSupport;
            }
        }
    }
}
