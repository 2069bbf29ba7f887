// Stand-in for the FLUX toolkit's popups (Tizen.TV.FLUX.Component.PopupBase) beyond the shared one: the appear
// animation, which ends at once.
namespace Tizen.TV.FLUX.Component
{
    public partial class PopupBase
    {
        public void ShowWithAppearAnimation() => Show();
    }
}
