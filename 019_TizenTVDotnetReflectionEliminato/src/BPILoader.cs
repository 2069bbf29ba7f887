/*
 * Produces an object from a plugin assembly, trying a direct path first and falling back to
 * reflection. Invoke calls DirectInvoke and returns a non-null result. An exception from that call
 * is traced and swallowed. Otherwise NormalInvoke loads the assembly through ReflectionUtil and
 * looks for a public Alloc method on the assembly's exported types. It calls the first one it
 * finds on a type assignable to loadingType. DirectInvoke returns null, so Invoke ends in
 * NormalInvoke.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Tizen.Tv.App.CoBA.Components;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.TV.Dotnet.ReflectionEliminator
{
    public class BPILoader
    {
        private const string BPILOADER_ENTRY_POINT = "Alloc";

        public static object Invoke(Type loadingType, string dllPath)
        {
            object result = null;

            try
            {
                result = DirectInvoke(loadingType, dllPath);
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

            result = NormalInvoke(loadingType, dllPath);
            // Exceptions from NormalInvoke are not caught here and reach the caller.
            TraceLogger.TTrace("Normal Invoke - " + dllPath + " ");

            return result;
        }

        private static object NormalInvoke(Type loadingType, string dllPath)
        {
            Assembly assembly = ReflectionUtil.LoadAssembly(dllPath);

            IEnumerable<Type> plugins = assembly.ExportedTypes;
            foreach (Type plugin in plugins)
            {
                // Types are checked in the order ExportedTypes lists them, so if several qualify,
                // the first one wins.
                if (!loadingType.IsAssignableFrom(plugin))
                {
                    continue;
                }

                // Lookup is by name only, so overloads named Alloc make GetMethod throw
                // AmbiguousMatchException.
                MethodInfo entry = plugin.GetMethod(BPILOADER_ENTRY_POINT);

                if (entry == null)
                {
                    continue;
                }

                // The null target and null arguments mean Alloc must be static and parameterless,
                // or Invoke throws.
                return entry.Invoke(null, null);
            }

            throw new Exception("Could not load type " + loadingType.FullName + " from assembly " + dllPath);
        }

        private static object DirectInvoke(Type loadingType, string dllPath)
        {
            return null;
        }
    }
}
