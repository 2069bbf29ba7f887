/*
 * Bottom-left aligned layout set to 45 units high. It fills its parent's width, sizes its height
 * to its children, shows the quick-launch background image and starts fully transparent.
 */
using QuickLaunch.System;
using Tizen.NUI;
using Tizen.TV.FLUX.Component;

namespace QuickLaunch.View
{
    class MainLayout : Layout
    {
        public MainLayout() : base(LayoutTypes.Normal)
        {
            Log.E("MainLayout Create");
            UnitSizeHeight = 45;
            LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChildren;
            LayoutParam.Align = Aligns.BottomLeft;

            BackgroundImage = ResourceUtil.GetResourcePathOnlyPng("quicklaunch_bg");
            Opacity = 0.0f;
        }
    }
}
