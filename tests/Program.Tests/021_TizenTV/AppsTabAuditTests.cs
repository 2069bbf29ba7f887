/*
 * Drives the home shell with Shell.Run, using a device JSON from Shell.Device that points at the
 * stub server and a script of shell commands. Some tests register extra host commands that read
 * properties of tiles found in the live view tree and print them. The assertions then read the
 * printed lines, the captured stderr, vconf keys or the screen dumps, which are split on "Layer
 * DefaultLayer".
 */
using System;
using System.IO;
using System.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Xunit;

namespace Program.Tests.AppsTab
{
    /// <summary>The home's own calls on the tab and its tiles: add-to-home offers, service commands, focus and
    /// placeholders.</summary>
    public partial class AppsTabTests
    {
        /// <summary>The first view on the screen under the view named so, that is of type T.</summary>
        private static T Find<T>(string name) where T : View
        {
            // Searches the whole default layer, depth first, for the named view. The typed match
            // is then taken only from that view's descendants and never from the view itself.
            View under = Views(Window.Instance.GetDefaultLayer()).FirstOrDefault(v => v.Name == name);
            return under == null ? null : Views(under).OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// Lists the views in preorder: each child comes before its own descendants, so the first
        /// match is the one nearest the top and leftmost.
        /// </summary>
        private static System.Collections.Generic.IEnumerable<View> Views(Container root) =>
            root.Children.SelectMany(v => new[] { v }.Concat(Views(v)));

        [Fact]
        public void TheTabRefusesTheAppsAndSourcesThatTheHomeOffersIt()
        {
            // Offers the tab an app and a source through the shell, and both are refused with
            // priority 0.
            string output = Shell.Run(Shell.Device(server.Address), Shell.Enter + "add app X1\nadd source S1\n");

            Assert.Contains("add X1: refused priority 0", output);
            Assert.Contains("add S1: refused priority 0", output);
        }

        [Fact]
        public void ATileTypesServiceCommandIsTakenByTheTilesPlugInWithoutAReply()
        {
            // Console.Error is redirected to capture the tiles plug-in's log line, and the finally
            // block restores it even if Run throws, so later tests still write to the real stderr.
            TextWriter saved = Console.Error;
            var error = new StringWriter();
            Console.SetError(error);
            string output;
            try
            {
                output = Shell.Run(Shell.Device(server.Address), Shell.Enter + "service VPATAppContentTile a=b\n");
            }
            finally
            {
                Console.SetError(saved);
            }

            Assert.Contains("Command :VPATAppContentTile", error.ToString());
            Assert.DoesNotContain("reply VPATAppContentTile", output);
        }

        [Fact]
        public void TheSettingTilesIconPlaysOnFocusAndGoesBackToItsFirstFrameOnLeave()
        {
            // A frame command is registered that prints the setting tile icon's current frame,
            // with "hidden" added when it is not visible.
            Platform.Host.Commands["frame"] = words =>
            {
                var icon = Find<Tizen.TV.FLUX.Component.FrameImageBox>("SETTING-0-0");
                Platform.Host.Print("frame " + icon.CurrentFrame + (icon.Visibility ? "" : " hidden"));
            };
            // The frame is read before any key, after five Downs and after one Up. The expected
            // values are 1, then 60 while focused, then 0 after leaving.
            string output = Shell.Run(Shell.Device(server.Address), Shell.Enter + "frame\nkey Down\nkey Down\nkey Down\nkey Down\nkey Down\nframe\nkey Up\nframe\n");

            string[] frames = output.Split('\n').Where(l => l.StartsWith("frame ")).ToArray();
            Assert.Equal(new[] { "frame 1", "frame 60", "frame 0" }, frames);
        }

        [Fact]
        public void ATileShownAsAPlaceholderHasNoImagesUntilItsDataComes()
        {
            // An images command is registered that prints the editors' choice tile's main and sub
            // image URLs, separated by one space.
            Platform.Host.Commands["images"] = words =>
            {
                var tile = Find<Tizen.TV.FLUX.Component.ImageTileBottom>("EDITORSCHOICE-0-E1");
                Platform.Host.Print("images " + tile.MainImageResourceURL + " " + tile.SubImageResourceURL);
            };
            // With dummy true both URLs come out empty, so the line is "images" followed by two
            // spaces. After dummy false the line matches the first one again.
            string output = Shell.Run(Shell.Device(server.Address), Shell.Enter + "key Down\nkey Down\nimages\ndummy true\nimages\ndummy false\nimages\n");

            string[] images = output.Split('\n').Where(l => l.StartsWith("images ")).ToArray();
            Assert.Contains("e1i", images[0]);
            Assert.Equal("images  ", images[1]);
            Assert.Equal(images[0], images[2]);
        }

        [Fact]
        public void ADownloadedTileShowsTheBadgesOfItsAppsUpdateLockAndUsbInstall()
        {
            // A badges command is registered. For A2 and then A1 it prints the file names of the
            // tile's info tray icons without extensions, and an empty list when the tile has none.
            Platform.Host.Commands["badges"] = words =>
            {
                foreach (string app in new[] { "A2", "A1" })
                {
                    var tile = Find<Tizen.TV.FLUX.Component.ImageTileBasic>("DOWNLOADED-0-" + app);
                    Platform.Host.Print("badges " + app + ":" + string.Concat((tile.InfoTrayResourceURLList ?? new()).Select(u => " " + Path.GetFileNameWithoutExtension(u))));
                }
            };
            // Turns parental lock on and gives the app whose UseCount is 5 an update, a lock and
            // an install path on a USB drive. The expected badges follow in that order: update,
            // lock, usb.
            string device = Shell.Device(server.Address, vconf: ", \"db/menu/security/parental-lock\": true")
                .Replace("\"UseCount\": 5", "\"UseCount\": 5, \"IsNeedUpdate\": true, \"IsLocked\": true, \"InstalledPath\": \"/opt/media/USBDriveA1/apps/A2\"");
            string output = Shell.Run(device, Shell.Enter + "badges\n");

            Assert.Contains("badges A2: i_icon_thumbnailinfo_update i_icon_thumbnailinfo_lock i_icon_thumbnailinfo_usb\n", output);
            Assert.Contains("badges A1:\n", output);
        }

        [Fact]
        public void TheTabsEntryInTheTabBarIsItsTitle()
        {
            string output = Shell.Run(Shell.Device(server.Address), Shell.Settle + "dump\n");

            Assert.Contains("TextLabel name=d/apps.tab text=\"Apps\"", output);
        }

        [Fact]
        public void OpeningAnInstalledAppsMenuLogsTheAppFocusedAndItsPlace()
        {
            // With the data service marked ready, Right and then menu logs the long-press kpi with
            // A1 at position 2 and the signed-out state.
            string output = Shell.Run(Shell.Device(server.Address, vconf: ", \"memory/data-service/ready\": 1"), Shell.Enter + "key Right\nmenu\n");

            Assert.Contains("kpi 24_apps LONGPRESS", output);
            Assert.Contains("appid=A1;appposition=2;ssostatus=n", output);
        }

        [Fact]
        public void DeletingALockedAppTakesThePinBeforeTheConfirmPopup()
        {
            string device = Shell.Device(server.Address, vconf: ", \"db/menu/system/change_pin\": \"1234\"")
                .Replace("\"UseCount\": 5", "\"UseCount\": 5, \"IsLocked\": true");
            // Types the PIN 1234 to unlock the delete, then Left and Return on the confirm popup.
            // The dumps are split so that screens[1] is the PIN step and screens[2] is the confirm
            // step.
            string output = Shell.Run(device, Shell.Enter + "menu 1\nwait 1000\ndump\nkey 1\nkey 2\nkey 3\nkey 4\nwait 1000\ndump\nkey Left\nkey Return\n"
                + Shell.Settle + "dump\n");

            string[] screens = output.Split("Layer DefaultLayer");
            Assert.Contains("PopupBottom name=PinPopup", screens[1]);
            Assert.DoesNotContain("MessageBoxPopup", screens[1]);
            Assert.Contains("PopupBottom name=MessageBoxPopup", screens[2]);
            Assert.DoesNotContain("DOWNLOADED-0-A2", Last(output));
        }

        [Fact]
        public void AnAppThatCannotBeRemovedHasDeleteDisabledWhichOnlyTellsSo()
        {
            string device = Shell.Device(server.Address).Replace("\"UseCount\": 5", "\"UseCount\": 5, \"IsRemovable\": false");
            // Lists the menu, where Delete is disabled. Selecting it only shows a popup, A2 stays
            // on the tab, and the uninstall key never gets A2.
            string output = Shell.Run(device, Shell.Enter + "menu\nmenu 1\nwait 1000\ndump\nkey Return\n" + Shell.Settle + "dump\n");

            Assert.Contains("menu 1: Delete (disabled)", output);
            Assert.Contains("PopupBottom name=MessageBoxPopup", output.Split("Layer DefaultLayer")[1]);
            Assert.Contains("DOWNLOADED-0-A2", Last(output));
            Assert.NotEqual("A2", Tizen.TV.System.Vconf.GetString("memory/was/app_uninstall"));
        }

        [Fact]
        public void AnAppThatCannotBeLockedShowsTheErrorInsteadOfThePin()
        {
            // With InstalledSourceType 3 the Lock entry is disabled, and selecting it shows the
            // message popup instead of the PIN popup.
            string device = Shell.Device(server.Address, vconf: ", \"db/menu/system/change_pin\": \"1234\"")
                .Replace("\"UseCount\": 5", "\"UseCount\": 5, \"InstalledSourceType\": 3");
            string output = Shell.Run(device, Shell.Enter + "menu\nmenu 2\nwait 1000\ndump\n");

            Assert.Contains("menu 2: Lock (disabled)", output);
            string popup = Last(output);
            Assert.Contains("PopupBottom name=MessageBoxPopup", popup);
            Assert.DoesNotContain("PinPopup", popup);
        }
    }
}
