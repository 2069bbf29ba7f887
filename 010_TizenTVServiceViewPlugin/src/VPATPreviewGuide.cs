/*
 * Builds a wide guide tile for the apps tab: a vertical layout that holds a multi-line title above
 * a fixed-size text button, both filled from the entity's UI JSON. Create must run first. It
 * builds the components, adds the layout to the given view and then calls Update, which re-reads
 * the JSON and sizes the title, layout and host view for the current orientation. Focus changes
 * are passed on to the button, and button touch and execute both lead to OnSelected. Destroy
 * detaches the button handlers before disposing the components.
 */
using System.Text.Json.Nodes;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using System.Text.Json;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.DownloadableApplications;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.AppsCommon;
using Tizen.TV.Service.ViewPlugin.Common;

using BPI = Tizen.TV.Service.CoBA.BPI;
using FLUX = Tizen.TV.FLUX;

namespace Tizen.TV.Service.ViewPlugin
{
    class VPATPreviewGuide : ViewPluginBase
    {
        /// <summary>
        /// Class id that Alloc gives to every instance it creates.
        /// </summary>
        public static readonly string CLASS_ID = "VPATPreviewGuide";
        public static readonly string DOXYGEN = "This ViewPlugin is used to display VPATPreviewGuide in AppsTab";

        private FLUX.Component.Layout bgLayout;
        private FLUX.Component.TextBox title;
        private FLUX.Component.ButtonBasicText button;
        /// <summary>
        /// Landscape size for both the host view and the layout; UpdateView uses bgSize_Portrait
        /// instead in portrait mode, so 217x35 becomes 100x35.
        /// </summary>
        protected FLUX.UnitSize TileSize { get { return new FLUX.UnitSize(217, 35); } }
        /// <summary>
        /// Landscape title size; in portrait mode UpdateView swaps in titleSize_Portrait, which
        /// narrows the width from 110 to 90 while the height stays 10.
        /// </summary>
        protected FLUX.UnitSize titleSize = new FLUX.UnitSize(110, 10);
        protected FLUX.UnitSize bgSize_Portrait = new FLUX.UnitSize(100, 35);
        protected FLUX.UnitSize titleSize_Portrait = new FLUX.UnitSize(90, 10);
                
        public VPATPreviewGuide(ViewPluginBase parent, string classId, string instanceId) : base(parent, classId, instanceId)
        {
            FSLogger.Debug("");
        }

        public static ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            FSLogger.Debug("Alloc : " + instanceId + " " + CLASS_ID);
            return new VPATPreviewGuide(parent, CLASS_ID, instanceId);
        }

        public override string Doxygen()
        {
            return DOXYGEN;
        }

        public override void Create(FLUX.FluxView myView, BPI.Entity entity)
        {
            FSLogger.Debug("Create: " + ClassID + ",InstanceID :" + InstanceID);
            // The base setup runs before any component is built or Update is called.
            base.Create(myView, entity);

            this.bgLayout = new FLUX.Component.Layout(FLUX.Component.LayoutTypes.Vertical);
            this.bgLayout.Name = "VPATPreviewGuide";
            this.bgLayout.UnitSize = this.TileSize;
            this.bgLayout.LayoutParam.Align = FLUX.Component.Aligns.CenterVertical;
            this.bgLayout.LayoutParam.Padding.Left = 9;
            this.bgLayout.LayoutParam.Padding.Top = 2;
            this.bgLayout.LayoutParam.Padding.Bottom = 2;
            this.bgLayout.LayoutParam.ItemGap = 4;
            myView.Add(this.bgLayout);

            this.title = new FLUX.Component.TextBox("C_TextBoxMultiLine_01");
            this.title.UnitSize = this.titleSize;
            this.title.ThemeTextColorChip = "CC_Basic180";
            this.title.TextWeight = "QuavilorOneUI_500";
            this.title.PointSize = FLUX.Component.Constant.T24;
            this.title.VerticalAlign = VerticalAlignment.Center;
            this.title.HorizontalAlign = HorizontalAlignment.Begin;
            this.title.InputEnabler["Touch"] = false;
            this.title.InputEnabler["Tap"] = false;
            this.title.InputEnabler["Hover"] = false;
            this.title.OverflowOption = (TextComponent.Overflow)3;         
            bgLayout.Add(this.title);

            // The button is held at 43x9 through its preferred, minimum and maximum sizes alike.
            FLUX.UnitSize btnSize = new FLUX.UnitSize(43, 9);
            this.button = new FLUX.Component.ButtonBasicText("C_ButtonBasicText_01");
            this.button.Name = "ATPreviewButton";
            this.button.UnitSize = btnSize;
            this.button.MinimumUnitSize = btnSize;
            this.button.MaximumUnitSize = btnSize;
            this.button.ThemeBackgroundColorPreset = "CP_Plane110";
            this.button.InputEnabler["Touch"] = false;
            this.button.InputEnabler["Tap"] = false;
            this.button.InputEnabler["Hover"] = true;
            // Touch and execute are both routed to OnSelected, so either input path selects the
            // tile.
            this.button.TouchEvent += this.OnTouchEvent;
            this.button.Execute += this.OnExecute;
            this.button.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Ratio;
            this.button.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Ratio;
            bgLayout.Add(this.button);

            // Text and sizes are applied only once the components exist; UpdateView skips null
            // components, so calling it earlier would leave them unset.
            Update(entity);
        }

