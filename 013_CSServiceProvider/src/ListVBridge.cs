/*
 * Adapts groups of items to a FLUX list bridge. The framework asks it for group and item counts,
 * creates a COMP tile per item and binds each tile to the item at its group and item index. The
 * Add, Insert, Remove, Reset and Clear methods change the nested lists and then send the matching
 * notification so the list view refreshes. The lists passed in are stored by reference, so later
 * edits and clears act on the caller's own lists. Index checks go through GetGroupCount and
 * GetItemCount, which count a null store as zero groups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.NUI.Components;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace CSServiceProvider
{
    internal class ListVBridge<IDATA, COMP> : Bridge where IDATA : class where COMP : ListVTile<IDATA>, new()
    {
        internal bool GroupDividerEnabled { get; set; } = false;
        internal bool ItemDividerEnabled { get; set; } = true;
        internal bool CustomDividerEnabled { get; set; } = false;

        /// <summary>
        /// Outer list is the groups and each inner list is one group's items; it is null after
        /// Clear until a ResetData call sets it again.
        /// </summary>
        private List<List<IDATA>> mDatas;

        public ListVBridge(List<List<IDATA>> datas)
        {
            mDatas = datas;
        }
        /// <summary>
        /// Wraps a flat list as a single group, so the store has one group at index 0.
        /// </summary>
        public ListVBridge(List<IDATA> datas)
        {
            Log.Err("");
            mDatas = new List<List<IDATA>> { datas };
        }

        public void Clear()
        {
            ClearData(notify: false);
            // ClearData empties the lists without notifying, then the store is dropped, so every
            // count and index check afterwards sees zero groups.
            mDatas = null;
        }

        public override Component OnCreateItemView(string viewType)
        {
            Log.Err("");
            var itemView = new COMP();
            return itemView;
        }

        public override void OnBindItemView(Component itemView, int groupIndex, int itemIndex)
        {
            Log.Err($"groupIndex={groupIndex},itemIndex={itemIndex}");

            // Invalid indices are skipped, so the tile keeps whatever content it already had.
            if (!IsValidItemIndex(groupIndex: groupIndex, itemIndex: itemIndex))
            {
                Log.Err("invalid index.");
                return;
            }

            var data = mDatas[groupIndex][itemIndex];
            if (itemView is COMP)
            {
                Log.Err("call OnBindItemView.");
                (itemView as COMP)?.OnBindItemView(data);
            }
        }

        public override void OnDestroyItemView(Component tile)
        {
            if (tile != null)
            {
                tile.Dispose();
            }
        }

        /// <summary>
        /// Every item gets the same size, whatever its group, index or state.
        /// </summary>
        public override UnitSize GetItemSize(int groupIndex, int itemIndex, string state)
        {
            return new UnitSize(-1, 11);
        }

        public override int GetGroupCount()
        {
            return mDatas != null ? mDatas.Count : 0;
        }

        public override int GetItemCount(int groupIndex)
        {
            if (!IsValidGroupIndex(groupIndex: groupIndex))
            {
                return 0;
            }

            return mDatas[groupIndex].Count;
        }

        public override void GetTitleTextProperty(int groupIndex, Dictionary<string, object> propertyMap)
        {
            // Titles are only added when there are at least two groups; a single-group list, or a
            // null store, gets no title properties.
            if (mDatas?.Count > 1)
            {
                propertyMap.Add(key: "Text", value: "Group" + groupIndex.ToString());
                propertyMap.Add(key: "UnitSizeHeight", value: 6);
                propertyMap.Add(key: "PointSize", value: Constant.T28);
                propertyMap.Add(key: "ThemeTextColorChip", value: "CC_Basic170");
                propertyMap.Add(key: "TextWeight", value: "QuavilorOneUI_500");
            }
        }

        public override bool IsNeedGroupDivider(int groupIndex)
        {
            return GroupDividerEnabled;
        }

        public override bool IsNeedItemDivider(int groupIndex, int itemIndex)
        {
            if (!IsValidGroupIndex(groupIndex: groupIndex))
            {
                return false;
            }

            return ItemDividerEnabled;
        }

        /// <summary>
        /// Custom divider properties are only added when CustomDividerEnabled is set; otherwise the
        /// map is left unchanged.
        /// </summary>
        public void GetItemDividerProperty(int groupIndex, int itemIndex, Dictionary<string, object> propertyMap)
        {
            if(CustomDividerEnabled)
            {
                propertyMap.Add(key: "UnitSizeWidth", value: 40);
                propertyMap.Add(key: "MainColorChip", value: "CC_Point5100");
                propertyMap.Add(key: "SubColorChip", value: "CC_Point340");
            }
        }

        protected bool IsValidGroupIndex(int groupIndex)
        {
            if(groupIndex >= 0 && groupIndex < GetGroupCount())
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Goes through GetItemCount, which returns 0 for a bad group, so an invalid group makes
        /// every item index invalid.
        /// </summary>
        public bool IsValidItemIndex(int groupIndex, int itemIndex)
        {
            if(itemIndex >= 0 && itemIndex < GetItemCount(groupIndex: groupIndex))
            {
                return true;
            }

            return false;
        }

        internal IDATA GetData(int groupIndex, int itemIndex)
        {
            if (!IsValidItemIndex(groupIndex: groupIndex, itemIndex: itemIndex))
            {
                return default;
            }

            return mDatas[groupIndex][itemIndex];
        }

        internal void AddData(int groupIndex, IDATA data)
        {
            if (!IsValidGroupIndex(groupIndex: groupIndex))
            {
                return;
            }

            mDatas[groupIndex].Add(data);
            NotifyDataAdded(groupIndex: groupIndex, count: 1);
        }

        internal void AddData(int groupIndex, List<IDATA> datas)
        {
            if (!IsValidGroupIndex(groupIndex: groupIndex))
            {
                return;
            }

            mDatas[groupIndex].AddRange(datas);
            NotifyDataAdded(groupIndex: groupIndex, count: datas.Count);
        }

        /// <summary>
        /// The index must point at an existing item, so inserting at the position equal to the
        /// count is rejected; appending goes through AddData.
        /// </summary>
        internal void InsertData(int groupIndex, int itemIndex, IDATA data)
        {
            if (!IsValidItemIndex(groupIndex: groupIndex, itemIndex: itemIndex))
            {
                return;
            }

            mDatas[groupIndex].Insert(index: itemIndex, item: data);
            NotifyDataInserted(groupIndex: groupIndex, fromItemIndex: itemIndex, notifyResetViews: true);
        }

        internal void RemoveData(int groupIndex, int fromIndex, int removeNum)
        {
            // The range must fit in the group: with 5 items, fromIndex 3 and removeNum 2 gives 5
            // and passes, while removeNum 3 gives 6 and the call returns without change.
            if (!IsValidItemIndex(groupIndex: groupIndex, itemIndex: fromIndex) || (fromIndex + removeNum) > GetItemCount(groupIndex: groupIndex))
            {
                return;
            }

            mDatas[groupIndex].RemoveRange(index: fromIndex, count: removeNum);
            NotifyDataRemoved(groupIndex: groupIndex, fromItemIndex: fromIndex, count: removeNum);
        }

        internal void ResetData(List<List<IDATA>> datas)
        {
            // ClearData empties the previous inner lists in place, so it is skipped when a caller
            // passes any of the same lists again.
            if (mDatas != datas && (mDatas == null || !mDatas.Intersect(datas).Any()))
                ClearData(notify: false);
            mDatas = datas;
            NotifyDataReset(notifyResetViews: true);
        }

        internal void ResetData(List<IDATA> datas)
        {
            // If the store already holds this list, only the outer list is cleared so the list's
            // items survive; otherwise ClearData empties every previous group first.
            if (mDatas == null || !mDatas.Contains(datas))
                ClearData(notify: false);
            else
                mDatas.Clear();
            // Handles a store left null by Clear or never set.
            if (mDatas == null)
                mDatas = new List<List<IDATA>>();
            mDatas.Add(datas);
            NotifyDataReset(notifyResetViews: true);
        }

        internal void ClearData()
        {
            ClearData(notify: true);
        }

        private void ClearData(bool notify)
        {
            if (mDatas == null)
                return;

            // Inner lists are emptied before the outer one, so caller-held references to these
            // lists also end up empty.
            for (int i = 0; i < mDatas.Count; ++i)
            {
                mDatas[i].Clear();
            }
            mDatas.Clear();
            if (notify == true)
                NotifyDataReset(notifyResetViews: true);
        }
    }
}
