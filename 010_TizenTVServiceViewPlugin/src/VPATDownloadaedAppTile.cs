/*
 * Shows one downloaded app as a tile in the apps tab, with its main image, a tray of badge icons
 * and an install progress circle. Create builds an ImageTileBasic, adds it to the FluxView and
 * then fills the image and badges from the entity's UI JSON. Update runs the same path again.
 * Badges come from app info fetched through WasWrapper. When update notification is supported,
 * selecting the tile sets FocusFlag, and a later focus starts a 2-second timer that looks for this
 * app among installing apps and writes an update payload to vconf. Install status and progress
 * overrides drive the progress circle and refresh the badges once the app is installed.
 */
namespace Tizen.TV.Service.ViewPlugin
{
using global::System;
using global::System.Collections.Generic;
using global::System.Text.Json;
using global::System.Text.Json.Nodes;

using Tizen.NUI;

using Tizen.TV.Service.AppsCommon;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using LitJson;

/// <summary>
/// Relies on inherited state such as mainImageResource, currentAppId, isDummy and rmInstance, and
/// on the progress helpers, alongside its own image tile.
/// </summary>
internal class VPATDownloadaedAppTile : VPATTileView
{
    /// <summary>
    /// Passed as the class id when Alloc constructs an instance.
    /// </summary>
    public static readonly string CLASS_ID = "VPATDownloadaedAppTile";
    /// <summary>
    /// Returned unchanged by Doxygen.
    /// </summary>
    public static readonly string DOXYGEN = "This ViewPlugin is used to display VPATDownloadaedAppTile in AppsTab.";
    /// <summary>
    /// Cached by UpdateItemIcons from app_age_limit and read later by UpdateAfterInstalled; it
    /// becomes null when that key is missing.
    /// </summary>
    private string appAge = "";

    /// <summary>
    /// Created in Create and disposed in Destroy; UpdateView uses it without a null check, so it
    /// must exist before UpdateView runs.
    /// </summary>
    protected ImageTileBasic imageTile;
    /// <summary>
    /// Kept from Create because UpdateInstallStatus has no entity parameter; Update does not
    /// replace it.
    /// </summary>
    private Entity entityPra;
    /// <summary>
    /// Holds at most one pending timer, because every creation path removes the previous one first.
    /// </summary>
    private Timer GetInstallingAppTimer = null;

    /// <summary>
    /// Set by OnSelected and cleared by HandleWasUpdate once a matching installing app is found;
    /// OnFocused starts the timer only while it is true.
    /// </summary>
    private bool FocusFlag = false;

    /// <summary>
    /// The same fixed size is applied both to the image tile and to the plugin's own FluxView in
    /// UpdateView.
    /// </summary>
    protected override UnitSize TileSize
    {
        get
        {
            return new UnitSize(
                AppsCommonDefine.DOWNLOAD_CATEGORY_TILE_W,
                AppsCommonDefine.DOWNLOAD_CATEGORY_TILE_H);
        }
    }

    public VPATDownloadaedAppTile(ViewPluginBase parent, string classId, string instanceId) : base(parent, classId, instanceId)
    {
        AppsCommonLogger.Debug();
    }

    /// <summary>
    /// The tile is added to the view before base.Create, and UpdateView and UpdateItemIcons run
    /// afterwards because both write to imageTile.
    /// </summary>
    public override void Create(FluxView myView, Entity entity)
    {
        AppsCommonLogger.Debug();
        entityPra = entity;
        imageTile = new ImageTileBasic("C_ImageTileBasic_01")
        {
            Name = "AppsTab_Downloaded_ImageTile",
            UnitSize = TileSize,
            ThemeBackgroundColorPreset = AppsCommonDefine.TEXT_COLOR_PRESET_PLANE_220,
            CheckBoxVisibility = false
        };
        imageTile.LayoutParam.WidthResizePolicy = ResizePolicyTypes.ResizeFillToBlank;
        imageTile.LayoutParam.HeightResizePolicy = ResizePolicyTypes.ResizeFillToBlank;
        // Touch and tap input are switched off for the tile.
        imageTile.InputEnabler["Touch"] = false;
        imageTile.InputEnabler["Tap"] = false;
        myView.Add(imageTile);
        base.Create(myView, entity);
        UpdateView(entity);
        UpdateItemIcons(entity);
    }

