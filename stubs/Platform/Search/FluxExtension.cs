// Stand-in for the FLUX lists and their bridges (Tizen.TV.FLUX.Component.Bridge and the extension lists NList and
// NScrollViewV): a list bound to a bridge asks it, whenever the bridge reports a change, for its groups and items,
// has it create and bind a view for each item and keeps those views as its children, in order (the screen that
// `dump` shows). Return on an item raises the list's item click; moving the focus between its items raises its
// list events. Nothing is drawn or animated.
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component.Extension;

namespace Tizen.TV.FLUX.Component
{
    public delegate void ItemSizeChangedHandler(ComponentBase itemView);

    public partial class Bridge
    {
        internal readonly List<IBridgeList> Lists = new List<IBridgeList>();

        /// <summary>Called by the bridge when an item view changed its size.</summary>
        public ItemSizeChangedHandler SizeChanged;

        public virtual string GetItemViewType(int groupIndex, int itemIndex) => "";

        public virtual string GetTitleText(int groupIndex) => "";

        public virtual void GetTitleTextProperty(int groupIndex, Dictionary<string, object> propertyMap) { }

        public virtual UnitSize GetItemSize(int groupIndex, int itemIndex, string state) => null;

        public virtual Component OnCreateGroupTitle(string titleType) => null;

        public virtual void OnBindGroupTitle(Component titleView, int groupIndex) { }

        public virtual void OnDestroyGroupTitle(Component titleView) => titleView?.Dispose();

        public virtual UnitSize ExpectedItemUnitSize(int groupIndex, int itemIndex) => null;

        public virtual int GetExpectedWidth(int groupIndex, int itemIndex) => 0;

        /// <summary>The view of an item, made the way this kind of bridge makes it.</summary>
        internal virtual View CreateItem(int groupIndex, int itemIndex)
        {
            Component view = OnCreateItemView(GetItemViewType(groupIndex, itemIndex));
            if (view != null)
            {
                OnBindItemView(view, groupIndex, itemIndex);
            }
            return view;
        }

        internal virtual void DestroyItem(View view) => OnDestroyItemView(view as Component);

        internal void Refresh()
        {
            foreach (IBridgeList list in Lists.ToList())
            {
                list.Rebuild();
            }
        }

        public void NotifyDataReset() => Refresh();

        public void NotifyTitleChanged(int groupIndex) => Refresh();

        public void NotifyDataInserted(int groupIndex, int itemIndex, int count = 1, bool isPrecreation = false, bool motionEnabled = false) => Refresh();

        public void NotifyDataRemoved(int groupIndex, int itemIndex, int count = 1, bool motionEnabled = false) => Refresh();

        public void NotifyDataChanged(BridgeDataUpdateType type, int itemIndex, int count = 1) => Refresh();
    }

    /// <summary>A list that shows a bridge's items.</summary>
    internal interface IBridgeList
    {
        void Rebuild();
    }

    /// <summary>What the lists share: the bound bridge, the item views by group and index, focus and click.</summary>
    internal class BridgeListCore
    {
        private readonly Component owner;
        private readonly bool focusableItems;
        private readonly List<(int group, int item, View view)> items = new List<(int, int, View)>();

        /// <summary>The items of a list take the focus; the rows of a scroll view hold their own focusable items.</summary>
        public BridgeListCore(Component owner, bool focusableItems = true)
        {
            this.owner = owner;
            this.focusableItems = focusableItems;
        }

        public Bridge Bridge { get; private set; }

        public void Bind(Bridge bridge, IBridgeList list)
        {
            Unbind(list);
            Bridge = bridge;
            bridge?.Lists.Add(list);
            Rebuild();
        }

        public void Unbind(IBridgeList list)
        {
            Bridge?.Lists.Remove(list);
            Clear();
            Bridge = null;
        }

        private void Clear()
        {
            foreach (var entry in items)
            {
                owner.Remove(entry.view);
                Bridge?.DestroyItem(entry.view);
            }
            items.Clear();
        }

