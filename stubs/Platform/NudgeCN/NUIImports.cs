// Stand-in for three Tizen.NUI namespaces that 014 imports without using anything from them
// (Components, Binding, Accessibility); each holds one empty partial type so that the namespace exists.
namespace Tizen.NUI.Components
{
    public partial class Button
    {
    }
}

namespace Tizen.NUI.Binding
{
    public partial class BindableObject
    {
    }
}

namespace Tizen.NUI.Accessibility
{
    public static partial class Accessibility
    {
    }
}
