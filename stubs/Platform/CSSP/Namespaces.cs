// Stand-in: platform namespaces that 013 CSServiceProvider imports and uses nothing from; a namespace is seen
// from another assembly only through a type in it, so each holds an empty one.
namespace Tizen.NUI.Components.Notification
{
    internal static class CSSPNamespaceMarker { }
}

namespace Tizen.NUI.UIComponents
{
    internal static class CSSPNamespaceMarker { }
}

namespace Tizen.NUI.Devel
{
    internal static class CSSPNamespaceMarker { }
}

namespace Tizen.TV.CsApp
{
    internal static class CSSPNamespaceMarker { }
}

namespace Tizen.Applications.Common
{
    internal static class CSSPNamespaceMarker { }
}

namespace Tizen.Network.Curl
{
    internal static class CSSPNamespaceMarker { }
}
