/*
 * Builds and drives the per-app options list (a ListOption) shown beside the selected app in the
 * setting list, with delete, lock or unlock, reinstall and view details, plus add to home, an
 * inspector entry and a beta-test leave entry when they apply. RenderView creates the background
 * layout and the list once. UpdateInfo and UpdateListText then retarget them to whichever app is
 * selected and bring item labels and enabled states in line with that app. Every item is found by
 * its display text in optionListDataList, so that mirror must always hold the same items in the
 * same order as the ListOption. EventMediator subscriptions are added per app by the ItemModel
 * setter and per show by AddEventListener, and are removed in HideView and DestroyView. One-shot
 * timers delay the position refresh after relayout, the delete popup after a PIN, and the jump to
 * DetailView.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using System.Text;
using LitJson;
using Tizen.NUI;
using Tizen.NUI.Components;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.Service;
using Component = Tizen.TV.FLUX.Component;
using flux = Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// Keeps one ListOption that is reused for whichever app in the horizontal setting list has
    /// focus. Its fields record that app and any pending action started by a PIN popup.
    /// </summary>
    class SettingOptionListView
    {

        /// <summary>
        /// Container given to RenderView; the background layout is added to it.
        /// </summary>
        private Layout parentLayout;
        /// <summary>
        /// Vertical layout that hosts optionList; its Relayout event drives the height update and
        /// the delayed refresh event.
        /// </summary>
        private Layout optionBgLayout;
        private ListOption optionList;
        private ListItemModel itemModel;
        private AppModel appModel;
        /// <summary>
        /// Horizontal app list passed in by UpdateInfo; used to move focus between apps and as the
        /// focus widget recorded when navigating to DetailView.
        /// </summary>
        private ListHEx settingList = null;
        private SettingViewModel settingViewModel = null;
        /// <summary>
        /// Initial labels built by GetText and read only while RenderOptionList fills the list;
        /// later additions and removals go through optionListDataList.
        /// </summary>
        private string[] texts = { };
        /// <summary>
        /// One-shot 30 ms timer, restarted on each relayout, that raises
        /// EVENT_SETTING_OPTION_LIST_REFRESH.
        /// </summary>
        private Timer updatePositionTimer = null;
        /// <summary>
        /// One-shot timer that opens the delete confirmation after the PIN for a locked app is
        /// accepted.
        /// </summary>
        private Timer showDeletePopupTimer = null;
        /// <summary>
        /// One-shot timer that navigates to DetailView after the PIN for an age-limited app is
        /// accepted.
        /// </summary>
        private Timer showDetailTimer = null;
        /// <summary>
        /// Set to true here only when a jump to DetailView starts; any reset goes through
        /// IsOptionViewDetail.
        /// </summary>
        private bool IsViewDetail = false;
        /// <summary>
        /// Marks that the pending PIN popup came from View details, so OnPinAccepted sends the
        /// accepted PIN to detail navigation instead of toggling the lock.
        /// </summary>
        public bool isViewDetailItemPress = false;
        /// <summary>
        /// Read from the app info in ReinstallItemPress; it keeps its last value if a later read
        /// returns null or throws.
        /// </summary>
        private bool is_need_update = false;
        /// <summary>
        /// X for the list, the item x minus SETTING_OPTION_LIST_POSTITON_OFFSET, stored by
        /// UpdateInfo and applied by MoveOptionList.
        /// </summary>
        private int linearItemX = 0;
        /// <summary>
        /// Marks that the pending PIN popup came from Delete on a locked app, so the accepted PIN
        /// opens the delete popup instead of toggling the lock.
        /// </summary>
        public bool isDeleteItemClick = false;
        /// <summary>
        /// Literal label, not a resource text, used both to add the inspector item and to find it
        /// again by text.
        /// </summary>
        private string OpenInspectorStr = "Open With Inspector";
        /// <summary>
        /// Mirror of the ListOption's items. All index lookups scan it by MainText, so every insert
        /// or removal here is followed by ResetData to keep the two in step.
        /// </summary>
        private List<Component.ListOption.ItemData> optionListDataList;
        /// <summary>
        /// True from the moment a view-details PIN is accepted until NavigateToDetail runs;
        /// ViewDetailItemPress returns early while it is set, so a quick second press does not open
        /// another PIN popup.
        /// </summary>
        private bool pinAccepted = false;
        /// <summary>
        /// Guards ShowView and OnActive so the click and key handlers are not attached twice.
        /// </summary>
        public bool IsShowing { get; set; } = false;
        /// <summary>
        /// Index of the current app in settingList; used for left and right moves, for focus
        /// restore and for the 1-based appposition in KPI logs.
        /// </summary>
        public int LinearItemIndex { get; set; } = 0;
        /// <summary>
        /// Only stores the view model; no view exists until RenderView is called.
        /// </summary>
        public SettingOptionListView(SettingViewModel viewModel)
        {
            settingViewModel = viewModel;
        }

        public ListOption OptionList
        {
            get
            {
                return optionList;
            }
        }

        /// <summary>
        /// The setter moves the EVENT_ID_&lt;id&gt; subscription from the old app to the new one,
        /// so OnEventHandler hears download and install events only for the app being shown.
        /// Assigning the same model again removes the handler and adds it back.
        /// </summary>
        public ListItemModel ItemModel
        {
            get
            {
                return itemModel;
            }
            set
            {
                if (itemModel != null)
                {
                    AppsLogger.Log("[SettingOptionListView] remove lisenter:EVENT_ID_" + itemModel.Id);
                    flux::EventMediator.Remove("EVENT_ID_" + itemModel.Id, OnEventHandler);
                }
                itemModel = value;
                if (itemModel != null)
                {
                    AppsLogger.Log("[SettingOptionListView] add lisenter:EVENT_ID_" + itemModel.Id);
                    flux::EventMediator.On("EVENT_ID_" + itemModel.Id, OnEventHandler);
                }
            }
        }
        /// <summary>
        /// Reports whether a DetailView jump was started from this list; the owner may clear it
        /// through the setter.
        /// </summary>
        public bool IsOptionViewDetail
        {
            get { return IsViewDetail; }
            set { IsViewDetail = value; }
        }

        /// <summary>
        /// Has to run once before the other public methods, because it creates optionBgLayout and
        /// optionList, which they use. The order matters: the background layout must exist before
        /// RenderOptionList adds the list to it, and ShowView then attaches the click and key
        /// handlers.
        /// </summary>
        public void RenderView(Layout parent, ListItemModel model)
        {
            AppsLogger.Log("");
            parentLayout = parent;
            ItemModel = model;
            // appModel supplies the lock state, age limit, icon URL and size that the item
            // handlers read.
            appModel = AppModelContainer.GetAppModel(ItemModel.Id);
            RenderOptionBgLayout();
            RenderOptionList();
            // ShowView calls AddEventListener again; since that method removes its handlers before
            // adding them, only one registration per event remains.
            AddEventListener();
            // These two subscriptions are not part of AddEventListener, so HideView leaves them
            // active and only DestroyView removes them.
            flux.EventMediator.On("EVENT_SETTING_LIST_FOCUS", OnSettingListFocus);
            flux.EventMediator.On("EVENT_SETTING_CHECK_DATA_COUNT", CheckDataListCount);
            ShowView();
        }

        /// <summary>
        /// The layout fills the parent's width, takes a height relative to the parent and is padded
        /// by the OSD constants; UpdateLayout on the parent lays out the new child at once.
        /// </summary>
        private void RenderOptionBgLayout()
        {
            optionBgLayout = new Layout(LayoutTypes.LinearVertical);
            optionBgLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            optionBgLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.SizeRelativeToParent;
            optionBgLayout.LayoutParam.Padding.Left = OSDDefines.SETTING_OPTION_BG_PADDING_LEFT;
            optionBgLayout.LayoutParam.Padding.Top = OSDDefines.SETTING_OPTION_BG_PADDING_TOP;
            optionBgLayout.BackgroundColor = Color.Transparent;
            // Each relayout recomputes the list height and schedules one delayed refresh event.
            optionBgLayout.Relayout += OnRelayout;
            parentLayout.Add(optionBgLayout);
            parentLayout.UpdateLayout();
        }

        /// <summary>
        /// Builds the first labels. LFD models start with the task bar text (flip products) or the
        /// favorites text, followed by delete, reinstall and view details. Other models use delete,
        /// lock, reinstall and view details, and add to home is inserted later by
        /// CheckAddToHomeItem. Each branch yields four labels, or five once the inspector text is
        /// appended.
        /// </summary>
        private void GetText()
        {
            AppsLogger.Log("");
            if (CommonStatusFunction.IsLFDModel())
            {
                if (CommonStatusFunction.IsFlipProduct())
                {
                    texts = new string[] { StoreResources.GetText("COM_SID_B2BAPPS_CDAPR_ADD_TO_TASK_BAR"), StoreResources.GetText("COM_SID_DELETE"),
                     StoreResources.GetText("TV_SID_REINSTALL"), StoreResources.GetText("TV_SID_VIEW_DETAILS") };
                }
                else
                {
                    texts = new string[] { StoreResources.GetText("COM_SID_HELP_ADDTOFAVORITES_KR_FAV"), StoreResources.GetText("COM_SID_DELETE"),
                     StoreResources.GetText("TV_SID_REINSTALL"), StoreResources.GetText("TV_SID_VIEW_DETAILS") };
                }
                
            }
            else
            {
                texts = new string[] { StoreResources.GetText("COM_SID_DELETE"), StoreResources.GetText("SID_LOCK_KR_HOTEL"), 
                    StoreResources.GetText("TV_SID_REINSTALL"), StoreResources.GetText("TV_SID_VIEW_DETAILS") };
            }

            //check inspector option
            bool isInspectorOn = CommonStatusFunction.IsPerfOrDebugFirmware();
            AppsLogger.Log("IsPerfOrDebugFirmware : " + isInspectorOn.ToString());
            // On perf or debug firmware the inspector item exists from the start.
            // CheckOpenWithInspector adds or removes it only on release firmware.
            if (isInspectorOn)
            {
                AddInspectorText();
            }
        }

        /// <summary>
        /// Creates the ListOption from texts and keeps the same ItemData objects in
        /// optionListDataList, so both start in the same order.
        /// </summary>
        private void RenderOptionList()
        {
            AppsLogger.Log("RenderOptionList");
            GetText();
            optionList = new ListOption("P_ListOption_01");
            //Padding is used similar to LayoutParam padding on right side to avoid issue.
            //Use Padding margin on left side top and bottom to use view.BackgroundImage effectively in multiple rows scenario
            optionList.Padding = new Extents(
                OSDDefines.LIST_OPTION_PADDING_LEFT,
                OSDDefines.LIST_OPTION_PADDING_RIGHT,
                OSDDefines.LIST_OPTION_PADDING_TOP,
                OSDDefines.LIST_OPTION_PADDING_BOTTOM
                );
            optionList.Name = "SettingView.OptionList";
            optionList.BackgroundColor = Color.Transparent;
            optionList.UnitSizeWidth = OSDDefines.SETTING_OPTION_LIST_W;
            optionList.ItemHeight = OSDDefines.SETTING_OPTION_LIST_ITEM_H;
            AppsLogger.Log("texts.Length : " + texts.Length.ToString());
            // In Sero mode the height follows the item count: with four labels it is 4 ×
            // SETTING_OPTION_LIST_ITEM_H + SETTING_OPTION_LIST_OFFSET_HEIGHT. Otherwise it is the
            // fixed SETTING_OPTION_LIST_H. UpdateListOptionHeight later recomputes it from
            // NumOfItem.
            optionList.UnitSizeHeight = DeviceInfo.Instance.IsSeroMode ?
                OSDDefines.SETTING_OPTION_LIST_ITEM_H * texts.Length + OSDDefines.SETTING_OPTION_LIST_OFFSET_HEIGHT :
                OSDDefines.SETTING_OPTION_LIST_H;
            // ListEvent stays attached for the life of the list; the click and key handlers are
            // attached in ShowView and detached on hide.
            optionList.ListEvent += OnOptionListEvent;
            optionList.ItemDividerEnabled = true;

            optionListDataList = new List<ListOption.ItemData>();
            for (int i = 0; i < texts.Length; i++)
            {
                ListOption.ItemData item = new ListOption.ItemData() { MainText = texts[i] };
                optionListDataList.Add(item);
            }
            optionList.AddData(optionListDataList);

            optionBgLayout.Add(optionList);
            optionList.UpdateLayout();
        }

        // 从父view更新位置和item
        public void UpdateInfo(ListItemModel model, int x, int itemIndex, ListHEx linearView)
        {
            // Called when focus moves to another app. It moves the per-app event subscription
            // through ItemModel, reloads appModel and stores the new index and x. The list is
            // moved at once when it exists, and linearItemX keeps the same x for MoveOptionList.
            AppsLogger.Log("UpdateInfo itemIndex:" + itemIndex + ",x:" + x);
            ItemModel = model;
            appModel = AppModelContainer.GetAppModel(ItemModel.Id);
            linearItemX = x - OSDDefines.SETTING_OPTION_LIST_POSTITON_OFFSET;
            settingList = linearView;
            LinearItemIndex = itemIndex;
            if ((BaseHandle)optionList != null)
            {
                optionList.UnitPositionX = x - OSDDefines.SETTING_OPTION_LIST_POSTITON_OFFSET;
            }
        }

        /// <summary>
        /// Hides the list and drops the show-time subscriptions and the click and key handlers. It
        /// keeps the list, its data, the per-app EVENT_ID subscription and the focus and data-count
        /// listeners, so ShowView can reuse them.
        /// </summary>
        public void HideView()
        {
            AppsLogger.Log("");
            HideOptionList();
            IsShowing = false;
            RemoveEventListener();
            if (null != optionList)
            {
                optionList.ItemClickEvent -= OnItemClickEvent;
                optionList.KeyEvent -= OnOptionKeyEvent;
            }
        }

        /// <summary>
        /// Full teardown: removes every subscription this class registers, unhooks all list events
        /// and disposes both views. The data mirror is cleared and dropped and settingList is
        /// released.
        /// </summary>
        public void DestroyView()
        {
            AppsLogger.Log("");
            RemoveEventListener();
            if (itemModel != null)
            {
                flux::EventMediator.Remove("EVENT_ID_" + itemModel.Id, OnEventHandler);
            }
            flux::EventMediator.Remove("EVENT_SETTING_LIST_FOCUS", OnSettingListFocus);
            flux::EventMediator.Remove("EVENT_SETTING_CHECK_DATA_COUNT", CheckDataListCount);
            if (null != optionList)
            {
                optionList.ItemClickEvent -= OnItemClickEvent;
                optionList.KeyEvent -= OnOptionKeyEvent;
                optionList.ListEvent -= OnOptionListEvent;
                CommonFunctions.ComponentDispose(optionList);
            }

            if (null != optionBgLayout)
            {
                optionBgLayout.Relayout -= OnRelayout;
                CommonFunctions.ComponentDispose(optionBgLayout);
                optionBgLayout = null;
            }
            optionListDataList.Clear();
            optionListDataList = null;
            settingList = null;
        }

        /// <summary>
        /// The list is shown and the handlers attached only while IsShowing is false, so repeated
        /// calls do not stack click or key handlers. The event listeners are refreshed on every
        /// call, and IsShowing is set even when the list does not exist.
        /// </summary>
        public void ShowView()
        {
            AppsLogger.Log("IsShowing = " + IsShowing.ToString());
            if (optionList != null
                && !IsShowing)
            {
                ShowOptionList(CommonStatusFunction.IsSystemAniSupported());

                optionList.ItemClickEvent += OnItemClickEvent;
                optionList.KeyEvent += OnOptionKeyEvent;
            }
            AddEventListener();
            IsShowing = true;
        }

        /// <summary>
        /// Brings labels and enabled states up to date before showing, so the list is not shown
        /// with a previous app's state.
        /// </summary>
        public void ShowOptionList(bool bAni = false)
        {
            UpdateListText();
            optionList.Show();
        }

        public void HideOptionList(bool bAni = false)
        {
            AppsLogger.Log("bAni = " + bAni.ToString());
            if (null != optionList)
            {
                optionList.Hide();
            }
        }

        /// <summary>
        /// Moves the list to the x stored by UpdateInfo, brings the items up to date for the
        /// current app and shows the list.
        /// </summary>
        public void MoveOptionList(bool bAni = false)
        {
            AppsLogger.Log("bAni = " + bAni.ToString() + ",LinearItemX:" + linearItemX.ToString());
            optionList.UnitPositionX = linearItemX;
            UpdateListText();
            optionList.Show();
        }


        /// <summary>
        /// Removing first keeps each handler to a single registration, even though this runs from
        /// RenderView and from every ShowView.
        /// </summary>
        private void AddEventListener()
        {
            RemoveEventListener();
            flux::EventMediator.On("EVENT_PIN_ACCEPTED", OnPinAccepted);
            flux::EventMediator.On("EVENT_DELETE_APP_POPUP_HIDE", UpdateItemState);
            flux::EventMediator.On("EVENT_ON_ACTIVE", OnActive);
            flux::EventMediator.On("EVENT_ON_DEACTIVE", OnDeactive);
            flux::EventMediator.On("EVENT_APP_NUMBER_CHANGE", OnAppNumChanged);
            flux::EventMediator.On("EVENT_BETATEST_APP_TARGET_GRPUP_TYPE_CHANGED", OnBetaAppTargetTypeChanged);
        }

        private void RemoveEventListener()
        {
            flux::EventMediator.Remove("EVENT_PIN_ACCEPTED", OnPinAccepted);
            flux::EventMediator.Remove("EVENT_DELETE_APP_POPUP_HIDE", UpdateItemState);
            flux::EventMediator.Remove("EVENT_ON_ACTIVE", OnActive);
            flux::EventMediator.Remove("EVENT_ON_DEACTIVE", OnDeactive);
            flux::EventMediator.Remove("EVENT_APP_NUMBER_CHANGE", OnAppNumChanged);
            flux::EventMediator.Remove("EVENT_BETATEST_APP_TARGET_GRPUP_TYPE_CHANGED", OnBetaAppTargetTypeChanged);
        }

        /// <summary>
        /// Running UpdateListText again lets CheckLeaveForBetaTest add or remove the leave item for
        /// the new target group.
        /// </summary>
        private void OnBetaAppTargetTypeChanged(object para)
        {
            AppsLogger.Log("");
            //test free to beta need change text to leave
            UpdateListText();
        }

        /// <summary>
        /// Acts only while SettingView is current. When the shared app collection has become empty,
        /// the list is hidden and EVENT_ACTIONS_WHILE_NO_DOWNLOADED_APP is raised. The guard checks
        /// settingViewModel.DataList, while the count comes from
        /// MyAppsCollection.Instance.DataList.
        /// </summary>
        private void CheckDataListCount(object para)
        {
            AppsLogger.Log("");
            if ("SettingView" == CommonFunctions.GetCurrentViewName() && settingViewModel.DataList != null)
            {
                AppsLogger.Log("MyAppsCollection.Instance.DataList.Count : " + MyAppsCollection.Instance.DataList.Count.ToString());
                if (MyAppsCollection.Instance.DataList.Count == 0)
                {
                    HideOptionList(false);
                    flux::EventMediator.Trigger("EVENT_ACTIONS_WHILE_NO_DOWNLOADED_APP", null);
                }
            }
        }

        /// <summary>
        /// A model passed in first switches the app through ItemModel. Items are added or removed
        /// before UpdateItems runs, because UpdateItems relies on each item's current index.
        /// </summary>
        public void UpdateListText(ListItemModel model = null)
        {
            AppsLogger.Log(" UpdateListText");
            if (model != null)
                ItemModel = model;
            
            CheckDataList();
            UpdateItems();
        }

#region Smart Tag
        /// <summary>
        /// Appends the inspector label to texts. It is called from GetText before the list is
        /// created, so RenderOptionList picks up the extra entry.
        /// </summary>
        private void AddInspectorText()
        {
            ArrayList optionTextList = new ArrayList(texts.ToList()); //get text list, convert it to non-constant arraylist
            optionTextList.Add(OpenInspectorStr);  //add 'open with inspector' to the list
            texts = (string[])optionTextList.ToArray(typeof(string)); //convert to string array and assign to text[]
            AppsLogger.Log("texts.Length : "+texts.Length);
        }

        /// <summary>
        /// Changes only optionListDataList; callers then call ResetData so the ListOption shows the
        /// same items. With specialIndex the item is inserted at 0 and every other index shifts up
        /// by one, which is why indexes are always looked up by text again. Nothing happens when
        /// optionList is null.
        /// </summary>
        private void AddListItemData(string textStr, bool specialIndex = false)
        {
            if ((BaseHandle)optionList != null)
            {
                ListOption.ItemData addItem = new ListOption.ItemData();
                addItem.MainText = textStr;
                if (specialIndex)
                {
                    AppsLogger.Log("Insert addToHome item and ResetData ");
                    //addToHome should display at first
                    optionListDataList.Insert(0, addItem);
                } else {
                    optionListDataList.Add(addItem);
                }
            }
        }

        /// <summary>
        /// Logs each label with its index in the mirror.
        /// </summary>
        private void PrintOptionListData()
        {
            for (int i = 0; i < optionListDataList.Count; i++)
            {
                AppsLogger.Log($"optionListDataList {i} is {optionListDataList[i].MainText}");
            }
        }

        /// <summary>
        /// Linear search by exact MainText; returns the first match, or -1 when the text is absent
        /// or the mirror is null. Equal labels resolve to the lowest index.
        /// </summary>
        private int GetItemIndexOfListOption(string textStr)
        {
            int itemIndex = -1;
            if (optionListDataList != null)
            {
                for (int i = 0; i < optionListDataList.Count; i++)
                {
                    if (optionListDataList[i].MainText.Equals(textStr))
                    {
                        itemIndex = i;
                        break;
                    }
                }
            }
            AppsLogger.Log("textStr :" + textStr + ", itemIndex = " + itemIndex.ToString());
            return itemIndex;
        }

        /// <summary>
        /// Runs add to home, then the inspector, then leave. Each may insert or remove an item and
        /// reset the list, and each looks up indexes afresh, so the order only affects positions:
        /// add to home goes to index 0, and the other two are appended at the end.
        /// </summary>
        private void CheckDataList()
        {
            AppsLogger.Log("");
            if ((BaseHandle)optionList != null)
            {
                AppsLogger.Log("optionList.NumOfItem = " + optionList.NumOfItem.ToString() + ", optionListDataList.Length = " + optionListDataList.Count.ToString());
                CheckAddToHomeItem();
                CheckOpenWithInspector();
                CheckLeaveForBetaTest();
                AppsLogger.Log("optionList.NumOfItem = " + optionList.NumOfItem.ToString());
            }
        }

        /// <summary>
        /// Returns a new list that holds the same ItemData references, so ResetData gets its own
        /// list object rather than the mirror itself.
        /// </summary>
        private List<Component.ListOption.ItemData> getDataBeforeReset()
        {
            List<Component.ListOption.ItemData> backupData = new List<ListOption.ItemData>();
            for (int i = 0; i < optionListDataList.Count; i++)
            {
                backupData.Add(optionListDataList[i]);
            }
            return backupData;
        }

        /// <summary>
        /// For non-LFD models, keeps the add-to-home item in line with IsNeedDisplayAddToHome.
        /// Example: with delete, lock, reinstall and view details, a needed item is inserted at 0,
        /// so add to home becomes index 0 and delete moves to 1. An item that is no longer needed
        /// is removed and the list is reset.
        /// </summary>
        private void CheckAddToHomeItem()
        {
            if (CommonStatusFunction.IsLFDModel()) // no addtohome menu for lfd
            {
                AppsLogger.Log("LFDModel, nothing to do");
                return;
            }
            int addToHomeIndex = GetItemIndexOfListOption(StoreResources.GetText("COM_TV_SID_ADD_TO_HOME"));
            AppsLogger.Log("addToHomeIndex :" + addToHomeIndex);
            if (CommonOperation.IsNeedDisplayAddToHome(itemModel.Id))
            { 
                if ((-1 == addToHomeIndex))
                {
                    AppsLogger.Log("Add addToHome item ");
                    AddListItemData(StoreResources.GetText("COM_TV_SID_ADD_TO_HOME"), true);
                    optionList.ResetData(getDataBeforeReset());
                    optionList.UpdateLayout();
                }
            }else if (-1 != addToHomeIndex)
            {
                AppsLogger.Log("Remove addToHome item ");
                optionListDataList.RemoveAt(addToHomeIndex);
                optionList.ResetData(getDataBeforeReset());
                optionList.UpdateLayout();
            }
        }

        /// <summary>
        /// Only on release firmware: apps installed from USB get the inspector entry, and for other
        /// apps it is removed. On other firmware the entry stays as GetText added it.
        /// </summary>
        private void CheckOpenWithInspector()
        {
            if(CommonStatusFunction.IsReleaseFirmware()) //not exist the option OpenWithInspector
            {
                bool bNeedAddInspector = WasWrapper.IsAppInsatalledFromUsb(itemModel.Id);
                int itemIndex = GetItemIndexOfListOption(OpenInspectorStr);
                AppsLogger.Log("bNeedAddInspector :" + bNeedAddInspector + ", itemIndex :" + itemIndex);
                if (bNeedAddInspector)
                {
                    if (-1 == itemIndex)
                    {
                        AddListItemData(OpenInspectorStr);
                        optionList.ResetData(getDataBeforeReset());
                        optionList.UpdateLayout();
                    }
                }
                else if (-1 != itemIndex)
                {
                    optionListDataList.RemoveAt(itemIndex);
                    optionList.ResetData(getDataBeforeReset());
                    optionList.UpdateLayout();
                }

            }
        }
        /// <summary>
        /// Three cases: not a beta-test app, remove leave if present; beta-test app with the beta
        /// version installed, append leave if absent; beta-test app without it, no change.
        /// </summary>
        private void CheckLeaveForBetaTest()
        {
            //add or remove 'leave' in detail option list
            int itemIndex = GetItemIndexOfListOption(StoreResources.GetText("COM_SID_BCW_CCOCT_LEAVE"));
            AppsLogger.Log("leaveIndex :" + itemIndex);
            if (!BetaTestDataManager.Instance.IsBetaTestApp(itemModel.Id))
            {                
               //2.1 the app is not betatest app            
                if (-1 != itemIndex)
                {   
                    //2.1.1 need remove 'leave' in detail menus
                    AppsLogger.Log("this app is not beta test app, need remove 'leave'.");
                    optionListDataList.RemoveAt(itemIndex);
                    optionList.ResetData(getDataBeforeReset());
                    optionList.UpdateLayout();                  
                }
            }
            else if (BetaTestDataManager.Instance.IsBetaTestApp(itemModel.Id) && BetaTestDataManager.Instance.IsBetaVersionInstalled(itemModel.Id))
            {
                //2.3 beta version installed, the app is betatest app
                if (-1 == itemIndex)
                {
                    //2.3.1 need add 'leave' in detail menus
                    AppsLogger.Log("this app is beta test app, need add 'leave'.");
                    AddListItemData(StoreResources.GetText("COM_SID_BCW_CCOCT_LEAVE"));
                    optionList.ResetData(getDataBeforeReset());
                    optionList.UpdateLayout();                   
                }
            }
        }
#endregion

        /// <summary>
        /// Update item display state
        /// </summary>
        private void UpdateItems()
        {
            // Each known option is looked up by text and enabled or disabled from
            // CheckOptionAvailable for its type; options missing from the list are skipped. The
            // add-to-home and lock items also get their labels rewritten, since their text depends
            // on state.
            AppsLogger.Log("");
            bool available = false;
            //update add to home
            int itemIndex = GetAddToHomeIndex();
            if (-1 != itemIndex)
            {
                available = CommonOperation.CheckOptionAvailable((int)Constants.AVIALABLE_OPTION_TYPE.ADD_TO_HOME, itemModel);
                UpdateAddToHomeText(itemIndex, available);
            }
            //update delete
            itemIndex = GetItemIndexOfListOption(StoreResources.GetText("COM_SID_DELETE"));
            if (-1 != itemIndex)
            {
                available = CommonOperation.CheckOptionAvailable((int)Constants.AVIALABLE_OPTION_TYPE.DELETE, itemModel);
                // DisableItem takes a disabled flag, so the availability result is negated.
                optionList.DisableItem(itemIndex, !available);
            }
            //update lock
            itemIndex = GetLockItemIndex();
            // The lock item is found under either its lock or its unlock label, since
            // UpdateLockText may have switched it.
            if(-1 != itemIndex)
            {
                available = CommonOperation.CheckOptionAvailable((int)Constants.AVIALABLE_OPTION_TYPE.LOCK, itemModel);
                if (-1 != itemIndex)
                {
                    UpdateLockText(itemIndex);
                    optionList.DisableItem(itemIndex, !available);
                }
            }
            //update Reinstall
            itemIndex = GetItemIndexOfListOption(StoreResources.GetText("TV_SID_REINSTALL"));
            if (-1 != itemIndex)
            {
                available = CommonOperation.CheckOptionAvailable((int)Constants.AVIALABLE_OPTION_TYPE.REINSTALL, itemModel);
                optionList.DisableItem(itemIndex, !available);
            }
            //view detail
            itemIndex = GetItemIndexOfListOption(StoreResources.GetText("TV_SID_VIEW_DETAILS"));
            if (-1 != itemIndex)
            {
                available = CommonOperation.CheckOptionAvailable((int)Constants.AVIALABLE_OPTION_TYPE.VIEW_DETAILS, itemModel);
                optionList.DisableItem(itemIndex, !available);
            }
            //inspector
            itemIndex = GetItemIndexOfListOption(OpenInspectorStr);
            if (-1 != itemIndex)
            {
                available = CommonOperation.CheckOptionAvailable((int)Constants.AVIALABLE_OPTION_TYPE.SMART_TAG, itemModel);
                optionList.DisableItem(itemIndex, !available);
            }
            //add or remove 'leave' in detail option list
            itemIndex = GetItemIndexOfListOption(StoreResources.GetText("COM_SID_BCW_CCOCT_LEAVE"));
            if (-1 != itemIndex)
            {
                available = CommonOperation.CheckOptionAvailable((int)Constants.AVIALABLE_OPTION_TYPE.LEAVE_EB_TEST, itemModel);
                optionList.DisableItem(itemIndex, !available);
            }
        }

        /// <summary>
        /// Picks the label to search for by device: WALL_SID_ADDED_HOME when IsTheWallSupport is
        /// true; on LFD models the task bar text for flip products, otherwise the favorites text;
        /// elsewhere COM_TV_SID_ADD_TO_HOME. Returns -1 when no item carries that text.
        /// </summary>
        private int GetAddToHomeIndex()
        {
            string addToHomeText = null;
            if (CommonStatusFunction.IsTheWallSupport())
            {
                addToHomeText = StoreResources.GetText("WALL_SID_ADDED_HOME");
            }
            else if (CommonStatusFunction.IsLFDModel())
            {
                if (CommonStatusFunction.IsFlipProduct())
                {
                    addToHomeText = StoreResources.GetText("COM_SID_B2BAPPS_CDAPR_ADD_TO_TASK_BAR");
                }
                else
                {
                    addToHomeText = StoreResources.GetText("COM_SID_HELP_ADDTOFAVORITES_KR_FAV");
                }
            }
            else
            {
                addToHomeText = StoreResources.GetText("COM_TV_SID_ADD_TO_HOME");
            }
            AppsLogger.Log("addToHomeText :" + addToHomeText);
            int itemIndex = -1;
            if (addToHomeText != null) itemIndex = GetItemIndexOfListOption(addToHomeText);
            return itemIndex;
        }
        //更新Add to home文字和状态
        private void UpdateAddToHomeText(int index, bool bAvailable)
        {
            // When the option is unavailable, built-in apps get the plain add-to-home label before
            // being disabled; on LFD models that is the task bar or favorites text. Other apps
            // keep their current label and are only disabled.
            if (!bAvailable)
            {
                //修改wgt自带应用且未添加到桌面的情况：disable add to home按钮
                // need display "ADD TO HOME" and disable it.
                if (BetaTestDataManager.Instance.BuiltInAppDictionary.ContainsKey(itemModel.Id))
                {
                    string addToHomeString = StoreResources.GetText("COM_TV_SID_ADD_TO_HOME");
                    if (CommonStatusFunction.IsLFDModel())
                    {
                        if (CommonStatusFunction.IsFlipProduct())
                        {
                             addToHomeString = StoreResources.GetText("COM_SID_B2BAPPS_CDAPR_ADD_TO_TASK_BAR");
                        }
                        else
                        {
                             addToHomeString = StoreResources.GetText("COM_SID_HELP_ADDTOFAVORITES_KR_FAV");
                        }
                    }
                    
                    ListOption.ItemData item = new ListOption.ItemData();
                    item.MainText = addToHomeString;
                    optionList.UpdateData(index, item);
                }
                optionList.DisableItem(index, true);
                return;
            }

            // When the option is available, IsAvailableAddToHome decides both the label and the
            // enabled state. When IsTheWallSupport is true the label switches between add and
            // added. Otherwise GetAppTargetCategory builds it from the widget category and
            // isAvailable. bReachMax is only logged.
            bool isAvailable = false;
            bool bReachMax = false;
            CommonOperation.IsAvailableAddToHome(itemModel.Id, out isAvailable, out bReachMax);
            AppsLogger.Log("bReachMax :" + bReachMax + ", isAvailable :" + isAvailable);

            ListOption.ItemData costItem = new ListOption.ItemData();
            if (CommonStatusFunction.IsTheWallSupport())
            {
                costItem.MainText = isAvailable ? StoreResources.GetText("WALL_SID_ADD_TO_HOME")
                                    : StoreResources.GetText("WALL_SID_ADDED_HOME");
            }
            else
            {
                costItem.MainText = CommonOperation.GetAppTargetCategory(itemModel.AppWidgeCategory, itemModel.Id, isAvailable);
            }

            optionList.UpdateData(index, costItem);
            optionList.DisableItem(index, !isAvailable);
        }

        /// <summary>
        /// Returns the index of the lock text if present, else the index of the unlock text, else
        /// -1.
        /// </summary>
        private int GetLockItemIndex()
        {
            int itemIndex = GetItemIndexOfListOption(StoreResources.GetText("SID_LOCK_KR_HOTEL"));
            int unlockIndex = GetItemIndexOfListOption(StoreResources.GetText("COM_SID_UNLOCK_M_UNLOCK"));
            if (-1 == itemIndex)
            {
                return unlockIndex;
            }
            return itemIndex;
        }

        //更新Lock文字和状态
        private void UpdateLockText(int lockIndex)
        {
            // When IsNeedShowLockImage holds for the app's age limit, the label is unlock.
            // Otherwise it is unlock only when parental lock is on and the app is locked, and lock
            // in every other case. The label is replaced in place, so the item keeps its index.
            ListOption.ItemData lockItem = new ListOption.ItemData();
            if (BrazilLockController.Instance.IsNeedShowLockImage(appModel.LimitedAge))
            {
                lockItem.MainText = StoreResources.GetText("COM_SID_UNLOCK_M_UNLOCK");
            }
            else
            {
                lockItem.MainText = DeviceInfo.Instance.bParentalLock && appModel.IsLock
                        ? StoreResources.GetText("COM_SID_UNLOCK_M_UNLOCK")
                        : StoreResources.GetText("SID_LOCK_KR_HOTEL");
            }
            optionList.UpdateData(lockIndex, lockItem);
        }

        //保持原有绝对位置
        private void OnSettingListFocus(object para)
        {
            // Puts focus back on the app at LinearItemIndex, only while SettingView is current and
            // settingList exists.
            AppsLogger.Log("");
            if ("SettingView" == CommonFunctions.GetCurrentViewName() && (BaseHandle)settingList != null)
            {
                StoreFocusController.SetListFocus(settingList, 0, LinearItemIndex);
            }
        }

        //监听状态变化
        private void OnEventHandler(object obj)
        {
            // Expects JsonData with appID and eventType. Non-JSON payloads, events for another app
            // and calls with no list are ignored. Cancel, failure and install-success events bring
            // all items up to date; a download start disables every item except view details.
            AppsLogger.Log("");
            if (!(obj is JsonData json))
            {
                return;
            }
            string appId = (string)json["appID"];
            if (appId != itemModel.Id)
            {
                return;
            }
            if (null == optionList)
            {
                return;
            }
            string type = (string)json["eventType"];
            switch (type)
            {
                case "EVENT_DOWNLOAD_CANCELED":
                case "EVENT_DOWNLOAD_FAILED":
                case "EVENT_INSTALL_SUCCESS":
                case "EVENT_INSTALL_FAILED":
                    //when clicking "Reinstall", after the process is canceled, text must be changed.
                    AppsLogger.Log("update textitem for reinstall");
                    UpdateListText();
                    break;
                case "EVENT_DOWNLOAD_START":
                    AppsLogger.Log("disable textitem for reinstall start");
                    DisableListForReInstall();
                    break;
            }
        }

        //切到后台或回到前台
        private void OnActive(object obj)
        {
            // Shows the list again on return to the foreground, only if it is currently hidden.
            AppsLogger.Log("IsShowing = " + IsShowing.ToString());
            if (null != optionList && !IsShowing)
            {
                ShowView();
            }
        }
        private void OnDeactive(object obj)
        {
            // HideView removes OnActive together with the other listeners, so it is registered
            // again here; without that the list would not reappear on return. Both pending PIN
            // flags are cleared, so a later PIN acceptance falls through to the lock toggle
            // instead of a delete popup or a detail jump.
            AppsLogger.Log("");
            if (null != optionList)
            {
                HideView();
                flux::EventMediator.On("EVENT_ON_ACTIVE", OnActive);
                isDeleteItemClick = false;
                isViewDetailItemPress = false;
            }
        }

        private void OnAppNumChanged(object obj)
        {
            // Closes any open popup. Then, only when the app service state is STATE_NORMAL, it
            // raises EVENT_SETTING_OPTION_LIST_REFRESH so the list position is recomputed.
            AppsLogger.Log("");
            bool isPopupShow = PopupController.IsPopupShow();
            bool hasFocus = optionList.HasFocus();
            if (isPopupShow)
            {
                PopupController.HideView();
            }
            if ((int)AppController.GetAppState() == (int)CommonDefines.APP_SERVICE_STATE.STATE_NORMAL)
            {
                AppsLogger.Log("App Num Changed,  update option list position!");
                flux::EventMediator.Trigger("EVENT_SETTING_OPTION_LIST_REFRESH", null);
            }
        }

        /// <summary>
        /// Restarts the delete-popup timer, 100 ms by default; stopping first leaves at most one
        /// pending tick.
        /// </summary>
        private void StartTimer(uint millisecond = 100)
        {
            StopTimer();
            AppsLogger.Log("CreateTimer! " + millisecond.ToString());
            showDeletePopupTimer = new Timer(millisecond);
            showDeletePopupTimer.Tick += ShowDeletePopupTimerTick;
            showDeletePopupTimer.Start();
        }

        private void StopTimer()
        {
            AppsLogger.Log("");
            if (showDeletePopupTimer != null)
            {
                showDeletePopupTimer.Stop();
                showDeletePopupTimer.Tick -= ShowDeletePopupTimerTick;
                showDeletePopupTimer.Dispose();
                showDeletePopupTimer = null;
            }
        }

        /// <summary>
        /// Returning false stops the NUI timer, so the popup opens once; the Timer object is
        /// released only by the next StopTimer.
        /// </summary>
        private bool ShowDeletePopupTimerTick(object source, global::System.EventArgs e)
        {
            AppsLogger.Log("");
            ShowDeleteMyAppsPopup();
            return false;
        }

        /// <summary>
        /// Restarts the detail timer, 10 ms by default, so navigation runs on a later tick rather
        /// than inside OnPinAccepted.
        /// </summary>
        private void StartNavigateToDetailTimer(uint millisecond = 10)
        {
            StopNavigateToDetailTimer();
            AppsLogger.Log("CreateTimer! " + millisecond.ToString());
            showDetailTimer = new Timer(millisecond);
            showDetailTimer.Tick += ShowDetailTimerTick;
            showDetailTimer.Start();
        }

        private void StopNavigateToDetailTimer()
        {
            AppsLogger.Log("");
            if (showDetailTimer != null)
            {
                showDetailTimer.Stop();
                showDetailTimer.Tick -= ShowDetailTimerTick;
                showDetailTimer.Dispose();
                showDetailTimer = null;
            }
        }

        /// <summary>
        /// Navigates once and returns false to stop the timer.
        /// </summary>
        private bool ShowDetailTimerTick(object source, global::System.EventArgs e)
        {
            AppsLogger.Log("");
            NavigateToDetail();

            return false;
        }



        //处理 隐藏应用确认框 or 解锁应用确认框
        private void OnPinAccepted(object o)
        {
            // One PIN-accepted event serves three flows, checked in order. View details runs only
            // when the payload equals this app's id. Delete runs when the delete flag is set. The
            // lock toggle runs otherwise. A view-details flag with a different payload falls
            // through to the later branches.
            AppsLogger.Log("before is_lock :" + appModel.IsLock.ToString() + ", isDeleteItemClick : "+ isDeleteItemClick.ToString());   
            if (isViewDetailItemPress)
            {
                if (appModel.AppId == o?.ToString())
                {
                    isViewDetailItemPress = false;
                    pinAccepted = true;
                    StartNavigateToDetailTimer();
                    return;
                }
            }
            if (isDeleteItemClick)
            {
                StartTimer();
                isDeleteItemClick = false;
            }
            else
            {
                // Flips the lock: a locked app is sent UNLOCK and IsLock becomes false, and an
                // unlocked app is sent LOCK and IsLock becomes true.
                int lockSetInner = appModel.IsLock ? (int)CommonDefines.APP_LOCK_STATE.UNLOCK : (int)CommonDefines.APP_LOCK_STATE.LOCK;
                WasWrapper.SetAppLock(itemModel.Id, lockSetInner);
                appModel.IsLock = (lockSetInner) == (int)CommonDefines.APP_LOCK_STATE.LOCK ? true : false;

                //vconf中设置app锁状态
                JsonData appLockListData = new JsonData(){
                    {"appLock", appModel.IsLock },
                    {"appId", appModel.AppId}
                };
                // The stored value lists only this one app under LockApp, as an array with a
                // single entry.
                JsonData appLockList = new JsonData()
                {
                    ["LockApp"] = new JsonData(),
                };
                appLockList["LockApp"].SetJsonType(JsonType.Array);
                appLockList["LockApp"].Add(appLockListData);
                VconfWrapper.SetString(CommonDefines.VCONF_APPSTORE_APP_ICON, appLockList.ToString());
                //更新文字
                int lockIndex = GetLockItemIndex();
                if (-1 != lockIndex)
                {
                    UpdateLockText(lockIndex);
                }
            }
            AppsLogger.Log("after is_lock :" + appModel.IsLock.ToString());
        }

        /// <summary>
        /// Each relayout recomputes the height and restarts the 30 ms timer, so a burst of
        /// relayouts produces one refresh event after the last of them.
        /// </summary>
        private void OnRelayout(object sender, EventArgs e)
        {
            AppsLogger.Log(" OnRelayout ,UnitSizeHeight: " + optionList.UnitSizeHeight.ToString());
            UpdateListOptionHeight();
            AppsLogger.Log(" optionList.UnitSizeHeight:" + optionList.UnitSizeHeight.ToString());
            CreateTimer();
        }

        /// <summary>
        /// Replaces any pending refresh timer with a new 30 ms one.
        /// </summary>
        private void CreateTimer()
        {
            AppsLogger.Log("");
            RemoveTimer();
            updatePositionTimer = new Timer(30);
            updatePositionTimer.Tick += TimerTick;
            updatePositionTimer.Start();
        }

        /// <summary>
        /// Stops, unhooks and disposes the refresh timer; does nothing when no timer is pending.
        /// </summary>
        public void RemoveTimer()
        {
            if (updatePositionTimer != null)
            {
                updatePositionTimer.Stop();
                updatePositionTimer.Tick -= TimerTick;
                updatePositionTimer.Dispose();
                updatePositionTimer = null;
            }
        }

        /// <summary>
        /// Raises the refresh event once, then releases the timer; returning false also stops it.
        /// </summary>
        private bool TimerTick(object source, global::System.EventArgs e)
        {
            AppsLogger.Log("");
            flux::EventMediator.Trigger("EVENT_SETTING_OPTION_LIST_REFRESH", null);
            RemoveTimer();
            return false;
        }

        //更新optionList高度
        public void UpdateListOptionHeight()
        {
            // Uses the same formula as RenderOptionList but counts NumOfItem, so in Sero mode each
            // added item makes the list one SETTING_OPTION_LIST_ITEM_H taller.
            AppsLogger.Log("update listoption height");
            if ((BaseHandle)optionList != null)
            {
                AppsLogger.Log("optionList.NumOfItem :" + optionList.NumOfItem.ToString());
                optionList.UnitSizeHeight = DeviceInfo.Instance.IsSeroMode ?
                OSDDefines.SETTING_OPTION_LIST_ITEM_H * optionList.NumOfItem + OSDDefines.SETTING_OPTION_LIST_OFFSET_HEIGHT :
                OSDDefines.SETTING_OPTION_LIST_H;
                optionList.UpdateLayout();
            }
        }

        // set kpi describe of setting view
        JsonData SetKpiDesOnSettingOptionListView()
        {
            // appposition is 1-based, so LinearItemIndex 0 becomes "1". ssostatus is "n" when
            // GetSSOLoginState returns 0 and "y" otherwise.
            AppsLogger.Log(" ");
            JsonData kpiJson = new JsonData()
            {
                ["appid"] = itemModel.Id,
                ["appposition"] = (LinearItemIndex + 1).ToString(),
                ["ssostatus"] = (SSOWrapper.GetSSOLoginState() == 0) ? "n" : "y"
            };
            return kpiJson;
        }

        //Focus 变化时播报Voice Guide
        private void OnOptionListEvent(object sender, Component.ListBase.ListEventArgs e)
        {
            // Only FocusChange is handled. As the log shows, param[0] and param[1] are the old
            // indexes, param[2] and param[3] the new ones, and data holds the old and new
            // components. The voice guide plays only when both new indexes are non-negative.
            AppsLogger.Log(" ");
            if (null == optionList) return;
            switch (e.EventType)
            {
                case Component.ListBase.ListEventType.FocusChange:
                    AppsLogger.Log("setting option list view focus change");
                    AppsLogger.Log($"{optionList.Name} FocusChange  from:  {e.param[0]}, {e.param[1]} {((e.data as object[])[0]  as Component.Component)?.Name} to: {e.param[2]}, {e.param[3]} {((e.data as object[])[1]  as Component.Component)?.Name}....");
                    if (e.param[2] > -1 && e.param[3] > -1)
                    {
                        PlayVoiceGuide((e.data as object[])[1]);
                    }

                    break;
            }
        }

        private void PlayVoiceGuide(object data)
        {
            // Speaks "<text>,<button word>", with ",<disabled word>" added for disabled items, and
            // only when TTS is on. An item that is not a TextTileSingleLine yields a leading comma
            // and the button word.
            if (!DeviceInfo.Instance.TTSOn)
            {
                AppsLogger.Log("TTS is off");
                return;
            }
            TextTileSingleLine item = data as TextTileSingleLine;
            StringBuilder speakText = new StringBuilder();
            speakText.Append(item?.MainText).Append(",").Append(StoreResources.GetText("TV_SID_BUTTON"));
            if (null != item && item.Disabled)
            {
                speakText.Append(",").Append(StoreResources.GetText("TV_SID_DISABLED"));
            }
            VoiceGuideMgr.Instance.VoiceGuide(speakText.ToString(), false);
        }

        //OptionList Item 的事件响应
        public void OnItemClickEvent(object sender, Component.ListBase.ItemClickEventArgs e)
        {
            // The clicked index is compared with each option's current index, found by text, so
            // dispatch follows the label rather than a fixed position, and items shifted by an
            // insert still reach the right handler. The checks are independent ifs, not else-ifs.
            AppsLogger.Log(" itemIndex :" + e.ItemIndex.ToString() + ",sender:" + sender?.ToString());
            Component.Component itemView = e.ItemView;
            AppsLogger.I(" itemView :" + itemView);
            if (null == itemView || null == optionList)
            {
                AppsLogger.Log(" itemView/optionlist is null ");
                return;
            }
            AppsLogger.Log(" optionListDataList.Count :" + optionListDataList.Count.ToString());
            int addToHomeIndex = GetAddToHomeIndex();
            if ((-1 != addToHomeIndex) && (e.ItemIndex == addToHomeIndex))
            {
                AddToHomePress(itemView);
            }
            int deleteIndex = GetItemIndexOfListOption(StoreResources.GetText("COM_SID_DELETE"));
            if (-1 != deleteIndex && e.ItemIndex == deleteIndex)
            {
                DeleteItemPress(itemView);
            }
            int lockIndex = GetLockItemIndex();
            if (-1 != lockIndex && e.ItemIndex == lockIndex)
            {
                LockItemPress(itemView);
            }
            int reinstallIndex = GetItemIndexOfListOption(StoreResources.GetText("TV_SID_REINSTALL"));
            if (-1 != reinstallIndex && e.ItemIndex == reinstallIndex)
            {
                ReinstallItemPress(itemView);
            }
            int viewDetailIndex = GetItemIndexOfListOption(StoreResources.GetText("TV_SID_VIEW_DETAILS"));
            if (-1 != viewDetailIndex && e.ItemIndex == viewDetailIndex)
            {
                ViewDetailItemPress(itemView);
            }
            int inspectorIndex = GetItemIndexOfListOption(OpenInspectorStr);
            if (-1 != inspectorIndex && e.ItemIndex == inspectorIndex)
            {
                OnPressInspector(itemView, appModel);
            }
            int leaveForBetaTestIndex = GetItemIndexOfListOption(StoreResources.GetText("COM_SID_BCW_CCOCT_LEAVE"));
            if (-1 != leaveForBetaTestIndex && e.ItemIndex == leaveForBetaTestIndex)
            {
                //1.leave beta test, back to free 
                CommonOperation.OnPressLeave(itemView, ItemModel, appModel);
            }

            AppsLogger.Log("end");
        }

        //inspector process
        private void OnPressInspector(Component.Component textItem, AppModel model)
        {
            // Writes the app's tizen id to DB_INSPECT and launches the app. Nothing happens for a
            // disabled item or an empty id.
            AppsLogger.Log("");
            if ((BaseHandle)textItem == null || model == null)
            {
                return;
            }
 
            if (textItem.Disabled)
            {
                AppsLogger.Log(" Open With Inspector is Disabled ");
                return;
            }

            //实际数据
            string inspectId = model.app_tizen_id;
            AppsLogger.Log("inspectId : " + inspectId);
            if ((inspectId != null) && (inspectId.Length > 0))
            {
                VconfWrapper.SetString(CommonDefines.DB_INSPECT, inspectId);
                LaunchWrapper.LaunchApp(ItemModel.Id, "", "");
            }
            AppsLogger.Log("vconf value : " + VconfWrapper.GetString(CommonDefines.DB_INSPECT));
        }
        // 处理下面列表每一项事件
        public void AddToHomePress(Component.Component itemView)
        {
            // The KPI event is logged before the install check, so it is recorded even when add to
            // home is skipped. The current focus is set to group 0, item 1 and passed to
            // AddToHome.
            AppsLogger.Log("AddToHomePress");
            if ((BaseHandle)itemView == null)
            {
                return;
            }
            // kpi
            AppsKPILogger.AddEventLog("SETTINGSADDTOHOME", SetKpiDesOnSettingOptionListView());
            if (!WasWrapper.IsInstallingApp(itemModel.Id))
            {
                FluxViewEx focus = StoreFocusController.GetCurrentFocus();
                focus.FocusWidgetGroupIndex = 0;
                focus.FocusWidgetItemIndex = 1;
                CommonOperation.AddToHome(itemModel.Id, itemModel.MainText, appModel.AppIconUrl, focus);
            }
            else
            {
                AppsLogger.Log("AddToHome disable");
            }
        }

        public void DeleteItemPress(Component.Component itemView)
        {
            // The KPI event is logged even for disabled items. If the item is enabled and the app
            // locked, a PIN popup opens and isDeleteItemClick is set, so OnPinAccepted later opens
            // the delete popup through StartTimer. If it is enabled and unlocked, the delete popup
            // opens directly. If it is disabled, a cannot-delete message is shown.
            AppsLogger.Log("delete itemIndex: " + LinearItemIndex.ToString());
            if ((BaseHandle)itemView == null)
            {
                return;
            }
            JsonData kpiJson = new JsonData()
            {
                ["appid"] = itemModel.Id,
                ["appposition"] = (LinearItemIndex + 1).ToString()
            };
            // kpi 
            AppsKPILogger.AddEventLog("SETTINGSDELETE", kpiJson);

            //修改界面状态
            FluxViewEx focus = StoreFocusController.GetCurrentFocus();
            focus.FocusWidgetGroupIndex = 0;
            focus.FocusWidgetItemIndex = 0;
            if (!itemView.Disabled)
            {
                bool isLocked = appModel.IsLock;
                AppsLogger.Log("isLocked :" + isLocked.ToString());
                if (isLocked)
                {
                    AppsLogger.Log("show pin pop up : " + itemModel.MainText);
                    JsonData pinjson = new JsonData()
                    {
                        ["isLocked"] = isLocked,
                        ["appId"] = itemModel.Id
                    };
                    PopupController.ShowPopup(CommonDefines.PopupType.PinPopup, focus, pinjson);
                    isDeleteItemClick = true;
                    return;
                }
                ShowDeleteMyAppsPopup();
            }
            else
            {
                AppsLogger.Log("can't delete App");
                JsonData cannnotDeletejson = new JsonData()
                {
                    ["msgBoxType"] = (int)CommonDefines.MessageBoxType.CannotdeletedOption
                };
                PopupController.ShowPopup(CommonDefines.PopupType.MessageBox, focus, cannnotDeletejson);
                return;
            }
        }

        /// <summary>
        /// The delete message box gets the app title and an app_list array holding one entry with
        /// this app's id.
        /// </summary>
        private void ShowDeleteMyAppsPopup()
        {
            AppsLogger.Log("delete App : " + itemModel.MainText);
            FluxViewEx focus = StoreFocusController.GetCurrentFocus();
            focus.FocusWidgetGroupIndex = 0;
            focus.FocusWidgetItemIndex = 0;
            JsonData json = new JsonData()
            {
                ["msgBoxType"] = (int)CommonDefines.MessageBoxType.DeleteMyAppsOption,
                ["app_title"] = itemModel.MainText,
                ["app_list"] = new JsonData(),
            };
            json["app_list"].SetJsonType(JsonType.Array);
            JsonData appIdData = new JsonData()
            {
                ["app_id"] = itemModel.Id
            };
            json["app_list"].Add(appIdData);
            PopupController.ShowPopup(CommonDefines.PopupType.MessageBox, focus, json);
        }
        /// <summary>
        /// islock in the KPI records the state before any change. An enabled item opens a PIN popup
        /// with the current lock state, and the toggle itself happens in OnPinAccepted. A disabled
        /// item shows no message for age-locked apps and a cannot-lock message for the others.
        /// </summary>
        public void LockItemPress(Component.Component itemView)
        {
            AppsLogger.Log("");
            if ((BaseHandle)itemView == null)
            {
                return;
            }
            JsonData kpiJson = new JsonData()
            {
                ["appid"] = itemModel.Id,
                ["appposition"] = (LinearItemIndex + 1).ToString(),
                ["islock"] = (appModel.IsLock ? "y" : "n")
            };
            // kpi
            AppsKPILogger.AddEventLog("SETTINGSLOCK", kpiJson);
            //修改界面状态
            FluxViewEx focus = StoreFocusController.GetCurrentFocus();
            focus.FocusWidgetGroupIndex = 0;
            focus.FocusWidgetItemIndex = 2;
            if (!itemView.Disabled)
            {
                bool isLocked = appModel.IsLock;
                AppsLogger.Log("isLocked :" + isLocked.ToString());
                JsonData json = new JsonData()
                {
                    ["isLocked"] = isLocked,
                    ["appId"] = itemModel.Id
                };
                PopupController.ShowPopup(CommonDefines.PopupType.PinPopup, focus, json);
            }
            else
            {
                AppsLogger.Log("can't locked");
                if (BrazilLockController.Instance.IsNeedShowLockImage(appModel.LimitedAge))
                {
                    AppsLogger.Log("Current app is age locked, no need display popup");
                    return;
                }
                AppsLogger.Log("can't locked");
                JsonData json = new JsonData()
                {
                    ["msgBoxType"] = (int)CommonDefines.MessageBoxType.SingleTextOption,
                    ["title"] = StoreResources.GetText("SID_LOCK_UNLOCK_KR_LOCK"),
                    ["contentText"] = StoreResources.GetText("TV_SID_THIS_APP_CANNOT_LOCKED")
                };
                PopupController.ShowPopup(CommonDefines.PopupType.MessageBox, focus, json);
            }

        }
        /// <summary>
        /// 重新安装，先判断业务再判断函数
        /// </summary>
        public void ReinstallItemPress(Component.Component itemView)
        {
            // When update notification is supported and the app info reports is_need_update, the
            // press opens DetailView instead of reinstalling. Otherwise any auto-update failure
            // entry is removed and the app is reinstalled. Both paths stop when CheckNetWork fails
            // for the given focus.
            AppsLogger.Log("");
            if ((BaseHandle)itemView == null)
            {
                return;
            }
            JsonData kpiJson = SetKpiDesOnSettingOptionListView();
            // kpi 
            AppsKPILogger.AddEventLog("SETTINGSREINSTALL", kpiJson);
            if (!itemView.Disabled)
            {
                try
                {
                    JsonData appInfo = WasWrapper.GetAppInfo(itemModel.Id);
                    if (null != appInfo)
                    {
                        // bool.Parse accepts only true or false text; anything else throws, the
                        // catch logs it, and is_need_update keeps its previous value.
                        is_need_update = bool.Parse(appInfo["is_need_update"].ToString());
                    }
                    AppsLogger.Log("is_need_update : " + is_need_update.ToString());
                }
                catch (Exception ex)
                {
                    AppsLogger.Log("exception : " + ex.ToString());
                }
                //跳转到detailView, 是更新提醒的逻辑
                if (CommonStatusFunction.IsSupportUpdateNotification() && is_need_update)
                {
                    AppsLogger.Log("This country supports UpdateNotification.");
                    FluxViewEx focus = StoreFocusController.GetCurrentFocus();
                    focus.FocusWidgetGroupIndex = 0;
                    // Focus item index 3 on LFD models and 4 otherwise.
                    focus.FocusWidgetItemIndex = CommonStatusFunction.IsLFDModel() ? 3 : 4;
                    if (!NetWorkWrapper.CheckNetWork(focus))
                        return;
                    IsViewDetail = true;
                    flux::ViewInfo vi = new flux::ViewInfo();
                    vi.navigateViewInfo.ParentView = CommonFunctions.GetRootParent();
                    vi.navigateViewInfo.ViewID = "DetailView";
                    AppsViewInfo currentViewParamInfo = new AppsViewInfo();
                    currentViewParamInfo.FocusWidget = settingList;
                    currentViewParamInfo.FocusWidgetGroupIndex = 0;
                    currentViewParamInfo.FocusWidgetItemIndex = LinearItemIndex;
                    AppsViewInfo navigateViewParamInfo = new AppsViewInfo();
                    navigateViewParamInfo.AppID = itemModel.Id;
                    vi.currentViewInfo.Parameter = currentViewParamInfo;
                    vi.navigateViewInfo.Parameter = navigateViewParamInfo;
                    Router.GetInstance().Navigate("DetailView", vi);
                }
                else
                {
                    AppsLogger.Log("Reinstall app");
                    if (AutoUpdateWrapper.AutoUpdateFailedDict.ContainsKey(itemModel.Id))
                    {
                        AppsLogger.Log("remove UpdateFailed appID = " + itemModel.Id);
                        AutoUpdateWrapper.AutoUpdateFailedDict.Remove(itemModel.Id);
                    }
                    FluxViewEx focus = StoreFocusController.GetCurrentFocus();
                    focus.FocusWidgetGroupIndex = 0;
                    focus.FocusWidgetItemIndex = 4;
                    if (!NetWorkWrapper.CheckNetWork(focus))
                        return;
                    InstallMgr.InstallApp(itemModel.Id, itemModel.MainText, appModel.app_size, false, appModel.AppIconUrl, null, true);
                }
            }
            else
            {
                AppsLogger.Log("can't Reinstall");
                JsonData json = new JsonData()
                {
                    ["msgBoxType"] = (int)CommonDefines.MessageBoxType.SingleTextOption,
                    ["title"] = StoreResources.GetText("TV_SID_REINSTALL"),
                    ["contentText"] = StoreResources.GetText("COM_TV_SID_APP_CANNOT_REINSTALLED")
                };
                // This message box is opened with a null focus, unlike the delete and lock
                // messages.
                PopupController.ShowPopup(CommonDefines.PopupType.MessageBox, null, json);
            }

        }

        /// <summary>
        /// View details，先判断业务再判断函数
        /// </summary>
        public void ViewDetailItemPress(Component.Component itemView)
        {
            // The age limit comes from the app info only when age lock is supported; otherwise
            // limitAge stays empty. If IsNeedShowLockImage holds for it, a PIN popup is shown and
            // isViewDetailItemPress is set, so OnPinAccepted continues to DetailView. Otherwise
            // navigation happens at once.
            AppsLogger.Log("");
            if ((BaseHandle)itemView == null)
            {
                return;
            }
            JsonData kpiJson = new JsonData()
            {
                ["appid"] = itemModel.Id,
                ["appposition"] = ((LinearItemIndex + 1).ToString()),
            };
            // kpi
            AppsKPILogger.AddEventLog("SETTINGSVIEWDETAILS", kpiJson);

            //跳转到detailView
            if (!itemView.Disabled)
            {
                AppsLogger.Log("view details");
                FluxViewEx focus = StoreFocusController.GetCurrentFocus();
                focus.FocusWidgetGroupIndex = 0;
                // Focus item index 4 on LFD models and 5 otherwise.
                focus.FocusWidgetItemIndex = CommonStatusFunction.IsLFDModel() ? 4 : 5;
                if (!NetWorkWrapper.CheckNetWork(focus))
                    return;
                string limitAge = "";
                if (BrazilLockController.Instance.IsAgeLockSupport())
                {
                    try
                    {
                        JsonData appInfo = WasWrapper.GetAppInfo(itemModel.Id);
                        if (null != appInfo)
                        {
                            limitAge = appInfo["app_age_limit"]?.ToString();
                        }
                    }
                    catch (Exception ex)
                    {
                        AppsLogger.Log("exception :" + ex.ToString());
                    }
                }
                if (BrazilLockController.Instance.IsNeedShowLockImage(limitAge))
                {
                    //WAR:fix for show many pin popup when quick click view details button, it takes time to nav to detail page
                    if (pinAccepted)
                    {
                        AppsLogger.Log("fix pinAccepted,it need time to navigate to detail,if quick click, it show pin pop up again");
                        return;
                    }

                    JsonData json = new JsonData()
                    {
                        ["popupType"] = Convert.ToInt32(CommonDefines.PopupType.PinPopup),
                        ["title"] = itemModel.MainText,
                        ["appId"] = itemModel.Id,
                        ["limitAge"] = limitAge
                    };
                    PopupController.ShowPopup(CommonDefines.PopupType.PinPopup, focus, json);
                    isViewDetailItemPress = true;
                    return;
                }
                else
                {
                    NavigateToDetail();
                }
            }
            else
            {
                AppsLogger.Log("can not view detail");
                JsonData json = new JsonData()
                {
                    ["msgBoxType"] = (int)CommonDefines.MessageBoxType.SingleTextOption,
                    ["title"] = StoreResources.GetText("TV_SID_VIEW_DETAILS"),
                    ["contentText"] = StoreResources.GetText("COM_TV_SID_APP_HAS_NOT_DETAILS")
                };
                PopupController.ShowPopup(CommonDefines.PopupType.MessageBox, null, json);
            }
        }

        /// <summary>
        /// The current view's parameter records settingList and LinearItemIndex as the focus to
        /// come back to. pinAccepted is cleared once navigation has been requested, so View details
        /// can ask for the PIN again.
        /// </summary>
        private void NavigateToDetail()
        {
            AppsLogger.Log("");
            IsViewDetail = true;
            flux::ViewInfo viewInfo = new flux::ViewInfo();
            viewInfo.navigateViewInfo.ParentView = CommonFunctions.GetRootParent();
            viewInfo.currentViewInfo.FocusWidget = StoreFocusController.GetFocus();
            viewInfo.navigateViewInfo.ViewID = "DetailView";
            AppsViewInfo currentViewParamInfo = new AppsViewInfo();
            currentViewParamInfo.FocusWidget = settingList;
            currentViewParamInfo.FocusWidgetGroupIndex = 0;
            currentViewParamInfo.FocusWidgetItemIndex = LinearItemIndex;
            AppsViewInfo navigateViewParamInfo = new AppsViewInfo();
            navigateViewParamInfo.AppID = itemModel.Id;
            viewInfo.currentViewInfo.Parameter = currentViewParamInfo;
            viewInfo.navigateViewInfo.Parameter = navigateViewParamInfo;
            Router.GetInstance().Navigate("DetailView", viewInfo);
            pinAccepted = false;
        }

        // 处理OptionList下面的列表遥控器按键

        private bool OnOptionKeyEvent(object source, Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            // Left and Right key-downs move to the neighbouring app and are consumed; IsReversed
            // swaps the two directions. Other keys and key-ups return false so default handling
            // continues.
            AppsLogger.Log("[KeyPressedName] : " + e.Key.KeyPressedName + " [KeyState] : " + e.Key.State.ToString());
            if (e.Key.State == Key.StateType.Down)
            {
                if (e.Key.KeyPressedName == "Left")
                {
                    if (DeviceInfo.Instance.IsReversed)
                    {
                        MoveRight();
                    }
                    else
                    {
                        MoveLeft();
                    }
                    return true;
                }
                else if (e.Key.KeyPressedName == "Right")
                {
                    if (DeviceInfo.Instance.IsReversed)
                    {
                        MoveLeft();
                    }
                    else
                    {
                        MoveRight();
                    }
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Moves focus to the previous app after resetting the option list focus to item 0; at
        /// index 0 nothing happens.
        /// </summary>
        private void MoveLeft()
        {
            AppsLogger.Log("");
            Bridge bridge = settingList.GetBridge();
            int count = bridge?.GetItemCount(0) ?? 0;

            if (LinearItemIndex > 0)
            {
                StoreFocusController.SetOptionListFocus(OptionList, 0); //reset to optionlist item 0
                int index = LinearItemIndex - 1;
                StoreFocusController.SetListFocus(settingList, 0, index);
            }
        }

        /// <summary>
        /// Moves only while a next app exists: with 5 apps and LinearItemIndex 3, focus goes to
        /// index 4, and at index 4 nothing happens. A null bridge gives count 0, so there is no
        /// move.
        /// </summary>
        private void MoveRight()
        {
            AppsLogger.Log("");
            int count = 0;
            Bridge bridge = settingList.GetBridge();
            if (null != bridge)
            {
                count = bridge.GetItemCount(0);
            }

            if (LinearItemIndex < count - 1)
            {
                StoreFocusController.SetOptionListFocus(OptionList, 0); //reset to optionlist item 0
                int index = LinearItemIndex + 1;
                StoreFocusController.SetListFocus(settingList, 0, index);
            }
        }

        // Reinstall 过程中只允许 view details, 防止重复点击出现app damaged popup
        void DisableListForReInstall()
        {
            // View details is enabled and every other index is disabled. If view details is
            // absent, itemIndex is -1 and all items are disabled.
            AppsLogger.Log("DisableListForReInstall");
            int itemIndex = GetItemIndexOfListOption(StoreResources.GetText("TV_SID_VIEW_DETAILS"));
            if (-1 != itemIndex)
            {
                optionList.DisableItem(itemIndex, false);
            }

            for (int i = 0; i < optionListDataList.Count; i++)
            {
                if (i != itemIndex)
                {
                    optionList.DisableItem(i, true);
                }
            }
        }

        // 处理 和 删除应用是否成功
        void UpdateItemState(object obj)
        {
            // obj is read as the delete result. False disables every item; true brings labels and
            // states up to date for the app.
            AppsLogger.Log("");
            bool isSuccess = (bool)obj;
            if ((BaseHandle)optionList != null)
            {
                if (!isSuccess)
                {
                    for (int i = 0; i < optionListDataList.Count; i++)
                    {
                        optionList.DisableItem(i, true);
                    }
                }
                else
                {
                    UpdateListText();
                }
            }
        }

        /// <summary>
        /// Shows the uninstall-failure message box at the current focus.
        /// </summary>
        void ShowFailToUninstallMsgBox(object obj)
        {
            AppsLogger.Log("fail to Uninstall");
            JsonData json = new JsonData()
            {
                ["msgBoxType"] = (int)CommonDefines.MessageBoxType.UninstallFailOption
            };
            FluxViewEx focus = StoreFocusController.GetCurrentFocus();
            PopupController.ShowPopup(CommonDefines.PopupType.MessageBox, focus, json);
        }
    }
}
