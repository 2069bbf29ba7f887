/*
 * Gives AppsTabTests its per-test setup: a StubServer over the shared test data, and a device
 * without the cached lists of the last run. It also covers the Apps tab's basic behaviour: the
 * sign-in guide before the terms are agreed, the rows built on entering, launches from tiles, the
 * long-press menu, reordering, locking and the kpi lines. Each test runs a Shell script against a
 * device file from Shell.Device, then checks the printed dumps, launch and kpi lines, vconf values
 * and server.Requests. The Host collection makes xUnit run these tests one at a time with the
 * other tests on the shared host.
 */
using System;
using System.IO;
using System.Linq;
using Stub;
using Xunit;

namespace Program.Tests.AppsTab
{
    [Collection("Host")]
    public partial class AppsTabTests : IDisposable
    {
        /// <summary>
        /// The test data folder that sits beside the test binaries; the stub server answers store
        /// requests from it.
        /// </summary>
        private static readonly string Data = Path.Combine(AppContext.BaseDirectory, "008_TizenTVServiceAppsCommon", "data");
        /// <summary>
        /// Each test instance gets its own started server, so server.Requests holds only that
        /// test's requests; Dispose stops it.
        /// </summary>
        private readonly StubServer server = new StubServer(Data).Start();

        public AppsTabTests()
        {
            // The lists of the last run are cached on the device; each test starts without them.
            Directory.CreateDirectory("/home/owner/share/AppsTab/dataCache");
            // CreateDirectory comes first so Delete cannot fail on a missing folder; deleting a
            // file that is absent does nothing.
            File.Delete("/home/owner/share/AppsTab/dataCache/DataCache.dat");
        }

        public void Dispose() => server.Dispose();

        [Fact]
        public void BeforeTheTermsAreAgreedTheTabShowsTheSignInGuideWhichOpensTheTerms()
        {
            // Without agreement no Enter is sent. After Settle the guide tile is focused, and
            // Return opens the terms.
            string output = Shell.Run(Shell.Device(server.Address, agreed: false), Shell.Settle + "dump\nkey Return\n");

            Assert.Contains("FluxView name=ATLIVETVBANNER-0Tile-0 focused", output);
            Assert.Contains("Sign in to your Quavilor account.", output);
            Assert.DoesNotContain("DOWNLOADED", output);
            Assert.Contains("launch disclaimer FullScreen", output);
            // Skip(1) on the home-category requests allows at most one of them.
            Assert.Empty(server.Requests.Where(r => r.Contains("/categories/home")).Skip(1));
        }

        [Fact]
        public void EnteringTheTabShowsTheRowsBuiltFromTheInstalledAppsAndTheServersLists()
        {
            // until waits for the last server row to appear, so the dump shows every row.
            string output = Shell.Run(Shell.Device(server.Address), Shell.Enter + "until CategoryID_Content_POPULAR_THIS_WEEK\ndump\n");

            // Each row's name is the text after the layout prefix, kept in dump order.
            string[] rows = output.Split('\n').Where(l => l.Contains("Layout name=CategoryID_Content_"))
                .Select(l => l.Trim().Substring("Layout name=CategoryID_Content_".Length)).ToArray();
            Assert.Equal(new[] { "DOWNLOADED", "RECOMMENDED", "EDITORSCHOICE", "POPULAR_THIS_WEEK", "SETTING" }, rows);
            // The most used installed app comes first; the focus starts on it.
            Assert.True(output.IndexOf("DOWNLOADED-0-A2 focused") < output.IndexOf("DOWNLOADED-0-A1"));
            Assert.Contains("FluxView name=RECOMMENDED-0-R1", output);
            Assert.Contains("text=\"Editor 1", output);
            Assert.Contains("text=\"App Settings\"", output);
            Assert.Contains(server.Requests, r => r.StartsWith("GET /apps/marketplace/v2/dynamic/EDITORSCHOICE/apps?"));
        }

        [Fact]
        public void SelectingAStoreAppOpensItsDetailPage()
        {
            // Two Downs reach the editor's choice row, and Right moves to its second tile, E2.
            string output = Shell.Run(Shell.Device(server.Address), Shell.Enter + "key Down\nkey Down\nkey Right\nkey Return\n");

            Assert.Contains("launch com.quavilor.tv.store  Sub_Menu=detail widget_id=E2", output);
        }

        [Fact]
        public void SelectingAnInstalledAppLaunchesIt()
        {
            // Right moves the focus from A2 to A1 in the downloaded row.
            string output = Shell.Run(Shell.Device(server.Address), Shell.Enter + "key Right\nkey Return\nwait 1000\n");

            Assert.Contains("launch A1 ", output);
            Assert.Contains("CallerId=com.quavilor.tv.store", output);
        }

        [Fact]
        public void SelectingAppSettingsOpensTheStoresSettings()
        {
            string output = Shell.Run(Shell.Device(server.Address), Shell.Enter + "key Down\nkey Down\nkey Down\nkey Down\nkey Down\nkey Return\n");

            Assert.Contains("launch com.quavilor.tv.store  Sub_Menu=setting", output);
        }

