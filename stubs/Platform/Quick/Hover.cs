// Stand-in for NUI hover events (Tizen.NUI.BaseComponents.View.HoverEvent): a TV remote has no pointer, so no
// hover is raised here.
namespace Tizen.NUI
{
    public enum PointStateType
    {
        Started,
        Finished,
        Down,
        Up,
        Motion,
        Leave,
        Stationary,
        Interrupted,
    }

    public partial class Hover : BaseHandle
    {
        public PointStateType GetState(uint point) => PointStateType.Stationary;
    }
}

namespace Tizen.NUI.BaseComponents
{
    public partial class View
    {
        public event EventHandlerWithReturnType<object, HoverEventArgs, bool> HoverEvent;

        public partial class HoverEventArgs : global::System.EventArgs
        {
            public Hover Hover { get; set; }
        }
    }
}