        private void OnExecute(object sender, FLUX.Component.Component.ExecuteEventArgs e)
        {
            OnSelected();
        }

        private bool OnTouchEvent(object source, View.TouchEventArgs e)
        {
            OnSelected();
            // Returning true marks the touch as consumed once the tile is selected.
            return true;
        }

        public override void Update(BPI.Entity entity)
        {
            FSLogger.Debug("Update " + this.InstanceID);
            base.Update(entity);
            this.UpdateView(entity);
        }

        private void UpdateView(BPI.Entity entity)
        {
            FSLogger.Debug("UpdateView:" + entity?.CurrentElement?.UIJson);
            // Precondition: UIJson must hold a JSON object. Null or non-object content makes Parse
            // or AsObject throw, and nothing here catches it.
            JsonObject uiJson = JsonNode.Parse(entity?.CurrentElement?.UIJson).AsObject();
            FSLogger.Debug("title: " + uiJson["title"]?.ToFullString() + ", subtitle: " + uiJson["subtitle"]?.ToFullString());

            if (this.title != null)
            {
                // Text is reassigned only when it differs; a missing key yields null through the
                // null-conditional, and that null is what gets assigned.
                if (this.title.Text != uiJson["title"]?.ToFullString())
                {
                    this.title.Text = uiJson["title"]?.ToFullString();
                }
                // Orientation is re-read on each Update, so a rotation takes effect on the next
                // Update call.
                this.title.UnitSize = this.PortraitMode ? this.titleSize_Portrait : this.titleSize;
                this.title.UpdateLayout();
            }

            if (this.button != null)
            {
                if (this.button.Text != uiJson["subtitle"]?.ToFullString())
                {
                    this.button.Text = uiJson["subtitle"]?.ToFullString();
                }
                this.button.UpdateLayout();
            }

            // The host view and the layout always get the same size: 100x35 in portrait and 217x35
            // otherwise.
            this.MyFluxView.UnitSize = this.PortraitMode ? this.bgSize_Portrait : this.TileSize;
            if (this.bgLayout != null)
            {
                this.bgLayout.UnitSize = this.PortraitMode ? this.bgSize_Portrait : this.TileSize;
                this.bgLayout.UpdateLayout();
            }
        }

        public override void OnFocused(bool notifyEvent = true)
        {
            FSLogger.Debug("OnFocused " + this.InstanceID);
            base.OnFocused(notifyEvent);
            // Base focus handling runs first, then focus moves to the button. The null-conditional
            // tolerates a missing button.
            this.button?.SetFocus();
        }

        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            FSLogger.Debug("OnUnfocused " + this.InstanceID);
            base.OnUnfocused(selected, notifyEvent);
            this.button?.KillFocus();
        }

        public override void OnSelected()
        {
            base.OnSelected();
        }

        public override void Destroy()
        {
            FSLogger.Debug("Destroy " + this.InstanceID);
            // Handlers are detached before disposal. The button is dereferenced directly here, so
            // Destroy expects Create to have run.
            button.TouchEvent -= OnTouchEvent;
            button.Execute -= OnExecute;
            // Children are disposed before the layout that holds them, and base.Destroy runs last.
            EraseUtil.DisposeAndErase<FLUX.Component.TextBox>(ref this.title);
            EraseUtil.DisposeAndErase<FLUX.Component.ButtonBasicText>(ref this.button);
            EraseUtil.DisposeAndErase<FLUX.Component.Layout>(ref this.bgLayout);
            base.Destroy();
        }
    }
}
