/*
 * Builds the search screen's view tree and moves focus and key handling between its parts. A
 * RootLayout holds parentView, which holds bgView (the landing page and the search result view)
 * and entryViewBg (the entry view), plus the header logo and, on request, the detail view root.
 * Other components drive it through EventMediator events registered in the constructor and in
 * RenderView: show the root, switch between partial and full result layouts, push a keyword into
 * the entry, or ask for focus. DestoryView removes those registrations. Shared state sits in the
 * static StateMachine (shown view type, launch flags, IME flags) and in
 * CommonDefine.SCREEN_W/SCREEN_H, which CreateSearchRoot and OnWindowResized keep up to date.
 */
namespace Tizen.TV.Service.CommonSearch
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;

    using Tizen.Applications;
    using Tizen.NUI;
    using Tizen.NUI.BaseComponents;
    using Tizen.TV.FLUX.Component;
    using Tizen.TV.Service.Flux.SAF;
    using Tizen.TV.System.Information;
    using Tizen.TV.UIFW.UIConfig;

    /// <summary>
    /// One instance owns every search view, so entryView, landingPageView and searchResultView are
    /// reached only through it. CreateSearchRoot has to run before RenderView, because RenderView
    /// builds children only when parentView exists. Several public entry points (UpdateVIFState,
    /// ShowSearchViewByEnterPoint) call both themselves when parentView is still null.
    /// </summary>
    public class ViewManager
    {
        public bool isPressExitKey = false;
        /// <summary>
        /// Set by Active and ShowSearchViewByEnterPoint and cleared by Deactive, so repeated
        /// lifecycle callbacks of the same kind are ignored.
        /// </summary>
        public bool isActive = false;

        /// <summary>
        /// The "searchRootView" layout, created once by CreateSearchRoot. Null means the UI has not
        /// been built yet. Its parent is the RootLayout that GetSearchRootLayout returns.
        /// </summary>
        private Tizen.TV.FLUX.Component.Layout parentView = null;
        /// <summary>
        /// Container for the landing page and result view. Its top padding leaves room for the
        /// entry area in the full layout and is 0 in the partial layout. It is focusable, so it can
        /// serve as a neutral focus holder.
        /// </summary>
        private Tizen.TV.FLUX.Component.Layout bgView = null;
        /// <summary>
        /// Full-size container for entryView. HideEntryView and ShowEntryView toggle this
        /// container, not the entry view itself.
        /// </summary>
        private Tizen.TV.FLUX.Component.Layout entryViewBg = null;

        /// <summary>
        /// Focus snapshot taken by Deactive and used by Active and SetFocusForActive to put focus
        /// back after the app regains activity.
        /// </summary>
        private View currentFocusView = null;

        /// <summary>
        /// Created by CreateEntryView, either from RenderView or lazily when a keyword must be
        /// shown. It stays null after a VIF launch until something needs it.
        /// </summary>
        private EntryView entryView = null;
        private LandingPageView landingPageView = null;
        private SearchResultView searchResultView = null;

        /// <summary>
        /// Set when Back or Home led to the pause. PauseView and ResumeView pause or resume the
        /// sub-views only while one of these is set, and ResumeView clears both.
        /// </summary>
        private bool isPausedByXF86Back = false;
        private bool isPausedByXF86Home = false;

        /// <summary>
        /// One-shot timer started by ShowSearchViewByEnterPoint that moves focus to the entry view
        /// after 800 ms. HideView cancels it and ShowIMETimerTick disposes it.
        /// </summary>
        private Timer showIMETimer = null;

        /// <summary>
        /// Registrations are made before any view exists, so these handlers can run before
        /// CreateSearchRoot. UpdateVIFState builds the root itself in that case, and ShowParentView
        /// skips parentView while it is null.
        /// </summary>
        public ViewManager()
        {
            EventMediator.On(CommonDefine.Event.COMMONSEARCH_SHOW_PARENT_VIEW, this.ShowParentView);
            EventMediator.On(CommonDefine.Event.COMMONSEARCH_UPDATE_VIF_STATE, this.UpdateVIFState);
            EventMediator.On(CommonDefine.Event.COMMONSEARCH_SET_KEYWORD_TO_ENTRY, this.SetEntryViewKeyword);
            EventMediator.On(CommonDefine.Event.COMMONSEARCH_TRY_SET_FOCUS, this.TrySetFocus);
            EventMediator.On(CommonDefine.Event.COMMONSEARCH_PARTIAL_TO_FULL, this.ChangePartialToFull);
            EventMediator.On(CommonDefine.Event.COMMONSEARCH_VOICE_NAVIGATION, this.VoiceNavigation);
        }

        /// <summary>
        /// Both the null check and the `as` cast give null when parentView is not built, not
        /// attached, or attached to something other than a RootLayout. Callers treat null as "no
        /// root to adjust".
        /// </summary>
        public Tizen.TV.FLUX.Component.RootLayout GetSearchRootLayout()
        {
            SearchLogger.Log("-----start");
            if (parentView != null && parentView.GetParent() != null)
            {
                return parentView.GetParent() as Tizen.TV.FLUX.Component.RootLayout;
            }
            else
            {
                SearchLogger.Log("return null");
                return null;
            }
        }

        /// <summary>
        /// Does nothing when there is no RootLayout parent. The partial layout uses 0.0 and the
        /// full layout 1.0 (see SetPartialViewPostionY and ChangePartialToFull).
        /// </summary>
        public void SetSearchRootLayoutOpacity(float opactiy)
        {
            SearchLogger.Log("-----start set opactiy = " + opactiy);
            if (parentView != null && parentView.GetParent() != null)
            {
                Tizen.TV.FLUX.Component.RootLayout rootlayout = parentView.GetParent() as Tizen.TV.FLUX.Component.RootLayout;
                if (rootlayout != null)
                {
                    rootlayout.Opacity = opactiy;
                }
            }
        }

        /// <summary>
        /// Value is in layout units. The partial layout passes SCREEN_H - PARTIAL_SCREEN_HEIGHT so
        /// the root's top edge sits that far down. For example, with SCREEN_H 1080 and
        /// PARTIAL_SCREEN_HEIGHT 400 the root starts at Y 680, and the full layout passes 0.
        /// </summary>
        public void SetSearchRootLayoutePositionY(int value)
        {
            SearchLogger.Log("-----start");
            Tizen.TV.FLUX.Component.RootLayout rootLayout = parentView?.GetParent() as Tizen.TV.FLUX.Component.RootLayout;
            if (rootLayout != null)
            {
                SearchLogger.Log("set search rootlayout PositionY = " + value);
                rootLayout.UnitPositionY = value;
            }
        }

        /// <summary>
        /// Changing the padding alone does not reflow the children, so UpdateLayout is called right
        /// after. The value is 0 for the partial layout and ENTRY_VIEW_AREA_UNIT_H for the full
        /// one.
        /// </summary>
        public void SetBgViewTopPadding(int value)
        {
            SearchLogger.Log("-----start");
            if (bgView != null)
            {
                SearchLogger.Log("set sbgView.LayoutParam.Padding.Top = " + value);
                bgView.LayoutParam.Padding.Top = value;
                FunctionProvider.Instance.UpdateLayout(bgView);
            }
        }

        /// <summary>
        /// A null parent means "use or make the default root". A non-null parent is the RootLayout
        /// to attach parentView to. The method also fixes SCREEN_W/SCREEN_H from the parent's size
        /// and starts tracking window resizes.
        /// </summary>
        public void CreateSearchRoot(Tizen.TV.FLUX.Component.RootLayout parent)
        {
            SearchLogger.Log("-----start");
            FunctionProvider.Instance.PerformanceCheck("CREATE_ROOT_VIEW_START");
            // parentView is made once and kept. Later calls reuse it with its settings and touch
            // handler.
            if (parentView == null)
            {
                parentView = new Tizen.TV.FLUX.Component.Layout(Tizen.TV.FLUX.Component.LayoutTypes.Absolute) { Name = "searchRootView" };
                (parentView.LayoutParam as Tizen.TV.FLUX.Component.LayoutItemParam).WidthResizePolicy = Tizen.TV.FLUX.Component.ResizePolicyTypes.FillToParent;
                (parentView.LayoutParam as Tizen.TV.FLUX.Component.LayoutItemParam).HeightResizePolicy = Tizen.TV.FLUX.Component.ResizePolicyTypes.FillToParent;
                parentView.LayoutParam.Align = Tizen.TV.FLUX.Component.Aligns.CenterMiddle;
                (parentView.LayoutParam as Tizen.TV.FLUX.Component.LayoutItemParam).ExpandWidthToUIArea = true;
                parentView.SetColorMode(Tizen.NUI.ColorMode.UseOwnColor);

                // Any touch on the root dismisses the thumbnail info toast (see
                // ParentView_TouchEvent).
                parentView.TouchEvent += this.ParentView_TouchEvent;
            }

            
            // With no parent given, a fresh RootLayout is created on the window's default layer
            // only while parentView is unattached. If parentView is already attached, the method
            // returns early, so screen size, the Resized handler and layout are left as they are.
            if (parent == null)
            {
                //Normal case
                if (parentView.GetParent() == null)
                {
                    parent = new Tizen.TV.FLUX.Component.RootLayout(Tizen.NUI.Window.Instance.GetDefaultLayer(),
                        Tizen.TV.FLUX.Component.LayoutTypes.Frame, true)
                    { Name = "rootLayout" };
                    parent.LayoutParam.Align = Tizen.TV.FLUX.Component.Aligns.CenterMiddle;
                }
                else
                {
                    //Re-create case
                    SearchLogger.Log("Re-create Case return");
                    return;
                }
               
            }
            SearchLogger.Log("parent.UnitSizeWidth = " + parent.UnitSizeWidth);
            SearchLogger.Log("parent.UnitSizeHeight = " + parent.UnitSizeHeight);

            // The screen size is taken from the parent's width and height, ordered by the IsSeroTv
            // result. For a 1920x1080 parent, IsSeroTv true gives SCREEN_W 1080 and SCREEN_H 1920;
            // otherwise SCREEN_W 1920 and SCREEN_H 1080.
            StateMachine.EnterPointState.isSeroTV = TVStatusGetter.Instance.IsSeroTv();
            if (StateMachine.EnterPointState.isSeroTV == true)
            {
                CommonDefine.SCREEN_W = parent.UnitSizeWidth < parent.UnitSizeHeight ? parent.UnitSizeWidth : parent.UnitSizeHeight;
                CommonDefine.SCREEN_H = parent.UnitSizeWidth > parent.UnitSizeHeight ? parent.UnitSizeWidth : parent.UnitSizeHeight;
            }
            else
            {
                CommonDefine.SCREEN_W = parent.UnitSizeWidth > parent.UnitSizeHeight ? parent.UnitSizeWidth : parent.UnitSizeHeight;
                CommonDefine.SCREEN_H = parent.UnitSizeWidth < parent.UnitSizeHeight ? parent.UnitSizeWidth : parent.UnitSizeHeight;
            }
            SearchLogger.Log("SCREEN_W = " + CommonDefine.SCREEN_W);
            SearchLogger.Log("SCREEN_H = " + CommonDefine.SCREEN_H);

            // From here on, OnWindowResized keeps SCREEN_W/SCREEN_H in step with the window.
            Window.Instance.Resized += this.OnWindowResized;

            // parentView joins the tree only now, after the screen size is known, and the parent
            // is then laid out once.
            parent.Add(parentView);

            FunctionProvider.Instance.UpdateLayout(parent);
            FunctionProvider.Instance.PerformanceCheck("CREATE_ROOT_VIEW_END");
            SearchLogger.Log("-----end");
        }

        /// <summary>
        /// Returning true consumes the touch, so it does not travel past the search root.
        /// </summary>
        private bool ParentView_TouchEvent(object source, View.TouchEventArgs e)
        {
            SearchLogger.Log("----");
            ThumbInfoToastView.Instance.HideInfo();
            return true;
        }

        /// <summary>
        /// Converts the new window size from pixels to units. Unlike CreateSearchRoot, it does not
        /// reorder width and height. The SCREEN values are updated first because the landing page,
        /// the partial Y position and the result view all read them afterwards.
        /// </summary>
        private void OnWindowResized(object sender, Window.ResizedEventArgs e)
        {
            SearchLogger.Log("---start---");
            CommonDefine.SCREEN_W = Tizen.TV.FLUX.DisplayMetrics.Instance.PixelToUnit(e.WindowSize.Width);
            CommonDefine.SCREEN_H = Tizen.TV.FLUX.DisplayMetrics.Instance.PixelToUnit(e.WindowSize.Height);
            SearchLogger.Log("----- SCREEN_W=[" + CommonDefine.SCREEN_W + "], SCREEN_H=[" + CommonDefine.SCREEN_H + "]");

            this.landingPageView?.OnWindowResize();
            if (StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.PARTIAL_SEARCH_RESULT_VIEW_TYPE)
            {
                SearchLogger.Log("----- update partial view Y position for portrait mode ");
                // The partial layout is anchored to the bottom edge, so its Y must be recomputed
                // from the new height. The full layout stays at Y 0.
                SetSearchRootLayoutePositionY(CommonDefine.SCREEN_H - CommonDefine.PARTIAL_SCREEN_HEIGHT);
            }

            this.searchResultView?.OnWindowResize();
            // Tells other listeners that the domain list needs refreshing after the size change.
            EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_SCREENROTATE_DOMAIN_LIST_UPDATE, null);
            SearchLogger.Log("---end---");
        }

        /// <summary>
        /// Registers the detail background handler and refreshes the search color chip table on
        /// each call. The view tree is built only when parentView exists and bgView has not been
        /// built yet, so it is built once.
        /// </summary>
        public void RenderView()
        {
            SearchLogger.Log("start");
            EventMediator.On(CommonDefine.Event.COMMONSEARCH_CREATE_DETAIL_BG_LAYOUT, this.CreateDetailViewBg);

            Tizen.TV.UIFW.UIConfig.ColorChipTable.Instance.UpdateColorChipTable(ResourceManager.SEARCH_CUSTOM_COLORTABLE);

            if (this.parentView != null && bgView == null)
            {
                if (this.bgView == null)
                {
                    this.bgView = new Tizen.TV.FLUX.Component.Layout(Tizen.TV.FLUX.Component.LayoutTypes.Frame);
                    this.bgView.Name = "bgView";
                    // Focusable so ShowSearchViewByEnterPoint and ShowResultsWithKeywords can park
                    // focus here while the entry or results are not ready.
                    this.bgView.Focusable = true;
                    (this.bgView.LayoutParam as Tizen.TV.FLUX.Component.LayoutItemParam).WidthResizePolicy = Tizen.TV.FLUX.Component.ResizePolicyTypes.FillToParent;
                    (this.bgView.LayoutParam as Tizen.TV.FLUX.Component.LayoutItemParam).HeightResizePolicy = Tizen.TV.FLUX.Component.ResizePolicyTypes.FillToParent;
                    this.bgView.LayoutParam.Align = Tizen.TV.FLUX.Component.Aligns.CenterMiddle;
                    // Starts in the full layout, with content pushed below the entry area.
                    // SetBgViewTopPadding switches it later.
                    this.bgView.LayoutParam.Padding.Top = CommonDefine.ENTRY_VIEW_AREA_UNIT_H;
                    // Back, Home and Up keys that reach bgView go through KeyEventHandler.
                    this.bgView.KeyEvent += this.KeyEventHandler;
                    this.parentView.Add(this.bgView);
                }

                if (this.entryViewBg == null)
                {
                    this.entryViewBg = new Tizen.TV.FLUX.Component.Layout(Tizen.TV.FLUX.Component.LayoutTypes.Frame);
                    this.entryViewBg.Name = "entryViewBg";
                    (this.entryViewBg.LayoutParam as Tizen.TV.FLUX.Component.LayoutItemParam).WidthResizePolicy = Tizen.TV.FLUX.Component.ResizePolicyTypes.FillToParent;
                    (this.entryViewBg.LayoutParam as Tizen.TV.FLUX.Component.LayoutItemParam).HeightResizePolicy = Tizen.TV.FLUX.Component.ResizePolicyTypes.FillToParent;
                    this.entryViewBg.LayoutParam.Align = Tizen.TV.FLUX.Component.Aligns.CenterMiddle;
                    // No padding, so the entry view is laid out from the top of the root, inside
                    // the area bgView leaves free.
                    entryViewBg.LayoutParam.Padding.Top = 0;
                    // Down and Back from the entry area are handled by EntryViewBg_KeyEvent.
                    this.entryViewBg.KeyEvent += this.EntryViewBg_KeyEvent;
                    this.parentView.Add(this.entryViewBg);
                }

                // The header logo background is attached to parentView, beside bgView and
                // entryViewBg.
                ProviderLogo.Instance.CreateHeaderLogoBg(parentView);

                // After a VIF launch, neither the landing page nor the entry view is made here.
                // Otherwise the landing page is made only when the caller id equals the search-all
                // app name, and the entry view is made every time.
                if (StateMachine.EnterPointState.launchFromVIF == false)
                {
                    if (CommonFunction.GetCallerID() == CommonFunction.GetSearchAllAppName())
                    {
                        this.CreateLandingView();
                    }

                    this.CreateEntryView();
                }

                // The result view is made on every path, after any landing page, so both are
                // children of bgView.
                this.CreateResultView();

                FunctionProvider.Instance.UpdateLayout(this.parentView);
            }
            SearchLogger.Log("end");
        }

        /// <summary>
        /// On key-down, Down moves focus to the results when the full result view shows a best
        /// match, and to the landing page otherwise. Back goes through HideViewByPressReturnBack.
        /// Other keys return false and keep propagating.
        /// </summary>
        private bool EntryViewBg_KeyEvent(object source, View.KeyEventArgs e)
        {
            SearchLogger.Log("e.Key.State : " + e.Key.State);
            SearchLogger.Log("e.Key.KeyPressedName : " + e.Key.KeyPressedName);
            if (e.Key.State == Key.StateType.Down)
            {
                switch (e.Key.KeyPressedName)
                {
                    case "Down":
                        if (StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.FULL_SEARCH_RESULT_VIEW_TYPE &&
                            StateMachine.SearchResultViewState.isBestMatchShown)
                        {
                            this.SetFocusToSearchResultView();
                        }
                        else
                        {
                            this.SetFocusLandingPage();
                        }

                        return true;

                    case "XF86Back":
                        this.HideViewByPressReturnBack();
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Needs bgView, so RenderView must have built the tree first. The three subscriptions made
        /// here are removed again in DestoryView.
        /// </summary>
        private void CreateLandingView()
        {
            SearchLogger.Log("---start---");
            this.landingPageView = new LandingPageView();
            this.landingPageView.ListEvent += this.PageView_ListEvent;
            this.landingPageView.ItemVisibilityChanged += this.LandingPageView_ItemVisibilityChanged;
            this.landingPageView.KeyEvent += this.LandingPageView_KeyEvent;
            this.bgView.Add(this.landingPageView);
            SearchLogger.Log("---end---");
        }

        /// <summary>
        /// Handles key-down on the landing page. The focus must be in group 0 on a valid item, or
        /// the key is left unhandled. Every key-down that passes this check also records whether it
        /// came from a USB keyboard. Left and Right are handled only for detent key devices, moving
        /// between page rows rather than inside a row.
        /// </summary>
        private bool LandingPageView_KeyEvent(object source, View.KeyEventArgs e)
        {
            SearchLogger.Log("---- e.Key.State : " + e.Key.State + ", e.Key.KeyPressedName : " + e.Key.KeyPressedName);
            SearchLogger.Log("e.Key.DeviceName : " + e.Key.DeviceName);
            SearchLogger.Log("e.Key.DeviceClass : " + e.Key.DeviceClass);
            SearchLogger.Log("e.Key.DeviceSubClass : " + e.Key.DeviceSubClass);
            if (e.Key.State == Key.StateType.Down)
            {
                PageViewBase pageView = source as PageViewBase;
                if (pageView == null)
                {
                    SearchLogger.Log("----- source is null or not PageViewBase type !!!");
                    return false;
                }

                // check curVFocusListIndex is valid   
                int curFocusListIndex;
                int focusedItemIndex;
                pageView.GetFocusedItemIndex(out curFocusListIndex, out focusedItemIndex);
                // An invalid focus position returns false, so the key is not consumed and other
                // handlers can process it.
                if (curFocusListIndex != 0 || focusedItemIndex < 0)
                {
                    SearchLogger.Log("----- error~ curFocusListIndex + step out of range !!!");
                    return false;
                }

                if (FunctionProvider.IsUSBKeyboard(e))
                {
                    StateMachine.EntryViewState.isUSBKeyboard = true;
                }
                else
                {
                    StateMachine.EntryViewState.isUSBKeyboard = false;
                }
                SearchLogger.Log("StateMachine.EntryViewState.isUSBKeyboard = " + StateMachine.EntryViewState.isUSBKeyboard);

                if (FunctionProvider.IsDetentKeyDevice(e))
                {
                    switch (e.Key.KeyPressedName)
                    {
                        case "Right":
                            {
                                // On the last row, Right is consumed and focus stays put. If the
                                // bridge is null, the nullable comparison is false and the move is
                                // attempted.
                                if (focusedItemIndex == (pageView.GetBridge()?.GetItemCount(0) - 1))
                                {
                                    return true;
                                }

                                // Before the page moves, the next row's own list is pointed at its
                                // first item, so focus lands at the row's start. For example, with
                                // focus on row 2, row 3's inner list is set to (0, 0) and the page
                                // focus becomes (0, 3).
                                ContentListBase aList = pageView.GetLoadedItemView(0, focusedItemIndex + 1) as ContentListBase;
                                if (null != aList)
                                {
                                    aList.GetList().SetFocusTo(0, 0);
                                }

                                RecentSearchKeywordList bList = pageView.GetLoadedItemView(0, focusedItemIndex + 1) as RecentSearchKeywordList;
                                if (null != bList)
                                {
                                    bList.SetFocusToFirstItem();
                                }

                                pageView.SetFocusTo(0, focusedItemIndex + 1);
                                return true;
                            }
                        case "Left":
                            {
                                // From row 1, Left leaves the page for the entry view instead of
                                // moving to row 0.
                                if (focusedItemIndex == 1)
                                {
                                    SetFocusToEntryView();
                                }
                                else
                                {
                                    // Going left enters the previous row at its last item. A
                                    // content list uses its bridge's count minus one, a
                                    // recent-keyword list uses SetFocusToLastItem, and the page
                                    // focus then moves to that row.
                                    ContentListBase aList = pageView.GetLoadedItemView(0, focusedItemIndex - 1) as ContentListBase;
                                    if (aList != null && aList != null && aList.GetList() != null && aList.GetBridge() != null)
                                    {
                                        aList.GetList().SetFocusTo(0, aList.GetBridge().GetItemCount(0) - 1);
                                    }
                                    else
                                    {
                                        RecentSearchKeywordList bList = pageView.GetLoadedItemView(0, focusedItemIndex - 1) as RecentSearchKeywordList;
                                        if (null != bList)
                                        {
                                            bList.SetFocusToLastItem();
                                        }
                                    }

                                    pageView.SetFocusTo(0, focusedItemIndex - 1);
                                }

                                return true;
                            }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Logs the (group, item) pairs and then looks only at the first entry of each list. When
        /// row 0 scrolls in, the entry background is cleared. When it scrolls out, the header
        /// background is set. The incoming check wins if both apply.
        /// </summary>
        private void LandingPageView_ItemVisibilityChanged(object sender, IList<(int, int)> incomingItemIndex, IList<(int, int)> outgoingItemIndex)
        {
            foreach ((int, int) a in incomingItemIndex)
            {
                int groupIndex = a.Item1;
                int itemIndex = a.Item2;
                SearchLogger.Log("incomingItemIndex : groupIndex = " + groupIndex + ", itemIndex = " + itemIndex);
            }

            foreach ((int, int) a in outgoingItemIndex)
            {
                int groupIndex = a.Item1;
                int itemIndex = a.Item2;
                SearchLogger.Log("outgoingItemIndex : groupIndex = " + groupIndex + ", itemIndex = " + itemIndex);
            }

            if (incomingItemIndex.Count > 0 && incomingItemIndex[0].Item2 == 0)
            {
                SearchLogger.Log("Clear Entryview BackgroundImage.");
                this.entryView.BackgroundImage = null;
            }
            else if (outgoingItemIndex.Count > 0 && outgoingItemIndex[0].Item2 == 0)
            {
                SearchLogger.Log("Set Entryview BackgroundImage.");
                this.entryView.BackgroundImage = ResourceManager.GetHeaderBg();
            }
        }

        /// <summary>
        /// Shared by the landing page and the result view. SelectHold hides the held list's info
        /// and relays it out. SelectDown records the focused index and then focuses whatever row
        /// type e.data[0] turns out to be.
        /// </summary>
        private void PageView_ListEvent(object sender, Tizen.TV.FLUX.Component.Extension.NList.ListEventArgs e)
        {
            SearchLogger.Log("e.EventType : " + e.EventType);
            SearchLogger.Log("e.data[0].GetType : " + e.data[0]?.GetType());
            var pageView = sender as PageViewBase;
            // A sender that is not a PageViewBase is ignored.
            if (pageView == null)
            {
                SearchLogger.Log("----- sender is null or not PageViewBase type !!!");
                return;
            }

            switch (e.EventType)
            {
                case Tizen.TV.FLUX.Component.Extension.NList.ListEventType.SelectHold:
                    ContentListBase focusedList = e.data[0] as ContentListBase;
                    if (focusedList == null)
                    {
                        break;
                    }

                    focusedList.HideInfo();
                    focusedList.UpdateLayout();
                    break;
                case Tizen.TV.FLUX.Component.Extension.NList.ListEventType.SelectDown:
                    {
                        int curFocusListIndex;
                        // The focused item index is written straight into pageView.lastFocusIndex;
                        // curFocusListIndex is not used afterwards.
                        pageView.GetFocusedItemIndex(out curFocusListIndex, out pageView.lastFocusIndex);
                        // The type checks run in order and the first match wins. A content list
                        // gets list focus, its info and the morphing effect sized to its height. A
                        // partial list gets its inner list focused and info shown. A go-to-top row
                        // gets its icon focused. A recent-keyword list and a search-options list
                        // each get their own focus call.
                        ContentListBase focusedList1 = e.data[0] as ContentListBase;
                        if (focusedList1 != null)
                        {
                            focusedList1.SetFocusToList();
                            focusedList1.ShowInfo();
                            focusedList1.UpdateLayout();
                            pageView.PlayFocusedItemMorphing(focusedList1.UnitSizeHeight);
                            break;
                        }

                        PartialResultList focusedList2 = e.data[0] as PartialResultList;
                        if (focusedList2 != null && focusedList2.GetList() != null)
                        {
                            SearchLogger.Log("list Name : " + focusedList2.Name);
                            FocusManager.Instance.SetCurrentFocusView(focusedList2.GetList());
                            focusedList2.ShowInfo();
                            break;
                        }

                        GotoTop gotop = e.data[0] as GotoTop;
                        if (gotop != null)
                        {
                            FocusManager.Instance.SetCurrentFocusView(gotop.gotoTopIcon);
                            break;
                        }

                        RecentSearchKeywordList focusedList3 = e.data[0] as RecentSearchKeywordList;
                        if (focusedList3 != null)
                        {
                            focusedList3.SetFocusToList();
                            break;
                        }

                        SearchOptionsList focusedList4 = e.data[0] as SearchOptionsList;
                        if (focusedList4 != null)
                        {
                            focusedList4.SetFocus();
                            break;
                        }

                        break;
                    }
            }
        }

        private void CreateDetailViewBg(object para)
        {
            if (this.parentView != null)
            {
                // para is expected to be a string. Any other value, including null, gives null
                // here, which differs from "AppsDetail", so the detail root is still created.
                string detailtype = para as string;
                SearchLogger.Log("----- detailtype == " + detailtype);
                if (detailtype != "AppsDetail")
                {
                    DHDetailView.Instance.CreateRootView(this.parentView);
                }

                // The parentView relayout runs for every detail type, including "AppsDetail".
                FunctionProvider.Instance.UpdateLayout(this.parentView);
            }
            else
            {
                SearchLogger.Log("----- parentView == null ");
            }
        }

        /// <summary>
        /// Runs on a VIF state update. It first clears overlays (detail view, popup, IME panel) and
        /// builds the root if needed. It then shows either the full result view or the partial one
        /// and finally raises the window to notification level.
        /// </summary>
        public void UpdateVIFState(object o = null)
        {
            SearchLogger.Log("start");
            if (StateMachine.DetailViewState.isShown == true)
            {
                SearchLogger.Log("showing detail view on partial or full result view. try to hide for detail view.");
                DHDetailView.Instance.HideDetail();
            }

            if (PopupManager.Instance.isPopupCreated)
            {
                SearchLogger.Log("hide current popup");
                PopupManager.Instance.HideCurrentPopup();
            }

            if (StateMachine.EntryViewState.isIMEShown)
            {
                SearchLogger.Log("hide IME panel");
                this.entryView.HideInputPanel();
            }

            if (this.parentView == null)
            {
                SearchLogger.Log("parentView is empty, need create root view and render view");
                this.CreateSearchRoot(null);
                this.RenderView();
            }

            // The current input keyword is captured before the layout changes, so the full path
            // can put it back into the entry.
            string str = StateMachine.EntryViewState.inputKeyword;

            // Coming from the landing page, the result view is shown and the landing page hidden
            // before anything is resized, and bgView is relaid out.
            if (StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.INIT_LANDING_PAGE_VIEW_TYPE)
            {
                //first need shown result view for correct ui layout
                this.searchResultView?.ShowResultView();
                this.HideLandingPageView();
                this.bgView?.UpdateLayout();
            }

            // The full view is used when VIF asks for fullscreen, or when the window is visible
            // and not already in the partial layout. With INIT_LANDING_PAGE_VIEW_TYPE and a
            // visible window, this picks full. A hidden window without the fullscreen request
            // picks partial.
            if (StateMachine.VIFState.isFullscreenNeeded ||
                (StateMachine.SearchResultViewState.shownViewType != StateMachine.Shown_View_Type.PARTIAL_SEARCH_RESULT_VIEW_TYPE &&
                 Window.Instance.IsVisible()))
            {
                //show or refresh full view
                SearchLogger.Log("============= Refresh the full search view ===========");
                StateMachine.EntryViewState.isFromVoiceQueryFullscreen = true;
                // Switches the root to full geometry (opacity 1, Y 0, entry padding) before
                // showing and activating the window. The stored keyword is then pushed into the
                // entry.
                this.SetPartialViewPostionY(false);
                this.ShowParentView(null);
                Window.Instance.Activate();
                this.ShowSearchViewFromBixby(str);

                EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_SHOW_SEARCH_VIEW_LOADING);
                KpiLogger.Instance.ChangePage(KpiConstants.PageName.FullscreenResultPage);
            }
            else
            {
                // While isPlayUtterance is set, the partial geometry is prepared and loading is
                // triggered, but the window is hidden rather than shown.
                if (StateMachine.VIFState.isPlayUtterance)
                {
                    SearchLogger.Log("============= isPlayUtterance is true ===========");
                    //show partial view
                    SetPartialViewPostionY(true);

                    EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_SHOW_SEARCH_VIEW_LOADING);
                    this.HideParentView(null);
                }
                else
                {
                    SearchLogger.Log("============= Show or refresh partial view ===========");
                    //show partial view
                    SetPartialViewPostionY(true);
                    this.ShowParentView(null);
                    Window.Instance.Activate();
                    EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_SHOW_SEARCH_VIEW_LOADING);
                }

                KpiLogger.Instance.ChangePage(KpiConstants.PageName.PartialResultPage);
            }

            // Runs after both branches, including the one that hid the window.
            AOVController.Instance.RaiseUpWindowToNotiLevel();
            SearchLogger.Log("end");
        }

        public void SetPartialView(bool isPartialView)
        {
            SearchLogger.Log("isPartialView " + isPartialView);
            // The partial layout puts the root at the bottom with no entry padding. The full
            // layout puts it at Y 0 with padding ENTRY_VIEW_AREA_UNIT_H.
            if (isPartialView)
            {
                SetSearchRootLayoutePositionY(CommonDefine.SCREEN_H - CommonDefine.PARTIAL_SCREEN_HEIGHT);
                SetBgViewTopPadding(0);
            }
            else
            {
                SetSearchRootLayoutePositionY(0);
                SetBgViewTopPadding(CommonDefine.ENTRY_VIEW_AREA_UNIT_H);
            }
        }

        private void SetPartialViewPostionY(bool isPartialView)
        {
            SearchLogger.Log("start");
            // Does nothing, including leaving shownViewType unchanged, when the root layout is not
            // available.
            Tizen.TV.FLUX.Component.RootLayout rootLayout = this.GetSearchRootLayout();

            if (rootLayout != null)
            {
                if (isPartialView)
                {
                    // shownViewType is set to partial first, because ShowParentView,
                    // HideParentView and the focus handlers read it to choose window transparency
                    // and skip focus work.
                    StateMachine.SearchResultViewState.shownViewType = StateMachine.Shown_View_Type.PARTIAL_SEARCH_RESULT_VIEW_TYPE;

                    // The partial root starts at opacity 0, and the entry area is hidden because
                    // the partial layout has no entry.
                    this.SetSearchRootLayoutOpacity(0.0f);
                    this.SetPartialView(true);
                    this.HideEntryView();

                    SearchLogger.Log("----- not display rootlayout background image");
                    // In AOV mode the root gets a fixed color with alpha 0.6. Otherwise it gets
                    // the theme color chip.
                    if (AOVController.Instance.IsAOVModeOn())
                    {
                        SearchLogger.Log("[AOV] it is AOV mode, set Opacity 60%...");
                        rootLayout.BackgroundColor = new Color(0.024f, 0.149f, 0.212f, 0.600f);
                    }
                    else
                    {
                        SearchLogger.Log("----- display theme color chip ");
                        rootLayout.ThemeBackgroundColorChip = "CC_BG1198";
                    }

                    // BackgroundEnabled and SetUIType can throw. Exceptions are logged and the
                    // layout change already made is kept.
                    try
                    {
                        rootLayout.BackgroundEnabled = false;
                        AppContextExtension.SetUIType(UIType.Mouse); //UIType : Mouse
                    }
                    catch (Exception ex)
                    {
                        SearchLogger.Log("----- error : " + ex);
                    }
                }
                else
                {
                    // The full layout undoes the partial one: opacity 1, Y 0 with entry padding,
                    // background cleared and re-enabled, and UI type TV. The entry area is not
                    // shown again here.
                    this.SetSearchRootLayoutOpacity(1.0f);
                    this.SetPartialView(false);

                    SearchLogger.Log("-----  clear theme background color chip ");
                    rootLayout.ClearBackground();

                    try
                    {
                        rootLayout.BackgroundEnabled = true;
                        AppContextExtension.SetUIType(UIType.TV); //UIType : TV
                    }
                    catch (Exception ex)
                    {
                        SearchLogger.Log("----- error : " + ex);
                    }
                }

                // The UI type is read back only for logging.
                UIType type = AppContextExtension.GetUITypeByApplicationId(CommonFunction.GetSearchAllAppName());
                SearchLogger.Log("----- UIType " + type);
            }
        }

        public void HideParentView(object e)
        {
            SearchLogger.Log("");
            // The window's transparency is set for the current layout type before hiding, so the
            // next Show starts with the right setting.
            if (parentView != null)
            {
                SearchLogger.Log("call parentView.Hide()");
                this.parentView.Hide();
            }

            if (StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.PARTIAL_SEARCH_RESULT_VIEW_TYPE)
            {
                SearchLogger.Log("call Window.Instance.SetTransparency(true)");
                Window.Instance.SetTransparency(true);
            }
            else
            {
                SearchLogger.Log("call Window.Instance.SetTransparency(false)");
                Window.Instance.SetTransparency(false);
            }

            SearchLogger.Log("call Window.Instance.Hide()");
            Window.Instance.Hide();
        }

        /// <summary>
        /// For home key, prev key, power key
        /// </summary>
        /// <param name="o"></param>
        public void ShowParentView(object o = null)
        {
            SearchLogger.Log("");

            // The partial layout needs a transparent window. The detail view check comes last and
            // forces it opaque even in the partial layout.
            if (parentView != null)
            {
                SearchLogger.Log("call parentView.Show()");
                this.parentView.Show();
            }

            if (StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.PARTIAL_SEARCH_RESULT_VIEW_TYPE)
            {
                SearchLogger.Log("call Window.Instance.SetTransparency(true)");
                Window.Instance.SetTransparency(true);
            }
            else
            {
                SearchLogger.Log("call Window.Instance.SetTransparency(false)");
                Window.Instance.SetTransparency(false);
            }

            if (StateMachine.DetailViewState.isShown)
            {
                SearchLogger.Log("detail view is shown call Window.Instance.SetTransparency(false)");
                Window.Instance.SetTransparency(false);
            }

            // Any raised window level is restored before the window is shown.
            AOVController.Instance.RestoreWindowLevel();
            SearchLogger.Log("call Window.Instance.Show()");
            Window.Instance.Show();
        }

        public void HideView()
        {
            SearchLogger.Log("HideView");
            // Cancels a pending IME timer (stop, unhook, dispose, null), so ShowIMETimerTick
            // cannot move focus into a hidden view.
            if (this.showIMETimer != null)
            {
                this.showIMETimer.Stop();
                this.showIMETimer.Tick -= this.ShowIMETimerTick;
                this.showIMETimer.Dispose();
                this.showIMETimer = null;
            }

            if (PopupManager.Instance.isPopupCreated)
            {
                SearchLogger.Log("hide current popup");
                PopupManager.Instance.HideCurrentPopup();
            }

            TvInfoView.Instance.HideTvInfo();

            // Only parentView is hidden. The window itself stays as it is.
            if (this.parentView != null)
            {
                this.parentView.Hide();
            }
        }

        public void HideWindow()
        {
            SearchLogger.Log("hide window, hide rootview, hide parentview");
        }

        public void DestoryView()
        {
            SearchLogger.Log("DestoryView");

            // Removes the registrations made by the constructor and RenderView, plus the one for
            // COMMONSEARCH_PINS_CORRECT.
            EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_CREATE_DETAIL_BG_LAYOUT, this.CreateDetailViewBg);
            EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_UPDATE_VIF_STATE, this.UpdateVIFState);
            EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_SET_KEYWORD_TO_ENTRY, this.SetEntryViewKeyword);
            EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_PINS_CORRECT);
            EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_TRY_SET_FOCUS, this.TrySetFocus);
            EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_PARTIAL_TO_FULL, this.ChangePartialToFull);
            EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_VOICE_NAVIGATION, this.VoiceNavigation);

            // The rest of the teardown sits in one try block. An exception stops the remaining
            // steps and is only logged.
            try
            {
                ProviderLogo.Instance.DestroyHeaderLogo();
                // HideView runs before any sub-view is destroyed, so the IME timer and popup are
                // gone first.
                this.HideView();
                if (this.bgView != null)
                {
                    this.bgView.KeyEvent -= this.KeyEventHandler;
                }

                if (this.entryView != null)
                {
                    this.entryView.DestoryView();
                }

                if (this.searchResultView != null)
                {
                    FocusManager.Instance.FocusChanged -= this.Instance_FocusChanged;
                    this.searchResultView.KeyEvent -= this.SearchResultView_KeyEvent;
                    this.searchResultView.ListEvent -= this.PageView_ListEvent;
                    this.searchResultView.DestoryView();
                }
                // The landing page is unhooked, destroyed, removed from bgView and then disposed,
                // in that order.
                if (this.landingPageView != null)
                {
                    this.landingPageView.ItemVisibilityChanged -= this.LandingPageView_ItemVisibilityChanged;
                    this.landingPageView.KeyEvent -= this.LandingPageView_KeyEvent;
                    this.landingPageView.ListEvent -= this.PageView_ListEvent;
                    this.landingPageView.DestroyView();
                    this.landingPageView.Unparent();
                    this.landingPageView.Dispose();
                }

                ThumbInfoView.Instance.DestroyInfoView();
                DHDetailView.Instance.DestroyDetail();

                EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_SHOW_PARENT_VIEW, this.ShowParentView);
                // Disposes the TinyIoCContainers instance as the last teardown step.
                TinyIoCContainers.Instance.Dispose();
            }
            catch (Exception e)
            {
                SearchLogger.Log("Catch Exception : " + e);
            }
        }

        public void ShowLandingPageView(bool isRequestAgain = true)
        {
            SearchLogger.Log("---start----");
            this.HideResultView();
            // The landing page is created lazily, and only while the window is visible. Otherwise
            // a missing landing page is simply not shown. The result view is hidden first in
            // either case.
            if (this.landingPageView == null && Tizen.NUI.Window.Instance.IsVisible())
            {
                this.CreateLandingView();
            }

            this.landingPageView?.Show();
            FunctionProvider.Instance.UpdateLayout(this.bgView);
            SearchLogger.Log("---end----");
        }

        public void HideLandingPageView()
        {
            SearchLogger.Log("---start----");
            this.landingPageView?.Hide();
            FunctionProvider.Instance?.UpdateLayout(this.bgView);
            SearchLogger.Log("---end----");
        }

        public void HideResultView()
        {
            if (this.searchResultView != null)
            {
                this.searchResultView.HideResultView();
            }
        }

        public void ShowSearchViewByEnterPoint()
        {
            SearchLogger.Log("");
            try
            {
                // Builds the root when it is missing, e.g. after a preloaded start, so the rest of
                // the method can assume the tree exists.
                if (this.parentView == null)
                {
                    SearchLogger.Log("----- scenario : launch search preloading == true ->  launch search normally ,  need create and render view ");
                    this.CreateSearchRoot(null);
                    this.RenderView();
                }

                // Outside a VIF launch, a missing landing page is created when the caller id
                // equals the search-all app name, as in RenderView.
                if (StateMachine.EnterPointState.launchFromVIF == false)
                {
                    if (CommonFunction.GetCallerID() == CommonFunction.GetSearchAllAppName() && this.landingPageView == null)
                    {
                        this.CreateLandingView();
                    }
                }

                if (this.parentView != null)
                {
                    this.parentView.Show();
                }

                this.ShowEntryView();

                SearchLogger.Log("StateMachine.EnterPointState.enterPoint = " + StateMachine.EnterPointState.enterPoint);
                // Eden or other-app launches go straight to keyword results. Every other caller
                // except the search-all app gets its focus and IME set up below.
                if (StateMachine.EnterPointState.launchFromEden ||
                    StateMachine.EnterPointState.launchFromOtherApps)
                {
                    this.ShowResultsWithKeywords();
                }
                else
                {
                    SearchLogger.Log("CommonFunction.GetCallerID() = " + CommonFunction.GetCallerID());
                    if (CommonFunction.GetCallerID() != CommonFunction.GetSearchAllAppName())
                    {
                        // do not need update layout persistently
                        this.isActive = true;
                        if (CommonFunction.GetCallerID() != CommonFunction.GetSearchAllAppName())
                        {
                            // A caller other than the search-all app starts with the detail view
                            // marked as hidden and the root relaid out at its current size.
                            StateMachine.DetailViewState.isShown = false;
                            if (this.parentView != null)
                            {
                                //Need update layout for right ui size
                                FunctionProvider.Instance.UpdateLayout(this.parentView.GetParent() as RootLayout);
                            }

                            KpiLogger.Instance.UpdateKpiPGEnterTime(KpiConstants.PageName.FullscreenResultPage);
                        }
                                
                        // When input is not finished, focus is parked on bgView while the voice
                        // guide is read. The timer then moves focus to the entry view 800 ms
                        // later. When input is finished, focus goes to the results.
                        if (StateMachine.EntryViewState.isIMEInputFinish == false)
                        {
                            SearchLogger.Log("it need ime panel to input");

                            SearchLogger.Log("inited ime panel, read search tts");
                            FunctionProvider.Instance.VoiceGuide(SearchTextResources.TextResources.Resources.COM_TV_SID_SEARCH, false);
                            SearchLogger.Log("set focus to bg view first");
                            FocusManager.Instance.SetCurrentFocusView(this.bgView);

                            SearchLogger.Log("for store, we need ime panel show later for voice guide issue");
                            this.showIMETimer = new Timer(800);
                            this.showIMETimer.Tick += this.ShowIMETimerTick;
                            this.showIMETimer.Start();
                        }
                        else
                        {
                            SearchLogger.Log("it has finished input, move focus to search result view");
                            this.SetFocusToSearchResultView();
                        }
                    }
                    else
                    {
                        SearchLogger.Log("callerID is com.quavilor.tv.searchall");
                    }
                }
            }
            catch (Exception e)
            {
                SearchLogger.Log("Catch Exception : " + e);
            }
        }

        private bool ShowIMETimerTick(object source, EventArgs e)
        {
            SearchLogger.Log("set focus to entry view");
            // Records "launch" as the way the IME was shown, then moves focus to the entry view.
            KpiLogger.Instance.IMEShowMethod = "launch";
            this.SetFocusToEntryView();
            // A keyword stored at launch is applied once and cleared, so a later path
            // (ShowResultsWithKeywords) does not apply it again.
            if (!string.IsNullOrEmpty(StateMachine.EnterPointState.strKeyWords))
            {
                this.SetEntryViewKeyword(StateMachine.EnterPointState.strKeyWords);
                StateMachine.EnterPointState.strKeyWords = "";
            }

            this.showIMETimer.Stop();
            this.showIMETimer.Dispose();
            this.showIMETimer = null;

            // Returning false ends the NUI timer after this single tick. The timer is also
            // disposed and set to null above.
            return false;
        }

        /// <summary>
        /// Prepare show view to SHOW
        /// </summary>
        public void ResumeView()
        {
            SearchLogger.Log("");
            // When this launch flag is set and no result view is wanted, the window is hidden and
            // the method returns before ShowParentView. The pause flags are left unchanged.
            if (StateMachine.EnterPointState.launchFromBixby &&
                !StateMachine.BixbyActionType.isNeedShowSearchResultView)
            {
                SearchLogger.Log("launchFromBixby = true and isNeedShowSearchResultView = false, hide root view");
                //bixby only want to launch search all and not need show result view
                this.HideWindow();
                Window.Instance.Hide();
                return;
            }

            this.ShowParentView(null);
            SearchLogger.Log("isPausedByXF86Back : " + this.isPausedByXF86Back);
            SearchLogger.Log("isPausedByXF86Home : " + this.isPausedByXF86Home);

            // Sub-views are resumed only when the pause came from Back or Home. Clearing both
            // flags keeps a plain resume from resuming them again.
            if (this.isPausedByXF86Back || this.isPausedByXF86Home)
            {
                this.searchResultView?.ResumeView();
                this.landingPageView?.ResumeView();
                this.isPausedByXF86Back = false;
                this.isPausedByXF86Home = false;
            }

            // Relays out the RootLayout that parentView is attached to.
            FunctionProvider.Instance.UpdateLayout(this.parentView.GetParent() as RootLayout);
        }

        /// <summary>
        /// Prepare show view to HIDE
        /// </summary>
        public void PauseView()
        {
            SearchLogger.Log("call rootView.Hide()");
            // The page-out KPI uses pgExitMethod, which the Back paths set to "return" before the
            // pause.
            if (this.parentView != null)
            {
                this.parentView.Hide();
                KpiLogger.Instance.SendKpiPageOut(KpiLogger.Instance.pgExitMethod, false);
            }

            // After Back, the entry background is cleared so the entry starts without the header
            // image.
            if (this.isPausedByXF86Back)
            {
                this.entryView.BackgroundImage = null;
            }

            // Sub-views are paused only for Back or Home pauses, matching the resume condition in
            // ResumeView.
            if (this.isPausedByXF86Back || this.isPausedByXF86Home)
            {
                this.landingPageView?.PauseView();
                this.searchResultView?.PauseView();
            }
        }

        public void Active()
        {
            SearchLogger.Log("main view active");
            // Repeat calls are ignored. isActive is set before any other check, so every early
            // return below still counts as active.
            if (this.isActive == true)
            {
                SearchLogger.Log("view has actived, do nothing");
                return;
            }

            this.isActive = true;
            if (StateMachine.DetailViewState.isShown == true)
            {
                SearchLogger.Log("currently it is showing other lib's detail view, do nothing");
                return;
            }

            // An open popup is hidden unless this is a VIF launch with isPlayUtterance set. In
            // that case the popup keeps focus.
            if (PopupManager.Instance.isPopupCreated)
            {
                if (!StateMachine.EnterPointState.launchFromVIF ||
                    !StateMachine.VIFState.isPlayUtterance)
                {
                    // partial view play scenario with popup : popup does not need hide, should focus on popup
                    SearchLogger.Log("hide current popup");
                    PopupManager.Instance.HideCurrentPopup();
                }
                else
                {
                    SearchLogger.Log("----- partial view play scenario with popup -> popup should not hide");
                }
            }

            SearchLogger.Log("StateMachine.EnterPointState.enterPoint = " + StateMachine.EnterPointState.enterPoint);
            // For VIF launches, the partial layout hides the entry area, and focus goes to the
            // results unless a popup is open. Nothing else in this method runs.
            if (StateMachine.EnterPointState.launchFromVIF)
            {
                SearchLogger.Log("launchFromVIF is True");
                if (StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.PARTIAL_SEARCH_RESULT_VIEW_TYPE)
                {
                    this.HideEntryView();
                }

                if (PopupManager.Instance.isPopupCreated == false)
                {
                    this.searchResultView.SetFocus(false);
                }
                else
                {
                    SearchLogger.Log("----- partial view play scenario with popup -> should focus on popup instead of search result list");
                }

                return;
            }

            // When this launch flag is set and no result view is wanted, nothing more is done.
            // When a result view is wanted, the method ends without setting focus.
            if (StateMachine.EnterPointState.launchFromBixby)
            {
                if (!StateMachine.BixbyActionType.isNeedShowSearchResultView)
                {
                    SearchLogger.Log("bixby launch search and not need show view, do nothing");
                    return; //bixby only want to launch search and not need show view, do nothing
                }
            }
            else if (StateMachine.EnterPointState.enterPoint == "firstscreen_recent" ||
                     StateMachine.EnterPointState.enterPoint == "ug" ||
                     StateMachine.EnterPointState.enterPoint == "voice")
            {
                //if SearchAll launch from UG or voice, do not reset search UI status
                //when we launch with firstscreen_recent key, we can not call cur status
                if (this.currentFocusView == null)
                {
                    // For these enter points with no saved focus view, focus is left as it is.
                    SearchLogger.Log(StateMachine.EnterPointState.enterPoint + " launch search all, do nothing");
                    return;
                }

                // The view saved by Deactive is restored here, except for "TextField". A saved
                // "TextField" skips the whole block, so nothing is focused. bgView with a best
                // match and no IME panel sends focus to the results instead.
                SearchLogger.Log("cur focus view name : " + this.currentFocusView.Name);
                if (this.currentFocusView.Name != "TextField")
                {
                    if ((this.currentFocusView?.Name == "bgView") && this.searchResultView != null && StateMachine.SearchResultViewState.isBestMatchShown &&
                        (StateMachine.EntryViewState.isIMEShown == false))
                    {
                        SearchLogger.Log("----- set focus to result list");
                        this.SetFocusToSearchResultView();
                    }
                    else
                    {
                        FocusManager.Instance.SetCurrentFocusView(this.currentFocusView);
                    }

                    return;
                }
            }
            else
            {
                // Any other enter point goes through the general focus rules in SetFocusForActive.
                SearchLogger.Log("normal launch search case, set focus");
                this.SetFocusForActive();
            }
        }

        public void Deactive()
        {
            if (this.isActive == false)
            {
                SearchLogger.Log("view has deactived, do nothing");
                return;
            }

            // Marks the view inactive first, so a nested call returns at the guard above.
            this.isActive = false;

            SearchLogger.Log("main view deactive");

            // An open popup is hidden. Only when no popup is open and the IME panel is up does the
            // entry send its KPI event.
            if (PopupManager.Instance.isPopupCreated)
            {
                SearchLogger.Log("hide current popup");
                PopupManager.Instance.HideCurrentPopup();
            }
            else if (StateMachine.EntryViewState.isIMEShown)
            {
                entryView.SendKpiEV006();
            }

            TvInfoView.Instance.HideTvInfo();

            // The focus is saved here so Active or SetFocusForActive can put it back.
            this.currentFocusView = FocusManager.Instance.GetCurrentFocusView();
            SearchLogger.Log("cur focus view name : " + this.currentFocusView?.Name);
            this.isActive = false;
        }

        public void SetFocusForActive()
        {
            SearchLogger.Log("currentFocusView:" + this.currentFocusView?.Name + ", shownViewType:" + StateMachine.SearchResultViewState.shownViewType);

            // With no saved focus, the checks run in order: a non-search-all caller with a best
            // match and the IME shown gets the entry view; a best match gets the results; a
            // no-result screen gets the entry view; otherwise the landing page gets the default
            // focus.
            if (this.currentFocusView == null)
            {
                SearchLogger.Log("no focus widget, set focus to recent keywords");
                KpiLogger.Instance.IMEShowMethod = "launch";
                if (CommonFunction.GetCallerID() != CommonFunction.GetSearchAllAppName() &&
                    StateMachine.SearchResultViewState.isBestMatchShown &&
                    StateMachine.EntryViewState.isIMEShown)
                {
                    //ime panel show at launch , for example : launch apps store
                    SearchLogger.Log("apps store case");
                    this.SetFocusToEntryView();
                }
                else if (this.searchResultView != null && StateMachine.SearchResultViewState.isBestMatchShown)
                {
                    this.SetFocusToSearchResultView();
                }
                else if (this.searchResultView != null && StateMachine.SearchResultViewState.isNoResultShown)
                {
                    this.SetFocusToEntryView();
                }
                else
                {
                    // Flags the first entry into the landing page before the default focus is set.
                    StateMachine.SearchResultViewState.isFirstInLandingPage = true;
                    this.SetDefaultFocus();
                }
            }
            else if ((this.currentFocusView?.Name == "bgView") &&
                     this.searchResultView != null && StateMachine.SearchResultViewState.isBestMatchShown &&
                     (StateMachine.EntryViewState.isIMEShown == false))
            {
                // A saved bgView means focus was parked. With a best match and no IME panel, the
                // results take it.
                SearchLogger.Log("----- set focus to result list");
                this.SetFocusToSearchResultView();
            }
            else
            {
                SearchLogger.Log("currentFocusView.Name : " + this.currentFocusView.Name);
                //Focused view is not bg view
                if (this.currentFocusView.Name == "TextField" && StateMachine.EntryViewState.isIMEShown)
                {
                    // A saved "TextField" with the IME still marked shown gets focus back and the
                    // input panel reopened. Any other saved view goes to TrySetFocus with no
                    // direction.
                    FocusManager.Instance.SetCurrentFocusView(this.currentFocusView);
                    this.entryView.ShowInputPanel();
                }
                else
                {
                    this.TrySetFocus(null);
                }
            }
        }

        //Set the focus to search edit box
        public void SetFocusToEntryView()
        {
            SearchLogger.Log("");
            if (this.entryView != null)
            {
                this.entryView.SetFocus(null);
            }
        }

        //Set the focus to search result view
        public void SetFocusToSearchResultView()
        {
            SearchLogger.Log("");
            if (this.searchResultView != null)
            {
                this.searchResultView.SetFocus(false);
            }
        }

        /// <summary>
        /// Same as SetFocusToSearchResultView but passes true to SetFocus. TrySetFocus passes its
        /// move-up flag through this same parameter.
        /// </summary>
        public void SetFocusToFirstItemOfSearchResult()
        {
            SearchLogger.Log("");
            if (this.searchResultView != null)
            {
                this.searchResultView.SetFocus(true);
            }
        }

        public void SetDefaultFocus()
        {
            // If this leaves nothing focused, for example because there is no landing page, focus
            // falls back to the entry view.
            this.landingPageView?.SetFocusTo(0, 1); //set focus to first row of second group

            if (FocusManager.Instance.GetCurrentFocusView() == null)
            {
                this.SetFocusToEntryView();
            }
        }

        public void SetFocusLandingPage()
        {
            SearchLogger.Log("");
            this.landingPageView?.SetFocusTo(0, 1); //set focus to first row of second group
        }

        /// <summary>
        /// Takes an object because it is also an EventMediator handler. The entry view is created
        /// on demand, which needs entryViewBg from RenderView, and the entry area is shown after
        /// the keyword is set. Callers pass "" to clear it.
        /// </summary>
        public void SetEntryViewKeyword(object keyword)
        {
            SearchLogger.Log("keyword : " + keyword);
            if (this.entryView == null)
            {
                this.CreateEntryView();
            }

            if (this.entryView != null)
            {
                this.entryView.SetKeyword(keyword);
                this.ShowEntryView();
            }
        }

        private void CreateEntryView()
        {
            SearchLogger.Log("");
            // The entry view is given this manager and rendered before it is added to entryViewBg.
            this.entryView = new EntryView(this);
            this.entryView.RenderView();
            this.entryViewBg.Add(this.entryView);
        }

        private void CreateResultView()
        {
            SearchLogger.Log("");
            // The result view gets this manager, is added to bgView after any landing page, and is
            // hooked for list and key events.
            this.searchResultView = new SearchResultView(this);
            this.bgView.Add(this.searchResultView);
            this.searchResultView.ListEvent += this.PageView_ListEvent;
            this.searchResultView.KeyEvent += this.SearchResultView_KeyEvent;
            // FocusManager is a shared instance, so this handler sees every focus change in the
            // app. DestoryView removes it together with the result view hooks.
            FocusManager.Instance.FocusChanged += this.Instance_FocusChanged;
        }

        private void Instance_FocusChanged(object sender, FocusManager.FocusChangedEventArgs e)
        {
            // Focus changes are ignored in the partial layout, where there is no entry background
            // to manage.
            if (StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.PARTIAL_SEARCH_RESULT_VIEW_TYPE)
            {
                return;
            }

            SearchLogger.Log("e.Previous.Name : " + e.Previous?.Name);
            SearchLogger.Log("e.Previous.GetType : " + e.Previous?.GetType().Name);
            SearchLogger.Log("e.Current.Name : " + e.Current?.Name);
            SearchLogger.Log("e.Current.GetType : " + e.Current?.GetType().Name);

            if (e.Previous != null)
            {
                // The entry background follows focus in the result view. Moving from an NList or
                // the go-to-top icon onto "best_match" clears it, and moving from "best_match"
                // into an NList restores the header image. Type names are compared as strings.
                if (e.Previous.GetType().Name == "NList" || e.Previous.Name == "gotoTopIcon")
                {
                    if (e.Current?.Name == "best_match")
                    {
                        SearchLogger.Log("Clear Entryview BackgroundImage.");
                        this.entryView.BackgroundImage = null;
                    }
                }
            }

            if (e.Previous?.Name == "best_match")
            {
                if (e.Current?.GetType().Name == "NList")
                {
                    SearchLogger.Log("Set Entryview BackgroundImage.");
                    this.entryView.BackgroundImage = ResourceManager.GetHeaderBg();
                }
            }
        }

        /// <summary>
        /// Handles key-down on the result view with the same focus guard and USB keyboard
        /// bookkeeping as LandingPageView_KeyEvent. Left and Right move between rows for detent key
        /// devices, and XF86VoiceControl moves focus by the action and step read from system
        /// settings.
        /// </summary>
        private bool SearchResultView_KeyEvent(object source, View.KeyEventArgs e)
        {
            SearchLogger.Log("---- e.Key.State : " + e.Key.State + ", e.Key.KeyPressedName : " + e.Key.KeyPressedName);
            SearchLogger.Log("e.Key.DeviceName : " + e.Key.DeviceName);
            SearchLogger.Log("e.Key.DeviceClass : " + e.Key.DeviceClass);
            SearchLogger.Log("e.Key.DeviceSubClass : " + e.Key.DeviceSubClass);
            if (e.Key.State == Key.StateType.Down)
            {
                PageViewBase pageView = source as PageViewBase;
                if (pageView == null)
                {
                    SearchLogger.Log("----- source is null or not PageViewBase type !!!");
                    return false;
                }

                // check curVFocusListIndex is valid   
                int curFocusListIndex;
                int focusedItemIndex;
                pageView.GetFocusedItemIndex(out curFocusListIndex, out focusedItemIndex);
                if (curFocusListIndex != 0 || focusedItemIndex < 0)
                {
                    SearchLogger.Log("----- error~ curFocusListIndex + step out of range !!!");
                    return false;
                }

                if (FunctionProvider.IsUSBKeyboard(e))
                {
                    StateMachine.EntryViewState.isUSBKeyboard = true;
                }
                else
                {
                    StateMachine.EntryViewState.isUSBKeyboard = false;
                }
                SearchLogger.Log("StateMachine.EntryViewState.isUSBKeyboard = " + StateMachine.EntryViewState.isUSBKeyboard);

                if (FunctionProvider.IsDetentKeyDevice(e))
                {
                    switch (e.Key.KeyPressedName)
                    {
                        case "Right":
                            {
                                // On the last row, Right is consumed without moving. A null bridge
                                // makes the comparison false.
                                if (focusedItemIndex == (pageView.GetBridge()?.GetItemCount(0) - 1))
                                {
                                    return true;
                                }

                                ResultList aList = pageView.GetLoadedItemView(0, focusedItemIndex + 1) as ResultList;
                                if (null != aList)
                                {
                                    // The next row is told where focus should land, its item 0,
                                    // before the page moves to it.
                                    aList.SetExpectedFocusTo(0);
                                }

                                pageView.SetFocusTo(0, focusedItemIndex + 1);
                                return true;
                            }
                        case "Left":
                            {
                                // Unlike the landing page, here row 0 is the row that hands Left
                                // over to the entry view.
                                if (focusedItemIndex == 0)
                                {
                                    this.SetFocusToEntryView();
                                }
                                else
                                {
                                    // The previous row is told to take focus at its last item, its
                                    // bridge's count minus one, before the page moves up one row.
                                    ResultList aList = pageView.GetLoadedItemView(0, focusedItemIndex - 1) as ResultList;
                                    if (aList != null && aList != null && aList.GetBridge() != null)
                                    {
                                        aList.SetExpectedFocusTo(aList.GetBridge().GetItemCount(0) - 1);
                                    }

                                    pageView.SetFocusTo(0, focusedItemIndex - 1);
                                }

                                return true;
                            }
                    }
                }
                // Reached for keys the detent block does not consume. The action string and
                // integer step come from system settings rather than from the key event.
                if (e.Key.KeyPressedName == "XF86VoiceControl")
                {
                    SearchLogger.Log("-----start");
                    int column = -1;
                    int row = focusedItemIndex;

                    string action;
                    SystemSettings.GetValueString(SystemSettingsKey.UniversalGuideInterfaceAction, out action);

                    int step;
                    SystemSettings.GetValueInt(SystemSettingsKey.UniversalGuideInterfaceStep, out step);
                    SearchLogger.Log("action=" + action + ", step=" + step);

                    switch (action)
                    {
                        case "MOVE_DOWN_BY_N":
                            {
                                //move down by n
                                row += step;
                                // Rows past the page data are rejected. For example, with focus on
                                // row 2, step 3 and 4 rows, row 5 is out of range, so false is
                                // returned and focus stays.
                                if (row >= pageView.pageData.Count)
                                {
                                    SearchLogger.Log("----- error~ curFocusListIndex + step out of range !!!");
                                    return false;
                                }

                                pageView.SetFocusTo(0, row);
                            }
                            break;
                        case "MOVE_UP_BY_N":
                            {
                                //move up by n
                                row -= step;
                                // Moving up below row 0 is rejected the same way. For example, row
                                // 2 with step 3 gives -1.
                                if (row < 0)
                                {
                                    SearchLogger.Log("----- error~ curFocusListIndex + step out of range !!!");
                                    return false;
                                }

                                pageView.SetFocusTo(0, row);
                            }
                            break;
                        case "MOVE_NTH":
                            {
                                // Here step means a column. The focused row's inner list moves to
                                // that column, and the row stays the same.
                                column = step;
                                ContentListBase focusedList = pageView.GetLoadedItemView(0, focusedItemIndex) as ContentListBase;
                                if (focusedList != null)
                                {
                                    focusedList.GetList().SetFocusTo(0, column); //move to n-th column
                                }
                            }
                            break;
                        // Left and right by N are accepted but do nothing.
                        case "MOVE_LEFT_BY_N":
                        case "MOVE_RIGHT_BY_N":
                            break;
                    }

                    SearchLogger.Log("-----end");
                    return false; //prevent multiple set focus on same page on same time
                }
            }

            return false;
        }

        /// <summary>
        /// Needs both stored launch keywords and an entry view, or nothing happens. When the entry
        /// already holds the same text, only focus moves to the results.
        /// </summary>
        private void ShowResultsWithKeywords()
        {
            SearchLogger.Log("beign");
            if (!string.IsNullOrEmpty(StateMachine.EnterPointState.strKeyWords) && this.entryView != null)
            {
                //for voice launch case, we need hide one page gizmo detail view if it is shown
                DHDetailView.Instance.HideDetail();

                SearchLogger.Log("----- StateMachine.EnterPointState.strKeyWords = " + StateMachine.EnterPointState.strKeyWords);
                SearchLogger.Log("----- entryView.inputfield.Text = " + this.entryView.GetKeyword());

                if (StateMachine.EnterPointState.strKeyWords == this.entryView.GetKeyword())
                {
                    SearchLogger.Log("keywords are same to inputbox,  set focus to search result view");
                    this.SetFocusToSearchResultView();
                }
                else
                {
                    SearchLogger.Log("----- refresh full search view");
                    // Focus is parked on bgView before the keyword changes, so the IME panel is
                    // not left focused while new results load.
                    FocusManager.Instance.SetCurrentFocusView(this.bgView);

                    this.SetEntryViewKeyword(StateMachine.EnterPointState.strKeyWords);
                    StateMachine.EntryViewState.isIMEInputFinish = true; /// It don't need to show IME Input
                    this.entryView.HideInputPanel();
                    // The launch keywords are cleared once used, so ShowIMETimerTick will not
                    // apply them again.
                    StateMachine.EnterPointState.strKeyWords = "";
                }
            }
        }

        /// <summary>
        /// Hides any detail view and creates the entry view if needed. A non-empty keyword is put
        /// into the entry and input is marked finished with the panel hidden. An empty keyword
        /// leaves the entry as it was. keyword must not be null.
        /// </summary>
        public void ShowSearchViewFromBixby(string keyword)
        {
            SearchLogger.Log("beign");
            DHDetailView.Instance.HideDetail();

            if (this.entryView == null)
            {
                this.CreateEntryView();
            }

            if (keyword.Length > 0 && this.entryView != null)
            {
                this.SetEntryViewKeyword(keyword);
                StateMachine.EntryViewState.isIMEInputFinish = true;
                this.entryView.HideInputPanel();
            }
        }

        /// <summary>
        /// Handles key-down on bgView. Back is always consumed. Home only marks the pause reason
        /// and Up moves focus to the entry view, but both return false, so the key keeps
        /// propagating.
        /// </summary>
        private bool KeyEventHandler(object sender, View.KeyEventArgs e)
        {
            SearchLogger.Log("e.Key.State : " + e.Key.State);
            SearchLogger.Log("e.Key.KeyPressedName : " + e.Key.KeyPressedName);
            if (e.Key.State == Key.StateType.Down)
            {
                switch (e.Key.KeyPressedName)
                {
                    case "XF86Back":
                        // When the caller is not the search-all app, Back clears the entry and
                        // focus, wipes the full view's data and exits.
                        if (CommonFunction.GetCallerID() != CommonFunction.GetSearchAllAppName())
                        {
                            // exit
                            this.SetEntryViewKeyword("");
                            FocusManager.Instance.ClearFocus();
                            EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_CLEAR_FULL_SEARCH_VIEW_ALL_DATA);
                            KpiLogger.Instance.pgExitMethod = "return";
                            EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_EXIT);
                            return true;
                        }
                        else
                        {
                            // For the search-all caller, Back exits from the partial layout and
                            // otherwise hides the search window without exiting.
                            if (StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.PARTIAL_SEARCH_RESULT_VIEW_TYPE)
                            {
                                KpiLogger.Instance.pgExitMethod = "return";
                                EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_EXIT);
                            }
                            else
                            {
                                this.HideViewByPressReturnBack();
                            }
                        }
                        return true;
                    // The flag lets the PauseView and ResumeView that follow treat this as a Home
                    // pause.
                    case "XF86Home":
                        this.isPausedByXF86Home = true;
                        break;
                    case "Up":
                        this.SetFocusToEntryView();
                        break;
                }
            }

            return false;
        }

        /// <summary>
        /// Back leaves the app running but hidden and resets it to a fresh landing state. The
        /// landing page scrolls to the top, results and focus are cleared, the shown type goes back
        /// to INIT_LANDING_PAGE_VIEW_TYPE and the keyword is emptied.
        /// </summary>
        private void HideViewByPressReturnBack()
        {
            // Set first, so the pause caused by hiding the window sees it.
            this.isPausedByXF86Back = true;

            //Terminate video player
            TerminateVideoPlayerApp();

            //This means we start from video etc.. apps, and only to show landingpage
            Window.Instance.Hide();
            this.landingPageView?.ScrollTo(0, 0);
            this.searchResultView.ClearSearchResultView();
            FocusManager.Instance.ClearFocus();
            SearchLogger.Log("Change StateMachine.SearchResultViewState.shownViewType FROM " + StateMachine.SearchResultViewState.shownViewType +
                             " TO " + StateMachine.Shown_View_Type.INIT_LANDING_PAGE_VIEW_TYPE);
            // With this type restored, the next UpdateVIFState first shows the result view and
            // hides the landing page, and TrySetFocus targets the landing page.
            StateMachine.SearchResultViewState.shownViewType = StateMachine.Shown_View_Type.INIT_LANDING_PAGE_VIEW_TYPE;
            this.SetEntryViewKeyword("");
            //KPI Logging
            KpiLogger.Instance.pgExitMethod = "return";
        }

        /// <summary>
        /// Ends the video player app whose id is fixed below, if ApplicationManager reports it
        /// running. Any exception is logged, so the Back handling that calls this continues.
        /// </summary>
        private static void TerminateVideoPlayerApp()
        {
            try
            {
                string videoPlayerAppId = "org.tizen.mycontent-video-player-tv";

                SearchLogger.E("Terminate " + videoPlayerAppId);
                bool videoplayerRunning = ApplicationManager.IsRunning(videoPlayerAppId);
                SearchLogger.E("videoplayerRunning = [" + videoplayerRunning + "]");

                if (videoplayerRunning)
                {
                    // The running context is disposed by the using block once the terminate
                    // request has been made.
                    using (ApplicationRunningContext context = new ApplicationRunningContext(videoPlayerAppId))
                    {
                        SearchLogger.E(context.ApplicationId + "state is " + context.State);
                        ApplicationManager.TerminateBackgroundApplication(context);
                    }
                }
            }
            catch (Exception e)
            {
                SearchLogger.E("exceptin:" + e);
            }
        }

        /// <summary>
        /// Works on entryViewBg, so RenderView must have created it before this is called.
        /// </summary>
        private void HideEntryView()
        {
            SearchLogger.Log("");
            this.entryViewBg.Hide();
        }

        private void ShowEntryView()
        {
            SearchLogger.Log("");
            this.entryViewBg.Show();
        }

        /// <summary>
        /// A non-null para must be a boxed bool giving the move-up direction. The landing page
        /// shown type sends focus to the landing page, and any other type to the result view.
        /// </summary>
        private void TrySetFocus(object para = null)
        {
            bool bMoveToUp = false;
            if (para != null)
            {
                bMoveToUp = (bool)para;
            }

            if (StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.INIT_LANDING_PAGE_VIEW_TYPE)
            {
                this.landingPageView.SetFocus(bMoveToUp);
            }
            else
            {
                this.searchResultView.SetFocus(bMoveToUp);
            }
        }

        /// <summary>
        /// Switches the partial layout to full. The result view changes first, then UI type TV and
        /// opacity 1 are applied. If that step throws, the method returns before the logo, padding,
        /// animation and keyword steps.
        /// </summary>
        private void ChangePartialToFull(object o = null)
        {
            SearchLogger.Log("----- start");
            this.searchResultView.ChangePartialToFull(o);

            try
            {
                AppContextExtension.SetUIType(UIType.TV); //UIType : TV
                this.SetSearchRootLayoutOpacity(1.0f);

                UIType type = AppContextExtension.GetUITypeByApplicationId(CommonFunction.GetSearchAllAppName());
                SearchLogger.Log("----- UIType " + type);
            }
            catch (Exception e)
            {
                SearchLogger.Log("Catch Exception : " + e);
                return;
            }

            // The header logo is switched to full, and the entry padding returns so results sit
            // below the entry area.
            ProviderLogo.Instance.PartialToFull();
            SetBgViewTopPadding(CommonDefine.ENTRY_VIEW_AREA_UNIT_H);
            uint delay = 500; // animation duration
            // A uint argument replaces the 500 default. VoiceNavigation passes nothing, so it uses
            // 500. Passing 0u skips the animation.
            if (o is uint)
            {
                SearchLogger.Log("----- animation delay is set to " + delay);
                delay = (uint)o;
            }

            if (this.GetSearchRootLayout() != null)
            {
                // A non-zero delay starts the partial-to-full animation on the root. Delay 0
                // instead snaps the root to Y 0 after its background is cleared and re-enabled.
                if (delay != 0)
                {
                    ViewAnimation.Instance.PartialToFullViewAnimationStart(this.GetSearchRootLayout());
                }
                SearchLogger.Log("----- clear theme background color chip ");
                this.GetSearchRootLayout().ClearBackground();

                try
                {
                    this.GetSearchRootLayout().BackgroundEnabled = true;
                }
                catch (Exception ex)
                {
                    SearchLogger.Log("----- error : " + ex);
                }

                if (delay == 0)
                {
                    this.SetSearchRootLayoutePositionY(0);
                }
            }

            // The result view timer gets the same delay, so it fires when the animation time is
            // up, or at once with 0.
            this.searchResultView.StartPartialToFullTimer(delay);

            // The stored input keyword goes back into the entry view, which also shows the entry
            // area hidden by the partial layout.
            this.SetEntryViewKeyword(StateMachine.EntryViewState.inputKeyword);
            SearchLogger.Log("----- end");
        }

        private void VoiceNavigation(object o = null)
        {
            SearchLogger.Log("-----start");
            // A null argument is ignored. A non-string argument becomes null below and matches no
            // action.
            if (o == null)
            {
                return;
            }

            string action = o as string;
            SearchLogger.Log("action : " + action);

            // "MORE" is the only action handled. It sends the view-more KPI events and then
            // switches the partial view to full with the default delay.
            if (action == "MORE")
            {
                KpiLogger.Instance.SendKpiEV004("viewmore");
                KpiLogger.Instance.SendKpiPageOut("viewmore");
                this.ChangePartialToFull();
            }

            SearchLogger.Log("-----end");
        }
    }
}
