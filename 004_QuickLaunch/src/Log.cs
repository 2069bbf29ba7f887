using System;
using System.Runtime.CompilerServices;

namespace QuickLaunch
{
	/// <summary>
	/// class for Log.
	/// </summary>
	public class Log
	{
		/// <summary>
		///  Log content delegate.
		/// </summary>
		public delegate void ContentLog(Object errText = null, string tag = LOG_TAG, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0);
		/// <summary>
		/// Default tag for every delegate below. It must stay a compile-time constant because
		/// ContentLog uses it as an optional parameter value.
		/// </summary>
		private const string LOG_TAG = "QuickLaunchApp";

		/// <summary>
		/// Low frequency event information
		/// </summary>
		public static Log.ContentLog I = delegate (object str, string tag, string file, string func, int line)
		{
			// The message is cast to string, so callers must pass a string or null. Any other
			// object throws InvalidCastException here.
			Tizen.InternalLog.Info(tag, (string)str, file, func, line);
		};

		/// <summary>
		/// Event generated when an abnormal state occurs
		/// </summary>
		public static Log.ContentLog W = delegate (object str, string tag, string file, string func, int line)
		{
			Tizen.InternalLog.Warn(tag, (string)str, file, func, line);
		};

		/// <summary>
		/// Information for debugging purpose
		/// </summary>
		public static Log.ContentLog D = delegate (object str, string tag, string file, string func, int line)
		{
			Tizen.InternalLog.Debug(tag, (string)str, file, func, line);
		};

		/// <summary>
		/// An event that occurs when a problem occurs in the application, such as USB disconnection or lack of memory space.
		/// </summary>
		public static Log.ContentLog E = delegate (object str, string tag, string file, string func, int line)
		{
			Tizen.InternalLog.Error(tag, (string)str, file, func, line);
		};
	}
}
