/*
 * Shows one setting-category tile in the apps tab. It is an ImageTileBottom template whose title
 * and subtitle come from the entity's UI JSON, with an animated frame icon placed inside the
 * template's AdditionalInfo2 element. Create builds the template and the icon, then calls
 * UpdateView. UpdateView resolves the focused icon path, loads it into the icon and calls
 * UpdateSize, which applies the orientation and icon-type sizes. Focus, unfocus and hover all
 * drive the icon animation: gaining focus plays frames 1 to 60 once, and losing focus switches to
 * the range 0 to 0.
 */
using System;
using System.Text.Json.Nodes;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.AppsCommon;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.ViewPlugin.Common;

using FLUX= Tizen.TV.FLUX;
using BPI = Tizen.TV.Service.CoBA.BPI;

namespace Tizen.TV.Service.ViewPlugin
{
    class VPATSettingOptionTile : VPATTileView
    {
        public static readonly string CLASS_ID = "VPATSettingOptionTile";
        public static readonly string DOXYGEN = "This ViewPlugin is used to display VPATSettingOptionTile in Apps Tab.";
        // UI
        protected FLUX.Component.ImageTileBottom imageTile;
        /// <summary>
        /// This stays null when the template has no AdditionalInfo2 element; the focus, unfocus and
        /// hover paths then skip all animation.
        /// </summary>
        protected FLUX.Component.FrameImageBox iconImage;
        protected FLUX.UnitPosition additionalAreaPosition = new FLUX.UnitPosition(0, 0);
        /// <summary>
        /// This host element comes from the template rather than being created here, yet OnDestroy
        /// disposes it.
        /// </summary>
        private FLUX.Component.ImageTileBasic SettingIconParentIT = null;

        /// <summary>
        /// These sizes are virtual so subclasses can change them. In this class the portrait and
        /// landscape values are equal, so orientation does not change any size.
        /// </summary>
        protected override FLUX.UnitSize TileSize { get { return new FLUX.UnitSize(AppsCommonDefine.SETTING_CATEGORY_TILE_W, AppsCommonDefine.SETTING_CATEGORY_TILE_H); } }
        protected override FLUX.UnitSize TileSize_Portraited { get { return new FLUX.UnitSize(AppsCommonDefine.SETTING_CATEGORY_TILE_W, AppsCommonDefine.SETTING_CATEGORY_TILE_H); } }
        protected virtual int Text_TileHight { get { return 10; } }
        protected virtual int Text_TileHight_Portraited { get { return 10; } }
        protected virtual FLUX.UnitSize IconBGTileUnitSize { get { return new FLUX.UnitSize(AppsCommonDefine.SETTING_CATEGORY_ICON_W, AppsCommonDefine.SETTING_CATEGORY_ICON_H); } }
        protected virtual FLUX.UnitSize IconBGTileUnitSize_Portraited { get { return new FLUX.UnitSize(AppsCommonDefine.SETTING_CATEGORY_ICON_W, AppsCommonDefine.SETTING_CATEGORY_ICON_H); } }
        protected virtual FLUX.UnitSize IconTileUnitSize { get { return new FLUX.UnitSize(AppsCommonDefine.SETTING_CATEGORY_ICON_W, AppsCommonDefine.SETTING_CATEGORY_ICON_H); } }
        protected virtual FLUX.UnitSize IconTileUnitSize_Portraited { get { return new FLUX.UnitSize(AppsCommonDefine.SETTING_CATEGORY_ICON_W, AppsCommonDefine.SETTING_CATEGORY_ICON_H); } }
        protected virtual bool TitleTopAlign { get { return false; } }
        protected virtual int ImageLayoutHeight { get { return 20; } }

        /// <summary>
        /// Holds the focused icon path from the last UpdateView; UpdateSize reads it to choose the
        /// icon size.
        /// </summary>
        private string focusedIconSrc;
        /// <summary>
        /// Frame range applied to the icon on focus; Create also sets it, with the third argument
        /// false.
        /// </summary>
        private int startPlayIndex = 1;
        private int endPlayIndex = 60;

        public VPATSettingOptionTile(ViewPluginBase parent, string classId, string instanceId) : base(parent, classId, instanceId)
        {
            AppsCommonLogger.Debug("");
        }

