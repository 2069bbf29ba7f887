/*
 * Runs the store's settings page. Rendering builds a background layout, which on flip products
 * holds an extra open-view container, then a header, and then either the app list or an empty
 * placeholder, depending on whether the shared app collection has entries. ShowView needs that
 * earlier render, because it returns early when the background layout was never built. It then
 * reconciles list versus empty view, sets focus (restoring a saved position, jumping to a
 * deep-linked app, or taking the first item), speaks a voice-guide summary and attaches key and
 * event handlers. HideView and DestroyView undo these steps, and the header and list always render
 * into settingParentLayout, which is chosen once when the background is built.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Tizen;
using Tizen.Common;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using LitJson;

namespace Tizen.TV.Service.CommonStore
{
    public class SettingView : BaseView
    {
        public bool resetPostionToHead = false;//Interval Slide data, no need to set

        /// <summary>
        /// Taken from the navigation info in RenderView; ShowView dereferences it for the angle
        /// check, so it must be set by a prior render.
        /// </summary>
        private MainRoot ParentView = null;
        private Layout settingBgLayout = null;
        private SettingHeaderView headerView = null;
        private SettingListView listView = null;
        private SettingViewModel viewModel = null;
        private OpenView settingOpenView = null;
        private Layout settingOpenViewLayout = null;
        /// <summary>
        /// Container that header, list and empty view render into. It is not created here; it
        /// refers to settingOpenViewLayout on flip products and to settingBgLayout otherwise.
        /// </summary>
        private Layout settingParentLayout = null;

        public SettingView()
        {
            ViewName = "SettingView";
            // ViewName must be assigned first because it is the key the view model container looks
            // the model up by.
            viewModel = ViewModelContainer.GetViewModel(ViewName, this) as SettingViewModel;
        }

        public override void RenderView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            // With a null viewInfo nothing is built, settingBgLayout stays null, and a later
            // ShowView logs and returns without showing anything.
            if (null != viewInfo)
            {
                LoadingView.Instance.HideLoading();
                ParentView = viewInfo.navigateViewInfo.ParentView as MainRoot;

                // The background must come first: it sets settingParentLayout, which both the
                // header and the list use as their parent.
                RenderbgLayout();
                RenderHeaderView();
                AppsLogger.I(" Render after header");

                // The choice depends on the global app collection, not the view model, so the same
                // count check is repeated on every ShowView through UpdateContentView.
                if (MyAppsCollection.Instance.DataList.Count > 0)
                {
                    // render list view
                    RenderListView();
                }
                else
                {
                    // render no content view
                    RenderEmptyView(settingParentLayout, 30);
                }

                // Set after either branch, so it is true whether the list or the empty view was
                // built.
                bContentExist = true;
                CommonFunctions.UpdateLayout(ParentView);

                // Subscribed here rather than in AddEventListener, so RemoveEventListener in
                // HideView leaves it attached across hide and show.
                EventMediator.On("EVENT_RESET_SETTING_VIEW_STATUS", ResetSettingStatus);
            }
        }

        public override void ShowView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            AppsLogger.Log("AppsVersion: " + CommonDefines.AppsVersion, AppsLogger.LogLevel.LOG_ERROR);
            if (null == settingBgLayout)
            {
                AppsLogger.Log(" settingBgLayout is null", AppsLogger.LogLevel.LOG_ERROR);
                return;
            }

            // Reconciles first so that apps added or removed since the last show swap the list and
            // the empty view before anything becomes visible.
            UpdateContentView();
            settingBgLayout.Show();
            // Added on every show and removed in HideView, so each ShowView must be paired with a
            // HideView or the handler is attached twice.
            settingBgLayout.KeyEvent += KeyEventHandler;
            if (null != headerView)
            {
                headerView.SetUpdateAllStatus();
                headerView.UpdateMemoryText();
            }
            if (null != listView)
            {
                listView.ShowView();
            }
            else
            {
                // Only reached when no list exists, meaning the empty view is active; focusing its
                // button triggers the spoken no-content message in OnFocusGained.
                noContentButton.FocusGained += OnFocusGained;
                ShowEmptyView();
                StoreFocusController.SetFocus(noContentButton);
            }

            // Re-lays out the background when the parent reports an angle change since the last
            // layout.
            if (ParentView.CheckAngleChange())
            {
                CommonFunctions.UpdateLayout(settingBgLayout);
            }

            // AddEventListener removes the same handlers first, so repeated shows keep exactly one
            // subscription per event.
            AddEventListener();

            if (null != listView && null != listView.SettingList)
            {
                AppsLogger.Log(" setFocus 0000", AppsLogger.LogLevel.LOG_ERROR);
                // The detail flag marks a return from an option detail screen: it is cleared at
                // once, and focus goes back to the saved group and item only when the saved item
                // index is at least 0.
                if (null != listView.OptionView && listView.OptionView.IsOptionViewDetail)
                {
                    AppsLogger.Log(" setFocus, IsOptionViewDetail");
                    listView.OptionView.IsOptionViewDetail = false;
                    if (viewInfo?.currentViewInfo != null)
                    {
                        AppsViewInfo currentViewInfo = viewInfo.currentViewInfo.Parameter as AppsViewInfo;
                        if (currentViewInfo != null && currentViewInfo.FocusWidgetItemIndex > -1)
                        {
                            StoreFocusController.SetListFocus(listView.SettingList, currentViewInfo.FocusWidgetGroupIndex, currentViewInfo.FocusWidgetItemIndex);
                            listView.SetListSelectedState();
                        }
                    }
                }
                else
                {
                    AppsLogger.Log(" setFocus -1111");
                    // Defaults to the first item. A deep link carrying an AppID overrides this
                    // with that app's position when GetSpecialAppIndex finds it.
                    int itemIndex = 0;
                    if (null != viewInfo && viewInfo.navigateViewInfo.Parameter != null)
                    {
                        AppsViewInfo info = viewInfo.navigateViewInfo.Parameter as AppsViewInfo;
                        if (info != null && info.AppID != null)
                        {
                            string appId = info.AppID;
                            AppsLogger.Log("appId = " + appId);
                            ListItemModel model;
                            int index = GetSpecialAppIndex(appId, out model);
                            AppsLogger.Log("index = " + index);
                            if (index >= 0)
                            {
                                itemIndex = index;
                                // Clears any deactivated focused view and records group 0 with the
                                // found index as the list's last position, so the list reopens on
                                // that app; for example, an app found at index 4 gives
                                // LastItemIndex 4.
                                SAFFocusMgr.GetInstance().DeactiveFocusedView = null;
                                listView.SettingList.LastGroupIndex = 0;
                                listView.SettingList.LastItemIndex = itemIndex;
                            }
                        }
                        else
                        {
                            AppsLogger.Log(" AppState : " + AppController.GetAppState());
                            // With a navigation parameter but no AppID, a deactive or paused app
                            // is switched to active and the focus controller marked active before
                            // focus is set below.
                            if (AppController.AppState.Stat_Deactive == AppController.GetAppState() ||
                                AppController.AppState.Stat_Pause == AppController.GetAppState())
                            {
                                AppsLogger.Log("AppState is Deactive or Pause, set Active first.");
                                AppController.SetAppState(AppController.AppState.Stat_Active);
                                StoreFocusController.IsActive = true;
                            }
                        }
                    }
                    AppsLogger.Log(" setFocus first");
                    // Set before speaking; PlayVoiceGuide clears it only when it reaches the
                    // VoiceGuide call, so its early returns leave it true.
                    VoiceGuideMgr.Instance.IsFirstEnterIntoSetting = true;
                    StoreFocusController.SetListFocus(listView.SettingList, 0, itemIndex);
                    PlayVoiceGuide();
                }
            }

            // KPI log
            AppsKPILogger.EnterPage("P02_SETTINGS", null);
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
        }

        /// <summary>
        /// Clears the option-detail flag so the next ShowView takes the first-focus branch instead
        /// of restoring a saved position.
        /// </summary>
        private void ResetSettingStatus(object obj)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if (null != listView && null != listView.OptionView)
            {
                listView.OptionView.IsOptionViewDetail = false;
            }
        }

        /// <summary>
        /// Builds one spoken string: settings title, memory usage (except for CN), item count,
        /// focused item text and a closing notice. It returns silently when TTS is off or any piece
        /// it needs is missing.
        /// </summary>
        private void PlayVoiceGuide()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if (!DeviceInfo.Instance.TTSOn)
            {
                AppsLogger.Log("TTS is off");
                return;
            }
            StringBuilder sTTS = new StringBuilder("");
            //====CN modle don't have memory :start =====
            if (DeviceInfo.Instance.Countrycode != "CN") 
            {
                if (null == headerView || null == headerView.HeaderProgressbar)
                {
                    return;
                }
                sTTS.Append(StoreResources.GetText("COM_SID_USED_KR_ING")).Append(" ").Append(ConvertFunction.FormatSizeForTTS(DeviceInfo.Instance.UsedMemory.ToString()));
                sTTS.Append(", ").Append(StoreResources.GetText("COM_TV_SID_AVAILABLE_UPPER")).Append(" ").Append(ConvertFunction.FormatSizeForTTS(DeviceInfo.Instance.AvailableMemory.ToString()));
                // Percentage is truncated to an integer: available 3 with total 8 gives 300 / 8,
                // spoken as 37. The segment ends with ", " so it joins the count text directly.
                sTTS.Append(", ").Append(StoreResources.GetText("COM_TV_SID_MIX_PERCENT").Replace("{0}", ((int)(DeviceInfo.Instance.AvailableMemory * 100 / DeviceInfo.Instance.TotalMemory)).ToString())).Append(", ");
            }
            //====CN modle don't have memory :end  =====

            if (null == listView || null == listView.SettingList)
            {
                return;
            }
            // Indices come back negative when nothing is focused, which selects the fallback
            // branch that reads the first view-model item.
            listView.SettingList.GetFocusedItemIndex(out int groupIndex, out int itemIndex);
            AppsLogger.Log("groupIndex :" + groupIndex + ",itemIndex :" + itemIndex);

            ListItemModel model = new ListItemModel();
            int dataCnt = 0;

            if (groupIndex >= 0 && itemIndex >= 0)
            {
                ListHBridge bridge = listView.SettingList.GetBridge() as ListHBridge;
                if (null == bridge)
                {
                    return;
                }
                model = bridge.GetData(groupIndex, itemIndex) as ListItemModel;
                // The count is always taken from group 0, whichever group holds the focus.
                dataCnt = bridge.GetItemCount(0);
            }
            else
            {
                // Fallback for when the list has no focused item yet: it speaks the first entry of
                // the view model's first group and that group's size.
                if(viewModel.DataList != null && viewModel.DataList[0] != null)
                {
                    model = viewModel.DataList[0][0] as ListItemModel;
                    dataCnt = viewModel.DataList[0].Count;
                }
                else
                {
                    AppsLogger.Log("no datalist,just return");
                    return;
                }
            }
            AppsLogger.Log("model :" + model + ",dataCnt :" + dataCnt);

            if (null == model)
            {
                AppsLogger.Log("model is null");
                return;
            }
            string tts_01 = model.MainText;
            string tts_02 = StoreResources.GetText("COM_SID_POPUP_WIDGET_SHOW_GUIDE").Replace("{0}", dataCnt.ToString());
            string tts_03 = "";
            AppsLogger.Log("1111");

            StringBuilder sTTS02 = new StringBuilder("");
            // Segment order is title, memory, item count, focused item name, then the fixed
            // closing text; tts_03 is appended empty.
            sTTS02.Append(StoreResources.GetText("COM_SID_SETTINGS")).Append(", "). //menu settings
                Append(sTTS.ToString()). //memory
                Append(tts_02).Append(", ").
                Append(tts_01).Append(", ").
                Append(tts_03).
                Append(StoreResources.GetText("TV_SID_VOICE_GUIDE_NOT_AVAIIL_ALL_APPS"));
            VoiceGuideMgr.Instance.VoiceGuide(sTTS02.ToString());
            VoiceGuideMgr.Instance.IsFirstEnterIntoSetting = false;
        }

        /// <summary>
        /// Keeps the visible content in step with the app collection: an empty collection destroys
        /// the list and renders the empty view. A non-empty one calls base.DestroyView and builds
        /// the list only if none exists, so an existing list is kept as it is.
        /// </summary>
        private void UpdateContentView()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if (MyAppsCollection.Instance.DataList.Count <= 0)
            {
                listView?.DestroyView();
                listView = null;
                RenderEmptyView(settingParentLayout, 30);
                CommonFunctions.UpdateLayout(ParentView);
            }
            else
            {
                AppsLogger.Log("destroy noContent");
                base.DestroyView();
                if (null == listView)
                {
                    RenderListView();
                    CommonFunctions.UpdateLayout(ParentView);
                }
            }
        }

        private void OnFocusGained(object sender, EventArgs e)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);

            // Spoken only with TTS on: settings title, no-content text, the button's label and the
            // button role word.
            if (DeviceInfo.Instance.TTSOn)
            {
                StringBuilder sTTS = new StringBuilder();
                sTTS.Append(StoreResources.GetText("COM_SID_SETTINGS")).Append(", "). //menu settings
                    Append(StoreResources.GetText("TV_SID_NO_CONTENT_FOUND")).Append(", ");
                sTTS.Append(noContentButton.Text).Append(",").Append(StoreResources.GetText("TV_SID_BUTTON"));
                VoiceGuideMgr.Instance.VoiceGuide(sTTS.ToString());
            }
        }

        public override void HideView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            // KPI data is collected before anything is hidden, reading the current app collection
            // and memory figures.
            UpdateKPIOption();
            if (null != listView)
            {
                listView.HideView();
                if (listView.OptionView != null)
                {
                    listView.OptionView.HideView();
                }
            }
            // Called even when a list exists, so hiding does not depend on which content is
            // active.
            HideEmptyView();
            if (null != settingBgLayout)
            {
                // Set Visibility False
                settingBgLayout.Hide();

                // Remove KeyEvent
                settingBgLayout.KeyEvent -= KeyEventHandler;
            }
            RemoveEventListener();

            AppsLogger.Log("end");
        }

        /// <summary>
        /// Removing first makes this method repeatable without doubling any of the six
        /// subscriptions.
        /// </summary>
        private void AddEventListener()
        {
            // Add Eventlisteners
            RemoveEventListener();
            EventMediator.On("EVENT_ON_ACTIVE", OnActive);
            EventMediator.On("EVENT_ON_DEACTIVE", OnDeactive);
            EventMediator.On("EVENT_ENTER_DEEPLINK_MODE", OnDeepLinkMode);
            EventMediator.On("EVENT_DEEPLINK_MENU_PARENTALOCK", OnDeepLinkParentalLock);
            EventMediator.On("EVENT_DISPLAY_ACTIVATION_POPUP", OnShowActivationPopup);
            EventMediator.On("MSG_POPUP_PRESS_RETURN", ShowPressReturnPopup);
        }

        private void RemoveEventListener()
        {
            EventMediator.Remove("EVENT_ON_ACTIVE", OnActive);
            EventMediator.Remove("EVENT_ON_DEACTIVE", OnDeactive);
            EventMediator.Remove("EVENT_ENTER_DEEPLINK_MODE", OnDeepLinkMode);
            EventMediator.Remove("EVENT_DEEPLINK_MENU_PARENTALOCK", OnDeepLinkParentalLock);
            EventMediator.Remove("EVENT_DISPLAY_ACTIVATION_POPUP", OnShowActivationPopup);
            EventMediator.Remove("MSG_POPUP_PRESS_RETURN", ShowPressReturnPopup);
        }

        /// <summary>
        /// Show press return-key popup.
        /// </summary>
        /// <param name="para"></param>
        private void ShowPressReturnPopup(object para)
        {
            CommonFunctions.DisplayPressReturnPopup();
        }

        /// <summary>
        /// Tears down in order: list, background layout, the empty button's focus handler,
        /// open-view layout, open view and parent container, then base.DestroyView. Each field is
        /// nulled after disposal so later null checks skip it.
        /// </summary>
        public override void DestroyView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);

            listView?.DestroyView();
            listView = null;

            if (null != settingBgLayout)
            {
                CommonFunctions.ComponentDispose(settingBgLayout);
                settingBgLayout = null;
            }

            // Only the focus handler is detached here; the button itself is left to
            // base.DestroyView.
            if (null != noContentButton)
            {
                noContentButton.FocusGained -= OnFocusGained;
            }

            if (null != settingOpenViewLayout)
            {
                CommonFunctions.ComponentDispose(settingOpenViewLayout);
                settingOpenViewLayout = null;
            }

            if (null != settingOpenView)
            {
                CommonFunctions.ComponentDispose(settingOpenView);
                settingOpenView = null;
            }

            if (null != settingParentLayout)
            {
                CommonFunctions.ComponentDispose(settingParentLayout);
                settingParentLayout = null;
            }

            base.DestroyView();
        }

        /// <summary>
        /// Restores focus to the widget saved in the current view info; a parameter that is not
        /// AppsViewInfo leaves focus unchanged.
        /// </summary>
        public override void ResumeView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if (null != viewInfo && null != viewInfo.currentViewInfo.Parameter)
            {
                AppsViewInfo currentViewInfo = viewInfo.currentViewInfo.Parameter as AppsViewInfo;
                if (null != currentViewInfo)
                {
                    AppsLogger.Log("focusWidgetID:" + currentViewInfo.FocusWidgetID);
                    StoreFocusController.SetFocus(currentViewInfo.FocusWidget);
                }
            }
        }

        public override void PauseView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
        }

        /// <summary>
        /// Handles only key-down; true consumes the key, false lets it continue. Back is consumed
        /// in every case, arrows are passed through, and every other key goes to
        /// QuickKeyController.
        /// </summary>
        public bool KeyEventHandler(object source, View.KeyEventArgs e)
        {
            AppsLogger.Log("  [KeyPressedName] : " + e.Key.KeyPressedName + " [KeyState] : " + e.Key.State);
            if (e.Key.State == Key.StateType.Down)
            {
                AppsLogger.Log("Press return key in setting,  caller id = " + CommonFunctions.GetCallerID());
                // Entered from the menu caller on a non-LFD model, Back tears the view down and
                // exits the app instead of navigating.
                if (!CommonStatusFunction.IsLFDModel() && CommonFunctions.GetCallerID() == "org.tizen.menu" && 
                    e.Key.KeyPressedName.Equals("XF86Back"))
                {
                    AppsLogger.Log("Deeplink from Menu, click return, exit Apps directly!");
                    DestroyView();
                    EventMediator.Trigger("EVENT_EXIT_APP");
                    return true;
                }

                if (e.Key.KeyPressedName.Equals("XF86Back"))
                {
                    // 首先判断外部进来该页面时，列表是否为1
                    if (Router.GetInstance().GetListCount() == 1)
                    {
                        AppsLogger.Log("setting from deeplink exit:");
                        // With a single router entry, Back exits the app on the SDK emulator,
                        // navigates to MainView on LFD models, and otherwise hides the app; with
                        // more entries it goes back one step.
                        if (CommonStatusFunction.IsSDKEmulator())
                        {
                            DestroyView();
                            EventMediator.Trigger("EVENT_EXIT_APP");
                        }
                        else if (CommonStatusFunction.IsLFDModel())
                        {
                            AppsLogger.Log("return to MainView");
                            ViewInfo viewInfo = new ViewInfo();
                            viewInfo.navigateViewInfo.ParentView = CommonFunctions.GetRootParent();
                            Router.GetInstance().Navigate("MainView", viewInfo);
                        }
                        else
                        {
                            AppsLogger.Log("return to Apps Tab");
                            EventMediator.Trigger("EVENT_HIDE_APP");
                        }
                    }
                    else
                    {
                        Router.GetInstance().Back();
                    }
                    return true;
                }
                else if (e.Key.KeyPressedName.Equals("Down") ||
                    e.Key.KeyPressedName.Equals("Up") ||
                    e.Key.KeyPressedName.Equals("Left") ||
                    e.Key.KeyPressedName.Equals("Right"))
                {
                    // still handle arrow keys
                    return false;
                }

                // Non-arrow, non-Back keys are forwarded with their timestamp and always reported
                // as consumed.
                AppsLogger.Log("QuickKeyController");
                QuickKeyController.ProcessKey(e.Key.KeyPressedName, e.Key.Time);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Creates the full-screen flexbox background and adds it to ParentView; if ParentView is
        /// null the layout exists but is not attached.
        /// </summary>
        private void RenderbgLayout()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);// begin RenderbgLayout

            settingBgLayout = new Layout(LayoutTypes.Flexbox);
            settingBgLayout.Name = "SettingBGView";

            settingBgLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            settingBgLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            settingBgLayout.LayoutParam.ItemGap = 0;
            settingBgLayout.LayoutParam.ExpandWidthToUIArea = true;

            ParentView?.Add(settingBgLayout);

            if (CommonStatusFunction.IsFlipProduct())
            {
                CreateWindowOpenView();
            }
            // Evaluated after CreateWindowOpenView, so on flip products settingOpenViewLayout
            // already exists when it is chosen as the parent.
            settingParentLayout = (CommonStatusFunction.IsFlipProduct()) ? settingOpenViewLayout : settingBgLayout;
        }

        /// <summary>
        /// Each part is created only once. The open view goes inside the background and the
        /// flip-sized layout inside the open view, so settingBgLayout must already exist or the
        /// chain is not attached.
        /// </summary>
        private void CreateWindowOpenView()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if (null == settingOpenView)
            {
                settingOpenView = new OpenView("C_OpenView_02");
                settingOpenView.Name = "settingOpenView";
                settingOpenView.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
                settingOpenView.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
                settingBgLayout?.Add(settingOpenView);
            }

            if (null == settingOpenViewLayout)
            {
                settingOpenViewLayout = new Layout(LayoutTypes.Flexbox);
                settingOpenViewLayout.Name = "settingOpenViewLayout";
                settingOpenViewLayout.BackgroundColor = Color.Transparent;
                // Sized from the flip window constants while still fitting its children.
                settingOpenViewLayout.UnitSize = new UnitSize(OSDDefines.WINDOW_SCREEN_APPS_W_FLIP, OSDDefines.WINDOW_SCREEN_APPS_H_FLIP);
                settingOpenViewLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FIT_TO_CHILDREN;
                settingOpenViewLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FIT_TO_CHILDREN;
                settingOpenView?.Add(settingOpenViewLayout);
            }
        }

        /// <summary>
        /// A new header is created on each call, without checking for an existing one.
        /// </summary>
        private void RenderHeaderView()
        {
            headerView = new SettingHeaderView();
            headerView.RenderView(settingParentLayout, viewModel);
        }

        /// <summary>
        /// Builds the list only when none exists, which lets UpdateContentView call it on every
        /// show.
        /// </summary>
        private void RenderListView()
        {
            if (null == listView)
            {
                listView = new SettingListView();
                listView.RenderView(settingParentLayout, viewModel);
            }
        }

        /// <summary>
        /// When the app becomes active, the option list is shown again for the currently focused
        /// group and item, but only if an option view exists.
        /// </summary>
        private void OnActive(object obj)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);// begin onActive
            if (null != listView && null != listView.SettingList && null != listView.OptionView)
            {
                listView.SettingList.GetFocusedItemIndex(out int groupIndex, out int itemIndex);
                AppsLogger.Log("groupIndex:" + groupIndex + ",itemIndex:" + itemIndex);
                listView.ShowOptionList(groupIndex, itemIndex);
            }
        }

        private void OnDeactive(object obj)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            // Leaves move mode when the app is deactivated while the list is in auto-edit mode;
            // OnDeepLinkMode below does the same on entering deep-link mode.
            if (null != listView && null != listView.SettingList && listView.SettingList.AutoEditModeEnabled)
            {
                listView.OnCancelMoveMode();
            }
        }

        private void OnDeepLinkMode(object obj)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if (null != listView && null != listView.SettingList && listView.SettingList.AutoEditModeEnabled)
            {
                listView.OnCancelMoveMode();
            }
        }

        private void OnDeepLinkParentalLock(object para)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if (null != listView && null != listView.SettingList)
            {
                // A parental-lock deep link scrolls the list back to its first group and item.
                listView.SettingList.ScrollTo(0, 0);
            }
        }

        /// <summary>
        /// Searches group 0 only and returns the first item whose Id matches, with that item in
        /// model; otherwise -1 and a null model. Items a, b, c searched for b stop at index 1.
        /// </summary>
        private int GetSpecialAppIndex(string appId, out ListItemModel model)
        {
            AppsLogger.Log("appId = " + appId);
            model = null;
            if (null != listView && null != listView.SettingList)
            {
                ListHBridge bridge = listView.SettingList.GetBridge() as ListHBridge;
                if (null == bridge)
                {
                    return -1;
                }

                int index = 0;
                int found = 0;
                for (index = 0; index < bridge.GetItemCount(0); index++)
                {
                    ListItemModel data = bridge.GetData(0, index) as ListItemModel;
                    if (null != data && data.Id == appId)
                    {
                        AppsLogger.Log("app found, index = " + index);
                        model = data;
                        found = 1;
                        break;
                    }
                }
                // The flag is needed because after a full pass without a match index equals the
                // item count, not -1.
                if (0 == found)
                {
                    return -1;
                }
                else
                {
                    return index;
                }
            }
            return -1;
        }

        /// <summary>
        /// Collect KPI log.
        /// </summary>
        public override void UpdateKPIOption()
        {
            try
            {
                AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
                JsonData jsonData = new JsonData();
                int tvCount = 0;
                int usbCount = 0;

                foreach (ListItemModel item in MyAppsCollection.Instance.GetDataList())
                {
                    if (AppModelContainer.GetAppModel(item.Id).IsUsbInstall)
                    {
                        usbCount++;
                    }
                    else
                    {
                        tvCount++;
                    }
                }
                jsonData["tvapps_sum"] = tvCount.ToString();
                jsonData["usbapps_sum"] = usbCount.ToString();

                // Auto renewal ON/OFF
                string isAutoUpdate = "true";
                if (!VconfWrapper.GetBool(CommonDefines.DB_MENU_SMARTHUB_APP_AUTO_UPDATE))
                {
                    isAutoUpdate = "false";
                }
                jsonData["isautoupdate"] = isAutoUpdate;

                // Used Memory
                jsonData["usedmemory"] = ConvertFunction.FormatSize(DeviceInfo.Instance.UsedMemory.ToString());
                jsonData["availablememory"] = ConvertFunction.FormatSize(DeviceInfo.Instance.AvailableMemory.ToString());
                // An SSO login state of 0 maps to n; any other value maps to y.
                jsonData["ssostatus"] = (SSOWrapper.GetSSOLoginState() == 0) ? "n" : "y";

                AppsKPILogger.SetPageOptionD("P02_SETTINGS", jsonData);
            }
            catch (Exception e)
            {
                AppsLogger.Log("e = " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
            }
        }

        /// <summary>
        /// Display account activation popup.
        /// </summary>
        /// <param name="para"></param>
        private void OnShowActivationPopup(object para)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            // The beta test terms data is requested before the activation popup is shown, and this
            // handler is only attached while the view is shown.
            BetaTestDataManager.Instance.GetBetaTestTermsData();
            PopupController.ShowPopup(CommonDefines.PopupType.SettingActivationPopup);
        }
    }
}
