using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// The settings page's copyright popup: the store's copyright notice, which the settings page fetched from the
    /// store server (SettingViewModel.CopyRightData). "OK" closes it.
    /// </summary>
    internal class SettingCopyRightPopupView : RoutedPopupView
    {
        public SettingCopyRightPopupView()
        {
            ViewName = "SettingCopyRightPopupView";
        }

        /// <summary>The text the popup shows.</summary>
        protected virtual string GetContentText()
        {
            return (ViewModelContainer.GetViewModel("SettingView") as SettingViewModel)?.CopyRightData ?? "";
        }

        protected override void RenderContentView()
        {
            TextArea contentText = new TextArea("C_TextArea_02");
            contentText.Name = ViewName + ".Content";
            contentText.Text = GetContentText();
            basePopup.AddToCustom(contentText);
        }

        protected override void RenderButtonView()
        {
            basePopup.ButtonCount = 1;
            basePopup.SetButtonText(0, StoreResources.GetText("SID_OK"));
        }

        protected override void OnPopupButtonClicked(object sender, PopupBase.ButtonEventArgs e)
        {
            AppsLogger.Log("ButtonIndex: " + e.ButtonIndex, AppsLogger.LogLevel.LOG_ERROR);
            Router.GetInstance().Back();
        }
    }
}
