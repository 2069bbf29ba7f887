/*
 * Decides whether content gets an age-lock treatment. IsAgeLockSupport turns the feature on when
 * the country code is BR or the device's IsAgeLock value is non-empty, except on LFD models.
 * IsNeedShowPopup also requires that the stored age-lock setting is present and not "OFF".
 * IsNeedShowLockImage further compares an app's rating with the age limit read from that setting.
 */
namespace Tizen.TV.Service.AppsCommon
{
    public class BrazilLockManager
    {
        private static BrazilLockManager instance = new BrazilLockManager();

        public static BrazilLockManager Instance
        {
            get { return instance; }
        }

        public BrazilLockManager()
        {
            AppsCommonLogger.Debug("");
        }

        // check if device supports age lock
        public bool IsAgeLockSupport()
        {
            // Either trigger enables the feature, but an LFD model disables it regardless.
            if (IsBrazilCountry() || !string.IsNullOrEmpty(AppsDeviceInfo.Instance.IsAgeLock))
            {
                if (!AppsCommonFunction.IsLFDModel())
                {
                    AppsCommonLogger.Debug("IsAgeLockSupport = true");
                    return true;
                }
            }
            return false;
        }

        public bool IsBrazilCountry()
        {
            bool ret = false;

            if (AppsDeviceInfo.Instance.Countrycode == "BR")
                ret = true;
            else
                ret = false;

            AppsCommonLogger.Debug("Countrycode = " + AppsDeviceInfo.Instance.Countrycode);
            return ret;
        }

        // check if need show popup
        public bool IsNeedShowPopup()
        {
            AppsCommonLogger.Debug("");
            if (IsAgeLockSupport())
            {
                string vconfAgeLimit = VconfWrapper.GetString(AppsCommonDefine.DB_AGE_LOCK);
                // Null, empty or "OFF" all mean no lock is configured.
                if (vconfAgeLimit == "" || string.IsNullOrEmpty(vconfAgeLimit) || vconfAgeLimit == "OFF")
                {
                    AppsCommonLogger.Debug("No need display lock image~");
                    return false;
                }
                return true;
            }
            return false;
        }

        // check if need show
        public bool IsNeedShowLockImage(string appAge)
        {
            AppsCommonLogger.Debug("appAge : " + appAge);

            try
            {
                if (appAge == "" || string.IsNullOrEmpty(appAge))
                {
                    return false;
                }

                int intAge = int.Parse(appAge, global::System.Globalization.CultureInfo.InvariantCulture);
                // A rating of 0 never shows the lock, whatever the setting.
                if (intAge == 0)
                {
                    return false;
                }

                if (IsAgeLockSupport())
                {
                    string vconfAgeLimit = VconfWrapper.GetString(AppsCommonDefine.DB_AGE_LOCK);
                    if (vconfAgeLimit == "" || string.IsNullOrEmpty(vconfAgeLimit) || vconfAgeLimit == "OFF")
                    {
                        AppsCommonLogger.Debug("No need display age lock image~");
                        return false;
                    }

                    // The limit is the first two characters of the setting. A setting starting
                    // "18" gives 18, so an app rated 18 shows the lock and one rated 16 does not.
                    // A non-numeric rating, or a setting shorter than two characters, throws into
                    // the catch, which returns false.
                    int intAgeLimit = int.Parse(vconfAgeLimit.Substring(0, 2), global::System.Globalization.CultureInfo.InvariantCulture);
                    AppsCommonLogger.Debug("vconfAgeLimit & appAge : " + intAgeLimit + " & " + intAge);
                    if (intAge >= intAgeLimit)
                    {
                        AppsCommonLogger.Debug("need show age lock");
                        return true;
                    }
                    return false;
                }
                return false;
            }
            catch (global::System.Exception e)
            {
                AppsCommonLogger.Debug("exception : " + e);
                return false;
            }
        }

    }
}
