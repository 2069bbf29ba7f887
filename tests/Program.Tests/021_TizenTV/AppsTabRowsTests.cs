/*
 * Drives the Apps tab through Shell.Run scripts of keys, vconf writes, network events and host
 * commands against the class's StubServer. It then asserts on the dumped widget trees, the launch
 * and kpi lines the host prints, the vconf keys the tab writes and the requests the server logged.
 * Brazil() builds the device file for the age-lock tests. Last() narrows the output to the final
 * dump, so end-state checks ignore earlier screens. Some tests register their own commands in
 * Platform.Host.Commands before the run, and the script then calls them by name.
 */
using System;
using System.IO;
using System.Reflection;
using System.Linq;
using Stub;
using Xunit;

namespace Program.Tests.AppsTab
{
    /// <summary>The Apps tab's refreshes, its age lock (Brazil) and its title.</summary>
    public partial class AppsTabTests
    {
        /// <summary>A Brazilian TV whose apps are locked from 12 years, with the PIN 1234.</summary>
        private string Brazil() => Shell.Device(server.Address,
            vconf: ", \"db/menu/system/change_pin\": \"1234\", \"db/appstore/ratingvalue\": \"12+\"").Replace("\"GB\"", "\"BR\"");

        /// <summary>
        /// Every dump starts with the Layer DefaultLayer header, so the text from its last
        /// occurrence is the final dump. The output must hold at least one dump, because
        /// LastIndexOf's -1 would make Substring throw.
        /// </summary>
        private static string Last(string output) => output.Substring(output.LastIndexOf("Layer DefaultLayer"));

        [Fact]
        public void TheAppLockTileTakesThePinThenStoresTheAgeChosen()
        {
            // The popups (AppsTabWidget, loaded by path) bind to the test's own AppsCommon, not to the tab's fresh copy;
            // on the TV both are one, set up by the tab.
            Platform.Host.Commands["widget"] = words => Tizen.TV.Service.AppsCommon.AppsDeviceInfo.Instance.Init("");
            // Five Downs and a Right reach the App lock tile, Return raises the PIN popup, and
            // 1234 passes it into the age-lock settings shown by the first dump. The keys after
            // that dump pick another age from the dropdown, which the asserts expect to be 10+.
            string output = Shell.Run(Brazil(), "widget\n" + Shell.Enter + "key Down\nkey Down\nkey Down\nkey Down\nkey Down\nkey Right\nkey Return\n"
                + "wait 1000\nkey 1\nkey 2\nkey 3\nkey 4\nwait 1000\ndump\nkey Return\nkey Down\nkey Return\nkey Down\nkey Return\nwait 1000\ndump\n");

            // In the first dump the dropdown is focused and shows the stored 12+, so the PIN
            // really opened the settings.
            Assert.Contains("ButtonDropDown name=ageLockDropdownBt text=\"12+\" focused", output);
            Assert.Equal("10+", Tizen.TV.System.Vconf.GetString("db/appstore/ratingvalue"));
            // Besides the rating itself, the tab sets memory/was/app_change to 1 when the age
            // changes.
            Tizen.TV.System.Vconf.GetInt("memory/was/app_change", out int change);
            Assert.Equal(1, change);
            // The tile's title in the final dump carries the new age after the separator.
            Assert.Contains("text=\"App Lock Settings | 10+\"", Last(output));
        }

        [Fact]
        public void ThePinPopupClosedWithoutThePinOpensNoAppLockSettings()
        {
            Platform.Host.Commands["widget"] = words => Tizen.TV.Service.AppsCommon.AppsDeviceInfo.Instance.Init("");
            // Back on the App lock tile's PIN popup, then Return on its Cancel.
            string output = Shell.Run(Brazil(), "widget\n" + Shell.Enter + "key Down\nkey Down\nkey Down\nkey Down\nkey Down\nkey Right\nkey Return\n"
                + "wait 1000\nkey XF86Back\nwait 1000\ndump\nkey Return\nwait 1000\nkey Down\nkey Return\nwait 1000\ndump\n");

            // screens[0] is the text before the first dump, so the last two entries are the dumps
            // after Back and after Cancel.
            string[] screens = output.Split("Layer DefaultLayer");
            foreach (string screen in screens[^2..])
            {
                // On both screens the popup is gone, the dropdown never appeared, and the focus is
                // back on the App lock tile.
                Assert.DoesNotContain("PopupBottom name=PinPopup", screen);
                Assert.DoesNotContain("ageLockDropdownBt", screen);
                Assert.Contains("FluxView name=AppsAppLock focused", screen);
            }
        }

