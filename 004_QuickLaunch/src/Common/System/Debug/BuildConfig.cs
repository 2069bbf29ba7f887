/*
 * Holds one process-wide build mode, which defaults to Product, and reports whether performance
 * measurement mode is selected.
 */
namespace QuickLaunch.Common.System.Debug
{
    static class BuildConfig
    {
        public enum Mode
        {
            Product,
            PerformanceMeasurement,
        }

        public static Mode buildMode;

        public static bool IsPerformanceMeasurement()
        {
            return buildMode == Mode.PerformanceMeasurement;
        }
    }
}
