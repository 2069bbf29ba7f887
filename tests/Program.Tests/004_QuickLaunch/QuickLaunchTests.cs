// 004 QuickLaunch: the program started as the README starts it (device file, app control, command script), with
// what it prints (dump, launches, speech) as the result.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using Platform;
using Tizen.NUI;
using Xunit;

namespace Program.Tests.QuickLaunch
{
    /// <summary>
    /// Tests in one xUnit collection never run in parallel. Each run here changes static state:
    /// Host.Commands, the static Sso fields and the config caches.
    /// </summary>
    [Collection("Host")]
    public class QuickLaunchTests
    {
        /// <summary>
        /// Passed as the appid launch argument and expected as the caller id or app_name in the
        /// launches the tests check.
        /// </summary>
        private const string AppId = "com.quavilor.tv.quicklaunch";

        /// <summary>A TV showing live analog TV, terms agreed, online, screen reader on.</summary>
        private const string LiveTv = @"{
            ""vconf"": {""db/menu_widget/language"": ""en_US.UTF-8"", ""memory/function-osd/state_to_launch"": ""ready"",
                      ""memory/appfw/current_fullscreen_appid"": ""org.tizen.tv-viewer"",
                      ""memory/appfw/current_partial_appid"": ""com.quavilor.tv.csfs"",
                      ""memory/multiscreen/info"": ""{\""mode\"":\""off\""}"",
                      ""db/setting/accessibility/tts"": true, ""db/menu/smart_hub/homedatacontrol/defaultdisclaimeragree"": 1},
            ""source"": {""viewers"": {""0"": ""Atv""}},
            ""coba"": {""modelType"": ""Wireless""},
            ""network"": {""gateway"": true}}";

