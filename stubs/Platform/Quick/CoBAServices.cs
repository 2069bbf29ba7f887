// Stand-in for small CoBA home-framework services (Tizen.TV.Service.CoBA.Common) beyond the shared ones: the event
// manager's start, the Tizen Lite flag (systemInfo "IsTizenLite"), CheckTime with one name and the framework's
// package name.
using Platform;

namespace Tizen.TV.Service.CoBA.Common
{
    public static partial class FSEventManager
    {
        public static void Initialize() => Host.Log("I", "COBA", "FSEventManager initialized");
    }

    public static partial class FSSystemProperty
    {
        public static bool IsTizenLite => (bool?)Host.Section("systemInfo")["IsTizenLite"] ?? false;
    }

    public partial class CheckTime
    {
        public CheckTime(string name) : this("COBA", name)
        {
        }
    }

    public static partial class DB
    {
        public const string PACKAGE_NAME = "com.quavilor.tv.coba";
    }
}
