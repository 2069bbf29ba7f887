/*
 * Builds file paths for app resources. One method joins a name onto the app's resource folder. The
 * others go through ResourceUtility with this app's id, choosing PNG on Tizen Lite and SVG
 * otherwise wherever the format is not fixed.
 */
using Tizen.Applications;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.UIFW.UIConfig;

namespace QuickLaunch.System
{
    class ResourceUtil
    {
        /// <summary>
        /// Computed once when the class is first used; callers pass a path relative to the
        /// Resources folder.
        /// </summary>
        public static readonly string BASE_IMAGE_PATH = Application.Current.DirectoryInfo.Resource + "Resources/";
        private static string APP_ID = Application.Current.ApplicationInfo.ApplicationId;

        public static string GetResourcePathBaseImage(string iconPath)
        {
            return BASE_IMAGE_PATH + iconPath;
        }

        public static string GetResourcePathWithRoot(string iconPath)
        {
            // Example: "icon" becomes icon.png on Tizen Lite and icon.svg otherwise, with no
            // folder prefix.
            return ResourceUtility.GetResourcePath(APP_ID, iconPath + (FSSystemProperty.IsTizenLite ? ".png" : ".svg"));
        }

        public static string GetResourcePath(string iconPath)
        {
            // Example: "icon" becomes PNG/icon.png on Tizen Lite and SVG/icon.svg otherwise.
            return ResourceUtility.GetResourcePath(APP_ID,
                (FSSystemProperty.IsTizenLite ? "PNG/" : "SVG/") + iconPath + (FSSystemProperty.IsTizenLite ? ".png" : ".svg"));
        }

        public static string GetResourcePathOnlyPng(string iconPath)
        {
            return ResourceUtility.GetResourcePath(APP_ID,iconPath + ".png");
        }

        public static string GetResourcePathJson(string jsonPath)
        {
            return ResourceUtility.GetResourcePath(APP_ID, jsonPath + ".json");
        }
    }
}
