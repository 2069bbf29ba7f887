// Stand-in for the NUI touch event data that the store's pointer handlers take (Tizen.NUI.BaseComponents.View).
namespace Tizen.NUI.BaseComponents
{
    public partial class View
    {
        public partial class TouchEventArgs : global::System.EventArgs
        {
        }
    }
}
