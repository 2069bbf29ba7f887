using System;
using LitJson;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// The PIN popup that the router opens by name ("PinPopupView") for the Brazil age-lock view: it shows the PIN
    /// popup plug-in through PinPopupPluginWrapper with the TV's PIN, and tells the lock view once the PIN is accepted.
    /// </summary>
    internal class PinPopupView : BasePopupView
    {
        private const string LockViewAppId = "ShowBrazilLockView";

        public override void ShowView(ViewInfo viewInfo = null)
        {
            EventMediator.On(CommonDefines.EVENT_PIN_ACCEPTED, OnPinAccepted);
            JsonData data = new JsonData();
            data["popupType"] = Convert.ToInt32(CommonDefines.PopupType.PinPopup);
            data["title"] = StoreResources.GetText("COM_SID_UNLOCK_M_UNLOCK");
            data["message"] = StoreResources.GetText("COM_ENTER_YOUR_PIN");
            data["buttonText"] = StoreResources.GetText("COM_SID_CLOSE");
            data["pinCode"] = VconfWrapper.GetString("db/menu/system/change_pin");
            data["appId"] = LockViewAppId;
            PinPopupPluginWrapper.Instance.ShowPinPopup(data, "");
        }

        private void OnPinAccepted(object obj)
        {
            if (obj?.ToString() == LockViewAppId)
            {
                EventMediator.Trigger(CommonDefines.EVENT_PIN_ACCEPTED_LOCKVIEW, null);
            }
        }

        public override void HideView(ViewInfo viewInfo = null)
        {
            EventMediator.Remove(CommonDefines.EVENT_PIN_ACCEPTED, OnPinAccepted);
            base.HideView(viewInfo);
        }
    }
}
