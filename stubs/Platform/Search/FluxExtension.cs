// Stand-in for the FLUX extension components (Tizen.TV.FLUX.Component.Extension): the NList and scroll-view lists
// with their bridges, which ask the program's bridge for each item's view; nothing is drawn.
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.FLUX.Component.Extension
{
    public partial class NList : Component
    {
    }

    public partial class NListBridge : Bridge
    {
    }

    public partial class ScrollViewBridge : Bridge
    {
    }

    public partial class NScrollViewV : Component
    {
    }

    public partial class ClippingArea : Component
    {
    }

}
