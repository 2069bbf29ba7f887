// Stand-in for more of the FLUX UI toolkit's members that the store's screens use (Tizen.TV.FLUX.Component):
// sizes in units, tooltips, icons, progress, list focus and scrolling, bridges that hand a list its data; values are
// kept, lists keep their focused index, nothing is drawn or scrolled.
using System;
using System.Collections.Generic;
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

        public string ThemeBackgroundColorPreset { get; set; }

        public UnitSize MaximumUnitSize { get; set; }

        public ThemeColorCollection ThemeColor { get; } = new ThemeColorCollection();

        public int UnitSizeWidth
        {
            get => UnitSize.Width;
            set => UnitSize = new UnitSize(value, UnitSize.Height);
        }

        public int UnitSizeHeight
        {
            get => UnitSize.Height;
            set => UnitSize = new UnitSize(UnitSize.Width, value);
        }

        public bool IsOnWindow => GetParent() != null;

        public event EventHandler Relayout;

        /// <summary>A named part of the component: its child of that name.</summary>
        public FluxView GetElement(string name) => FindChildByName(name) as FluxView;
    }

    public partial class FluxLayoutParam
    {
        public Extents Padding { get; set; } = new Extents(0, 0, 0, 0);

        public float Weight { get; set; }
    }
}

namespace Tizen.TV.FLUX.Component
{
    public enum UnitCornerRadiusSizeTypes
    {
        None,
        Small,
        Medium,
        Large,
    }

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