        public void Rebuild()
        {
            View focused = FocusManager.Instance.GetCurrentFocusView();
            int focusedItem = items.FindIndex(e => Contains(e.view, focused));
            Clear();
            if (Bridge == null)
            {
                return;
            }
            for (int g = 0; g < Bridge.GetGroupCount(); g++)
            {
                for (int i = 0; i < Bridge.GetItemCount(g); i++)
                {
                    View view = Bridge.CreateItem(g, i);
                    if (view != null)
                    {
                        if (focusableItems)
                        {
                            view.Focusable = true;
                        }
                        owner.Add(view);
                        items.Add((g, i, view));
                    }
                }
            }
            if (focusedItem >= 0 && items.Count > 0)
            {
                View view = items[Math.Min(focusedItem, items.Count - 1)].view;
                FocusManager.Instance.SetCurrentFocusView(view.Focusable ? view : FirstFocusable(view));
            }
        }

        private static bool Contains(View view, View focused)
        {
            for (View v = focused; v != null; v = v.Parent)
            {
                if (v == view) return true;
            }
            return false;
        }

        public View GetItemView(int groupIndex, int itemIndex) => items.FirstOrDefault(e => e.group == groupIndex && e.item == itemIndex).view;

        /// <summary>The group and index of the item that holds the focus, -1 where none does.</summary>
        public bool GetFocused(out int groupIndex, out int itemIndex)
        {
            View focused = FocusManager.Instance.GetCurrentFocusView();
            var entry = items.FirstOrDefault(e => Contains(e.view, focused));
            groupIndex = entry.view == null ? -1 : entry.group;
            itemIndex = entry.view == null ? -1 : entry.item;
            return entry.view != null;
        }

        public bool SetFocusTo(int groupIndex, int itemIndex) => FocusManager.Instance.SetCurrentFocusView(FocusTarget(groupIndex, itemIndex));

        /// <summary>The item's view where it can take the focus, else its first focusable view (an item that is a row
        /// of its own); the first item where there is no such item.</summary>
        public View FocusTarget(int groupIndex, int itemIndex)
        {
            View view = GetItemView(groupIndex, itemIndex) ?? items.FirstOrDefault().view;
            return view == null || view.Focusable ? view : FirstFocusable(view);
        }

        /// <summary>An item that is a row of its own takes the focus on its first focusable view, or where its list
        /// would hand it.</summary>
        private static View FirstFocusable(View view)
        {
            foreach (View child in view.Children)
            {
                View found = child.Focusable ? child : child.FocusTarget != child ? child.FocusTarget : FirstFocusable(child);
                if (found != null) return found;
            }
            return null;
        }

        public int Count => items.Count;
    }
}

namespace Tizen.TV.FLUX.Component.Extension
{
    public enum BridgeDataUpdateType
    {
        ITEM_UPDATE,
        ITEM_INSERT,
        ITEM_REMOVE,
    }

    public enum ScrollTypes
    {
        Normal,
        Align,
        ITEM,
        LAYOUT,
        LIST,
        MainMenu,
        StoreAds,
    }

    public partial class NListBridge : Bridge
    {
        public partial class ListInformation
        {
            public bool FixedFocus { get; set; }
        }

        public ListInformation ListInfo { get; } = new ListInformation();
    }

    /// <summary>The bridge of a scroll view: its items are made by OnCreateItem and bound by OnBindItem.</summary>
    public partial class ScrollViewBridge : Bridge
    {
        public virtual ComponentBase OnCreateItem(string viewType) => null;

        public virtual void OnBindItem(ComponentBase itemView, int groupIndex, int itemIndex) { }

        public virtual void OnDestroyItem(ComponentBase itemView) => itemView?.Dispose();

        public virtual void OnUnBindItemView(string itemViewType, Component itemView) { }

        public virtual ScrollTypes GetScrollType(int groupIndex, int itemIndex) => ScrollTypes.Normal;

        public virtual int GetUnitOffset(int groupIndex, int itemIndex) => 0;

