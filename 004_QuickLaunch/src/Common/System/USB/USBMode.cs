/*
 * USB switch modes; ActionHandler requests ResetMode before launching Control UI.
 */
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Util.Logger;
using Tizen.TV.System;

namespace QuickLaunch.Common.System.USB
{
    public enum USBMode
    {
        MonitorMode = 0,
        ResetMode
    }
}
