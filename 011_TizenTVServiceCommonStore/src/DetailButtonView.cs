/*
 * Builds and runs the button row of an app detail page: an install/open/update button, an
 * add-to-home button and a dropdown rating button whose five list items show star text. RenderView
 * creates the components once from the DetailViewModel looked up by app ID, ShowView looks it up
 * again and refreshes texts and visibility, HideView hides the row and drops event subscriptions,
 * and DestroyView unsubscribes every handler and disposes every component. UpdateAllButton is the
 * shared refresh. It hides add-to-home and rating first, then re-shows them only for installed
 * apps, and sets the install button's Disabled flag from install, sync, Netflix and beta-test
 * state. The isStarListShow flag is shared by the handlers that open and close the rating list.
 */
using System;
using System.Globalization;
using System.Text;
using System.Collections.Generic;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.NUI.BaseComponents;
using Tizen.NUI;
using Tizen.TV.Service.Flux.SAF;
using LitJson;
using static Tizen.TV.System.Vconf;
using Tizen.TV.DownloadableApplications;
using static Tizen.TV.DownloadableApplications.AppManager;
using static Tizen.Tracer;


namespace Tizen.TV.Service.CommonStore {

    /// <summary>
    /// Holds the components of one detail page's button row. RenderView must run first, because
    /// ShowView and HideRatingList use buttonViewLayout without a null check.
    /// </summary>
    class DetailButtonView {
        private Layout buttonViewLayout = null;
        private Layout defaultStarLayout = null;
        /// <summary>
        /// Wrappers for the star text boxes, one per rating list item. Index i sits in list item i
        /// and shows 5 - i stars, so index 0 is five stars and index 4 is one star.
        /// </summary>
        private Layout[] starLayout = new Layout[5];
        /// <summary>
        /// Star text boxes filled by RenderListStarView in the same order as starLayout:
        /// starView[0] holds the five-star text and starView[4] the one-star text.
        /// </summary>
        private TextBox[] starView = new TextBox[5];
        private DetailViewModel detailViewModel = null;
        private ButtonBasicText installButton = null;
        private ButtonBasicText addToHomeButton = null;
        private ButtonDropDown ratingButton = null;
        private ListOption ratingListView = null;
        private TextBox defaultStar = null;
        /// <summary>
        /// Star count most recently sent to the server by PutDataToServer. It is assigned only
        /// after the network and same-rating checks pass.
        /// </summary>
        private int gradePoint = 0;
        /// <summary>
        /// User rating cached from the model by UpdateWhenAppChanged. OnRatingBtnClicked raises it
        /// to at least 1 before logging it as a KPI value.
        /// </summary>
        private int starNum = 0;
        /// <summary>
        /// Item index the rating list last reported as focused. It stays -1 until the first
        /// FocusChanged event, and OnRatingListKeyEvent closes the list when Up is pressed while
        /// this is 0.
        /// </summary>
        private int focusedItemIndexOnDropDownListOption = -1;
        public ButtonBasicText InstallButton { get{ return installButton;} }
        public ButtonBasicText AddToHomeButton { get{ return addToHomeButton;} }
        public ButtonDropDown RatingButton { get{return ratingButton;} }
        /// <summary>
        /// True from OnRatingBtnClicked until HideRatingList. Rotation, deactivation and
        /// UpdateAllButton read it so they close only a list that is actually open.
        /// </summary>
        private bool isStarListShow = false;

        /// <summary>
        /// Takes parentView as the container for the buttons. If the view model for appID is
        /// missing, no button is created, and later UpdateAllButton calls return early because
        /// installButton stays null.
        /// </summary>
        public void RenderView(Layout parentView, string appID)
        {
            AppsLogger.Log("[DetailButtonView] RenderView");
            buttonViewLayout = parentView;
            detailViewModel = ViewModelContainer.GetViewModel("DetailView", null, appID) as DetailViewModel;
            if(detailViewModel != null){
                // Rendering must come first, because UpdateAllButton returns without doing
                // anything while installButton is null.
                RenderButtons();
                UpdateAllButton(appID);
                AddEventListener();
            }
        }

        /// <summary>
        /// Looks up the view model again for appID, so the same row can show another app. It
        /// returns before touching any component when the view model or its model is missing.
        /// </summary>
        public void ShowView(string appID) {
            AppsLogger.Log("[DetailButtonView] ShowView, appID = " + appID);
            detailViewModel = ViewModelContainer.GetViewModel("DetailView", null, appID) as DetailViewModel;
            if (detailViewModel == null || detailViewModel.model == null) {
                AppsLogger.Log("detailViewModel is null");
                return;
            }
            buttonViewLayout.Show();
            if(installButton != null){
                // Recomputes the install text in the view model before copying it, so the label
                // matches the current install state.
                detailViewModel.UpdateInstallBtnText();
                installButton.Text = detailViewModel.InstallBtnText;
            }
            // UpdateAllButton below hides add-to-home again and re-runs this handler only for
            // installed apps, so the final add-to-home state comes from that call.
            HandlerAddToHomeButton();
            if (ratingButton != null)
            {
                if (WasWrapper.IsInstalledApp(detailViewModel.model.id))
                {
                    ratingButton.Show();
                }
                else
                {
                    ratingButton.Hide();
                }
            }
            UpdateAllButton(appID);
            // Caches the model's userRating into starNum. userRating must hold an integer string,
            // because int.Parse has no fallback here.
            UpdateWhenAppChanged();
            // AddEventListener removes the subscriptions first, so calling ShowView repeatedly
            // does not register the handlers twice.
            AddEventListener();
            CommonFunctions.UpdateLayout(buttonViewLayout);
        }


        /// <summary>
        /// Shows the add-to-home button only when the app is installed and CommonOperation says it
        /// should be displayed. Its Disabled flag is the inverse of UpdateAddToHomeBtnText's
        /// result. Otherwise the button is hidden, taken out of the layout and made unfocusable.
        /// Any exception is logged and swallowed, which also covers the vconf callback that calls
        /// this.
        /// </summary>
        private void HandlerAddToHomeButton() {
            try
            {
                if (buttonViewLayout != null && addToHomeButton != null)
                {
                    if (WasWrapper.IsInstalledApp(detailViewModel.model.id) && CommonOperation.IsNeedDisplayAddToHome(detailViewModel.model.id))
                    {
                        // The IsOnWindow check keeps the button from being inserted twice. Index 1
                        // places it right after the install button, which RenderButtons adds
                        // first, and before the rating button.
                        if (!addToHomeButton.IsOnWindow) {
                            buttonViewLayout.Insert(1, addToHomeButton);
                        }
                        addToHomeButton.Show();
                        addToHomeButton.Focusable = true;
                        bool isAvailable = detailViewModel.UpdateAddToHomeBtnText();
                        AppsLogger.Log("isAvailable : " + isAvailable);
                        if (!isAvailable)
                        {
                            addToHomeButton.Disabled = true;
                        }
                        else
                        {
                            addToHomeButton.Disabled = false;
                        }
                        addToHomeButton.Text = detailViewModel.AddToHomeBtnText;
                    }
                    else
                    {
                        addToHomeButton.Hide();
                        // Removing the button from the layout's children means the next time it is
                        // shown it goes back through the Insert path above.
                        buttonViewLayout.Remove(addToHomeButton);
                        addToHomeButton.Focusable = false;
                    }
                    buttonViewLayout.UpdateLayout();
                }
            } catch (Exception ex) {
                AppsLogger.Log("exception : " + ex.Message);
            }
        }

