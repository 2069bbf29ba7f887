// Stand-in for more of the FLUX UI toolkit's members that the store's screens use (Tizen.TV.FLUX.Component):
// sizes in units, tooltips, icons, progress, list focus and scrolling, bridges that hand a list its data; values are
// kept, lists keep their focused index, nothing is drawn or scrolled.
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.FLUX
{
    public partial class FluxView
    {
        public string Text { get; set; }

        public override string DumpText => Text;

        public string ThemeBackgroundColorChip { get; set; }

        public bool IsOnWindow => GetParent() != null;

        public event EventHandler Relayout;

        private UnitSize laidOutSize;

        /// <summary>
        /// A layout pass over this view and those inside it: once the loop turns, each one on the window whose size
        /// differs from the one it last reported (or that never reported one) raises Relayout, as the toolkit does
        /// after sizing it.
        /// </summary>
        protected void PostRelayout()
        {
            global::Platform.Host.Post(() => RaiseRelayout(this));
        }

        private static void RaiseRelayout(View view)
        {
            if (view is FluxView flux && flux.Relayout != null && flux.IsOnWindow)
            {
                UnitSize size = flux.UnitSize ?? new UnitSize();
                if (flux.laidOutSize == null || flux.laidOutSize.Width != size.Width || flux.laidOutSize.Height != size.Height)
                {
                    flux.laidOutSize = new UnitSize(size.Width, size.Height);
                    flux.Relayout(flux, EventArgs.Empty);
                }
            }
            foreach (View child in view.Children.ToArray())
            {
                RaiseRelayout(child);
            }
        }
    }
}

namespace Tizen.TV.FLUX.Component
{
    public partial class Layout
    {
        public override void UpdateLayout() => PostRelayout();
    }
}

namespace Tizen.TV.FLUX.Component
{
    public static partial class TextWidget
    {
        public enum OverflowOptions
        {
            None,
            Ellpsis,
        }
    }

    public partial struct OverflowOptionValue
    {
        public static implicit operator OverflowOptionValue(TextWidget.OverflowOptions value) => new OverflowOptionValue { Value = (int)value };
    }

    public partial class TextTileDoubleLine : Component
    {
        public TextTileDoubleLine(string style = null) : base(style) { }

        public bool ImageBoxVisibility { get; set; }

    }

    public partial class ListV : ListBase
    {
        public ListV(string style = null) : base(style) { }
    }

    public partial class PopupRight : PopupBase
    {
        public PopupRight(string preset) : base(preset) { }
    }

    public partial class Component
    {
        public bool Disabled { get; set; }

        public bool Selected { get; set; }


        public PointingBehaviorMode PointingBehavior { get; set; }
    }

    public enum PointingBehaviorMode
    {
        Normal,
        PointingOnly,
        OnlyPointer,
        Mouse,
        Composite,
        Ripple,
    }

    /// <summary>An on/off switch: Return turns it over and raises StateChangeEvent.</summary>
    public partial class Switch
    {
        public override bool OnKey(Key key)
        {
            if (key.State != Key.StateType.Down || key.KeyPressedName != "Return")
            {
                return false;
            }
            Checked = !Checked;
            return true;
        }

        public override string DumpText => Checked ? "on" : "off";
    }

    /// <summary>The storage bar: used, total and their texts.</summary>
    public partial class ProgressBarStack
    {
        public float MinValue { get; set; }

        public float MaxValue { get; set; }

        public float CurrentValue { get; set; }

        public string CurrentValue1Text { get; set; }

        public string CurrentValue2Text { get; set; }

        public string TotalValue1Text { get; set; }

        public string TotalValue2Text { get; set; }

        public override string DumpText => (CurrentValue1Text + " " + TotalValue1Text).Trim();
    }

    public partial class TextTileSingleLine
    {
    }

    /// <summary>
    /// The option list's items, text tiles as the store's menus read them: added from item data, changed, turned off
    /// (disabled, still taking the focus) one by one.
    /// </summary>
    public partial class ListOption
    {
        public int NumOfItem => (int)ChildCount;

        public int ItemHeight { get; set; }

        public bool ItemDividerEnabled { get; set; }

        public void AddData(List<ItemData> data)
        {
            foreach (ItemData item in data)
            {
                var tile = new TextTileSingleLine("ListItem", true) { MainText = item.MainText };
                // The list moves the focus between its items (OnKey); Up and Down lead nowhere else, bar Up from the first
                // item, which FocusItem points back at the view the focus came from.
                tile.UpFocusableView = tile.DownFocusableView = tile;
                Add(tile);
            }
        }

