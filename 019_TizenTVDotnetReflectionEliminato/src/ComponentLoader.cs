/*
 * Builds a ComponentVersionManager filled in by a component assembly's Factory.GetComponents.
 * Invoke first tries DirectInvoke, which compares dllPath against eight fixed paths. On a match it
 * calls the Factory from that assembly, which is referenced at compile time. Each assembly is
 * reached through its own extern alias because all eight define the same type name. An unknown
 * path yields null. On null or an exception, NormalInvoke loads the assembly through
 * ReflectionUtil, creates the Factory by its full name and calls GetComponents reflectively. Both
 * paths return a fresh ComponentVersionManager.
 */
extern alias CompDHCategory;
extern alias CompHome;
extern alias CompLiveTV;
extern alias CompSource;
extern alias CompEdenSetting;
extern alias CompHomeNotification;
extern alias CompEPG;
extern alias CompAppsTab;

using System;
using System.Reflection;
using Tizen.Tv.App.CoBA.Components;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.TV.Dotnet.ReflectionEliminator
{
    public class ComponentLoader
    {
        /// <summary>
        /// Must match the factory's full type name exactly, because GetType(string) returns null on
        /// a miss and CreateInstance(null) then throws ArgumentNullException.
        /// </summary>
        private const string COBA_COMPONENT_TYPE_NAME = "Tizen.Tv.App.CoBA.Components.Factory";
        private const string COBA_ENTRY_POINT = "GetComponents";

        public static object Invoke(string dllPath)
        {
            object result = null;

            try
            {
                // Any exception from the direct path is traced below, and the reflection path is
                // tried instead.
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

            // Exceptions from NormalInvoke propagate to the caller unhandled.
            result = NormalInvoke(dllPath);
            TraceLogger.TTrace("Normal Invoke - " + dllPath);

            return result;
        }

        private static object NormalInvoke(string dllPath)
        {
            Assembly assembly = ReflectionUtil.LoadAssembly(dllPath);

            Type type = assembly.GetType(COBA_COMPONENT_TYPE_NAME);
            object obj = Activator.CreateInstance(type);

            // Found by name only, so a missing method gives null and Invoke below throws
            // NullReferenceException.
            MethodInfo method = type.GetMethod(COBA_ENTRY_POINT);
            ComponentVersionManager cvm = new ComponentVersionManager();
            // Only changes made to the passed instance reach the caller. If GetComponents assigns
            // a new object to its ref parameter, reflection writes it back into the argument
            // array, which is discarded, and the original cvm is still returned.
            method.Invoke(obj, new object[] { cvm });
            return cvm;
        }

        private static object DirectInvoke(string dllPath)
        {
            // Matching is exact ordinal string equality, so a path spelled any other way, for
            // example with a trailing slash or different case, gets null and falls back to
            // reflection.
            if (dllPath == "/opt/usr/apps/com.quavilor.tv.store/shared/res/CompAppsTab.dll")
            {
                return DirectInvoke_CompAppsTab();
            }
            else if (dllPath == "/usr/apps/com.quavilor.tv.coba.epg/shared/res/CompEPG.dll")
            {
                return DirectInvoke_CompEPG();
            }
            else if (dllPath == "/usr/apps/com.quavilor.tv.coba.home-notification/shared/res/CompHomeNotification.dll")
            {
                return DirectInvoke_CompHomeNotification();
            }
            else if (dllPath == "/usr/apps/com.quavilor.tv.coba.setting/shared/res/CompEdenSetting.dll")
            {
                return DirectInvoke_CompEdenSetting();
            }
            else if (dllPath == "/usr/apps/com.quavilor.tv.coba.newhome/shared/res/CompSource.dll")
            {
                return DirectInvoke_CompSource();
            }
            else if (dllPath == "/usr/apps/com.quavilor.tv.coba.newhome/shared/res/CompLiveTV.dll")
            {
                return DirectInvoke_CompLiveTV();
            }
            else if (dllPath == "/usr/apps/com.quavilor.tv.coba.newhome/shared/res/CompHome.dll")
            {
                return DirectInvoke_CompHome();
            }
            else if (dllPath == "/usr/apps/com.quavilor.tv.coba.newhome/shared/res/CompDHCategory.dll")
            {
                return DirectInvoke_CompDHCategory();
            }

            // A null return tells Invoke to fall back to NormalInvoke.
            return null;
        }

        /// <summary>
        /// The eight DirectInvoke_ methods differ only in the alias they use. Adding a component
        /// takes an extern alias, a branch in DirectInvoke and a method like this one.
        /// </summary>
        private static object DirectInvoke_CompDHCategory()
        {
            ComponentVersionManager cvm = new ComponentVersionManager();
            CompDHCategory::Tizen.Tv.App.CoBA.Components.Factory factory = new CompDHCategory::Tizen.Tv.App.CoBA.Components.Factory();
            // Passing by ref lets the factory fill cvm or replace it, and whatever cvm holds
            // afterwards is returned.
            factory.GetComponents(ref cvm);
            return cvm;
        }

        private static object DirectInvoke_CompHome()
        {
            ComponentVersionManager cvm = new ComponentVersionManager();
            CompHome::Tizen.Tv.App.CoBA.Components.Factory factory = new CompHome::Tizen.Tv.App.CoBA.Components.Factory();
            factory.GetComponents(ref cvm);
            return cvm;
        }

        private static object DirectInvoke_CompLiveTV()
        {
            ComponentVersionManager cvm = new ComponentVersionManager();
            CompLiveTV::Tizen.Tv.App.CoBA.Components.Factory factory = new CompLiveTV::Tizen.Tv.App.CoBA.Components.Factory();
            factory.GetComponents(ref cvm);
            return cvm;
        }

        private static object DirectInvoke_CompSource()
        {
            ComponentVersionManager cvm = new ComponentVersionManager();
            CompSource::Tizen.Tv.App.CoBA.Components.Factory factory = new CompSource::Tizen.Tv.App.CoBA.Components.Factory();
            factory.GetComponents(ref cvm);
            return cvm;
        }

        private static object DirectInvoke_CompEdenSetting()
        {
            ComponentVersionManager cvm = new ComponentVersionManager();
            CompEdenSetting::Tizen.Tv.App.CoBA.Components.Factory factory = new CompEdenSetting::Tizen.Tv.App.CoBA.Components.Factory();
            factory.GetComponents(ref cvm);
            return cvm;
        }

        private static object DirectInvoke_CompHomeNotification()
        {
            ComponentVersionManager cvm = new ComponentVersionManager();
            CompHomeNotification::Tizen.Tv.App.CoBA.Components.Factory factory = new CompHomeNotification::Tizen.Tv.App.CoBA.Components.Factory();
            factory.GetComponents(ref cvm);
            return cvm;
        }

        private static object DirectInvoke_CompEPG()
        {
            ComponentVersionManager cvm = new ComponentVersionManager();
            CompEPG::Tizen.Tv.App.CoBA.Components.Factory factory = new CompEPG::Tizen.Tv.App.CoBA.Components.Factory();
            factory.GetComponents(ref cvm);
            return cvm;
        }

        private static object DirectInvoke_CompAppsTab()
        {
            ComponentVersionManager cvm = new ComponentVersionManager();
            CompAppsTab::Tizen.Tv.App.CoBA.Components.Factory factory = new CompAppsTab::Tizen.Tv.App.CoBA.Components.Factory();
            factory.GetComponents(ref cvm);
            return cvm;
        }
    }
}
