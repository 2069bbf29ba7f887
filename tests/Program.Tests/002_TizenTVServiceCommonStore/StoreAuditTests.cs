using Xunit;

namespace Program.Tests.CommonStore
{
    /// <summary>Jobs of the store that had no test of their own, from the store's start.</summary>
    public partial class CommonStoreTests
    {
        [Fact]
        public void InTheEuTheSettingsHeadersUserCountButtonShowsTheServersNoticeUntilBackOrOk()
        {
            // The settings page fetches the notice into the store's local storage; the header of the next start has
            // the button, which Up from the settings apps reaches.
            string folder = TestHost.Folder("store");
            string device = Device(", \"db/smarthub/reset/apps\": 1").Replace("\"US\"", "\"DE\"");
            Assert.DoesNotContain("SettingView.UserCount", Run(device, "wait 1000\ndump\n", "Sub_Menu=setting", folder));
            string output = Run(device, "wait 1000\nkey Up\nkey Return\nwait 500\ndump\nkey XF86Back\nwait 300\ndump\nkey Return\nwait 500\nkey Return\nwait 300\ndump\n",
                "Sub_Menu=setting", folder);
            string[] screens = output.Split("Layer DefaultLayer");
            Assert.Contains("TextBox name=Title text=\"Information\"", screens[1]);
            Assert.Contains("TextArea name=SettingUserCountPopupView.Content text=\"Monthly active users in the EU: 1000\"", screens[1]);
            Assert.Contains("ButtonBasicText name=Button1 text=\"OK\" focused", screens[1]);
            Assert.DoesNotContain("SettingUserCountPopupView", screens[2]);
            Assert.Contains("ButtonBasicIcon name=SettingView.UserCount focused", screens[2]);
            // OK closes it too, and its release does not reach the header's button again.
            Assert.DoesNotContain("SettingUserCountPopupView", screens[3]);
            Assert.Contains("ButtonBasicIcon name=SettingView.UserCount focused", screens[3]);
        }

        [Fact]
        public void TheMainDeepLinkLeavesTheDetailPageForTheMainPage_OnTheMainPageItResetsTheFocus_ItsCategoryTakesTheFocus()
        {
            string output = Run(Device(), "wait 1000\nappcontrol Sub_Menu=main\nwait 1000\ndump\nkey Down\ndump\nappcontrol Sub_Menu=main\nwait 500\ndump\n"
                + "appcontrol Sub_Menu=main category_id=C2\nwait 500\ndump\n", "Sub_Menu=detail widget_id=333");
            string[] screens = output.Split("Layer DefaultLayer");
            Assert.DoesNotContain("AppTitle", screens[1]);
            Assert.Contains("GridAppItemView name=MainView.AppList.Item0 text=\"Racer\" focused", screens[1]);
            Assert.Contains("MainView.CategoryList.Item0 text=\"Games\" focused", screens[2]);
            Assert.Contains("GridAppItemView name=MainView.AppList.Item0 text=\"Racer\" focused", screens[3]);
            Assert.Contains("MainView.CategoryList.Item1 text=\"Videos\" focused", screens[4]);
            // From the start, the category's tile takes the focus once the server's categories are there.
            Assert.Contains("MainView.CategoryList.Item1 text=\"Videos\" focused", Run(Device(), "wait 1000\ndump\n", "Sub_Menu=main category_id=C2"));
        }

        [Fact]
        public void TheHotelDeepLinkOpensTheMainPageOnAHotelAdminTv_AGuestTvEndsTheStore()
        {
            Assert.DoesNotContain("Layer DefaultLayer", Run(Device(), "wait 1000\ndump\n", "Sub_Menu=hotel"));
            string admin = Run(Device(", \"memory/ephotel/hotelmenu/hotelfactorymode\": true"), "wait 1000\ndump\n", "Sub_Menu=hotel");
            Assert.Contains("GridAppItemView name=MainView.AppList.Item0 text=\"Racer\" focused", admin);
        }

        [Fact]
        public void ALanguageChangeDropsTheServersCachedCategories()
        {
            string folder = TestHost.Folder("store");
            const string Kept = ", \"db/smarthub/reset/apps\": 1, \"db/menu_widget/language\": \"en_US.UTF-8\"";
            Assert.Contains("MainView.CategoryList.Item0 text=\"Games\"", Run(Device(Kept), "wait 1000\ndump\n", "", folder));
            // Without the server, in another language, the cache is gone.
            string french = Run(Device(Kept, server: false).Replace("en_US", "fr_FR"), "wait 1000\ndump\n", "", folder);
            Assert.Contains("ListHEx name=MainView.CategoryList hidden", french);
        }

