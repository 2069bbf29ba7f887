/*
 * Check the network utility plug-in, which the factory creates and callers reach by API name
 * through CallAPI. The device file starts with a wireless network type, Wi-Fi off and no gateway;
 * Host.Execute commands then change vconf keys and the network state between calls, so each result
 * is read against the state set just before it.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Platform;
using Tizen.TV.Service.SAFSdk;
using Xunit;

namespace Program.Tests.NetworkUtil
{
    [Collection("Host")]
    public class NetworkUtilPluginTests
    {
        private const string Device = "{\"vconf\": {\"db/menu/network/network_type\": \"Wireless\", \"db/wifi/enabled\": 0}, \"network\": {\"gateway\": false}}";

        [Fact]
        public void CheckNetworkTellsGatewayFromWifiOffFromOtherErrors()
        {
            TestHost.Start(Device);
            IUtilityPlugInBase plugin = UtilityPlugInFactory.Instance.CreateUtilityPlugIn("SAFNetworkUtilPlugin");
            // Traced results: wireless with Wi-Fi off gives 2; wired without a gateway gives 1;
            // wireless with Wi-Fi on but no gateway also gives 1; once the gateway is present the
            // result is 0.
            Assert.Equal(2, plugin.CallAPI("CheckNetwork"));
            Host.Execute("vconf db/menu/network/network_type Wired");
            Assert.Equal(1, plugin.CallAPI("CheckNetwork"));
            // Wi-Fi is switched on before going back to wireless, so the next check is no longer
            // the Wi-Fi-off case.
            plugin.CallAPI("SetWifiEnable", 1);
            Host.Execute("vconf db/menu/network/network_type Wireless");
            Assert.Equal(1, plugin.CallAPI("CheckNetwork"));
            Host.Execute("network gateway=true");
            Assert.Equal(0, plugin.CallAPI("CheckNetwork"));
        }

        [Fact]
        public void EveryCallbackOfCheckNetworkAsyncReceivesTheResultWithTheLatestUserData()
        {
            TestHost.Start(Device);
            IUtilityPlugInBase plugin = UtilityPlugInFactory.Instance.CreateUtilityPlugIn("SAFNetworkUtilPlugin");
            var received = new List<string>();
            Action<JObject, object> first = (json, user) => received.Add("first " + json["result"] + " " + user);
            Action<JObject, object> second = (json, user) => received.Add("second " + json["result"] + " " + user);
            plugin.CallAPI("CheckNetworkAsync", first, "a");
            // Registering first twice still yields one entry for it, and every callback receives
            // the user data of the most recent call, "b".
            plugin.CallAPI("CheckNetworkAsync", first, "a");
            plugin.CallAPI("CheckNetworkAsync", second, "b");
            Host.Execute("network online=Online");
            Assert.Equal(new[] { "first Online b", "second Online b" }, received);
        }

        [Fact]
        public void ConnectWifiTurnsWifiOnAndShowsTheConnectingThenConnectedToasts()
        {
            // Start returns the host's captured output; its text later holds one launch line per
            // toast.
            var output = TestHost.Start(Device);
            IUtilityPlugInBase plugin = UtilityPlugInFactory.Instance.CreateUtilityPlugIn("SAFNetworkUtilPlugin");
            Assert.Equal(true, plugin.CallAPI("ConnectWifi"));
            // GetInt returns 0 on a successful read and gives the stored value through out:
            // ConnectWifi has set Wi-Fi enabled to 1.
            Assert.Equal(0, Tizen.TV.System.Vconf.GetInt("db/wifi/enabled", out int enabled));
            Assert.Equal(1, enabled);
            Host.Execute("network wifi=Association");
            Host.Execute("network wifi=Connected");
            // A second Connected state adds no launch, so exactly two toasts appear in all.
            Host.Execute("network wifi=Connected");
            string[] launches = output.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries);
            Assert.Equal(2, launches.Length);
            Assert.Equal("launch org.tizen.alert-syspopup http://tizen.org/appcontrol/operation/default type=toast text=Connecting to the Wi-Fi network... app_name=null", launches[0]);
            Assert.Contains("text=Connected. ", launches[1]);
        }
    }
}
