using System.IO;
using Xunit;

namespace Program.Tests.CommonStore
{
    /// <summary>The store's delete popup, detail "more" popup and main-page long-press menu, from the store's start.</summary>
    public partial class CommonStoreTests
    {
        /// <summary>The installed apps sit in the TV's own memory, 3 MB each.</summary>
        private string SizedDevice(string vconf = "") =>
            Device(vconf).Replace("\"InstallState\": 3}", "\"InstallState\": 3, \"InstalledPath\": \"/opt/usr/home/owner/apps_rw\", \"Size\": 3000000}");

        [Fact]
        public void TheStorageMessageBoxOpensTheDeletePopupWhichDeletesTheSelectedApps()
        {
            // A built-in clock that cannot be deleted stands last, dimmed; Select All leaves it out. Delete App in the
            // message box; in the popup Return checks Racer, Down goes on through the app list to the buttons:
            // Select All, then Right to Delete.
            string device = SizedDevice().Replace("}],", "}, {\"StoreId\": \"444\", \"Title\": \"Clock\", \"InstallState\": 3, \"InstalledPath\": \"/opt/usr/home/owner/apps_rw\", \"IsRemovable\": false}],");
            string output = Run(device, "wait 1000\nkey Return\nwait 500\ndump\nkey Down\nkey Return\nkey Down\nkey Down\nkey Return\nkey Right\ndump\n"
                + "key Return\nwait 1000\nappcontrol Sub_Menu=setting\nwait 1000\ndump\n", "Sub_Menu=insufficient widget_id=111");
            string[] screens = output.Split("Layer DefaultLayer");
            Assert.Contains("ButtonDropDown name=DeleteAppPopupView.DropDown text=\"Internal Memory\"", screens[1]);
            Assert.Contains("DeleteAppsItemView name=DeleteAppPopupView.List.Item0 text=\"[ ] Weather 3MB\" focused", screens[1]);
            Assert.Contains("ButtonBasicText name=Button2 text=\"Delete (disabled)\"", screens[1]);
            Assert.Contains("DeleteAppsItemView name=DeleteAppPopupView.List.Item2 text=\"[ ] Clock disabled\"", screens[1]);
            Assert.Contains("DeleteAppsItemView name=DeleteAppPopupView.List.Item1 text=\"[x] Racer 3MB\"", screens[2]);
            Assert.Contains("TextBox text=\"2 App Selected\"", screens[2]);
            Assert.Contains("ButtonBasicText name=Button1 text=\"Deselect All\"", screens[2]);
            Assert.Contains("ButtonBasicText name=Button2 text=\"Delete\" focused", screens[2]);
            Assert.Contains("DeleteAppsItemView name=DeleteAppPopupView.List.Item2 text=\"[ ] Clock disabled\"", screens[2]);
            // Both apps are gone: the settings page lists the clock alone.
            Assert.Contains("SettingListItemView name=SettingView.List.Item0", screens[3]);
            Assert.DoesNotContain("SettingView.List.Item1", screens[3]);
        }

        [Fact]
        public void TheDeletePopupsDropDownSwitchesToTheAppsOfAUsbStorage()
        {
            // A USB storage is mounted under /opt/media; an app installed there is not in the TV's own memory. The
            // device drop-down stands above the app list.
            string usb = "/opt/media/StoreTestUSB";
            bool made = !Directory.Exists("/opt/media");
            Directory.CreateDirectory(usb);
            try
            {
                string device = SizedDevice().Replace("}],", "}, {\"StoreId\": \"555\", \"Title\": \"Movies\", \"InstallState\": 3, \"InstalledPath\": \"" + usb + "/movies\", \"Size\": 7000000}],");
                string output = Run(device, "wait 1000\nkey Return\nwait 500\ndump\nkey Up\nkey Return\nkey Down\nkey Return\nwait 300\ndump\n", "Sub_Menu=insufficient widget_id=111");
                string[] screens = output.Split("Layer DefaultLayer");
                Assert.DoesNotContain("Movies", screens[1]);
                Assert.Contains("ButtonDropDown name=DeleteAppPopupView.DropDown text=\"StoreTestUSB\" focused", screens[2]);
                Assert.Contains("DeleteAppsItemView name=DeleteAppPopupView.List.Item0 text=\"[ ] Movies 7MB\"", screens[2]);
                Assert.DoesNotContain("Weather", screens[2]);
            }
            finally
            {
                Directory.Delete(made ? "/opt/media" : usb, true);
            }
        }

