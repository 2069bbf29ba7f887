/*
 * Tests the app-launch plug-in end to end against a scripted host. Start boots the host with a
 * device JSON that holds system settings and a WAS app list, copies the store's text resources
 * into place, loads the plug-in through its factory and resets its static singletons. Launch then
 * calls LaunchApp with the caller's view focused, and every JSON the plug-in reports back is kept
 * in results. The assertions read the result codes in callback order, the host's launch lines, and
 * screen dumps taken after simulated key presses that answer the popups.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using Platform;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.SAFSdk;
using Xunit;

namespace Program.Tests.AppLaunch
{
    [Collection("Host")]
    public class AppLaunchPluginTests
    {
        /// <summary>
        /// Each StoreId carries the WAS flags for one case: sign-in, update, gamepad, age limit,
        /// failing launch, failing resume, and 3205, the only entry whose InstallState is 1. Tests
        /// later index this array by position, so 3203 is apps[2] and 3209 is apps[8].
        /// </summary>
        private const string Apps = "\"was\": {\"apps\": ["
            + "{\"StoreId\": \"3201\", \"Title\": \"Puzzle\", \"InstallState\": 3},"
            + "{\"StoreId\": \"3202\", \"Title\": \"News\", \"InstallState\": 3, \"IsNeedLogin\": true},"
            + "{\"StoreId\": \"3203\", \"Title\": \"Racer\", \"InstallState\": 3, \"IsNeedUpdate\": true, \"Size\": 1000},"
            + "{\"StoreId\": \"3204\", \"Title\": \"Arcade\", \"InstallState\": 3, \"Gamepad\": \"usbgamepad\"},"
            + "{\"StoreId\": \"3205\", \"Title\": \"Shop\", \"InstallState\": 1},"
            + "{\"StoreId\": \"3206\", \"Title\": \"Casino\", \"InstallState\": 3, \"IsNeedLogin\": true, \"AgeLimit\": 19},"
            + "{\"StoreId\": \"3207\", \"Title\": \"Broken\", \"InstallState\": 3, \"LaunchFails\": true},"
            + "{\"StoreId\": \"3208\", \"Title\": \"Stuck\", \"InstallState\": 3, \"ResumeFails\": true},"
            + "{\"StoreId\": \"3209\", \"Title\": \"Poker\", \"InstallState\": 3, \"IsNeedLogin\": true, \"IsNeedUpdate\": true, \"AgeLimit\": 19}]}";

        /// <summary>
        /// Builds the whole device JSON. Callers that prepend an sso member cut off its first
        /// character, the opening brace, so that member joins this same object.
        /// </summary>
        private static string Device(string country) =>
            "{\"systemSettings\": {\"LocaleLanguage\": \"en_US.UTF-8\", \"LocaleCountry\": \"" + country + "\", \"MenuFirstScreenType\": \"home\"}, " + Apps + "}";

        /// <summary>
        /// Every callback from the plug-in lands here in order, whether it carries a result code, a
        /// kpi or an eventType.
        /// </summary>
        private readonly List<JsonObject> results = new List<JsonObject>();
        /// <summary>
        /// Holds the host's console output, from which Launches picks the launch lines.
        /// </summary>
        private StringWriter output;
        private IUtilityPlugInBase plugin;
        /// <summary>
        /// A focusable view named AppsTab, which stands for the app that asks for the launch; the
        /// tests check that closing a popup gives the focus back to it.
        /// </summary>
        private View caller;

        /// <summary>
        /// The plug-in as the factory loads it, on a device whose store ships its text resources, with the caller's
        /// focused view on the window. Each test stands for a new process: the plug-in's shared objects (its
        /// Instance singletons and popup root) are made again, as the process's first load makes them.
        /// </summary>
        private void Start(string country = "US", string device = null)
        {
            // A device string given by the caller replaces the generated one entirely, so tests
            // that need sso data or another locale build their own.
            output = TestHost.Start(device ?? Device(country));
            Directory.CreateDirectory("/opt/usr/apps/");
            string store = Path.Combine("apps", "com.quavilor.tv.store", "shared", "res");
            string built = AppContext.BaseDirectory;
            // Climbs parent directories from the test binaries until it finds the solution file,
            // because the built store resources sit under that folder's out directory.
            while (!File.Exists(Path.Combine(built, "Program.sln")))
            {
                built = Path.GetDirectoryName(built.TrimEnd('/'));
            }
            // Copies only the files that are missing, so the resources stay in place for later
            // tests in the same run.
            foreach (string file in new[] { "StoreTextResources.dll", "en-US/StoreTextResources.resources.dll", "fr-FR/StoreTextResources.resources.dll" })
            {
                string target = Path.Combine(Host.Root, "com.quavilor.tv.store", "shared", "res", file);
                if (!File.Exists(target))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    File.Copy(Path.Combine(built, "out", store, file), target);
                }
            }
            plugin = UtilityPlugInFactory.Instance.CreateUtilityPlugIn("SAFAppLaunchPlugin");
            // For every type in the plug-in assembly, each writable static field whose type is
            // that same type gets a fresh instance made through the non-public constructor. This
            // resets the Instance singletons, so no state from an earlier test carries over.
            foreach (Type type in plugin.GetType().Assembly.GetTypes())
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static))
                {
                    if (field.FieldType == type && !field.IsInitOnly && !field.IsLiteral)
                    {
                        field.SetValue(null, Activator.CreateInstance(type, true));
                    }
                }
            }
            // The popup root is cleared separately, so the next popup builds a new root instead of
            // reusing one from an earlier test.
            plugin.GetType().Assembly.GetType("Tizen.TV.Service.AppLaunchPlugin.LaunchPluginCommonUtils")
                .GetField("popupRootLayout", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            caller = new View { Name = "AppsTab", Focusable = true };
            Window.Instance.Add(caller);
        }

        private void Launch(string appId, string type = "normal", string para = "{\"callerId\":\"home\"}")
        {
            // Focus is set again before every call, so a popup from an earlier launch cannot leave
            // it on another view.
            FocusManager.Instance.SetCurrentFocusView(caller);
            plugin.CallAPI("LaunchApp", type, appId, para, new Action<JsonObject>(results.Add), caller);
        }

        /// <summary>
        /// Only callbacks with a result key count, and kpi and eventType reports are skipped. The
        /// codes from several launches therefore appear in one list, in callback order.
        /// </summary>
        private int[] Codes => results.Where(r => r["result"] != null).Select(r => (int)r["result"]).ToArray();

        /// <summary>
        /// Keeps only the output lines the host prints for app launches, in the form "launch
        /// &lt;id&gt;  &lt;arguments&gt;".
        /// </summary>
        private string[] Launches => output.ToString().Split('\n').Where(l => l.StartsWith("launch ")).ToArray();

        [Fact]
        public void AnInstalledAppIsLaunchedThroughWasAndItsLaunchStatusReported()
        {
            Start();
            Launch("3201");
            Launch("3201", "force");
            // Two launches give four codes. The forced launch also differs in its launch line,
            // where Operation is ForceLaunch rather than default.
            Assert.Equal(new[] { 151, 150, 152, 154 }, Codes);
            Assert.Equal(new[]
            {
                "launch 3201  CallerId=home Operation=default RelocateBelowApp=home",
                "launch 3201  CallerId=home Operation=ForceLaunch RelocateBelowApp=home",
            }, Launches);
        }

        [Fact]
        public void ALaunchOrResumeThatFailsReportsItsFailure()
        {
            Start();
            Launch("3207");
            Launch("3208");
            Launch("3208");
            // 3207 is flagged LaunchFails and 3208 ResumeFails. 3208 is launched twice, and its
            // two calls report different codes: 151, 150 and then 152, 153.
            Assert.Equal(new[] { 151, 155, 151, 150, 152, 153 }, Codes);
        }

        [Fact]
        public void BadParametersReport2AndAnAppNotInstalledOpensItsStorePage()
        {
            Start();
            Launch("");
            // An empty id and the deeplink type both report 2 and launch nothing. 3205, the app
            // with InstallState 1, reports 17 and launches the store app with its widget_id.
            Launch("3201", "deeplink");
            Launch("3205");
            Assert.Equal(new[] { 2, 2, 17 }, Codes);
            Assert.Equal(new[] { "launch com.quavilor.tv.store  Sub_Menu=detail widget_id=3205 RelocateBelowApp=home" }, Launches);
        }

        [Fact]
        public void SignedOutTheSignInPopupAsksAndAfterSigningInTheAppLaunches()
        {
            Start();
            Launch("3202");
            Assert.Equal(new[] { 13 }, Codes);
            string screen = Host.Dump();
            Assert.Contains("TextBox name=Title text=\"Login / Sign In\"", screen);
            Assert.Contains("TextBox name=Message text=\"You need to sign in to your Quavilor account to use this app. Sign in now?\"", screen);
            Assert.Contains("ButtonBasicText name=Button1 text=\"Login / Sign In\" focused", screen);
            // Right moves off the focused sign-in button, so Return declines. The last report is
            // the login kpi, the popup closes, and the focus goes back to caller.
            Host.Execute("key Right");
            Host.Execute("key Return");
            Assert.Equal("{\"login\":2}", results.Last()["kpi"].ToJsonString());
            Assert.DoesNotContain("MessageBoxPopup", Host.Dump());
            Assert.True(caller.HasFocus());

            Launch("3202");
            // Signing in before pressing Return lets the sign-in button go ahead. The account view
            // is launched and then the app itself, so the second launch reports 13, 19, 151 and
            // 150.
            Tizen.TV.Service.Sso.Sso.SignIn("someone");
            Host.Execute("key Return");
            Assert.Equal(new[] { 13, 19, 13, 19, 151, 150 }, Codes);
            Assert.Contains("launch account-view  caller=Tizen.TV.Service.AppLaunchPlugin", Launches);
            Assert.Contains("launch 3202  CallerId=home Operation=default RelocateBelowApp=home", Launches);

            // The account signed in above has no birth date, so 3206, with its AgeLimit of 19,
            // reports only -1.
            results.Clear();
            Launch("3206");
            Assert.Equal(new[] { -1 }, Codes);
        }

        [Fact]
        public void TheAgeCheckLaunchesForAnAccountOfAgeAndStopsAYoungerOne()
        {
            Start();
            Tizen.TV.Service.Sso.Sso.SignIn("adult", "{\"birth_date\": 19800101}");
            Launch("3206");
            Assert.Equal(new[] { 151, 150 }, Codes);
            // The birth date is ten years before the current year, written as yyyy0101 like the
            // adult's. This account gets -1 and no second launch.
            Tizen.TV.Service.Sso.Sso.SignIn("young", "{\"birth_date\": " + (DateTime.UtcNow.Year - 10) + "0101}");
            Launch("3206");
            Assert.Equal(new[] { 151, 150, -1 }, Codes);
            Assert.Single(Launches);
        }

        [Fact]
        public void AcceptingTheUpdateUpdatesTheAppAndLaterLaunchesTheInstalledVersion()
        {
            // On the CN device, 3203 needs an update, so the launch stops at the update popup with
            // 14.
            Start("CN");
            Launch("3203");
            Assert.Equal(new[] { 14 }, Codes);
            Assert.Contains("TextBox name=Message text=\"A new version of this app is available. Update now?\"", Host.Dump());
            Host.Execute("key Return");
            // Return accepts the focused Update button. The codes run on through 4, the eventType
            // reports are 101, 130 and 102, the icon key announces the update, and nothing is
            // launched.
            Assert.Equal(new[] { 14, 19, 18, 3, 2, 4 }, Codes);
            Assert.Equal(new[] { 101, 130, 102 }, results.Where(r => r["eventType"] != null).Select(r => (int)r["eventType"]));
            Assert.Equal("{\"UpdateApp\":[{\"appIcon\":\"\",\"appId\":\"3203\"}]}", Tizen.TV.System.Vconf.GetString("memory/appstore/apps_icon"));
            Assert.Empty(Launches);

            // The accepted update cleared the flag in the live WAS data, so it is set again to
            // bring the popup back.
            Platform.Host.Section("was")["apps"][2]["IsNeedUpdate"] = true;
            results.Clear();
            Launch("3203");
            Host.Execute("key Right");
            Host.Execute("key Return");
            // Right and then Return picks the second button, which launches the installed version.
            // The update kpi is in the second report, after the 14 popup code.
            Assert.Equal(new[] { 14, 19, 151, 150 }, Codes);
            Assert.Equal("{\"update\":2}", results[1]["kpi"].ToJsonString());
        }

        [Fact]
        public void TheFirstScreensUpdatePopupLaunchesTheInstalledVersionOrUpdates()
        {
            Start("CN");
            // A launch from the first screen shows Update focused and Update Later next to it.
            Launch("3203", para: "{\"callerId\":\"org.tizen.firstscreen\"}");
            string screen = Host.Dump();
            Assert.Contains("TextBox name=Message text=\"A new version of this app is available. Update now?\"", screen);
            Assert.Contains("ButtonBasicText name=Button1 text=\"Update\" focused", screen);
            Assert.Contains("ButtonBasicText name=Button2 text=\"Update Later\"", screen);
            // Right and then Return picks Update Later, so 3203 launches as it is. The second
            // launch then accepts Update with Return and adds the update codes, with no second
            // launch line.
            Host.Execute("key Right");
            Host.Execute("key Return");
            Launch("3203", para: "{\"callerId\":\"org.tizen.firstscreen\"}");
            Host.Execute("key Return");
            Assert.Equal(new[] { 14, 19, 151, 150, 14, 19, 18, 3, 2, 4 }, Codes);
            Assert.Equal(new[] { "launch 3203  CallerId=org.tizen.firstscreen Operation=default RelocateBelowApp=home" }, Launches);
        }

        [Fact]
        public void InAnotherMenuLanguageThePopupShowsTheEnglishTexts()
        {
            // Swaps the locale to fr_FR on the CN device, and the expected update message is still
            // the English one.
            Start(device: Device("CN").Replace("en_US", "fr_FR"));
            Launch("3203");
            Assert.Equal(new[] { 14 }, Codes);
            Assert.Contains("TextBox name=Message text=\"A new version of this app is available. Update now?\"", Host.Dump());
        }

        [Fact]
        public void ADeviceFileThatSignsInAYoungAccountReachesTheAgeCheckAndItsPopup()
        {
            // An sso member with status 1, account kid and a birth date ten years back is put in
            // front of the rest of the device object, so the plug-in starts with that account
            // already signed in.
            string sso = "{\"sso\": {\"loginStatus\": 1, \"account\": \"kid\", \"userInfo\": {\"birth_date\": " + (DateTime.UtcNow.Year - 10) + "0101}}, ";
            Start(device: sso + Device("US").Substring(1));
            Launch("3206");
            Assert.Equal(new[] { -1 }, Codes);
            // Expects the age-limit popup text for this account. Return closes the popup, gives
            // the focus back to caller and launches nothing.
            Assert.Contains("TextBox name=Message text=\"본 게임은 청소년 이용불가 게임물로 이용하실 수 없습니다\"", Host.Dump());
            Host.Execute("key Return");
            Assert.DoesNotContain("MessageBoxPopup", Host.Dump());
            Assert.True(caller.HasFocus());
            Assert.Empty(Launches);
        }

        [Fact]
        public void ASignedInAccountWithNoBirthDateGetsTheNoAgeInfoPopup()
        {
            // This account is signed in but its userInfo has no birth_date, which leads to the
            // popup text asserted below instead of the age comparison.
            Start(device: "{\"sso\": {\"loginStatus\": 1}, " + Device("US").Substring(1));
            Launch("3206");
            Assert.Equal(new[] { -1 }, Codes);
            Assert.Contains("TextBox name=Message text=\"본 게임은 청소년 이용불가 게임물로 본인인증이 필요합니다.", Host.Dump());
            Host.Execute("key Return");
            Assert.True(caller.HasFocus());
            Assert.Empty(Launches);
        }

        [Fact]
        public void SignedInAnAcceptedUpdateOfAnAppThatNeedsSignInStartsOnceAndLaterLaunches()
        {
            // Signed in as an adult on an FR device, 3209 needs both sign-in and an update. Its
            // first reported code is the update popup's 14, and Return accepts the update.
            Start(device: "{\"sso\": {\"loginStatus\": 1, \"userInfo\": {\"birth_date\": 19800101}}, " + Device("FR").Substring(1));
            Launch("3209");
            Host.Execute("key Return");
            Assert.Equal(new[] { 14, 19, 18, 3, 2, 4 }, Codes);
            Assert.DoesNotContain("MessageBoxPopup", Host.Dump());
            Assert.Equal("{\"UpdateApp\":[{\"appIcon\":\"\",\"appId\":\"3209\"}]}", Tizen.TV.System.Vconf.GetString("memory/appstore/apps_icon"));

            // Sets the update flag on 3209 again, which sits at index 8, so the second launch
            // meets the popup once more.
            Platform.Host.Section("was")["apps"][8]["IsNeedUpdate"] = true;
            Launch("3209");
            Host.Execute("key Right");
            Host.Execute("key Return");
            // This time Right and then Return declines the update, and the app launches exactly
            // once.
            Assert.Equal(new[] { 14, 19, 18, 3, 2, 4, 14, 19, 151, 150 }, Codes);
            Assert.Equal(new[] { "launch 3209  CallerId=home Operation=default RelocateBelowApp=home" }, Launches);
        }

        [Fact]
        public void WithNoGamepadThePopupOffersToRunTheGameOrOpenTheGamepadGuide()
        {
            Start();
            // 3204 asks for a usbgamepad, so each launch first reports 16 and shows the gamepad
            // popup.
            Launch("3204");
            Assert.Equal(new[] { 16 }, Codes);
            Assert.Contains("TextBox name=Message text=\"Connect a gamepad to enjoy Arcade.\"", Host.Dump());
            // Return on the focused first button runs the game, which adds 151 and 150 and the
            // 3204 launch line.
            Host.Execute("key Return");
            Launch("3204");
            // Two Rights and then Return opens the connection guide with its deeplink. On the
            // third launch, one Right and then Return launches nothing.
            Host.Execute("key Right");
            Host.Execute("key Right");
            Host.Execute("key Return");
            Launch("3204");
            Host.Execute("key Right");
            Host.Execute("key Return");
            Assert.Equal(new[] { 16, 151, 150, 16, 16 }, Codes);
            Assert.Equal(new[]
            {
                "launch 3204  CallerId=home Operation=default RelocateBelowApp=home",
                "launch org.tizen.connection-guide-app  deeplink=inputdevice_BTAccessory_1",
            }, Launches);
        }

        [Fact]
        public void StopClosesThePopupOfTheLaunchUnderWay()
        {
            Start();
            Launch("3202");
            Assert.Contains("MessageBoxPopup", Host.Dump());
            // Stop removes both the popup and its dim layer and gives the focus back to caller,
            // with no key pressed.
            plugin.CallAPI("Stop");
            Assert.DoesNotContain("MessageBoxPopup", Host.Dump());
            Assert.DoesNotContain("launchPluginDim", Host.Dump());
            Assert.True(caller.HasFocus());
        }
    }
}
