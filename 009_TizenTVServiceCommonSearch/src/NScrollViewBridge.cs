/*
 * Feeds a FLUX scroll view with one group of rows, each described by an NScrollViewData record
 * whose Type string picks the component, its expected size and how its data is bound. The view
 * asks this bridge for counts, view types and expected sizes, then calls OnCreateItem to build an
 * empty component for a type and OnBindItem to size and fill it, and OnDestroyItem to dispose it.
 * The record list is held by reference, and ResetData, InsertData and RemoveData change it and
 * then call the matching notify method. Voice hints are fetched on first need into hintList and
 * shared by the banner row and the screen-reader prefix text.
 */
using System;
using System.Collections.Generic;
using Tizen.TV;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX.Component.Extension;
using Tizen.TV.System;
using static Tizen.TV.Service.CommonSearch.ResultList;

namespace Tizen.TV.Service.CommonSearch
{
    class NScrollViewBridge : ScrollViewBridge
    {
        /// <summary>
        /// One record per row of the only group, so an item index is also the list index. The
        /// constructor replaces this initial list with the caller's list. If that list is null,
        /// GetGroupCount reports 0 and every index check fails.
        /// </summary>
        private List<NScrollViewData> mDatas = new List<NScrollViewData>();
        /// <summary>
        /// Null until the first banner bind or TTS prefix build.
        /// GetVoiceHintRandomlyWithCheckingCondition then fills it through its out parameter, and
        /// the same list is reused afterwards.
        /// </summary>
        private List<string> hintList;

        /// <summary>
        /// These handlers are copied onto GotoTop, ResultList and PartialResultList items at bind
        /// time. Set them before rows bind, because an item already bound keeps the delegate it
        /// received until it is bound again.
        /// </summary>
        public GotoTop.MoveToTopDelegator GotoTopHandler;
        public ListEventDelegator ListEventHandler;
        public PartialResultList.ListEventDelegator PListEventHandler;

        /// <summary>
        /// Keeps the caller's list itself rather than a copy. InsertData and RemoveData therefore
        /// also change the caller's list, and direct edits by the caller are not announced to the
        /// view.
        /// </summary>
        public NScrollViewBridge(List<NScrollViewData> datas)
        {
            mDatas = datas;
        }

        /// <summary>
        /// Swaps in a whole new record list, then calls NotifyDataReset so the view learns that
        /// every row may have changed.
        /// </summary>
        public void ResetData(List<NScrollViewData> datas)
        {
            mDatas = datas;
            NotifyDataReset();
        }

        /// <summary>
        /// Builds an empty component for a type string returned by GetItemViewType. Result and
        /// USBResult both get a ResultList. Any unknown string, including "Error" for a bad index,
        /// falls to GotoTop, so result is never null when the layout lines run.
        /// </summary>
        override public ComponentBase OnCreateItem(string viewType)
        {
            SearchLogger.Log("viewType = " + viewType);
            ComponentBase result = null;
            switch (viewType)
            {
                case NScrollViewData.Types.Banner:
                    {
                        result = new VoiceHintBanner();
                        break;
                    }
                case NScrollViewData.Types.RecentViewed:
                    {
                        result = new RecentSearchSelectionList();
                        break;
                    }
                case NScrollViewData.Types.UG:
                    {
                        result = new UgList();
                        break;
                    }
                case NScrollViewData.Types.RecentSearched:
                    {
                        result = new RecentSearchKeywordList();
                        break;
                    }
                case NScrollViewData.Types.SearchOption:
                    {
                        result = new SearchOptionsList();
                        break;
                    }
                case NScrollViewData.Types.GotoTop:
                    {
                        result = new GotoTop();
                        break;
                    }
                case NScrollViewData.Types.Result:
                    {
                        result = new ResultList();
                        break;
                    }
                case NScrollViewData.Types.USBResult:
                    {
                        result = new ResultList();
                        break;
                    }
                case NScrollViewData.Types.PartialResult:
                    {
                        result = new PartialResultList();
                        break;
                    }
                case NScrollViewData.Types.Loading:
                    {
                        result = new SearchLoading();
                        break;
                    }
                case NScrollViewData.Types.NoResult:
                    {
                        result = new SearchNoResult();
                        break;
                    }
                case NScrollViewData.Types.NoResultPartial:
                    {
                        result = new SearchNoResultPartial();
                        break;
                    }
                default:
                    {
                        result = new GotoTop();
                        break;
                    }
            }
            
            // Both policies fill the parent, so the component takes the cell the scroll view gives
            // it. Unit sizes are set later, in OnBindItem.
            result.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            result.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;

            return result;
        }

