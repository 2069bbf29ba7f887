/*
 * Shows and hides a numeric input pad that runs as a separate application, started through an
 * AppControl request, and tracks the pad's state through a vconf key. RenderView saves and clears
 * the parent view's four directional focus neighbours, then sends the launch request. HideView
 * resends the same AppControl with a hide command. When the vconf status changes to anything but
 * shown, the saved neighbours are put back on the parent and InputBackEvent reports the status.
 * The listener is registered in the constructor and removed in Dispose.
 */
using Tizen.Applications;
using Tizen.NUI.BaseComponents;
using Tizen.TV.System;

namespace CSServiceProvider
{
    public class InputBackEventArgs : EventArgs
    {
        public object? UserData { get; set; }

        public InputBackEventArgs(object userData)
        {
            UserData = userData;
        }
    }

    public class NumberPadView
    {
        public event EventHandler<NumPadStatus>? InputBackEvent = null;

        /// <summary>
        /// A single AppControl is reused for every request, so ExtraData entries added by one call
        /// are still present for the next.
        /// </summary>
        AppControl appControl = new AppControl();
        bool isNumberPadShow = false;
        View? parentView = null;
        View? LeftFocusableView = null;
        View? RightFocusableView = null;
        View? UpFocusableView = null;
        View? DownFocusableView = null;

        public NumberPadView()
        {
            appControl.ApplicationId = "org.tizen.function-osd";
            SetVconfListener();
        }

        public void Dispose()
        {
            Log.Info("");
            HideView();
            InputBackEvent = null;
            UnsetVconfListener();
        }

        public void RenderView(View view)
        {
            Log.Info("");
            parentView = view;
            SaveAndBlockFocus(parentView);
            try
            {
                // Removes the hide command left by an earlier HideView, so this request launches
                // the pad instead of hiding it.
                appControl.ExtraData?.Remove("cmd");
                appControl.ExtraData?.Add("launch_mode", "launch_no_toggle");
                appControl.ExtraData?.Add("skipdone","skip");
                appControl.ExtraData?.Add("type", "NUM_ZIP");
                AppControl.SendLaunchRequest(appControl);
            }
            catch (Exception e)
            {
                Log.Err("Exception: " + e.Message);
            }
        }

        /// <summary>
        /// Keeps the view's neighbours in fields and sets them to null, so directional keys cannot
        /// move focus out of the view while the pad is up. A later call overwrites the saved set.
        /// </summary>
        void SaveAndBlockFocus(View view)
        {
            if (view == null) return;
            LeftFocusableView = view.LeftFocusableView;
            RightFocusableView = view.RightFocusableView;
            UpFocusableView = view.UpFocusableView;
            DownFocusableView = view.DownFocusableView;
            view.LeftFocusableView = null;
            view.RightFocusableView = null;
            view.DownFocusableView = null;
            view.UpFocusableView = null;
        }
        void ResaveOldFocusRule(View view)
        {
            if (view == null) return;
            view.LeftFocusableView = LeftFocusableView;
            view.RightFocusableView = RightFocusableView;
            view.DownFocusableView = DownFocusableView;
            view.UpFocusableView = UpFocusableView;
        }

        public void HideView()
        {
            try
            {
                appControl.ExtraData?.Add("cmd", "hide");
                AppControl.SendLaunchRequest(appControl);
            }
            catch (Exception e)
            {
                Log.Err("Exception: " + e.Message);
            }
        }

        unsafe void SetVconfListener()
        {
            Log.Info("");
            Vconf.NotifyKeyChanged(CommonDefines.NUMBERPAD_STATUS, OnNumberPadStatusChanged, 0);
        }

        void UnsetVconfListener()
        {
            Log.Info("");
            Vconf.IgnoreKeyChanged(CommonDefines.NUMBERPAD_STATUS, OnNumberPadStatusChanged);
        }

        unsafe void OnNumberPadStatusChanged(nint node, nint userData)
        {
            Log.Info("");
            int value;
            Vconf.GetInt(CommonDefines.NUMBERPAD_STATUS, out value);
            Log.Info($"Number pad vconf status: {value} ");

            // Any value other than the shown status, not only a hidden one, restores focus and
            // notifies listeners with that value.
            if ((int)NumPadStatus.NUMBERPAD_SHOW == value)
            {
                isNumberPadShow = true;
            }
            else
            {
                isNumberPadShow = false;

                ResaveOldFocusRule(parentView);
                InputBackEvent?.Invoke(this, (NumPadStatus)value);
            }
        }
    }
}
