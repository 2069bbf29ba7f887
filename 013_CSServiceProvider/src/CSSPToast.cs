/*
 * Shows one toast popup centred on the window, speaks its text, and hides it after five seconds.
 * The single shared instance holds the popup, the layer it sits in and the auto-hide timer.
 * ShowView creates the popup when none exists, places it in a new top layer and restarts the
 * timer. Either the timer tick or DestroyView then removes the layer and disposes the popup, so
 * the next ShowView builds a fresh one.
 */
using System;
using Tizen.Applications;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;
using Color = Tizen.NUI.Color;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using Newtonsoft.Json.Serialization;

namespace CSServiceProvider
{
    class CSSPToast
    {
        /// <summary>
        /// Created eagerly, and the constructor is private, so Instance is the only way to reach
        /// the toast state.
        /// </summary>
        private static CSSPToast ToastInstance = new CSSPToast();
        public static CSSPToast Instance { get { return ToastInstance; } }
        private Layer layer = null;
        private PopupToast toastPopup = null;
        private Timer timer = null;

        private CSSPToast()
        {
        }

        public void ShowView(string text)
        {
            Log.Info("");

            // The popup is built only when none exists; a call while one is still showing reuses
            // it and just replaces the message text.
            if (toastPopup == null)
            {
                toastPopup = new PopupToast("P_PopupToast_01");
                toastPopup.PositionUsesPivotPoint = true;
                toastPopup.ParentOrigin = ParentOrigin.Center;
                toastPopup.PivotPoint = PivotPoint.Center;
                toastPopup.UnitSizeWidth = 60;
                toastPopup.UnitSizeHeight = 10;
            }
            toastPopup.MessageText = text;
            toastPopup.Show();
            toastPopup.RaiseToTop();
            // Restarting the timer on every call gives each new message a full five seconds on
            // screen.
            StartTimer();
            AddPopupToLayer(toastPopup);
            TtsUtil.Instance.Play(text);
        }

        public void DestroyView()
        {
            Log.Info("");
            if (toastPopup != null)
            {
                // The layer is null once the popup has been taken out of it, and removal is
                // skipped in that case.
                if (layer != null)
                {
                    RemovePopupFromLayer(toastPopup);
                }

                toastPopup.Hide();
                toastPopup.Dispose();
                toastPopup = null;
            }
            // The Tick handler is detached and the timer disposed, so no pending tick runs after
            // the popup is gone.
            if (timer != null)
            {
                timer.Stop();
                timer.Tick -= AutoHideToastPopupTimer;
                timer.Dispose();
                timer = null;
            }
        }

        private void StartTimer()
        {
            Log.Info("");
            StopTimer();
            // Interval in milliseconds, so the toast auto-hides after 5 seconds.
            timer = new Timer(5000);
            timer.Tick += AutoHideToastPopupTimer;
            timer.Start();
        }

        private void AddPopupToLayer(PopupToast toastPopup)
        {
            // The popup's layout is updated first. It then goes into its own new layer, which is
            // added to the window and raised above the other layers so the toast draws on top.
            toastPopup.UpdateLayout();
            layer = new Layer();

            Window window = Window.Instance;
            window.AddLayer(layer);

            layer.Add(toastPopup);
            layer.RaiseToTop();
        }

        private void RemovePopupFromLayer(PopupToast toastPopup)
        {
            Window window = Window.Instance;
            window.RemoveLayer(layer);

            layer.Remove(toastPopup);
            layer = null;
        }

        private void StopTimer()
        {
            Log.Info("");
            if (timer != null)
            {
                timer.Stop();
                timer.Tick -= AutoHideToastPopupTimer;
                timer.Dispose();
                timer = null;
            }
        }

        private bool AutoHideToastPopupTimer(object source, EventArgs e)
        {
            Log.Info("");

            RemovePopupFromLayer(toastPopup);
            toastPopup.Hide();
            toastPopup.Dispose();
            toastPopup = null;

            // Returning false from a NUI timer tick stops the timer, so the popup is hidden once
            // per StartTimer.
            return false;
        }

        private void TtsForToastPopup(string ttsText)
        {
            Log.Info("");
        }
    }
}
