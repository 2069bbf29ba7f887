// 014 NudgeService through its own start (Main with launch arguments, a device file and a command script).
using System.Reflection;
using NudgeService.Common;
using Platform;
using Tizen.TV.System;
using Xunit;

namespace Program.Tests.NudgeService
{
    /// <summary>
    /// Tests in the "Host" collection never run in parallel with each other, so each can start the
    /// shared host and read its global state (vconf, screen, output) without interference.
    /// </summary>
    [Collection("Host")]
    public class NudgeServiceTests
    {
        /// <summary>
        /// The other tests build variants of this device file with string Replace, so the exact
        /// text `{"vconf"` and `"db/setting/accessibility/tts": true` must stay here or those
        /// replacements silently do nothing; TV_SETUP is the wizard mode that later appears as
        /// fromtype in the event log.
        /// </summary>
        private const string Device = @"{""vconf"": {""db/setting/accessibility/tts"": true, ""memory/wizard/wizard_mode"": ""TV_SETUP""},
            ""systemSettings"": {""LocaleCountry"": ""en_US.UTF-8""}}";

        private static string Run(string script, params string[] args) => RunOn(Device, script, args);

        private static string RunOn(string device, string script, params string[] args)
        {
            // The entry point of the assembly that holds Util is the service's Main; it takes one
            // string[] parameter, so the launch arguments are wrapped as the single element of the
            // Invoke argument array.
            MethodInfo main = typeof(Util).Assembly.EntryPoint;
            // TestHost.Run runs Main on the given device file, feeds the script one newline-ended
            // command at a time and returns everything the run printed.
            return TestHost.Run(() => main.Invoke(null, new object[] { args }), device, script);
        }

        [Fact]
        public void SignedOutLaunchShowsThePageAndSpeaksIt()
        {
            string output = Run("dump\n", "caller=com.quavilor.tv.home");

            Assert.Contains("TextBox name=title text=\"Sign in to your account to use a range of Quavilor services.\"", output);
            Assert.Contains("NudgeTextBox name=Label1 text=\"Keep your settings\"", output);
            Assert.Contains("ImageBox name=Image text=\"" + Host.Root + "/org.tizen.sso/res/account_benefit.svg\"", output);
            Assert.Contains("ButtonText name=SignInButton text=\"Sign In\" focused", output);
            Assert.Contains("NudgeCheckBox name=checkbox text=\"Do not show this again [ ]\" hidden", output);
            // The spoken text is the title followed by the benefit labels, each ended by ", ".
            Assert.Contains("tts Sign in to your account to use a range of Quavilor services., Use various apps, ", output);
        }

        [Fact]
        public void SignedInLaunchExitsWithoutPage()
        {
            // Inserting an sso section with loginStatus 1 ahead of vconf marks the user signed in;
            // the dump then shows no MainLayout, so no page was built.
            string output = RunOn(Device.Replace("{\"vconf\"", "{\"sso\": {\"loginStatus\": 1}, \"vconf\""), "dump\n");

            Assert.DoesNotContain("MainLayout", output);
        }

        [Fact]
        public void SignInAndCreateLaunchTheAccountAppAndLogTheButton()
        {
            // The caller argument becomes from= and NUDGE_COUNT_FOR_BUNDLE=3 becomes nudge_no=3 in
            // the logged event; Return presses Sign In, which has the initial focus.
            string signIn = Run("key Return\ndump\n", "caller=com.quavilor.tv.home", "NUDGE_COUNT_FOR_BUNDLE=3");
            // Right moves focus from Sign In to the create-account button, so the same launch
            // follows with SU and the Create launch type.
            string create = Run("key Right\nkey Return\n");

            Assert.Contains("eventlog sso PG_LOGIN_NUDGE PG061 {do_not_show=N;button_name=SI;nudge_no=3;from=com.quavilor.tv.home;fromtype=TV_SETUP}", signIn);
            Assert.Contains("launch org.tizen.sso http://tizen.org/appcontrol/operation/default caller=com.quavilor.tv.AccountNudgeService page=98 LAUNCH_TYPE=RemoteLoginQR_Signin", signIn);
            // The dump taken after the press holds no Sign In button, so the page is gone once the
            // account app is launched.
            Assert.DoesNotContain("SignInButton", signIn);
            Assert.Contains("button_name=SU", create);
            Assert.Contains("LAUNCH_TYPE=RemoteLoginQR_Create", create);
        }

        [Fact]
        public void CheckedBoxDisablesButtonsAndCloseStoresTheChoice()
        {
            // Up focuses the checkbox and Return checks it; the first dump then shows Close
            // focused, so the second Return presses Close, and the second dump follows the close.
            string output = Run("key Up\nkey Return\ndump\nkey Return\ndump\n", "IsHalfOfMaxDuration=True");

            // The checkbox is spoken with its state before the press, so the speech says
            // Unchecked.
            Assert.Contains("tts  Checkbox Unchecked ", output);
            Assert.Contains("NudgeCheckBox name=checkbox text=\"Do not show this again [x]\"", output);
            Assert.Contains("ButtonText name=SignInButton text=\"Sign In (disabled)\"", output);
            Assert.Contains("ButtonText name=CloseButton text=\"Close\" focused", output);
            Assert.Contains("{do_not_show=Y;button_name=CL;", output);
            // Splitting on the layer name and subtracting one counts its occurrences: only the
            // first dump still shows the page.
            Assert.Equal(1, output.Split("Layer DefaultLayer").Length - 1);
            Vconf.GetInt("db/login_nudge/state", out int state);
            // Closing with the box checked stores 2 under the nudge state key.
            Assert.Equal(2, state);
        }

        [Fact]
        public void UncheckingGivesTheButtonsBackAndCloseStoresNothing()
        {
            // After checking, focus sits on Close, so the second Up returns to the checkbox and
            // Return unchecks it; Sign In is then focused again and two Right presses reach Close.
            string output = Run("key Up\nkey Return\nkey Up\nkey Return\ndump\nkey Right\nkey Right\nkey Return\n", "IsHalfOfMaxDuration=true");

            Assert.Contains("ButtonText name=SignInButton text=\"Sign In\" focused", output);
            Assert.Contains("{do_not_show=N;button_name=CL;", output);
            // GetInt returns -1 here rather than 0, so closing with the box unchecked left the key
            // unset.
            Assert.Equal(-1, Vconf.GetInt("db/login_nudge/state", out _));
        }

        [Fact]
        public void BackKeyLogsAndExits()
        {
            // Back logs EX and ends the service, so the later dump finds no layer.
            string output = Run("key XF86Back\ndump\n");

            Assert.Contains("button_name=EX", output);
            Assert.DoesNotContain("Layer DefaultLayer", output);
        }

        [Fact]
        public void SpeechOffSpeaksNothing()
        {
            // With speech turned off in the device file, a focus move that would otherwise be
            // spoken produces no tts line.
            string output = RunOn(Device.Replace("\"db/setting/accessibility/tts\": true", "\"db/setting/accessibility/tts\": false"), "key Right\n", "IsHalfOfMaxDuration=true");

            Assert.DoesNotContain("tts ", output);
        }

        [Theory]
        [InlineData("en_GB.UTF-8", "en-GB")]
        [InlineData("uz_UZ@cyrillic", "uz-Cyrl-UZ")]
        [InlineData("ckb_I", "ckb-IQ")]
        public void TizenLocalesBecomeDotnetCultureNames(string tizen, string dotnet)
        {
            Assert.Equal(dotnet, Util.TizenToDotnetLocale(tizen));
        }
    }
}
