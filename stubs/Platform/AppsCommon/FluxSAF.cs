// Stand-in for the SAF client library's helpers (Tizen.TV.Service.Flux.SAF): JSON helpers (handed on to
// Newtonsoft.Json) and the wrapper of the network-util plug-in (SAFNetworkUtilPlugin, loaded by the SAF plug-in
// factory).
using Newtonsoft.Json;
using Tizen.TV.Service.SAFSdk;

namespace Tizen.TV.Service.Flux.SAF
{
    public static partial class JsonHelper
    {
        public static string Convert2Json(object obj) => JsonConvert.SerializeObject(obj);

        public static T ParseJson<T>(string json) => JsonConvert.DeserializeObject<T>(json);
    }

    public partial class NetworkUtilPluginWrapper
    {
        public static NetworkUtilPluginWrapper Instance { get; } = new NetworkUtilPluginWrapper();

        /// <summary>Whether the network works, as the network-util plug-in checks it.</summary>
        public bool GetNetworkStatus()
        {
            IUtilityPlugInBase plugin = UtilityPlugInFactory.Instance.CreateUtilityPlugIn("SAFNetworkUtilPlugin");
            return plugin?.CallAPI("CheckNetwork") is int status && status == 0;
        }
    }
}
