// Stand-in for five TV platform namespaces that 022 imports without using anything from them
// (Tizen.TV.TelephonyManager, Multimedia, Common, Application, Log); each holds one empty type so that the
// namespace exists.
namespace Tizen.TV.TelephonyManager
{
    internal static class NamespaceMarker { }
}

namespace Tizen.TV.Multimedia
{
    internal static class NamespaceMarker { }
}

namespace Tizen.TV.Common
{
    internal static class NamespaceMarker { }
}

namespace Tizen.TV.Application
{
    internal static class NamespaceMarker { }
}

namespace Tizen.TV.Log
{
    internal static class NamespaceMarker { }
}
