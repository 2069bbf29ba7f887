/*
 * Shows a centred 10 by 10 unit loading indicator inside a vertical layout pushed down by the
 * result view's no-result top padding. UpdateLayout gives that layout this component's full size,
 * and explicit disposal detaches and disposes the indicator before the layout.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// To show loading when search.
    /// </summary>
    internal class SearchLoading : Component
    {
        private Layout rootLayout = null;
        private Loading loading = null;

        /// <summary>
        /// Constructor. To build the UI to show Loading.
        /// </summary>
        public SearchLoading()
        {
            SearchLogger.Log("---start---");

            rootLayout = new Layout(LayoutTypes.VerticalLayout)
            {
                Name = "loadingLayout",
            };
            rootLayout.LayoutParam.Align = Aligns.Center;
            rootLayout.LayoutParam.Padding.Top = CommonDefine.RESULT_VIEW_NO_RESULT_UNIT_TOP_PADDING;
            Add(rootLayout);

            loading = new Loading("C_Loading_01")
            {
                Name = "bestMatchLoading",
                UnitSizeWidth = 10,
                UnitSizeHeight = 10
            };
            rootLayout.Add(loading);

            SearchLogger.Log("---end---");
        }

        /// <summary>
        /// Override the UpdateLayout method.
        /// </summary>
        public override void UpdateLayout()
        {
            SearchLogger.Log("---start---");
            // The layout takes this component's whole size, so the indicator is centred within
            // whatever space the parent assigns.
            rootLayout.UnitSize = UnitSize;
            rootLayout.UpdateLayout();
        }

        /// <summary>
        /// To dispose.
        /// </summary>
        protected override void Dispose(DisposeTypes type)
        {
            // A second Dispose call returns at once; the child controls are released only on
            // explicit disposal, while base.Dispose always runs.
            if (Disposed)
            {
                return;
            }

            SearchLogger.Log("---start---");
            if (type == DisposeTypes.Explicit)
            {
                loading.Unparent();
                loading.Dispose();

                rootLayout.Unparent();
                rootLayout.Dispose();
            }
            base.Dispose(type);

            SearchLogger.Log("---end---");
        }
    }
}
