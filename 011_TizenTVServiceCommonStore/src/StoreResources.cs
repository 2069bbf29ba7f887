/*
 * Finds StoreTextResources.dll first in the store package's shared resource folder, then beside
 * the program, and loads it into the default load context, reusing a copy that is already loaded.
 * It then loads the satellite for the given locale when one is present, and caches the resource
 * type and its GetStringValueFromSID method through reflection. GetText calls that cached method,
 * so until LoadResourceAssemblies succeeds, or when it fails, every SID comes back unchanged.
 * Errors are logged, not thrown.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.Loader;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// The store's localised texts: loads StoreTextResources.dll (and the satellite of the menu
    /// language) from the store's shared resource folder, else from beside the program, and looks a
    /// text up by its SID. A SID with no text comes back as itself.
    /// </summary>
    public static class StoreResources
    {
        private static Type resourceType;
        private static MethodInfo methodGetStringValueFromSID;

        public static void LoadResourceAssemblies(string dotnetLocale)
        {
            try
            {
                // A null shared path becomes "", so the first check looks for a relative
                // "StoreTextResources.dll" against the current directory.
                string sharedRes = CommonOperation.GetPkgSharedResPath(CommonDefines.AppsPackageName) ?? "";
                string dllPath = Path.Combine(sharedRes, "StoreTextResources.dll");
                if (!File.Exists(dllPath))
                {
                    sharedRes = AppContext.BaseDirectory;
                    dllPath = Path.Combine(sharedRes, "StoreTextResources.dll");
                }
                AppsLogger.Log("resource path = " + dllPath + ", locale = " + dotnetLocale);
                Assembly assembly = null;
                // An assembly already in the default context is reused, so calling this again, for
                // example for a new locale, does not load the main assembly a second time.
                foreach (Assembly loaded in AssemblyLoadContext.Default.Assemblies)
                {
                    if (loaded.GetName().Name == "StoreTextResources")
                    {
                        assembly = loaded;
                    }
                }
                assembly ??= AssemblyLoadContext.Default.LoadFromAssemblyPath(Path.GetFullPath(dllPath));
                // The satellite is looked for next to the main assembly that was found, e.g.
                // locale "ko-KR" gives <folder>/ko-KR/StoreTextResources.resources.dll.
                string satellite = Path.Combine(sharedRes, dotnetLocale ?? "", "StoreTextResources.resources.dll");
                if (!string.IsNullOrEmpty(dotnetLocale) && File.Exists(satellite))
                {
                    AssemblyLoadContext.Default.LoadFromAssemblyPath(Path.GetFullPath(satellite));
                }
                resourceType = assembly?.GetType("StoreTextResources.TVResources.Resources");
                methodGetStringValueFromSID = resourceType?.GetMethod("GetStringValueFromSID");
                // The type and method are cached before this step, so if the culture name is
                // invalid and CultureInfo throws, GetText still works in the default culture.
                if (resourceType != null && !string.IsNullOrEmpty(dotnetLocale))
                {
                    resourceType.GetMethod("SetCulture")?.Invoke(null, new object[] { new CultureInfo(dotnetLocale) });
                }
            }
            catch (Exception e)
            {
                AppsLogger.Log("LoadResourceAssemblies exception: " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
            }
        }

        public static string GetText(string sid)
        {
            string text = null;
            if (methodGetStringValueFromSID != null)
            {
                // The SID goes in as the first argument; the second is always passed as null.
                text = methodGetStringValueFromSID.Invoke(null, new object[] { sid, null }) as string;
            }
            // A null or empty result falls back to the SID itself, so a missing text shows as e.g.
            // "TV_SID_X" rather than a blank.
            return string.IsNullOrEmpty(text) ? sid : text;
        }
    }
}
