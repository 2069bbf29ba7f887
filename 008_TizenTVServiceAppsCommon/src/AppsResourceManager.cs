using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.AppsCommon
{
    /// <summary>
    /// Image folders of the Apps tab, which ships its images in the store package's shared resources.
    /// </summary>
    public static class AppsResourceManager
    {
        /// <summary>
        /// The folder of the Apps tab's images, ending in '/'.
        /// </summary>
        public static string GetImagePath()
        {
            return PackageManagerAgent.GetInstance().Path(AppsCommonDefine.AppsPackageName) + "/shared/res/images/";
        }

        /// <summary>
        /// The file of a common icon, given by name without extension.
        /// </summary>
        public static string GetCommonResourcePath(string name)
        {
            return GetImagePath() + name + ".png";
        }
    }
}
