/*
 * Builds and runs a horizontal search-result row: a background and frame layout holding a list, a
 * hidden info area beneath it, and an up arrow that leads to the full result view. The list's
 * events drive the rest of the row. Clicks open item details and send KPI. Selections schedule a
 * debounced voice-guide announcement. Each list event also renews an inactivity timer that
 * triggers search exit when it runs out. The list and the voice-guide code read items from a
 * DataBridge supplied through SetBridge, always from group 0 by item index.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX.Component.Extension;
using static Tizen.TV.FLUX.Component.Component;
using ClippingArea = Tizen.TV.FLUX.Component.Extension.ClippingArea;
using Tizen.TV.Service.Flux.SAF;

using static Tizen.TV.Service.CommonSearch.KpiLogger;

namespace Tizen.TV.Service.CommonSearch
{
    internal class PartialResultList : Component
    {
        /// <summary>
        /// Unit height given to the list; LIST_INFO_LAYOUT_H below is the unit height of the info
        /// area under it.
        /// </summary>
        public static readonly int LIST_H                  = 41;
        public static readonly int LIST_INFO_LAYOUT_H      = 24;
        public static readonly ushort LIST_TOP_PADDING     = 15;
        /// <summary>
        /// One less than the shared info-unit side padding, cast to ushort because Extents takes
        /// ushort values; used for both the list units and the info area so they line up.
        /// </summary>
        public static readonly ushort LIST_LEFT_PADDING    = (ushort)(CommonDefine.PARTIAL_RESULT_INFO_UNIT_L_R_PADDING - 1);


        private Layout rootLayout;
        private Layout frameLayout;
        private Layout bglayout;
        private NList list;
        private Layout infoLayout;
        /// <summary>
        /// Arrow view whose inner arrow control receives key and execute events; it sits in
        /// frameLayout beside bglayout.
        /// </summary>
        private UpArrow upArrow;
        private DataBridge dataBridge;
        /// <summary>
        /// Inactivity timer, created lazily on the first list event and renewed by every later one;
        /// when it fires the search exits.
        /// </summary>
        private Timer partialTimeoutTimer;
        /// <summary>
        /// Debounce timer for the voice guide; it exists only between a selection and its 200 ms
        /// tick.
        /// </summary>
        private Timer ttsSendTimer;

        public delegate void ListEventDelegator();
        /// <summary>
        /// Optional callback raised after ItemClicked, FocusChanged and SelectedItem list events;
        /// left null when nobody subscribes.
        /// </summary>
        public ListEventDelegator ListEventHandler;
        /// <summary>
        /// Starts true so the first announcement after focus arrives includes the category title
        /// and item count; VoiceGuide clears it and FocusChanged sets it again.
        /// </summary>
        protected bool isFirstFocusAfterMoveIn = true;

        public PartialResultList() : base()
        {
            SearchLogger.Log("---start---");
            // * common
            this.Name = "best_match_Layout";
            // Nesting is rootLayout > frameLayout > bglayout > (list, infoLayout), with upArrow
            // added to frameLayout after bglayout.
            rootLayout = new Layout(LayoutTypes.BoxBaseHorizontal) { Name = "best_match_bg_layout" };
            rootLayout.LayoutParam.Align = Aligns.Bottom;
            rootLayout.LayoutParam.Padding.Top = 0;
            rootLayout.LayoutParam.Padding.Left = 5;
            rootLayout.LayoutParam.Padding.Right = 5;
            rootLayout.LayoutParam.ItemGap = 0;
            rootLayout.BackgroundImage = ResourceManager.GetSearchPartialBaseBG();
            this.Add(rootLayout);

            frameLayout = new Layout(LayoutTypes.BoxBaseFrame){ Name = "PR_framelayout" };
            frameLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            frameLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            frameLayout.BackgroundImage = ResourceManager.GetSearchPartialBaseBG();
            rootLayout.Add(frameLayout);

            bglayout = new Layout(LayoutTypes.BoxBaseHorizontal) { Name = "PR_bglayout" };
            bglayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            bglayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            bglayout.LayoutParam.Align = Aligns.VCenter;
            bglayout.LayoutParam.Padding.Left = 1;
            bglayout.LayoutParam.Padding.Right = 1;
            bglayout.BackgroundImage = ResourceManager.GetSearchPartialBG();
            frameLayout.Add(bglayout);

            // __NListH
            {
                list = new NList("P_NListH_01") { Name = "best_match" };
                list.UnitSizeHeight = LIST_H;
                list.ColumnUnitGap = 3;
                list.TitleUnitGap = 2;
                list.ItemFocusScaleValue = 1.1f;
                // Extents order is start, end, top, bottom, so units get the same left and right
                // padding, LIST_TOP_PADDING above and 2 below.
                list.UnitPadding = new Extents(LIST_LEFT_PADDING, LIST_LEFT_PADDING, LIST_TOP_PADDING, 2);
                list.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
                list.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChildren;
                // Fixed clipping area extended 8 units at the top, presumably so focus-scaled
                // items (ItemFocusScaleValue 1.1) are not cut at the upper edge.
                list.ExpandingClippingArea = new ClippingArea()
                {
                    ExpandingType = "Fixed",
                    ClippingUnitArea = new Extents(0, 0, 8, 0),
                };
                list.KeyEvent += List_KeyEvent;
                list.ListEvent += List_ListEvent;
                list.ItemClickEvent += List_ItemClickEvent;
                list.FocusGained += List_FocusGained;
                bglayout.Add(list);

                // Not focusable so key navigation cannot land on the info area; it stays hidden
                // until focus or ShowInfo fills it.
                infoLayout = new Layout(LayoutTypes.BoxBaseHorizontal) { Name = "voiceSearch_infoarea", UnitSizeHeight = LIST_INFO_LAYOUT_H, Focusable = false };
                infoLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
                infoLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChildren;
                infoLayout.LayoutParam.Padding.Left = LIST_LEFT_PADDING;
                infoLayout.LayoutParam.Padding.Right = LIST_LEFT_PADDING;
                infoLayout.LayoutParam.ItemGap = 0;
                infoLayout.LayoutParam.Align = Aligns.Left;
                infoLayout.Hide();
                bglayout.Add(infoLayout);
            }

            // * arrow

            upArrow = new UpArrow();
            upArrow.arrow.KeyEvent += Arrow_KeyEvent;
            upArrow.arrow.Execute += Arrow_Execute;
            frameLayout.Add(upArrow);

            // The arrow is hidden at build time when its show condition fails; UpdateLayout can
            // show it later but never hides it again.
            if (UpArrow.CheckArrowShowCondition() == false)
            {
                upArrow.Hide();
            }
            SearchLogger.Log("---end---");
        }

        private void List_ItemClickEvent(object sender, NList.ItemClickEventArgs e)
        {
            SearchLogger.Log("-----start e.Type = " + e.Type);
            SearchLogger.Log("-----start e.GroupIndex = " + e.GroupIndex);
            SearchLogger.Log("-----start e.ItemIndex = " + e.ItemIndex);

            SearchLogger.Log("-----:" + list.Name);

            // hide the toast info view to avoid being blocked by app
            if (e.Type == "LongPressExecute")
            {
                // A long press on a thumbnail shows that item's info toast and returns, so it
                // neither sends a select KPI nor opens details.
                if (list.GetLoadedItemView(e.GroupIndex, e.ItemIndex) is ThumbBaseView)
                {
                    if (list.GetLoadedItemView(e.GroupIndex, e.ItemIndex) as ThumbBaseView is ThumbBaseView thumbBaseView && thumbBaseView != null)
                    {
                        thumbBaseView.ShowInfoToast();
                        return;
                    }
                }
            }
            // Every other click closes any open info toast before the item is opened.
            ThumbInfoToastView.Instance.HideInfo();

            DataBridge dataBridge = list.GetBridge() as DataBridge;
            // Group 0 must already hold at least one item; before data arrives the click is
            // ignored.
            if (dataBridge == null || dataBridge.GetItemCount(0) < 1)
            {
                SearchLogger.Log("-----error! bridge is null or not receive data yet");
                return;
            }
            // The item is looked up by ItemIndex alone, since the bridge is read as one flat
            // group.
            BaseModel model = dataBridge.GetData(e.ItemIndex) as BaseModel;
            if (model == null)
            {
                SearchLogger.Log("curModel is null");
                return;
            }
            KpiLogger.Instance.SendSelectItemKpi(model, e.GroupIndex, e.ItemIndex, "n");
            // When the full result view is showing but the per-category view is not, the
            // per-category view is requested before the detail is opened.
            if (!(StateMachine.SearchResultViewState.isEachCategoryShown) &&
                StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.FULL_SEARCH_RESULT_VIEW_TYPE)
            {
                // EA43280: Click Item In Home Search List Page, Browse out of order
                SearchLogger.Log("");
                EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_SHOW_SEARCH_EACH_CATEGORY);
            }
            RunDetail.Instance.ItemClickedImpl(model, e.ItemIndex);
        }

        /// <summary>
        /// Any list event counts as user activity, so the inactivity timer is renewed first,
        /// whatever the event type.
        /// </summary>
        private void List_ListEvent(object sender, NList.ListEventArgs e)
        {
            PartialTimeoutTimerRestart();
            SearchLogger.Log("-----e.EventType:" + e.EventType);
            switch (e.EventType)
            {
                case NList.ListEventType.SelectedItem:
                    // param holds previous group, previous item, current group, current item; -1
                    // in either current slot means nothing is focused, so no announcement is
                    // scheduled.
                    if (e.param[2] != -1 && e.param[3] != -1)
                    {
                        SearchLogger.Log("-----pre focus group index e.param[0]=" + e.param[0]);
                        SearchLogger.Log("-----pre focus item index  e.param[1]=" + e.param[1]);
                        SearchLogger.Log("-----current focus group index e.param[2]=" + e.param[2]);
                        SearchLogger.Log("-----current focus item index  e.param[3]=" + e.param[3]);

                        // Voice Guide into for current item
                        if (SystemSettingsWrapper.Instance.GetTtsSupport())
                        {
                            SearchLogger.Log("support tts");
                            // Debounce: a selection that arrives while the timer is pending sets
                            // the 200 ms interval again instead of creating a second timer. When
                            // focus moves fast, only the item focused when a tick finally fires is
                            // read.
                            if (ttsSendTimer != null)
                            {
                                ttsSendTimer.Interval = 200;
                            }
                            else
                            {
                                SearchLogger.Log("create ttsSendTimer for 200ms");
                                ttsSendTimer = new Timer(200);
                                ttsSendTimer.Tick += (ttsSendTimerTick);
                                ttsSendTimer.Start();
                            }
                        }
                        else
                        {
                            SearchLogger.Log("does not support tts");
                        }
                    }
                    break;
                case NList.ListEventType.FocusChanged:
                    // Moving focus in from elsewhere re-arms the category preamble for the next
                    // announcement.
                    isFirstFocusAfterMoveIn = true;
                    ThumbInfoToastView.Instance.HideInfo();
                    break;
                case NList.ListEventType.HoverPostChanged:
                    ThumbInfoToastView.Instance.HideInfo();
                    break;
                default:
                    break;
            }

            // Only these three event types reach ListEventHandler; hover changes and the others
            // are handled above or ignored.
            if (e.EventType == NList.ListEventType.ItemClicked ||
                e.EventType == NList.ListEventType.FocusChanged ||
                e.EventType == NList.ListEventType.SelectedItem)
            {
                ListEventHandler?.Invoke();
            }
            SearchLogger.Log("---end---");
        }

        /// <summary>
        /// Fires once per debounce window; the timer is torn down and nulled before speaking so the
        /// next selection starts a fresh one.
        /// </summary>
        private bool ttsSendTimerTick(object source, Timer.TickEventArgs e)
        {
            SearchLogger.Log("ttsSendTimer is timeout for 200ms, tts sendding.");

            if (ttsSendTimer != null)
            {
                ttsSendTimer.Stop();
                ttsSendTimer.Tick -= (ttsSendTimerTick);
                ttsSendTimer.Dispose();
                ttsSendTimer = null;
            }

            VoiceGuide();
            return false; //false indicates the timer is automatically stopped
        }

        /// <summary>
        /// Reads the focused item from the dataBridge field, so SetBridge must have been called. An
        /// example utterance: on the first entry into a result with title "Movies" and 3 items it
        /// speaks results text, "Movies", category text, "3 ", plural-item text, then the item's
        /// own TTS text, joined by ", ".
        /// </summary>
        private void VoiceGuide()
        {
            // get index
            list.GetFocusedItemIndex(out int groupIndex, out int index);
            BaseModel updatedModel = dataBridge.GetData(index) as BaseModel;

            if (updatedModel == null)
            {
                SearchLogger.Log("-----model == null, return !!! ");
                return;
            }

            string str = "";

            // category TTS
            if (StateMachine.SearchResultViewState.isFirstInThisResult)
            {
                SearchLogger.Log("read first enter tts");
                str += SearchTextResources.TextResources.Resources.COM_SEARCH_RESULTS + ", ";
                StateMachine.SearchResultViewState.isFirstInThisResult = false;
            }
            if (isFirstFocusAfterMoveIn)
            {
                SearchLogger.Log("category changed, read category tts");
                if (!string.IsNullOrEmpty(dataBridge.GetTitleText(0)))
                {
                    str += dataBridge.GetTitleText(0) + ", " + SearchTextResources.TextResources.Resources.COM_SID_CATEGORY + ", ";
                }
                // Count wording: exactly 1 uses the singular item resource and any larger count
                // the plural one; an empty group speaks no count.
                if (dataBridge.GetItemCount(0) > 0)
                {
                    str += dataBridge.GetItemCount(0) + " ";
                    if (dataBridge.GetItemCount(0) == 1)
                    {
                        str += SearchTextResources.TextResources.Resources.COM_TV_SID_VOICE_GUIDE_ITEM + ", ";
                    }
                    else
                    {
                        str += SearchTextResources.TextResources.Resources.COM_TV_SID_VOICE_GUIDE_TIMTES + ", ";
                    }
                }
                isFirstFocusAfterMoveIn = false;
            }

            str += updatedModel.GetTtsText();
            FunctionProvider.Instance.VoiceGuide(str, false);
        }

        public DataBridge GetBridge()
        {
            return dataBridge;
        }

        /// <summary>
        /// Switches the root background chip and fills the info area with the focused item's model,
        /// then relayouts so the now-visible info area gets space.
        /// </summary>
        public void ShowInfo()
        {
            SearchLogger.Log("");
            rootLayout.ThemeBackgroundColorChip = "CC_BG200";
            list.GetFocusedItemIndex(out int groupIndex, out int index);
            BaseModel model = dataBridge.GetData(index) as BaseModel;
            
            ThumbInfoView.Instance.ShowInfoView(ThumbInfoView.InfoViewType.NORMAL, infoLayout, model);
            
            infoLayout.Show();
            UpdateLayout();
        }

        private void List_FocusGained(object sender, EventArgs e)
        {
            if (!CommonFunction.IsLastInputDeviceRemoteControl())
            {
                // In most cases, the focus gained event will be fired immediately with the focused state set before the return of the key event.
                // However, in some cases for example, the key event is out of focus movement session, the focus gained event maybe be fired when user does something besides pressing the remote control key.
                // This also leads to the focus gained event is placed in the message queue, and when the information for creating the power saving timer view is come out, the focus gained is also coming out.
                // As a result, the power saving timer view can not be displayed when the information for creating it come out.
                // Therefore, we should ignore the focus event when the input device is not remote key to solve the issue described above.
                SearchLogger.Log("Ignore the focus event when input device is not RemoteKey");
                return;
            }

            // Shown before filling so ThumbInfoView renders into a visible layout; the model comes
            // from the focused index of the dataBridge field.
            infoLayout.Show();
            list.GetFocusedItemIndex(out int groupIndex, out int index);
            BaseModel model = dataBridge.GetData(index) as BaseModel;
            
            ThumbInfoView.Instance.ShowInfoView(ThumbInfoView.InfoViewType.NORMAL, infoLayout, model);
        }


        /// <summary>
        /// Activating the arrow asks for the partial-to-full transition and logs the same "up" KPI
        /// events as the Up and Return keys in Arrow_KeyEvent.
        /// </summary>
        private void Arrow_Execute(object sender, Tizen.TV.FLUX.Component.Component.ExecuteEventArgs e)
        {
            SearchLogger.Log("---start---");
            // ------------------------------------ Transition
            EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_PARTIAL_TO_FULL);
            KpiLogger.Instance.SendKpiEV004("up");
            KpiLogger.Instance.SendKpiPageOut("up"); // CPI
            SearchLogger.Log("---end---");
        }

        /// <summary>
        /// Only key-down is handled. Up and Return act like activating the arrow, and Down sends
        /// focus back to the list. Returning true consumes the key; other keys return false and
        /// keep their default handling.
        /// </summary>
        private bool Arrow_KeyEvent(object source, View.KeyEventArgs e)
        {
            SearchLogger.Log("---- e.Key.State : " + e.Key.State + ", e.Key.KeyPressedName : " + e.Key.KeyPressedName);

            if (e.Key.State == Key.StateType.Down)
            {
                switch (e.Key.KeyPressedName)
                {
                    case "Up":
                    case "Return":
                        EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_PARTIAL_TO_FULL);
                        KpiLogger.Instance.SendKpiEV004("up");
                        KpiLogger.Instance.SendKpiPageOut("up"); // CPI
                        return true;
                    case "Down":
                        FocusManager.Instance.SetCurrentFocusView(list);
                        return true;
                    default:
                        break;
                }
            }
            return false;
        }

        /// <summary>
        /// Up moves focus to the arrow. Down is consumed with no action, so focus cannot leave the
        /// row downward. All other keys, including Left and Right, go to the list's own navigation.
        /// </summary>
        private bool List_KeyEvent(object source, View.KeyEventArgs e)
        {
            SearchLogger.Log("---- e.Key.State : " + e.Key.State + ", e.Key.KeyPressedName : " + e.Key.KeyPressedName);
            if (e.Key.State == Key.StateType.Down)
            {
                switch (e.Key.KeyPressedName)
                {
                    case "Up":
                        {
                            FocusManager.Instance.SetCurrentFocusView(upArrow.arrow);
                            return true;
                        }
                    case "Down":
                        return true;
                    default:
                        break;
                }
            }
            return false;
        }

        public override void UpdateLayout()
        {
            // The row's own unit size is pushed to rootLayout before the base layout runs, so the
            // whole nested tree follows the component's size.
            rootLayout.UnitSize = UnitSize;
            rootLayout.UpdateLayout();

            if (UpArrow.CheckArrowShowCondition())
            {
                upArrow.Show();
            }

            base.UpdateLayout();
        }

        protected override void OnHighContrastChanged(object sender, EventArgs e)
        {
            SearchLogger.Log("");
            // The background image is picked again so it matches the new contrast mode.
            bglayout.BackgroundImage = ResourceManager.GetSearchPartialBG();
            base.OnHighContrastChanged(sender, e);
        }

        // =================================== GetSet ============================================ //

        public NList GetList()
        {
            return list;
        }

        public void ResetData(List<object> datas)
        {
            // Goes through the bridge currently bound to the list, so after UnbindBridge this does
            // nothing even though the dataBridge field is still set.
            if (list.GetBridge() is DataBridge dataBridge && dataBridge != null)
            {
                dataBridge.ResetData(datas);
            }
        }

        public void SetBridge(DataBridge bridge)
        {
            dataBridge = bridge;
            list.SetBridge(dataBridge);
        }
        /// <summary>
        /// Focus is killed before unbinding so the list does not keep a focused item whose data is
        /// gone; the dataBridge field is kept for RebindBridge.
        /// </summary>
        public void UnbindBridge()
        {
            list.KillFocus();
            list.UnbindBridge();
        }
        public void RebindBridge()
        {
            // Rebinds the bridge last passed to SetBridge, restoring the same data.
            list.BindBridge(dataBridge);
        }

        public void ShowInfoLayoutChildView()
        {
            SearchLogger.Log("");
            infoLayout?.Show();
            // Passes a null model, so the info view is shown without item data.
            ThumbInfoView.Instance.ShowInfoView(ThumbInfoView.InfoViewType.NORMAL, infoLayout, null);
            SearchLogger.Log("Show InfoLayout manually");
        }

        /// <summary>
        /// True when the row's top is at least -10 on screen and its top plus the list height is at
        /// most window height plus 10. For example, with a window 1080 high, top 900 and list 200
        /// high, 1100 &gt; 1090 gives false. Any exception is logged and reported as false.
        /// </summary>
        public bool CheckRowFullyShow()
        {
            bool fullyShow = false;
            try
            {
                View uiRow = this;
                View uiList = list;
                if (uiRow != null && uiList != null && uiList.Visibility == true)
                {
                    fullyShow = (uiRow.ScreenPosition.Y >= -10) && (uiRow.ScreenPosition.Y + uiList.SizeHeight <= Window.Instance.Size.Height + 10);
                }
            }
            catch (Exception e)
            {
                SearchLogger.E("[KPI] error message is: " + e.Message);
            }
            return fullyShow;
        }


        /// <summary>
        /// Same 10-pixel tolerance on the horizontal axis for one loaded item in group 0. An item
        /// with no loaded view, for instance one scrolled out of range, counts as not shown.
        /// </summary>
        private bool CheckItemFullyShow(int index)
        {
            View uiList = list.GetLoadedItemView(0, index);
            if (uiList == null)
            {
                return false;
            }

            bool fullyShow = false;
            try
            {
                var pos = (Position2D)uiList.ScreenPosition;
                var size = uiList.Size;
                if (pos != null && size != null)
                {
                    fullyShow = (pos.X >= -10) && (pos.X + size.Width <= Window.Instance.Size.Width + 10);
                }
            }
            catch (Exception e)
            {
                SearchLogger.E("[KPI] error message is: " + e.Message);
            }
            return fullyShow;
        }

        /// <summary>
        /// For every item in group 0 that is fully on screen and has a non-empty search_id, it
        /// writes one entry into contentData keyed by search_id; an existing entry with the same id
        /// is overwritten. entity_pos is one-based over the group size, so index 2 of 5 gives
        /// "3/5".
        /// </summary>
        public void CheckContentImpression(ref Dictionary<string, Dictionary<KpiKey, string>> contentData, string group_title, string group_tag, string group_pos)
        {
            if (list == null)
            {
                return;
            }

            var currentBridge = list.GetBridge() as DataBridge;

            if (currentBridge == null)
            {
                return;
            }

            var fullItemCount = currentBridge.GetItemCount(0);
            for (int index = 0; index < fullItemCount; ++index)
            {
                if (CheckItemFullyShow(index))
                {
                    var data = (list.GetBridge() as DataBridge).GetData(index) as BaseModel;

                    if (!string.IsNullOrEmpty(data?.search_id))
                    {
                        contentData[data.search_id] = new Dictionary<KpiKey, string>{
                            { KpiKey.entity_id, data.search_id },
                            { KpiKey.entity_pos, (index + 1).ToString() + "/" + fullItemCount.ToString() },
                            { KpiKey.group_title, group_title },
                            { KpiKey.group_tag, group_tag },
                            { KpiKey.group_pos, group_pos },
                        };
                    }
                }
            }
        }

        /// <summary>
        /// A second call returns at once. Child views are released only on explicit disposal, and
        /// the inactivity timer is stopped first so it cannot trigger the exit event during
        /// teardown.
        /// </summary>
        protected override void Dispose(DisposeTypes type)
        {
            if (Disposed)
            {
                return;
            }

            SearchLogger.Log("-----start");

            if (type == DisposeTypes.Explicit)
            {
                PartialTimeoutTimerDispose();
                list.FocusGained -= List_FocusGained;
                list.KeyEvent -= List_KeyEvent;
                list.Unparent();
                list.UnbindBridge();
                list.Dispose();

                infoLayout.Unparent();
                infoLayout.Dispose();

                // Arrow handlers are detached before the arrow is disposed so the disposed control
                // no longer points back into this row.
                if (upArrow != null)
                {
                    upArrow.arrow.KeyEvent -= Arrow_KeyEvent;
                    upArrow.arrow.Execute -= Arrow_Execute;
                    upArrow.Unparent();
                    upArrow.Dispose();
                }
                
                bglayout.Unparent();
                bglayout.Dispose();

                frameLayout.Unparent();
                frameLayout.Dispose();

                rootLayout.Unparent();
                rootLayout.Dispose();
            }
            base.Dispose(type);

            SearchLogger.Log("-----end");
        }
        
        /// <summary>
        /// Inactivity expiry: the timer is released and nulled, then COMMONSEARCH_EXIT is raised; a
        /// later list event will create a new timer.
        /// </summary>
        private bool PartialTimeoutTimerTick(object source, Timer.TickEventArgs e)
        {
            SearchLogger.Log("partialTimeoutTimer is timeout for " + CommonDefine.PARTIAL_DEFAULT_TIMEOUT + "ms, searchall going to exit.");

            if (partialTimeoutTimer != null)
            {
                partialTimeoutTimer.Stop();
                partialTimeoutTimer.Tick -= PartialTimeoutTimerTick;
                partialTimeoutTimer.Dispose();
                partialTimeoutTimer = null;
            }
            EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_EXIT);
            return false;
        }

        /// <summary>
        /// Creates and starts the timer on first use; afterwards it assigns the default timeout
        /// again instead of making a new timer, so there is only ever one at a time.
        /// </summary>
        private void PartialTimeoutTimerRestart()
        {
            if (partialTimeoutTimer == null)
            {
                SearchLogger.Log("create partialTimeoutTimer for " + CommonDefine.PARTIAL_DEFAULT_TIMEOUT + "ms");
                partialTimeoutTimer = new Timer(CommonDefine.PARTIAL_DEFAULT_TIMEOUT);
                partialTimeoutTimer.Tick += PartialTimeoutTimerTick;
                partialTimeoutTimer.Start();
            }
            else
            {
                SearchLogger.Log("reset partialTimeoutTimer to " + CommonDefine.PARTIAL_DEFAULT_TIMEOUT + "ms");
                partialTimeoutTimer.Interval = CommonDefine.PARTIAL_DEFAULT_TIMEOUT;
            }
        }

        /// <summary>
        /// Same teardown as the tick handler but without raising the exit event; it is safe to call
        /// when no timer exists.
        /// </summary>
        private void PartialTimeoutTimerDispose()
        {
            if (partialTimeoutTimer != null)
            {
                SearchLogger.Log("close partialTimeoutTimer before change to full view");
                partialTimeoutTimer.Stop();
                partialTimeoutTimer.Tick -= PartialTimeoutTimerTick;
                partialTimeoutTimer.Dispose();
                partialTimeoutTimer = null;
            }
        }
    }
}
