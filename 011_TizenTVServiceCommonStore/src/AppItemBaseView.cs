/*
 * Renders one app tile and keeps it in step with the app's shared model. SetAppID looks up the
 * model for an id in AppModelContainer, subscribes OnPropertyChanged to it, and applies its
 * install state at once. Install status and progress changes drive a lazily created progress
 * circle and per-type text or icon updates, while lock and icon-URL changes rebuild the info-tray
 * icon list. For Download and Setting tiles the constructor also listens for parental-lock changes
 * and, when age lock is supported, age-lock key changes; both rebuild the icons. DestroyView
 * detaches the model handler and the parental-lock listener, then clears the id and model before
 * calling the base view.
 */
using System;
using System.Collections.Generic;
using LitJson;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;


namespace Tizen.TV.Service.CommonStore
{
    public class AppItemBaseView : ItemBaseView
    {
        public ListItemModel ItemData { get; set; }
        public int groupIndex { get; set; }
        public int itemIndex { get; set; }


        protected Tizen.TV.FLUX.Component.ProgressCircle progressBar;
        /// <summary>
        /// Age string set through SetAppAge; only the Related tile type reads it, to decide whether
        /// its tray gets the lock icon.
        /// </summary>
        private string appAge = "";
        /// <summary>
        /// An empty string means no model is bound, and SetAppID and DestroyView test for it before
        /// unsubscribing.
        /// </summary>
        public string appID = "";
        /// <summary>
        /// Model bound to appID, fetched again from AppModelContainer on each SetAppID; it is null
        /// when the container has no model for the id, and after DestroyView.
        /// </summary>
        protected AppModel ba;
        protected AppModel AppItem => ba;

        /// <summary>
        /// Starts at -1, and in this class it is only written to the log in OnPropertyChanged.
        /// </summary>
        public int listIndex = -1;


        /// <summary>
        /// Only Download and Setting tiles register for lock events, and DestroyView removes the
        /// parental-lock listener for the same two types.
        /// </summary>
        public AppItemBaseView(ItemType type) : base(type)
        {
            AppsLogger.I("type = " + type.ToString());

            if (type == ItemType.Type_C_ImageTileBasic_02_Download ||
                type == ItemType.Type_C_ImageTileBasic_02_Setting)
            {
                // Add Event Listerner for Parental Lock
                Tizen.TV.Service.Flux.SAF.EventMediator.On("EVENT_PARENTALLOCK_STATUS_CHANGED", OnParentalLockStatusChanged);

                // The age-lock key is watched only when the lock controller reports age-lock
                // support; OnAgeLockChanged then rebuilds the icons.
                if (BrazilLockController.Instance.IsAgeLockSupport())
                {
                    VconfWrapper.NotifyKeyChanged(CommonDefines.DB_AGE_LOCK, OnAgeLockChanged, null);
                }
            }
        }

        public void SetAppAge(string age)
        {
            AppsLogger.Log("");

            this.appAge = age;
        }

        /// <summary>
        /// When the tile is rebound, the old id's handler comes off first, so the tile stops
        /// reacting to its previous app. The new model is then fetched and subscribed, and
        /// UpdateInstallStatus applies its current state right away rather than waiting for the
        /// next change event.
        /// </summary>
        public void SetAppID(string appId)
        {
            AppsLogger.Log("appId = " + appId);

            if (appID != "")
            {
                AppsLogger.Log("In SetAppID function : Remove previous bind callback.");
                // The previous model is looked up again by id, so the handler is removed from
                // whatever instance the container returns for that id.
                ba = AppModelContainer.GetAppModel(appID);
                if (ba != null)
                {
                    ba.PropertyChanged -= OnPropertyChanged;
                }
            }

            appID = appId;
            ba = AppModelContainer.GetAppModel(appID);
            if (ba != null)
            {
                AppsLogger.Log("new App's IconUrl :" + ba.AppIconUrl);
                AppsLogger.Log("Bind callback.");
                ba.PropertyChanged += OnPropertyChanged;
            }

            // Brings the tile in line with the newly bound model's current install state
            // immediately.
            UpdateInstallStatus();
        }

        public string GetAppID()
        {
            return appID;
        }

