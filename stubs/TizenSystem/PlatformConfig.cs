// Stand-in for Tizen.System.PlatformConfig: the platform's environment values are the process's environment.
namespace Tizen.System
{
    public static partial class PlatformConfig
    {
        public static string GetEnv(string name) => global::System.Environment.GetEnvironmentVariable(name);
    }
}
