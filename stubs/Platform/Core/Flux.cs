// Stand-in for the FLUX UI toolkit's base (FluxApplication, FluxView, Component, Layout, RootLayout, UnitSize):
// FLUX views are NUI views measured in units; layouts keep their children and parameters, and lay out nothing.
using System.Linq;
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

        /// <summary>FLUX lays its views' parts and items out one after another; which way, the stand-in does not know.</summary>
        internal override Placing Places => Placing.Row | Placing.Column;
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

        private LayoutTypes? type;

        public LayoutTypes LayoutType { get => type ?? default; set => type = value; }

        /// <summary>A row or a column where the layout's type names one (horizontal, FLOW, LAYOUT_TYPE_LINEAR; vertical,
        /// LINEAR), the items at their positions in an absolute, frame or free one (a column or a row where they share its
        /// height or width by weight), else a row or a column where its rearrange rule names one (horizontal, left to right;
        /// vertical), else either way.</summary>
        internal override Placing Places
        {
            get
            {
                string name = type?.ToString().ToUpperInvariant() ?? "";
                string rule = LayoutParam?.Rearrange.ToString().ToUpperInvariant() ?? "";
                FluxLayoutParam shared = Children.OfType<FluxView>().FirstOrDefault(c => c.LayoutParam?.Weight > 0)?.LayoutParam;
                return name.Contains("HORI") || type == LayoutTypes.FLOW || type == LayoutTypes.LAYOUT_TYPE_LINEAR ? Placing.Row
                    : name.Contains("VERTICAL") || type == LayoutTypes.LINEAR ? Placing.Column
                    : name.Contains("ABSOLUTE") || name.Contains("FRAME") || name.Contains("FREE")
                        ? (shared == null ? Placing.None
                            : shared.HeightResizePolicy == ResizePolicyTypes.FillToParent ? Placing.Column : Placing.Row)
                    : rule.Contains("HORI") || rule == "LEFTTORIGHT" ? Placing.Row : rule == "VERTICAL" ? Placing.Column : base.Places;
            }
        }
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
