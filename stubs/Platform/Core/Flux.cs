// Stand-in for the FLUX UI toolkit's base (FluxApplication, FluxView, Component, Layout, RootLayout, UnitSize):
// FLUX views are NUI views measured in units; layouts keep their children and parameters, and lay out nothing.
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.FLUX
{
    public partial class FluxApplication : NUIApplication
    {
        public FluxApplication() { }

        public FluxApplication(WindowMode windowMode) : base(windowMode) { }
    }

    public partial class UnitSize
    {
        public UnitSize() { }

        public UnitSize(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public int Width { get; set; }

        public int Height { get; set; }
    }

    public partial class UnitPosition
    {
        public UnitPosition() { }

        public UnitPosition(float x, float y)
        {
            X = x;
            Y = y;
        }

        public float X { get; set; }

        public float Y { get; set; }
    }

    public partial class FluxView : View
    {
        public UnitSize UnitSize { get; set; } = new UnitSize();

        public UnitPosition UnitPosition { get; set; } = new UnitPosition();

        public UnitSize MinimumUnitSize { get; set; }

        public FluxLayoutParam LayoutParam { get; set; } = new Tizen.TV.FLUX.Component.LayoutItemParam();

        public virtual void UpdateLayout() { }
    }

    public partial class FluxLayoutParam
    {
        public ResizePolicyTypes WidthResizePolicy { get; set; }

        public ResizePolicyTypes HeightResizePolicy { get; set; }

        public Aligns Align { get; set; }

        public int ItemGap { get; set; }

        public RearrangeRules Rearrange { get; set; }

        public bool ExpandWidthToUIArea { get; set; }
    }
}

namespace Tizen.TV.FLUX.Component
{
    public partial class Component : ComponentBase
    {
    }

    public partial class Layout : Component
    {
        public Layout() { }

        public Layout(LayoutTypes type)
        {
            LayoutType = type;
        }

        public LayoutTypes LayoutType { get; set; }
    }

    /// <summary>The top layout of a FLUX screen, placed on a NUI layer.</summary>
    public partial class RootLayout : Layout
    {
        public RootLayout() { }

        public RootLayout(Layer layer)
        {
            layer?.Add(this);
        }
    }
}

namespace Tizen.NUI
{
    public partial class NUIApplication : Tizen.Applications.CoreApplication
    {
        public NUIApplication() { }

        /// <summary>The app's window starts transparent or opaque as the mode says.</summary>
        public NUIApplication(WindowMode windowMode) => Window.Instance.SetTransparency(windowMode == WindowMode.Transparent);

        public enum WindowMode
        {
            Opaque,
            Transparent,
        }
    }
}
