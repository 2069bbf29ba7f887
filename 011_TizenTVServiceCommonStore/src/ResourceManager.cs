using System.IO;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>The store's image files: its own under res/images/, the shared thumbnail icons under res/common/.</summary>
    public static class ResourceManager
    {
        public static string GetImagePath()
        {
            return Path.Combine(Tizen.Applications.Application.Current?.DirectoryInfo?.Resource ?? "", "images") + "/";
        }

        public static string GetCommonResourcePath(string name)
        {
            return Path.Combine(Tizen.Applications.Application.Current?.DirectoryInfo?.Resource ?? "", "common", name + ".png");
        }
    }
}
