/*
 * Exercise the REST plug-in against a StubServer that answers from this folder's data files; xUnit
 * makes a new class instance per test, so each test gets its own server, which Dispose closes.
 * Plugin starts the host with a device file and calls Init before any request. Send issues
 * SendRequestAsync with a handler that adds each reply to a blocking queue, waits up to 20 s for
 * one and checks that its id matches the id the call returned.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Stub;
using Tizen.TV.Service.SAFSdk;
using Xunit;

namespace Program.Tests.RestPlugin
{
    [Collection("Host")]
    public class RestPluginTests : IDisposable
    {
        private static readonly string Data = Path.Combine(AppContext.BaseDirectory, "017_TizenTVServiceRestPlugin", "data");
        private readonly StubServer server = new StubServer(Data).Start();
        /// <summary>
        /// Replies may arrive on another thread; the blocking queue lets Send wait for them.
        /// </summary>
        private readonly BlockingCollection<JObject> replies = new BlockingCollection<JObject>();

        public void Dispose() => server.Dispose();

        private IUtilityPlugInBase Plugin(string device = "{}")
        {
            TestHost.Start(device);
            IUtilityPlugInBase plugin = UtilityPlugInFactory.Instance.CreateUtilityPlugIn("SAFRestPlugin");
            plugin.CallAPI("Init");
            return plugin;
        }

        private JObject Send(IUtilityPlugInBase plugin, string url, string type = "GET")
        {
            string id = (string)plugin.CallAPI("SendRequestAsync", url, type, new UIPlugInEventHandler((sender, data) => replies.Add((JObject)data)));
            Assert.True(replies.TryTake(out JObject reply, 20000));
            Assert.Equal(id, (string)reply["id"]);
            return reply;
        }

        [Fact]
        public void SendRequestAsyncHandsTheServersAnswerToTheCallback()
        {
            IUtilityPlugInBase plugin = Plugin("{\"vconf\": {\"db/comss/duid\": \"DUID1\"}, \"systemInfo\": {\"SWVersion\": \"T-1\"}}");
            plugin.CallAPI("SetHeader", "Country", "GB");
            JObject reply = Send(plugin, server.Address + "/info");
            Assert.Equal(200, (int)reply["status"]);
            Assert.Equal("info", (string)reply["data"]["rsp"]["name"]);
            Assert.Equal(server.Address + "/info", (string)reply["requrl"]);
            // Exactly one request reached the server for this reply.
            Assert.Single(server.Requests);
        }

        [Fact]
        public void AnAnswerThatIsNotAJsonObjectReachesTheCallbackAsText()
        {
            IUtilityPlugInBase plugin = Plugin();
            JObject reply = Send(plugin, server.Address + "/list");
            Assert.Equal(200, (int)reply["status"]);
            // The answer is a JSON array, not an object, so it arrives in data as a string and is
            // parsed here.
            Assert.Equal(new[] { "a", "b" }, JArray.Parse((string)reply["data"]).Values<string>());
        }

        [Fact]
        public void ARelativePathTakesItsDomainFromVconfAndPostsTheBody()
        {
            IUtilityPlugInBase plugin = Plugin("{\"vconf\": {\"rtc/db/comss/gpmurl/store\": \"" + server.Address + "\", \"rtc/db/comss/targetgrouptag/store\": \"T1\"}, "
                + "\"systemInfo\": {\"com.quavilor/featureconf/product.manufacturer\": \"MAKER\"}}");
            plugin.CallAPI("SetBody", "{\"q\": 1}");
            // The relative path takes its domain from the store URL in vconf; the recorded request
            // shows vdvendorcode from the manufacturer and targetgrouptag appended to the existing
            // query with "&", and the body sent as given.
            JObject reply = Send(plugin, "/store/apps?x=1", "POST");
            Assert.Equal(200, (int)reply["status"]);
            Assert.Equal("b", (string)reply["data"]["rsp"]["apps"][1]);
            Assert.Equal("POST /store/apps?x=1&vdvendorcode=MAKER&targetgrouptag=T1 {\"q\": 1}", server.Requests.Single());
        }

        [Fact]
        public void ErrorsAreAnsweredWithoutRetryButAnUnauthorizedTokenIsRetriedAndAFailedRequestGivesStatus22()
        {
            IUtilityPlugInBase plugin = Plugin();
            plugin.CallAPI("SetTimeout", 5000, 2);
            JObject missing = Send(plugin, server.Address + "/nothing");
            Assert.Equal(404, (int)missing["status"]);
            // A 404 is answered after one request, without a retry.
            Assert.Single(server.Requests);

            JObject unsupported = Send(plugin, server.Address + "/info", "DELETE");
            Assert.Equal(22, (int)unsupported["status"]);
            Assert.Equal("fail", (string)unsupported["data"]["rsp"]["stat"]);

            // The stub answers this path with 401 from now on.
            server.Status["/auth/expired"] = 401;
            JObject expired = Send(plugin, server.Address + "/auth/expired");
            Assert.Equal(401, (int)expired["status"]);
            // The server request count rises from one to three across the DELETE and the 401
            // request, and the 401 leaves 4103 under the token-state key.
            Assert.Equal(3, server.Requests.Count);
            Assert.Equal("4103", Tizen.TV.System.Vconf.GetString("db/volt/rest/atoken_state"));
        }

        [Fact]
        public void AServerThatDoesNotAnswerTimesOutOnEachTryAndGivesStatus22()
        {
            // A listener that takes connections and never answers.
            var silent = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            silent.Start();
            try
            {
                IUtilityPlugInBase plugin = Plugin();
                // With a 300 ms timeout and 2 tries, the reply cannot come before 600 ms; the
                // upper bound only keeps the test from hanging.
                plugin.CallAPI("SetTimeout", 300, 2);
                var clock = System.Diagnostics.Stopwatch.StartNew();
                // Port 0 lets the system choose a free port, read back from the listener's
                // endpoint.
                JObject reply = Send(plugin, "http://127.0.0.1:" + ((System.Net.IPEndPoint)silent.LocalEndpoint).Port + "/info");
                Assert.Equal(22, (int)reply["status"]);
                Assert.InRange(clock.ElapsedMilliseconds, 600, 10000);
            }
            finally
            {
                // The listener is stopped even when an assertion fails.
                silent.Stop();
            }
        }
    }
}