        private void UpdateWhenAppChanged() {
            starNum = int.Parse(detailViewModel?.model.userRating, CultureInfo.InvariantCulture);
        }
        

        /// <summary>
        /// Keeps all components alive so that a later ShowView can reuse them. Only the visibility
        /// changes and the EventMediator subscriptions are removed.
        /// </summary>
        public void HideView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log("[DetailButtonView] HideView");
            if (buttonViewLayout != null)
            {
                buttonViewLayout.Hide();
                RemoveEventListener();
            }
        }

        /// <summary>
        /// Each button's handlers are detached before it is disposed, and each field is set to
        /// null. Because buttonViewLayout is nulled at the end, a second call skips everything.
        /// </summary>
        public void DestroyView(ViewInfo viewInfo = null)
        {
            
            AppsLogger.Log("[DetailButtonView] DestroyView");
            if (buttonViewLayout != null)
            {
                if (installButton != null)
                {
                    installButton.FocusGained -= OnFocusGained;
                    installButton.FocusLost -= OnFocusLost;
                    // Removal with a new delegate instance works because C# delegates with the
                    // same target and method compare equal.
                    installButton.KeyEvent -= new EventHandlerWithReturnType<object, View.KeyEventArgs, bool>(OnBtKeyEvent);
                    installButton.Execute -= OnButtonExecute;
                    CommonFunctions.ComponentDispose(installButton);
                    installButton = null;
                }
                if (addToHomeButton != null)
                {
                    addToHomeButton.FocusGained -= OnFocusGained;
                    addToHomeButton.FocusLost -= OnFocusLost;
                    addToHomeButton.KeyEvent -= new EventHandlerWithReturnType<object, View.KeyEventArgs, bool>(OnBtKeyEvent);
                    addToHomeButton.Execute -= OnButtonExecute;
                    CommonFunctions.ComponentDispose(addToHomeButton);
                    addToHomeButton = null;
                }
                if (ratingButton != null)
                {
                    ratingButton.FocusGained -= OnRatingButtonFocusGained;
                    ratingButton.FocusLost -= OnRatingButtonFocusLost;
                    ratingButton.KeyEvent -= new EventHandlerWithReturnType<object, View.KeyEventArgs, bool>(OnRatingBtKeyEvent);
                    ratingButton.Execute -= OnRatingBtExecute;
                    ratingButton.ListOptionItemClickEvent -= OnRatingListItemClick;
                    CommonFunctions.ComponentDispose(ratingButton);
                    ratingButton = null;
                }
                // Both star arrays always have five slots. Empty slots are skipped so a partial
                // render can still be destroyed.
                for (int i = 0; i < 5; i++)
                {
                    if (starLayout[i] != null)
                    {
                        CommonFunctions.ComponentDispose(starLayout[i]);
                        starLayout[i] = null;
                    }
                }
                for (int i = 0; i < 5; i++)
                {
                    if (starView[i] != null)
                    {
                        CommonFunctions.ComponentDispose(starView[i]);
                        starView[i] = null;
                    }
                }
                if (ratingListView != null)
                {
                    ratingListView.ListEvent -= OnRatingListEvent;
                    ratingListView.KeyEvent -= new EventHandlerWithReturnType<object, View.KeyEventArgs, bool>(OnRatingListKeyEvent);
                    CommonFunctions.ComponentDispose(ratingListView);
                    ratingListView = null;
                }
                if (defaultStarLayout != null)
                {
                    defaultStarLayout.Relayout -= OnRelayout;
                    CommonFunctions.ComponentDispose(defaultStarLayout);
                    defaultStarLayout = null;
                }
                if (defaultStar != null)
                {
                    CommonFunctions.ComponentDispose(defaultStar);
                    defaultStar = null;
                }
                CommonFunctions.ComponentDispose(buttonViewLayout);
                buttonViewLayout = null;
                RemoveEventListener();
            }
        }

        /// <summary>
        /// Calls Remove first so repeated calls from RenderView and ShowView never stack duplicate
        /// EventMediator handlers.
        /// </summary>
        private void AddEventListener() {
            AppsLogger.Log();
            RemoveEventListener();
            EventMediator.On("EVENT_ON_DEACTIVE", OnDeactiveHideRatingList);
            EventMediator.On("EVENT_SHOW_USB_INSTALL_POPUP", ShowUsbInStallPopup);
            EventMediator.On("EVENT_LAUNCH_RESULT", OnLaunchResultEvent);
            EventMediator.On("EVENT_UPDATE_GRADE_POINT", UpdateGradePoint);
            EventMediator.On("EVENT_ROTATION_CHANGED", OnRotationChanged);
            EventMediator.On("EVENT_UPDATE_INSTALL_FOR_BETATEST", UpdateInstallButtonForBetaTestApp);
            // A change to the launcher list key re-runs the add-to-home visibility check through
            // OnEdenLauncherListChange.
            VconfWrapper.NotifyKeyChanged(CommonDefines.DB_EDEN_LAUNCHER_LIST, OnEdenLauncherListChange);
        }

        private void RemoveEventListener() {
            AppsLogger.Log();
            EventMediator.Remove("EVENT_ON_DEACTIVE", OnDeactiveHideRatingList);
            EventMediator.Remove("EVENT_SHOW_USB_INSTALL_POPUP", ShowUsbInStallPopup);
            EventMediator.Remove("EVENT_LAUNCH_RESULT", OnLaunchResultEvent);
            EventMediator.Remove("EVENT_UPDATE_GRADE_POINT", UpdateGradePoint);
            EventMediator.Remove("EVENT_ROTATION_CHANGED", OnRotationChanged);
            EventMediator.Remove("EVENT_UPDATE_INSTALL_FOR_BETATEST", UpdateInstallButtonForBetaTestApp);
        }

        /// <summary>
        /// The order fixes the child order of the layout: install at index 0, add-to-home inserted
        /// at index 1 when shown, and rating appended last.
        /// </summary>
        private void RenderButtons() {
            AppsLogger.Log("[DetailButtonView] RenderButtons");
            RenderInstallButton();
            RenderAddToHomeButton();
            RenderRatingButton();
            CommonFunctions.UpdateLayout(buttonViewLayout);
        }

