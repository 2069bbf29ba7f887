/*
 * Builds and runs the scrollable lower part of an app's detail page. It holds a horizontal
 * screenshot row and, when the view model has related apps, a horizontal related-apps row, both
 * inside one linear layout that is added to a ScrollView the caller supplies. RenderView has to
 * run first, because it creates the layout and rows that ShowView, HideView and DestroyView later
 * show, detach or dispose. When TTS is on, focus events on either row build voice-guide text, and
 * the shared viewName field tells entering a row apart from moving inside it. Clicks and Return
 * presses either launch a photo player with the screenshots or navigate to another detail page for
 * a related app, with a PIN popup first when the age lock applies.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.System;
using Tizen.TV.Service.Flux.SAF;
using Tizen.Applications;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// Lifecycle the code supports: RenderView once, then any number of ShowView/HideView pairs,
    /// then DestroyView, after which the component fields are null. The nested item-view classes at
    /// the end of the class render the single tiles of each row.
    /// </summary>
    internal class DetailListView
    {
        /// <summary>
        /// Linear layout that holds both rows in the order they are added, screenshot row first.
        /// RenderScrollBG creates it and adds it to scrollView, so the rows are children of this
        /// layout and not of the scroll view itself.
        /// </summary>
        Layout scrollBgLayout;

        /// <summary>
        /// Fetched from ViewModelContainer by app ID. It supplies the data lists for both rows and
        /// the current app's model, which is used for KPI logs and navigation. ShowView replaces it
        /// when the app ID changes or the age-lock setting changed.
        /// </summary>
        DetailViewModel detailViewModel;

        /// <summary>
        /// Related-apps row. It stays null when RenderReleatedList finds no related data, and it is
        /// set back to null by DestroyView. HideView detaches it from the layout and ShowView adds
        /// it back.
        /// </summary>
        ListHEx detailListHView;
        /// <summary>
        /// Screenshot row. RenderView creates it whenever the view model and its model exist, even
        /// with zero screenshots. HideView only hides it and never detaches it.
        /// </summary>
        ListHEx screenshotList;

        /// <summary>
        /// Supplied by the caller of RenderView and stored even when nothing is rendered into it.
        /// </summary>
        ScrollView scrollView;

        /// <summary>
        /// The related item last clicked. It is kept in a field because NavigateToDetail may run
        /// later from the timer after PIN acceptance, and it reads this field instead of taking a
        /// parameter.
        /// </summary>
        ListItemModel model;
        /// <summary>
        /// Group and item index of the last clicked related item. NavigateToDetail records them in
        /// the view info of the page being left.
        /// </summary>
        int groupID;
        int itemID;

        /// <summary>
        /// Set by the vconf age-lock callback. It forces the next ShowView to fetch the view model
        /// again even for the same app ID, and ShowView clears it.
        /// </summary>
        bool ageVconfChanged = false;

        /// <summary>
        /// One-shot timer that defers NavigateToDetail after a PIN is accepted. At most one
        /// instance exists at a time, because StartTimer always stops the previous one first.
        /// </summary>
        Timer delayNavigateToDetail;

        /// <summary>
        /// True from OnPinAccepted until NavigateToDetail runs. A related-item click in that window
        /// returns early, so the PIN popup does not open a second time.
        /// </summary>
        bool pinAccepted = false;

        /// <summary>
        /// Nested data handed to each row's bridge. List events and clicks address items by a group
        /// index and an item index into this data.
        /// </summary>
        List<List<object>> dataListScreenShot = new List<List<object>>();
        List<List<object>> dataListReleatedApp = new List<List<object>>();

        /// <summary>
        /// Holds the part of the last focused component's name before its first comma, or "leave"
        /// after focus left a row or an item was clicked. IsTheSameView compares against it to
        /// decide whether focus just entered a row (announce the title and count) or moved within
        /// it. It starts as "detail".
        /// </summary>
        string viewName = "detail";

        public DetailListView()
        {
        }

        /// <summary>
        /// Related row, or null when there were no related apps at render time or after
        /// DestroyView.
        /// </summary>
        public ListHEx DetailList
        {
            get
            {
                return this.detailListHView;
            }
        }

        /// <summary>
        /// Screenshot row, or null before a successful RenderView and after DestroyView.
        /// </summary>
        public ListHEx ScreenshotList
        {
            get
            {
                return this.screenshotList;
            }
        }

        public ScrollView ScrollView
        {
            get
            {
                return this.scrollView;
            }
        }

        /// <summary>
        /// Looks up the view model for appID. Only when both the view model and its model exist
        /// does it build the background layout, then the screenshot row, then the related row. The
        /// layout must come first because both Render methods add into scrollBgLayout, and the call
        /// order sets the order of the rows.
        /// </summary>
        public void RenderView(ScrollView scrollView, string appID)
        {
            AppsLogger.Log(" RenderView", AppsLogger.LogLevel.LOG_ERROR);
            detailViewModel = ViewModelContainer.GetViewModel("DetailView", null, appID) as DetailViewModel;
            this.scrollView = scrollView;
            if (null != this.detailViewModel && null != this.detailViewModel.model)
            {
                this.RenderScrollBG();
                this.RenderScreenshotList();
                this.RenderReleatedList();
            }
        }

        /// <summary>
        /// Registers the age-lock listeners, refreshes the data when needed, then shows the scroll
        /// view and the rows.
        /// </summary>
        public void ShowView(string appID)
        {
            AppsLogger.Log("[DetailListView] ShowView", AppsLogger.LogLevel.LOG_ERROR);
            // The PIN listener is registered again on every show because HideView removes it. The
            // vconf callback only flags the change for the next ShowView.
            if(BrazilLockController.Instance.IsAgeLockSupport())
            {
                EventMediator.On("EVENT_PIN_ACCEPTED", OnPinAccepted);
                Vconf.NotifyKeyChanged(CommonDefines.DB_AGE_LOCK, OnAgeLockChanged, IntPtr.Zero);
            }

            if (null != this.detailViewModel)
            {
                // Example: the view is shown for app A, hidden, then shown for app B. AppID
                // differs, so the view model for B is fetched and RebindModel swaps both rows'
                // data in place instead of rebuilding the rows. A changed age-lock setting takes
                // the same path even when the app is the same.
                if (appID != this.detailViewModel.AppID || this.ageVconfChanged)
                {
                    ageVconfChanged = false;
                    this.detailViewModel = ViewModelContainer.GetViewModel("DetailView", null, appID) as DetailViewModel;
                    if (null != this.detailViewModel)
                    {
                        AppsLogger.Log("ShowView: detailViewModel AppID = " + detailViewModel.AppID, AppsLogger.LogLevel.LOG_ERROR);
                        this.RebindModel();
                    }
                }
            }
            this.scrollView.Show();

            // HideView took the related row out of the layout, so it is added back here when there
            // is related data. The ?. makes the comparison false when detailViewModel is null.
            // Otherwise, when a view model exists, RenderReleatedList runs and builds a new row
            // only if GetDataListOfRelatedApp now returns items.
            if (null != this.detailListHView && this.detailViewModel?.DataList_Related.Count > 0)
            {
                this.scrollBgLayout.Add(this.detailListHView);
                this.detailListHView.Show();
            }
            else if (null != this.detailViewModel)
            {
                this.RenderReleatedList();
            }


            // The screenshot row stays in the layout across HideView, so showing it again is
            // enough.
            this.screenshotList.Show();
            AppsLogger.Log(" [DetailListView] ShowView end", AppsLogger.LogLevel.LOG_ERROR);
        }

        /// <summary>
        /// Vconf callback for the age-lock key. It only sets a flag, and the view model is fetched
        /// again on the next ShowView.
        /// </summary>
        private void OnAgeLockChanged(IntPtr node, IntPtr userData)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);

            ageVconfChanged = true;
        }

        /// <summary>
        /// Hides the rows and the scroll view. The related row is also removed from the layout, so
        /// the next ShowView decides again whether to add it. Removing the PIN listener means a PIN
        /// acceptance while the view is hidden triggers no navigation.
        /// </summary>
        public void HideView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log(" HideView", AppsLogger.LogLevel.LOG_ERROR);
            if (null != this.detailListHView)
            {
                this.detailListHView.Hide();
                this.scrollBgLayout.Remove(this.detailListHView);
            }

            if (null != this.screenshotList)
            {
                this.screenshotList.Hide();
            }

            if (null != this.scrollView)
            {
                this.scrollView.Hide();
            }

            EventMediator.Remove("EVENT_PIN_ACCEPTED", OnPinAccepted);

            AppsLogger.Log(" HideView end", AppsLogger.LogLevel.LOG_ERROR);
        }

        /// <summary>
        /// Unhooks the handlers attached in the Render methods before disposing each component,
        /// then sets each field to null so later calls on this instance skip these components. The
        /// rows are disposed before the scroll view and the layout that contain them.
        /// </summary>
        public void DestroyView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log(" DestroyView", AppsLogger.LogLevel.LOG_ERROR);

            if (null != this.detailListHView)
            {
                this.detailListHView.ListEvent -= OnRelatedListEvent;
                this.detailListHView.KeyEvent -= OnKeyPressEvent;
                this.detailListHView.ItemClickEvent -= OnListItemClickEvent;
                CommonFunctions.ComponentDispose(this.detailListHView);
                this.detailListHView = null;
            }

            if (null != this.screenshotList)
            {
                this.screenshotList.ListEvent -= OnScreenListEvent;
                this.screenshotList.KeyEvent -= OnKeyPressEvent;
                this.screenshotList.ItemClickEvent -= OnListItemClickEvent;
                CommonFunctions.ComponentDispose(this.screenshotList);
                this.screenshotList = null;
            }

            if (null != this.scrollView)
            {
                CommonFunctions.ComponentDispose(this.scrollView);
                this.scrollView = null;
            }

            if (null != this.scrollBgLayout)
            {
                CommonFunctions.ComponentDispose(this.scrollBgLayout);
                this.scrollBgLayout = null;
            }
        }

        /// <summary>
        /// Width fills the scroll view and height fits the children, so the layout's height follows
        /// the rows added to it. The layout has a bottom padding of 8.
        /// </summary>
        private void RenderScrollBG()
        {
            AppsLogger.Log("RenderScollBG", AppsLogger.LogLevel.LOG_ERROR);
            this.scrollBgLayout = new Layout(LayoutTypes.Linear);
            this.scrollBgLayout.Name = "detailScrollBgLayout";
            this.scrollBgLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            this.scrollBgLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChildren;
            this.scrollBgLayout.LayoutParam.Align = Aligns.VCenter;
            this.scrollBgLayout.LayoutParam.Padding.Bottom = 8;
            this.scrollView.Add(this.scrollBgLayout);
        }

        /// <summary>
        /// Builds the screenshot row, wires its key, click and focus-list events, and binds the
        /// view model's screenshot data through a ListHBridge titled with the localized screenshots
        /// string. The row is created even when the data is empty.
        /// </summary>
        private void RenderScreenshotList()
        {
            AppsLogger.Log(" RenderScreenshotList", AppsLogger.LogLevel.LOG_ERROR);

            this.screenshotList = new ListHEx(CommonDefines.LinearType.eLinearDetailScreenShot, "P_ListH_01");
            this.screenshotList.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            this.screenshotList.UnitSizeHeight = OSDDefines.DETAIL_LIST_H;
            this.screenshotList.SubtitleMotionType = "Push";
            this.screenshotList.Padding = new Extents(
                                                        OSDDefines.DETAIL_COMMON_PADDING_LEFT,
                                                        OSDDefines.DETAIL_COMMON_PADDING_RIGHT,
                                                        OSDDefines.DETAIL_LIST_PADDING_TOP,
                                                        0);

            this.screenshotList.ColumnGap = 2;

            this.screenshotList.KeyEvent += this.OnKeyPressEvent;
            this.screenshotList.ItemClickEvent += this.OnListItemClickEvent;
            this.screenshotList.ListEvent += this.OnScreenListEvent;
            // DoClickAction dispatches on this exact name, and the bridge receives the same
            // string. If the name changes, clicks on this row stop reaching
            // OnScreenItemClickEvent.
            this.screenshotList.Name = "DetailView.ScreenList";
            this.dataListScreenShot = detailViewModel.GetDataListOfScreenShot();
            AppsLogger.Log("set bridge", AppsLogger.LogLevel.LOG_ERROR);

            Bridge bridge = new ListHBridge(dataListScreenShot, CommonDefines.LinearType.eLinearDetailScreenShot, StoreResources.GetText("COM_SID_SCREENSHOTS"), 0, "DetailView.ScreenList");
            this.screenshotList.SetBridge(bridge);

            this.scrollBgLayout.Add(this.screenshotList);
            // Layout is updated after the row is added to scrollBgLayout and the bridge is set, so
            // the row is measured with its data.
            this.screenshotList.UpdateLayout();
            AppsLogger.Log("end", AppsLogger.LogLevel.LOG_ERROR);
        }

        /// <summary>
        /// Creates the related row only when the view model returns at least one related app.
        /// Otherwise detailListHView stays as it was, which is null on first render, and every
        /// other method checks it for null before use.
        /// </summary>
        private void RenderReleatedList()
        {
            AppsLogger.Log(" RenderReleatedList", AppsLogger.LogLevel.LOG_ERROR);

            // Registers the same age-lock listeners as ShowView, since this method also runs from
            // RenderView before any ShowView.
            if (BrazilLockController.Instance.IsAgeLockSupport())
            {
                EventMediator.On("EVENT_PIN_ACCEPTED", OnPinAccepted);
                Vconf.NotifyKeyChanged(CommonDefines.DB_AGE_LOCK, OnAgeLockChanged, IntPtr.Zero);
            }
            this.dataListReleatedApp = detailViewModel.GetDataListOfRelatedApp();

            AppsLogger.Log("dataListReleatedApp : " + this.dataListReleatedApp.Count.ToString(), AppsLogger.LogLevel.LOG_ERROR);

            if (this.dataListReleatedApp.Count > 0)
            {
                this.detailListHView = new ListHEx(CommonDefines.LinearType.eLinearDetail, "P_ListH_01");

                this.detailListHView.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
                this.detailListHView.UnitSizeHeight = OSDDefines.DETAIL_LIST_H;
                this.detailListHView.SubtitleMotionType = "Push";
                this.detailListHView.Padding = new Extents(
                                                            OSDDefines.DETAIL_COMMON_PADDING_LEFT,
                                                            OSDDefines.DETAIL_COMMON_PADDING_RIGHT,
                                                            OSDDefines.DETAIL_LIST_PADDING_TOP,
                                                            0);

                this.detailListHView.ColumnGap = 2;

                this.detailListHView.KeyEvent += this.OnKeyPressEvent;
                this.detailListHView.ItemClickEvent += this.OnListItemClickEvent;
                this.detailListHView.ListEvent += this.OnRelatedListEvent;
                // Must match the case label in DoClickAction and the name given to this row's
                // bridge.
                this.detailListHView.Name = "DetailView.ReleatedList";
                this.detailListHView.PressFeedbackEnabled = true;

                AppsLogger.Log("set bridge", AppsLogger.LogLevel.LOG_ERROR);
                // The bridge title is the localized related-apps string, the same text
                // OnRelatedListEvent announces when focus enters this row.
                Bridge bridge = new ListHBridge(dataListReleatedApp, CommonDefines.LinearType.eLinearDetail, StoreResources.GetText("COM_SID_RELATED_APPS"), 0, "DetailView.ReleatedList");
                this.detailListHView.SetBridge(bridge);

                this.scrollBgLayout.Add(this.detailListHView);
                this.detailListHView.UpdateLayout();
            }
            AppsLogger.Log("end", AppsLogger.LogLevel.LOG_ERROR);
        }

        /// <summary>
        /// Only clicks of type "Execute" act, and any other type is logged and ignored. Exceptions
        /// from the click path, including the launch and the navigation, are caught and logged
        /// here, so they do not propagate out of the list's event dispatch.
        /// </summary>
        private void OnListItemClickEvent(object source, ListBase.ItemClickEventArgs e)
        {
            try
            {
                AppsLogger.Log(" OnListItemClickEvent type : " + e.Type, AppsLogger.LogLevel.LOG_ERROR);
                if (e.Type == "Execute")
                {
                    ListHEx listView = source as ListHEx;
                    if (null == listView)
                    {
                        return;
                    }
                    this.DoClickAction(listView, e.GroupIndex, e.ItemIndex);
                }
            }
            catch (Exception ex)
            {
                AppsLogger.Log("Exception : " + ex.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            }

        }

        /// <summary>
        /// Builds the voice guide for the related row, only when TTS is on and only for ItemFocused
        /// events. e.data is read as an object array whose second element is the newly focused
        /// component. e.param[2] and e.param[3] are used as the group and item index, and -1 in
        /// either is treated as no item.
        /// </summary>
        private void OnRelatedListEvent(object sender, ListBase.ListEventArgs e)
        {
            string viewNameStr = null;
            string voiceStr = null;
            if (null == this.detailListHView)
            {
                return;
            }

            if(DeviceInfo.Instance.TTSOn == false)
            {
                return;
            }

            if (e.EventType == ListBase.ListEventType.ItemFocused)
            {
                AppsLogger.Log("RelatedList focus change", AppsLogger.LogLevel.LOG_ERROR);

                Component currentFocus = ((object[])e.data)[1] as Component;

                AppsLogger.Log("currentFocus : " + currentFocus, AppsLogger.LogLevel.LOG_ERROR);

                // For a valid item, entering the row announces the row title, the show-guide
                // string with {0} replaced by the item count, and the item's main text. Moving
                // within the row announces only the main text. Example: focus comes from the
                // screenshot row onto a related row of five apps, IsTheSameView returns false, and
                // the text is the title, the guide with 5, then the app name.
                if ((e.param[2] != -1) && (e.param[3] != -1) && null != currentFocus)
                {
                    if ((e.param[2] != -1) && (e.param[3] != -1))
                    {
                        if (!IsTheSameView(currentFocus))
                        {
                            AppsLogger.Log(" related 11111", AppsLogger.LogLevel.LOG_ERROR);

                            ListHBridge mRelatedbridge = this.detailListHView.GetBridge() as ListHBridge;
                            if (null == mRelatedbridge)
                            {
                                return;
                            }
                            int itemCount = mRelatedbridge.GetItemCount(e.param[2]);
                            viewNameStr = StoreResources.GetText("COM_SID_RELATED_APPS");
                            ListItemModel itemModel = mRelatedbridge.GetData(e.param[2], e.param[3]) as ListItemModel;
                            voiceStr = itemModel?.MainText;
                            string voiceGuideText = viewNameStr + "," + StoreResources.GetText("COM_SID_POPUP_WIDGET_SHOW_GUIDE").Replace("{0}", itemCount.ToString()) + "," + voiceStr;
                            VoiceGuideMgr.Instance.VoiceGuide(voiceGuideText);
                            return;
                        }
                        AppsLogger.Log("related 22222", AppsLogger.LogLevel.LOG_ERROR);
                        ListHBridge bridge = this.detailListHView.GetBridge() as ListHBridge;
                        ListItemModel focusedModel = bridge?.GetData(e.param[2], e.param[3]) as ListItemModel;
                        voiceStr = focusedModel?.MainText;

                        VoiceGuideMgr.Instance.VoiceGuide(voiceStr);
                        return;

                    }
                }
                else
                {
                    // No valid focused item is taken as focus leaving the row. Setting "leave"
                    // makes the next focus in either row count as entering it.
                    AppsLogger.Log("related 3333", AppsLogger.LogLevel.LOG_ERROR);
                    viewName = "leave";
                }
            }
        }

        /// <summary>
        /// Takes the part of the component's name before the first comma (empty when there is no
        /// comma) and compares it with viewName. On a mismatch it stores the new prefix and returns
        /// false, so the call has a side effect and only the first focus after a change reports
        /// false. Example: names "a,1" then "a,2" give false then true, and after viewName becomes
        /// "leave" the name "a,3" gives false again.
        /// </summary>
        private bool IsTheSameView(Component component)
        {
            AppsLogger.Log("component name : " + component.Name, AppsLogger.LogLevel.LOG_ERROR);
            string componentName = component.Name;
            string prefix = "";
            if (componentName.Contains(","))
            {
                prefix = componentName.Substring(0, componentName.IndexOf(','));
                AppsLogger.Log("subString : " + prefix, AppsLogger.LogLevel.LOG_ERROR);
            }

            if (!this.viewName.Equals(prefix))
            {
                this.viewName = prefix;
                AppsLogger.Log("viewName : " + this.viewName, AppsLogger.LogLevel.LOG_ERROR);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Same flow as OnRelatedListEvent, but for the screenshot row, where the item is announced
        /// by its 1-based position instead of by text.
        /// </summary>
        private void OnScreenListEvent(object sender, ListBase.ListEventArgs e)
        {
            AppsLogger.Log("OnScreenListEvent", AppsLogger.LogLevel.LOG_ERROR);
            string viewNameStr = null;
            string voiceStr = null;
            if (null == this.screenshotList)
            {
                return;
            }

            if (DeviceInfo.Instance.TTSOn == false)
            {
                return;
            }

            if (e.EventType == ListBase.ListEventType.ItemFocused)
            {
                AppsLogger.Log("ScreenList focus change", AppsLogger.LogLevel.LOG_ERROR);
                Component currentFocus = ((object[])e.data)[1] as Component;

                AppsLogger.Log("currentFocus : " + currentFocus, AppsLogger.LogLevel.LOG_ERROR);

                if ((e.param[2] != -1) && (e.param[3] != -1) && null != currentFocus)
                {
                    if ((e.param[2] != -1) && (e.param[3] != -1))
                    {
                        // The row title is fetched before the same-view check because both
                        // branches below use it.
                        viewNameStr = StoreResources.GetText("COM_SID_SCREENSHOTS");
                        if (!IsTheSameView(currentFocus))
                        { //move form different list
                            AppsLogger.Log("move form different list", AppsLogger.LogLevel.LOG_ERROR);
                            ListHBridge listBridge = this.screenshotList.GetBridge() as ListHBridge;
                            if (null == listBridge)
                            {
                                return;
                            }
                            int itemCount = listBridge.GetItemCount(e.param[2]);

                            // Example: entering on item index 2 of a row of 6 announces the title
                            // with the list word, the guide with {0} replaced by 6, then the title
                            // and 3.
                            voiceStr = viewNameStr + "," + (e.param[3] + 1).ToString();
                            string voiceGuideText = viewNameStr + " " + StoreResources.GetText("COM_SID_LIST") + "," + StoreResources.GetText("COM_SID_POPUP_WIDGET_SHOW_GUIDE").Replace("{0}", itemCount.ToString()) + "," + voiceStr;
                            VoiceGuideMgr.Instance.VoiceGuide(voiceGuideText);
                            return;
                        }
                        //same list
                        AppsLogger.Log("same list", AppsLogger.LogLevel.LOG_ERROR);

                        // Within the row only the title and the 1-based position are spoken, for
                        // example the title and 4 for item index 3.
                        voiceStr = viewNameStr + "," + (e.param[3] + 1).ToString();

                        VoiceGuideMgr.Instance.VoiceGuide(voiceStr);
                        return;
                    }
                }
                else
                {
                    // Focus left the row, so the next focus in either row is announced as entering
                    // it.
                    AppsLogger.Log("leave list", AppsLogger.LogLevel.LOG_ERROR);
                    viewName = "leave";
                }
            }
        }

        /// <summary>
        /// Acts on Return only when the key state is Up and returns true, so that press is reported
        /// as handled. Any other key, or a sender that is not a ListHEx, returns false and leaves
        /// the event unhandled.
        /// </summary>
        private bool OnKeyPressEvent(object o, View.KeyEventArgs e)
        {
            AppsLogger.Log("source :" + o, AppsLogger.LogLevel.LOG_ERROR);

            ListHEx listView = o as ListHEx;
            if (null == listView)
            {
                return false;
            }

            if (e.Key.State == Key.StateType.Up && e.Key.KeyPressedName == "Return")
            {
                this.OnListItemPressed(listView);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Reads the row's focused item indices. A negative value in either one means nothing is
        /// focused, and the press is ignored.
        /// </summary>
        private void OnListItemPressed(ListHEx listView)
        {
            AppsLogger.Log("OnListItemPressed", AppsLogger.LogLevel.LOG_ERROR);
            listView.GetFocusedItemIndex(out int groupIndex, out int itemIndex);

            AppsLogger.Log("groupIndex :" + groupIndex.ToString() + ",itemIndex:" + itemIndex.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            if (groupIndex < 0 || itemIndex < 0)
            {
                return;
            }

            this.DoClickAction(listView, groupIndex, itemIndex);
        }

        /// <summary>
        /// Shared dispatch for "Execute" clicks and Return presses. It routes by the row's Name to
        /// the screenshot handler or the related handler, and negative indices or an empty or
        /// unknown name lead to no action.
        /// </summary>
        private void DoClickAction(ListHEx listView, int groupIndex, int itemIndex)
        {
            if (null == listView)
            {
                AppsLogger.Log("listView is null, just return", AppsLogger.LogLevel.LOG_ERROR);
            }

            if (groupIndex < 0 || itemIndex < 0)
            {
                AppsLogger.Log("current itemIndex < 0, just return.", AppsLogger.LogLevel.LOG_ERROR);
                return;
            }
            AppsLogger.Log("name :" + listView?.Name, AppsLogger.LogLevel.LOG_ERROR);

            if (!string.IsNullOrEmpty(listView?.Name))
            {
                switch (listView?.Name)
                {
                    case "DetailView.ScreenList":
                        OnScreenItemClickEvent(groupIndex, itemIndex); ;
                        break;
                    case "DetailView.ReleatedList":
                        this.OnRelatedListItemClickEvent(groupIndex, itemIndex);
                        break;
                    default:
                        return;
                }
            }

        }

        /// <summary>
        /// Opens the screenshot viewer. When the network check passes, and only for group 0, it
        /// logs a KPI event and launches the photo player app with a JSON playlist of all
        /// screenshots, starting at the clicked index.
        /// </summary>
        private void OnScreenItemClickEvent(int groupIndex, int itemIndex)
        {
            AppsLogger.Log("OnScreenItemClickEvent,groupIndex:" + groupIndex.ToString() + "  itemIndex:" + itemIndex.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            // Resets the focus prefix, so a later return to this row is announced as entering it.
            viewName = "leave";
            // CheckNetWork gets the current focus widget and true. When it returns false, nothing
            // is logged or launched.
            if (!NetWorkWrapper.CheckNetWork(StoreFocusController.GetCurrentFocus(), true))
            {
                return;
            }

            if (groupIndex == 0)
            {
                
                ListHBridge mScreenShotBridge = this.screenshotList.GetBridge() as ListHBridge;

                AppsLogger.Log("ItemCount = " + mScreenShotBridge?.GetItemCount(groupIndex), AppsLogger.LogLevel.LOG_ERROR);
                // A missing bridge or an item that is not a ListItemModel gives null and ends the
                // click without a launch.
                ListItemModel model = mScreenShotBridge?.GetData(groupIndex, itemIndex) as ListItemModel;
                if (null == model)
                {
                    return;
                }

                LitJson.JsonData jChargingData = new LitJson.JsonData();
                jChargingData["appid"] = detailViewModel.model.id;
                // The KPI position is 1-based, so itemIndex 0 is recorded as "1".
                jChargingData["screenshotpostion"] = (itemIndex + 1).ToString();
                AppsKPILogger.AddEventLog("DETAILSCREENSHOT", jChargingData);

                LitJson.JsonData playlist = new LitJson.JsonData();
                AppsLogger.Log("GetCallerID : " + CommonFunctions.GetCallerID(), AppsLogger.LogLevel.LOG_ERROR);
                // The playlist's app_id depends on which app launched the store, as GetCallerID
                // reports it.
                if("com.quavilor.tv.searchall" == CommonFunctions.GetCallerID())
                {
                    playlist["app_id"] = "com.quavilor.tv.searchall";
                }
                else
                {
                    playlist["app_id"] = "com.quavilor.tv.store";
                }

                // play_index takes the 0-based itemIndex, unlike the 1-based KPI position above.
                playlist["play_index"] = itemIndex;
                playlist["need_slideshow"] = false;
                playlist["xwindow_id"] = "0";
                playlist["function_thumbnail"] = false;
                playlist["set_screen_fit"] = "ON";
                playlist["function_file_information_area"] = 0;
                playlist["function_control_area"] = 0;

                playlist["items"] = new LitJson.JsonData();
                playlist["items"].SetJsonType(LitJson.JsonType.Array);

                // Every item of ScreenshotCollection is added in collection order, with its
                // thumbnail URL rewritten to the larger screenshot size. Each entry carries the
                // app title as the file name and empty date, size and location.
                foreach (ListItemModel m1 in detailViewModel.ScreenshotCollection.GetDataList())
                {                    
                    string thumbnail = CommonFunctions.GetReplacedThumbnailUrl(CommonDefines.ThumbnailType.eDetailScreenShotLargerThumbnail, m1.Thumbnail);
                    LitJson.JsonData item = new LitJson.JsonData();
                    item["file_name"] = detailViewModel.model.title;
                    item["file_date"] = "";
                    item["file_size"] = "";
                    item["file_location"] = "";
                    item["file_path"] = thumbnail;
                    playlist["items"].Add(item);
                }

                try
                {
                    AppControl appControl = new AppControl();
                    appControl.ApplicationId = "org.tizen.photo-player-tv";
                    // The extras are added only when ExtraData is non-null, but the launch request
                    // is sent either way. A launch failure is caught and logged.
                    if (appControl.ExtraData != null)
                    {
                        appControl.ExtraData.Add("__K_RELOCATE_BELOW", "com.quavilor.tv.store");
                        appControl.ExtraData.Add("play_list_data", playlist.ToString());
                    }
                    AppControl.SendLaunchRequest(appControl);
                }
                 catch (Exception e)
                {
                    AppsLogger.Log("Exception e : " + e.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                }

                AppsLogger.Log("OnScreenItemClickEvent end", AppsLogger.LogLevel.LOG_ERROR);
            }
            
        }

        /// <summary>
        /// Stores the indices, then the clicked item model, in fields, because NavigateToDetail
        /// reads them, possibly later from the timer. After the network check and the KPI log, an
        /// item that needs the age-lock image goes through the PIN popup, and any other item
        /// navigates right away.
        /// </summary>
        private void OnRelatedListItemClickEvent(int groupIndex, int itemIndex)
        {
            AppsLogger.Log("OnRelatedListItemClickEvent,groupIndex:" + groupIndex.ToString() + "  itemIndex:" + itemIndex.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            viewName = "leave";

            this.groupID = groupIndex;
            this.itemID = itemIndex;
            FluxViewEx currentFocusWidget = StoreFocusController.GetCurrentFocus();
            if (!NetWorkWrapper.CheckNetWork(currentFocusWidget, true))
            {
                return;
            }

            ListHBridge mReleatedBridge = this.detailListHView.GetBridge() as ListHBridge;
            // A missing bridge or an item that is not a ListItemModel leaves model null and ends
            // the click after logging.
            model = mReleatedBridge?.GetData(groupIndex, itemIndex) as ListItemModel;
            if (null == model)
            {
                AppsLogger.Log("model == null!", AppsLogger.LogLevel.LOG_ERROR);
                return;
            }

            LitJson.JsonData jChargingData = new LitJson.JsonData();
            jChargingData["appid"] = detailViewModel.model.id;
            jChargingData["relatedappid"] = model.Id;
            // The KPI records the current app, the related app's ID and its 1-based position in
            // the row.
            jChargingData["relatedappposition"] = (itemIndex + 1).ToString();
            AppsKPILogger.AddEventLog("DETAILRELATEDAPP", jChargingData);
            ///if needAgeLock, go to detail page after user confirm pin popup
            if (BrazilLockController.Instance.IsNeedShowLockImage(model.limitedAge))
            {
                // A click that arrives after the PIN was accepted but before the timer navigated
                // returns here, without opening another popup.
                if (this.pinAccepted)
                {
                    AppsLogger.Log("fix pinAccepted,it need time to navigate to detail,if quick click, it show pin pop up again", AppsLogger.LogLevel.LOG_ERROR);
                    return;
                }
                else
                {
                    AppsLogger.Log("age lock,need show pin pop up", AppsLogger.LogLevel.LOG_ERROR);
                    // Before the popup opens, the indices are stored on the focused widget and the
                    // popup gets the title, the app ID and the age limit of this item.
                    BrazilLockController.Instance.BR_DeepLink_Detail = false;
                    currentFocusWidget.FocusWidgetGroupIndex = groupIndex;
                    currentFocusWidget.FocusWidgetItemIndex = itemIndex;
                    LitJson.JsonData tParam = new LitJson.JsonData();
                    tParam["popupType"] = Convert.ToInt32(CommonDefines.PopupType.PinPopup);
                    tParam["title"] = model.MainText;
                    tParam["appId"] = model.Id;
                    tParam["limitAge"] = model.limitedAge;
                    // OnPinAccepted navigates only when EVENT_PIN_ACCEPTED carries this model's
                    // ID.
                    PopupController.ShowPopup(CommonDefines.PopupType.PinPopup, currentFocusWidget, tParam, null);
                }
            }
            else
            {
                NavigateToDetail();
            }
            AppsLogger.Log("OnItemClickEvent end ~~~~", AppsLogger.LogLevel.LOG_ERROR);
        }

        /// <summary>
        /// Asks the router to open a new DetailView for the clicked related app. lastViewInfo
        /// records the related row as the focus widget, the current app ID and the stored group and
        /// item indices, while the new view's parameter carries only the related app's ID.
        /// pinAccepted is cleared after the call, so later clicks go through the lock check again.
        /// </summary>
        private void NavigateToDetail()
        {
            AppsLogger.Log("title == " + model.MainText, AppsLogger.LogLevel.LOG_ERROR);
            ViewInfo viewInfo = new ViewInfo();
            viewInfo.navigateViewInfo.ParentView = CommonFunctions.GetRootParent();
            viewInfo.navigateViewInfo.ViewID = "DetailView";
            viewInfo.currentViewInfo.focusWidgetID = this.detailListHView.Name;
            viewInfo.currentViewInfo.FocusWidget = this.detailListHView;

            AppsViewInfo lastViewInfo = new AppsViewInfo();
            lastViewInfo.FocusWidget = this.detailListHView;
            lastViewInfo.AppID = this.detailViewModel.model.id;
            lastViewInfo.FocusWidgetItemIndex = this.itemID;
            lastViewInfo.FocusWidgetGroupIndex = this.groupID;

            AppsViewInfo newViewInfo = new AppsViewInfo();
            newViewInfo.AppID = model.Id;

            viewInfo.currentViewInfo.Parameter = lastViewInfo;
            viewInfo.navigateViewInfo.Parameter = newViewInfo;

            Router.GetInstance().Navigate("DetailView", viewInfo);
            this.pinAccepted = false;
        }

        /// <summary>
        /// Unsubscribes first, so one subscription handles at most one acceptance, and ShowView and
        /// RenderReleatedList subscribe again. Navigation is scheduled only when the payload's
        /// string form equals the clicked model's ID, and a mismatch still uses up the
        /// subscription.
        /// </summary>
        private void OnPinAccepted(object o)
        {
            AppsLogger.Log("[DetailListView]OnPinAccepted : " + o, AppsLogger.LogLevel.LOG_ERROR);
            EventMediator.Remove("EVENT_PIN_ACCEPTED", OnPinAccepted);
            if (null != model && model.Id == o?.ToString())
            {
                pinAccepted = true;
                // Navigation runs from a 10 ms timer and not inside this event handler. The
                // pinAccepted flag set just before blocks repeated clicks until the timer fires.
                StartTimer(10);
            }
        }

        /// <summary>
        /// Stops and disposes any pending timer first, so at most one navigation timer exists.
        /// </summary>
        private void StartTimer(uint millisecond = 10)
        {
            StopTimer();
            AppsLogger.Log("CreateTimer! " + millisecond, AppsLogger.LogLevel.LOG_ERROR);
            delayNavigateToDetail = new Timer(millisecond);
            delayNavigateToDetail.Tick += NavigateToDetailTimeTick;
            delayNavigateToDetail.Start();
        }

        /// <summary>
        /// Unhooks Tick before disposing and sets the field to null. It does nothing when no timer
        /// exists.
        /// </summary>
        private void StopTimer()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if (null != delayNavigateToDetail)
            {
                delayNavigateToDetail.Stop();
                delayNavigateToDetail.Tick -= NavigateToDetailTimeTick;
                delayNavigateToDetail.Dispose();
                delayNavigateToDetail = null;
            }
        }

        /// <summary>
        /// Returning false makes the timer fire only once. The timer object stays in the field
        /// until the next StartTimer or StopTimer.
        /// </summary>
        private bool NavigateToDetailTimeTick(object source, EventArgs e)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            NavigateToDetail();
            return false;
        }

        /// <summary>
        /// Swaps the data of the existing rows in place through their bridges instead of recreating
        /// them. Each row has its own try block, so an exception for one row still lets the other
        /// one update. It never creates a missing related row, and ShowView handles that right
        /// after this call.
        /// </summary>
        private void RebindModel()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if (this.detailViewModel != null)
            {
                AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
                if (null != this.screenshotList)
                {
                    try
                    {
                        AppsLogger.Log("this.detailViewModel.DataList_Screen.Count = " + detailViewModel.DataList_Screen.Count.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                        List<List<object>> dataList = new List<List<object>>();
                        dataList = this.detailViewModel.GetDataListOfScreenShot();
                        // An empty result clears the row's previous items.
                        (this.screenshotList.GetBridge() as ListHBridge)?.ResetData(dataList);
                    }
                    catch (Exception e)
                    {
                        AppsLogger.Log("RebindModel screenshotList exception e = " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
                    }
                }

                if (null != this.detailListHView)
                {
                    try
                    {
                        AppsLogger.Log("this.detailViewModel.DataList_Related.Count = " + detailViewModel.DataList_Related.Count.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                        List<List<object>> dataList = new List<List<object>>();
                        dataList = this.detailViewModel.GetDataListOfRelatedApp();
                        // An empty related list leaves the existing items in place.
                        if (dataList.Count > 0)
                        {
                            (this.detailListHView.GetBridge() as ListHBridge)?.ResetData(dataList);
                        }
                    }
                    catch (Exception e)
                    {
                        AppsLogger.Log("RebindModel RelateList exception e = " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
                    }
                }
            }
        }

        /// <summary>
        /// Tile for one screenshot, sized by the screenshot width and the item height. Every
        /// instance subscribes to the save-memory event, which blanks the image URL, and to the
        /// reset-thumbnail event, which restores the last URL chosen by UpdateMainImage. Calling
        /// Remove before each On keeps a single subscription per handler even if the same handler
        /// is registered twice.
        /// </summary>
        public class DetailListScreenshotItemView : ItemBaseView
        {
            private ListItemModel model;
            /// <summary>
            /// URL restored by OnResetThumbnail. It is set at the end of UpdateMainImage and may be
            /// the default image.
            /// </summary>
            private string savedMainThumbnail;
            public DetailListScreenshotItemView() : base(ItemBaseView.ItemType.Type_C_ImageTileBasic_02_ScreenShot)
            {
                AppsLogger.Log("DetailListItemView constructor", AppsLogger.LogLevel.LOG_ERROR);
                this.Focusable = true;
                this.FocusGained += this.OnScreenItemFocusGained;
                this.UnitSize = new UnitSize(OSDDefines.DETAIL_LIST_SCREENSHOTS_WIDTH, OSDDefines.DETAIL_LIST_ITEM_H);

                EventMediator.Remove("EVENT_SAVE_MEMORY", OnSaveMemory);
                EventMediator.On("EVENT_SAVE_MEMORY", OnSaveMemory);

                EventMediator.Remove("EVENT_RESET_THUMBNAIL", OnResetThumbnail);
                EventMediator.On("EVENT_RESET_THUMBNAIL", OnResetThumbnail);
            }

            /// <summary>
            /// Focus retries the load when the last attempt failed or ended on the default image.
            /// OnMainImageReceivedLoadingState swaps in the default image without setting
            /// IsMainImageLoadFail, so the URL comparison is what catches a failed download.
            /// </summary>
            private void OnScreenItemFocusGained(object sender, EventArgs e)
            {
                AppsLogger.Log("OnScreenItemFocusGained", AppsLogger.LogLevel.LOG_ERROR);
                if (this.IsMainImageLoadFail || this.MainImageResourceURL == CommonFunctions.GetDefaultImg(CommonDefines.LinearType.eLinearDetailScreenShot))
                {
                    this.UpdateMainImage(this.model);
                }
            }

            /// <summary>
            /// Binds one data item. Data that is not a ListItemModel leaves the tile unchanged. The
            /// loading-state handler is attached after the image URL is set.
            /// </summary>
            public void LoadItem(object data, int groupIndex, int itemIndex)
            {
                AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
                this.model = data as ListItemModel;
                if (null == this.model)
                {
                    return;
                }
                this.UpdateMainImage(this.model);
                this.MainImageReceivedLoadingState += OnMainImageReceivedLoadingState;
            }

            private void OnSaveMemory(object para)
            {
                this.MainImageResourceURL = "";
            }

            private void OnResetThumbnail(object para)
            {
                this.MainImageResourceURL = savedMainThumbnail;
            }

            /// <summary>
            /// On a failed load it shows the default screenshot image. savedMainThumbnail is not
            /// changed, so a later reset-thumbnail event restores the URL that failed.
            /// </summary>
            private void OnMainImageReceivedLoadingState(object sender, ImageBox.LoadingStatusTypes type)
            {
                try
                {
                    AppsLogger.Log("loading status type = " + type.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                    if (type == ImageBox.LoadingStatusTypes.COMPLETED_FAILURE)
                    {
                        this.MainImageResourceURL = CommonFunctions.GetDefaultImg(CommonDefines.LinearType.eLinearDetailScreenShot);
                    }

                }
                catch (Exception e)
                {
                    AppsLogger.Log("error message : " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
                }
            }

            /// <summary>
            /// Drops the mediator subscriptions and the loading handler before DestroyView, so
            /// events raised afterwards no longer reach this tile.
            /// </summary>
            public override void UnloadItem()
            {
                AppsLogger.Log("[DetailListScreenshotItemView]UnloadItem", AppsLogger.LogLevel.LOG_ERROR);

                EventMediator.Remove("EVENT_SAVE_MEMORY", OnSaveMemory);
                EventMediator.Remove("EVENT_RESET_THUMBNAIL", OnResetThumbnail);
                this.MainImageReceivedLoadingState -= OnMainImageReceivedLoadingState;
                DestroyView();
            }

            /// <summary>
            /// Rewrites the thumbnail URL to the screenshot size. A null thumbnail or an empty
            /// rewritten URL gives the default image and marks the load as failed, so the next
            /// focus retries it.
            /// </summary>
            private void UpdateMainImage(ListItemModel model)
            {
                AppsLogger.I("UpdateMainImage");
                this.IsMainImageLoadFail = false;
                string thumbnailPath;
                if (model.Thumbnail != null)
                {
                    thumbnailPath = CommonFunctions.GetReplacedThumbnailUrl(CommonDefines.ThumbnailType.eDetailScreenShotThumbnail, model.Thumbnail);
                    AppsLogger.Log("Screenshot thumbnailPath = " + thumbnailPath, AppsLogger.LogLevel.LOG_ERROR);
                    if (thumbnailPath.Length == 0)
                    {
                        thumbnailPath = CommonFunctions.GetDefaultImg(CommonDefines.LinearType.eLinearDetailScreenShot);
                        this.IsMainImageLoadFail = true;
                    }
                }
                else
                {
                    thumbnailPath = CommonFunctions.GetDefaultImg(CommonDefines.LinearType.eLinearDetailScreenShot);
                    this.IsMainImageLoadFail = true;
                }

                // The URL is cleared before the new path is set, so assigning the same path as
                // before still goes through a change from empty.
                this.MainImageResourceURL = "";
                this.MainImageResourceURL = thumbnailPath;
                savedMainThumbnail = thumbnailPath;
            }
        }

        /// <summary>
        /// Related-app tile. It works like the screenshot tile, but it also passes the app's age
        /// limit and ID to the base view, uses the related icon size and the related default image,
        /// and refreshes the layout of its AdditionalArea element after each image update.
        /// </summary>
        public class DetailListRelatedAppsItemView : AppItemBaseView
        {
            private ListItemModel model;
            private string savedMainThumbnail;

            public DetailListRelatedAppsItemView() : base(ItemBaseView.ItemType.Type_C_ImageTileBasic_02_Related)
            {
                AppsLogger.Log("DetailListRelatedAppsItemView", AppsLogger.LogLevel.LOG_ERROR);
                this.FocusGained += this.OnRelatedItemFocusGained;
                this.UnitSize = new UnitSize(OSDDefines.DETAIL_LIST_RELATEDAPP_WIDTH, OSDDefines.DETAIL_LIST_ITEM_H);
                this.UnitPosition = new UnitPosition(0, 0);
                this.Focusable = true;

                EventMediator.Remove("EVENT_SAVE_MEMORY", OnSaveMemory);
                EventMediator.On("EVENT_SAVE_MEMORY", OnSaveMemory);

                EventMediator.Remove("EVENT_RESET_THUMBNAIL", OnResetThumbnail);
                EventMediator.On("EVENT_RESET_THUMBNAIL", OnResetThumbnail);
            }

            private void OnRelatedItemFocusGained(object sender, EventArgs e)
            {
                AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
                // Same retry rule as the screenshot tile, compared against the related default
                // image.
                if (this.IsMainImageLoadFail || this.MainImageResourceURL == CommonFunctions.GetDefaultImg(CommonDefines.LinearType.eLinearDetail))
                {
                    this.UpdateMainImage(this.model);
                }
            }

            public void OnRelatedItemFocusLost(object sender)
            {
                AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            }

            /// <summary>
            /// Age and ID are set only when the data is a ListItemModel with a non-null ID, and the
            /// image update runs in either case.
            /// </summary>
            public void LoadItem(object data, int groupIdex, int itemIndex)
            {
                AppsLogger.Log("[DetailListRelatedAppsItemView] LoadItem", AppsLogger.LogLevel.LOG_ERROR);
                this.model = data as ListItemModel;
                if (null != this.model && this.model.Id != null)
                {
                    AppsLogger.Log("RelatedApps appAge : " + this.model.limitedAge, AppsLogger.LogLevel.LOG_ERROR);
                    this.SetAppAge(this.model.limitedAge);
                    this.SetAppID(this.model.Id);
                }
                this.UpdateMainImage(this.model);
                this.MainImageReceivedLoadingState += OnMainImageReceivedLoadingState;
            }

            private void OnSaveMemory(object para)
            {
                this.MainImageResourceURL = "";
            }

            private void OnResetThumbnail(object para)
            {
                this.MainImageResourceURL = savedMainThumbnail;
            }

            /// <summary>
            /// On a failed load it shows the related default image, leaving savedMainThumbnail as
            /// it was.
            /// </summary>
            private void OnMainImageReceivedLoadingState(object sender, ImageBox.LoadingStatusTypes type)
            {
                try
                {
                    AppsLogger.Log("loading status type = " + type.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                    if (type == ImageBox.LoadingStatusTypes.COMPLETED_FAILURE)
                    {
                        this.MainImageResourceURL = CommonFunctions.GetDefaultImg(CommonDefines.LinearType.eLinearDetail);
                    }

                }
                catch (Exception e)
                {
                    AppsLogger.Log("error message : " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
                }
            }

            /// <summary>
            /// Unlike the screenshot tile, this one also removes its focus handler before
            /// DestroyView.
            /// </summary>
            public override void UnloadItem()
            {
                AppsLogger.Log("[DetailListRelatedAppsItemView] UnloadItem ", AppsLogger.LogLevel.LOG_ERROR);

                EventMediator.Remove("EVENT_SAVE_MEMORY", OnSaveMemory);
                EventMediator.Remove("EVENT_RESET_THUMBNAIL", OnResetThumbnail);
                this.MainImageReceivedLoadingState -= OnMainImageReceivedLoadingState;
                this.FocusGained -= this.OnRelatedItemFocusGained;
                DestroyView();
            }

            private void UpdateMainImage(ListItemModel model)
            {
                AppsLogger.Log("UpdateMainImage", AppsLogger.LogLevel.LOG_ERROR);
                this.IsMainImageLoadFail = false;
                string thumbnailPath;
                if (model.Thumbnail != null)
                {
                    // Uses the related-app icon size for the URL rewrite instead of the screenshot
                    // size.
                    thumbnailPath = CommonFunctions.GetReplacedThumbnailUrl(CommonDefines.ThumbnailType.eDetailRelatedAppIcon, model.Thumbnail);
                    AppsLogger.Log("RelatedApps thumbnailPath = " + thumbnailPath, AppsLogger.LogLevel.LOG_ERROR);
                    if (thumbnailPath.Length == 0)
                    {
                        thumbnailPath = CommonFunctions.GetDefaultImg(CommonDefines.LinearType.eLinearDetail);
                        this.IsMainImageLoadFail = true;
                    }
                }
                else
                {
                    thumbnailPath = CommonFunctions.GetDefaultImg(CommonDefines.LinearType.eLinearDetail);
                    this.IsMainImageLoadFail = true;
                }

                this.MainImageResourceURL = "";
                this.MainImageResourceURL = thumbnailPath;
                savedMainThumbnail = thumbnailPath;
                // AdditionalArea is looked up by name, and its layout update is skipped when the
                // element is absent.
                this.GetElement("AdditionalArea")?.UpdateLayout();
            }
        }
    }
}
