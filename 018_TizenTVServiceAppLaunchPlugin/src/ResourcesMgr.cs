/*
 * Loads the store's text resource assembly and its satellite for one language, then looks up
 * localized strings by sid through reflection. LoadResourceAssemblies must run first: until it
 * sets resourceType, GetText just returns the sid. Both the resource type and its lookup method
 * are kept in static fields, so a later load with another language replaces the type for every
 * caller.
 */
using System;
using System.Linq;
using Tizen.NUI;
using System.Reflection;
using System.Runtime.Loader;
using Tizen.Applications;
using System.Globalization;
using System.Text.Encodings.Web;

namespace Tizen.TV.Service.AppLaunchPlugin
{
    class ResourcesMgr
    {
        private static Type resourceType;
        private static MethodInfo methodGetStringValueFromSID;

        /// <summary>
        /// langPath serves as the subfolder name and as the culture name. For "en-US" it loads
        /// &lt;SharedResourcePath&gt;en-US/StoreTextResources.resources.dll and calls SetCulture
        /// with that culture. The root is joined with no separator, so it depends on
        /// SharedResourcePath ending in one.
        /// </summary>
        public static void LoadResourceAssemblies(string langPath)
        {
           
            ApplicationInfo appInfo = new ApplicationInfo("com.quavilor.tv.store");

            if(appInfo == null)
            {
                LaunchPluginLogger.Log("appinfo is null,return");
                return;
            }
            string storeShareResPath = appInfo.SharedResourcePath;
            LaunchPluginLogger.Log("Start, storeShareResPath = " + storeShareResPath);
            LaunchPluginLogger.Log("Start, resource path = " + storeShareResPath + langPath + @"/StoreTextResources.resources.dll");
            // Exceptions from loading either assembly, or from an unknown culture name, are not
            // caught here and reach the caller.
            Assembly assemblyStoreRes = AssemblyLoadContext.Default.LoadFromAssemblyPath(storeShareResPath + @"StoreTextResources.dll");
            // The satellite assembly is loaded into the default context along with the main one,
            // which lets the resource lookup find the strings for this language.
            AssemblyLoadContext.Default.LoadFromAssemblyPath(storeShareResPath + langPath + @"/StoreTextResources.resources.dll");
            resourceType = assemblyStoreRes?.GetType("StoreTextResources.TVResources.Resources");

            if (resourceType != null)
            {
                LaunchPluginLogger.Log("storeResourceType is not null.");
                Object[] param = new Object[] { new CultureInfo(langPath) };
                resourceType.GetMethod("SetCulture").Invoke(null, param);
                LaunchPluginLogger.Log("test 111.");
            }
            appInfo.Dispose();
            LaunchPluginLogger.Log("End");
        }

        /// <summary>
        /// return Localised String from StoreTextResources.dll
        /// </summary>
        public static string GetText(string sid)
        {
            LaunchPluginLogger.I("sid = " + sid);
            string resData = null;

            if (resourceType != null)
            {
                LaunchPluginLogger.I("storeResourceType is not null");
                Object[] param = new Object[] { sid, null };
                // The MethodInfo is looked up once and then reused. It stays tied to the type that
                // was current when it was first fetched.
                if (methodGetStringValueFromSID == null)
                {
                    methodGetStringValueFromSID = resourceType.GetMethod("GetStringValueFromSID");
                }
                resData = methodGetStringValueFromSID?.Invoke(null, param) as string;
            }
            LaunchPluginLogger.I("result = " + resData);
            // Falls back to the sid itself when no resource type is loaded, the method is missing
            // or the lookup does not return a string.
            return resData ?? sid;
        }
    }
}
