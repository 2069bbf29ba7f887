using System.Runtime.CompilerServices;

namespace Tizen.TV.Service.SearchAll
{
    /// <summary>
    /// Every method writes under the same tag: Log and E at error level, so they differ only in name; I at info
    /// and D at debug level. The search plug-in (CommonSearch) logs through it too.
    /// </summary>
    public class SearchLogger
    {
        private static string TAG = "SearchAll";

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