        /// <summary>
        /// Binds the record at itemIndex to a recycled or new component; groupIndex is only used
        /// for validation. The type tests run in order and the first match wins, so a component
        /// that matches ContentListBase never reaches the later branches.
        /// </summary>
        override public void OnBindItem(ComponentBase itemView, int groupIndex, int itemIndex)
        {
            SearchLogger.Log("groupIndex = " + groupIndex.ToString());
            SearchLogger.Log("itemIndex = " + itemIndex.ToString());


            // A bad index returns before any sizing, so the item keeps its previous size and
            // SizeChanged is not raised.
            if (IsValidItemIndex(groupIndex, itemIndex) == false)
            {
                return;
            }
            
            var data = mDatas[itemIndex];
            
            if(itemView is VoiceHintBanner hintBanner)
            {
                hintBanner.UnitSizeHeight = CommonDefine.LANDING_PAGE_BANNER_H;
                
                // Reuses hints already fetched by GetFirstInLaningPageTTS or an earlier banner
                // bind, so the banner and the spoken prefix show the same hints.
                if(hintList == null)
                    VoiceHintCollection.Instance.GetVoiceHintRandomlyWithCheckingCondition(out hintList);

                hintBanner.BindData(hintList);
            }
            else if(itemView is GotoTop gotoTop)
            {
                gotoTop.UnitSizeHeight = CommonDefine.RESULT_VIEW_GOTO_TOP_LAYOUT_UNIT_H;
                gotoTop.GotoTopHandler = GotoTopHandler;
            }
            else if (itemView is ContentListBase contentList)
            {
                SearchLogger.Log("Title : " + data.Title);
                contentList.UnitSizeHeight = CommonDefine.LANDING_PAGE_CONTENT_LIST_H;

                // ResultList rows take their name and event handler from the record and the
                // bridge. Other content lists instead get the spoken prefix and use the record
                // title as their Name.
                if (itemView is ResultList resultList)
                {
                    resultList.SetListName(data.listName);
                    resultList.ListEventHandler = ListEventHandler;
                }
                else
                {
                    contentList.firstInLandingPageTtsPrefix = GetFirstInLaningPageTTS();
                    contentList.Name = data.Title;
                }

                // On the first bind, a DataBridge is created over the record's Datas with
                // FixedFocus on. On a later bind of the same component, the existing bridge is
                // kept and only its title and data are reset.
                if (contentList.GetBridge() == null)
                {
                    DataBridge newContentBridge = new DataBridge(data.Datas);
                    newContentBridge.ListInfo.FixedFocus = true;
                    contentList.SetBridge(newContentBridge);
                    newContentBridge.SetTitleText(data.Title);
                }
                else
                {
                    DataBridge curContentBridge = contentList.GetBridge();
                    if (curContentBridge != null)
                    {
                        SearchLogger.Log("Title : " + data.Title);
                        curContentBridge.SetTitleText(data.Title);
                        curContentBridge.ResetData(data.Datas);
                    }
                }

            }
            else if (itemView is PartialResultList partialResultList)
            {
                SearchLogger.Log("Title : " + data.Title);
                partialResultList.UnitSizeHeight = CommonDefine.NSCROLLVIEW_ITEM_RESULT_PARTIAL_H;
                partialResultList.ListEventHandler = PListEventHandler;
                // Same create-or-reset pattern as the content lists, but height and event handler
                // come from the partial-result settings.
                if (partialResultList.GetBridge() == null)
                {
                    DataBridge newContentBridge = new DataBridge(data.Datas);
                    newContentBridge.ListInfo.FixedFocus = true;
                    partialResultList.SetBridge(newContentBridge);
                    newContentBridge.SetTitleText(data.Title);
                }
                else
                {
                    DataBridge curContentBridge = partialResultList.GetBridge();
                    if (curContentBridge != null)
                    {
                        SearchLogger.Log("Title : " + data.Title);
                        curContentBridge.SetTitleText(data.Title);
                        curContentBridge.ResetData(data.Datas);
                    }
                }
            }
            else if (itemView is RecentSearchKeywordList recentSearchList)
            {
                recentSearchList.UnitSizeHeight = CommonDefine.RECENT_KEYWORD_LIST_H;
                recentSearchList.firstInLandingPageTtsPrefix = GetFirstInLaningPageTTS();

                // Only fills a HistoryBridge the component already holds; no bridge is created
                // here.
                HistoryBridge bridge = recentSearchList.GetBridge();
                if (bridge != null)
                {
                    bridge.SetTitleText(data.Title);
                    bridge.ResetData(data.Datas);
                }
            }
            else if(itemView is SearchOptionsList)
            {
                itemView.UnitSizeHeight = CommonDefine.SEARCH_OPTIONS_LIST_H;
            }
            else if (itemView is SearchLoading)
            {
                itemView.UnitSizeHeight = CommonDefine.NSCROLLVIEW_ITEM_LOADING_H;
            }
            else if(itemView is SearchNoResult searchNoResult)
            {
                itemView.UnitSizeHeight = CommonDefine.NSCROLLVIEW_ITEM_NO_RESULT_H;
                searchNoResult.ResetText(GetNoResultText());
            }
            else if (itemView is SearchNoResultPartial searchNoResultPartial)
            {
                itemView.UnitSizeHeight = CommonDefine.NSCROLLVIEW_ITEM_NO_RESULT_PARTIAL_H;
                searchNoResultPartial.ResetText(GetNoResultText());
            }
            
            // The width is applied to every component that reaches this point, including types
            // none of the branches matched. UpdateLayout runs before SizeChanged, so subscribers
            // see the new layout.
            itemView.UnitSizeWidth = CommonDefine.SCREEN_W;
            
            itemView.UpdateLayout();

            SizeChanged?.Invoke(itemView);
        }

