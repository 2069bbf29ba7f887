// Markers for platform namespaces that QuickLaunch imports without using a type of (the toolkit's UI-config
// elements, the CoBA logger, the tuner's program-map tables).
namespace Tizen.TV.UIFW.UIConfig.Element { internal static class QuickNamespaceMarker { } }
namespace Tizen.TV.Service.CoBA.Core.Util.Logger { internal static class QuickNamespaceMarker { } }
namespace Tizen.TV.Broadcast.TVService.Tables.PsiTs.ProgramMap { internal static class QuickNamespaceMarker { } }
