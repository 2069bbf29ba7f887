namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// Boot-time check points of the store's start, written to the log with their tag.
    /// </summary>
    public static class HWCLog
    {
        public static void LogCheck(string marker)
        {
            AppsLogger.Log("HWC " + marker);
        }
    }
}