        [Fact]
        public void TheDetailPagesAddToHomeAsksTheTvsHomeToAddTheApp()
        {
            string device = Device(", \"db/first_screen/add_to_home_type\": \"com.quavilor.tv.home\"")
                .Replace("}],", "}, {\"StoreId\": \"333\", \"Title\": \"Chess\", \"AppId\": \"chess.app\", \"InstallState\": 3}],");
            string output = Run(device, "wait 1000\nkey Right\nkey Return\nwait 500\n", "Sub_Menu=detail widget_id=333");
            Assert.Contains("launch com.quavilor.tv.home  --root=/usr/apps/com.quavilor.tv.home/ type=web_app appId=333 title=Chess", output);
        }

        [Fact]
        public void TheDetailPagesRatingDropDownRatesTheInstalledApp()
        {
            // Unrated, the list opens on its top item (5 stars); Down and Return give 4. With the user's consent and
            // the data service ready, the store logs the click (KPI).
            string device = Device(", \"db/menu/smart_hub/homedatacontrol/defaultdisclaimeragree\": 1, \"memory/data-service/ready\": 1").Replace("}],", "}, {\"StoreId\": \"333\", \"Title\": \"Chess\", \"AppId\": \"chess.app\", \"InstallState\": 3}],");
            string output = Run(device, "wait 1000\nkey Right\nkey Right\nkey Return\nwait 300\ndump\nkey Down\nkey Return\nwait 1000\ndump\n", "Sub_Menu=detail widget_id=333");
            string[] screens = output.Split("Layer DefaultLayer");
            Assert.Contains("TextBox name=DefaultStar text=\"☆☆☆☆☆\"\n          ListOption name=ListOption\n            TextTileSingleLine focused\n", screens[1]);
            Assert.Contains("ButtonDropDown name=DetailView.Rating focused", screens[2]);
            Assert.Contains("TextBox name=DefaultStar text=\"★★★★☆\"", screens[2]);
            Assert.DoesNotContain("ListOption", screens[2]);
            Assert.Contains("kpi 23_apps DETAILPAGERATING EV028 {appid=333;rating=1}", output);
        }

        /// <summary>Chess, installed and in the catalog, is the second settings tile (the first is the app last in WAS's list).</summary>
        private string ChessSecond(string vconf = "") =>
            Device(vconf).Replace("}, {\"StoreId\": \"222\"", "}, {\"StoreId\": \"333\", \"Title\": \"Chess\", \"AppId\": \"chess.app\", \"InstallState\": 3}, {\"StoreId\": \"222\"");

        [Fact]
        public void ViewDetailsInTheSettingsOptionsOpensTheFocusedAppsDetailPage_TheVoiceGuideReadsTheMoves()
        {
            // Right to the second app, whose options follow it; with the parental lock off, Lock is disabled, read as such,
            // and the focus goes on to View Details, the last option.
            string output = Run(ChessSecond(", \"db/setting/accessibility/tts\": true"),
                "wait 1000\nkey Right\nkey Down\nkey Down\nkey Down\nkey Down\nkey Down\nkey Down\nkey Return\nwait 1000\ndump\n", "Sub_Menu=setting");
            Assert.Contains("tts Chess\ntts Add to Home,Button\ntts Delete,Button\ntts Lock,Button,Disabled\ntts Reinstall,Button\ntts View Details,Button\n", output);
            Assert.Contains("TextBox name=AppTitle text=\"Chess\"", output);
            Assert.Contains("ButtonBasicText name=DetailView.Install text=\"Run\" focused", output);
        }

