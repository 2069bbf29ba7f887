/*
 * Reads product feature settings from the system info custom keys and derives product traits from
 * them. Most checks return a single boolean or integer exactly as read, with a log. CheckIfSignage
 * combines two settings, and GetProductType tests the settings in a fixed priority so that the
 * first match decides the product type.
 */
using Tizen.TV.System;
using Config = Tizen.TV.System.Config;

namespace CSServiceProvider
{


    public static class FmsUtil
    {
        /// <summary>
        /// Returns the raw integer; EwbsUtil treats only 1 as supported and calls this again on
        /// each check while the value is not 1.
        /// </summary>
        public static int GetEwbsFMSValue()
        {
            Log.Err("");
            return Config.system_info.GetCustomInt("com.quavilor/featureconf/ewbs_support");
        }
        /// <summary>
        /// Both getters return the configured value directly; nothing here caches or validates it.
        /// </summary>
        public static int GetResolutionHeight()
        {
            return Config.system_info.GetCustomInt("com.quavilor/featureconf/product.osd_resolution_height");
        }
        public static string GetDeviceSID()
        {
            return Config.system_info.GetCustomString("com.quavilor/featureconf/product.device_sid");
        }



        public static bool CheckIfSupportTuner()
        {
            bool bSupport = Config.system_info.GetCustomBoolean("com.quavilor/featureconf/product.connectivity.rf_tuner_support");
            Log.Err("rf_tuner_support:" + bSupport);
            return bSupport;
        }

        public static bool CheckIfSupportMBR()
        {
            bool bSupport = Config.system_info.GetCustomBoolean("com.quavilor/featureconf/mbr_support");
            Log.Err("bSupport:" + bSupport);
            return bSupport;
        }

        /// <summary>
        /// Each boolean check makes a fresh system info read, and GetProductType may call up to
        /// five of these checks in sequence.
        /// </summary>
        public static bool CheckIfProjector()
        {
            bool bIsProjector = Config.system_info.GetCustomBoolean("com.quavilor/featureconf/projector_feature_support");
            Log.Err("rf_tuner_support:" + bIsProjector);
            return bIsProjector;
        }

        public static bool CheckIfSmartMonitor()
        {
            bool bIsSmartMonitor = Config.system_info.GetCustomBoolean("com.quavilor/featureconf/product.smart_monitor_feature_support");
            Log.Err("rf_tuner_support:" + bIsSmartMonitor);
            return bIsSmartMonitor;
        }

        public static bool CheckIfFlip()
        {
            bool bIsFlip = Config.system_info.GetCustomBoolean("com.quavilor/featureconf/pensee_support");
            Log.Err("rf_tuner_support:" + bIsFlip);
            return bIsFlip;
        }

        public static bool CheckIfKiosk()
        {
            bool bIsQuavilorKiosk = Config.system_info.GetCustomBoolean("com.quavilor/featureconf/product.kiosk_feature_support");
            Log.Err("rf_tuner_support:" + bIsQuavilorKiosk);
            return bIsQuavilorKiosk;
        }

        /// <summary>
        /// Signage requires product type 4 with the flag read by CheckIfFlip turned off, so a
        /// device reporting that flag is never signage here.
        /// </summary>
        public static bool CheckIfSignage()
        {
            int nProductType = Config.system_info.GetCustomInt("com.quavilor/featureconf/product.product_type");
            bool bIsPensee = Config.system_info.GetCustomBoolean("com.quavilor/featureconf/pensee_support");
            Log.Err("nProductType: " + nProductType + ", bIsPensee: " + bIsPensee);
            if ((nProductType == 4) && (bIsPensee == false))
            {
                return true;
            }
            return false;
        }

        public static bool IsSupportAutoDetection()
        {
            bool bSupport = Config.system_info.GetCustomBoolean("com.quavilor/featureconf/autodetection.mvpd_support");
            Log.Err("rf_tuner_support:" + bSupport);
            return bSupport;
        }

        /// <summary>
        /// Order matters: wall version 1 and 2 win over every boolean check, then projector, smart
        /// monitor, flip, kiosk and signage are tried in turn, with TV as the fallback. For
        /// example, wall version 0 with both projector and kiosk set yields ProductTypeProjector.
        /// </summary>
        public static ProductType GetProductType()
        {
            int nWallVersion = Config.system_info.GetCustomInt("com.quavilor/featureconf/the_wall_version");
            Log.Err("nWallVersion:" + nWallVersion);
            if (nWallVersion == 1)
            {
                return ProductType.ProductTypeTheWall;
            }
            else if (nWallVersion == 2)
            {
                return ProductType.ProductTypeOscarp;
            }
            else if (CheckIfProjector() == true)
            {
                return ProductType.ProductTypeProjector;
            }
            else if (CheckIfSmartMonitor() == true)
            {
                return ProductType.ProductTypeSmartMonitor;
            }
            else if (CheckIfFlip() == true)
            {
                return ProductType.ProductTypeFlip;
            }
            else if (CheckIfKiosk() == true)
            {
                return ProductType.ProductTypeQuavilorKiosk;
            }
            else if (CheckIfSignage() == true)
            {
                return ProductType.ProductTypeSignage;
            }
            else
            {
                return ProductType.ProductTypeTV;
            }
        }
    }
}