        [Theory]
        [InlineData("key Down\nkey Down\n", "E1")] // an app content tile of the store
        [InlineData("key Down\nkey Right\n", "R1")] // a recommended app, not installed
        public void AnAgeLockedAppOpensItsDetailPageOnlyAfterThePin(string keys, string app)
        {
            // Return on the locked tile raises the PIN popup before the first dump, 1234 passes
            // it, and Up moves the focus before the final dump.
            string output = Shell.Run(Brazil(), Shell.Enter + keys + "key Return\nwait 1000\ndump\nkey 1\nkey 2\nkey 3\nkey 4\nwait 1000\nkey Up\ndump\n");

            // Checking popup > 0 rules out -1 when no popup was shown.
            int popup = output.IndexOf("PopupBottom name=PinPopup");
            Assert.True(popup > 0);
            // The detail launch must appear after the popup, so it follows the PIN and not the
            // Return alone; a missing launch gives -1 and fails too.
            Assert.True(output.IndexOf("launch com.quavilor.tv.store  Sub_Menu=detail widget_id=" + app) > popup);
            // The popup gave the focus back to the tile, and the keys move it on.
            Assert.Matches("FluxView name=\\S+ focused", Last(output));
            // The Up has moved the focus off the tile that was opened.
            Assert.DoesNotContain(app + " focused", Last(output));
        }

        [Fact]
        public void EachRowIsNamedForVoiceByItsTitle()
        {
            // The voice command prints each row's voice name next to its category id.
            string output = Shell.Run(Shell.Device(server.Address), Shell.Enter + "voice\n");

            Assert.Contains("voice CategoryID_Content_SETTING: Settings", output);
        }