        [Fact]
        public void TheLongPressMenuOfAnInstalledAppDeletesItAfterTheConfirmPopup()
        {
            // menu lists the focused A2's long-press entries, and menu 1 picks delete. The dump
            // shows the confirm popup, and Left then Return accept it.
            string output = Shell.Run(Shell.Device(server.Address),
                Shell.Enter + "menu\nmenu 1\nwait 1000\ndump\nkey Left\nkey Return\n" + Shell.Settle + "dump\n");

            Assert.Contains("menu 1: ", output);
            Assert.Contains("PopupBottom name=MessageBoxPopup", output);
            // The final dump must show A2 gone, A1 kept and the popup closed.
            string after = output.Substring(output.LastIndexOf("Layer DefaultLayer"));
            Assert.DoesNotContain("DOWNLOADED-0-A2", after);
            Assert.Contains("DOWNLOADED-0-A1", after);
            Assert.DoesNotContain("MessageBoxPopup", after);
        }

        [Fact]
        public void AnAppPutOnTheHomesLauncherListLeavesAddToHomeOutOfItsMenu()
        {
            // A2's own category is not on the home, so its tile watches the game list; the media list's change
            // reaches it only through the launcher-list manager.
            string device = Shell.Device(server.Address, vconf: ", \"db/eden/category/list\": \"{\\\"categories\\\":[{\\\"id\\\":\\\"d/media.category\\\"}]}\"")
                .Replace("\"UseCount\": 5", "\"UseCount\": 5, \"WidgetCategory\": \"d/game.category\"");
            // The first menu listing comes before the launcher-list write and the second after it.
            string output = Shell.Run(device, Shell.Enter + "menu\nvconf db/eden/launcher/list {\"app_layer\":{\"list\":[{\"id\":\"A2\"}]}}\nwait 1000\nmenu\n");

            // Splitting at the first entry's label gives the text before plus one part per
            // listing, so three parts mean both listings were printed.
            string[] menus = output.Split("menu 0: ");
            Assert.Equal(3, menus.Length);
            Assert.StartsWith("Add to Home", menus[1]);
            Assert.DoesNotContain("Add to Home", menus[2]);
        }

        [Fact]
        public void TheLongPressMenusAddToHomeAsksTheHomeToAddTheApp()
        {
            string output = Shell.Run(Shell.Device(server.Address), Shell.Enter + "menu\nmenu 0\n");

            Assert.Contains("menu 0: Add to Home", output);
            // The last launch is the home's add request, and it must name the focused A2.
            Assert.Contains("appId=A2", output.Substring(output.LastIndexOf("launch ")));
        }

        [Fact]
        public void TheLongPressMenusViewDetailsOpensTheAppsDetailPage()
        {
            // Right focuses A1, so the menu's details entry opens A1's page.
            string output = Shell.Run(Shell.Device(server.Address), Shell.Enter + "key Right\nmenu\nmenu 4\n");

            Assert.Contains("menu 4: ", output);
            Assert.Contains("launch com.quavilor.tv.store  Sub_Menu=detail widget_id=A1", output);
        }

        [Fact]
        public void MovingADownloadedAppReordersTheRowAndStoresTheOrder()
        {
            // move 0 1 moves the first downloaded tile to the second place.
            string output = Shell.Run(Shell.Device(server.Address), Shell.Enter + "move 0 1\nwait 1000\ndump\n");

            Assert.True(output.IndexOf("DOWNLOADED-0-A1") < output.IndexOf("DOWNLOADED-0-A2"));
            // The cache keeps the new order, last first.
            Assert.Equal("A2,A1", Tizen.TV.System.Vconf.GetString("db/appstore/apps_cache"));
        }

        [Fact]
        public void LockingAnAppAsksForThePinAndPublishesTheLock()
        {
            // The device's PIN is 1234, and menu 2 is the lock entry of the focused A2.
            string output = Shell.Run(Shell.Device(server.Address, vconf: ", \"db/menu/system/change_pin\": \"1234\""),
                Shell.Enter + "menu 2\nwait 1000\ndump\nkey 1\nkey 2\nkey 3\nkey 4\nwait 1000\n");

            Assert.Contains("PopupBottom name=PinPopup", output);
            // The lock is published as JSON under memory/appstore/apps_icon.
            Assert.Equal("{\"LockApp\":[{\"appLock\":true,\"appId\":\"A2\"}]}", Tizen.TV.System.Vconf.GetString("memory/appstore/apps_icon"));
        }

        [Fact]
        public void TheTabLogsTheSelectedAppAndTheListsShownWhenTheViewerLeaves()
        {
            string output = Shell.Run(Shell.Device(server.Address, vconf: ", \"memory/data-service/ready\": 1"),
                Shell.Enter + "key Down\nkey Down\nkey Return\nvconf memory/eden/current_tab d/media.category\n");

            // E1 is the first app of the editor's choice row, which is the third row shown.
            Assert.Contains("kpi 24_apps APPLISTCLICK EV002 {appid=E1;appposition=1;categoryname=Editor's choice;categoryposition=3}", output);
            // Single fails unless exactly one page-leave line was logged.
            string leave = output.Split('\n').Single(l => l.StartsWith("kpi 24_apps P01_MAIN PG001 "));
            Assert.Contains(";da_onoff=true;da_sum=2;", leave);
        }
    }
}
