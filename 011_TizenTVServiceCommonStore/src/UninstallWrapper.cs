using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// Follows deletes made outside the store (the install service's app-change key): the installed
    /// list is refreshed and the models re-read their state.
    /// </summary>
    public static class UninstallWrapper
    {
        private static bool bInit = false;

        public static void Init()
        {
            if (bInit)
            {
                return;
            }
            bInit = true;
            VconfWrapper.NotifyKeyChanged(CommonDefines.MEMORY_WAS_APP_CHANGE, OnWasAppChange, null);
        }

        private static void OnWasAppChange(global::System.IntPtr node, global::System.IntPtr userData)
        {
            EventMediator.Trigger("EVENT_WAS_APP_CHANGE", null);
        }
    }
}