        public virtual bool IsItemUnbindable(int groupIndex, int itemIndex) => true;

        public virtual bool IsItemFocusable(int groupIndex, int itemIndex) => true;

        internal override View CreateItem(int groupIndex, int itemIndex)
        {
            ComponentBase view = OnCreateItem(GetItemViewType(groupIndex, itemIndex));
            if (view != null)
            {
                OnBindItem(view, groupIndex, itemIndex);
            }
            return view;
        }

        internal override void DestroyItem(View view)
        {
            OnUnBindItemView(view?.Name, view as Component);
            OnDestroyItem(view as ComponentBase);
        }
    }

    /// <summary>A list of a bridge's items, in a row (the search result rows, the recent lists, the option rows).</summary>
    public partial class NList : Component, IBridgeList
    {
        public enum ListEventType
        {
            FOCUSED,
            FOCUS_LOST,
            CLICKED,
            OnMove,
            Focus,
            FocusChanged,
            HoverPostChanged,
            ItemClicked,
            SelectDown,
            SelectHold,
            SelectedItem,
            LIST_ITEM_FOCUSED,
            LIST_ITEM_UNFOCUSED,
            LIST_GROUP_FOCUSED,
            LIST_SCROLLED,
        }

        public partial class ListEventArgs : EventArgs
        {
            public ListEventType EventType { get; set; }

            /// <summary>{previous group, previous item, group, item}.</summary>
            public int[] param { get; set; } = { -1, -1, -1, -1 };
        }

        public partial class ItemClickEventArgs : EventArgs
        {
            public string Type { get; set; } = "Execute";
            public int GroupIndex { get; set; }
            public int ItemIndex { get; set; }
        }

        private readonly BridgeListCore core;
        private int focusedGroup = -1;
        private int focusedItem = -1;
        private int lastGroup = -1;
        private int lastItem = -1;

        public NList() : this(null) { }

        internal override Placing Places => Placing.Row;

        public NList(string style, string name = null) : base(style)
        {
            core = new BridgeListCore(this);
            FocusManager.Instance.FocusChanged += OnFocusChanged;
        }

        public event EventHandler<ListEventArgs> ListEvent;

        public event EventHandler<ItemClickEventArgs> ItemClickEvent;

        void IBridgeList.Rebuild() => core.Rebuild();

        public void SetBridge(Bridge bridge) => core.Bind(bridge, this);

        public void BindBridge(Bridge bridge) => core.Bind(bridge, this);

        public void UnbindBridge() => core.Unbind(this);

        public Bridge GetBridge() => core.Bridge;

        public View GetLoadedItemView(int groupIndex, int itemIndex) => core.GetItemView(groupIndex, itemIndex);

        public void GetFocusedItemIndex(out int groupIndex, out int itemIndex) => core.GetFocused(out groupIndex, out itemIndex);

        public bool SetFocusTo(int groupIndex, int itemIndex) => core.SetFocusTo(groupIndex, itemIndex);

        /// <summary>Given the focus, the list hands it to the item it last had focused (the first where none).</summary>
        internal override View FocusTarget => Focusable ? this : core.FocusTarget(lastGroup, lastItem);

