/*
 * Shows one transient toast through an eagerly created singleton. Show builds a transparent root
 * and a background layout on demand, then creates the toast from the "content" and "type"
 * parameters. When a toast exists it is shown, the widget is registered with BPIFactory and a
 * 3-second timer is started. The timer tick calls OnHide, which disposes the toast, background and
 * root and unregisters. AppsTabToastPopupInfo exposes the singleton's Show and OnHide as the show
 * and hide delegates under its command name.
 */
using System.Collections.Generic;
using System.Text.Json.Nodes;
using Tizen.NUI;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.AppsCommon;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.NUI.BaseComponents;
using System.Globalization;

namespace Tizen.TV.Service.AppsTab.Widget
{
    public class AppsTabToastPopup: ExternalWidget
    {
        private JsonObject extraParams;
        protected Layout rootLayout;
        private Layout bgLayout;
        private PopupToast toastPopup;
        private Timer timer;
        /// <summary>
        /// Created at type initialization; AppsTabToastPopupInfo binds its delegates to this
        /// instance.
        /// </summary>
        private static AppsTabToastPopup instance = new AppsTabToastPopup();
        public static AppsTabToastPopup Instance {
            get {
                return instance;
            }
        }

        public AppsTabToastPopup()
        {
            AppsCommonLogger.Debug(" ");
        }

        public void OnShow()
        {
        }

        /// <summary>
        /// param must be non-null because it is dereferenced for logging. Each piece is built only
        /// while null, so calling Show while a toast is up keeps the old text, re-adds it and
        /// restarts the 3-second timer.
        /// </summary>
        public void Show(Dictionary<string, string> param, ServiceManager.ReplyCallback callback = null)
        {
            AppsCommonLogger.Debug("Show, param : " + param.ToString());

            if (rootLayout == null)
            {
                CreateRootLayout();
            }
            if (bgLayout == null)
            {
                RenderBgLayout();
            }
            if (toastPopup == null)
            {
                string text = string.Empty;
                if (param.ContainsKey("content"))
                {
                    text = param["content"];
                }
                // -1 is the "no type" marker: without a "type" key no toast is rendered and the
                // show block below is skipped.
                AppsCommonDefine.ATToastType toastType = (AppsCommonDefine.ATToastType)(-1);
                if (param.ContainsKey("type"))
                {
                    // A failed parse leaves typeIndex at 0, so "abc" yields type value 0 and a
                    // toast is still rendered; only "-1" suppresses it.
                    int.TryParse(param["type"].ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out int typeIndex);
                    toastType = (AppsCommonDefine.ATToastType)typeIndex;
                }
                if (toastType != (AppsCommonDefine.ATToastType)(-1))
                {
                    RenderToast(text, toastType);
                }
            }

            // Without a toast, the root and background stay created but nothing is shown,
            // registered or timed.
            if (toastPopup != null && bgLayout != null)
            {
                rootLayout.RaiseToTop();
                bgLayout.Add(toastPopup);

                rootLayout.UpdateLayout();
                bgLayout.Show();
                toastPopup.Show();

                BPIFactory.GetInstance().RegisterWidget(this);
                // Auto-hide after 3 seconds through TimerTick.
                StartTimer(3000);
            }
        }

        private void CreateRootLayout()
        {
            AppsCommonLogger.Debug();
            if (rootLayout == null)
            {
                rootLayout = new RootLayout(Window.Instance.GetDefaultLayer());
                rootLayout.BackgroundColor = Color.Transparent;
                rootLayout.Name = "AppsTabToastPopupRoot";
                rootLayout.LayoutParam.Align = Aligns.MiddleCenter;
                rootLayout.Focusable = true;
            }
        }

