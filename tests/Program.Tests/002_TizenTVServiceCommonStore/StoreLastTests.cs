/*
 * These tests start the store through Run with a device description from Device, a script of keys,
 * waits, dumps and app controls, and optional launch arguments, and then check the printed output.
 * Device text is changed with string Replace, so each edit depends on the exact substring it
 * targets being present. Most tests split the output at "Layer DefaultLayer", so screens[1] is the
 * first dump and screens[2] the second. Two tests share state outside the run: one reuses a
 * storage folder across two runs, and another creates a fixed marker file and deletes it in
 * finally.
 */
using System.IO;
using Xunit;

namespace Program.Tests.CommonStore
{
    /// <summary>The store's last jobs without a test, from the store's start.</summary>
    public partial class CommonStoreTests
    {
        [Fact]
        public void ReinstallInTheSettingsOptionsReinstallsTheAppThroughWas_MeanwhileItIsDisabled()
        {
            // Right to Chess, the second tile; Down past the disabled Lock to Reinstall. While WAS installs it again every
            // option but View Details is disabled: Return on Reinstall says so.
            string output = Run(ChessSecond(", \"db/setting/accessibility/tts\": true"),
                "wait 1000\nkey Right\nkey Down\nkey Down\nkey Down\nkey Down\nkey Return\nwait 40\nkey Return\nwait 100\ndump\nkey Return\nwait 1000\nkey Down\nkey Up\n",
                "Sub_Menu=setting");
            // The voice guide is on through the tts key passed to ChessSecond, so the output
            // records what is read: first the focused Reinstall button, then the start of Chess's
            // reinstall, in that order with nothing between them.
            Assert.Contains("tts Reinstall,Button\ntts Chess Reinstall Start\n", output);
            // The dump taken after the second Return holds the message box, with its title and
            // message on adjacent lines at the dump's indent.
            Assert.Contains("TextBox name=Title text=\"Reinstall\"\n        TextBox name=Message text=\"This application is only available in the US.\"", output);
            // Once the install ends the options are enabled again.
            Assert.EndsWith("tts View Details,Button\ntts Reinstall,Button\n", output);
        }

        [Fact]
        public void ACountryChangeClearsAllTheStoresLocalStorage_TheUsersAgeLockOptionToo()
        {
            // The age lock's option, kept in the store's local storage, would lock the store reopened in Brazil (as
            // the Brazil tests show); stored under the US, the move to Brazil drops it with the rest.
            string folder = TestHost.Folder("store");
            const string Kept = ", \"db/smarthub/reset/apps\": 1, \"db/menu/system/change_pin\": \"1234\"";
            // This first run only lets the store start and write its local storage under folder.
            // The second run reads it from the same folder.
            Run(Device(Kept), "wait 500\n", "", folder);
            string storage = Path.Combine(folder, "CommonStore", "data", "StoreLocalStorage.json");
            // The key is added by cutting the object's closing brace and appending it again after
            // the new pair. For example "{\"a\": 1}\n" becomes "{\"a\": 1,
            // \"BrazilLockOptionStatus\": \"1\"}". This needs the file to end in the object's one
            // closing brace and to hold at least one key already.
            File.WriteAllText(storage, File.ReadAllText(storage).TrimEnd().TrimEnd('}') + ", \"BrazilLockOptionStatus\": \"1\"}");
            // The store is dumped once after its start, then paused and sent an app control with
            // caller_id=home before the second dump, so neither entry path may show the lock.
            string output = Run(Device(Kept).Replace("\"US\"", "\"BR\""), "wait 1000\ndump\npause\nappcontrol caller_id=home\nwait 500\ndump\n", "", folder);
            Assert.DoesNotContain("Layout name=LockViewBGLayout\n", output);
            Assert.Contains("ButtonBasicText name=MainView.Setting", output);
        }

        /// <summary>Racer is the beta build of a closed beta test (its group tag in WAS's vconf key), and the store
        /// has its released version.</summary>
        private string BetaDevice() => Device(", \"db/was/btgid\": \"TG\"")
            .Replace("\"Racer\", \"AppId\": \"racer.app\",", "\"Racer\", \"AppId\": \"racer.app\", \"TargetGroupTag\": \"TG\", \"TargetGroupType\": \"CB\",")
            .Replace("}]}", "}, {\"StoreId\": \"222\", \"Title\": \"Racer\", \"AppId\": \"racer.app\"}]}");

