/*
 * Shows the detail page for one app and keeps it in step with install activity. RenderView builds
 * a transparent background under the parent MainRoot, and on flip products an open view inside it,
 * and picks the container that all sections go into. ShowView works out the app id from the
 * navigation parameters and subscribes to mediator events. It then gets a view model and either
 * raises EVENT_SHOW_DETAIL at once when its data is valid or starts a fetch. OnShowDetailView may
 * first ask for a PIN, then builds four section layouts, fills them with sub-views, sets focus and
 * speaks a summary. Download and install events refresh the buttons and progress bar, and HideView
 * and DestroyView undo the subscriptions and release the components.
 */
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SAF = Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// Page-level view that owns the section layouts and the four sub-views. It routes mediator and
    /// key events to them, using appId to filter which events apply.
    /// </summary>
    public class DetailView : BaseView
    {
        /// <summary>
        /// Parent root taken from the navigation info in RenderView. DestroyView disposes it only
        /// in common-detail mode.
        /// </summary>
        private MainRoot detailRootLayout = null;
        /// <summary>
        /// Transparent full-size background that carries the key handler. ShowView shows it and
        /// HideView hides it.
        /// </summary>
        private Layout detailBgLayout = null;
        //TopTextLayout
        private Layout InfoLayout = null;
        //ButtonLayout
        private Layout buttonLayout = null;
        //DescriptionLayout
        private Layout descLayout = null;
        /// <summary>
        /// Replaced on every ShowView call, even with null. Focus restore, back handling and
        /// mouse-click handling read its currentViewInfo.
        /// </summary>
        private SAF.ViewInfo viewInfo = null;

        /// <summary>
        /// The four sub-views are created on first render and reused afterwards through ShowView
        /// with the current appId.
        /// </summary>
        private DetailInfoView infoView = null;
        private DetailViewModel detailViewModel = null;
        private DetailButtonView buttonView = null;
        private DetailDescriptionView detailDescriptionView = null;
        private DetailListView listView = null;
        /// <summary>
        /// Vertical scroll container passed to DetailListView as its parent. Its key handler reacts
        /// to wheel detents.
        /// </summary>
        private ScrollView listScrollView = null;
        /// <summary>
        /// Set when Back or a mouse click happens while the focus id is the related list. The next
        /// ShowView reads it and clears it, so it affects one return only.
        /// </summary>
        private bool isBackFromRelated = false;
        /// <summary>
        /// Used only on flip products: it sits inside detailBgLayout and holds
        /// detailOpenViewLayout.
        /// </summary>
        private OpenView detailOpenView = null;
        private Layout detailOpenViewLayout = null;
        /// <summary>
        /// Starts empty and keeps its last value when a later ShowView parameter carries no AppID.
        /// It is the key used to filter every install event.
        /// </summary>
        private string appId = "";

        /// <summary>
        /// Container that the info, button, description and scroll sections are added to. It is
        /// detailOpenViewLayout on flip products and detailBgLayout otherwise.
        /// </summary>
        private Layout detailParentLayout = null;
        /// <summary>
        /// Read-only access to the id of the app currently shown.
        /// </summary>
        public string AppId
        {
            get { return appId; }
        }
        public DetailView()
        {
            // ViewName is also the key passed to ViewModelContainer.GetViewModel, so it must stay
            // the same for the cached model to be found again.
            ViewName = "DetailView";
        }

        /// <summary>
        /// Builds only the containers; content arrives later through ShowView. It must run with a
        /// viewInfo before any content is rendered, because the section layouts need
        /// detailParentLayout as their parent.
        /// </summary>
        public override void RenderView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log("[DetailView] RenderView!", AppsLogger.LogLevel.LOG_ERROR);

            if (null != viewInfo)
            {
                this.viewInfo = viewInfo;
                // The as cast yields null when the parent is not a MainRoot. In that case the ?.
                // call below adds nothing and the background stays detached.
                detailRootLayout = viewInfo.navigateViewInfo.ParentView as MainRoot;

                //detail view background (transparent)
                detailBgLayout = new Layout(LayoutTypes.AbsoluteLayout);
                detailBgLayout.BackgroundColor = Color.Transparent;
                detailBgLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToTarget;
                detailBgLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToTarget;
                // Expanding to the UI area lets the background span the whole screen rather than
                // only the parent's content area.
                detailBgLayout.LayoutParam.ExpandWidthToUIArea = true;
                detailBgLayout.LayoutParam.ItemGap = 0;
                detailBgLayout.Name = "DetailBgLayout";
                detailRootLayout?.Add(detailBgLayout);
            }

            // Flip products wrap the sections in an open view of fixed flip-screen size, inside
            // the background.
            if (CommonStatusFunction.IsFlipProduct())
            {
                CreatedetailOpenView();
            }
            // Evaluated after CreatedetailOpenView so that, on flip products, the open view layout
            // already exists when it is chosen.
            detailParentLayout = CommonStatusFunction.IsFlipProduct() ? detailOpenViewLayout : detailBgLayout;
        }

        /// <summary>
        /// Each part is created only if missing, so repeated RenderView calls reuse them. The
        /// nesting is detailBgLayout, then detailOpenView, then detailOpenViewLayout.
        /// </summary>
        private void CreatedetailOpenView()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if (null == detailOpenView)
            {
                detailOpenView = new OpenView("C_OpenView_02");
                detailOpenView.Name = "detailOpenView";
                detailOpenView.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToTarget;
                detailOpenView.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToTarget;
                detailBgLayout?.Add(detailOpenView);
            }

            if (null == detailOpenViewLayout)
            {
                detailOpenViewLayout = new Layout(LayoutTypes.AbsoluteLayout);
                detailOpenViewLayout.Name = "detailopenViewLayout";
                detailOpenViewLayout.BackgroundColor = Color.Transparent;
                // The unit size is fixed to the flip window constants. Together with
                // UseNaturalSize below, the layout keeps that size instead of stretching to its
                // parent.
                detailOpenViewLayout.UnitSize = new UnitSize(OSDDefines.WINDOW_SCREEN_APPS_W_FLIP, OSDDefines.WINDOW_SCREEN_APPS_H_FLIP);
                
                detailOpenViewLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.UseNaturalSize;
                detailOpenViewLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.UseNaturalSize;
                detailOpenView?.Add(detailOpenViewLayout);
            }
        }
        /// <summary>
        /// Call order matters: the app id is resolved first, then subscriptions are made, then the
        /// view model is looked up by that id, and finally the KPI entry is logged with it.
        /// </summary>
        public override void ShowView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log("show detail view", AppsLogger.LogLevel.LOG_ERROR);
            if (detailBgLayout != null)
            {
                detailBgLayout.Show();
                // Re-checks screen orientation each time the page becomes visible.
                detailRootLayout.CheckAngleChange();
            }

            this.viewInfo = viewInfo;
            // The loading indicator stays up until OnShowDetailView hides it, after cached data or
            // a fetch result triggers EVENT_SHOW_DETAIL.
            LoadingView.Instance.ShowLoading();
            if (viewInfo != null && viewInfo.navigateViewInfo.Parameter != null)
            {
                var param = viewInfo.navigateViewInfo.Parameter as AppsViewInfo;
                if (param != null)
                {
                    // A null AppID keeps the previous id. Then the current view's parameter is
                    // tried, so a return that carries no id, such as from settings, still shows
                    // the right app.
                    appId = param.AppID ?? appId;
                    AppsLogger.Log("this.appId = " + appId, AppsLogger.LogLevel.LOG_ERROR);
                    if (param.AppID == null)
                    {
                        var currentParam = viewInfo.currentViewInfo?.Parameter as AppsViewInfo;
                        if (currentParam != null && currentParam.AppID != null)
                        {
                            appId = currentParam.AppID;
                            AppsLogger.Log("isBackFrom Setting this.appId = " + appId, AppsLogger.LogLevel.LOG_ERROR);
                        }
                    }
                }
            }

            AppsLogger.Log("isBackFromRelated:" + this.isBackFromRelated.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            // After Back or a click on the related list or a deeplink, the current view's AppID
            // overrides the id from the navigate parameter. For example, a navigate AppID of A and
            // a current AppID of B gives appId B.
            if (isBackFromRelated)
            {
                if (viewInfo != null && viewInfo.currentViewInfo != null && viewInfo.currentViewInfo.Parameter != null)
                {
                    AppsLogger.Log("isBackFromRelated viewInfo.currentViewInfo.focusWidgetID = " + viewInfo.currentViewInfo.focusWidgetID, AppsLogger.LogLevel.LOG_ERROR);
                    if (viewInfo.currentViewInfo.focusWidgetID == "DetailView.ReleatedList" || viewInfo.currentViewInfo.focusWidgetID == "deeplink")
                    {
                        var currentParam = viewInfo.currentViewInfo.Parameter as AppsViewInfo;
                        if (currentParam != null && currentParam.AppID != null)
                        {
                            appId = currentParam.AppID;
                            AppsLogger.Log("isBackFromRelated this.appId = " + appId, AppsLogger.LogLevel.LOG_ERROR);
                        }
                    }
                }
                isBackFromRelated = false;
            }

            // Removing before adding keeps repeated ShowView calls from stacking a second handler
            // for the same event.
            EventMediator.Remove("EVENT_SHOW_DETAIL", OnShowDetailView);
            EventMediator.On("EVENT_SHOW_DETAIL", OnShowDetailView);

            if (detailBgLayout != null)
            {
                // The key handler is unhooked and re-hooked for the same reason, so one key press
                // is handled once.
                detailBgLayout.KeyEvent -= KeyEventHandler;
                detailBgLayout.KeyEvent += KeyEventHandler;
            }

            AddEventListener();

            AppsLogger.Log("old.appId:" + detailViewModel?.AppID + " ,new.appId:" + appId, AppsLogger.LogLevel.LOG_ERROR);
            // The progress bar is hidden when no install is running for this id. Otherwise a bar
            // left over from an earlier app or install would stay visible.
            if (!WasWrapper.IsInstallingApp(appId))
            {
                if (infoView?.InstallProgressBar != null)
                {
                    infoView.InstallProgressBar.Hide();
                }
            }
            // The model is looked up by view name and appId. Valid cached data renders at once
            // through the event; otherwise RequestData starts a fetch, and OnShowDetailView waits
            // on EVENT_SHOW_DETAIL.
            detailViewModel = ViewModelContainer.GetViewModel(ViewName, this, appId) as DetailViewModel;
            AppsLogger.Log("detailViewModel.DataValid = " + detailViewModel?.DataValid, AppsLogger.LogLevel.LOG_ERROR);
            if (detailViewModel != null && detailViewModel.DataValid)
            {
                EventMediator.Trigger("EVENT_SHOW_DETAIL", null);
            }
            else
            {
                AppsLogger.Log("[Perf][Appstore Detail Exclude] Start", AppsLogger.LogLevel.LOG_ERROR);
                RequestData(appId);
            }
            AppsLogger.Log("show detail view end", AppsLogger.LogLevel.LOG_ERROR);

            LitJson.JsonData option = new LitJson.JsonData();
            option["appid"] = appId;
            // Records whether WasWrapper returns app info for the id on entry. UpdateKPIOption
            // records the same check as appstatus_after on leave.
            option["appstatus_before"] = WasWrapper.GetAppInfo(appId) != null ? "true" : "false";
            AppsKPILogger.EnterPage("P03_DETAIL", option);
        }

        /// <summary>
        /// Teardown of the visible page that keeps the sub-views for reuse. The KPI option is
        /// written first, while appId and the app state still describe the page being left.
        /// </summary>
        public override void HideView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log("[DetailView] HideView", AppsLogger.LogLevel.LOG_ERROR);
            UpdateKPIOption();
            // Cleared here and set to true again only in RenderAndShowDetailView, once the content
            // is actually rendered.
            bContentExist = false;
            // Stops any fetch in flight for the old id, so a late result does not raise
            // EVENT_SHOW_DETAIL for a hidden page.
            detailViewModel?.CancelFetch();
            detailViewModel?.RemoveEventListener();

            // Mirrors the subscriptions made in ShowView. Events arriving after this point no
            // longer reach the hidden page.
            EventMediator.Remove("EVENT_SHOW_DETAIL", OnShowDetailView);
            RemoveEventListener();
            if (detailBgLayout != null)
                detailBgLayout.KeyEvent -= KeyEventHandler;

            infoView?.HideView();
            detailDescriptionView?.HideView();
            buttonView?.HideView();
            listView?.HideView();
            LoadingView.Instance.HideLoading();

            if (detailBgLayout != null)
            {
                detailBgLayout.Hide();
            }
            AppsLogger.Log("[DetailView] HideView End!", AppsLogger.LogLevel.LOG_ERROR);
        }

        /// <summary>
        /// Pausing keeps everything in place and only logs.
        /// </summary>
        public override void PauseView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
        }

        /// <summary>
        /// Resuming re-renders nothing; a refresh comes through OnActive instead.
        /// </summary>
        public override void ResumeView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
        }

        /// <summary>
        /// Does nothing if RenderView never set a root. Otherwise it hides first, to drop the
        /// subscriptions, then destroys the sub-views and disposes the containers, innermost first.
        /// </summary>
        public override void DestroyView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log("[DetailView] DestroyView", AppsLogger.LogLevel.LOG_ERROR);

            if (detailRootLayout != null)
            {
                HideView();

                if (infoView != null)
                {
                    infoView.DestroyView();
                    infoView = null;
                }

                if (buttonView != null)
                {
                    buttonView.DestroyView();
                    buttonView = null;
                }

                if (detailDescriptionView != null)
                {
                    detailDescriptionView.DestroyView();
                    detailDescriptionView = null;
                }

                if (listView != null)
                {
                    listView.DestroyView();
                    listView = null;
                }

                if (listScrollView != null)
                {
                    // The wheel handler is unhooked before disposal so the disposed scroll view
                    // keeps no reference back to this page.
                    listScrollView.KeyEvent -= OnScrollWheelEvent;
                    CommonFunctions.ComponentDispose(listScrollView);
                    listScrollView = null;
                }
                if (detailOpenViewLayout != null)
                {
                    CommonFunctions.ComponentDispose(detailOpenViewLayout);
                    detailOpenViewLayout = null;
                }
                if (detailOpenView != null)
                {
                    CommonFunctions.ComponentDispose(detailOpenView);
                    detailOpenView = null;
                }
                if (detailParentLayout != null)
                {
                    CommonFunctions.ComponentDispose(detailParentLayout);
                    detailParentLayout = null;
                }
                // The root is disposed only in common-detail mode. Otherwise it belongs to the
                // caller that passed it in.
                if (CommonStatusFunction.IsCommonDetail)
                {
                    AppsLogger.Log("Destroy RootLayout", AppsLogger.LogLevel.LOG_ERROR);
                    CommonFunctions.ComponentDispose(detailRootLayout);
                    detailRootLayout = null;
                }
            }
        }

        /// <summary>
        /// Starts the view model's fetch for the id, then stores the id under the vconf notify key.
        /// Beta-test apps skip that store.
        /// </summary>
        private void RequestData(string appId)
        {
            AppsLogger.Log("[DetailView] RequestData", AppsLogger.LogLevel.LOG_ERROR);
            detailViewModel.Fetch(appId);

            if (BetaTestDataManager.Instance.IsBetaTestApp(appId))
            {
                AppsLogger.Log("BetaTest app, no need set MEMORY_WAS_NOFITY_APPID", AppsLogger.LogLevel.LOG_ERROR);
            }
            else
            {
                VconfWrapper.SetString(CommonDefines.MEMORY_WAS_NOFITY_APPID, appId);
            }
        }

        /// <summary>
        /// Runs when detail data is ready. It hides the loading indicator, then either asks for a
        /// PIN or renders straight away.
        /// </summary>
        private void OnShowDetailView(object o)
        {
            AppsLogger.Log("[DetailView] OnShowDetailView", AppsLogger.LogLevel.LOG_ERROR);
            LoadingView.Instance.HideLoading();

            string limitAge = detailViewModel.model.limitAge;
            AppsLogger.Log("limitAge :" + limitAge, AppsLogger.LogLevel.LOG_ERROR);
            // The PIN is required only when the Brazil deeplink flag is set and the lock
            // controller says this age limit needs locking. In that case rendering waits for
            // EVENT_PIN_ACCEPTED.
            if (BrazilLockController.Instance.BR_DeepLink_Detail && BrazilLockController.Instance.IsNeedShowLockImage(limitAge))
            {
                //show Pin popup first.
                AppsLogger.Log("it is age limit app,  need show Pin popup first.", AppsLogger.LogLevel.LOG_ERROR);
                // The handler is subscribed before the popup is shown so an accepted PIN is not
                // missed. OnPinAccepted removes it again, making it one-shot.
                EventMediator.On("EVENT_PIN_ACCEPTED", OnPinAccepted);

                LitJson.JsonData json = new LitJson.JsonData();
                json["appId"] = detailViewModel.model.id;
                json["title"] = detailViewModel.model.title;
                json["limitAge"] = limitAge;
                PopupController.ShowPopup(CommonDefines.PopupType.PinPopup, null, json);
            }
            else
            {
                AppsLogger.Log("show detail page normally.", AppsLogger.LogLevel.LOG_ERROR);
                RenderAndShowDetailView();
            }
            AppsLogger.Log("[DetailView] OnShowDetailView End", AppsLogger.LogLevel.LOG_ERROR);
        }

        /// <summary>
        /// The empty task only defers the work. The continuation then runs on the UI task
        /// scheduler, after the current event has been handled, which gives the popup time to close
        /// before rendering starts.
        /// </summary>
        private void OnPinAccepted(object o)
        {
            AppsLogger.Log("OnPinAccepted,  start to show detail page.", AppsLogger.LogLevel.LOG_ERROR);
            EventMediator.Remove("EVENT_PIN_ACCEPTED", OnPinAccepted);
            Task.Factory.StartNew(() =>
            {
                AppsLogger.Log("wait for pin popup hide.", AppsLogger.LogLevel.LOG_ERROR);
            }).ContinueWith((t) =>
            {
                AppsLogger.Log("start render detail view.", AppsLogger.LogLevel.LOG_ERROR);
                // Clearing the flag means later EVENT_SHOW_DETAIL calls for this page render
                // without asking for the PIN again.
                BrazilLockController.Instance.BR_DeepLink_Detail = false;

                RenderAndShowDetailView();
            }, UITaskSchedulerService.Instance.GetUITaskScheduler());
        }

        /// <summary>
        /// Renders the content, then sets initial focus, then links the focus rules, which need the
        /// sub-views to exist. Any exception is logged and swallowed, so a failure can leave the
        /// page partly rendered.
        /// </summary>
        private void RenderAndShowDetailView()
        {
            try
            {
                AppsLogger.Log("[DetailView] RenderAndShowDetailView", AppsLogger.LogLevel.LOG_ERROR);
                AppsLogger.Log("[Perf][Appstore Detail Exclude] End", AppsLogger.LogLevel.LOG_ERROR);
                bContentExist = true;
                RenderSeprateLayout();

                SetFocusByViewInfo();
                SetFocusRule();
                // Marks this as the first entry so the voice guide treats it as a fresh page. TTS
                // is played only when the device has it on.
                VoiceGuideMgr.Instance.IsFirstEnterInfoDetail = true;
                if (DeviceInfo.Instance.TTSOn)
                {
                    PlayVoiceText();
                }
                VoiceGuideMgr.Instance.IsBackIntoApps = true;
                AppsLogger.Log("[DetailView] RenderAndShowDetailView End", AppsLogger.LogLevel.LOG_ERROR);
                AppsLogger.Log("[Perf][Appstore Detail Entering] End", AppsLogger.LogLevel.LOG_ERROR);
            }
            catch (Exception e)
            {
                AppsLogger.Log("Exception :" + e.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            }

        }
        /// <summary>
        /// The containers come first because each sub-view's RenderView takes one of them as its
        /// parent. Then the root layout is updated once, after all content is in place.
        /// </summary>
        private void RenderSeprateLayout()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            
                RenderInfoLayout();
                RenderButtonLayout();
                RenderDescLayout();
                RenderListLayout();

                RenderDetailInfo();
                RenderButtonView();
                RenderDescription();
                RenderListView();
               
            CommonFunctions.UpdateLayout(detailRootLayout, "");
        }

        /// <summary>
        /// Pressing Down on the install button moves to the description's More button. Pressing Up
        /// from each loaded screenshot item moves back to More.
        /// </summary>
        private void SetFocusRule()
        {
            //Set focus rule
            if (buttonView != null && buttonView.InstallButton != null && detailDescriptionView != null)
                buttonView.InstallButton.DownFocusableView = detailDescriptionView.MoreButton;

            if (listView != null && listView.ScreenshotList != null && detailDescriptionView != null)
            {
                // Only items that are already loaded in group 0 get the rule. GetLoadedItemView
                // returns null for the others, and those are skipped.
                int count = Convert.ToInt16(listView.ScreenshotList.ChildCount);
                AppsLogger.Log("count = " + count.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                for (int i = 0; i < count; i++)
                {
                    var itemView = listView.ScreenshotList.GetLoadedItemView(0, i);
                    if (null != itemView)
                    {
                        AppsLogger.Log("itemView = " + itemView, AppsLogger.LogLevel.LOG_ERROR);
                        itemView.UpFocusableView = detailDescriptionView.MoreButton;
                    }
                }
            }
        }

        //Create top layout for DetailInfo
        private void RenderInfoLayout()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            // Created once and reused. Its weight shares the parent's height with the description
            // layout and the scroll view.
            if (InfoLayout == null)
            {
                InfoLayout = new Layout(LayoutTypes.FlexLayout);
                InfoLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToTarget;
                InfoLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
                InfoLayout.LayoutParam.Weight = OSDDefines.DETAIL_INFO_LAYOUT_HEIGHT_SHARED;
                InfoLayout.LayoutParam.Rearrange = RearrangeRules.HorizontalBestSize;
                // TopLeft combined with RightFill anchors the info row at the top-left and lets it
                // stretch to the right edge.
                InfoLayout.LayoutParam.Align = Aligns.TopLeft | Aligns.RightFill;
                InfoLayout.LayoutParam.Padding.Left = OSDDefines.DETAIL_COMMON_PADDING_LEFT;
                InfoLayout.LayoutParam.Padding.Right = OSDDefines.DETAIL_COMMON_PADDING_RIGHT;
                InfoLayout.LayoutParam.Padding.Top = OSDDefines.DETAIL_INFO_PADDING_TOP;
                InfoLayout.LayoutParam.Padding.Bottom = OSDDefines.DETAIL_INFO_PADDING_BOTTOM;
                InfoLayout.LayoutParam.ItemGap = OSDDefines.DETAIL_INFO_ITEM_GAP;
                InfoLayout.Name = "InfoLayout";
                detailParentLayout.Add(InfoLayout);
            }
        }

        //Create middle layout for Install button
        private void RenderButtonLayout()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            // The grid's width is allowed to range between the minimum and maximum button-layout
            // widths, while its height stays fixed.
            if (buttonLayout == null)
            {
                buttonLayout = new Layout(LayoutTypes.GridLayout);
                buttonLayout.UnitSizeWidth = OSDDefines.DETAIL_BUTTON_LAYOUT_MAX_WIDTH;
                buttonLayout.UnitSizeHeight = OSDDefines.DETAIL_BUTTON_LAYOUT_HEIGHT;
                buttonLayout.MaximumUnitSize = new UnitSize(OSDDefines.DETAIL_BUTTON_LAYOUT_MAX_WIDTH, OSDDefines.DETAIL_BUTTON_LAYOUT_HEIGHT);
                buttonLayout.MinimumUnitSize = new UnitSize(OSDDefines.DETAIL_BUTTON_LAYOUT_MIN_WIDTH, OSDDefines.DETAIL_BUTTON_LAYOUT_HEIGHT);
                buttonLayout.LayoutParam.Align = Aligns.MiddleLeft;
                buttonLayout.LayoutParam.Rearrange = RearrangeRules.HorizontalBestSize;
                buttonLayout.LayoutParam.Padding.Left = OSDDefines.DETAIL_COMMON_PADDING_LEFT;
                buttonLayout.LayoutParam.Padding.Right = OSDDefines.DETAIL_COMMON_PADDING_RIGHT;
                buttonLayout.LayoutParam.Padding.Top = OSDDefines.DETAIL_BUTTON_PADDING_TOP;
                buttonLayout.LayoutParam.Padding.Bottom = OSDDefines.DETAIL_BUTTON_PADDING_BOTTOM;
                buttonLayout.LayoutParam.ItemGap = OSDDefines.DETAIL_BUTTON_ITEM_GAP;
                buttonLayout.Name = "ButtonLayout";
                detailParentLayout.Add(buttonLayout);
            }
        }

        //Create bottom layout for description and related list
        private void RenderDescLayout()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            // Created once. Its weight is its share of the parent height against the info layout
            // and the list scroll view.
            if (descLayout == null)
            {
                descLayout = new Layout(LayoutTypes.AbsoluteLayout);
                descLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToTarget;
                descLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
                descLayout.LayoutParam.Weight = OSDDefines.DETAIL_DESCRIPTION_MAIN_LAYOUT_HEIGHT_SHARED;
                descLayout.LayoutParam.Rearrange = RearrangeRules.HorizontalBestSize;
                descLayout.LayoutParam.Padding.Left = OSDDefines.DETAIL_COMMON_PADDING_LEFT;
                descLayout.LayoutParam.Padding.Right = OSDDefines.DETAIL_COMMON_PADDING_RIGHT;
                descLayout.LayoutParam.Padding.Bottom = OSDDefines.DETAIL_DESCRIPTION_PADDING_BOTTOM;
                descLayout.Name = "DescLayout";
                detailParentLayout.Add(descLayout);
            }
        }

        private void RenderListLayout()
        {
            // Created once, with its wheel key handler attached at creation. DestroyView detaches
            // that handler.
            if (this.listScrollView == null)
            {
                this.listScrollView = new ScrollView("Vertical");
                this.listScrollView.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToTarget;
                this.listScrollView.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
                this.listScrollView.LayoutParam.Weight = OSDDefines.DETAIL_LIST_SCROLL_VIEW_SHARED;
                this.listScrollView.LayoutParam.ExpandWidthToUIArea = true;
                this.listScrollView.ThemeBackgroundColorChip = OSDDefines.BACKGROUND_COLOR_CHIP_210;
                this.listScrollView.Name = "DetailScroll";
                this.listScrollView.KeyEvent += new EventHandlerWithReturnType<object, View.KeyEventArgs, bool>(OnScrollWheelEvent);
                detailParentLayout.Add(this.listScrollView);

                // Lowering it to the bottom of the sibling order draws it beneath the other
                // sections where they overlap.
                this.listScrollView.LowerToBottom();
            }
        }

        /// <summary>
        /// Restores focus to a saved list item when the current view info belongs to this app.
        /// Otherwise it focuses the install button with both lists scrolled to their start.
        /// </summary>
        private void SetFocusByViewInfo()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if (viewInfo != null && viewInfo.currentViewInfo.Parameter != null)
            {
                AppsViewInfo param = viewInfo.currentViewInfo.Parameter as AppsViewInfo;
                // The id must match this.appId so that a saved focus position from another app's
                // page is not applied here.
                if (param != null && param.AppID != null && param.AppID == this.appId)
                {
                    // Both indices must be zero or more. For example, group 1 and item 3 scrolls
                    // the list to that item, brings the list on screen and focuses it there.
                    if (param.FocusWidgetGroupIndex >= 0 && param.FocusWidgetItemIndex >= 0)
                    {
                        AppsLogger.Log("FocusWidgetGroupIndex = " + param.FocusWidgetGroupIndex.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                        AppsLogger.Log("FocusWidgetItemIndex = " + param.FocusWidgetItemIndex.ToString(), AppsLogger.LogLevel.LOG_ERROR);

                        if (listView != null)
                        {
                            listView?.DetailList?.ScrollTo(param.FocusWidgetGroupIndex, param.FocusWidgetItemIndex);
                            listView.ScrollView?.RequestChildOnScreen(listView.DetailList, false);
                            StoreFocusController.SetListFocus(listView.DetailList, param.FocusWidgetGroupIndex, param.FocusWidgetItemIndex);
                            AppsLogger.Log("Set focus to detail list item", AppsLogger.LogLevel.LOG_ERROR);
                            return;
                        }
                    }
                }
            }

            // This is the fallback path, also reached when listView is still null. The screenshot
            // list is brought on screen after focus moves to the install button.
            if (buttonView != null && buttonView.InstallButton != null)
            {
                AppsLogger.Log("Set focus to InstallButton", AppsLogger.LogLevel.LOG_ERROR);
                listView?.DetailList?.ScrollTo(0, 0);
                listView?.ScreenshotList?.ScrollTo(0, 0);
                StoreFocusController.SetFocus(buttonView.InstallButton);
                listView?.ScrollView?.RequestChildOnScreen(listView.ScreenshotList, false);
                AppsLogger.Log("Set focus End", AppsLogger.LogLevel.LOG_ERROR);
            }
        }

        /// <summary>
        /// Handler for EVENT_SET_DETAIL_DEFAULT_FOCUS. It moves focus to the install button without
        /// scrolling either list.
        /// </summary>
        private void SetDefaultFocus(object obj)
        {
            AppsLogger.Log("SetDefaultFocus to InstallButton", AppsLogger.LogLevel.LOG_ERROR);
            if (buttonView != null && buttonView.InstallButton != null)
            {
                StoreFocusController.SetFocus(buttonView.InstallButton);
                AppsLogger.Log("SetDefaultFocus End", AppsLogger.LogLevel.LOG_ERROR);
            }
        }

        /// <summary>
        /// Builds one comma-joined TTS string: title, category when non-empty, star grade,
        /// privilege text when present, the install button text with the button word, a disabled
        /// word when disabled, and the whole-message text. Any exception is logged and nothing is
        /// spoken.
        /// </summary>
        private void PlayVoiceText()
        {
            try
            {
                AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
                global::System.Text.StringBuilder strBuilder = new global::System.Text.StringBuilder(detailViewModel.model.title);

                string category = detailViewModel.model.category;
                if (category != null && category.Length > 0)
                    strBuilder.Append(",").Append(category);

                int grade = ConvertFunction.GetGradeAvg(detailViewModel.model);
                // The grade replaces {0} in the localized stars text. For example, a grade of 4
                // puts 4 into that text.
                strBuilder.Append(",").Append(StoreResources.GetText("COM_TV_SID_MIX_STARTS").Replace("{0}", grade.ToString()));

                string strPrivilege = "";
                if (detailDescriptionView != null && detailDescriptionView.PrivilegeView != null)
                {
                    if (detailDescriptionView.PrivilegeView.Text?.Length > 0)
                    {
                        strPrivilege = detailDescriptionView.PrivilegeView.Text;
                        strBuilder.Append(",").Append(strPrivilege);
                    }
                }
                strBuilder.Append(",").Append(buttonView.InstallButton?.Text).Append(",").Append(StoreResources.GetText("TV_SID_BUTTON"));
                if (buttonView.InstallButton != null && buttonView.InstallButton.Disabled == true)
                {
                    strBuilder.Append(StoreResources.GetText("TV_SID_DISABLED"));
                }

                strBuilder.Append(",").Append(CommonFunctions.GetWholeMsg().ToString());

                // The built text is passed with the TTS offset to CheckWholeMsgByte, and its
                // result is what gets spoken.
                string strBuild = ConvertFunction.CheckWholeMsgByte(strBuilder, OSDDefines.DETAIL_MORE_TTS_OFFSET);

                VoiceGuideMgr.Instance.VoiceGuide(strBuild);
            }
            catch (Exception e)
            {
                AppsLogger.Log("Exception = " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
            }
        }

        /// <summary>
        /// Writes the leave-time page options for P03_DETAIL: the install state after the visit,
        /// the caller and the formatted used and available memory. Errors are logged and not
        /// rethrown.
        /// </summary>
        public override void UpdateKPIOption()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            try
            {
                AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
                LitJson.JsonData option = new LitJson.JsonData();
                option["appstatus_after"] = WasWrapper.GetAppInfo(appId) != null ? "true" : "false";
                option["caller"] = CommonFunctions.GetCallerID();
                option["usedmemory"] = ConvertFunction.FormatSize(DeviceInfo.Instance.UsedMemory.ToString());
                option["availablememory"] = ConvertFunction.FormatSize(DeviceInfo.Instance.AvailableMemory.ToString());

                AppsKPILogger.SetPageOptionD("P03_DETAIL", option);
            }
            catch (Exception e)
            {
                AppsLogger.Log("e = " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
            }
        }

        /// <summary>
        /// Mouse clicks do not pass through the Back key path, so this marks the related-list case
        /// for the next ShowView. The parameter is ignored.
        /// </summary>
        private void OnPreButtonClick(object para)
        {
            AppsLogger.Log("[OnPreButtonClick]viewInfo.currentViewInfo.focusWidgetID = " + this.viewInfo.currentViewInfo.focusWidgetID, AppsLogger.LogLevel.LOG_ERROR);
            if (this.viewInfo.currentViewInfo.focusWidgetID == "DetailView.ReleatedList")
            {
                AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
                this.isBackFromRelated = true;
            }
        }

        /// <summary>
        /// Handles rotary-wheel detent presses on the list area, moving focus between the
        /// screenshot and related lists. It returns true to consume any detent key-down and false
        /// for everything else.
        /// </summary>
        private bool OnScrollWheelEvent(object source, View.KeyEventArgs e)
        {
            AppsLogger.Log("source :" + source?.ToString() + ",[KeyPressedName] : " + e.Key.KeyPressedName + " [KeyState] : " + e.Key.State +
                                   ", e.Key.DeviceName : " + e.Key.DeviceName, AppsLogger.LogLevel.LOG_ERROR);
            // Returning false on products without wheel support leaves the key to other handlers.
            if (!CommonStatusFunction.IsWheelSupport())
            {
                AppsLogger.Log("Wheel event doesn't support.", AppsLogger.LogLevel.LOG_ERROR);
                return false;
            }
            if (e.Key.State == Key.StateType.Down)
            {
                if (e.Key.DeviceName == "detent_key_device")
                {
                    FluxViewEx curFocusWgt = StoreFocusController.GetCurrentFocus();
                    if (curFocusWgt == null || curFocusWgt.FocusWidget == null)
                    {
                        AppsLogger.Log("curFocusWgt is null", AppsLogger.LogLevel.LOG_ERROR);
                        return false;
                    }

                    string curFocusWgtName = curFocusWgt?.FocusWidget?.Name;
                    AppsLogger.Log("curFocusWgt :" + curFocusWgt?.FocusWidget?.Name, AppsLogger.LogLevel.LOG_ERROR);
                    // Right from the screenshot list goes to the first related item (0,0). Left
                    // from the related list goes to screenshot item (0,2).
                    if (curFocusWgtName.Contains("DetailView.ScreenList"))
                    {
                        if (listView.DetailList != null && e.Key.KeyPressedName == "Right")
                        {
                            listScrollView?.RequestChildOnScreen(listView.DetailList, true);
                            
                            listView.DetailList.ScrollTo(0, 0);
                            StoreFocusController.SetListFocus(listView.DetailList, 0, 0);
                        }
                    }
                    else if (curFocusWgtName.Contains("DetailView.ReleatedList"))
                    {
                        if (listView.ScreenshotList != null && e.Key.KeyPressedName == "Left")
                        {
                            listScrollView?.RequestChildOnScreen(listView.ScreenshotList, true);

                            listView.ScreenshotList.ScrollTo(0, 2);
                            StoreFocusController.SetListFocus(listView.ScreenshotList, 0, 2);
                        }
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Only key-down is handled. Back is consumed and arrows are left unconsumed so normal
        /// focus movement works. Every other key goes to QuickKeyController and is consumed.
        /// </summary>
        private bool KeyEventHandler(object source, Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            AppsLogger.Log("[DetailView]  [KeyPressedName] : " + e.Key.KeyPressedName + " [KeyState] : " + e.Key.State +
                " [KeyTime] : " + e.Key.Time.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            if (e.Key.State == Key.StateType.Down)
            {
                bool bRet = false;
                switch (e.Key.KeyPressedName)
                {
                    case "XF86Back":
                        HandlerWhilePressXF86Back();
                        bRet = true;
                        break;
                    case "Down":
                    case "Up":
                    case "Left":
                    case "Right":
                        bRet = false;
                        break;
                    default:
                        QuickKeyController.ProcessKey(e.Key.KeyPressedName, e.Key.Time);
                        bRet = true;
                        break;
                }
                return bRet;
            }
            return false;
        }

        /// <summary>
        /// The flag is set before navigating back, so the ShowView that follows re-reads the app
        /// id. With more than one entry on the router stack it simply goes back.
        /// </summary>
        private void HandlerWhilePressXF86Back()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if (viewInfo != null)
            {
                AppsLogger.Log("viewInfo.currentViewInfo.focusWidgetID = " + viewInfo.currentViewInfo.focusWidgetID, AppsLogger.LogLevel.LOG_ERROR);
                if (viewInfo.currentViewInfo.focusWidgetID == "DetailView.ReleatedList" || viewInfo.currentViewInfo.focusWidgetID == "deeplink")
                {
                    AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
                    this.isBackFromRelated = true;
                }
            }
            AppsLogger.Log("press return key", AppsLogger.LogLevel.LOG_ERROR);
            int stackCount = Router.GetInstance().GetListCount();
            AppsLogger.Log("stackCount :" + stackCount.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            if (stackCount > 1)
            {
                Router.GetInstance().Back();
            }
            else
            {
                // With nothing to go back to, the exit depends on the mode: common detail hides
                // and returns to its caller, the emulator destroys the page and exits, LFD opens
                // MainView, and any other case hides the app.
                if (CommonStatusFunction.IsCommonDetail)
                {
                    //Need destroy view in target.
                    AppsLogger.Log("CommonDetail.IsCommonDetail", AppsLogger.LogLevel.LOG_ERROR);
                    HideView();
                    CommonDetail.ReturnFromDetail();
                }
                else
                {
                    AppsLogger.Log("setting from deeplink exit:", AppsLogger.LogLevel.LOG_ERROR);
                    if (CommonStatusFunction.IsSDKEmulator())
                    {
                        DestroyView();
                        EventMediator.Trigger("EVENT_EXIT_APP", null);
                    }
                    else if (CommonStatusFunction.IsLFDModel())
                    {
                        AppsLogger.Log("back from deeplink,  return to MainView", AppsLogger.LogLevel.LOG_ERROR);

                        // This local viewInfo hides the field of the same name, so the field is
                        // left unchanged here.
                        SAF.ViewInfo viewInfo = new SAF.ViewInfo();
                        viewInfo.navigateViewInfo.ParentView = CommonFunctions.GetRootParent();
                        Router.GetInstance().Navigate("MainView", viewInfo);

                    }
                    else
                    {
                        AppsLogger.Log("back from deeplink,  return to Apps Tab", AppsLogger.LogLevel.LOG_ERROR);
                        EventMediator.Trigger("EVENT_HIDE_APP", null);
                    }
                }
            }
        }

        /// <summary>
        /// The first call renders into InfoLayout. Later calls reuse the view and only show it for
        /// the current appId.
        /// </summary>
        private void RenderDetailInfo()
        {
            AppsLogger.Log("start render detailInfo view", AppsLogger.LogLevel.LOG_ERROR);

            if (infoView == null)
            {
                infoView = new DetailInfoView();
                infoView.RenderView(InfoLayout, this.appId);
            }
            else
            {
                infoView.ShowView(this.appId);
            }
            AppsLogger.Log("End render detailInfo view", AppsLogger.LogLevel.LOG_ERROR);
        }
        /// <summary>
        /// Created once into buttonLayout, and refreshed with ShowView on later visits.
        /// </summary>
        private void RenderButtonView()
        {
            AppsLogger.Log("Render button view start", AppsLogger.LogLevel.LOG_ERROR);
            if (buttonView == null)
            {
                buttonView = new DetailButtonView();
                buttonView.RenderView(buttonLayout, this.appId);
            }
            else
            {
                buttonView.ShowView(this.appId);
            }
            AppsLogger.Log("Render button view end", AppsLogger.LogLevel.LOG_ERROR);
        }

        /// <summary>
        /// Created once into descLayout. PlayVoiceText and the install events also read its
        /// PrivilegeView.
        /// </summary>
        private void RenderDescription()
        {
            AppsLogger.Log("RenderDescription start", AppsLogger.LogLevel.LOG_ERROR);
            if (detailDescriptionView == null)
            {
                detailDescriptionView = new DetailDescriptionView();
                detailDescriptionView.RenderView(descLayout, this.appId);
            }
            else
            {
                detailDescriptionView.ShowView(this.appId);
            }
            AppsLogger.Log("RenderDescription end", AppsLogger.LogLevel.LOG_ERROR);
        }
        /// <summary>
        /// The list is rendered into the scroll view, not a plain layout, so the wheel handler and
        /// RequestChildOnScreen can act on it.
        /// </summary>
        private void RenderListView()
        {
            AppsLogger.Log("RenderListView start ", AppsLogger.LogLevel.LOG_ERROR);
            if (listView == null)
            {
                listView = new DetailListView();
                listView.RenderView(listScrollView, this.appId);
            }
            else
            {
                listView.ShowView(this.appId);
            }
            AppsLogger.Log("RenderListView End ", AppsLogger.LogLevel.LOG_ERROR);
        }

        /// <summary>
        /// Clears this view's handlers before adding them, so repeated ShowView calls do not
        /// register the same handler twice. All download, install, uninstall and rating-sync events
        /// share OnInstallEvent.
        /// </summary>
        private void AddEventListener()
        {
            AppsLogger.Log(" ", AppsLogger.LogLevel.LOG_ERROR);
            RemoveEventListener();

            EventMediator.On("EVENT_SYNC_RATTING_STATE", this.OnInstallEvent);
            EventMediator.On("EVENT_DOWNLOAD_START", this.OnInstallEvent);
            EventMediator.On("EVENT_DOWNLOAD_PROGRESS", this.OnInstallEvent);
            EventMediator.On("EVENT_DOWNLOAD_CANCELED", this.OnInstallEvent);
            EventMediator.On("EVENT_DOWNLOAD_FAILED", this.OnInstallEvent);
            EventMediator.On("EVENT_DOWNLOAD_SUCCESS", this.OnInstallEvent);
            EventMediator.On("EVENT_INSTALL_PROGRESS", this.OnInstallEvent);
            EventMediator.On("EVENT_INSTALL_SUCCESS", this.OnInstallEvent);
            EventMediator.On("EVENT_INSTALL_FAILED", this.OnInstallEvent);
            EventMediator.On("EVENT_UNINSTALL_START", this.OnInstallEvent);
            EventMediator.On("EVENT_UNINSTALL_SUCCESS", this.OnInstallEvent);
            EventMediator.On("EVENT_APP_NUMBER_CHANGE", OnAppNumChanged);

            EventMediator.On("EVENT_ON_ACTIVE", this.OnActive);
            EventMediator.On("EVENT_ON_DEACTIVE", this.OnDeactive);
            EventMediator.On("EVENT_APP_SYNC_COMPLETED", this.OnAppSyncFinished);
            EventMediator.On("EVENT_ENLARGE_CHANGE", OnEnlargeChanged);
            EventMediator.On("EVENT_SET_DETAIL_DEFAULT_FOCUS", this.SetDefaultFocus);
            EventMediator.On("EVENT_MOUSE_CLICK", this.OnPreButtonClick);
            EventMediator.On("MSG_POPUP_PRESS_RETURN", this.ShowPressReturnPopup);
            EventMediator.On("EVENT_NEED_SHOW_LOADING_ON_ACTIVE", this.NeedShowLoadingOnActive);
        }

        /// <summary>
        /// Must list exactly the same event and handler pairs as AddEventListener. Any pair missing
        /// here would keep firing after the page is hidden.
        /// </summary>
        private void RemoveEventListener()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            EventMediator.Remove("EVENT_SYNC_RATTING_STATE", this.OnInstallEvent);
            EventMediator.Remove("EVENT_DOWNLOAD_START", this.OnInstallEvent);
            EventMediator.Remove("EVENT_DOWNLOAD_PROGRESS", this.OnInstallEvent);
            EventMediator.Remove("EVENT_DOWNLOAD_CANCELED", this.OnInstallEvent);
            EventMediator.Remove("EVENT_DOWNLOAD_FAILED", this.OnInstallEvent);
            EventMediator.Remove("EVENT_DOWNLOAD_SUCCESS", this.OnInstallEvent);
            EventMediator.Remove("EVENT_INSTALL_PROGRESS", this.OnInstallEvent);
            EventMediator.Remove("EVENT_INSTALL_SUCCESS", this.OnInstallEvent);
            EventMediator.Remove("EVENT_INSTALL_FAILED", this.OnInstallEvent);
            EventMediator.Remove("EVENT_UNINSTALL_START", this.OnInstallEvent);
            EventMediator.Remove("EVENT_UNINSTALL_SUCCESS", this.OnInstallEvent);
            EventMediator.Remove("EVENT_APP_NUMBER_CHANGE", OnAppNumChanged);

            EventMediator.Remove("EVENT_ON_ACTIVE", this.OnActive);
            EventMediator.Remove("EVENT_ON_DEACTIVE", this.OnDeactive);
            EventMediator.Remove("EVENT_APP_SYNC_COMPLETED", this.OnAppSyncFinished);
            EventMediator.Remove("EVENT_ENLARGE_CHANGE", OnEnlargeChanged);
            EventMediator.Remove("EVENT_SET_DETAIL_DEFAULT_FOCUS", this.SetDefaultFocus);
            EventMediator.Remove("EVENT_MOUSE_CLICK", this.OnPreButtonClick);
            EventMediator.Remove("MSG_POPUP_PRESS_RETURN", this.ShowPressReturnPopup);
            EventMediator.Remove("EVENT_NEED_SHOW_LOADING_ON_ACTIVE", this.NeedShowLoadingOnActive);
        }

        /// <summary>
        /// Displays the press-return popup when MSG_POPUP_PRESS_RETURN arrives.
        /// </summary>
        private void ShowPressReturnPopup(object para)
        {
            CommonFunctions.DisplayPressReturnPopup();
        }
        /// <summary>
        /// The payload is cast to bool just for the log line, then the description re-lays out its
        /// line view.
        /// </summary>
        private void OnEnlargeChanged(object obj)
        {
            AppsLogger.Log("OnEnlargeChanged:" +((bool)obj).ToString(), AppsLogger.LogLevel.LOG_ERROR);
            detailDescriptionView?.UpdateLineView();
        }

        /// <summary>
        /// Reacts to a change list and refreshes only the first entry whose appId matches this
        /// page. It updates the rating, the buttons and, unless the app is paused, the
        /// description's version and install info.
        /// </summary>
        private void OnAppNumChanged(object obj)
        {
            AppsLogger.Log("OnAppNumChanged", AppsLogger.LogLevel.LOG_ERROR);
            if (obj == null)
            {
                AppsLogger.Log("obj is null", AppsLogger.LogLevel.LOG_ERROR);
                return;
            }

            List<ChangeItem> changeItemList = obj as List<ChangeItem>;
            if (changeItemList == null)
            {
                AppsLogger.Log("changeItemList is null", AppsLogger.LogLevel.LOG_ERROR);
                return;
            }

            foreach (var change in changeItemList)
            {
                AppsLogger.Log("this.appId:" + this.appId + " change.appId:" + change.appId, AppsLogger.LogLevel.LOG_ERROR);
                if (appId == change.appId && buttonView != null)
                {
                    AppsLogger.Log("Update button view", AppsLogger.LogLevel.LOG_ERROR);
                    this.detailViewModel.UpdateRating();
                    if (buttonView != null)
                    {
                        buttonView.UpdateAllButton(appId);
                    }
                    if(detailDescriptionView != null)
                    {
                        AppsLogger.Log("update description of version and install information", AppsLogger.LogLevel.LOG_ERROR);
                        if (AppController.GetAppState() != AppController.AppState.Stat_Pause)
                        {
                            detailDescriptionView.UpdateDescriptionForUSB();
                        }
                    }
                    // Stops after the first match, so a duplicate entry for the same app does not
                    // refresh twice.
                    break;
                }
            }
        }

        /// <summary>
        /// Ignores events for other apps and events that arrive before the buttons exist. Then it
        /// updates the progress bar and dispatches on the payload's eventType.
        /// </summary>
        private void OnInstallEvent(object obj)
        {
            AppsLogger.I(" ");
            LitJson.JsonData data = obj as LitJson.JsonData;
            if (data == null || (string)data["appID"] != this.appId || this.buttonView == null)
            {
                AppsLogger.Log("data = " + data, AppsLogger.LogLevel.LOG_ERROR);
                return;
            }
            int progress = AppModelContainer.GetAppModel(this.detailViewModel.model.id).InstallProgress;
            if (this.infoView != null && infoView.InstallProgressBar != null)
            {
                // Only values from 0 to 100 are applied. For example, 45 sets the bar to 45 and
                // its label to "45", while -1 leaves the bar untouched.
                if (progress > -1 && progress <= 100)//progress must less or equal than 100, or it will out of range
                {
                    infoView.InstallProgressBar.CurrentValue = progress;
                    infoView.InstallProgressBar.CurrentValueText = progress.ToString();
                    infoView.InstallProgressBar.Show();
                }
            }

            switch ((string)data["eventType"])
            {
                // Starting a download changes which buttons apply and how the thumbnail looks.
                case "EVENT_DOWNLOAD_START":
                    {
                        AppsLogger.Log(" EVENT_DOWNLOAD_START data = " + data, AppsLogger.LogLevel.LOG_ERROR);
                        this.buttonView.UpdateAllButton(this.appId);
                        this.infoView?.UpdateThumbnailEffect();
                        break;
                    }
                // On success it hides the privilege text and the bar, resets the size text,
                // refreshes the thumbnail and lines, speaks a completion message if the install
                // button has focus with TTS on, updates the buttons and sets the main view's
                // notify flag.
                case "EVENT_INSTALL_SUCCESS":
                    {
                        AppsLogger.Log("EVENT_INSTALL_SUCCESS data = " + data, AppsLogger.LogLevel.LOG_ERROR);
                        //if need hide, must call hide after detailDescriptionView inited, so put here, and remove from other place.
                        this.detailDescriptionView.PrivilegeView?.Hide();
                        this.infoView?.InstallProgressBar?.Hide();
                        detailViewModel.UpdateDetailAppSizeText(null);
                        this.infoView?.UpdateThumbnailEffect();
                        detailDescriptionView.UpdateLineView();
                        if ( StoreFocusController.GetFocus()?.Name == "DetailView.Install" && DeviceInfo.Instance.TTSOn)
                        {
                            var str = new global::System.Text.StringBuilder(StoreResources.GetText("COM_SID_INSTALL"));
                            VoiceGuideMgr.Instance.VoiceGuide(str.Append(StoreResources.GetText("TV_SID_MIX_COMPLETE").Replace("{0}", " ")).Append(",").Append(StoreResources.GetText("COM_TV_OPEN_M_START_KR_RUN")).Append(", ").Append(StoreResources.GetText("TV_SID_BUTTON")).ToString());
                        }
                        this.buttonView.UpdateAllButton(this.appId);

                        MainView.Instance.IsNotifyNavi = true;

                        break;
                    }

                // Failure and cancel share one path: the buttons are reset and the progress bar is
                // hidden.
                case "EVENT_DOWNLOAD_FAILED":
                case "EVENT_INSTALL_FAILED":
                case "EVENT_DOWNLOAD_CANCELED":
                    {
                        AppsLogger.Log("EVENT_DOWNLOAD_FAILED,EVENT_INSTALL_FAILED,EVENT_DOWNLOAD_CANCELEDdata = " + data, AppsLogger.LogLevel.LOG_ERROR);
                        this.buttonView.UpdateAllButton(this.appId);

                        this.infoView?.InstallProgressBar?.Hide();
                        this.infoView?.UpdateThumbnailEffect();
                        break;
                    }
                // A finished download only refreshes the buttons; the install that follows has its
                // own events.
                case "EVENT_DOWNLOAD_SUCCESS":
                    {
                        AppsLogger.Log("EVENT_DOWNLOAD_SUCCESS data = " + data, AppsLogger.LogLevel.LOG_ERROR);
                        this.buttonView.UpdateAllButton(this.appId);

                        break;
                    }
                // Uninstalling shows the privilege text again, which the install-success path hid.
                case "EVENT_UNINSTALL_START":
                    {
                        AppsLogger.Log("EVENT_UNINSTALL_STARTdata = " + data, AppsLogger.LogLevel.LOG_ERROR);
                        this.buttonView.UpdateAllButton(this.appId);
                        detailDescriptionView.PrivilegeView?.Show();
                        break;
                    }
                // The install button stays disabled while install progress arrives.
                // UpdateAllButton on a later event sets the buttons again.
                case "EVENT_INSTALL_PROGRESS":
                    {
                        if (this.buttonView.InstallButton != null)
                        {
                            this.buttonView.InstallButton.Disabled = true;
                        }
                        break;
                    }
                case "EVENT_SYNC_RATTING_STATE":
                    {
                        AppsLogger.I("EVENT_SYNC_RATTING_STATE  data = " + data);
                        if (this.buttonView != null)
                        {
                            if (this.buttonView.RatingButton != null)
                            {
                                // starNum is parsed with the invariant culture and stored back as
                                // a string. For example, "4" gives 4 and then "4" in userRating.
                                int tmp = int.Parse(data["starNum"].ToString(), global::System.Globalization.CultureInfo.InvariantCulture);
                                detailViewModel.model.userRating = tmp.ToString();
                            }
                        }
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
        }

        /// <summary>
        /// Sync completion can change the app's state, so the buttons are recomputed for the
        /// current id.
        /// </summary>
        private void OnAppSyncFinished(object obj)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if (this.buttonView != null)
            {
                this.buttonView.UpdateAllButton(this.appId);
            }
        }

        /// <summary>
        /// The loading indicator is shown on activation only while the view model's data is still
        /// not valid.
        /// </summary>
        private void NeedShowLoadingOnActive(object para)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if (this.detailViewModel != null)
            {
                AppsLogger.Log("detailViewModel.DataValid : " + this.detailViewModel.DataValid.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                if (!this.detailViewModel.DataValid)
                {
                    LoadingView.Instance.ShowLoading();
                }
            }
        }

        /// <summary>
        /// On activation it recomputes the buttons and hides the info view's progress, since app
        /// state may have changed while inactive.
        /// </summary>
        private void OnActive(object obj)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if (this.buttonView != null)
            {
                this.buttonView.UpdateAllButton(this.appId);
            }
            if (this.infoView != null)
            {
                this.infoView.HideProgress();
            }
        }

        /// <summary>
        /// Deactivation only logs; nothing is released or paused.
        /// </summary>
        private void OnDeactive(object obj)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
        }
    }
}