        /// <summary>
        /// The new modifier hides the base method, so this version runs only when called through
        /// this type; it ends by calling the base DestroyView.
        /// </summary>
        protected new void DestroyView()
        {
            AppsLogger.Log("DestroyView");
            if (appID != "")
            {
                AppsLogger.Log("in DestroyView function : Remove previous bind callback.");
                ba = AppModelContainer.GetAppModel(appID);
                if (ba != null)
                {
                    ba.PropertyChanged -= OnPropertyChanged;
                }
            }

            if (this.itemType == ItemType.Type_C_ImageTileBasic_02_Download ||
                this.itemType == ItemType.Type_C_ImageTileBasic_02_Setting)
            {
                Tizen.TV.Service.Flux.SAF.EventMediator.Remove("EVENT_PARENTALLOCK_STATUS_CHANGED", OnParentalLockStatusChanged);
            }

            // With appID cleared, a later SetAppID skips the unsubscribe step because nothing is
            // bound.
            appID = "";
            ba = null;
            base.DestroyView();
        }

        /// <summary>
        /// Dispatches on the property name; names other than the four handled here are ignored.
        /// </summary>
        private void OnPropertyChanged(object sender, Tizen.TV.Service.Flux.SAF.PropertyChangedEventArgs e)
        {
            if (e == null)
                return;
            AppsLogger.Log("this.itemType :" + this.itemType.ToString() + ",this.appID :" + this.appID + ",e.PropertyName = " + e.PropertyName + ",listIndex =" + this.listIndex);
            if (e.PropertyName == "InstallStatus")
            {
                UpdateInstallStatus();
            }
            else if (e.PropertyName == "InstallProgress")
            {
                // The model's progress goes straight to the circle, and a value of -1 hides it
                // instead (see SetProgressValue).
                SetProgressValue(ba.InstallProgress);
            }
            else if (e.PropertyName == "LockStatus")
            {
                // Lock and icon-URL changes matter only for Download and Setting tiles, whose info
                // tray is built by UpdateItemIcons.
                if (itemType == ItemType.Type_C_ImageTileBasic_02_Download ||
                    itemType == ItemType.Type_C_ImageTileBasic_02_Setting)
                {
                    UpdateItemIcons();
                }
            }
            else if (e.PropertyName == "AppIconUrl")
            {
                if (itemType == ItemType.Type_C_ImageTileBasic_02_Download ||
                    itemType == ItemType.Type_C_ImageTileBasic_02_Setting)
                {
                    AppsLogger.Log("this.appID :" + this.appID + ", model.AppIconUrl ==> " + ba.AppIconUrl);
                    // An empty URL keeps the current main image, but the icons are still rebuilt.
                    if (ba.AppIconUrl != "")
                    {
                        base.MainImageResourceURL = ba.AppIconUrl;
                    }
                    UpdateItemIcons();
                }
            }
        }

        /// <summary>
        /// Maps each install status to progress visibility and to installed or not-installed
        /// content. Installed hides the progress and shows installed content; Installing shows the
        /// progress with not-installed content; ReInstalling shows the progress with installed
        /// content; None hides the progress with not-installed content. Any other status changes
        /// nothing.
        /// </summary>
        protected void UpdateInstallStatus()
        {
            AppsLogger.Log("model.InstallStatus = " + ba.InstallStatus.ToString());
            if (ba.InstallStatus == AppModel.AppInstallStatus.Status_Installed)
            {
                AppsLogger.Log("model id ==> " + ba.AppId);
                HideProgress();
                UpdateItemContents(true);
            }
            else if (ba.InstallStatus == AppModel.AppInstallStatus.Status_Installing)
            {
                SetProgressValue(ba.InstallProgress);
                UpdateItemContents(false);
            }
            else if (ba.InstallStatus == AppModel.AppInstallStatus.Status_ReInstalling)
            {
                SetProgressValue(ba.InstallProgress);
                UpdateItemContents(true);
            }
            else if (ba.InstallStatus == AppModel.AppInstallStatus.Status_None)
            {
                HideProgress();
                UpdateItemContents(false);
            }
        }

        /// <summary>
        /// Builds the circle once, centred inside the AdditionalInfo2 container. Exceptions are
        /// logged and not rethrown, so SetProgressValue checks progressBar again afterwards because
        /// it can still be null.
        /// </summary>
        private void CreateProgress()
        {
            AppsLogger.Log("");

            if (progressBar == null)
            {
                AppsLogger.Log("before create progress");
                try
                {
                    progressBar = new Tizen.TV.FLUX.Component.ProgressCircle("C_ProgressCircle_01");
                    progressBar.UnitSize = new Tizen.TV.FLUX.UnitSize(OSDDefines.PROGRESS_CIRCLE_W, OSDDefines.PROGRESS_CIRCLE_W);
                    progressBar.ParentOrigin = Tizen.NUI.ParentOrigin.Center;
                    progressBar.PivotPoint = Tizen.NUI.PivotPoint.Center;
                    progressBar.PositionUsesPivotPoint = true;
                    AppsLogger.Log("creating progress");
                    progressBar.UpdateLayout();

                    (GetElement("AdditionalInfo2") as Container).Add(progressBar);
                }
                catch (Exception e)
                {
                    AppsLogger.Log("exception: " + e.ToString());
                }
                AppsLogger.Log("after create progress");
            }
        }

