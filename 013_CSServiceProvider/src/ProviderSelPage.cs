/*
 * Runs a setup-wizard page where the user picks a TV service provider from a server-supplied
 * lineup filtered for the current source and location. Create resets state and calls CheckToSkip,
 * which chains source checks, common skip conditions, recommendation results and server data. The
 * result picks one of three paths in Show: skip after a one-second timer, build the page at once,
 * or request the lineup and build it in ProviderListRequestCB. Once the list is built, focus, key
 * and click events drive selection, and SelectConfig or the popup callbacks end in
 * ProcessNextStep. ProcessNextStep records a status string and KPI logs, then switches page.
 */
namespace CSServiceProvider
{
    using System;
    using System.Collections.Generic;
    using Newtonsoft.Json;
    using Tizen.NUI;
    using Tizen.NUI.BaseComponents;
    using Newtonsoft.Json.Linq;
    using Tizen.NUI.Components;
    using Tizen.NUI.Constants;
    using Tizen.TV.Broadcast.Hybridcast;
    using Tizen.TV.Broadcast.ServiceProvider;
    using Tizen.TV.Broadcast.TVService;
    using Tizen.TV.FLUX;
    using Tizen.TV.FLUX.Component;
    using CSServiceProvider.CommonUtil;
    using CSServiceProvider.Model;
    using CSServiceProvider.Filter;
    using CSServiceProvider.Recommender;
    using TextResources = CSSPTextResources.TextResources;
    using AntennaMode = Tizen.TV.Broadcast.TVService.Types.AntennaMode;
    using LiveContentActivity = Tizen.TV.Broadcast.Hybridcast.Types.LiveContentActivity;
    using View = Tizen.NUI.BaseComponents.View;

    /// <summary>
    /// CSSP ProviderSelPage.
    /// </summary>
    public class ProviderSelPage : FluxBasePage
    {
        /// <summary>
        /// Filtered lineup used for range checks and restore matching. A count of two or fewer is
        /// treated as no valid provider, and a count of three as a single provider. Loops therefore
        /// only compare the entries before the last two.
        /// </summary>
        private List<LineupInfo> lineupList = new List<LineupInfo>();

        private ListV providerlistV = null;
        /// <summary>
        /// Index of the chosen provider in the list, or -1 when nothing is selected. SelectConfig
        /// treats any value outside the lineup range as no choice and offers to skip.
        /// </summary>
        private int selectedIdx = -1;
        /// <summary>
        /// Index that receives focus on Update. It defaults to 0 and follows ItemFocused events and
        /// any preselected provider.
        /// </summary>
        private int focusedIdx = 0;

        private TextBox zipcodeTextBox = null;
        private TextBox citynameTextBox = null;
        private ListVBridge<SingleLineTextItemData, ProviderListTile> listBridge = null;
        /// <summary>
        /// Set when the wizard restarted on this page. CheckServerData then returns InvalidStatus
        /// once, which forces Show to request a fresh lineup instead of using cached data.
        /// </summary>
        private bool bIsOobeRestart = false;
        /// <summary>
        /// Only read in CheckCommonCondition; while false, the second OOBE-restart branch there can
        /// apply on the first show.
        /// </summary>
        private bool bIsZipCodePageShown = false;
        /// <summary>
        /// True until the first focus event after Create or Hide has played the full
        /// page-introduction speech. Later focus changes speak only the item text.
        /// </summary>
        private bool bIsFirstEnter = true;

        /// <summary>
        /// CreatePage generates UI layouts using the given parameter.
        /// </summary>
        public void CreatePage(bool isCreateBodyPart = true)
        {
            Log.Start();
            // Builds the page frame; the title and subtitles below go into the NECK area, and the
            // text boxes and list go into BODY.
            CreateTemplate(new TemplateParam("StackUp1", 10, 34, 56, 0));
            RenderTitleArea(TextResources.Resources.TV_SID_OOBE_SET_YOUR_SERVICE_PROVIDER,
                            TextResources.Resources.TV_SID_SETUP_SERVICE_PROVIDER_EXPERIENCE_SERVICE,
                            "");
            // ProviderListRequestCB passes false on a failed request, so only the title area is
            // drawn behind the error popup. The body text boxes and list stay null in that case.
            if (isCreateBodyPart)
            {
                Layout areaLayout = template.GetAreaLayout("BODY");
                if (areaLayout != null)
                {
                    // Both text boxes must exist before UpdateDynamicText runs, because it writes
                    // to them without null checks. The surrounding try block catches the resulting
                    // exception when they are missing.
                    zipcodeTextBox = ProviderSelPageUtil.CreateZipCodeTextBox(ref areaLayout);
                    citynameTextBox = ProviderSelPageUtil.CreateCityNameTextBox(ref areaLayout);
                    CreateListV();
                    // CreateListV has just built a new ListV and subscribed its handlers; it is
                    // added after the text boxes, so it appears below them in the body layout.
                    areaLayout.Add(providerlistV);
                    areaLayout.UpdateLayout();
                    template.Update();
                }
            }
        }

        private void SetServicestr()
        {
            Log.Start();
            var configResponse = ApiRequest.Instance.GetConfigurationResp();
            // Shows the second subtitle only when the configuration's service list differs from
            // the empty string, inserting that list into the localized format string.
            if (configResponse?.sp_config?.service_list != string.Empty)
            {
                string serviceStr = TextResources.Resources.TV_SID_MIX_SERVICES_PROVIDED;
                serviceStr = string.Format(serviceStr, configResponse?.sp_config?.service_list);
                SetSubtitle2Text(serviceStr);
            }
        }