        /// <summary>
        /// Disposes the component the view is discarding; a null item is skipped.
        /// </summary>
        override public void OnDestroyItem(ComponentBase itemView)
        {
            SearchLogger.Log("start");
            if(itemView != null)
                itemView.Dispose();
        }

        /// <summary>
        /// Unbinding only logs. Bridges stay attached to the component, which is why OnBindItem
        /// checks GetBridge and reuses the bridge it finds.
        /// </summary>
        override public void OnUnBindItemView(string itemViewType, Tizen.TV.FLUX.Component.Component itemView)
        {
            SearchLogger.Log("start");
        }

        /// <summary>
        /// There is exactly one group while a list is present and none when it is null.
        /// </summary>
        override public int GetGroupCount()
        {
            if(mDatas == null)
                return 0;

            return 1;
        }

        /// <summary>
        /// For the only valid group, index 0, this is the record count; any other group index gives
        /// 0.
        /// </summary>
        override public int GetItemCount(int groupIndex)
        {
            if (IsValidGroupIndex(groupIndex) == false)
                return 0;

            return mDatas.Count;
        }

        /// <summary>
        /// This method, GetUnitOffset and IsItemFocusable index the list directly, so callers must
        /// pass a valid index. An out-of-range index throws ArgumentOutOfRangeException.
        /// </summary>
        override public ScrollTypes GetScrollType(int groupIndex, int itemIndex)
        {
            return mDatas[itemIndex].ScrollType;
        }

