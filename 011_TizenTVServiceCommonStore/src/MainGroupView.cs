/*
 * Shows the apps of one store group, either a category or a genre, as a scrolling grid under a
 * header, with previous and close buttons on touch devices. RenderView builds the background and
 * header. ShowView then does one of three things: it restores focus when returning to the grid, it
 * fetches page 1 when the group changed or is empty, or it shows the existing grid again. Grid and
 * empty states are built by the EventMediator handlers that AddEventListener registers, and
 * reaching the bottom of the grid can request the next page. Pressing an item logs KPI data, then
 * launches the app, asks for a PIN, or opens DetailView.
 */
using System;
using Tizen.NUI;
using System.Text;
using LitJson;
using System.Text.Json;
using System.Collections.Generic;
using Tizen.NUI.Components;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX;
using Tizen.TV.Service;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.Service.CommonStore.FLUX;
using Tizen.TV.Service.ThemeManager;
using Tizen.TV.FLUX.Component.Utils;
using Tizen.TV.UIFW.UIConfig;
using Tizen.TV.System;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// Screen for a single store group, reached by navigation with an AppsViewInfo parameter. Its
    /// state lives in fields that persist across ShowView and HideView calls until DestroyView
    /// disposes the components.
    /// </summary>
    public class MainGroupView : BaseView
    {
        /// <summary>
        /// Page size for every fetch. It is passed to the view model's FetchData and reused by
        /// NeedToGetNewPage to work out how many loaded items remain below the target item.
        /// </summary>
        private const int perPageApps = 99;
        /// <summary>
        /// Column count copied from the grid's SpanCount. While it is still 0, the paging window in
        /// NeedToGetNewPage runs from 0 (inclusive) to 0 (exclusive), so no further page is
        /// requested until UpdatePerLineNum has run.
        /// </summary>
        private int perLineApps;
        private Layout groupViewBgLayout = null;
        private Layout groupHeaderBg = null;
        /// <summary>
        /// Root container taken from the navigation info in RenderView. ShowView also asks it
        /// whether the angle changed before re-laying out.
        /// </summary>
        private MainRoot parentRootLayout;
        private Header groupHeader = null;

        private MainGroupViewModel mainGroupViewModel = null;
        private GridViewEx appGridView = null;

        private Layout preBtnLayout = null;
        private Layout closeBtLayout = null;
        private ButtonBasicIcon preIconButton = null;
        private ButtonBasicIcon closeIconButton = null;
        private Tooltip preBtTooltip = null;
        private Tooltip closeBtTooltip = null;
        /// <summary>
        /// Id of the group currently shown; CategoryId exposes it. It starts empty, so the first
        /// ShowView with a real id always counts as a group change and fetches page 1.
        /// </summary>
        private string appId = "";
        /// <summary>
        /// Reset to true on every ShowView. The first text-to-speech announcement after entry reads
        /// the group title and app count; later ones read only the focused item. PlayVoideGuide or
        /// OnFocusGained clears it.
        /// </summary>
        private bool isFirstEnterIntoGroupTile = true;

        /// <summary>
        /// Copied from the navigation parameter. Only "CATEGORY" and "GENRE" produce KPI page and
        /// click logs; any other value logs nothing.
        /// </summary>
        private string categoryType = "";

        public string CategoryId => appId;

        /// <summary>
        /// Extra wrapper that CreateWindowOpenView creates only on flip products.
        /// </summary>
        private OpenView groupOpenView = null;
        private Layout groupOpenViewLayout = null;
        /// <summary>
        /// Container that holds the header, grid and empty view. It is groupOpenViewLayout on flip
        /// products and groupViewBgLayout otherwise, and it is chosen once in RenderbgLayout.
        /// </summary>
        private Layout groupParentLayout = null;
        /// <summary>
        /// Set when the PIN for the pressed item is accepted, and cleared by GroupNavigateToDetail.
        /// While it is set, further presses on age-locked items return early so the PIN popup is
        /// not opened again before navigation happens.
        /// </summary>
        private bool pinAccepted = false;
        /// <summary>
        /// One-shot timer that delays navigation to DetailView after a PIN is accepted. At most one
        /// exists at a time because StartTimer stops the previous one first.
        /// </summary>
        private Timer groupNavigateDetailTimer = null;
        /// <summary>
        /// Last pressed item and its grid position. OnPinAccepted compares against this item's Id,
        /// and GroupNavigateToDetail stores these indices so focus can be restored when the user
        /// comes back.
        /// </summary>
        private ListItemModel model = null;
        private int groupIndex;
        private int itemIndex;
        public MainGroupView()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            // ViewName is also the key passed to ViewModelContainer.GetViewModel, together with
            // appId.
            ViewName = "MainGroupView";
        }
        /// <summary>
        /// Builds the persistent layout only when viewInfo is supplied. The parent must be a
        /// MainRoot; any other type leaves parentRootLayout null, and then the background is not
        /// attached to anything.
        /// </summary>
        public override void RenderView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log("Render MainGroupView!", AppsLogger.LogLevel.LOG_ERROR);
            VoiceGuideMgr.Instance.IsBackIntoApps = true;

            if (null != viewInfo)
            {
                // RenderbgLayout must run before RenderHeaderView, because the header is added to
                // groupParentLayout, which only RenderbgLayout assigns.
                parentRootLayout = viewInfo.navigateViewInfo.ParentView as MainRoot;
                RenderbgLayout();
                RenderHeaderView();
                CommonFunctions.UpdateLayout(parentRootLayout, "");
            }
        }

        /// <summary>
        /// Runs its body only once, while groupViewBgLayout is null. It fills the parent and, on
        /// flip products, nests an open view inside it.
        /// </summary>
        private void RenderbgLayout()
        {
            if (null == groupViewBgLayout)
            {
                groupViewBgLayout = new Layout(LayoutTypes.LayoutLinear)
                {
                    Name = "GroupBGView",
                    LayoutParam = {
                        WidthResizePolicy = ResizePolicyTypes.Fill,
                        HeightResizePolicy = ResizePolicyTypes.Fill,
                        ExpandWidthToUIArea = true
                    },
                    BackgroundColor = Color.Transparent,
                };
                parentRootLayout?.Add(groupViewBgLayout);
                // The background is laid out before the open view is added, so the flip-only
                // children are created inside an already sized container.
                groupViewBgLayout.UpdateLayout();
                if(CommonStatusFunction.IsFlipProduct()){
                    CreateWindowOpenView();
                }
                // From here on every piece of content is parented to this layout, so flip and
                // non-flip products share the rest of the rendering code.
                groupParentLayout = CommonStatusFunction.IsFlipProduct() ? groupOpenViewLayout : groupViewBgLayout;
            }
        }

        /// <summary>
        /// Creates the open view and its inner linear layout independently, each only if it is
        /// still null. This lets a partially built pair be completed on a later call.
        /// </summary>
        private void CreateWindowOpenView(){
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if (null == groupOpenView)
            {
                groupOpenView = new OpenView("C_OpenView_02")
                {
                    Name = "groupOpenView"

                };
                groupOpenView.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fill;
                groupOpenView.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fill;
                groupViewBgLayout?.Add(groupOpenView);
            }
            if (null == groupOpenViewLayout)
            {
                groupOpenViewLayout = new Layout(LayoutTypes.LayoutLinear)
                {
                    Name = "groupOpenViewLayout",
                    BackgroundColor = Color.Transparent,
                    UnitSize = new UnitSize(OSDDefines.WINDOW_SCREEN_APPS_W_FLIP,OSDDefines.WINDOW_SCREEN_APPS_H_FLIP),
                    LayoutParam = {
                        WidthResizePolicy = ResizePolicyTypes.FillToParent,
                        HeightResizePolicy = ResizePolicyTypes.FillToParent}
                };
                groupOpenView?.Add(groupOpenViewLayout);
            }
        }

        /// <summary>
        /// Builds the header only when either the background or the header is missing; if both
        /// exist it returns at once, which keeps repeated RenderView calls from stacking headers.
        /// </summary>
        private void RenderHeaderView()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);

            if (null != groupHeaderBg && null != groupHeader)
            {
                AppsLogger.Log("groupHeader exist", AppsLogger.LogLevel.LOG_ERROR);
                return;
            }

            // An absolute layout at the fixed main-header height holds the header component, which
            // then fills it.
            groupHeaderBg = new Layout(LayoutTypes.LayoutAbsolute)
            {
                UnitSizeHeight = OSDDefines.MAIN_HEADER_H,
                LayoutParam =
                {
                    WidthResizePolicy = ResizePolicyTypes.Fill
                },
                BackgroundColor = Color.Transparent,
                Name = "GroupHeaderBg",
                Focusable = false,
            };

            this.groupParentLayout.Add(groupHeaderBg);

            groupHeader = new Header("C_Header_01")
            {
                LayoutParam =
                {
                    WidthResizePolicy = ResizePolicyTypes.Fill,
                    HeightResizePolicy = ResizePolicyTypes.Fill,
                },
                Text = "",
                Focusable = false,
                Name = "GroupHeader",
                ExpandBgWidthToUIArea = false,
            };

            // The header's inner "MainHeader" element, when present, gets the common left padding
            // on both sides so the title lines up with the rest of the screen.
            Layout header = groupHeader.GetElement("MainHeader") as Layout;
            if (header != null)
            {
                header.LayoutParam.Padding.Left = header.LayoutParam.Padding.Right = OSDDefines.COMMON_PADDING_LEFT;
            }

            groupHeaderBg?.Add(groupHeader);
            groupHeader.UpdateLayout();

            AppsLogger.Log("render header end", AppsLogger.LogLevel.LOG_ERROR);
        }

        /// <summary>
        /// Needs the header to exist and runs once. It sets the header's main icon image and puts
        /// the previous-button layout inside the "MainIcon" element.
        /// </summary>
        private void RenderPreLayout()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if (null != groupHeader && null == preBtnLayout)
            {
                preBtnLayout = new Layout(LayoutTypes.LayoutAbsolute)
                {
                    UnitSize = new UnitSize(OSDDefines.MAIN_HEADER_BUTTON_W, OSDDefines.MAIN_HEADER_IMAGEICON_H),
                    LayoutParam =
                    {
                        Align = Aligns.CenterLeft,
                    },
                    BackgroundColor = Color.Transparent,
                    Name = "GroupPreBtLayout"
                };
                groupHeader.MainIcon = ResourceManager.GetImagePath() + "common/10_10.png";
                groupHeader.GetElement("MainIcon")?.Add(preBtnLayout);
            }
        }

        /// <summary>
        /// Needs the header and its ComponentArea. It resizes the ComponentArea to the header
        /// component-area width and places the close-button layout in it, once.
        /// </summary>
        private void RnderCloseBtLayout()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if (null != groupHeader && null == closeBtLayout && null != groupHeader.ComponentArea)
            {
                groupHeader.ComponentArea.UnitSize = new UnitSize(OSDDefines.MAIN_HEADER_COMPONENTAREA_W, OSDDefines.MAIN_HEADER_IMAGEICON_H);
                closeBtLayout = new Layout(LayoutTypes.LayoutAbsolute)
                {
                    UnitSize = new UnitSize(OSDDefines.MAIN_HEADER_BUTTON_W, OSDDefines.MAIN_HEADER_IMAGEICON_H),
                    LayoutParam =
                    {
                        Align = Aligns.CenterLeft,
                    },
                    BackgroundColor = Color.Transparent,
                    Name = "GroupPreBtLayout"
                };
                groupHeader.ComponentArea.Add(closeBtLayout);
            }
        }

        /// <summary>
        /// Requires preBtnLayout, so RenderPreLayout must run first; ShowPreAndCloseBt keeps that
        /// order. The touch handler and pointer-only mode are attached only on touch-capable
        /// devices.
        /// </summary>
        private void RenderPreButton()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if (null == preIconButton)
            {
                preIconButton = new ButtonBasicIcon("C_ButtonBasicIcon_01", null)
                {
                    Name = "GroupPreButton",
                    Focusable = true,
                    UnitSize = new UnitSize(OSDDefines.MAIN_HEADER_BUTTON_W, OSDDefines.MAIN_HEADER_BUTTON_W),
                    IconResourceURL = ResourceManager.GetImagePath() + "ic_touch_previous.svg",
                    IconSize = new UnitSize(OSDDefines.MAIN_HEADER_BUTTON_ICON_W, OSDDefines.MAIN_HEADER_BUTTON_ICON_W),
                };
                if (CommonStatusFunction.IsTouchSupport())
                {
                    preIconButton.PointingBehavior = PointingBehaviorMode.OnlyPointer;
                    preIconButton.TouchEvent += OnTouchEvent;

                }
                // Focus and key handlers are attached regardless, so the button also works with
                // the remote's Return key. DestroyView removes all of them again.
                preIconButton.FocusGained += OnBtFocusGained;
                preIconButton.FocusLost += OnBtFocusLost;
                preIconButton.KeyEvent += OnBtKeyEvent;
                preBtnLayout.Add(preIconButton);
                preBtnLayout.UpdateLayout();
            }
        }

        /// <summary>
        /// Requires preIconButton, so it runs after RenderPreButton. The tooltip text is the
        /// localized "previous" string, with the arrow on the left.
        /// </summary>
        private void RenderPreBtTooltip()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if (null == preBtTooltip)
            {
                preBtTooltip = new Tooltip("C_TooltipSingleLine_01", StoreResources.GetText("COM_SID_PREVIOUS"));
                preIconButton.AttachTooltip(preBtTooltip, Tooltip.ArrowImagePosition.Left);
            }
        }

        /// <summary>
        /// Requires closeBtLayout from RnderCloseBtLayout. Unlike the previous button, this one is
        /// always pointer-only and always has the touch handler attached.
        /// </summary>
        private void RenderCloseButton()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if (null == closeIconButton)
            {

                closeIconButton = new ButtonBasicIcon("C_ButtonBasicIcon_01", null)
                {
                    Name = "GroupCloseButton",
                    Focusable = true,
                    UnitSize = new UnitSize(OSDDefines.MAIN_HEADER_BUTTON_W, OSDDefines.MAIN_HEADER_BUTTON_W),
                    IconResourceURL = ResourceManager.GetImagePath() + "ic_touch_close.svg",
                    IconSize = new UnitSize(OSDDefines.MAIN_HEADER_BUTTON_ICON_W, OSDDefines.MAIN_HEADER_BUTTON_ICON_W),
                    PointingBehavior = PointingBehaviorMode.OnlyPointer
                };
                closeIconButton.TouchEvent += OnTouchEvent;
                closeIconButton.FocusGained += OnBtFocusGained;
                closeIconButton.KeyEvent += OnBtKeyEvent;
                closeBtLayout.Add(closeIconButton);
                closeBtLayout.UpdateLayout();
            }
        }

        /// <summary>
        /// The tooltip arrow goes to the right in reversed layouts and to the center otherwise.
        /// OnBtFocusGained reads this tooltip's Label for text-to-speech.
        /// </summary>
        private void RenderCloseBtTooltip()
        {
            if (null == closeBtTooltip)
            {
                closeBtTooltip = new Tooltip("C_TooltipSingleLine_01", StoreResources.GetText("COM_SID_CLOSE"));
                closeIconButton?.AttachTooltip(closeBtTooltip, DeviceInfo.Instance.IsReversed? Tooltip.ArrowImagePosition.Right : Tooltip.ArrowImagePosition.Center);
            }
        }

        /// <summary>
        /// Entry point each time the view becomes visible. It returns early if RenderView never
        /// built the background. A return from DetailView only restores focus; a navigation with a
        /// parameter may refetch; angle-change relayout and KPI page entry happen on both paths.
        /// </summary>
        public override void ShowView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log(" ShowView", AppsLogger.LogLevel.LOG_ERROR);
            AppsLogger.Log("AppsVersion: " + CommonDefines.AppsVersion, AppsLogger.LogLevel.LOG_ERROR);
            if (this.groupViewBgLayout == null)
            {
                AppsLogger.Log(" groupViewRoot is null", AppsLogger.LogLevel.LOG_ERROR);
                return;
            }
            this.groupViewBgLayout.Show();
            // AddEventListener removes its handlers before adding them, so showing the view
            // several times does not register duplicates.
            AddEventListener();
            bool ret = false;
            isFirstEnterIntoGroupTile = true;
            if (viewInfo != null)
            {
                if (viewInfo.currentViewInfo.Parameter != null)
                {
                    // A current FocusWidget whose name contains the grid name means the user is
                    // coming back from a screen this grid opened, such as DetailView. The saved
                    // group and item indices, or 0,0 when the index is -1 or missing, become the
                    // focus target, and no fetch happens.
                    if (viewInfo.currentViewInfo.FocusWidget?.Name.Contains("MainGroupView.GridList") == true)
                    {
                        AppsLogger.Log("back to groupView, set focus to list", AppsLogger.LogLevel.LOG_ERROR);
                        var focusViewInfo = viewInfo.currentViewInfo.Parameter as AppsViewInfo;
                        if (focusViewInfo != null && focusViewInfo.FocusWidgetItemIndex > -1)
                        {
                            AppsLogger.Log("FocusWidget.Name: " + focusViewInfo.FocusWidget?.Name
                                + "," + focusViewInfo.FocusWidgetGroupIndex
                                + "," + focusViewInfo.FocusWidgetItemIndex, AppsLogger.LogLevel.LOG_ERROR);
                            StoreFocusController.SetListFocus(this.appGridView, focusViewInfo.FocusWidgetGroupIndex, focusViewInfo.FocusWidgetItemIndex);
                        }
                        else
                        {
                            AppsLogger.Log("StoreFocusController.SetListFocus(this.appGridView, 0, 0);", AppsLogger.LogLevel.LOG_ERROR);
                            StoreFocusController.SetListFocus(this.appGridView, 0, 0);
                        }
                        this.appGridView?.Show();
                        // Marks the return as handled so the navigation branch below is skipped.
                        ret = true;
                        ShowPreAndCloseBt();
                    }
                }
            }
            if (!ret)
            {
                // Navigation branch. A parameter that is not an AppsViewInfo ends ShowView here,
                // before the relayout, KPI and key-handler steps below.
                if (null != viewInfo && null != viewInfo.navigateViewInfo.Parameter)
                {
                    AppsViewInfo newAppInfo = viewInfo.navigateViewInfo.Parameter as AppsViewInfo;
                    if (newAppInfo == null)
                    {
                        return;
                    }
                    AppsLogger.Log("appTitle.new:" + newAppInfo.Title, AppsLogger.LogLevel.LOG_ERROR);
                    AppsLogger.Log("appID:" + appId + " ,newAppID:" + newAppInfo.AppID, AppsLogger.LogLevel.LOG_ERROR);

                    try
                    {
                        // A supplied title always wins. With no title, the header is cleared only
                        // when the group id changed; returning to the same id keeps the old text.
                        if (newAppInfo.Title != null)
                        {
                            groupHeader.Text = newAppInfo.Title;
                        }
                        else if (!newAppInfo.AppID.Equals(appId))
                        {
                            groupHeader.Text = "";
                        }

                        // Both the change flag and CheckResetList need the previous appId, so they
                        // must run before appId is overwritten.
                        var isCategoryChanged = appId != newAppInfo.AppID;
                        CheckResetList(appId, newAppInfo.AppID);

                        appId = newAppInfo.AppID;
                        AppsLogger.Log("this.appId = " + appId, AppsLogger.LogLevel.LOG_ERROR);

                        this.categoryType = newAppInfo.CategoryType;

                        // The model is looked up by view name and group id. Each group id
                        // therefore has its own model, and a stale model from another group is not
                        // reused.
                        this.mainGroupViewModel = ViewModelContainer.GetViewModel(ViewName, this, this.appId) as MainGroupViewModel;

                        AppsLogger.Log("mainGroupViewModel:" + this.mainGroupViewModel, AppsLogger.LogLevel.LOG_ERROR);
                        // Example: with appId "" and a new id "X", the flag is true, so the
                        // loading indicator shows and page 1 of X is requested. With the same id
                        // and TotalApps 40, the else branch shows the existing grid. If the model
                        // is null, the lifted comparison is false and the else branch runs.
                        if (isCategoryChanged || this.mainGroupViewModel?.TotalApps <= 0)
                        {
                            AppsLogger.Log("enter into another category", AppsLogger.LogLevel.LOG_ERROR);
                            LoadingView.Instance.ShowLoading();
                            FetchData(appId, 1);
                        }
                        else
                        {
                            AppsLogger.Log("enter into same page", AppsLogger.LogLevel.LOG_ERROR);
                            ShowPreAndCloseBt();
                            // Reaching the else branch with no grid, or with a non-positive count,
                            // shows the empty view instead of a blank area.
                            if (this.appGridView == null || this.mainGroupViewModel?.TotalApps <= 0)
                            {
                                AppsLogger.Log("OnShowGroupEmpty", AppsLogger.LogLevel.LOG_ERROR);
                                OnShowGroupEmpty(null);
                            }
                            else if (this.appGridView != null)
                            {
                                AppsLogger.Log("this.appGridView.Show", AppsLogger.LogLevel.LOG_ERROR);
                                this.appGridView.Show();
                                // SetDefaultFocus scrolls to the top and focuses item 0,0, so a
                                // repeated visit to the same group starts from the first app.
                                SetDefaultFocus();
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        AppsLogger.Log("exception e: " + e.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                    }
                }
            }

            // If the root reports an angle change, the background is re-laid out and the column
            // count refreshed. Paging thresholds follow the new number of columns.
            if (parentRootLayout.CheckAngleChange())
            {
                CommonFunctions.UpdateLayout(groupViewBgLayout, "");
                UpdatePerLineNum();
            }

            if (this.categoryType == "CATEGORY")
            {
                // Records KPI page entry for category or genre groups only; HideView writes the
                // matching page options through UpdateKPIOption.
                AppsKPILogger.EnterPage("P04_GROUPCONTENTS");
            }
            if (this.categoryType == "GENRE")
            {
                AppsKPILogger.EnterPage("P05_GENRE");
            }

            // Attached on every ShowView that gets this far; HideView detaches it once.
            this.groupViewBgLayout.KeyEvent += OnKeyPressed;
            AppsLogger.Log(" ShowView End", AppsLogger.LogLevel.LOG_ERROR);
        }

        /// <summary>
        /// Cancels the model's fetch and writes the KPI options while the model and header still
        /// hold this group's data. It then detaches every listener and hides the loading indicator,
        /// empty view, grid, background and header buttons.
        /// </summary>
        public override void HideView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log(" HideView", AppsLogger.LogLevel.LOG_ERROR);
            if (null != this.mainGroupViewModel)
            {
                this.mainGroupViewModel.CancelFetch();
            }
            UpdateKPIOption();
            RemoveEventListener();
            LoadingView.Instance.HideLoading();
            if (null != noContentButton)
            {
                // Matches the subscription added in OnShowGroupEmpty, so repeated empty-view
                // showings do not stack handlers.
                this.noContentButton.FocusGained -= OnFocusGained;
            }
            HideEmptyView();
            if (null != this.groupViewBgLayout)
            {
                this.appGridView?.Hide();
                this.groupViewBgLayout.KeyEvent -= OnKeyPressed;
                this.groupViewBgLayout.Hide();
            }

            this.HidePreAndCloseBt();
        }

        /// <summary>
        /// Only hides the buttons; they stay allocated for the next ShowPreAndCloseBt.
        /// </summary>
        private void HidePreAndCloseBt()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if (null != preIconButton)
            {
                this.preIconButton.Hide();
            }
            if (null != closeIconButton)
            {
                this.closeIconButton.Hide();
            }
        }

        /// <summary>
        /// Does anything only on touch-capable devices. The first call builds each button in the
        /// order layout, button, tooltip, because each step needs the previous one; later calls
        /// just show it. Flip products never get a close button.
        /// </summary>
        private void ShowPreAndCloseBt()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if(CommonStatusFunction.IsTouchSupport()){
                if (this.preIconButton == null)
                {
                    RenderPreLayout();
                    RenderPreButton();
                    RenderPreBtTooltip();
                }
                else
                {
                    this.preIconButton.Show();
                }
                if (!CommonStatusFunction.IsFlipProduct()){
                    if (this.closeIconButton == null)
                    {
                        RnderCloseBtLayout();
                        RenderCloseButton();
                        RenderCloseBtTooltip();
                    }
                    else
                    {
                        this.closeIconButton.Show();
                    }
                }
            }

        }

        /// <summary>
        /// Registers every group-view handler on the mediator. Removing them first keeps exactly
        /// one registration per event however often ShowView runs.
        /// </summary>
        private void AddEventListener()
        {
            RemoveEventListener();
            EventMediator.On("EVENT_SHOW_GROUP", OnShowGroupContent);
            EventMediator.On("EVENT_UPDATE_GROUP", OnUpdateGroupContent);
            EventMediator.On("EVENT_SHOW_GROUP_EMPTY", OnShowGroupEmpty);
            EventMediator.On("EVENT_SHOW_PRE_CLOSE_BUTTON", OnShowPreCloseBt);
            EventMediator.On("MSG_POPUP_PRESS_RETURN", ShowPressReturnPopup);
            EventMediator.On("EVENT_NEED_SHOW_LOADING_ON_ACTIVE", NeedShowLoadingOnActive);
            EventMediator.On("EVENT_SERVER_ERROR_HANDLER_ON_GROUPVIEW", HandleServerErrorOnGroupView);
            EventMediator.On("EVENT_PIN_ACCEPTED",OnPinAccepted);
        }

        /// <summary>
        /// Must list the same event and handler pairs as AddEventListener, or a handler would stay
        /// registered after HideView or DestroyView.
        /// </summary>
        private void RemoveEventListener()
        {
            EventMediator.Remove("EVENT_SHOW_GROUP", OnShowGroupContent);
            EventMediator.Remove("EVENT_UPDATE_GROUP", OnUpdateGroupContent);
            EventMediator.Remove("EVENT_SHOW_GROUP_EMPTY", OnShowGroupEmpty);
            EventMediator.Remove("EVENT_SHOW_PRE_CLOSE_BUTTON", OnShowPreCloseBt);
            EventMediator.Remove("MSG_POPUP_PRESS_RETURN", ShowPressReturnPopup);
            EventMediator.Remove("EVENT_NEED_SHOW_LOADING_ON_ACTIVE", NeedShowLoadingOnActive);
            EventMediator.Remove("EVENT_SERVER_ERROR_HANDLER_ON_GROUPVIEW", HandleServerErrorOnGroupView);
            EventMediator.Remove("EVENT_PIN_ACCEPTED", OnPinAccepted);
        }

        /// <summary>
        /// A server error leaves the app only when the model exists and has no data yet; if data is
        /// already on screen the view stays. With a null model nothing happens.
        /// </summary>
        private void HandleServerErrorOnGroupView(object para)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if (null != this.mainGroupViewModel)
            {
                AppsLogger.Log("mainGroupViewModel.BDataReady :" + this.mainGroupViewModel.BDataReady, AppsLogger.LogLevel.LOG_ERROR);
                if (this.mainGroupViewModel.BDataReady)
                {
                    AppsLogger.Log("Data already exists, no need exit this view.", AppsLogger.LogLevel.LOG_ERROR);
                    return;
                }
                else
                {
                    EventMediator.Trigger("EVENT_EXIT_APP", null);
                }
            }
        }

        /// <summary>
        /// Shows the loading indicator again only when the model exists and its data is not ready
        /// yet.
        /// </summary>
        private void NeedShowLoadingOnActive(object para)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if (null != this.mainGroupViewModel)
            {
                AppsLogger.Log("mainGroupViewModel.BDataReady :" + this.mainGroupViewModel.BDataReady, AppsLogger.LogLevel.LOG_ERROR);
                if (!this.mainGroupViewModel.BDataReady)
                {
                    LoadingView.Instance.ShowLoading();
                }
            }
        }

        private void ShowPressReturnPopup(object para)
        {
            CommonFunctions.DisplayPressReturnPopup();
        }
        /// <summary>
        /// Detaches listeners and handlers before disposing each component, nulls every field so
        /// later calls rebuild from scratch, and finally calls the base implementation.
        /// </summary>
        public override void DestroyView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log(" DestroyView");
            RemoveEventListener();
            CommonFunctions.ComponentDispose(groupHeader);
            groupHeader = null;
            CommonFunctions.ComponentDispose(groupHeaderBg);
            groupHeaderBg = null;
            CommonFunctions.ComponentDispose(preBtnLayout);
            preBtnLayout = null;
            if (null != preIconButton)
            {
                // The touch handler was attached only on touch-capable devices, so it is detached
                // under the same condition.
                if (CommonStatusFunction.IsTouchSupport())
                {
                    preIconButton.TouchEvent -= OnTouchEvent;
                }
                preIconButton.FocusGained -= OnBtFocusGained;
                preIconButton.FocusLost -= OnBtFocusLost;
                preIconButton.KeyEvent -= OnBtKeyEvent;
                CommonFunctions.ComponentDispose(preIconButton);
                preIconButton = null;
            }

            CommonFunctions.ComponentDispose(preBtTooltip);
            preBtTooltip = null;

            if (null != closeIconButton)
            {
                closeIconButton.TouchEvent -= OnTouchEvent;
                closeIconButton.FocusGained -= OnBtFocusGained;
                closeIconButton.FocusLost -= OnBtFocusLost;
                closeIconButton.KeyEvent -= OnBtKeyEvent;
                CommonFunctions.ComponentDispose(closeIconButton);
                closeIconButton = null;
            }

            CommonFunctions.ComponentDispose(closeBtTooltip);
            closeBtTooltip = null;

            AppGridViewDispose();
            if (null != noContentButton)
            {
                this.noContentButton.FocusGained -= OnFocusGained;
            }

            if (null != groupOpenViewLayout)
            {
                CommonFunctions.ComponentDispose(groupOpenViewLayout);
                groupOpenViewLayout = null;
            }
            if (null != groupOpenView)
            {
                CommonFunctions.ComponentDispose(groupOpenView);
                groupOpenView = null;
            }
            if (null != groupParentLayout)
            {
                CommonFunctions.ComponentDispose(groupParentLayout);
                groupParentLayout = null;
            }

            if (null != groupViewBgLayout)
            {
                CommonFunctions.ComponentDispose(groupViewBgLayout);
                groupViewBgLayout = null;
            }
            // Called with no argument, so the base class receives the default rather than the
            // viewInfo given here.
            base.DestroyView();
        }

        public override void ResumeView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
        }

        public override void PauseView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
        }

        /// <summary>
        /// Asks the model for one page of perPageApps apps and returns without waiting; the result
        /// is handled by the handlers registered in AddEventListener. A page-1 request clears
        /// bContentExist first.
        /// </summary>
        private void FetchData(string appId, int page)
        {
            AppsLogger.Log("[FetchData] appId: " + appId + " ,page:" + page, AppsLogger.LogLevel.LOG_ERROR);
            if (page == 1)
            {
                this.bContentExist = false;
            }

            AppsLogger.Log("mainGroupViewModel:" + this.mainGroupViewModel, AppsLogger.LogLevel.LOG_ERROR);
            this.mainGroupViewModel.FetchData(appId, page, perPageApps);
        }

        /// <summary>
        /// Handles a loaded group. It does nothing once the background is gone, for example before
        /// RenderView or after DestroyView. Otherwise it hides the loading indicator, rebinds,
        /// builds or reshows the grid, and moves focus to the first item.
        /// </summary>
        private void OnShowGroupContent(object obj)
        {
            AppsLogger.Log(" OnShowGroupContent", AppsLogger.LogLevel.LOG_ERROR);
            if (null != this.groupViewBgLayout)
            {
                this.bContentExist = true;
                LoadingView.Instance.HideLoading();
                // Rebinding comes first, so an existing grid follows the current model and the
                // header shows the model's GroupTitle; a newly built grid binds itself in
                // RenderGridList.
                RebindModel();
                RenderGridList();
                CommonFunctions.UpdateLayout(parentRootLayout, "");
                if (isFirstEnterIntoGroupTile)
                {
                    AppsLogger.Log(" First enter into groupView", AppsLogger.LogLevel.LOG_ERROR);
                    // Read only on first entry; after that the grid's Relayout event keeps
                    // perLineApps current through OnRelayout.
                    this.UpdatePerLineNum();
                }

                SetDefaultFocus();
                this.groupViewBgLayout.Show();
            }
        }

        /// <summary>
        /// Lets another component request the header buttons; the header is re-laid out so that
        /// newly built buttons get their size and position.
        /// </summary>
        private void OnShowPreCloseBt(object o)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            ShowPreAndCloseBt();
            this.groupHeader.UpdateLayout();
        }

        /// <summary>
        /// Appends an extra batch to group 0 of the grid's bridge. Payloads that are not
        /// List&lt;object&gt; are ignored.
        /// </summary>
        private void OnUpdateGroupContent(object obj)
        {
            AppsLogger.Log(" OnUpdateGroupContent", AppsLogger.LogLevel.LOG_ERROR);
            List<object> dataList = obj as List<object>;
            if (dataList == null)
            {
                return;
            }
            AppsLogger.Log(" DataList.Count:" + dataList.Count, AppsLogger.LogLevel.LOG_ERROR);
            GridBridge bridge = this.appGridView.GetBridge() as GridBridge;
            if (null != bridge)
            {
                bridge.AddData(0, dataList);
            }
        }

        /// <summary>
        /// Handles a group with no apps. It does nothing if the parent layout is null. Otherwise it
        /// disposes the grid, builds and shows the empty view in the parent layout, and moves focus
        /// to the no-content button when one exists.
        /// </summary>
        private void OnShowGroupEmpty(object obj)
        {
            AppsLogger.Log(" OnShowGroupEmpty", AppsLogger.LogLevel.LOG_ERROR);
            if (null != this.groupParentLayout)
            {
                this.bContentExist = true;
                LoadingView.Instance.HideLoading();
                RebindModel();
                AppGridViewDispose();
                RenderEmptyView(groupParentLayout);
                ShowEmptyView();
                CommonFunctions.UpdateLayout(parentRootLayout, "");
                if (null != noContentButton)
                {
                    // Hooking OnFocusGained before setting focus lets the first focus produce the
                    // text-to-speech summary. HideView and DestroyView remove this subscription.
                    noContentButton.FocusGained += OnFocusGained;
                    StoreFocusController.SetFocus(noContentButton);
                }
                this.groupViewBgLayout.Show();
            }
        }

        /// <summary>
        /// Builds the grid once and reuses it; CheckResetList and OnShowGroupEmpty dispose it so
        /// that it gets rebuilt. Items come from the model's DataList, and the bridge type depends
        /// on whether appId contains "GAMERPACK".
        /// </summary>
        private void RenderGridList()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if (this.appGridView != null)
            {
                AppsLogger.Log("appGridView != null Return！!!!!!!", AppsLogger.LogLevel.LOG_ERROR);
                this.appGridView.Show();
                return;
            }
            this.appGridView = new GridViewEx(CommonDefines.GridType.eGridTypeGroupView, "P_GridV_01")
            {
                Name = "MainGroupView.GridList",
                BackgroundColor = Color.Transparent,
                LayoutParam = {
                    WidthResizePolicy = ResizePolicyTypes.Fill,
                    ExpandWidthToUIArea = true,
                    HeightResizePolicy = ResizePolicyTypes.Sibling,
                },
                DataList = this.mainGroupViewModel.DataList
            };
            // In reversed layouts the left padding is 5 less than the standard grid padding, and
            // further down the grid's "RootLayout" item gap is set to 5; other layouts use the
            // standard padding unchanged.
            if(DeviceInfo.Instance.IsReversed)
            {
                appGridView.Padding = new Extents(OSDDefines.MAIN_GRID_PADDING_LEFT - 5, OSDDefines.MAIN_GRID_PADDING_RIGHT, OSDDefines.MAIN_GRID_PADDING_TOP, OSDDefines.MAIN_GRID_PADDING_BOTTOM);
            }
            else
            {
                appGridView.Padding = new Extents(OSDDefines.MAIN_GRID_PADDING_LEFT, OSDDefines.MAIN_GRID_PADDING_RIGHT, OSDDefines.MAIN_GRID_PADDING_TOP, OSDDefines.MAIN_GRID_PADDING_BOTTOM);
            }

            appGridView.RowGap = OSDDefines.MAIN_GRID_ROW_GAP;
            appGridView.ColumnGap = OSDDefines.MAIN_GRID_COLUMN_GAP;

            appGridView.PressFeedbackEnabled = true;
            appGridView.ScrollBarEnable = true;
            // On LFD models, bounce-back at the scroll ends is turned off.
            if (CommonStatusFunction.IsLFDModel())
            {
                appGridView.BounceBackEnabled = false;
            }
            bool isGamerPack = appId.Contains("GAMERPACK");
            // The bridge is chosen when the grid is created and is not switched later. That is why
            // a change between gamer-pack and other ids forces the grid to be rebuilt.
            this.appGridView.CreateBridge(isGamerPack, "MainGroupView.GridList");

            this.appGridView.BindProperty(GridViewEx.BindPropertyType.DATA_LIST, this.mainGroupViewModel, "DataList");

            // These three handlers must match the ones AppGridViewDispose removes.
            this.appGridView.ItemClickEvent += OnGridItemPressed;
            this.appGridView.ListEvent += OnListEvent;
            this.appGridView.Relayout += OnRelayout;
            this.groupParentLayout.Add(appGridView);

            if(DeviceInfo.Instance.IsReversed){
                Layout rootLayout = this.appGridView.GetElement("RootLayout") as Layout;
                if(null != rootLayout){
                    rootLayout.LayoutParam.ItemGap = 5;
                }
            }

            appGridView.UpdateLayout();
        }

        /// <summary>
        /// Scrolls to the first row and focuses item 0,0; it does nothing while no grid exists.
        /// </summary>
        public void SetDefaultFocus()
        {
            AppsLogger.Log(" SetDefaultFocus", AppsLogger.LogLevel.LOG_ERROR);
            if (this.appGridView != null)
            {
                this.appGridView?.ScrollTo(0, 0);
                StoreFocusController.SetListFocus(this.appGridView, 0, 0);
            }
        }

        /// <summary>
        /// Unbinding before binding again makes the grid track the model instance now held in
        /// mainGroupViewModel, which ShowView or PlayVoideGuide may have replaced. The header text
        /// is overwritten with the model's GroupTitle.
        /// </summary>
        private void RebindModel()
        {
            AppsLogger.Log("appGridView :" + appGridView, AppsLogger.LogLevel.LOG_ERROR);
            if (this.appGridView != null)
            {
                AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
                this.appGridView.UnBindProperty(GridViewEx.BindPropertyType.DATA_LIST);
                this.appGridView.BindProperty(GridViewEx.BindPropertyType.DATA_LIST, this.mainGroupViewModel, "DataList");
            }
            if (this.groupHeader != null)
            {
                this.groupHeader.Text = this.mainGroupViewModel.GroupTitle;
            }
        }

        private void OnRelayout(object sender, EventArgs e)
        {
            AppsLogger.Log("OnRelayout", AppsLogger.LogLevel.LOG_ERROR);
            this.UpdatePerLineNum();
        }

        /// <summary>
        /// Keeps the last value when no grid exists, so perLineApps survives the grid being
        /// disposed.
        /// </summary>
        private void UpdatePerLineNum()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if (appGridView != null)
            {
                this.perLineApps = appGridView.SpanCount;
            }
            AppsLogger.Log("PerLineApps :" + this.perLineApps, AppsLogger.LogLevel.LOG_ERROR);
        }

        /// <summary>
        /// Detaches the grid's handlers, disposes it and nulls the field, so the next
        /// RenderGridList creates a new grid. It is safe to call repeatedly.
        /// </summary>
        private void AppGridViewDispose()
        {
            AppsLogger.Log(" ", AppsLogger.LogLevel.LOG_ERROR);
            if (null != this.appGridView)
            {
                this.appGridView.ItemClickEvent -= OnGridItemPressed;
                this.appGridView.ListEvent -= OnListEvent;
                this.appGridView.Relayout -= OnRelayout;
                CommonFunctions.ComponentDispose(this.appGridView);
                this.appGridView = null;
            }
        }

        /// <summary>
        /// Example: going from "A" to "GAMERPACK_B" flips the flag, so the grid is disposed; going
        /// from "A" to "B" keeps it, because the bridge type stays the same.
        /// </summary>
        private void CheckResetList(string preID, string nextID)
        {
            AppsLogger.Log("preID = " + preID + ", nextID = " + nextID, AppsLogger.LogLevel.LOG_ERROR);
            bool preGamerPack = preID.Contains("GAMERPACK");
            bool nextGamerPack = nextID.Contains("GAMERPACK");
            AppsLogger.Log("preGamerPack = " + preGamerPack + ", nextGamerPack = " + nextGamerPack, AppsLogger.LogLevel.LOG_ERROR);
            if (preGamerPack != nextGamerPack)
            {
                AppGridViewDispose();
            }
        }

        /// <summary>
        /// Requests the next page when the number of loaded items below the target is at least 12
        /// rows of perLineApps but fewer than 15. Example: 6 columns on page 1 gives remainItems =
        /// 99 - toItemIndex - 1, and a window from 72 (inclusive) to 90 (exclusive).
        /// </summary>
        private bool NeedToGetNewPage(int toItemIndex, out int page)
        {
            AppsLogger.Log("toItemIndex = " + toItemIndex + ",LastPage = " + this.mainGroupViewModel.LastPage, AppsLogger.LogLevel.LOG_ERROR);
            page = -1;
            if (toItemIndex > 0)
            {
                // Continuing the example: toItemIndex 10 gives 88, which is inside the window, so
                // page 2 is requested if no fetch is running and CurrentPage is below LastPage;
                // toItemIndex 5 gives 93 and toItemIndex 30 gives 68, both outside. An index of 0
                // never triggers a fetch.
                int remainItems = (this.mainGroupViewModel.CurrentPage) * perPageApps - toItemIndex - 1;
                if (remainItems >= 3 * this.perLineApps * 4 && remainItems < 3 * this.perLineApps * 5 && !this.mainGroupViewModel.IsFetching && this.mainGroupViewModel.CurrentPage < this.mainGroupViewModel.LastPage)
                {
                    page = this.mainGroupViewModel.CurrentPage + 1;
                    AppsLogger.Log("get more page:" + page + " toItemIndex:" + toItemIndex + " remainItems:" + remainItems, AppsLogger.LogLevel.LOG_ERROR);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// A key event hooks the repeat-key handler, and the dispatch-clear event unhooks it, so
        /// repeated key presses are handled only while the grid is dispatching keys. A
        /// bottom-reached event speaks the focused item and may request another page.
        /// </summary>
        private void OnListEvent(object sender, ListBase.ListEventArgs e)
        {
            AppsLogger.Log("ListEventType : " + e.EventType, AppsLogger.LogLevel.LOG_ERROR);
            if (e.EventType == ListBase.ListEventType.ListKeyEvent)
            {
                RepeatKeyManager.Instance.RepeatKeyEvent += OnRepeatKeyEvent;
            }
            else if (e.EventType == ListBase.ListEventType.ListKeyDispatchClear)
            {
                RepeatKeyManager.Instance.RepeatKeyEvent -= OnRepeatKeyEvent;
            }
            else if (e.EventType == ListBase.ListEventType.ListBottomReached)
            {
                PlayVoideGuide(e);
                // Positions 1 and 3 of param hold the source and target item indices. A fetch is
                // considered only for forward moves to a target index above 0.
                int fromItemIndex = e.param[1];
                int toItemIndex = e.param[3];
                AppsLogger.Log("fromItemIndex = " + fromItemIndex + "toItemIndex = " + toItemIndex, AppsLogger.LogLevel.LOG_ERROR);

                AppsLogger.Log("totalIndex = " + toItemIndex, AppsLogger.LogLevel.LOG_ERROR);

                if (fromItemIndex < toItemIndex && toItemIndex > 0)
                {
                    int page;
                    if (NeedToGetNewPage(toItemIndex, out page))
                    {
                        this.FetchData(appId, page);
                    }
                }
            }
        }

        /// <summary>
        /// When a held key starts repeating, the grid becomes the object that responds to repeats.
        /// When it stops, that object is cleared and every loaded item view is reloaded from its
        /// bridge model, so the cells are refreshed once the fast scroll ends.
        /// </summary>
        private void OnRepeatKeyEvent(object sender, RepeatKeyManager.RepeatKeyEventArgs e)
        {
            AppsLogger.Log(e.EventType.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            if (null == this.appGridView)
            {
                return;
            }
            if (e.EventType == RepeatKeyManager.EventType.EventRepeatKeyStart)
            {
                CommonFunctions.SetResponseRepeatKeyObject(this.appGridView);
            }
            else if (e.EventType == RepeatKeyManager.EventType.EventRepeatKeyStop)
            {
                CommonFunctions.SetResponseRepeatKeyObject();
                List<ListBase.Item> Items = this.appGridView.GetLoadedItems();
                AppsLogger.Log("GetLoadedItems().Count : " + Items?.Count, AppsLogger.LogLevel.LOG_ERROR);
                if (Items != null)
                {
                    foreach (ListBase.Item item in Items)
                    {
                        GridAppItemView itemView = item.ItemView as GridAppItemView;
                        ListItemModel model = this.appGridView.Bridge?.GetData(item.GroupIndex, item.ItemIndex) as ListItemModel;
                        if (null != itemView && null != model)
                        {
                            itemView.LoadItem(model);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Works only with text-to-speech on. Element 1 of the data array must be the focused
        /// GridAppItemView; otherwise nothing is spoken. The model is fetched again by group id
        /// before its title and count are read.
        /// </summary>
        private void PlayVoideGuide(ListBase.ListEventArgs e)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if (e == null)
            {
                return;
            }
            if (DeviceInfo.Instance.TTSOn)
            {
                GridAppItemView currentFocus = ((object[])e.data)[1] as GridAppItemView;
                AppsLogger.Log("currentFocus : " + currentFocus, AppsLogger.LogLevel.LOG_ERROR);
                if (null == currentFocus)
                {
                    return;
                }
                string appID = currentFocus.GetAppID();
                AppsLogger.Log("app id ~~~ : " + appID, AppsLogger.LogLevel.LOG_ERROR);

                this.mainGroupViewModel = ViewModelContainer.GetViewModel(ViewName, this, this.appId) as MainGroupViewModel;
                // The localized count text has its "{0}" placeholder replaced with the model's
                // TotalApps.
                string appCountStr = StoreResources.GetText("COM_SID_POPUP_WIDGET_SHOW_GUIDE").Replace("{0}", mainGroupViewModel?.TotalApps.ToString());//"{0} apps"
                string categoryStr = mainGroupViewModel?.GroupTitle;//"category"
                string appTitle = currentFocus.MainText;//"Title"

                AppsLogger.Log("GroupViewItemCount ~~ " + appCountStr, AppsLogger.LogLevel.LOG_ERROR);
                AppsLogger.Log("appTitle ~~~ " + appTitle, AppsLogger.LogLevel.LOG_ERROR);
                string voiceText = "";
                // The first announcement after entering reads the group title, the app count, the
                // app title, "installed" when the app is installed, and a final availability
                // phrase, then clears the first-entry flag. Later announcements read only the app
                // title.
                if (isFirstEnterIntoGroupTile)
                {
                    isFirstEnterIntoGroupTile = false;
                    if (WasWrapper.IsInstalledApp(appID))
                    {
                        voiceText = categoryStr + "," + appCountStr + "," + appTitle + "," + StoreResources.GetText("COM_TV_SID_INSTALLED") + ", " + StoreResources.GetText("TV_SID_VOICE_GUIDE_NOT_AVAIIL_ALL_APPS");
                    }
                    else
                    {
                        voiceText = categoryStr + "," + appCountStr + "," + appTitle + "," + StoreResources.GetText("TV_SID_VOICE_GUIDE_NOT_AVAIIL_ALL_APPS");
                    }
                }
                else
                {
                    voiceText = appTitle;
                }


                VoiceGuideMgr.Instance.VoiceGuide(voiceText);
                AppsLogger.Log("voiceText ~~~ " + voiceText, AppsLogger.LogLevel.LOG_ERROR);
            }
        }

        /// <summary>
        /// Attached to the no-content button. With text-to-speech on, the first focus reads the
        /// group title, a "no content" phrase and the button text, then clears the flag; later
        /// focuses say nothing. With text-to-speech off, the flag is simply cleared.
        /// </summary>
        private void OnFocusGained(object sender, EventArgs e)
        {
            AppsLogger.Log("isFirstEnterIntoGroupTile = " + isFirstEnterIntoGroupTile, AppsLogger.LogLevel.LOG_ERROR);
            if (DeviceInfo.Instance.TTSOn)
            {
                StringBuilder sb = new StringBuilder();
                if (isFirstEnterIntoGroupTile)
                {
                    isFirstEnterIntoGroupTile = false;
                    sb.Append(this.mainGroupViewModel.GroupTitle).Append(",").Append(StoreResources.GetText("TV_SID_NO_CONTENT_FOUND")).Append(", ");
                    sb.Append(this.noContentButton.Text).Append(",").Append(StoreResources.GetText("TV_SID_BUTTON"));
                    VoiceGuideMgr.Instance.VoiceGuide(sb.ToString());
                    return;
                }
            }
            else
            {
                isFirstEnterIntoGroupTile = false;
            }
        }

        /// <summary>
        /// Handles key-down only. Back is always consumed, and arrow keys return false so they
        /// reach focus navigation. Any other key goes to QuickKeyController and is consumed.
        /// </summary>
        private bool OnKeyPressed(object source, View.KeyEventArgs e)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if (e.Key.State == Key.StateType.Down)
            {
                AppsLogger.Log("keyEventHandler : " + e.Key.KeyPressedName + " KeyCode:" + e.Key.KeyCode, AppsLogger.LogLevel.LOG_ERROR);
                if (e.Key.KeyPressedName == "XF86Back")
                {
                    // A router list of one means this group is the only page, for example after an
                    // external launch. LFD models navigate to MainView; other models trigger
                    // EVENT_HIDE_APP instead of going back.
                    if (Router.GetInstance().GetListCount() == 1)
                    {
                        if (CommonStatusFunction.IsLFDModel())
                        {
                            AppsLogger.Log("return to MainView", AppsLogger.LogLevel.LOG_ERROR);
                            ViewInfo viewInfo = new ViewInfo();
                            viewInfo.navigateViewInfo.ParentView = CommonFunctions.GetRootParent();
                            Router.GetInstance().Navigate("MainView", viewInfo);
                        }
                        else
                        {
                            AppsLogger.Log("return to Apps Tab", AppsLogger.LogLevel.LOG_ERROR);
                            EventMediator.Trigger("EVENT_HIDE_APP");
                        }
                    }
                    else
                    {
                        Router.GetInstance().Back();
                    }
                    return true;
                }
                if (e.Key.KeyPressedName.Equals("Down") ||
                   e.Key.KeyPressedName.Equals("Up") ||
                   e.Key.KeyPressedName.Equals("Left") ||
                   e.Key.KeyPressedName.Equals("Right"))
                {
                    return false;
                }
                AppsLogger.Log("QuickKeyController", AppsLogger.LogLevel.LOG_ERROR);
                QuickKeyController.ProcessKey(e.Key.KeyPressedName, e.Key.Time);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Acts only when the accepted id matches the last pressed item. The flag and the timer
        /// delay navigation to DetailView instead of navigating inside the event handler.
        /// </summary>
        private void OnPinAccepted(object o)
        {
            AppsLogger.Log("OnPinAccepted:" + o);
            if(this.model.Id == o?.ToString())
            {
                pinAccepted = true;
                StartTimer();
            }
        }

        /// <summary>
        /// The default delay is 10 ms. Any running timer is stopped first, so two quick acceptances
        /// cannot start two navigations.
        /// </summary>
        private void StartTimer(uint millisecond = 10)
        {
            StopTimer();
            AppsLogger.Log("CreateTimer! "+millisecond);
            groupNavigateDetailTimer = new Timer(millisecond);
            groupNavigateDetailTimer.Tick += NavigateToDetailTimeTick;
            groupNavigateDetailTimer.Start();
        }

        /// <summary>
        /// Stops the timer, detaches its tick handler and disposes it, so a stopped timer cannot
        /// fire again.
        /// </summary>
        private void StopTimer()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if(null != groupNavigateDetailTimer)
            {
                groupNavigateDetailTimer.Stop();
                groupNavigateDetailTimer.Tick -= NavigateToDetailTimeTick;
                groupNavigateDetailTimer?.Dispose();
                groupNavigateDetailTimer = null;
            }
        }
        /// <summary>
        /// Returning false ends the NUI timer after this single tick, so navigation happens once.
        /// </summary>
        private bool NavigateToDetailTimeTick(object source, EventArgs e)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            GroupNavigateToDetail();
            return false;
        }


        /// <summary>
        /// Sends the pressed app id to DetailView as the navigate parameter and stores the grid
        /// position as the current parameter. On return, ShowView finds the grid as FocusWidget and
        /// restores focus from those indices.
        /// </summary>
        private void GroupNavigateToDetail()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            ViewInfo viewInfo = new ViewInfo();
            viewInfo.navigateViewInfo.ParentView = CommonFunctions.GetRootParent();
            viewInfo.currentViewInfo.FocusWidget = this.appGridView;

            AppsViewInfo focusViewInfo = new AppsViewInfo();
            focusViewInfo.FocusWidget = this.appGridView;
            focusViewInfo.AppID = this.appId;
            focusViewInfo.FocusWidgetGroupIndex = groupIndex;//group
            focusViewInfo.FocusWidgetItemIndex = itemIndex;//item

            AppsViewInfo appsInfo = new AppsViewInfo();
            appsInfo.AppID = model.Id;

            viewInfo.currentViewInfo.Parameter = focusViewInfo;
            viewInfo.navigateViewInfo.Parameter = appsInfo;
            viewInfo.navigateViewInfo.ViewID = "DetailView";
            Router.GetInstance().Navigate("DetailView", viewInfo);
            // Cleared after the navigation request, which allows later PIN popups again.
            pinAccepted = false;
        }

        /// <summary>
        /// Returns early when the network check fails or the bridge has no model at the pressed
        /// position. Otherwise it logs a category or genre click and then launches the app, opens
        /// the PIN popup, or navigates to DetailView.
        /// </summary>
        private void OnGridItemPressed(object sender, ListBase.ItemClickEventArgs e)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if (!NetWorkWrapper.CheckNetWork(StoreFocusController.GetCurrentFocus(), true))
            {
                return;
            }

            groupIndex = e.GroupIndex;
            itemIndex = e.ItemIndex;
            model = this.appGridView.Bridge?.GetData(e.GroupIndex, e.ItemIndex) as ListItemModel;
            if (null == model)
            {
                return;
            }


            JsonData eventValue = new JsonData();
            if (categoryType == "CATEGORY")
            {
                eventValue["appid"] = model.Id;
                // Positions are logged starting at 1, so item index 0 is recorded as "1"; app_sum
                // is the model's total.
                eventValue["appposition"] = (e.ItemIndex + 1).ToString();
                eventValue["app_sum"] = mainGroupViewModel.TotalApps.ToString();
                eventValue["grouptitle"] = this.mainGroupViewModel.GroupTitle;
                AppsKPILogger.AddEventLog("GROUPAPPCLICK", eventValue);
            }
            else if (categoryType == "GENRE")
            {
                eventValue["appid"] = model.Id;
                eventValue["appposition"] = (e.ItemIndex + 1).ToString();
                eventValue["app_sum"] = mainGroupViewModel.TotalApps.ToString();
                eventValue["genretitle"] = this.mainGroupViewModel.GroupTitle;
                AppsKPILogger.AddEventLog("GENREAPPCLICK", eventValue);
            }

            // An installed app inside a gamer-pack group is launched directly, with no age check
            // and no detail page.
            if (appId.Contains("GAMERPACK") && WasWrapper.IsInstalledApp(model.Id))
            {
                LaunchWrapper.LaunchApp(model.Id, model.ContentId, "");
            }
            else
            {
                // For age-locked items the PIN popup is shown with the item's title, id and age
                // limit. Navigation then waits for EVENT_PIN_ACCEPTED, which leads to
                // OnPinAccepted and the timer.
                if (BrazilLockController.Instance.IsNeedShowLockImage(model.limitedAge))
                {
                    if (pinAccepted)
                    {
                        AppsLogger.Log("fix pinAccepted,it need time to navigate to detail,if quick click, it show pin pop up again");
                        return;
                    }
                    // The pressed indices are written onto the currently focused widget, which is
                    // handed to the popup.
                    FluxViewEx focus = StoreFocusController.GetCurrentFocus();
                    focus.FocusWidgetGroupIndex = e.GroupIndex;
                    focus.FocusWidgetItemIndex = e.ItemIndex;//item

                    JsonData json = new JsonData();
                    json["popupType"] = Convert.ToInt32(CommonDefines.PopupType.PinPopup);
                    json["title"] = model.MainText;
                    json["appId"] = model.Id;
                    json["limitAge"] = model.limitedAge;
                    PopupController.ShowPopup(CommonDefines.PopupType.PinPopup, focus, json);
                }
                else
                {
                    GroupNavigateToDetail();
                }
            }
        }
        /// <summary>
        /// Shared by both header buttons. It acts on the Up state of the first touch point, hides
        /// the matching tooltip, and dispatches by button name. Every Up is consumed, even for an
        /// unknown name.
        /// </summary>
        private bool OnTouchEvent(object source, View.TouchEventArgs e)
        {
            AppsLogger.Log("source :" + source);
            ButtonBasicIcon currentFoucs = source as ButtonBasicIcon;
            if (null == currentFoucs)
            {
                return false;
            }

            if (e.Touch.GetState(0) == PointStateType.Up)
            {
                AppsLogger.Log(currentFoucs.Name);
                switch (currentFoucs.Name)
                {
                    case "GroupCloseButton":
                        if(null != closeBtTooltip)
                        {
                            closeBtTooltip.Hide();
                        }
                        OnCloseButtonClicked();
                        break;
                    case "GroupPreButton":
                        if(null != preBtTooltip)
                        {
                            preBtTooltip.Hide();
                        }
                        OnPreButtonClicked();
                        break;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Remote-control counterpart of OnTouchEvent. It fires on release of the Return key,
        /// dispatches by button name, and leaves the tooltips as they are.
        /// </summary>
        private bool OnBtKeyEvent(object source, View.KeyEventArgs e)
        {
            AppsLogger.Log("source :" + source);
            ButtonBasicIcon currentFoucs = source as ButtonBasicIcon;
            if (null == currentFoucs)
            {
                return false;
            }

            if (e.Key.KeyPressedName == "Return" && e.Key.State == Key.StateType.Up)
            {
                AppsLogger.Log(currentFoucs.Name);
                switch (currentFoucs.Name)
                {
                    case "GroupCloseButton":
                        OnCloseButtonClicked();
                        break;
                    case "GroupPreButton":
                        OnPreButtonClicked();
                        break;
                }

                return true;
            }

            return false;
        }


        /// <summary>
        /// Does not close anything itself; it opens the press-return message box, with no focus
        /// target.
        /// </summary>
        private void OnCloseButtonClicked()
        {
            AppsLogger.Log("OnCloseButtonClicked", AppsLogger.LogLevel.LOG_ERROR);
            JsonData focusJson = new JsonData();
            focusJson["msgBoxType"] = (int)PopupDefines.MessageBoxType.MESSAGE_BOX_TYPE_PRESS_RETURN;
            PopupController.ShowPopup(CommonDefines.PopupType.MessageBox, null, focusJson);
        }

        /// <summary>
        /// Triggers EVENT_MOUSE_CLICK before moving. When this group is the only page, the SDK
        /// emulator destroys this view and exits the app, and other devices navigate to MainView;
        /// otherwise the router goes back one step.
        /// </summary>
        private void OnPreButtonClicked()
        {
            AppsLogger.Log("OnPreButtonClicked", AppsLogger.LogLevel.LOG_ERROR);
            EventMediator.Trigger("EVENT_MOUSE_CLICK");
            if (Router.GetInstance().GetListCount() == 1)//deeplink
            {
                AppsLogger.Log("deeplink group -> exit:", AppsLogger.LogLevel.LOG_ERROR);
                if(CommonStatusFunction.IsSDKEmulator()){
                    DestroyView();
                    EventMediator.Trigger("EVENT_EXIT_APP");
                }else{
                    ViewInfo viewInfo = new ViewInfo();
                    viewInfo.navigateViewInfo.ParentView = CommonFunctions.GetRootParent();
                    Router.GetInstance().Navigate("MainView", viewInfo);
                }
            }
            else
            {
                Router.GetInstance().Back();
            }
        }

        /// <summary>
        /// Reads the focused button's tooltip label aloud when text-to-speech is on; a missing
        /// tooltip yields null text.
        /// </summary>
        private void OnBtFocusGained(object sender, EventArgs e)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            ButtonBasicIcon currentFoucs = sender as ButtonBasicIcon;
            if (null == currentFoucs)
            {
                return;
            }
            string voiceText = "";
            switch (currentFoucs.Name)
            {
                case "GroupCloseButton":
                    voiceText = closeBtTooltip?.Label;
                    break;
                case "GroupPreButton":
                    voiceText = preBtTooltip?.Label;
                    break;
            }

            if (DeviceInfo.Instance.TTSOn)
            {
                VoiceGuideMgr.Instance.VoiceGuide(voiceText);
            }
        }

        private void OnBtFocusLost(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// Stores the header title and the app total as page options for category or genre groups.
        /// If the model is null, reading TotalApps throws, and the exception is caught and logged,
        /// so HideView still continues.
        /// </summary>
        public override void UpdateKPIOption()
        {
            try
            {
                AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
                JsonData Option = new JsonData();
                Option["title"] = this.groupHeader?.Text;
                Option["app_sum"] = mainGroupViewModel.TotalApps.ToString();
                if (categoryType == "CATEGORY")
                {
                    AppsKPILogger.SetPageOptionD("P04_GROUPCONTENTS", Option);
                }
                if (categoryType == "GENRE")
                {
                    AppsKPILogger.SetPageOptionD("P05_GENRE", Option);
                }
            }
            catch (global::System.Exception e)
            {
                AppsLogger.Log("e = " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
            }
        }
    }
}
