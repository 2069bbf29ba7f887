// Stand-in for the FLUX RootLayout's constructor with a layout type: the layout is placed on the layer with that
// type; one that fills the window takes the window's size in units.
using Tizen.NUI;

namespace Tizen.TV.FLUX.Component
{
    public partial class RootLayout
    {
        public RootLayout(Layer layer, LayoutTypes type, bool fillWindow) : this(layer)
        {
            LayoutType = type;
            if (fillWindow)
            {
                UnitSize = new UnitSize(DisplayMetrics.Instance.PixelToUnit(Window.Instance.WindowSize.Width), DisplayMetrics.Instance.PixelToUnit(Window.Instance.WindowSize.Height));
            }
        }
    }
}
