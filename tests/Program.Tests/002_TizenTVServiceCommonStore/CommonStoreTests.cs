/*
 * The store runs as a separate dotnet process for each scenario: a device JSON is written into a
 * scratch folder, and its path and the folder reach the program through TV_DEVICE and TV_ROOT. A
 * command script goes to its standard input, always ending in quit, and everything it prints comes
 * back as one string: screen dumps, launch lines and tts lines. Tests split that string on the
 * dump's "Layer DefaultLayer" header, so screens[1] is the first dump, screens[2] the second, and
 * so on. A StubServer on the data folder starts with each test instance, and its address goes into
 * the device settings; tests may inspect the requests it received.
 */
using System;
using System.Diagnostics;
using System.IO;
using Stub;
using Xunit;

namespace Program.Tests.CommonStore
{
    /// <summary>
    /// The store as the README starts it: its own process on a device file, with a command script on its input;
    /// the store server is stubs/Server on this machine, which the device's settings point at.
    /// </summary>
    [Collection("Host")]
    public partial class CommonStoreTests : IDisposable
    {
        /// <summary>
        /// The server's canned replies sit beside the test binaries, so each scenario's data is
        /// looked up under this folder.
        /// </summary>
        private static readonly string Data = Path.Combine(AppContext.BaseDirectory, "002_TizenTVServiceCommonStore", "data");
        /// <summary>
        /// xUnit creates a new instance for every test, so each test gets a freshly started server,
        /// which Dispose stops.
        /// </summary>
        private readonly StubServer server = new StubServer(Data).Start();

        public void Dispose() => server.Dispose();

        /// <summary>
        /// WAS section of the device: Weather 111 and Racer 222 are installed (InstallState 3), and
        /// Chess 333 is only in the catalog. Tests that need Chess installed replace the first
        /// "}]," (the end of the apps array) to splice in another entry.
        /// </summary>
        private const string Apps = "\"was\": {\"apps\": [{\"StoreId\": \"111\", \"Title\": \"Weather\", \"AppId\": \"weather.app\", \"InstallState\": 3},"
            + " {\"StoreId\": \"222\", \"Title\": \"Racer\", \"AppId\": \"racer.app\", \"InstallState\": 3}],"
            + " \"catalog\": [{\"StoreId\": \"333\", \"Title\": \"Chess\", \"AppId\": \"chess.app\"}]}";

        /// <summary>A US TV on the network, its store server this machine's stub server (none with server false).</summary>
        private string Device(string vconf = "", bool server = true) =>
            "{\"vconf\": {\"db/comss/countrycode\": \"US\"" + (server ? ", \"rtc/db/comss/gpmurl/apps\": \"" + this.server.Address + "\"" : "") + vconf + "}, "
            + "\"systemSettings\": {\"LocaleLanguage\": \"en_US.UTF-8\"}, \"network\": {\"gateway\": true}, " + Apps + "}";

        /// <summary>The store program in the build's out/ folder, beside the plug-ins and resources it loads.</summary>
        private static string Program()
        {
            // Walks up from the test binary folder to the first ancestor that holds
            // out/CommonStore.dll, so it works at any build output depth; the exception fires only
            // when no ancestor has it.
            for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
            {
                string path = Path.Combine(dir.FullName, "out", "CommonStore.dll");
                if (File.Exists(path))
                {
                    return path;
                }
            }
            throw new FileNotFoundException("out/CommonStore.dll");
        }

