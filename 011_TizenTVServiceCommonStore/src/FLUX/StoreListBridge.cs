/*
 * Feeds lists of model groups to the FLUX Bridge, which a list view asks for counts, data and item
 * views. StoreListBridge does the group and index bookkeeping and the range checks. Subclasses
 * choose the item view class in CreateItemView and fill it in LoadItem. Every change through
 * ResetData, AddData, InsertData or MoveData ends in NotifyDataSetChanged, and the lists passed in
 * are held by reference and changed in place.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// The store's bridges: one group of models (ListItemModel) that a list shows, one item view a model, made for
    /// the list's type. Changing the data makes the list's views again.
    /// </summary>
    public abstract class StoreListBridge : Bridge
    {
        /// <summary>
        /// Never null, because the constructor and ResetData both replace null with an empty list.
        /// </summary>
        protected List<List<object>> groups;

        protected StoreListBridge(List<List<object>> data, string name)
        {
            groups = data ?? new List<List<object>>();
            Name = name;
        }

        public string Name { get; }

        public override int GetGroupCount() => groups.Count;

        /// <summary>
        /// An index outside the groups counts as an empty group.
        /// </summary>
        public override int GetItemCount(int groupIndex) => Group(groupIndex)?.Count ?? 0;

        public override object GetData(int groupIndex, int itemIndex)
        {
            List<object> group = Group(groupIndex);
            // Out-of-range indexes give null instead of throwing, and LoadItem then receives that
            // null.
            return group != null && itemIndex >= 0 && itemIndex < group.Count ? group[itemIndex] : null;
        }

        /// <summary>
        /// The view type is ignored, because one bridge makes only one kind of view.
        /// </summary>
        public override Component OnCreateItemView(string viewType) => CreateItemView();

        public override void OnBindItemView(Component itemView, int groupIndex, int itemIndex)
        {
            // Example: Name "Grid" gives "Grid.Item3" for group 0, item 3, and "Grid.Item2.3" for
            // group 2, item 3.
            itemView.Name = Name + ".Item" + (groupIndex > 0 ? groupIndex + "." : "") + itemIndex;
            LoadItem(itemView, GetData(groupIndex, itemIndex), groupIndex, itemIndex);
        }

        protected abstract Component CreateItemView();

        protected abstract void LoadItem(Component itemView, object data, int groupIndex, int itemIndex);

        /// <summary>The list makes its item views again from the data.</summary>
        protected void NotifyDataSetChanged() => NotifyDataReset(false);

        /// <summary>
        /// Reading never adds groups; only GroupToChange does.
        /// </summary>
        private List<object> Group(int groupIndex) => groupIndex >= 0 && groupIndex < groups.Count ? groups[groupIndex] : null;

        private List<object> GroupToChange(int groupIndex)
        {
            // Empty groups are added up to the index: with one group, index 2 adds two. A negative
            // index adds nothing and throws at the indexer.
            while (groups.Count <= groupIndex)
            {
                groups.Add(new List<object>());
            }
            return groups[groupIndex];
        }

        public void ResetData(List<List<object>> data)
        {
            groups = data ?? new List<List<object>>();
            NotifyDataSetChanged();
        }

        public void ResetData(List<object> data)
        {
            ResetData(new List<List<object>> { data ?? new List<object>() });
        }

        public void AddData(int groupIndex, List<object> data)
        {
            // A null data list throws from AddRange before any notice is sent.
            GroupToChange(groupIndex).AddRange(data);
            NotifyDataSetChanged();
        }

        public void InsertData(int groupIndex, object model)
        {
            // The new model goes to the front of the group.
            GroupToChange(groupIndex).Insert(0, model);
            NotifyDataSetChanged();
        }

        public void MoveData(int groupIndex, int fromIndex, int toIndex)
        {
            List<object> group = Group(groupIndex);
            // Any index out of range leaves the data unchanged and sends no notice.
            if (group == null || fromIndex < 0 || fromIndex >= group.Count || toIndex < 0 || toIndex >= group.Count)
            {
                return;
            }
            object model = group[fromIndex];
            // Removing before inserting means toIndex counts in the list without the moved model.
            // Moving 0 to 2 in [a,b,c,d] gives [b,c,a,d].
            group.RemoveAt(fromIndex);
            group.Insert(toIndex, model);
            NotifyDataSetChanged();
        }
    }

    /// <summary>The horizontal lists: screenshots and related apps of the detail page, the settings' installed apps.</summary>
    public class ListHBridge : StoreListBridge
    {
        /// <summary>
        /// Decides the item view class for every item of this bridge.
        /// </summary>
        private readonly CommonDefines.LinearType linearType;

        public ListHBridge(List<List<object>> data, CommonDefines.LinearType type, string title, int groupIndex, string name) : base(data, name)
        {
            linearType = type;
            Title = title;
        }

        public string Title { get; }

        protected override Component CreateItemView()
        {
            switch (linearType)
            {
                case CommonDefines.LinearType.eLinearDetailScreenShot:
                    return new DetailListView.DetailListScreenshotItemView();
                case CommonDefines.LinearType.eLinearDetail:
                    return new DetailListView.DetailListRelatedAppsItemView();
                case CommonDefines.LinearType.eLinearSetting:
                    return new SettingListView.SettingListItemView();
                // Any other linear type gets app tiles.
                default:
                    return new GridAppItemView();
            }
        }

        /// <summary>
        /// Each cast matches only the class CreateItemView made, so exactly one LoadItem runs. The
        /// screenshot and related-apps views also get the indexes.
        /// </summary>
        protected override void LoadItem(Component itemView, object data, int groupIndex, int itemIndex)
        {
            (itemView as DetailListView.DetailListScreenshotItemView)?.LoadItem(data, groupIndex, itemIndex);
            (itemView as DetailListView.DetailListRelatedAppsItemView)?.LoadItem(data, groupIndex, itemIndex);
            (itemView as GridAppItemView)?.LoadItem(data);
            (itemView as SettingListView.SettingListItemView)?.LoadItem(data);
        }
    }

    /// <summary>The grid of a category's apps.</summary>
    public class GridBridge : StoreListBridge
    {
        /// <summary>
        /// The given list becomes group 0 itself, not a copy, so GridViewEx's DataList and this
        /// bridge share it.
        /// </summary>
        public GridBridge(List<object> data, bool isGamerPack, string name) : base(new List<List<object>> { data }, name)
        {
            IsGamerPack = isGamerPack;
        }

        public bool IsGamerPack { get; }

        protected override Component CreateItemView() => new GridAppItemView();

        protected override void LoadItem(Component itemView, object data, int groupIndex, int itemIndex) => (itemView as GridAppItemView)?.LoadItem(data);
    }
}

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>The vertical lists: the apps of the delete popup.</summary>
    public class ListVBridge : StoreListBridge
    {
        private readonly CommonDefines.ListType listType;

        public ListVBridge(List<List<object>> data, CommonDefines.ListType type, string name) : base(data, name)
        {
            listType = type;
        }

        /// <summary>
        /// Only the delete-apps list gets DeleteAppsItemView, and every other type gets app tiles.
        /// LoadItem below matches whichever was made.
        /// </summary>
        protected override Component CreateItemView() => listType == CommonDefines.ListType.eListDeleteApps ? new DeleteAppsItemView() : new GridAppItemView();

        protected override void LoadItem(Component itemView, object data, int groupIndex, int itemIndex)
        {
            (itemView as GridAppItemView)?.LoadItem(data);
            (itemView as DeleteAppsItemView)?.LoadItem(data);
        }
    }
}
