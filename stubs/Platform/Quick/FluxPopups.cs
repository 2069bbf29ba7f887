// Stand-in for the FLUX toolkit's popups (Tizen.TV.FLUX.Component.PopupBase) beyond the shared one: the focused
// button by index, and the appear animation, which ends at once.
using Tizen.NUI;

namespace Tizen.TV.FLUX.Component
{
    public partial class PopupBase
    {
        public int FocusedButtonIndex
        {
            get => buttons.Children.IndexOf(FocusManager.Instance.GetCurrentFocusView());
            set
            {
                if (value >= 0 && value < buttons.ChildCount) FocusManager.Instance.SetCurrentFocusView(buttons.Children[value]);
            }
        }

        public void ShowWithAppearAnimation() => Show();
    }
}
