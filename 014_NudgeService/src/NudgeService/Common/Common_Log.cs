/*
 * Sends the application's log lines to Tizen's InternalLog under one fixed tag, with the caller's
 * file, member and line filled in by the compiler through caller-info attributes. Debug, Err and
 * Info write at the matching levels. Start and End both write at Error level and put a "[Start]"
 * or "[End]" marker before the text.
 */
using System;
using Tizen;

namespace NudgeService.Common
{
    public class Common_Log
    {
        /// <summary>
        /// Tag that every Logger method passes to InternalLog, so all of this service's lines can
        /// be filtered together.
        /// </summary>
        public static readonly string LOG_TAG = "ACCOUNTNUDGE";
    }

    public class Logger
    {
        /// <summary>
        /// Callers pass only the text; the compiler fills file, member and line at each call site,
        /// and passing them explicitly overrides that.
        /// </summary>
        public static void Debug(string text,
        [System.Runtime.CompilerServices.CallerFilePath] string file = "",
        [System.Runtime.CompilerServices.CallerMemberName] string member = "",
        [System.Runtime.CompilerServices.CallerLineNumber]int line = 0)
        {
            InternalLog.Debug(Common_Log.LOG_TAG, text, file, member, line);
        }

        public static void Err(string text,
        [System.Runtime.CompilerServices.CallerFilePath] string file = "",
        [System.Runtime.CompilerServices.CallerMemberName] string member = "",
        [System.Runtime.CompilerServices.CallerLineNumber]int line = 0)
        {
            InternalLog.Error(Common_Log.LOG_TAG, text, file, member, line);
        }

        public static void Info(string text = "",
        [System.Runtime.CompilerServices.CallerFilePath] string file = "",
        [System.Runtime.CompilerServices.CallerMemberName] string member = "",
        [System.Runtime.CompilerServices.CallerLineNumber]int line = 0)
        {
            InternalLog.Info(Common_Log.LOG_TAG, text, file, member, line);
        }


        /// <summary>
        /// Logs at Error level, not Info; called with no text, the message is just "[Start]" plus
        /// the caller's member name from the caller info.
        /// </summary>
        public static void Start(String text = "",
        [System.Runtime.CompilerServices.CallerFilePath] string file = "",
        [System.Runtime.CompilerServices.CallerMemberName] string member = "",
        [System.Runtime.CompilerServices.CallerLineNumber]int line = 0)
        {
            InternalLog.Error(Common_Log.LOG_TAG, "[Start]" + text, file, member, line);
        }

        public static void End(String text = "",
        [System.Runtime.CompilerServices.CallerFilePath] string file = "",
        [System.Runtime.CompilerServices.CallerMemberName] string member = "",
        [System.Runtime.CompilerServices.CallerLineNumber]int line = 0)
        {
            InternalLog.Error(Common_Log.LOG_TAG, "[End]" + text, file, member, line);
        }
    }
}
