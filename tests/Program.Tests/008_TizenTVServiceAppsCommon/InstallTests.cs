/*
 * Checks how the Apps tab reacts to installs, removals and app sync as reported by the simulated
 * WAS. Business starts the host from the shared Device JSON plus a sync status, initialises
 * InstallManager as the business process, and loads the WAS app list; WASAppListManager's
 * downloadedCategory is the row the tests read. Other tests start the host with their own JSON to
 * cover hotel visibility and icon paths. The last test runs InstallManager as the presentation
 * process, where install news arrives through a vconf key instead. Since much of this happens
 * asynchronously, tests call Host.Wait before checking.
 */
using System.Linq;
using Platform;
using Tizen.TV.System;
using Xunit;

namespace Program.Tests.AppsCommon
{
    /// <summary>Installs, removals and app sync, as WAS reports them to the Apps tab's processes.</summary>
    [Collection("Host")]
    public class InstallTests
    {
        /// <summary>
        /// Left open on purpose: callers close the was object and the outer object, either with a
        /// syncStatus plus "}}" or with "}}" alone. The apps cache lists A2 before A1, the reverse
        /// of the WAS order.
        /// </summary>
        private const string Device = "{\"vconf\": {\"db/smarthub/reset/apps\": 1, \"db/appstore/apps_cache\": \"A2,A1\"}, "
            + "\"was\": {\"apps\": [{\"StoreId\": \"A1\", \"Title\": \"App One\"}, {\"StoreId\": \"A2\", \"Title\": \"App Two\"}], "
            + "\"catalog\": [{\"StoreId\": \"N1\", \"Title\": \"New One\"}], "
            + "\"syncList\": [{\"StoreId\": \"S1\", \"Title\": \"Synced\", \"AppIcon\": \"/icons/s1/\"}, {\"StoreId\": \"S2\", \"Title\": \"Hidden\", \"IsHiddenInstall\": true}]";

        private static (Apps apps, dynamic install, dynamic list) Business(string syncStatus = "Completed")
        {
            // Appends the sync status, such as "Completed" or "WAS_SYNC_REQUIRED", and closes both
            // open objects.
            TestHost.Start(Device + ", \"syncStatus\": \"" + syncStatus + "\"}}");
            var apps = new Apps();
            dynamic install = apps.Get("InstallManager", "Instance");
            install.Init("Business Process");
            dynamic list = apps.Get("WASAppListManager", "Instance");
            list.GetWASAppList();
            // Returns all three so a test can restart the host and take fresh instances, as the
            // cancel test does by reassigning the tuple.
            return (apps, install, list);
        }

        [Fact]
        public void AnInstalledAppJoinsTheDownloadedRowAndStopsInstalling()
        {
            var (apps, install, list) = Business();
            // N1 exists only in the catalog, not among the installed apps. Right after the call,
            // before any wait, it must already lead the row and be marked installing.
            install.InstallApp("N1", "", false, false, "New One", "http://img/n1.png", false);
            Assert.True((bool)apps.Get("InstallingAppManager", "Instance").IsAppInstalling("N1"));
            Assert.Equal("N1", Apps.Ids((object)list.downloadedCategory)[0]);

            // After 100 ms the simulated install has finished. N1 is no longer installing but
            // stays first, A1 and A2 follow in that order, and its id is written to
            // memory/was/app_install.
            Host.Wait(100);
            Assert.False((bool)apps.Get("InstallingAppManager", "Instance").IsAppInstalling("N1"));
            Assert.Equal(new[] { "N1", "A1", "A2" }, Apps.Ids((object)list.downloadedCategory));
            Assert.Equal("N1", Vconf.GetString("memory/was/app_install"));
        }

        [Fact]
        public void CancellingIsRefusedWhileASyncIsPendingButOtherwiseStopsTheInstall()
        {
            // With a sync pending, the cancel is refused, so WAS still knows N1 after the wait.
            var (apps, install, list) = Business("WAS_SYNC_REQUIRED");
            install.InstallApp("N1", "", false, false, "New One", "", false);
            install.CancelInstallApp("N1");
            Host.Wait(100);
            Assert.NotNull(apps.Call("WasWrapper", "GetAppInfo", "N1")["app_id"]);

            (apps, install, list) = Business();
            install.InstallApp("N1", "", false, false, "New One", "", false);
            install.CancelInstallApp("N1");
            Host.Wait(100);
            Assert.Null(apps.Call("WasWrapper", "GetAppInfo", "N1")?["app_id"]);
            Assert.False((bool)apps.Get("InstallingAppManager", "Instance").IsAppInstalling("N1"));
        }

        [Fact]
        public void UninstallingShowsTheDeletedToastAndDropsTheAppFromTheRowAndTheCache()
        {
            var (apps, install, list) = Business();
            install.UninstallApp("A1");
            Host.Wait(100);
            // The deleted toast is looked for in the host's UI dump. The apps cache vconf key is
            // rewritten without A1.
            Assert.Contains("TextLabel name=ToastPopup text=\"COM_TV_SID_DELETED_SUCCESSFULLY\"", Host.Dump());
            Assert.Equal(new[] { "A2" }, Apps.Ids((object)list.downloadedCategory));
            Assert.Equal("A2", Vconf.GetString("db/appstore/apps_cache"));
            // After a further 3000 ms the toast must be gone, which bounds how long it stays up.
            Host.Wait(3000);
            Assert.DoesNotContain("ToastPopup", Host.Dump());
        }