        public bool MainImageStrokeEnabled { get; set; }
    }

    public partial class ListV : ListBase
    {
        public ListV(string style = null) : base(style)
        {
            Vertical = true;
        }
    }

    public partial class PopupRight : PopupBase
    {
        public PopupRight(string preset) : base(preset) { }
    }

    public partial class Component
    {
        public bool Disabled { get; set; }

        public bool RoundCornerEnabled { get; set; }

        public UnitCornerRadiusSizeTypes UnitCornerRadiusSizeType { get; set; }

        public PointingBehaviorMode PointingBehavior { get; set; }
    }

    public enum PointingBehaviorMode
    {
        Normal,
        PointingOnly,
        OnlyPointer,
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
        public void UpdateListOptionData(object itemData) { }
    }

    public partial class TextBox
    {
        public bool EnableMarkup { get; set; }

        public HorizontalAlignment HorizontalAlign { get; set; }

        public VerticalAlignment VerticalAlign { get; set; }

        public Color TextColor { get; set; }
    }

    public partial class Header
    {
        public Layout ComponentArea { get; set; } = new Layout();

        public bool ExpandBgWidthToUIArea { get; set; }

        public string MainIcon { get; set; }
    }

    public partial class ImageBox
    {
        public string ResourceUrl { get; set; }
    }

    public partial class ImageTileBasic
    {
        public string MainImageResourceURL { get; set; }

        public event EventHandler<ImageBox.LoadingStatusTypes> MainImageReceivedLoadingState;
    }

    public partial class ProgressCircle
    {
        public float CurrentValue { get; set; }

        public string CurrentValueText { get; set; }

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

    /// <summary>
    /// Hands a list its data: how many groups and items there are, the data of each item and a loaded view for it.
    /// </summary>
    public partial class Bridge
    {
        public ListBase List { get; internal set; }

        public virtual int GetGroupCount() => 1;

        public virtual int GetItemCount(int groupIndex) => 0;

        public virtual object GetData(int groupIndex, int itemIndex) => null;

        /// <summary>A new view for the item, loaded with its data.</summary>
        public virtual View GetItemView(int groupIndex, int itemIndex) => null;

        /// <summary>The list makes its item views again from the data.</summary>
        public void NotifyDataSetChanged() => List?.Reload();
    }

    /// <summary>
    /// A list of item views made by its bridge, in order. The focused item moves with the direction keys of the
    /// list's orientation (both for a grid, SpanCount a row); Return clicks it. Focus changes and clicks are raised.
    /// </summary>
    public partial class ListBase
    {
        private readonly List<Item> items = new List<Item>();
        private Bridge bridge;
        private int focusedGroup;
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

        public event EventHandler<ItemClickEventArgs> ItemClickEvent;

        public bool Vertical { get; set; }

        public int SpanCount { get; set; } = 1;

        public int ColumnGap { get; set; }

        public int RowGap { get; set; }

        public bool PressFeedbackEnabled { get; set; }

        public bool BounceBackEnabled { get; set; }

        public bool ScrollBarEnable { get; set; }

        public string SubtitleMotionType { get; set; }

        public Bridge Bridge => bridge;

        public Bridge GetBridge() => bridge;

        public void SetBridge(Bridge newBridge)
        {
            bridge = newBridge;
            if (bridge != null)
            {
                bridge.List = this;
            }
            Reload();
        }

        /// <summary>Unloads the item views and makes them again from the bridge.</summary>
        public void Reload()
        {
            foreach (Item item in items)
            {
                (item.ItemView as ItemBaseView)?.UnloadItem();
                item.ItemView.Unparent();
            }
            items.Clear();
            for (int g = 0; bridge != null && g < bridge.GetGroupCount(); g++)
            {
                for (int i = 0; i < bridge.GetItemCount(g); i++)
                {
                    View view = bridge.GetItemView(g, i);
                    if (view == null)
                    {
                        continue;
                    }
                    view.Focusable = true;
                    items.Add(new Item { GroupIndex = g, ItemIndex = i, ItemView = view });
                    Add(view);
                }
            }
            if (focusedItem >= items.Count)
            {
                focusedItem = items.Count - 1;
            }
        }

        public List<Item> GetLoadedItems() => new List<Item>(items);

        public Component GetLoadedItemView(int groupIndex, int itemIndex) =>
            items.Find(i => i.GroupIndex == groupIndex && i.ItemIndex == itemIndex)?.ItemView as Component;

        public void GetFocusedItemIndex(out int groupIndex, out int itemIndex)
        {
            groupIndex = focusedGroup;
            itemIndex = focusedItem;
        }

        /// <summary>Moves the focus to that item, where the list has it.</summary>
        public void SetFocusedItemIndex(int groupIndex, int itemIndex)
        {
            int previous = focusedItem;
            focusedGroup = groupIndex;
            focusedItem = itemIndex;
            View view = GetLoadedItemView(groupIndex, itemIndex);
            if (view != null)
            {
                FocusManager.Instance.SetCurrentFocusView(view);
                RaiseListEvent(new ListEventArgs { EventType = ListEventType.FocusChanged, param = new[] { groupIndex, previous, groupIndex, itemIndex } });
                RaiseListEvent(new ListEventArgs { EventType = ListEventType.ItemFocused, param = new[] { groupIndex, itemIndex } });
            }
        }

        public void ScrollTo(int groupIndex, int itemIndex) => SetFocusedItemIndex(groupIndex, itemIndex);

        /// <summary>The focus goes to the list's focused item, else its first.</summary>
        public override void OnFocusGained()
        {
            if (items.Count > 0)
            {
                Item item = items.Find(i => i.GroupIndex == focusedGroup && i.ItemIndex == focusedItem) ?? items[0];
                SetFocusedItemIndex(item.GroupIndex, item.ItemIndex);
            }
        }

        public override bool OnKey(Key key)
        {
            if (bridge == null || key.State != Key.StateType.Down || items.Count == 0)
            {
                return false;
            }
            int index = items.FindIndex(i => i.GroupIndex == focusedGroup && i.ItemIndex == focusedItem);
            int step = key.KeyPressedName switch
            {
                "Right" when !Vertical || SpanCount > 1 => 1,
                "Left" when !Vertical || SpanCount > 1 => -1,
                "Down" when Vertical => Math.Max(1, SpanCount),
                "Up" when Vertical => -Math.Max(1, SpanCount),
                _ => 0,
            };
            if (key.KeyPressedName == "Return" && index >= 0)
            {
                ItemClickEvent?.Invoke(this, new ItemClickEventArgs { GroupIndex = items[index].GroupIndex, ItemIndex = items[index].ItemIndex, ItemView = items[index].ItemView });
                return true;
            }
            if (step == 0 || index < 0)
            {
                return false;
            }
            int next = index + step;
            if (next < 0 || next >= items.Count)
            {
                if (next >= items.Count)
                {
                    RaiseListEvent(new ListEventArgs { EventType = ListEventType.ListBottomReached, param = new[] { focusedGroup, focusedItem } });
                }
                return false;
            }
            SetFocusedItemIndex(items[next].GroupIndex, items[next].ItemIndex);
            return true;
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
                mainImage = value;
                IsMainImageLoadFail = string.IsNullOrEmpty(value) || !global::System.IO.File.Exists(value);
                MainImageReceivedLoadingState?.Invoke(this, IsMainImageLoadFail ? ImageBox.LoadingStatusTypes.COMPLETED_FAILURE : ImageBox.LoadingStatusTypes.COMPLETED);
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
    /// <summary>The window frame of a flip product: its header and footer layouts, kept; nothing is drawn.</summary>
    public partial class DesktopWindow : IDisposable
    {
        public bool KeepRatio { get; set; }

        public UnitSize MinimumUnitSize { get; set; }

        public Layout Header { get; set; }

        public Layout Footer { get; set; }

        public void UpdateLayout() { }

        public void Dispose() { }
    }
}
