// Stand-in for more of the FLUX UI toolkit's popups (Tizen.TV.FLUX.Component): the focused button of a popup, whose
// change raises the popup's focus event, and the PIN entry row (Pin1Line), which digit keys fill. Nothing is drawn.
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    public partial class PopupBase
    {
        private int focusedButtonIndex;

        /// <summary>The focused button's index (the last one focused while none is); setting it focuses that button.</summary>
        public int FocusedButtonIndex
        {
            get
            {
                int index = buttons.Children.IndexOf(FocusManager.Instance.GetCurrentFocusView());
                return index >= 0 ? index : focusedButtonIndex;
            }
            set
            {
                if (value >= 0 && value < buttons.ChildCount)
                {
                    FocusManager.Instance.SetCurrentFocusView(buttons.Children[value]);
                }
            }
        }

        /// <summary>A button that gains the focus raises the popup's focus event, as the toolkit's highlight does.</summary>
        private void OnButtonFocusGained(object sender, EventArgs e)
        {
            focusedButtonIndex = buttons.Children.IndexOf((View)sender);
            ButtonEvent?.Invoke(this, new ButtonEventArgs { EventType = EventTypes.FocusChanged, ButtonIndex = focusedButtonIndex });
        }
    }

    /// <summary>A row of PIN digits: digit keys fill it, each raising PinInputEvent with the count entered so far.</summary>
    public partial class Pin1Line : Component
    {
        private readonly int count;
        private readonly List<int> pins = new List<int>();

        public Pin1Line(string preset, int count)
        {
            this.count = count;
            Focusable = true;
        }

        public string MessageText { get; set; }

        public event EventHandler<int> PinInputEvent;

        public int[] GetInputtedPins() => pins.ToArray();

        public void ResetPins() => pins.Clear();

        public override bool OnKey(Key key)
        {
            string name = key.KeyPressedName ?? "";
            if (name.Length != 1 || !char.IsDigit(name[0]))
            {
                return false;
            }
            if (key.State == Key.StateType.Down && pins.Count < count)
            {
                pins.Add(name[0] - '0');
                PinInputEvent?.Invoke(this, pins.Count);
            }
            return true;
        }

        public override string DumpText => (MessageText + " " + new string('*', pins.Count) + new string('-', count - pins.Count)).Trim();
    }
}