        public override void Create(FLUX.FluxView myView, BPI.Entity entity)
        {
            base.Create(myView, entity);
            AppsCommonLogger.Debug("");

            this.imageTile = new FLUX.Component.ImageTileBottom("C_ImageTileBottom_06");
            this.imageTile.Name = "AppsTab_SettingOption_imageTile";
            this.imageTile.UnitSize = this.PortraitMode ? this.TileSize_Portraited : this.TileSize;
            // The template is neither focusable nor touch- or tap-enabled; pointer hover reaches
            // this tile through OnHoverEvent.
            this.imageTile.Focusable = false;
            this.imageTile.InputEnabler["Touch"] = false;
            this.imageTile.InputEnabler["Tap"] = false;
            this.imageTile.HoverEvent += OnHoverEvent;

            // A missing MainInfo element is skipped here, but UpdateSize later uses it without a
            // check.
            FLUX.Component.TextTileDoubleLine maininfo_textTile = this.imageTile.GetElement("MainInfo") as FLUX.Component.TextTileDoubleLine;
            if (maininfo_textTile != null)
            {
                maininfo_textTile.BackgroundColor = Color.Transparent;
            }

            FLUX.Component.ImageTileBasic additionalInfo2_imageTile = this.imageTile.GetElement("AdditionalInfo2") as FLUX.Component.ImageTileBasic;
            if (additionalInfo2_imageTile != null)
            {
                this.SettingIconParentIT = additionalInfo2_imageTile;
                this.SettingIconParentIT.UnitSize = this.PortraitMode ? this.IconBGTileUnitSize_Portraited : this.IconBGTileUnitSize;
                this.SettingIconParentIT.ThemeColor["PlaneColorInternal"].ColorPreset = AppsCommonDefine.TEXT_COLOR_PRESET_PLANE_110;

                // The icon is centred in its host element through its pivot and parent origin,
                // loads asynchronously and plays each range once.
                this.iconImage = new FLUX.Component.FrameImageBox() { SynchronousLoading = false, PositionUsesPivotPoint = true };
                this.iconImage.ParentOrigin = ParentOrigin.Center;
                this.iconImage.PivotPoint = PivotPoint.Center;
                iconImage.Name = "AppsSetting-Icon";
                this.iconImage.LoopCount = 1;
                this.iconImage.ScaleType = FLUX.Component.FrameImageBox.ScaleTypes.FitIgnoreRatio;
                // Only sets up the 1..60 range; playback first starts in OnFocused.
                this.iconImage.SetMinandMaxFrame(this.startPlayIndex, this.endPlayIndex, false);
                this.SettingIconParentIT.Attach(this.iconImage);
            }
            this.imageTile.UpdateLayout();
            myView.Add(this.imageTile);

            this.UpdateView(entity);
        }

        public static ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            AppsCommonLogger.Debug("Alloc : " + instanceId + " " + CLASS_ID);
            return new VPATSettingOptionTile(parent, CLASS_ID, instanceId);
        }

        public override void OnFocused(bool notifyEvent = true)
        {
            AppsCommonLogger.Debug("OnFocused " + ClassID + " - " + InstanceID);

            if (this.iconImage != null)
            {
                AppsCommonLogger.Debug("OnFocused - TotalFrameCount" + this.iconImage.TotalFrameCount);
                // Stops any running playback, reapplies the range with the third argument true and
                // plays it, all before the base focus logic runs.
                this.iconImage.Stop(FLUX.Component.FrameImageBox.EndActions.Hide);
                this.iconImage.SetMinandMaxFrame(this.startPlayIndex, this.endPlayIndex, true);
                this.iconImage.Play();
            }
            base.OnFocused(notifyEvent);
        }

        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            AppsCommonLogger.Debug($"OnUnfocused {ClassID} - {InstanceID} ");
            