        [Fact]
        public void AnAppSyncAddsTheVisibleSyncedAppsAsInstallingTiles()
        {
            var (apps, install, list) = Business();
            // AppSyncManager is initialised before memory/was/appsync is set to 1, so that the
            // change starts the sync.
            apps.Call("AppSyncManager", "Init");
            Vconf.SetInt("memory/was/appsync", 1);
            Host.Wait(50);
            // Only S1 joins, because S2 is marked IsHiddenInstall. S1 goes to the front with
            // progress 0. Its focused icon is a fixed WAS icon folder plus the store id plus
            // icon.png, not its AppIcon value.
            Assert.Equal(new[] { "S1", "A1", "A2" }, Apps.Ids((object)list.downloadedCategory));
            Assert.Equal(0, (int)list.downloadedCategory.sectionData0[0].install_progress);
            Assert.Equal("/opt/share/webappservice/apps_icon/all/S1/icon.png", (string)list.downloadedCategory.sectionData0[0].focused_icon);
            Assert.True((bool)apps.Get("InstallingAppManager", "Instance").IsAppInstalling("S1"));
        }

        [Fact]
        public void TheDownloadedRowHidesNetflixWhereTheHotelSaysSo()
        {
            // With the b2b option on and hotel PVOD visibility false, the app with this store id
            // is dropped and only A1 remains.
            const string netflix = "{\"StoreId\": \"3201907018807\", \"Title\": \"Netflix\"}";
            TestHost.Start("{\"vconf\": {\"db/smarthub/reset/apps\": 1}, \"was\": {\"apps\": [" + netflix + ", {\"StoreId\": \"A1\", \"Title\": \"App One\"}]}, "
                + "\"systemInfo\": {\"com.quavilor/featureconf/product.b2b_option_support\": true, \"SYSTEM_INFO_KEY_HOTEL_PVOD_APPS_VISIBILITY\": false}}");
            dynamic list = new Apps().Get("WASAppListManager", "Instance");
            list.GetWASAppList();
            Assert.Equal(new[] { "A1" }, Apps.Ids((object)list.downloadedCategory));

            // Each TestHost.Start sets up a new device, so a new Apps and list manager are taken
            // afterwards. With visibility true, the same app is listed.
            TestHost.Start("{\"vconf\": {\"db/smarthub/reset/apps\": 1}, \"was\": {\"apps\": [" + netflix + "]}, "
                + "\"systemInfo\": {\"com.quavilor/featureconf/product.b2b_option_support\": true, \"SYSTEM_INFO_KEY_HOTEL_PVOD_APPS_VISIBILITY\": true}}");
            list = new Apps().Get("WASAppListManager", "Instance");
            list.GetWASAppList();
            Assert.Equal(new[] { "3201907018807" }, Apps.Ids((object)list.downloadedCategory));
        }

        [Fact]
        public void TilesShowTheIconsThatWasGivesForTheApp()
        {
            string panel = TestHost.Folder("panel") + "/";
            // Creates the 304x304.png file inside the folder given as A1's AppsPanelIconPath; A1's
            // tile is expected to use that file.
            System.IO.File.WriteAllText(panel + "304x304.png", "");
            TestHost.Start("{\"vconf\": {\"db/smarthub/reset/apps\": 1, \"db/appstore/apps_cache\": \"A1\"}, \"was\": {\"apps\": [{\"StoreId\": \"A1\", \"Title\": \"App One\", \"AppsPanelIconPath\": \"" + panel + "\"}, "
                + "{\"StoreId\": \"B9\", \"Title\": \"Beta\", \"IsBuiltIn\": true, \"IconPath\": \"/icons/b9.png\", \"TargetGroupTag\": \"TG\", \"TargetGroupType\": \"CB\"}]}}");
            dynamic list = new Apps().Get("WASAppListManager", "Instance");
            list.GetWASAppList();
            var icons = new System.Collections.Generic.Dictionary<string, string>();
            // Collects each tile's focused icon by app id, so the checks do not depend on tile
            // order.
            foreach (dynamic tile in list.downloadedCategory.sectionData0)
            {
                icons[(string)tile.extra_app_id] = (string)tile.focused_icon;
            }
            Assert.Equal(panel + "304x304.png", icons["A1"]);
            // The built-in B9's tile uses its IconPath exactly as given.
            Assert.Equal("/icons/b9.png", icons["B9"]);
        }

        [Fact]
        public void ThePresentationProcessTracksAStartedInstallAndTellsItsTiles()
        {
            TestHost.Start(Device + "}}");
            var apps = new Apps();
            dynamic install = apps.Get("InstallManager", "Instance");
            // As the presentation process, InstallManager learns of installs through
            // memory/appstore/apps_icon. That key holds JSON with an InstallAppIcon list of appId
            // and appIcon pairs.
            install.Init("Presentation Process");
            int notified = 0;
            Apps.On((object)install, "AppStatusNotifyEvent", () => notified++);
            Vconf.SetString("memory/appstore/apps_icon", "{\"InstallAppIcon\":[{\"appId\":\"N1\",\"appIcon\":\"http://img/n1.png\"}]}");
            Host.Wait(100);
            // Exactly one notification must follow, and N1 enters StoreAppsDictionary with
            // progress 0 and status AppInstalling.
            Assert.Equal(1, notified);
            Assert.Equal(0, (int)install.StoreAppsDictionary["N1"].installProgress);
            Assert.Equal("AppInstalling", install.StoreAppsDictionary["N1"].status.ToString());
        }
    }
}