        /// <summary>
        /// Does nothing if the circle was never created; otherwise it also resets the value and
        /// text to 0, so the next SetProgressValue starts from a cleared circle.
        /// </summary>
        private void HideProgress()
        {
            AppsLogger.Log("");
            if (progressBar != null)
            {
                progressBar.Hide();
                progressBar.CurrentValue = 0;
                progressBar.CurrentValueText = "0";
            }
        }

        /// <summary>
        /// A value of -1 means no progress and hides the circle. Any other value creates the circle
        /// on first use, shows it and sets it as both number and text; for example, 42 gives
        /// CurrentValue 42 and the text "42".
        /// </summary>
        private void SetProgressValue(int value)
        {
            try
            {
                AppsLogger.Log(value);

                if (value == -1)
                {
                    HideProgress();
                    return;
                }

                if (progressBar == null)
                    CreateProgress();
                if (progressBar != null)
                {
                    progressBar.Show();
                    progressBar.CurrentValue = value;
                    progressBar.CurrentValueText = value.ToString();
                }

            }
            catch (Exception e)
            {
                AppsLogger.Log("Exception = " + e.Message);
            }
        }

        /// <summary>
        /// The bInstall flag selects installed or not-installed presentation by tile type. Applist
        /// tiles toggle a localized installed subtitle, and Related tiles get an optional lock icon
        /// plus the install icon, or the optional lock icon alone. Download and Setting tiles
        /// rebuild through UpdateItemIcons only when installed, and other types are left untouched.
        /// </summary>
        private void UpdateItemContents(bool bInstall)
        {
            AppsLogger.Log("bInstall = " + bInstall.ToString() + ",itemType:" + this.itemType.ToString());

            List<string> icons = new List<string>();
            icons.Clear();

            if (bInstall == true)
            {
                if (this.itemType == ItemType.Type_C_ImageTileBottom_02_Applist)
                {
                    AppsLogger.Log("update install text ");
                    base.SubText1 = StoreResources.GetText("COM_TV_SID_INSTALLED");
                }
                else if (this.itemType == ItemType.Type_C_ImageTileBasic_02_Related)
                {
                    AppsLogger.Log("updateDetailList icon : " + itemIndex.ToString());

                    // For example, an installed Related tile whose age needs the lock image shows
                    // lock then install; without it, the tile shows install only.
                    if (BrazilLockController.Instance.IsNeedShowLockImage(appAge) == true)
                        icons.Add(ResourceManager.GetCommonResourcePath("i_icon_thumbnailinfo_lock"));

                    icons.Add(ResourceManager.GetCommonResourcePath("i_icon_thumbnailinfo_install"));

                    base.InfoTrayResourceURLList = icons;
                    // The area is laid out again after the list changes, and the ?. skips this
                    // when the element is absent.
                    GetElement("AdditionalArea")?.UpdateLayout();
                }
                else if (this.itemType == ItemType.Type_C_ImageTileBasic_02_Download ||
                    this.itemType == ItemType.Type_C_ImageTileBasic_02_Setting)
                {
                    UpdateItemIcons();
                }
            }
            else
            {
                if (this.itemType == ItemType.Type_C_ImageTileBottom_02_Applist)
                {
                    base.SubText1 = "";
                }
                else if (this.itemType == ItemType.Type_C_ImageTileBasic_02_Related)
                {
                    // A not-installed Related tile without the lock image is given an empty list.
                    if (BrazilLockController.Instance.IsNeedShowLockImage(appAge) == true)
                        icons.Add(ResourceManager.GetCommonResourcePath("i_icon_thumbnailinfo_lock"));
                    base.InfoTrayResourceURLList = icons;
                    GetElement("AdditionalArea")?.UpdateLayout();
                }
            }
        }

