/*
 * Builds and maintains the search landing page as a vertical list of rows held in pageData. Each
 * row is an NScrollViewData whose Type string ("Banner", "RecentViewed", "UG", "Loading",
 * "RecentSearched", "SearchOption" or "GotoTop") decides what is shown. The constructor fills
 * pageData once and gives it to an NScrollViewBridge, and every later change edits pageData first
 * and then reports the same position and count to the bridge. When UMD is supported, a loading row
 * stands in until the COMMONSEARCH_PARSE_UG_DATA_SUCCESS event replaces it with recommendation
 * rows, and an hourly timer repeats that request. Recent-viewed and recent-keyword events add,
 * reload or drop their rows, and each change rechecks whether a GotoTop row belongs at the end.
 */
using System;
using TextResources = SearchTextResources.TextResources;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.FLUX.Component.Extension;
using Tizen.TV.FLUX.Component;
using Tizen.NUI;

namespace Tizen.TV.Service.CommonSearch
{
	class LandingPageView : PageViewBase
	{
		/// <summary>
		/// Created only when UMD is supported. It is stopped, unhooked and disposed in DestroyView,
		/// or by its own tick once UMD support is gone.
		/// </summary>
		private Timer requestRecommendationTimer;

		public LandingPageView()
		{
			SearchLogger.Log("in");
			Name = "landingPageScrollView";
            ScrollBarEnabled = false;
            UseVisibilityChange = true;
            GroupUnitGap = 0;
            ColumnUnitGap = 0;
            GroupDividerUnitSize = 0;
            LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            // The promotion background is used only without UMD; with UMD the recommendation rows
            // fill that space instead.
            if (!FunctionProvider.Instance.IsSupportUMD())
            {
                BackgroundImage = ResourceManager.GetSearchPromotionBg();
            }

            BufferAreaUnitSize = 2000;
			// Zeroes the left, right and top padding of RootLayout when that element exists; the
			// bottom padding is left as it is.
			Layout rootLayout = GetElement("RootLayout") as Layout;
			if (rootLayout != null)
			{
				rootLayout.LayoutParam.Padding.Left = 0;
				rootLayout.LayoutParam.Padding.Right = 0;
				rootLayout.LayoutParam.Padding.Top = 0;
			}

			// pageData must be filled before the bridge is built from it.
			PrepareLandingPageData();

			NScrollViewBridge bridge = new NScrollViewBridge(pageData);
			bridge.GotoTopHandler = GotoTopHandler;
			SetBridge(bridge);

			// Row 0 is the non-focusable banner, so row 1 is the first focus target until
			// lastFocusIndex changes.
			lastFocusIndex = 1;

			// These handlers stay attached until DestroyView removes them, along with the UG
			// success handler.
			EventMediator.On(CommonDefine.Event.COMMONSEARCH_UPDATE_RENCENT_SELECTION_VIEW, OnRecentSelectionChanged);
			EventMediator.On(CommonDefine.Event.COMMONSEARCH_UPDATE_RENCENT_KEYWORD_VIEW, OnRecentKeywordChanged);

			return;
		}

		public void PauseView()
		{
			SearchLogger.Log("");

			return;
		}

		public void ResumeView()
		{
			SearchLogger.Log("");

			return;
		}

