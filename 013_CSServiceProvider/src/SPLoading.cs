/*
 * Shows a modal loading indicator on its own window layer. The constructor builds that layer with
 * a dimmed root layout and a fixed-size padding layout. PlayLoading sizes the padding for the
 * current orientation, adds the indicator to the root, raises the layer and blocks touch, hover
 * and key input. StopLoading undoes this and disposes the object, and the explicit dispose path
 * takes the layer off the window.
 */
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace CSServiceProvider
{
    public class SPLoading : Loading
    {
        /// <summary>
        /// Own layer added to the window at construction, so the indicator and its dim background
        /// sit above other content once raised.
        /// </summary>
        private Layer layer;
        private FluxRootLayout rootLayout;
        private Layout paddingLayout;

        public SPLoading(string style = "C_Loading_01") : base(style)
        {
            Log.Info("CSSPLoading");
            layer = new Layer();
            Window.Instance.AddLayer(layer);
            // Root fits its children and clips them, so the dim background covers only the area
            // the content takes.
            this.rootLayout = new FluxRootLayout(layer, LayoutTypes.LINEAR_VERTICAL)
            {
                Name = "root-loading",
                ThemeBackgroundColorChip = "CC_Dim50",
                ClippingMode = ClippingModeType.ClipChildren
            };
            this.rootLayout.LayoutParam.Align = Aligns.CENTER;
            this.rootLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FitToChildren;
            this.rootLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChildren;
            this.rootLayout.LayoutParam.ItemGap = 0;

            // Padding area is 240 by 85 units; PlayLoading later changes only its height to match
            // the orientation.
            this.paddingLayout = new Layout(type: LayoutTypes.LINEAR_VERTICAL)
            {
                Name = "paddingLayout",
                UnitSize = new UnitSize(width: 240, height: 85),
            };
            this.paddingLayout.LayoutParam.Align = Aligns.CENTER;
            this.paddingLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.UnitSizeWithParentRatio;
            this.paddingLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.UnitSize;
            this.paddingLayout.LayoutParam.ItemGap = 0;

            this.paddingLayout.UpdateLayout();
            this.paddingLayout.Update();

            this.rootLayout.Add(child: this.paddingLayout);
            this.rootLayout.UpdateLayout();
            this.rootLayout.Update();
        }
        protected override void Dispose(DisposeTypes type)
        {
            Log.Info("");
            // The layer is only detached and disposed on explicit disposal, which is the path
            // StopLoading takes through Dispose().
            if(type == DisposeTypes.Explicit)
            {
                if (this.layer != null)
                {
                    Window.Instance.RemoveLayer(this.layer);
                    this.layer.Dispose();
                    this.layer = null;
                }
            }
            base.Dispose(type);
        }

        public void PlayLoading(string showingText)
        {
            Log.Info("");
            Window.WindowOrientation nowOrientation = Window.Instance.GetCurrentOrientation();
            Log.Err($"nowOrientation: {nowOrientation}");
            // Landscape keeps the padding height of 85 units; any other orientation uses 135.
            if (nowOrientation == Window.WindowOrientation.Landscape)
            {
                Log.Err("Window is not rotated");
                this.paddingLayout.UnitSizeHeight = 85;
            }
            else // when window is PORTRAIT
            {
                Log.Start("");
                this.paddingLayout.UnitSizeHeight = 135;
            }
            this.paddingLayout.UpdateLayout();
            this.rootLayout.UpdateLayout();

            this.UnitSize = new UnitSize(width: 15, height: 15);
            Text1 = showingText;
            Text2 = "";
            Focusable = true;

            // Subscribing the handler that returns true makes this view consume key events while
            // the indicator is shown.
            KeyEvent += OnKeyEvent;

            this.rootLayout.Add(child: this);
            this.rootLayout.UpdateLayout();
            this.rootLayout.Update();
            this.layer.RaiseToTop();

            // With touch and hover consumed by the layer, input does not reach views on lower
            // layers.
            this.layer.SetTouchConsumed(consume: true);
            this.layer.SetHoverConsumed(consume: true);
            Show();
            RaiseToTop();
        }

        public void StopLoading()
        {
            Log.Info("");

            KeyEvent -= OnKeyEvent;

            // The root layout is disposed and nulled first; then the indicator is taken off the
            // layer and disposed, which also removes the layer from the window.
            this.rootLayout?.Dispose();
            this.rootLayout = null;
            this.layer.Remove(this);

            Dispose();
        }

        /// <summary>
        /// Returning true marks every key event as handled, so none pass on while loading.
        /// </summary>
        private bool OnKeyEvent(object source, View.KeyEventArgs e)
        {
            return true;
        }
        }
}
