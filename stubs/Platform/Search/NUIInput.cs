// Stand-in for the NUI pointer input the search plug-in hooks (Tizen.NUI): touch and hover events on a view and the
// gesture detectors. There is no pointer here: the events exist and are never raised by the host.
using System;
using System.Collections.Generic;

namespace Tizen.NUI
{
    public enum PointStateType
    {
        Started,
        Down = Started,
        Finished,
        Up = Finished,
        Motion,
        Leave,
        Stationary,
        Interrupted,
    }

    public partial class Touch
    {
        public PointStateType GetState(uint point) => PointStateType.Finished;
    }

    public partial class Hover
    {
        public PointStateType GetState(uint point) => PointStateType.Finished;
    }

    public partial class GestureDetector : BaseHandle
    {
        private readonly List<Tizen.NUI.BaseComponents.View> attached = new List<Tizen.NUI.BaseComponents.View>();

        public void Attach(Tizen.NUI.BaseComponents.View view) => attached.Add(view);

        public void DetachAll() => attached.Clear();
    }

    public partial class PanGestureDetector : GestureDetector
    {
    }

    public partial class TapGestureDetector : GestureDetector
    {
    }

    public partial class LongPressGestureDetector : GestureDetector
    {
    }
}

namespace Tizen.NUI.BaseComponents
{
    public partial class View
    {
        public event EventHandlerWithReturnType<object, TouchEventArgs, bool> TouchEvent;

        public event EventHandlerWithReturnType<object, HoverEventArgs, bool> HoverEvent;

        public event EventHandler<ChildRemovedEventArgs> ChildRemoved;

        public partial class TouchEventArgs : EventArgs
        {
            public Touch Touch { get; set; } = new Touch();
        }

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