        public void UpdateData(int index, ItemData item)
        {
            if (GetChildAt((uint)index) is TextTileSingleLine text)
            {
                text.MainText = item.MainText;
            }
        }

        public void DisableItem(int index, bool disable)
        {
            if (GetChildAt((uint)index) is Component item)
            {
                item.Disabled = disable;
            }
        }
    }

    public partial class Layout
    {
        public void Insert(int index, View child)
        {
            Add(child);
            if (index >= 0 && index < children.Count - 1)
            {
                children.Remove(child);
                children.Insert(index, child);
                drawn.Remove(child);
                drawn.Insert(index, child);
            }
        }
    }

    public partial class ButtonBasicIcon
    {
        public string IconResourceURL { get; set; }

        public UnitSize IconSize { get; set; }

        public Tooltip AttachedTooltip { get; private set; }

        public void AttachTooltip(Tooltip tooltip, Tooltip.ArrowImagePosition position) => AttachedTooltip = tooltip;

        public void DettachTooltip(Tooltip tooltip) => AttachedTooltip = null;
    }

    public partial class ButtonDropDown
    {
        /// <summary>The drop-down's items: one a piece of item data.</summary>
        public void UpdateListOptionData(object itemData)
        {
            if (itemData is List<ListOption.ItemData> items)
            {
                listOption.ResetData(items);
            }
        }

        /// <summary>The button's parts: its icon, else a text.</summary>
        protected override Component CreateElement(string name) => name == "Icon" ? new ImageBox() : new TextBox();
    }

    public partial class TextBox
    {
        public bool EnableMarkup { get; set; }

        public Color TextColor { get; set; }
    }

    public partial class Header
    {
        public Layout ComponentArea { get; set; } = new Layout();

        public Layout FunctionArea { get; set; } = new Layout();

        public bool ExpandBgWidthToUIArea { get; set; }

        public string MainIcon { get; set; }
    }

    public partial class ProgressCircle
    {
        public bool Playing { get; private set; }

        public void Play() => Playing = true;

        public void Stop() => Playing = false;
    }

    public partial class ScrollView
    {
        public void RequestChildOnScreen(View child, bool animate) { }
    }

    public partial class MainRoot
    {
        /// <summary>Whether the screen turned since the last check: a TV's screen does not turn here.</summary>
        public bool CheckAngleChange() => false;
    }

    public partial class Bridge
    {
        /// <summary>The data of that item, where the bridge keeps data.</summary>
        public virtual object GetData(int groupIndex, int itemIndex) => null;
    }

    /// <summary>
    /// More of the FLUX list (the one of stubs/Platform/Quick): its bridge and loaded items, the focused item kept
    /// by index, focus handed to an item when the list gets it; sizes and scrolling flags are kept.
    /// </summary>
    public partial class ListBase
    {
        private int focusedItem = -1;

        public partial class ItemClickEventArgs
        {
            public string Type { get; set; }
        }

        public partial class ListEventArgs
        {
            public object data { get; set; }
        }

        public partial class Item
        {
            public int GroupIndex { get; set; }

            public int ItemIndex { get; set; }

            public View ItemView { get; set; }
        }

        public int SpanCount { get; set; } = 1;

        public int RowGap { get; set; }

        public bool PressFeedbackEnabled { get; set; }

        public bool ScrollBarEnable { get; set; }

        public string SubtitleMotionType { get; set; }

        public Bridge Bridge => bridge;

        public Bridge GetBridge() => bridge;

        public List<Item> GetLoadedItems() => items.ConvertAll(view => new Item { GroupIndex = 0, ItemIndex = items.IndexOf(view), ItemView = view });

        public Component GetLoadedItemView(int groupIndex, int itemIndex) =>
            groupIndex == 0 && itemIndex >= 0 && itemIndex < items.Count ? items[itemIndex] : null;

        public void GetFocusedItemIndex(out int groupIndex, out int itemIndex)
        {
            int focused = items.IndexOf(FocusManager.Instance.GetCurrentFocusView() as Component);
            groupIndex = 0;
            itemIndex = focused >= 0 ? focused : focusedItem;
        }

        public void SetFocusedItemIndex(int groupIndex, int itemIndex)
        {
            if (this is ListOption option)
            {
                option.FocusItem(itemIndex);
                return;
            }
            focusedItem = itemIndex;
            SetFocusTo(groupIndex, itemIndex);
        }

