// Stand-in for the Bixby voice assistant's app interface (Tizen.Bixby): an app registers a handler per action name;
// the host loop's `bixby ACTION key=value ...` requests that action with those parameters, and the app's reply
// (CompleteExecutionRequestHandler) is printed as `bixby-reply <key> <json>`.
using System;
using System.Collections.Generic;
using Platform;

namespace Tizen.Bixby
{
    public partial class ActionRequestEventArgs : EventArgs
    {
        public string ActionHandlerKey { get; set; }
        public BixbyParameters Parameters { get; set; } = new BixbyParameters();
        public string Response { get; set; }
    }

    public partial class BixbyParameters
    {
        private readonly Dictionary<string, string> items = new Dictionary<string, string>();

        public void Add(string key, string value) => items[key] = value;

        public bool Contains(string key) => items.ContainsKey(key);

        public T GetItem<T>(string key) => (T)(object)items[key];
    }

    public partial class StateRequestEventArgs : EventArgs
    {
        public string ApplicationState { get; set; }
    }

    public partial class Bixby : IDisposable
    {
        private static Bixby instance;
        private int requests;

        [global::System.Runtime.CompilerServices.ModuleInitializer]
        internal static void RegisterCommand()
        {
            Host.ResetHooks += () => instance = null;
            Host.Commands["bixby"] = words => instance?.Request(words);
        }

        public static Bixby Instance => instance ??= new Bixby();

        public Dictionary<string, EventHandler<ActionRequestEventArgs>> ActionExecutionRequestedEventHandler { get; } = new Dictionary<string, EventHandler<ActionRequestEventArgs>>();

        public EventHandler<StateRequestEventArgs> ApplicationStateRequestedEventHandler { get; set; }

        private void Request(string[] words)
        {
            if (words.Length == 0) return;
            if (words[0] == "state")
            {
                var state = new StateRequestEventArgs();
                ApplicationStateRequestedEventHandler?.Invoke(this, state);
                Host.Print("bixby-state " + state.ApplicationState);
                return;
            }
            var args = new ActionRequestEventArgs { ActionHandlerKey = words[0] + "#" + (++requests) };
            foreach (var pair in Host.Pairs(words[1..]))
            {
                args.Parameters.Add(pair.Key, Uri.UnescapeDataString(pair.Value));
            }
            if (ActionExecutionRequestedEventHandler.TryGetValue(words[0], out var handler) && handler != null)
            {
                handler(this, args);
            }
        }

        public void CompleteExecutionRequestHandler(string actionHandlerKey, string response) =>
            Host.Print("bixby-reply " + actionHandlerKey + " " + response);

        public void Dispose()
        {
            if (instance == this) instance = null;
        }
    }
}
