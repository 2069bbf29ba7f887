// Stand-in for the SAF app framework's event bus (Tizen.TV.Service.Flux.SAF.EventMediator): handlers by event
// name, called in the order they were added, on the caller's thread.
using System;
using System.Collections.Generic;

namespace Tizen.TV.Service.Flux.SAF
{
    public delegate void _EventHandler(object obj);

    public static partial class EventMediator
    {
        private static readonly Dictionary<string, List<_EventHandler>> handlers = new Dictionary<string, List<_EventHandler>>();

        static EventMediator()
        {
            Platform.Host.ResetHooks += () => { lock (handlers) handlers.Clear(); };
        }

        public static void On(string eventName, _EventHandler handler)
        {
            if (eventName == null || handler == null) return;
            lock (handlers)
            {
                if (!handlers.TryGetValue(eventName, out var list))
                {
                    list = new List<_EventHandler>();
                    handlers[eventName] = list;
                }
                list.Add(handler);
            }
        }

        public static void Remove(string eventName, _EventHandler handler)
        {
            if (eventName == null || handler == null) return;
            lock (handlers)
            {
                if (handlers.TryGetValue(eventName, out var list))
                {
                    int i = list.FindIndex(h => h == handler);
                    if (i >= 0) list.RemoveAt(i);
                }
            }
        }

        public static void Off(string eventName, _EventHandler handler) => Remove(eventName, handler);

        public static void Trigger(string eventName, object obj = null)
        {
            if (eventName == null) return;
            _EventHandler[] copy;
            lock (handlers)
            {
                if (!handlers.TryGetValue(eventName, out var list)) return;
                copy = list.ToArray();
            }
            foreach (var handler in copy)
            {
                handler(obj);
            }
        }
    }
}
