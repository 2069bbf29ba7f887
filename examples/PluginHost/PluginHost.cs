// The SAF host's part, and no more: loads a plug-in by its short name through the factory stand-in.
//   utility plug-in: dotnet out/PluginHost.dll SAFRestPlugin [METHOD ARG ...]
//   UI plug-in:      dotnet out/PluginHost.dll SAFMessageBoxPlugin 'JSON'   (Init on the window, then Show(JSON))
// Then it runs the host loop on standard input, with one more command, `call METHOD ARG ...`, which
// calls the plug-in again. It prints what each call returns and what its callbacks receive. As the SAF host is an
// application, the plug-in runs inside one (Application.Current, its id TV_APPID or PluginHost).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using Newtonsoft.Json.Linq;
using Platform;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.SAFSdk;

namespace PluginHost
{
    public static class Program
    {
        private static object plugIn;
        private static string[] arguments;

        public static void Main(string[] args)
        {
            System.Threading.SynchronizationContext.SetSynchronizationContext(Host.Context);
            plugIn = (object)UtilityPlugInFactory.Instance.CreateUtilityPlugIn(args[0]) ?? UIPlugInFactory.Instance.CreateUIPlugIn(args[0]);
            if (plugIn == null)
            {
                Host.Print("no plug-in " + args[0]);
                return;
            }
            arguments = args;
            new HostApp().Run(new string[0]);
        }

        /// <summary>The application the plug-in runs in: once it is created, the first call, then the host loop.</summary>
        private class HostApp : Tizen.Applications.CoreApplication
        {
            protected override void OnCreate()
            {
                if (plugIn is UIPlugIn ui)
                {
                    ui.Init(new RootLayout(Window.Instance.GetDefaultLayer()) { Name = "PluginHostRoot" }, "PluginHost", (sender, data) => Host.Print("callback: " + data));
                    Call("Show", arguments.Skip(1).ToArray());
                }
                else if (arguments.Length > 1)
                {
                    Call(arguments[1], arguments.Skip(2).ToArray());
                }
                Host.Commands["call"] = words => Call(words[0], words.Skip(1).ToArray());
            }
        }

        /// <summary>Calls the plug-in's method with the words converted to its parameters' types; a parameter that
        /// takes a callback gets one that prints what it receives.</summary>
        private static void Call(string method, string[] words)
        {
            MethodInfo info = plugIn.GetType().GetMethods().FirstOrDefault(m => m.Name == method);
            if (info == null)
            {
                Host.Print("no method " + method);
                return;
            }
            ParameterInfo[] parameters = info.GetParameters();
            // JSON text may hold spaces: the words past the last parameter join the last one.
            int taking = parameters.Count(p => p.ParameterType != typeof(UIPlugInEventHandler) && p.ParameterType != typeof(Action<JObject, object>) && p.ParameterType != typeof(Action<JsonObject>));
            if (taking > 0 && words.Length > taking)
            {
                words = words.Take(taking - 1).Append(string.Join(" ", words.Skip(taking - 1))).ToArray();
            }
            var args = new List<object>();
            int next = 0;
            foreach (ParameterInfo p in parameters)
            {
                if (p.ParameterType == typeof(UIPlugInEventHandler))
                {
                    args.Add(new UIPlugInEventHandler((sender, data) => Host.Print("callback: " + data?.ToString().Replace("\n", "").Replace("  ", ""))));
                }
                else if (p.ParameterType == typeof(Action<JObject, object>))
                {
                    args.Add(new Action<JObject, object>((json, user) => Host.Print("callback: " + json.ToString(Newtonsoft.Json.Formatting.None) + " " + user)));
                }
                else if (p.ParameterType == typeof(Action<JsonObject>))
                {
                    args.Add(new Action<JsonObject>(json => Host.Print("callback: " + json?.ToJsonString())));
                }
                else if (next < words.Length)
                {
                    args.Add(Convert(words[next++], p.ParameterType));
                }
                else if (p.IsOptional)
                {
                    args.Add(p.DefaultValue);
                }
            }
            object result = plugIn is IUtilityPlugInBase utility ? utility.CallAPI(method, args.ToArray()) : info.Invoke(plugIn, args.ToArray());
            Host.Print(method + " returned " + (info.ReturnType == typeof(void) ? "(void)" : result ?? "null"));
        }

        private static object Convert(string word, Type type)
        {
            if (word == "null") return null;
            if (type == typeof(int)) return int.Parse(word);
            if (type == typeof(bool)) return bool.Parse(word);
            if (type == typeof(List<string>)) return word.Split(',').ToList();
            if (type == typeof(View))
            {
                // A view of the caller's, on the window and focused: the one a plug-in gives the focus back to.
                var view = new View { Name = word, Focusable = true };
                Window.Instance.Add(view);
                FocusManager.Instance.SetCurrentFocusView(view);
                return view;
            }
            return word;
        }
    }
}
