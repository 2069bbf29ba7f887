/*
 * Builds and refreshes the header strip of an app detail page inside a parent layout that the
 * caller supplies. The strip holds a large thumbnail with an install progress ring, the app title
 * and a category line, and, on touch devices, previous and close icon buttons with tooltips.
 * RenderView must run first to create the components. ShowView then re-reads the view model for an
 * app id and refreshes those components through UpdateData, HideView hides them, and DestroyView
 * detaches handlers and disposes them. The bDataUpdated flag ties UpdateData to the image-load
 * callback, and touch and Return-key presses on the buttons lead to the same close and previous
 * actions.
 */
using System;
using System.ComponentModel;

using Tizen.TV.FLUX.Selector;
using Tizen.Uix.VoiceControl;

using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;
using System.Diagnostics.CodeAnalysis;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX.Layouts;
using Tizen.TV.Service.Flux.SAF;


using LitJson;
using WebAPICaller;
using TVPlatformService;
using WebAPICallback;
namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// Keeps a reference to every component it creates so HideView and DestroyView can reach them;
    /// DestroyView also disposes the parent layout that RenderView was given.
    /// </summary>
    class DetailInfoView
    {
        /// <summary>
        /// Re-fetched from ViewModelContainer by app id in RenderView and ShowView; the render
        /// helpers read its model without their own null checks and rely on the checks made there.
        /// </summary>
        private DetailViewModel detailViewModel;
        /// <summary>
        /// Parent layout from RenderView; children are added in render order, so the strip reads
        /// previous button, thumbnail, title and category, then close button.
        /// </summary>
        private Layout infoLayout;
        private Layout bigThumbnailViewLayout;
        private Layout titleAndCategoryLayout;
        private Layout closeButtonLayout;
        private Layout previousButtonLayout;
        /// <summary>
        /// Created only when touch is supported, so it can be null; every use goes through a null
        /// check or a touch check.
        /// </summary>
        private ButtonBasicIcon preViousButton;
        /// <summary>
        /// Created only on touch devices that are not flip products; otherwise it stays null.
        /// </summary>
        private ButtonBasicIcon closeButton;
        /// <summary>
        /// Built once per button; the null checks in the Render*Tooltip methods keep a second
        /// tooltip from being attached.
        /// </summary>
        private Tooltip closeToolTip;
        private Tooltip previousToolTip;
        private ImageTileBasic thumbnailView;
        private TextBox appTitle ;
        private TextBox categoryLineViewTextBox;
        /// <summary>
        /// Holds the most recently composed category line; each GetCategoryLineViewText call
        /// overwrites it.
        /// </summary>
        private string categoryLineViewText= "";
        /// <summary>
        /// Put before each optional segment (Smart View, preview, star rating) so the segments read
        /// as one line after the category.
        /// </summary>
        private string dividerText = "  | ";
        private ProgressCircle installProgressBar ;
        /// <summary>
        /// True between UpdateData and the next HideView; OnMainImageLoadingFinish shows the
        /// thumbnail only while it is set.
        /// </summary>
        private bool bDataUpdated = false;

        /// <summary>
        /// Title width measured at the 72 point size; compared with the title layout's
        /// UnitSizeWidth to decide whether the title drops to 60 points.
        /// </summary>
        private int appTitleTextWidth;
        private string appId;
        /// <summary>
        /// Set from appId in HideView; UpdateData rewrites the title text only when the new model's
        /// AppID differs. It starts as null, so the first update sets the title.
        /// </summary>
        private string lastAppId = null;


        /// <summary>
        /// Null until RenderProgress runs and again after DestroyView.
        /// </summary>
        public ProgressCircle InstallProgressBar
        {
            get { return installProgressBar; }
        }

        /// <summary>
        /// Builds no components; RenderView does.
        /// </summary>
        public DetailInfoView()
        {
            AppsLogger.Log("");
        }

        /// <summary>
        /// If the view model or its model is missing, nothing is rendered and every component field
        /// stays null, though the parent layout and app id are still stored.
        /// </summary>
        public void RenderView(Layout parentLayout, string appID)
        {
            AppsLogger.Log("[DetailInfoView] @RenderView");
            infoLayout = parentLayout;

            appId = appID;
            detailViewModel = ViewModelContainer.GetViewModel("DetailView", null, appID) as DetailViewModel;
            if (null != detailViewModel && null != detailViewModel.model)
            {
                RenderInfoLayoutContent();
                AppsLogger.Log("infoLayout W : " + infoLayout.UnitSizeWidth.ToString() + " H: " + infoLayout.UnitSizeHeight.ToString());
            }
        }
        /// <summary>
        /// The layout width matches the thumbnail's unit width and its height is fixed;
        /// LowerToBottom puts it below its siblings in draw order.
        /// </summary>
        private void RenderBigThumbnailViewLayout()
        {
            AppsLogger.Log("RenderBigThumbnailViewLayout");

            bigThumbnailViewLayout = new Layout(LayoutTypes.LayoutGrid);
            bigThumbnailViewLayout.UnitSizeWidth = OSDDefines.DETAIL_BIG_THUMBNAIL_UNIT_WIDTH;
            bigThumbnailViewLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;
            bigThumbnailViewLayout.LayoutParam.Align = Aligns.HorizontalCenter;
            bigThumbnailViewLayout.Name = "BigThumbnailViewLayout";
            bigThumbnailViewLayout.LowerToBottom();

            infoLayout.Add(bigThumbnailViewLayout);

            RenderBigThumbnailView(appId);
        }

        /// <summary>
        /// Picks the bundled default image unless the model has a non-empty icon, which is then
        /// mapped through GetReplacedThumbnailUrl. The progress ring is built here because it is
        /// placed inside one of the thumbnail's elements, and the thumbnail joins the layout only
        /// after that.
        /// </summary>
        private void RenderBigThumbnailView(string appID)
        {
            AppsLogger.Log("[DetailInfoView] RenderBigThumbnailView");
            thumbnailView = new ImageTileBasic("C_ImageTileBasic_01");

            thumbnailView.UnitSize = new UnitSize(OSDDefines.DETAIL_BIG_THUMBNAIL_UNIT_WIDTH, OSDDefines.DETAIL_BIG_THUMBNAIL_UNIT_HEIGHT);
            string thumbnailUrl = ResourceManager.GetImagePath() + "common/apps_default_thumbnail_298.png";
            if (null != detailViewModel && null != detailViewModel.model && detailViewModel.model.icon.Length > 0)
            {
                thumbnailUrl = CommonFunctions.GetReplacedThumbnailUrl(CommonDefines.ThumbnailType.eDetailBigIcon, detailViewModel.model.icon);
                AppsLogger.Log("ThumbnailView icon : " + thumbnailUrl);
            }
            // The resource is cleared before the chosen URL is assigned; UpdateData does the same.
            thumbnailView.MainImageResourceURL = "";
            thumbnailView.MainImageResourceURL = thumbnailUrl;
            thumbnailView.Focusable = false;

            thumbnailView.Name = "BigThumbnailView";

            //if image load fail, then use default image
            thumbnailView.MainImageReceivedLoadingState += OnMainImageReceivedLoadingState;
 
            thumbnailView.LowerToBottom();

            // Needs thumbnailView already assigned; it dims the main image to half opacity while
            // the app is installing.
            UpdateThumbnailEffect();

            // Must follow the thumbnail's creation because RenderProgress looks up the thumbnail's
            // AdditionalInfo2 element.
            RenderProgress(appID);

            bigThumbnailViewLayout.Add(thumbnailView);
        }

        /// <summary>
        /// On a Failed status the main image switches to the default detail thumbnail.
        /// OnMainImageLoadingFinish is called for every reported status, not only success.
        /// Exceptions are logged and swallowed so they do not leave this callback.
        /// </summary>
        private void OnMainImageReceivedLoadingState(object sender, ImageBox.LoadingStatusTypes type)
        {
            try
            {
                AppsLogger.Log("loading status type = " + type.ToString());
                if (type == ImageBox.LoadingStatusTypes.Failed)
                {
                    thumbnailView.MainImageResourceURL = CommonFunctions.GetDefaultImg(CommonDefines.LinearType.eLinearDetailThumbnail);
                }
                OnMainImageLoadingFinish();
            }
            catch (Exception e)
            {
                AppsLogger.Log("error message : " + e.Message);
            }
        }
        /// <summary>
        /// Creates a 10x10 unit ring centred on its parent. It is shown with the current percentage
        /// only while WasWrapper reports the app as installing; otherwise it starts hidden.
        /// </summary>
        private void RenderProgress(string appID)
        {
            AppsLogger.Log(" begin RenderProgress");

            installProgressBar = new ProgressCircle("C_ProgressCircle_01");
            installProgressBar.UnitSize = new UnitSize(10, 10);
            installProgressBar.BackgroundColor = Color.Transparent;
            installProgressBar.ParentOrigin = ParentOrigin.Center;
            installProgressBar.PivotPoint = PivotPoint.Center;
            installProgressBar.PositionUsesPivotPoint = true;
            installProgressBar.Name = "InstallProgressBar";


#pragma warning disable CS8602
            // The null-conditional add means that if the thumbnail has no AdditionalInfo2 element,
            // the ring is never placed in the tree but the field still refers to it.
            thumbnailView.GetElement("AdditionalInfo2")?.Add (installProgressBar);
            AppsLogger.Log("AdditionalInfo2 is null ? " + thumbnailView.GetElement("AdditionalInfo2")?.ToString());
#pragma warning restore CS8602

            if (WasWrapper.IsInstallingApp(appID))
            {
                // Progress is read from the app model for the view model's id, not from the appID
                // argument. For example, InstallProgress 45 gives CurrentValue 45 and the label
                // "45".
                int installProgress =   AppModelContainer.GetAppModel(detailViewModel.model.id).InstallProgress;
                installProgressBar.CurrentValue = installProgress;
                AppsLogger.Log("InstallProgress" + installProgress.ToString());
                installProgressBar.CurrentValueText = installProgress.ToString();
                installProgressBar.Show();
            }
            else
            {
                installProgressBar.Hide();
            }
            installProgressBar.UpdateLayout();

            AppsLogger.Log("end RenderProgress");
        }
        /// <summary>
        /// The previous button parts must be created before the thumbnail, and the close button
        /// parts after the title, because add order sets their position in infoLayout. The close
        /// button also requires a non-flip product.
        /// </summary>
        private void RenderInfoLayoutContent()
        {
            AppsLogger.Log("[DetailInfoView] RenderInfoLayoutContent");

            if (CommonStatusFunction.IsTouchSupport()) {
                RenderPreviousButtonLayout();
                RenderPreViousIcon();
                RenderPreViousTooltip();
            }
            RenderBigThumbnailViewLayout();
            RenderTitleAndCategoryLayout();
            if (CommonStatusFunction.IsTouchSupport() && (!CommonStatusFunction.IsFlipProduct())) {
                RenderCloseButtonLayout();
                RenderCloseIcon();
                RenderCloseTooltip();
            }

            CommonFunctions.UpdateLayout(infoLayout);
        }
        /// <summary>
        /// Must run after RenderCloseIcon, since it attaches to closeButton with the arrow pointing
        /// up.
        /// </summary>
        void RenderCloseTooltip() {
            AppsLogger.Log("");

            if (null == closeToolTip) {
                closeToolTip = new Tooltip("C_TooltipSingleLine_01", StoreResources.GetText("COM_SID_CLOSE"));
                closeButton.AttachTooltip(closeToolTip, Tooltip.ArrowImagePosition.Up);
            }
        }

        /// <summary>
        /// Must run after RenderPreViousIcon, since it attaches to preViousButton.
        /// </summary>
        void RenderPreViousTooltip() {
            AppsLogger.Log("");

            if (null == previousToolTip) {
                previousToolTip = new Tooltip("C_TooltipSingleLine_01", StoreResources.GetText("COM_SID_PREVIOUS"));
                preViousButton.AttachTooltip(previousToolTip, Tooltip.ArrowImagePosition.Up);
            }
        }

        /// <summary>
        /// Box as wide as the button, natural height, vertically centred; RenderCloseIcon adds the
        /// button into it.
        /// </summary>
        void RenderCloseButtonLayout() {
            AppsLogger.Log("closeButtonLayout ");

            closeButtonLayout = new Layout(LayoutTypes.LayoutBox);
            closeButtonLayout.UnitSizeWidth = OSDDefines.DETAIL_INFO_BUTTON_WTDTH;
            closeButtonLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.UseNaturalSize;
            closeButtonLayout.LayoutParam.ItemGap = 0;
            closeButtonLayout.Name = "closeButtonLayout";
            closeButtonLayout.LayoutParam.Align = Aligns.VerticalCenter;

            infoLayout.Add(closeButtonLayout);
        }

        /// <summary>
        /// Touch release and the Return key both lead to OnCloseButtonClicked, and focus changes
        /// show or hide the tooltip. Must run after RenderCloseButtonLayout, because the button is
        /// added to that layout.
        /// </summary>
        void RenderCloseIcon() {
            AppsLogger.Log("RenderCloseIcon");

            closeButton = new ButtonBasicIcon("C_ButtonBasicIcon_01");
            closeButton.Name = "DetailView.CloseButton";
            closeButton.Focusable = true;

            closeButton.UnitSize = new UnitSize(OSDDefines.DETAIL_INFO_BUTTON_WTDTH, OSDDefines.DETAIL_INFO_BUTTON_WTDTH);

            closeButton.IconSize = new UnitSize(OSDDefines.MAIN_HEADER_BUTTON_ICON_W, OSDDefines.MAIN_HEADER_BUTTON_ICON_W);

            closeButton.PointingBehavior = PointingBehaviorMode.PointingOnly;
            closeButton.TouchEvent += OnTouchEvent;

            closeButton.IconResourceURL = ResourceManager.GetImagePath() + "ic_touch_close.svg";
            closeButton.KeyEvent += OnButtonKeyEvent;

            closeButton.FocusGained += OnFocusGained;
            closeButton.FocusLost += OnFocusLost;

            closeButtonLayout.Add(closeButton);
        }
        /// <summary>
        /// Raised to the top so the previous button draws above the neighbouring thumbnail layout.
        /// </summary>
        void RenderPreviousButtonLayout() {
            AppsLogger.Log("RenderPreviousButtonLayout ");

            previousButtonLayout = new Layout(LayoutTypes.LayoutBox);
            previousButtonLayout.UnitSizeWidth = OSDDefines.DETAIL_INFO_BUTTON_WTDTH;
            previousButtonLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.UseNaturalSize;
            previousButtonLayout.LayoutParam.ItemGap = 0;
            previousButtonLayout.Name = "preViousButtonLayout";
            previousButtonLayout.LayoutParam.Align = Aligns.VerticalCenter;
            previousButtonLayout.RaiseToTop();

            infoLayout.Add(previousButtonLayout);
        }

        /// <summary>
        /// The touch handler is attached only under touch support; DestroyView checks the same
        /// condition when it removes the handler. Must run after RenderPreviousButtonLayout.
        /// </summary>
        void RenderPreViousIcon() {
            AppsLogger.Log("RenderPreViewIcon");

            preViousButton = new ButtonBasicIcon("C_ButtonBasicIcon_01");
            preViousButton.Name = "DetailView.PreviousButton";
            preViousButton.Focusable = true;

            preViousButton.UnitSize = new UnitSize(OSDDefines.DETAIL_INFO_BUTTON_WTDTH, OSDDefines.DETAIL_INFO_BUTTON_WTDTH);

            preViousButton.IconSize = new UnitSize(OSDDefines.MAIN_HEADER_BUTTON_ICON_W, OSDDefines.MAIN_HEADER_BUTTON_ICON_W);

            if (CommonStatusFunction.IsTouchSupport()) {
                preViousButton.PointingBehavior = PointingBehaviorMode.PointingOnly;
                preViousButton.TouchEvent += OnTouchEvent;
            }

            preViousButton.IconResourceURL = ResourceManager.GetImagePath() + "ic_touch_previous.svg";
            preViousButton.KeyEvent += OnButtonKeyEvent;

            preViousButton.FocusGained +=  OnFocusGained;
            preViousButton.FocusLost +=  OnFocusLost;

            preViousButton.RaiseToTop();

            previousButtonLayout.Add(preViousButton);
        }

        /// <summary>
        /// Fills the parent's width; that width is the threshold for shrinking the title. Title
        /// then category line are added, and the layout is updated once both are in.
        /// </summary>
        private void RenderTitleAndCategoryLayout()
        {
            AppsLogger.Log(" RenderTitleAndCategoryLayout ");

            titleAndCategoryLayout = new Layout(LayoutTypes.LayoutBox);
            titleAndCategoryLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            titleAndCategoryLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.UseNaturalSize;
            titleAndCategoryLayout.LayoutParam.ItemGap = 0;
            titleAndCategoryLayout.Name = "TitleAndCategoryLayout";
            titleAndCategoryLayout.LayoutParam.Align = Aligns.HorizontalCenter;

            infoLayout.Add(titleAndCategoryLayout);

            AppsLogger.Log("titleAndCategoryLayout H : " + titleAndCategoryLayout.UnitSizeHeight.ToString());
            AppsLogger.Log("titleAndCategoryLayout W : " + titleAndCategoryLayout.UnitSizeWidth.ToString());

            RenderAppTitle();
            RenderCategoryLineView();
            CommonFunctions.UpdateLayout(titleAndCategoryLayout);
        }
        /// <summary>
        /// The title starts at the 72 point size. Its measured width is stored before the Relayout
        /// handler is hooked, so OnRelayout always has a width to compare.
        /// </summary>
        private void RenderAppTitle()
        {
            AppsLogger.Log(" RenderAppTitle");
            appTitle = new TextBox("C_TextBoxMultiLine_01");
            appTitle.Text = detailViewModel.model.title;

            appTitle.UnitSizeHeight = 1;
            appTitle.Name = "AppTitle";
            appTitle.PointSize = OSDDefines.FONT_SIZE_72;
            appTitle.TextWeight = OSDDefines.FONT_TYPE_600;
            appTitle.ThemeTextColorChip = OSDDefines.TEXT_COLOR_CHIP_BASIC_1100;
            appTitle.OverflowOption = 3;
            appTitle.LayoutParam.WidthResizePolicy = ResizePolicyTypes.UseNaturalSize;
            appTitle.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChildren;
			appTitleTextWidth = GetAppTitleTextWidth(appTitle.Text);
			appTitle.Relayout += OnRelayout;
            titleAndCategoryLayout.Add(appTitle);
        }

		/// <summary>
		/// Measures appTitle's current text at the title height and 72 point size, stores the
		/// result in appTitleTextWidth and returns it. appTitle must be non-null.
		/// </summary>
		private int GetAppTitleTextWidth(string text)
		{
            appTitleTextWidth = CommonFunctions.GetTextWidth(appTitle.Text, OSDDefines.DETAIL_INFO_TITLE_HEIGHT, OSDDefines.FONT_SIZE_72);
			AppsLogger.Log("appTitleTextWidth : " + appTitleTextWidth.ToString());

            return appTitleTextWidth;
		}

        /// <summary>
        /// Markup is enabled so the star segment from GetStarText can carry markup. Relayout shares
        /// OnRelayout with the title.
        /// </summary>
        private void RenderCategoryLineView()
        {
            AppsLogger.Log("RenderCategoryLineView");
            categoryLineViewTextBox = new TextBox("C_TextBoxMultiLine_01");
            categoryLineViewTextBox.UnitSizeHeight = 1;
            categoryLineViewTextBox.Name = "CategoryLineViewTextBox";
            categoryLineViewTextBox.PointSize = OSDDefines.FONT_SIZE_28;
            categoryLineViewTextBox.TextWeight = OSDDefines.FONT_TYPE_500;
          
            categoryLineViewTextBox.OverflowOption = 3;
            // for add star mark
            categoryLineViewTextBox.EnableMarkup = true;
            categoryLineViewTextBox.LayoutParam.WidthResizePolicy = ResizePolicyTypes.UseNaturalSize;
            categoryLineViewTextBox.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChildren;
            categoryLineViewTextBox.Text = GetCategoryLineViewText();
           
            categoryLineViewTextBox.Relayout += OnRelayout;
            titleAndCategoryLayout.Add(categoryLineViewTextBox);
        }

        /// <summary>
        /// The category always comes first and the star segment last. The flags match only the
        /// exact lowercase string "true". For example, category "Games" with multiScreen "true" and
        /// accelerator "false" gives "Games", the divider and the Smart View text, then the divider
        /// and the stars.
        /// </summary>
        private string GetCategoryLineViewText() {
			AppsLogger.Log("GetCategoryLineViewText");
            string category = "";
            string multiScreen = "";
            string accelerator = "";
            string star = "";
            star = GetStarText();
            category = detailViewModel.model.category;
            if (detailViewModel.model.multiScreen.Equals("true")) {
                multiScreen = dividerText + StoreResources.GetText("TV_SID_SMART_VIEW_ENABLED_APP");
            }
            if (detailViewModel.model.accelerator.Equals("true")) {
                accelerator = dividerText + StoreResources.GetText("COM_TV_SID_CONTENT_PREVIEW");
            }
            categoryLineViewText = category + multiScreen + accelerator + star;

            return categoryLineViewText;
        }

        /// <summary>
        /// The divider is always prepended, so a star segment is present even when the grade
        /// average is zero.
        /// </summary>
        private string GetStarText()
        {
			AppsLogger.Log("GetStarText");
            int gradeAvg = ConvertFunction.GetGradeAvg(detailViewModel.model);
            AppsLogger.Log("gradeAvg : " + gradeAvg);
            return dividerText + ConvertFunction.UpdateStarText(gradeAvg);
        }

        /// <summary>
        /// Fired by both the title and the category text box. It only ever shrinks the title to 60
        /// points; restoring 72 points happens in UpdateData.
        /// </summary>
        private void OnRelayout(object sender, EventArgs e)
        {
            AppsLogger.Log("titleAndCategoryLayout w = " + titleAndCategoryLayout.UnitSizeWidth.ToString() + ", h = " + titleAndCategoryLayout.UnitSizeHeight.ToString());
            if (appTitleTextWidth >= titleAndCategoryLayout.UnitSizeWidth){
                appTitle.PointSize = OSDDefines.FONT_SIZE_60;
                AppsLogger.Log("render app title small :" + appTitle.PointSize.ToString());
            }
            
            CommonFunctions.UpdateLayout(titleAndCategoryLayout);
        }

        /// <summary>
        /// Returns before showing anything if the view model or its model is missing, and appId
        /// changes only after that check. The ring is re-shown only while installing; otherwise its
        /// visibility stays as HideView or RenderProgress left it.
        /// </summary>
        public void ShowView(string appID)
        {
            AppsLogger.Log("[DetailInfoView] ShowView");
            detailViewModel = ViewModelContainer.GetViewModel("DetailView", null, appID) as DetailViewModel;

            if (null == detailViewModel || null == detailViewModel.model)
            {
				AppsLogger.Log("detailViewModel is null");
                return;
            }
            appId = appID;
            infoLayout.Show();
            UpdateData();

            if(null != installProgressBar && WasWrapper.IsInstallingApp(appID))
            {
                int installProgress =   AppModelContainer.GetAppModel(detailViewModel.model.id).InstallProgress;
                installProgressBar.CurrentValue = installProgress;
                AppsLogger.Log("[DetailInfoView-ShowView()]InstallProgress" + installProgress.ToString());
                installProgressBar.CurrentValueText = installProgress.ToString();
                installProgressBar.Show();
            }
            CommonFunctions.UpdateLayout(infoLayout);
        }

        /// <summary>
        /// Opacity is 0.5 when the app model's status is Status_Installing and 1.0 otherwise. It
        /// does nothing if the thumbnail, its MainImage element or the app model is missing, and
        /// logs and swallows exceptions.
        /// </summary>
        public void UpdateThumbnailEffect()
        {
            AppsLogger.Log("");

            try {
                if (thumbnailView != null) {
                    ImageBox mainImage = thumbnailView.GetElement("MainImage") as ImageBox;
                    if (mainImage != null) {
                        AppModel appModel = AppModelContainer.GetAppModel(detailViewModel.model.id);
                        if (appModel != null) {
                            AppsLogger.Log("InstallStatus:" + appModel.InstallStatus);

                            mainImage.Opacity = (appModel.InstallStatus == AppModel.AppInstallStatus.Status_Installing) ? 0.5f : 1.0f;
                        }
                    }
                }
            }
            catch (Exception e) {
                AppsLogger.Log("error message : " + e.Message);
            }
        }

        /// <summary>
        /// Hides the ring only once the app reports as installed, so an install in progress keeps
        /// its ring visible.
        /// </summary>
        public void HideProgress()
        {
            AppsLogger.Log("");
            if ( WasWrapper.IsInstalledApp(detailViewModel.model.id) && installProgressBar != null )
            {
                installProgressBar.Hide();
            }
        }

        /// <summary>
        /// Clears bDataUpdated and removes the image-load handler so that a load finishing after
        /// hiding cannot show the thumbnail again; UpdateData re-adds both. The current appId is
        /// recorded as lastAppId for the next title comparison.
        /// </summary>
        public void HideView(ViewInfo? viewInfo = null)
        {
			AppsLogger.Log("HideView");
            bDataUpdated = false;
            if (thumbnailView != null)
            {
                thumbnailView.MainImageReceivedLoadingState -= OnMainImageReceivedLoadingState;
                thumbnailView.Hide();
            }
            lastAppId = appId;
            appTitle?.Hide();
            preViousButton?.Hide();
            closeButton?.Hide();
            previousToolTip?.Hide();
            closeToolTip?.Hide();
            categoryLineViewTextBox?.Hide();
            HideProgress();
        }

        /// <summary>
        /// Relayout, key, focus and touch handlers are removed before their components are
        /// disposed. Tooltips are detached from their buttons before the buttons are disposed, and
        /// the tooltips themselves go last. Every field is nulled, so a second call finds nothing
        /// to dispose.
        /// </summary>
        public void DestroyView()
        {
			AppsLogger.Log("DestroyView");

            if (infoLayout != null) {
                CommonFunctions.ComponentDispose(infoLayout);
                infoLayout = null;
            }
            if (appTitle != null) {
 				appTitle.Relayout -= OnRelayout;
				CommonFunctions.ComponentDispose(appTitle);
                appTitle = null;
            }

            if (thumbnailView != null) {
                CommonFunctions.ComponentDispose(thumbnailView);
                thumbnailView = null;
            }
            if (categoryLineViewTextBox != null) {
				categoryLineViewTextBox.Relayout -= OnRelayout;
                CommonFunctions.ComponentDispose(categoryLineViewTextBox);
                categoryLineViewTextBox = null;
            }
            if (titleAndCategoryLayout != null) {
                CommonFunctions.ComponentDispose(titleAndCategoryLayout);
                titleAndCategoryLayout = null;
            }

            if (installProgressBar != null) {
                CommonFunctions.ComponentDispose(installProgressBar);
                installProgressBar = null;
            }
            if (bigThumbnailViewLayout != null) {
                CommonFunctions.ComponentDispose(bigThumbnailViewLayout);
                bigThumbnailViewLayout = null;
            }
            if (previousButtonLayout != null) {
                CommonFunctions.ComponentDispose(previousButtonLayout);
                previousButtonLayout = null;
            }
            if (closeButtonLayout != null) {
                CommonFunctions.ComponentDispose(closeButtonLayout);
                closeButtonLayout = null;
            }

            if (closeButton != null) {

                closeButton.KeyEvent -= OnButtonKeyEvent;
                closeButton.FocusGained -= OnFocusGained;
                closeButton.FocusLost -= OnFocusLost;
                closeButton.TouchEvent -= OnTouchEvent;

                closeButton.DettachTooltip(closeToolTip);
                CommonFunctions.ComponentDispose(closeButton);
                closeButton = null;
            }
            if (preViousButton != null) {

                preViousButton.KeyEvent -= OnButtonKeyEvent;
                preViousButton.FocusGained -= OnFocusGained;
                preViousButton.FocusLost -= OnFocusLost;

                if (CommonStatusFunction.IsTouchSupport()) {
                    preViousButton.TouchEvent -= OnTouchEvent;
                }

                preViousButton.DettachTooltip(previousToolTip);
                CommonFunctions.ComponentDispose(preViousButton);
                preViousButton = null;

            }

            if (closeToolTip != null) {
                CommonFunctions.ComponentDispose(closeToolTip);
                closeToolTip = null;
            }
            if (previousToolTip != null) {
                CommonFunctions.ComponentDispose(previousToolTip);
                previousToolTip = null;
            }
        }

        /// <summary>
        /// Sets bDataUpdated before reassigning the image URL so the load callback that follows is
        /// allowed to show the thumbnail. If no thumbnail exists yet, it builds one instead.
        /// </summary>
        private void UpdateData()
        {
            AppsLogger.Log(" UpdateData ");

            if (detailViewModel == null || detailViewModel.model == null)
            {
                AppsLogger.Log("detailViewModel is null");
                return;
            }
            bDataUpdated = true;
            
            if (thumbnailView != null)
            {
                thumbnailView.MainImageReceivedLoadingState += OnMainImageReceivedLoadingState;


                string thumbnailUrl = ResourceManager.GetImagePath() + "common/apps_default_thumbnail_298.png";
                if (null != detailViewModel && null != detailViewModel.model && detailViewModel.model.icon.Length > 0)
                {
                    string icon = CommonFunctions.GetReplacedThumbnailUrl(CommonDefines.ThumbnailType.eDetailBigIcon, detailViewModel.model.icon);
                    AppsLogger.Log("icon :" + icon);

                    thumbnailUrl = icon;
                }

                thumbnailView.MainImageResourceURL = "";
                thumbnailView.MainImageResourceURL = thumbnailUrl;

                UpdateThumbnailEffect();
            }
            else if (null != this.detailViewModel) {
                RenderBigThumbnailView(detailViewModel.model.id);
            }
            AppsLogger.Log("update apptitle");
            AppsLogger.Log("last appID : " + lastAppId + " this app id :" + detailViewModel.AppID);
            // The title text is kept when the same app is shown again after HideView.
            if ( null != detailViewModel && lastAppId != detailViewModel.AppID )
            {
                 appTitle.Text = detailViewModel.model.title ;
            }
            // if title too long use smaller font
            if (GetAppTitleTextWidth(appTitle.Text) >= titleAndCategoryLayout.UnitSizeWidth)
            {
                appTitle.PointSize = OSDDefines.FONT_SIZE_60;
                CommonFunctions.UpdateLayout(titleAndCategoryLayout);
                AppsLogger.Log("show app title small");
            }
            else if (appTitle.PointSize != OSDDefines.FONT_SIZE_72)
            {
                appTitle.PointSize = OSDDefines.FONT_SIZE_72;
                CommonFunctions.UpdateLayout(titleAndCategoryLayout);
                AppsLogger.Log("show app title normal");
            }

            appTitle.Show();

            // Button visibility mirrors the conditions under which RenderInfoLayoutContent created
            // the buttons.
            if (CommonStatusFunction.IsTouchSupport()) {
                preViousButton?.Show();
                if (!CommonStatusFunction.IsFlipProduct()) {
                    closeButton?.Show();
                }
            }
            // The category line is recomposed from the new model, since category, flags and rating
            // change with the app.
            if (null != categoryLineViewTextBox)
            {
                categoryLineViewTextBox.Text = GetCategoryLineViewText();
                categoryLineViewTextBox.Show();
            }
        }

        /// <summary>
        /// Called after every loading status from OnMainImageReceivedLoadingState.
        /// </summary>
        private void OnMainImageLoadingFinish()
        {
            AppsLogger.Log("bDataUpdated~~~:" + bDataUpdated.ToString());
            //The second detail page is opened, but the detail image of the first app is included.
            //So when launching differently from the last app, the previously loaded image is displayed for a moment.
            //to solve this problem, show thumbnailView after last app's image loaded.
            if (bDataUpdated)
            {
                thumbnailView.Show();
            }
        }

        /// <summary>
        /// Acts only when the first touch point reaches Up. An Up on any ButtonBasicIcon is
        /// consumed, even one whose name matches neither button; other states return false. The
        /// tooltip is hidden before the action runs.
        /// </summary>
        bool OnTouchEvent(object source, Tizen.NUI.BaseComponents.View.TouchEventArgs e) {
            AppsLogger.Log("source :" + source?.ToString());

            ButtonBasicIcon? v = source as ButtonBasicIcon;

            if (null == v) {
                return false;
            }

            if (e.Touch.GetState(0) == Tizen.NUI.PointStateType.Up) {
                AppsLogger.Log(v.Name);
				switch (v.Name) {
					case "DetailView.CloseButton":
						if (null != closeToolTip) {
                            closeToolTip.Hide();
                        }
                        OnCloseButtonClicked();
						break;
					case "DetailView.PreviousButton":
                        if (null != previousToolTip) {
                            previousToolTip.Hide();
                        }
                        OnPreviousButtonClicked();
                        break;
					default:
							break;
				}
				return true;
			}
			return false;
		}

        /// <summary>
        /// Acts only on the release of the Return key, and consumes it only for the two named
        /// buttons.
        /// </summary>
        bool OnButtonKeyEvent(object source, Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            AppsLogger.Log("source :" + source?.ToString());

            if (e.Key.State == Tizen.NUI.Key.StateType.Up && e.Key.KeyPressedName == "Return") {
                ButtonBasicIcon? v = source as ButtonBasicIcon;
                if (null == v) {
                    return false;
                }
                if (v.Name == "DetailView.CloseButton") {
                    OnCloseButtonClicked();
                    return true;
                } else if (v.Name == "DetailView.PreviousButton") {
                    OnPreviousButtonClicked();
                    return true;
                }
                
            }
            return false;
        }

        /// <summary>
        /// Dispatches by button name to the same close and previous actions as the touch and key
        /// handlers.
        /// </summary>
        void OnButtonExecute(object source, Tizen.TV.FLUX.Component.Component.ExecuteEventArgs e)
        {
            AppsLogger.Log("source :" + source?.ToString());

            ButtonBasicIcon? vNav = source as ButtonBasicIcon;
            if (null == vNav ) {
                return;
            }

            if (vNav.Name == "DetailView.CloseButton") {
                OnCloseButtonClicked();
            }
            if (vNav.Name == "DetailView.PreviousButton"){
                OnPreviousButtonClicked();
            }
        }

        /// <summary>
        /// Only requests a message-box popup with the msgBoxType option shown; this view is neither
        /// hidden nor destroyed here.
        /// </summary>
        void OnCloseButtonClicked() {
            AppsLogger.Log("OnCloseButtonClicked");

            JsonData option = new JsonData();
            option["msgBoxType"] = 40;
            PopupController.ShowPopup(CommonDefines.PopupType.MessageBox, null, option);
        }
        /// <summary>
        /// When the router holds a single entry, there is nothing to go back to. On the SDK
        /// emulator the view is destroyed and the app exits; elsewhere the router navigates to
        /// MainView under the root parent. With more entries it goes back one step.
        /// </summary>
        void OnPreviousButtonClicked() {
            AppsLogger.Log("OnPreviousButtonClicked");

            EventMediator.Trigger("EVENT_MOUSE_CLICK", null);

            if (Router.GetInstance().GetListCount() == 1) {
                AppsLogger.Log("deeplink detail -> exit:");
                if (CommonStatusFunction.IsSDKEmulator()) {
                    this.DestroyView();
                    EventMediator.Trigger("EVENT_EXIT_APP",null);
                }
                else {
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
        /// Raises infoLayout so the tooltip is drawn above neighbouring views. With TTS on, the
        /// tooltip label and the word for button are read aloud.
        /// </summary>
        void OnFocusGained(object sender, EventArgs e) {
			AppsLogger.Log("");

            ButtonBasicIcon? v = sender as ButtonBasicIcon;
            if (null == v) {
                return;
            }

            if (v.Name == "DetailView.CloseButton") {
                infoLayout.RaiseToTop();
                closeToolTip?.Show();

                if (DeviceInfo.Instance.TTSOn)
                {
                    VoiceGuideMgr.Instance.VoiceGuide(closeToolTip?.Label + " , " + StoreResources.GetText("TV_SID_BUTTON"), false);
                }               
            }
            if (v.Name == "DetailView.PreviousButton") {
                infoLayout.RaiseToTop();
                previousButtonLayout.RaiseToTop();
                previousToolTip?.Show();
                infoLayout.UpdateLayout();

                if (DeviceInfo.Instance.TTSOn)
                {
                    VoiceGuideMgr.Instance.VoiceGuide(previousToolTip?.Label + " , " + StoreResources.GetText("TV_SID_BUTTON"), false);
                }
            }
        }
        /// <summary>
        /// Hides the tooltip of whichever named button lost focus.
        /// </summary>
        void OnFocusLost(object sender, EventArgs e) {
            AppsLogger.Log("");

            ButtonBasicIcon? vLose = sender as ButtonBasicIcon;
            if (null == vLose) {
                return;
            }

            if (vLose.Name == "DetailView.CloseButton") {
                closeToolTip.Hide();

            }
            if (vLose.Name == "DetailView.PreviousButton") {
                previousToolTip.Hide();

            }
        }
    }
}
