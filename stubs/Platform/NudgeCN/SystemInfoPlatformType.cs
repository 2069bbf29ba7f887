// Stand-in for the TV's platform types (Tizen.TV.System.Config), the value of system_info's PLATFORM_TYPE key.
namespace Tizen.TV.System.Config
{
    public enum SystemInfoPlatformTypeE
    {
        PLATFORM_TYPE_BASIC,
        PLATFORM_TYPE_SMART,
    }
}
