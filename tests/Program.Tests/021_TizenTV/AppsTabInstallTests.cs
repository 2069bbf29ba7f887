/*
 * Follows installs, updates and removals through the Apps tab. Each test instance starts its own
 * stub server over the shared data folder and disposes it at the end. The constructor clears the
 * tab's data cache, and Device builds a device string where App Two carries the given WAS flags,
 * the catalog and extra WAS members. Tests run a key script through the shell, then check tiles
 * cut from the screen dumps, vconf keys, the WAS section and the tiles' preview data.
 */
using System;
using System.IO;
using System.Linq;
using Stub;
using Tizen.TV.Service.CoBA.Core;
using Xunit;

namespace Program.Tests.AppsTab
{
    /// <summary>Installs, updates and removals as the Apps tab's tiles and menus follow them.</summary>
    [Collection("Host")]
    public class AppsTabInstallTests : IDisposable
    {
        private static readonly string Data = Path.Combine(AppContext.BaseDirectory, "008_TizenTVServiceAppsCommon", "data");
        /// <summary>
        /// Each test gets its own stub server, stopped by Dispose.
        /// </summary>
        private readonly StubServer server = new StubServer(Data).Start();

        /// <summary>Selects the focused tile (App Two) and answers its popup with the first button.</summary>
        private const string AnswerFirst = "key Return\nwait 500\nkey Return\n";

        public AppsTabInstallTests()
        {
            // Deletes any cached tab data first, so no test reads a cache written by an earlier
            // one.
            Directory.CreateDirectory("/home/owner/share/AppsTab/dataCache");
            File.Delete("/home/owner/share/AppsTab/dataCache/DataCache.dat");
        }

        public void Dispose() => server.Dispose();

        /// <summary>The test device where App Two has these WAS flags, the store can fetch the apps named, and
        /// the tab stands resumed on the screen.</summary>
        private string Device(string flags, string catalog = "", string vconf = "", string was = "") =>
            Shell.Device(server.Address, vconf: ", \"memory/volt/firstscreen_state\": 1, \"memory/eden/show_status\": \"full\", "
                + "\"memory/eden/current_page\": \"d/media.category\"" + vconf)
                .Replace("\"UseCount\": 5", "\"UseCount\": 5, " + flags)
                .Replace("]}}", "], \"catalog\": [" + catalog + "]" + was + "}}");

        private const string AppTwo = "{\"StoreId\": \"A2\", \"Title\": \"App Two\", \"Category\": \"VIDEO\", \"UseCount\": 5}";

        /// <summary>
        /// Screen 1 is the first dump. The tile's text runs from its FluxView line up to the next
        /// FluxView in that dump.
        /// </summary>
        private static string Tile(string output, string id, int screen)
        {
            string dump = output.Split("Layer DefaultLayer")[screen];
            int start = dump.IndexOf("FluxView name=" + id);
            return dump.Substring(start, dump.IndexOf("FluxView", start + 1) - start);
        }

        /// <summary>
        /// Reserializes the JSON without whitespace, so the Contains checks can match the
        /// "key":value form exactly.
        /// </summary>
        private static string Flat(string json) => Newtonsoft.Json.Linq.JToken.Parse(json).ToString(Newtonsoft.Json.Formatting.None);

        [Fact]
        public void UpdatingFromTheUpdatePopupShowsTheProgressOnTheTileAndHoldsSelectionUntilItEnds()
        {
            // Accepting the update and waiting 40 shows 40 percent on the tile. Return during the
            // install only shows the updating message, and the later dump has the progress circle
            // hidden at 0 with no launch.
            string output = Shell.Run(Device("\"IsNeedUpdate\": true", AppTwo), Shell.Enter + AnswerFirst + "wait 40\ndump\nkey Return\nwait 100\ndump\n");

            Assert.Contains("ProgressCircle text=\"40\"", Tile(output, "DOWNLOADED-0-A2", 1));
            Assert.Contains("Updating. This may take some time.", output);
            Assert.Contains("ProgressCircle text=\"0\" hidden", Tile(output, "DOWNLOADED-0-A2", 2));
            Assert.DoesNotContain("launch A2", output);
            Assert.Equal("A2", Tizen.TV.System.Vconf.GetString("memory/was/app_install"));
            Assert.Equal("{\"UpdateApp\":[{\"appIcon\":\"\",\"appId\":\"A2\"}]}", Tizen.TV.System.Vconf.GetString("memory/appstore/apps_icon"));
            // The tile's data follows the installed version.
            string tile = Flat(PreviewManager.GetInstance().Data("DOWNLOADED-0-A2"));
            Assert.Contains("\"is_need_update\":false", tile);
            Assert.Contains("\"install_progress\":-1", tile);
        }

