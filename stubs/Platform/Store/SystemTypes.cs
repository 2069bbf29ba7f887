// Stand-in for platform names the store reads settings and device facts by: the settings keys under their second
// spelling (SystemSettingsKeye, the same keys as SystemSettingsKey), the panel resolutions of system info's custom
// keys, the server type of system info's infrastructure domain, and the account service's sign-in states.
namespace Tizen.TV.System.Information
{
    public enum SystemSettingsKeye
    {
        SDK_EMULATOR = SystemSettingsKey.SDK_EMULATOR,
        DEVELOPMENT_STATUS = SystemSettingsKey.DEVELOPMENT_STATUS,
        RETAIL_MODE = SystemSettingsKey.RETAIL_MODE,
    }

    public enum PanelResolution
    {
        RESOLUOTION_FHD_1920_1080 = 0,
        RESOLUOTION_UHD_3840_2160 = 1,
        RESOLUOTION_WX_FHD_1920_1080 = 2,
        RESOLUOTION_WX_UHD_3840_2160 = 3,
    }
}

namespace Tizen.TV.DownloadableApplications
{
    public enum ServerType
    {
        OPERATING = 0,
        STAGING = 1,
        DEVELOPMENT = 2,
    }
}

namespace Tizen.TV.Service.Sso
{
    /// <summary>The sign-in states as numbers, as the account service reports them.</summary>
    public static partial class SSOLoginState
    {
        public const int Signed = 1;
    }
}
