// Stand-in for the FLUX UI toolkit's components that the Apps tab's popups use (Tizen.TV.FLUX.Component): text
// boxes, popups with a title, a message, a custom area and buttons, and a drop-down button with its option list.
// They are NUI views, so `dump` shows them; keys move focus and press buttons as the toolkit does, nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using Platform;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    public partial class RootLayout
    {
        public RootLayout(Layer layer, LayoutTypes type) : this(layer)
        {
            LayoutType = type;
        }
    }

    public partial class Component
    {
        public partial class ExecuteEventArgs : EventArgs
        {
        }

        /// <summary>A touch or pointer press; the host has no pointer, so nothing raises it.</summary>
        public event EventHandler<ExecuteEventArgs> Execute;
    }

    public partial class TextComponent : Component
    {
        public enum Overflow
        {
            None,
            Ellipsis,
        }

        public string Text { get; set; }

        public float PointSize { get; set; }

        public OverflowOptionValue OverflowOption { get; set; }

        public string TextWeight { get; set; }

        public string ThemeTextColorChip { get; set; }

        public override string DumpText => Text;
    }

    public partial class TextBox : TextComponent
    {
        public TextBox(string preset = null)
        {
            Preset = preset;
        }

        public string Preset { get; }

        public int UnitSizeHeight
        {
            get => UnitSize.Height;
            set => UnitSize = new UnitSize(UnitSize.Width, value);
        }
    }

    /// <summary>
    /// A popup: title, message, custom area (its parts in a column) and a row of buttons, one below another (side by side
    /// where the preset puts the buttons at the right). Down from the custom area goes to its next focusable view or the
    /// first button; where the buttons stand at the right, Right from the custom area goes to the view right of the
    /// focused one, else to the first button. Return on a button raises ButtonEvent.
    /// </summary>
    public partial class PopupBase : Component
    {
        /// <summary>The parts name the same two button events several ways; each spelling has the same value.</summary>
        public enum EventTypes
        {
            Clicked = 0,
            ButtonClicked = Clicked,
            Click = Clicked,
            OnButtonClicked = Clicked,
            ButtonSelected = Clicked,
            Selected = Clicked,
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

        private readonly TextBox title = new TextBox("Title") { Name = "Title" };
        private readonly TextBox message = new TextBox("Message") { Name = "Message" };
        private readonly Layout custom = new Layout(LayoutTypes.LinearVertical) { Name = "Custom" };
        private readonly Layout buttons = new Layout(LayoutTypes.LinearHorizontal) { Name = "Buttons" };
        private int pressedButton = -1;

        public PopupBase(string preset = null)
        {
            Preset = preset;
            Add(title);
            Add(message);
            Add(custom);
            Add(buttons);
        }

        public string Preset { get; }

        internal override Placing Places => Preset?.Contains("Right") == true ? Placing.Row : Placing.Column;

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

        public int CustomHeight { get; set; }

        public string ThemeCustomAreaColorChip { get; set; }

        public int ButtonCount
        {
            get => (int)buttons.ChildCount;
            set
            {
                while (buttons.ChildCount > value)
                {
                    buttons.Children.Last().Dispose();
                }
                while (buttons.ChildCount < value)
                {
                    var button = new ButtonBasicText("Button") { Name = "Button" + (buttons.ChildCount + 1), Focusable = true };
                    button.FocusGained += OnButtonFocusGained;
                    buttons.Add(button);
                }
            }
        }

        public void SetButtonText(int index, string text) => ((ButtonBasicText)buttons.Children[index]).Text = text;

        public string GetButtonText(int index) => ((ButtonBasicText)buttons.Children[index]).Text;

        public void DisableButton(int index, bool disabled) => buttons.Children[index].Focusable = !disabled;

        public void AddToCustom(View view) => custom.Add(view);

        public override bool OnKey(Key key)
        {
            int index = buttons.Children.IndexOf(FocusManager.Instance.GetCurrentFocusView());
            // A button pressed with Return is clicked when Return is released on it, so the release does not reach the
            // view focused after the click.
            if (key.KeyPressedName == "Return" && index >= 0 && (key.State == Key.StateType.Down || pressedButton == index))
            {
                pressedButton = key.State == Key.StateType.Down ? index : -1;
                if (key.State == Key.StateType.Up)
                {
                    ButtonEvent?.Invoke(this, new ButtonEventArgs { EventType = EventTypes.Clicked, ButtonIndex = index });
                }
                return true;
            }
            if (key.State != Key.StateType.Down)
            {
                return false;
            }
            switch (key.KeyPressedName)
            {
                case "Down" when index < 0 && buttons.ChildCount > 0:
                    return FocusManager.Instance.SetCurrentFocusView(NextFocusable(custom, FocusManager.Instance.GetCurrentFocusView()) ?? buttons.Children.First(b => b.Focusable));
                case "Right" when index < 0 && Places == Placing.Row && buttons.ChildCount > 0:
                    return FocusManager.Instance.MoveFocus(View.FocusDirection.Right) || FocusManager.Instance.SetCurrentFocusView(buttons.Children.First(b => b.Focusable));
                case "Left" when index > 0:
                    return FocusManager.Instance.SetCurrentFocusView(buttons.Children[index - 1]);
                case "Right" when index >= 0 && index + 1 < buttons.ChildCount:
                    return FocusManager.Instance.SetCurrentFocusView(buttons.Children[index + 1]);
                default:
                    return false;
            }
        }

        /// <summary>The focusable view of the custom area after the focused one, in order; null after the last.</summary>
        private static View NextFocusable(View view, View focused)
        {
            var all = new List<View>();
            void Collect(View v)
            {
                foreach (View child in v.Children)
                {
                    if (child.Focusable && child.Visibility) all.Add(child); else Collect(child);
                }
            }
            Collect(view);
            int at = all.IndexOf(focused);
            return at >= 0 && at + 1 < all.Count ? all[at + 1] : null;
        }
    }

    public partial class PopupBottom : PopupBase
    {
        public PopupBottom(string preset) : base(preset)
        {
        }
    }

    public partial class PopupToast : PopupBase
    {
        public PopupToast(string preset) : base(preset)
        {
        }
    }

    public partial class ThemeColorInfo
    {
        public string ColorPreset { get; set; }
    }

    /// <summary>A component's colours by slot name; a slot is made on first use.</summary>
    public partial class ThemeColorCollection
    {
        private readonly Dictionary<string, ThemeColorInfo> slots = new Dictionary<string, ThemeColorInfo>();

        public ThemeColorInfo this[string name] => slots.TryGetValue(name, out ThemeColorInfo info) ? info : slots[name] = new ThemeColorInfo();
    }

    public partial class ListBase : Component
    {
        public enum ListEventType
        {
            ListItemFocused,
            FocusChanged,
            ItemFocused,
            ListBottomReached,
            ListKeyDispatchClear,
            ListKeyEvent,
            TouchScrollStarted,
            TouchScrollFinished,
            TouchEditExit,
            FocusMoveToIndex,
            FocusMoveOut,
            FocusChange,
            OnInit,
            OnReset,
            OnMove,
            Focus,
            ItemSelected,
            ItemPressed,
            ItemFocusChanged,
            Scroll,
            FocusedItemChanged,
        }

        public partial class ItemClickEventArgs : EventArgs
        {
            public int ItemIndex { get; set; }
        }

        public partial class ListEventArgs : EventArgs
        {
            public ListEventType EventType { get; set; }

            public int[] param { get; set; }
        }

        public event EventHandler<ListEventArgs> ListEvent;

        protected void RaiseListEvent(ListEventArgs e) => ListEvent?.Invoke(this, e);

        /// <summary>
        /// A focus move onto an item raises each of the list's focus events (ListItemFocused, FocusChanged, FocusChange,
        /// ItemFocused, ItemFocusChanged, FocusedItemChanged, OnMove, and ListBottomReached, on which a paged list asks
        /// for its next page) with param {previous group, previous item, group, item} (-1 for none) and data {previous
        /// item view, item view}, then Focus, the item's new state: param[2] the state (SelectiveStateType.Focus),
        /// param[3] the item.
        /// </summary>
        protected void RaiseFocusEvents(int group, int previous, int index, View previousView, View view)
        {
            foreach (ListEventType type in new[] { ListEventType.ListItemFocused, ListEventType.FocusChanged, ListEventType.FocusChange,
                ListEventType.ItemFocused, ListEventType.ItemFocusChanged, ListEventType.FocusedItemChanged, ListEventType.OnMove,
                ListEventType.ListBottomReached })
            {
                RaiseListEvent(new ListEventArgs { EventType = type, GroupIndex = group, ItemIndex = index,
                    param = new[] { previous < 0 ? -1 : group, previous, group, index }, data = new object[] { previousView, view } });
            }
            RaiseListEvent(new ListEventArgs { EventType = ListEventType.Focus, GroupIndex = group, ItemIndex = index, param = new[] { group, 0, (int)SelectiveStateType.Focus, index } });
        }
    }

    /// <summary>
    /// The option list of a drop-down button: one focusable item per ItemData. Up and Down move the focus after
    /// the list's key handlers have seen the key; Return picks the focused item.
    /// </summary>
    public partial class ListOption : ListBase
    {
        public partial class ItemData
        {
            public string MainText { get; set; }
        }

        internal ButtonDropDown Owner;

        public string ThemeBackgroundPlaneColorChip { get; set; }

        public int SelectItemIndex { get; set; }

        internal int FocusedIndex { get; private set; } = -1;

        public void ResetData(List<ItemData> data)
        {
            foreach (View item in Children.ToArray())
            {
                item.Dispose();
            }
            AddData(data);
        }

        internal void FocusItem(int index)
        {
            View from = FocusManager.Instance.GetCurrentFocusView();
            if (index < 0 || index >= ChildCount || !FocusManager.Instance.SetCurrentFocusView(Children[index]))
            {
                return;
            }
            if (Owner == null && from != null && from.Parent != this)
            {
                // Up from the first item leads back to the view the focus came from: the settings page docks its option
                // list under the app it came from, the nearest view above (a drop-down's list keeps the focus).
                Children[0].UpFocusableView = from;
            }
            int previous = FocusedIndex;
            FocusedIndex = index;
            RaiseFocusEvents(0, previous, index, previous >= 0 && previous < ChildCount ? Children[previous] : null, Children[index]);
        }

        public override bool OnKey(Key key)
        {
            if (key.State != Key.StateType.Down)
            {
                return false;
            }
            switch (key.KeyPressedName)
            {
                case "Return" when FocusedIndex >= 0:
                    SelectItemIndex = FocusedIndex;
                    if (Owner != null)
                    {
                        Owner.RaiseItemClick(FocusedIndex);
                    }
                    else
                    {
                        RaiseItemClickEvent(FocusedIndex);
                    }
                    return true;
                case "Up":
                case "Down":
                    int next = FocusedIndex + (key.KeyPressedName == "Up" ? -1 : 1);
                    Host.Post(() =>
                    {
                        if (next < 0 && FocusedIndex >= 0 && FocusManager.Instance.GetCurrentFocusView()?.Parent != this)
                        {
                            // Up from the first item took the focus out of the list: no item of it is focused now.
                            RaiseListEvent(new ListEventArgs { EventType = ListEventType.FocusChange, param = new[] { 0, FocusedIndex, -1, -1 },
                                data = new object[] { Children[FocusedIndex], null } });
                            FocusedIndex = -1;
                        }
                        else if (IsOnScreen())
                        {
                            FocusItem(next);
                        }
                    });
                    return false;
                default:
                    return false;
            }
        }
    }

    public partial class ButtonDropDown : Component
    {
        public enum IndicatorDirectionType
        {
            Down,
            Up,
            Top,
        }

        public enum ListOptionTypes
        {
            List,
            Vertical,
            NON_ANIMATION,
        }

        private readonly ListOption listOption;

        public ButtonDropDown(string preset)
        {
            Preset = preset;
            listOption = new ListOption { Name = "ListOption", Owner = this };
        }

        public string Preset { get; }

        public string Text { get; set; }

        public override string DumpText => Text;

        public UnitSize MaximumUnitSize { get; set; }

        public IndicatorDirectionType IndicatorDirection { get; set; }

        public ListOptionTypes ListOptionType { get; set; }

        public int ListOptionItemHeight { get; set; }

        public int ListOptionMaxWrapItemNum { get; set; }

        public ThemeColorCollection ThemeColor { get; } = new ThemeColorCollection();

        public event EventHandler<ListBase.ItemClickEventArgs> ListOptionItemClickEvent;

        public ListOption GetListOption() => listOption;

        public void ShowListOption() => Add(listOption);

        public void HideListOption() => listOption.Unparent();

        public int ListOptionFocusedItemIndex
        {
            get => listOption.FocusedIndex;
            set => listOption.FocusItem(value);
        }

        internal void RaiseItemClick(int index) => ListOptionItemClickEvent?.Invoke(this, new ListBase.ItemClickEventArgs { ItemIndex = index });

        protected override void Dispose(DisposeTypes type)
        {
            listOption.Dispose();
            base.Dispose(type);
        }
    }
}