        /// <summary>Runs QuickLaunch's Main on LiveTv changed by the given JSON; `show` prints whether the window
        /// is shown, `grabs` how many keys it grabbed, `usb` the USB switch mode, and `sso login=1 enforce=true accounts=1 temporary=true` sets the
        /// sign-in service's state.</summary>
        private static string Run(string script, string change = "{}", string launch = "")
        {
            // Merge combines nested objects key by key, so a change that names one vconf key
            // replaces only that key and keeps the rest of LiveTv.
            JObject device = JObject.Parse(LiveTv);
            device.Merge(JObject.Parse(change));
            // The commands are registered again on every run, so they always print from the
            // current device and window.
            Host.Commands["show"] = words => Host.Print("shown " + Window.Instance.IsVisible());
            Host.Commands["grabs"] = words => Host.Print("grabs " + Tizen.TV.FLUX.TVWindow.GrabbedKeys.Count);
            // Prints an empty value when the switch was never set, which the preload test relies
            // on.
            Host.Commands["usb"] = words => Host.Print("usb " + Host.Section("usb")["switch"]);
            Host.Commands["sso"] = words =>
            {
                // Reads words as key=value pairs; a key given twice makes ToDictionary throw.
                var state = Host.Pairs(words).ToDictionary(p => p.Key, p => p.Value);
                // A missing login or accounts value counts as 0; a value that is not a number
                // makes int.Parse throw.
                Tizen.TV.Service.Sso.Sso.LoginStatus = int.Parse(state.GetValueOrDefault("login", "0"));
                // Only the presence of enforce and temporary matters, so enforce=false still turns
                // enforcement on.
                Tizen.TV.Service.Sso.Sso.EnforceLogin = state.ContainsKey("enforce");
                Tizen.TV.Service.Sso.Sso.AccountNumber = int.Parse(state.GetValueOrDefault("accounts", "0"));
                Tizen.TV.Service.Sso.Sso.TemporaryLogout = state.ContainsKey("temporary");
            };
            // The program keeps the device's config for its process's life; each run here is a new device.
            foreach (string config in new[] { "QuickLaunch.Config.SupportConfig", "QuickLaunch.Config.EnvironmentConfig" })
            {
                // Clears only the static Nullable fields of the two config classes, so each run
                // reads its device values again instead of reusing the last run's cache; other
                // static fields are kept.
                foreach (FieldInfo field in Type.GetType(config + ", QuickLaunch").GetFields(BindingFlags.NonPublic | BindingFlags.Static).Where(f => Nullable.GetUnderlyingType(f.FieldType) != null))
                {
                    field.SetValue(null, null);
                }
            }
            // Main is private, so it is found through reflection on the QuickLaunch assembly and
            // called with an args array.
            MethodInfo main = Type.GetType("QuickLaunch.Program, QuickLaunch").GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);
            // RemoveEmptyEntries drops the trailing empty part when launch is empty, so the only
            // argument is then appid=....
            string[] args = ("appid=" + AppId + " " + launch).Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // Appending quit makes every script end the program, even when the caller's script
            // already ends with quit.
            return TestHost.Run(() => main.Invoke(null, new object[] { args }), device.ToString(), script + "\nquit\n");
        }

        /// <summary>
        /// Splits on '\n' only, so a line can keep a trailing '\r'; matches are returned in output
        /// order.
        /// </summary>
        private static string[] Lines(string output, string start) => output.Split('\n').Where(l => l.StartsWith(start)).ToArray();

        [Fact]
        public void LaunchShowsTheBarWithControlFocusedOnLiveTv()
        {
            string output = Run("dump\nshow\ngrabs\nusb");

            Assert.Contains("launch org.tizen.function-osd http://tizen.org/appcontrol/operation/default __K_BG_LAUNCH=enable __K_EX_FORCE_BOOST=enable", output);
            // Only the first launch of the preview panel is checked; at start it is launched as a
            // preload.
            Assert.Contains("launch_type=preload", Lines(output, "launch com.quavilor.tv.stpreview-quickpanel")[0]);
            Assert.Contains("pause com.quavilor.tv.csfs", output);
            // The bar has four shortcuts and one of them, Control, has the focus.
            Assert.Equal(4, output.Split('\n').Count(l => l.Trim().StartsWith("AppsItemView")));
            Assert.Contains("AppsItemView focused", output);
            Assert.Contains("TextBox text=\"“Show the number pad”\"", output);
            Assert.Contains("tts Quick launch bar, 4 items, Control button", output);
            Assert.Contains("shown True", output);
            // Eleven keys are grabbed while the bar is shown.
            Assert.Contains("grabs 11", output);
            // The switch reads 0 while the bar is shown; the pause test shows it as 1 after a
            // pause.
            Assert.Contains("usb 0", output);
        }

        [Fact]
        public void DefaultFocusIsQuickSettingsOutsideLiveTvAndControlForASetTopBoxInMultiview()
        {
            string home = Run("", @"{""vconf"": {""memory/appfw/current_fullscreen_appid"": ""org.tizen.homescreen""}}");
            // Same home app as above, but with multiview on and the audio focus on zone 2, whose
            // app is the sub viewer showing Hdmi1.
            string stb = Run("", @"{""vconf"": {""memory/appfw/current_fullscreen_appid"": ""org.tizen.homescreen"",
                                               ""memory/multiscreen/info"": ""{\""mode\"":\""on\""}""},
                                    ""source"": {""viewers"": {""1"": ""Hdmi1""}, ""audioFocus"": 2,
                                                 ""zones"": [{""id"": 2, ""appId"": ""org.tizen.tv-viewer-sub1""}],
                                                 ""list"": [{""sourceType"": ""Hdmi1"", ""deviceType"": 3}]}}");

            Assert.Contains("tts Quick launch bar, 4 items, Quick settings button", home);
            Assert.Contains("tts Quick launch bar, 4 items, Control button", stb);
        }

        [Fact]
        public void PreloadKeepsTheBarHiddenAndStartsNothing()
        {
            // A preload launch type starts the program without showing the bar.
            string output = Run("show\nusb", launch: "launch_type=preload");

            Assert.Empty(Lines(output, "launch "));
            Assert.Empty(Lines(output, "tts "));
            Assert.Contains("shown False", output);
            // Without "\r" the line "usb " followed by a newline matches on any line ending, and
            // proves the switch was never set.
            Assert.Contains("usb \n", output.Replace("\r", ""));
        }

        [Fact]
        public void BarHidesAfterTenSecondsWithoutKeysAndAKeyRestartsTheTimeAndALaunchShowsItAgain()
        {
            // The Left key at 9 s restarts the 10 s count. Nine more seconds is 18 s from start
            // but only 9 s since the key, so the bar is still shown; 1.5 s later it is 10.5 s, so
            // the bar is hidden; the launch from the remote key caller shows it again.
            string output = Run("wait 9000\nkey Left\nwait 9000\nshow\nwait 1500\nshow\nappcontrol caller=com.quavilor.tv.remote-key\nshow");

            // The hidden window paused the app; the new launch shows the bar again.
            Assert.Equal(new[] { "shown True", "shown False", "shown True" }, Lines(output, "shown "));
        }

        [Fact]
        public void BackHidesAndChannelKeysHideOnlyOnLiveTv()
        {
            // Each Run is a new device, so the three cases do not affect one another.
            string back = Run("key XF86Back\nshow");
            string channel = Run("key XF86RaiseChannel\nshow");
            string channelAtHome = Run("key XF86RaiseChannel\nshow", @"{""vconf"": {""memory/appfw/current_fullscreen_appid"": ""org.tizen.homescreen""}}");

            Assert.Contains("shown False", back);
            Assert.Contains("shown False", channel);
            Assert.Contains("shown True", channelAtHome);
        }

        [Fact]
        public void MoreKeyMovesToTheNextShortcutAndWrapsRound()
        {
            string output = Run("key XF86More\nkey XF86More\nkey XF86More\nkey XF86More");

            // Five lines: the opening announcement and one line for each of the four presses; the
            // fourth press wraps from the last shortcut back to Control.
            Assert.Equal(new[] { "tts Quick launch bar, 4 items, Control button", "tts Connected devices button", "tts Quick settings button",
                "tts SmartThings button", "tts Control button" }, Lines(output, "tts "));
        }

        [Fact]
        public void ShortcutsLaunchTheirApps()
        {
            // Return on Control starts the number pad; the switch is checked just after that
            // launch; then each Right and Return opens the next shortcut's panel in csfs.
            string output = Run("key Return\nusb\nkey Right\nkey Return\nkey Right\nkey Return");

            Assert.Contains("launch org.tizen.function-osd http://tizen.org/appcontrol/operation/default type=NUM_DEFAULT __K_SPLASH_SCREEN=LA_UI_VR_TRANSPARENT", output);
            Assert.Contains("usb 1", output);
            Assert.Contains("launch com.quavilor.tv.csfs http://tizen.org/appcontrol/operation/default entry_point=quick_source __NO_RAISE_WINDOW=enable", output);
            Assert.Contains("launch com.quavilor.tv.csfs http://tizen.org/appcontrol/operation/default entry_point=quick_setting __NO_RAISE_WINDOW=enable", output);
        }

        [Fact]
        public void ColorShortcutIsFirstAndFocusedWhereColourKeysAreCombinedInEurope()
        {
            // With these country and feature values the bar gets a fifth, Color shortcut, which is
            // first and focused, and Return on it asks for the color type.
            string output = Run("key Return", @"{""vconf"": {""db/system/country"": 23},
                ""systemInfo"": {""com.quavilor/featureconf/sc_type"": 3, ""DTV_TYPE"": 0}}");

            Assert.Contains("tts Quick launch bar, 5 items, Color button", output);
            Assert.Contains("launch org.tizen.function-osd http://tizen.org/appcontrol/operation/default type=color", output);
        }

        [Fact]
        public void HintRowIsReachedWithUpAndReturnOnAHintAsksTheVoiceApp()
        {
            // The chips stand in a row: Up from the second stays there.
            string output = Run("key Up\nkey Right\nkey Up\nkey Return\nkey Down\nkey Return");

            Assert.Contains("launch org.tizen.voice-app http://tizen.org/appcontrol/operation/default cmd_from_mybixby=Open the channel list", output);
            Assert.Contains("type=NUM_DEFAULT", Lines(output, "launch org.tizen.function-osd").Last());
        }

        [Fact]
        public void SmartThingsOpensItsPanelWhenSignedInAndOnline()
        {
            // Three Rights reach the fourth shortcut; signed in, with enforcement on and online,
            // it opens its panel.
            string output = Run("sso login=1 enforce=true\nkey Right\nkey Right\nkey Right\nkey Return");

            Assert.Contains("launch com.quavilor.tv.stpreview-quickpanel http://tizen.org/appcontrol/operation/default __K_SPLASH_SCREEN=LA_UI_VR_TRANSPARENT", output);
        }

        [Fact]
        public void SmartThingsWithoutTermsAsksForThemAndTheNudgeButtonOpensTheTerms()
        {
            // Terms are not agreed; the app control from the popup with button=0 answers the nudge
            // and leads to the terms launch.
            string output = Run("key Right\nkey Right\nkey Right\nkey Return\nappcontrol caller=org.tizen.alert-syspopup button=0", @"{""vconf"": {""db/menu/smart_hub/homedatacontrol/defaultdisclaimeragree"": 0}}");

            Assert.Contains("launch org.tizen.alert-syspopup http://tizen.org/appcontrol/operation/default type=nudge app_name=" + AppId, output);
            Assert.Contains("launch disclaimer Default", output);
        }

        [Fact]
        public void SmartThingsSignedOutGoesToSignInByNudgeOrPageOrOpensThePanelInTemporaryLogout()
        {
            // No accounts: a sign-in nudge, then the sign-in app after button 0. With an account:
            // the sign-in app with no nudge. With temporary logout: the panel opens.
            string noAccount = Run("sso enforce=true\nkey Right\nkey Right\nkey Right\nkey Return\nappcontrol caller=org.tizen.alert-syspopup button=0");
            string account = Run("sso enforce=true accounts=1\nkey Right\nkey Right\nkey Right\nkey Return");
            string temporary = Run("sso enforce=true accounts=1 temporary=true\nkey Right\nkey Right\nkey Right\nkey Return");

            Assert.Contains("launch org.tizen.alert-syspopup http://tizen.org/appcontrol/operation/default type=nudge user_param=sso app_name=" + AppId, noAccount);
            Assert.Contains("launch org.tizen.sso http://tizen.org/appcontrol/operation/default CallerId=" + AppId, noAccount);
            Assert.Contains("launch org.tizen.sso http://tizen.org/appcontrol/operation/default CallerId=" + AppId, account);
            Assert.Empty(Lines(account, "launch org.tizen.alert-syspopup"));
            Assert.Contains("__K_SPLASH_SCREEN", Lines(temporary, "launch com.quavilor.tv.stpreview-quickpanel").Last());
        }

        [Fact]
        public void OfflineWithWifiOffTheConnectButtonTurnsWifiOnAndToastsTheConnection()
        {
            // Offline with Wi-Fi off and one saved network. The first Return opens the popup that
            // the dump captures; the second connects; the simulated Connected result and 3.5 s
            // wait come before checking that the bar is still shown.
            string output = Run("key Right\nkey Right\nkey Right\nkey Return\ndump\nkey Return\nnetwork wifi=Connected\nwait 3500\nshow",
                @"{""network"": {""gateway"": false, ""wifiState"": 0, ""wifiConfigs"": [""home""]}}");

            Assert.Contains("ButtonBasicText name=Button1 text=\"Connect\" focused", output);
            Assert.Contains("tts No Wi-Fi connection, Wi-Fi is off. Turn on Wi-Fi and connect to a wireless network., Connect", output);
            Assert.Contains("tts Connecting to the Wi-Fi network...", output);
            Assert.Contains("tts Connected.", output);
            // The host's network section now reads Wi-Fi state 1, which shows the app turned Wi-Fi
            // on.
            Assert.Equal(1, (int)Host.Section("network")["wifiState"]);
            Assert.Contains("shown True", output);
        }

        [Fact]
        public void OfflineWithoutSavedNetworksOpensNetworkSettingsAndOtherTroublesOpenTheConnectionTest()
        {
            // Wi-Fi is on but no network is saved, so Connect opens the network settings; a wired
            // model that is offline gets the troubleshoot popup instead.
            string noSetting = Run("key Right\nkey Right\nkey Right\nkey Return\nkey Return", @"{""network"": {""gateway"": false, ""wifiState"": 1}}");
            string wired = Run("key Right\nkey Right\nkey Right\nkey Return\nkey Return", @"{""network"": {""gateway"": false}, ""coba"": {""modelType"": ""Wired""}}");

            Assert.Contains("tts No network connection, The TV has no network settings. Set up a network connection., Connect", noSetting);
            Assert.Contains("launch org.tizen.NetworkSetting-Tizen http://tizen.org/appcontrol/operation/default caller_id=" + AppId + " start_page=NetworkWireless", noSetting);
            Assert.Contains("tts Network error, Unable to connect to the network. Troubleshoot the connection., Troubleshoot", wired);
            Assert.Contains("launch org.tizen.smarthub-connection-test", wired);
        }

        [Fact]
        public void BackOnAPopupCancelsItAndFocusReturnsToTheBar()
        {
            // Offline, the fourth shortcut opens the troubleshoot popup, and Back closes it before
            // any button is used.
            string output = Run("key Right\nkey Right\nkey Right\nkey Return\nkey XF86Back\ndump", @"{""network"": {""gateway"": false}}");

            Assert.Empty(Lines(output, "launch org.tizen.smarthub-connection-test"));
            // LastIndexOf limits the checks to the last dump, taken after Back.
            Assert.DoesNotContain("Button1", output.Substring(output.LastIndexOf("Layer")));
            Assert.Contains("AppsItemView focused", output.Substring(output.LastIndexOf("Layer")));
        }

        [Fact]
        public void FailedWifiConnectionShowsTheErrorPopup()
        {
            string output = Run("key Right\nkey Right\nkey Right\nkey Return\nkey Return\nnetwork wifi=Failure",
                @"{""network"": {""gateway"": false, ""wifiState"": 0, ""wifiConfigs"": [""home""]}}");

            Assert.Contains("tts Network error, Unable to connect to the network. Troubleshoot the connection., Troubleshoot", output);
        }

        [Fact]
        public void AWifiConnectionRetriedAfterAFailureToastsTheConnectionOnce()
        {
            // After the failure, Back closes the error popup and the Wi-Fi state is reset to 0 so
            // the retry starts from Wi-Fi off again.
            string output = Run("key Right\nkey Right\nkey Right\nkey Return\nkey Return\nnetwork wifi=Failure\nkey XF86Back\n"
                + "network wifiState=0\nkey Return\nkey Return\nnetwork wifi=Connected",
                @"{""network"": {""gateway"": false, ""wifiState"": 0, ""wifiConfigs"": [""home""]}}");

            Assert.Equal(2, Lines(output, "tts Connecting to the Wi-Fi network...").Length);
            // Each attempt announces that it is connecting, but only the successful attempt
            // announces Connected, and only once.
            Assert.Single(Lines(output, "tts Connected."));
        }

        [Fact]
        public void PauseStopsTheHelpersAndResumeStartsThemAgainUnlessTheNudgeCalled()
        {
            // Pause sets the switch to 1 and resume sets it back to 0.
            string output = Run("pause\nusb\nresume\nusb");
            string nudge = Run("appcontrol caller=org.tizen.alert-syspopup\npause\nresume\nusb");

            Assert.Equal(new[] { "usb 1", "usb 0" }, Lines(output, "usb "));
            // One more pause of csfs than at launch, where the launch test already shows one.
            Assert.Equal(2, Lines(output, "pause com.quavilor.tv.csfs").Length);
            // After the nudge app control, resume leaves the switch at 1.
            Assert.Equal(new[] { "usb 1" }, Lines(nudge, "usb "));
        }

        [Fact]
        public void FullScreenAppChangeHidesTheBar()
        {
            // Changing the full-screen app to another app hides the bar.
            string output = Run("vconf memory/appfw/current_fullscreen_appid org.tizen.browser\nshow");

            Assert.Contains("shown False", output);
        }

        [Fact]
        public void HighContrastSwapsThePlates()
        {
            // High contrast on: both the button plates and the hint plates use their accessible
            // assets.
            string output = Run("vconf db/menu/system/accessibility/highcontrast 1\ndump");

            Assert.Contains("quicklaunch_button_plate_acc_focused.svg", output);
            Assert.Contains("quicklaunch_hint_plate_acc_unfocused.9.png", output);
        }

        [Fact]
        public void NothingIsSpokenWithTheScreenReaderOff()
        {
            string output = Run("key Right", @"{""vconf"": {""db/setting/accessibility/tts"": false}}");

            Assert.Empty(Lines(output, "tts "));
        }

        [Fact]
        public void LanguageSetsTheTextCulture()
        {
            // The language value ko_KR.UTF-8 is expected to become the culture name ko-KR.
            Run("language ko_KR.UTF-8");

            Assert.Equal("ko-KR", QuickLaunchAppTextResource.TextResource.Resources.Culture.Name);
        }
    }
}