    /// <summary>
    /// Factory that always uses CLASS_ID as the class id.
    /// </summary>
    public static ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
    {
        AppsCommonLogger.Debug("Alloc : " + instanceId + " " + CLASS_ID);
        return new VPATDownloadaedAppTile(parent, CLASS_ID, instanceId);
    }

    public override void OnFocused(bool notifyEvent = true)
    {
        AppsCommonLogger.Debug("OnFocused " + ClassID + " - " + InstanceID);
        if (AppsCommonFunction.IsSupportUpdateNotification())
        {
            JsonObject uiJsonObj = JsonNode.Parse(MyEntity?.CurrentElement?.UIJson).AsObject();
            // Both conditions are needed, so the check runs only on a focus that follows a
            // selection of this tile while the app still needs an update.
            if ((bool)uiJsonObj["is_need_update"] && FocusFlag)
            {
                AppsCommonLogger.Debug("This country supports UpdateNotification and app needs update.");
                AddTimeIntervalToGetInstallingApp();
            }
        }
        base.OnFocused(notifyEvent);
    }

    public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
    {
        AppsCommonLogger.Debug($"OnUnfocused {ClassID} - {InstanceID} ");
        base.OnUnfocused(selected, notifyEvent);
    }

    public override void OnSelected()
    {
        if (AppsCommonFunction.IsSupportUpdateNotification())
        {
            FocusFlag = true;
        }
        base.OnSelected();
    }

    /// <summary>
    /// Installing is not reported immediately, so the lookup is delayed by 2000 ms unless told
    /// otherwise; removing first keeps repeated focuses from stacking timers.
    /// </summary>
    private void AddTimeIntervalToGetInstallingApp(uint milliSec = 2000)
    {
        //Installing the app would not be notified immediately.
        //Therefore upload time interval to make sure that GetInstallingApps() can get value.
        AppsCommonLogger.Debug("Add time interval to make sure that GetInstallingApp() can get value.");
        RemoveTimer();
        CreateTimer(milliSec);
    }

    private void CreateTimer(uint milliSec)
    {
        AppsCommonLogger.Debug("milliSec = " + milliSec.ToString());
        RemoveTimer();

        // The NUI Timer interval is in milliseconds, and Tick fires once the interval has elapsed.
        GetInstallingAppTimer = new Timer(milliSec);
        GetInstallingAppTimer.Tick += TimerTick;
        GetInstallingAppTimer.Start();
    }

    /// <summary>
    /// Stops the timer, detaches the handler, disposes it and clears the field, so a second call
    /// does nothing.
    /// </summary>
    private void RemoveTimer()
    {
        if (GetInstallingAppTimer != null)
        {
            GetInstallingAppTimer.Stop();
            GetInstallingAppTimer.Tick -= TimerTick;
            GetInstallingAppTimer.Dispose();
            GetInstallingAppTimer = null;
        }
    }

    /// <summary>
    /// Returning false stops the NUI timer after its first tick, so each focus triggers a single
    /// lookup.
    /// </summary>
    private bool TimerTick(object source, EventArgs e)
    {
        HandleWasUpdate();
        return false;
    }

    private void HandleWasUpdate()
    {
        // The UI JSON is parsed again at tick time rather than reusing the value read in
        // OnFocused.
        JsonObject uiJsonObj = JsonNode.Parse(MyEntity?.CurrentElement?.UIJson).AsObject();
        AppsCommonLogger.Debug("HandleWasUpdate event, is_need_update = " + uiJsonObj["is_need_update"].ToString());
        if ((bool)uiJsonObj["is_need_update"])
        {
            AppsCommonLogger.Debug("GetInstallingApps START.");
            JsonData installingList = WasWrapper.GetInstallingApps();
            AppsCommonLogger.Debug("installingList = " + installingList?.ToString());
            // A null or empty list ends the lookup without writing anything.
            if (installingList != null && installingList.Count > 0)
            {
                foreach (JsonData installAppInfo in installingList)
                {
                    if (installAppInfo["app_id"] != null)
                    {
                        string installAppId = installAppInfo["app_id"].ToString();
                        AppsCommonLogger.Debug(installAppId + " is installing.");

                        // Hidden installs are skipped even when their id matches this tile.
                        if (installAppInfo["is_hidden_install"] != null && (bool)installAppInfo["is_hidden_install"])
                        {
                            AppsCommonLogger.Debug("it is hidden app, no need display on screen");
                            continue;
                        }
                        // A match means the app shown on this tile, named by extra_app_id, is
                        // currently installing.
                        if (installAppId == uiJsonObj["extra_app_id"].ToString())
                        {
                            // The payload is an object whose UpdateApp array holds one entry with
                            // an empty appIcon and the matched app id; its string form is stored
                            // under the app store icon vconf key.
                            JsonData updateAppInfo = new JsonData
                            {
                                {"appIcon", "" },
                                {"appId", installAppId }
                            };
                            JsonData sendData = new JsonData();
                            sendData["UpdateApp"] = new JsonData();
                            sendData["UpdateApp"].SetJsonType(JsonType.Array);
                            sendData["UpdateApp"].Add(updateAppInfo);
                            VconfWrapper.SetString(AppsCommonDefine.VCONF_APPSTORE_APP_ICON, sendData.ToString());
                            // Clearing the flag means later focuses do not restart the timer until
                            // the tile is selected again.
                            FocusFlag = false;
                        }
                    }
                }
            }
        }
        AppsCommonLogger.Debug("GetInstallingApps END.");
    }

