/*
 * Names the app's events as constants and keeps a static mediator that maps each name to a list of
 * handlers. Handlers run at once on the caller's thread, in the order they were added, and nothing
 * here locks the dictionary.
 */
using System;
using System.Collections.Generic;

namespace Tizen.TV.Service.CNCapsule
{
    /// <summary>Names of the in-app events.</summary>
    static class Events
    {
        public const string EVENT_INIT_HANDLE_WAKEUP_FLAG = "EVENT_INIT_HANDLE_WAKEUP_FLAG";
        public const string IOT_VOICE_NAVIGATION = "IOT_VOICE_NAVIGATION";
        public const string IOT_VOICE_SELECTION = "IOT_VOICE_SELECTION";
    }

    /// <summary>
    /// In-app publish/subscribe: TriggerEvent calls every handler added for that event, in the order added.
    /// </summary>
    static class EventMediator
    {
        /// <summary>
        /// One list per event name; a handler added twice is kept twice and runs twice.
        /// </summary>
        private static readonly Dictionary<string, List<Action<object>>> handlers = new Dictionary<string, List<Action<object>>>();

        public static void AddListener(string key, Action<object> handler)
        {
            if (!handlers.TryGetValue(key, out List<Action<object>> list))
            {
                handlers[key] = list = new List<Action<object>>();
            }
            // The list is created on the first listener for a name.
            list.Add(handler);
        }

        /// <summary>
        /// Drops every handler of every event; there is no way here to remove a single handler.
        /// </summary>
        public static void RemoveAllListeners() => handlers.Clear();

        public static void TriggerEvent(string key, object data)
        {
            Logger.Log(key + " " + data);
            if (handlers.TryGetValue(key, out List<Action<object>> list))
            {
                // A copy is iterated, so a handler that adds listeners during the call does not
                // break the loop, and the new ones run from the next trigger; an exception in one
                // handler stops the rest and goes back to the caller.
                foreach (Action<object> handler in list.ToArray())
                {
                    handler(data);
                }
            }
        }
    }
}