		public void DestroyView()
		{
			SearchLogger.Log("");
			if (requestRecommendationTimer != null)
			{
				requestRecommendationTimer.Stop();
				requestRecommendationTimer.Tick -= new EventHandlerWithReturnType<object, Timer.TickEventArgs, bool>(RequestRecommendationTimer_Tick);
				requestRecommendationTimer.Dispose();
				requestRecommendationTimer = null;
			}
			EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_UPDATE_RENCENT_SELECTION_VIEW, OnRecentSelectionChanged);
			EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_UPDATE_RENCENT_KEYWORD_VIEW, OnRecentKeywordChanged);
			EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_PARSE_UG_DATA_SUCCESS, OnUgDataReady);
			return;
		}

		public override void SetFocus(bool setDeault = false)
		{
			// Calls are ignored unless the landing page is the view being shown.
			if (StateMachine.SearchResultViewState.shownViewType != StateMachine.Shown_View_Type.INIT_LANDING_PAGE_VIEW_TYPE)
				return;

			SearchLogger.Log("-----");
			if (setDeault)
			{
				// Row 1 may be the recently viewed list, a UG list, the keyword list, or a loading
				// or search-option row. A content list or keyword list gets focus on its first
				// item; anything else sends focus to the entry field through an event.
				ContentListBase contentBase = GetLoadedItemView(0, 1) as ContentListBase;
				if (contentBase != null)
				{
					contentBase.SetExpectedFocusTo(0);
					SetFocusTo(0, 1);
				}
				else
				{
					RecentSearchKeywordList historyBase = GetLoadedItemView(0, 1) as RecentSearchKeywordList;
					if (historyBase != null)
					{
						historyBase.SetFocusToFirstItem();
						SetFocusTo(0, 1);
					}
					else
					{
						EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_SET_FOUCS_TO_ENTRY);
					}
				}
			}
			else
			{
				SetFocusTo(0, lastFocusIndex);
			}
			return;
		}

		private void PrepareLandingPageData()
		{
			// Rows are built in a fixed order: Banner at 0, RecentViewed at 1 if any, then UG rows
			// or one Loading row, RecentSearched, and SearchOption. The handlers below rely on
			// this order when they take the UG position as 1 or 2, insert RecentViewed at 1 and
			// insert RecentSearched just before SearchOption.
			pageData.Clear();

			NScrollViewData banner = new NScrollViewData("Banner", "")
			{
				ScrollType = ScrollTypes.LAYOUT,
				Focusable = false,
			};
			pageData.Add(banner);

			if (RecentSearchSelectionCollection.Instance.GetRecentSearchDataCount() > 0)
			{
				NScrollViewData cwList = new NScrollViewData("RecentViewed", TextResources.Resources.TV_SID_NO_GT_ABBR_CDSEP_RECENTLY_VIEWED, RecentSearchSelectionCollection.Instance.GetRecentSearchSelectionDataList())
				{
					ScrollType = ScrollTypes.LIST,
					UnitOffset = CommonDefine.LANDING_PAGE_SCROLL_OFFSET,
				};
				pageData.Add(cwList);
			}

			if (FunctionProvider.Instance.IsSupportUMD())
			{
				if (RecommendationRowsCollection.Instance.GetRecommendationRowsCount() > 0)
				{
					int row = RecommendationRowsCollection.Instance.GetRecommendationRowsCount();
					for (int i = 0; i < row; i++)
					{
						NScrollViewData recommendationData = new NScrollViewData("UG",
							RecommendationRowsCollection.Instance.GetGroupTitle(i),
							RecommendationRowsCollection.Instance.GetRecommendationData(i))
						{
							ScrollType = ScrollTypes.LIST,
							UnitOffset = CommonDefine.LANDING_PAGE_SCROLL_OFFSET,
						};

						pageData.Add(recommendationData);
					}
				}
				else
				{
					//Prepare Loading List
					pageData.Add(loadingData);

					//Request UG data
					EventMediator.On(CommonDefine.Event.COMMONSEARCH_PARSE_UG_DATA_SUCCESS, OnUgDataReady);
					// The handler is subscribed before the request, so it is in place however soon
					// the success event is raised.
					RecommendAPI.RequestTerraRecommendadData();
				}

				// 3600000 ms is one hour. The timer starts whether or not UG rows were already
				// available.
				requestRecommendationTimer = new Timer(3600000);
				requestRecommendationTimer.Tick += new EventHandlerWithReturnType<object, Timer.TickEventArgs, bool>(RequestRecommendationTimer_Tick);
				requestRecommendationTimer.Start();
			}

			if (RecentKeywordCollection.Instance.GetKeywordsCount() > 0)
			{
				NScrollViewData keywordList = new NScrollViewData("RecentSearched", TextResources.Resources.TV_SID_SEARCH_CDAUG_RECENT_SEARCHES, RecentKeywordCollection.Instance.GetHistoryItemModelDataList())
				{
					ScrollType = ScrollTypes.LIST,
					UnitOffset = CommonDefine.LANDING_PAGE_SCROLL_OFFSET,
				};
				pageData.Add(keywordList);
			}

			NScrollViewData searchoption = new NScrollViewData("SearchOption", "")
			{
				ScrollType = ScrollTypes.ITEM,
				Focusable = true,
			};
			pageData.Add(searchoption);

			// Worked example: Banner, RecentViewed, Loading and SearchOption make 4 rows, so
			// GotoTop is appended; Banner and SearchOption alone make 2 rows and get none.
			if (pageData.Count > 3)
			{
				pageData.Add(gototop);
			}
			return;
		}

		/// <summary>
		/// Returning true keeps the timer repeating. The false return comes only after the timer
		/// has been stopped and disposed.
		/// </summary>
		bool RequestRecommendationTimer_Tick(object source, Timer.TickEventArgs e)
		{
			if (!FunctionProvider.Instance.IsSupportUMD())
			{
				SearchLogger.Log("Not support UMD .");
				if (requestRecommendationTimer != null)
				{
					requestRecommendationTimer.Stop();
					requestRecommendationTimer.Tick -= new EventHandlerWithReturnType<object, Timer.TickEventArgs, bool>(RequestRecommendationTimer_Tick);
					requestRecommendationTimer.Dispose();
					requestRecommendationTimer = null;
				}
				return false;
			}

			SearchLogger.Log("Request new recommendad data.");

			// Removing before adding keeps repeated ticks from stacking duplicate handlers when an
			// earlier request has not yet reported.
			EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_PARSE_UG_DATA_SUCCESS, OnUgDataReady);
			EventMediator.On(CommonDefine.Event.COMMONSEARCH_PARSE_UG_DATA_SUCCESS, OnUgDataReady);

			// Index 1 is the slot right after the banner. It becomes 2 when RecentViewed occupies
			// slot 1.
			int index = 1;
			int removeCount = 0;
			foreach (NScrollViewData data in pageData)
			{
				SearchLogger.Log("----- data.Type : " + data.Type);
				if (data.Type == "RecentViewed")
				{
					index = 2;
				}
				if (data.Type == "UG" || data.Type == "Loading")
				{
					removeCount++;
				}
			}

			// The UG rows, or the loading row of a request that has not reported, are contiguous,
			// so one range removal covers all of them. This is mirrored to the bridge at the same
			// position.
			pageData.RemoveRange(index, removeCount);
			SearchLogger.Log("----- position : " + index.ToString() + "----- removeCount : " + removeCount.ToString());
			GetBridge().NotifyDataRemoved(0, index, removeCount, false);

			// The loading row stands in until OnUgDataReady replaces it with the new rows.
			pageData.Insert(index, loadingData);
			GetBridge().NotifyDataInserted(0, index, 1, false, false);

			RecommendAPI.RequestTerraRecommendadData();

			SearchLogger.Log("Restart requestRecommendationTimer");
			return true;
		}

		/// <summary>
		/// Keeps GotoTop only when there are at least four other rows. For example, Banner,
		/// RecentViewed, SearchOption and GotoTop (4 rows) lose GotoTop, while Banner,
		/// RecentViewed, UG and SearchOption (4 rows, no GotoTop) gain one.
		/// </summary>
		void CheckGotoTopVisiable()
		{
			if ((pageData.Count <= 4) && (pageData[pageData.Count - 1].Type == "GotoTop"))
			{
				pageData.RemoveAt(pageData.Count - 1);
				// After RemoveAt, pageData.Count equals the index the removed row had.
				GetBridge().NotifyDataRemoved(0, pageData.Count, 1, true);
			}

			if ((pageData.Count > 3) && (pageData[pageData.Count - 1].Type != "GotoTop"))
			{
				NScrollViewData gototop = new NScrollViewData("GotoTop", "")
				{
					ScrollType = ScrollTypes.ITEM,
					Focusable = true,
				};
				pageData.Add(gototop);

				GetBridge().NotifyDataInserted(0, pageData.Count - 1, 1, false, false);
			}
		}

		/// <summary>
		/// Given to the bridge as its go-to-top action: it primes row 1 to focus its first item,
		/// then focuses row 1.
		/// </summary>
		void GotoTopHandler()
		{
			ContentListBase contentBase = GetLoadedItemView(0, 1) as ContentListBase;
			if (contentBase != null)
			{
				contentBase.SetExpectedFocusTo(0);
			}
			else
			{
				RecentSearchKeywordList historyBase = GetLoadedItemView(0, 1) as RecentSearchKeywordList;
				if (historyBase != null)
				{
					historyBase.SetFocusToFirstItem();
				}
			}

			SetFocusTo(0, 1);
			return;
		}

		void OnUgDataReady(object o)
		{
			FunctionProvider.Instance.PerformanceCheck("ON_UG_DATA_READY_START");
			SearchLogger.Log("-----start");
            // Unsubscribing first makes the handler fire once per request.
            EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_PARSE_UG_DATA_SUCCESS, OnUgDataReady);
			RefreshUgLists();

			//If landingpage is showing, set default focus
			if (StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.INIT_LANDING_PAGE_VIEW_TYPE
				&& !StateMachine.EntryViewState.isIMEShown
				&& !PopupManager.Instance.isPopupCreated
				&& !StateMachine.DetailViewState.isShown)
			{
				SetFocusTo(0, 1);
			}
			SearchLogger.Log("-----end");
			FunctionProvider.Instance.PerformanceCheck("ON_UG_DATA_READY_END");
		}

		/// <summary>
		/// Replaces the Loading row with the current UG rows at the same position. Any UG rows
		/// already present are not removed here; the timer tick removes them before it requests
		/// again.
		/// </summary>
		void RefreshUgLists()
		{
			FunctionProvider.Instance.PerformanceCheck("SHOW_UG_LIST_START");
			SearchLogger.Log("-----start");
			int index = 1;
			int removeCount = 0; ;
			foreach (NScrollViewData data in pageData)
			{
				SearchLogger.Log("----- data.Type : " + data.Type);
				if (data.Type == "RecentViewed")
				{
					index = 2;
				}
				if (data.Type == "Loading")
				{
					// The loop breaks right after Remove, so enumeration never continues over the
					// changed list.
					pageData.Remove(data);
					removeCount++;
					break;
				}
			}

			SearchLogger.Log("----- position : " + index.ToString() + "----- removeCount : " + removeCount.ToString());
			// When no Loading row was found, removeCount is 0 and this notice covers no rows.
			GetBridge().NotifyDataRemoved(0, index, removeCount, false);

			int row = RecommendationRowsCollection.Instance.GetRecommendationRowsCount();
			for (int i = 0; i < row; i++)
			{
				NScrollViewData recommendationData = new NScrollViewData("UG",
					RecommendationRowsCollection.Instance.GetGroupTitle(i),
					RecommendationRowsCollection.Instance.GetRecommendationData(i))
				{
					ScrollType = ScrollTypes.LIST,
					UnitOffset = CommonDefine.LANDING_PAGE_SCROLL_OFFSET,
				};

				// Inserting at index + i keeps the collection order. For example, with index 2 and
				// three rows, they land at 2, 3 and 4, and one insertion notice reports all three.
				pageData.Insert(index + i, recommendationData);
			}
			GetBridge().NotifyDataInserted(0, index, row, false, true);

			CheckGotoTopVisiable();
			SearchLogger.Log("-----end");
			FunctionProvider.Instance.PerformanceCheck("SHOW_UG_LIST_END");
		}
        /// <summary>
        /// Because RecentViewed sits right after the banner, its removal is always reported at
        /// position 1.
        /// </summary>
        void OnRecentSelectionChanged(object para)
        {
            SearchLogger.Log("");

            CommonDefine.HistoryChangeType changeType = (CommonDefine.HistoryChangeType)para;

            foreach (NScrollViewData data in pageData)
            {
                if (data.Type == "RecentViewed")
                {
                    if (changeType == CommonDefine.HistoryChangeType.DeleteItem)
                    {
                        SearchLogger.Log("");
                        // The method returns right after this removal, so enumeration does not
                        // continue over the changed list.
                        pageData.Remove(data);
                        GetBridge().NotifyDataRemoved(0, 1, 1, true);
                    }
                    else if (changeType == CommonDefine.HistoryChangeType.AddItem)
                    {
                        // The row already exists, so the list loaded in row 1 is reloaded from the
                        // collection in place. Nothing happens if row 1 is not loaded as a
                        // ContentListBase.
                        SearchLogger.Log("");
                        (GetLoadedItemView(0, 1) as ContentListBase)?.GetBridge()?.ResetData(RecentSearchSelectionCollection.Instance.GetRecentSearchSelectionDataList());
                    }
                    CheckGotoTopVisiable();
                    return;
                }
            }

            // With no existing row, AddItem creates one at position 1 after the banner, and
            // DeleteItem leaves the rows unchanged.
            if (changeType == CommonDefine.HistoryChangeType.AddItem)
            {
                SearchLogger.Log("");
                NScrollViewData cwList = new NScrollViewData("RecentViewed", TextResources.Resources.TV_SID_NO_GT_ABBR_CDSEP_RECENTLY_VIEWED, RecentSearchSelectionCollection.Instance.GetRecentSearchSelectionDataList())
                {
                    ScrollType = ScrollTypes.LIST,
                    UnitOffset = CommonDefine.LANDING_PAGE_SCROLL_OFFSET,
                };
                pageData.Insert(1, cwList);
                GetBridge().NotifyDataInserted(0, 1, 1, false, false);
            }
            CheckGotoTopVisiable();
        }

        /// <summary>
        /// RecentSearched is built before SearchOption, so when that row exists the loop returns
        /// before it reaches SearchOption. Otherwise searchOptionIndex records where SearchOption
        /// is, and a new keyword row is inserted there, which pushes SearchOption down by one.
        /// </summary>
        void OnRecentKeywordChanged(object para)
        {
			SearchLogger.Log("");
			CommonDefine.HistoryChangeType changeType = (CommonDefine.HistoryChangeType)para;
			int searchOptionIndex = 0;
			for (int i = 0; i < pageData.Count; i++)
			{
				if (pageData[i].Type == "RecentSearched")
				{
					if (changeType == CommonDefine.HistoryChangeType.DeleteItem)
					{
						SearchLogger.Log("Delete");
						pageData.RemoveAt(i);
						GetBridge().NotifyDataRemoved(0, i, 1, true);
					}
					else if (changeType == CommonDefine.HistoryChangeType.AddItem)
					{
						SearchLogger.Log("AddItem");
						// The row index i is used to fetch the loaded view, because the keyword
						// row has no fixed position.
						SearchLogger.Log("GetLoadedItemView ==> " + GetLoadedItemView(0, i));
						(GetLoadedItemView(0, i) as RecentSearchKeywordList)?.GetBridge()?.ResetData(RecentKeywordCollection.Instance.GetHistoryItemModelDataList());
					}
					CheckGotoTopVisiable();
					return;
				}
				else if (pageData[i].Type == "SearchOption")
				{
					searchOptionIndex = i;
				}
			}
			if (changeType == CommonDefine.HistoryChangeType.AddItem)
			{
				SearchLogger.Log("");
				NScrollViewData keywordList = new NScrollViewData("RecentSearched", TextResources.Resources.TV_SID_SEARCH_CDAUG_RECENT_SEARCHES, RecentKeywordCollection.Instance.GetHistoryItemModelDataList())
				{
					ScrollType = ScrollTypes.LIST,
					UnitOffset = CommonDefine.LANDING_PAGE_SCROLL_OFFSET,
				};
				pageData.Insert(searchOptionIndex, keywordList);
				GetBridge().NotifyDataInserted(0, searchOptionIndex, 1, false, false);
			}
            CheckGotoTopVisiable();
            return;
        }

    }
}
