using System;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// A popup that the router opens by name with the para PopupController fills: while it is shown PopupController
    /// knows it as the popup of its type; Back goes back (BasePopupView's key handler), the first button has the
    /// focus, and a minute without keys goes back too. Its parts go with the popup in BasePopupView.HideView.
    /// </summary>
    internal class RoutedPopupView : BasePopupView
    {
        public override void ShowView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log(ViewName, AppsLogger.LogLevel.LOG_ERROR);
            PopupController.NotifyPopupShow(para.Type);
            base.ShowView(viewInfo);
            baseBgView.KeyEvent += KeyEventHandler;
        }

        public override void HideView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log(ViewName, AppsLogger.LogLevel.LOG_ERROR);
            PopupController.NotifyPopupHide(para.Type);
            if (baseBgView != null)
            {
                baseBgView.KeyEvent -= KeyEventHandler;
            }
            base.HideView(viewInfo);
        }

        protected override void SetFocusRule()
        {
            basePopup.FocusedButtonIndex = 0;
        }

        protected override bool TimerTick(object source, EventArgs e)
        {
            AppsLogger.Log(ViewName, AppsLogger.LogLevel.LOG_ERROR);
            Router.GetInstance().Back();
            return false;
        }
    }
}
