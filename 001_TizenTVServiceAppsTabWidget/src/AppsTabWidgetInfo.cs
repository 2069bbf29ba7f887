/*
 * Describes one widget command: its name, a description string, an object slot, and the show and
 * hide delegates. Show takes the request dictionary and an optional reply callback.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.TV.Service.AppsTab.Widget
{
    public delegate void DelegateShow(Dictionary<string, string> dic, ServiceManager.ReplyCallback callback = null);
    public delegate void DelegateHide();

    public class AppsTabWidgetInfo
    {
        public string Command { get; set; }
        public string Doxygen { get; set; }
        public object CommondObject { get; set; }

        public DelegateShow OnShow;
        public DelegateHide OnHide;

        public AppsTabWidgetInfo()
        {
        }
    }
}