        [Fact]
        public void OffTheNetworkInstallShowsTheNetworkErrorWhoseTroubleshooterOpensTheConnectionTest_OrConnectsWifiWhereItIsOff()
        {
            string output = Run(Device().Replace("\"gateway\": true", "\"gateway\": false"), "wait 1000\nkey Return\nwait 500\ndump\nkey Return\nwait 500\n", "Sub_Menu=detail widget_id=333");
            Assert.Contains("TextBox name=Message text=\"Your TV is not connected to a network. Check the network connection.\"", output);
            Assert.Contains("ButtonBasicText name=Button1 text=\"Troubleshooter\" focused", output);
            Assert.Contains("launch org.tizen.smarthub-connection-test", output);
            // With Wi-Fi off, the network plug-in connects it: its toasts, the second once Wi-Fi is connected.
            string wifi = Run(Device(", \"db/menu/network/network_type\": \"Wireless\", \"db/wifi/enabled\": 0").Replace("\"gateway\": true", "\"gateway\": false"),
                "wait 1000\nkey Return\nwait 500\nkey Return\nwait 500\nnetwork wifi=Connected\nwait 500\n", "Sub_Menu=detail widget_id=333");
            Assert.Contains("launch org.tizen.alert-syspopup http://tizen.org/appcontrol/operation/default type=toast text=Connecting to the Wi-Fi network...", wifi);
            Assert.Contains("type=toast text=Connected.", wifi);
            Assert.DoesNotContain("connection-test", wifi);
        }

        [Fact]
        public void OffTheNetworkTheGroupPagesAppShowsTheNetworkError_ItsTroubleshooterKeepsTheStoreOpen()
        {
            string output = Run(Device().Replace("\"gateway\": true", "\"gateway\": false"), "wait 1000\nkey Return\nwait 500\ndump\nkey Return\nwait 500\ndump\n",
                "Sub_Menu=group category_id=G1");
            string[] screens = output.Split("Layer DefaultLayer");
            Assert.Contains("TextBox name=Title text=\"Error\"", screens[1]);
            Assert.Contains("TextBox name=Message text=\"Your TV is not connected to a network. Check the network connection.\"", screens[1]);
            Assert.Contains("ButtonBasicText name=Button1 text=\"Troubleshooter\" focused", screens[1]);
            Assert.Contains("ButtonBasicText name=Button2 text=\"Cancel\"", screens[1]);
            Assert.Contains("launch org.tizen.smarthub-connection-test", screens[1]);
            Assert.Contains("GridAppItemView name=MainGroupView.GridList.Item0 text=\"Chess\" focused", screens[2]);
            Assert.DoesNotContain("MessageBoxPopup", screens[2]);
            Assert.DoesNotContain("Window hidden", screens[2]);
        }

        [Fact]
        public void UpdateAllInTheSettingsHeaderUpdatesTheAppsThatNeedIt_ThenItIsOff()
        {
            // With auto update off, Update All updates Chess; once none needs an update it only tells so. The header's
            // tiles stand in a row, whichever is drawn on top: from the user-count button (there from the second start on)
            // Left goes to Auto Update, Copyright and Update All, Right back.
            string folder = TestHost.Folder("store");
            string device = Device(", \"db/apps/auto_update\": false, \"db/smarthub/reset/apps\": 1")
                .Replace("}],", "}, {\"StoreId\": \"333\", \"Title\": \"Chess\", \"AppId\": \"chess.app\", \"InstallState\": 3, \"IsNeedUpdate\": true}],");
            Run(device, "wait 1000\n", "Sub_Menu=setting", folder);
            string output = Run(device, "wait 1000\nkey Up\nkey Left\nkey Left\nkey Left\nkey Right\nkey Right\nkey Right\ndump\nkey Left\nkey Left\nkey Left\n"
                + "key Return\nwait 100\ndump\nwait 1500\nkey Return\nwait 100\ndump\n", "Sub_Menu=setting", folder);
            string[] screens = output.Split("Layer DefaultLayer");
            Assert.Contains("ButtonBasicIcon name=SettingView.UserCount focused", screens[1]);
            Assert.Contains("TextTileSingleLine name=SettingView.UpdateAll text=\"Update All\" focused", screens[2]);
            Assert.DoesNotContain("ToastPopupView", screens[2]);
            Assert.Contains("TextBox name=ToastText text=\"This function is unavailable while apps are updating.\"", screens[3]);
        }

        [Fact]
        public void UpFromTheFirstSettingsOptionGoesBackToItsApp_RightFromTheLastAppOrHeaderTileStays()
        {
            // Down from the second app to its options, Down and Up among them, Up from the first back to the app; Right
            // from the last app does not reach the options under it, nor Right from Auto Update the apps under the header.
            string output = Run(ChessSecond(), "wait 1000\nkey Right\nkey Down\nkey Down\nkey Up\nkey Up\ndump\nkey Right\nkey Right\ndump\n"
                + "key Down\nkey Up\nkey Up\nkey Right\ndump\n", "Sub_Menu=setting");
            string[] screens = output.Split("Layer DefaultLayer");
            Assert.Contains("SettingListItemView name=SettingView.List.Item1 focused", screens[1]);
            Assert.Contains("SettingListItemView name=SettingView.List.Item2 focused", screens[2]);
            Assert.Contains("TextTileSingleLine name=SettingView.AutoUpdate text=\"Auto Update : ON\" focused", screens[3]);
        }

