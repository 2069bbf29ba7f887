// Stand-in for Tizen.Applications.Messages (message ports between apps). A port that listens gets the host
// loop's `message PORT key=value ...`; a message sent to another app's port is printed as
// `message <appid> <port> key=value ...`. A remote port is registered while the device file's "messagePorts"
// list holds its name; the host's `port PORT off` unregisters it.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Platform;

namespace Tizen.Applications
{
    public partial class Bundle
    {
        /// <summary>The item of that key; a missing key throws, as the platform's does.</summary>
        public T GetItem<T>(string key) => (T)(object)items.First(i => i.Key == key).Value;
    }
}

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

    public partial class MessageReceivedEventArgs : EventArgs
    {
        public Bundle Message { get; set; }

        public RemoteValues Remote { get; set; }
    }

    public partial class MessagePort : IDisposable
    {
        private static readonly List<MessagePort> listening = new List<MessagePort>();

        static MessagePort()
        {
            Host.Commands["message"] = words =>
            {
                var bundle = new Bundle();
                foreach (var pair in Host.Pairs(words.Skip(1)))
                {
                    bundle.AddItem(pair.Key, pair.Value);
                }
                foreach (MessagePort port in listening.Where(p => p.PortName == words[0]).ToList())
                {
                    port.MessageReceived?.Invoke(port, new MessageReceivedEventArgs { Message = bundle, Remote = new RemoteValues { AppId = "host", PortName = "host" } });
                }
            };
            Host.ResetHooks += () => listening.Clear();
        }

        /// <summary>The platform's limit on one message.</summary>
        public const int MaxMessageSize = 4096;

        public MessagePort(string portName, bool trusted)
        {
            PortName = portName;
            Trusted = trusted;
        }

        public string PortName { get; }

        public bool Trusted { get; }

        public bool Listening => listening.Contains(this);

        public event EventHandler<MessageReceivedEventArgs> MessageReceived;

        public void Listen()
        {
            if (!listening.Contains(this)) listening.Add(this);
        }

        public void StopListening() => listening.Remove(this);

        public void Send(Bundle message, string remoteAppId, string remotePortName)
        {
            if (!RemotePort.IsRegistered(remotePortName))
            {
                throw new InvalidOperationException("remote port " + remotePortName + " is not registered");
            }
            string text = string.Join(" ", message.Keys.Select(k => k + "=" + message.GetItem<object>(k)));
            if (text.Length > MaxMessageSize)
            {
                throw new ArgumentOutOfRangeException(nameof(message), "a message holds at most " + MaxMessageSize + " bytes");
            }
            Host.Print("message " + remoteAppId + " " + remotePortName + " " + text);
        }

        public void Dispose() => listening.Remove(this);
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
                JArray ports = Host.Device["messagePorts"] as JArray ?? new JArray();
                Host.Device["messagePorts"] = ports;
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
