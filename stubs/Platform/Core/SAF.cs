// Stand-in for the SAF plug-in framework (Tizen.TV.Service.SAFSdk): the plug-in bases and the factories that load
// a plug-in by its short name ("SAFRestPlugin" -> SAFRestPlugin.dll beside the program) or by the five-argument
// form (the dll named in it: from its path where it exists, else beside the program), and CallAPI, which calls a
// utility plug-in's public method by name.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using Tizen.TV.FLUX;

namespace Tizen.TV.Service.SAFSdk
{
    public delegate void UIPlugInEventHandler(object sender, object data);

    public partial interface IUtilityPlugInBase
    {
        object CallAPI(string methodName, params object[] args);
    }

    public abstract partial class UtilityPlugIn : IUtilityPlugInBase
    {
        /// <summary>Calls the public method of that name, with the missing optional arguments at their defaults;
        /// null where there is none.</summary>
        public object CallAPI(string methodName, params object[] args)
        {
            args ??= new object[0];
            MethodInfo method = GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length >= args.Length
                    && m.GetParameters().Skip(args.Length).All(p => p.IsOptional));
            if (method == null)
            {
                return null;
            }
            object[] full = method.GetParameters().Select((p, i) => i < args.Length ? args[i] : p.DefaultValue).ToArray();
            try
            {
                return method.Invoke(this, full);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }
    }

    public abstract partial class UIPlugIn
    {
        public virtual void Init(FluxView parentView, string callerID, UIPlugInEventHandler callback = null) { }

        public virtual void Show(object viewinfo = null) { }

        public virtual void Hide(object viewinfo = null) { }

        public virtual void Render(object viewinfo = null) { }

        public virtual void Destroy(object viewinfo = null) { }

        public virtual void SetFocus(object viewinfo = null) { }

        public virtual void Active(object viewinfo = null) { }

        public virtual void Deactive(object viewinfo = null) { }

        public virtual void Pause(object viewinfo = null) { }

        public virtual void Resume(object viewinfo = null) { }

        public virtual void SetData(object mdata) { }

        public virtual object GetData() => null;
    }

    internal static class PlugInLoader
    {
        private static readonly List<string> folders = new List<string> { AppContext.BaseDirectory };

        static PlugInLoader()
        {
            // A plug-in's own references are looked for beside it and beside the program.
            AssemblyLoadContext.Default.Resolving += (context, name) =>
            {
                string file = folders.Select(f => Path.Combine(f, name.Name + ".dll")).FirstOrDefault(File.Exists);
                return file == null ? null : context.LoadFromAssemblyPath(Path.GetFullPath(file));
            };
        }

        /// <summary>Loads the dll (by path where it exists, else by file name beside the program) and creates the
        /// type: the one named, else the first (public or not) that derives from T.</summary>
        internal static T Create<T>(string dllPath, string dllName, string typeName) where T : class
        {
            string path = !string.IsNullOrEmpty(dllPath) && File.Exists(dllPath) ? dllPath : Path.Combine(AppContext.BaseDirectory, dllName);
            if (!File.Exists(path))
            {
                return null;
            }
            string folder = Path.GetDirectoryName(Path.GetFullPath(path));
            if (!folders.Contains(folder)) folders.Add(folder);
            string name = AssemblyName.GetAssemblyName(path).Name;
            Assembly assembly = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == name)
                ?? AssemblyLoadContext.Default.LoadFromAssemblyPath(Path.GetFullPath(path));
            Type type = typeName != null ? assembly.GetType(typeName) : assembly.GetTypes().FirstOrDefault(t => typeof(T).IsAssignableFrom(t) && !t.IsAbstract);
            return type == null ? null : (T)Activator.CreateInstance(type, true);
        }
    }

    public partial class UIPlugInFactory
    {
        public static UIPlugInFactory Instance { get; } = new UIPlugInFactory();

        public UIPlugIn CreateUIPlugIn(string name) => PlugInLoader.Create<UIPlugIn>(null, name + ".dll", null);

        public UIPlugIn CreateUIPlugIn(string id, string callerId, string dllPath, string dllName, string typeName) =>
            PlugInLoader.Create<UIPlugIn>(dllPath, dllName, typeName);
    }

    public partial class UtilityPlugInFactory
    {
        public static UtilityPlugInFactory Instance { get; } = new UtilityPlugInFactory();

        public IUtilityPlugInBase CreateUtilityPlugIn(string name) => PlugInLoader.Create<UtilityPlugIn>(null, name + ".dll", null);

        public IUtilityPlugInBase CreateUtilityPlugIn(string id, string callerId, string dllPath, string dllName, string typeName) =>
            PlugInLoader.Create<UtilityPlugIn>(dllPath, dllName, typeName);
    }
}
