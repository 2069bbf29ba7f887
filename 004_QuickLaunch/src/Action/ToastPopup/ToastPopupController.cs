/*
 * A singleton controller that keeps at most one toast view and one two-button popup alive at a
 * time. Each Show call first tears down any existing instance, creates, subscribes and shows a new
 * one, then raises OnToastPopupEvent(true). The previous handler is unsubscribed before teardown,
 * so that teardown does not call back into the controller. When the popup completes, the button
 * index and type go out through OnPopupButton, and then the popup is hidden with
 * OnToastPopupEvent(false). A toast's own hide event follows the same pattern through HideToast.
 * Terminate tears down both without raising any event.
 */
using QuickLaunch.Action.ToastPopup.Popup;
using QuickLaunch.Action.ToastPopup.Toast;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;

namespace QuickLaunch.Action.ToastPopup
{
    internal class ToastPopupController : Singleton<ToastPopupController>
    {
        private ToastView toast;
        private TwoButtonPopupView twoButtonPopup;
        /// <summary>
        /// Used only in log messages, to tell which toast is being shown or hidden.
        /// </summary>
        private string toastName;

        public delegate void OnToastPopupEventDelegate(bool show);
        public event OnToastPopupEventDelegate OnToastPopupEvent = delegate { };

        public delegate void OnPopupButtonEvent(int index, TwoButtonPopupView.TwoButtonPopupType type);
        public event OnPopupButtonEvent OnPopupButton = delegate { };

        public ToastPopupController()
        {
        }

        public void Initialize()
        {
        }

        public void Terminate()
        {
            if (toast != null)
            {
                // Unsubscribing first stops the toast's hide event from reaching OnToastHide,
                // which would raise OnToastPopupEvent(false) during shutdown.
                toast.OnToastPopupHide -= OnToastHide;
                toast.HideToast();
            }

            if (twoButtonPopup != null)
            {
                twoButtonPopup.OnCompleted -= OnPopupComplete;
                twoButtonPopup.HidePopup();
                twoButtonPopup.Dispose();
                twoButtonPopup = null;
            }
        }

        public void ShowPopup(Dictionary<string, string> payLoad, TwoButtonPopupView.TwoButtonPopupType type)
        {
            Log.E("ShowPopup");
            if (twoButtonPopup != null)
            {
                twoButtonPopup.OnCompleted -= OnPopupComplete;
                twoButtonPopup.HidePopup();
                twoButtonPopup.Dispose();
                twoButtonPopup = null;
            }

            twoButtonPopup = new TwoButtonPopupView(payLoad, type);
            twoButtonPopup.OnCompleted += OnPopupComplete;
            twoButtonPopup.ShowPopup();

            // Listeners get true even when an earlier popup was just replaced, because the
            // teardown above raises no event.
            OnToastPopupEvent(true);
        }

        private void HidePopup()
        {
            Log.E("HidePopup");
            if (twoButtonPopup != null)
            {
                twoButtonPopup.OnCompleted -= OnPopupComplete;
                twoButtonPopup.HidePopup();
                twoButtonPopup.Dispose();
                twoButtonPopup = null;
            }

            OnToastPopupEvent(false);
        }

        private void OnPopupComplete(int index, TwoButtonPopupView.TwoButtonPopupType type)
        {
            Log.E(index + "");
            OnPopupButton(index + 0, type);
            // The button event goes out before the popup is disposed and before
            // OnToastPopupEvent(false) is raised.
            HidePopup();
        }

        public void ShowToast(string message, uint timeout = 3000)
        {
            toastName = message;
            Log.E("ShowToast [" + toastName + "]");

            // Dispose all toast
            if (toast != null)
            {
                // Detaching the old toast first means replacing it raises no false event right
                // before the true event below.
                toast.OnToastPopupHide -= OnToastHide;
                toast.HideToast();
            }

            toast = new ToastView(message, timeout);
            toast.OnToastPopupHide += OnToastHide;
            toast.ShowToast();
            OnToastPopupEvent(true);
        }

        private void OnToastHide()
        {
            Log.E("OnToastHide [" + toastName + "]");
            // Runs from inside the toast's hide event. HideToast detaches this handler and calls
            // toast.HideToast again, and that nested Dispose releases the view, so the toast's own
            // Dispose afterwards finds nothing left.
            HideToast();
        }

        public void HideToast()
        {
            if (toast != null)
            {
                toast.OnToastPopupHide -= OnToastHide;
                toast.HideToast();
            }
            // Raised even when no toast exists.
            OnToastPopupEvent(false);
        }
    }
}
