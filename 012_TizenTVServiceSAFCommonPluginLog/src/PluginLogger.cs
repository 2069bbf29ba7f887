using System.Runtime.CompilerServices;

namespace Tizen.TV.Service.SAFCommonPluginLog
{
    /// <summary>
    /// Provides Logger.
    /// </summary>
    public class PluginLogger
    {
        private static string TAG = "SAFCommonPlugin_API";

        /// <summary>
        /// App version
        /// </summary>
        public const string APP_VERSION = "4.24.01221";
        /// <summary>
        /// logs with 'debug' level
        /// </summary>
        /// <param name="text">log content</param>
        /// <param name="file">automatically set</param>
        /// <param name="member">automatically set</param>
        /// <param name="line">automatically set</param>
        public static void D(string text = "",
            [CallerFilePath] string file = "",
            [CallerMemberName] string member = "",
            [CallerLineNumber] int line = 0)
        {
            InternalLog.Debug(TAG, text, file, member, line);
        }
        /// <summary>
        /// logs with 'info' level
        /// </summary>
        /// <param name="text">log content</param>
        /// <param name="file">automatically set</param>
        /// <param name="member">automatically set</param>
        /// <param name="line">automatically set</param>
        public static void I(string text = "",
            [CallerFilePath] string file = "",
            [CallerMemberName] string member = "",
            [CallerLineNumber] int line = 0)
        {
            InternalLog.Info(TAG, text, file, member, line);
        }
        /// <summary>
        /// logs with 'error' level
        /// </summary>
        /// <param name="text">log content</param>
        /// <param name="file">automatically set</param>
        /// <param name="member">automatically set</param>
        /// <param name="line">automatically set</param>
        public static void E(string text = "",
            [CallerFilePath] string file = "",
            [CallerMemberName] string member = "",
            [CallerLineNumber] int line = 0)
        {
            InternalLog.Error(TAG, text, file, member, line);
        }
        public static void All(string str)
        {
            I("=====================================start=====================================");
            int lineMax = 150;
            // A null str throws here. An empty one logs only the two marker lines.
            int len = str.Length;
            int j = 0;
            string str_val = "";
            while (j < len)
            {
                // A remainder of 150 characters or fewer is logged whole, along with any line ends
                // inside it.
                if (j + lineMax >= len)
                {
                    str_val = str.Substring(j);
                    j = len;
                }
                else
                {
                    // Searches backward over the next window, j to j+149, so each chunk ends at
                    // the last line end within 150 characters.
                    int step = str.LastIndexOf("\n", j + lineMax - 1, lineMax);
                    if (step == -1)
                    {
                        // With no line end in the window, the text is cut at exactly 150
                        // characters.
                        str_val = str.Substring(j, lineMax);
                        j += lineMax;
                    }
                    else
                    {
                        // The line end is dropped. For j=0 and a line end at 40, characters 0 to
                        // 39 are logged and j becomes 41. A line end right at j logs an empty
                        // line.
                        str_val = str.Substring(j, step - j);
                        j = step + 1;
                    }
                }
                I(str_val);
            }
            I("=====================================end=====================================");
        }
    }
}
