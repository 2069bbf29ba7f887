/*
 * Shows one app content item as a bottom-text image tile with a main image, a small app icon, a
 * title and a status line. Create builds the ImageTileBottom, adds it to the view, runs the base
 * Create, renders from the entity's UI JSON and then sets the install status from "is_installed".
 * Update renders again but takes the install status from whether "extra_app_id" is an installed
 * app. UpdateView stores resolved image paths in inherited fields, and UpdateImageBasedOnDummy
 * copies them to the tile unless the tile is a dummy. Install status is always applied after
 * UpdateView, so it decides the final SubText1.
 */
using System;
using System.Runtime.Versioning;
using System.Text.Json;
using System.Text.Json.Nodes;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX;
using Tizen.TV.Service.AppsCommon;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.TV.Service.ViewPlugin
{
    internal class VPATAppContentTile : VPATTileView
    {
        /// <summary>
        /// Used as the registration key in Factory and passed as the class ID by Alloc.
        /// </summary>
        public static readonly string CLASS_ID = "VPATAppContentTile";
        public static readonly string DOXYGEN = "This ViewPlugin is used to display VPATAppContentTile in AppsTab.";

        /// <summary>
        /// Created in Create; UpdateView, UpdateInstallStatus and UpdateImageBasedOnDummy use it
        /// without a null check, so they rely on Create having run first.
        /// </summary>
        protected ImageTileBottom imageTile;
        private Entity entityPra;
        /// <summary>
        /// Built fresh from two constants on each read and applied both to imageTile in Create and
        /// to MyFluxView in UpdateView.
        /// </summary>
        protected override UnitSize TileSize { get => new UnitSize(AppsCommonDefine.APPS_CONTENT_CATEGORY_TILE_W, AppsCommonDefine.APPS_CONTENT_CATEGORY_TILE_H); }
        /// <summary>
        /// Holds the "limitedAge" value from the latest UpdateView, or null when that key is
        /// absent.
        /// </summary>
        private String appAge = "";

        public VPATAppContentTile(ViewPluginBase parent, string classId, string instanceId) : base(parent, classId, instanceId)
        {
            AppsCommonLogger.Debug("");
        }

        public override void Create(FluxView myView, Entity entity)
        {
            AppsCommonLogger.Debug("");
            entityPra = entity;
            imageTile = new ImageTileBottom("C_ImageTileBottom_02")
            {
                Name = "AppsTab_AppContent_ImageTile",
                UnitSize = TileSize,
                ThemeBackgroundColorPreset = AppsCommonDefine.TEXT_COLOR_PRESET_PLANE_220,
                CheckBoxVisibility = false,
            };
            // Filling the parent lets the tile follow the MyFluxView size that UpdateView sets.
            imageTile.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            imageTile.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            imageTile.InputEnabler["Touch"] = false;
            imageTile.InputEnabler["Tap"] = false;

            // Each element lookup uses "as", so a missing element or one of another type gives
            // null and the padding step is skipped. Both sides get the left padding constant,
            // which makes the padding symmetric.
            TextTileDoubleLine mainInfo = imageTile.GetElement("MainInfo") as TextTileDoubleLine;
            if(null != mainInfo)
            {
                Layout infoArea = mainInfo.GetElement("InfoArea") as Layout;
                if(null != infoArea)
                {
                    infoArea.LayoutParam.Padding.Left = AppsCommonDefine.APPS_APP_LIST_MAININFO_LEFT_PADING;
                    infoArea.LayoutParam.Padding.Right = AppsCommonDefine.APPS_APP_LIST_MAININFO_LEFT_PADING;
                }
            }

            myView.Add(imageTile);

            // The tile is added to the view before the base Create runs, and UpdateView runs after
            // it because it reads inherited members such as rmInstance and MyFluxView.
            base.Create(myView, entity);
            AppsCommonLogger.Debug("before UpdateView");
            UpdateView(entity);

            // The null-conditional chain yields null when the entity or UIJson is missing, and
            // parsing null throws. The later cast of "is_installed" to bool throws if that value
            // is not a JSON boolean.
            JsonObject element = JsonNode.Parse(entity?.CurrentElement?.UIJson).AsObject();
            //Set Install status
            if (element["is_installed"] != null && (bool)element["is_installed"])
            {
                AppsCommonLogger.Debug("Create ViewPlugin : it's installed app.");
                UpdateInstallStatus(true);
            }
            else
            {
                AppsCommonLogger.Debug("Create ViewPlugin : not installed app.");
                UpdateInstallStatus(false);
            }
        }


        /// <summary>
        /// Matches the allocation delegate that Factory passes to AddViewPlugin.
        /// </summary>
        public static ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            AppsCommonLogger.Debug("Alloc : " + instanceId + " " + CLASS_ID);
            return new VPATAppContentTile(parent, CLASS_ID, instanceId);
        }

        [SupportedOSPlatform("tizen")]
        public override void OnFocused(bool notifyEvent = true)
        {
            AppsCommonLogger.Debug("OnFocused " + ClassID + " - " + InstanceID);
            base.OnFocused(notifyEvent);
        }

        [SupportedOSPlatform("tizen")]
        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            AppsCommonLogger.Debug($"OnUnfocused {ClassID} - {InstanceID} ");
            base.OnUnfocused(selected, notifyEvent);
        }

        /// <summary>
        /// Unlike Create, this decides install status from "extra_app_id" and not from
        /// "is_installed".
        /// </summary>
        [SupportedOSPlatform("tizen")]
        public override void Update(Entity entity)
        {
            AppsCommonLogger.Debug("Update");
            base.Update(entity);

            UpdateView(entity);
            JsonObject element = JsonNode.Parse(entity?.CurrentElement?.UIJson).AsObject();
            if (element["extra_app_id"] != null)
            {
                string extraAppId = element["extra_app_id"]?.ToFullString();
                // An installed app returns early. A missing key or an app that is not installed
                // falls through to the false status below.
                if (WasWrapper.IsInstalledApp(extraAppId))
                {
                    UpdateInstallStatus(true);
                    return;
                }
            }
            UpdateInstallStatus(false);
        }

        [SupportedOSPlatform("tizen")]
        void UpdateView(Entity entity)
        {
            AppsCommonLogger.Debug("UpdateView");

            JsonObject element = JsonNode.Parse(entity?.CurrentElement?.UIJson).AsObject();

            // The focused icon becomes the main image candidate.
            rmInstance.GetLocalPath(entity, element["focused_icon"]?.ToFullString(), element["unfocused_icon"]?.ToFullString(), out string focusedIcon, out string iconImage);
            AppsCommonLogger.Debug("out focusedIcon = " + focusedIcon);

            appAge = element["limitedAge"]?.ToFullString();
            AppsCommonLogger.Debug("[UpdateView] appAge : " + appAge);
            //Special case for Brazil
            if (appAge != null && BrazilLockManager.Instance.IsNeedShowLockImage(appAge))
            {
                // When BrazilLockManager asks for a lock image for this age, the age-lock image
                // replaces the icon. Otherwise the focused icon is assigned only when it differs
                // from the stored value.
                mainImageResource = AppsResourceManager.GetImagePath() + "apps_img_agelock.png";
            }
            else if (mainImageResource != focusedIcon)
            {
                mainImageResource = focusedIcon;
            }

            // Each text is compared first, so an unchanged title or subtitle is not assigned
            // again.
            if (imageTile.MainText != element["title"]?.ToFullString())
                imageTile.MainText = element["title"]?.ToFullString();
            if (imageTile.SubText1 != element["subtitle"]?.ToFullString())
                imageTile.SubText1 = element["subtitle"]?.ToFullString();

            // A default Extension is kept when the key is absent; the "?." below covers a null
            // result from deserialization.
            Extension extension = new Extension();
            if (element["extension"] != null)
                extension = JsonSerializer.Deserialize<Extension>(element["extension"]);

            rmInstance.GetLocalPath(entity, extension?.appicon, out string appIcon);
            AppsCommonLogger.Debug("out appIcon = " + appIcon);
            // A null app icon keeps the previously stored icon instead of clearing it.
            if (null != appIcon && subAppIconResource != appIcon)
            {
                subAppIconResource = appIcon;
            }

            MyFluxView.UnitSize = TileSize;

            // Copies the stored image paths to the tile, or blanks them when the tile is a dummy.
            UpdateImageBasedOnDummy();

            // Devices without round-corner support get rounded corners turned off, and any
            // exception from that is logged. Other devices are styled by SetRoundCorner.
            if (!AppsDeviceInfo.Instance.IsRoundCornerSupport())
                try
                {
                    imageTile.RoundCornerEnabled = false;
                }
                catch (Exception e)
                {
                    AppsCommonLogger.Error("Exception = " + e.Message);
                }
            else
                SetRoundCorner();

            // Layout is refreshed once, after all property changes.
            imageTile.UpdateLayout();
        }

        /// <summary>
        /// This replaces the subtitle that UpdateView set. Installed shows the localized installed
        /// text and hides progress; otherwise SubText1 becomes empty. Since Create and Update both
        /// call this after UpdateView, the JSON subtitle never stays on screen.
        /// </summary>
        protected override void UpdateInstallStatus(bool bInstalled)
        {
            AppsCommonLogger.Debug("currentAppId = " + currentAppId + ", bInstalled = " + bInstalled.ToString());
            if (bInstalled)
            {
                HideProgress();
                imageTile.SubText1 = AppsLanguageResources.GetText("COM_TV_SID_INSTALLED");
            }
            else
            {
                imageTile.SubText1 = "";
            }

            base.UpdateInstallStatus(bInstalled);
        }

        [SupportedOSPlatform("tizen")]
        protected override void UpdateProgressCircle(AppInstallEventData installEvent)
        {
            AppsCommonLogger.Debug("UpdateProgressCircle " + ClassID + " - " + InstanceID);
            int progress = installEvent.progress;
            // Values outside 0–100 are ignored, so an event with progress -1 draws no circle,
            // while 0 and 100 do.
            if (0 <= progress && progress <= 100)
            {
                CreateProgress(imageTile);
                SetProgressValue(progress);
            }
        }

        [SupportedOSPlatform("tizen")]
        public override void Destroy()
        {
            // The tile is disposed before the base teardown runs.
            EraseUtil.DisposeAndEraseComponent(ref imageTile);

            base.Destroy();
        }

        public override string Doxygen()
        {
            return DOXYGEN;
        }

        [SupportedOSPlatform("tizen")]
        public override void UpdateImageBasedOnDummy()
        {
            base.UpdateImageBasedOnDummy();
            // A dummy only blanks the tile's URLs and leaves the stored paths as they are, so a
            // later non-dummy call shows them again.
            if (isDummy)
            {
                AppsCommonLogger.Debug("set resource null");
                imageTile.MainImageResourceURL = "";
                imageTile.SubImageResourceURL = "";
            }
            else
            {
                AppsCommonLogger.Debug("set resource URL");
                imageTile.MainImageResourceURL = mainImageResource;
                imageTile.SubImageResourceURL = subAppIconResource;
            }
        }

        /// <summary>
        /// Every element lookup tolerates a missing element. MainInfo gets plane color preset 110,
        /// in contrast to the 220 background set in Create, MainImage gets medium rounded corners
        /// and TextTile gets an image stroke. Each setter's exception is logged without stopping
        /// the other steps.
        /// </summary>
        private void SetRoundCorner()
        {
            if (imageTile != null)
            {
                TextTileDoubleLine mainInfo = imageTile.GetElement("MainInfo") as TextTileDoubleLine;
                if (null != mainInfo)
                {
                    mainInfo.ThemeColor["PlaneColorInternal"].ColorPreset = AppsCommonDefine.TEXT_COLOR_PRESET_PLANE_110;
                    Layout infoArea = mainInfo.GetElement("InfoArea") as Layout;
                    if (null != infoArea)
                    {
                        infoArea.LayoutParam.ItemGap = AppsCommonDefine.APPS_APP_LIST_MAININFO_ITEM_GAP;
                    }

                    ImageBox mainImage = mainInfo.GetElement("MainImage") as ImageBox;
                    if (null != mainImage)
                    {
                        try
                        {
                            mainImage.RoundCornerEnabled = true;
                            mainImage.UnitCornerRadiusSizeType = UnitCornerRadiusSizeTypes.Medium;
                        }
                        catch (Exception e)
                        {
                            AppsCommonLogger.Error("Exception = " + e.Message);
                        }
                    }
                }
            }
            // The "?." lets this step run even when imageTile is null, in which case it is
            // skipped.
            TextTileDoubleLine textTileNormal = imageTile?.GetElement("TextTile") as TextTileDoubleLine;
            if (null != textTileNormal)
            {
                try
                {
                    textTileNormal.MainImageStrokeEnabled = true;
                }
                catch (Exception e)
                {
                    AppsCommonLogger.Error("Exception = " + e.Message);
                }
            }
        }
    }
}