    public override void Update(Entity entity)
    {

        AppsCommonLogger.Debug("Update");
        base.Update(entity);
        UpdateView(entity);
        UpdateItemIcons(entity);
        // The final layout pass runs after the badges have been rebuilt.
        imageTile.UpdateLayout();
    }

    private void UpdateView(Entity entity)
    {
        AppsCommonLogger.Debug("UpdateView");
        JsonObject uiJsonObj = JsonNode.Parse(entity?.CurrentElement?.UIJson).AsObject();
        string focusedIcon = "";
        string unfocusedIcon = "";

        // rmInstance resolves the focused and unfocused icon paths to local paths; only the
        // focused one becomes the main image.
        rmInstance.GetLocalPath(entity, uiJsonObj["focused_icon"]?.ToFullString(), uiJsonObj["unfocused_icon"]?.ToFullString(), out focusedIcon, out unfocusedIcon);
        AppsCommonLogger.Debug("focusedIcon = " + focusedIcon);

        // The field is written only when the path has changed.
        if (mainImageResource != focusedIcon)
        {
            mainImageResource = focusedIcon;
        }

        // Pushes either mainImageResource or an empty URL to the tile, depending on isDummy.
        UpdateImageBasedOnDummy();

        // If the device query throws, the error is logged and the tile keeps its previous corner
        // setting.
        try
        {
            if (AppsDeviceInfo.Instance.IsRoundCornerSupport())
            {
                imageTile.RoundCornerEnabled = true;
            }
            else
            {
                imageTile.RoundCornerEnabled = false;
            }
        }
        catch (Exception ex)
        {
            AppsCommonLogger.Error("Exception = " + ex.Message);
        }

        imageTile.UpdateLayout();
        MyFluxView.UnitSize = TileSize;
    }

    /// <summary>
    /// The progress circle is hidden before the base call. After that, when the app is installed
    /// and age lock is unsupported, fresh app info is fetched and the badges are rebuilt against
    /// entityPra.
    /// </summary>
    protected override void UpdateInstallStatus(bool bInstalled)
    {
        AppsCommonLogger.Debug("currentAppId = " + currentAppId + ", bInstalled = " + bInstalled.ToString());

        if (bInstalled)
        {
            HideProgress();
        }

        base.UpdateInstallStatus(bInstalled);

        if (bInstalled && BrazilLockManager.Instance.IsAgeLockSupport() == false)
        {
            try
            {
                JsonData jsonData = WasWrapper.GetAppInfo(currentAppId);
                if (jsonData != null)
                {
                    UpdateAfterInstalled(entityPra, jsonData);
                }
            }
            catch (Exception ex)
            {
                // This catch also receives FormatException from the Boolean.Parse calls in
                // UpdateAfterInstalled, and the badges are then left unchanged.
                AppsCommonLogger.Debug($"exception : {ex}");
            }
        }
    }

