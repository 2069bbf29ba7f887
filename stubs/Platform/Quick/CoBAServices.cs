// Stand-in for small CoBA home-framework services (Tizen.TV.Service.CoBA.Common) beyond the shared ones: the event
// manager's start, and the Tizen Lite flag (systemInfo "IsTizenLite").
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
}