        private void UpdateDynamicText()
        {
            try
            {
                Log.Start();
                SettingViewInfo curinfo = CommonData.curSettingViewInfo;
                Log.All(JObject.Parse(JsonConvert.SerializeObject(curinfo)).ToString());
                // The subtitle depends on how the page was reached. Any popup method other than
                // "second_yes", including a null setting, shows the service-experience text plus
                // the service list. "second_yes" shows the select-a-provider prompt instead.
                if (curinfo?.strPopupMethod != "second_yes")
                {
                    SetSubtitleText(TextResources.Resources.TV_SID_SETUP_SERVICE_PROVIDER_EXPERIENCE_SERVICE);
                    SetServicestr();
                }
                else
                {
                    SetSubtitleText(TextResources.Resources.TV_SID_SELECT_SERVICE_PROVIDER_LIST);
                }

                // With a stored zip code, Korea shows only the city name. Elsewhere the zip code
                // is shown, and the city name is added only when it differs from the zip. For
                // example, zip "10001" and city "New York" fill both boxes, while zip "10001" and
                // city "10001" leave the city box as it was.
                if (curinfo != null && curinfo.strCityZipCode != string.Empty)
                {
                    if (VconfUtil.GetCountryCodeFromTermsPage() == "KR")
                    {
                        citynameTextBox.Text = curinfo.strCityName;
                    }
                    else
                    {
                        zipcodeTextBox.Text = curinfo.strCityZipCode;
                        if (curinfo.strCityZipCode != curinfo.strCityName)
                        {
                            citynameTextBox.Text = curinfo.strCityName;
                        }
                    }
                }
                else
                {
                    // Without a zip code, the all-locations choice fills the zip box with the
                    // localized all-locations label. Otherwise both boxes are cleared, so text
                    // from an earlier visit does not linger.
                    if (true == curinfo?.bAllLocSelected)
                    {
                        zipcodeTextBox.Text = TextResources.Resources.TV_SID_ALL_LOCATIONS;
                        citynameTextBox.Text = "";
                    }
                    else
                    {
                        zipcodeTextBox.Text = "";
                        citynameTextBox.Text = "";
                    }
                }
                template?.Update();
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }
        }

        /// <summary>
        /// CreateListV
        /// </summary>
        public void CreateListV()
        {
            Log.Start();
            try
            {
                // Each call replaces providerlistV with a new ListV that has no bridge;
                // UpdateProviderListItem must attach data before it shows items. The unit sizes
                // allow rows between 40 and 80 units high at a fixed width of 125.
                providerlistV = new ListV("P_ListV_01")
                {
                    Name = "providerlistV",
                    UnitSize = new UnitSize(125, 40),
                    MaximumUnitSize = new UnitSize(125, 80),
                    MinimumUnitSize = new UnitSize(125, 40),
                    BackgroundColor = Color.Transparent,
                    PressFeedbackEnabled = true,
                    BounceBackWithFocusMovementEnabled = true,
                    ItemDividerGap = 0,
                    ScrollbarGap = 7,
                    Padding = new Extents(8, 0, 3, 3),
                    LayoutParam =
                    {
                        WidthResizePolicy = ResizePolicyTypes.FillToParent,
                        HeightResizePolicy = ResizePolicyTypes.FitToChildren
                    },
                    ExpandingClippingArea = new ListBase.ClippingArea()
                    {
                        ExpandingType = "Fixed",
                        ClippingUnitArea = new Extents(2, 2, 0, 0)
                    }
                };
                // These handlers are removed again in Hide, so a list that has been taken down no
                // longer calls into this page.
                providerlistV.KeyEvent += OnListVKeyEvent;
                providerlistV.ListEvent += OnListVEvent;
                providerlistV.ItemClickEvent += OnListVItemClickEvent;
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }
        }

        /// <summary>
        /// this shuold only used in CreatePage and FakeUpdate
        /// </summary>
        public void UpdateProviderListItem()
        {
            try
            {
                Log.Start();
                // Rebuilds the list from the current filter result and resets both indexes. Any
                // earlier click is dropped, and only the primary provider match below can restore
                // a selection.
                List<LineupInfo> resultData = Filter.Filter.Instance.GetFilterResult();
                List<SingleLineTextItemData> providerContainerList = new List<SingleLineTextItemData>();
                SettingViewInfo primaryInfo = CommonData.primarySettingViewInfo;
                SettingViewInfo curInfo = CommonData.curSettingViewInfo;
                selectedIdx = -1;
                focusedIdx = 0;
                for (int i = 0; i < resultData?.Count; i++)
                {
                    // Preselects the first row whose display name and headend city both equal the
                    // primary setting's, but only when the source type is unchanged. For example,
                    // rows [A/Boston, A/Denver] with primary A/Denver give selectedIdx 1. With a
                    // different source type, nothing is preselected.
                    if (selectedIdx < 0 && primaryInfo?.eTvSourceType == curInfo?.eTvSourceType &&
                        resultData[i].deviceDisplayName == primaryInfo?.strProviderName &&
                        resultData[i].headendCity == primaryInfo?.strHeadEndCity)
                    {
                        selectedIdx = i;
                    }
                    providerContainerList.Add(new SingleLineTextItemData(resultData[i].deviceDisplayName));
                }
                // Each row shows only the display name. Row i lines up with filter result entry i,
                // which SelectConfig and SetRemoteContentConfig rely on when they use selectedIdx.
                listBridge = new ListVBridge<SingleLineTextItemData, ProviderListTile>(providerContainerList);
                providerlistV.SetBridge(listBridge);
                providerlistV.UpdateLayout();
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }
        }