        [Fact]
        public void LeaveInTheLongPressMenuOfABetaTestAppInstallsItsReleasedVersion_ThenTheMenuHasNoLeave()
        {
            // Racer is the first tile: Leave, the menu's last row, installs its released version and drops the tag.
            string output = Run(BetaDevice(), "wait 1000\nlongpress\nkey Down\nkey Down\nkey Down\nkey Down\ndump\nkey Return\nwait 1000\nlongpress\ndump\n");
            // screens[0] is the output before the first dump, screens[1] is the menu before
            // Return, and screens[2] is the menu opened again after the install.
            string[] screens = output.Split("Layer DefaultLayer");
            Assert.Contains("TextTileSingleLine text=\"View Details\"\n        TextTileSingleLine text=\"Leave\" focused", screens[1]);
            Assert.Contains("ListOption name=ContextMenuPopup.List\n        TextTileSingleLine text=\"Add to Home\" focused", screens[2]);
            // After the install the beta tag is gone, so no row of the menu mentions Leave.
            Assert.DoesNotContain("Leave", screens[2]);
            Assert.DoesNotContain("MessageBoxPopup", screens[2]);
        }

        [Fact]
        public void OnDebugFirmwareOpenWithInspectorInTheSettingsOptionsOpensTheAppForTheInspector()
        {
            // The firmware's marker file, a fixed device path, makes it debug firmware: the option comes last.
            File.WriteAllText("/etc/debug", "");
            // The marker file sits at a fixed device path outside any test folder, so finally
            // removes it even when an assertion fails. Otherwise later tests would run as debug
            // firmware.
            try
            {
                // Six Downs move from the first option to the last one, where the debug option
                // stands.
                string output = Run(Device(), "wait 1000\nkey Down\nkey Down\nkey Down\nkey Down\nkey Down\nkey Down\ndump\nkey Return\nwait 500\n", "Sub_Menu=setting");
                Assert.Contains("TextTileSingleLine text=\"Open With Inspector\" focused", output);
                // Return on the option leaves a launch line for store id 222 in the output.
                Assert.Contains("launch 222", output);
            }
            finally
            {
                File.Delete("/etc/debug");
            }
        }

        [Fact]
        public void LeaveInTheSettingsOptionsOfABetaTestAppInstallsItsReleasedVersion_ThenTheOptionsHaveNoLeave()
        {
            // Six Downs reach Leave in this beta device's options. After Return and the install,
            // one more Down comes before the second dump.
            string output = Run(BetaDevice(), "wait 1000\nkey Down\nkey Down\nkey Down\nkey Down\nkey Down\nkey Down\ndump\nkey Return\nwait 1000\nkey Down\ndump\n", "Sub_Menu=setting");
            string[] screens = output.Split("Layer DefaultLayer");
            Assert.Contains("TextTileSingleLine text=\"Leave\" focused", screens[1]);
            Assert.DoesNotContain("Leave", screens[2]);
            Assert.DoesNotContain("MessageBoxPopup", screens[2]);
        }

        [Fact]
        public void TheDetailPagesRatingListClosesWhenTheStoreLosesTheWindowFocus()
        {
            // This adds an installed Chess entry with StoreId 333 to the first list that ends in
            // "}]," in the device text, so the detail page for widget_id=333 has an app to show.
            string device = Device().Replace("}],", "}, {\"StoreId\": \"333\", \"Title\": \"Chess\", \"AppId\": \"chess.app\", \"InstallState\": 3}],");
            // Two Rights and Return open the rating list, and the window then loses focus before
            // the second dump.
            string output = Run(device, "wait 1000\nkey Right\nkey Right\nkey Return\nwait 300\ndump\nwindow unfocus\nwait 100\ndump\n", "Sub_Menu=detail widget_id=333");
            string[] screens = output.Split("Layer DefaultLayer");
            Assert.Contains("ListOption name=ListOption", screens[1]);
            Assert.DoesNotContain("ListOption", screens[2]);
        }