        /// <summary>
        /// Rebuilds the info-tray list from the model in a fixed order: update, lock, mirroring,
        /// then USB. When age lock is supported, it first refreshes IsLock and LimitedAge from the
        /// installed-app info, so the lock decision below uses current values.
        /// </summary>
        private void UpdateItemIcons()
        {
            AppsLogger.Log("");
            if (ba == null)
            {
                AppsLogger.Log("model is null");
                return;
            }
            List<string> icons = new List<string>();

            //Version Update
            if (ba.is_need_update == true)
            {
                icons.Add(ResourceManager.GetCommonResourcePath("i_icon_thumbnailinfo_update"));
            }

            //#1 Age
            if (BrazilLockController.Instance.IsAgeLockSupport() == true)
            {
                AppsLogger.Log("refresh model.IsLock :" + ba.IsLock.ToString());
                try
                {
                    // Only installed apps are queried. Any exception from the lookup or from
                    // parsing is logged, and the icon build continues with whatever values the
                    // model holds.
                    if (WasWrapper.IsInstalledApp(ba.AppId) == true)
                    {
                        JsonData obj = WasWrapper.GetAppInfo(ba.AppId);

                        if (obj != null)
                        {
                            var b_is_lock = bool.Parse(obj["is_lock"].ToString());
                            ba.IsLock = b_is_lock;
                            ba.LimitedAge = obj["app_age_limit"]?.ToString();
                        }
                    }
                }
                catch (Exception e)
                {
                    AppsLogger.Log("exception : " + e.ToString());
                }
            }

            //	#2 Parental lock
            AppsLogger.Log(" IsLock :" + ba.IsLock.ToString());
            // The lock icon is added when the age limit calls for it, or when the app is locked
            // outside hotel mode while parental lock is on.
            if (BrazilLockController.Instance.IsNeedShowLockImage(ba.LimitedAge) == true)
            {
                AppsLogger.Log("case 1");
                icons.Add(ResourceManager.GetCommonResourcePath("i_icon_thumbnailinfo_lock"));
            }
            else if (DeviceInfo.Instance.IsHotelMode == false && ba.IsLock == true)
            {
                AppsLogger.Log("case 2");
                if (DeviceInfo.Instance.bParentalLock == false)
                {
	                AppsLogger.Log("bParentalLock : " + DeviceInfo.Instance.bParentalLock.ToString());
                    icons.Remove(ResourceManager.GetCommonResourcePath("i_icon_thumbnailinfo_lock"));
                }
                else
                {
                    icons.Add(ResourceManager.GetCommonResourcePath("i_icon_thumbnailinfo_lock"));
                }
            }
            else if (icons.Contains(ResourceManager.GetCommonResourcePath("i_icon_thumbnailinfo_lock")))
            {
                icons.Remove(ResourceManager.GetCommonResourcePath("i_icon_thumbnailinfo_lock"));
            }
            //#3 Mobile Mirroring
            if (ba.is_multi_screen2 == true)
            {
                icons.Add(ResourceManager.GetCommonResourcePath("i_icon_device_m_screenmirroring"));
            }

            //#4 USB install
            if (ba.IsUsbInstall == true)
            {
                icons.Add(ResourceManager.GetCommonResourcePath("i_icon_thumbnailinfo_usb"));
            }
            try
            {
                AppsLogger.Log(" icons.Count :" + icons.Count.ToString());
                // An empty list is handed on as null, and only a non-empty list triggers the
                // AdditionalArea relayout.
                if (icons.Count > 0)
                {
                    base.InfoTrayResourceURLList = icons;
                    GetElement("AdditionalArea")?.UpdateLayout();
                }
                else
                {
                    AppsLogger.Log("There is no icon.");
                    base.InfoTrayResourceURLList = null;
                }
            }
            catch (Exception e)
            {
                AppsLogger.E("UpdateItemIcons e = " + e.Message);
            }
        }

        /// <summary>
        /// Callback for the age-lock key; both pointer arguments are ignored, and the rebuild
        /// rereads the lock data for installed apps.
        /// </summary>
        private void OnAgeLockChanged(IntPtr node, IntPtr userData)
        {
            AppsLogger.Log("");
            UpdateItemIcons();
        }

        /// <summary>
        /// Rebuilds the icons so the lock icon follows the parental-lock flag that UpdateItemIcons
        /// reads from DeviceInfo.
        /// </summary>
        private void OnParentalLockStatusChanged(object para)
        {
            AppsLogger.Log("");

            UpdateItemIcons();
        }

    }
}
