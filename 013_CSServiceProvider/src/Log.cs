/*
 * Wraps Tizen.InternalLog with the fixed tag CSSP. The Caller* attributes make the compiler fill
 * in the calling file, member and line, so each entry points at the call site rather than at this
 * class, and callers pass only the text.
 */
using System;
using System.Runtime.CompilerServices;

namespace CSServiceProvider
{
    internal class Log
    {
        static readonly string LOG_TAG = "CSSP";

        public static void Debug(string text, [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0)
        {
            Tizen.InternalLog.Debug(LOG_TAG, text, file, member, line);
        }

        public static void Err(string text = "", [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0)
        {
            Tizen.InternalLog.Error(LOG_TAG, text, file, member, line);
        }

        public static void Info(string text = "", [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0)
        {
            Tizen.InternalLog.Error(LOG_TAG, text, file, member, line);
        }

        /// <summary>
        /// Splits text on newlines and writes each piece as its own entry with the same call-site
        /// details; used for exception dumps whose stack traces span many lines.
        /// </summary>
        public static void All(string text, [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0)
        {
            string[] strLines = text.Split("\n");
            foreach (string strLine in strLines)
            {
                Tizen.InternalLog.Error(LOG_TAG, strLine, file, member, line);
            }
        }

        /// <summary>
        /// Start and End prefix their text with [Start] and [End], so the entries of one method can
        /// be bracketed, as GetControlType does.
        /// </summary>
        public static void Start(string text = "", [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0)
        {
            Tizen.InternalLog.Error(LOG_TAG, "[Start]" + text, file, member, line);
        }

        public static void End(string text = "", [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0)
        {
            Tizen.InternalLog.Error(LOG_TAG, "[End]" + text, file, member, line);
        }
    }
}
