// Stand-in for the FLUX UI toolkit's popups (Tizen.TV.FLUX.Component PopupBase, PopupBottom, PopupToast) and its
// PIN entry row (Pin1Line). A popup keeps its title, message and buttons as views; keys move the focus between
// the buttons (Left/Right), from its custom area down to them (Down) and back (Up), and Return clicks the focused
// button, each raising ButtonEvent as the toolkit would. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    public partial class PopupBase : Component
    {
        /// <summary>The parts name the same two button events several ways; each spelling has the same value.</summary>
        public enum EventTypes
        {
            ButtonClicked = 0,
            Click = ButtonClicked,
            Clicked = ButtonClicked,
            OnButtonClicked = ButtonClicked,
            ButtonSelected = ButtonClicked,
            FocusChanged = 1,
            Focus = FocusChanged,
            OnHighlighted = FocusChanged,
            GotFocus = FocusChanged,
            ButtonFocusChanged = FocusChanged,
            BodyClicked = 2,
        }

        public partial class ButtonEventArgs : EventArgs
        {
            public EventTypes EventType { get; set; }

            public int ButtonIndex { get; set; }
        }

        private readonly List<PopupButton> buttons = new List<PopupButton>();
        private readonly Layout customArea = new Layout { Name = "CustomArea" };
        private int focusedButtonIndex;

        public PopupBase()
        {
            Add(customArea);
        }

        public PopupBase(string preset) : this()
        {
            Preset = preset;
        }

        public string Preset { get; }

        public string TitleText { get; set; }

        public string MessageText { get; set; }

        public string ThemeCustomAreaColorChip { get; set; }

        public event EventHandler<ButtonEventArgs> ButtonEvent;

        public int ButtonCount
        {
            get => buttons.Count;
            set
            {
                while (buttons.Count < value)
                {
                    var button = new PopupButton(this, buttons.Count);
                    buttons.Add(button);
                    Add(button);
                }
                while (buttons.Count > value)
                {
                    PopupButton button = buttons[buttons.Count - 1];
                    buttons.Remove(button);
                    button.Dispose();
                }
            }
        }

        public void SetButtonText(int index, string text)
        {
            if (index >= 0 && index < buttons.Count)
            {
                buttons[index].Text = text;
            }
        }

        public string GetButtonText(int index) => index >= 0 && index < buttons.Count ? buttons[index].Text : null;

        /// <summary>Setting it moves the focus to that button, which raises its focus event.</summary>
        public int FocusedButtonIndex
        {
            get => buttons.FirstOrDefault(b => b.HasFocus())?.Index ?? focusedButtonIndex;
            set
            {
                if (value >= 0 && value < buttons.Count)
                {
                    focusedButtonIndex = value;
                    FocusManager.Instance.SetCurrentFocusView(buttons[value]);
                }
            }
        }

        public void AddToCustom(View view) => customArea.Add(view);

        public override void Remove(View child)
        {
            if (customArea.Children.Contains(child))
            {
                customArea.Remove(child);
            }
            else
            {
                base.Remove(child);
            }
        }

        public override string DumpText => string.Join("\n", new[] { TitleText, MessageText }.Where(t => !string.IsNullOrEmpty(t)));

        internal void RaiseButtonEvent(EventTypes type, int index)
        {
            ButtonEvent?.Invoke(this, new ButtonEventArgs { EventType = type, ButtonIndex = index });
        }

        /// <summary>Keys that reach the popup from its buttons or its custom area.</summary>
        public override bool OnKey(Key key)
        {
            if (key.State != Key.StateType.Down)
            {
                return false;
            }
            PopupButton focused = buttons.FirstOrDefault(b => b.HasFocus());
            switch (key.KeyPressedName)
            {
                case "Left":
                case "Right":
                    if (focused != null)
                    {
                        FocusedButtonIndex = Math.Clamp(focused.Index + (key.KeyPressedName == "Left" ? -1 : 1), 0, buttons.Count - 1);
                        return true;
                    }
                    return false;
                case "Down":
                    if (focused == null && buttons.Count > 0)
                    {
                        FocusedButtonIndex = Math.Clamp(focusedButtonIndex, 0, buttons.Count - 1);
                        return true;
                    }
                    return focused != null;
                case "Up":
                    if (focused != null)
                    {
                        View custom = customArea.Children.FirstOrDefault(v => v.Focusable);
                        if (custom != null)
                        {
                            FocusManager.Instance.SetCurrentFocusView(custom);
                        }
                        return true;
                    }
                    return false;
                case "Return":
                case "Enter":
                    if (focused != null)
                    {
                        RaiseButtonEvent(EventTypes.ButtonClicked, focused.Index);
                        return true;
                    }
                    return false;
            }
            return false;
        }

        /// <summary>A popup button: focusable, its text its label; gaining the focus raises the popup's focus event.</summary>
        public partial class PopupButton : TextLabel
        {
            private readonly PopupBase popup;

            internal PopupButton(PopupBase popup, int index)
            {
                this.popup = popup;
                Index = index;
                Name = "Button" + index;
                Focusable = true;
            }

            public int Index { get; }

            public override void OnFocusGained()
            {
                popup.focusedButtonIndex = Index;
                popup.RaiseButtonEvent(EventTypes.FocusChanged, Index);
            }
        }
    }

    public partial class PopupBottom : PopupBase
    {
        public PopupBottom() { }

        public PopupBottom(string preset) : base(preset) { }
    }

    public partial class PopupToast : PopupBase
    {
        public PopupToast() { }

        public PopupToast(string preset) : base(preset) { }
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
