// Stand-in for Tizen.Applications' message ports and bundles: the host loop's `message PORT key=value ...` is
// delivered to the local port of that name that listens (a value runs on to the next ` name=`, so JSON text may
// hold spaces); a message sent to another app's port is printed as `message <appid> <port> key=value ...`.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Platform;

namespace Tizen.Applications
{
    public partial class Bundle
    {
        public bool Contains(string key) => TryGetItem(key, out _);

        public object GetItem(string key) => TryGetItem(key, out string value) ? value : null;

        public T GetItem<T>(string key) => (T)GetItem(key);
    }
}

namespace Tizen.Applications.Messages
{
    public partial class MessageReceivedEventArgs : EventArgs
    {
        public Bundle Message { get; internal set; }
    }

    public partial class MessagePort : IDisposable
    {
        private static readonly Dictionary<string, MessagePort> listening = new Dictionary<string, MessagePort>();

        static MessagePort()
        {
            Host.ResetHooks += () => listening.Clear();
            Host.Commands["message"] = words =>
            {
                var bundle = new Bundle();
                // A value may hold spaces (JSON text): a new pair starts only at a space before "name=".
                string rest = string.Join(" ", words.Skip(1));
                foreach (var pair in Host.Pairs(Regex.Split(rest, @"\s+(?=[A-Za-z_][A-Za-z0-9_]*=)")))
                {
                    bundle.AddItem(pair.Key, pair.Value);
                }
                if (listening.TryGetValue(words[0], out MessagePort port))
                {
                    port.MessageReceived?.Invoke(port, new MessageReceivedEventArgs { Message = bundle });
                }
                else
                {
                    Host.Log("E", "HOST", "no message port " + words[0]);
                }
            };
        }

        public MessagePort(string portName, bool trusted)
        {
            PortName = portName;
            Trusted = trusted;
        }

        public string PortName { get; }

        public bool Trusted { get; }

        public bool Listening { get; private set; }

        public event EventHandler<MessageReceivedEventArgs> MessageReceived;

        public void Listen()
        {
            listening[PortName] = this;
            Listening = true;
        }

        public void StopListening()
        {
            listening.Remove(PortName);
            Listening = false;
        }

        /// <summary>The platform's limit on one message.</summary>
        public const int MaxMessageSize = 4096;

        /// <summary>Fails as the platform's does when the device names its registered ports and this one is not
        /// among them, or when the message is too long.</summary>
        public void Send(Bundle message, string remoteAppId, string remotePortName)
        {
            if (Host.Device["messagePorts"] is Newtonsoft.Json.Linq.JArray && !RemotePort.IsRegistered(remotePortName))
            {
                throw new InvalidOperationException("remote port " + remotePortName + " is not registered");
            }
            string text = string.Concat(message.Keys.Select(k => " " + k + "=" + message.GetItem(k)));
            if (text.Length > MaxMessageSize)
            {
                throw new ArgumentOutOfRangeException(nameof(message), "a message holds at most " + MaxMessageSize + " bytes");
            }
            Host.Print("message " + remoteAppId + " " + remotePortName + text);
        }

        public void Dispose() => StopListening();
    }
}
