// Stand-in for the CoBA event manager's key event arguments (FSEventManager.KeyEventArgs).
using System;

namespace Tizen.TV.Service.CoBA.Common
{
    public static partial class FSEventManager
    {
        public partial class KeyEventArgs : EventArgs
        {
        }
    }
}
