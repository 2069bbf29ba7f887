/*
 * Shows a short toast message above other content and hides it again after three seconds. On first
 * use, ShowView builds a transparent full-size background layout on the shared popup parent and a
 * toast component. It then raises the parent to the top, shows both, starts the timer and, when
 * text-to-speech is on, reads the message aloud. HideView, called from the timer tick or directly,
 * stops the timer, lowers the parent and disposes both views, so the next ShowView builds them
 * again. The single instance is reached through Instance because the constructor is private.
 */
using System;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.AppLaunchPlugin
{
    internal class LaunchPluginToastPopupView
    {
        private Layout bgLayout;
        private PopupToast toastPopup;
        private Timer toastTimer;
        private static LaunchPluginToastPopupView ToastInstance = new LaunchPluginToastPopupView();
        public static LaunchPluginToastPopupView Instance
        {
            get
            {
                return ToastInstance;
            }
        }
        private LaunchPluginToastPopupView()
        {
        }

        void RenderBgLayout()
        {
            // Built once and added to the popup parent; it fills the parent and stays transparent
            // so only the toast shows.
            if (bgLayout == null)
            {
                bgLayout = new Layout(LayoutTypes.RelativeLayout);
                bgLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fill;
                bgLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fill;
                bgLayout.LayoutParam.Align = Aligns.Center;
                bgLayout.BackgroundColor = Color.Transparent;
                LaunchPluginCommonUtils.GetPopupParent().Add(bgLayout);
            }
        }

        void RenderToast(string text)
        {
            // The text is set only when the toast is built, so a ShowView while a toast is still
            // up keeps the earlier message; after HideView, the next call uses the new text.
            if (toastPopup == null)
            {
                toastPopup = new PopupToast("P_PopupToast_01");
                toastPopup.MessageText = text;
                toastPopup.UnitSize = new UnitSize(LaunchPluginOSDDefines.POPUP_TOAST_W, LaunchPluginOSDDefines.POPUP_TOAST_SINGLELINE_H);
                toastPopup.BackgroundColor = Color.Transparent;
                toastPopup.UpdateLayout();
            }
        }

        public void ShowView(string text)
        {
            LaunchPluginLogger.Log("toastPopup :" + toastPopup?.ToString());
            if (bgLayout == null)
            {
                RenderBgLayout();
            }
            if (toastPopup == null)
            {
                RenderToast(text);
            }
            if (toastPopup != null && bgLayout != null)
            {
                LaunchPluginCommonUtils.GetPopupParent().RaiseToTop();
                bgLayout.Add(toastPopup);
                LaunchPluginCommonUtils.GetPopupParent().UpdateLayout();
                bgLayout.Show();
                toastPopup.Show();
                // CreateTimer stops any running timer first, so each show restarts the full
                // three-second countdown.
                CreateTimer();
                if (LaunchPluginTTSWrapper.GetInstance().IsTtsOn())
                {
                    LaunchPluginTTSWrapper.GetInstance().Play(text, true);
                }
            }
        }

        public void HideView()
        {
            LaunchPluginLogger.Log("");

            // Stopping the timer first keeps a pending tick from calling HideView again after a
            // direct hide.
            StopTimer();

            // Undoes the RaiseToTop done in ShowView.
            LaunchPluginCommonUtils.GetPopupParent().LowerToBottom();
            if (toastPopup != null)
            {
                toastPopup.Hide();
                LaunchPluginCommonUtils.ComponentDispose(toastPopup);
                // Resetting the fields to null after disposal lets the null checks in ShowView
                // rebuild the views next time.
                toastPopup = null;
            }
            if (bgLayout != null)
            {
                LaunchPluginCommonUtils.ComponentDispose(bgLayout);
                bgLayout = null;
            }
        }

        void CreateTimer()
        {
            StopTimer();
            LaunchPluginLogger.Log("CreateTimer! ");
            // The interval is in milliseconds, so the toast is hidden 3000 ms after it is shown.
            toastTimer = new Timer(3000);
            toastTimer.Tick += TimerTick;
            toastTimer.Start();
        }

        public void StopTimer()
        {
            LaunchPluginLogger.Log("StopTimer! ");
            if (toastTimer != null)
            {
                toastTimer.Stop();
                toastTimer.Tick -= TimerTick;
                toastTimer.Dispose();
                toastTimer = null;
            }
        }
        bool TimerTick(object source, EventArgs e)
        {
            LaunchPluginLogger.Log("");
            HideView();
            // Returning false tells the NUI timer not to fire again.
            return false;
        }
    }
}
