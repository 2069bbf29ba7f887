/*
 * Drive the message box plug-in as its factory creates it: Start launches an empty host and binds
 * the plug-in to the window's default layer with a callback that records every reported JObject.
 * Each test calls Start, shows a box from a JSON description, then sends keys and waits through
 * Host.Execute and checks both the last event and the screen dump. Dispose hides the box
 * afterwards, because every plug-in object drives one shared box and the next test must start with
 * none showing.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Platform;
using Tizen.NUI;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.SAFSdk;
using Xunit;

namespace Program.Tests.MessageBox
{
    [Collection("Host")]
    public class MessageBoxPluginTests : System.IDisposable
    {
        /// <summary>
        /// The description lacks its closing brace so each test can end it with "}" or add a timer
        /// first; defaultFocus 1 selects the second button, which the dump names Button2 while
        /// events report 0-based indexes.
        /// </summary>
        private const string Box = "{\"popupType\":\"3\",\"title\":\"Delete\",\"message\":\"Delete this app?\",\"buttonNum\":2,\"defaultFocus\":1,\"button0Text\":\"Delete\",\"button1Text\":\"Cancel\"";

        /// <summary>
        /// Events arrive in the order the plug-in raises them; Last reads the newest and throws if
        /// none has arrived yet.
        /// </summary>
        private readonly List<JObject> events = new List<JObject>();
        private UIPlugIn plugin;

        /// <summary>The plug-in as the factory loads it, bound to a layout of the window as its callers bind it.</summary>
        private void Start()
        {
            TestHost.Start("{}");
            plugin = UIPlugInFactory.Instance.CreateUIPlugIn("SAFMessageBoxPlugin");
            plugin.Init(new RootLayout(Window.Instance.GetDefaultLayer()), "test", (sender, data) => events.Add((JObject)data));
        }

        /// <summary>Every plug-in object drives one shared box: each test closes it, as its callers do.</summary>
        public void Dispose() => plugin?.Hide();

        private JObject Last => events.Last();

        [Fact]
        public void KeysMoveBetweenTheButtonsAndTheClickedOneIsReportedWhileTheBoxStays()
        {
            Start();
            plugin.Show(Box + "}");
            Assert.Equal("event_msgbox_shown", (string)Last["eventType"]);
            // The shown event carries the text of the initially focused button.
            Assert.Equal("Cancel", (string)Last["buttonText"]);
            string screen = Host.Dump();
            Assert.Contains("PopupBottom name=MessageBoxPopup", screen);
            Assert.Contains("TextBox name=Title text=\"Delete\"", screen);
            Assert.Contains("TextBox name=Message text=\"Delete this app?\"", screen);
            Assert.Contains("ButtonBasicText name=Button2 text=\"Cancel\" focused", screen);

            Host.Execute("key Left");
            Assert.Equal("event_msgbox_button_focus_changed", (string)Last["eventType"]);
            Assert.Equal("Delete", (string)Last["buttonText"]);
            Assert.Equal(0, (int)Last["FocusButtonIndex"]);
            Host.Execute("key Return");
            Assert.Equal("event_msgbox_button_clicked", (string)Last["eventType"]);
            Assert.Equal(0, (int)Last["FocusButtonIndex"]);
            Assert.Equal("3", (string)Last["popupType"]);
            // A click is reported but leaves the box on screen; only Back closes it here.
            Assert.Contains("MessageBoxPopup", Host.Dump());

            Host.Execute("key XF86Back");
            Assert.Equal("event_msgbox_hidden", (string)Last["eventType"]);
            Assert.DoesNotContain("MessageBoxPopup", Host.Dump());
            int count = events.Count;
            plugin.Hide();
            // Calling Hide after Back has already closed the box raises no second hidden event.
            Assert.Equal(count, events.Count);
        }

        [Fact]
        public void DownAndUpStayOnTheRowOfButtons()
        {
            Start();
            plugin.Show(Box + "}");
            Host.Execute("key Left");
            // Down does not leave the row: Button1 keeps the focus that Left gave it.
            Host.Execute("key Down");
            Assert.Contains("ButtonBasicText name=Button1 text=\"Delete\" focused", Host.Dump());
            Host.Execute("key Right");
            Host.Execute("key Up");
            Assert.Contains("ButtonBasicText name=Button2 text=\"Cancel\" focused", Host.Dump());
        }

        [Fact]
        public void TheBoxClosesAfterItsTimeWithoutAHighlight()
        {
            Start();
            plugin.Show(Box + ",\"timer\":5000}");
            // With a 5000 ms timer, a key at 4000 ms keeps the box shown at 8999 ms and it closes
            // at 9000 ms, so a key press starts the 5000 ms count again.
            Host.Execute("wait 4000");
            Host.Execute("key Left");
            Host.Execute("wait 4999");
            Assert.Contains("MessageBoxPopup", Host.Dump());
            Host.Execute("wait 1");
            Assert.Equal("event_msgbox_hidden", (string)Last["eventType"]);
            Assert.DoesNotContain("MessageBoxPopup", Host.Dump());
        }

        [Fact]
        public void ABoxWithoutButtonsIsReportedShownAndClosesAfterItsTime()
        {
            Start();
            plugin.Show("{\"popupType\":\"1\",\"title\":\"Done\",\"message\":\"The app was deleted.\",\"buttonNum\":0,\"timer\":3000}");
            Assert.Equal("event_msgbox_shown", (string)Last["eventType"]);
            // With no buttons, the shown event still comes and reports an empty button text.
            Assert.Equal("", (string)Last["buttonText"]);
            Host.Execute("wait 3000");
            Assert.Equal("event_msgbox_hidden", (string)Last["eventType"]);
            Assert.DoesNotContain("MessageBoxPopup", Host.Dump());
        }
    }
}
