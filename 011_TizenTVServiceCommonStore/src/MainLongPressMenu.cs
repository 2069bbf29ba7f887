/*
 * Implements a long-press context menu for one item in a horizontal download list. RenderView
 * builds a transparent full-screen layout holding a ListOption of action labels and attaches it to
 * the popup parent. UpdatePosition then places the list beside the pressed item, and ShowView
 * displays it, subscribes to mediator events and starts an auto-hide timer. UpdateListText
 * enables, disables or relabels rows from the item's current install, beta-test and develop-mode
 * state. A row press hides the menu and dispatches by row index to add-to-home or cancel, delete,
 * reinstall, details, inspector or leave. HideView undoes ShowView's subscriptions and restores
 * focus, and DestroyView disposes both views.
 */
using System;
using System.Collections.Generic;
using LitJson;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.Security;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.UIFW;
using StoreEventMed = Tizen.TV.Service.Flux.SAF.EventMediator;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// Holds state for one pressed item at a time: ItemModel, the list it came from and the widget
    /// to refocus. Expected call order is RenderView, then UpdatePosition and ShowView, then
    /// UpdateListText, with HideView and finally DestroyView.
    /// </summary>
    class MainLongPressMenu
    {
        /// <summary>
        /// Created by RenderContextMenu and set back to null by DestroyView; ShowView, HideView and
        /// CheckDataList do nothing while it is null.
        /// </summary>
        public ListOption ContextMenuList;
        /// <summary>
        /// Row labels built by GetText; its length is the row count before any beta "leave" row is
        /// appended, and CheckDataList compares NumOfItem against it.
        /// </summary>
        private string[] texts = new string[0];
        private string[] voiceControllTexts = new string[0];
        /// <summary>
        /// True between a successful ShowView and the next HideView; it stops ShowView from
        /// subscribing events twice and HideView from unsubscribing when nothing is shown.
        /// </summary>
        private bool isShowing = false;
        /// <summary>
        /// Set by OnInstallEvent once the download reaches 100 percent or installing starts; while
        /// true, UpdateItems disables the cancel row because it can no longer be used.
        /// </summary>
        private bool dimCancle = false;
        /// <summary>
        /// Set when the list was cut down to the single cancel row, so the next non-installing
        /// CheckDataList rebuilds the full list.
        /// </summary>
        private bool isMenuListCleared = false;
        /// <summary>
        /// List that owns the pressed item; it supplies the item's screen position and receives
        /// focus back when the saved focus widget is gone.
        /// </summary>
        private ListHEx downloadLinearView = null;
        /// <summary>
        /// Widget to refocus on HideView and to pass as the anchor for message boxes; replaced on
        /// every ShowView.
        /// </summary>
        private FluxViewEx lastFocusWidget = null;
        private Layout bgLayout = null;
        /// <summary>
        /// Auto-hide timer; only one exists at a time because StartTimer stops the previous one
        /// first.
        /// </summary>
        private Timer timer = null;
        /// <summary>
        /// Develop-mode state seen at construction or at the last CheckDevelopmode; a change sets
        /// bDevelopmodeChanged.
        /// </summary>
        private bool developmodeStatus = CommonStatusFunction.IsDevelopMode();
        private bool bDevelopmodeChanged = false;
        /// <summary>
        /// Index of the pressed item in its list, stored by UpdatePosition; stays -1 until
        /// UpdatePosition runs, so the KPI position would then read "0".
        /// </summary>
        private int lPItemIndex = -1;

        public ListItemModel ItemModel { get; set; }

        /// <summary>
        /// The focus widget given here is only a default, because ShowView overwrites it.
        /// </summary>
        public MainLongPressMenu(FluxViewEx lastFocusWidget = null)
        {
            this.lastFocusWidget = lastFocusWidget;
        }

        /// <summary>
        /// Must run before UpdatePosition, ShowView and HideView, which dereference
        /// downloadLinearView, bgLayout and ContextMenuList. The background must exist first
        /// because RenderContextMenu adds the list to it.
        /// </summary>
        public void RenderView(ListHEx linearView, ListItemModel model)
        {
            AppsLogger.Log("RenderView");
            downloadLinearView = linearView;
            ItemModel = model;

            // root
            RenderBGView();

            // context menu
            RenderContextMenu();

            AppsLogger.Log("this.contextMenuList.GetParent() = " + this.ContextMenuList.GetParent());
            // Attaches the background to the popup parent only once; the layout stays hidden until
            // ShowView shows it.
            if (this.bgLayout.GetParent() == null)
            {
                AppsLogger.Log("ShowView Add Parent");
                CommonFunctions.GetPopupParent().Add(this.bgLayout);
            }
        }

        /// <summary>
        /// Does nothing unless the menu exists and is showing, so the timer, Back key and several
        /// events can all call it without harm.
        /// </summary>
        public void HideView()
        {
            AppsLogger.Log("HideView");
            if (ContextMenuList != null)
            {
                if (isShowing == true)
                {
                    PopupController.NotifyPopupHide(CommonDefines.PopupType.ContextMenu);
                    DimView.Instance.DestroyDim();
                    StopTimer();
                    this.bgLayout.Hide();
                    this.ContextMenuList.Hide();
                    // Moves the list's focus back to row 0 so the next ShowView starts on the
                    // first row.
                    StoreFocusController.SetOptionListFocus(this.ContextMenuList, 0);
                    // Lowers the popup parent that ShowView raised, so the underlying view is on
                    // top again.
                    CommonFunctions.GetPopupParent().LowerToBottom();
                    isShowing = false;

                    // Removes the same four subscriptions ShowView added; the install key is
                    // rebuilt from ItemModel.Id, so ItemModel must not change while the menu is
                    // shown or that listener stays registered.
                    StoreEventMed.Remove("EVENT_DEACTIVE_HIDE_POPUP", OnDeactiveHide);
                    StoreEventMed.Remove("EVENT_ID_" + ItemModel?.Id, OnInstallEvent);
                    StoreEventMed.Remove("EVENT_PRESSDIM_HIDE_MENU", OnDeactiveHide);
                    StoreEventMed.Remove("EVENT_BETATEST_APP_TARGET_GRPUP_TYPE_CHANGED", OnBetaAppTargetTypeChanged);
                    this.downloadLinearView.StateSelectEnabled = false;

                    // If the saved widget still has a focus target, focus returns there; if that
                    // target is gone (the pressed list item was deleted), focus goes to the
                    // download list with -1, -1 passed as row and column.
                    if (this.lastFocusWidget != null && this.lastFocusWidget.FocusWidget != null)
                    {
                        StoreFocusController.SetFocus(this.lastFocusWidget.FocusWidget);
                    }
                    else if (this.lastFocusWidget != null && this.lastFocusWidget.FocusWidget == null)
                    {
                        AppsLogger.Log("downloaded list item was deleted");
                        StoreFocusController.SetListFocus(this.downloadLinearView, -1, -1);
                    }
                }
            }
        }

        /// <summary>
        /// Requires RenderView to have run; otherwise ContextMenuList is null and nothing happens.
        /// A second call while showing only replaces lastFocusWidget.
        /// </summary>
        public void ShowView(ListItemModel model, FluxViewEx FocusWidget)
        {
            AppsLogger.Log("");

            lastFocusWidget = FocusWidget;

            if (this.ContextMenuList != null && isShowing == false)
            {
                PopupController.NotifyPopupShow(CommonDefines.PopupType.ContextMenu, null);
                ItemModel = model;
                this.bgLayout.Show();
                // The background and the list are both raised, then the popup parent, so the menu
                // is drawn above the page behind it.
                this.bgLayout.RaiseToTop();
                this.ContextMenuList.Show();
                this.ContextMenuList.RaiseToTop();
                CommonFunctions.UpdateLayout(CommonFunctions.GetPopupParent(), "");
                CommonFunctions.GetPopupParent().RaiseToTop();
                isShowing = true;
                // Starts the 20 second auto-hide; OnKeyPressed restarts it on every key, so the
                // menu closes only after that long without key input.
                this.StartTimer();
                StoreEventMed.On("EVENT_DEACTIVE_HIDE_POPUP", OnDeactiveHide);
                // Subscribes to install events for this app only; OnInstallEvent also checks the
                // appID inside the payload.
                StoreEventMed.On("EVENT_ID_" + ItemModel.Id, OnInstallEvent);
                StoreEventMed.On("EVENT_PRESSDIM_HIDE_MENU", OnDeactiveHide);
                StoreEventMed.On("EVENT_BETATEST_APP_TARGET_GRPUP_TYPE_CHANGED", OnBetaAppTargetTypeChanged);
            }
        }

        /// <summary>
        /// Relabels and re-enables rows when the beta target group changes while the menu is open.
        /// </summary>
        private void OnBetaAppTargetTypeChanged(object para)
        {
            AppsLogger.Log("");
            UpdateListText();
        }

        /// <summary>
        /// Safe to call more than once, because each view is nulled after disposal. Afterwards
        /// RenderView must run again before the menu can be shown.
        /// </summary>
        public void DestroyView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log("");
            if (null != this.ContextMenuList)
            {
                ContextMenuList.KeyEvent -= OnKeyPressed;
                ContextMenuList.ItemClickEvent -= OnContextMenuListItemPress;
                ContextMenuList.ListEvent -= OnListEvent;
                // Removes the install listener in case DestroyView runs while the menu is still
                // showing.
                StoreEventMed.Remove("EVENT_ID_" + ItemModel?.Id, OnInstallEvent);
                CommonFunctions.ComponentDispose(this.ContextMenuList);
                ContextMenuList = null;
            }

            if (null != this.bgLayout)
            {
                CommonFunctions.ComponentDispose(this.bgLayout);
                bgLayout = null;
            }
        }

        /// <summary>
        /// Places the list beside the item at itemIndex in row 0 of the download list.
        /// itemScaleValue is the focused item's zoom factor: the extra width from scaling is split
        /// evenly on both sides, so half of it is subtracted from the unscaled position.
        /// </summary>
        public void UpdatePosition(int itemIndex, float itemScaleValue)
        {
            AppsLogger.Log("itemScaleValue = " + itemScaleValue);
            Vector2 position = this.downloadLinearView.GetItemScreenPosition2D(0, itemIndex);
            this.lPItemIndex = itemIndex;
            AppsLogger.Log("UpdatePosition, position.x = " + position?.X + ", position.y = " + position?.Y);
            // Example: if the item width converts to 200 px and itemScaleValue is 1.1, the scaled
            // width is 220, offset is 20, and both coordinates move back by Math.Ceiling(20) / 2 =
            // 10 px.
            float downloadItemW_Pix = DisplayMetrics.Instance.UnitToPixel(OSDDefines.MAIN_DOWNLOAD_ITEM_W) * (float)(itemScaleValue);
            float offset = downloadItemW_Pix - DisplayMetrics.Instance.UnitToPixel(OSDDefines.MAIN_DOWNLOAD_ITEM_W);
            AppsLogger.Log("downloadItemW_Pix :" + downloadItemW_Pix + ",offset =" + offset);
            int unitX = 0;
            int pixelX = 0;
            float pixelY = 0;

            if (position != null)
            {
                // On flip products the window header gap is also subtracted from x, and header
                // height plus gap from y, so the menu lines up with the content below the header.
                if (CommonStatusFunction.IsFlipProduct())
                {
                    pixelX = (int)(position.X - DisplayMetrics.Instance.UnitToPixel(OSDDefines.DESKTOP_WINDOW_HEADER_GAP) - Math.Ceiling(offset) / 2);
                }
                else
                {
                    pixelX = (int)(position.X - Math.Ceiling(offset) / 2);
                }

                if (CommonStatusFunction.IsFlipProduct())
                {
                    pixelY = (int)(position.Y - DisplayMetrics.Instance.UnitToPixel(OSDDefines.DESKTOP_WINDOW_HEADER_UINT_HEIGHT + OSDDefines.DESKTOP_WINDOW_HEADER_GAP) - Math.Ceiling(offset) / 2);
                }
                else
                {
                    pixelY = (int)(position.Y - Math.Ceiling(offset) / 2);
                }

                // Only X is converted to units; Y stays in pixels and is later assigned through
                // PositionY. If the position is null, both stay 0.
                unitX = DisplayMetrics.Instance.PixelToUnit(pixelX);
                AppsLogger.Log("unitX = " + unitX + ", pixelY =" + pixelY);
            }

            AppsLogger.Log("contextMenuList :" + this.ContextMenuList);
            if (this.ContextMenuList != null)
            {
                // In reversed layout the list sits to the left of the item, its own width plus 1
                // unit away. Otherwise it starts 2 units past the item's right edge.
                if (DeviceInfo.Instance.IsReversed)
                {
                    this.ContextMenuList.UnitPositionX = unitX - OSDDefines.LONG_PRESS_POPUP_WIDTH - 1;
                }
                else
                {
                    this.ContextMenuList.UnitPositionX = unitX + OSDDefines.MAIN_DOWNLOAD_ITEM_W + 2;
                }
                this.ContextMenuList.PositionY = pixelY;
                AppsLogger.Log("end ");
            }
        }

        /// <summary>
        /// Transparent, non-focusable full-screen container, so the list can be positioned
        /// absolutely anywhere on screen.
        /// </summary>
        private void RenderBGView()
        {
            AppsLogger.Log("");
            // An absolute layout is used because UpdatePosition sets the list's coordinates
            // directly.
            this.bgLayout = new Layout(LayoutTypes.ABSOLUTE_LAYOUT);
            this.bgLayout.BackgroundColor = Color.Transparent;
            this.bgLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            this.bgLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            this.bgLayout.LayoutParam.ExpandWidthToUIArea = true;
            this.bgLayout.LayoutParam.Align = Aligns.CENTER_HORIZ_VERT;
            this.bgLayout.Focusable = false;
        }

        /// <summary>
        /// Builds the list with the full label set and wires key, click and focus handlers;
        /// DestroyView unwires the same three.
        /// </summary>
        private void RenderContextMenu()
        {
            AppsLogger.Log("");

            List<ListOption.ItemData> dataList = InitDataList();
            this.ContextMenuList = new ListOption("P_ListOption_01");

            // The height fits four rows plus an offset. CheckDataList shrinks it to one row for
            // the cancel-only list and restores it when rebuilding.
            this.ContextMenuList.UnitSize = new UnitSize(OSDDefines.LONG_PRESS_POPUP_WIDTH, OSDDefines.LONG_PRESS_POPUP_ITEM_HEIGHT * 4 + OSDDefines.LONG_PRESS_POPUP_ITEM_OFFSET);
            this.ContextMenuList.BackgroundColor = Color.Transparent;
            this.ContextMenuList.Padding = new Extents(OSDDefines.LIST_OPTION_PADDING_LEFT, OSDDefines.LIST_OPTION_PADDING_RIGHT,
                OSDDefines.LIST_OPTION_PADDING_TOP, OSDDefines.LIST_OPTION_PADDING_BOTTOM);
            this.ContextMenuList.Name = "ContextMenuPopup.List";
            this.ContextMenuList.ItemHeight = OSDDefines.LONG_PRESS_POPUP_ITEM_HEIGHT;
            this.ContextMenuList.ItemDividerEnabled = true;
            AppsLogger.Log("1111");
            AppsLogger.Log("after add data,dataList.Count = " + dataList.Count);
            this.ContextMenuList.AddData(dataList);
            this.ContextMenuList.KeyEvent += OnKeyPressed;
            this.ContextMenuList.ItemClickEvent += OnContextMenuListItemPress;
            this.ContextMenuList.ListEvent += OnListEvent;

            this.bgLayout.Add(this.ContextMenuList);
            this.ContextMenuList.UpdateLayout();
            AppsLogger.Log("end");
        }

        /// <summary>
        /// Fills texts with the base labels: add-to-home (Wall wording when supported), delete,
        /// reinstall and view details, in that order. The order must match the index switches in
        /// OnContextMenuListItemPress and UpdateItems.
        /// </summary>
        private void GetText()
        {
            AppsLogger.Log("");
            bool bNeeded = false;
            AppsLogger.Log("beNeeded : " + bNeeded);

            // When the five-label branch is taken, "Open With Inspector" becomes row 4;
            // UpdateItems recognises that row by this exact literal.
            if (bNeeded)
            {
                texts = new string[5]
                {
                    CommonStatusFunction.IsTheWallSupport() ? StoreResources.GetText("WALL_SID_ADD_TO_HOME") : StoreResources.GetText("COM_TV_SID_ADD_TO_HOME"),
                    StoreResources.GetText("COM_SID_DELETE"),
                    StoreResources.GetText("TV_SID_REINSTALL"),
                    StoreResources.GetText("TV_SID_VIEW_DETAILS"),
                    "Open With Inspector"
                };
            }
            else
            {
                texts = new string[4]
                {
                    CommonStatusFunction.IsTheWallSupport() ? StoreResources.GetText("WALL_SID_ADD_TO_HOME") : StoreResources.GetText("COM_TV_SID_ADD_TO_HOME"),
                    StoreResources.GetText("COM_SID_DELETE"),
                    StoreResources.GetText("TV_SID_REINSTALL"),
                    StoreResources.GetText("TV_SID_VIEW_DETAILS")
                };
            }
        }

        /// <summary>
        /// Refreshes texts and turns each label into a list item with only MainText set, keeping
        /// the texts order.
        /// </summary>
        private List<ListOption.ItemData> InitDataList()
        {
            AppsLogger.Log("InitDataList");
            GetText();
            AppsLogger.Log("texts.Length : " + texts.Length);
            List<ListOption.ItemData> dataList = new List<ListOption.ItemData>();
            for (int i = 0; i < texts.Length; i++)
            {
                ListOption.ItemData item = new ListOption.ItemData();
                item.MainText = texts[i];
                dataList.Add(item);
            }

            AppsLogger.Log("InitDataList end");
            return dataList;
        }

        /// <summary>
        /// Makes the list rows match the app's state. While the app installs, the list is a single
        /// cancel row. Otherwise the full list is restored when needed, and a "leave" row is added
        /// or removed at the end according to beta-test status.
        /// </summary>
        private void CheckDataList()
        {
            AppsLogger.Log("");
            if (this.ContextMenuList == null)
            {
                return;
            }
            // The cancel row is at index 0, and the press handler sends index 0 to
            // OnPressAddToHome, which cancels the install when the app is installing.
            if (WasWrapper.IsInstallingApp(this.ItemModel.Id))
            {
                AppsLogger.Log("00000");
                this.ContextMenuList.UnitSizeHeight = OSDDefines.LONG_PRESS_POPUP_ITEM_HEIGHT + OSDDefines.LONG_PRESS_POPUP_ITEM_OFFSET;
                isMenuListCleared = true;
                List<ListOption.ItemData> dataList = new List<ListOption.ItemData>();
                ListOption.ItemData item = new ListOption.ItemData();
                item.MainText = StoreResources.GetText("COM_SID_CANCEL");
                dataList.Add(item);
                this.ContextMenuList.ResetData(dataList);
                this.ContextMenuList.ItemDividerEnabled = true;
                this.ContextMenuList.UpdateLayout();
                AppsLogger.Log("data count : " + this.ContextMenuList.NumOfItem);
            }
            else
            {
                AppsLogger.Log("IsMenuListCleared :" + isMenuListCleared + ",bDevelopmodeChanged :" + bDevelopmodeChanged);
                // Rebuilds the full list only when it was cut to the cancel row or develop mode
                // changed, then clears both flags so later calls skip the rebuild.
                if (isMenuListCleared || bDevelopmodeChanged)
                {
                    AppsLogger.Log("111111");
                    isMenuListCleared = false;
                    bDevelopmodeChanged = false;
                    this.ContextMenuList.UnitSizeHeight = OSDDefines.LONG_PRESS_POPUP_ITEM_HEIGHT * 4 + OSDDefines.LONG_PRESS_POPUP_ITEM_OFFSET;
                    List<ListOption.ItemData> dataList = InitDataList();

                    AppsLogger.Log("dataList.Count :" + dataList.Count);
                    this.ContextMenuList.ResetData(dataList);
                    this.ContextMenuList.UpdateLayout();
                }
                AppsLogger.Log("dataCount:" + this.ContextMenuList.NumOfItem + ",texts.Length : " + texts.Length);
                // Any row beyond texts.Length can only be the appended "leave" row, so it is
                // removed when the app is no longer a beta-test app.
                if (this.ContextMenuList.NumOfItem > texts.Length && !BetaTestDataManager.Instance.IsBetaTestApp(ItemModel.Id))
                {
                    AppsLogger.Log("this app is not beta test app, need remove 'leave'.");
                    this.ContextMenuList.RemoveData(this.ContextMenuList.NumOfItem - 1, 1);
                }
                // Appends "leave" at index texts.Length only when the app is a beta-test app with
                // its beta version installed and the row is not already there. This keeps at most
                // one such row.
                if (this.ContextMenuList.NumOfItem == texts.Length && BetaTestDataManager.Instance.IsBetaTestApp(ItemModel.Id) && BetaTestDataManager.Instance.IsBetaVersionInstalled(ItemModel.Id))
                {
                    AppsLogger.Log("this app is beta test app, need add 'leave'.");
                    ListOption.ItemData item = new ListOption.ItemData();
                    item.MainText = StoreResources.GetText("COM_SID_BCW_CCOCT_LEAVE");
                    this.ContextMenuList.AddData(item);
                }
            }
            AppsLogger.Log("CheckDataList end, dataCount: " + this.ContextMenuList.NumOfItem);
        }

        /// <summary>
        /// XOR is true only when the saved and current develop-mode states differ; the new state is
        /// stored and the change flag is left for CheckDataList to use.
        /// </summary>
        private void CheckDevelopmode()
        {
            AppsLogger.Log("");
            bool status = CommonStatusFunction.IsDevelopMode();
            AppsLogger.Log("developmodeStatus :" + developmodeStatus
                + ",status :" + status
                + ", (developmodeStatus ^ status) : " + (developmodeStatus ^ status));
            if (developmodeStatus ^ status)
            {
                developmodeStatus = status;
                bDevelopmodeChanged = true;
            }
        }

        /// <summary>
        /// Every key event, down or up, restarts the auto-hide timer.
        /// </summary>
        private bool OnKeyPressed(object source, View.KeyEventArgs e)
        {
            AppsLogger.Log("");
            StartTimer();
            if (e.Key.State == Key.StateType.Down)
            {
                AppsLogger.Log("OnKeyPressed e.Key.KeyPressedName = " + e.Key.KeyPressedName);
                if (e.Key.KeyPressedName == ("XF86Back"))
                {
                    AppsLogger.Log("press XF86Back key");
                    HideView();
                }
                // All key-down events are consumed so they do not reach views behind the menu;
                // only Back hides it.
                return true;
            }

            return false;
        }

        /// <summary>
        /// Builds the KPI detail sent with each menu action: the app id, the 1-based position from
        /// lPItemIndex (index 2 gives "3"), and "y" or "n" for sign-in state, where only login
        /// state 0 gives "n".
        /// </summary>
        private JsonData SetKpiDesOnMainContextMenu()
        {
            AppsLogger.Log(" ");
            JsonData kpiDes = new JsonData();
            kpiDes["appid"] = ItemModel.Id;
            kpiDes["appposition"] = (this.lPItemIndex + 1).ToString();
            if (SSOWrapper.GetSSOLoginState() == 0)
            {
                kpiDes["ssostatus"] = "n";
            }
            else
            {
                kpiDes["ssostatus"] = "y";
            }

            return kpiDes;
        }

        /// <summary>
        /// Reads the focused row on FocusChanged and speaks it through PlayVoiceGuide.
        /// </summary>
        private void OnListEvent(object sender, ListBase.ListEventArgs e)
        {
            if (this.ContextMenuList == null)
            {
                return;
            }

            if (e.EventType == ListBase.ListEventType.FocusChanged)
            {
                AppsLogger.Log("ContextMenuList focus change");
                // For focus changes the payload is an object array whose second element is the
                // newly focused row view.
                var itemData = ((object[])e.data)[1];
                var textItem = itemData as Tizen.TV.FLUX.Component.Component;
                // Speaks only when the row is a Component and event parameters 2 and 3 are both
                // set (not -1).
                if (e.param[2] != -1 && e.param[3] != -1 && textItem != null && e.param[2] != -1 && e.param[3] != -1)
                {
                    PlayVoiceGuide(((object[])e.data)[1]);
                }
            }
        }

        /// <summary>
        /// Speaks "label,button", adding ",disabled" when the row is disabled, and returns early
        /// when TTS is off. A non-TextTileSingleLine row still speaks the button words with an
        /// empty label.
        /// </summary>
        private void PlayVoiceGuide(object data)
        {
            AppsLogger.Log("");
            if (!DeviceInfo.Instance.TTSOn)
            {
                AppsLogger.Log("TTS is off");
                return;
            }
            TextTileSingleLine item = data as TextTileSingleLine;
            global::System.Text.StringBuilder speakTextBuffer = new global::System.Text.StringBuilder();
            speakTextBuffer.Append(item?.MainText).Append(",").Append(StoreResources.GetText("TV_SID_BUTTON"));
            if (item != null && item.Disabled)
            {
                speakTextBuffer.Append(",").Append(StoreResources.GetText("TV_SID_DISABLED"));
            }

            VoiceGuideMgr.Instance.VoiceGuide(speakTextBuffer.ToString(), false);
        }

        /// <summary>
        /// Hides the menu first, then maps the pressed row index to its action. Index 0 means
        /// cancel while installing and add-to-home otherwise. Indexes 4 and 5 are told apart by
        /// label, since "leave" sits at 4 or 5 depending on how many base labels exist.
        /// </summary>
        public void OnContextMenuListItemPress(object sender, ListBase.ItemClickEventArgs e)
        {
            AppsLogger.Log(" itemIndex :" + e.ItemIndex + ",sender:" + sender);
            Tizen.TV.FLUX.Component.Component textItem = e.ItemView;
            AppsLogger.Log(" textItem :" + textItem);
            if (textItem == null)
            {
                AppsLogger.Log(" textItem is null ");
                return;
            }
            HideView();
            // The app model can be null; add-to-home, reinstall and inspector then return without
            // acting.
            AppModel pressedAppModel = AppModelContainer.GetAppModel(ItemModel.Id);

            switch (e.ItemIndex)
            {
                default:
                    {
                        break;
                    }
                case 0:
                    {
                        OnPressAddToHome(e.ItemIndex, pressedAppModel);
                        break;
                    }
                case 1:
                    {
                        OnPressDelete(textItem);
                        break;
                    }
                case 2:
                    {
                        OnPressReinstall(textItem, pressedAppModel);
                        break;
                    }
                case 3:
                    {
                        OnPressViewDetail(textItem);
                        break;
                    }
                // With four base labels, row 4 can only be "leave". With five, row 4 is the
                // inspector and row 5 is "leave", so the label is compared rather than the index
                // alone.
                case 4:
                    {
                        var item = textItem as TextTileSingleLine;
                        if (null != item)
                        {
                            if (item.MainText.Equals(StoreResources.GetText("COM_SID_BCW_CCOCT_LEAVE")))
                            {
                                CommonOperation.OnPressLeave(textItem, ItemModel, pressedAppModel);
                            }
                            else
                            {
                                OnPressInspector(textItem, pressedAppModel);
                            }
                        }
                        else
                        {
                            OnPressInspector(textItem, pressedAppModel);
                        }

                        break;
                    }
                // Row 5 exists only with five base labels plus the appended "leave" row.
                case 5:
                    {
                        var item = textItem as TextTileSingleLine;
                        if (null != item)
                        {
                            if (item.MainText.Equals(StoreResources.GetText("COM_SID_BCW_CCOCT_LEAVE")))
                            {
                                CommonOperation.OnPressLeave(textItem, ItemModel, pressedAppModel);
                            }
                        }

                        break;
                    }
            }
        }

        /// <summary>
        /// Stores the app's Tizen id under CommonDefines.DB_INSPECT through VconfWrapper, then
        /// launches the pressed item's app id. Nothing happens for a disabled row or an empty Tizen
        /// id.
        /// </summary>
        private void OnPressInspector(Tizen.TV.FLUX.Component.Component textItem, AppModel model)
        {
            AppsLogger.Log("");
            if (textItem == null || model == null)
            {
                return;
            }
            if (textItem.Disabled)
            {
                AppsLogger.Log(" Open With Inspector is Disabled ");
                return;
            }
            string inspectId = model.app_tizen_id;
            AppsLogger.Log("inspectId : " + inspectId);
            if (inspectId != null && inspectId.Length > 0)
            {
                VconfWrapper.SetString(CommonDefines.DB_INSPECT, inspectId);
                LaunchWrapper.LaunchApp(ItemModel.Id, "", "");
            }
            AppsLogger.Log("vconf value : " + VconfWrapper.GetString(CommonDefines.DB_INSPECT));
        }

        /// <summary>
        /// The KPI event is logged even when the row is disabled or the network check fails.
        /// </summary>
        private void OnPressViewDetail(Tizen.TV.FLUX.Component.Component textItem)
        {
            AppsLogger.Log("");
            if (textItem == null)
            {
                return;
            }
            AppsKPILogger.AddEventLog("LPVIEWDETAILS", SetKpiDesOnMainContextMenu());
            if (!textItem.Disabled)
            {
                // CheckNetWork is called with true and lastFocusWidget; when it returns false, the
                // method stops without navigating.
                if (!NetWorkWrapper.CheckNetWork(lastFocusWidget, true))
                {
                    return;
                }
                ViewInfo viewInfo = new ViewInfo();
                viewInfo.navigateViewInfo.ParentView = CommonFunctions.GetRootParent();
                viewInfo.navigateViewInfo.ViewID = "DetailView";
                AppsViewInfo parentViewInfo = new AppsViewInfo();
                // The widget focused now is saved as the current view's parameter, so it can be
                // focused again after returning from the detail view.
                parentViewInfo.FocusWidget = StoreFocusController.GetFocus();
                parentViewInfo.FocusWidgetID = parentViewInfo.FocusWidget?.Name;

                AppsViewInfo appsViewInfo = new AppsViewInfo();
                appsViewInfo.AppID = this.ItemModel.Id;
                viewInfo.currentViewInfo.Parameter = parentViewInfo;
                viewInfo.navigateViewInfo.Parameter = appsViewInfo;
                Router.GetInstance().Navigate("DetailView", viewInfo);
            }
            else
            {
                AppsLogger.Log("view details");
                // A disabled row shows a message box saying the app has no details instead of
                // navigating.
                JsonData data = new JsonData();
                data["msgBoxType"] = 26;
                data["title"] = StoreResources.GetText("TV_SID_VIEW_DETAILS");
                data["contentText"] = StoreResources.GetText("COM_TV_SID_APP_HAS_NOT_DETAILS");
                PopupController.ShowPopup(CommonDefines.PopupType.MessageBox, lastFocusWidget, data);
            }
        }

        /// <summary>
        /// Same as OnPressReinstall, except that while the app is installing it logs a cancel KPI
        /// and cancels the install instead of reinstalling.
        /// </summary>
        private void OnPressReinstallOfLFD(Tizen.TV.FLUX.Component.Component textItem, AppModel model)
        {
            AppsLogger.Log("OnPressReinstallOfLFD : " + textItem?.Disabled);
            if (textItem == null || model == null)
            {
                return;
            }
            AppsKPILogger.AddEventLog("LPREINSTALL", SetKpiDesOnMainContextMenu());
            if (WasWrapper.IsInstallingApp(ItemModel.Id))
            {
                AppsKPILogger.AddEventLog("LPCANCEL", SetKpiDesOnMainContextMenu());
                InstallWrapper.CancelInstallApp(ItemModel.Id);
            }
            else if (!textItem.Disabled)
            {
                if (!NetWorkWrapper.CheckNetWork(lastFocusWidget, true))
                {
                    return;
                }
                string iconUrl = model.AppIconUrl;
                InstallMgr.InstallApp(ItemModel.Id, ItemModel.MainText, model.app_size, false, iconUrl, null, true);
            }
            else
            {
                AppsLogger.Log("can't Reinstall");
                JsonData data = new JsonData();
                data["msgBoxType"] = 26;
                data["title"] = StoreResources.GetText("TV_SID_REINSTALL");
                data["contentText"] = StoreResources.GetText("COM_TV_SID_APP_CANNOT_REINSTALLED");
                PopupController.ShowPopup(CommonDefines.PopupType.MessageBox, lastFocusWidget, data);
            }
        }

        /// <summary>
        /// An enabled row reinstalls the app from its model's size and icon URL once the network
        /// check passes; a disabled row shows a "cannot be reinstalled" message box.
        /// </summary>
        private void OnPressReinstall(Tizen.TV.FLUX.Component.Component textItem, AppModel model)
        {
            AppsLogger.Log("");
            if (textItem == null || model == null)
            {
                return;
            }
            AppsKPILogger.AddEventLog("LPREINSTALL", SetKpiDesOnMainContextMenu());
            if (!textItem.Disabled)
            {
                if (!NetWorkWrapper.CheckNetWork(lastFocusWidget, true))
                {
                    return;
                }
                string iconUrl = model.AppIconUrl;
                InstallMgr.InstallApp(ItemModel.Id, ItemModel.MainText, model.app_size, false, iconUrl, null, true);
            }
            else
            {
                AppsLogger.Log("can't Reinstall");
                JsonData data = new JsonData();
                data["msgBoxType"] = 26;
                data["title"] = StoreResources.GetText("TV_SID_REINSTALL");
                data["contentText"] = StoreResources.GetText("COM_TV_SID_APP_CANNOT_REINSTALLED");
                PopupController.ShowPopup(CommonDefines.PopupType.MessageBox, lastFocusWidget, data);
            }
        }

        /// <summary>
        /// An enabled row opens a delete confirmation message box for a one-element app list
        /// holding only this app id; a disabled row opens a different message box type.
        /// </summary>
        private void OnPressDelete(Tizen.TV.FLUX.Component.Component textItem)
        {
            AppsLogger.Log("");
            if (textItem == null)
            {
                return;
            }
            AppsKPILogger.AddEventLog("LPDELETEAPP", SetKpiDesOnMainContextMenu());
            if (!textItem.Disabled)
            {
                AppsLogger.Log("delete App?");
                JsonData data = new JsonData();
                data["msgBoxType"] = 12;
                data["app_title"] = ItemModel.MainText;
                data["app_list"] = new JsonData();
                data["app_list"].SetJsonType(JsonType.ARRAY);
                JsonData item = new JsonData();
                item["app_id"] = ItemModel.Id;
                data["app_list"].Add(item);
                // No anchor widget is passed to this confirmation, unlike the other message boxes
                // here, which use lastFocusWidget.
                PopupController.ShowPopup(CommonDefines.PopupType.MessageBox, null, data);
            }
            else
            {
                AppsLogger.Log("can't delete App");
                JsonData data = new JsonData();
                data["msgBoxType"] = 27;
                PopupController.ShowPopup(CommonDefines.PopupType.MessageBox, lastFocusWidget, data);
            }
        }

        /// <summary>
        /// Row 0 means cancel while the app installs, so the install state is checked again at
        /// press time rather than trusting the label.
        /// </summary>
        private void OnPressAddToHome(int index, AppModel model)
        {
            AppsLogger.Log("");
            if (model == null)
            {
                return;
            }
            if (WasWrapper.IsInstallingApp(ItemModel.Id))
            {
                AppsKPILogger.AddEventLog("LPCANCEL", SetKpiDesOnMainContextMenu());
                InstallWrapper.CancelInstallApp(ItemModel.Id);
            }
            else
            {
                AppsKPILogger.AddEventLog("LPADDTOHOME", SetKpiDesOnMainContextMenu());
                CommonOperation.AddToHome(ItemModel.Id, ItemModel.MainText, model.AppIconUrl, lastFocusWidget);
            }
        }

        /// <summary>
        /// Refreshes the rows after develop mode or app state may have changed: first the row set
        /// is adjusted, then each remaining row is enabled or relabelled. Needs ContextMenuList to
        /// exist.
        /// </summary>
        public void UpdateListText()
        {
            AppsLogger.Log(" UpdateListText");
            CheckDevelopmode();
            CheckDataList();
            int size = ContextMenuList.NumOfItem;
            AppsLogger.Log("itemCount: " + size);
            for (int i = 0; i < size; i++)
            {
                UpdateItems(i);
            }
        }

        /// <summary>
        /// Sets the enabled state and, for row 0, the label of one row. Rows 1 to 3 map to option
        /// codes 1, 4 and 5 passed to CommonOperation.CheckOptionAvailable; a row whose option is
        /// unavailable is disabled.
        /// </summary>
        private void UpdateItems(int index)
        {
            AppsLogger.Log(" UpdateItems index:" + index);
            if (ItemModel == null || this.ContextMenuList == null)
            {
                AppsLogger.Log(" UpdateItems, ItemModel/contextMenuList undefined");
                return;
            }
            bool stateEnable = false;
            switch (index)
            {
                default:
                    {
                        break;
                    }
                case 1:
                    {
                        stateEnable = CommonOperation.CheckOptionAvailable(1, ItemModel);
                        this.ContextMenuList.DisableItem(index, !stateEnable);
                        break;
                    }
                case 2:
                    {
                        stateEnable = CommonOperation.CheckOptionAvailable(4, ItemModel);
                        this.ContextMenuList.DisableItem(index, !stateEnable);
                        break;
                    }
                case 3:
                    {
                        stateEnable = CommonOperation.CheckOptionAvailable(5, ItemModel);
                        this.ContextMenuList.DisableItem(index, !stateEnable);
                        break;
                    }
                // Row 0 is either the cancel row during install or the add-to-home row.
                case 0:
                    {
                        if (WasWrapper.IsInstallingApp(ItemModel.Id))
                        {
                            // Cancel is disabled once dimCancle is set by a finished download or a
                            // running install, and enabled otherwise.
                            if (dimCancle)
                            {
                                AppsLogger.Log("dim cancle");
                                this.ContextMenuList.DisableItem(index, true);
                            }
                            else
                            {
                                AppsLogger.Log("not dim cancle");
                                this.ContextMenuList.DisableItem(index, false);
                            }
                        }
                        else
                        {
                            AppsLogger.Log("add to home");
                            stateEnable = CommonOperation.CheckOptionAvailable(0, ItemModel);
                            AppsLogger.Log(" bAvailable :" + stateEnable);
                            if (!stateEnable)
                            {
                                // For built-in apps that cannot be added, the label is still
                                // replaced with the product-specific wording before the row is
                                // disabled.
                                if (BetaTestDataManager.Instance.BuiltInAppDictionary.ContainsKey(ItemModel.Id))
                                {
                                    string content = StoreResources.GetText("COM_TV_SID_ADD_TO_HOME");
                                    if (CommonStatusFunction.IsLFDModel())
                                    {
                                        if (CommonStatusFunction.IsFlipProduct())
                                        {
                                            content = StoreResources.GetText("COM_SID_B2BAPPS_CDAPR_ADD_TO_TASK_BAR");
                                        }
                                        else
                                        {
                                            content = StoreResources.GetText("COM_SID_HELP_ADDTOFAVORITES_KR_FAV");
                                        }
                                    }

                                    var item = new ListOption.ItemData();
                                    item.MainText = content;
                                    this.ContextMenuList.UpdateData(index, item);
                                }

                                this.ContextMenuList.DisableItem(index, true);
                            }
                            else
                            {
                                AppsLogger.Log("not hotel mode");
                                bool bAddHome = false;
                                bool isDeleteAvailable = false;
                                // bAddHome reports whether the app can still be added; the row is
                                // disabled when it cannot, and on Wall products the label switches
                                // to the "added" wording.
                                CommonOperation.IsAvailableAddToHome(ItemModel.Id, out bAddHome, out isDeleteAvailable);
                                AppsLogger.Log(" set stateEnable as " + bAddHome);

                                var item = new ListOption.ItemData();
                                if (CommonStatusFunction.IsTheWallSupport())
                                {
                                    item.MainText = bAddHome ? StoreResources.GetText("WALL_SID_ADD_TO_HOME") : StoreResources.GetText("WALL_SID_ADDED_HOME");
                                }
                                else if (CommonStatusFunction.IsLFDModel())
                                {
                                    if (CommonStatusFunction.IsFlipProduct())
                                    {
                                        item.MainText = StoreResources.GetText("COM_SID_B2BAPPS_CDAPR_ADD_TO_TASK_BAR");
                                    }
                                    else
                                    {
                                        item.MainText = StoreResources.GetText("COM_SID_HELP_ADDTOFAVORITES_KR_FAV");
                                    }
                                }
                                else
                                {
                                    // On products that are neither Wall nor LFD, the label comes
                                    // from the app's widget category and id.
                                    item.MainText = CommonOperation.GetAppTargetCategory(ItemModel.AppWidgeCategory, ItemModel.Id, bAddHome);
                                }

                                this.ContextMenuList.UpdateData(index, item);
                                this.ContextMenuList.DisableItem(index, !bAddHome);
                            }
                        }
                        break;
                    }
                case 4:
                    {
                        // Acts only when row 4 is the inspector row, identified by its literal
                        // label; otherwise row 4 is "leave" and is left as it is.
                        if (texts.Length > 4 && texts[index].Equals("Open With Inspector"))
                        {
                            // The inspector is disabled for built-in apps and for two fixed app
                            // ids, and enabled for every other app.
                            if (BetaTestDataManager.Instance.BuiltInAppDictionary.ContainsKey(ItemModel.Id)
                                || ItemModel.Id.Equals("3202106024199")
                                || ItemModel.Id.Equals("Ja2mti1oVw.PSBWebApp"))
                            {
                                this.ContextMenuList.DisableItem(index, true);
                            }
                            else
                            {
                                this.ContextMenuList.DisableItem(index, false);
                            }

                            AppsLogger.Log("develop mode for inspector");
                        }
                        break;
                    }
            }
        }

        #region timer
        /// <summary>
        /// Replaces any running timer with a new one, so calling it repeatedly only pushes the hide
        /// time back. The default is 20000 ms.
        /// </summary>
        public void StartTimer(uint millisecond = 20000)
        {
            StopTimer();
            AppsLogger.Log("CreateTimer! ");
            timer = new Timer(millisecond);
            timer.Tick += TimerTick;
            timer.Start();
        }

        public void StopTimer()
        {
            if (timer != null)
            {
                timer.Stop();
                timer.Tick -= TimerTick;
                timer.Dispose();
                timer = null;
            }
        }

        /// <summary>
        /// Returning false stops the timer after one tick; the menu is hidden once and StartTimer
        /// must be called again for another timeout.
        /// </summary>
        bool TimerTick(object source, EventArgs e)
        {
            AppsLogger.Log("");
            HideView();
            return false;
        }
        #endregion

        /// <summary>
        /// Handles both the deactivation and dim-press events; they are subscribed only while the
        /// menu is showing.
        /// </summary>
        private void OnDeactiveHide(object obj)
        {
            AppsLogger.Log("");
            if (isShowing)
            {
                this.HideView();
            }
        }

        /// <summary>
        /// Tracks download and install progress for the shown app to decide whether cancel is still
        /// allowed. Payloads without JsonData, or for another appID, are ignored.
        /// </summary>
        private void OnInstallEvent(object obj)
        {
            AppsLogger.Log("");
            JsonData data = obj as JsonData;
            if (data == null)
            {
                return;
            }

            if ((string)data["appID"] != ItemModel.Id)
            {
                return;
            }

            string eventType = (string)data["eventType"];
            switch (eventType)
            {
                // Progress is read from the app model, not from the event payload. At exactly 100
                // percent cancel becomes disabled, and below that it is allowed again.
                case "EVENT_DOWNLOAD_PROGRESS":
                {
                    int percentage = AppModelContainer.GetAppModel(ItemModel.Id).InstallProgress;
                    AppsLogger.Log("progress : " + percentage);
                    if (percentage == 100)
                    {
                        AppsLogger.Log("set dimcancle true when download 100");
                        this.dimCancle = true;
                    }
                    else
                    {
                        this.dimCancle = false;
                    }

                    break;
                }

                // The cancel row at index 0 is disabled right away, without waiting for
                // UpdateListText.
                case "EVENT_DOWNLOAD_SUCCESS":
                {
                    AppsLogger.Log("dim cancel when download success");
                    this.ContextMenuList.DisableItem(0, true);
                    dimCancle = true;
                    break;
                }

                case "EVENT_INSTALL_PROGRESS":
                {
                    if (!dimCancle)
                    {
                        AppsLogger.Log("need continues set dimcancle true");
                        dimCancle = true;
                    }

                    break;
                }
                // A finished install closes the menu, since its cancel-only row no longer applies,
                // and clears the flag for the next install.
                case "EVENT_INSTALL_SUCCESS":
                {
                    if (isShowing)
                    {
                        HideView();
                    }
                    dimCancle = false;
                    break;
                }
                // After a failure or cancellation, cancel is allowed again for any new install
                // attempt.
                case "EVENT_INSTALL_FAILED":
                case "EVENT_DOWNLOAD_FAILED":
                case "EVENT_DOWNLOAD_CANCELED":
                {
                    dimCancle = false;
                    break;
                }

                default:
                    break;
            }
        }

    }
}
