/*
 * Identifies launchable items, with None = 0 as the empty value.
 */
namespace QuickLaunch.Apps.Model
{
    public enum AppsItemName
    {
        None = 0,
        Color,
        ControlUI,
        ConnectedDevice,
        QuickSettings,
        SmartThings
    }
}
