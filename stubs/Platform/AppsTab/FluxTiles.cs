// Stand-in for the FLUX UI toolkit's tiles and controls (Tizen.TV.FLUX.Component) that the Apps tab tiles
// use: views that keep their properties and children; presets build a card's element tree by path.
// Nothing is drawn; `dump` shows the texts.
using System;
using System.Collections.Generic;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    public partial class ImageTileBase : Component { }
    public partial class ImageTileBottom : ImageTileBase { public ImageTileBottom(string preset) { } }
    public partial class ImageTileBasic : ImageTileBase { public ImageTileBasic(string preset = null) { } }
    public partial class ImageBox : Component { public ImageBox() { } }
    public partial class RoundedCard : Component { public RoundedCard(string preset, int type) { } }
    public partial class ProgressCircle : Component { public ProgressCircle(string preset = null) { } }
    public partial class FrameImageBox : Component { public FrameImageBox() { } }
    public partial class ButtonBasicText : Component { public ButtonBasicText(string preset) { } }
    public partial class CardPresetBase { }
    public static partial class PresetManager { }
    public static partial class StateUtility { }
    public static partial class Constant { }
}
