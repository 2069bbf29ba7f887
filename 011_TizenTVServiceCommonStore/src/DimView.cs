/*
 * One shared full-screen dim layer, 60% opaque black, made once under the root parent and hidden
 * until needed. RenderDim shows it above the root's other children and records which dim type
 * asked for it. DestroyDim hides it and resets the type to none.
 */
using Tizen.NUI;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// The dim layer laid over the store under a popup, a long-press menu or the loading view.
    /// </summary>
    public class DimView
    {
        private static readonly DimView instance = new DimView();
        private Layout dimLayout = null;
        private CommonDefines.DimType dimType = CommonDefines.DimType.eDimTypeNone;

        public static DimView Instance => instance;

        public CommonDefines.DimType CurrentDimType => dimType;

        public void Init()
        {
            if (dimLayout != null)
            {
                return;
            }
            dimLayout = new Layout(LayoutTypes.LayoutAbsolute)
            {
                Name = "DimView",
                LayoutParam =
                {
                    WidthResizePolicy = ResizePolicyTypes.FillToParent,
                    HeightResizePolicy = ResizePolicyTypes.FillToParent,
                },
                BackgroundColor = new Color(0, 0, 0, 0.6f),
                Focusable = false,
            };
            dimLayout.Hide();
            // With no root parent the layer stays unattached. Init does not try again, since
            // dimLayout is already set.
            CommonFunctions.GetRootParent()?.Add(dimLayout);
        }

        public void RenderDim(CommonDefines.DimType type)
        {
            Init();
            dimType = type;
            // The layer is raised on every call so it also covers views added after it was made.
            dimLayout.RaiseToTop();
            dimLayout.Show();
        }

        public void DestroyDim()
        {
            // This works before Init too, since only the type is reset and the hide is skipped.
            dimType = CommonDefines.DimType.eDimTypeNone;
            dimLayout?.Hide();
        }
    }
}