        [Fact]
        public void UpdateLaterLaunchesTheAppAsItIs()
        {
            // Right and then Return picks Update Later, so A2 launches and no install is
            // requested.
            string output = Shell.Run(Device("\"IsNeedUpdate\": true", AppTwo), Shell.Enter + "key Return\nwait 500\nkey Right\nkey Return\nwait 100\nkey Down\ndump\n");

            Assert.Contains("launch A2 ", output);
            Assert.NotEqual("A2", Tizen.TV.System.Vconf.GetString("memory/was/app_install"));
            // The popup gave the focus back to the tile, and the keys move it on.
            Assert.Matches("FluxView name=RECOMMENDED-\\S+ focused", output.Substring(output.LastIndexOf("Layer DefaultLayer")));
        }

        [Fact]
        public void AnExpiredAppIsDeletedFromItsPopup()
        {
            // Return on the expired app opens its popup, and a second Return deletes it: the tile
            // is gone and the uninstall key holds A2.
            string output = Shell.Run(Device("\"IsNeedUninstall\": true"), Shell.Enter + "key Return\nwait 500\ndump\nkey Return\n" + Shell.Settle + "dump\n");

            Assert.Contains("PopupBottom name=MessageBoxPopup", output.Split("Layer DefaultLayer")[1]);
            Assert.DoesNotContain("launch A2", output);
            Assert.DoesNotContain("DOWNLOADED-0-A2", output.Split("Layer DefaultLayer")[2]);
            Assert.Equal("A2", Tizen.TV.System.Vconf.GetString("memory/was/app_uninstall"));
        }

        [Fact]
        public void AFailedUpdateShowsTheFailurePopupAndTakesTheAppOffTheTab()
        {
            // The catalog is empty here, so the accepted update cannot fetch A2. The tab drops
            // A2's tile and announces RemoveApp for it.
            string output = Shell.Run(Device("\"IsNeedUpdate\": true"), Shell.Enter + AnswerFirst + "wait 100\ndump\nkey Return\nwait 100\ndump\n");

            string after = output.Split("Layer DefaultLayer")[1];
            // The failure popup's message ends with WAS's error code (not found).
            Assert.Matches("TextBox name=Message text=\".* 1\"", after);
            Assert.DoesNotContain("DOWNLOADED-0-A2", after);
            // The popup keeps the focus over the tab's redraw: Return is its OK, then the focus is back on a tile.
            Assert.Matches("ButtonBasicText name=Button1 text=\"\\w+\" focused", after);
            // The Return that dismisses the failure popup is not passed on as a launch of the
            // newly focused A1.
            Assert.DoesNotContain("launch A1", output);
            Assert.DoesNotContain("MessageBoxPopup", output.Split("Layer DefaultLayer")[2]);
            Assert.Contains("FluxView name=DOWNLOADED-0-A1 focused", output.Split("Layer DefaultLayer")[2]);
            Assert.Equal("{\"RemoveApp\":[{\"appId\":\"A2\"}]}", Flat(Tizen.TV.System.Vconf.GetString("memory/appstore/apps_icon")));
        }

        [Fact]
        public void ReinstallInstallsTheAppAgainFollowedOnItsTile()
        {
            // Menu entry 3 reinstalls A2 from the catalog's version 2. The tile shows its
            // progress, and the WAS app list ends up holding the new version.
            string output = Shell.Run(Device("\"Version\": \"1\"", AppTwo.Replace("}", ", \"Version\": \"2\"}")), Shell.Enter + "menu 3\nwait 40\ndump\nwait 100\n");

            Assert.Contains("ProgressCircle text=\"40\"", Tile(output, "DOWNLOADED-0-A2", 1));
            Assert.Equal("A2", Tizen.TV.System.Vconf.GetString("memory/was/app_install"));
            Assert.Contains("\"Version\": \"2\"", Platform.Host.Section("was")["apps"].ToString());
        }

