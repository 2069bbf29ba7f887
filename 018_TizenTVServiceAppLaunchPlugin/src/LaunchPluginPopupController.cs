using System;
using System.Text.Json.Nodes;

namespace Tizen.TV.Service.AppLaunchPlugin
{
    /// <summary>
    /// Shows the launch flow's popups (sign-in, update, gamepad, age) as message boxes of the
    /// SAFMessageBoxPlugin, focused back on the caller's last focused view when they close, and
    /// keeps which one is on screen. The reply reaches the callback as {"result":n[,"appId"]}.
    /// The first screen's update popup (CSFUpdatePopup) is the update popup: the same texts and
    /// buttons, Update and Update Later replying 2 and 3.
    /// </summary>
    internal class LaunchPluginPopupController
    {
        public static LaunchPluginPopupController Instance = new LaunchPluginPopupController();

        private bool bIsBasicPopupShow = false;
        private LaunchPluginDefines.PopupType nCurrentBasicType = LaunchPluginDefines.PopupType.NONE;

        public void Init()
        {
            LaunchPluginLogger.Log("");
            bIsBasicPopupShow = false;
            nCurrentBasicType = LaunchPluginDefines.PopupType.NONE;
        }

        public void ShowPopup(LaunchPluginDefines.PopupType type, JsonObject info, Action<string> cb)
        {
            LaunchPluginLogger.Log("type = " + type);
            bIsBasicPopupShow = true;
            nCurrentBasicType = type;
            MsgBoxPluginWrapper.Instance.ShowMsgBox(type == LaunchPluginDefines.PopupType.CSFUpdatePopup ? LaunchPluginDefines.PopupType.NeedUpdatePopup : type, LaunchPluginCommonUtils.GetLastFocusWgt(), info, cb);
        }

        /// <summary>
        /// Closes the popup on screen, if any. The popup's own teardown then calls HidePopup.
        /// </summary>
        public void HideBasicPopup()
        {
            LaunchPluginLogger.Log("bIsBasicPopupShow = " + bIsBasicPopupShow + ", nCurrentBasicType = " + nCurrentBasicType);
            if (bIsBasicPopupShow)
            {
                MsgBoxPluginWrapper.Instance.HideView();
            }
        }

        /// <summary>
        /// Called by the popups once they are gone.
        /// </summary>
        public void HidePopup()
        {
            LaunchPluginLogger.Log("");
            bIsBasicPopupShow = false;
            nCurrentBasicType = LaunchPluginDefines.PopupType.NONE;
        }
    }
}
