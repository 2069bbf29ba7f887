/*
 * Holds a KPI page-name constant and two zoom-fill hooks that only write a Start log line and
 * change nothing.
 */
using Tizen.TV.Network.TVConnection;
using Tizen.TV.System;
using Tizen.Applications;
using Tizen.TV.FLUX.Component;
using static Tizen.TV.FLUX.Component.ComponentResourceLoader;
using Tizen.TV.Logger;
using NudgeService.Common;

namespace NudgeService.Common
{
    class ConstDefinesSub
    {
        public static readonly string PG061KPIName = "PG_LOGIN_NUDGE"; // KPI PG
    }

    public class UtilExtend
    {
        /// <summary>
        /// Called from Program.OnResume, and EnableZoomFill from OnPause, so any real zoom handling
        /// would follow the app's pause and resume.
        /// </summary>
        public static void DisableZoomFill()
        {
            Logger.Start("Nothing for DisableZoomFill");
        }

        public static void EnableZoomFill()
        {
            Logger.Start("Nothing for EnableZoomFill");
        }
    }
}