        [Fact]
        public void AfterTwoHoursTheRowsAreFetchedAgainOnceUntilTheTabIsHidden()
        {
            // Two hours pass: the tab's own timer tick (a real-time .NET timer) runs on the tab that is up.
            Platform.Host.Commands["twohours"] = words =>
            {
                // The manager's type lives in the loaded CompAppsTab assembly, so it is reached by
                // name through reflection.
                foreach (var tab in AppDomain.CurrentDomain.GetAssemblies().Where(a => a.GetName().Name == "CompAppsTab"))
                {
                    Type manager = tab.GetType("Tizen.TV.Service.AppsTab.AppsTabDataManager");
                    // The manager is a Singleton<T> of that runtime type, so the closed generic is
                    // built with MakeGenericType and its static GetInstance is invoked with no
                    // arguments.
                    object instance = typeof(Tizen.TV.Service.CoBA.Common.Singleton<>).MakeGenericType(manager).GetMethod("GetInstance").Invoke(null, null);
                    // TimerTick is a private instance handler; it is called with a null sender and
                    // empty args, as the timer would call it.
                    manager.GetMethod("TimerTick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(instance, new object[] { null, EventArgs.Empty });
                }
            };
            // Counts every home-category fetch the server logged over the whole run.
            int Fetches() => server.Requests.Count(r => r.Contains("/categories/home?"));
            // The home shows the Apps tab full screen.
            string device = Shell.Device(server.Address, vconf: ", \"memory/volt/firstscreen_state\": 1, \"memory/eden/show_status\": \"full\", "
                + "\"memory/eden/current_page\": \"d/media.category\"");
            // Entering fetches once, and the first tick while shown fetches again. The second
            // tick, before any hide, must not fetch. Hide then show fetches once more, which makes
            // the three asserted.
            Shell.Run(device, Shell.Enter + "twohours\nshow\n" + Shell.Settle + "twohours\nshow\n" + Shell.Settle + "hide\nshow\n" + Shell.Settle);
            Assert.Equal(3, Fetches());
        }

        [Fact]
        public void AnAppPutOnTheHomeLeavesTheRecommendedRow()
        {
            // Writing the launcher list with L1 and R1 puts both on the home between the two
            // dumps.
            string output = Shell.Run(Shell.Device(server.Address), Shell.Enter
                + "dump\nvconf db/eden/launcher/list {\"app_layer\":{\"list\":[{\"id\":\"L1\"},{\"id\":\"R1\"}]}}\n" + Shell.Settle + "dump\n");

            Assert.Contains("FluxView name=RECOMMENDED-0-L1", output);
            string after = Last(output);
            // After the write no tile of the RECOMMENDED-0- row is left, while the
            // RECOMMENDED-1-B1 tile stays.
            Assert.DoesNotContain("RECOMMENDED-0-", after);
            Assert.Contains("FluxView name=RECOMMENDED-1-B1", after);
        }

        [Fact]
        public void ALanguageChangeFetchesTheRowsAgainInTheNewLanguage()
        {
            // The language write alone must cause the new fetch.
            Shell.Run(Shell.Device(server.Address), Shell.Enter + "vconf db/menu_widget/language fr_FR.UTF-8\n" + Shell.Settle);

            // Exactly one fetch carries en_US (the one on entering), and a later one carries
            // fr_FR, so the old lists were not reused.
            Assert.Single(server.Requests, r => r.Contains("/categories/home?") && r.Contains("vdlangcode=en_US"));
            Assert.Contains(server.Requests, r => r.Contains("/categories/home?") && r.Contains("vdlangcode=fr_FR"));
        }

        [Fact]
        public void TheNetworkComingBackFetchesTheRowsAgainAndKeepsTheFocusedTileWithoutAnError()
        {
            // With a sign-in token and a device id the network's return asks for the rows again, 5 s after it.
            string device = Shell.Device(server.Address, vconf: ", \"db/comss/duid\": \"D1\", \"db/comss/atoken\": \"T1\"")
                .Replace("]}}", string.Concat(Enumerable.Range(1, 30).Select(i => ", {\"StoreId\": \"M" + i + "\", \"Title\": \"M" + i + "\"}")) + "]}}");
            // Each reconnection is followed by this wait, so the fetch delayed 5 s after it has
            // time to run before the next event.
            string back = Shell.Settle + "wait 1000\n";
            // A gateway drop and return, then a Wi-Fi disconnect and reconnect, should each cause
            // one fetch; with the fetch on entering that makes the three asserted below.
            string script = Shell.Enter + "key Right\n"
                + "network gateway=false\nwait 1000\nnetwork gateway=true\n" + back
                + "network wifi=Disconnected\nwait 1000\nnetwork wifi=Connected\n" + back + "dump\nkey Return\n";
            // Console.Error is redirected to catch any unhandled-exception report from the
            // refreshes. It is restored in finally, so a failing run does not leave later tests
            // writing into this StringWriter.
            TextWriter saved = Console.Error;
            var error = new StringWriter();
            Console.SetError(error);
            string output;
            try
            {
                output = Shell.Run(device, script);
            }
            finally
            {
                Console.SetError(saved);
            }

            Assert.Equal(3, server.Requests.Count(r => r.Contains("/categories/home?")));
            Assert.DoesNotContain("unhandled", error.ToString());
            // After both refreshes the focus is still on M29, and the final Return launches that
            // same app.
            Assert.Contains("FluxView name=DOWNLOADED-0-M29 focused", Last(output));
            Assert.Contains("launch M29 ", output);
        }

        [Fact]
        public void DeletingTheLastInstalledAppRemovesTheDownloadedRow()
        {
            // Cutting A2's entry out of the device file leaves A1 as the only installed app.
            string device = Shell.Device(server.Address).Replace(", {\"StoreId\": \"A2\", \"Title\": \"App Two\", \"Category\": \"VIDEO\", \"UseCount\": 5}", "");
            // menu 1 is the delete entry of the long-press menu, and Left then Return confirm it
            // in the popup.
            string output = Shell.Run(device, Shell.Enter + "dump\nmenu 1\nwait 1000\nkey Left\nkey Return\n" + Shell.Settle + "dump\n");

            Assert.Contains("CategoryID_Content_DOWNLOADED", output);
            string after = Last(output);
            // Once the last app is gone the downloaded row disappears entirely, and the
            // recommended row remains.
            Assert.DoesNotContain("DOWNLOADED", after);
            Assert.Contains("CategoryID_Content_RECOMMENDED", after);
        }

        [Fact]
        public void BeforeTheTermsAreAgreedEnteringAndLeavingTheTabLogNothing()
        {
            // The data service is marked ready, so logging is not blocked by that. The current_tab
            // write that makes an agreed tab log its P01_MAIN line here must log nothing.
            string output = Shell.Run(Shell.Device(server.Address, agreed: false, vconf: ", \"memory/data-service/ready\": 1"),
                Shell.Enter + "vconf memory/eden/current_tab d/media.category\n");

            Assert.DoesNotContain("kpi 24_apps P01_MAIN", output);
        }

        [Fact]
        public void SelectingTheTabsTitleOpensTheHomeOnItsDefaultRow()
        {
            string output = Shell.Run(Shell.Device(server.Address), Shell.Enter + "title\n");

            Assert.Contains("launch com.quavilor.tv.csfs", output);
            // focustotab is searched only after the csfs launch line, so it must belong to that
            // launch.
            Assert.Contains("focustotab=defaultrow", output.Substring(output.IndexOf("launch com.quavilor.tv.csfs")));
        }
    
        [Fact]
        public void GroupAndGenreTilesShowTheirImagesCachedAndOpenTheirStorePages()
        {
            // The store's home categories end with a group content row and a genre row, their images on its server.
            string folder = TestHost.Folder("appstab");
            // Data is copied into a fresh folder, so home.json can be edited without touching the
            // files the class's own server serves.
            foreach (string file in Directory.GetFiles(Data, "*", SearchOption.AllDirectories))
            {
                string target = Path.Combine(folder, Path.GetRelativePath(Data, file));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }
            using StubServer store = new StubServer(folder).Start();
            string home = Path.Combine(folder, "apps", "marketplace", "v3", "categories", "home.json");
            // Two rows are inserted before home.json's closing ]}}. Their icon URLs point at this
            // new server, so its request log counts the image downloads.
            File.WriteAllText(home, File.ReadAllText(home).Replace("]}}", ",\n"
                + "{\"id\": \"GROUPCONTENT\", \"title\": \"Collections\", \"items\": [{\"id\": \"G1\", \"title\": \"Kids\", \"icon\": \"" + store.Address + "/img/g1.png\"}]},\n"
                + "{\"id\": \"GENRE\", \"title\": \"Genres\", \"items\": [{\"id\": \"1000000025\", \"title\": \"Sports\", \"icon\": \"" + store.Address + "/img/n1.png\"}]}]}}"));
            Directory.CreateDirectory(Path.Combine(folder, "img"));
            File.WriteAllText(Path.Combine(folder, "img", "g1.png"), "g1");
            File.WriteAllText(Path.Combine(folder, "img", "n1.png"), "n1");
            // Clearing the image cache forces the first run to download both images.
            if (Directory.Exists("/home/owner/share/AppsTab/imagecache")) Directory.Delete("/home/owner/share/AppsTab/imagecache", true);

            string first = Shell.Run(Shell.Device(store.Address), Shell.Enter + "dump\n");
            // fetched counts the image downloads of the first run only.
            int fetched = store.Requests.Count(r => r.StartsWith("GET /img/"));
            // The tab started again (the download service keeps what it fetched) takes the cached copies.
            string output = Shell.Run(Shell.Device(store.Address, vconf: ", \"memory/data-service/ready\": 1"), Shell.Enter + "key Down\nkey Down\nkey Down\nkey Down\nkey Down\nkey Down\n"
                + "key Up\nkey Return\nkey Up\nkey Return\ndump\n");

            Assert.Contains("text=\"Kids\"", first);
            Assert.Contains("text=\"Sports\"", first);
            // The genre tile opens its store page as category_Type GENRE, and the group tile as
            // CATEGORY.
            Assert.Contains("launch com.quavilor.tv.store  Sub_Menu=group category_Type=GENRE category_id=1000000025", output);
            Assert.Contains("kpi 24_apps GENREFOCUSED", output);
            Assert.Contains("launch com.quavilor.tv.store  Sub_Menu=group category_Type=CATEGORY category_id=G1", output);
            // At least the two images were downloaded, and the second run adds no image request,
            // so it used the cache.
            Assert.True(fetched >= 2);
            Assert.Equal(fetched, store.Requests.Count(r => r.StartsWith("GET /img/")));
            // The final dump shows the tile's image path inside the cache, and that file holds
            // exactly the bytes the server sent.
            Assert.Contains("/home/owner/share/AppsTab/imagecache/5-1-g1.png", Last(output));
            Assert.Equal("g1", File.ReadAllText("/home/owner/share/AppsTab/imagecache/5-1-g1.png"));
        }
    }
}