        override public int GetUnitOffset(int groupIndex, int itemIndex)
        {
            return mDatas[itemIndex].UnitOffset;
        }

        /// <summary>
        /// "Error" matches no Types constant, so OnCreateItem builds a GotoTop for it and
        /// ExpectedItemUnitSize gives 0 by 0 for the same index.
        /// </summary>
        override public string GetItemViewType(int groupIndex, int itemIndex)
        {
            if (IsValidItemIndex(groupIndex, itemIndex) == false)
                return "Error";
            return mDatas[itemIndex].Type;
        }
        /// <summary>
        /// Rows 0 to 3 are never reported as unbindable; rows from index 4 on are. For example,
        /// index 3 gives false and index 4 gives true.
        /// </summary>
        override public bool IsItemUnbindable(int groupIndex, int itemIndex)
        {
            return itemIndex > 3;
        }

        override public bool IsItemFocusable(int groupIndex, int itemIndex)
        {
            return mDatas[itemIndex].Focusable;
        }

        /// <summary>
        /// Gives the size the view plans with before binding; an invalid index gives 0 by 0.
        /// OnBindItem sets heights from separate constants for several types, such as
        /// LANDING_PAGE_BANNER_H for the banner, so a height change may need both places.
        /// </summary>
        override public UnitSize ExpectedItemUnitSize(int groupIndex, int itemIndex)
        {
            if (IsValidItemIndex(groupIndex, itemIndex) == false)
                return new UnitSize(0, 0);

            switch (mDatas[itemIndex].Type)
            {
                case NScrollViewData.Types.Banner:
                    return new UnitSize(CommonDefine.SCREEN_W, CommonDefine.NSCROLLVIEW_ITEM_BANNER_H);
                case NScrollViewData.Types.RecentViewed:
                    return new UnitSize(CommonDefine.SCREEN_W, CommonDefine.NSCROLLVIEW_ITEM_RECENT_VIEWED_H);
                case NScrollViewData.Types.UG:
                    return new UnitSize(CommonDefine.SCREEN_W, CommonDefine.NSCROLLVIEW_ITEM_UG_H);
                case NScrollViewData.Types.RecentSearched:
                    return new UnitSize(CommonDefine.SCREEN_W, CommonDefine.NSCROLLVIEW_ITEM_RECENT_SEARCHED_H);
                case NScrollViewData.Types.SearchOption:
                    return new UnitSize(CommonDefine.SCREEN_W, CommonDefine.NSCROLLVIEW_ITEM_SEARCH_OPTION_H);
                case NScrollViewData.Types.GotoTop:
                    return new UnitSize(CommonDefine.SCREEN_W, CommonDefine.NSCROLLVIEW_ITEM_GOTO_TOP_H);
                case NScrollViewData.Types.Result:
                    return new UnitSize(CommonDefine.SCREEN_W, CommonDefine.NSCROLLVIEW_ITEM_RESULT_H);
                case NScrollViewData.Types.USBResult:
                    return new UnitSize(CommonDefine.SCREEN_W, CommonDefine.NSCROLLVIEW_ITEM_RESULT_H);
                case NScrollViewData.Types.PartialResult:
                    return new UnitSize(CommonDefine.SCREEN_W, CommonDefine.NSCROLLVIEW_ITEM_RESULT_PARTIAL_H);
                case NScrollViewData.Types.Loading:
                    return new UnitSize(CommonDefine.SCREEN_W, CommonDefine.NSCROLLVIEW_ITEM_LOADING_H);
                case NScrollViewData.Types.NoResult:
                    return new UnitSize(CommonDefine.SCREEN_W, CommonDefine.NSCROLLVIEW_ITEM_NO_RESULT_H);
                case NScrollViewData.Types.NoResultPartial:
                    return new UnitSize(CommonDefine.SCREEN_W, CommonDefine.NSCROLLVIEW_ITEM_NO_RESULT_PARTIAL_H);
                default:
                    return new UnitSize(CommonDefine.SCREEN_W, CommonDefine.NSCROLLVIEW_ITEM_CONTENT_H);
            }
        }
        
