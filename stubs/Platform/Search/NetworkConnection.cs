// Stand-in for the network connection types that search's network watcher reads (Tizen.Network.Connection): the type
// a connection change reports.
namespace Tizen.Network.Connection
{
    public enum ConnectionType
    {
        Disconnected,
        WiFi,
        Cellular,
        Ethernet,
    }

    public enum ConnectionState
    {
        Deactivated,
        Disconnected,
        Connected,
    }

    public partial class ConnectionTypeEventArgs
    {
        public ConnectionType ConnectionType { get; set; }
    }
}