        /// <summary>
        /// Sets an initial Run or Install label from the installed state. UpdateAllButton later
        /// overwrites it with the view model's InstallBtnText.
        /// </summary>
        private void RenderInstallButton() {
            AppsLogger.Log("[DetailButtonView] RenderInstallButton");
            installButton = new ButtonBasicText("C_ButtonBasicText_01");
            installButton.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            installButton.UnitSizeHeight = OSDDefines.DETAIL_BUTTON_VIEW_HEIGHT;
            // This Name is the key that OnBtKeyEvent, OnButtonExecute and OnFocusGained switch on,
            // so renaming it breaks those paths.
            installButton.Name = "DetailView.Install";
            installButton.ThemeColor["PlaneColorInternal"].ColorPreset = OSDDefines.BACKGROUND_COLOR_PRESET_270;
            buttonViewLayout.Add(installButton);
            string appID = detailViewModel.model.id;
            AppsLogger.Log("[RenderInstallButton]  appid = " + appID);
            if(WasWrapper.IsInstalledApp(appID)){
                installButton.Text = StoreResources.GetText("COM_TV_OPEN_M_START_KR_RUN");
            }else{
                installButton.Text = StoreResources.GetText("COM_SID_INSTALL");
            }    
            installButton.Focusable = true;
            installButton.FocusGained += OnFocusGained;
            installButton.FocusLost += OnFocusLost;
            installButton.KeyEvent += new EventHandlerWithReturnType<object, View.KeyEventArgs, bool>(OnBtKeyEvent);
            installButton.Execute += OnButtonExecute;
        }