        /// <summary>
        /// Accepts only an index that already exists, from 0 to Count minus 1, so appending at
        /// Count is ignored. With 3 rows, InsertData(1, d) moves old rows 1 and 2 to 2 and 3, and
        /// InsertData(3, d) does nothing.
        /// </summary>
        internal void InsertData(int itemIndex, NScrollViewData data)
        {
            if (IsValidItemIndex(0, itemIndex) == false)
                return;

            mDatas.Insert(itemIndex, data);
            NotifyDataInserted(0, itemIndex, 1, false, false);
        }

        /// <summary>
        /// Requires a valid start and fromIndex + removeNum &lt;= count. With 5 rows, RemoveData(3,
        /// 2) removes rows 3 and 4, while RemoveData(3, 3) is ignored. A removeNum of 0 removes
        /// nothing but still notifies. A negative removeNum passes the check, and RemoveRange then
        /// throws.
        /// </summary>
        internal void RemoveData(int fromIndex, int removeNum)
        {
            if (IsValidItemIndex(0, fromIndex) == false || (fromIndex + removeNum) > GetItemCount(0))
                return;

            mDatas.RemoveRange(fromIndex, removeNum);
            NotifyDataRemoved(0, fromIndex, removeNum, true);
        }

        /// <summary>
        /// Returns null instead of throwing for an index outside the list.
        /// </summary>
        internal NScrollViewData GetData(int groupIndex, int itemIndex)
        {
            if (IsValidItemIndex(groupIndex, itemIndex) == false)
                return null;

            return mDatas[itemIndex];
        }

        protected bool IsValidGroupIndex(int groupIndex)
        {
            if (0 <= groupIndex && groupIndex < GetGroupCount())
                return true;

            return false;
        }

        /// <summary>
        /// GetItemCount already returns 0 for a bad group, so this single check covers both
        /// indices.
        /// </summary>
        protected bool IsValidItemIndex(int groupIndex, int itemIndex)
        {
            if (0 <= itemIndex && itemIndex < GetItemCount(groupIndex))
                return true;

            return false;
        }

        /// <summary>
        /// Builds a comma-separated spoken prefix: the search label, then either the
        /// find-your-favorite text and the promotion message when there are no hints, or the
        /// try-saying text followed by each hint. With hints "a" and "b", it yields search label,
        /// try-saying, a, b.
        /// </summary>
        private string GetFirstInLaningPageTTS()
        {
            if (hintList == null)
                VoiceHintCollection.Instance.GetVoiceHintRandomlyWithCheckingCondition(out hintList);

            string result = SearchTextResources.TextResources.Resources.COM_TV_SID_SEARCH;
            if (hintList.Count == 0)
            {
                result = result + ","
                               + SearchTextResources.TextResources.Resources.TV_SID_SEARH_CBAUG_FIND_YOUR_FAVORITE_CONTENT + ","
                               + TVStatusGetter.Instance.GetPromtionMessage();
            }
            else
            {
                result = result + ","
                               + SearchTextResources.TextResources.Resources.TV_SID_BIXBY_CANOV_TRY_SAYING;
                foreach (string hint in hintList)
                {
                    result = result + "," + hint;
                }
            }

            return result;
        }

        /// <summary>
        /// Builds the no-results line plus CRLF. The try-searching sentence, filled with the cached
        /// domain hint, is added only when that hint is not empty; otherwise the text ends with the
        /// CRLF.
        /// </summary>
        private string GetNoResultText()
		{
            var text = SearchTextResources.TextResources.Resources.COM_TV_SID_HOTEL_NO_SEARCH_RESULTS_FOUND;
            text += "\r\n";

            var readableDomain = DomainCollection.GetCachedDomainHintString();
            if (!string.IsNullOrEmpty(readableDomain))
            {
                text += CommonFunction.TransferMultiLanguage(SearchTextResources.TextResources.Resources.TV_SID_SEARCH_MIX_CBJUL_TRY_SEARCHING, readableDomain, null);
            }

            return text;
        }
    };

