// Stand-in for the TV's UI settings (Tizen.TV.UIFW.UIConfig): another app's resource files lie under
// <device root>/<appid>/res/; the UI direction comes from the device file's "uiDirection" ("Reversed" for
// right-to-left menus).
using System.IO;
using Platform;

namespace Tizen.TV.UIFW.UIConfig
{
    public static partial class ResourceUtility
    {
        public static string GetResourcePath(string appId, string fileName) => Path.Combine(Host.Root, appId, "res", fileName);
    }

    public enum UIDirection
    {
        Normal,
        Reversed,
    }

    public partial class SystemProperty
    {
        public static SystemProperty Instance { get; } = new SystemProperty();

        public UIDirection UIDirection => (string)Host.Device["uiDirection"] == "Reversed" ? UIDirection.Reversed : UIDirection.Normal;
    }
}
