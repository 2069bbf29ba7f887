// Stand-in for the SAF client library's helpers (Tizen.TV.Service.Flux.SAF): the event mediator that parts of one
// program use to talk by event name, JSON helpers (handed on to Newtonsoft.Json) and the wrapper of the
// network-util plug-in (SAFNetworkUtilPlugin, loaded by the SAF plug-in factory).
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Tizen.TV.Service.SAFSdk;

namespace Tizen.TV.Service.Flux.SAF
{
    public static partial class EventMediator
    {
        private static readonly Dictionary<string, List<Action<object>>> handlers = new Dictionary<string, List<Action<object>>>();

        public static void On(string eventName, Action<object> handler)
        {
            lock (handlers)
            {
                if (!handlers.TryGetValue(eventName, out var list))
                {
                    handlers[eventName] = list = new List<Action<object>>();
                }
                list.Add(handler);
            }
        }

        /// <summary>Calls the event's handlers, in the order they came, on the caller's thread.</summary>
        public static void Trigger(string eventName, object data)
        {
            Action<object>[] list;
            lock (handlers)
            {
                if (!handlers.TryGetValue(eventName, out var found))
                {
                    return;
                }
                list = found.ToArray();
            }
            foreach (Action<object> handler in list)
            {
                handler(data);
            }
        }
    }

    public static partial class JsonHelper
    {
        public static string Convert2Json(object obj) => JsonConvert.SerializeObject(obj);

        public static T ParseJson<T>(string json) => JsonConvert.DeserializeObject<T>(json);
    }

    public partial class NetworkUtilPluginWrapper
    {
        public static NetworkUtilPluginWrapper Instance { get; } = new NetworkUtilPluginWrapper();

        /// <summary>Whether the network works, as the network-util plug-in checks it.</summary>
        public bool GetNetworkStatus()
        {
            IUtilityPlugInBase plugin = UtilityPlugInFactory.Instance.CreateUtilityPlugIn("SAFNetworkUtilPlugin");
            return plugin?.CallAPI("CheckNetwork") is int status && status == 0;
        }
    }
}
