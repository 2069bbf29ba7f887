/*
 * Builds and drives a horizontal list of installed apps on the settings screen, together with an
 * option menu that follows the focused tile. RenderView builds the view model's data and creates
 * both the list and the option view. ShowView and HideView attach and detach the list's input
 * handlers and mediator events, and DestroyView releases everything. Focus changes, ends of key
 * repeats and ends of touch scrolls all go through GetItemScreenPosition and ShowOptionList, which
 * share the focusScreenPosition and lastFocusItemIndex fields. A move mode reorders tiles through
 * the list's auto edit mode: it is started by a mediator event, ended by Return, Back, touch or
 * focus leaving, and saves through the view model. The nested item view loads one app tile and
 * updates its lock flag from a vconf key.
 */
using System;
using System.Text;
using LitJson;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.Service.PromotionImageCache;
using static Tizen.TV.System.Vconf;
using Tizen.Uix.VoiceControl;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// SettingListView Class
    /// </summary>
    class SettingListView
    {
        /// <summary>
        /// Layout that receives both the list and the option view. It is set by RenderView and
        /// reused when the option view is rendered.
        /// </summary>
        private Layout parentLayout = null;
        /// <summary>
        /// The horizontal app list. It stays null until RenderView finds data and goes back to null
        /// in DestroyView, which is why nearly every handler checks it first.
        /// </summary>
        private ListHEx settingList = null;
        /// <summary>
        /// Option menu shown next to the focused tile. It is created in RenderOptionListView and
        /// updated through ShowOptionList.
        /// </summary>
        private SettingOptionListView optionListView = null;
        private SettingViewModel viewModel = null;
        /// <summary>
        /// Index of the tile when move mode started. It is logged as the one-based "before"
        /// position and passed to SaveListData, and it holds -1 when no move is in progress.
        /// </summary>
        int startMoveItemIndex = -1;
        /// <summary>
        /// Horizontal screen position handed to the option view so the menu lines up with the
        /// focused tile. GetItemScreenPosition writes it, and it is overridden with a fixed
        /// constant when the first item gains focus.
        /// </summary>
        int focusScreenPosition = 0;
        /// <summary>
        /// Last item index known to have focus. OnRefreshOptionList falls back to it when the list
        /// reports no focused item.
        /// </summary>
        int lastFocusItemIndex = -1;
        /// <summary>
        /// Hint text shown under a tile during move mode. It is created on the first move and
        /// reused afterwards, moving from one tile to another.
        /// </summary>
        TextBox movePromotion = null;

        /// <summary>
        /// True between TouchScrollStarted and TouchScrollFinished. Focus changes in that span are
        /// ignored, and the end of the scroll triggers the option update instead.
        /// </summary>
        bool IsTouchScroll = false;
        /// <summary>
        /// Item index from the previous focus change on touch or pointer devices, compared with the
        /// new target to detect a move to a different tile.
        /// </summary>
        int lastFocusItemIdxWhileTouch = 0;
        /// <summary>
        /// Set by OnListEvent when focus lands on a different tile on touch or pointer devices, and
        /// consumed by the next Execute click in OnItemPress.
        /// </summary>
        bool IsFirstTouch = false;

        /// <summary>
        /// constructor
        /// </summary>
        public SettingListView()
        {
            // These two subscriptions are made once per instance rather than in ShowView, so they
            // are active even while hidden. Their handlers check settingList themselves.
            EventMediator.On(StoreEventNames.EVENT_MYAPP_ITEM_ADDED, OnItemAdded);
            EventMediator.On(StoreEventNames.EVENT_RESET_FOCUS_FOR_MODEL_REMOVED, OnResetFocusForDownloadingModelRemoved);
        }

        /// <summary>
        /// settingList
        /// </summary>
        public ListHEx SettingList
        {
            get
            {
                return settingList;
            }
        }

        /// <summary>
        /// optionView
        /// </summary>
        public SettingOptionListView OptionView
        {
            get
            {
                return optionListView;
            }
        }

        /// <summary>
        /// render view
        /// </summary>
        /// <param name="parentLayout"></param>
        public void RenderView(Layout parentLayout, SettingViewModel viewModel)
        {
            AppsLogger.Log("");

            this.parentLayout = parentLayout;
            this.viewModel = viewModel;
            AppsLogger.Log("this.viewModel :" + this.viewModel);
            // On the SDK emulator an empty app collection is fetched first, so that CreateDataList
            // has something to build from.
            if (CommonStatusFunction.IsSDKEmulator() && MyAppsCollection.Instance.DataList.Count == 0)
            {
                MyAppsCollection.Instance.Fetch();
            }
            // The list and the option view are created only when group 0 holds at least one item.
            // With no data, settingList stays null and every later call becomes a no-op.
            this.viewModel.CreateDataList();
            if (this.viewModel.DataList != null && this.viewModel.DataList[0] != null && this.viewModel.DataList[0].Count > 0)
            {
                AppsLogger.Log("this.viewModel.DataList.count :" + this.viewModel.DataList[0].Count);
                // The list must exist first, and the option view is rendered for group 0's first
                // item, which the check above guarantees.
                RenderListView();
                RenderOptionListView();
            }
        }

        /// <summary>
        /// ShowView
        /// </summary>
        public void ShowView()
        {
            AppsLogger.Log("");
            // If RenderView created no list, showing does nothing and no handlers are attached.
            if (null != settingList)
            {
                settingList.Show();
                // Handlers are attached only while the view is visible and detached again by
                // HideView and DestroyView.
                AddLinearEvent();
            }
        }

        /// <summary>
        /// HideView
        /// </summary>
        public void HideView()
        {
            AppsLogger.Log("");
            if (null != settingList)
            {
                // Turns off the selected state that SetListSelectedState enables when Down is
                // pressed.
                settingList.StateSelectEnabled = false;
                settingList.Hide();
                // Scrolls the option menu's inner vertical list back to the top, so it starts from
                // its first entry the next time it appears.
                var optionList = optionListView?.OptionList?.GetElement("ListV");
                (optionList as ListV)?.ScrollTo(0, 0);

                RemoveLinearEvent();
            }
        }

        /// <summary>
        /// DestroyView
        /// </summary>
        public void DestroyView()
        {
            AppsLogger.Log("DestroyView");
            // Handlers are detached before disposal so that no list or mediator callback reaches a
            // disposed component.
            RemoveLinearEvent();
            EventMediator.Remove(StoreEventNames.EVENT_RESET_FOCUS_FOR_MODEL_REMOVED, OnResetFocusForDownloadingModelRemoved);
            CommonFunctions.ComponentDispose(settingList);
            settingList = null;

            if (optionListView != null)
            {
                optionListView.DestroyView();
                optionListView = null;
            }

            if (null != movePromotion)
            {
                movePromotion.Dispose();
            }
        }

        #region private
        /// <summary>
        /// render list view
        /// </summary>
        private void RenderListView()
        {
            AppsLogger.Log("RenderListView");
            // Creates the list with the setting linear type and the given style name; CreateBridge
            // below connects the data to item views.
            settingList = new ListHEx(CommonDefines.LinearType.eLinearSetting, "P_ListH_01");
            settingList.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            settingList.UnitSizeHeight = OSDDefines.SETTING_LIST_H;
            settingList.Name = "SettingView.List";
            settingList.Padding = new Tizen.NUI.Extents(OSDDefines.COMMON_PADDING_LEFT, OSDDefines.COMMON_PADDING_RIGHT, OSDDefines.SETTING_LIST_TOP_PADDING, 0);
            settingList.PressFeedbackEnabled = true;
            // With clipping disabled, child content that extends past the list's bounds is not cut
            // off.
            settingList.ClippingEnabled = false;
            settingList.ColumnGap = OSDDefines.SETTING_LIST_ITEM_GAP;
            // The list shares the view model's group and item lists, which the bridge reads,
            // inserts into and reorders.
            settingList.DataList = viewModel.DataList;
            settingList.CreateBridge(null, 0, "SettingView.List");
            settingList.BindCollection(MyAppsCollection.Instance);
            parentLayout.Add(settingList);
            settingList.UpdateLayout();
            AppsLogger.Log("end ");
        }

        /// <summary>
        /// render list view
        /// </summary>
        private void RenderOptionListView()
        {
            AppsLogger.Log("");
            // The option view gets the same view model, then is rendered for the first app in
            // group 0 as its initial subject.
            optionListView = new SettingOptionListView(viewModel);
            if (viewModel.DataList != null)
            {
                AppsLogger.Log("this.viewModel.DataList.count :" + viewModel.DataList.Count);
                // Safe to index [0][0] only because RenderView calls this after checking that
                // group 0 is not empty.
                ListItemModel listItemModel = viewModel.DataList[0][0] as ListItemModel;
                AppsLogger.Log("this.dataList[0][0] :" + viewModel.DataList[0][0]);
                if (listItemModel != null)
                {
                    optionListView?.RenderView(parentLayout, listItemModel);
                }
            }
        }

        /// <summary>
        /// AddLinearEvent
        /// </summary>
        private void AddLinearEvent()
        {
            AppsLogger.Log("");
            // Removing the handlers first keeps repeated ShowView calls from attaching the same
            // list handlers twice.
            RemoveLinearEvent();

            settingList.ItemClickEvent += OnItemPress;
            settingList.ListEvent += OnListEvent;
            settingList.KeyEvent += OnListKeyEvent;

            // The touch handler is registered only on touch-capable devices, and RemoveLinearEvent
            // repeats the same check when detaching.
            if (CommonStatusFunction.IsTouchSupport() == true)
            {
                settingList.TouchEvent += OnTouchEvent;
            }

            // 注册菜单事件
            EventMediator.On(StoreEventNames.EVENT_START_MOVE, OnStartMove);
            // These mediator subscriptions live only while the view is shown: the start-move
            // request, the hide-options request and the refresh-options request.
            EventMediator.On(StoreEventNames.EVENT_SETTING_OPTION_HIDE, OnOptionListHide);
            EventMediator.On(StoreEventNames.EVENT_SETTING_OPTION_LIST_REFRESH, OnRefreshOptionList);
        }

        /// <summary>
        /// RemoveLinearEvent
        /// </summary>
        private void RemoveLinearEvent()
        {
            AppsLogger.Log("");
            if (null != settingList)
            {
                settingList.ItemClickEvent -= OnItemPress;
                settingList.ListEvent -= OnListEvent;
                settingList.KeyEvent -= OnListKeyEvent;

                if (CommonStatusFunction.IsTouchSupport() == true)
                {
                    settingList.TouchEvent -= OnTouchEvent;
                }
            }

            // Mediator events are removed even when settingList is null, so cleanup still
            // unsubscribes after a render that found no data.
            EventMediator.Remove(StoreEventNames.EVENT_START_MOVE, OnStartMove);
            EventMediator.Remove(StoreEventNames.EVENT_SETTING_OPTION_HIDE, OnOptionListHide);
            EventMediator.Remove(StoreEventNames.EVENT_SETTING_OPTION_LIST_REFRESH, OnRefreshOptionList);
        }

        /// <summary>
        /// OnTouchEvent
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        private bool OnTouchEvent(object source, View.TouchEventArgs e)
        {
            AppsLogger.Log("source :" + source);

            // Only list sources are handled; any other source is left unconsumed by returning
            // false.
            ListHEx list = source as ListHEx;
            if (null == list)
            {
                return false;
            }

            // On finger release in edit mode, the move is committed and saved as finished. Every
            // Up state is consumed, whether or not move mode is active, while other touch states
            // return false so the list keeps its default handling.
            if (e.Touch.GetState(0) == PointStateType.Up)
            {
                AppsLogger.Log(" list.Name : " + list.Name);
                if (settingList.AutoEditModeEnabled)
                {
                    AppsLogger.Log("finish move : " + settingList.AutoEditModeEnabled);
                    OnMoveModeFinished(true);
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// OnItemPress
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnItemPress(object sender, ListBase.ItemClickEventArgs e)
        {
            AppsLogger.Log("groupIndex :" + e.GroupIndex + ",itemIndex:" + e.ItemIndex + ",AutoEditModeEnabled : " + settingList.AutoEditModeEnabled);
            // check is a item in change position state
            if (settingList.AutoEditModeEnabled)
            {
                // In move mode a click is only logged as a SETTINGSMOVE event with one-based
                // positions. For example, a tile started at index 2 and clicked at index 5 logs
                // "3" before and "6" after. The click neither launches the app nor ends move mode
                // here.
                ListItemModel model = GetItemModel(e.GroupIndex, e.ItemIndex);
                JsonData info = new JsonData();
                info["appid"] = model?.Id;
                info["apppositionbefore"] = (startMoveItemIndex + 1).ToString();
                info["apppositionafter"] = (e.ItemIndex + 1).ToString();
                AppsKPILogger.AddEventLog("SETTINGSMOVE", info);
                return;
            }

            // Clicks on indices with no model are ignored before any launch or logging.
            ListItemModel listItemModel = GetItemModel(e.GroupIndex, e.ItemIndex);
            if (null == listItemModel)
            {
                return;
            }
            AppsLogger.Log("e.Type = " + e.Type);
            // launch app
            if (e.Type == "Execute")
            {
                // On touch or pointer devices, an Execute click that directly follows a focus move
                // to a new tile only clears IsFirstTouch. The first tap therefore focuses the tile
                // and shows its options, and a second tap on the same tile launches it. Other
                // click types and devices without touch or pointer support launch at once.
                if (CommonStatusFunction.IsTouchSupport() == true || CommonStatusFunction.IsMousePointingSupport() == true)
                {
                    AppsLogger.Log("IsFirstTouch : " + IsFirstTouch);
                    if (IsFirstTouch == true)
                    {
                        AppsLogger.Log("On touch mode, just focus and show option menu firstly");
                        IsFirstTouch = false;
                        return;
                    }
                    else
                    {
                        AppsLogger.Log("On touch mode, launch this app");
                        CommonOperation.ClickMyAppsItem(settingList, listItemModel, e.GroupIndex, e.ItemIndex);
                    }
                }
                else
                {
                    CommonOperation.ClickMyAppsItem(settingList, listItemModel, e.GroupIndex, e.ItemIndex);
                }
            }
            else
            {
                CommonOperation.ClickMyAppsItem(settingList, listItemModel, e.GroupIndex, e.ItemIndex);
            }

            // The click log uses a one-based position (index 4 logs "5"), except for beta test
            // apps, which always log "0".
            JsonData info1 = new JsonData();
            info1["appid"] = listItemModel.Id;
            // appposition: not reliable for beta test app.
            if (BetaTestDataManager.Instance.IsBetaTestApp(listItemModel.Id))
            {
                AppsLogger.Log("Set 0 to appposition for BetaTest app.");
                info1["appposition"] = "0";
            }
            else
            {
                info1["appposition"] = (e.ItemIndex + 1).ToString();
            }

            // An SSO state of 0 is logged as "n"; any other value is logged as "y".
            int ssoStatus = SSOWrapper.GetSSOLoginState();
            if (ssoStatus == 0)
            {
                info1["ssostatus"] = "n";
            }
            else
            {
                info1["ssostatus"] = "y";
            }
            AppsKPILogger.AddEventLog("SETTINGSAPPCLICK", info1);
        }

        /// <summary>
        /// OnRefreshOptionList
        /// </summary>
        /// <param name="obj"></param>
        private void OnRefreshOptionList(object obj)
        {
            AppsLogger.Log("");
            if (null != settingList)
            {
                int groupIndex, itemIndex;
                // The current focus is preferred; when the list reports -1 for the item, the last
                // remembered index is used instead.
                settingList.GetFocusedItemIndex(out groupIndex, out itemIndex);
                if (itemIndex != -1)
                {
                    AppsLogger.Log("itemIndex = " + itemIndex);
                    lastFocusItemIndex = itemIndex;
                }
                AppsLogger.Log("lastFocusItemIndex = " + lastFocusItemIndex);
                // The tile's measured position is taken first. For index 0 it is then replaced by
                // a fixed constant chosen from IsSeroMode and IsReversed.
                GetItemScreenPosition(0, lastFocusItemIndex);
                if (lastFocusItemIndex == 0)
                {
                    if (DeviceInfo.Instance.IsSeroMode)
                    {
                        focusScreenPosition = DeviceInfo.Instance.IsReversed ? OSDDefines.SETTING_LIST_FIRSTITEM_SCREEN_POS_PORTRIAIT_RTL : OSDDefines.SETTING_LIST_FIRSTITEM_SCREEN_POS_LANDSCAPE_LTR;
                    }
                    else
                    {
                        focusScreenPosition = DeviceInfo.Instance.IsReversed ? OSDDefines.SETTING_LIST_FIRSTITEM_SCREEN_POS_LANDSCAPE_RTL : OSDDefines.SETTING_LIST_FIRSTITEM_SCREEN_POS_LANDSCAPE_LTR;
                    }
                }
                // Refreshes the option view for group 0 at the resolved index, going through the
                // same checks as a normal focus change.
                ShowOptionList(0, lastFocusItemIndex, false);
                AppsLogger.Log("OnRefreshOptionList End");
                AppsLogger.Log("[Perf][Appstore Setting Entering] End");
            }
        }

        /// <summary>
        /// 在不改变设置列表的选项前提下菜单列表在再次显示时使用系统播报
        /// </summary>
        private void PlayVoiceGuide()
        {
            AppsLogger.Log("");
            // Speaks only when TTS is on, and skips the announcement on the first entry into the
            // settings screen as tracked by VoiceGuideMgr.
            if (!DeviceInfo.Instance.TTSOn)
            {
                AppsLogger.Log("TTS is off");
                return;
            }

            if (settingList == null)
            {
                return;
            }
            int groupIndex = 0;
            int itemIndex = 0;
            // Reads the focused indices and resolves the model through the bridge; a missing
            // bridge or model ends the call silently.
            settingList.GetFocusedItemIndex(out groupIndex, out itemIndex);
            ListHBridge listBridge = settingList.GetBridge() as ListHBridge;
            if (listBridge == null)
            {
                return;
            }
            ListItemModel model = listBridge.GetData(groupIndex, itemIndex) as ListItemModel;
            if (model == null)
            {
                AppsLogger.Log("model is null");
                return;
            }

            AppsLogger.Log("IsFirstEnterIntoSetting : " + VoiceGuideMgr.Instance.IsFirstEnterIntoSetting);
            if (!VoiceGuideMgr.Instance.IsFirstEnterIntoSetting)
            {
                VoiceGuideMgr.Instance.VoiceGuide(model.MainText, false);
            }
        }

        /// <summary>
        /// edit 模式结束后因为移动位置发生变化但是没有改变焦点使用系统播报
        /// </summary>
        /// <param name="groupIndex"></param>
        /// <param name="itemIndex"></param>
        private void PlayVoiceGuideAfterMove(int groupIndex, int itemIndex)
        {
            AppsLogger.Log("");
            if (!DeviceInfo.Instance.TTSOn)
            {
                return;
            }

            // The announcement uses the tile at its new slot, because focus stays on the moved
            // tile while its index changes.
            ListItemModel model = GetItemModel(groupIndex, itemIndex);
            if(null != model)
            {
                VoiceGuideMgr.Instance.VoiceGuide(model.MainText, false);
            }
        }

        /// <summary>
        /// get listitemmodel
        /// </summary>
        /// <param name="groupIndex">groupIndex</param>
        /// <param name="itemIndex">item Index</param>
        /// <returns></returns>
        private ListItemModel GetItemModel(int groupIndex, int itemIndex)
        {
            // Returns null when the bridge is missing, the indices have no data, or the data is
            // not a ListItemModel.
            ListHBridge listBridge = settingList.GetBridge() as ListHBridge;
            ListItemModel model = listBridge?.GetData(groupIndex, itemIndex) as ListItemModel;
            if (model != null)
            {
                return model;
            }
            return null;
        }

        /// <summary>
        /// OnListEvent
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnListEvent(object sender, ListBase.ListEventArgs e)
        {
            if (null == settingList)
            {
                return;
            }
            AppsLogger.Log("ListEventType : " + e.EventType);
            if (ListBase.ListEventType.FocusChanged == e.EventType)
            {
                AppsLogger.Log("setting list focus change");
                AppsLogger.Log("IsTouchScroll : " + IsTouchScroll);
                // Any focus change clears the option view's pending delete and view-detail press
                // flags.
                optionListView.isDeleteItemClick = false;
                optionListView.isViewDetailItemPress = false;
                // During a touch scroll, focus changes are skipped; the TouchScrollFinished branch
                // below re-reads the focus and runs the same update.
                if (IsTouchScroll == true)
                {
                    AppsLogger.Log("Touch scroll doesn't finished");
                    return;
                }
                else
                {
                    if (CommonStatusFunction.IsTouchSupport() == true || CommonStatusFunction.IsMousePointingSupport() == true)
                    {
                        AppsLogger.Log("lastFocusItemIdxWhileTouch : " + lastFocusItemIdxWhileTouch);
                        // For FocusChanged, param holds the source group and item in [0] and [1]
                        // and the target group and item in [2] and [3].
                        if (e.param[3] != lastFocusItemIdxWhileTouch)
                        {
                            IsFirstTouch = true;
                        }
                        else
                        {
                            IsFirstTouch = false;
                        }
                        lastFocusItemIdxWhileTouch = e.param[3];
                    }

                    // data is an object array whose second element is the focused component. The
                    // update runs only when there is a valid target and a component.
                    Component comp = ((object[])e.data)[1] as Component;
                    if (e.param[2] != -1
                        && e.param[3] != -1
                        && null != comp)
                    {
                        ActionAfterFocusChanged(e.param[0], e.param[1], e.param[2], e.param[3]);
                    }
                }

            }
            else if (ListBase.ListEventType.FocusMoveOut == e.EventType)
            {
                AppsLogger.Log("FocusMoveOut, FocusDirection : " + e.param[2] + ",AutoEditModeEnabled : " + settingList.AutoEditModeEnabled);
                // For FocusMoveOut, param[2] carries the direction. Down hides the options through
                // the mediator, and -1 cancels move mode without reopening the options.
                if (e.param[2] == (int)ListBase.FocusDirection.Down) // if down, hide the option list
                {
                    AppsLogger.Log("FocusMoveOut 222");
                    EventMediator.Trigger(StoreEventNames.EVENT_SETTING_OPTION_HIDE, null);
                }
                else if (e.param[2] == -1)
                {
                    AppsLogger.Log("FocusMoveOut 333");
                    OnCancelMoveMode(false); // False: not showing the option view after cancel movemode.
                }

                // Key-repeat tracking stops when focus leaves the list and is subscribed again on
                // FocusMoveToIndex.
                RepeatKeyManager.Instance.RepeatKeyEvent -= OnRepeatKeyEvent;
            }
            else if (ListBase.ListEventType.FocusMoveToIndex == e.EventType)
            {
                RepeatKeyManager.Instance.RepeatKeyEvent += OnRepeatKeyEvent;
            }
            else if (ListBase.ListEventType.TouchEditExit == e.EventType)
            {
                AppsLogger.Log("TouchEditExit, AutoEditModeEnabled: " + settingList.AutoEditModeEnabled);
                // An exit from edit mode on the touch side counts as a completed move, so the new
                // order is saved.
                OnMoveModeFinished(true);
            }
            else if (ListBase.ListEventType.TouchScrollStarted == e.EventType)
            {
                IsTouchScroll = true;
            }
            else if (ListBase.ListEventType.TouchScrollFinished == e.EventType)
            {
                IsTouchScroll = false;
                int currentGroupIdx, currentItemIdx;
                settingList.GetFocusedItemIndex(out currentGroupIdx, out currentItemIdx);
                AppsLogger.Log("groupIndex ： " + currentGroupIdx + "，itemIndex : " + currentItemIdx);
                // Uses the source indices from the event, but the target is the focus as it stands
                // after the scroll.
                ActionAfterFocusChanged(e.param[0], e.param[1], currentGroupIdx, currentItemIdx);
            }
        }

        /// <summary>
        /// 按键变动之后目前焦点所在各个组件动作
        /// </summary>
        /// <param name="fromGroupIndex"></param>
        /// <param name="fromItemIndex"></param>
        /// <param name="toGroupIndex"></param>
        /// <param name="toItemIndex"></param>
        private void ActionAfterFocusChanged(int fromGroupIndex, int fromItemIndex, int toGroupIndex, int toItemIndex)
        {
            AppsLogger.Log("");
            // Targets without a group or item are ignored.
            if (toGroupIndex == -1 || toItemIndex == -1)
            {
                return;
            }

            if (DeviceInfo.Instance.TTSOn)
            {
                PlayVoiceGuide();
            }
            // The position is measured from the list. The very first focus, going from -1,-1 to
            // 0,0, replaces it with the same fixed constants used in OnRefreshOptionList.
            GetItemScreenPosition(toGroupIndex, toItemIndex);
            if (fromGroupIndex == -1 && fromItemIndex == -1 && toGroupIndex == 0 && toItemIndex == 0)
            {
                if (DeviceInfo.Instance.IsSeroMode)
                {
                    focusScreenPosition = DeviceInfo.Instance.IsReversed ? OSDDefines.SETTING_LIST_FIRSTITEM_SCREEN_POS_PORTRIAIT_RTL : OSDDefines.SETTING_LIST_FIRSTITEM_SCREEN_POS_LANDSCAPE_LTR;
                }
                else
                {
                    focusScreenPosition = DeviceInfo.Instance.IsReversed ? OSDDefines.SETTING_LIST_FIRSTITEM_SCREEN_POS_LANDSCAPE_RTL : OSDDefines.SETTING_LIST_FIRSTITEM_SCREEN_POS_LANDSCAPE_LTR;
                }
            }
            lastFocusItemIndex = toItemIndex;
            // Any pending option timer is cancelled before the option view is updated for the new
            // tile.
            optionListView?.RemoveTimer();
            ShowOptionList(toGroupIndex, toItemIndex, false);
        }


        /// <summary>
        /// OnRepeatKeyEvent
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnRepeatKeyEvent(object sender, RepeatKeyManager.RepeatKeyEventArgs e)
        {
            AppsLogger.Log(e.EventType.ToString());
            if (null == settingList)
            {
                return;
            }
            // Only the end of a key repeat is handled: the focus is re-read and the option menu is
            // placed at the tile where the repeat stopped.
            if (e.EventType == RepeatKeyManager.EventType.End)
            {
                int groupIndex, itemIndex;
                settingList.GetFocusedItemIndex(out groupIndex, out itemIndex);
                if (groupIndex == -1 || itemIndex == -1)
                    return;

                GetItemScreenPosition(groupIndex, itemIndex);
                ShowOptionList(groupIndex, itemIndex, false);
            }
        }

        /// <summary>
        /// 计算焦点的屏幕位置
        /// </summary>
        /// <param name="groupIndex"></param>
        /// <param name="itemIndex"></param>
        private void GetItemScreenPosition(int groupIndex, int itemIndex)
        {
            if(null == settingList)
            {
                return;
            }
            // When the list returns no position, focusScreenPosition keeps its previous value.
            // Otherwise X plus one is stored, so an X of 240.0 gives 241.
            UnitPosition pos = settingList.GetItemScreenPosition(groupIndex, itemIndex);
            if (pos != null)
            {
                AppsLogger.Log($"focusScreenPos:  {pos.X}, {pos.Y} ....");
                // guidebox 上下左右边有一个像素的空白，但是父层catagory是clip off的，而list组件因为mask会切黑边一像素
                focusScreenPosition = (int)pos.X + 1;
            }
        }

        /// <summary>
        /// Show OptionList
        /// </summary>
        /// <param name="groupIndex"></param>
        /// <param name="itemIndex"></param>
        /// <param name="bResetFocusItem"></param>
        public void ShowOptionList(int groupIndex, int itemIndex, bool bResetFocusItem = true)
        {
            if (null == settingList)
            {
                return;
            }
            AppsLogger.Log("itemIndex: " + itemIndex + ",AutoEditModeEnabled : " + settingList.AutoEditModeEnabled);
            // Nothing is updated during move mode, or while focus is on one of the named settings
            // controls outside the list.
            if (settingList.AutoEditModeEnabled
                || (StoreFocusController.GetCurrentFocus().FocusWidget).Name == "SettingView.UpdateAll"
                || (StoreFocusController.GetCurrentFocus().FocusWidget).Name == "SettingView.CopyRight"
                || (StoreFocusController.GetCurrentFocus().FocusWidget).Name == "SettingView.UserCount"
                || (StoreFocusController.GetCurrentFocus().FocusWidget).Name == "SettingView.AutoUpdate"
                || (StoreFocusController.GetCurrentFocus().FocusWidget).Name == "SettingView.LockSwitch")
            {
                return;
            }
            if (optionListView == null)
            {
                AppsLogger.Log("optionListView is null !!");
                return;
            }

            // If the tile's view is not loaded, the option view is shown with the data it already
            // holds and nothing else is updated.
            SettingListItemView itemView = settingList.GetLoadedItemView(groupIndex, itemIndex) as SettingListItemView;
            if (itemView == null)
            {
                AppsLogger.Log(" itemView is null ");
                AppsLogger.Log(" Deactive -> Active status, show option list view ");
                optionListView.ShowView();
                return;
            }

            ListItemModel model = GetItemModel(groupIndex, itemIndex);
            if (null == model)
            {
                return;
            }
            AppsLogger.Log("app_id = " + model.Id);
            // Both comparisons must run before UpdateInfo, which receives the new model and index.
            bool bIndexChange = (optionListView.LinearItemIndex != itemIndex);
            bool bItemChanged = (optionListView.ItemModel.Id != model.Id);

            optionListView.UpdateInfo(model, focusScreenPosition, itemIndex, settingList);
            if (optionListView.IsShowing)
            {
                AppsLogger.Log("bIndexChangex:" + bIndexChange);
                // If the menu is showing and the index changed, it moves to the new tile, animated
                // only when system animation is supported. The same index only refreshes the text,
                // and a hidden menu is simply shown.
                if (bIndexChange)
                {
                    optionListView.MoveOptionList(CommonStatusFunction.IsSystemAniSupported());
                }
                else
                {
                    optionListView.UpdateListText(null);
                }
            }
            else
            {
                optionListView.ShowView();
            }
        }

        /// <summary>
        /// OnOptionListHide
        /// </summary>
        /// <param name="obj"></param>
        private void OnOptionListHide(object obj)
        {
            AppsLogger.Log("");
            if (optionListView != null)
            {
                optionListView.HideView();
            }
        }

        /// <summary>
        /// OnListKeyEvent
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        private bool OnListKeyEvent(object source, View.KeyEventArgs e)
        {
            AppsLogger.Log("[KeyPressedName] : " + e.Key.KeyPressedName + " [KeyState] : " + e.Key.State);
            // 对非move的按键响应，交给list处理
            if (e.Key.State == Key.StateType.Down &&
                null != settingList)
            {
                AppsLogger.Log("settingList.AutoEditModeEnabled = " + settingList.AutoEditModeEnabled);
                if (settingList.AutoEditModeEnabled == true)
                {
                    // In move mode, Up is swallowed, Return commits and saves, and Back cancels
                    // and reopens the options. Left, Right and other keys fall through to the
                    // list, which performs the move.
                    if (e.Key.KeyPressedName == "Up")
                    {
                        return true;
                    }
                    else if (e.Key.KeyPressedName == "Return")
                    {
                        AppsLogger.Log("");
                        OnMoveModeFinished(true);
                        return true;
                    }
                    else if (e.Key.KeyPressedName == "XF86Back")
                    {
                        AppsLogger.Log("");
                        OnCancelMoveMode(true);
                        return true;
                    }
                }
                else
                {
                    AppsLogger.Log("not move mode");
                    if (e.Key.KeyPressedName == "Down")
                    {
                        // Outside move mode, Down marks the focused tile selected but still
                        // returns false, so the list handles the key as well.
                        SetListSelectedState();
                    }
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// SetListSelECtedState
        /// </summary>
        public void SetListSelectedState()
        {
            // better to set state selected after keydown is handled,
            // or focus will move after state selected
            if (null != settingList)
            {
                // Marks the focused loaded tile Selected and enables the list's selected state;
                // HideView turns the latter off again.
                int groupIndex, itemIndex;
                settingList.GetFocusedItemIndex(out groupIndex, out itemIndex);
                Component component = settingList.GetLoadedItemView(groupIndex, itemIndex);
                if (null != component)
                {
                    AppsLogger.Log("set focusdView selected");
                    component.Selected = true;
                }
                settingList.StateSelectEnabled = true;
            }
        }

        /// <summary>
        /// MoveLeft
        /// </summary>
        private void MoveLeft()
        {
            if (null == settingList)
            {
                return;
            }
            int groupIndex, itemIndex;
            settingList.GetFocusedItemIndex(out groupIndex, out itemIndex);

            ListHBridge listBridge = settingList.GetBridge() as ListHBridge;
            // Moves the focused item one slot left through the bridge; an item already at index 0
            // stays where it is.
            if (listBridge != null && itemIndex > 0)
            {
                listBridge.MoveData(groupIndex, itemIndex, itemIndex - 1);
            }
        }

        /// <summary>
        /// MoveRight
        /// </summary>
        private void MoveRight()
        {
            if (null == settingList)
            {
                return;
            }
            int groupIndex, itemIndex;
            settingList.GetFocusedItemIndex(out groupIndex, out itemIndex);

            ListHBridge listBridge = settingList.GetBridge() as ListHBridge;
            // Moves the focused item one slot right; the last item, at item count minus 1, stays
            // where it is.
            if (listBridge != null && itemIndex < listBridge.GetItemCount(groupIndex) - 1)
            {
                listBridge.MoveData(groupIndex, itemIndex, itemIndex + 1);
            }
        }

        /// <summary>
        /// OnStartMove
        /// </summary>
        /// <param name="obj"></param>
        private void OnStartMove(object obj)
        {
            AppsLogger.Log("");
            if (null == settingList)
            {
                return;
            }

            // The payload must be a boxed int holding the item index; any other type throws
            // InvalidCastException.
            int itemIndex = (int)obj;
            AppsLogger.Log("itemIndex= " + itemIndex);

            startMoveItemIndex = itemIndex;
            // Focus is placed on the tile before edit mode is enabled, and the start index is
            // recorded for the later save.
            StoreFocusController.SetListFocus(settingList, 0, itemIndex);
            settingList.AutoEditModeEnabled = true; //判断是否处于change position mode的关键

            // hide option list
            EventMediator.Trigger(StoreEventNames.EVENT_SETTING_OPTION_HIDE, null);

            // The hint is shown under the moving tile after the option menu has been hidden.
            ShowMovePromotion(0, itemIndex);
            if (DeviceInfo.Instance.TTSOn)
            {
                // The TTS announcement joins three resource strings with commas.
                StringBuilder sb = new StringBuilder("");
                sb.Append(StoreResources.GetText("COM_SID_MOVE")).Append(",").Append(StoreResources.GetText("TV_SID_VOICE_GUIDE_NOT_SUPPORTED"))
                    .Append(",").Append(StoreResources.GetText("COM_TV_SID_PRESS_RETURN_PREVIOUS_SCREEN"));
                VoiceGuideMgr.Instance.VoiceGuide(sb.ToString(), false);
            }
        }

        /// <summary>
        /// 显示移动promotion
        /// </summary>
        /// <param name="groupIdx">groupIdx</param>
        /// <param name="itemIdx">itemIdx</param>
        private void ShowMovePromotion(int groupIdx, int itemIdx)
        {
            AppsLogger.Log("");
            if (null == movePromotion)
            {
                // The hint is built once, and later calls reuse and reparent it.
                movePromotion = new TextBox("C_TextBoxMultiLine_01");
                movePromotion.UnitSizeWidth = OSDDefines.SETTING_MOVEPROMOTION_W;
                movePromotion.MaximumUnitSize = new UnitSize(OSDDefines.SETTING_MOVEPROMOTION_W, OSDDefines.SETTING_MOVEPROMOTION_H);    // 2 lines
                movePromotion.Text = StoreResources.GetText("COM_SID_MOVE_APP_USING_LEFT_RIGHT_BUTTON_PRESS_SELECT");
                movePromotion.Name = StoreEventNames.MovePromotion;
                movePromotion.PointSize = OSDDefines.FONT_SIZE_20;
                movePromotion.TextWeight = OSDDefines.FONT_TYPE_400;
                movePromotion.ThemeTextColorChip = OSDDefines.TEXT_COLOR_CHIP_BASIC_1100;
                movePromotion.OverflowOption = 3;
                // In reversed layouts the pivot and parent origin are top-right, so the hint
                // aligns with the tile's right edge.
                movePromotion.PivotPoint = DeviceInfo.Instance.IsReversed ? Tizen.NUI.PivotPoint.TopRight : Tizen.NUI.PivotPoint.TopLeft;
                movePromotion.ParentOrigin = DeviceInfo.Instance.IsReversed ? Tizen.NUI.ParentOrigin.TopRight : Tizen.NUI.ParentOrigin.TopLeft;
                movePromotion.PositionUsesPivotPoint = true;
            }

            // If the tile's view is not loaded, the hint is not added and nothing is shown.
            SettingListItemView listItem = settingList.GetLoadedItemView(groupIdx, itemIdx) as SettingListItemView;
            if (listItem == null)
            {
                AppsLogger.Log(" itemView is null ");
                return;
            }

            if (movePromotion != null)
            {
                listItem.Add(movePromotion);
                // The hint sits below the tile by the top gap. For example, a tile at Y 0 with
                // height 300 and a gap of 20 puts it at 320.
                movePromotion.UnitPositionY = listItem.UnitPositionY + listItem.UnitSizeHeight + OSDDefines.SETTING_MOVEPROMOTION_TOP_GAP;
                movePromotion.Show();
            }
        }

        /// <summary>
        /// 隐藏移动promotion
        /// </summary>
        /// <param name="groupIdx">groupIdx</param>
        /// <param name="itemIdx">itemIdx</param>
        private void HideMovePromotion(int groupIdx, int itemIdx)
        {
            AppsLogger.Log("");
            if (null == settingList)
            {
                return;
            }

            if (movePromotion != null)
            {
                // The hint is detached from whichever tile holds it, so the next ShowMovePromotion
                // can add it to another tile.
                movePromotion.GetParent()?.Remove(movePromotion);
                movePromotion.Hide();
            }
        }

        /// <summary>
        /// 取消移动模式
        /// </summary>
        /// <param name="needShowOption"></param>
        public void OnCancelMoveMode(bool needShowOption = true)
        {
            AppsLogger.Log("");
            if (null == settingList)
            {
                return;
            }

            // Edit mode exits with false, and ShowOptionAfterMove runs with saving disabled, so no
            // new order is saved.
            settingList.EditModeExit(false);
            ShowOptionAfterMove(needShowOption, false);
        }

        /// <summary>
        /// Move Mode Finished
        /// </summary>
        public void OnMoveModeFinished(bool needShowOption = true)
        {
            AppsLogger.Log("");
            if (null == settingList)
            {
                return;
            }
            // Edit mode exits with true, and ShowOptionAfterMove runs with saving enabled and the
            // options shown.
            settingList.EditModeExit(true);
            ShowOptionAfterMove(true, true);
        }

        /// <summary>
        /// 移动模式结束后显示菜单
        /// </summary>
        /// <param name="needShowOption"></param>
        /// <param name="bMoveFinished"></param>
        /// When bMoveFinished == true, App position will be saved.
        private void ShowOptionAfterMove(bool needShowOption = true, bool bMoveFinished = true)
        {
            int groupIndex, itemIndex;
            // Focus is read after the edit mode exit, so itemIndex is the tile's final slot. The
            // hint is hidden before the -1 check, so it never stays visible.
            settingList.GetFocusedItemIndex(out groupIndex, out itemIndex);
            AppsLogger.Log("groupIndex:" + groupIndex + ",itemIndex:" + itemIndex);
            HideMovePromotion(groupIndex, itemIndex);
            if (groupIndex == -1 && itemIndex == -1)
            {
                return;
            }

            PlayVoiceGuideAfterMove(groupIndex, itemIndex);

            lastFocusItemIndex = itemIndex;

            if (bMoveFinished)
            {
                // Saves the move from its start slot to its final one; a tile moved from index 2
                // to 5 calls SaveListData(2, 5). The start index is then reset to -1 in both
                // cases.
                viewModel.SaveListData(startMoveItemIndex, itemIndex);
            }

            startMoveItemIndex = -1;
            if (needShowOption)
            {
                // The position is measured again because the tile may now sit at a different place
                // on screen.
                GetItemScreenPosition(groupIndex, itemIndex);
                ShowOptionList(groupIndex, itemIndex, false);

                // set scroll position to 0
                if (optionListView != null
                    && null != optionListView.OptionList)
                {
                    // The option menu's inner list is scrolled back to its first entry after each
                    // move.
                    var optionList = optionListView.OptionList.GetElement("ListV");
                    if (null != optionList)
                    {
                        ListV optionListV = optionList as ListV;
                        if (null != optionListV)
                        {
                            AppsLogger.Log("set listoption ScrollTo 0 ");
                            optionListV.ScrollTo(0, 0);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// OnItemAdded
        /// </summary>
        /// <param name="obj"></param>
        private void OnItemAdded(object obj)
        {
            AppsLogger.Log("");
            if (null == settingList)
            {
                return;
            }

            // Payloads that are not ListItemModel are ignored. Group 0 is scanned for a matching
            // Id, and the model is passed to InsertData only when no match is found, so duplicate
            // adds do nothing.
            ListItemModel model = obj as ListItemModel;
            ListHBridge listBridge = settingList.GetBridge() as ListHBridge;
            if (listBridge != null && model != null)
            {
                for (int i = 0; i < listBridge.GetItemCount(0); i++)
                {
                    ListItemModel modelExisted = listBridge.GetData(0, i) as ListItemModel;
                    if (modelExisted != null && modelExisted.Id == model.Id)
                    {
                        AppsLogger.Log("app already exist");
                        return;
                    }
                }

                listBridge.InsertData(0, model);
            }
        }

        /// <summary>
        /// OnResetFocusForDownloadingModelRemoved
        /// </summary>
        /// <param name="para"></param>
        private void OnResetFocusForDownloadingModelRemoved(object para)
        {
            // The payload must be a boxed int. Focus is reset only when the settings view is the
            // current view.
            int itemIndex = (int)para;
            AppsLogger.Log("itemIndex:" + itemIndex);
            if (null != settingList
                && StoreEventNames.SettingView == CommonFunctions.GetCurrentViewName()
                )
            {
                StoreFocusController.SetListFocus(settingList, 0, itemIndex);
            }
        }
        #endregion

        #region private class
        /// <summary>
        /// SettingListItemView Class
        /// </summary>
        public class SettingListItemView : AppItemBaseView
        {
            public int ItemIndex { get; set; }

            /// <summary>
            /// constructor
            /// </summary>
            public SettingListItemView() : base(ItemBaseView.ItemType.Type_C_ImageTileBasic_02_Setting)
            {
                AppsLogger.I("constructor");
                // Every tile has the same fixed size, and it starts at 0,0 inside the list.
                UnitSize = new UnitSize(OSDDefines.SETTING_LIST_ITEM_W, OSDDefines.SETTING_LIST_ITEM_H);
                UnitPosition = new UnitPosition(0, 0);
                Focusable = true;
            }

            /// <summary>
            /// LoadItem
            /// </summary>
            /// <param name="data"></param>
            public void LoadItem(object data)
            {
                AppsLogger.I("");
                // Data that is not a ListItemModel leaves the tile unloaded.
                ListItemModel obj = data as ListItemModel;
                if (obj != null)
                {
                    AppsLogger.Log("appId: " + obj.Id + ",MainText: " + obj.MainText);

                    // set the appid
                    SetAppID(obj.Id);

                    // set thumbnail
                    UpdateItemThumbnail(obj);

                    // update infomation
                    UpdateItemInfo(obj);

                    if (CommonStatusFunction.IsTouchSupport() == true || CommonStatusFunction.IsMousePointingSupport() == true)
                    {
                        AppsLogger.I("TouchSupport or smart monitor prd");
                        // Pointer and touch devices get ripple feedback on press.
                        PointingBehavior = Tizen.TV.FLUX.Component.PointingBehaviorMode.Ripple;
                    }

                    // Registers for changes to the app icon vconf key, so OnLockStatusChanged can
                    // update this tile's lock flag.
                    VconfWrapper.NotifyKeyChanged(CommonDefines.VCONF_APPSTORE_APP_ICON, OnLockStatusChanged, null);
                }
            }

            /// <summary>
            /// UnloadItem
            /// </summary>
            public override void UnloadItem()
            {
                AppsLogger.I("");
                // Unloading delegates to DestroyView.
                DestroyView();
            }

            /// <summary>
            /// UpdateItemInfo
            /// </summary>
            /// <param name="obj"></param>
            private void UpdateItemInfo(ListItemModel model)
            {

                if (null == model)
                {
                    return;
                }
            }

            /// <summary>
            /// UpdateItemThumbnail
            /// </summary>
            /// <param name="obj"></param>
            public void UpdateItemThumbnail(ListItemModel obj)
            {
                AppsLogger.I("");
                if (null == obj)
                {
                    return;
                }

                // The image URL comes from AppItem's icon URL; the model passed in is only checked
                // for null.
                if (AppItem != null)
                {
                    MainImageResourceURL = "";
                    MainImageResourceURL = AppItem.AppIconUrl;
                }

                // A URL containing this path segment marks the main image as failed, so
                // OnListItemFocusGained reloads it the next time the tile gains focus.
                if (MainImageResourceURL.IndexOf("images/1080/") != -1)
                {
                    IsMainImageLoadFail = true;
                }
            }

            /// <summary>
            /// OnListItemFocusGained
            /// </summary>
            /// <param name="sender"></param>
            public void OnListItemFocusGained(object sender)
            {
                AppsLogger.I("");
                // The thumbnail is reloaded from the bound item data only when the earlier load
                // was marked failed.
                if (IsMainImageLoadFail)
                {
                    UpdateItemThumbnail(ItemData);
                }
            }

            /// <summary>
            /// OnLockStatusChanged
            /// </summary>
            private void OnLockStatusChanged(IntPtr node, IntPtr userData)
            {
                JsonData data = null;
                try
                {
                    // The key holds JSON with a LockApp array of entries that carry appId and
                    // appLock. The first entry whose appId equals this tile's id sets
                    // AppItem.IsLock through bool.Parse. Any exception from parsing or lookup is
                    // caught and logged, and IsLock keeps its previous value.
                    string cachedAppIcon = VconfWrapper.GetString(CommonDefines.VCONF_APPSTORE_APP_ICON);
                    AppsLogger.Log("GetAppIcon cachedIcon = " + cachedAppIcon);
                    if (string.IsNullOrEmpty(cachedAppIcon))
                    {
                        AppsLogger.Log("There is no cached icon.");
                    }
                    else
                    {
                        data = JsonMapper.ToObject(cachedAppIcon);
                        string tileAppId = appID;
                        string lockAppId = null;

                        AppsLogger.Log("cacheAppIcon:" + data);
                        if (data != null && data["LockApp"] != null)
                        {
                            foreach (JsonData val in data["LockApp"])
                            {
                                if (val != null && val["appId"] != null)
                                {
                                    lockAppId = val["appId"].ToString();
                                    AppsLogger.Log("tileAppId:" + tileAppId + ", lockAppId:" + lockAppId);
                                    if (tileAppId.Equals(lockAppId))
                                    {
                                        AppsLogger.Log("is_lock : " + bool.Parse(val["appLock"].ToString()));
                                        AppItem.IsLock = bool.Parse(val["appLock"].ToString());
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    AppsLogger.Log("Exception ex = " + ex);
                }
            }
        }
        #endregion
    }
}
