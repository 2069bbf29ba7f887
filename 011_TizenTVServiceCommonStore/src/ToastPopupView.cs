/*
 * Shows a single shared toast whose layout is built on the first ShowView and added to the popup
 * parent. Later calls reuse that layout: they replace the text, raise it to the top, show it and
 * pass the text to voice guidance. Each call stops the previous hide timer. Every type except
 * eDimUpdateAll then starts a new timer that hides the toast once.
 */
using Tizen.NUI;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// A short message at the bottom of the store (update started, done or failed) that hides by
    /// itself after a few seconds; the update-all toast stays until it is hidden.
    /// </summary>
    public class ToastPopupView
    {
        /// <summary>
        /// In milliseconds, as NUI's Timer takes it, so a toast stays three seconds.
        /// </summary>
        private const int TOAST_SHOW_TIME = 3000;
        private static readonly ToastPopupView instance = new ToastPopupView();
        private Layout toastLayout = null;
        private TextBox toastText = null;
        private Timer hideTimer = null;

        public static ToastPopupView Instance => instance;

        private void Render()
        {
            if (toastLayout != null)
            {
                return;
            }
            toastLayout = new Layout(LayoutTypes.LayoutLinear)
            {
                Name = "ToastPopupView",
                LayoutParam =
                {
                    WidthResizePolicy = ResizePolicyTypes.FillToParent,
                    Align = Aligns.BottomCenter,
                },
                Focusable = false,
            };
            toastText = new TextBox("C_TextBoxSingleLine_01")
            {
                Name = "ToastText",
                LayoutParam = { WidthResizePolicy = ResizePolicyTypes.FillToParent },
            };
            toastLayout.Add(toastText);
            CommonFunctions.GetPopupParent()?.Add(toastLayout);
        }

        public bool ShowView(string text, CommonDefines.ToastType type = CommonDefines.ToastType.eDefault)
        {
            Render();
            toastText.Text = text;
            toastLayout.RaiseToTop();
            toastLayout.Show();
            VoiceGuideMgr.Instance.VoiceGuide(text, false);
            // Without this, an older timer could hide a newer toast early: toast A shown at 0 s
            // and toast B at 2 s would see B hidden at 3 s.
            hideTimer?.Stop();
            // The update-all toast gets no timer and stays until HideView is called.
            if (type != CommonDefines.ToastType.eDimUpdateAll)
            {
                hideTimer = new Timer(TOAST_SHOW_TIME);
                hideTimer.Tick += (s, e) =>
                {
                    HideView();
                    // Returning false makes the timer fire only once.
                    return false;
                };
                hideTimer.Start();
            }
            return true;
        }

        public void HideView()
        {
            // Can be called before any toast was shown, since every step is null-checked.
            hideTimer?.Stop();
            hideTimer = null;
            toastLayout?.Hide();
        }
    }
}
