// Stand-in for the FLUX toolkit's popups (Tizen.TV.FLUX.Component: PopupBase, PopupBottom, PopupToast): a popup
// keeps its title, message and buttons as child views, so that `dump` shows them. Focus on a button raises
// ButtonEvent (Focused); Return on it raises ButtonEvent (Selected); Left and Right move between the buttons.
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    public partial class PopupBase : Component
    {
        public enum EventTypes
        {
            Focused,
            Selected,
        }

        public partial class ButtonEventArgs : EventArgs
        {
            public int ButtonIndex { get; set; }

            public EventTypes EventType { get; set; }
        }
    }

    public partial class PopupBottom : PopupBase
    {
        private readonly TextBox title = new TextBox { Name = "Title" };
        private readonly TextBox message = new TextBox { Name = "Message" };
        private readonly Layout custom = new Layout(LayoutTypes.Normal) { Name = "Custom" };
        private readonly List<PopupButton> buttons = new List<PopupButton>();

        public PopupBottom(string preset = null)
        {
            Add(title);
            Add(message);
            Add(custom);
        }

        public event EventHandler<ButtonEventArgs> ButtonEvent;

        public string TitleText
        {
            get => title.Text;
            set => title.Text = value;
        }

        public string MessageText
        {
            get => message.Text;
            set => message.Text = value;
        }

        public float CustomHeight { get; set; }

        public int ButtonCount
        {
            get => buttons.Count;
            set
            {
                while (buttons.Count < value)
                {
                    var button = new PopupButton();
                    button.FocusGained += OnButtonFocusGained;
                    // The buttons stand in one row: Up and Down leave focus where it is.
                    button.UpFocusableView = button;
                    button.DownFocusableView = button;
                    buttons.Add(button);
                    Add(button);
                }
                while (buttons.Count > value)
                {
                    PopupButton button = buttons[buttons.Count - 1];
                    buttons.Remove(button);
                    Remove(button);
                    button.Dispose();
                }
            }
        }

        public int FocusedButtonIndex
        {
            get => buttons.IndexOf(FocusManager.Instance.GetCurrentFocusView() as PopupButton);
            set
            {
                if (value >= 0 && value < buttons.Count) FocusManager.Instance.SetCurrentFocusView(buttons[value]);
            }
        }

        public void SetButtonText(int index, string text) => buttons[index].Text = text;

        public string GetButtonText(int index) => index >= 0 && index < buttons.Count ? buttons[index].Text : null;

        public void ShowWithAppearAnimation() => Show();

        public void AddToCustom(View view) => custom.Add(view);

        private void OnButtonFocusGained(object sender, EventArgs e) =>
            ButtonEvent?.Invoke(this, new ButtonEventArgs { ButtonIndex = buttons.IndexOf(sender as PopupButton), EventType = EventTypes.Focused });

        public override bool OnKey(Key key)
        {
            int index = FocusedButtonIndex;
            if (key.State == Key.StateType.Down && key.KeyPressedName == "Return" && index >= 0)
            {
                ButtonEvent?.Invoke(this, new ButtonEventArgs { ButtonIndex = index, EventType = EventTypes.Selected });
                return true;
            }
            return false;
        }

        /// <summary>A button of the popup.</summary>
        public partial class PopupButton : Component
        {
            public PopupButton()
            {
                Focusable = true;
            }

            public string Text { get; set; }

            public override string DumpText => Text;
        }
    }

    public partial class PopupToast : PopupBase
    {
        public PopupToast(string preset = null) { }

        public string MessageText { get; set; }

        public override string DumpText => MessageText;
    }
}