    /// <summary>
    /// The update and lock flags must be text that Boolean.Parse accepts, such as "True" or
    /// "false"; a value like "0" throws. The multi-screen and USB flags are read from the UI JSON
    /// here, not from app info.
    /// </summary>
    private void UpdateAfterInstalled(Entity entity, JsonData appInfo)
    {
        AppsCommonLogger.Debug();

        if (entity == null)
        {
            return;
        }

        JsonObject uiJsonObj = JsonNode.Parse(entity?.CurrentElement?.UIJson).AsObject();
        List<string> icons = new List<string>();

        if (appInfo["is_need_update"] != null && Boolean.Parse(appInfo["is_need_update"].ToString()))
        {
            icons.Add(AppsResourceManager.GetCommonResourcePath("i_icon_thumbnailinfo_update"));
        }

        AppsCommonLogger.Debug("appid : " + currentAppId);
        // limitAge is only logged; the lock decision below uses the appAge cached by
        // UpdateItemIcons.
        string limitAge = appInfo["app_age_limit"]?.ToString();
        AppsCommonLogger.Debug("installed case limitAge: " + limitAge);

        // The age lock takes precedence, so is_lock is consulted only when no age lock image is
        // needed.
        if (appAge != null && BrazilLockManager.Instance.IsNeedShowLockImage(appAge))
        {
            AppsCommonLogger.Debug("installed case display age lock icon");
            icons.Add(AppsResourceManager.GetCommonResourcePath("i_icon_thumbnailinfo_lock"));
        }
        else if (appInfo["is_lock"] != null)
        {
            bool bLocked = Boolean.Parse(appInfo["is_lock"].ToString());
            AppsCommonLogger.Debug("installed case bLock : " + bLocked.ToString());
            if (bLocked)
            {
                icons.Add(AppsResourceManager.GetCommonResourcePath("i_icon_thumbnailinfo_lock"));
            }
        }
        else
        {
            AppsCommonLogger.Debug("no lock icon");
            if (icons.Contains(AppsResourceManager.GetCommonResourcePath("i_icon_thumbnailinfo_lock")))
            {
                icons.Remove(AppsResourceManager.GetCommonResourcePath("i_icon_thumbnailinfo_lock"));
            }
        }

        // ToFullString on a JSON boolean yields "true" or "false", which Boolean.Parse accepts in
        // any letter case.
        if (uiJsonObj["is_multi_screen2"] != null && Boolean.Parse(uiJsonObj["is_multi_screen2"].ToFullString()))
        {
            icons.Add(AppsResourceManager.GetCommonResourcePath("i_icon_device_m_screenmirroring"));
        }

        if (uiJsonObj["is_usb_installed"] != null && Boolean.Parse(uiJsonObj["is_usb_installed"].ToFullString()))
        {
            icons.Add(AppsResourceManager.GetCommonResourcePath("i_icon_thumbnailinfo_usb"));
        }

        try
        {
            AppsCommonLogger.Debug(" icons.Count :" + icons.Count.ToString());

            if (imageTile != null)
            {
                // An empty list is replaced by null so the tray is cleared.
                if (icons.Count > 0)
                {
                    imageTile.InfoTrayResourceURLList = icons;
                }
                else
                {
                    AppsCommonLogger.Debug("There is no icon.");
                    imageTile.InfoTrayResourceURLList = null;
                }
                imageTile.UpdateLayout();
            }

        }
        catch (Exception e)
        {
            AppsCommonLogger.Debug("UpdateAfterInstalled e : " + e.Message);
        }


    }
    protected override void UpdateProgressCircle(AppInstallEventData installEvent)
    {
        AppsCommonLogger.Debug("UpdateProgressCircle " + ClassID + " - " + InstanceID);
        // Install events for other apps are ignored.
        if (currentAppId != installEvent.appId)
        {
            AppsCommonLogger.Debug("Not a same app, just return.");
            return;
        }

        int progress = installEvent.progress;
        // Only progress values from 0 to 100 create or update the circle; out-of-range values
        // leave it as it is.
        if (progress >= 0 && progress <= 100)
        {
            CreateProgress(imageTile);
            SetProgressValue(progress);
        }
    }

