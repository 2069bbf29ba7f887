// Stand-in for the contents browser app's detail page of a program (Tizen.TV.ContentsBrowserDetail.CommonTerra), which
// search shows over its results: the page shows the content's id and a Back button, which keeps the focus; the button
// or the Back key closes it through the exit callback that search hands in.
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.ContentsBrowserDetail
{
    public class CommonTerra : SAFBaseView
    {
        private readonly Action exitCallback;
        private readonly ButtonBasicText backButton;

        public CommonTerra(View parent, string callerId, string contentId, Action exitCallback, string viewType)
        {
            Name = "ContentsBrowserDetail";
            this.exitCallback = exitCallback;
            Add(new TextBox { Name = "ContentId", Text = contentId });
            backButton = new ButtonBasicText(null, "Back") { Name = "Back", Focusable = true };
            backButton.KeyEvent += OnKey;
            Add(backButton);
            parent.Add(this);
        }

        public override void ShowView(object viewInfo = null)
        {
            Show();
            FocusManager.Instance.SetCurrentFocusView(backButton);
        }

        private bool OnKey(object sender, View.KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down && (e.Key.KeyPressedName == "Return" || e.Key.KeyPressedName == "XF86Back"))
            {
                exitCallback?.Invoke();
                return true;
            }
            // The page holds the focus: an arrow does not move it to the results behind it.
            return e.Key.KeyPressedName is "Left" or "Right" or "Up" or "Down";
        }
    }
}
