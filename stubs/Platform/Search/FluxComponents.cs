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
    public partial class ButtonBase : Component
    {
    }

    /// <summary>The base of every component.</summary>
    public partial class ComponentBase : FluxView
    {
    }

    public partial class ListH : ListBase
    {
    }

    public partial class Divider : Component
    {
        public Divider(string style = null) : base(style) { }
    }

    public partial class Loading : Component
    {
        public Loading(string style = null) : base(style) { }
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
