// Stand-in for the TV's network state (Tizen.TV.Network.TVConnection, Tizen.Network.WiFi): the state lives in the
// device file's "network" section; the host loop's `network gateway=true|false online=TEXT wifi=STATE` changes it
// and raises the connection-type event (Tizen.Network.Connection: Disconnected without a gateway, else Wi-Fi where
// vconf db/menu/network/network_type is Wireless, else Ethernet), the online-state and Wi-Fi connection events.
using System;
using Newtonsoft.Json.Linq;
using Platform;
using Tizen.Network.Connection;
using Tizen.Network.WiFi;

namespace Tizen.TV.Network.TVConnection
{
    public partial class IsOnlineAsyncStateChangedEventArgs : EventArgs
    {
        public string Result { get; set; }
    }

    public static partial class NetworkAPIs
    {
        public static event EventHandler<IsOnlineAsyncStateChangedEventArgs> IsOnlineAsyncStateEventArgs;

        static NetworkAPIs()
        {
            Host.ResetHooks += () => IsOnlineAsyncStateEventArgs = null;
        }

        internal static void SetFromHost(string[] words)
        {
                foreach (var pair in Host.Pairs(words))
                {
                    Host.Section("network")[pair.Key] = pair.Value;
                    if (pair.Key == "gateway")
                    {
                        ConnectionManager.RaiseConnectionType(pair.Value.ToLowerInvariant() != "true" ? ConnectionType.Disconnected
                            : Tizen.TV.System.Vconf.GetString("db/menu/network/network_type") == "Wireless" ? ConnectionType.WiFi : ConnectionType.Ethernet);
                    }
                    else if (pair.Key == "online")
                    {
                        IsOnlineAsyncStateEventArgs?.Invoke(null, new IsOnlineAsyncStateChangedEventArgs { Result = pair.Value });
                    }
                    else if (pair.Key == "wifi")
                    {
                        WiFiManager.RaiseConnectionState(Enum.Parse<WiFiConnectionState>(pair.Value));
                    }
                }
        }
    }

    public static partial class NetworkProfileAPIs
    {
        /// <summary>Whether the default connection profile has a gateway (device file: network.gateway).</summary>
        public static int ConnProfileCheckDefaultGateway(ref bool hasGateway)
        {
            JToken value = Host.Section("network")["gateway"];
            hasGateway = value != null && (value.Type == JTokenType.Boolean ? (bool)value : value.ToString().ToLowerInvariant() == "true");
            return 0;
        }
    }
}

namespace Tizen.Network.WiFi
{
    public enum WiFiConnectionState
    {
        Failure = -1,
        Disconnected = 0,
        Association = 1,
        Configuration = 2,
        Connected = 3,
    }

    public partial class ConnectionStateChangedEventArgs : EventArgs
    {
        public WiFiConnectionState State { get; set; }
    }

    public static partial class WiFiManager
    {
        public static event EventHandler<ConnectionStateChangedEventArgs> ConnectionStateChanged;

        static WiFiManager()
        {
            Host.ResetHooks += () => ConnectionStateChanged = null;
        }

        internal static void RaiseConnectionState(WiFiConnectionState state) =>
            ConnectionStateChanged?.Invoke(null, new ConnectionStateChangedEventArgs { State = state });
    }
}
