// Stand-in for the FLUX component library's set-up (ComponentEntry, ComponentExtensionEntry) and its view recycler:
// nothing to load here, so they keep only whether they were initialised.
using System.Threading.Tasks;

namespace Tizen.TV.FLUX.Component
{
    public static partial class ComponentEntry
    {
        public static bool IsInitialized { get; private set; }

        public static Task PreInitializeAsync() => Task.CompletedTask;

        public static void Initialize() => IsInitialized = true;

        public static void CleanUp() => IsInitialized = false;
    }

    public partial class Recycler
    {
        public static Recycler Instance { get; } = new Recycler();

        public void ClearAll() { }
    }
}

namespace Tizen.TV.FLUX.Component.Extension
{
    public static partial class ComponentExtensionEntry
    {
        public static bool IsInitialized { get; private set; }

        public static void Initialize() => IsInitialized = true;
    }
}
