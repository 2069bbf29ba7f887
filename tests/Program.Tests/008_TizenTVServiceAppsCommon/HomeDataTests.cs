/*
 * Drives the Apps tab's home-data fetch against a stub server that serves JSON files from the
 * test's data folder, then checks the rows that result. Device builds the device JSON, and its
 * vconf entries point both the apps and the store server URLs at the stub server. HomeRows clears
 * the on-disk data cache, starts the host, subscribes to the ready event and fetches. Tests that
 * need other server answers copy the data folder, rewrite files in the copy, and serve it through
 * a second stub server via HomeRowsFrom. The "Host" collection keeps these tests from running in
 * parallel with the others in that collection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Platform;
using Stub;
using Xunit;

namespace Program.Tests.AppsCommon
{
    [Collection("Host")]
    public class HomeDataTests : IDisposable
    {
        /// <summary>
        /// The data sits beside the test assembly. Tests that edit data never write here; they
        /// write into a copy made by CopyOfData.
        /// </summary>
        private static readonly string Data = Path.Combine(AppContext.BaseDirectory, "008_TizenTVServiceAppsCommon", "data");
        /// <summary>
        /// xUnit creates a new instance for each test, so every test gets its own started stub
        /// server, which Dispose stops.
        /// </summary>
        private readonly StubServer server = new StubServer(Data).Start();

        public void Dispose() => server.Dispose();

        /// <summary>
        /// The three optional arguments are spliced raw into the vconf, systemSettings and was
        /// objects, so each must start with a comma, as the retail-mode test's settings argument
        /// does. The launcher list is a JSON string nested inside JSON, hence the doubled escaping.
        /// A2 is listed second in WAS but carries UseCount 5, and the downloaded row is expected as
        /// A2 then A1.
        /// </summary>
        private string Device(string vconf = "", string was = "", string settings = "") =>
            "{\"vconf\": {\"db/comss/modelid\": \"M1\", \"db/comss/countrycode\": \"GB\", \"db/menu_widget/language\": \"en_US.UTF-8\", "
            + "\"db/smarthub/reset/apps\": 1, \"rtc/db/comss/gpmurl/apps\": \"" + server.Address + "\", \"rtc/db/comss/gpmurl/store\": \"" + server.Address + "\", "
            + "\"db/eden/launcher/list\": \"{\\\"app_layer\\\":{\\\"list\\\":[{\\\"id\\\":\\\"L1\\\"}]}}\"" + vconf + "}, "
            + "\"network\": {\"gateway\": true}, \"systemSettings\": {\"InfoLinkVersion\": \"T-INFOLINK\"" + settings + "}, "
            + "\"was\": {\"apps\": [{\"StoreId\": \"A1\", \"Title\": \"App One\", \"Category\": \"GAME\"}, {\"StoreId\": \"A2\", \"Title\": \"App Two\", \"Category\": \"VIDEO\", \"UseCount\": 5}]" + was + "}}";

        [Fact]
        public void FetchAppsHomeDataFillsTheRowsInTheServersOrderFromItsFourRequests()
        {
            // Device() uses the class's own server, so this test reads the unedited data.
            dynamic rows = HomeRows(Device());
            Assert.NotNull(rows);
            // The row keys must keep exactly this order, which the test name ties to the server's
            // order.
            Assert.Equal(new[] { "DOWNLOADED", "RECOMMENDED", "EDITORSCHOICE", "POPULAR_THIS_WEEK" }, ((IEnumerable<string>)rows.Keys).ToArray());
            Assert.Equal(new[] { "A2", "A1" }, Apps.Ids((object)rows["DOWNLOADED"]));
            Assert.Equal(new[] { "R1" }, Apps.Ids((object)rows["RECOMMENDED"]));
            Assert.Equal("Basic apps", (string)rows["RECOMMENDED"].sectionTitle1);
            Assert.Equal("B1", (string)rows["RECOMMENDED"].sectionData1[0].extra_app_id);
            Assert.Equal(1, (int)rows["RECOMMENDED"].sectionData1.Count);
            // The unedited editor's choice data must fill the row with exactly 20 apps, starting
            // with E1.
            Assert.Equal(20, Apps.Ids((object)rows["EDITORSCHOICE"]).Length);
            Assert.Equal("E1", Apps.Ids((object)rows["EDITORSCHOICE"])[0]);
            Assert.Equal("Editor's choice", (string)rows["EDITORSCHOICE"].sectionTitle0);
            Assert.Equal(new[] { "P3", "P4", "P1", "P2" }, Apps.Ids((object)rows["POPULAR_THIS_WEEK"]));
            // The categories request must carry the model id and country code from vconf. It also
            // carries the language with its .UTF-8 suffix dropped: en_US.UTF-8 becomes
            // vdlangcode=en_US.
            Assert.Contains(server.Requests, r => r.StartsWith("GET /apps/marketplace/v3/categories/home?modelid=M1&countrycode=GB&vdlangcode=en_US"));
        }

        [Fact]
        public void EditorsChoiceWithFewerThanTwentyAppsShowsThoseFoundOnceAnEmptyPageEndsThePaging()
        {
            // The server's editor's choice has two apps on its first page and none on its second.
            string folder = CopyOfData();
            // The plain file answers the editor's choice apps path for the first page, and the
            // .page2 file answers it for the second.
            string editors = Path.Combine(folder, "apps", "marketplace", "v2", "dynamic", "EDITORSCHOICE", "apps");
            File.WriteAllText(editors + ".json", "{\"rsp\": {\"stat\": \"ok\", \"apps\": [{\"page\": 1, \"items\": [{\"id\": \"E1\", \"title\": \"Editor 1\"}, {\"id\": \"E2\", \"title\": \"Editor 2\"}]}]}}");
            File.WriteAllText(editors + ".page2.json", "{\"rsp\": {\"stat\": \"ok\", \"apps\": [{\"page\": 2, \"items\": []}]}}");
            // The empty second page must end paging with the two apps already found, while the
            // popular row stays as in the unedited data.
            dynamic rows = HomeRowsFrom(folder);
            Assert.NotNull(rows);
            Assert.Equal(new[] { "E1", "E2" }, Apps.Ids((object)rows["EDITORSCHOICE"]));
            Assert.Equal(new[] { "P3", "P4", "P1", "P2" }, Apps.Ids((object)rows["POPULAR_THIS_WEEK"]));
        }

        [Fact]
        public void APopularCategoryWithoutAppsLeavesTheOthersInThePopularRow()
        {
            // The server's first popular category has no apps.
            string folder = CopyOfData();
            string popular = Path.Combine(folder, "apps", "marketplace", "v1", "categories", "apps.json");
            // Inserts an empty category ahead of the existing ones by text replacement. This only
            // works if the file contains the exact text "categories": [ with that spacing.
            File.WriteAllText(popular, File.ReadAllText(popular).Replace("\"categories\": [", "\"categories\": [{\"id\": \"EMPTY\", \"title\": \"Empty\", \"apps\": []}, "));

            dynamic rows = HomeRowsFrom(folder);
            Assert.NotNull(rows);
            Assert.Equal(new[] { "P3", "P4", "P1", "P2" }, Apps.Ids((object)rows["POPULAR_THIS_WEEK"]));
        }

        /// <summary>A copy of the server data, for a test that changes it.</summary>
        private static string CopyOfData()
        {
            // File.Copy without overwrite throws on an existing target, so this relies on the
            // folder it gets being empty.
            string folder = TestHost.Folder("appscommon");
            foreach (string file in Directory.GetFiles(Data, "*", SearchOption.AllDirectories))
            {
                // Keeps each file's path relative to Data, so the copy answers the same request
                // paths as the original.
                string target = Path.Combine(folder, Path.GetRelativePath(Data, file));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }
            return folder;
        }

        /// <summary>The home rows fetched from a server on this data folder.</summary>
        private dynamic HomeRowsFrom(string folder)
        {
            using StubServer store = new StubServer(folder).Start();
            // Replace swaps every occurrence of the address, so both gpmurl entries point at the
            // new server. The using disposes that server only after HomeRows has finished waiting.
            return HomeRows(Device().Replace(server.Address, store.Address));
        }

        /// <summary>The home rows fetched on this device, or null where they are never ready.</summary>
        private static dynamic HomeRows(string device)
        {
            // File.Delete does not fail on a missing file but throws on a missing folder, hence
            // CreateDirectory first. Removing the cache makes the fetch go to the server.
            Directory.CreateDirectory("/home/owner/share/AppsTab/dataCache");
            File.Delete("/home/owner/share/AppsTab/dataCache/DataCache.dat");
            TestHost.Start(device);
            var apps = new Apps();
            // AppsDeviceInfo is initialised as the business process before the fetch starts.
            apps.Get("AppsDeviceInfo", "Instance").Init("Business Process");
            dynamic home = apps.Get("AppsHomeDataManager", "Instance");
            bool ready = false;
            // Subscribing before FetchAppsHomeData means a ready event raised during the call is
            // not missed.
            Apps.On((object)home, "OnHomeDataReadyEvent", () => ready = true);
            home.FetchAppsHomeData();
            // Returns null when Apps.Until gives up before ready turns true, which the tests'
            // NotNull checks catch.
            return Apps.Until(() => ready) ? apps.Get("AppsHomeData", "Instance").AppsData : null;
        }

        [Fact]
        public void InRetailModeWithoutTheTermsOnlyTheDownloadedRowIsReadyAndNothingIsRequested()
        {
            // This device differs only by TizenInformationSetupFactoryConfigSettings set to 1.
            // There is no AppsDeviceInfo Init here and no cache cleanup.
            TestHost.Start(Device(settings: ", \"TizenInformationSetupFactoryConfigSettings\": 1"));
            var apps = new Apps();
            dynamic home = apps.Get("AppsHomeDataManager", "Instance");
            bool ready = false;
            Apps.On((object)home, "OnHomeDataReadyEvent", () => ready = true);
            home.FetchAppsHomeData();
            // Checked right after the call with no wait, so the ready event must be raised
            // synchronously in this mode.
            Assert.True(ready);
            dynamic rows = apps.Get("AppsHomeData", "Instance").AppsData;
            Assert.Equal(new[] { "DOWNLOADED" }, ((IEnumerable<string>)rows.Keys).ToArray());
            Assert.Equal(new[] { "A2", "A1" }, Apps.Ids((object)rows["DOWNLOADED"]));
            // Waits 100 ms so that any request started in the background would have reached the
            // server before asserting that none did.
            Host.Wait(100);
            Assert.Empty(server.Requests);
        }
    }
}
