/*
 * Builds a hidden, bottom-aligned root layout on the window's default layer that holds one toast
 * with the given message, plus a timer whose interval is the timeout in milliseconds (3000 by
 * default). ShowToast shows the layout, attaches the tick handler and starts the timer, moves
 * focus to the layout and speaks the message through the TTS manager. When the timer fires, or
 * when HideToast is called directly, the hide event is raised first and Dispose runs after it.
 * Dispose releases the toast, the layout and the timer, and nulls each field, so a later call
 * skips anything already released.
 */
using System;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;

namespace QuickLaunch.Action.ToastPopup.Toast
{
    internal class ToastView : IDisposable
    {
        private RootLayout rootLayout;
        private PopupToast toast;
        private string message;
        private uint timeout;

        public delegate void OnToastPopupEventDelegate();
        /// <summary>
        /// Starts as an empty delegate, so raising it with no subscribers does not throw.
        /// </summary>
        public event OnToastPopupEventDelegate OnToastPopupHide = delegate { };

        private Timer timer;

        public ToastView(string message, uint timeout = 3000)
        {
            this.message = message;
            this.timeout = timeout;

            // Both UI and timer exist after construction, but nothing is visible or counting until
            // ShowToast is called.
            CreateUI();
            CreateTimer();
        }

        private void CreateUI()
        {
            rootLayout = new RootLayout(Window.Instance.GetDefaultLayer(), LayoutTypes.Vertical)
            {
                Name = "CommonPopupVew",
                BackgroundColor = Utility.Hex2Color(0x10171A, 0),
                ClippingMode = ClippingModeType.ClipToBoundingBox,
                Focusable = true,
            };
            rootLayout.LayoutParam.ItemGap = 0;
            rootLayout.LayoutParam.Priority = 1;
            rootLayout.LayoutParam.Align = Aligns.Bottom;

            toast = new PopupToast("P_PopupToast_01")
            {
                UnitSize = new UnitSize(110, 10),
                Focusable = false,
                MessageText = message
            };

            rootLayout.Add(toast);
            // The layout stays hidden until ShowToast reveals it, and UpdateLayout lays out the
            // toast in advance.
            rootLayout.Hide();
            rootLayout.UpdateLayout();
        }

        public void ShowToast()
        {
            // Display the toast popup
            if (rootLayout != null)
            {
                rootLayout.Show();
            }

            // Hide after the timeout
            if (timer != null)
            {
                // The handler is attached only here, so the countdown starts from the show call
                // and not from construction.
                timer.Tick += OnToastTimerTick;
                timer.Start();
            }

            FocusManager.Instance.SetCurrentFocusView(rootLayout);

            Singleton<TTS.TTSManager>.GetInstance().Play(message);
        }

        public void HideToast()
        {
            // The event is raised while the view still exists, and subscribers run before Dispose
            // releases anything.
            OnToastPopupHide();
            Dispose();
        }

        private bool OnToastTimerTick(object source, Timer.TickEventArgs e)
        {
            Log.E("OnToastTimerTick");
            HideToast();
            // Returning false tells the NUI Timer not to repeat, so the toast hides only once per
            // show.
            return false;
        }

        private void CreateTimer()
        {
            timer = new Timer(timeout);
        }

        public void Dispose()
        {
            if (toast != null)
            {
                toast.Dispose();
                toast = null;
            }

            if (rootLayout != null)
            {
                rootLayout.Hide();
                rootLayout.Dispose();
                rootLayout = null;
            }

            // The timer is stopped and its handler detached before it is disposed, so it cannot
            // tick again into this object.
            if (timer != null)
            {
                timer.Stop();
                timer.Tick -= OnToastTimerTick;
                timer.Dispose();
                timer = null;
            }
        }
    }
}
