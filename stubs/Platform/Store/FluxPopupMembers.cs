// Stand-in for the FLUX UI toolkit's members that the store's popups use (Tizen.TV.FLUX.Component): the vertical tab
// of the detail "more" popup, the scrolling text area, the option list's rows added and removed one by one, where a
// list's item stands, and the long press on a list's item (the host loop's `longpress`). Values are kept; nothing is
// drawn or scrolled.
using System;
using System.Collections.Generic;
using Platform;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// A vertical tab: one focusable text item a tab. Up and Down move between the items; an item that gains the
    /// focus raises TabEvent (FocusChanged) with the tab that lost it and the one that gained it (-1 for none).
    /// </summary>
    public partial class Tab
    {
        private readonly ListV list = new ListV("List") { Name = "List" };
        private int focusedTab = -1;

        public enum EventTypes
        {
            FocusChanged,
            Selected,
        }

        public partial class TabItemData
        {
            public TabItemData(string text, string icon, string style)
            {
                Text = text;
                Icon = icon;
                Style = style;
            }

            public string Text { get; }

            public string Icon { get; }

            public string Style { get; }
        }

        public partial class TabEventArgs
        {
            public EventTypes EventType { get; set; }

            public int[] index { get; set; }
        }

        public event EventHandler<TabEventArgs> TabEvent;

        /// <summary>Adds the tab at that place (-1: last).</summary>
        public void AddTabItem(TabItemData data, int index)
        {
            if (list.GetParent() == null)
            {
                Add(list);
            }
            var item = new TextTileSingleLine(data.Style, true) { MainText = data.Text };
            item.FocusGained += OnItemFocusGained;
            list.Add(item);
            if (index >= 0 && index < list.ChildCount - 1)
            {
                list.Children.Remove(item);
                list.Children.Insert(index, item);
            }
        }

        public bool SetFocusTo(int index) => index >= 0 && index < list.ChildCount && FocusManager.Instance.SetCurrentFocusView(list.Children[index]);

        protected override Component CreateElement(string name) => name == "List" ? list : base.CreateElement(name);

        private void OnItemFocusGained(object sender, EventArgs e)
        {
            int gained = list.Children.IndexOf((View)sender);
            int lost = focusedTab;
            focusedTab = gained;
            TabEvent?.Invoke(this, new TabEventArgs { EventType = EventTypes.FocusChanged, index = new[] { lost, gained } });
        }

        public override bool OnKey(Key key)
        {
            int index = list.Children.IndexOf(FocusManager.Instance.GetCurrentFocusView());
            if (key.State != Key.StateType.Down || index < 0)
            {
                return false;
            }
            switch (key.KeyPressedName)
            {
                case "Up" when index > 0:
                    return SetFocusTo(index - 1);
                case "Down" when index + 1 < list.ChildCount:
                    return SetFocusTo(index + 1);
                default:
                    return false;
            }
        }
    }

    /// <summary>A text that scrolls by steps: Up and Down move its first shown line (kept as ScrolledLines).</summary>
    public partial class TextArea
    {
        private readonly TextBox textElement = new TextBox("Text");

        public enum ScrollTypes
        {
            None,
            AutoStepRenderSpeed,
        }

        public ScrollTypes ScrollType { get; set; }

        public int ScrolledLines { get; private set; }

        public TextBox GetTextElement() => textElement;

        public void ScrollText(string direction)
        {
            int lines = (Text ?? "").Split('\n').Length;
            ScrolledLines = Math.Clamp(ScrolledLines + (direction == "Down" ? 1 : direction == "Up" ? -1 : 0), 0, Math.Max(0, lines - 1));
        }
    }

    public partial class TextBox
    {
        public enum OverflowOptionTypes
        {
            NONE,
            ELLIPSIS,
            WRAP_WITHOUT_ELLIPSIS,
            WRAP_TO_ELLIPSIS,
        }
    }

    public partial class ListOption
    {
        public void AddData(ItemData data) => AddData(new List<ItemData> { data });

        /// <summary>Removes count rows from that index.</summary>
        public void RemoveData(int index, int count)
        {
            for (int i = Math.Min(index + count, (int)ChildCount) - 1; i >= index && i >= 0; i--)
            {
                GetChildAt((uint)i).Dispose();
            }
        }
    }

    public partial class ListBase
    {
        /// <summary>Where the item stands on the screen, in pixels (nothing is laid out: its place in the row).</summary>
        public Vector2 GetItemScreenPosition2D(int groupIndex, int itemIndex)
        {
            UnitPosition position = GetItemScreenPosition(groupIndex, itemIndex);
            return new Vector2(DisplayMetrics.Instance.UnitToPixel(position.X), DisplayMetrics.Instance.UnitToPixel(position.Y));
        }

        [global::System.Runtime.CompilerServices.ModuleInitializer]
        internal static void RegisterLongPress()
        {
            Host.Commands["longpress"] = words => LongPressFocusedItem();
        }

        /// <summary>
        /// Return held on the focused item: the list that holds it raises ItemClickEvent with the type
        /// "LongPressExecute" (a short press gives "Execute").
        /// </summary>
        private static void LongPressFocusedItem()
        {
            for (View view = FocusManager.Instance.GetCurrentFocusView(); view != null; view = view.Parent)
            {
                if (view.Parent is ListBase list && list.items.Contains(view as Component))
                {
                    list.ItemClickEvent?.Invoke(list, new ItemClickEventArgs { ItemView = (Component)view, GroupIndex = 0, ItemIndex = list.items.IndexOf((Component)view), Type = "LongPressExecute" });
                    Host.RunPosted();
                    return;
                }
            }
        }
    }
}

namespace Tizen.Applications
{
    public enum PackageType
    {
        UNKNOWN,
        Tpk,
        Wgt,
    }
}

namespace Tizen.Security
{
    /// <summary>
    /// The platform's privilege names: the display name of a privilege is the device file's privileges[name]; a
    /// privilege the device does not know is refused (ArgumentException), as the platform refuses an invalid one.
    /// </summary>
    public static partial class Privilege
    {
        public static string GetDisplayName(string apiVersion, string privilege, Tizen.Applications.PackageType packageType)
        {
            string name = Host.Device?["privileges"]?[privilege]?.ToString();
            if (name == null)
            {
                throw new ArgumentException("invalid privilege " + privilege);
            }
            return name;
        }
    }
}
