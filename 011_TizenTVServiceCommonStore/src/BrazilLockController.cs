/*
 * Decides whether the store must hide content behind an age lock and a PIN lock view, and opens
 * that view. Age-lock support needs either country code "BR" or a non-empty age-lock device value,
 * and it is always off on LFD models. IsNeedShowLockImage compares an app's age rating with the
 * two leading digits of a vconf age setting. bNeedShowBrazilLockView combines that support with a
 * lock flag that SetLockOptionStatus writes to both local storage and vconf but
 * GetLockOptionStatus reads from local storage alone. NavigateBrazilLockView routes to the lock
 * view, carrying the target view and app ID to open once the PIN is accepted.
 */
using System;
using System.Globalization;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonStore
{
    public class BrazilLockController
    {
        private BrazilLockController()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
        }

        /// <summary>
        /// Built once during type initialization; the private constructor keeps Instance the only
        /// object.
        /// </summary>
        private static BrazilLockController instance = new BrazilLockController();

        public static BrazilLockController Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// Both conditions must hold: Brazil or a non-empty age-lock value, and not an LFD model.
        /// For example, country "BR" on an LFD model gives false.
        /// </summary>
        public bool IsAgeLockSupport()
        {
            if (IsBrazilCountry() || !string.IsNullOrEmpty(DeviceInfo.Instance.IsAgeLock))
            {
                if (!CommonStatusFunction.IsLFDModel())
                {
                    AppsLogger.Log("IsAgeLockSupport = true", AppsLogger.LogLevel.LOG_ERROR);
                    return true;                    
                }
            }

            return false;
        }

        /// <summary>
        /// Returns false for an empty, "0" or unparsable rating, when age lock is unsupported, when
        /// the setting is empty or "OFF", and on any exception, because the catch turns parse or
        /// substring failures into false.
        /// </summary>
        public bool IsNeedShowLockImage(string appAge)
        {
            AppsLogger.Log("appAge : " + appAge, AppsLogger.LogLevel.LOG_ERROR);
            try
            {
                if (appAge == "" || string.IsNullOrEmpty(appAge))
                {
                    return false;
                }

                int appAgelimit = int.Parse(appAge, CultureInfo.InvariantCulture);
                if (appAgelimit == 0)
                {
                    return false;
                }

                if (this.IsAgeLockSupport())
                {
                    string vconfString = VconfWrapper.GetString(CommonDefines.DB_AGE_LOCK);
                    if (vconfString == "" || string.IsNullOrEmpty(vconfString) || vconfString == "OFF")
                    {
                        AppsLogger.Log("No need display age lock image~", AppsLogger.LogLevel.LOG_ERROR);
                        return false;
                    }
                        
                    // Only the first two characters are parsed. A setting starting "16" gives a
                    // limit of 16, so app age "18" returns true (18 >= 16) and "12" returns false.
                    // A one-character setting makes Substring throw, which ends in the catch.
                    int vconfAgeLimit = int.Parse(vconfString.Substring(0, 2), CultureInfo.InvariantCulture);
                    AppsLogger.Log("vconfAgeLimit & appAge : " + vconfAgeLimit.ToString() + " & " + appAgelimit.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                    if (appAgelimit >= vconfAgeLimit)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                AppsLogger.Log("exception : " + e.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                return false;
            }
        }

        /// <summary>
        /// Short-circuit evaluation means the stored lock flag is read and logged only when age
        /// lock is supported.
        /// </summary>
        public bool bNeedShowBrazilLockView()
        {
            if(this.IsAgeLockSupport() &&  this.GetLockOptionStatus())
            {
                AppsLogger.Log("bNeedShowBrazilLockView = true", AppsLogger.LogLevel.LOG_ERROR);
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Exact, case-sensitive match with "BR"; any other value, including null, counts as not
        /// Brazil.
        /// </summary>
        public bool IsBrazilCountry()
        {
            bool bBrazil = false;
            if(DeviceInfo.Instance.Countrycode == "BR")
            {
                bBrazil = true;
            }
            else
            {
                bBrazil = false;
            }
            
            AppsLogger.Log("Countrycode = " + DeviceInfo.Instance.Countrycode, AppsLogger.LogLevel.LOG_ERROR);
            return bBrazil;
        }

        /// <summary>
        /// Stores "1" or "0" in two places. Only the local-storage copy is read back by
        /// GetLockOptionStatus.
        /// </summary>
        public void SetLockOptionStatus(bool lockStatus)
        {
            AppsLogger.Log("lockStatus = " + lockStatus.ToString(), AppsLogger.LogLevel.LOG_ERROR);

            string status;
            if (lockStatus)
            {
                status = "1";
            }
            else
            {
                status = "0";
            }

            StoreLocalStorage.Instance.SetItem("BrazilLockOptionStatus", status);
            VconfWrapper.SetString(CommonDefines.DB_APPSTORE_BR_LOCK, status);
        }

        /// <summary>
        /// Null, empty or any value other than "1" reads as unlocked.
        /// </summary>
        public bool GetLockOptionStatus()
        {
            bool bIsLock = false;
            
            string LockOptionStatus = (string)StoreLocalStorage.Instance.GetItem("BrazilLockOptionStatus");
            if(string.IsNullOrEmpty(LockOptionStatus))
            {                
                bIsLock = false;
            }
            else
            {
                if(LockOptionStatus == "1") 
                {
                    bIsLock = true;
                }
                else if(LockOptionStatus == "0")
                {
                    bIsLock = false;
                }
            }
            AppsLogger.Log("LockOptionStatus = " + bIsLock.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            return bIsLock;
        }

        /// <summary>
        /// In develop mode on non-LFD models the title gets a "(DEVELOP MODE)" suffix; in Sero mode
        /// that suffix is wrapped in font-size markup.
        /// </summary>
        public string GetMainHeaderTitle()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            string title = "";
            if(CommonStatusFunction.IsDevelopMode() && (!CommonStatusFunction.IsLFDModel()))
            {
                if(DeviceInfo.Instance.IsSeroMode)
                {
                    title = StoreResources.GetText("COM_SID_HOME_CEFEB_APPS") + "<font size = '32'>(DEVELOP MODE)</font>";
                }
                else
                { 
                    title = StoreResources.GetText("COM_SID_HOME_CEFEB_APPS") + "(DEVELOP MODE)";
                }
            }
            else
            {
                title = StoreResources.GetText("COM_SID_HOME_CEFEB_APPS");
            }
            AppsLogger.Log("MainHeaderTitle = " + title, AppsLogger.LogLevel.LOG_ERROR);

            return title;
        }

        /// <summary>
        /// Returns early when the lock view is already current, so it is never stacked twice.
        /// nextViewName travels in Title and is mapped by BrazilLockView.ShowView ("main",
        /// "setting", "detail", anything else meaning main).
        /// </summary>
        public void NavigateBrazilLockView(string nextViewName, string detailAppid = "")
        {
            if(CommonFunctions.GetCurrentViewName() == "BrazilLockView")
            {
                AppsLogger.Log("LockView already shown.", AppsLogger.LogLevel.LOG_ERROR);
                return;
            }
            AppsLogger.Log("NavigateBrazilLockView", AppsLogger.LogLevel.LOG_ERROR);

            var viewInfo = new Tizen.TV.Service.Flux.SAF.ViewInfo();
            viewInfo.navigateViewInfo.ParentView = CommonFunctions.GetRootParent();
            viewInfo.navigateViewInfo.ViewID = "BrazilLockView";

            AppsViewInfo appsViewInfo = new AppsViewInfo();
            appsViewInfo.Title = nextViewName;
            appsViewInfo.AppID = detailAppid;

            viewInfo.currentViewInfo.Parameter = appsViewInfo;
            Router.GetInstance().Navigate("BrazilLockView", viewInfo);
        }
        
        public bool BR_DeepLink_Detail = false;
    }
}
