/*
 * Two show modes: AppsOnly as 0 and Both as 1.
 */
namespace QuickLaunch.System
{
    public enum ShowMode
    {
        AppsOnly = 0,
        Both     = 1
    }
}