        /// <summary>
        /// On a Return key-down it dispatches by button name. It returns true for any
        /// ButtonBasicText source, even one with an unknown name, which consumes the key, and false
        /// for all other keys and key-up.
        /// </summary>
        private bool OnBtKeyEvent(object source, View.KeyEventArgs e)
        {
            AppsLogger.Log("source :" + source);
            var button = source as ButtonBasicText;
            if (button != null && e.Key.State == Key.StateType.Down && e.Key.KeyPressedName == "Return")
            {
                switch (button.Name)
                {
                    case "DetailView.Install":
                        AppsLogger.Log("OnInstallButtonClicked");
                       OnInstallButtonClicked();
                        break;
                    case "DetailView.AddToHome":
                        AppsLogger.Log("OnAddToHomeBtnClicked");
                       OnAddToHomeBtnClicked();
                        break;
                    default:
                        break;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Handles the component's Execute event with the same name-based dispatch as OnBtKeyEvent,
        /// without filtering on any key.
        /// </summary>
        private void OnButtonExecute(object source, Component.ExecuteEventArgs e) {
            AppsLogger.Log("source :" + source);
            var button = source as ButtonBasicText;
            if (button != null) {
                switch (button.Name) {
                    case "DetailView.Install":
                        AppsLogger.Log("OnInstallButtonExecute");
                       OnInstallButtonClicked();
                        break;
                    case "DetailView.AddToHome":
                        AppsLogger.Log("OnAddToHomeBtnExecute");
                       OnAddToHomeBtnClicked();
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Consumes Return key-down only when the source is the dropdown named DetailView.Rating.
        /// Every other case returns false, so the key is left for other handlers.
        /// </summary>
        private bool OnRatingBtKeyEvent(object source, View.KeyEventArgs e)
        {
            AppsLogger.Log("source :" + source);
            if(e.Key.State == Key.StateType.Down && e.Key.KeyPressedName == "Return")
            {
                var button = source as ButtonDropDown;
                AppsLogger.Log("button is null ?" + button);
                if (button == null)
                {
                    return false;
                }

                if (button.Name == "DetailView.Rating")
                {
                    OnRatingBtnClicked();
                    return true;
                }
            }
            return false;
        }

        private void OnRatingBtExecute(object source, Component.ExecuteEventArgs e)
        {
            AppsLogger.Log("source :" + source);
            var button = source as ButtonDropDown;
            if (button == null)
            {
                return;
            }

            if (button.Name == "DetailView.Rating")
            {
                OnRatingBtnClicked();
            }
        }

        /// <summary>
        /// Picks the label by product type: the wall product first, then an LFD model (flip
        /// products get the task bar text, other LFD models the favorites text), and otherwise the
        /// default add-to-home text. The button is not added to the layout here;
        /// HandlerAddToHomeButton inserts it only when it should be visible.
        /// </summary>
        private void RenderAddToHomeButton() {
            AppsLogger.Log("[DetailButtonView] RenderAddToHomeButton");
            addToHomeButton = new ButtonBasicText("C_ButtonBasicText_01");
            addToHomeButton.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            addToHomeButton.UnitSizeHeight = OSDDefines.DETAIL_BUTTON_VIEW_HEIGHT;
            addToHomeButton.Name = "DetailView.AddToHome";
            addToHomeButton.ThemeColor["PlaneColorInternal"].ColorPreset = OSDDefines.BACKGROUND_COLOR_PRESET_270;

            if (CommonStatusFunction.IsTheWallSupport()) {
                addToHomeButton.Text = StoreResources.GetText("WALL_SID_ADD_TO_HOME");
            } else {
                if(CommonStatusFunction.IsLFDModel())
                {
                    if(CommonStatusFunction.IsFlipProduct())
                    {
                        addToHomeButton.Text = StoreResources.GetText("COM_SID_B2BAPPS_CDAPR_ADD_TO_TASK_BAR");
                    }
                    else
                    {
                        addToHomeButton.Text = StoreResources.GetText("COM_SID_HELP_ADDTOFAVORITES_KR_FAV");
                    }
                }
                else
                {
                    addToHomeButton.Text = StoreResources.GetText("COM_TV_SID_ADD_TO_HOME");
                }
            }
            addToHomeButton.Focusable = true;
            addToHomeButton.FocusGained += OnFocusGained;
            addToHomeButton.FocusLost += OnFocusLost;
            addToHomeButton.KeyEvent += new EventHandlerWithReturnType<object, View.KeyEventArgs, bool>(OnBtKeyEvent);
            addToHomeButton.Execute += OnButtonExecute;
            HandlerAddToHomeButton();
        }

        /// <summary>
        /// Creates a vertical dropdown with five empty list items. The stars are drawn by child
        /// views instead of item text: RenderButtonStar puts them on the button and
        /// RenderStarInList puts them in the items. The button is visible only for installed apps.
        /// </summary>
        private void RenderRatingButton()
        {
            ratingButton = new ButtonDropDown("C_ButtonDropdown_01");
            ratingButton.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            ratingButton.UnitSizeHeight = OSDDefines.DETAIL_BUTTON_VIEW_HEIGHT;
            AppsLogger.Log(" ratingButton width == " + ratingButton.UnitSize.Width);
            ratingButton.Name = "DetailView.Rating";
            ratingButton.ThemeColor["PlaneColorInternal"].ColorPreset = OSDDefines.BACKGROUND_COLOR_PRESET_270;
            ratingButton.IndicatorDirection = ButtonDropDown.IndicatorDirectionType.Top;
            ratingButton.ListOptionType = ButtonDropDown.ListOptionTypes.Vertical;
            ratingButton.ListOptionItemHeight = 10;
            ratingButton.ListOptionMaxWrapItemNum = 5;
            ratingButton.ListOptionItemClickEvent += OnRatingListItemClick;
            // Starts focus on the five-star item. OnRatingBtnClicked moves it to the user's
            // current rating each time the list opens.
            ratingButton.ListOptionFocusedItemIndex = 0;
            List<ListOption.ItemData> itemData = new List<ListOption.ItemData>();
            // Creates five items with no text. Item i later receives starLayout[i], which shows 5
            // - i stars.
            for (int i = 0; i < 5; i++)
            {
                ListOption.ItemData data = new ListOption.ItemData();
                itemData.Add(data);
            }
            ratingButton.UpdateListOptionData(itemData);
            ratingButton.Focusable = true;
            ratingButton.Text = "";
            ratingButton.KeyEvent += new EventHandlerWithReturnType<object, View.KeyEventArgs, bool>(OnRatingBtKeyEvent);
            ratingButton.Execute += OnRatingBtExecute;
            ratingButton.FocusLost += OnRatingButtonFocusLost;
            ratingButton.FocusGained += OnRatingButtonFocusGained;
            // The button is added and laid out before the star views are built, so the list option
            // and its item views exist when RenderStarInList looks them up.
            buttonViewLayout.Add(ratingButton);
            CommonFunctions.UpdateLayout(buttonViewLayout);
            AppsLogger.Log("rating button width : " + ratingButton.UnitSize.Width);
            RenderButtonStar();
            RenderStarInList();
            // The list option is fetched after the stars are injected, and its focus and key
            // events drive voice guidance and closing the list.
            ratingListView = ratingButton.GetListOption();
            AppsLogger.Log("ratingList view : " + ratingListView);
            if (ratingListView != null)
            {
                ratingListView.ListEvent += OnRatingListEvent;
                ratingListView.KeyEvent += new EventHandlerWithReturnType<object, View.KeyEventArgs, bool>(OnRatingListKeyEvent);
                ratingListView.Padding = new Extents(OSDDefines.DETAIL_LIST_OPTION_PADDING_LEFT,
                    OSDDefines.DETAIL_LIST_OPTION_PADDING_RIGHT,
                        OSDDefines.DETAIL_LIST_OPTION_PADDING_TOP,
                            OSDDefines.DETAIL_LIST_OPTION_PADDING_BOTTOM);
            }
            if (WasWrapper.IsInstalledApp(detailViewModel.model.id))
            {
                ratingButton.Show();
            }
            else
            {
                ratingButton.Hide();
            }
        }

        /// <summary>
        /// Builds the five star views and their wrapper layouts, then adds starLayout[i] into the
        /// MainText element of the loaded item view at (0, i). If an item view or element is not
        /// found, that item is skipped, and any exception is logged rather than thrown.
        /// </summary>
        private void RenderStarInList()
        {
            AppsLogger.Log("RenderStarInList");
            // The star views must exist before the layouts, because RenderListStarLayout adds
            // starView[i] into starLayout[i].
            RenderListStarView();
            RenderListStarLayout();
            try
            {
                for (int i = 0; i < 5; i++)
                {
                    Component listItemView = (ratingButton.GetListOption()?.GetElement("ListV") as ListV)?.GetLoadedItemView(0,i);
                    var element = listItemView?.GetElement("MainText");
                    if (element != null)
                    {
                        element.Add(starLayout[i]);
                    }
                }
            }
            catch (Exception e)
            {
                AppsLogger.Log("Exception : " + e);
            }
        }

        /// <summary>
        /// Wraps each star text box in a centred vertical layout sized relative to its parent, so
        /// the stars sit in the middle of the list item's text area.
        /// </summary>
        private void RenderListStarLayout()
        {
            AppsLogger.Log("RenderListStarLayout");
            for (int i = 0; i < 5; i++)
            {
                starLayout[i] = new Layout((LayoutTypes.LinearVertical));
                starLayout[i].LayoutParam.WidthResizePolicy = ResizePolicyTypes.SizeRelativeToParent;
                starLayout[i].LayoutParam.HeightResizePolicy = ResizePolicyTypes.SizeRelativeToParent;
                starLayout[i].LayoutParam.Align = Aligns.CenterCenter;
                starLayout[i].PivotPoint = PivotPoint.Center;
                starLayout[i].ParentOrigin = ParentOrigin.Center;
                starLayout[i].PositionUsesPivotPoint = true;
                starLayout[i].Add(starView[i]);
                CommonFunctions.UpdateLayout(starLayout[i]);
            }
        }

        /// <summary>
        /// i counts down from 5 to 1 while tempIndex counts up from 0 to 4. So starView[0] gets
        /// UpdateStarText(5) and starView[4] gets UpdateStarText(1). Text boxes that already exist
        /// are reused and only restyled.
        /// </summary>
        private void RenderListStarView()
        {
            AppsLogger.Log(" ");
            int tempIndex = 0;
            for (int i = 5; i > 0; i--)
            {
                if (starView[tempIndex] == null)
                {
                    starView[tempIndex] = new TextBox("C_TextBoxSingleLine_01");
                }

                if(starView[tempIndex]!=null)
                {
                    // Each box is five star units wide and one unit high, which leaves room for a
                    // row of up to five stars.
                    starView[tempIndex].UnitSize = new UnitSize(OSDDefines.DETAIL_START_UNIT_WIDTH * 5, OSDDefines.DETAIL_START_UNIT_WIDTH);
                    starView[tempIndex].PointSize = OSDDefines.FONT_SIZE_28;
                    starView[tempIndex].TextWeight = OSDDefines.FONT_TYPE_500;
                    starView[tempIndex].EnableMarkup = true;
                    starView[tempIndex].VerticalAlign = VerticalAlignment.Center;
                    starView[tempIndex].HorizontalAlign = HorizontalAlignment.Center;
                    starView[tempIndex].OverflowOption = 3;
                    starView[tempIndex].Text = ConvertFunction.UpdateStarText(i);
                    starView[tempIndex].Show();
                }
                tempIndex++;
            }
        }

        /// <summary>
        /// Builds the spoken text for list item index by filling the {0} placeholder with 5 -
        /// index. For example, index 0 speaks 5 and index 3 speaks 2, which matches the star view
        /// order.
        /// </summary>
        private string GetListItemText(int index) {

            AppsLogger.Log("GetListItemText");
            var starText = StoreResources.GetText("TV_SID_RATING_POINT") +", "
                    + StoreResources.GetText("COM_TV_SID_MIX_STARTS").Replace("{0}", (5 - index).ToString());
            AppsLogger.Log("starText : " + starText);
            return starText;
        }

        /// <summary>
        /// Item index k means 5 - k stars, so clicking item 1 sets 4. The server post runs first,
        /// while the model still holds the old rating that PutDataToServer compares against. The
        /// local rating, the view model and the button star text are updated even if the post
        /// returned early.
        /// </summary>
        private void OnRatingListItemClick(object sender, ListBase.ItemClickEventArgs e)
        {
            AppsLogger.Log(" itemIndex :" + e.ItemIndex+",sender:"+sender);
            string appID = detailViewModel.model.id;
            int sender_starNum = 5 - e.ItemIndex;

            PutDataToServer(sender_starNum);

            WasWrapper.SetAppRating(appID, 5 - e.ItemIndex);
            detailViewModel.UpdateRating();
            defaultStar.Text = ConvertFunction.UpdateStarText(5 - e.ItemIndex);
            HideRatingList();
        }

        /// <summary>
        /// Sends the rating only when the network check passes for the focused widget and starNum
        /// differs from the model's current userRating. For example, posting 4 when userRating is
        /// "4" returns without any call.
        /// </summary>
        private void PutDataToServer(int starNum) {
            AppsLogger.Log(" PutDataToServer starNum : " + starNum);
            var lastFocusWidget = StoreFocusController.GetCurrentFocus();
            AppsLogger.Log(" lastFocusWidget : " + lastFocusWidget);
            // check network.
            if (!NetWorkWrapper.CheckNetWork(lastFocusWidget))
            {
                return;
            }

            if (int.Parse(detailViewModel.model.userRating, CultureInfo.InvariantCulture) == starNum)
            {
                AppsLogger.Log("same user rating, no need to post again!");
                return;
            }

            gradePoint = starNum;

            ServerAPI.GetInstance().PutGradePoint(detailViewModel.model.id, starNum);
        }

        /// <summary>
        /// For FocusChanged, param[0] and param[1] describe the old position and param[2] and
        /// param[3] the new one. e.data is an object array holding the old and new components. The
        /// focused index is recorded only when both new values are non-negative, and it is spoken
        /// only when TTS is on and the index is within 0..4.
        /// </summary>
        private void OnRatingListEvent(object sender, ListBase.ListEventArgs e)
        {
            AppsLogger.Log();
            if(ratingListView == null)
            {
                return;
            }
            if (e.EventType == ListBase.ListEventType.FocusChanged)
            {
                AppsLogger.Log($"{ratingListView.Name} FocusChange " +
                   $" from:  {e.param[0]}, {e.param[1]} {(((object[])e.data)[0] as Component)?.Name}" +
                   $" to: {e.param[2]}, {e.param[3]} {(((object[])e.data)[1] as Component)?.Name}....");
                if (e.param[2] > -1 && e.param[3] > -1) {
                    focusedItemIndexOnDropDownListOption = e.param[3];
                    AppsLogger.Log("focusedItemIndexOnDropDownListOption  : " + focusedItemIndexOnDropDownListOption);
                    if((DeviceInfo.Instance.TTSOn && focusedItemIndexOnDropDownListOption <= 4)
                        && focusedItemIndexOnDropDownListOption >= 0)
                    {
                        VoiceGuideMgr.Instance.VoiceGuide(GetListItemText(focusedItemIndexOnDropDownListOption), false);
                    }
                }
            }
        }

        /// <summary>
        /// Back closes the list. Up closes it only while the top item (five stars) is focused.
        /// Every key-down returns true, so this handler consumes all key-downs on the list.
        /// </summary>
        private bool OnRatingListKeyEvent(object sender, View.KeyEventArgs e)
        {
            AppsLogger.Log();
            if (e.Key.State == Key.StateType.Down)
            {
                if (e.Key.KeyPressedName == "XF86Back")
                {
                    HideRatingList();
                }
                else if (e.Key.KeyPressedName == "Up" && focusedItemIndexOnDropDownListOption == 0) {
                    HideRatingList();
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Closes the list, returns focus to the rating button and clears the open flag. It then
        /// lowers the row again, undoing the RaiseToTop done when the list opened.
        /// </summary>
        private void HideRatingList() {
            AppsLogger.Log();
            if (ratingButton != null)
            {
                ratingButton.HideListOption();
                StoreFocusController.SetFocus(ratingButton);
                isStarListShow = false;
            }
            buttonViewLayout.LowerToBottom();
        }

        /// <summary>
        /// An open rating list is closed when the rotation changes. If no list is open, nothing
        /// happens.
        /// </summary>
        private void OnRotationChanged(object sender)
        {
            AppsLogger.Log();
            if (isStarListShow)
            {
                HideRatingList();
            }
        }

        /// <summary>
        /// Builds the star display shown on the rating button itself. A transparent layout fills
        /// the button, holds one text box with the user's current rating, and replaces the button's
        /// Icon element, which is hidden. An existing defaultStar is reused. The initial text comes
        /// from parsing userRating.
        /// </summary>
        private void RenderButtonStar()
        {
            AppsLogger.Log();
            int ratingButtonHeight = 0;
            ratingButtonHeight = ratingButton.UnitSizeHeight; 
            AppsLogger.Log("~~~ ratingButtonHeight ~~~ : " + ratingButtonHeight);
            defaultStarLayout = new Layout(LayoutTypes.LinearVertical);
            defaultStarLayout.WidthResizePolicy = ResizePolicyType.FillToParent;
            defaultStarLayout.HeightResizePolicy = ResizePolicyType.FillToParent;
            defaultStarLayout.LayoutParam.Align = Aligns.CenterCenter;
            defaultStarLayout.PivotPoint = PivotPoint.Center;
            defaultStarLayout.ParentOrigin = ParentOrigin.Center;
            defaultStarLayout.PositionUsesPivotPoint = true;
            // Re-runs UpdateLayout whenever this layout is laid out again, so the star text
            // follows size changes of the button.
            defaultStarLayout.Relayout += OnRelayout;
            defaultStarLayout.Name = "DefaultStarLayout";
            defaultStarLayout.BackgroundColor = Color.Transparent;

            if (defaultStar == null)
            {
                defaultStar = new TextBox("C_TextBoxSingleLine_01");
                defaultStar.UnitSize = new UnitSize(OSDDefines.DETAIL_START_UNIT_WIDTH, OSDDefines.DETAIL_START_UNIT_HEIGHT);
                defaultStar.HorizontalAlign = HorizontalAlignment.Center;
                defaultStar.PointSize = OSDDefines.FONT_SIZE_28;
                defaultStar.TextWeight = OSDDefines.FONT_TYPE_500;
                defaultStar.Name = "DefaultStar";
                defaultStar.EnableMarkup = true;
            }
            AppsLogger.Log("userRating ===> " + detailViewModel.model.userRating);
            int tempNum = int.Parse(detailViewModel.model.userRating, CultureInfo.InvariantCulture);
            defaultStar.Text = ConvertFunction.UpdateStarText(tempNum);
            defaultStarLayout.Add(defaultStar);
            CommonFunctions.UpdateLayout(defaultStarLayout);
            (ratingButton.GetElement("Icon")).Hide();
            ratingButton.Add(defaultStarLayout);
            AppsLogger.Log("RenderButtonStar end");
        }

        private void OnRelayout(object sender, EventArgs e)
        {
            AppsLogger.Log("OnRelayout");
            CommonFunctions.UpdateLayout(defaultStarLayout);
        }


        /// <summary>
        /// Sets the button's star text. It relies on RenderButtonStar having created defaultStar.
        /// </summary>
        private void UpdateStar(int ratingNum)
        {
            AppsLogger.Log("UpdateStar");
            defaultStar.Text = ConvertFunction.UpdateStarText(ratingNum);
        }


        /// <summary>
        /// Returns early when the button is disabled or the ID is null. An installing app has its
        /// install cancelled. An installed app either gets its beta version installed, is updated
        /// or launched when the label reads Update, or is simply launched. An app that is not
        /// installed is installed after the network and TV sync checks.
        /// </summary>
        private void OnInstallButtonClicked() {
            AppsLogger.Log();

            if (installButton.Disabled)
            {
                return;
            }
            string appID = detailViewModel.model.id;
            AppsLogger.Log("OnInstallButtonClicked function() appid : " + appID);
            if (appID == null) {
                return;
            }
            if(WasWrapper.IsInstallingApp(appID))
            {
                AppsLogger.Log("insatlling -> clik button ->cancel install");
                InstallWrapper.CancelInstallApp(appID);
                AppsKPILogger.AddEventLog("DETAILPAGECANCEL", null);
            }
            else if(WasWrapper.IsInstalledApp(appID))
            {
                
                  // A beta-test app whose installed copy is not the beta version gets the beta
                  // version installed over it. SaveBTGIDToVconf runs before InstallApp.
                  if (BetaTestDataManager.Instance.IsBetaTestApp(appID) && !BetaTestDataManager.Instance.IsBetaVersionInstalled(appID))
                {
                    AppsLogger.Log("This is BetaTest app but installed normal version,  start install beta test version");
                    if (BetaTestDataManager.Instance.IsBetaTestApp(appID))
                    {
                        BetaTestDataManager.Instance.SaveBTGIDToVconf(appID);
                    }

                    string iconUrl = CommonFunctions.GetReplacedThumbnailUrl(CommonDefines.ThumbnailType.eDetailBigIcon, detailViewModel.model.icon);

                    InstallMgr.InstallApp(detailViewModel.model.id, detailViewModel.model.title, detailViewModel.model.size,
                        detailViewModel.model.usbInstall == "true", iconUrl, null, false);
       
                    var json = new LitJson.JsonData();
                    json["appid"] = detailViewModel.model.id;
                    AppsLogger.Log("CallerID :" + CommonFunctions.GetCallerID());
                    // The KPI caller field gets a #BETA# marker and the app title appended for
                    // beta installs.
                    json["pp"] = CommonFunctions.GetCallerID() + "#BETA#" + detailViewModel.model.title;
                    AppsKPILogger.AddEventLog("DETAILPAGEINSTALL", json);
                }
                else if (installButton.Text == StoreResources.GetText("COM_SID_UPDATE"))
                {
                    AppsLogger.Log("need update ->click button -> update app");
                    // A manual update clears this app's entry in the auto-update failure
                    // dictionary.
                    if(AutoUpdateWrapper.AutoUpdateFailedDict.ContainsKey(appID))
                    {
                        AppsLogger.Log("remove appID = " + appID);  
                        AutoUpdateWrapper.AutoUpdateFailedDict.Remove(appID);
                    }
                    // When update notification is supported, clicking an update-pending app
                    // launches it instead of updating, and logs the same KPI event as a normal
                    // open.
                    if(CommonStatusFunction.IsSupportUpdateNotification())
                    {
                        AppsLogger.Log("SupportUpdateNotification->click button -> launch app");
                        LaunchWrapper.LaunchApp(appID);
                        var appInfo = new JsonData();
                        appInfo["appid"] = detailViewModel.model.id;
                        appInfo["pp"] = CommonFunctions.GetCallerID();
                        AppsKPILogger.AddEventLog("DETAILPAGEAPPOPEN", appInfo);
                    }
                    else
                    {
                        AppsLogger.Log("!SupportUpdateNotification->click button -> update app");
                        InstallWrapper.UpdateApp(appID);

                        // Writes an UpdateApp array holding one object with appIcon and appId
                        // fields, serialized to JSON, into the app icon vconf key.
                        string appId = detailViewModel.model.id;
                        var appIconValue = new JsonData
                        {
                            { "appIcon", "" },
                            { "appId", appId }
                        };
                        var appIconArray = new JsonData();
                        appIconArray["UpdateApp"] = new JsonData();
                        appIconArray["UpdateApp"].SetJsonType(JsonType.Array);
                        appIconArray["UpdateApp"].Add(appIconValue);
                        VconfWrapper.SetString(CommonDefines.VCONF_APPSTORE_APP_ICON, appIconArray.ToString());
                        var appInfo = new JsonData();
                        // The update KPI records ssostatus as y when SSO is signed in and as n in
                        // every other state.
                        if (SSOWrapper.GetSSOLoginState() == Sso.SSOLoginState.Signed)
                        {
                            appInfo["ssostatus"] = "y";
                        } else
                        {
                            appInfo["ssostatus"] = "n";
                        }
                        AppsKPILogger.AddEventLog("UPDATE", appInfo);
                    }
                }
                else
                {
                    AppsLogger.Log("be installed->click button -> launch app");
                    LaunchWrapper.LaunchApp(appID);
                    var appInfo = new JsonData();
                    appInfo["appid"] = detailViewModel.model.id;
                    appInfo["pp"] = CommonFunctions.GetCallerID();
                    AppsKPILogger.AddEventLog("DETAILPAGEAPPOPEN", appInfo);
                }
            }
            else
            {
                // The KPI install event is logged before the TV sync check, so it is recorded even
                // when the sync is incomplete and no install starts.
                AppsLogger.Log("not install ->click button ->installing , appid = " + detailViewModel.model.id);
                // check network.
                FluxViewEx lastFocusWidget = StoreFocusController.GetCurrentFocus();
                if (!NetWorkWrapper.CheckNetWork(lastFocusWidget))
                {
                    return;
                }

                var appInfo = new JsonData();
                appInfo["appid"] = detailViewModel.model.id;
                if (BetaTestDataManager.Instance.IsBetaTestApp(appID)){
                    AppsLogger.Log("Beta app's normal version is not installed");
                    AppsLogger.Log("CallerID :" + CommonFunctions.GetCallerID());
                    appInfo["pp"] = CommonFunctions.GetCallerID() + "#BETA#" + detailViewModel.model.title;
                }else {
                    appInfo["pp"] = CommonFunctions.GetCallerID();
                }
                AppsKPILogger.AddEventLog("DETAILPAGEINSTALL", appInfo);
                // Installing requires a completed TV sync. UpdateAllButton disables the button in
                // the same state.
                if (WasWrapper.GetTVSyncState() != WASDBSyncState.Completed)
                {
                    AppsLogger.Log("TV sync is not finished!!!");
                    return;
                }
                AppsLogger.Log("installApp");
                if (BetaTestDataManager.Instance.IsBetaTestApp(appID))
                {
                    BetaTestDataManager.Instance.SaveBTGIDToVconf(appID);
                }

                string iconUrl = CommonFunctions.GetReplacedThumbnailUrl(CommonDefines.ThumbnailType.eDetailBigIcon, detailViewModel.model.icon);

                // The voice announcement of installing and cancel runs only when InstallApp
                // returns true and TTS is on.
                bool installResult = InstallMgr.InstallApp(detailViewModel.model.id, detailViewModel.model.title, detailViewModel.model.size,
                    detailViewModel.model.usbInstall == "true", iconUrl, null, false);
                AppsLogger.Log("reset InstallProgress to 0");
                if(installResult && DeviceInfo.Instance.TTSOn)
                {
                    StringBuilder strVoice = new StringBuilder(StoreResources.GetText("COM_SID_INSTALLING"));
                    VoiceGuideMgr.Instance.VoiceGuide(strVoice.Append(",")
                                                                .Append(StoreResources.GetText("COM_SID_CANCEL"))
                                                                .Append(",")
                                                                .Append(StoreResources.GetText("TV_SID_BUTTON")).ToString(), false);
                }
                AppsLogger.Log("[DetailButtonView] onSelectInstall install");
                Tracer.TraceValue(0, AppsLogger.TAG + "/[DetailButtonView] onSelectInstall install");
            }
        }

        /// <summary>
        /// Passes a FluxViewEx whose FocusWidget is the add-to-home button to
        /// CommonOperation.AddToHome, then logs a KPI event with the app ID.
        /// </summary>
        private void OnAddToHomeBtnClicked() {
            AppsLogger.Log("OnAddToHomeBtnClicked");
            FluxViewEx viewEx = new FluxViewEx();
            viewEx.FocusWidget = addToHomeButton;
            CommonOperation.AddToHome(detailViewModel.model.id, detailViewModel.model.title, detailViewModel.model.icon, viewEx);
            var appInfo = new JsonData();
            appInfo["appid"] = detailViewModel.model.id;
            AppsKPILogger.AddEventLog("DETAILPAGEADDTOHOME", appInfo);
        }

        /// <summary>
        /// Raises the row so the list draws above other views, then opens the list on the user's
        /// rating: the focused index is 5 - rating, and a rating of 0 or less counts as 5. For
        /// example, rating 3 focuses index 2 and rating 0 focuses index 0. The KPI value is the
        /// cached starNum raised to at least 1, not the parsed rating.
        /// </summary>
        private void OnRatingBtnClicked() {
            AppsLogger.Log("OnRatingButtonCliked");
            buttonViewLayout.RaiseToTop();
            ratingButton.ShowListOption();
            isStarListShow = true;
            int rating_Num = int.Parse(detailViewModel.model.userRating, CultureInfo.InvariantCulture);
            if(rating_Num <= 0){
                rating_Num = 5;
            }
            ratingButton.ListOptionFocusedItemIndex = 5 - rating_Num;
            var appInfo = new JsonData();
            appInfo["appid"] = detailViewModel.model.id;
            if (starNum <= 0){
                starNum = 1;
            }
            appInfo["rating"] = starNum.ToString();
            AppsKPILogger.AddEventLog("DETAILPAGERATING", appInfo);
        }

        //#####
        //#    event Handler
        //###
        private void OnDeactiveHideRatingList(object obj) {
            // Closes the rating list when the page is deactivated, but only if the list exists and
            // is open.
            AppsLogger.Log();
            if (ratingListView != null && isStarListShow)
            {
                HideRatingList();
            }
        }

        private void UpdateInstallButtonForBetaTestApp(object obj) {
            // Expects the event payload to be the app ID string, then runs the full button refresh
            // for that ID.
            string appID = (string)obj;
            UpdateAllButton(appID);
        }

        private void OnEdenLauncherListChange(IntPtr node, IntPtr userNode) {
            // Vconf callback for the launcher list key. It ignores its pointer arguments and only
            // re-evaluates whether add-to-home is shown.
            AppsLogger.Log("OnEdenLauncherListChange");
            try
            {
                HandlerAddToHomeButton();
            }
            catch (Exception e)
            {
                AppsLogger.Log("Exception :" + e);
            }
        }

        /// <summary>
        /// First copies the install text, then hides add-to-home and rating, closing an open list,
        /// and re-shows them only in the installed branch. The Disabled flag is set by install
        /// state, then overridden for beta-test apps. With incomplete TV sync the button is
        /// disabled, when the beta version is installed it is enabled, and otherwise it is enabled
        /// only when the terms are checked. For example, a beta app that is not installed, with
        /// unchecked terms, stays disabled even after the sync completes.
        /// </summary>
        public void UpdateAllButton(string appId) {
            AppsLogger.Log("UpdateAllButton start, appId : " + appId);
            if(installButton == null)
            {
                return;
            }

            string strSID = "";
            if (detailViewModel != null) {
                strSID = detailViewModel.UpdateInstallBtnText();
                installButton.Text = detailViewModel.InstallBtnText;
            }
            AppsLogger.Log("strSID : " + strSID);

            if(addToHomeButton != null){
                AppsLogger.Log("addToHomeButton hide : " + appId);
                addToHomeButton.Hide();
                buttonViewLayout.Remove(addToHomeButton);
                addToHomeButton.Focusable = false;
            }

            if(ratingButton != null){
                AppsLogger.Log("ratingButton hide : " + appId);
                // Closes an open list before hiding the button, so the open flag and focus are
                // reset and no list is left showing without its button.
                if (isStarListShow) {
                    HideRatingList();
                }
                ratingButton.Hide();
                ratingButton.Focusable = false;
            }

            Tracer.TraceValue(0, "[APPS][DetailButtonView] updateInstallButton buttonText = "+installButton.Text);
            AppsLogger.Log("installButton.Text = " + installButton.Text);
            if(detailViewModel != null && detailViewModel.model != null && WasWrapper.IsInstallingApp(detailViewModel.model.id)){
                AppsLogger.Log("app status is : IsInstallingApp");
                // Reads the progress from the shared app model for this ID. The model is used
                // directly, so it must exist while the app is installing.
                int installProgress = AppModelContainer.GetAppModel(detailViewModel.model.id).InstallProgress;
                AppsLogger.Log("installProgress = " + installProgress);
                var syncState = SyncWrapper.GetAppSyncState();
                AppsLogger.Log("syncState = " + syncState);
                // While installing, the button is disabled once progress is outside 0..99 or app
                // sync has not finished. Otherwise it is enabled, which lets
                // the cancel action stay reachable.
                if(installProgress < 0 || installProgress >= 100 || syncState == AppSyncStatus.InProgress || syncState == AppSyncStatus.NotStarted){
                    AppsLogger.Log("set installButton disabled true");
                    installButton.Disabled = true;
                }else{
                    installButton.Disabled = false;
                }
            }else if(detailViewModel != null && detailViewModel.model != null && WasWrapper.IsInstalledApp(detailViewModel.model.id)){
                AppsLogger.Log("app status is : IsInstalledApp");
                installButton.Disabled = false;
                // For installed apps the add-to-home button, removed just above, is re-inserted by
                // HandlerAddToHomeButton if it should still show.
                HandlerAddToHomeButton();
                if(ratingButton != null && detailViewModel.model != null){
                    AppsLogger.Log("show rating button");
                    ratingButton.Show();
                    ratingButton.Focusable = true;
                    // Updates the button's star text from the model's integer userRating each time
                    // the installed state is refreshed.
                    int rating_num = int.Parse(detailViewModel.model.userRating, CultureInfo.InvariantCulture);
                    UpdateStar(rating_num);
                }
            }else{
                AppsLogger.Log("app status is : not installed");
                if(WasWrapper.GetTVSyncState() != WASDBSyncState.Completed){
                    installButton.Disabled = true;
                }else{
                    installButton.Disabled = false;
                }
                // The Netflix app stays disabled when CheckNetflixVisible is false, even after the
                // TV sync completes.
                if(detailViewModel!=null&&detailViewModel.model != null && detailViewModel.model.id == CommonDefines.NetFlix_ID && !CommonStatusFunction.CheckNetflixVisible())
                {
                    AppsLogger.Log("It's Hotel TV model and Can't show Netflix app case,  disable the install button.");
                    installButton.Disabled = true;
                }
            }

            // This check uses the appId parameter, while the branches inside use the model's ID.
            if (BetaTestDataManager.Instance.IsBetaTestApp(appId))
            {
                AppsLogger.Log("App sync not complete.");
                if (WasWrapper.GetTVSyncState() != WASDBSyncState.Completed)
                {
                    installButton.Disabled = true;
                }
                else if (detailViewModel != null && detailViewModel.model != null && BetaTestDataManager.Instance.IsBetaVersionInstalled(detailViewModel.model.id))
                {
                    AppsLogger.Log("BetaVersion already Installed, enable the install button.");
                    installButton.Disabled = false;
                }
                else
                {
                    AppsLogger.Log("Disable Install button for beta test app");

                    if (detailViewModel != null && detailViewModel.model != null) {
                        AppsLogger.Log("detailViewModel.model.IsTermsChecked = " + detailViewModel.model.IsTermsChecked);
                        installButton.Disabled = !detailViewModel.model.IsTermsChecked;
                    }
                }
            }
            CommonFunctions.UpdateLayout(buttonViewLayout);
            AppsLogger.Log("UpdateAllButton end");
        }

        /// <summary>
        /// With TTS on it speaks rating point, the model's userRating as a star count, and button.
        /// The local starNum here shadows the field and does not change it.
        /// </summary>
        private void OnRatingButtonFocusGained(object sender, EventArgs e)
        {
            AppsLogger.Log();
            var button = sender as ButtonDropDown;
            if (null == button)
            {
                return;
            }
            if (button.Name == "DetailView.Rating" && DeviceInfo.Instance.TTSOn)
            {
                StringBuilder text = new StringBuilder();
                text.Append(StoreResources.GetText("TV_SID_RATING_POINT"));
                AppsLogger.Log("detailViewModel.model.userRating = " + detailViewModel.model.userRating);
                int starNum = int.Parse(detailViewModel.model.userRating, CultureInfo.InvariantCulture);
                text.Append(",").Append(StoreResources.GetText("COM_TV_SID_MIX_STARTS").Replace("{0}", starNum.ToString()));
                text.Append(",").Append(StoreResources.GetText("TV_SID_BUTTON"));
                VoiceGuideMgr.Instance.VoiceGuide(text.ToString(), false);
            }
        }

        /// <summary>
        /// Speech text is built only for the install and add-to-home buttons while TTS is on. The
        /// first focus after entering the detail page is not spoken; that branch clears
        /// IsFirstEnterInfoDetail. The same branch also runs when TTS is off, so the flag is
        /// cleared then too.
        /// </summary>
        private void OnFocusGained(object sender, EventArgs e) {
            
            var button = sender as ButtonBasicText;
            if (null == button)
            {
                return;
            }
            AppsLogger.Log(button.Name ?? "");
            StringBuilder text = new StringBuilder();
            text.Clear();
            if ((button.Name == "DetailView.Install" || button.Name == "DetailView.AddToHome")
                    && DeviceInfo.Instance.TTSOn)
            {
                // The spoken text is the label, then button, then disabled when the button is
                // disabled.
                text.Append(button.Text).Append(",").Append(StoreResources.GetText("TV_SID_BUTTON"));
                if (button.Disabled)
                {
                    text.Append(",").Append(StoreResources.GetText("TV_SID_DISABLED"));
                }
                AppsLogger.Log("voiceText=" + text);
            }
            if (!VoiceGuideMgr.Instance.IsFirstEnterInfoDetail && DeviceInfo.Instance.TTSOn)
            {
                VoiceGuideMgr.Instance.VoiceGuide(text.ToString(), false);
            }
            else
            {
                VoiceGuideMgr.Instance.IsFirstEnterInfoDetail = false;
            }
            AppsLogger.Log("OnFocusGained end");
        }

        private void OnFocusLost(object sender, EventArgs e)
        {
            var button = sender as ButtonBasicText;
            if (null == button)
            {
                return;
            }
            AppsLogger.Log(button.Name ?? "");
            // Lowers the button that lost focus to the bottom of its siblings.
            button.LowerToBottom();
        }

        private void OnRatingButtonFocusLost(object sender, EventArgs e)
        {
            AppsLogger.Log();
            var button = sender as ButtonDropDown;
            if (null == button)
            {
                return;
            }
        }

        // private event Handler
        private void ShowUsbInStallPopup(object obj)
        {
            // Opens the USB install popup for the current model, with the install button as the
            // popup's FocusWidget.
            AppsLogger.Log("show USB install popup");
            FluxViewEx viewEx = new FluxViewEx();
            viewEx.FocusWidget = installButton;
            PopupController.ShowPopup(CommonDefines.PopupType.UsbInstallPopup, viewEx, null, detailViewModel.model);
        }


        private void OnLaunchResultEvent(object obj)
        {
            // Ignores payloads that are not JsonData or whose appID differs from the shown app.
            // Matching results are only logged.
            var json = obj as JsonData;
            if (json == null || (string)json["appID"] != detailViewModel.model.id)
            {
                return;
            }
            AppsLogger.Log(json);
        }

        private void UpdateGradePoint(object obj)
        {

        }
    }
}
