/*
 * Tests a PIN popup UI plug-in through host commands: keys are sent as "key" commands, simulated
 * time moves on with "wait", and Host.Dump lists the views on screen. Every event the plug-in
 * reports is gathered in order, and the tests check the last one. The popup text is a JSON
 * fragment that each test closes, adding fields such as pinCode or timer when needed. A PIN is
 * checked 500 ms after its fourth digit, against the system value unless the parameters give their
 * own.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Platform;
using Tizen.NUI;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.SAFSdk;
using Xunit;

namespace Program.Tests.PinPopup
{
    [Collection("Host")]
    public class PinPopupPluginTests : System.IDisposable
    {
        /// <summary>
        /// The system PIN setting that the first test enters as correct.
        /// </summary>
        private const string Device = "{\"vconf\": {\"db/menu/system/change_pin\": \"1234\"}}";
        /// <summary>
        /// Left without its closing brace so tests can append extra fields.
        /// </summary>
        private const string Popup = "{\"popupType\":\"PinPopup\",\"title\":\"Enter PIN\",\"messageText\":\"To open Puzzle, enter your PIN.\",\"message\":\"PIN\",\"buttonText\":\"Cancel\"";

        /// <summary>
        /// Filled by the plug-in's callback in the order the events come in.
        /// </summary>
        private readonly List<JObject> events = new List<JObject>();
        private UIPlugIn plugin;

        /// <summary>The plug-in as the factory loads it, bound to a layout of the window as its callers bind it.</summary>
        private UIPlugIn Start()
        {
            TestHost.Start(Device);
            plugin = UIPlugInFactory.Instance.CreateUIPlugIn("SAFPinPopupPlugin");
            // The callback casts each event to a JObject, so event data of any other kind would
            // throw here.
            plugin.Init(new RootLayout(Window.Instance.GetDefaultLayer()), "test", (sender, data) => events.Add((JObject)data));
            return plugin;
        }

        /// <summary>Every plug-in object drives one shared popup: each test closes it, as its callers do.</summary>
        public void Dispose() => plugin?.Hide();

        private void Keys(params string[] names)
        {
            foreach (string name in names)
            {
                Host.Execute("key " + name);
            }
        }

        /// <summary>
        /// The event type of the newest event. Last throws if no event has come yet.
        /// </summary>
        private string LastEvent => (string)events.Last()["eventType"];

        [Fact]
        public void TheFourthDigitIsCheckedAgainstTheSystemPinHalfASecondLater()
        {
            UIPlugIn plugin = Start();
            plugin.Show(Popup + "}");
            Assert.Equal("event_pin_popup_shown", LastEvent);
            Assert.Equal("To open Puzzle, enter your PIN.", (string)events[0]["messageText"]);
            Assert.Contains("TextBox name=Title text=\"Enter PIN\"", Host.Dump());
            Assert.Contains("TextBox name=Message text=\"To open Puzzle, enter your PIN.\"", Host.Dump());
            // Empty digits show as dashes after the message text, with the line focused.
            Assert.Contains("Pin1Line text=\"PIN ----\" focused", Host.Dump());

            // The fourth digit is wrong, yet all four show masked at once.
            Keys("1", "2", "3", "5");
            Assert.Contains("Pin1Line text=\"PIN ****\" focused", Host.Dump());
            Host.Execute("wait 499");
            // At 499 ms only the shown event exists. One more millisecond brings the result, so
            // the check runs exactly 500 ms after the fourth digit.
            Assert.Single(events);
            Host.Execute("wait 1");
            Assert.Equal("event_pin_popup_pins_incorrect_try_again", LastEvent);
            // A wrong PIN clears the line for another try.
            Assert.Contains("Pin1Line text=\"PIN ----\" focused", Host.Dump());

            Keys("1", "2", "3", "4");
            Host.Execute("wait 500");
            Assert.Equal("event_pin_popup_pins_correct", LastEvent);
            // The popup stays on screen after a correct PIN.
            Assert.Contains("PopupBottom name=PinPopup", Host.Dump());
        }

        [Fact]
        public void APinCodeInTheParametersTakesThePlaceOfTheSystemPin()
        {
            UIPlugIn plugin = Start();
            plugin.Show(Popup + ",\"pinCode\":\"0007\"}");
            // The system PIN is now wrong, because pinCode replaces it.
            Keys("1", "2", "3", "4");
            Host.Execute("wait 500");
            Assert.Equal("event_pin_popup_pins_incorrect_try_again", LastEvent);
            Keys("0", "0", "0", "7");
            Host.Execute("wait 500");
            Assert.Equal("event_pin_popup_pins_correct", LastEvent);
        }

        [Fact]
        public void TheButtonReportsFocusAndClickAndBackHidesThePopupOnce()
        {
            UIPlugIn plugin = Start();
            plugin.Show(Popup + "}");
            Keys("Down");
            // Down moves focus to the button, and the event carries the button's text.
            Assert.Equal("event_pin_popup_button_focus_changed", LastEvent);
            Assert.Equal("Cancel", (string)events.Last()["buttonText"]);
            Keys("Return");
            Assert.Equal("event_pin_popup_button_clicked", LastEvent);
            Assert.Equal(0, (int)events.Last()["FocusButtonIndex"]);
            // Clicking reports button index 0 but does not close the popup.
            Assert.Contains("PopupBottom name=PinPopup", Host.Dump());

            Keys("XF86Back");
            Assert.Equal("event_pin_popup_hidden", LastEvent);
            Assert.DoesNotContain("PinPopup", Host.Dump());
            int count = events.Count;
            plugin.Hide();
            plugin.Show(Popup + "}");
            // Hide and Show after the back key add no events.
            Assert.Equal(count, events.Count);
        }

        [Fact]
        public void TheTimerClosesThePopupAndEachDigitStartsItAgain()
        {
            UIPlugIn plugin = Start();
            plugin.Show(Popup + ",\"timer\":3000}");
            Host.Execute("wait 2000");
            // Pressed 2000 ms in, this digit restarts the 3000 ms timer. Without the restart the
            // popup would have closed 1000 ms later.
            Keys("1");
            Host.Execute("wait 2999");
            Assert.Contains("PinPopup", Host.Dump());
            // Exactly 3000 ms after the digit the popup closes and reports hidden.
            Host.Execute("wait 1");
            Assert.Equal("event_pin_popup_hidden", LastEvent);
            Assert.DoesNotContain("PinPopup", Host.Dump());
        }

        [Fact]
        public void SetDataChangesTheTitleAndMessageOfThePopupOnScreen()
        {
            UIPlugIn plugin = Start();
            plugin.Show(Popup + "}");
            plugin.SetData("{\"title\":\"Try again\",\"message\":\"Wrong PIN\"}");
            Assert.Contains("TextBox name=Title text=\"Try again\"", Host.Dump());
            // The new message replaces the prefix in front of the PIN digits.
            Assert.Contains("Pin1Line text=\"Wrong PIN ----\"", Host.Dump());
        }
    }
}
