/*
 * Container layout that fills its parent in both directions, stretches across the UI area and
 * aligns its children bottom-center with no gap.
 */
using QuickLaunch.System;
using Tizen.TV.FLUX.Component;

namespace QuickLaunch.View
{
    class ContainerLayout : Layout
    {
        public ContainerLayout() : base(LayoutTypes.Normal)
        {
            Log.E("ContainerLayout Create");
            LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            LayoutParam.ExpandWidthToUIArea = true;
            LayoutParam.Align = Aligns.BottomCenter;
            LayoutParam.ItemGap = 0;
        }
    }
}
