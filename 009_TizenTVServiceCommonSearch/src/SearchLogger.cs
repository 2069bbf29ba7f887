using System.Runtime.CompilerServices;

namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// The plug-in's log, as the search app's SearchLogger: every line goes to the platform log under one tag,
    /// with the caller's file, member and line; Log and E at error level, I at info and D at debug level.
    /// </summary>
    public class SearchLogger
    {
        private static string TAG = "CommonSearch";

        public static void Log(string text = "",
            [CallerFilePath] string file = "",
            [CallerMemberName] string member = "",
            [CallerLineNumber] int line = 0)
        {
            InternalLog.Error(TAG, text, file, member, line);
        }

        public static void E(string text = "",
            [CallerFilePath] string file = "",
            [CallerMemberName] string member = "",
            [CallerLineNumber] int line = 0)
        {
            InternalLog.Error(TAG, text, file, member, line);
        }

        public static void I(string text = "",
            [CallerFilePath] string file = "",
            [CallerMemberName] string member = "",
            [CallerLineNumber] int line = 0)
        {
            InternalLog.Info(TAG, text, file, member, line);
        }

        public static void D(string text = "",
            [CallerFilePath] string file = "",
            [CallerMemberName] string member = "",
            [CallerLineNumber] int line = 0)
        {
            InternalLog.Debug(TAG, text, file, member, line);
        }
    }
}
