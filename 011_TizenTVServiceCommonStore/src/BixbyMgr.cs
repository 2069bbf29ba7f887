namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// The voice assistant's link: while open, its deep-link actions reach the store as
    /// EVENT_BIXBY_ACTION_DEEPLINK. The assistant is not on this machine, so no action arrives.
    /// </summary>
    public static class BixbyMgr
    {
        public static bool IsOpen { get; private set; }

        public static void Initialize()
        {
            IsOpen = true;
        }

        public static void Close()
        {
            IsOpen = false;
        }
    }
}