    /// <summary>
    /// One row of the scroll view: its view type, title, scroll behaviour, focusability and the
    /// objects its component shows.
    /// </summary>
    public class NScrollViewData
    {
        private static int titleCnt = 0;
        /// <summary>
        /// Defaults to 4 and is passed unchanged to the view by GetUnitOffset.
        /// </summary>
        public int UnitOffset
        { 
            get; set; 
        } = 4;
        public string Type 
        { 
            get; private set; 
        }
        public ScrollTypes ScrollType
        {
            get; set; 
        }
        /// <summary>
        /// Get-only, with a new list for each record. The constructor appends to it, and DataBridge
        /// instances are created over it in OnBindItem.
        /// </summary>
        public List<object> Datas
        {
            get;
        } = new List<object>();
        public string Title
        {
            get; private set;
        }
        /// <summary>
        /// Defaults to true; IsItemFocusable returns it as is.
        /// </summary>
        public bool Focusable
        {
            get; set;
        } = true;

        /// <summary>
        /// Read only for ResultList rows, where it becomes the list name.
        /// </summary>
        public string listName
        {
            get; set;
        }

        /// <summary>
        /// Only the SearchOption type pre-fills anything, adding one inner list that holds a
        /// settings option; the other types add nothing. Title and Type are assigned last from the
        /// arguments, and title defaults to an empty string.
        /// </summary>
        public NScrollViewData(string type, string title = "", List<object> datas = null)
        {
            switch (type)
            {
                case Types.Banner:
                    {
                        break;
                    }
                case Types.RecentViewed:
                    {
                        break;
                    }
                case Types.UG:
                    {
                        break;
                    }
                case Types.RecentSearched:
                    {
                        break;
                    }
                case Types.SearchOption:
                    {
                        Title = SearchTextResources.TextResources.Resources.TV_SID_SEARCH_CDAUG_SEARCH_OPTION;
                        List<SearchOptionModel> temp = new List<SearchOptionModel>();
                        // The 720P settings icon is chosen when IsLicenseModel returns true.
                        SearchOptionModel settings = new SearchOptionModel() { viewType = CommonDefine.ItemViewType.SEARCH_OPTION_SETTINGS, name = "Settings", imageUrl = TVStatusGetter.Instance.IsLicenseModel() ? ResourceManager.ICON_SEARCH_SETTING_720P : ResourceManager.ICON_SEARCH_SETTING, text = SearchTextResources.TextResources.Resources.TV_SID_SEARCH_CDAUG_PRIVACY_SETTINGS };
                        temp.Add(settings);
                        Datas.Add(temp);
                        break;
                    }
                case NScrollViewData.Types.GotoTop:
                    {
                        break;
                    }
                case NScrollViewData.Types.Result:
                    {
                        break;
                    }
            }

            // The given items are appended after any pre-filled entry, so for SearchOption the
            // settings list stays at index 0. A null datas adds nothing.
            if (datas != null)
            {
                Datas.AddRange(datas);
            }
            
            Title = title;
            Type = type;
        }

        /// <summary>
        /// These strings are shared by GetItemViewType, OnCreateItem, OnBindItem and
        /// ExpectedItemUnitSize. A new type needs a case in each of them; otherwise it is created
        /// as a GotoTop and sized with NSCROLLVIEW_ITEM_CONTENT_H.
        /// </summary>
        public static class Types
        {
            public const string Banner = "Banner";
            public const string RecentViewed = "RecentViewed";
            public const string UG = "UG";
            public const string RecentSearched = "RecentSearched";
            public const string SearchOption = "SearchOption";
            public const string GotoTop = "GotoTop";
            public const string Result = "Result";
            public const string PartialResult = "PartialResult";
            public const string USBResult = "USBResult";
            public const string Loading = "Loading";
            public const string NoResult = "NoResult";
            public const string NoResultPartial = "NoResultPartial";
        }
    }
}
