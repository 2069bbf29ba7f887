/*
 * Adapts a list of groups, each a list of search result or option models, to the list component
 * that asks this class for counts, view types, views and sizes. GetItemViewType turns each model
 * into an integer string, OnCreateItemView parses that string back to choose a tile class, and
 * OnBindItemView fills the tile and picks its thumbnail. A content item with no thumbnail yet
 * shows a default image and asks CSFWrapper for one after a random delay. One title text is shared
 * by every group, and the public helpers for data, updates and titles act on group 0 only.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX.Component.Extension;

namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// DataBridge is abridge for making view data in List. mDatas is a list of models passed from DataProvider.
    /// </summary>
    class DataBridge: NListBridge
    {
        /// <summary>
        /// Outer list holds groups and inner lists hold items. Some index checks below look only at
        /// group 0.
        /// </summary>
        private List<List<object>> mDatas; //  group/item.
        /// <summary>
        /// Shared by every group title; starts as a single space until SetTitleText replaces it.
        /// </summary>
        private string titleText = " ";
        /// <summary>
        /// Seeded with the launch time and used only to choose the delay for lazy thumbnail
        /// requests.
        /// </summary>
        private RandomNumberGenerator RNG = new RandomNumberGenerator(TimeMgr.GetLaunchedTime());
        /// <summary>
        /// Stores the caller's list object itself, so changes the caller makes show up once
        /// UpdateData or UpdateItem notifies the list.
        /// </summary>
        public DataBridge(List<List<object>> datas)
        {
            mDatas = datas;
        }
        /// <summary>
        /// Wraps a flat list as the single group 0, which GetData, UpdateData and UpdateItem rely
        /// on.
        /// </summary>
        public DataBridge(List<object> datas)
        {
            mDatas = new List<List<object>>{ datas };
        }
        public override string GetItemViewType(int groupIndex, int itemIndex)
        {
            // Bounds are checked against the requested group. Bad indexes or no data give the view type
            // string "-1".
            if (groupIndex < 0 || itemIndex < 0 || mDatas == null || mDatas.Count <= groupIndex || mDatas[groupIndex] == null || mDatas[groupIndex].Count <= itemIndex)
            {
                SearchLogger.Log("-----error groupIndex:[" + groupIndex + "], itemIndex:[" + itemIndex + "], listItemData == null !!!!!!!!!!!!!!!!!!!!!!!!!!! return !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
                // OnCreateItemView parses this back to an integer, and when no case matches it, it
                // builds the default tile.
                return (-1).ToString();
            }

            // Checked before BaseModel, so an object matching both types takes its viewType.
            if (mDatas[groupIndex][itemIndex] is SearchOptionModel option)
            {
                return option.viewType.ToString();
            }

            if (mDatas[groupIndex][itemIndex] is BaseModel model)
            {
                return model.itemViewType.ToString();
            }

            return (-1).ToString();
        }
        public override Component OnCreateItemView(string viewType)
        {
            SearchLogger.Log("viewType = " + viewType);
            // The string must be an integer such as GetItemViewType returns; a non-numeric string
            // makes int.Parse throw FormatException.
            var viewTypeInt = int.Parse(viewType, CultureInfo.InvariantCulture);
            Component itemView = null;
            switch (viewTypeInt)
            {
                case (int)BaseModel.ItemViewType.APPS:
                    {
                        itemView = new AppsThumbView();
                    }
                    break;
                // Several item types share one view class; here CHANNEL and ACTIVE_TUNER both get
                // ChannelThumbView.
                case (int)BaseModel.ItemViewType.CHANNEL:
                case (int)BaseModel.ItemViewType.ACTIVE_TUNER:
                    {
                        itemView = new ChannelThumbView();
                    }
                    break;
                case (int)BaseModel.ItemViewType.PROGRAM:
                case (int)BaseModel.ItemViewType.ACTIVE_TUNER_PROGRAM:
                    {
                        itemView = new ProgramThumbView();
                    }
                    break;
                case (int)BaseModel.ItemViewType.UG_MOVIE:
                case (int)BaseModel.ItemViewType.UG_MEDIA:
                    {
                        itemView = new UGThumbView();
                    }
                    break;
                case (int)BaseModel.ItemViewType.YOUTUBE:
                    {
                        itemView = new YoutubeThumbView();
                    }
                    break;
                case (int)BaseModel.ItemViewType.USB:
                    {
                        itemView = new USBThumbView();
                    }
                    break;
                case (int)BaseModel.ItemViewType.GAME:
                    {
                        itemView = new GameThumbView();
                    }
                    break;
                case (int)BaseModel.ItemViewType.RECENT_GAME:
                    {
                        itemView = new RecentGameThumbView();
                    }
                    break;
                case (int)BaseModel.ItemViewType.RECENT_APPS:
                    {
                        itemView = new RecentAppsThumbView();
                    }
                    break;
                case (int)BaseModel.ItemViewType.RECENT_PROGRAM:
                    {
                        itemView = new RecentProgramThumbView();
                    }
                    break;
                case (int)BaseModel.ItemViewType.RECENT_CHANNEL:
                case (int)BaseModel.ItemViewType.RECENT_YOUTUBE:
                    {
                        itemView = new RecentThumbView();
                    }
                    break;
                // Case labels must be distinct constants, so SEARCH_OPTION_WEB cannot equal any
                // ItemViewType value listed above.
                case SearchOptionModel.SEARCH_OPTION_WEB:
                    { 
                        itemView = new SearchOptionView();
                    }
                    break;
                default:
                    {
                        // Any other value, including "-1", gets a generic ThumbBaseView.
                        itemView = new ThumbBaseView("C_ImageTileBasic_01");
                    }
                    break;
            }
            return itemView;
        }

        public override void OnBindItemView(Component itemView, int groupIndex, int itemIndex)
        {
            // Same bounds check as GetItemViewType; a bind for an index outside the data is logged
            // and skipped.
            if (groupIndex < 0 || itemIndex < 0 || mDatas == null || mDatas.Count <= groupIndex || mDatas[groupIndex] == null || mDatas[groupIndex].Count <= itemIndex)
            {
                SearchLogger.Log("-----error groupIndex:[" + groupIndex + "], itemIndex:[" + itemIndex + "], listItemData == null !!!!!!!!!!!!!!!!!!!!!!!!!!! return !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
                return;
            }
            if (itemView == null)
            {
                SearchLogger.Log("-----error itemView == null !!!!!!!!!!!!!!!!!!!!!!!!!!! return !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
                return;
            }
            // Both the data and the view must be option types; if only one is, control goes to the
            // thumbnail branch, which returns early when the view is not a ThumbBaseView.
            if (mDatas[groupIndex][itemIndex] is SearchOptionModel searchOptionModel && itemView is SearchOptionView view)
            {
                view.BindData(searchOptionModel);
                FunctionProvider.Instance.UpdateLayout(view, "");
            }
            else
            {
                // The as-cast gives null for an item that is not a BaseModel, and that null is
                // passed on to BindItemView.
                BaseModel baseModel = mDatas[groupIndex][itemIndex] as BaseModel;
                ThumbBaseView thuView = itemView as ThumbBaseView;
                if (thuView == null)
                {
                    SearchLogger.Log("-----error itemView is not ThumbBaseView ");
                    return;
                }
                thuView.BindItemView(baseModel);
                if(mDatas[groupIndex][itemIndex] is MyContentModel mContent)
                {
                    // Three cases: no request made and no path gives the default image plus a
                    // delayed request; a finished request with no path keeps the default image; a
                    // known path is shown directly.
                    if (!(mContent.csfModel.thumbnailReqDone) && string.IsNullOrEmpty(mContent.csfModel.thumbnailPath))
                    {
                        //Set Default Image first
                        thuView.MainImageResourceURL = ResourceManager.GetCSFSDefaultThumbnail();
                        // Worked example: if getNext returns 13, then 13 % 8 = 5 and 5 + 2 = 7.
                        var RandomNumber = RNG.getNext() % 8 + 2;   //Range from 2~9
                        // With 7 the delay is 7 * 300 = 2100 ms; tiles bound together thus send
                        // their thumbnail requests at different times.
                        doStartLazyUpdateCSF(thuView,mContent.csfModel,RandomNumber * 300);  //After 600 ~ 2700 ms
                    }
                    else if (string.IsNullOrEmpty(mContent.csfModel.thumbnailPath))
                    {
                        thuView.MainImageResourceURL = ResourceManager.GetCSFSDefaultThumbnail();
                    }
                    else
                    {
                        thuView.MainImageResourceURL = mContent.csfModel.thumbnailPath;
                    }
                }
                else if(mDatas[groupIndex][itemIndex] is UgModel ugModel)
                {
                    // Runs after BindItemView has set MainImageResourceURL; an http address goes
                    // to the download manager, and the tile shows the default image in its place.
                    if(!string.IsNullOrEmpty(thuView.MainImageResourceURL) && thuView.MainImageResourceURL.StartsWith("http"))
                    {
                        //http URL 인 경우 다운로드 받아야함.
                        ImageDownloadManager.Instance.DownloadOnceOnThumbnailBaseView(thuView, thuView.MainImageResourceURL);
                        thuView.MainImageResourceURL = ResourceManager.GetCSFSDefaultThumbnail();   //http URL  Default 이미지로 처리
                    }
                }
            }
            // Raised after every bind that completes, for option views as well as thumbnails; the
            // early returns above skip it.
            SizeChanged?.Invoke(itemView);
        }

        /// <summary>
        /// Declared async void, so OnBindItemView returns at once and the thumbnail request is sent
        /// alone once the delay has passed.
        /// </summary>
        private async void doStartLazyUpdateCSF(ThumbBaseView ti, CSFModel csf, int delay)
        {
            // Delay
            SearchLogger.Log("Do start Lazy Thumbnail Req. delay(ms): " + delay);
            await Task.Delay(delay);
            CSFWrapper.Instance.RequestThumbnail(csf);
        }

        /// <summary>
        /// After the delay, marks the given tile as failed and requests nothing.
        /// </summary>
        private async void testLazyLoading(ThumbBaseView ti,int delay)
        {
            // Delay
            SearchLogger.Log("Do start Lazy Thumbnail Req. delay(ms): " + delay);
            await Task.Delay(delay);
            ti.MarkAsFailed();
        }

        public override void OnDestroyGroupTitle(Component titleView)
        {
            if (titleView != null)
            {
                // Detached from its parent before disposal so it leaves the list's view tree.
                titleView.Unparent();
                titleView.Dispose();
                titleView = null;
            }
        }

        public override void OnDestroyItemView(Component tile)
        {
            if (tile != null)
            {
                (tile as ThumbBaseView)?.DisposeImageItem();
                tile.Dispose();
                tile = null;
            }
        }

        public override int GetGroupCount()
        {
            return mDatas.Count;
        }

        public override int GetItemCount(int groupIndex)
        {
            if (mDatas != null && mDatas.Count > 0)
            {
                SearchLogger.Log("--");
                // Returns the size of the requested group; with no groups the count is zero.
                return mDatas[groupIndex].Count;
            }
            return 0;
        }

        public override Component OnCreateGroupTitle(string titleType)
        {
            // The group title is a single-line text box, aligned left and vertically centred.
            TextBox title = new TextBox("C_TextBoxSingleLine_01")
            {

                 HorizontalAlign = Tizen.NUI.HorizontalAlignment.Begin,
                 VerticalAlign = Tizen.NUI.VerticalAlignment.Center,
                 PointSize = Constant.T28,
                 ThemeTextColorChip = "CC_Basic180",
                 TextWeight = "QuavilorOneUI_600",
                 UnitSize = new UnitSize(126,6),
            };
            return title;
        }

        public override void OnBindGroupTitle(Component titleView, int groupIndex)
        {
            if (titleView is TextBox title)
            {
                // Every group shows the same titleText; groupIndex is not used.
                title.Text = titleText;
            }
        }

        
        public override UnitSize ExpectedItemUnitSize(int groupIndex, int itemIndex)
        {
            // Starts from the 16:9 width and standard height; a BaseModel takes its width from
            // thumbnailWidth by ratio type, and an option item takes its own width.
            int itemWidth = CommonDefine.RESULT_ITEM_UNIT_16_9_W, itemHeight = CommonDefine.RESULT_ITEM_UNIT_H;
            if (mDatas[groupIndex][itemIndex] is BaseModel baseModel)
            {
                itemWidth = ThumbBaseView.thumbnailWidth[baseModel.thumbnailRatioType];
            }
            else if (mDatas[groupIndex][itemIndex] is SearchOptionModel)
            {
                itemWidth = CommonDefine.SEARCH_OPTION_ITEM_W;
               itemHeight = CommonDefine.RESULT_ITEM_UNIT_H;
            }
            SearchLogger.Log("item["+itemIndex+"] -- itemWidth="+ itemWidth+ ", itemHeight"+ itemHeight);
            return new UnitSize(itemWidth, itemHeight);
        }

        public override int GetExpectedWidth(int groupIndex, int itemIndex)
        {
            // The width is worked out in units, as in ExpectedItemUnitSize, then converted to
            // pixels for the current display.
            int unitWidth = CommonDefine.RESULT_ITEM_UNIT_16_9_W; 
            if (mDatas[groupIndex][itemIndex] is BaseModel baseModel)
            {
                unitWidth = ThumbBaseView.thumbnailWidth[baseModel.thumbnailRatioType];
            }
            return DisplayMetrics.Instance.UnitToPixel(unitWidth);
        }

        /// <summary>
        /// groupIndex is ignored because one title is shared by all groups.
        /// </summary>
        public string GetTitleText(int groupIndex)
        {
            return titleText;
        }

        public void SetTitleText(string title)
        {
            titleText = title;
            // Only group 0's title is told to refresh.
            NotifyTitleChanged(0);
        }

        /// <summary>
        /// Reads group 0 only; an index outside it, or no data, gives null.
        /// </summary>
        public object GetData(int itemIndex)
        {
            if (mDatas != null && mDatas.Count > 0 && itemIndex >= 0 && mDatas[0].Count > itemIndex)
            {
                SearchLogger.Log("--");
                return mDatas[0][itemIndex];
            }
            return null;
        }

        public void UpdateData()
        {
            SearchLogger.Log("-----");
            // Marks every item of group 0 as changed, from index 0 for mDatas[0].Count items.
            NotifyDataChanged(0, 0, mDatas[0].Count); // groupIndex = 0
        }

        public void ResetData(List<object> datas)
        {
            // Replaces all groups with this one list as group 0 and asks the list to rebuild
            // everything.
            mDatas = new List<List<object>> { datas };
            NotifyDataReset(true);
        }

        public void UpdateItem(int index)
        {
            SearchLogger.Log("----- start index:" + index);
            // Logs and returns when the index is negative or there is no group 0.
            if(index <0 || mDatas == null || mDatas[0]==null || index> mDatas[0].Count)
            {
                SearchLogger.Log("----- error , return !!!");
                return;
            }
            // Notifies one item, at index, in group 0.
            NotifyDataChanged(0, index, 1); // groupIndex = 0
            SearchLogger.Log("----- end");
        }
    }
}
