// Stand-in for the NUI hover event that the Apps tab's setting tile handles: the host delivers no
// pointer events, keys alone reach the tiles here.
using System;

namespace Tizen.NUI
{
    public partial class Hover
    {
        public PointStateType GetState(uint point) => PointStateType.Leave;
    }
}

namespace Tizen.NUI.BaseComponents
{
    public partial class View
    {
        public partial class HoverEventArgs : EventArgs
        {
            public Hover Hover { get; set; } = new Hover();
        }
    }
}
