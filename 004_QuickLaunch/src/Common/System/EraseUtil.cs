using System;

namespace QuickLaunch.Common.System
{
    class EraseUtil
    {
        /// <summary>
        /// Disposes the object, if there is one, and clears the reference that held it.
        /// </summary>
        public static void DisposeAndErase<T>(ref T obj) where T : class, IDisposable
        {
            obj?.Dispose();
            obj = null;
        }
    }
}
