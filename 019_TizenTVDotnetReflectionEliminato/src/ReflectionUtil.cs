/*
 * Loads each assembly path into its own AssemblyLoadContext. The contexts are cached by path in a
 * concurrent dictionary, so repeated loads of one path share a context. The context's Load returns
 * null, so references resolve through the default context first. For assemblies under the
 * TZ_SYS_RW_APP directory, a Resolving handler also loads a dependency from the main assembly's
 * folder when the default lookup fails.
 */
using System.Collections.Concurrent;
using System.Reflection;
using System.Runtime.Loader;
using Tizen.System;

namespace Tizen.TV.Dotnet.ReflectionEliminator
{
    class REAssemblyLoader : AssemblyLoadContext
    {
        private readonly string rootPath;
        public REAssemblyLoader(string assemblyPath)
        {
            // The trailing slash lets names be appended directly: "/a/b/X.dll" gives "/a/b/", so
            // dependency Y resolves to "/a/b/Y.dll".
            rootPath = global::System.IO.Path.GetDirectoryName(assemblyPath) + "/";
            if (rootPath.StartsWith(ReflectionUtil.RWAppPath))
            {
                Resolving += OnResolving;
            }
        }

        /// <summary>
        /// Returning null defers to the default context. Resolving only runs after that lookup
        /// fails.
        /// </summary>
        protected override Assembly Load(AssemblyName assemblyName)
        {
            return null;
        }

        private Assembly Resolve(AssemblyName assemblyName)
        {
            // The file name is the simple assembly name plus ".dll", so version and culture are
            // not checked.
            if (global::System.IO.File.Exists(rootPath + assemblyName.Name + ".dll"))
            {
                Tizen.Log.Debug("DOTNET_REFLECTION_ELIMINATOR", "Resolve - " + rootPath + assemblyName.Name + ".dll");
                return LoadFromAssemblyPath(rootPath + assemblyName.Name + ".dll");
            }
            else
            {
                return null;
            }
        }

        private Assembly OnResolving(AssemblyLoadContext context, AssemblyName assemblyName)
        {
            Tizen.Log.Debug("DOTNET_REFLECTION_ELIMINATOR", "OnResolving - " + assemblyName.Name);
            return Resolve(assemblyName);
        }
    }

    internal static class ReflectionUtil
    {
        internal static Assembly LoadAssembly(string assemblyPath)
        {
            // The new loader is built before the lookup, so one is constructed on every call, but
            // only the first stored for a path is used.
            REAssemblyLoader reLoader = RELoaders.GetOrAdd(assemblyPath, new REAssemblyLoader(assemblyPath));
            return reLoader.LoadFromAssemblyPath(assemblyPath);
        }

        /// <summary>
        /// Read once when the class initializes, and compared as a prefix against each loader's
        /// directory.
        /// </summary>
        internal static readonly string RWAppPath = PlatformConfig.GetEnv("TZ_SYS_RW_APP");
        internal static ConcurrentDictionary<string, REAssemblyLoader> RELoaders = new ConcurrentDictionary<string, REAssemblyLoader>();
    }
}
