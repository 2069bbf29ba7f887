// Stand-in for the TV's UI config resource lookup (Tizen.TV.UIFW.UIConfig.ResourceUtility): an app's resource
// file is under its resource folder (out/apps/<appid>/res/).
using System.IO;
using Platform;

namespace Tizen.TV.UIFW.UIConfig
{
    public static partial class ResourceUtility
    {
        public static string GetResourcePath(string appId, string path) => Path.Combine(Host.Root, appId, "res", path);
    }
}
