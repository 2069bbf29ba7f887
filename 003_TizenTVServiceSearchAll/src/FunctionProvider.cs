/*
 * Times and traces named startup and lifecycle steps for the search app, and tells whether the
 * device runs in lite mode. PerformanceCheck sends one message to three outputs in turn: the
 * error-level log with caller details, the prctl and Tracer hooks, and a Streamline channel
 * annotation. IsLiteMode reads one platform setting.
 */
using System;
using System.Runtime.CompilerServices;
using Tizen.TV.System;
using Tizen.TV.System.Config;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.Service.SearchAll
{
    public class FunctionProvider
    {
        /// <summary>
        /// Failures in the prctl or Tracer step are only logged, so the Streamline step still runs.
        /// Streamline catches its own errors, so callers never see an exception from this method.
        /// </summary>
        public void PerformanceCheck(string message,
            [CallerFilePath] string file = "",
            [CallerMemberName] string member = "",
            [CallerLineNumber] int line = 0)
        {
            string TAG = "SearchAll";
            string LOG_MSG = "[PERFORMANCE CHECK] " + message;
            InternalLog.Error(TAG,LOG_MSG, file, member, line);
            try
            {
                // The hooks get the message wrapped, e.g. "MAIN" becomes "[SEARCHALL:MAIN]", and
                // its length is passed along with it.
                string logMessage = "[SEARCHALL:"+message+"]";
                Interop.HWClockLog.prctl(666, logMessage, logMessage.Length);
                Tracer.TraceValue(0, logMessage);
            }
            catch (Exception e)
            {
                SearchLogger.Log("Catch Exception : "+e,"/home/abuild/rpmbuild/BUILD/com.quavilor.tv.searchall-0.0.1/SearchAll/FunctionProvider.cs","PerformanceCheck",38);
            }

            // Streamline Log
            {
                Streamline.Instance.AnnotateChannelColor(1017, Streamline.AnnotateColor.Blue, message);
                Streamline.Instance.AnnotateChannelEnd(1017);
            }
        }

        public static readonly FunctionProvider Instance = new FunctionProvider();

        /// <summary>
        /// Returns true only when the smart-type value is exactly 1; any other value, including 0,
        /// gives false.
        /// </summary>
        public bool IsLiteMode()
        {
            int platformSmartType = system_info.GetInt(SystemInfoKeye.PLATFORM_SMART_TYPE);
            SearchLogger.Log("platformSmartType = "+platformSmartType,"/home/abuild/rpmbuild/BUILD/com.quavilor.tv.searchall-0.0.1/SearchAll/FunctionProvider.cs","IsLiteMode",46);

            if (platformSmartType == 1 /*true*/)
            {
                return true;
            }

            return false;
        }
    }
}
