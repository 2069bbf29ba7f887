using LitJson;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// The page of the "smartHubInfo" deep link: a modal message box with Smart Hub's state (WAS's debug
    /// information). Its button, or closing it, ends the store (PopupController.DetailBoxTypeOfSmarthub).
    /// </summary>
    class SmartHubView : BaseView
    {
        public SmartHubView()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            ViewName = "SmartHubView";
        }

        public override void ShowView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            JsonData data = new JsonData();
            data["msgBoxType"] = (int)CommonDefines.MsgBoxType.eMsgBoxTypeSmarthubInfoView;
            PopupController.ShowPopup(CommonDefines.PopupType.MessageBox, null, data);
        }
    }
}
