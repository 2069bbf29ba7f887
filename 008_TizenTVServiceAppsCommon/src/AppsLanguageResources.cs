using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using Tizen.Applications;

namespace Tizen.TV.Service.AppsCommon
{
    /// <summary>
    /// The Apps tab's texts: the store's resource assembly StoreTextResources.dll, loaded from the
    /// store package's shared resources, looked up by sid through reflection. GetText gives the sid
    /// itself while no resources are loaded or the sid has no text.
    /// </summary>
    public class AppsLanguageResources
    {
        private const string ResourceAssemblyName = "StoreTextResources";
        private static Type resourceType;

        public static void LoadAppsLanguageResource()
        {
            try
            {
                Assembly assembly = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == ResourceAssemblyName);
                if (assembly == null)
                {
                    string path = new ApplicationInfo(AppsCommonDefine.AppsPackageName).SharedResourcePath + ResourceAssemblyName + ".dll";
                    if (!File.Exists(path))
                    {
                        // Beside the program, as the app folder holds the dlls a program loads.
                        path = Path.Combine(AppContext.BaseDirectory, ResourceAssemblyName + ".dll");
                    }
                    AppsCommonLogger.Debug("resource path = " + path);
                    assembly = AssemblyLoadContext.Default.LoadFromAssemblyPath(path);
                }
                resourceType = assembly.GetType("StoreTextResources.TVResources.Resources");
                UpdateCulture();
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("LoadAppsLanguageResource exception : " + e.Message);
            }
        }

        /// <summary>
        /// Sets the resources' culture from the menu language, e.g. "en_US" gives en-US.
        /// </summary>
        public static void UpdateCulture()
        {
            try
            {
                string language = AppsCommonFunction.Instance.GetLanguageCode().Replace('_', '-');
                AppsCommonLogger.Debug("language = " + language);
                resourceType?.GetMethod("SetCulture")?.Invoke(null, new object[] { new CultureInfo(language) });
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("UpdateCulture exception : " + e.Message);
            }
        }

        public static string GetText(string sid)
        {
            string text = null;
            try
            {
                text = resourceType?.GetMethod("GetStringValueFromSID")?.Invoke(null, new object[] { sid, null }) as string;
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("GetText exception : " + e.Message);
            }
            return string.IsNullOrEmpty(text) ? sid : text;
        }
    }
}