        [Fact]
        public void FromTheAutoUpdatesShortageTheDeletePopupWeighsTheSelectionAgainstTheDevicesNeed()
        {
            // The TV's memory needs far more room for the update than it has, however much is deleted.
            string device = SizedDevice(", \"db/apps/auto_update\": true").Replace("\"InstallState\": 3,", "\"InstallState\": 3, \"IsNeedUpdate\": true,")
                .Replace("\"catalog\"", "\"needMemory\": [{\"DevicePath\": \"/opt/usr/home\", \"NeedMemory\": 1000000000000000}], \"catalog\"");
            File.WriteAllText("/run/was_ready", "");
            try
            {
                string output = Run(device, "wait 2000\nkey Return\nwait 500\nkey Return\ndump\n");
                Assert.Contains("DeleteAppsItemView name=DeleteAppPopupView.List.Item0 text=\"[x] ", output);
                Assert.Contains("TextBox text=\"Installation unavailable\"", output);
            }
            finally
            {
                File.Delete("/run/was_ready");
            }
        }

        [Fact]
        public void TheDetailPagesMoreButtonShowsTheAppsInformationAndUpdatesInTwoTabs()
        {
            // The device knows the display name of the app's privilege.
            string device = Device().Replace("{\"vconf\"", "{\"privileges\": {\"internet\": \"Access the Internet\"}, \"vconf\"");
            string output = Run(device, "wait 1000\nkey Down\nkey Return\nwait 500\ndump\nkey Down\ndump\nkey Right\nkey Return\nwait 300\ndump\n", "Sub_Menu=detail widget_id=333");
            string[] screens = output.Split("Layer DefaultLayer");
            Assert.Contains("TextBox name=Title text=\"More Information\"", screens[1]);
            Assert.Contains("TextTileSingleLine text=\"About\" focused", screens[1]);
            Assert.Contains("\\nPlay chess.\\n", screens[1]);
            Assert.Contains("\\nAccess the Internet\\n", screens[1]);
            // Down goes to the Updates tab: the version.
            Assert.Contains("TextTileSingleLine text=\"Updates\" focused", screens[2]);
            Assert.Contains("TextArea text=\"• 1.2\"", screens[2]);
            // OK closes the popup; the focus is back on More.
            Assert.DoesNotContain("DetailMorePopupView", screens[3]);
            Assert.Contains("ButtonBasicText name=DetailView.More text=\"More\" focused", screens[3]);
        }

        [Fact]
        public void ALongPressOnAnInstalledAppOpensItsMenuWhoseDeleteAsksThenUninstallsIt()
        {
            string output = Run(Device(), "wait 1000\nlongpress\ndump\nkey Down\nkey Return\nwait 500\nkey Left\nkey Return\nwait 1000\ndump\n");
            string[] screens = output.Split("Layer DefaultLayer");
            Assert.Contains("ListOption name=ContextMenuPopup.List\n        TextTileSingleLine text=\"Add to Home\" focused\n        TextTileSingleLine text=\"Delete\"\n"
                + "        TextTileSingleLine text=\"Reinstall\"\n        TextTileSingleLine text=\"View Details\"\n", screens[1]);
            // Delete asks through the message box; once deleted, the next app takes the focus.
            Assert.Contains("ListOption name=ContextMenuPopup.List hidden", screens[2]);
            Assert.Contains("GridAppItemView name=MainView.AppList.Item0 text=\"Weather\" focused", screens[2]);
            Assert.DoesNotContain("Racer", screens[2]);
        }

        [Fact]
        public void InBrazilBackOnTheLockViewsPinPopupEndsTheStore()
        {
            string output = RunLockedInBrazil("wait 1000\npause\nappcontrol caller_id=home\nwait 500\ndump\nkey XF86Back\nwait 500\ndump\n");
            string[] screens = output.Split("Layer DefaultLayer");
            Assert.Contains("Pin1Line text=\"Enter your PIN", screens[1]);
            // The popup closed without the PIN: the store exits before the second dump.
            Assert.Equal(2, screens.Length);
        }

        [Fact]
        public void UpFromTheSettingsAppsReachesTheHeadersAutoUpdateSwitchWhichReturnTurnsOff()
        {
            string output = Run(Device(), "wait 1000\nkey Up\ndump\nkey Return\nwait 300\ndump\n", "Sub_Menu=setting");
            string[] screens = output.Split("Layer DefaultLayer");
            Assert.Contains("TextTileSingleLine name=SettingView.AutoUpdate text=\"Auto Update : ON\" focused", screens[1]);
            Assert.Contains("TextTileSingleLine name=SettingView.AutoUpdate text=\"Auto Update : OFF\" focused", screens[2]);
            Assert.Contains("Switch name=Switcher text=\"off\"", screens[2]);
        }

        [Fact]
        public void ABixbyDeeplinkActionOpensThePageItNamesAsALaunchRequestWould()
        {
            string output = Run(Device(), "wait 1000\nbixby TVAppStore.Deeplink Sub_Menu=detail widget_id=333\nwait 1000\ndump\n");
            Assert.Contains("bixby-reply TVAppStore.Deeplink#1 success", output);
            Assert.Contains("TextBox name=AppTitle text=\"Chess\"", output);
        }
    }
}