        private void RenderBgLayout()
        {
            if (bgLayout == null)
            {
                bgLayout = new Layout();
                bgLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.ExpandToParent;
                bgLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.ExpandToParent;
                bgLayout.LayoutParam.Align = Aligns.MiddleCenter;
                bgLayout.BackgroundColor = Color.Transparent;
                rootLayout.Add(bgLayout);
            }
        }
        /// <summary>
        /// BOTTOM_2LINE and INFO use the multi-line P_PopupToast_03 style with the taller height;
        /// every other type gets the single-line style.
        /// </summary>
        private void RenderToast(string text, AppsCommonDefine.ATToastType type = (AppsCommonDefine.ATToastType)(-1))
        {
            AppsCommonLogger.Debug("type: " + type.ToString());

            if (toastPopup == null)
            {
                if (type == AppsCommonDefine.ATToastType.BOTTOM_2LINE || type == AppsCommonDefine.ATToastType.INFO)
                {
                    toastPopup = new PopupToast("P_PopupToast_03");
                    toastPopup.UnitSize = new UnitSize(AppsCommonDefine.POPUP_TOAST_W, AppsCommonDefine.POPUP_TOAST_MULTILINE_H);
                }
                else
                {
                    toastPopup = new PopupToast("P_PopupToast_01");
                    toastPopup.UnitSize = new UnitSize(AppsCommonDefine.POPUP_TOAST_W, AppsCommonDefine.POPUP_TOAST_SINGLELINE_H);
                }

                toastPopup.MessageText = text;
                // The Message element is restyled only when it is a TextBox; otherwise the style's
                // own text settings stay.
                var Message = toastPopup.GetElement("Message");
                AppsCommonLogger.Debug("component :" + Message);
                if (Message != null)
                {
                    TextBox comp = Message as TextBox;
                    if (comp != null)
                    {
                        comp.PointSize = AppsCommonDefine.FONT_SIZE_28;
                        comp.TextWeight = AppsCommonDefine.FONT_TYPE_500;
                        comp.ThemeTextColorChip = AppsCommonDefine.TEXT_COLOR_CHIP_BASIC_1100;
                    }
                }

                toastPopup.UpdateLayout();
            }
        }

        /// <summary>
        /// Stops any running timer first so re-showing restarts the countdown instead of stacking
        /// timers.
        /// </summary>
        protected void StartTimer(uint millisecond = 3000)
        {
            AppsCommonLogger.Debug("StartTime !!!");
            StopTimer();
            timer = new Timer(millisecond);
            timer.Tick += TimerTick;
            timer.Start();
        }

        protected void StopTimer()
        {
            AppsCommonLogger.Debug("StopTimer !!!");
            if (timer != null)
            {
                timer.Stop();
                timer.Tick -= TimerTick;
                timer.Dispose();
                timer = null;
            }
        }

        /*
         * Automatically hide when Timer is over.
         */
        protected bool TimerTick(object source, global::System.EventArgs e)
        {
            AppsCommonLogger.Debug("TimerTick !!!");
            OnHide();
            return false;
        }

        /// <summary>
        /// Tears down children before the root and lowers the root before disposing it. Null checks
        /// let it run again with nothing shown, where it only unregisters again.
        /// </summary>
        public void OnHide()
        {
            AppsCommonLogger.Debug();

            StopTimer();

            if (toastPopup != null)
            {
                toastPopup.Hide();
                toastPopup.Dispose();
                toastPopup = null;
            }
            if (bgLayout != null)
            {
                bgLayout.Dispose();
                bgLayout = null;
            }

            if (rootLayout != null)
            {
                rootLayout.LowerToBottom();
                rootLayout.Dispose();
                rootLayout = null;
            }

            BPIFactory.GetInstance().UnregisterWidget(this);
        }
    }

    public  class AppsTabToastPopupInfo : AppsTabWidgetInfo
    {
        private static AppsTabToastPopupInfo instance = new AppsTabToastPopupInfo();
        public static AppsTabToastPopupInfo GetInstance()
        {
            return instance;
            }
        /// <summary>
        /// Show and OnHide match the DelegateShow and DelegateHide signatures, so the singleton's
        /// methods are attached directly.
        /// </summary>
        public AppsTabToastPopupInfo()
        {
            AppsCommonLogger.Debug("AppsTabToastPopupInfo");
            Command = "AppsTabToastPopupInfo";
            Doxygen = "key: uiJson, value: {title, comp, number}";
            OnShow += AppsTabToastPopup.Instance.Show;
            OnHide += AppsTabToastPopup.Instance.OnHide;
        }
    }
}
