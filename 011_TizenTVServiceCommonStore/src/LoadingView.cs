/*
 * One shared loading indicator: a transparent full-screen layout under the popup parent with a
 * progress circle centred in it. Init builds it once and leaves it hidden. ShowLoading raises it
 * above the other children, shows it and starts the circle, and HideLoading stops and hides it.
 * IsShowing follows those two calls, not whether the layout is actually on screen.
 */
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// The loading circle shown in the middle of the store while a page waits for its data.
    /// </summary>
    public class LoadingView
    {
        private static readonly LoadingView instance = new LoadingView();
        private Layout loadingLayout = null;
        private ProgressCircle loadingCircle = null;

        public static LoadingView Instance => instance;

        public bool IsShowing { get; private set; }

        public void Init()
        {
            if (loadingLayout != null)
            {
                return;
            }
            // The layout is transparent and not focusable; it only places the circle, and focus
            // stays where it was.
            loadingLayout = new Layout(LayoutTypes.LayoutAbsolute)
            {
                Name = "LoadingView",
                LayoutParam =
                {
                    WidthResizePolicy = ResizePolicyTypes.FillToParent,
                    HeightResizePolicy = ResizePolicyTypes.FillToParent,
                },
                BackgroundColor = Color.Transparent,
                Focusable = false,
            };
            loadingCircle = new ProgressCircle("C_ProgressCircle_01")
            {
                Name = "LoadingCircle",
                UnitSize = new UnitSize(OSDDefines.PROGRESS_CIRCLE_W, OSDDefines.PROGRESS_CIRCLE_W),
                LayoutParam = { Align = Aligns.Center },
            };
            loadingLayout.Add(loadingCircle);
            loadingLayout.Hide();
            // With no popup parent the layout stays unattached. Later Init calls do not try again,
            // since loadingLayout is already set.
            CommonFunctions.GetPopupParent()?.Add(loadingLayout);
        }

        public void ShowLoading()
        {
            Init();
            IsShowing = true;
            // The layout is raised on every show so it stays above popups added since it was made.
            loadingLayout.RaiseToTop();
            loadingLayout.Show();
            loadingCircle.Play();
        }

        public void HideLoading()
        {
            // This works before Init: the null checks skip the views and only the flag is cleared.
            IsShowing = false;
            loadingCircle?.Stop();
            loadingLayout?.Hide();
        }
    }
}
