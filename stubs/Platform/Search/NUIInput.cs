// Stand-in for the NUI pointer input the search plug-in hooks beyond the shared one (Tizen.NUI): hover events, the
// long-press detector and the child-removed event. There is no pointer here: the events exist and the host never
// raises them.
using System;

namespace Tizen.NUI
{
    public partial class Hover
    {
        public PointStateType GetState(uint point) => PointStateType.Finished;
    }

    public partial class LongPressGestureDetector : BaseHandle
    {
        public void Attach(Tizen.NUI.BaseComponents.View view) { }

        public void DetachAll() { }
    }
}

namespace Tizen.NUI.BaseComponents
{
    public partial class View
    {
        public event EventHandlerWithReturnType<object, HoverEventArgs, bool> HoverEvent;

        public event EventHandler<ChildRemovedEventArgs> ChildRemoved;

        public partial class HoverEventArgs : EventArgs
        {
            public Hover Hover { get; set; } = new Hover();
        }

        public partial class ChildRemovedEventArgs : EventArgs
        {
            public View Removed { get; set; }
        }
    }
}
