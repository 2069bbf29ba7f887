/*
 * Drives the store from deep links and key scripts and checks the screens it dumps. Each test
 * edits the device JSON text that Device() returns with string replacements. It then runs that
 * text with a script of waits, keys and dumps, plus an optional Sub_Menu argument. The printed
 * output is split on the layer header: index 0 is what came before the first dump, index 1 is the
 * first dump and index 2 the second. A split that yields fewer pieces means the store ended before
 * the later dump.
 */
using System.IO;
using Xunit;

namespace Program.Tests.CommonStore
{
    /// <summary>The store's pages and popups that are opened by name, from the store's start.</summary>
    public partial class CommonStoreTests
    {
        [Fact]
        public void TheSmartHubInfoDeepLinkShowsSmartHubsStateAndItsButtonEndsTheStore()
        {
            // Inserts a debugInfo object just before the quoted catalog key. If the Device() text
            // lacks that key, Replace changes nothing and the country and server_type assertions
            // fail. Those assertions echo the US and operating values set here.
            string device = Device().Replace("\"catalog\"", "\"debugInfo\": {\"Country\": \"US\", \"ServerType\": \"operating\"}, \"catalog\"");
            string output = Run(device, "wait 1000\ndump\nkey Return\nwait 500\ndump\n", "Sub_Menu=smartHubInfo");
            string[] screens = output.Split("Layer DefaultLayer");
            Assert.Contains("TextBox name=Title text=\"Information\"", screens[1]);
            Assert.Contains("[4] country : US", screens[1]);
            Assert.Contains("[15] server_type : operating", screens[1]);
            // OK ends the store: the second dump never comes.
            Assert.Equal(2, screens.Length);
        }

        [Fact]
        public void SearchIsHandedToTheSearchApp_FromTheMainPageItStaysThere()
        {
            const string Launch = "launch com.quavilor.tv.searchall  caller=com.quavilor.tv.store";
            string main = Run(Device(), "wait 1000\nkey Up\nkey Return\nwait 300\ndump\n");
            Assert.Contains(Launch, main);
            Assert.Contains("ButtonBasicText name=MainView.Search text=\"Search\" focused", main);
            // Opened by the deep link, the store has no page to go back to: it hides.
            string deepLink = Run(Device(), "wait 1000\ndump\n", "Sub_Menu=search");
            Assert.Contains(Launch, deepLink);
            Assert.DoesNotContain("MainBgLayout", deepLink);
        }

        [Fact]
        public void AnAutoUpdateShortOfStorageShowsTheDevicesThatNeedRoomAndCloseEndsIt()
        {
            // Marks the installed app as needing an update, turns auto update on and adds a
            // storage shortfall of 52428800 bytes on /opt/usr. The popup shows this as 52428800 /
            // 1,000,000 = 52.4288, rounded to 52.43MB.
            string device = Device(", \"db/apps/auto_update\": true").Replace("\"InstallState\": 3}", "\"InstallState\": 3, \"IsNeedUpdate\": true}")
                .Replace("\"catalog\"", "\"needMemory\": [{\"DevicePath\": \"/opt/usr\", \"NeedMemory\": 52428800}], \"catalog\"");
            // The marker file is created just for this run. It is deleted in finally, even when an
            // assertion throws, so it never outlives this test.
            File.WriteAllText("/run/was_ready", "");
            try
            {
                // The first dump is taken with the popup open and Delete App focused. Right and
                // Return then press the next button. The second dump must show the popup gone and
                // the app tile focused again.
                string output = Run(device, "wait 2000\ndump\nkey Right\nkey Return\nwait 300\ndump\n");
                string[] screens = output.Split("Layer DefaultLayer");
                Assert.Contains("PopupBottom name=AutoUpdatePopupView", screens[1]);
                Assert.Contains("TextBox name=Message text=\"Automatic update is not complete due to insufficient storage space.\"", screens[1]);
                Assert.Contains("TextBox text=\"/opt/usr : Needs 52.43MB\"", screens[1]);
                Assert.Contains("ButtonBasicText name=Button1 text=\"Delete App\" focused", screens[1]);
                Assert.DoesNotContain("AutoUpdatePopupView", screens[2]);
                Assert.Contains("MainView.AppList.Item0 text=\"Racer\" focused", screens[2]);
            }
            finally
            {
                File.Delete("/run/was_ready");
            }
        }

        [Fact]
        public void InTheUsTheSettingsHeadersCopyrightShowsTheServersNoticeUntilOk()
        {
            // With the only app deleted the focus goes to the header's tiles: Left from Auto Update is Copyright.
            string device = Device().Replace(", {\"StoreId\": \"222\", \"Title\": \"Racer\", \"AppId\": \"racer.app\", \"InstallState\": 3}", "");
            string output = Run(device, "wait 1000\nkey Down\nkey Down\nkey Return\nwait 500\nkey Left\nkey Return\nwait 1000\n"
                + "key Left\nkey Return\nwait 500\ndump\nkey Return\nwait 300\ndump\n", "Sub_Menu=setting");
            string[] screens = output.Split("Layer DefaultLayer");
            Assert.Contains("TextBox name=Title text=\"Copyright\"", screens[1]);
            Assert.Contains("TextArea name=SettingCopyRightPopupView.Content text=\"Copyright 2026 Quavilor. All rights reserved.\"", screens[1]);
            Assert.Contains("ButtonBasicText name=Button1 text=\"OK\" focused", screens[1]);
            Assert.DoesNotContain("SettingCopyRightPopupView", screens[2]);
            Assert.Contains("TextTileSingleLine name=SettingView.CopyRight text=\"Copyright\" focused", screens[2]);
        }
    }
}
