/*
 * Drives the scrollable search-results page by turning the view model's category lists into
 * NScrollViewData rows in pageData and telling an NScrollViewBridge which rows were inserted,
 * removed or reset. A text-change event clears old results, shows a loading row and asks the view
 * model to fetch. When best-match data is parsed, row 0 becomes the best-match list.
 * StartShowEachCategoryTimer then appends one row per other non-empty category, plus a go-to-top
 * row, and starts a short timer that raises a layout event. State shared with other views lives in
 * static StateMachine fields (shown view type, which rows are up, entry-point flags), and most
 * handlers branch on them. USB updates, voice ordinal picks, partial-to-full switching, error
 * popups and KPI impression gathering all work on the same row list, and DestoryView must
 * unregister every handler the constructor adds.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using LitJson;
using Tizen.NUI.BaseComponents;
using Tizen.NUI;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX.Component.Extension;
using Tizen.TV.Service.Flux.SAF;

using static Tizen.TV.Service.CommonSearch.KpiLogger;

namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// Scroll page whose rows are pageData entries. Row 0 is the best-match, loading or no-result
    /// row; later rows are per-category lists, optional USB rows and a trailing go-to-top row.
    /// </summary>
    internal class SearchResultView : PageViewBase
    {
        /// <summary>
        /// Resolved once in the constructor. CategoryLists[0] is read as the best-match list, and
        /// CategoryLists[i] for i &gt;= 1 is paired with DomainList.GetDomainByIndex(i) to name
        /// each extra row.
        /// </summary>
        private SearchResultViewModel searchResultViewModel;
        private ViewManager viewManager;
        /// <summary>
        /// One-shot timer for the partial-to-full switch. It is recreated on every
        /// StartPartialToFullTimer call and disposed in its own tick.
        /// </summary>
        private Timer partialToFullTimer;
        /// <summary>
        /// Created on first use by StartShowEachCategoryTimer and reused afterwards.
        /// ClearSearchResultView stops it, and DestoryView stops, unhooks and disposes it.
        /// </summary>
        private Timer showEachCategoryTimer;

        /// <summary>
        /// Created lazily by GetScrollViewBridge, which also binds it to this view. Methods that
        /// test this field directly rather than calling the getter avoid creating the bridge as a
        /// side effect.
        /// </summary>
        private NScrollViewBridge scrollViewBridge;
        /// <summary>
        /// Row shown when a full-screen search has no results. It is not focusable, so focus cannot
        /// land on the message itself.
        /// </summary>
        private NScrollViewData noResultData = new NScrollViewData("NoResult", "")
        {
            ScrollType = ScrollTypes.Normal,
            Focusable = false,
        };
        /// <summary>
        /// Non-focusable no-result row used instead of noResultData while the partial result view
        /// is shown.
        /// </summary>
        private NScrollViewData partialNoResultData = new NScrollViewData("NoResultPartial", "")
        {
            ScrollType = ScrollTypes.Normal,
            Focusable = false,
        };

        /// <summary>
        /// Configures the scroll layout, takes the view model from the IoC container and subscribes
        /// every search event handler. A failed resolve is only logged, so the view model field
        /// stays null in that case.
        /// </summary>
        public SearchResultView(ViewManager viewManager)
        {
            SearchLogger.Log("-----start");
            this.viewManager = viewManager;

            Name = "resultScrollView";

            // The layout flags set here (no scrollbar, zero gaps, fixed size on both axes) are
            // plain setup. Changing them alters the page layout but not its data flow.
            this.ScrollBarEnabled = false;

            this.UseVisibilityChange = true;
            this.GroupUnitGap = 0;
            this.ColumnUnitGap = 0;
            this.GroupDividerUnitSize = 0;
            this.LayoutParam.WidthResizePolicy = ResizePolicyTypes.SizeFixed;
            this.LayoutParam.HeightResizePolicy = ResizePolicyTypes.SizeFixed;
            this.BufferAreaUnitSize = 2000;

            // Zeroes left, right and top padding of the root layout only when an element named
            // RootLayout exists; otherwise the default padding stays.
            Layout viewRootLayout = GetElement("RootLayout") as Layout;
            if (viewRootLayout != null)
            {
                viewRootLayout.LayoutParam.Padding.Left = 0;
                viewRootLayout.LayoutParam.Padding.Right = 0;
                viewRootLayout.LayoutParam.Padding.Top = 0;
            }

            try
            {
                object o = TinyIoCContainers.Instance.Resolve<SearchResultViewModel>();

                searchResultViewModel = o as SearchResultViewModel;
            }
            catch (Exception e)
            {
                SearchLogger.Log("Catch Exception : " + e);
            }
            // The twelve subscriptions below must stay matched one-for-one with the Remove calls
            // in DestoryView. A handler left registered would keep receiving events after the view
            // is torn down.
            EventMediator.On(CommonDefine.Event.COMMONSEARCH_PARSE_BEST_MATCH_RESULTS_SUCCESS, OnBestMatchDataReady);
            EventMediator.On(CommonDefine.Event.COMMONSEARCH_FULLSEARCH_NO_RESULTS, ShowNoResult);
            EventMediator.On(CommonDefine.Event.COMMONSEARCH_SHOW_SERVER_ERROR_POPUP_4_3, ShowServerErrorPopup);
            EventMediator.On(CommonDefine.Event.COMMONSEARCH_SHOW_SERVER_ERROR_POPUP_4_13, ShowRecoverableServerErrorPopup);
            EventMediator.On(CommonDefine.Event.COMMONSEARCH_SHOW_NETWORK_ERROR_POPUP, ShowNetworkErrorPopup);

            EventMediator.On(CommonDefine.Event.COMMONSEARCH_CHANGE_LANGUAGE, LanguageChangeCB);
            EventMediator.On(CommonDefine.Event.COMMONSEARCH_TEXT_CHANGE, TextChangedCB);
            EventMediator.On(CommonDefine.Event.COMMONSEARCH_CLEAR_FULL_SEARCH_VIEW_ALL_DATA, ClearAllData);
            EventMediator.On(CommonDefine.Event.COMMONSEARCH_SHOW_SEARCH_VIEW_LOADING, ShowBestMatchLoading);

            EventMediator.On(CommonDefine.Event.COMMONSEARCH_VOICE_ORDINAL_SELECTION, VoiceOrdinalSelection);

            EventMediator.On(CommonDefine.Event.COMMONSEARCH_UPDATE_USB_DATA, OnUpdateUSBData);

            EventMediator.On(CommonDefine.Event.COMMONSEARCH_SHOW_SEARCH_EACH_CATEGORY, StartShowEachCategoryTimer);

            SearchLogger.Log("-----end");
        }

        /// <summary>
        /// Hides the page and marks the landing page as the shown view. It then empties the rows
        /// and resets the view flags, but leaves the view model's data untouched.
        /// </summary>
        public void HideResultView()
        {
            SearchLogger.Log("-----start");
            Hide();
            // Later handlers such as TextChangedCB use this value to decide whether the result
            // view must be shown and the landing page hidden.
            StateMachine.SearchResultViewState.shownViewType = StateMachine.Shown_View_Type.INIT_LANDING_PAGE_VIEW_TYPE;
            ClearSearchResultView();
            SearchLogger.Log("-----end");
        }

        /// <summary>
        /// Shows the page and records the full-screen result view as the shown type. Handlers
        /// compare against this type to decide between full and partial row layouts.
        /// </summary>
        public void ShowResultView()
        {
            SearchLogger.Log("-----start");
            Show();
            StateMachine.SearchResultViewState.shownViewType = StateMachine.Shown_View_Type.FULL_SEARCH_RESULT_VIEW_TYPE;
            SearchLogger.Log("-----end");
        }

        /// <summary>
        /// Restarts the KPI page-enter time with the page name "na" when the view resumes.
        /// </summary>
        public void ResumeView()
        {
            SearchLogger.Log("");
            KpiLogger.Instance.UpdateKpiPGEnterTime("na");
        }

        /// <summary>
        /// Drops any focus when the view is paused, so no result item keeps focus in the
        /// background.
        /// </summary>
        public void PauseView()
        {
            SearchLogger.Log("");
            FocusManager.Instance.ClearFocus();
        }

        /// <summary>
        /// Event handler for the clear-all event. The parameter is ignored, and both the rows and
        /// the view model's result data are cleared.
        /// </summary>
        private void ClearAllData(object o = null)
        {
            SearchLogger.Log("-----");
            ClearSearchResult();
        }

        /// <summary>
        /// Handles a keyword change. The payload is expected to be a JsonData carrying a "keyword"
        /// entry. Results are cleared first, so even an invalid payload empties the page before
        /// returning.
        /// </summary>
        private void TextChangedCB(object o)
        {
            SearchLogger.Log("-----start");
            ClearSearchResult();
            // Returns when the payload is null, when it is a JsonData without a "keyword" key, or
            // when that key's value is null.
            if (o == null||(o as JsonData)?.ContainsKey("keyword") == false || (o as JsonData)?.GetValue("keyword") == null)
            {
                SearchLogger.Log("-----o == null, return !!!");
                return;
            }
            // The keyword is stored in shared state. GetBestMatchTitle, the background USB/CSF
            // request and the view-model fetches all read it from there.
            StateMachine.EntryViewState.inputKeyword = (o as JsonData)["keyword"].ToString();
            // For an empty keyword the current parsing request ID is also blanked. No loading row
            // is shown and no fetch starts, so the page stays empty after the clear above.
            if (StateMachine.EntryViewState.inputKeyword.Length == 0)
            {
                StateMachine.SearchResultViewState.currentBestMatchParsingRestID = "";
                SearchLogger.Log("keyword is empty, do not show loading , do not search , return !!!");
                return;
            }

            // On the first keyword after the landing page, this switches to the result view before
            // the loading row is added.
            if (StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.INIT_LANDING_PAGE_VIEW_TYPE)
            {
                ShowResultView();
                viewManager.HideLandingPageView();
            }

            // The loading row replaces all rows. It stays until OnBestMatchDataReady or
            // ShowNoResult replaces it.
            ShowBestMatchLoading(null);
            // Voice entry with stored JSON fetches with the parsed voice payload. Every other case
            // fetches best matches by keyword and reports a KPI page change to the full-screen
            // result page.
            if (StateMachine.EnterPointState.enterPoint == "voice" && StateMachine.EnterPointState.strJson != "")
            {
                SafeJsonElement safeJsonElement = SafeJsonElement.Parse(StateMachine.EnterPointState.strJson);
                if (safeJsonElement != null)
                {
                    searchResultViewModel.FetchVoiceData(StateMachine.EntryViewState.inputKeyword, safeJsonElement);
                }
                else
                {
                    SearchLogger.Log("----- error !!! JsonHelper parse voice json data == NULL !!!! !!! StateMachine.EnterPointState.strJson = " + StateMachine.EnterPointState.strJson);
                }
            }
            else
            {
                searchResultViewModel.FetchBestMatch(StateMachine.EntryViewState.inputKeyword);
                KpiLogger.Instance.ChangePage(KpiConstants.PageName.FullscreenResultPage);
            }
            SearchLogger.Log("-----end");
        }

        /// <summary>
        /// Tears the view down. It unsubscribes every handler the constructor added, clears the
        /// rows and disposes the category timer.
        /// </summary>
        public void DestoryView()
        {
            SearchLogger.Log("-----DestoryView start");
            // Each Remove pairs with an On call in the constructor for the same event and handler.
            EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_PARSE_BEST_MATCH_RESULTS_SUCCESS, OnBestMatchDataReady);
            EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_FULLSEARCH_NO_RESULTS, ShowNoResult);
            EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_SHOW_SERVER_ERROR_POPUP_4_3, ShowServerErrorPopup);
            EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_SHOW_SERVER_ERROR_POPUP_4_13, ShowRecoverableServerErrorPopup);
            EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_SHOW_NETWORK_ERROR_POPUP, ShowNetworkErrorPopup);

            EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_CHANGE_LANGUAGE, LanguageChangeCB);
            EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_TEXT_CHANGE, TextChangedCB);
            EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_CLEAR_FULL_SEARCH_VIEW_ALL_DATA, ClearAllData);
            EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_SHOW_SEARCH_VIEW_LOADING, ShowBestMatchLoading);

            EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_UPDATE_USB_DATA, OnUpdateUSBData);

            EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_VOICE_ORDINAL_SELECTION, VoiceOrdinalSelection);

            EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_SHOW_SEARCH_EACH_CATEGORY, StartShowEachCategoryTimer);

            // Clearing before disposing the timer means ClearSearchResultView's Stop call still
            // finds a live timer.
            ClearSearchResultView();

            // Unhooking the tick before Dispose ensures the callback cannot run again, and the
            // null reset lets StartShowEachCategoryTimer build a fresh timer if the view is used
            // again.
            if (showEachCategoryTimer != null)
            {
                showEachCategoryTimer.Stop();
                showEachCategoryTimer.Tick -= ShowEachCategoryTimerCB;
                showEachCategoryTimer.Dispose();
                showEachCategoryTimer = null;
            }

            SearchLogger.Log("-----DestoryView end");
        }

        /// <summary>
        /// After the base resize, appends the per-category rows if they are not shown yet. This
        /// only happens when the caller is the search-all app, the view model has domains, isSeroTV
        /// is set and the partial view is not shown.
        /// </summary>
        public override void OnWindowResize()
        {
            SearchLogger.Log("----- SCREEN_W=[" + CommonDefine.SCREEN_W + ", SCREEN_H=[" + CommonDefine.SCREEN_H + "]");
            base.OnWindowResize();

            // All five conditions must hold. For example, with isEachCategoryShown already true or
            // the partial view up, the rows are not appended here.
            if (StateMachine.SearchResultViewState.isEachCategoryShown == false
                && CommonFunction.GetCallerID() == CommonFunction.GetSearchAllAppName()
                && searchResultViewModel.DomainList.DomainSize() > 0
                && StateMachine.EnterPointState.isSeroTV
                && StateMachine.SearchResultViewState.shownViewType != StateMachine.Shown_View_Type.PARTIAL_SEARCH_RESULT_VIEW_TYPE)
            {
                SearchLogger.Log("----- For Sero TV , display all retult lists when user input keywords ");
                StartShowEachCategoryTimer();
            }
        }

        /// <summary>
        /// Places focus inside the results. With best matches shown it focuses the first row's list
        /// or the last focused row; with only the no-result row it may hand focus to the entry
        /// view.
        /// </summary>
        public override void SetFocus(bool setDeault = false)
        {
            SearchLogger.Log("-----");

            // Checked before isNoResultShown, so a best-match page takes focus even if an earlier
            // no-result flag was left set.
            if (StateMachine.SearchResultViewState.isBestMatchShown)
            {
                try
                {
                    SearchLogger.Log(" Set Focus to full search view -------");
                    // Default focus puts the first item of row 0 in focus. Row 0 can hold either a
                    // ResultList or a PartialResultList, so both casts are tried.
                    if (setDeault)
                    {
                        ResultList resultList = base.GetLoadedItemView(0, 0) as ResultList;
                        if (resultList is not null && resultList != null)
                        {
                            resultList.GetList().SetFocusTo(0, 0);
                        }
                        else
                        {
                            PartialResultList partialResultlist = base.GetLoadedItemView(0, 0) as PartialResultList;
                            if (partialResultlist is not null && partialResultlist != null && partialResultlist.GetList() != null)
                            {
                                partialResultlist.GetList().SetFocusTo(0, 0);
                            }
                        }
                        // After the inner list focus is set, the scroll view itself moves focus to
                        // row 0, item 0.
                        base.SetFocusTo(0, 0);
                    }
                    else
                    {
                        // Without the default flag, focus returns to the row stored in
                        // lastFocusIndex.
                        base.SetFocusTo(0, lastFocusIndex);
                    }

                    SearchLogger.Log("isEachCategoryShown : " + StateMachine.SearchResultViewState.isEachCategoryShown);
                    // Focusing a full-screen best-match page for the search-all caller also
                    // appends the per-category rows once. isEachCategoryShown blocks a second
                    // append.
                    if (CommonFunction.GetCallerID() == CommonFunction.GetSearchAllAppName()
                        && StateMachine.SearchResultViewState.isEachCategoryShown == false
                        && searchResultViewModel.DomainList.DomainSize() > 0
                        && StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.FULL_SEARCH_RESULT_VIEW_TYPE)
                    {
                        SearchLogger.Log("");
                        StartShowEachCategoryTimer();
                    }
                }
                catch (Exception e)
                {
                    SearchLogger.Log("Catch Exception : " + e);
                }
            }
            else if (StateMachine.SearchResultViewState.isNoResultShown)
            {
                // Deeplink entry points keep focus where it is. Otherwise a full-screen no-result
                // page sends focus to the entry view, while the partial view keeps it.
                SearchLogger.Log("-----error GetCurList() == null || best match did not shown");
                //deeplink mody cause the loading view didn't show on time,so it hidden because the entry view set focus event trigger.
                if (StateMachine.EnterPointState.enterPoint == "firstscreen_recent" || StateMachine.EnterPointState.enterPoint == "ug")
                {
                    SearchLogger.Log("deeplink search, don't set focus to entryview.");
                    return;
                }

                // The partial view never hands focus to the entry view from here.
                if (StateMachine.SearchResultViewState.shownViewType != StateMachine.Shown_View_Type.PARTIAL_SEARCH_RESULT_VIEW_TYPE)
                {
                    EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_SET_FOUCS_TO_ENTRY);
                }
            }
        }

        /// <summary>
        /// Runs when best-match results are parsed. It rebuilds row 0 from CategoryLists[0], then
        /// handles logo, focus, the background USB/CSF request, the per-category rows and, for
        /// voice launches, a possible direct launch.
        /// </summary>
        private void OnBestMatchDataReady(object o)
        {
            SearchLogger.Log("-----");

            // Marks these as freshly received results.
            StateMachine.SearchResultViewState.isFirstInThisResult = true;

            // A voice-interface launch can deliver results while the landing page is still up, so
            // the result view is shown first.
            if (StateMachine.EnterPointState.launchFromVIF == true)
            {
                SearchLogger.Log("launchFromVIF");
                if (StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.INIT_LANDING_PAGE_VIEW_TYPE)
                {
                    SearchLogger.Log("ug list show");
                    ShowResultView();
                    viewManager.HideLandingPageView();
                }
            }

            // Wipes earlier rows and flags, including stopping the category timer, so the
            // best-match row always lands at index 0 of an empty list.
            ClearSearchResultView();

            // An empty best-match list shows the no-result row instead. This skips the logo,
            // focus, USB/CSF request and category rows below.
            if (searchResultViewModel.CategoryLists[0].GetDataList().Count == 0)
            {
                SearchLogger.Log("----- error !!! best match Collection.GetDataList().Count == 0, return !!! ");
                ShowNoResult(null);
                return;
            }

            try
            {
                NScrollViewData resultSectionData;
                // The partial view uses the "PartialResult" row type. The full view uses "Result"
                // with listName "best_match", which UpdateUSBContentRows and KPI code can match by
                // name.
                if (StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.PARTIAL_SEARCH_RESULT_VIEW_TYPE)
                {
                    resultSectionData = new NScrollViewData("PartialResult", GetBestMatchTitle(), searchResultViewModel.CategoryLists[0].GetDataList())
                    {
                        ScrollType = ScrollTypes.MainMenu,
                    };
                }
                else
                {
                    resultSectionData = new NScrollViewData("Result", GetBestMatchTitle(), searchResultViewModel.CategoryLists[0].GetDataList())
                    {
                        ScrollType = ScrollTypes.MainMenu,
                        listName = "best_match",
                    };
                }

                // Loading is marked gone before the row is added, and the bridge is told one row
                // was inserted at index 0 of group 0.
                pageData.Clear();
                StateMachine.SearchResultViewState.isLoadingViewShow = false;
                pageData.Add(resultSectionData);
                // Arguments are group 0, start 0, count 1, matching the single best-match row just
                // added.
                GetScrollViewBridge().NotifyDataInserted(0,0,1, false, false);

                StateMachine.SearchResultViewState.isBestMatchShown = true;
            }
            catch (Exception e)
            {
                SearchLogger.Log("Exception" + e);
            }

            // The header logo is shown only for third-party voice-assistant launches through the
            // voice interface, using the partial top padding; otherwise it is hidden.
            if (StateMachine.EnterPointState.launchFromVIF == true && StateMachine.EnterPointState.launchFromThirdPartVoiceAssistant == true)
            {
                ProviderLogo.Instance.ShowHeaderLogo(ProviderLogo.PARTIAL_TOP_PADDING);
            }
            else
            {
                ProviderLogo.Instance.HideHeaderLogo();
            }

            // An open popup keeps its focus. Returning here also skips the USB/CSF request, the
            // category rows, the voice auto-launch and the history-list focus below.
            if (PopupManager.Instance.isPopupCreated)
            {
                SearchLogger.Log("has popup view , no need set focus");
                return;
            }

            // Focus moves into the results only after IME input has finished or on a
            // voice-interface launch, so typing in the entry field is not interrupted.
            if (StateMachine.EntryViewState.isIMEInputFinish == true || StateMachine.EnterPointState.launchFromVIF == true)
            {
                SearchLogger.Log("IMEInputFinish: " + StateMachine.EntryViewState.isIMEInputFinish);
                SearchLogger.Log("launchFromVIF: " + StateMachine.EnterPointState.launchFromVIF);
                SearchLogger.Log("isIMEInputFinish is true or launchFromVIF is true, set focus to full search view");
                SetFocus(false);
            }

            // Only the search-all caller asks CSF for extra data with the current keyword. That
            // data later arrives through OnUpdateUSBData.
            if (CommonFunction.GetCallerID() == CommonFunction.GetSearchAllAppName())
            {
                // The request runs on a thread-pool task so the UI thread is not blocked while
                // waiting for CSF.
                Task.Run(() =>
                {
                    SearchLogger.Log("----- start CSFWrapper.Instance.RequestData");
                    CSFWrapper.Instance.RequestData(StateMachine.EntryViewState.inputKeyword, true);
                    SearchLogger.Log("----- end CSFWrapper.Instance.RequestData");
                });
            }
            else
            {
                SearchLogger.Log("--- It's Apps Search, skip CSF Search (USB Search)!");
            }

            // The per-category rows are appended right away when the IME is hidden or isSeroTV is
            // set, except in the partial view.
            if (StateMachine.EntryViewState.isIMEShown == false || StateMachine.EnterPointState.isSeroTV) //ime input or sero tv , shown all the memdia
            {
                if (StateMachine.SearchResultViewState.shownViewType != StateMachine.Shown_View_Type.PARTIAL_SEARCH_RESULT_VIEW_TYPE)
                {
                    StartShowEachCategoryTimer();
                }
            }

            // For voice launches that play an utterance, the best-match items are scanned for
            // exact matches. For example, if only item 2 is exact, number is 1 and item 2 is
            // launched directly; with two exact items the view is shown instead.
            if (StateMachine.EnterPointState.launchFromVIF == true && StateMachine.VIFState.isPlayUtterance == true)
            {
                int number = 0;
                int listIndex = 0;
                bool isLaunch = false;
                var items = searchResultViewModel.CategoryLists[0].GetDataList();
                BaseModel itemModel = null;

                // itemModel and listIndex keep the last exact match found. They are used only when
                // number is 1, where the last match is the only one.
                for (int i = 0; i < items.Count; i++)
                {
                    BaseModel model = items[i] as BaseModel;
                    if (model != null)
                    {
                        if (model.isExactMatched)
                        {
                            number++;
                            itemModel = model;
                            listIndex = i;
                        }
                    }
                }

                // Only a count of exactly one triggers the direct launch; zero or several exact
                // matches show the result view.
                if (number == 1)
                {
                    isLaunch = true;
                }
                else
                {
                    isLaunch = false;
                }

                // Launching returns at once, so the history-list focus step below is skipped for
                // an auto-launched item.
                if (isLaunch == true)
                {
                    SearchLogger.Log("isPlayUtterance is true, 1 exact matched result, deeplink directly");
                    RunDetail.Instance.ItemClickedImpl(itemModel, listIndex);
                    return;
                }
                else
                {
                    // Brings the parent view forward and activates the window so the user can pick
                    // from the results.
                    SearchLogger.Log("isPlayUtterance is true, more result, show view");
                    viewManager.ShowParentView();
                    Tizen.NUI.Window.Instance.Activate();
                }
            }

            // A search started from the landing page's keyword history moves focus into the
            // results once, then clears the flag so the next results do not.
            if (StateMachine.EnterPointState.searchFromHistoryList)
            {
                SearchLogger.Log("Landing Page's keyword selection case, set focus is triggered!");
                SetFocus(false);
                StateMachine.EnterPointState.searchFromHistoryList = false;
            }

        }

        /// <summary>
        /// Builds the localized best-match heading with the current keyword. On debug or
        /// performance firmware builds, a non-empty voice fallback message is appended after a
        /// space.
        /// </summary>
        private string GetBestMatchTitle()
        {
            // Both conditions are needed; on other builds the fallback message is never shown.
            if (StateMachine.VIFState.fallbackMessage != "" && FunctionProvider.Instance.IsDebugOrPerfFirmwareBuildType())
            {
                return CommonFunction.TransferMultiLanguage(SearchTextResources.TextResources.Resources.TV_SID_SEARCH_MIX_CAJUL_BEST_MATCH_FOR, StateMachine.EntryViewState.inputKeyword, null) + " " + StateMachine.VIFState.fallbackMessage;
            }
            else
            {
                return CommonFunction.TransferMultiLanguage(SearchTextResources.TextResources.Resources.TV_SID_SEARCH_MIX_CAJUL_BEST_MATCH_FOR, StateMachine.EntryViewState.inputKeyword, null);
            }
        }

        /// <summary>
        /// Handler for the go-to-top row. It sets row 0's list to expect focus at its first item
        /// and then focuses row 0, item 0 of the scroll view.
        /// </summary>
        private void GotoTopHandler()
        {
            ContentListBase resultList = base.GetLoadedItemView(0, 0) as ContentListBase;
            if (resultList != null)
            {
                resultList.SetExpectedFocusTo(0);
            }
            base.SetFocusTo(0, 0);
        }

        /// <summary>
        /// Creates the bridge on first call, bound to pageData, and wires the go-to-top and both
        /// KPI impression handlers. Later calls return the same instance.
        /// </summary>
        private NScrollViewBridge GetScrollViewBridge()
        {
            // SetBridge runs only here, so the scroll view is bound to exactly one bridge for its
            // lifetime.
            if (scrollViewBridge == null)
            {
                scrollViewBridge = new NScrollViewBridge(pageData);
                scrollViewBridge.GotoTopHandler = new GotoTop.MoveToTopDelegator(GotoTopHandler);
                scrollViewBridge.ListEventHandler = new ResultList.ListEventDelegator(ListEventDelegator);
                scrollViewBridge.PListEventHandler = new PartialResultList.ListEventDelegator(PListEventDelegator);

                SetBridge(scrollViewBridge);
            }
            return scrollViewBridge;
        }

        /// <summary>
        /// Returns true and starts a PIN prompt when the item is age-locked; otherwise returns
        /// false. Program, channel and VC channel items use the parental lock; game items use the
        /// GH rating lock.
        /// </summary>
        private bool IsLock(BaseModel itemModel)
        {
            // An item is locked if either its single rating value or its multi-rating JSON string
            // triggers the adult lock.
            if (itemModel is ProgramModel || itemModel is ChannelModel || itemModel is VCChannelModel)
            {
                if (ParentLockPluginWrapper.Instance.CheckAdultLock(itemModel.originalRatingValue) || ParentLockPluginWrapper.Instance.CheckAdultLockUsingMultiJsonString(itemModel.originalMultiRatingJsonString))
                {
                    // Any earlier PIN-correct handler is removed first, so only the latest locked
                    // item is launched after a correct PIN.
                    EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_PINS_CORRECT);
                    // The handler removes itself before running the item, so a later PIN-correct
                    // event cannot launch it a second time.
                    EventMediator.On(CommonDefine.Event.COMMONSEARCH_PINS_CORRECT, o =>
                    {
                        SearchLogger.Log("Pins correct.");
                        EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_PINS_CORRECT);
                        Run(itemModel);
                    });

                    // The popup type decides which PIN dialog opens; game items use
                    // "game_pinpopup" instead.
                    PopupManager.Instance.CreatePopup("pippopup", "");
                    return true;
                }
            }
            else if (itemModel is GameModel)
            {
                // Game items are checked only against their single rating value.
                if (GHRatingLockPluginWrapper.Instance.CheckAdultLock(itemModel.originalRatingValue))
                {
                    EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_PINS_CORRECT);
                    EventMediator.On(CommonDefine.Event.COMMONSEARCH_PINS_CORRECT, o =>
                    {
                        SearchLogger.Log("Pins correct.");
                        EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_PINS_CORRECT);
                        Run(itemModel);
                    });

                    PopupManager.Instance.CreatePopup("game_pinpopup", "");
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Launches an item through RunDetail after logging its type and title. A null item is
        /// logged and ignored.
        /// </summary>
        private void Run(BaseModel itemModel)
        {
            SearchLogger.Log("----- start");
            if (itemModel == null)
            {
                SearchLogger.Log("-----itemModel == null, return !!! ");
                return;
            }

            SearchLogger.Log("-----type[" + itemModel.type + "], ***** title[" + itemModel.title + "]");

            RunDetail.Instance.LaunchSearchItem(itemModel);

            SearchLogger.Log("----- end");
        }

        /// <summary>
        /// Returns the inner list of the focused row, or null when focus is outside group 0, beyond
        /// pageData, on the go-to-top row or on a row that is not a ContentListBase.
        /// </summary>
        private NList GetCurList()
        {
            int groupIndex, itemIndex;
            GetFocusedItemIndex(out groupIndex, out itemIndex);

            // GetFocusedItemIndex can report an index outside pageData, for example -1, so both
            // bounds are checked before looking up the view.
            if (groupIndex != 0 || itemIndex < 0 || itemIndex >= pageData.Count)
            {
                SearchLogger.Log("-----no scrollview item gained focus!");
                return null;
            }

            // The go-to-top row has no inner list, so it is rejected before the cast.
            if (GetLoadedItemView(groupIndex, itemIndex) is GotoTop)
            {
                SearchLogger.Log("-----focus is on go to top icon, shouldn't happened !");
                return null;
            }

            ContentListBase listView = GetLoadedItemView(groupIndex, itemIndex) as ContentListBase;

            if (listView != null)
            {
                return listView.GetList();
            }
            return null;
        }

        /// <summary>
        /// Switches from the partial view to full screen by replacing all rows with one full
        /// best-match row. A uint argument skips the up-arrow condition check; any other argument,
        /// including null, must pass it.
        /// </summary>
        public void ChangePartialToFull(object o = null)
        {
            SearchLogger.Log("----- start");
            // When the arrow condition fails (logged as ambient or art-store app running), the
            // view stays partial.
            if ((o is uint) == false && UpArrow.CheckArrowShowCondition() == false)
            {
                SearchLogger.Log("----- Ambient or ArtStore app is on, not change to full screen");
                return;
            }

            // The type is set before the row is built, so later handlers such as
            // StartShowEachCategoryTimer and SetFocus treat the page as full screen.
            StateMachine.SearchResultViewState.shownViewType = StateMachine.Shown_View_Type.FULL_SEARCH_RESULT_VIEW_TYPE;

            NScrollViewData resultSectionData = new NScrollViewData("Result", GetBestMatchTitle(), searchResultViewModel.CategoryLists[0].GetDataList())
            {
                ScrollType = ScrollTypes.MainMenu,
                listName = "best_match",
            };
            // Any other rows are dropped here, leaving exactly one "Result" row for the current
            // best-match data.
            pageData.Clear();
            pageData.Add(resultSectionData);
            // A full reset is sent rather than an insertion because the row at index 0 changes
            // type.
            GetScrollViewBridge().NotifyDataReset();
            SearchLogger.Log("----- end");
        }

        /// <summary>
        /// Launches the item the user named by a spoken ordinal, counted from the focused item in
        /// the focused row. The payload must be a boxed int; a null payload does nothing.
        /// </summary>
        private void VoiceOrdinalSelection(object o = null)
        {
            SearchLogger.Log("-----start");
            if (o == null)
            {
                return;
            }

            // The ordinal is 1-based.
            int voiceSelect = (int)o;
            SearchLogger.Log("voice select : " + voiceSelect);

            int groupIndex, itemIndex;
            GetFocusedItemIndex(out groupIndex, out itemIndex);

            // Same focus checks as GetCurList: the focused row must be in group 0 and inside
            // pageData.
            if (groupIndex != 0 || itemIndex < 0 || itemIndex >= pageData.Count)
            {
                SearchLogger.Log("-----no scrollview item gained focus!");
                return;
            }

            if (GetLoadedItemView(groupIndex, itemIndex) is GotoTop)
            {
                SearchLogger.Log("-----focus is on go to top icon, shouldn't happened !");
                return;
            }

            // A full-screen ResultList is tried first, then a PartialResultList. Both branches do
            // the same work, and a row of neither type is ignored.
            ResultList listView = GetLoadedItemView(groupIndex, itemIndex) as ResultList;
            if (listView is not null && listView != null && listView.GetList() != null && listView.GetBridge() != null)
            {
                int groupIndexInner, itemIndexInner;
                listView.GetList().GetFocusedItemIndex(out groupIndexInner, out itemIndexInner);

                // For example, with inner focus on item 0 and the user saying "third" (voiceSelect
                // 3), correctItemIndex is 0 + 3 - 1 = 2.
                int correctItemIndex = itemIndexInner + voiceSelect - 1; //because default focus has 1 index

                // An index past the list's data gives no BaseModel and is only logged.
                BaseModel itemModel = listView.GetBridge().GetData(correctItemIndex) as BaseModel;

                if (itemModel != null)
                {
                    // Focus moves to the chosen item before the KPI selection (marked as a voice
                    // selection by "y") is sent and the item is launched.
                    listView.GetList().SetFocusTo(groupIndex, correctItemIndex);
                    KpiLogger.Instance.SendSelectItemKpi(itemModel, 0, correctItemIndex, "y"); //throw the voice kpi
                    RunDetail.Instance.ItemClickedImpl(itemModel, correctItemIndex);
                }
                else
                {
                    SearchLogger.Log("itemModel is null");
                }
            }
            else
            {
                // Partial-view counterpart of the branch above, with the same index arithmetic.
                PartialResultList paritalListView = GetLoadedItemView(groupIndex, itemIndex) as PartialResultList;
                if (paritalListView is not null && paritalListView != null && paritalListView.GetList() != null && paritalListView.GetBridge() != null)
                {
                    int groupIndexInner, itemIndexInner;
                    paritalListView.GetList().GetFocusedItemIndex(out groupIndexInner, out itemIndexInner);

                    int correctItemIndex = itemIndexInner + voiceSelect - 1; //because default focus has 1 index

                    BaseModel itemModel = paritalListView.GetBridge().GetData(correctItemIndex) as BaseModel;

                    if (itemModel != null)
                    {
                        paritalListView.GetList().SetFocusTo(groupIndex, correctItemIndex);
                        KpiLogger.Instance.SendSelectItemKpi(itemModel, 0, correctItemIndex, "y"); //throw the voice kpi
                        RunDetail.Instance.ItemClickedImpl(itemModel, correctItemIndex);
                    }
                    else
                    {
                        SearchLogger.Log("itemModel is null");
                    }
                }
            }

            SearchLogger.Log("-----end");
        }

        /// <summary>
        /// Clears both the visible rows and the view model's result data. Later events read
        /// CategoryLists, so they then see empty lists.
        /// </summary>
        private void ClearSearchResult()
        {
            SearchLogger.Log("-----");
            ClearSearchResultView();
            searchResultViewModel.ClearSearchResultData();
        }

        /// <summary>
        /// Empties the rows, hides the header logo, resets the loading, best-match, each-category
        /// and first-in flags, and stops the category timer. The view model's data is left
        /// untouched.
        /// </summary>
        public void ClearSearchResultView()
        {
            SearchLogger.Log("-----");
            ProviderLogo.Instance.HideHeaderLogo();
            // Rows are cleared only once the bridge exists, so this call never creates or binds
            // the bridge itself.
            if (scrollViewBridge != null)
            {
                pageData.Clear();
                GetScrollViewBridge().ResetData(pageData);
            }

            // isNoResultShown is not reset here.
            StateMachine.SearchResultViewState.isLoadingViewShow = false;
            StateMachine.SearchResultViewState.isBestMatchShown = false;
            StateMachine.SearchResultViewState.isEachCategoryShown = false;
            StateMachine.SearchResultViewState.isFirstInThisResult = true;
            // Stopping the timer cancels a pending category layout event left over from the
            // previous results.
            if (showEachCategoryTimer != null)
            {
                showEachCategoryTimer.Stop();
            }
        }

        /// <summary>
        /// Shows the no-result row unless best matches exist. For voice launches that play an
        /// utterance in the partial view, it also brings the parent view up, and in some entry
        /// modes it sends focus to the entry view.
        /// </summary>
        private void ShowNoResult(object o)
        {
            SearchLogger.Log("-----");

            if (StateMachine.EnterPointState.launchFromVIF == true && StateMachine.EnterPointState.launchFromThirdPartVoiceAssistant == true)
            {
                ProviderLogo.Instance.ShowHeaderLogo(ProviderLogo.PARTIAL_NO_RESULT_TOP_PADDING);
            }
            else
            {
                ProviderLogo.Instance.HideHeaderLogo();
            }

            // A non-empty best-match list means results are already up, so a late no-results event
            // does not overwrite them.
            if (searchResultViewModel.CategoryLists[0].ModelSize > 0)
            {
                SearchLogger.Log("----- error ----- BestMatchTopResultCollection.Instance.ModelSize > 0, not show no result text !!! ");
                return;
            }

            // All rows are dropped before exactly one no-result row is added, and the loading flag
            // is cleared.
            pageData.Clear();
            StateMachine.SearchResultViewState.isLoadingViewShow = false;
            // The partial view gets the partial no-result row; every other view type gets the
            // full-screen one.
            if (StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.PARTIAL_SEARCH_RESULT_VIEW_TYPE)
            {
                if (StateMachine.EnterPointState.launchFromVIF == true && StateMachine.VIFState.isPlayUtterance == true)
                {
                    SearchLogger.Log("launchFromVIF is true && isPlayUtterance is true, show no result view");
                    EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_SHOW_PARENT_VIEW);
                    Tizen.NUI.Window.Instance.Activate();
                }
                pageData.Add(partialNoResultData);
            }
            else
            {
                pageData.Add(noResultData);
            }

            // ResetData replaces everything the bridge showed, including any loading row.
            GetScrollViewBridge().ResetData(pageData);
            // SetFocus reads this flag when no best match is shown.
            StateMachine.SearchResultViewState.isNoResultShown = true;

            // An open popup keeps focus, so the entry-view handoff below is skipped.
            if (PopupManager.Instance.isPopupCreated)
            {
                SearchLogger.Log("has popup view , no need set focus");
                return;
            }

            //deeplink mody cause the loading view didn't show on time,so it hidden because the entry view set focus event trigger.
            if ( StateMachine.EnterPointState.enterPoint == "firstscreen_recent" || (StateMachine.EnterPointState.enterPoint == "voice" && StateMachine.SearchResultViewState.shownViewType != StateMachine.Shown_View_Type.PARTIAL_SEARCH_RESULT_VIEW_TYPE ))
            {
                SearchLogger.Log("set focus to entry view");
                KpiLogger.Instance.IMEShowMethod = "launch";
                EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_SET_FOUCS_TO_ENTRY);
            }

        }

        /// <summary>
        /// Replaces all rows with the single loading row and marks loading as shown. The parameter
        /// is ignored, so this also works as the show-loading event handler.
        /// </summary>
        private void ShowBestMatchLoading(object o = null)
        {
            SearchLogger.Log("show best match loading");

            pageData.Clear();
            pageData.Add(loadingData);
            GetScrollViewBridge().ResetData(pageData);
            SearchLogger.Log("---loading show---");
            StateMachine.SearchResultViewState.isLoadingViewShow = true;
        }

        /// <summary>
        /// Raises the event that builds the detail background layout for the category rows.
        /// </summary>
        private void ShowCategoryLists()
        {
            SearchLogger.Log("----- start");
            EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_CREATE_DETAIL_BG_LAYOUT);
            SearchLogger.Log("----- end");
        }

        /// <summary>
        /// Tick handler for the category timer. It raises the layout event once.
        /// </summary>
        private bool ShowEachCategoryTimerCB(object source, Timer.TickEventArgs e)
        {
            SearchLogger.Log("-----");
            ShowCategoryLists();
            // Returning false ends the timer after this tick; StartShowEachCategoryTimer restarts
            // it when needed.
            return false;
        }

        /// <summary>
        /// Appends one row per non-empty category after the best-match row, plus a go-to-top row,
        /// and restarts a 50 ms timer for the layout event. The parameter is ignored, so this also
        /// serves as an event handler.
        /// </summary>
        private void StartShowEachCategoryTimer(object para = null)
        {
            // With more than one row, the extra rows are already present. Returning here keeps
            // repeated calls from duplicating them.
            if (pageData.Count > 1)
            {
                SearchLogger.Log("Other Categories have been show. ");
                return;
            }

            SearchLogger.Log("-----");
            // Set before the rows are added, so checks elsewhere (resize, focus, partial-to-full
            // tick) do not start a second append.
            StateMachine.SearchResultViewState.isEachCategoryShown = true;

            if (showEachCategoryTimer == null)
            {
                // The timer is built once with a 50 ms interval and reused; Stop then Start
                // restarts the countdown if it is already running.
                showEachCategoryTimer = new Timer(50);
                showEachCategoryTimer.Tick += ShowEachCategoryTimerCB;
            }

            showEachCategoryTimer.Stop();
            showEachCategoryTimer.Start();

            try
            {
                int addedcount = 0;
                SearchLogger.Log("result.Count : " + pageData.Count);
                // Index 0 is skipped because it holds the best-match row. For example, if only
                // categories 2 and 5 have models, two rows plus go-to-top are added and addedcount
                // is 3.
                for (int i = 1; i < CommonDefine.CATEGORY_COUNT_MAX; i++)
                {
                    if (searchResultViewModel.CategoryLists[i].ModelSize > 0)
                    {
                        string domain = searchResultViewModel.DomainList.GetDomainByIndex(i);
                        string viewType= "Result";
                        // USB domains get the "USBResult" row type, which UpdateAllUSBTypeRows
                        // uses to find and remove them.
                        if (domain == "USB_MUSIC" || domain == "USB_PHOTO" || domain == "USB_VIDEO")
                        {
                            viewType = "USBResult";
                        }
                        // listName is set to the domain so UpdateUSBContentRows can find this row
                        // by name.
                        NScrollViewData listSectionData = new NScrollViewData(viewType, DomainCollection.GetCategoryName(domain), searchResultViewModel.CategoryLists[i].GetDataList())
                        {
                            ScrollType = ScrollTypes.StoreAds,
                            UnitOffset = CommonDefine.LANDING_PAGE_SCROLL_OFFSET,
                            listName = domain,
                        };
                        pageData.Add(listSectionData);
                        addedcount++;
                        SearchLogger.Log("Add : " + listSectionData.Title + ", addedCount = " + addedcount);
                    }
                }
                // The go-to-top row always comes last and counts toward addedcount, so insertions
                // made elsewhere go before it.
                pageData.Add(gototop);
                addedcount++;
                SearchLogger.Log("result.Count : " + pageData.Count);
                // The new rows run from index 1 up to addedcount, right after the best-match row.
                GetScrollViewBridge().NotifyDataInserted(0, 1, addedcount, false, false);
            }
            catch (StackOverflowException e)
            {
                SearchLogger.Log("Exception: " + e);
            }
            catch (Exception e)
            {
                SearchLogger.Log("----- exception : " + e);
            }

        }

        /// <summary>
        /// Opens the server-error popup, passing the payload as its text. A payload that is not a
        /// string is passed as null.
        /// </summary>
        private void ShowServerErrorPopup(object o)
        {
            SearchLogger.Log("-----");
            PopupManager.Instance.CreatePopup("server_return_error", o as string);

        }

        private void ShowRecoverableServerErrorPopup(object o)
        {
            SearchLogger.Log("-----");
            PopupManager.Instance.CreatePopup("recoverable_server_error Popup", "");
        }

        private void ShowNetworkErrorPopup(object o)
        {
            SearchLogger.Log("-----");
            PopupManager.Instance.CreatePopup("ask_check_network", "");
        }

        /// <summary>
        /// Asks the bridge to rebuild every row view from pageData when the language changes.
        /// </summary>
        private void LanguageChangeCB(object para)
        {
            SearchLogger.Log("-----");
            (GetScrollViewBridge()).NotifyDataReset();
        }

        /// <summary>
        /// Schedules the partial-to-full finish after delay milliseconds. Any pending timer is
        /// stopped and disposed first, so only the latest request fires.
        /// </summary>
        public void StartPartialToFullTimer(uint delay)
        {
            // Unhooking the tick before Dispose prevents a replaced timer from firing the handler.
            if (partialToFullTimer != null)
            {
                partialToFullTimer.Stop();
                partialToFullTimer.Tick -= PartialToFullTimerTick;
                partialToFullTimer.Dispose();
                partialToFullTimer = null;
            }
            // A new timer is built for each call because the delay can differ between calls.
            partialToFullTimer = new Timer(delay);
            partialToFullTimer.Tick += PartialToFullTimerTick;
            partialToFullTimer.Start();
        }

        /// <summary>
        /// Completes the partial-to-full transition. It may append the category rows, turns off
        /// window transparency, ends the animation, focuses row 0 and disposes its own timer.
        /// </summary>
        private bool PartialToFullTimerTick(object source, Timer.TickEventArgs e)
        {
            SearchLogger.Log("----- start");
            // Same search-all, not-yet-shown and has-domains check as in SetFocus, so the category
            // rows are appended at most once.
            if (CommonFunction.GetCallerID() == CommonFunction.GetSearchAllAppName()
                && StateMachine.SearchResultViewState.isEachCategoryShown == false
                && searchResultViewModel.DomainList.DomainSize() > 0)
            {
                StartShowEachCategoryTimer();
            }
            SearchLogger.Log("-----Window.Instance.SetTransparency(false)");
            // Transparency goes off before the animation end call.
            Window.Instance.SetTransparency(false);
            ViewAnimation.Instance.PartialToFullViewAnimationEnd();
            // Focus goes to row 0, item 0 of the now full-screen page.
            base.SetFocusTo(0, 0);
            // The timer disposes itself and clears the field, so a later StartPartialToFullTimer
            // call starts clean.
            if (partialToFullTimer != null)
            {
                partialToFullTimer.Stop();
                partialToFullTimer.Tick -= PartialToFullTimerTick;
                partialToFullTimer.Dispose();
                partialToFullTimer = null;
            }

            try
            {
                KpiLogger.Instance.UpdateKpiPGEnterTime(KpiConstants.PageName.FullscreenResultPage);
            }
            catch (Exception ex)
            {
                SearchLogger.Log("----- Exception " + ex);
            }
            SearchLogger.Log("----- end");
            // Returning false ends the timer after this tick.
            return false;
        }

        /// <summary>
        /// Handles USB updates delivered as JsonData. "UPDATE" refreshes one item in a named
        /// category row; "UPDATE_ALL" rebuilds every USB row. Any other action, or a payload that
        /// is not JsonData, is only logged.
        /// </summary>
        private void OnUpdateUSBData(object para)
        {
            SearchLogger.Log("----- start para = " + para);
            if(para as JsonData != null)
            {
                SafeJson safeJson = SafeJson.Parse(para as JsonData);
                // The action string picks the branch; an unknown value falls to the default case
                // and only logs.
                switch ((string)safeJson["action"])
                {
                    case "UPDATE":
                        // The index string is parsed with the invariant culture, so the number
                        // format does not depend on the device locale.
                        UpdateUSBContentRows((string)safeJson["category"], int.Parse((string)safeJson["index"], CultureInfo.InvariantCulture));
                        break;
                    case "UPDATE_ALL":
                        UpdateAllUSBTypeRows((string)safeJson["updateType"]);
                        break;
                    default:
                        SearchLogger.Log("----- action=" + (string)safeJson["action"]);
                        break;
                }
            }
            SearchLogger.Log("----- end");
        }

        /// <summary>
        /// Refreshes one item in the first row whose listName equals domainName. Nothing happens
        /// when no row has that name or the row's view is not a loaded ResultList.
        /// </summary>
        private void UpdateUSBContentRows(string domainName, Int32 index)
        {
            SearchLogger.Log("----- start domainName = " + domainName + ", index = " + index);

            int domainindex = -1;
            // Rows are matched by listName, which StartShowEachCategoryTimer and InsertUSBData set
            // to the domain name.
            for (int i = 0; i < pageData.Count; ++i)
            {
                SearchLogger.Log("----- result[" + i + "].listName = " + pageData[i].listName);
                if (pageData[i].listName == domainName)
                {
                    domainindex = i;
                    break;
                }
            }

            // domainindex stays -1 when no row matches, and the update is skipped.
            if (domainindex > -1)
            {
                // GetLoadedItemView can return no ResultList for a row that has no loaded view, in
                // which case the update is skipped.
                ResultList curlist = GetLoadedItemView(0, domainindex) as ResultList;
                if (curlist != null)
                {
                    SearchLogger.Log("----- domainindex = " + domainindex);
                    curlist.GetBridge()?.UpdateItem(index);
                }
            }

            SearchLogger.Log("----- end");
        }

        /// <summary>
        /// Inserts a "USBResult" row for itemType at insertIndex when that domain's category has
        /// models, and reports whether it did. The bridge is not notified here; the caller does
        /// that once for all inserts.
        /// </summary>
        private bool InsertUSBData(int insertIndex, string itemType)
        {
            // The category list index comes from the view model's DomainList, the same order
            // StartShowEachCategoryTimer uses.
            int domainindex = searchResultViewModel.DomainList.Index(itemType);
            SearchLogger.Log("domain : " + itemType + ", index : " + domainindex);
            if (searchResultViewModel.CategoryLists[domainindex].ModelSize > 0)
            {
                // we don't want to insert item to loading view. It counting the list index, not loading view index
                NScrollViewData listSectionData = new NScrollViewData("USBResult", DomainCollection.GetCategoryName(itemType), searchResultViewModel.CategoryLists[domainindex].GetDataList())
                {
                    ScrollType = ScrollTypes.StoreAds,
                    UnitOffset = CommonDefine.LANDING_PAGE_SCROLL_OFFSET,
                    listName = itemType,
                };
                // Insert shifts later rows, including go-to-top, one place down.
                pageData.Insert(insertIndex, listSectionData);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Refreshes the best-match row and rebuilds all USB rows. Old USB rows are removed, and if
        /// new data is ready on a full page whose category rows are shown, the three USB rows are
        /// inserted before the go-to-top row.
        /// </summary>
        private void UpdateAllUSBTypeRows(string updateType)
        {
            SearchLogger.Log("----- start");
            if (pageData.Count > 0)
            {
                // Row 0 is refreshed in place from CategoryLists[0] when it is a "Result" or
                // "PartialResult" row; a loading or no-result row is left alone.
                if (pageData[0].Type == "Result" || pageData[0].Type == "PartialResult") // this row should always at 0 because it always shown all domain
                {
                    (GetLoadedItemView(0, 0) as ContentListBase)?.GetBridge()?.ResetData(searchResultViewModel.CategoryLists[0].GetDataList());
                }
            }

            // Walking backwards lets RemoveAt run without shifting rows not yet visited. Index 0
            // is never removed.
            for (int i = pageData.Count - 1; i > 0; --i)
            {
                SearchLogger.Log("----- data.Type = " + pageData[i].Type );
                if (pageData[i].Type == "USBResult")
                {
                    pageData.RemoveAt(i);
                    if (scrollViewBridge != null)
                    {
                        // Each removal is reported to the bridge at its own index, one row at a
                        // time.
                        GetScrollViewBridge().NotifyDataRemoved(0, i, 1, true);
                    }else
                    {
                        SearchLogger.Log("ScrollView Bridge is null, shouldn't run into here !");
                    }
                }
            }

            // add usb main menu if data received
            SearchLogger.Log("----- updateType = " + updateType);
            // USB rows are re-added only when the update type is "REQUEST_DATA_REAY", the full
            // view is shown and the category rows are up.
            if (updateType == "REQUEST_DATA_REAY" && StateMachine.SearchResultViewState.shownViewType != StateMachine.Shown_View_Type.PARTIAL_SEARCH_RESULT_VIEW_TYPE && StateMachine.SearchResultViewState.isEachCategoryShown == true)
            {
                int addedCount = 0;
                // Count - 1 is the go-to-top row's slot. For example, with [best, Movies,
                // go-to-top] addIndex is 2, and adding music and video gives [best, Movies, music,
                // video, go-to-top] with addedCount 2.
                int addIndex = pageData.Count - 1;
                // Each insert goes after the ones already made, so music, photo and video keep
                // this order.
                if (InsertUSBData(addIndex, "USB_MUSIC"))
                {
                    addedCount++;
                }
                if (InsertUSBData(addIndex + addedCount, "USB_PHOTO"))
                {
                    addedCount++;
                }
                if (InsertUSBData(addIndex + addedCount, "USB_VIDEO"))
                {
                    addedCount++;
                }
                // One insertion notice covers all added rows, starting at addIndex.
                if (scrollViewBridge != null)
                {
                    GetScrollViewBridge().NotifyDataInserted(0, addIndex, addedCount, false, false);
                }else
                {
                    SearchLogger.Log("ScrollView Bridge is null, shouldn't run into here !");
                }
            }
            SearchLogger.Log("----- end");
        }

        /// <summary>
        /// Fills rowData and contentData with KPI entries for fully visible, named ResultList rows.
        /// Rows are scanned from index 0 up to the number of non-empty categories.
        /// </summary>
        public void GetRowImpressionData(ref Dictionary<string, Dictionary<KpiKey, string>> rowData,
            ref Dictionary<string, Dictionary<KpiKey, string>> contentData)
        {
            SearchLogger.Log();
            int rowCount = 0;
            // rowCount is the number of categories with data. For example, with three non-empty
            // categories, rows 0 to 2 are checked.
            for (int i = 0; i < searchResultViewModel.CategoryLists.Length; i++)
            {
                if (searchResultViewModel.CategoryLists[i].DataList?.Count > 0)
                {
                    rowCount++;
                }
            }

            // group_pos is the 1-based row index over rowCount; the row at index 1 of three gives
            // "2/3".
            for (int i = 0; i < rowCount; i++)
            {
                ResultList curList = GetLoadedItemView(0, i) as ResultList;
                // Rows not fully on screen, unnamed rows and rows that are not ResultList
                // (loading, go-to-top, partial) add no entry.
                if (curList != null && curList.CheckRowFullyShow() && !string.IsNullOrEmpty(curList.Name))
                {
                    // Entries are keyed by the row view's Name, so two rows with the same name
                    // keep only the last one's data.
                    rowData[curList.Name] = new Dictionary<KpiKey, string>
                    {
                        { KpiKey.group_title, curList.GetList().Name },
                        { KpiKey.group_tag, KpiConstants.searchGroupTagPrefix + curList.GetList()?.Name },
                        { KpiKey.group_pos, (i + 1) + "/" + rowCount }
                    };

                    curList.CheckContentImpression(ref contentData, curList.GetList()?.Name,
                        KpiConstants.searchGroupTagPrefix + curList.GetList()?.Name, (i + 1) + "/" + rowCount);
                }
            }
        }
        /// <summary>
        /// KPI counterpart of GetRowImpressionData for the partial view. Only row 0 is checked, and
        /// its position is always "1/1".
        /// </summary>
        public void GetRowImpressionDataPartial(ref Dictionary<string, Dictionary<KpiKey, string>> rowData,
            ref Dictionary<string, Dictionary<KpiKey, string>> contentData)
        {
            SearchLogger.Log();
            PartialResultList partialResultList = GetLoadedItemView(0, 0) as PartialResultList;
            // Adds entries only when row 0 is a PartialResultList that is fully on screen.
            if (partialResultList != null && partialResultList.CheckRowFullyShow())
            {
                    rowData[partialResultList.Name] = new Dictionary<KpiKey, string>
                    {
                        { KpiKey.group_title, partialResultList.GetList().Name },
                        { KpiKey.group_tag, KpiConstants.searchGroupTagPrefix + partialResultList.GetList()?.Name },
                        { KpiKey.group_pos, 1 + "/" + 1 }
                    };

                    partialResultList.CheckContentImpression(ref contentData, partialResultList.GetList()?.Name,
                        KpiConstants.searchGroupTagPrefix + partialResultList.GetList()?.Name, 1 + "/" + 1);
            }
        }

        /// <summary>
        /// Impression handler for full-screen rows, passed to the bridge. Each call builds fresh
        /// dictionaries, fills them from the visible rows and hands them to KpiLogger.
        /// </summary>
        private void ListEventDelegator()
        {
            var rowData = new Dictionary<string, Dictionary<KpiKey, string>>();
            var contentData = new Dictionary<string, Dictionary<KpiKey, string>>();
            GetRowImpressionData(ref rowData, ref contentData);
            KpiLogger.Instance.CheckImpressionPerRow(ref rowData, ref contentData);
        }

        /// <summary>
        /// Impression handler for the partial row, passed to the bridge, using the partial-only row
        /// data.
        /// </summary>
        private void PListEventDelegator()
        {
            var rowData = new Dictionary<string, Dictionary<KpiKey, string>>();
            var contentData = new Dictionary<string, Dictionary<KpiKey, string>>();
            GetRowImpressionDataPartial(ref rowData, ref contentData);
            KpiLogger.Instance.CheckImpressionPerRow(ref rowData, ref contentData);
        }
    }
}
