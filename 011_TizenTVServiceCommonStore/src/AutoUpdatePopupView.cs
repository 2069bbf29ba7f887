using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// Shown when an auto-update round ends short of storage: the devices that lack room and how much each
    /// needs (AutoUpdateViewModel, from WAS). "Delete App" opens the delete popup, which frees room on them;
    /// "Close" closes it.
    /// </summary>
    internal class AutoUpdatePopupView : RoutedPopupView
    {
        private const int BUTTON_DELETE = 0;
        private const int BUTTON_CLOSE = 1;

        public AutoUpdatePopupView()
        {
            ViewName = "AutoUpdatePopupView";
        }

        /// <summary>The message, then one line a device: its path and the room it needs.</summary>
        protected override void RenderContentView()
        {
            basePopup.MessageText = StoreResources.GetText("COM_TV_SID_AUTOMATIC_UPDATE_NOT_COMPLEDTED_INSUFFICIENT");
            Layout deviceList = new Layout(LayoutTypes.LinearVertical);
            deviceList.Name = CommonDefines.Name_Popup_AutoUpdate_DeviceList;
            foreach (object device in AutoUpdateViewModel.AutoUpdateCollection.GetDataList())
            {
                ListItemModel model = ListItemCollection.ConvertModelData(device as LitJson.JsonData, ViewName);
                if (model != null)
                {
                    TextBox deviceText = new TextBox();
                    deviceText.Text = model.MainText + " : " + StoreResources.GetText("COM_TV_SID_NEEDED") + " " + ConvertFunction.ConvertSize(model.SubText);
                    deviceList.Add(deviceText);
                }
            }
            basePopup.AddToCustom(deviceList);
        }

        protected override void RenderButtonView()
        {
            basePopup.ButtonCount = 2;
            basePopup.SetButtonText(BUTTON_DELETE, StoreResources.GetText("TV_SID_DELETE_APP"));
            basePopup.SetButtonText(BUTTON_CLOSE, StoreResources.GetText("COM_SID_CLOSE"));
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