        [Fact]
        public void OnAFlipProductTheStoreHasAWindowHeader_AndTheMenuBarsTerminateQuitsIt()
        {
            // The systemInfo feature flag is put in front of the "network" key of the device text,
            // which turns the device into a flip product.
            string device = Device().Replace("\"network\"", "\"systemInfo\": {\"com.quavilor/featureconf/pensee_support\": true}, \"network\"");
            string output = Run(device, "wait 1000\ndump\nappcontrol Command=Terminate\nwait 100\ndump\n");
            Assert.Contains("HeaderLayout name=headerUI\n    Layout\n      ImageBox", output);
            Assert.Contains("TextBox text=\"Apps\"\n  FooterLayout\n  MainRoot", output);
            // Only one split piece holds the store's main layout: Terminate ended the store, so
            // the dump after it printed nothing.
            Assert.Single(output.Split("Layer DefaultLayer"), screen => screen.Contains("MainRoot"));
        }

        [Fact]
        public void BackOnADeepLinksDetailPageHidesTheStore_TheNextDeepLinkShowsItAgain()
        {
            // Back is sent on the deep link's detail page. A second app control with the same deep
            // link then asks for the page again.
            string output = Run(Device(), "wait 1000\nkey XF86Back\nwait 300\ndump\nappcontrol Sub_Menu=detail widget_id=333\nwait 1000\ndump\n",
                "Sub_Menu=detail widget_id=333");
            string[] screens = output.Split("Layer DefaultLayer");
            // The first dump ends with the window's hidden state, so Back hid the store instead of
            // closing it.
            Assert.EndsWith("Window hidden\n", screens[1]);
            Assert.Contains("ButtonBasicText name=DetailView.Install text=\"Install\" focused", screens[2]);
            Assert.DoesNotContain("Window hidden", screens[2]);
        }

        [Fact]
        public void TheHiddenKeySequencesOnTheMainPageShowTheStoresVersionAndTheDeveloperModeInformation()
        {
            // The first sequence is 1,2,3,2,1, and Return closes its popup. The second is
            // 5,4,3,2,1. Each gets its own dump.
            string output = Run(Device(), "wait 1000\nkey 1\nkey 2\nkey 3\nkey 2\nkey 1\nwait 300\ndump\nkey Return\nwait 300\n"
                + "key 5\nkey 4\nkey 3\nkey 2\nkey 1\nwait 300\ndump\n");
            string[] screens = output.Split("Layer DefaultLayer");
            Assert.Contains("TextBox name=Message text=\"Apps: 7.24.06301\\n", screens[1]);
            Assert.Contains("TextBox name=Message text=\"Develop Mode is in Off status.", screens[2]);
        }

        [Fact]
        public void AGroupTheServerDoesNotKnowShowsTheServerErrorWhoseOkEndsTheStore()
        {
            // The group's category id is one the stub server does not know, so the store gets the
            // server error in place of the group.
            string output = Run(Device(), "wait 1000\ndump\nkey Return\nwait 300\ndump\n", "Sub_Menu=group category_id=NONE");
            string[] screens = output.Split("Layer DefaultLayer");
            Assert.Contains("TextBox name=Message text=\"MiX server is under maintenance. Please try again later.\"", screens[1]);
            // Nothing was shown of the group, so OK ends the store: the second dump never comes.
            Assert.Equal(2, screens.Length);
        }

        [Fact]
        public void AGroupWithoutAppsShowsItsEmptyView()
        {
            // G0 is a group that the device data gives no apps.
            string output = Run(Device(), "wait 1000\ndump\n", "Sub_Menu=group category_id=G0");
            Assert.Contains("Header name=GroupHeader text=\"Empty\"", output);
            Assert.Contains("Layout name=MainGroupView.EmptyView\n        ButtonBasicText name=MainGroupView.NoContent focused", output);
        }

        [Fact]
        public void OnTheSdkEmulatorTheStoreOpensOnItsSettingsPage()
        {
            // SDK_EMULATOR is inserted right after the locale value, a place in the device text
            // that exists once.
            string output = Run(Device().Replace("\"en_US.UTF-8\"", "\"en_US.UTF-8\", \"SDK_EMULATOR\": 1"), "wait 1000\ndump\n");
            Assert.Contains("Header name=SettingHeader text=\"Settings\"", output);
            Assert.DoesNotContain("MainView", output);
        }
    }
}
