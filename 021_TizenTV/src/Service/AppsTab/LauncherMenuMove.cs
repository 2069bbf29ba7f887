/*
 * Provides the "Move" menu entry. It does no move work of its own: `Update` sets the localized
 * title, and `OnSelected` only acts when the item is disabled, asking the popup service to show an
 * error message box. Every selection then ends in `base.OnSelected`, which carries whatever
 * enabled-path behaviour exists.
 */
using System.Collections.Generic;
using Tizen.TV.Service.AppsCommon;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using static Tizen.TV.Service.CoBA.Core.ServiceManager;
using Tizen.TV.Service.CoBA.Core.Util;

namespace Tizen.TV.Service.AppsTab
{
    /// <summary>
    /// Menu Item, Move application
    /// </summary>
    internal class LauncherMenuMove : MenuItem
    {
        Component component = null;

        public LauncherMenuMove(Component comp) : base()
        {
            component = comp as Component;
        }

        public override void Update()
        {
            Title = AppsLanguageResources.GetText("COM_SID_MOVE");
        }

        public override void OnSelected()
        {
            AppsCommonLogger.Debug("OnSelected, Move");
            // Only the disabled case is handled here; the enabled case relies entirely on
            // `base.OnSelected`.
            if (!Enable)
            {
                string command = "AppsTabMessageBoxPopupInfo";
                Dictionary<string, string> param = new Dictionary<string, string>();
                param["type"] = ((int)AppsMessageBoxType.AppsTab_Error).ToString();
                // Here `contentText` is placed directly in the parameter dictionary, not wrapped
                // in a serialized `extraParams` object.
                param["contentText"] = AppsLanguageResources.GetText("COM_TV_SID_APP_CANNOT_REINSTALLED");
                param["command"] = "AppsTabMessageBoxPopupInfo";
                Singleton<AppsServiceManager>.GetInstance().InvokeService(command, param, null, false);
            }
            base.OnSelected();
        }
    }
}
