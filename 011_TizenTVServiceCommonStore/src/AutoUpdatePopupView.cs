using System;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// Shown when an auto-update round ends short of storage: the devices that lack room and how much each
    /// needs (AutoUpdateViewModel, from WAS). "Delete App" opens the delete popup, which frees room on them;
    /// "Close", Back or a minute without keys close it.
    /// </summary>
    internal class AutoUpdatePopupView : BasePopupView
    {
        private const int BUTTON_DELETE = 0;
        private const int BUTTON_CLOSE = 1;
        private Layout customerLayout;

        public AutoUpdatePopupView()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            ViewName = "AutoUpdatePopupView";
        }

        public override void ShowView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            PopupController.NotifyPopupShow(CommonDefines.PopupType.AutoUpdatePopup);
            base.ShowView(viewInfo);
            baseBgView.KeyEvent += KeyEventHandler;
        }

        public override void HideView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            PopupController.NotifyPopupHide(CommonDefines.PopupType.AutoUpdatePopup);
            if (baseBgView != null)
            {
                baseBgView.KeyEvent -= KeyEventHandler;
            }
            CommonFunctions.ComponentDispose(customerLayout);
            customerLayout = null;
            base.HideView(viewInfo);
        }

        /// <summary>The message, then one line a device: its path and the room it needs.</summary>
        protected override void RenderContentView()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            basePopup.MessageText = StoreResources.GetText("COM_TV_SID_AUTOMATIC_UPDATE_NOT_COMPLEDTED_INSUFFICIENT");
            customerLayout = new Layout(LayoutTypes.LinearVertical);
            customerLayout.Name = CommonDefines.Name_Popup_AutoUpdate_DeviceList;
            customerLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            customerLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            foreach (object device in AutoUpdateViewModel.AutoUpdateCollection.GetDataList())
            {
                ListItemModel model = ListItemCollection.ConvertModelData(device as LitJson.JsonData, ViewName);
                if (model == null)
                {
                    continue;
                }
                TextBox deviceText = new TextBox();
                deviceText.Text = model.MainText + " : " + StoreResources.GetText("COM_TV_SID_NEEDED") + " " + ConvertFunction.ConvertSize(model.SubText);
                customerLayout.Add(deviceText);
            }
            basePopup.AddToCustom(customerLayout);
        }

        protected override void RenderButtonView()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            basePopup.ButtonCount = 2;
            basePopup.SetButtonText(BUTTON_DELETE, StoreResources.GetText("TV_SID_DELETE_APP"));
            basePopup.SetButtonText(BUTTON_CLOSE, StoreResources.GetText("COM_SID_CLOSE"));
        }

        protected override void SetFocusRule()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            basePopup.FocusedButtonIndex = BUTTON_DELETE;
        }

        protected override bool TimerTick(object source, EventArgs e)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            Router.GetInstance().Back();
            return false;
        }

        protected override void OnPopupButtonClicked(object sender, PopupBase.ButtonEventArgs e)
        {
            AppsLogger.Log("ButtonIndex: " + e.ButtonIndex, AppsLogger.LogLevel.LOG_ERROR);
            if (e.ButtonIndex == BUTTON_DELETE)
            {
                // No model and no parameter: the delete popup offers the devices short of room for the update.
                PopupController.ShowPopup(CommonDefines.PopupType.DeletePopup);
            }
            else if (e.ButtonIndex == BUTTON_CLOSE)
            {
                Router.GetInstance().Back();
            }
        }
    }
}
