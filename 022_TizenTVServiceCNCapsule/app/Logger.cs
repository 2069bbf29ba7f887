using System.Runtime.CompilerServices;
using Tizen;

namespace Tizen.TV.Service.CNCapsule
{
    /// <summary>
    /// The voice assistant's log: Log and I write at info level, E at error level, all under one tag.
    /// </summary>
    static class Logger
    {
        public const string TAG = "CNCAPSULE";

        public static void Log(string text, [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0)
        {
            InternalLog.Info(TAG, text, file, member, line);
        }

        public static void I(string text, [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0)
        {
            InternalLog.Info(TAG, text, file, member, line);
        }

        public static void E(string text, [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0)
        {
            InternalLog.Error(TAG, text, file, member, line);
        }
    }
}
