// Stand-in for more of the TV's system settings (Tizen.TV.System.Information.SystemSettings): setting a value keeps
// it in the device file's "systemSettings" section.
using Platform;

namespace Tizen.TV.System.Information
{
    public static partial class SystemSettings
    {
        public static int SetValueInt(SystemSettingsKey key, int value)
        {
            Host.Section("systemSettings")[key.ToString()] = value;
            return 0;
        }
    }
}
