/*
 * Supplies a FLUX list with its groups, item views and item sizes from a list of lists of models.
 * Each group is one list passed in by a caller. Only SearchOptionModel items whose viewType is
 * SEARCH_OPTION_SETTINGS get a SearchOptionView and a non-zero size. The list asks for the view
 * type, passes that string to OnCreateItemView, and then calls OnBindItemView to fill the view.
 * SetTitleText and ResetData change the shared state and then notify the list to refresh.
 */
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using System.Collections.Generic;
using Tizen.NUI;
using System.Globalization;

namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// Bridge that provides search option item view.
    /// </summary>
    internal class SearchOptionsBridge : Bridge
    {
        /// <summary>
        /// The outer index is the group index and the inner index is the item index. The
        /// constructor and ResetData each leave exactly one group here, so group 0 is the only
        /// group.
        /// </summary>
        private List<List<object>> mDatas = new List<List<object>>();
        /// <summary>
        /// GetTitleTextProperty returns this for every group until SetTitleText replaces it.
        /// </summary>
        private string titleText = " ";

        /// <summary>
        /// Constructor
        /// </summary>
        public SearchOptionsBridge(List<object> datas)
        {
            mDatas.Add(datas);
        }

        /// <summary>
        /// Returns the model's numeric viewType as text, which OnCreateItemView parses back with
        /// the invariant culture. An item that is not a SearchOptionModel is logged and gets an
        /// empty string.
        /// </summary>
        public override string GetItemViewType(int groupIndex, int itemIndex)
        {
            SearchOptionModel data = mDatas[groupIndex][itemIndex] as SearchOptionModel;
            if (data == null)
            {
                SearchLogger.Log($"-----error mDatas[{groupIndex}][{itemIndex}] == null !!!!!!!!!!!!!!!!!!!!!!!!!!! return !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
                return "";
            }
            return data.viewType.ToString();
        }

        /// <summary>
        /// override the function
        /// </summary>
        public override Component OnCreateItemView(string viewType)
        {
            SearchLogger.Log("viewType = " + viewType);
            int viewTypeInt = int.Parse(viewType, CultureInfo.InvariantCulture);
            Component tile = null;
            if (viewTypeInt == CommonDefine.ItemViewType.SEARCH_OPTION_SETTINGS)
            {
                tile = new SearchOptionView();
            }

            return tile;
        }

        /// <summary>
        /// override the function
        /// </summary>
        public override void OnDestroyItemView(Component tile)
        {
            if (tile != null)
            {
                tile.Dispose();
                tile = null;
            }
        }

        /// <summary>
        /// override the function
        /// </summary>
        public override void OnBindItemView(Component itemView, int groupIndex, int itemIndex)
        {
            if (itemView == null)
            {
                SearchLogger.Log("-----error itemView == null !!!!!!!!!!!!!!!!!!!!!!!!!!! return !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
                return;
            }
            var model = mDatas[groupIndex][itemIndex] as SearchOptionModel;
            if (model != null)
            {
                if (model.viewType == CommonDefine.ItemViewType.SEARCH_OPTION_SETTINGS)
                {
                    var view = itemView as SearchOptionView;
                    if (view != null)
                    {
                        view.BindData(model);
                    }
                }
            }
        }

        public override int GetGroupCount()
        {
            return mDatas.Count;
        }

        public override int GetItemCount(int groupIndex)
        {
            return mDatas[groupIndex].Count;
        }

        public override void GetTitleTextProperty(int groupIndex, Dictionary<string, object> propertyMap)
        {
            propertyMap.Add("Text", titleText);
        }

        /// <summary>
        /// override the function
        /// </summary>
        public override UnitSize GetItemSize(int groupIndex, int itemIndex, string state)
        {
            // Settings items are SEARCH_OPTION_ITEM_W by RESULT_ITEM_UNIT_H units; anything else
            // falls through to a 0 by 0 size.
            SearchOptionModel dataItem = mDatas[groupIndex][itemIndex] as SearchOptionModel;
            if (dataItem != null)
            {
                int viewType = dataItem.viewType;
                if (viewType == CommonDefine.ItemViewType.SEARCH_OPTION_SETTINGS)
                {
                    var unitIndex = new UnitSize(CommonDefine.SEARCH_OPTION_ITEM_W, CommonDefine.RESULT_ITEM_UNIT_H);
                    return unitIndex;
                }
            }
            return new UnitSize(0, 0);
        }

        public void SetTitleText(string title)
        {
            titleText = title;
            // Only group 0 is refreshed, which covers the single group this bridge holds.
            NotifyTitleChanged(0);
        }

        public void ResetData(List<object> datas)
        {
            // The old inner lists are emptied in place, so a list a caller handed in earlier, such
            // as the one given to the constructor, is emptied as well. Passing that same list here
            // would therefore leave the group empty.
            foreach (var i in mDatas)
            {
                i.Clear();
            }
            mDatas.Clear();
            mDatas.Add(datas);
            NotifyDataReset(true);
        }
     }
}
