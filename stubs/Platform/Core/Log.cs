// Stand-in for the platform's logs (dlog): Tizen.Log and Tizen.InternalLog write `L/TAG: text` to standard error.
using System.Runtime.CompilerServices;

namespace Tizen
{
    public static partial class Log
    {
        public static void Verbose(string tag, string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0) => Write("V", tag, message, func, line);

        public static void Debug(string tag, string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0) => Write("D", tag, message, func, line);

        public static void Info(string tag, string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0) => Write("I", tag, message, func, line);

        public static void Warn(string tag, string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0) => Write("W", tag, message, func, line);

        public static void Error(string tag, string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0) => Write("E", tag, message, func, line);

        public static void Fatal(string tag, string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0) => Write("F", tag, message, func, line);

        /// <summary>
        /// The file argument is ignored here, so the line shows only the function and line number
        /// before the message; Tizen.Log also puts the source file's name in front.
        /// </summary>
        internal static void Write(string level, string tag, string message, string func, int line) =>
            Platform.Host.Log(level, tag, func + "(" + line + ") " + message);
    }

    public static partial class InternalLog
    {
        public static void Verbose(string tag, string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0) => Log.Write("V", tag, message, func, line);

        public static void Debug(string tag, string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0) => Log.Write("D", tag, message, func, line);

        public static void Info(string tag, string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0) => Log.Write("I", tag, message, func, line);

        public static void Warn(string tag, string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0) => Log.Write("W", tag, message, func, line);

        public static void Error(string tag, string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0) => Log.Write("E", tag, message, func, line);

        public static void Fatal(string tag, string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0) => Log.Write("F", tag, message, func, line);
    }
}
