using System.Runtime.InteropServices;

namespace Tizen.TV.Dotnet.ReflectionEliminator
{
    /// <summary>
    /// Sends each message both to the performance tracer through prctl and to the debug log.
    /// </summary>
    internal static class TraceLogger
    {
        private const int PR_TASK_PERF_USER_TRACE = 666;
        private const string HW_LOG_TAG = "[dotnet-reflection]";

        [DllImport(@"/usr/lib/libglib-2.0.so.0", EntryPoint = "prctl")]
        private static extern int prctl(int opt, [MarshalAs(UnmanagedType.LPStr)] string input, int size);

        internal static void TTrace(string message)
        {
            // The size passed is the character count of the tagged string. Where the library is missing
            // there is no tracer, and the message still goes to the log.
            try
            {
                prctl(PR_TASK_PERF_USER_TRACE, HW_LOG_TAG + " " + message, (HW_LOG_TAG + " " + message).Length);
            }
            catch (global::System.DllNotFoundException)
            {
            }
            Tizen.Log.Debug("DOTNET_REFLECTION_ELIMINATOR", message);
        }
    }
}