        public void ScrollTo(int groupIndex, int itemIndex) => SetFocusedItemIndex(groupIndex, itemIndex);

        public bool AutoEditModeEnabled { get; set; }

        public bool StateSelectEnabled { get; set; }

        public bool ClippingEnabled { get; set; }

        public int LastGroupIndex { get; set; }

        public int LastItemIndex { get; set; }

        /// <summary>Leaves the move (edit) mode; the new order is kept when commit is true.</summary>
        public void EditModeExit(bool commit) { }

        /// <summary>Where the item stands, in units: its place in the row (nothing is laid out).</summary>
        public UnitPosition GetItemScreenPosition(int groupIndex, int itemIndex) => new UnitPosition(itemIndex * Math.Max(1, UnitSize.Height), UnitPositionY);

        protected void RaiseItemClickEvent(int itemIndex) =>
            ItemClickEvent?.Invoke(this, new ItemClickEventArgs { GroupIndex = 0, ItemIndex = itemIndex, ItemView = GetChildAt((uint)itemIndex) as Component });

        /// <summary>The focus goes on to the list's focused item (the one it last had focused, else the one set), else
        /// its first.</summary>
        public override void OnFocusGained()
        {
            int index = focusedIndex >= 0 && focusedIndex < items.Count ? focusedIndex : focusedItem;
            if (items.Count > 0)
            {
                SetFocusTo(0, index >= 0 && index < items.Count ? index : 0);
            }
        }
    }
}

namespace Tizen.NUI
{
    public partial class Extents
    {
        public ushort Left
        {
            get => Start;
            set => Start = value;
        }

        public ushort Right
        {
            get => End;
            set => End = value;
        }
    }

    public partial class Layer
    {
        public uint GetChildCount() => ChildCount;
    }
}

namespace Tizen.NUI.BaseComponents
{
    public partial class View
    {
        public uint GetChildCount() => ChildCount;

        /// <summary>This view or the first of its descendants with that name, or null.</summary>
        public View FindChildByName(string name)
        {
            if (Name == name)
            {
                return this;
            }
            foreach (View child in Children)
            {
                if (child.FindChildByName(name) is View found)
                {
                    return found;
                }
            }
            return null;
        }
    }
}

namespace Tizen.TV.FLUX.Component
{
    /// <summary>A list item's thumbnail, texts and info-tray icons; an image "fails" where its file is not there.</summary>
    public abstract partial class ItemBaseView
    {
        private string mainImage;
        private string subImage;

        public string MainImageResourceURL
        {
            get => mainImage;
            set
            {
                if (value == mainImage)
                {
                    return;
                }
                mainImage = value;
                IsMainImageLoadFail = string.IsNullOrEmpty(value) || !global::System.IO.File.Exists(value);
                bool failed = IsMainImageLoadFail;
                // The image loads on its own and reports once it is done.
                Platform.Host.Post(() => MainImageReceivedLoadingState?.Invoke(this, failed ? ImageBox.LoadingStatusTypes.COMPLETED_FAILURE : ImageBox.LoadingStatusTypes.COMPLETED));
            }
        }

        public string SubImageResourceURL
        {
            get => subImage;
            set
            {
                subImage = value;
                IsSubImageLoadFail = string.IsNullOrEmpty(value) || !global::System.IO.File.Exists(value);
            }
        }

        public bool IsMainImageLoadFail { get; set; }

        public bool IsSubImageLoadFail { get; set; }

        public string MainText
        {
            get => Text;
            set => Text = value;
        }

        public string SubText1 { get; set; }

        public List<string> InfoTrayResourceURLList { get; set; }

        public event EventHandler<ImageBox.LoadingStatusTypes> MainImageReceivedLoadingState;

        public virtual void DestroyView()
        {
            Unparent();
        }
    }
}

namespace Tizen.TV.FLUX.Component
{
    /// <summary>The window frame of a flip product: UpdateLayout puts its header and footer layouts on the window.</summary>
    public partial class DesktopWindow : IDisposable
    {
        public bool KeepRatio { get; set; }

        public UnitSize MinimumUnitSize { get; set; }

        public Layout Header { get; set; }

        public Layout Footer { get; set; }

        public void UpdateLayout()
        {
            foreach (Layout part in new[] { Header, Footer })
            {
                if (part != null && part.GetParent() == null)
                {
                    Tizen.NUI.Window.Instance.Add(part);
                }
            }
        }

        public void Dispose() { }
    }
}