        /// <summary>Runs the store with these arguments and script; returns what it printed.</summary>
        private static string Run(string device, string script, string args = "", string folder = null)
        {
            // A fresh folder is made unless the caller passes one, which keeps the store's cache
            // and local storage between runs.
            folder ??= TestHost.Folder("store");
            File.WriteAllText(Path.Combine(folder, "device.json"), device);
            var start = new ProcessStartInfo("dotnet", "\"" + Program() + "\" " + args)
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
            };
            start.Environment["TV_DEVICE"] = Path.Combine(folder, "device.json");
            start.Environment["TV_ROOT"] = folder;
            // The store package's shared resources (its texts, which the launch plug-in reads) as the build lays them out.
            string res = Path.Combine(Path.GetDirectoryName(Program()), "apps", "com.quavilor.tv.store", "shared", "res");
            // Every file under the build's shared res is copied to the same relative path under
            // the scratch folder, overwriting on reruns, because the store resolves its package
            // files from TV_ROOT.
            foreach (string file in Directory.GetFiles(res, "*", SearchOption.AllDirectories))
            {
                string target = Path.Combine(folder, "com.quavilor.tv.store", "shared", "res", Path.GetRelativePath(res, file));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target, true);
            }
            using Process store = Process.Start(start);
            // Standard error is drained asynchronously and discarded; left unread, a full error
            // pipe could block the child while the test waits on standard output.
            store.ErrorDataReceived += (sender, e) => { };
            store.BeginErrorReadLine();
            // quit is appended so that every script ends the process, and closing input means the
            // store sees end of input even if quit is not handled.
            store.StandardInput.Write(script + "quit\n");
            store.StandardInput.Close();
            // Output is read to the end before WaitForExit; a store still running after 60 s fails
            // the test instead of hanging it.
            string output = store.StandardOutput.ReadToEnd();
            Assert.True(store.WaitForExit(60000));
            return output;
        }

        [Fact]
        public void TheMainPageShowsTheInstalledAppsAndTheServersCategories()
        {
            // The installed apps come out in the reverse of WAS's order (Racer first, then
            // Weather).
            string output = Run(Device(), "wait 1000\nkey Down\ndump\n");
            Assert.Contains("GridAppItemView name=MainView.AppList.Item0 text=\"Racer\"", output);
            Assert.Contains("GridAppItemView name=MainView.AppList.Item1 text=\"Weather\"", output);
            Assert.Contains("GridAppItemView name=MainView.CategoryList.Item0 text=\"Games\"", output);
            Assert.Contains("GridAppItemView name=MainView.CategoryList.Item1 text=\"Videos\"", output);
            // Down from the installed apps skips the empty download row to the categories.
            Assert.Contains("MainView.CategoryList.Item0 text=\"Games\" focused", output);
        }
    

        [Fact]
        public void TheDetailPageShowsEachOfTheAppsThreeScreenshots()
        {
            // The server's data for 444 has screenshot1 to screenshot3.
            string output = Run(Device(), "wait 1000\ndump\n", "Sub_Menu=detail widget_id=444");
            Assert.Contains("TextBox name=AppTitle text=\"Painter\"", output);
            Assert.Contains("DetailListScreenshotItemView name=DetailView.ScreenList.Item2", output);
        }

        [Fact]
        public void TheDetailDeepLinkShowsTheAppAndItsButtonInstallsThenOpensIt()
        {
            // The first Return installs Chess and turns the button into Run; the second Return
            // launches it, which prints "launch 333".
            string output = Run(Device(), "wait 1000\ndump\nkey Return\nwait 1000\ndump\nkey Return\nwait 1000\n", "Sub_Menu=detail widget_id=333");
            string[] screens = output.Split("Layer DefaultLayer");
            Assert.Contains("TextBox name=AppTitle text=\"Chess\"", screens[1]);
            Assert.Contains("ButtonBasicText name=DetailView.Install text=\"Install\" focused", screens[1]);
            Assert.Contains("TextBox name=DetailView.Description text=\"Play chess.\"", screens[1]);
            // Installed: the button opens the app, and the app can be added to the home screen.
            Assert.Contains("ButtonBasicText name=DetailView.Install text=\"Run\" focused", screens[2]);
            Assert.Contains("ButtonBasicText name=DetailView.AddToHome", screens[2]);
            Assert.Contains("launch 333", output);
        }
    

        [Fact]
        public void TheGroupDeepLinkListsTheCategorysAppsAndOpensTheDetailOfOne()
        {
            // Return on the focused Chess tile opens its detail page, and the group grid stays in
            // the tree but hidden.
            string output = Run(Device(), "wait 1000\ndump\nkey Return\nwait 1000\ndump\n", "Sub_Menu=group category_id=G1");
            string[] screens = output.Split("Layer DefaultLayer");
            Assert.Contains("Header name=GroupHeader text=\"Games\"", screens[1]);
            Assert.Contains("GridAppItemView name=MainGroupView.GridList.Item0 text=\"Chess\" focused", screens[1]);
            Assert.Contains("GridAppItemView name=MainGroupView.GridList.Item1 text=\"Cards\"", screens[1]);
            Assert.Contains("TextBox name=AppTitle text=\"Chess\"", screens[2]);
            Assert.Contains("GridViewEx name=MainGroupView.GridList hidden", screens[2]);
        }

        [Fact]
        public void GoingDownTheGridOfAGroupOfMoreThan99AppsAsksOnceForItsSecondPageWhoseAppsFollow()
        {
            // G9: 120 apps, 99 on page 1 (apps.json) and 21 on page 2 (apps.page2.json).
            string output = Run(Device(), "wait 1000\n" + string.Concat(System.Linq.Enumerable.Repeat("key Down\n", 25)) + "wait 1000\nwait 1000\ndump\n", "Sub_Menu=group category_id=G9");
            Assert.Single(server.Requests, r => r.Contains("/G9/apps?") && r.Contains("page=2&"));
            string[] items = Array.FindAll(output.Split('\n'), l => l.Contains("GridAppItemView name=MainGroupView.GridList.Item"));
            Assert.Equal(120, items.Length);
            Assert.Contains("Item98 text=\"App 99\"", items[98]);
            Assert.Contains("Item99 text=\"App 100\"", items[99]);
            Assert.Contains("Item119 text=\"App 120\"", items[119]);
        }

        [Fact]
        public void APreviewOfAnInstalledAppLaunchesItAndTheStoreEnds_AnotherOpensItsDetailPage()
        {
            // 111 is installed, so the printed output starts with its launch and the script's dump
            // never produces a screen.
            string installed = Run(Device(), "dump\n", "PayLoad={\"values\":{\"PreviewAppId\":\"111\"}}");
            Assert.StartsWith("launch 111", installed);
            // The store exits instead of showing a page.
            Assert.DoesNotContain("Layer DefaultLayer", installed);

            // 333 is not installed, so nothing is launched and its detail page is shown instead.
            string other = Run(Device(), "wait 1000\ndump\n", "PayLoad={\"values\":{\"PreviewAppId\":\"333\"}}");
            Assert.DoesNotContain("launch 333", other);
            Assert.Contains("TextBox name=AppTitle text=\"Chess\"", other);
        }
    

        [Fact]
        public void TheMainPageKeepsTheServersCategoriesUntilSmartHubIsReset()
        {
            // All three runs share this folder, so the second run, which has no server, can only
            // show categories cached by the first.
            string folder = TestHost.Folder("store");
            const string Kept = ", \"db/smarthub/reset/apps\": 1";
            Assert.Contains("MainView.CategoryList.Item0 text=\"Games\"", Run(Device(Kept), "wait 1000\ndump\n", "", folder));
            // Without the server the categories come from the store's cache.
            Assert.Contains("MainView.CategoryList.Item0 text=\"Games\"", Run(Device(Kept, server: false), "wait 1000\ndump\n", "", folder));
            // A Smart Hub reset (reset flag 0) empties the cache.
            string reset = Run(Device(", \"db/smarthub/reset/apps\": 0", server: false), "wait 1000\ndump\n", "", folder);
            // After the reset the empty category list stays in the tree, hidden, and no category
            // tile remains.
            Assert.Contains("ListHEx name=MainView.CategoryList hidden", reset);
            Assert.DoesNotContain("text=\"Games\"", reset);
        }
    

        [Fact]
        public void TheSettingsPageListsTheInstalledAppsWithTheirOptionsAndOpensOne()
        {
            // Return on the first, focused tile launches 222, Racer.
            string output = Run(Device(), "wait 1000\ndump\nkey Return\nwait 500\n", "Sub_Menu=setting");
            Assert.Contains("Header name=SettingHeader text=\"Settings\"", output);
            Assert.Contains("SettingListItemView name=SettingView.List.Item0 focused", output);
            Assert.Contains("SettingListItemView name=SettingView.List.Item1", output);
            Assert.Contains("TextTileSingleLine text=\"Delete\"", output);
            Assert.Contains("TextTileSingleLine text=\"Lock\"", output);
            // The first tile is the app last in WAS's list; Return opens it through the launch plug-in.
            Assert.Contains("launch 222", output);
        }

        [Fact]
        public void DeleteInTheSettingsOptionsAsksThenUninstallsTheApp()
        {
            // Down goes from the app's tile to its options; Delete asks, Left and Return pick "Delete".
            string output = Run(Device(), "wait 1000\nkey Down\nkey Down\nkey Return\nwait 500\ndump\nkey Left\nkey Return\nwait 1000\ndump\n", "Sub_Menu=setting");
            string[] screens = output.Split("Layer DefaultLayer");
            Assert.Contains("TextBox name=Message text=\"Do you want to delete", screens[1]);
            Assert.Contains("SettingListItemView name=SettingView.List.Item1", screens[1]);
            Assert.DoesNotContain("SettingListItemView name=SettingView.List.Item1", screens[2]);
            Assert.DoesNotContain("MessageBoxPopup", screens[2]);
        }

        [Fact]
        public void LockInTheSettingsOptionsTakesTheTvsPinThroughThePinPopup()
        {
            // Lock is offered with the parental lock on; the PIN popup (006) checks the TV's PIN.
            const string Pin = ", \"db/menu/security/parental-lock\": true, \"db/menu/system/change_pin\": \"1234\"";
            // Three Downs reach Lock; 0000 does not match change_pin 1234, so the popup shows the
            // error and the option still reads Lock. 1234 closes the popup and turns the option
            // into Unlock, focused.
            string output = Run(Device(Pin), "wait 1000\nkey Down\nkey Down\nkey Down\nkey Return\nwait 500\ndump\n"
                + "key 0\nkey 0\nkey 0\nkey 0\nwait 1000\ndump\nkey 1\nkey 2\nkey 3\nkey 4\nwait 1000\ndump\n", "Sub_Menu=setting");
            string[] screens = output.Split("Layer DefaultLayer");
            Assert.Contains("Pin1Line text=\"Enter your PIN to lock the selected item.", screens[1]);
            Assert.Contains("Pin1Line text=\"PIN is incorrect.", screens[2]);
            Assert.Contains("TextTileSingleLine text=\"Lock\"", screens[2]);
            Assert.DoesNotContain("PinPopup", screens[3]);
            Assert.Contains("TextTileSingleLine text=\"Unlock\" focused", screens[3]);
        }

        [Fact]
        public void TheDetailPageUpdatesAnInstalledAppThatNeedsIt()
        {
            // Chess is spliced in as installed with IsNeedUpdate, so its button starts as Update
            // and reads Run once Return has updated it.
            string device = Device().Replace("}],", "}, {\"StoreId\": \"333\", \"Title\": \"Chess\", \"AppId\": \"chess.app\", \"InstallState\": 3, \"IsNeedUpdate\": true}],");
            string output = Run(device, "wait 1000\ndump\nkey Return\nwait 1000\ndump\n", "Sub_Menu=detail widget_id=333");
            string[] screens = output.Split("Layer DefaultLayer");
            Assert.Contains("ButtonBasicText name=DetailView.Install text=\"Update\" focused", screens[1]);
            Assert.Contains("ButtonBasicText name=DetailView.Install text=\"Run\" focused", screens[2]);
        }

        [Fact]
        public void TheInsufficientDeepLinkShowsTheStorageMessageBoxAndCancelClosesIt()
        {
            // The box opens with Button1, "Delete App", focused; Right moves to the Cancel of the
            // test's name, and Return closes the box.
            string output = Run(Device(), "wait 1000\ndump\nkey Right\nkey Return\nwait 500\ndump\n", "Sub_Menu=insufficient widget_id=111");
            string[] screens = output.Split("Layer DefaultLayer");
            Assert.Contains("TextBox name=Title text=\"Insufficient storage space\"", screens[1]);
            Assert.Contains("ButtonBasicText name=Button1 text=\"Delete App\" focused", screens[1]);
            Assert.DoesNotContain("MessageBoxPopup", screens[2]);
        }

        [Fact]
        public void OnceWasIsReadyTheStoreStartsTheAutoUpdateOfTheAppsThatNeedIt()
        {
            // The store checks the WAS ready marker, a fixed device path, before it asks for the auto-update round.
            string device = Device().Replace("}],", "}, {\"StoreId\": \"333\", \"Title\": \"Chess\", \"AppId\": \"chess.app\", \"InstallState\": 3, \"IsNeedUpdate\": true}],");
            // The marker is an absolute device path on the test machine, so writing it needs
            // permission there; finally deletes it even when the assertion fails. With no key
            // pressed the button must read Run after 2 s, so the update ran by itself.
            File.WriteAllText("/run/was_ready", "");
            try
            {
                Assert.Contains("ButtonBasicText name=DetailView.Install text=\"Run\" focused", Run(device, "wait 2000\ndump\n", "Sub_Menu=detail widget_id=333"));
            }
            finally
            {
                File.Delete("/run/was_ready");
            }
        }

        [Fact]
        public void WithTheVoiceGuideOnTheDetailPageIsReadOut_OffNothingIsSaid()
        {
            // With TTS on, the focus moving with Right makes the store print the page's read-out:
            // title, category, then the button's text and role; with the default device no tts
            // line is printed at all.
            string on = Run(Device(", \"db/setting/accessibility/tts\": true"), "wait 1000\nkey Right\nwait 300\n", "Sub_Menu=detail widget_id=333");
            Assert.Contains("tts Chess,Games,", on);
            Assert.Contains(",Install,Button,", on);
            string off = Run(Device(), "wait 1000\nkey Right\nwait 300\n", "Sub_Menu=detail widget_id=333");
            Assert.DoesNotContain("tts ", off);
        }

        /// <summary>Runs the store in Brazil with the age lock's option on (TV PIN 1234) with that script.</summary>
        private string RunLockedInBrazil(string script)
        {
            string folder = TestHost.Folder("store");
            // Replacing "US" with "BR" makes the device Brazilian, while the Smart Hub flag 1
            // keeps the store's storage from being emptied.
            string device = Device(", \"db/smarthub/reset/apps\": 1, \"db/menu/system/change_pin\": \"1234\"").Replace("\"US\"", "\"BR\"");
            // This first run only lets the store create its local storage file in the shared
            // folder.
            Run(device, "wait 500\n", "", folder);
            // The store keeps the age lock's option in its local storage.
            string storage = Path.Combine(folder, "CommonStore", "data", "StoreLocalStorage.json");
            // The flag is appended before the file's last brace, for example {"a": "b"} becomes
            // {"a": "b", "BrazilLockOptionStatus": "1"}; this holds only while the file is a
            // single JSON object.
            File.WriteAllText(storage, File.ReadAllText(storage).TrimEnd().TrimEnd('}') + ", \"BrazilLockOptionStatus\": \"1\"}");
            return Run(device, script, "", folder);
        }

        [Fact]
        public void InBrazilWithTheAgeLockOnTheStoreReopenedAfterAPauseIsLockedUntilThePinIsEntered()
        {
            // The pause followed by an app control from home reopens the store. screens[1] has no
            // lock view, and screens[2] shows it without "hidden" (the name is followed directly
            // by the newline). In screens[3], once 1234 is entered, the lock view is hidden and
            // the main page's Setting button is there.
            string output = RunLockedInBrazil("wait 1000\ndump\npause\nappcontrol caller_id=home\nwait 500\ndump\nkey 1\nkey 2\nkey 3\nkey 4\nwait 1000\ndump\n");
            string[] screens = output.Split("Layer DefaultLayer");
            Assert.DoesNotContain("LockViewBGLayout", screens[1]);
            // The lock view asks for the TV's PIN through the PIN popup (006); once it is accepted the main page opens.
            Assert.Contains("Layout name=LockViewBGLayout\n", screens[2]);
            Assert.Contains("Pin1Line text=\"Enter your PIN", screens[2]);
            Assert.Contains("Layout name=LockViewBGLayout hidden", screens[3]);
            Assert.DoesNotContain("PinPopup", screens[3]);
            Assert.Contains("ButtonBasicText name=MainView.Setting", screens[3]);
        }
    }
}