            if (this.iconImage != null)
            {
                this.iconImage.Stop(FLUX.Component.FrameImageBox.EndActions.Hide);
                // Switches to the 0..0 range and plays it, which replaces the focus animation.
                this.iconImage.SetMinandMaxFrame(0, 0, false);
                this.iconImage.Play();
            }
            base.OnUnfocused(selected, notifyEvent);
        }

        public override void Update(BPI.Entity entity)
        {
            base.Update(entity);
            this.UpdateView(entity);
        }

        private void UpdateView(BPI.Entity entity)
        {
            // Precondition: UIJson must parse to a JSON object, or else Parse or AsObject throws.
            // A missing title becomes an empty string, while a missing subtitle becomes null.
            JsonObject uiJson = JsonNode.Parse(entity?.CurrentElement?.UIJson).AsObject();

            this.imageTile.MainText = uiJson["title"]?.ToFullString() ?? string.Empty;
            string focusedIcon, unfocusedIcon;
            // Both icon names are resolved for this entity, but only the focused path is kept and
            // loaded into the icon.
            rmInstance.GetLocalPath(entity, uiJson["focused_icon"]?.ToFullString(), uiJson["unfocused_icon"]?.ToFullString(), out focusedIcon, out unfocusedIcon);
            this.focusedIconSrc = focusedIcon;
            AppsCommonLogger.Debug("focusedIcon = " + focusedIcon);
            // JsonFilePath is assigned only when the path changes, so repeated updates with the
            // same icon leave it as it is.
            if (this.iconImage != null && this.iconImage.JsonFilePath != focusedIcon)
            {
                this.iconImage.JsonFilePath = focusedIcon;
            }
            AppsCommonLogger.Debug("imageTile.SubText1 = " + this.imageTile.SubText1 + ", uiJson['subtitle']" + uiJson["subtitle"]);
            if (this.imageTile.SubText1 != uiJson["subtitle"]?.ToFullString())
            {
                this.imageTile.SubText1 = uiJson["subtitle"]?.ToFullString();
            }

            // This runs after focusedIconSrc is stored, because UpdateSize picks the icon size
            // from it.
            this.UpdateSize();
        }

        protected virtual void UpdateSize()
        {
            // The base tile size update runs first. Then the template and its MainInfo height are
            // reapplied, which is 10 in both orientations unless a subclass overrides it.
            this.UpdateTileSize();
            AppsCommonLogger.Debug("");
            this.imageTile.UnitSize = this.PortraitMode ? this.TileSize_Portraited : this.TileSize;
            this.imageTile.GetElement("MainInfo").UnitSize.Height = this.PortraitMode ? this.Text_TileHight_Portraited : this.Text_TileHight;
            this.imageTile.UpdateLayout();

            if (this.SettingIconParentIT != null)
            {
                AppsCommonLogger.Debug("");
                this.SettingIconParentIT.UnitSize = this.PortraitMode ? this.IconBGTileUnitSize_Portraited : this.IconBGTileUnitSize;
                this.SettingIconParentIT.UpdateLayout();
            }
            if (this.iconImage == null)
            {
                return;
            }
            // A .json path gets a square icon with SETTING_CATEGORY_ICON_W on both sides. Any
            // other path, or a null one (the null-conditional gives null, and null == true is
            // false), gets the unlock icon size. For example "a/b.json" is square, while "a/b.png"
            // uses SETTING_UNLOCK_ICON_W by SETTING_UNLOCK_ICON_H.
            if(this.focusedIconSrc?.Contains(".json") == true)
            {
                this.iconImage.UnitSize = new FLUX.UnitSize(AppsCommonDefine.SETTING_CATEGORY_ICON_W, AppsCommonDefine.SETTING_CATEGORY_ICON_W);  
                AppsCommonLogger.Debug("set size");
            }
            else
            {
                this.iconImage.UnitSize = new FLUX.UnitSize(AppsCommonDefine.SETTING_UNLOCK_ICON_W, AppsCommonDefine.SETTING_UNLOCK_ICON_H);
            }

            this.iconImage.UpdateLayout();
        }

      

        private void OnDestroy()
        {
            EraseUtil.DisposeAndEraseComponent<FLUX.Component.FrameImageBox>(ref this.iconImage);
            EraseUtil.DisposeAndEraseComponent<FLUX.Component.ImageTileBasic>(ref this.SettingIconParentIT);
        }

        public override void Destroy()
        {
            // The icon and its host element are disposed first, then the hover handler is removed
            // and the template disposed; base.Destroy runs last.
            this.OnDestroy();
            this.imageTile.HoverEvent -= OnHoverEvent;

            EraseUtil.DisposeAndEraseComponent<FLUX.Component.ImageTileBottom>(ref this.imageTile);
            base.Destroy();
        }

        public override string Doxygen()
        {
            return DOXYGEN;
        }

        /*
        * @brief OnHoverEvent() : Function to execute when HoverEvent is called
        * @param[in] object - source, HoverEventArgs - e
        * @return bool
        */
        private bool OnHoverEvent(object source, View.HoverEventArgs e)
        {
            // Only the first hover point's state is read.
            PointStateType stateType = e.Hover.GetState(0);
            AppsCommonLogger.Debug("stateType : " + stateType.ToString());

            // Started and every Motion event call OnFocused, which restarts the icon animation
            // each time; Leave and Interrupted call OnUnfocused. Both branches are skipped when
            // there is no icon.
            if (stateType == PointStateType.Started || stateType == PointStateType.Motion)
            {
                if(this.iconImage != null)
                {
                    this.OnFocused(true);
                }
            }

            if (stateType == PointStateType.Leave || stateType == PointStateType.Interrupted)
            {
                if(this.iconImage != null)
                {
                    this.OnUnfocused(false, true);
                }
            }

            // Returning false leaves the hover event unconsumed.
            return false;
        }
    }
}