        private void OnFocusChanged(object sender, FocusManager.FocusChangedEventArgs e)
        {
            if (Disposed) return;
            bool inList = core.GetFocused(out int group, out int item);
            if (inList && (group != focusedGroup || item != focusedItem))
            {
                int[] param = { focusedGroup, focusedItem, group, item };
                bool entered = focusedItem < 0;
                focusedGroup = lastGroup = group;
                focusedItem = lastItem = item;
                if (entered)
                {
                    ListEvent?.Invoke(this, new ListEventArgs { EventType = ListEventType.Focus, param = param });
                }
                ListEvent?.Invoke(this, new ListEventArgs { EventType = ListEventType.FOCUSED, param = param });
                ListEvent?.Invoke(this, new ListEventArgs { EventType = ListEventType.LIST_ITEM_FOCUSED, param = param });
                ListEvent?.Invoke(this, new ListEventArgs { EventType = ListEventType.OnMove, param = param });
                ListEvent?.Invoke(this, new ListEventArgs { EventType = ListEventType.SelectedItem, param = param });
                if (entered)
                {
                    // The focus moved into the list from another view.
                    ListEvent?.Invoke(this, new ListEventArgs { EventType = ListEventType.FocusChanged, param = param });
                }
            }
            else if (!inList && focusedItem >= 0)
            {
                int[] param = { focusedGroup, focusedItem, -1, -1 };
                focusedGroup = focusedItem = -1;
                ListEvent?.Invoke(this, new ListEventArgs { EventType = ListEventType.FOCUS_LOST, param = param });
                ListEvent?.Invoke(this, new ListEventArgs { EventType = ListEventType.LIST_ITEM_UNFOCUSED, param = param });
                ListEvent?.Invoke(this, new ListEventArgs { EventType = ListEventType.SelectedItem, param = param });
            }
        }

        public override bool OnKey(Key key)
        {
            if (key.State == Key.StateType.Down && key.KeyPressedName == "Return" && core.GetFocused(out int group, out int item))
            {
                int[] param = { group, item, group, item };
                ListEvent?.Invoke(this, new ListEventArgs { EventType = ListEventType.CLICKED, param = param });
                ListEvent?.Invoke(this, new ListEventArgs { EventType = ListEventType.ItemClicked, param = param });
                ItemClickEvent?.Invoke(this, new ItemClickEventArgs { GroupIndex = group, ItemIndex = item });
                return true;
            }
            return false;
        }

        protected override void Dispose(DisposeTypes type)
        {
            FocusManager.Instance.FocusChanged -= OnFocusChanged;
            base.Dispose(type);
        }
    }

    /// <summary>The vertical scroll view of the search pages: one row a bridge item.</summary>
    public partial class NScrollViewV : Component, IBridgeList
    {
        private readonly BridgeListCore core;

        public NScrollViewV() : this(null) { }

        public NScrollViewV(string style) : base(style)
        {
            core = new BridgeListCore(this, false);
        }

        void IBridgeList.Rebuild() => core.Rebuild();

        public void SetBridge(Bridge bridge) => core.Bind(bridge, this);

        public void BindBridge(Bridge bridge) => core.Bind(bridge, this);

        public void UnbindBridge() => core.Unbind(this);

        public Bridge GetBridge() => core.Bridge;

        public View GetLoadedItemView(int groupIndex, int itemIndex) => core.GetItemView(groupIndex, itemIndex);

        public void GetFocusedItemIndex(out int groupIndex, out int itemIndex) => core.GetFocused(out groupIndex, out itemIndex);

        /// <summary>Focuses the row and raises SelectDown with its view, as the toolkit's scroll view does.</summary>
        public bool SetFocusTo(int groupIndex, int itemIndex)
        {
            bool moved = core.SetFocusTo(groupIndex, itemIndex) && core.GetFocused(out groupIndex, out itemIndex);
            object[] row = { core.GetItemView(groupIndex, itemIndex) };
            if (moved) ListEvent?.Invoke(this, new NList.ListEventArgs { EventType = NList.ListEventType.SelectDown, data = row });
            return moved;
        }

        /// <summary>Up and Down move the focus to the row above or below that can take it.</summary>
        public override bool OnKey(Key key)
        {
            int step = key.KeyPressedName == "Down" ? 1 : key.KeyPressedName == "Up" ? -1 : 0;
            if (key.State != Key.StateType.Down || step == 0 || !core.GetFocused(out int group, out int item))
            {
                return false;
            }
            for (int i = item + step; i >= 0 && i < core.Count; i += step)
            {
                if (core.GetItemView(group, i) != null && SetFocusTo(group, i))
                {
                    return true;
                }
            }
            return false;
        }
    }

    public partial class ClippingArea : Component
    {
    }
}
