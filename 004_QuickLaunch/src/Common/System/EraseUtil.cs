namespace QuickLaunch.Common.System
{
    class EraseUtil
    {
    }
}
