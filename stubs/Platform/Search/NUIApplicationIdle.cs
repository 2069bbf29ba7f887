// Stand-in for NUIApplication.AddIdle: the idle callback is posted to the host loop, which runs it once the
// current event is done.
using System;
using Platform;

namespace Tizen.NUI
{
    public partial class NUIApplication
    {
        public bool AddIdle(Delegate func)
        {
            Host.Post(() => func.DynamicInvoke());
            return true;
        }
    }
}
