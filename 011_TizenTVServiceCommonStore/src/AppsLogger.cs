/*
 * Logging front end that tags every message with TAG and forwards it to InternalLog together with
 * the caller's file, member and line, which the compiler fills in through the Caller attributes.
 * The Log overloads turn their argument into a string and pass it through CallDebugLogger, which
 * writes at Error priority. D, I, W, E and F write straight to the Debug, Info, Warn, Error and
 * Fatal priorities.
 */
using System.Runtime.CompilerServices;

namespace Tizen.TV.Service.CommonStore
{
	public class AppsLogger
	{
		/// <summary>
		/// Public and mutable: changing it retags every later message from this class.
		/// </summary>
		public static string TAG = "APPS#";
		/// <summary>
		/// Priority names valued from 0 (LOG_UNKNOWN) up to 9 (LOG_PRIO_MAX); LOG_ERROR is the
		/// default for every Log overload.
		/// </summary>
		public enum LogLevel
		{
			LOG_UNKNOWN = 0,	/**< Keep always first */
			LOG_DEFAULT,		/**< Default log level */
			LOG_VERBOSE,		/**< Verbose log level */
			LOG_DEBUG,		/**< Debug log level */
			LOG_INFO,		/**< Info log level */
			LOG_WARN,		/**< Warn log level */
			LOG_ERROR,		/**< Error log level */
			LOG_FATAL,		/**< Fatal log level */
			LOG_SILENT,		/**< Silent log level */
			LOG_PRIO_MAX,       /**< Keep always last */
		}

		/// <summary>
		/// The typed overloads let value types reach CallDebugLogger as text through their own
		/// ToString instead of being boxed into the object overload. Callers should leave the
		/// caller-info parameters unset so the compiler supplies the call site.
		/// </summary>
		public static void Log(char value,
			LogLevel level = LogLevel.LOG_ERROR,
			[CallerFilePath] string file = "",
			[CallerMemberName] string member = "",
			[CallerLineNumber] int line = 0)
		{
			CallDebugLogger(value.ToString(),
					level,
					file,
					member,
					line);
		}

		public static void Log(decimal value,
			LogLevel level = LogLevel.LOG_ERROR,
			[CallerFilePath] string file = "",
			[CallerMemberName] string member = "",
			[CallerLineNumber] int line = 0)
		{
			CallDebugLogger(value.ToString(),
					level,
					file,
					member,
					line);
		}

		public static void Log(double value,
			LogLevel level = LogLevel.LOG_ERROR,
			[CallerFilePath] string file = "",
			[CallerMemberName] string member = "",
			[CallerLineNumber] int line = 0)
		{
			CallDebugLogger(value.ToString(),
					level,
					file,
					member,
					line);
		}

		public static void Log(float value,
			LogLevel level = LogLevel.LOG_ERROR,
			[CallerFilePath] string file = "",
			[CallerMemberName] string member = "",
			[CallerLineNumber] int line = 0)
		{
			CallDebugLogger(value.ToString(),
					level,
					file,
					member,
					line);
		}

		public static void Log(int value,
			LogLevel level = LogLevel.LOG_ERROR,
			[CallerFilePath] string file = "",
			[CallerMemberName] string member = "",
			[CallerLineNumber] int line = 0)
		{
			CallDebugLogger(value.ToString(),
					level,
					file,
					member,
					line);
		}

		public static void Log(uint value,
			LogLevel level = LogLevel.LOG_ERROR,
			[CallerFilePath] string file = "",
			[CallerMemberName] string member = "",
			[CallerLineNumber] int line = 0)
		{
			CallDebugLogger(value.ToString(),
					level,
					file,
					member,
					line);
		}

		public static void Log(long value,
			LogLevel level = LogLevel.LOG_ERROR,
			[CallerFilePath] string file = "",
			[CallerMemberName] string member = "",
			[CallerLineNumber] int line = 0)
		{
			CallDebugLogger(value.ToString(),
					level,
					file,
					member,
					line);
		}

		public static void Log(ulong value,
			LogLevel level = LogLevel.LOG_ERROR,
			[CallerFilePath] string file = "",
			[CallerMemberName] string member = "",
			[CallerLineNumber] int line = 0)
		{
			CallDebugLogger(value.ToString(),
					level,
					file,
					member,
					line);
		}

		public static void Log(bool value,
			LogLevel level = LogLevel.LOG_ERROR,
			[CallerFilePath] string file = "",
			[CallerMemberName] string member = "",
			[CallerLineNumber] int line = 0)
		{
			CallDebugLogger(value.ToString(),
					level,
					file,
					member,
					line);
		}

		public static void Log(object value,
			LogLevel level = LogLevel.LOG_ERROR,
			[CallerFilePath] string file = "",
			[CallerMemberName] string member = "",
			[CallerLineNumber] int line = 0)
		{
			// A null value logs as an empty message instead of throwing on ToString.
			if (value == null)
			{
				CallDebugLogger("",
						level,
						file,
						member,
						line);
			}
			else
			{
				CallDebugLogger(value.ToString(),
						level,
						file,
						member,
						line);
			}
		}

		public static void Log(char[] buffer,
			LogLevel level = LogLevel.LOG_ERROR,
			[CallerFilePath] string file = "",
			[CallerMemberName] string member = "",
			[CallerLineNumber] int line = 0)
		{
			CallDebugLogger(buffer.ToString(),
					level,
					file,
					member,
					line);
		}
		/// <summary>
		/// Called with no arguments it logs an empty message, still tagged with the call site.
		/// </summary>
		public static void Log(string value = "",
			LogLevel level = LogLevel.LOG_ERROR,
			[CallerFilePath] string file = "",
			[CallerMemberName] string member = "",
			[CallerLineNumber] int line = 0)
		{
			CallDebugLogger(value,
					level,
					file,
					member,
					line);
		}
		/// <summary>
		/// Single sink for all Log overloads; every message goes out through InternalLog.Error.
		/// </summary>
		private static void CallDebugLogger(string value,
						LogLevel level,
						string file,
						string member,
						int line)
		{
			int index = file.LastIndexOf('\\');
			string str = file.Substring(index + 1, file.Length - index - 1);
			InternalLog.Error(TAG, value, file, member, line);
		}

		/// <summary>
		/// Passes its own caller info through, so the log shows where D was called rather than this
		/// method; I, W, E and F work the same way.
		/// </summary>
		public static void D(string text,
			[CallerFilePath] string file = "",
			[CallerMemberName] string member = "",
			[CallerLineNumber] int line = 0)
		{
			InternalLog.Debug(TAG, text, file, member, line);
		}

		public static void I(string text,
			[CallerFilePath] string file = "",
			[CallerMemberName] string member = "",
			[CallerLineNumber] int line = 0)
		{
			InternalLog.Info(TAG, text, file, member, line);
		}

		public static void W(string text,
			[CallerFilePath] string file = "",
			[CallerMemberName] string member = "",
			[CallerLineNumber] int line = 0)
		{
			InternalLog.Warn(TAG, text, file, member, line);
		}

		public static void E(string text,
			[CallerFilePath] string file = "",
			[CallerMemberName] string member = "",
			[CallerLineNumber] int line = 0)
		{
			InternalLog.Error(TAG, text, file, member, line);
		}

		public static void F(string text,
			[CallerFilePath] string file = "",
			[CallerMemberName] string member = "",
			[CallerLineNumber] int line = 0)
		{
			InternalLog.Fatal(TAG, text, file, member, line);
		}
	}
}
