// Stand-in for the TV's UI direction (Tizen.TV.UIFW.UIConfig.SystemProperty): from the device file's
// "uiDirection" ("Reversed" for right-to-left menus).
using Platform;

namespace Tizen.TV.UIFW.UIConfig
{
    public enum UIDirection
    {
        Normal,
        Reversed,
        LTR = Normal,
        RTL = Reversed,
    }

    public partial class SystemProperty
    {
        public static SystemProperty Instance { get; } = new SystemProperty();

        public UIDirection UIDirection => (string)Host.Device["uiDirection"] == "Reversed" ? UIDirection.Reversed : UIDirection.Normal;
    }
}
