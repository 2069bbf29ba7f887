/*
 * Builds and runs a popup that lists installed apps on a storage device, lets the user check apps,
 * and uninstalls the checked ones. A device dropdown, a free-space line and a selected-count/size
 * line sit above a virtualized list whose rows are bound to the view model's DataList. Dropdown
 * picks, storage connect/disconnect events and list data-change events all call back into the view
 * model, then reset the selection counters and run UpdateButtonAndAppInfoState. That method keeps
 * the Select All and Delete buttons, the summary texts and the "installation available" text in
 * step with the running totals selectAppNums and selectAppSize. ShowView must run first: it
 * fetches data, reads the launch parameter and registers the listeners that HideView removes
 * again.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;
using static Tizen.TV.FLUX.Component.ListBase;
using static Tizen.TV.FLUX.Component.ListOption;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// Popup view for choosing apps to uninstall; buttons are indexed by BUTTON_TYPE, and their
    /// element names use that index plus one.
    /// </summary>
    internal class DeleteAppPopupView : BasePopupView
    {
        private Layout customerLayout;                         //display listview and nocontent
        /// <summary>
        /// Horizontal row showing how many apps are selected and their total size.
        /// </summary>
        private Layout selectAppInfoLayout;
        private TextBox selectAppTitleT;
        private TextBox selectAppSizeT;
        private ButtonDropDown dropDownButton;                   //Device name
        /// <summary>
        /// Top row holding the device dropdown and the free-space texts.
        /// </summary>
        private Layout memoryLayout;
        private Layout availableInfoLayout;
        private TextBox availableT;
        private TextBox installationT;
        private ListVEx listView;
        private DeleteAppsViewModel viewModel;
        /// <summary>
        /// Filled with checked app IDs only when Delete is pressed, and cleared before each fill.
        /// </summary>
        private List<string> deleteAppIDList;
        /// <summary>
        /// Running count of checked apps; raised or lowered on each row toggle and rebuilt by
        /// Select All.
        /// </summary>
        private int selectAppNums = 0;
        /// <summary>
        /// Number of rows whose CustomSize is 0, counted once when the list is first built; Select
        /// All never checks these rows.
        /// </summary>
        private int dimAppNums = 0;
        /// <summary>
        /// Running byte total of the checked apps, taken from each app's app_size.
        /// </summary>
        private long selectAppSize = 0;
        /// <summary>
        /// Size of the app the install check is made for, kept as a string; "0" unless the launch
        /// parameter or the low-memory list gives one.
        /// </summary>
        private string appSize = "0";
        /// <summary>
        /// App ID from the launch parameter's "appID", used only in KPI logs.
        /// </summary>
        private string appId = "";
        /// <summary>
        /// Launch parameter; when it is JsonData it supplies appID and size, and when it is null
        /// the low-memory list is used instead.
        /// </summary>
        private object param;
        /// <summary>
        /// Entries from the low-memory list, matched to a device by comparing MainText with the
        /// device path.
        /// </summary>
        private List<ListItemModel> autoUpdateModelList;
        private TextBox noContentText = null;
        /// <summary>
        /// Device list built when the content is rendered; entry 0 gives the first free-space text.
        /// </summary>
        private List<object> deviceData;
        private ListOption dropDownListOption;
        /// <summary>
        /// Last size reported by OnRelayout, reapplied to the child layouts in ResizeUpdate.
        /// </summary>
        private int customerAreaW, customerAreaH;
        /// <summary>
        /// Index of the device last chosen in the dropdown; -1 means none was chosen yet and is
        /// read as 0 wherever a device is needed.
        /// </summary>
        private int dropDownSelectedItemIndex = -1;
        /// <summary>
        /// True while the dropdown list is open, so a rotation change knows to close it.
        /// </summary>
        private bool bListoptionDisplay = false;
        /// <summary>
        /// Row focused in the open dropdown list, used to close the list when Up is pressed on row
        /// 0.
        /// </summary>
        private int focusedItemIndexOnDropDownListOption = -1;

        public DeleteAppPopupView() : base()
        {
            /* Step 1. Define View Name. Must be a permanent, unique value */
            ViewName = "DeleteAppPopupView";

            // The view model is looked up by ViewName, so ViewName has to be set on the line
            // before.
            viewModel = ViewModelContainer.GetViewModel(ViewName) as DeleteAppsViewModel;
            deleteAppIDList = new List<string>();
        }

        // Called by system to give chance to release resources like instance, event subscriber etc.
        // (Release all the resources that never be used again.)
        public override void HideView(ViewInfo viewInfo = null)
        {
            // Teardown runs in this order: stop polling, then for each control detach its handlers
            // before disposing it and nulling the field, so a late event cannot reach a disposed
            // control.
            AppsLogger.Log("HideView", AppsLogger.LogLevel.LOG_ERROR);
            PopupController.NotifyPopupHide(CommonDefines.PopupType.DeletePopup);
            /* Step 7.5  stop Polling DeviceInfo. */
            StopTimer();

            CommonFunctions.ComponentDispose(availableT);
            availableT = null;

            CommonFunctions.ComponentDispose(installationT);
            installationT = null;

            CommonFunctions.ComponentDispose(availableInfoLayout);
            availableInfoLayout = null;

            if (null != dropDownButton)
            {
                dropDownButton.KeyEvent -= OnDropdownBtClick;
                dropDownButton.FocusGained -= OnFocusGained;
                dropDownButton.ListOptionItemClickEvent -= OnDropdownListItemClick;
                // Execute was subscribed only on touch or pointer devices, so it is detached under
                // the same test.
                if (CommonStatusFunction.IsTouchSupport() || CommonStatusFunction.IsMousePointingSupport())
                {
                    dropDownButton.Execute -= OnExecuteEvent;
                }
                if (null != dropDownListOption)
                {
                    dropDownListOption.ListEvent -= OnDropDownListEvent;
                    dropDownListOption.KeyEvent -= OnDropdownListKeyEvent;
                    CommonFunctions.ComponentDispose(dropDownListOption);
                    dropDownListOption = null;
                }

                // Reset so a later open does not act on a stale row index.
                focusedItemIndexOnDropDownListOption = -1;

                CommonFunctions.ComponentDispose(dropDownButton);
                dropDownButton = null;
            }

            CommonFunctions.ComponentDispose(selectAppTitleT);
            selectAppTitleT = null;

            CommonFunctions.ComponentDispose(selectAppSizeT);
            selectAppSizeT = null;

            CommonFunctions.ComponentDispose(selectAppInfoLayout);
            selectAppInfoLayout = null;

            if (null != listView)
            {
                listView.ItemClickEvent -= OnAppListItemClicked;
                listView.ListEvent -= OnListEvent;
                CommonFunctions.ComponentDispose(listView);
                listView = null;
            }

            CommonFunctions.ComponentDispose(noContentText);
            noContentText = null;

            if (null != customerLayout)
            {
                customerLayout.Relayout -= OnRelayout;
                CommonFunctions.ComponentDispose(customerLayout);
                customerLayout = null;
            }
            // Removes the EventMediator handlers added in ShowView so storage and data events stop
            // reaching this view.
            RemoveListener();
            this.baseBgView.KeyEvent -= KeyEventHandler;
            if (null != viewModel)
            {
                // Clears the view model and drops the reference; UpdateCustomerLayout returns
                // early once viewModel is null.
                viewModel.ClearAll();
                viewModel = null;
            }
            

            // Forgets the device choice; base.HideView runs last, after this view's own resources
            // are gone.
            dropDownSelectedItemIndex = -1;
            base.HideView(viewInfo);
        }

        public override void ShowView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log("ShowView", AppsLogger.LogLevel.LOG_ERROR);
            PopupController.NotifyPopupShow(CommonDefines.PopupType.DeletePopup);
            // fetch app list data
            viewModel.FetchAppData();

            if (null != viewInfo)
            {
                if (null != viewInfo.currentViewInfo.Parameter)
                {
                    // A JsonData parameter gives the appID; a null Param switches the install
                    // check to the low-memory list. Example: {"appID":"x","size":"2048"} sets
                    // appId "x" here, and ResetInstallInfo later reads "2048" as appSize.
                    var para = viewInfo.navigateViewInfo.Parameter as BasePopupPara;
                    if (null != para.Param)
                    {
                        param = para.Param;
                        if (param is LitJson.JsonData jsondata)
                        {
                            appId =jsondata["appID"].ToString();
                        }
                    }
                    else
                    {
                        GetAutoUpdateModelList();
                    }
                }
            }

            AppsLogger.Log("ShowView this.param:" + param, AppsLogger.LogLevel.LOG_ERROR);
            base.ShowView(viewInfo);

            // The key handler and listeners are attached after base.ShowView; HideView detaches
            // both.
            this.baseBgView.KeyEvent += KeyEventHandler;
            AddListener();
            AppsKPILogger.AddEventLog("P08_DELETEAPPS", null);
        }

        private void AddListener()
        {
            // Old registrations are removed first so a repeat call does not register the same
            // handler twice.
            RemoveListener();
            // Connecting or disconnecting storage both rebuild the device list through RefreshAll.
            EventMediator.On("EVENT_CONNECT_STORAGE", RefreshAll);
            EventMediator.On("EVENT_DISCONNECT_STORAGE", RefreshAll);
            // A change in list data switches the area between the app list and the no-content
            // text.
            EventMediator.On("EVENT_DELETEPOPUP_LIST_DATA_CHANGED", UpdateCustomerLayout);
            EventMediator.On("EVENT_ROTATION_CHANGED", OnRotationChanged);
        }

        private void RemoveListener()
        {
            EventMediator.Remove("EVENT_CONNECT_STORAGE", RefreshAll);
            EventMediator.Remove("EVENT_DISCONNECT_STORAGE", RefreshAll);
            EventMediator.Remove("EVENT_DELETEPOPUP_LIST_DATA_CHANGED", UpdateCustomerLayout);
            EventMediator.Remove("EVENT_ROTATION_CHANGED", OnRotationChanged);
        }

        /// <summary>
        /// Builds the content area top to bottom: memory row, selection row, then the app list.
        /// deviceData must be filled before RenderMemoryLayout, because the free-space text reads
        /// deviceData[0].
        /// </summary>
        protected override void RenderContentView()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            basePopup.CustomHeight = OSDDefines.DELETE_APP_POPUP_CUSTOM_H;
            customerLayout = new Layout(LayoutTypes.Vertical)
            {
                /* Step 5.1 Set widthResizePolicy and heightResizePolicy */
                WidthResizePolicy = ResizePolicyType.FillToParent,
                HeightResizePolicy = ResizePolicyType.FillToParent
            };
            /* Step 5.2 Set padding */
            customerLayout.LayoutParam.Padding.Left = OSDDefines.DELETE_APP_POPUP_CUSTOM_LAYOUT_PADDING;
            customerLayout.LayoutParam.Padding.Right = OSDDefines.DELETE_APP_POPUP_CUSTOM_LAYOUT_PADDING;

            // Each relayout passes the new size on to the child layouts through ResizeUpdate.
            customerLayout.Relayout += OnRelayout;
            deviceData = this.viewModel.CreateDeviceList();
            RenderMemoryLayout();
            RenderSelectAppInfo();
            RenderListView();

            basePopup.AddToCustom(customerLayout);
            // Forces a layout pass on the popup parent so the new content is measured at once.
            CommonFunctions.UpdateLayout(CommonFunctions.GetPopupParent());
        }

        private void OnRelayout(object sender, EventArgs e)
        {
            // Only FluxView senders carry UnitSize; other senders are ignored.
            var view = sender as FluxView;
            if (null != view)
            {
                var width = view.UnitSize.Width;
                var height = view.UnitSize.Height;
                AppsLogger.Log("Height = " + height + ",width :" + width, AppsLogger.LogLevel.LOG_ERROR);
                customerAreaW = width;
                customerAreaH = height;
                ResizeUpdate();
            }
        }

        /// <summary>
        /// Applies the stored width to each row and fixed heights to the two header rows, lays them
        /// out again, then puts focus on the first list row.
        /// </summary>
        private void ResizeUpdate()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if (null != customerLayout)
            {
                customerLayout.UnitSizeWidth = customerAreaW;
                customerLayout.UnitSizeHeight = customerAreaH;
                if (null != selectAppInfoLayout)
                {
                    selectAppInfoLayout.UnitSizeWidth = customerAreaW;
                    selectAppInfoLayout.UnitSizeHeight = OSDDefines.DELETE_APP_POPUP_SELECTAPPINFO_H;
                }

                if (null != memoryLayout)
                {
                    memoryLayout.UnitSizeWidth = customerAreaW;
                    memoryLayout.UnitSizeHeight = OSDDefines.DELETE_APP_POPUP_MEMORY_LAYOUT_H;
                    CommonFunctions.UpdateLayout(memoryLayout);
                    // Raises the memory row above its siblings in draw order.
                    memoryLayout.RaiseToTop();
                }
                CommonFunctions.UpdateLayout(customerLayout);
            }

            if (null != listView)
            {
                AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
                StoreFocusController.SetListFocus(listView, 0, 0);
                var bridge = listView?.GetBridge() as ListVBridge;
                // When every row is dim, Select All could check nothing, so it is disabled.
                // Example: 3 rows and dimAppNums 3 disables it.
                if (null != bridge && (bridge.GetItemCount(0) == dimAppNums))
                {
                    var selAllBtn = basePopup?.GetElement("Button" + ((int)BUTTON_TYPE.BUTTON_SELECT_ALL + 1)) as ButtonBasicText;
                    if (null != selAllBtn)
                    {
                        selAllBtn.Disabled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Closes an open dropdown list when the screen rotates.
        /// </summary>
        void OnRotationChanged(object para)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if (bListoptionDisplay)
            {
                HideDropdownList();
            }
        }

        /// <summary>
        /// Horizontal row: dropdown with weight 4 and the free-space column with weight 6, which
        /// share the width in a 4:6 ratio.
        /// </summary>
        private void RenderMemoryLayout()
        {
            memoryLayout = new Layout(LayoutTypes.Horizontal)
            {
                LayoutParam =
                {
                    WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT,
                    Rearrange = RearrangeRules.FILL_SPACE,
                    Padding = { Top = OSDDefines.DELETE_APP_POPUP_MEMORY_LAYOUT_PADDING_TOP, Bottom = OSDDefines.DELETE_APP_POPUP_MEMORY_LAYOUT_PADDING_BOTTOM },
                    ItemGap = OSDDefines.DELETE_APP_POPUP_MEMORY_LAYOUT_ITEM_GAP
                },
                UnitSizeHeight = OSDDefines.DELETE_APP_POPUP_MEMORY_LAYOUT_H,
                Name = "memoryLayout"
            };
            // The dropdown is added before the text column, so it sits on the left.
            RenderDropDown();
            RenderAvailableLayout();

            CommonFunctions.UpdateLayout(memoryLayout);
            this.customerLayout.Add(memoryLayout);
        }

        /// <summary>
        /// Vertical column holding the free-space text above the installation-status text.
        /// </summary>
        private void RenderAvailableLayout()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            availableInfoLayout = new Layout(LayoutTypes.Vertical)
            {
                LayoutParam =
                {
                    Weight = 6,
                    WidthResizePolicy = ResizePolicyTypes.FIT_BY_SEND_SIZE,
                    Padding = { Top = OSDDefines.DELETE_APP_POPUP_AVAILABLE_LAYOUT_PADDING_TOP },
                    ItemGap = 0
                },
                UnitSizeHeight = OSDDefines.DELETE_APP_POPUP_DROPDOWN_BTN_H,
                Name = "AvailableInfoLayout"
            };
            this.memoryLayout.Add(availableInfoLayout);
            RenderAvailableText();
            RenderInstallationT();
            // Lays out the column once both texts are in it.
            this.availableInfoLayout.UpdateLayout();
        }

        private void RenderAvailableText()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            availableT = new TextBox("C_TextBoxSingleLine_01")
            {
                LayoutParam = { WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT },
                UnitSizeHeight = OSDDefines.DELETE_APP_POPUP_AVAILABLE_LAYOUT_LAYOUT_TEXT_H,
            };
            var text = StoreResources.GetText("SID_AVAILABLE_SPACE_KR_APPS") + ": ";
            // SubText2 of a device model holds its free space as a string, formatted here by
            // ConvertSize.
            text += ConvertFunction.ConvertSize(((ListItemModel)(deviceData[0])).SubText2);
            availableT.Text = text;
            availableT.PointSize = Constant.T20;
            availableT.TextWeight = OSDDefines.FONT_TYPE_400;
            availableT.ThemeColor["TextColor"].ColorChip = OSDDefines.TEXT_COLOR_CHIP_BASIC_180;
            this.availableInfoLayout.Add(availableT);
        }

        /// <summary>
        /// Starts with the "available" text; ResetInstallInfo replaces it once a device and
        /// selection are known.
        /// </summary>
        private void RenderInstallationT()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            installationT = new TextBox("C_TextBoxSingleLine_01")
            {
                LayoutParam = { WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT },
                UnitSizeHeight = OSDDefines.DELETE_APP_POPUP_AVAILABLE_LAYOUT_LAYOUT_TEXT_H,

                Text = StoreResources.GetText("TV_SID_INSTALLATION_AVIAL"),
                PointSize = Constant.T16,
                TextWeight = OSDDefines.FONT_TYPE_600,
            };
            installationT.ThemeColor["TextColor"].ColorChip = OSDDefines.TEXT_COLOR_CHIP_POINT_380;
            this.availableInfoLayout.Add(installationT);
        }

        /// <summary>
        /// Creates the device dropdown. The item rows come from ResetDropdownListData, and the
        /// ListOption handlers track focus and key presses inside the open list.
        /// </summary>
        private void RenderDropDown()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            dropDownButton = new ButtonDropDown("C_ButtonDropdown_01", null)
            {
                LayoutParam =
                {
                    Weight = 4,
                    WidthResizePolicy = ResizePolicyTypes.FIT_BY_SEND_SIZE
                },
                UnitSizeHeight = OSDDefines.DELETE_APP_POPUP_DROPDOWN_BTN_H,
                Name = "DeleteAppPopupView.DropDown"
            };
            dropDownButton.FocusGained += OnFocusGained;
            dropDownButton.Text = StoreResources.GetText("BDP_SID_POPUP_DEPTH2_INTERNAL_FLASH_MEMORY_TEXT");
            dropDownButton.KeyEvent += OnDropdownBtClick;
            dropDownButton.Focusable = true;
            // On touch or pointer devices a tap fires Execute instead of the Return key, so both
            // paths open the list.
            if (CommonStatusFunction.IsTouchSupport() || CommonStatusFunction.IsMousePointingSupport())
            {
                dropDownButton.Execute += OnExecuteEvent;
            }
            dropDownButton.IndicatorDirection = ButtonDropDown.IndicatorDirectionType.Down;

            /* Step 11.2 Set the listOption type */
            dropDownButton.ListOptionType = ButtonDropDown.ListOptionTypes.NON_ANIMATION;
            dropDownButton.ListOptionItemHeight = 10;
            dropDownButton.ListOptionMaxWrapItemNum = 4;
            dropDownButton.ListOptionItemClickEvent += OnDropdownListItemClick;
            /* Step 11.3 Set the listOption Highlighted Item Index */
            dropDownButton.ListOptionFocusedItemIndex = 0;
            // The ListOption is kept so its events can be detached and disposed in HideView.
            dropDownListOption = dropDownButton.GetListOption();
            if (null != dropDownListOption)
            {
                dropDownListOption.ListEvent += OnDropDownListEvent;
                dropDownListOption.KeyEvent += OnDropdownListKeyEvent;
            }

            // Fills the list rows from the view model's device list.
            this.ResetDropdownListData();
            memoryLayout.Add(dropDownButton);
        }

        private void OnExecuteEvent(object sender, Component.ExecuteEventArgs e)
        {
            AppsLogger.Log("ExecuteEventArgs: " + e, AppsLogger.LogLevel.LOG_ERROR);
            // Only the dropdown with this exact name opens the list.
            if (sender is ButtonDropDown dropdownButton && dropdownButton.Name == "DeleteAppPopupView.DropDown")
            {
                ShowDropDownList();
            }
        }

        /// <summary>
        /// Builds the row that shows "N app selected" on the left and the total size on the right,
        /// in a 6:4 width split.
        /// </summary>
        private void RenderSelectAppInfo()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            selectAppInfoLayout = new Layout(LayoutTypes.Horizontal)
            {
                LayoutParam =
                {
                    WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT,
                    Rearrange = RearrangeRules.FILL_SPACE,
                    ItemGap = OSDDefines.DELETE_APP_POPUP_SELECTAPPINFO_LAYOUT_ITEM_GAP,
                    Padding = { Top = OSDDefines.DELETE_APP_POPUP_SELECTAPPINFO_LAYOUT_PADDING_TOP, Bottom = OSDDefines.DELETE_APP_POPUP_SELECTAPPINFO_LAYOUT_PADDING_BOTTOM }
                },
                UnitSizeHeight = OSDDefines.DELETE_APP_POPUP_SELECTAPPINFO_H,
                Name = "SelectAppInfo"
            };

            // Same padding on both sides.
            selectAppInfoLayout.LayoutParam.Padding.Left = selectAppInfoLayout.LayoutParam.Padding.Right = OSDDefines.DELETE_APP_POPUP_SELECTAPPINFO_LAYOUT_PADDING_LEFT;

            RenderSelectAppTitleT();
            RenderSelectAppSizeT();

            selectAppInfoLayout.UpdateLayout();
            this.customerLayout.Add(selectAppInfoLayout);
        }

        private void RenderSelectAppTitleT()
        {
            // Starts at 0 selected; UpdateSelectAppInfo rewrites it on every change.
            selectAppTitleT = new TextBox("C_TextBoxSingleLine_01")
            {
                LayoutParam =
                {
                    Weight = 6,
                    WidthResizePolicy = ResizePolicyTypes.FIT_BY_SEND_SIZE,
                    HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT
                },

                Text = "0 " + StoreResources.GetText("COM_TV_APP") + " " + StoreResources.GetText("COM_TV_SID_SELECTED"),
                OverflowOption = (int)TextBox.OverflowOptionTypes.WRAP_TO_ELLIPSIS,
                HorizontalAlign = HorizontalAlignment.Begin,
                PointSize = (DeviceInfo.Instance.IsSeroMode ? Constant.T20 : Constant.T28),
                TextWeight = OSDDefines.FONT_TYPE_600
            };
            selectAppTitleT.ThemeColor["TextColor"].ColorPreset = OSDDefines.BACKGROUND_COLOR_PRESET_INFO_1100;
            this.selectAppInfoLayout.Add(selectAppTitleT);
        }

        private void RenderSelectAppSizeT()
        {
            selectAppSizeT = new TextBox("C_TextBoxSingleLine_01")
            {
                LayoutParam =
                {
                    Weight = 4,
                    WidthResizePolicy = ResizePolicyTypes.FIT_BY_SEND_SIZE,
                    HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT
                },

                Text = StoreResources.GetText("COM_TV_SID_TOTAL") + " 0" + StoreResources.GetText("SID_KB"),
                OverflowOption = (int)TextBox.OverflowOptionTypes.WRAP_TO_ELLIPSIS,
                HorizontalAlign = HorizontalAlignment.End,
                PointSize = (DeviceInfo.Instance.IsSeroMode ? Constant.T20 : Constant.T28),
                TextWeight = OSDDefines.FONT_TYPE_600
            };
            selectAppSizeT.ThemeColor["TextColor"].ColorPreset = OSDDefines.BACKGROUND_COLOR_PRESET_INFO_1100;
            this.selectAppInfoLayout.Add(selectAppSizeT);
        }

        /// <summary>
        /// Creates the list only once; later calls just add the existing list back to the layout
        /// and show it, as UpdateCustomerLayout needs.
        /// </summary>
        private void RenderListView()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if (null == listView)
            {
                listView = new ListVEx(CommonDefines.ListType.eListDeleteApps,
                    "P_ListV_01");
                // DataList is set directly for the first fill and also bound below, so later
                // DataList changes reach the list.
                listView.DataList = viewModel.CreateDataList();
                listView.CreateBridge("DeleteAppPopupView.List", 0);
                listView.Name = "DeleteAppPopupView.List";
                listView.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
                listView.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FIT_BY_SEND_SIZE;
                listView.BindProperty(
                    ListVEx.BindPropertyType.DATA_LIST,
                    viewModel, "DataList");
                listView.UpdateLayout();

                listView.ItemClickEvent += OnAppListItemClicked;
                listView.ListEvent += OnListEvent;

                listView.BounceBackEnabled = false;
                listView.ScrollbarGap = 4;
                // Extends the clipping area by one unit on the left.
                listView.ExpandingClippingArea = new ListBase.ClippingArea()
                {
                    ExpandingType = "Fixed",
                    ClippingUnitArea = new Extents(1, 0, 0, 0)
                };
                var bridge = listView?.GetBridge() as ListVBridge;
                if (null != bridge)
                {
                    // Counts rows with CustomSize 0 once, at creation. UpdateSelectAllButton and
                    // ResizeUpdate use this count to find how many rows can be selected.
                    for (int i = 0; i < bridge.GetItemCount(0); i++)
                    {
                        if (bridge.GetData(0, i) is ListItemModel model && model.CustomSize == 0)
                        {
                            dimAppNums++;
                        }
                    }

                    AppsLogger.Log("dimAppNums:" + dimAppNums, AppsLogger.LogLevel.LOG_ERROR);
                }
            }
            if (null != listView)
            {
                // Added after the two header rows, so the list sits at the bottom of the vertical
                // layout.
                customerLayout.Add(listView);
                listView.Show();
            }
        }

        private void OnListEvent(object sender, ListEventArgs e)
        {
            if (null == listView)
            {
                return;
            }
            // On a focus change to a real row (indices at param 2 and 3 not -1) with a loaded item
            // view, the voice guide plays while isFirstEntered is true.
            if (e.EventType == ListEventType.FocusedItemChanged)
            {
                AppsLogger.Log("delete pop up list focus change", AppsLogger.LogLevel.LOG_ERROR);
                DeleteAppsItemView itemView = ((object[])e.data)[1] as DeleteAppsItemView;
                if (e.param[2] != -1 && e.param[3] != -1 && null != itemView)
                {
                    if (e.param[2] != -1 && e.param[3] != -1 && isFirstEntered == true)
                    {
                        PlayVoiceGuide();
                    }
                }
            }
        }

        /// <summary>
        /// Reads "delete app, voice guide not supported, press return" when TTS is on, and clears
        /// isFirstEntered so it plays only once while the flag stays false.
        /// </summary>
        private void PlayVoiceGuide()
        {
            if (DeviceInfo.Instance.TTSOn)
            {
                StringBuilder builder = new StringBuilder();
                builder.Append(StoreResources.GetText("TV_SID_DELETE_APP")).Append(", ").Append(StoreResources.GetText("TV_SID_VOICE_GUIDE_NOT_SUPPORTED")).Append(", ").Append(StoreResources.GetText("COM_TV_SID_PRESS_RETURN_PREVIOUS_SCREEN"));
                isFirstEntered = false;
                VoiceGuideMgr.Instance.VoiceGuide(builder.ToString(), false);
            }
        }

        protected override void RenderButtonView()
        {
            AppsLogger.Log("RenderButtonView", AppsLogger.LogLevel.LOG_ERROR);
            // Three buttons, whose indices match BUTTON_TYPE: Select All, Delete, Cancel.
            basePopup.ButtonCount = 3;
            basePopup.SetButtonText((int)BUTTON_TYPE.BUTTON_SELECT_ALL, StoreResources.GetText("COM_SID_SELECT_ALL"));
            basePopup.SetButtonText((int)BUTTON_TYPE.BUTTON_DELETE, StoreResources.GetText("COM_SID_DELETE"));
            basePopup.SetButtonText((int)BUTTON_TYPE.BUTTON_CANCEL, StoreResources.GetText("COM_SID_CANCEL"));
            //	Initial state : Delete -> [Dim]

            var selAllBtn = basePopup?.GetElement("Button" + (int)BUTTON_TYPE.BUTTON_CANCEL) as ButtonBasicText;
            // Element names are one-based, so "Button" plus BUTTON_CANCEL (2) is the same name
            // that other methods build as BUTTON_DELETE + 1. That button starts disabled, since
            // nothing is checked yet.
            if (null != selAllBtn)
            {
                selAllBtn.Disabled = true;
            }
        }

        /// <summary>
        /// Rebuilds the dropdown rows from DeviceList, one ItemData per device with its MainText.
        /// Zero devices gives an empty list.
        /// </summary>
        private void ResetDropdownListData()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            int deviceNum = this.viewModel.DeviceList.Count;
            AppsLogger.Log("deviceNum:" + deviceNum, AppsLogger.LogLevel.LOG_ERROR);
            if (null != dropDownButton)
            {
                List<ItemData> itemDataList = new List<ItemData>();
                for (int i = 0; i < deviceNum; i++)
                {
                    var model = new ItemData()
                    {
                        MainText = ((ListItemModel)viewModel.DeviceList[i]).MainText
                    };
                    AppsLogger.Log("MainText:" + model.MainText, AppsLogger.LogLevel.LOG_ERROR);
                    itemDataList.Add(model);
                }

                // The null-conditional skips the reset when GetListOption returned nothing.
                dropDownListOption?.ResetData(itemDataList);
                dropDownButton.UpdateLayout();
            }
        }

        /// <summary>
        /// Opens the list, then refreshes the device list. Rows are rebuilt only when the device
        /// count changed, and focus moves to the last chosen device if that index is still valid.
        /// Example: index 2 chosen but only 2 devices now, so 2 &lt; 2 fails and focus goes to row
        /// 0.
        /// </summary>
        private void ShowDropDownList()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if (null != dropDownButton)
            {
                dropDownButton.ShowListOption();
                bListoptionDisplay = true;
                int oldCnt = viewModel.DeviceList.Count;
                this.viewModel.UpdateDeviceList();
                int deviceNum = viewModel.DeviceList.Count;
                AppsLogger.Log("oldCnt:" + oldCnt + ",deviceNum:" + deviceNum, AppsLogger.LogLevel.LOG_ERROR);
                if (oldCnt != deviceNum)
                {
                    this.ResetDropdownListData();
                }

                if (dropDownSelectedItemIndex > -1 && dropDownSelectedItemIndex < deviceNum)
                {
                    dropDownButton.ListOptionFocusedItemIndex = dropDownSelectedItemIndex;

                }
                else
                {
                    dropDownButton.ListOptionFocusedItemIndex = 0;
                }
            }
        }
        /// <summary>
        /// Closes the list and returns focus to the dropdown button.
        /// </summary>
        private void HideDropdownList()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if (null != dropDownButton)
            {
                dropDownButton.HideListOption();
                bListoptionDisplay = false;
                StoreFocusController.SetFocus(dropDownButton);
            }
        }
        /// <summary>
        /// Key handler on the closed dropdown: Return opens the list, Down moves to the first list
        /// row, Right moves to the first popup button, Back leaves the popup. It returns true for
        /// every key-down, so other keys are consumed too.
        /// </summary>
        private bool OnDropdownBtClick(object source, View.KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down)
            {
                AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
                if (e.Key.KeyPressedName == "Return")
                {
                    if (source is ButtonDropDown dropdownButton && dropdownButton.Name == "DeleteAppPopupView.DropDown")
                    {
                        ShowDropDownList();
                    }
                }
                else if (e.Key.KeyPressedName == "Down")
                {
                    StoreFocusController.SetListFocus(listView, 0, 0);
                }
                else if (e.Key.KeyPressedName == "Right")
                {
                    basePopup.FocusedButtonIndex = 0;
                }
                else if (e.Key.KeyPressedName.Equals("XF86Back"))
                {
                    Router.GetInstance().Back();
                }

                return true;
            }
            return false;
        }

        /// <summary>
        /// Records the focused row of the open list from param 3, but only when both param 2 and
        /// param 3 are valid.
        /// </summary>
        private void OnDropDownListEvent(object sender, ListEventArgs e)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if (null == dropDownListOption)
            {
                return;
            }
            if (e.EventType == ListEventType.FocusedItemChanged)
            {
                AppsLogger.Log("delete pop up drop down list focus change", AppsLogger.LogLevel.LOG_ERROR);
                if (e.param[2] > -1 && e.param[3] > -1)
                {
                    focusedItemIndexOnDropDownListOption = e.param[3];
                }
            }
        }

        /// <summary>
        /// Back closes the list, and so does Up on row 0, since there is no row above it. Every
        /// key-down is consumed while the list is open.
        /// </summary>
        private bool OnDropdownListKeyEvent(object sender, View.KeyEventArgs e)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if (e.Key.State == Key.StateType.Down)
            {
                if (e.Key.KeyPressedName == "XF86Back")
                {
                    HideDropdownList();
                }
                else if (e.Key.KeyPressedName == "Up" && focusedItemIndexOnDropDownListOption == 0)
                {
                    HideDropdownList();
                }

                return true;
            }
            return false;
        }

        /// <summary>
        /// Picking the device already shown only closes the list. Any other pick loads that
        /// device's apps, relabels the button, and clears the selection, because old checks belong
        /// to the old app list.
        /// </summary>
        private void OnDropdownListItemClick(object sender, ItemClickEventArgs e)
        {
            AppsLogger.Log(" itemIndex :" + e.ItemIndex + ",sender:" + sender, AppsLogger.LogLevel.LOG_ERROR);
            if (null != dropDownButton)
            {
                // Stored before the early return, so a repeat pick still counts as the current
                // choice.
                dropDownSelectedItemIndex = e.ItemIndex;
                if (e.ItemIndex == viewModel.DeviceIndex)
                {
                    AppsLogger.Log("SelectedItem not change ", AppsLogger.LogLevel.LOG_ERROR);
                    HideDropdownList();
                    return;
                }

                viewModel.FetchData(e.ItemIndex);
                if (null != dropDownButton)
                {
                    // The label is taken from the refreshed DeviceList, which matches the rows
                    // shown in the dropdown.
                    dropDownButton.Text = ((ListItemModel)viewModel.DeviceList[e.ItemIndex]).MainText;
                }
                HideDropdownList();
                ResetSelectAppInfo();
                UpdateButtonAndAppInfoState();
            }
        }

        /// <summary>
        /// Toggles one row's checked state and moves the running count and size by that app's
        /// app_size, which must parse as an Int64. Disabled or unloaded rows are ignored. Example:
        /// checking a 2048-byte app with 1 app and 1000 bytes already checked gives 2 apps and 3048
        /// bytes.
        /// </summary>
        private void OnAppListItemClicked(object sender, ItemClickEventArgs e)
        {
            AppsLogger.Log("itemIndex : " + e.ItemIndex, AppsLogger.LogLevel.LOG_ERROR);
            var itemView = listView.GetLoadedItemView(e.GroupIndex, e.ItemIndex) as DeleteAppsItemView;

            if (null == itemView || itemView.Disabled)
            {
                return;
            }

            var bridge = listView?.GetBridge() as ListVBridge;
            if (null == bridge)
            {
                return;
            }
            var mode = bridge.GetData(e.GroupIndex, e.ItemIndex) as ListItemModel;
            if (null == mode)
            {
                return;
            }
            AppsLogger.Log(" mode.size = " + AppModelContainer.GetAppModel(mode.Id).app_size, AppsLogger.LogLevel.LOG_ERROR);
            if (mode.CustomChecked)
            {
                selectAppNums--;
                selectAppSize -= Int64.Parse(AppModelContainer.GetAppModel(mode.Id).app_size, CultureInfo.InvariantCulture);
                mode.CustomChecked = false;
            }
            else
            {
                selectAppNums++;
                selectAppSize += Int64.Parse(AppModelContainer.GetAppModel(mode.Id).app_size, CultureInfo.InvariantCulture);
                mode.CustomChecked = true;
            }
            // The model holds the state and the view mirrors it, so a recycled view shows the same
            // state.
            itemView.Checked = mode.CustomChecked;
            UpdateButtonAndAppInfoState();
        }

        //Callback of OnExternalStorageConnected/OnExternalStorageDisconnected
        private void RefreshAll(object obj)
        {
            AppsLogger.Log("dropDownSelectedItemIndex:" + dropDownSelectedItemIndex, AppsLogger.LogLevel.LOG_ERROR);
            // Remembers the shown device by its path (SubText), because indices can shift after
            // the device list is rebuilt.
            int focusItemIndex = dropDownSelectedItemIndex < 0 ? 0 : dropDownSelectedItemIndex;
            var curFocusPath = ((ListItemModel)viewModel.DeviceList[focusItemIndex]).SubText;
            var curFocusName = ((ListItemModel)viewModel.DeviceList[focusItemIndex]).MainText;
            AppsLogger.Log("curFocusName:" + curFocusName + ",curFocusPath:" + curFocusPath, AppsLogger.LogLevel.LOG_ERROR);
            int index = 0;
            var dataList = viewModel.UpdateDeviceList();
            // Looks for the same path in the new list. If none matches, index ends equal to Count.
            // Example: path P was at 1 and the new list is [A, P], so index is 1; if P is gone,
            // index is 2 == Count and the choice falls back to device 0.
            foreach (ListItemModel item in dataList)
            {
                if (curFocusPath.Equals(item.SubText))
                {
                    break;
                }
                index++;
            }
            if (index != dataList.Count)
            {
                AppsLogger.Log("Exist in new deviceList", AppsLogger.LogLevel.LOG_ERROR);
                viewModel.DeviceIndex = index;
                // Both branches reload the dropdown and data and clear the selection, since the
                // app list may have changed.
                RefreshDropDown(index);
                ResetSelectAppInfo();
                UpdateButtonAndAppInfoState();
            }
            else
            {
                AppsLogger.Log("Not exist in new deviceList", AppsLogger.LogLevel.LOG_ERROR);
                RefreshDropDown(0);
                ResetSelectAppInfo();
                UpdateButtonAndAppInfoState();
            }
        }

        /// <summary>
        /// Rebuilds the dropdown rows, labels the button with the device at focuseIndex, makes it
        /// the chosen device and loads its apps. focuseIndex must be inside DeviceList.
        /// </summary>
        private void RefreshDropDown(int focuseIndex)
        {
            AppsLogger.Log("focuseIndex:" + focuseIndex, AppsLogger.LogLevel.LOG_ERROR);
            ResetDropdownListData();
            ListItemModel model = viewModel.DeviceList[focuseIndex] as ListItemModel;

            if (dropDownButton != null && model != null)
            {
                dropDownButton.Text = model.MainText;
            }
            dropDownSelectedItemIndex = focuseIndex;
            AppsLogger.Log("after setting SelectedListItemIndex: " + dropDownSelectedItemIndex, AppsLogger.LogLevel.LOG_ERROR);
            viewModel.FetchData(focuseIndex);
        }

        //updating install app size
        //param: Item view focus index of Device drop down list.
        private void ResetInstallInfo(int focusItemIndex = 0)
        {
            AppsLogger.Log(" focusItemIndex:" + focusItemIndex, AppsLogger.LogLevel.LOG_ERROR);
            // An index beyond the device list, or a torn-down dropdown, leaves the texts
            // unchanged.
            if (viewModel.DeviceList.Count <= focusItemIndex || null == dropDownButton )
            {
                return;
            }

            var availableApSize = StoreResources.GetText("SID_AVAILABLE_SPACE_KR_APPS") + ": ";
            availableApSize += ConvertFunction.ConvertSize(((ListItemModel)(viewModel.DeviceList[focusItemIndex])).SubText2);
            if (null != availableT)
            {
                availableT.Text = availableApSize;
            }
            // appSize comes from the launch JSON "size" when a parameter was given. Otherwise it
            // comes from the low-memory entry whose MainText equals the device path; with no match
            // it stays "0".
            appSize = "0";
            if (null != param)
            {
                if (param is LitJson.JsonData jsondata)
                {
                    appSize = (jsondata["size"]).ToString();
                }
            }
            else
            {
                if (autoUpdateModelList != null)
                {
                    string path = ((ListItemModel)(viewModel.DeviceList[focusItemIndex])).SubText;
                    foreach (ListItemModel item in autoUpdateModelList)
                    {
                        if (item.MainText == path)
                        {
                            AppsLogger.Log(" find path", AppsLogger.LogLevel.LOG_ERROR);
                            appSize = item.SubText;
                            break;
                        }
                    }
                }
            }
            // The size of the apps checked for deletion is added to the device's free space before
            // comparing. Example: free "1000" and 500 bytes checked gives "1500", which
            // CompareSize checks against appSize to choose the available or unavailable text.
            string availableSize = ((ListItemModel)(viewModel.DeviceList[focusItemIndex])).SubText2;
            availableSize = (Int64.Parse(availableSize, CultureInfo.InvariantCulture) + selectAppSize).ToString();
            AppsLogger.Log("appSize:" + appSize + " , availableSize:" + availableSize, AppsLogger.LogLevel.LOG_ERROR);
            if (null != installationT)
            {
                installationT.Text =
                    ConvertFunction.CompareSize(availableSize, appSize)
                    ? StoreResources.GetText("TV_SID_INSTALLATION_AVIAL")
                    : StoreResources.GetText("TV_SID_INTALLATION_UNAVAIL");
            }
        }

        /// <summary>
        /// Zeroes the running count and size and refreshes the summary texts; checked flags on the
        /// models are not touched here.
        /// </summary>
        private void ResetSelectAppInfo()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            selectAppSize = 0;
            selectAppNums = 0;
            UpdateSelectAppInfo();
        }

        /// <summary>
        /// Copies the low-memory list into autoUpdateModelList through a ListItemCollection, so
        /// each entry is a ListItemModel whose MainText is a device path.
        /// </summary>
        private void GetAutoUpdateModelList()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            var collection = new ListItemCollection(null, "AutoUpdatePopupView");
            collection.SetCollection(viewModel.GetLowMemoryList());
            autoUpdateModelList = new List<ListItemModel>();;
            foreach (ListItemModel item in collection.GetDataList())
            {
                AppsLogger.Log("device_path: " + item.MainText, AppsLogger.LogLevel.LOG_ERROR);
                autoUpdateModelList.Add(item);
            }
        }

        /// <summary>
        /// Rebuilds the count and size from scratch. Each row is checked, except rows with
        /// CustomSize 0, or all are cleared when the button currently reads Cancel All. The check
        /// happens on the label before any change, so every row follows the same choice.
        /// </summary>
        private void OnSelAllBtnClicked()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            selectAppSize = 0;
            selectAppNums = 0;
            var selAllBtn = basePopup?.GetElement("Button" + ((int)BUTTON_TYPE.BUTTON_SELECT_ALL + 1)) as ButtonBasicText;

            // A missing list or a disabled Select All button stops here, after the counters are
            // already zero.
            if (null == listView || null == selAllBtn || selAllBtn.Disabled)
            {
                AppsLogger.Log("listView is null or selectAllBtn is disabled", AppsLogger.LogLevel.LOG_ERROR);
                return;
            }
            var bridge = listView?.GetBridge() as ListVBridge;
            if (null == bridge)
            {
                return;
            }

            AppsLogger.Log("bridge.GetItemCount(0)  = " + bridge.GetItemCount(0), AppsLogger.LogLevel.LOG_ERROR);
            for (int itemIndex = 0; itemIndex < bridge.GetItemCount(0); itemIndex++)
            {
                var model = bridge.GetData(0, itemIndex) as ListItemModel;
                if (null == model)
                {
                    AppsLogger.Log("model is null, itemIndex :" + itemIndex, AppsLogger.LogLevel.LOG_ERROR);
                    continue;
                }

                AppsLogger.Log(itemIndex + ",mode.title = " + model.MainText, AppsLogger.LogLevel.LOG_ERROR);

                var tmpText = basePopup.GetButtonText((int)BUTTON_TYPE.BUTTON_SELECT_ALL);
                if (null != tmpText && tmpText.Equals(StoreResources.GetText("COM_SID_DESELECT_ALL_KR_CANCEL_ALL")))
                {
                    model.CustomChecked = false;
                }
                else
                {
                    model.CustomChecked = model.CustomSize == 0 ? false : true;
                }

                if (model.CustomChecked)
                {
                    selectAppSize += Int64.Parse(AppModelContainer.GetAppModel(model.Id).app_size, CultureInfo.InvariantCulture);
                    selectAppNums++;
                }
                // Only loaded, enabled item views are updated; rows off screen keep their state in
                // the model only.
                var itemView = listView.GetLoadedItemView(0, itemIndex) as DeleteAppsItemView;
                if (null != itemView && itemView.Disabled == false)
                {
                    itemView.Checked = model.CustomChecked;
                }
            }
            // Updates the label, so the next press does the opposite.
            UpdateButtonAndAppInfoState();
            AppsKPILogger.AddEventLog("DELETESELECTALL", null);
        }

        /// <summary>
        /// Collects checked app IDs into {"app_list":[{"app_id":...}]} and uninstalls them, using
        /// the single-app call when exactly one is checked. It then closes the popup. Nothing
        /// happens while the Delete button is disabled.
        /// </summary>
        private void OnDeleteBtnClicked()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            var deleteBt = basePopup?.GetElement("Button" + ((int)BUTTON_TYPE.BUTTON_DELETE + 1)) as ButtonBasicText;

            if (null == listView || null == deleteBt || deleteBt.Disabled)
            {
                AppsLogger.Log("listView is null or deleteBtn is disabled", AppsLogger.LogLevel.LOG_ERROR);
                return;
            }

            deleteAppIDList.Clear();
            var bridge = listView?.GetBridge() as ListVBridge;
            if (null == bridge)
            {
                return;
            }

            for (int itemIndex = 0; itemIndex < bridge.GetItemCount(0); itemIndex++)
            {
                ListItemModel mode = bridge.GetData(0, itemIndex) as ListItemModel;
                if (null != mode && true == mode.CustomChecked)
                {
                    AppsLogger.Log("appId = " + mode.Id, AppsLogger.LogLevel.LOG_ERROR);
                    deleteAppIDList.Add(mode.Id);
                }
            }
            // The KPI event records the launching app, its formatted size and how many apps are
            // being deleted.
            var eventInfo = new LitJson.JsonData();
            eventInfo["appid"] = appId;
            eventInfo["appsize"] = ConvertFunction.FormatSize(appSize);
            eventInfo["delete_sum"] = deleteAppIDList.Count.ToString();
            AppsKPILogger.AddEventLog("DELETEDELETE", eventInfo);

            AppsLogger.Log("delete App?", AppsLogger.LogLevel.LOG_ERROR);
            LitJson.JsonData jData = new LitJson.JsonData();
            jData["app_list"] = new LitJson.JsonData();
            jData["app_list"].SetJsonType(LitJson.JsonType.Array);
            for (int i = 0; i < deleteAppIDList.Count; i++)
            {
                LitJson.JsonData obj = new LitJson.JsonData();
                obj["app_id"] = deleteAppIDList[i];
                jData["app_list"].Add(obj);
            }
            int count = jData["app_list"].Count;
            AppsLogger.Log("count = " + count, AppsLogger.LogLevel.LOG_ERROR);
            if (count == 1)
            {
                var appid = jData["app_list"][0]["app_id"];
                UninstallMgr.UninstallApp(appid.ToString());
            }
            else
            {
                UninstallMgr.MultiUninstallApps(jData["app_list"]);
            }

            // The view is torn down before navigating back.
            HideView(null);
            Router.GetInstance().Back();
        }

        /// <summary>
        /// Navigates back, then logs a cancel KPI event with the launching app's ID and size.
        /// </summary>
        private void OnCancelBtnClicked()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            Router.GetInstance().Back();
            var eventInfo = new LitJson.JsonData();
            eventInfo["appid"] = appId;
            eventInfo["appsize"] = ConvertFunction.ConvertSize(appSize, "", "", false);
            AppsKPILogger.AddEventLog("DELETECANCEL", eventInfo);
        }

        //Update the "Select All" state after the "Select the Apps"changed.
        private void UpdateButtonAndAppInfoState()
        {
            // Order: button states first, then the summary texts, then the install check, which
            // needs the current selectAppSize.
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            UpdateSelectAllButton();
            UpdateDeleteBtDimState();
            UpdateSelectAppInfo();

            int focusItemIndex = dropDownSelectedItemIndex < 0 ? 0 : dropDownSelectedItemIndex;
            ResetInstallInfo(focusItemIndex);
        }

        private void UpdateSelectAllButton()
        {
            AppsLogger.Log(" ", AppsLogger.LogLevel.LOG_ERROR);
    
            if (null == listView)
            {
                return;
            }
            var bridge = listView?.GetBridge() as ListVBridge;
            if (null == bridge)
            {
                return;
            }
            // Dim rows are subtracted only while the first device (index 0 or none chosen) is
            // shown; for other devices every row is treated as selectable.
            int dimAppNums = dropDownSelectedItemIndex <= 0 ? this.dimAppNums : 0;
            var totalApps = bridge.GetItemCount(0);
            AppsLogger.Log("totalApps: " + totalApps + " ,dimApps: " + dimAppNums, AppsLogger.LogLevel.LOG_ERROR);
            AppsLogger.Log("selectAppNums: " + selectAppNums, AppsLogger.LogLevel.LOG_ERROR);

            var selAllBtn = basePopup?.GetElement("Button" + ((int)BUTTON_TYPE.BUTTON_SELECT_ALL + 1)) as ButtonBasicText;

            if (null != selAllBtn)
            {
                // Disabled when no row can be selected.
                selAllBtn.Disabled = (totalApps == dimAppNums) ? true : false;
            }

            //If all selectable apps are selected, the button is changed to 'Cancel All'
            if (selectAppNums > 0 && selectAppNums == (totalApps - dimAppNums))
            {
                AppsLogger.Log("change to deSelect: ", AppsLogger.LogLevel.LOG_ERROR);
                //Change text to 'Cancel All'
                basePopup.SetButtonText((int)BUTTON_TYPE.BUTTON_SELECT_ALL, StoreResources.GetText("COM_SID_DESELECT_ALL_KR_CANCEL_ALL"));
            }
            else
            {
                AppsLogger.Log("change to Select: ", AppsLogger.LogLevel.LOG_ERROR);
                basePopup.SetButtonText((int)BUTTON_TYPE.BUTTON_SELECT_ALL, StoreResources.GetText("COM_SID_SELECT_ALL"));
            }
        }

        //Update the "Delete" state after the apps check state changed.
        private void UpdateDeleteBtDimState()
        {
            AppsLogger.Log(" ", AppsLogger.LogLevel.LOG_ERROR);
            var deleteBt = basePopup?.GetElement("Button" + ((int)BUTTON_TYPE.BUTTON_DELETE + 1)) as ButtonBasicText;

            if (null != deleteBt)
            {
                // Delete stays disabled until at least one app is checked.
                deleteBt.Disabled = selectAppNums > 0 ? false : true;
            }
        }

        //Update the "Select 2app"and"0.00KB" state after the apps check state changed.
        private void UpdateSelectAppInfo()
        {
            AppsLogger.Log(" ", AppsLogger.LogLevel.LOG_ERROR);
            if (null != selectAppTitleT && null != selectAppSizeT)
            {
                selectAppTitleT.Text = selectAppNums + " " + StoreResources.GetText("COM_TV_APP") + " " + StoreResources.GetText("COM_TV_SID_SELECTED");

                // A zero total is shown as "0" plus the KB unit; any other total goes through
                // ConvertSize.
                selectAppSizeT.Text = StoreResources.GetText("COM_TV_SID_TOTAL") + " " + (selectAppSize == 0 ? "0" + StoreResources.GetText("SID_KB") : ConvertFunction.ConvertSize(selectAppSize.ToString()));
            }
        }

        /// <summary>
        /// When the popup timer fires, it removes the dim layer and navigates back; returning false
        /// tells the timer not to repeat.
        /// </summary>
        protected override bool TimerTick(object source, EventArgs e)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            DimView.Instance.DestroyDim();
            /* Step 6.2 Show(redirect) the View */
            Router.GetInstance().Back();

            return false;
        }

        protected override void OnPopupButtonClicked(object sender,
            PopupBase.ButtonEventArgs e)
        {
            AppsLogger.Log(e.EventType.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            if (e.EventType == PopupBase.EventTypes.ButtonClicked)
            {
                AppsLogger.Log("buttonIndex :" + e.ButtonIndex, AppsLogger.LogLevel.LOG_ERROR);
                // Button indices match BUTTON_TYPE; unknown indices do nothing.
                switch (e.ButtonIndex)
                {
                    case (int)BUTTON_TYPE.BUTTON_SELECT_ALL:
                        OnSelAllBtnClicked();
                        break;
                    case (int)BUTTON_TYPE.BUTTON_DELETE:
                        OnDeleteBtnClicked();
                        break;
                    case (int)BUTTON_TYPE.BUTTON_CANCEL:
                        OnCancelBtnClicked();
                        break;
                    default:
                        break;
                }
            }
        }

        protected override void OnPopupFocusChanged(object sender,
            PopupBase.ButtonEventArgs args)
        {
            AppsLogger.Log("FromIndex: " + args.ButtonIndex, AppsLogger.LogLevel.LOG_ERROR);
        }

        /// <summary>
        /// When focus comes down from the buttons, it goes to the list if the list is on screen,
        /// else to the dropdown while the no-content text is shown.
        /// </summary>
        protected override void OnFocusCustomerComponent(object sender, View.KeyEventArgs e)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if (null != listView && listView.IsOnWindow)
            {
                StoreFocusController.SetListFocus(listView, 0, 0);
            }
            else if (null != noContentText && noContentText.IsOnWindow == true)
            {
                StoreFocusController.SetFocus(dropDownButton);
            }
        }

        /// <summary>
        /// Switches the content area between the app list and the no-content text when the view
        /// model's data changes; it does nothing after HideView has cleared viewModel.
        /// </summary>
        private void UpdateCustomerLayout(object obj)
        {
            if (null == viewModel)
            {
                return;
            }

            AppsLogger.Log("viewModel.DataList.Count :" + viewModel.DataList.Count, AppsLogger.LogLevel.LOG_ERROR);
            if (viewModel.DataList.Count > 0)
            {
                if (null != noContentText)
                {
                    noContentText.Hide();
                    this.customerLayout.Remove(noContentText);
                }

                // Reuses the existing list, then resets the bridge rows and rebinds DataList so
                // the list tracks the current collection.
                RenderListView();
                if (null != this.listView)
                {
                    var bridge = listView?.GetBridge() as ListVBridge;
                    if (null != bridge)
                    {
                        bridge.ResetData(viewModel.DataList);
                    }

                    listView.UnBindProperty(ListVEx.BindPropertyType.DATA_LIST);
                    listView.BindProperty(
                        ListVEx.BindPropertyType.DATA_LIST,
                        viewModel, "DataList");
                    // Lowered below its siblings so the memory row and its dropdown stay above it.
                    listView.LowerToBottom();
                }
            }
            else
            {
                if (null != listView)
                {
                    listView.Hide();
                    this.customerLayout.Remove(listView);
                }
                // The no-content text takes the list's place, so listView must exist for its size
                // to be copied.
                RenderNoContentLayout();
                if (null != noContentText)
                {
                    noContentText.LowerToBottom();
                }
            }
        }

        private void RenderNoContentLayout()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            // Created once with the list's width, height and Y position so it fills the same area;
            // later calls only add it back and show it.
            if (null == noContentText)
            {
                AppsLogger.Log("no device text already shows", AppsLogger.LogLevel.LOG_ERROR);
                noContentText = new TextBox("C_TextBoxMultiLine_01");
                noContentText.Text = StoreResources.GetText("TV_SID_NO_CONTENT_FOUND");
                noContentText.UnitSizeWidth = listView.UnitSizeWidth;
                noContentText.UnitSizeHeight = listView.UnitSizeHeight;
                noContentText.UnitPositionY = listView.UnitPositionY;
                noContentText.VerticalAlign = VerticalAlignment.Center;
                noContentText.HorizontalAlign = HorizontalAlignment.Center;
                noContentText.Name = "NoContent";
                noContentText.BackgroundColor = Color.Transparent;
            }


            if (null != noContentText)
            {
                customerLayout.Add(noContentText);
                noContentText.Show();
            }
        }
    }

    enum BUTTON_TYPE
    {
        BUTTON_SELECT_ALL = 0,
        BUTTON_DELETE,
        BUTTON_CANCEL,
        BUTTON_MAX
    };
}
