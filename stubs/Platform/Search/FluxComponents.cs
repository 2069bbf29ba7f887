// Stand-in for the FLUX component library (Tizen.TV.FLUX.Component) as the search plug-in uses it: components are
// views that keep their properties and children; events fire when the host acts; nothing is drawn.
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.FLUX.Component
{
    public partial class TextBox : Component
    {
    }

    public partial class ImageBox : Component
    {
    }

    public partial class ButtonBase : Component
    {
    }

    public partial class ButtonBasicText : ButtonBase
    {
    }

    public partial class ButtonBasicIcon : ButtonBase
    {
    }

    public partial class ComponentBase : Component
    {
    }

    public partial class TextTileSingleLine : Component
    {
    }

    public partial class ImageTileBasic : Component
    {
    }

    public partial class Switch : Component
    {
    }

    public partial class Selection : Component
    {
    }

    public partial class ListBase : Component
    {
    }

    public partial class ListH : ListBase
    {
    }

    public partial class PopupBase : Component
    {
    }

    public partial class PopupBottom : PopupBase
    {
    }

    public partial class Divider : Component
    {
    }

    public partial class Loading : Component
    {
    }

    public partial class ProgressBarStack : Component
    {
    }

    public partial class Tooltip : Component
    {
    }

    public partial class UIPlate : Component
    {
    }

    public partial class ColorPreset
    {
    }

    public static partial class Constant
    {
    }

    public partial class SliderTypes
    {
    }

    public partial class Bridge
    {
    }

    public partial class InputFieldWide : Component
    {
    }

}
