// Stand-in for the TV's system settings (Tizen.TV.System.Information): removing a key's change callbacks.
namespace Tizen.TV.System.Information
{
    public static partial class SystemSettings
    {
        public static int UnsetChangedCb(SystemSettingsKey key)
        {
            lock (callbacks) callbacks.Remove(key);
            return 0;
        }
    }
}
