// Stand-in for the FLUX RootLayout's constructor with a layout type: the layout is placed on the layer with that
// type; the flag (fill the window) needs no work since nothing is drawn.
using Tizen.NUI;

namespace Tizen.TV.FLUX.Component
{
    public partial class RootLayout
    {
        public RootLayout(Layer layer, LayoutTypes type, bool fillWindow) : this(layer)
        {
            LayoutType = type;
        }
    }
}