        /// <summary>
        /// Applies or clears the selected mark at selectedIdx, on both the loaded tile view and its
        /// bridge data. The data copy keeps the mark when the tile is unloaded and reloaded by
        /// scrolling. Clearing also resets selectedIdx to -1, but only when the index was valid.
        /// </summary>
        private void SetSelectedStatus(bool bIsSelected)
        {
            Log.Err($"bIsSelected = {bIsSelected},focusedIdx={focusedIdx},selectedIdx={selectedIdx}");
            if (bIsSelected)
            {
                // An invalid index, such as -1 before any choice, makes this a no-op; the tile
                // lookup can also return null when the row is not currently loaded.
                if (listBridge.IsValidItemIndex(0, selectedIdx))
                {
                    TextTileSingleLine textTile = providerlistV.GetLoadedItemView(0, selectedIdx) as TextTileSingleLine;
                    if (textTile != null)
                    {
                        // Setting false before true makes the assignment a real change even when
                        // the value was already true, so the mark is applied again after a list
                        // rebuild.
                        textTile.Selected = false;
                        textTile.Selected = true;
                    }

                    SingleLineTextItemData data = listBridge.GetData(0, selectedIdx);
                    if (data != null)
                    {
                        data.isSelected = false;
                        data.isSelected = true;
                    }
                }
            }
            else
            {
                if (listBridge.IsValidItemIndex(0, selectedIdx))
                {
                    TextTileSingleLine textTile = providerlistV.GetLoadedItemView(0, selectedIdx) as TextTileSingleLine;
                    if (textTile != null)
                    {
                        textTile.Selected = false;
                    }
                    SingleLineTextItemData data = listBridge.GetData(0, selectedIdx);
                    if (data != null)
                    {
                        data.isSelected = false;
                    }
                    selectedIdx = -1;
                }
            }
        }