    /// <summary>
    /// Badges are added in a fixed order: update, lock, screen mirroring, USB. Both a missing
    /// extra_app_id and a null app info return early, but only the null app info case clears the
    /// tray.
    /// </summary>
    protected void UpdateItemIcons(Entity entity)
    {
        AppsCommonLogger.Debug();
        JsonObject uiJsonObj = JsonNode.Parse(entity?.CurrentElement?.UIJson).AsObject();

        if (uiJsonObj == null)
        {
            AppsCommonLogger.Debug("uiJson is null");
            return;
        }

        string appId = uiJsonObj["extra_app_id"]?.ToString();

        if (appId == null)
        {
            AppsCommonLogger.Debug("appId is null");
            return;
        }

        AppsCommonLogger.Debug("appId :" + appId);
        JsonData wasAppInfo = WasWrapper.GetAppInfo(appId);

        if (wasAppInfo == null)
        {
            AppsCommonLogger.Debug("wasAppInfo is null");
            if (imageTile != null)
            {
                imageTile.InfoTrayResourceURLList = null;
                imageTile.UpdateLayout();
            }
            return;
        }

        List<string> icons = new List<string>();

        // A flag counts as true unless its text is exactly "0" or "False"; for example "1", "True"
        // and "true" all add the badge.
        if ((wasAppInfo["is_need_update"].ToString() == "0" || wasAppInfo["is_need_update"].ToString() == "False") ? false : true)
        {
            icons.Add(AppsResourceManager.GetCommonResourcePath("i_icon_thumbnailinfo_update"));
        }

        AppsCommonLogger.Debug("appid : " + currentAppId);
        // Cached so that UpdateAfterInstalled can repeat the age lock check later.
        appAge = wasAppInfo["app_age_limit"]?.ToString();
        AppsCommonLogger.Debug("[UpdateItemIcons] appAge : " + appAge);

        bool bLocked = (wasAppInfo["is_lock"].ToString() == "0" || wasAppInfo["is_lock"].ToString() == "False") ? false : true;
        AppsCommonLogger.Debug("bLocked : " + bLocked.ToString());

        // The age lock is checked first. Otherwise a locked app shows the lock badge only outside
        // hotel mode and only while the parental lock check returns true.
        if (appAge != null && BrazilLockManager.Instance.IsNeedShowLockImage(appAge))
        {
            AppsCommonLogger.Debug("display age lock icon");
            icons.Add(AppsResourceManager.GetCommonResourcePath("i_icon_thumbnailinfo_lock"));
        }
        else if (!AppsDeviceInfo.Instance.IsHotelMode && bLocked)
        {
            if (!AppsDeviceInfo.CheckParentalLock())
            {
                AppsCommonLogger.Debug("CheckParentalLock : " + AppsDeviceInfo.CheckParentalLock().ToString());
                icons.Remove(AppsResourceManager.GetCommonResourcePath("i_icon_thumbnailinfo_lock"));
            }
            else
            {
                icons.Add(AppsResourceManager.GetCommonResourcePath("i_icon_thumbnailinfo_lock"));
            }
        }
        else if (icons.Contains(AppsResourceManager.GetCommonResourcePath("i_icon_thumbnailinfo_lock")))
        {
            icons.Remove(AppsResourceManager.GetCommonResourcePath("i_icon_thumbnailinfo_lock"));
        }

        if ((wasAppInfo["is_multi_screen2"].ToString() == "0" || wasAppInfo["is_multi_screen2"].ToString() == "False") ? false : true)
        {
            icons.Add(AppsResourceManager.GetCommonResourcePath("i_icon_device_m_screenmirroring"));
        }

        // The USB badge appears when the install path contains "/opt/media". A missing path gives
        // null, and the lifted comparison null > -1 is false.
        if (wasAppInfo["app_installed_path"]?.ToString()?.IndexOf("/opt/media") > -1)
        {
            icons.Add(AppsResourceManager.GetCommonResourcePath("i_icon_thumbnailinfo_usb"));
        }

        try
        {
            AppsCommonLogger.Debug(" icons.Count :" + icons.Count.ToString());
            if (imageTile != null)
            {
                if (icons.Count > 0)
                {
                    imageTile.InfoTrayResourceURLList = icons;
                }
                else
                {
                    AppsCommonLogger.Debug("There is no icon.");
                    imageTile.InfoTrayResourceURLList = null;
                }
                imageTile.UpdateLayout();
            }
        }
        catch (Exception e)
        {
            AppsCommonLogger.Debug("UpdateItemIcons e = " + e.Message);
        }
    }

    public override void Destroy()
    {

        // Disposes the tile and clears the field through the ref parameter before the base
        // teardown.
        EraseUtil.DisposeAndEraseComponent(ref imageTile);
        base.Destroy();
    }

    public override string Doxygen()
    {
        return DOXYGEN;
    }
    /// <summary>
    /// A dummy tile gets an empty main image URL; otherwise the tile shows the path stored in
    /// mainImageResource by UpdateView.
    /// </summary>
    public override void UpdateImageBasedOnDummy()
    {
        base.UpdateImageBasedOnDummy();
        if (imageTile != null)
        {
            if (isDummy)
            {
                AppsCommonLogger.Debug("set imageTile resource null");
                imageTile.MainImageResourceURL = "";
            }
            else
            {
                AppsCommonLogger.Debug("set imageTile resource URL");
                imageTile.MainImageResourceURL = mainImageResource;
            }
        }

    }

}
}
