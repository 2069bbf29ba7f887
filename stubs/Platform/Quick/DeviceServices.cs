// Stand-in for small TV device services: the USB switch (Tizen.TV.System.UsbSwitch; the last mode is kept in the
// device state's "usb" section), the Wi-Fi switch and saved Wi-Fi networks (Tizen.TV.Network.TVConnection.WifiAPIs,
// WiFiManager.GetWiFiConfigurations; the device file's "network" section, "wifiState" and "wifiConfigs") and the
// locale-name conversion of Tizen.TV.Application.Utility.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Platform;

namespace Tizen.TV.System.UsbSwitch
{
    public static partial class UsbSwitchAPI
    {
        public static int SetUsbSwitch(int mode)
        {
            Host.Section("usb")["switch"] = mode;
            return 0;
        }
    }
}

namespace Tizen.TV.Network.TVConnection
{
    public static partial class WifiAPIs
    {
        public static int GetWifiState(ref int state)
        {
            state = (int?)Host.Section("network")["wifiState"] ?? 0;
            return 0;
        }

        public static int SetWifiState(bool on)
        {
            Host.Section("network")["wifiState"] = on ? 1 : 0;
            return 0;
        }
    }
}

namespace Tizen.Network.WiFi
{
    public partial class WiFiConfiguration
    {
        public WiFiConfiguration(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    public static partial class WiFiManager
    {
        public static IEnumerable<WiFiConfiguration> GetWiFiConfigurations() =>
            (Host.Section("network")["wifiConfigs"] as JArray ?? new JArray()).Select(c => new WiFiConfiguration((string)c)).ToList();
    }
}

namespace Tizen.TV.Application.Utility
{
    public static partial class LanguageUtil
    {
        /// <summary>"en_US.UTF-8" gives "en-US".</summary>
        public static string ConvertTizenLocaleToDotnetLocale(string locale) => locale.Split('.')[0].Replace('_', '-');
    }
}
