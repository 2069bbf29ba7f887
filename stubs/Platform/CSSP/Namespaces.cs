// Stand-in: platform namespaces that 013 CSServiceProvider imports and uses nothing from; a namespace is seen
// from another assembly only through a type in it, so each holds an empty one.
namespace Tizen.NUI.Binding
{
    internal static class NamespaceMarker { }
}

namespace Tizen.NUI.Components
{
    internal static class NamespaceMarker { }
}

namespace Tizen.NUI.Components.Notification
{
    internal static class NamespaceMarker { }
}

namespace Tizen.NUI.UIComponents
{
    internal static class NamespaceMarker { }
}

namespace Tizen.NUI.Constants
{
    internal static class NamespaceMarker { }
}

namespace Tizen.NUI.Devel
{
    internal static class NamespaceMarker { }
}

namespace Tizen.NUI.Accessibility
{
    internal static class NamespaceMarker { }
}

namespace Tizen.TV.CsApp
{
    internal static class NamespaceMarker { }
}

namespace Tizen.TV.AppControl
{
    internal static class NamespaceMarker { }
}

namespace Tizen.Applications.Common
{
    internal static class NamespaceMarker { }
}

namespace Tizen.Network.Curl
{
    internal static class NamespaceMarker { }
}

namespace Tizen.TV.Broadcast.Hybridcast.Live
{
    internal static class NamespaceMarker { }
}
