using System.Runtime.CompilerServices;

namespace Tizen.TV.Service.SearchAll
{
    /// <summary>
    /// Both methods write at error level under the same tag, so Log and E differ only in name.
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
    }
}
