/*
 * Wraps InternalLog so that every message carries the "LaunchPlugin#" tag and its caller's file,
 * member and line. The compiler fills in those caller attributes at each call site, so callers
 * pass only the text.
 */
namespace Tizen.TV.Service.AppLaunchPlugin
{
    class LaunchPluginLogger
    {
        private static string TAG = "LaunchPlugin#";

        public static void D(string text, [global::System.Runtime.CompilerServices.CallerFilePath] string file = "", [global::System.Runtime.CompilerServices.CallerMemberName] string member = "", [global::System.Runtime.CompilerServices.CallerLineNumber] int line = 0)
        {
            InternalLog.Debug(TAG, text, file, member, line);
        }

        public static void I(string text, [global::System.Runtime.CompilerServices.CallerFilePath] string file = "", [global::System.Runtime.CompilerServices.CallerMemberName] string member = "", [global::System.Runtime.CompilerServices.CallerLineNumber] int line = 0)
        {
            InternalLog.Info(TAG, text, file, member, line);
        }

        public static void E(string text, [global::System.Runtime.CompilerServices.CallerFilePath] string file = "", [global::System.Runtime.CompilerServices.CallerMemberName] string member = "", [global::System.Runtime.CompilerServices.CallerLineNumber] int line = 0)
        {
            InternalLog.Error(TAG, text, file, member, line);
        }

        /// <summary>
        /// Log writes at error level, the same as E, and its text defaults to an empty string, so a
        /// bare Log() still records where it was called from.
        /// </summary>
        public static void Log(string text = "", [global::System.Runtime.CompilerServices.CallerFilePath] string file = "", [global::System.Runtime.CompilerServices.CallerMemberName] string member = "", [global::System.Runtime.CompilerServices.CallerLineNumber] int line = 0)
        {
            InternalLog.Error(TAG, text, file, member, line);
        }
    }
}
