// Stand-in for Tizen.Applications.Messages' remote ports (the message ports are in NudgeCN/MessagePort.cs): a remote
// port is registered while the device file's "messagePorts" list holds its name; the host's `port PORT off|on`
// unregisters or registers it and tells its watchers.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Platform;

namespace Tizen.Applications.Messages
{
    public enum State
    {
        Registered,
        Unregistered,
    }

    public partial class RemoteValues
    {
        public string AppId { get; set; }

        public string PortName { get; set; }

        public bool Trusted { get; set; }
    }

    public partial class MessageReceivedEventArgs
    {
        public RemoteValues Remote { get; set; }
    }

    public partial class RemotePortStateChangedEventArgs : EventArgs
    {
        public RemotePort Remote { get; set; }

        public State Status { get; set; }
    }

    public partial class RemotePort : IDisposable
    {
        private static readonly List<RemotePort> watched = new List<RemotePort>();

        static RemotePort()
        {
            Host.Commands["port"] = words =>
            {
                bool on = words.Length < 2 || words[1] != "off";
                if (Host.Device["messagePorts"] is not JArray ports)
                {
                    Host.Device["messagePorts"] = ports = new JArray();
                }
                if (on == IsRegistered(words[0])) return;
                if (on) ports.Add(words[0]);
                else ports.Where(p => (string)p == words[0]).ToList().ForEach(p => p.Remove());
                foreach (RemotePort port in watched.Where(p => p.PortName == words[0]).ToList())
                {
                    port.RemotePortStateChanged?.Invoke(port, new RemotePortStateChangedEventArgs { Remote = port, Status = on ? State.Registered : State.Unregistered });
                }
            };
            Host.ResetHooks += () => watched.Clear();
        }

        internal static bool IsRegistered(string portName) =>
            Host.Device["messagePorts"] is JArray ports && ports.Any(p => (string)p == portName);

        public RemotePort(string appId, string portName, bool trusted)
        {
            AppId = appId;
            PortName = portName;
            Trusted = trusted;
            watched.Add(this);
            if (IsRegistered(portName))
            {
                Host.Post(() => RemotePortStateChanged?.Invoke(this, new RemotePortStateChangedEventArgs { Remote = this, Status = State.Registered }));
            }
        }

        public string AppId { get; }

        public string PortName { get; }

        public bool Trusted { get; }

        public bool IsRunning() => IsRegistered(PortName);

        public event EventHandler<RemotePortStateChangedEventArgs> RemotePortStateChanged;

        public void Dispose() => watched.Remove(this);
    }
}
