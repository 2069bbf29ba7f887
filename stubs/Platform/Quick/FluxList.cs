// Stand-in for the FLUX toolkit's lists (Tizen.TV.FLUX.Component: ListBase, ListH, Bridge): a list keeps one item
// view a data item, made and bound by its bridge, as its children. Focus on an item raises the list's focus events
// (RaiseFocusEvents); Return on the focused item raises ItemClickEvent. Nothing scrolls or is drawn.
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    public partial class Bridge
    {
        internal ListBase List { get; set; }

        public virtual int GetGroupCount() => 1;

        public virtual int GetItemCount(int groupIndex) => 0;

        public virtual void OnBindItemView(Component itemView, int groupIndex, int itemIndex) { }

        public virtual Component OnCreateItemView(string viewType) => null;

        public virtual void OnDestroyItemView(Component itemView) { }

        /// <summary>
        /// notifyResetViews is ignored here: every item view is destroyed and made again from the
        /// bridge.
        /// </summary>
        public void NotifyDataReset(bool notifyResetViews)
        {
            List?.ResetItems();
            Refresh();
            Owner?.Reload();
        }

        /// <summary>
        /// groupIndex is ignored; items from itemIndex are rebound up to the list's end, so a count
        /// that runs past the end is cut short.
        /// </summary>
        public void NotifyDataChanged(int groupIndex, int itemIndex, int count)
        {
            List?.RebindItems(itemIndex, count);
            Refresh();
            Owner?.Reload();
        }
    }

    public partial class ListBase
    {
        private readonly List<Component> items = new List<Component>();
        private Bridge bridge;
        private int focusedIndex = -1;

        public event EventHandler<ItemClickEventArgs> ItemClickEvent;

        public bool BounceBackEnabled { get; set; }

        public bool LongPressMotionEnabled { get; set; }

        public Extents ClippingOffset { get; set; }

        public int ColumnGap { get; set; }

        public void SetBridge(Bridge bridge)
        {
            if (this.bridge != null) this.bridge.List = null;
            this.bridge = bridge;
            bridge.List = this;
            ResetItems();
        }

        /// <summary>
        /// groupIndex is ignored, and an index outside the items leaves the focus where it was.
        /// </summary>
        public void SetFocusTo(int groupIndex, int itemIndex)
        {
            if (itemIndex >= 0 && itemIndex < items.Count)
            {
                FocusManager.Instance.SetCurrentFocusView(items[itemIndex]);
            }
        }

        internal void ResetItems()
        {
            // The focused position is read before the views go, so focus returns to the same
            // index, or to the last item when the list shrank (focus on 5, 3 items left, focus on
            // 2); an empty list sets no focus.
            bool hadFocus = items.Contains(FocusManager.Instance.GetCurrentFocusView() as Component);
            int focused = items.IndexOf(FocusManager.Instance.GetCurrentFocusView() as Component);
            foreach (Component item in items)
            {
                item.FocusGained -= OnItemFocusGained;
                Remove(item);
                bridge.OnDestroyItemView(item);
            }
            items.Clear();
            int count = bridge.GetItemCount(0);
            for (int i = 0; i < count; i++)
            {
                Component item = bridge.OnCreateItemView(bridge.GetItemViewType(0, i));
                Add(item);
                items.Add(item);
                bridge.OnBindItemView(item, 0, i);
                item.FocusGained += OnItemFocusGained;
                // The items stand in one row, or in rows of SpanCount where that is more than 1 (a grid): Up and Down go
                // to the item a row before or after; where there is none, they leave focus here.
                item.UpFocusableView = SpanCount > 1 && i >= SpanCount ? items[i - SpanCount] : item;
                item.DownFocusableView = item;
                if (item.UpFocusableView != item) item.UpFocusableView.DownFocusableView = item;
            }
            if (hadFocus) SetFocusTo(0, Math.Min(focused, items.Count - 1));
        }

        internal void RebindItems(int itemIndex, int count)
        {
            for (int i = itemIndex; i < itemIndex + count && i < items.Count; i++)
            {
                bridge.OnBindItemView(items[i], 0, i);
            }
        }

        private void OnItemFocusGained(object sender, EventArgs e)
        {
            int previous = focusedIndex;
            focusedIndex = items.IndexOf(sender as Component);
            RaiseFocusEvents(0, previous, focusedIndex, previous >= 0 && previous < items.Count ? items[previous] : null, sender as View);
        }

        public override bool OnKey(Key key)
        {
            int index = items.IndexOf(FocusManager.Instance.GetCurrentFocusView() as Component);
            if (key.State == Key.StateType.Down && key.KeyPressedName == "Return" && index >= 0)
            {
                ItemClickEvent?.Invoke(this, new ItemClickEventArgs { ItemView = items[index], GroupIndex = 0, ItemIndex = index });
                return true;
            }
            return false;
        }

        public enum SelectiveStateType
        {
            Normal,
            Focus,
            Unfocus,
            Select,
        }
    }

    public partial class ListH
    {
        public ListH(string preset = null) : base(preset) { }
    }
}
