/*
 * Builds a ViewPluginVersionManager filled in by a view plugin assembly's Factory.GetViewPlugin.
 * Invoke first tries DirectInvoke, which compares dllPath with three fixed paths. On a match it
 * calls the Factory from the matching compile-time reference, reached through an extern alias
 * because the three assemblies share one type name. An unmatched path returns null. On null or an
 * exception, NormalInvoke loads the assembly through ReflectionUtil, creates the Factory by name
 * and invokes GetViewPlugin reflectively. Exceptions from that fallback are not caught and reach
 * the caller.
 */
extern alias ViewPluginFullHomeTiles;
extern alias ViewPluginEPGTiles;
extern alias ViewPluginAppsTabTiles;

using System;
using System.Reflection;
using Tizen.TV.Service.ViewPlugin;

namespace Tizen.TV.Dotnet.ReflectionEliminator
{
    public class ViewPluginLoader
    {
        /// <summary>
        /// Must equal the factory's full name. GetType(string) returns null on a miss, and
        /// CreateInstance(null) then throws ArgumentNullException.
        /// </summary>
        private const string VIEWPLUGIN_TYPE_NAME = "Tizen.TV.Service.ViewPlugin.Factory";
        private const string VIEWPLUGIN_ENTRY_POINT = "GetViewPlugin";

        public static object Invoke(string dllPath)
        {
            object result = null;

            try
            {
                // Any exception from the direct path, for example from a factory call, is traced
                // and the reflection path runs instead.
                result = DirectInvoke(dllPath);
                if (result != null)
                {
                    TraceLogger.TTrace("Direct Invoke - " + dllPath);
                    return result;
                }
            }
            catch (Exception ex)
            {
                TraceLogger.TTrace($"Direct Invoke failed with Exception. Try Normal Invoke - {ex}");
            }

            result = NormalInvoke(dllPath);
            TraceLogger.TTrace("Normal Invoke - " + dllPath);

            return result;
        }

        private static object NormalInvoke(string dllPath)
        {
            Assembly assembly = ReflectionUtil.LoadAssembly(dllPath);

            Type type = assembly.GetType(VIEWPLUGIN_TYPE_NAME);
            object obj = Activator.CreateInstance(type);

            // Lookup is by name only, so a missing GetViewPlugin makes Invoke throw
            // NullReferenceException.
            MethodInfo method = type.GetMethod(VIEWPLUGIN_ENTRY_POINT);
            ViewPluginVersionManager vpvm = new ViewPluginVersionManager();
            // Only changes to the passed instance are returned. A replacement assigned to the ref
            // parameter lands in the discarded argument array.
            method.Invoke(obj, new object[] { vpvm });
            return vpvm;
        }

        private static object DirectInvoke(string dllPath)
        {
            // Comparison is exact and case-sensitive, so any other spelling of these paths falls
            // back to reflection.
            if (dllPath == "/opt/usr/apps/com.quavilor.tv.store/shared/res/ViewPluginAppsTabTiles.dll")
            {
                return DirectInvoke_ViewPluginAppsTabTiles();
            }
            else if (dllPath == "/usr/apps/com.quavilor.tv.coba.epg/shared/res/ViewPluginEPGTiles.dll")
            {
                return DirectInvoke_ViewPluginEPGTiles();
            }
            else if (dllPath == "/usr/apps/com.quavilor.tv.csfs/shared/res/ViewPluginFullHomeTiles.dll")
            {
                return DirectInvoke_ViewPluginFullHomeTiles();
            }

            // Null signals Invoke to use NormalInvoke.
            return null;
        }

        private static object DirectInvoke_ViewPluginFullHomeTiles()
        {
            ViewPluginVersionManager vpvm = new ViewPluginVersionManager();
            ViewPluginFullHomeTiles::Tizen.TV.Service.ViewPlugin.Factory factory = new ViewPluginFullHomeTiles::Tizen.TV.Service.ViewPlugin.Factory();
            // The ref argument lets the factory fill vpvm or swap it, and whatever vpvm holds
            // afterwards is returned.
            factory.GetViewPlugin(ref vpvm);
            return vpvm;
        }

        private static object DirectInvoke_ViewPluginEPGTiles()
        {
            ViewPluginVersionManager vpvm = new ViewPluginVersionManager();
            ViewPluginEPGTiles::Tizen.TV.Service.ViewPlugin.Factory factory = new ViewPluginEPGTiles::Tizen.TV.Service.ViewPlugin.Factory();
            factory.GetViewPlugin(ref vpvm);
            return vpvm;
        }

        private static object DirectInvoke_ViewPluginAppsTabTiles()
        {
            ViewPluginVersionManager vpvm = new ViewPluginVersionManager();
            ViewPluginAppsTabTiles::Tizen.TV.Service.ViewPlugin.Factory factory = new ViewPluginAppsTabTiles::Tizen.TV.Service.ViewPlugin.Factory();
            factory.GetViewPlugin(ref vpvm);
            return vpvm;
        }
    }
}
