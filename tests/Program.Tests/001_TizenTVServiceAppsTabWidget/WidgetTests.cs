/*
 * Tests for the apps-tab widget's popups. Each test starts the host with a device-settings JSON,
 * allocates the widget, then sends a command through the ServiceManager singleton as another part
 * would. It then checks the screen dump, the captured output (spoken `tts` lines, app launches)
 * and the reply dictionary. The Host collection keeps these tests from running in parallel,
 * because they share the one host.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;
using Platform;
using Program.Tests.AppsCommon;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Xunit;

namespace Program.Tests.AppsTabWidget
{
    /// <summary>001's popups, shown by the commands that 008, 010 and 021 send through the home framework.</summary>
    [Collection("Host")]
    public class WidgetTests
    {
        /// <summary>
        /// The writer that TestHost.Start returned on the last Start call. Assertions on spoken
        /// text or launches read it, so Start must run first.
        /// </summary>
        private System.IO.StringWriter output;

        /// <summary>
        /// Every test calls this first. It starts a fresh host with the given device JSON (an empty
        /// object by default) and sends Alloc to AppsTabWidget. The returned Apps is how tests
        /// reach the widget's instances and types by name.
        /// </summary>
        private Apps Start(string device = "{}")
        {
            output = TestHost.Start(device);
            var apps = new Apps();
            apps.Call("AppsTabWidget", "Alloc");
            return apps;
        }

        /// <summary>
        /// The reply callback gets the widget's answer as an object; tests cast it to a string
        /// dictionary. Leaving it null sends the command without waiting for an answer.
        /// </summary>
        private static void Invoke(string command, Dictionary<string, string> values, ServiceManager.ReplyCallback reply = null) =>
            Singleton<ServiceManager>.GetInstance().InvokeService(command, values, reply);

        [Fact]
        public void TheToastShowsItsTextForThreeSeconds()
        {
            Start();
            Invoke("AppsTabToastPopupInfo", new Dictionary<string, string> { ["content"] = "Update finished", ["type"] = "3" });
            Assert.Contains("PopupToast", Host.Dump());
            Assert.Contains("TextBox name=Message text=\"Update finished\"", Host.Dump());
            // The toast lasts three seconds, so after this wait its text is gone from the dump.
            Host.Wait(3000);
            Assert.DoesNotContain("Update finished", Host.Dump());
        }

        [Fact]
        public void TheAgeLockPopupPicksAnAgeAndRepliesWithTheButtonAndTheAgesIndex()
        {
            // With country BR and a stored rating of 16+, the drop-down opens on 16+.
            Apps apps = Start("{\"vconf\": {\"db/comss/countrycode\": \"BR\", \"db/appstore/ratingvalue\": \"16+\", \"db/smarthub/reset/apps\": 1}}");
            apps.Get("AppsDeviceInfo", "Instance").Init("");
            Dictionary<string, string> reply = null;
            Invoke("AppsTabBRSetLockAgePopupInfo", new Dictionary<string, string> { ["command"] = "AppsTabBRSetLockAgePopupInfo", ["callbackId"] = "7" },
                data => reply = (Dictionary<string, string>)data);
            Assert.Contains("ButtonDropDown name=ageLockDropdownBt text=\"16+\" focused", Host.Dump());

            // Return opens the list focused on the current age. Down then Return picks the next
            // item (14+) and closes the list.
            Host.Execute("key Return");
            Assert.Contains("TextTileSingleLine text=\"16+\" focused", Host.Dump());
            Host.Execute("key Down");
            Host.Execute("key Return");
            Assert.Contains("ButtonDropDown name=ageLockDropdownBt text=\"14+\" focused", Host.Dump());
            Assert.DoesNotContain("ListOption", Host.Dump());

            // Down moves to the popup's first button. Its Return closes the popup and replies with
            // buttonIdx 0, defaultSelectedIndex 3 for 14+, and the caller's callbackId.
            Host.Execute("key Down");
            Host.Execute("key Return");
            Assert.DoesNotContain("PopupBottom", Host.Dump());
            Assert.Equal(0, (int)JsonNode.Parse(reply["button_clicked"])["buttonIdx"]);
            Assert.Equal(3, (int)JsonNode.Parse(reply["button_clicked"])["defaultSelectedIndex"]);
            Assert.Equal("7", reply["callbackId"]);
        }

        [Fact]
        public void TheAgeLockPopupClosesOnBackWithoutAReply()
        {
            // With no stored rating, the drop-down shows the OFF text.
            Apps apps = Start("{\"vconf\": {\"db/comss/countrycode\": \"BR\", \"db/smarthub/reset/apps\": 1}}");
            apps.Get("AppsDeviceInfo", "Instance").Init("");
            bool replied = false;
            Invoke("AppsTabBRSetLockAgePopupInfo", new Dictionary<string, string>(), data => replied = true);
            Host.Execute("key Return");
            // The first Back only closes the list. The second Back closes the popup and sends no
            // reply.
            Host.Execute("key XF86Back");
            Assert.Contains("ButtonDropDown name=ageLockDropdownBt text=\"COM_TV_SID_OFF_UPPER_FEMALEID\" focused", Host.Dump());
            Host.Execute("key XF86Back");
            Assert.DoesNotContain("PopupBottom", Host.Dump());
            Assert.False(replied);
        }

        [Fact]
        public void TheMessageBoxShowsItsDialogReadsItAloudAndRepliesWithTheButtonAndTheCallersParameters()
        {
            // Accessibility TTS is on, so the message box's text and focused button are spoken
            // into output.
            Apps apps = Start("{\"vconf\": {\"db/setting/accessibility/tts\": true, \"db/smarthub/reset/apps\": 1}}");
            apps.Get("AppsDeviceInfo", "Instance").Init("");
            Dictionary<string, string> reply = null;
            Invoke("AppsTabMessageBoxPopupInfo", new Dictionary<string, string>
            {
                ["command"] = "AppsTabMessageBoxPopupInfo",
                ["type"] = "12",
                ["extraParams"] = "{\"app_title\": \"App One\", \"app_id\": \"A1\"}",
            }, data => reply = (Dictionary<string, string>)data);
            string screen = Host.Dump();
            Assert.Contains("TextBox name=Title text=\"COM_SID_DELETE\"", screen);
            Assert.Contains("ButtonBasicText name=Button2 text=\"COM_SID_CANCEL\" focused", screen);
            Assert.Contains("tts COM_TV_SID_MIX_WANT_TO_DLELTE_KR_ITEM,COM_SID_CANCEL TV_SID_BUTTON", output.ToString());

            // Cancel (Button2) starts focused, so Left reaches the first button. Its reply carries
            // buttonIdx 0, the extraParams JSON as param, and KeepCB "false".
            Host.Execute("key Left");
            Host.Execute("key Return");
            Assert.DoesNotContain("COM_SID_CANCEL", Host.Dump());
            JsonNode clicked = JsonNode.Parse(reply["button_clicked"]);
            Assert.Equal(0, (int)clicked["buttonIdx"]);
            Assert.Equal("A1", (string)clicked["param"]["app_id"]);
            Assert.Equal("false", reply["KeepCB"]);

            // The TV setting confirm box (53) replies with the button's title, n for the first.
            Invoke("AppsTabMessageBoxPopupInfo", new Dictionary<string, string> { ["type"] = "53" }, data => reply = (Dictionary<string, string>)data);
            Host.Execute("key Return");
            Assert.Equal("n", (string)JsonNode.Parse(reply["button_clicked"])["button_title"]);
        }

        [Fact]
        public void SigningInFromTheSignInBoxReplaysTheCommandItCarries()
        {
            Start();
            // Type 37 is the sign-in box. It carries a toast command that it replays once the user
            // is signed in.
            var values = new Dictionary<string, string> { ["command"] = "AppsTabToastPopupInfo", ["type"] = "37", ["content"] = "Welcome back" };
            Invoke("AppsTabMessageBoxPopupInfo", values);
            Assert.Contains("TextBox name=Title text=\"COM_TV_SID_LOGIN_SIGN_IN\"", Host.Dump());
            // Nobody is signed in, so Return only launches the account view, and no toast follows.
            Host.Execute("key Return");
            Assert.Contains("launch account-view", output.ToString());
            Host.Wait(1000);
            Assert.DoesNotContain("Welcome back", Host.Dump());

            // The account view (another app) signs the user in this time.
            Invoke("AppsTabMessageBoxPopupInfo", values);
            // Here the user is signed in before Return. The replayed toast appears only after a
            // wait, not at once.
            Tizen.TV.Service.Sso.Sso.SignIn("user@example.com");
            Host.Execute("key Return");
            Assert.DoesNotContain("Welcome back", Host.Dump());
            Host.Wait(1000);
            Assert.Contains("TextBox name=Message text=\"Welcome back\"", Host.Dump());
        }

        [Fact]
        public void EachMessageBoxTypeHasItsTextsAndButtons()
        {
            Apps apps = Start();
            dynamic provider = apps.Get("AppsTabMsgBoxInfoProvider", "Instance");
            // The nested enum's full name is passed with its namespace prefix removed.
            Type type = apps.Type("Tizen.TV.Service.AppsCommon.AppsCommonDefine+MsgBoxType".Replace("Tizen.TV.Service.AppsCommon.", ""));
            JsonObject delete = provider.GetMsgBoxInfo((dynamic)Enum.ToObject(type, 12), new JsonObject { ["app_title"] = "App One" });
            Assert.Equal(12, (int)delete["popupType"]);
            Assert.Equal(2, (int)delete["buttonNum"]);
            Assert.Equal("COM_SID_DELETE", (string)delete["button0Text"]);
            // 99 is not a defined type, yet the provider still answers, with a single button.
            JsonObject unknown = provider.GetMsgBoxInfo((dynamic)Enum.ToObject(type, 99), null);
            Assert.Equal(1, (int)unknown["buttonNum"]);
        }
    }
}
