// Stand-in for small CoBA home-framework services (Tizen.TV.Service.CoBA.Common): the event manager's start, the
// network flag (the device file's network gateway), the Tizen Lite flag (systemInfo "IsTizenLite"), the timing
// log CheckTime and the framework's package name.
using System;
using System.Diagnostics;
using Newtonsoft.Json.Linq;
using Platform;

namespace Tizen.TV.Service.CoBA.Common
{
    public static partial class FSEventManager
    {
        public static void Initialize() => Host.Log("I", "COBA", "FSEventManager initialized");
    }

    public static partial class FSNetworkUtil
    {
        public static bool FlagNetworkConnected()
        {
            bool gateway = false;
            Tizen.TV.Network.TVConnection.NetworkProfileAPIs.ConnProfileCheckDefaultGateway(ref gateway);
            return gateway;
        }
    }

    public static partial class FSSystemProperty
    {
        public static bool IsTizenLite => (bool?)Host.Section("systemInfo")["IsTizenLite"] ?? false;
    }

    public partial class CheckTime : IDisposable
    {
        private readonly string name;
        private readonly Stopwatch watch = Stopwatch.StartNew();

        public CheckTime(string name)
        {
            this.name = name;
        }

        public void Dispose() => Host.Log("D", "COBA", name + " " + watch.ElapsedMilliseconds + " ms");
    }

    public static partial class DB
    {
        public const string PACKAGE_NAME = "com.quavilor.tv.coba";
    }
}