namespace Tizen.NUI
{
    public enum PointStateType
    {
        Down,
        Up,
        Motion,
        Finished,
        Interrupted,
        Leave,
        Started = Down,
    }

    public partial class Touch
    {
        public PointStateType GetState(uint point) => PointStateType.Down;
    }

    /// <summary>Recognises a pan on the views it is attached to; the host has no pointer, so nothing is detected.</summary>
    public partial class PanGestureDetector : BaseHandle
    {
        public partial class DetectedEventArgs : EventArgs
        {
        }

        public event EventHandler<DetectedEventArgs> Detected;

        public void Attach(View view)
        {
        }

        public void DetachAll()
        {
        }
    }

    /// <summary>Recognises a tap on the views it is attached to; the host has no pointer, so nothing is detected.</summary>
    public partial class TapGestureDetector : BaseHandle
    {
        public partial class DetectedEventArgs : EventArgs
        {
        }

        public event EventHandler<DetectedEventArgs> Detected;

        public void Attach(View view)
        {
        }

        public void DetachAll()
        {
        }
    }
}

namespace Tizen.NUI.BaseComponents
{
    public partial class View
    {
        public partial class TouchEventArgs : EventArgs
        {
            public Touch Touch { get; set; }
        }

        /// <summary>A touch on the view; the host has no pointer, so nothing raises it.</summary>
        public event EventHandlerWithReturnType<object, TouchEventArgs, bool> TouchEvent;
    }
}