        private bool OnListVKeyEvent(object source, View.KeyEventArgs e)
        {
            Log.Start();
            try
            {
                Log.Err($"KeyPressedName: {e.Key.KeyPressedName},State: {e.Key.State}");
                // Only key-down is handled. Back and Left leave to the previous page, and Right
                // confirms the current selection as a click would; both return true to consume the
                // key. All other keys and key-up return false so the list handles them, for
                // example Up and Down navigation.
                if (e.Key.State == Key.StateType.Down)
                {
                    // The key name goes through ReverseKey before comparison, so Left and Right
                    // here are after that mapping, not always the raw key names.
                    string key = UIUtil.ReverseKey(e?.Key?.KeyPressedName);
                    if (key == "XF86Back" || key == "Left")
                    {
                        SwitchPage("ProviderSelPage", NextStepType.NEXT_STEP_BACK);
                        return true;
                    }
                    else if (key == "Right")
                    {
                        // it will save data directly,and then switch to next page
                        SelectConfig();
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.All(ex.ToString());
            }
            return false;
        }

        private void OnListVEvent(object sender, ListBase.ListEventArgs e)
        {
            try
            {
                Log.Start();
                // Shadows the field with the sender; the handler does nothing when the sender is
                // not a ListV.
                ListV providerlistV = sender as ListV;
                if (providerlistV != null)
                {
                    Log.Err($"EventType: {e.EventType}");
                    if (e.EventType == ListBase.ListEventType.ItemSelected)
                    {
                        Log.Err($"groupIndex: {e.param[0]}, itemIndex: {e.param[1]}");
                    }
                    else if (e.EventType == ListBase.ListEventType.ItemPressed)
                    {
                        Log.Err($"groupIndex: {e.param[0]}, itemIndex: {e.param[1]}");
                    }
                    else if (e.EventType == ListBase.ListEventType.ItemFocused)
                    {
                        Log.Err($"preFocus itemIndex: {e.param[1]}, curFocus itemIndex: {e.param[3]}");
                        // param[1] is the previous item and param[3] the current one; -1 for the
                        // current one means focus did not land on an item. In that case focusedIdx
                        // keeps the previous index and no speech is played. For example, params
                        // (0, 4, 0, -1) leave focusedIdx at 4.
                        focusedIdx = e.param[3] == -1 ? e.param[1] : e.param[3];
                        // tts
                        if (e.param[3] != -1)
                        {
                            // The first focus after entering speaks the whole page, built in
                            // GetFirstEnterTTS, instead of the focused row's text.
                            if (bIsFirstEnter)
                            {
                                GetFirstEnterTTS();
                                TtsUtil.Instance.Play(firstEnterTTS);
                                bIsFirstEnter = false;
                            }
                            else
                            {
                                string work = listBridge.GetData(0, e.param[3]).singleLineText;
                                TtsUtil.Instance.Play(work);
                            }
                        }
                        // Reapplies the selected mark after every focus move, so the chosen row
                        // stays marked while focus travels across other rows.
                        SetSelectedStatus(true);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.All(ex.ToString());
            }
        }

        private void OnListVItemClickEvent(object sender, ListBase.ItemClickEventArgs e)
        {
            if (e == null)
            {
                Log.Err("e is null");
                return;
            }
            try
            {
                Log.Err($"selectedIdx = {e.ItemIndex}");
                ListV providerlistV = sender as ListV;
                if (providerlistV != null)
                {
                    // Clears the mark on the old row before moving selectedIdx, so only one row is
                    // marked. SelectConfig then saves the choice and leaves the page at once, with
                    // no separate confirm step.
                    SetSelectedStatus(false);
                    selectedIdx = e.ItemIndex;
                    SetSelectedStatus(true);
                    // it will save data directly,and then switch to next page
                    SelectConfig();
                }
            }
            catch (Exception exception)
            {
                Log.All(exception.ToString());
            }
        }

        /// <summary>
        /// Hide UI layouts.
        /// </summary>
        public override void Hide()
        {
            Log.Start();
            try
            {
                // Backup happens before teardown and only when moving forward, as BackupBnrData
                // checks the direction.
                BackupBnrData();
                // Resetting here makes the next visit speak the full page introduction again.
                bIsFirstEnter = true;
                UIUtil.RemoveTemplateItem(ref template, "NECK", titleTextBox);
                UIUtil.RemoveTemplateItem(ref template, "NECK", subtitle1TextBox);
                UIUtil.RemoveTemplateItem(ref template, "NECK", subtitle2TextBox);
                UIUtil.RemoveTemplateItem(ref template, "BODY", zipcodeTextBox);
                UIUtil.RemoveTemplateItem(ref template, "BODY", citynameTextBox);
                // Handlers are detached before the list leaves the template; CreatePage builds a
                // new list, so handlers are never attached twice to the same instance.
                if (providerlistV != null)
                {
                    providerlistV.KeyEvent -= OnListVKeyEvent;
                    providerlistV.ListEvent -= OnListVEvent;
                    providerlistV.ItemClickEvent -= OnListVItemClickEvent;
                    UIUtil.RemoveTemplateItem(ref template, "BODY", providerlistV);
                }
                base.Hide();
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }
        }

        /// <summary>
        /// Update
        /// </summary>
        public void Update(bool bIfSetFocus = true)
        {
            try
            {
                Log.Start();
                // Rebuilds the rows first, because UpdateDynamicText and the focus logic below
                // depend on the new list and the reset indexes.
                UpdateProviderListItem();
                UpdateDynamicText();
                template.Update();
                template.Show();
                // A preselected provider from UpdateProviderListItem takes focus and gets its
                // mark; otherwise focus goes to row 0.
                if (selectedIdx >= 0)
                {
                    focusedIdx = selectedIdx;
                    SetSelectedStatus(true);
                }

                // Focus is set only when the loading indicator is gone and the app in focus is
                // this app or the native wizard. This keeps the page from taking focus while
                // another app is in front. PageRefreshNoFocus passes false to skip it.
                if (!isLoadingShowing)
                {
                    // we use SetFocusTo to move focus to the current one anyway, or nothing changes
                    if (bIfSetFocus && (UIUtil.GetFocusedAppId() == CommonData.curAppID || UIUtil.GetFocusedAppId() == CommonData.nativeAppID))
                    {
                        providerlistV.SetFocusTo(0, focusedIdx);
                    }
                }
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }
        }

        /// <summary>
        /// Create a new page
        /// </summary>
        public override void Show()
        {
            // A second Show while the page is already visible only refreshes it, and only when a
            // template exists. Neither skip checks nor server requests run again.
            if (bIsPageShowing == true)
            {
                Log.Err("Page is showing.");
                if (template != null)
                {
                    Update(true);
                }
            }
            else
            {
                bIsPageShowing = true;
                Log.Err($"pageSupport = {pageSupport}");
                // NotSupported leaves after a one-second timer and tells the wizard this page is
                // not supported. The RegionList request below is not sent on this path.
                if (pageSupport == PageSupported.NotSupported)
                {
                    TimerUtil.StartTimer(ref pageWaitingTimer, 1000, TimerDelaySwitchCB);
                    MessagePortUtil.Instance.SendMessageToWizard("ProviderSelPage", "NotSupport");
                }
                else
                {
                    // Supported means the lineup is already usable, so the page is built at once.
                    // Any other value, such as InvalidStatus, first requests the lineup:
                    // LocationsList when all locations is chosen, otherwise ZipLocationsList for
                    // the stored zip code. The page is then built in ProviderListRequestCB.
                    if (pageSupport == PageSupported.Supported)
                    {
                        CreatePage();
                        HideNativeLoading("ProviderSelPage");
                        Update(true);
                    }
                    else
                    {
                        ServerApiType type = CommonData.curSettingViewInfo.bAllLocSelected ? ServerApiType.LocationsList : ServerApiType.ZipLocationsList;
                        Log.Err("SendRequest called.");
                        ApiRequest.Instance.SendRequest(type, ProviderListRequestCB, true, CommonData.curSettingViewInfo.strCityZipCode);
                    }
                    // Sent with no callback on both the build path and the request path.
                    ApiRequest.Instance.SendRequest(ServerApiType.RegionList, null, false, "");
                }
            }



        }

        /// <summary>
        /// Create
        /// </summary>
        /// <param name="pageDirection">The page direction of the target application</param>
        /// <param name="totalStepCount">Count number of total step</param>
        /// <param name="currentStepNum">A step number of current page</param>
        public override void Create(string pageDirection, string totalStepCount, string currentStepNum)
        {
            try
            {
                Log.Start();
                // Start time that ProcessNextStep and the skip paths report through the PG014 page
                // log.
                LaunchManager.Instance.kpiData.startPageTime = DateTime.UtcNow;
                this.pageDirection = pageDirection;
                this.totalStepCount = totalStepCount;
                this.currentStepNum = currentStepNum;
                // Create always starts a fresh showing, so Show takes its first-time branch rather
                // than only refreshing.
                bIsPageShowing = false;
                bIsFirstEnter = true;
                isLoadingShowing = true;
                selectedIdx = -1;
                // CheckToSkip must run after pageDirection is stored: several of its branches
                // write status or back up data only for "next", or log a back step for "previous".
                pageSupport = CheckToSkip();
                Show();
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
                // Any failure during setup still moves the wizard on, in the step type the page
                // direction calls for, so the user is not left on a blank page.
                SwitchPage("ProviderSelPage", GetNextStepType(pageDirection));
            }
        }


        /// <summary>
        /// GetFirstEnterTTS
        /// </summary>
        private void GetFirstEnterTTS()
        {
            try
            {
                // The step prefix is added only when both step values are present. The title,
                // subtitles, box texts and a guide line are then joined through ConcatTtsText.
                if (!string.IsNullOrEmpty(currentStepNum) && !string.IsNullOrEmpty(totalStepCount))
                {
                    firstEnterTTS = string.Format(TextResources.Resources.TV_MIX_STEP_OF, totalStepCount, currentStepNum);
                }
                firstEnterTTS = TtsUtil.Instance.ConcatTtsText(firstEnterTTS, titleTextBox?.Text);
                firstEnterTTS = TtsUtil.Instance.ConcatTtsText(firstEnterTTS, subtitle1TextBox?.Text);
                firstEnterTTS = TtsUtil.Instance.ConcatTtsText(firstEnterTTS, subtitle2TextBox?.Text);
                firstEnterTTS = TtsUtil.Instance.ConcatTtsText(firstEnterTTS, zipcodeTextBox?.Text);
                firstEnterTTS = TtsUtil.Instance.ConcatTtsText(firstEnterTTS, citynameTextBox?.Text);
                firstEnterTTS = TtsUtil.Instance.ConcatTtsText(firstEnterTTS, TextResources.Resources.COM_SID_POPUP_WIDGET_SHOW_GUIDE);
                // The list content is dynamic, so we determine the number of CPE
                firstEnterTTS = firstEnterTTS?.Replace("{0}", listBridge.GetTotalCount().ToString());
                Log.Err("firstEnterTTS:" + firstEnterTTS);
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }
        }


        /// <summary>
        /// ProviderListRequestCB
        /// </summary>
        public void ProviderListRequestCB()
        {
            try
            {
                Log.Start();
                var lineUpResponse = ApiRequest.Instance.GetLineupResp();
                // A missing or empty lineup is handled before the HTTP status is checked. It shows
                // a request-failed popup with code -1 and refreshes the text, without building the
                // list.
                if (lineUpResponse == null || lineUpResponse.lineupList == null || lineUpResponse.lineupList.Count <= 0)
                {
                    Log.Err("no lineuplist.");
                    HideNativeLoading("ProviderSelPage");
                    UpdateDynamicText();
                    PopupMgr.Instance.ShowRequestFailedPopup(-1, "1015401", HandlePageEvent);
                    return;
                }
                Log.Err($"size= {lineUpResponse?.lineupList?.Count},e_status={lineUpResponse?.httpResult?.httpStatus},str_error_code={lineUpResponse?.err?.code},str_error_msg={lineUpResponse?.err?.msg}");
                if ((HttpStatus.REST_SUCCESS == lineUpResponse?.httpResult?.httpStatus))
                {
                    Log.Err("get success.");
                    lineupList = CSServiceProvider.Filter.Filter.Instance.GetFilterResult();
                    // A successful response can still leave two or fewer entries after filtering.
                    // Like the NotSupported path in Show, the page then leaves after one second,
                    // with selectedIdx -1 passed to SetRemoteContentConfig.
                    if (lineupList == null || lineupList.Count <= 2)
                    {
                        Log.Err("lineupList == null");
                        selectedIdx = -1;
                        TimerUtil.StartTimer(ref pageWaitingTimer, 1000, TimerDelaySwitchCB);
                        return;
                    }
                    CreatePage();
                    HideNativeLoading("ProviderSelPage");
                    Update(true);
                }
                else
                {
                    Log.Err("get failed");
                    CreatePage(false);
                    HideNativeLoading("ProviderSelPage");
                    // Error messages are compared in lower case, so "Invalid Zipcode" and "invalid
                    // zipcode" both lead to the zip-code popup. Other failures show the HTTP code,
                    // or 404 when there is no HTTP result.
                    string status = lineUpResponse?.err?.msg?.ToLowerInvariant();
                    Log.Err("failed MSG:" + status);
                    // show popup about zipcode invalid
                    if (status == "invalid zipcode" || status == "invalid parameter" ||
                       status == "data not found")
                    {
                        PopupMgr.Instance.ShowPopup(PopupID.PopupIdZipCodeIsInvalidForProvider, HandlePageEvent);
                    }
                    else
                    {
                        Log.Err("");
                        PopupMgr.Instance.ShowRequestFailedPopup(lineUpResponse?.httpResult?.httpCode ?? CommonDefines.Response_HttpCode_404, lineUpResponse?.err?.code, HandlePageEvent);
                    }
                }
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }
        }

        private void SelectConfig()
        {
            Log.Err($"selectedIdx = {selectedIdx}");
            // An out-of-range index, including -1 when nothing was clicked, asks whether to skip
            // rather than saving. Otherwise SetRemoteContentConfig stores the provider and returns
            // the step type to take.
            if (selectedIdx < 0 || selectedIdx >= lineupList.Count)
            {
                PopupMgr.Instance.ShowPopup(PopupID.PopupIdSkipSettingProviderForProvider, HandlePageEvent);
            }
            else
                ProcessNextStep(ProviderSelPageUtil.SetRemoteContentConfig(selectedIdx));
        }

        /// <summary>
        /// ProcessNextStep
        /// </summary>
        /// <param name="eNextType">next step action</param>
        public override void ProcessNextStep(NextStepType eNextType)
        {
            Log.Err($"eOptType:{eNextType}");
            // Only finishing outcomes record a provider-setup status; back steps go straight to
            // the page log and switch.
            if (eNextType == NextStepType.NEXT_STEP_SUCESS
                || NextStepType.NEXT_STEP_TERMINAL == eNextType
                || NextStepType.NEXT_STEP_SKIP == eNextType
                || NextStepType.NEXT_STEP_PROVIDER_NOT_LIST == eNextType
                || NextStepType.NEXT_STEP_HAVE_NO_PROVIDER == eNextType)
            {
                // The provider-chosen KPI needs an index below Count - 2, so it excludes the last
                // two entries; any other case logs the no-service skip event. For example, with 5
                // entries, indexes 0 to 2 log event 006, while 3, 4 or -1 log event 028.
                if (lineupList != null && lineupList.Count > 0 && selectedIdx >= 0 && selectedIdx < lineupList.Count - 2)
                {
                    CSSPKPILog.Instance.SendKpiEvent006Log("Y", CommonData.curSettingViewInfo.strProviderName, CommonData.curSettingViewInfo.strDeviceType, "N");
                }
                else
                {
                    CSSPKPILog.Instance.SendKpiEvent028Log("No service", "skip");
                }
                // Each finishing step type writes its own status string under the same key;
                // NEXT_STEP_SKIP falls to the final else.
                if (eNextType == NextStepType.NEXT_STEP_SUCESS)
                {
                    VconfUtil.SetString("db/provider_setup/status", "user_select_valid_provider");
                }
                else if (NextStepType.NEXT_STEP_TERMINAL == eNextType)
                {
                    VconfUtil.SetString("db/provider_setup/status", "network_disconnect");
                }
                else if (NextStepType.NEXT_STEP_PROVIDER_NOT_LIST == eNextType)
                {
                    VconfUtil.SetString("db/provider_setup/status", "user_select_provider_not_listed");
                }
                else if (NextStepType.NEXT_STEP_HAVE_NO_PROVIDER == eNextType)
                {
                    VconfUtil.SetString("db/provider_setup/status", "user_select_have_no_provider");
                }
                else
                {
                    VconfUtil.SetString("db/provider_setup/status", "user_select_skip_provider");
                }
            }
            CSSPKPILog.Instance.SendKpiPG014PageLog(eNextType, LaunchManager.Instance.kpiData);
            SwitchPage("ProviderSelPage", eNextType);
        }

        /// <summary>
        /// One-shot timer callback for the skip paths. Going forward stores the current selection
        /// and follows the step SetRemoteContentConfig returns; any other direction goes back. The
        /// timer is stopped and false is returned, so it does not repeat.
        /// </summary>
        private bool TimerDelaySwitchCB(object source, EventArgs e)
        {
            Log.Start();
            HideNativeLoading("ProviderSelPage");
            if (pageDirection == "next")
            {
                SwitchPage("ProviderSelPage", ProviderSelPageUtil.SetRemoteContentConfig(selectedIdx));
            }
            else
            {
                SwitchPage("ProviderSelPage", NextStepType.NEXT_STEP_BACK);
            }
            TimerUtil.StopTimer(ref pageWaitingTimer, TimerDelaySwitchCB);
            return false;
        }

        /// <summary>
        /// check if this page need to be skipped
        /// </summary>
        /// <returns>true:skip the page</returns>
        public bool CheckCommonCondition()
        {
            bool res = false;
            string status = "initialized_value";
            // Conditions are checked in a fixed order and the first match decides, so an earlier
            // condition hides the later ones. For example, with the menu switch off, the network
            // state is never checked.
            if (EwbsUtil.CheckIfEWBSCase())
            {
                Log.Err("country only support EWBS scene, skip the page");
                // For the EWBS case, the current zip-code info is overwritten with that of a new
                // SettingViewInfo.
                SettingViewInfo tmp = new SettingViewInfo();
                CommonData.curSettingViewInfo.SetZipCodeInfo(tmp);
                status = "only_support_zipcode";
                res = true;
            }
            else if (ProviderSelPageUtil.CheckIfMenuSwitchOff())
            {
                Log.Err("Service Provider Settings is OFF in menu.");
                status = "only_support_zipcode";
                res = true;
            }
            else if (!FmsUtil.CheckIfSupportMBR())
            {
                Log.Err("don't support MBR, skip the ProviderSelPage");
                status = "zipcode_not_support";
                res = true;
            }
            else if (!VconfUtil.GetDisclaimerAgree())
            {
                Log.Err("dont agree with T&C, skip the ProviderSelPage");
                status = "disclaimer_disagree";
                res = true;
            }
            else if (!VconfUtil.CheckSupportSetting())
            {
                Log.Err("server setting vconf is No, skip the ProviderSelPage");
                status = "zipcode_not_support";
                res = true;
            }
            else if (!VconfUtil.CheckEnteredZipcode())
            {
                Log.Err("it has no entered zipcode, skip the page.");
                status = "user_select_skip_zipcode";
                res = true;
            }
            else if (bIsFirstShow && CCommonUtil.isOOBERestarted && CCommonUtil.WizardFirstShowingPageName == "ProviderSelPage")
            {
                Log.Err("OOBErestart case.");
                BackupBnrData();
                bIsOobeRestart = true;
                res = false; //don't need to skip
                CCommonUtil.isOOBERestarted = false;
            }
            else if (!CCommonUtil.IsNetworkEabled())
            {
                Log.Err("network disconnect, skip the page.");

                // Both outcomes only log; the result of CheckMsoSourceConnection does not change
                // what this method returns.
                if (SliveProvider.Instance.CheckMsoSourceConnection())
                {
                    Log.Err("Reset Slive");
                }
                else
                {
                    Log.Err("Keep stored Slive");
                }
                status = "network_disconnect";
                res = true;
            }
            else if (!bIsZipCodePageShown && bIsFirstShow && CCommonUtil.isOOBERestarted)
            {
                Log.Err("OOBErestart case.");
                bIsOobeRestart = true;
                BackupBnrData();
                res = false; //don't need to skip
                CCommonUtil.isOOBERestarted = false;
            }

            // The status is written only when skipping on the way forward. Going back leaves the
            // stored status as it was.
            if (pageDirection == "next" && res)
            {
                VconfUtil.SetString("db/provider_setup/status", status);
            }

            // Cleared on every call, so both OOBE-restart branches can only match on the first
            // check after the page object is created.
            bIsFirstShow = false;
            return res;
        }

        /// <summary>
        /// check if server has valid lineup data
        /// </summary>
        /// <returns>true:skip the page</returns>
        public PageSupported CheckServerData()
        {
            Log.Err($"bIsOobeRestart = {bIsOobeRestart}");
            // A restart forces one fresh server request through InvalidStatus, even when cached
            // lineup data exists.
            if (bIsOobeRestart)
            {
                bIsOobeRestart = false;
                return PageSupported.InvalidStatus;
            }

            // Without a cached lineup, InvalidStatus makes Show send the lineup request; with one,
            // the filtered result is judged here directly.
            if (!ApiRequest.Instance.CheckLineupListAvailable())
            {
                return PageSupported.InvalidStatus;
            }

            lineupList = CSServiceProvider.Filter.Filter.Instance.GetFilterResult();
            if (lineupList == null || lineupList.Count <= 2)
            {
                Log.Err("no valid provider, skip.");
                ProviderSelPageUtil.CleanMsoData();
                VconfUtil.SetString("db/provider_setup/status", "no_valid_provider");
                return PageSupported.NotSupported;
            }
            // In auto-setup mode, the page is skipped when the backed-up provider still matches a
            // listed entry. CheckRestoreData has already stored that entry, and the success status
            // and KPI logs are recorded as if the user had chosen it.
            if (BnrUtil.Instance.isAutoSetupMode && CheckRestoreData())
            {
                Log.Err("autosetup and value not changed,skip the ProviderSelPage");
                CSSPKPILog.Instance.SendKpiEvent006Log("Y", CommonData.curSettingViewInfo.strProviderName, CommonData.curSettingViewInfo.strDeviceType, "Y");
                CSSPKPILog.Instance.SendKpiPG014PageLog(NextStepType.NEXT_STEP_SUCESS, LaunchManager.Instance.kpiData);
                VconfUtil.SetString("db/provider_setup/status", "user_select_valid_provider");
                return PageSupported.NotSupported;
            }

            // Exactly one provider. For an antenna source in air or cable mode, the page is still
            // shown. For any other source, going forward stores provider 0 and skips, and going
            // back only logs the back step.
            if (lineupList.Count == 3)
            {
                FilterPara info = Filter.Filter.Instance.filterData;
                if (TvSourceType.eTvSourceAntenna == info.eSourceType &&
                    (AntennaMode.eAntennaModeAir == info.antennaMode ||
                     AntennaMode.eAntennaModeCable == info.antennaMode))
                {
                    // need to show page if source is antenna
                    Log.Err("show the page even if only 1 valid provdier.");
                    return PageSupported.Supported;
                }
                else
                {
                    Log.Err("store data and switch to next page");
                    if (pageDirection == "previous")
                    {
                        Log.Err("just switch to previous page.");
                        CSSPKPILog.Instance.SendKpiPG014PageLog(NextStepType.NEXT_STEP_BACK, LaunchManager.Instance.kpiData);
                    }
                    else
                    {
                        // it will save data directly,and then switch to next page
                        Log.Err("it will save data directly,and then switch to next page");
                        SettingViewInfo curInfo = CommonData.curSettingViewInfo;
                        SettingViewInfo primaryInfo = CommonData.primarySettingViewInfo;
                        // Copies the primary popup method into the current setting before provider
                        // 0 is stored as the fixed MSO data.
                        curInfo.strPopupMethod = primaryInfo.strPopupMethod;
                        selectedIdx = 0; // must choose the only provider
                        SliveProvider.Instance.SetFixedMsoData(ref curInfo, selectedIdx);
                        CSSPKPILog.Instance.SendKpiEvent006Log("Y", CommonData.curSettingViewInfo.strProviderName, CommonData.curSettingViewInfo.strDeviceType, "Y");
                        CSSPKPILog.Instance.SendKpiPG014PageLog(NextStepType.NEXT_STEP_SUCESS, LaunchManager.Instance.kpiData);
                        VconfUtil.SetString("db/provider_setup/status", "user_select_valid_provider");
                    }

                    return PageSupported.NotSupported;
                }
            }
            return PageSupported.Supported;
        }

        private bool CheckRestoreData()
        {
            Log.Err("");
            BnrRestoreData restoreData = BnrUtil.Instance.bnrRestoreData;
            SettingViewInfo curInfo = CommonData.curSettingViewInfo;
            // Guide action and popup method come from the cached service-move-guide config first,
            // because the restore comparison below checks strGuideAct against the backup.
            curInfo.strGuideAct = CommonData.GetCacheMsoConfig(LiveContentActivity.ServiceMoveGuide).strGuideAct;
            curInfo.strPopupMethod = CommonData.GetCacheMsoConfig(LiveContentActivity.ServiceMoveGuide).strPopupMethod;
            int i = 0;
            // Only entries before the last two are candidates. A match needs every source field,
            // the guide action, the MSO id, name and type, the headend, the device type, the
            // display name, the MBR name and the lineup id to equal the backup. The first full
            // match is stored through SetFixedMsoData.
            for (i = 0; i < lineupList.Count - 2; i++)
            {
                if (restoreData.source.etvsource == (int)curInfo.eTvSource && restoreData.source.etvsourcetype == (int)curInfo.eTvSourceType &&
                    restoreData.source.antennamode == (int)curInfo.antennaMode && restoreData.source.servicemode == (int)curInfo.serviceMode &&
                    restoreData.strGuideAct == curInfo.strGuideAct && restoreData.mso.id == lineupList[i].msoID &&
                    restoreData.mso.name == lineupList[i].msoName && restoreData.mso.type == lineupList[i].msoServiceType &&
                    restoreData.strHeadend == lineupList[i].headendID && restoreData.strDeviceType == lineupList[i].deviceType &&
                    restoreData.strProviderName == lineupList[i].deviceDisplayName && restoreData.strMbrName == lineupList[i].msoMbrName &&
                    restoreData.strLineUpID == lineupList[i].lineupID)
                {
                    Log.Err($"find same provider,skip directly: {i}");
                    SliveProvider.Instance.SetFixedMsoData(ref curInfo, i);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// CheckToSkip
        /// </summary>
        /// <returns>PageSupported</returns>
        public PageSupported CheckToSkip()
        {
            Log.Err($"bIsFirstShow = {bIsFirstShow},pageDirection = {pageDirection}");
            // Order of checks: a valid TV source, then the common skip conditions, then the
            // recommendation path, and finally the server data. Each skip here clears the MSO data
            // and backs up, so nothing partial is kept.
            if (!Filter.Filter.Instance.GetTvSource())
            {
                Log.Err("No valid source, skip.");
                ProviderSelPageUtil.CleanMsoData();
                VconfUtil.SetString("db/provider_setup/status", "invalid_source");
                BackupBnrData();
                return PageSupported.NotSupported;
            }

            if (CheckCommonCondition())
            {
                Log.Err("Need to skip.");
                ProviderSelPageUtil.CleanMsoData();
                BackupBnrData();
                return PageSupported.NotSupported;
            }

            // In recommend-setup entry mode with an entered zip code, a single recommendation
            // where only air channels apply picks provider 0 without showing the page. Any other
            // recommendation result falls through to the server-data check.
            if (CCommonUtil.wizardEntryMode == SettingActiveData.PROVIDER_RECOMMEND_SETUP &&
                VconfUtil.CheckEnteredZipcode())
            {
                bool isAllAirChannelOnly = false;
                ServiceProviderCommonDefines.SPACSRecoStatus eAiStatus = RecommenderUtil.Instance.CheckAIRecommendableForProvider(ref isAllAirChannelOnly);
                if (eAiStatus != ServiceProviderCommonDefines.SPACSRecoStatus.SP_NO_RECOMMENDATION)
                {
                    if (isAllAirChannelOnly && ServiceProviderCommonDefines.SPACSRecoStatus.SP_SINGLE_RECOMMENDATION == eAiStatus)
                    {
                        Log.Err("SP_SINGLE_RECOMMENDATION,save & skip this page.");
                        // Going back only logs the back step; no provider is stored in that
                        // direction.
                        if (pageDirection == "previous")
                        {
                            CSSPKPILog.Instance.SendKpiPG014PageLog(NextStepType.NEXT_STEP_BACK, LaunchManager.Instance.kpiData);
                        }
                        else
                        {
                            // it will save data directly,and then switch to next page
                            Log.Err("it will save data directly,and then switch to next page");
                            SliveProvider.Instance.SetFixedMsoData(ref CommonData.curSettingViewInfo, 0);
                            BackupBnrData();
                            CSSPKPILog.Instance.SendKpiEvent006Log("Y", CommonData.curSettingViewInfo.strProviderName, CommonData.curSettingViewInfo.strDeviceType, "Y");
                            CSSPKPILog.Instance.SendKpiPG014PageLog(NextStepType.NEXT_STEP_SUCESS, LaunchManager.Instance.kpiData);
                            VconfUtil.SetString("db/provider_setup/status", "user_select_valid_provider");
                        }
                        return PageSupported.NotSupported;

                    }
                    else
                    {
                        Log.Err("SP_RECOMMENDATION case,need to show the page.");
                    }
                }
                else
                {
                    Log.Err("SP_NO_RECOMMENDATION,need to show server data.");
                }

            }

            PageSupported eSupport = CheckServerData();
            Log.Err($"eSupport: {eSupport}");
            // Only a NotSupported result is backed up here; InvalidStatus and Supported go on to
            // Show's request or build path.
            if (PageSupported.NotSupported == eSupport)
            {
                Log.Err("Need to skip.");
                BackupBnrData();
            }
            return eSupport;
        }

        /// <summary>
        /// change to new one or turn to old one
        /// </summary>
        public void BackupBnrData()
        {
            Log.Err("pageDirection: " + pageDirection);
            // Backs up only when moving forward; for "previous" or any other direction this does
            // nothing.
            if (pageDirection == "next")
            {
                BnrUtil.Instance.Backup();
            }
        }

        private void HandlePageEvent(Tizen.TV.FLUX.Component.Component com, PageEvent eventType)
        {
            try
            {
                Log.Err($"eventType:{eventType}");
                // Callback shared by the popups this page opens. Refresh events rebuild the list,
                // with or without taking focus. Terminal, skip and go-back events leave the page
                // with the matching step type. The IME/numpad event does nothing.
                switch (eventType)
                {
                    case PageEvent.PageRefreshFocus:
                        Update(true);
                        break;
                    case PageEvent.PageRefreshNoFocus:
                        Update(false);
                        break;
                    case PageEvent.PageTerminalApp:
                        ProcessNextStep(NextStepType.NEXT_STEP_TERMINAL);
                        break;
                    case PageEvent.PageSkipNextPage:
                        // Skip clears the selection and still calls SetRemoteContentConfig with -1
                        // before leaving, so the stored MSO info is reset, not left at an earlier
                        // choice.
                        selectedIdx = -1;
                        focusedIdx = 0;
                        ProviderSelPageUtil.SetRemoteContentConfig(selectedIdx); // we need to set SPACS_MSO_INFO_KEY to -1 here anyway
                        ProcessNextStep(NextStepType.NEXT_STEP_SKIP);
                        break;
                    case PageEvent.PageGoPrePage:
                        // Going back clears both indexes, and ProcessNextStep with a back step
                        // records no provider-setup status.
                        selectedIdx = -1;
                        focusedIdx = 0;
                        ProcessNextStep(NextStepType.NEXT_STEP_BACK);
                        break;
                    case PageEvent.PageShowImeOrNumpad:
                        break;
                }
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }
        }
    }
}