        [Fact]
        public void ReinstallOfAnAppWithAnUpdateOpensItsStorePageWhereUpdatesAreAnnounced()
        {
            // With country FR and an update pending, menu entry 3 opens A2's store page instead,
            // and the install key stays empty.
            string output = Shell.Run(Device("\"IsNeedUpdate\": true", AppTwo, ", \"db/comss/countrycode\": \"FR\""), Shell.Enter + "menu 3\nwait 100\n");

            Assert.Contains("launch com.quavilor.tv.store  Sub_Menu=detail widget_id=A2", output);
            Assert.Equal("", Tizen.TV.System.Vconf.GetString("memory/was/app_install"));
        }

        [Fact]
        public void WhileAnAppInstallsItsMenuOffersOnlyCancelWhichStopsTheInstall()
        {
            // The store installs New One and announces it to the tab.
            string output = Shell.Run(Device("\"Version\": \"1\"", "", "", ", \"installing\": [{\"Id\": \"N1\", \"Title\": \"New One\"}]"),
                Shell.Enter + "vconf memory/appstore/apps_icon {\"InstallAppIcon\":[{\"appId\":\"N1\",\"appIcon\":\"\"}]}\nwait 100\nkey Left\nmenu\nmenu 0\nwait 100\ndump\n");

            string[] menus = output.Split("menu 0: ");
            Assert.StartsWith("Cancel\n", menus[1]);
            Assert.DoesNotContain("menu 1: ", menus[1]);
            // Cancel removes N1's tile and stops the install, so the app manager reports no
            // installing apps.
            Assert.DoesNotContain("DOWNLOADED-0-N1", output.Substring(output.LastIndexOf("Layer DefaultLayer")));
            Assert.Empty(new Tizen.TV.DownloadableApplications.AppManager().GetInstallingApps());
        }

        [Fact]
        public void SelectingAnAppThatUpdatesWhereUpdatesAreAnnouncedTellsTheTabOfTheUpdate()
        {
            // On an FR device with A2 in the installing list, selecting A2 launches it, and the
            // icon key gets the UpdateApp notice for it.
            string output = Shell.Run(Device("\"IsNeedUpdate\": true", "", ", \"db/comss/countrycode\": \"FR\"", ", \"installing\": [{\"Id\": \"A2\", \"Title\": \"App Two\"}]"),
                Shell.Enter + "key Return\nkey Right\nkey Left\nwait 2000\n");

            Assert.Contains("launch A2 ", output);
            Assert.Equal("{\"UpdateApp\":[{\"appIcon\":\"\",\"appId\":\"A2\"}]}", Tizen.TV.System.Vconf.GetString("memory/appstore/apps_icon"));
        }

        [Fact]
        public void AnAppThatTheFirstAppSyncBringsShowsItsProgressFromItsTilesData()
        {
            // After Settle the current tab key is switched to the Apps tab. The synced app's tile
            // shows 40 percent after 40 and a hidden 0 after the sync ends.
            string output = Shell.Run(Device("\"Version\": \"1\"", "", "", ", \"syncList\": [{\"StoreId\": \"S1\", \"Title\": \"Synced\"}]"),
                Shell.Settle + "vconf memory/eden/current_tab d/apps.tab\nwait 40\ndump\nwait 100\ndump\n");

            Assert.Contains("ProgressCircle text=\"40\"", Tile(output, "DOWNLOADED-0-S1", 1));
            Assert.Contains("ProgressCircle text=\"0\" hidden", Tile(output, "DOWNLOADED-0-S1", 2));
        }

        [Fact]
        public void ATilesDataFollowsTheLockThatIsPublishedForItsApp()
        {
            // Publishes a LockApp notice for A2 only. A2's preview data then holds is_lock as the
            // string "True", while A1 keeps the boolean false.
            Shell.Run(Device("\"Version\": \"1\""), Shell.Enter + "vconf memory/appstore/apps_icon {\"LockApp\":[{\"appLock\":true,\"appId\":\"A2\"}]}\nwait 100\n");

            Assert.Contains("\"is_lock\":\"True\"", Flat(PreviewManager.GetInstance().Data("DOWNLOADED-0-A2")));
            Assert.Contains("\"is_lock\":false", Flat(PreviewManager.GetInstance().Data("DOWNLOADED-0-A1")));
        }
    }
}
