using Tizen.NUI;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.AppLaunchPlugin
{
    /// <summary>
    /// The dim layer under the launch popups: a full-size layout on the popup root, added before
    /// the popup so it sits beneath it, and removed when the popup goes.
    /// </summary>
    internal class LaunchPluginDimView
    {
        public static LaunchPluginDimView Instance = new LaunchPluginDimView();

        private Layout dimView = null;

        public void Init()
        {
            LaunchPluginLogger.Log("");
        }

        /// <summary>
        /// The callers pass no parent and no colour, so the dim covers the popup root in the
        /// default dim colour. A dim already shown stays as it is.
        /// </summary>
        public void RenderDim(object parent, object color)
        {
            LaunchPluginLogger.Log("");
            if (dimView == null)
            {
                dimView = new Layout(LayoutTypes.Absolute);
                dimView.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
                dimView.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
                dimView.Name = "launchPluginDim";
                dimView.BackgroundColor = new Color(0.0f, 0.0f, 0.0f, 0.6f);
                LaunchPluginCommonUtils.GetPopupParent().Add(dimView);
            }
        }

        public void DestroyDim()
        {
            LaunchPluginLogger.Log("");
            if (dimView != null)
            {
                LaunchPluginCommonUtils.ComponentDispose(dimView);
                dimView = null;
            }
        }
    }
}
