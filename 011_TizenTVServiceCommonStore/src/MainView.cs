/*
 * Builds the store's main page once in RenderView and fills its category row from the cached
 * server reply. ShowView then subscribes to the mediator events and the installed-apps collection,
 * refreshes the rows and asks the server for fresh categories. HideView undoes every subscription
 * and cancels the main request, and DestroyView calls it before freeing the layout, so a hidden
 * page gets no updates. UpdateAppLists splits MyAppsCollection by install status, and
 * ParseCategories refills the shared categories list that SetRow copies into a row's bridge. Focus
 * moves through MoveRow, SetDefaultFocus and the deep-link check.
 */
using System.Collections.Generic;
using LitJson;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// The store's main page: a header (Search, Setting, Close), the installed apps, the apps being downloaded and
    /// the store's categories from the server (cached under MainContentData). Up and Down move between the rows;
    /// Return on an app opens its detail page, on a category its group page; Back hides the store.
    /// </summary>
    public class MainView : BaseView
    {
        /// <summary>
        /// Points to the page built last; DestroyView clears it only while it is still this page.
        /// </summary>
        public static MainView Instance { get; private set; }

        /// <summary>True once the page shows content from the server or its cache.</summary>
        public static bool BContentExistTempory { get; set; }

        /// <summary>Set when an app's state changed elsewhere; the lists are made again when the page shows.</summary>
        public bool IsNotifyNavi { get; set; }

        private MainRoot rootLayout;
        private Layout mainBgLayout;
        private Layout headerLayout;
        private ButtonBasicText searchButton;
        private ButtonBasicText settingButton;
        private ButtonBasicText closeButton;
        private ListHEx appList;
        private ListHEx downloadList;
        private ListHEx categoryList;
        /// <summary>
        /// Refilled in place by ParseCategories and read by the category row and by the deep-link
        /// lookup.
        /// </summary>
        private readonly List<object> categories = new List<object>();
        private MainLongPressMenu longPressMenu;

        public MainView()
        {
            ViewName = "MainView";
            Instance = this;
        }

        public override void RenderView(ViewInfo viewInfo = null)
        {
            // A parent passed by the navigation wins; otherwise the shared root is used, and with
            // neither the layout is built but not attached.
            rootLayout = (viewInfo?.navigateViewInfo.ParentView as MainRoot) ?? CommonFunctions.GetRootParent();
            mainBgLayout = new Layout(LayoutTypes.Vertical) { Name = "MainBgLayout", BackgroundColor = Color.Transparent };
            headerLayout = new Layout(LayoutTypes.Horizontal) { Name = "MainView.Header" };
            searchButton = NewButton(CommonDefines.Name_Main_Search_Button, "COM_SID_SEARCH");
            settingButton = NewButton(CommonDefines.Name_Main_Setting_Button, "COM_SID_SETTINGS");
            closeButton = NewButton(CommonDefines.Name_Main_Close_Button, "COM_SID_CLOSE");
            appList = NewList(CommonDefines.LinearType.eLinearMainApp, CommonDefines.Name_Main_App_List);
            downloadList = NewList(CommonDefines.LinearType.eLinearMainDownload, CommonDefines.Name_Main_DownLoad_List);
            categoryList = NewList(CommonDefines.LinearType.eLinearMainCategory, CommonDefines.Name_Main_Category_List);
            mainBgLayout.Add(headerLayout);
            mainBgLayout.Add(appList);
            mainBgLayout.Add(downloadList);
            mainBgLayout.Add(categoryList);
            rootLayout?.Add(mainBgLayout);
            // The cached categories are shown before the server answers, so the row has content
            // even when the request is slow or fails.
            ReadCachedContent();
        }

        public override void ShowView(ViewInfo viewInfo = null)
        {
            mainBgLayout.Show();
            mainBgLayout.KeyEvent += OnKeyEvent;
            EventMediator.On("EVENT_MAIN_SET_FOCUS", OnSetFocus);
            EventMediator.On("EVENT_MAIN_SET_DEFAULT_FOCUS", OnSetDefaultFocus);
            EventMediator.On("EVENT_MAIN_UPDATE_LAYOUT", OnUpdateLayout);
            EventMediator.On("EVENT_UPDATE_MAIN_DOWNLOAD_LIST", OnUpdateDownloadList);
            // Subscribed before GetMainData below, so the answer reaches OnMainData.
            EventMediator.On("EVENT_MAIN_DATA_READY", OnMainData);
            MyAppsCollection.Instance.CollectionChanged += OnMyAppsChanged;
            UpdateAppLists();
            LoadingView.Instance.HideLoading();
            // An app's state changed while the page was away, so the installed apps are read
            // again; the flag is cleared first so this happens once per change.
            if (IsNotifyNavi)
            {
                IsNotifyNavi = false;
                MyAppsCollection.Instance.Refresh();
            }
            ServerAPI.GetInstance().GetMainData();
            // A focus widget carried in the view info is tried first from an AppsViewInfo
            // parameter, then from currentViewInfo. It is used only if it is still in the view
            // tree; otherwise the default focus is chosen.
            FluxView focus = (viewInfo?.currentViewInfo.Parameter as AppsViewInfo)?.FocusWidget ?? viewInfo?.currentViewInfo.FocusWidget;
            if (focus != null && focus.GetParent() != null)
            {
                StoreFocusController.SetFocus(focus);
            }
            else
            {
                SetDefaultFocus();
            }
            EventMediator.Trigger(CommonDefines.EVENT_SETUP_AFTER_SHOW_MAINVIEW, null);
        }

        public override void HideView(ViewInfo viewInfo = null)
        {
            // Every On and += of ShowView has its matching Remove or -= here.
            longPressMenu?.HideView();
            mainBgLayout?.Hide();
            if (mainBgLayout != null)
            {
                mainBgLayout.KeyEvent -= OnKeyEvent;
            }
            EventMediator.Remove("EVENT_MAIN_SET_FOCUS", OnSetFocus);
            EventMediator.Remove("EVENT_MAIN_SET_DEFAULT_FOCUS", OnSetDefaultFocus);
            EventMediator.Remove("EVENT_MAIN_UPDATE_LAYOUT", OnUpdateLayout);
            EventMediator.Remove("EVENT_UPDATE_MAIN_DOWNLOAD_LIST", OnUpdateDownloadList);
            EventMediator.Remove("EVENT_MAIN_DATA_READY", OnMainData);
            MyAppsCollection.Instance.CollectionChanged -= OnMyAppsChanged;
            // Clears the main request's ID, so a reply arriving after hiding is dropped in
            // ServerAPI.
            ServerAPI.GetInstance().CancelRequest(CommonDefines.ViewType.eMainView);
        }

        public override void DestroyView(ViewInfo viewInfo = null)
        {
            // HideView runs first, so no handler is left pointing at the layout that is disposed
            // next.
            HideView(viewInfo);
            longPressMenu?.DestroyView();
            longPressMenu = null;
            mainBgLayout?.Unparent();
            mainBgLayout?.Dispose();
            mainBgLayout = null;
            if (Instance == this)
            {
                Instance = null;
            }
        }

        private ButtonBasicText NewButton(string name, string sid)
        {
            // Each header button is added to headerLayout as it is made, in the order Search,
            // Setting, Close; MoveRow and the Return key rely on that parent.
            var button = new ButtonBasicText("P_ButtonBasicText_Header", StoreResources.GetText(sid)) { Name = name, Focusable = true };
            button.Execute += OnButtonExecute;
            headerLayout.Add(button);
            return button;
        }

        private ListHEx NewList(CommonDefines.LinearType type, string name)
        {
            var list = new ListHEx(type, "P_ListH_01") { Name = name, Focusable = true };
            // The bridge is named after the list and starts empty; SetRow fills it.
            list.CreateBridge(null, 0, name);
            list.ItemClickEvent += OnListItemClicked;
            return list;
        }

        /// <summary>The installed apps, and among them those being installed.</summary>
        private void UpdateAppLists()
        {
            // Apps that are installing or reinstalling go to the download row; all others,
            // including those with no AppModel, go to the installed row.
            var installed = new List<object>();
            var downloading = new List<object>();
            foreach (object model in MyAppsCollection.Instance.DataList)
            {
                AppModel appModel = AppModelContainer.GetAppModel((model as ListItemModel)?.Id);
                if (appModel != null && (appModel.InstallStatus == AppModel.AppInstallStatus.Status_Installing || appModel.InstallStatus == AppModel.AppInstallStatus.Status_ReInstalling))
                {
                    downloading.Add(model);
                }
                else
                {
                    installed.Add(model);
                }
            }
            SetRow(appList, installed);
            SetRow(downloadList, downloading);
            // The category row is reset too, from the categories parsed last.
            SetRow(categoryList, categories);
        }

        /// <summary>
        /// Gives the bridge a copy of the models, so a later clear and refill of categories does
        /// not change a row already shown. A row with no models is hidden, and MoveRow and
        /// SetDefaultFocus then skip it.
        /// </summary>
        private static void SetRow(ListHEx list, List<object> models)
        {
            (list.GetBridge() as StoreListBridge)?.ResetData(new List<object>(models));
            if (models.Count > 0)
            {
                list.Show();
            }
            else
            {
                list.Hide();
            }
        }

        private void ReadCachedContent()
        {
            // The raw reply stored by OnMainData on an earlier run; nothing is parsed when none is
            // stored.
            string cache = StoreLocalStorage.Instance.GetItem("MainContentData")?.ToString();
            if (!string.IsNullOrEmpty(cache))
            {
                ParseCategories(JsonMapper.ToObject(cache));
            }
        }

        /// <summary>The server's categories (data.rsp.categories: id, title, type); kept for the next start.</summary>
        private void OnMainData(object obj)
        {
            JsonData rsp = obj as JsonData;
            // A failed request arrives as null and changes nothing, so the cache and the row keep
            // the last good categories.
            if (rsp?["data"]?["rsp"]?["categories"] == null)
            {
                return;
            }
            // Stored before parsing so the next RenderView can show it.
            StoreLocalStorage.Instance.SetItem("MainContentData", rsp.ToJson());
            ParseCategories(rsp);
            SetRow(categoryList, categories);
            // The deep-link category can only take focus once its tile exists, which is now.
            FocusDeeplinkCategory();
        }

        private void ParseCategories(JsonData rsp)
        {
            JsonData list = rsp?["data"]?["rsp"]?["categories"];
            if (list == null || !list.IsArray)
            {
                return;
            }
            // Cleared only when the reply holds a categories array, so a malformed reply keeps the
            // old list.
            categories.Clear();
            for (int i = 0; i < list.Count; i++)
            {
                categories.Add(new ListItemModel
                {
                    Id = list[i]["id"]?.ToString() ?? "",
                    MainText = list[i]["title"]?.ToString() ?? "",
                    SubText = list[i]["type"]?.ToString() ?? "",
                    Icon = list[i]["icon"]?.ToString() ?? "",
                });
            }
            // Example: three categories set it true; an empty array empties the list and sets it
            // false.
            BContentExistTempory = categories.Count > 0;
        }

        private void OnListItemClicked(object sender, ListBase.ItemClickEventArgs e)
        {
            ListHEx list = sender as ListHEx;
            // The model comes from the clicked list's own bridge, indexed by group and item.
            ListItemModel model = list?.GetBridge()?.GetData(e.GroupIndex, e.ItemIndex) as ListItemModel;
            if (model == null)
            {
                return;
            }
            // A long press opens the menu only on the installed row; on other rows it does
            // nothing.
            if (e.Type == "LongPressExecute")
            {
                if (list == appList)
                {
                    ShowLongPressMenu(model, e.ItemIndex);
                }
                return;
            }
            var viewInfo = new ViewInfo();
            viewInfo.navigateViewInfo.ParentView = CommonFunctions.GetRootParent();
            // The focused tile goes with the navigation in both places that ShowView reads a focus
            // from.
            viewInfo.currentViewInfo.FocusWidget = StoreFocusController.GetFocus();
            viewInfo.currentViewInfo.Parameter = new AppsViewInfo { FocusWidget = StoreFocusController.GetFocus() };
            if (list == categoryList)
            {
                viewInfo.navigateViewInfo.ViewID = "MainGroupView";
                // The category's type, kept as SubText, goes with its id to the group page.
                viewInfo.navigateViewInfo.Parameter = new AppsViewInfo { AppID = model.Id, CategoryType = model.SubText };
                Router.GetInstance().Navigate("MainGroupView", viewInfo);
            }
            else
            {
                viewInfo.navigateViewInfo.ViewID = "DetailView";
                viewInfo.navigateViewInfo.Parameter = new AppsViewInfo { AppID = model.Id };
                Router.GetInstance().Navigate("DetailView", viewInfo);
            }
        }

        /// <summary>
        /// The long-press menu of an installed app (Add to Home, Delete, Reinstall, View Details; Leave for a beta
        /// app): its rows follow the app's state, it stands beside the item and takes the focus.
        /// </summary>
        private void ShowLongPressMenu(ListItemModel model, int itemIndex)
        {
            // The menu is made and rendered on appList once, then reused: each press sets its
            // model, row texts and position for the pressed item.
            var focus = new FluxViewEx { FocusWidget = StoreFocusController.GetFocus() };
            if (longPressMenu == null)
            {
                longPressMenu = new MainLongPressMenu(focus);
                longPressMenu.RenderView(appList, model);
            }
            longPressMenu.ItemModel = model;
            longPressMenu.UpdateListText();
            longPressMenu.UpdatePosition(itemIndex, 1.0f);
            DimView.Instance.RenderDim(CommonDefines.DimType.eDimLongpress);
            appList.StateSelectEnabled = true;
            longPressMenu.ShowView(model, focus);
            // Focus goes to the menu's first row once it shows.
            StoreFocusController.SetOptionListFocus(longPressMenu.ContextMenuList, 0);
        }

        private void OnButtonExecute(object sender, Component.ExecuteEventArgs e)
        {
            var viewInfo = new ViewInfo();
            viewInfo.navigateViewInfo.ParentView = CommonFunctions.GetRootParent();
            // The pressed button is passed on as the focus widget of the current view.
            viewInfo.currentViewInfo.FocusWidget = sender as FluxView;
            if (sender == settingButton)
            {
                viewInfo.navigateViewInfo.ViewID = "SettingView";
                Router.GetInstance().Navigate("SettingView", viewInfo);
            }
            else if (sender == searchButton)
            {
                viewInfo.navigateViewInfo.ViewID = "SearchAllView";
                Router.GetInstance().Navigate("SearchAllView", viewInfo);
            }
            else if (sender == closeButton)
            {
                EventMediator.Trigger("EVENT_HIDE_APP", null);
            }
        }

        /// <summary>Up and Down go to the row above or below that shows something; Back hides the store.</summary>
        private bool OnKeyEvent(object source, View.KeyEventArgs e)
        {
            // Only key-down is handled; returning false lets the key go on to other handlers.
            if (e.Key.State != Key.StateType.Down)
            {
                return false;
            }
            switch (e.Key.KeyPressedName)
            {
                case "Up":
                case "Down":
                    return MoveRow(e.Key.KeyPressedName == "Down" ? 1 : -1);
                case "XF86Back":
                    EventMediator.Trigger("EVENT_HIDE_APP", null);
                    return true;
                case "Return":
                    {
                        // Return selects a header button as a touch does.
                        FluxView focus = StoreFocusController.GetFocus();
                        if (focus?.GetParent() != headerLayout)
                        {
                            return false;
                        }
                        // The event arguments are null here; OnButtonExecute reads only the
                        // sender.
                        OnButtonExecute(focus, null);
                        return true;
                    }
                default:
                    // Other keys feed the hidden key sequences and still go on unhandled.
                    QuickKeyController.ProcessKey(e.Key.KeyPressedName, e.Key.Time);
                    return false;
            }
        }

        private bool MoveRow(int step)
        {
            // searchButton stands for the whole header row. Example: focus inside categoryList
            // gives index 3. Up with downloadList hidden skips to appList at 1 if it has loaded
            // items, else to the header.
            var rows = new List<FluxView> { searchButton, appList, downloadList, categoryList };
            FluxView focus = StoreFocusController.GetFocus();
            int current = rows.FindIndex(r => r == focus || (r is View v && focus != null && IsInside(focus, v)));
            if (current < 0)
            {
                // Setting and Close are not in the list but sit in headerLayout, so they count as
                // row 0. Any other focus gives -1, so Down starts at the header and Up does
                // nothing.
                current = focus?.GetParent() == headerLayout ? 0 : -1;
            }
            for (int i = current + step; i >= 0 && i < rows.Count; i += step)
            {
                // A row qualifies when it is visible and, if it is a list, has loaded items; the
                // header only has to be visible.
                if (rows[i].Visibility && (rows[i] is not ListBase list || list.GetLoadedItems().Count > 0))
                {
                    StoreFocusController.SetFocus(rows[i]);
                    return true;
                }
            }
            return false;
        }

        private static bool IsInside(View view, View container)
        {
            // Walks up the parents from view; true when container is the view itself or one of its
            // ancestors.
            for (Tizen.NUI.BaseComponents.View v = view; v != null; v = v.GetParent() as View)
            {
                if (v == container)
                {
                    return true;
                }
            }
            return false;
        }

        private void SetDefaultFocus()
        {
            // The order is the deep-link category, then the first row with items, then the Search
            // button.
            if (!FocusDeeplinkCategory() && !MoveRowFrom(-1))
            {
                StoreFocusController.SetFocus(searchButton);
            }
        }

        /// <summary>
        /// The category that the main deep link names (category_id, kept by the start) takes the focus once its tile
        /// is there, once.
        /// </summary>
        private bool FocusDeeplinkCategory()
        {
            int index = categories.FindIndex(c => (c as ListItemModel)?.Id == AppController.DeeplinkToMainPublicTVList);
            // Also false while the category row is hidden, so a later OnMainData can try again.
            if (string.IsNullOrEmpty(AppController.DeeplinkToMainPublicTVList) || index < 0 || !categoryList.Visibility)
            {
                return false;
            }
            // Cleared before focusing, so the link moves the focus only once even if more replies
            // come.
            AppController.DeeplinkToMainPublicTVList = null;
            StoreFocusController.SetListFocus(categoryList, 0, index);
            return true;
        }

        private bool MoveRowFrom(int index)
        {
            // Rows are tried top to bottom; focus goes to the first item of the first row that is
            // visible and has loaded items.
            foreach (ListHEx list in new[] { appList, downloadList, categoryList })
            {
                if (list.Visibility && list.GetLoadedItems().Count > 0)
                {
                    StoreFocusController.SetListFocus(list, 0, 0);
                    return true;
                }
            }
            return false;
        }

        private void OnSetFocus(object obj)
        {
            FluxView cached = StoreFocusController.GetCacheFocus();
            // The cached focus is used only while it is still in the view tree.
            if (cached != null && cached.GetParent() != null)
            {
                StoreFocusController.SetFocus(cached);
            }
            else
            {
                SetDefaultFocus();
            }
        }

        private void OnSetDefaultFocus(object obj)
        {
            SetDefaultFocus();
        }

        private void OnUpdateLayout(object obj)
        {
            // Also ends the loading indicator, as ShowView does.
            LoadingView.Instance.HideLoading();
            UpdateAppLists();
        }

        private void OnUpdateDownloadList(object obj)
        {
            UpdateAppLists();
        }

        private void OnMyAppsChanged(object sender, global::System.EventArgs e)
        {
            UpdateAppLists();
        }
    }
}