        [Fact]
        public void UpFromTheDetailPagesMoreGoesBackToTheButtons_DownFromAddToHomeGoesToMore()
        {
            // Down from Run goes to More (the page's rule), Up back to Run; Rating stands beside Add to Home, not under it.
            string output = Run(Device(), "wait 1000\nkey Down\nkey Up\ndump\nkey Right\nkey Down\ndump\n", "Sub_Menu=detail widget_id=222");
            string[] screens = output.Split("Layer DefaultLayer");
            Assert.Contains("ButtonBasicText name=DetailView.Install text=\"Run\" focused", screens[1]);
            Assert.Contains("ButtonBasicText name=DetailView.More text=\"More\" focused", screens[2]);
        }

        [Fact]
        public void ARelatedAppOnTheDetailPageOpensItsOwnDetailPage()
        {
            // Chess's related app is Racer, installed: its page shows as a deep link opens it, Run focused.
            string output = Run(Device(), "wait 1000\nkey Down\nkey Down\nkey Return\nwait 1000\ndump\n", "Sub_Menu=detail widget_id=333");
            Assert.DoesNotContain("DetailBgLayout hidden", output);
            Assert.Contains("TextBox name=AppTitle text=\"Racer\"\n", output);
            Assert.Contains("ButtonBasicText name=DetailView.Install text=\"Run\" focused", output);
        }

        [Fact]
        public void BackFromARelatedAppsPageShowsTheEarlierAppsPage_ThenThePageBeforeIt()
        {
            string output = Run(Device(), "wait 1000\nkey Return\nwait 1000\nkey Down\nkey Down\nkey Return\nwait 1000\nkey XF86Back\nwait 1000\ndump\n"
                + "key XF86Back\nwait 1000\ndump\n", "Sub_Menu=group category_id=G1");
            string[] screens = output.Split("Layer DefaultLayer");
            Assert.Contains("TextBox name=AppTitle text=\"Chess\"\n", screens[1]);
            Assert.Contains("DetailListRelatedAppsItemView name=DetailView.ReleatedList.Item0 focused", screens[1]);
            Assert.Contains("GridAppItemView name=MainGroupView.GridList.Item0 text=\"Chess\" focused", screens[2]);
            Assert.Contains("TextBox name=AppTitle text=\"Chess\" hidden", screens[2]);
        }

        [Fact]
        public void ADisabledViewDetailsTakesTheFocusAndItsReturnSaysTheAppHasNoDetails()
        {
            // The store can't show a preinstalled Web Browser's details: View Details is disabled, and Return on it says so.
            string device = Device().Replace(Apps,
                "\"was\": {\"apps\": [{\"StoreId\": \"5530\", \"Title\": \"Web Browser\", \"InstallState\": 3, \"InstalledSourceType\": 3}]}");
            string output = Run(device, "wait 1000\nkey Down\nkey Down\nkey Down\nkey Down\nkey Down\nkey Return\nwait 500\ndump\n", "Sub_Menu=setting");
            Assert.Contains("TextBox name=Message text=\"This application has no details.\"", output);
        }

        [Fact]
        public void TheGroupGridMovesAlongItsRowsOfFive_UpInTheDeletePopupsListGoesToTheItemAbove()
        {
            string grid = Run(Device(), "wait 1000\nkey Right\ndump\nkey Left\nkey Down\ndump\nkey Up\ndump\n", "Sub_Menu=group category_id=G1");
            string[] screens = grid.Split("Layer DefaultLayer");
            Assert.Contains("GridAppItemView name=MainGroupView.GridList.Item1 text=\"Cards\" focused", screens[1]);
            Assert.Contains("GridAppItemView name=MainGroupView.GridList.Item5 text=\"Darts\" focused", screens[2]);
            Assert.Contains("GridAppItemView name=MainGroupView.GridList.Item0 text=\"Chess\" focused", screens[3]);
            string list = Run(SizedDevice(), "wait 1000\nkey Return\nwait 500\nkey Down\nkey Up\ndump\n", "Sub_Menu=insufficient widget_id=111");
            Assert.Contains("DeleteAppsItemView name=DeleteAppPopupView.List.Item0 text=\"[ ] Weather 3MB\" focused", list);
        }
    }
}
