/*
 * Calls a named public method on a new instance of a named class from an assembly and returns the
 * method's result. Invoke tries DirectInvoke, which returns null, then falls through to
 * NormalInvoke. A void method or a null return value also comes back as null.
 */
using System;
using System.Reflection;

namespace Tizen.TV.Dotnet.ReflectionEliminator
{
    public class Loader
    {
        public static object Invoke(string dllPath, string classFullName, string methodName, params object[] parameters)
        {
            object result = null;

            try
            {
                result = DirectInvoke(dllPath, classFullName, methodName, parameters);
                if (result != null)
                {
                    TraceLogger.TTrace($"Direct Invoke - {dllPath}, {classFullName}, {methodName}");
                    return result;
                }
            }
            catch (Exception ex)
            {
                TraceLogger.TTrace($"Direct Invoke failed with Exception. Try Normal Invoke - {ex}");
            }

            result = NormalInvoke(dllPath, classFullName, methodName, parameters);
            TraceLogger.TTrace($"Normal Invoke - {dllPath}, {classFullName}, {methodName}");

            return result;
        }

        private static object NormalInvoke(string dllPath, string classFullName, string methodName, object[] parameters)
        {
            Assembly assembly = ReflectionUtil.LoadAssembly(dllPath);

            // Passing throwOnError true makes a missing class throw TypeLoadException instead of
            // returning null.
            Type type = assembly.GetType(classFullName, true);
            // Lookup is by name only. A missing name gives null and a NullReferenceException at
            // Invoke, and overloads throw AmbiguousMatchException.
            MethodInfo method = type.GetMethod(methodName);
            // Requires a public parameterless constructor, and a new instance is made on every
            // call.
            object obj = Activator.CreateInstance(type);
            return method.Invoke(obj, parameters);
        }

        private static object DirectInvoke(string dllPath, string classFullName, string methodName, object[] parameters)
        {
            return null;
        }
    }
}
