// Loads 008 AppsCommon and 001 AppsTabWidget afresh for each test, as each program that uses them starts them
// once: their managers are singletons that subscribe to vconf and the event mediator when first used, and the
// host's reset between tests drops those subscriptions. The platform stand-in stays shared.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.Loader;
using Platform;

namespace Program.Tests.AppsCommon
{
    public sealed class Apps
    {
        private const BindingFlags Static = BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy;
        private readonly Assembly common;
        private readonly Assembly widget;

        public Apps()
        {
            var context = new Context();
            common = context.LoadFromAssemblyName(new AssemblyName("AppsCommon"));
            widget = context.LoadFromAssemblyName(new AssemblyName("AppsTabWidget"));
        }

        private sealed class Context : AssemblyLoadContext
        {
            protected override Assembly Load(AssemblyName name) =>
                name.Name == "AppsCommon" || name.Name == "AppsTabWidget" ? LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll")) : null;
        }

        public Type Type(string name) =>
            common.GetType("Tizen.TV.Service.AppsCommon." + name) ?? widget.GetType("Tizen.TV.Service.AppsTab.Widget." + name, true);

        /// <summary>A static property or field, e.g. a manager's Instance.</summary>
        public dynamic Get(string type, string member)
        {
            Type t = Type(type);
            return t.GetProperty(member, Static)?.GetValue(null) ?? t.GetField(member, Static)?.GetValue(null);
        }

        /// <summary>A static method (GetInstance of a singleton included).</summary>
        public dynamic Call(string type, string method, params object[] args) =>
            Type(type).InvokeMember(method, BindingFlags.InvokeMethod | Static, null, null, args);

        /// <summary>Runs the action whenever the object's event fires, whatever its delegate type.</summary>
        public static void On(object target, string eventName, Action action) => On(target, eventName, _ => action());

        /// <summary>The same, with the event's last argument (its data).</summary>
        public static void On(object target, string eventName, Action<object> action)
        {
            EventInfo info = target.GetType().GetEvent(eventName);
            ParameterExpression[] parameters = info.EventHandlerType.GetMethod("Invoke").GetParameters().Select(p => Expression.Parameter(p.ParameterType)).ToArray();
            Expression data = parameters.Length > 0 ? Expression.Convert(parameters.Last(), typeof(object)) : Expression.Constant(null);
            info.AddEventHandler(target, Expression.Lambda(info.EventHandlerType, Expression.Invoke(Expression.Constant(action), data), parameters).Compile());
        }

        /// <summary>The app ids of a row's first section (an AppsCategoryData).</summary>
        public static string[] Ids(object category)
        {
            var ids = new List<string>();
            foreach (dynamic tile in ((dynamic)category).sectionData0)
            {
                ids.Add((string)tile.extra_app_id);
            }
            return ids.ToArray();
        }

        /// <summary>Runs the host loop's clock on until the condition holds (server replies come from other threads).</summary>
        public static bool Until(Func<bool> condition, int seconds = 15)
        {
            DateTime end = DateTime.UtcNow.AddSeconds(seconds);
            while (!condition())
            {
                if (DateTime.UtcNow > end)
                {
                    return false;
                }
                Host.Wait(50);
            }
            return true;
        }
    }
}
