using System.Runtime.CompilerServices;

namespace Tizen.TV.Service.AppsCommon
{
    /// <summary>
    /// The Apps tab's log: every line goes to the platform log under one tag, with the calling
    /// method and line. Debug joins its two texts.
    /// </summary>
    public static class AppsCommonLogger
    {
        private const string TAG = "AppsCommon";

        public static void Debug(string message = "", string message2 = "", [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            Tizen.Log.Debug(TAG, message + message2, file, func, line);
        }

        public static void Error(string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            Tizen.Log.Error(TAG, message, file, func, line);
        }
    }
}
