using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// The search screen's animations: the partial (voice) strip growing into the full result page and the
    /// item information fading in over its tile. The toolkit's animations end at once here, so each only
    /// puts the views in their end state.
    /// </summary>
    public class ViewAnimation
    {
        public static readonly ViewAnimation Instance = new ViewAnimation();

        private RootLayout growingRoot;
        private TextBox infoTitle;

        public void PartialToFullViewAnimationStart(RootLayout root)
        {
            growingRoot = root;
            growingRoot?.Show();
        }

        public void PartialToFullViewAnimationEnd()
        {
            growingRoot = null;
        }

        public void InfoAnimationPlay(TextBox title, Layout infoBg)
        {
            infoTitle = title;
            infoBg?.Show();
            title?.Show();
        }

        public void InfoAnimationDestroy()
        {
            infoTitle = null;
        }
    }
}
