/*
 * Shows a two-tab popup of an app's details: an About tab with rating, size, developer,
 * description, in-app purchases and permissions, and an Updates tab with the version and update
 * notes. ShowView takes the DetailModel from para and calls the base show, whose hook overrides
 * here build a linear layout. That layout holds a tab column and a bezel layout that wraps one
 * TextArea. Switching tabs rebuilds the text layout, refills the TextArea, and stores its text in
 * the shared whole-message buffer in CommonFunctions, which the voice guide then reads. Each key
 * press restarts a 60-second auto-hide timer. Back, OK and timer expiry all share one exit path:
 * mark beta-test terms as checked, then navigate back.
 */
using System;
using System.Text;
using LitJson;
using System.Collections.Generic;
using Tizen.Security;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;
using Tizen.Applications;
using Tizen.TV.Service.Flux.Uic;

namespace Tizen.TV.Service.CommonStore
{
    internal class DetailMorePopupView : BasePopupView
    {
        /// <summary>
        /// Set in ShowView from para.Model; every render method dereferences it, so none of them
        /// may run before that cast succeeds.
        /// </summary>
        private DetailModel detailModel;
        /// <summary>
        /// Root container placed in the popup's custom area; built once by CreateCustomerLayout,
        /// and disposed and nulled in HideView so the next show builds it again.
        /// </summary>
        private Layout customerLayout;
        /// <summary>
        /// Created anew by each RenderContentText call; RenderUpdateText only replaces its Text, so
        /// the About rendering must have happened first.
        /// </summary>
        private TextArea contentText;
        /// <summary>
        /// Bezel wrapper around contentText, disposed and rebuilt on every tab switch and rotation;
        /// it is not nulled after disposal, so the null checks only skip the very first build.
        /// </summary>
        private Layout textLayout;
        private Tab tabView;
        private Layout bgLayout;
        /// <summary>
        /// True from ShowView until HideView; it gates the spoken About text and the spoken OK
        /// button, while the Updates branch of OnTabEvent ignores it.
        /// </summary>
        private bool ttsFlag = false;
        /// <summary>
        /// Index 0 serves both as the About tab index in tabView and as the single popup button
        /// index.
        /// </summary>
        private const int BUTTON_OK = 0;
        /// <summary>
        /// Auto-hide delay in milliseconds (60 seconds), restarted on every handled key press.
        /// </summary>
        private const uint VIEW_AUTO_HIDE_INTERVAL = 60000u;
        /// <summary>
        /// Sentinel for a privilege whose display name lookup threw; such entries are filtered out
        /// of the permission list.
        /// </summary>
        private const string INVALID_PRIVILEGE_NAME = "INVALID_PRIVILEGE_NAME";
        /// <summary>
        /// Tab index that lost focus in the latest FocusChanged event; -1 means no tab lost focus.
        /// </summary>
        private int focuslost = -1;
        /// <summary>
        /// Tab index that gained focus in the latest FocusChanged event; -1 means no tab gained
        /// focus.
        /// </summary>
        private int focusgain = -1;
        public DetailMorePopupView()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            ViewName = "DetailMorePopupView";
        }

        /// <summary>
        /// Undoes ShowView: stops the timer so TimerTick cannot navigate after the popup is gone,
        /// disposes the text area and root layout, and unsubscribes the key and rotation handlers
        /// that ShowView adds on each show, so repeated shows do not stack handlers.
        /// </summary>
        public override void HideView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            PopupController.NotifyPopupHide(CommonDefines.PopupType.DetailMorePopup);
            StopTimer();

            CommonFunctions.ComponentDispose(contentText);
            contentText = null;

            if( customerLayout != null )
            {
                CommonFunctions.ComponentDispose(customerLayout);
                customerLayout = null;
            }
            if (baseBgView != null)
            {
                baseBgView.KeyEvent -= OnKeyPressed;
            }
            base.HideView(viewInfo);
            ttsFlag = false;
            EventMediator.Remove("EVENT_ROTATION_CHANGED", OnRotationChanged);
        }

        /// <summary>
        /// Base show runs only when para.Model is a DetailModel, but the key and rotation
        /// subscriptions and ttsFlag are set in every case.
        /// </summary>
        public override void ShowView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            PopupController.NotifyPopupShow(CommonDefines.PopupType.DetailMorePopup, null);
            detailModel = para.Model as DetailModel;
            if (detailModel != null)
            {
                base.ShowView(viewInfo);
            }
            // Paired with the unsubscription in HideView; without that pairing each show would add
            // another handler.
            baseBgView.KeyEvent += OnKeyPressed;
            ttsFlag = true;
            EventMediator.On("EVENT_ROTATION_CHANGED", OnRotationChanged);
        }

        /// <summary>
        /// Rebuilds the text layout around the existing contentText so that its Relayout event
        /// fires and OnRelayout resizes the text area to the new geometry.
        /// </summary>
        private void OnRotationChanged(object sender)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if (textLayout != null)
            {
                CommonFunctions.ComponentDispose(textLayout);
            }
            CreateTextLayout();
        }

        /// <summary>
        /// Initial focus goes to tab 0 (About); the auto-hide timer starts and the popup title plus
        /// the About text are spoken.
        /// </summary>
        protected override void SetFocusRule()
        {
            AppsLogger.Log("[DetailMorePopupView] SetFocusRule", AppsLogger.LogLevel.LOG_ERROR);
            tabView.SetFocusTo(BUTTON_OK);
            StartTimer(VIEW_AUTO_HIDE_INTERVAL);
            PlayVoiceGuide();
        }

        /// <summary>
        /// Builds the tab column first and the About text second; both are added to the linear
        /// layout, so this order puts the tabs before the text. Later calls skip the build and only
        /// relayout and show.
        /// </summary>
        private void CreateCustomerLayout()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if (customerLayout == null)
            {
                customerLayout = new Layout(LayoutTypes.TypeLinear);
                customerLayout.LayoutParam.ExpandWidthToUIArea = true;
                customerLayout.LayoutParam.ItemGap = 0;
                customerLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
                customerLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
                customerLayout.LayoutParam.Padding.Top = 0;
                customerLayout.LayoutParam.Align = Aligns.Left;
                basePopup.AddToCustom(customerLayout);
                CreateTab();
                RenderContentText();
            }
            if(customerLayout != null)
            {
                customerLayout.UpdateLayout();
                customerLayout.Show();
            }


        }

        /// <summary>
        /// Bezel column 54 units wide with small padding that holds tabView; needs tabView and
        /// customerLayout to exist already, so it is called at the end of CreateTab.
        /// </summary>
        private void CreatebgLayout()
        {
            bgLayout = new Layout(LayoutTypes.TypeBezel);
            bgLayout.LayoutParam.ExpandWidthToUIArea = true;
            bgLayout.UnitSizeWidth = 54;
            bgLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;

            bgLayout.LayoutParam.Padding.Top = 3;
            bgLayout.LayoutParam.Padding.Bottom = 0;
            bgLayout.LayoutParam.Padding.Left = 5;
            bgLayout.LayoutParam.Padding.Right = 7;

            customerLayout.Add(bgLayout);
            bgLayout.Add(tabView);
            customerLayout.Add(bgLayout);

        }

        /// <summary>
        /// Needs contentText to be set before it runs. Width wraps the text and height fills the
        /// parent; the Relayout handler then sets the text area's manual height from the laid-out
        /// size.
        /// </summary>
        private void CreateTextLayout()
        {
            textLayout = new Layout(LayoutTypes.TypeBezel);
            textLayout.LayoutParam.ExpandWidthToUIArea = true;
            textLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.WrapContent;
            textLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            textLayout.Add(contentText);
            textLayout.Relayout += OnRelayout;
            textLayout.UpdateLayout();
            customerLayout.Add(textLayout);
        }

        /// <summary>
        /// Clears the shared message buffer before building, so the only text it holds afterwards
        /// is the About text that RenderContentText stores, then relayouts the popup parent.
        /// </summary>
        protected override void RenderContentView()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            CommonFunctions.ClearWholeMsg();
            CreateCustomerLayout();
            CommonFunctions.UpdateLayout(CommonFunctions.GetPopupParent(), "");
        }


        /// <summary>
        /// Item order defines the indexes OnTabEvent relies on: 0 is About and 1 is Updates.
        /// </summary>
        private void CreateTab()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            tabView = new Tab("P_TabV_01");
            tabView.UnitSizeWidth = 42;
            tabView.HeightResizePolicy = Tizen.NUI.ResizePolicyType.FillToParent;
            tabView.Padding = new Tizen.NUI.Extents(0, 0, 0, 0);
            tabView.Focusable = true;

            tabView.AddTabItem(new Tab.TabItemData(StoreResources.GetText("CAP_BIX_TAB_ABOUT"), "", "C_TextTileSingleLine_01"), -1);
            tabView.AddTabItem(new Tab.TabItemData(StoreResources.GetText("TV_SID_APPS_CDSEP_UPDATES"), "", "C_TextTileSingleLine_01"), -1);
            tabView.TabEvent += OnTabEvent;

            ListV list = tabView?.GetElement("List") as ListV;
            if (list != null)
            {
                // Widens the list's clipping area by 2 units on each side.
                list.ExpandingClippingArea = new ListV.ClippingArea
                {
                    ExpandingType = "Fixed",
                    ClippingUnitArea = new Tizen.NUI.Extents(2, 2, 2, 2),
                };
            }
            CreatebgLayout();
        }

        /// <summary>
        /// Maps the lost/gained tab indexes to content. Lost 1 (leaving Updates) shows About; lost
        /// 0 (leaving About) shows Updates; lost -1 with gained 0 is the first focus on About. For
        /// example, moving from About to Updates gives index [0, 1] and takes the second branch.
        /// Any other pair, such as [-1, 1], changes no text and leaves the spoken content empty.
        /// </summary>
        private void OnTabEvent(object sender, Tab.TabEventArgs e)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if (e.EventType == Tab.EventTypes.FocusChanged)
            {
                focuslost = e.index[0];
                focusgain = e.index[1];
                StringBuilder content = new StringBuilder();
                //read contentmsg
                StringBuilder wholeMsg = CommonFunctions.GetWholeMsg();
                StringBuilder tts = new StringBuilder();
                if (focusgain != -1 && focuslost == 1)
                {
                    RenderContentText();
                    if (ttsFlag && DeviceInfo.Instance.TTSOn)
                    {
                        content.Clear();
                        tts.Clear();
                        tts.Append(StoreResources.GetText("CAP_BIX_TAB_ABOUT")).Append(", ");
                        // The prefix length is measured in UTF-8 bytes, not characters, because
                        // the offset passed to CheckWholeMsgByte is a byte count. For example,
                        // seven ASCII characters give 7 bytes, while each Hangul syllable adds 3.
                        byte[] offsetByte = global::System.Text.Encoding.UTF8.GetBytes(tts.ToString());
                        AppsLogger.Log("offsetStr.length = " + tts.Length.ToString() + ",offsetStr.bSize.length = " + offsetByte.Length.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                        // Byte offset is the prefix's byte length plus DETAIL_MORE_TTS_OFFSET; the
                        // returned string is what gets read after the prefix.
                        string Tempmsg = ConvertFunction.CheckWholeMsgByte(wholeMsg, offsetByte.Length + OSDDefines.DETAIL_MORE_TTS_OFFSET);
                        AppsLogger.Log("needRead = " + Tempmsg, AppsLogger.LogLevel.LOG_ERROR);
                        content.Append(tts).Append(Tempmsg);
                    }
                }
                else if (focusgain != -1 && focuslost == 0)
                {
                    RenderUpdateText();
                    if (DeviceInfo.Instance.TTSOn)
                    {
                        content.Clear();
                        // The Updates text is read whole, with no byte-offset trimming, and
                        // without the ttsFlag check.
                        content.Append(StoreResources.GetText("TV_SID_APPS_CDSEP_UPDATES")).Append(", ").Append(wholeMsg);
                    }
                }
                else if (focuslost == -1 && focusgain == 0)
                {
                    RenderContentText();
                    if (ttsFlag && DeviceInfo.Instance.TTSOn)
                    {
                        content.Clear();
                        tts.Clear();
                        tts.Append(StoreResources.GetText("CAP_BIX_TAB_ABOUT")).Append(", ");
                        byte[] offsetByte = global::System.Text.Encoding.UTF8.GetBytes(tts.ToString());
                        AppsLogger.Log("offsetStr.length = " + tts.Length.ToString() + ",offsetStr.bSize.length = " + offsetByte.Length.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                        string Tempmsg = ConvertFunction.CheckWholeMsgByte(wholeMsg, offsetByte.Length + OSDDefines.DETAIL_MORE_TTS_OFFSET);
                        AppsLogger.Log("needRead = " + Tempmsg, AppsLogger.LogLevel.LOG_ERROR);
                        content.Append(tts).Append(Tempmsg);
                    }
                }
                // Speaks whatever the matched branch built; when no branch applied, the string is
                // empty.
                if (DeviceInfo.Instance.TTSOn)
                {
                    VoiceGuideMgr.Instance.VoiceGuide(content.ToString(), false);
                }
            }
        }

        /// <summary>
        /// The sender is a text layout. The text area takes that layout's unit height and its width
        /// minus DETAIL_MORE_POPUP_TEXTAREA_PADDING, with 3-unit side padding and T24 text; the
        /// root layout is then refreshed.
        /// </summary>
        private void OnRelayout(object sender, EventArgs e)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            FluxView sendObj = sender as FluxView;
            if (sendObj != null)
            {
                int width = sendObj.UnitSize.Width;
                int height = sendObj.UnitSize.Height;
                AppsLogger.Log("width : " + width + ",height :" + height + ",contentText:" + contentText, AppsLogger.LogLevel.LOG_ERROR);
                if (contentText != null)
                {
                    contentText.UnitSizeHeight = height;
                    contentText.GetTextElement().UnitPadding = new Tizen.NUI.Extents(3, 3, 0, 0);
                    contentText.UnitSizeWidth = width - OSDDefines.DETAIL_MORE_POPUP_TEXTAREA_PADDING;
                    contentText.GetTextElement().PointSize = Constant.T24;
                    contentText.UpdateLayout();
                }
                CommonFunctions.UpdateLayout(customerLayout, "");
            }
        }

        /// <summary>
        /// Shows the version and update notes in the existing TextArea and logs a MOREINFO_UPDATE
        /// event with the app id. It then rebuilds the text layout and stores the shown text in the
        /// shared message buffer.
        /// </summary>
        private void RenderUpdateText()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            CommonFunctions.ClearWholeMsg();
            StringBuilder settingInfo = new StringBuilder();

            AppsLogger.Log("this.detailModel.updateDescription = " + this.detailModel.updateDescription, AppsLogger.LogLevel.LOG_ERROR);
            if (!string.IsNullOrEmpty(this.detailModel.version))
            {
                // For example, version "1.2" with description "fixes" yields "• 1.2,fixes";
                // without a description only "• 1.2" is shown.
                settingInfo.Append("• " + this.detailModel.version);
                if (!string.IsNullOrEmpty(this.detailModel.updateDescription))
                {
                    settingInfo.Append("," + this.detailModel.updateDescription);
                }
                contentText.Text = settingInfo.ToString();
            }
            else
            {
                // With no version, the description is ignored too, and the text becomes two spaces
                // instead of an empty string.
                settingInfo.Append("  ");
                contentText.Text = settingInfo.ToString();
            }
            JsonData data = new JsonData();
            data["appid"] = this.detailModel.id;
            AppsKPILogger.AddEventLog("MOREINFO_UPDATE", data);

            if (textLayout != null)
            {
                CommonFunctions.ComponentDispose(textLayout);
            }
            CreateTextLayout();
            customerLayout.UpdateLayout();
            CommonFunctions.UpdateWholeMsg(contentText.Text);
        }

        /// <summary>
        /// Builds the About text section by section, or shows beta guide text instead. It creates a
        /// new TextArea, wraps it in a fresh text layout, and stores the shown text in the shared
        /// message buffer.
        /// </summary>
        private void RenderContentText()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if (textLayout != null)
            {
                CommonFunctions.ComponentDispose(textLayout);
            }

            // Cleared here and filled at the end, so the buffer holds only the text this call
            // displays.
            CommonFunctions.ClearWholeMsg();

            StringBuilder settingInfo = new StringBuilder(StoreResources.GetText("COM_SID_RATED") + ": ");

            string freeSize = ConvertFunction.FormatSize(DeviceInfo.Instance.AvailableMemory.ToString());

            // Installed apps report installedSize; otherwise uninstalledSize is shown, next to the
            // device's available memory.
            string appSize = WasWrapper.IsInstalledApp(detailModel.id) ? detailModel.installedSize : detailModel.uninstalledSize;
            settingInfo.Append(this.detailModel.rated).Append("  ").Append(StoreResources.GetText("COM_BDP_SID_HTS_SPKR_SIZE_TEXT")).Append(": ").Append(ConvertFunction.FormatSize(appSize))
                .Append(" (").Append(StoreResources.GetText("COM_TV_SID_AVAILABLE_UPPER")).Append(" ").Append(freeSize).Append(")");
            settingInfo.Append("\n").Append(StoreResources.GetText("COM_SID_DEVELOPER")).Append(": ").Append(this.detailModel.vendor);

            AppsLogger.Log("model.gesture = " + this.detailModel.gesture, AppsLogger.LogLevel.LOG_ERROR);
            // Exact match against "true"; gesture must be non-null here.
            if (this.detailModel.gesture.Equals("true"))
            {
                settingInfo.Append(",").Append(StoreResources.GetText("TV_SID_CONTROLLER")).Append(": ").Append(StoreResources.GetText("TV_SID_GESTURE_AVAILABLE"));
            }
            settingInfo.Append("\n");

            // The purchase note appears only when IAP is flagged "true" and at least one product
            // exists; the same condition controls the product list below.
            if(this.detailModel.IapSupport == "true" && this.detailModel.IapProductDetails.Count > 0)
            {
                settingInfo.Append("\n").Append(StoreResources.GetText("COM_TV_SID_GAMES_MSG_OFFER_IN_APP_PURCHASED"));
                settingInfo.Append("\n");
            }

            string temp = ConvertFunction.ConvertHtmlText(this.detailModel.description);
            AppsLogger.Log("temp:" + temp, AppsLogger.LogLevel.LOG_ERROR);
            settingInfo.Append("\n").Append(temp);
            settingInfo.Append("\n");

            settingInfo.Append("\n").Append(StoreResources.GetText("COM_SID_INFORMATION_KR_AENNAE"));
            settingInfo.Append("\n").Append(StoreResources.GetText("COM_TV_UPDATED_KR_NALJA")).Append(": ").Append(ConvertFunction.CovertFormatDate(this.detailModel.updated));
            settingInfo.Append("\n").Append(StoreResources.GetText("COM_TV_SID_LASTEST_VERSION")).Append(": ").Append(this.detailModel.version);
            settingInfo.Append("\n").Append(StoreResources.GetText("COM_SID_LANGUAGES_KR_SUPPORT")).Append(": ").Append(this.detailModel.titleLangDesc);

            if (this.detailModel.IapSupport == "true" && this.detailModel.IapProductDetails.Count > 0) //IAP support apps
            {
                AppsLogger.Log("iapTitle 0000", AppsLogger.LogLevel.LOG_ERROR);
                settingInfo.Append("\n").Append(StoreResources.GetText("COM_TV_SID_IN_APP_PURCHASES"));
                // Products with an empty name are skipped; each other product gives a line such as
                // "Coins: USD 0.99" (name, currency code, price).
                for (int i = 0; i < this.detailModel.IapProductDetails.Count; ++i)
                {
                    if (this.detailModel.IapProductDetails[i].productName.Length > 0)
                    {
                        string iapContent = this.detailModel.IapProductDetails[i].productName +
                    ": " + this.detailModel.IapProductDetails[i].productCurrencyCode + " " +
                    this.detailModel.IapProductDetails[i].productPrice;
                        AppsLogger.Log("iapContent:" + iapContent, AppsLogger.LogLevel.LOG_ERROR);
                        settingInfo.Append("\n").Append(iapContent);
                    }
                }
            }

            // The developer info header appears if either vendor or homepage is non-empty; contact
            // is printed only under that condition.
            if (this.detailModel.vendor.Length > 0 || this.detailModel.homepage.Length > 0)
            {
                settingInfo.Append("\n").Append( StoreResources.GetText("COM_TV_SID_DEVELOPER_INFO"));
                if (this.detailModel.contact.Length > 0)
                {
                    settingInfo.Append("\n").Append(this.detailModel.contact);
                }
                AppsLogger.Log("homepage 0000", AppsLogger.LogLevel.LOG_ERROR);
                if (this.detailModel.homepage.Length > 0)
                {
                    settingInfo.Append("\n").Append(this.detailModel.homepage);
                }
            }
            settingInfo.Append("\n");

            AppsLogger.Log("privileges 0000", AppsLogger.LogLevel.LOG_ERROR);
            bool isTitleCreated = false;
            // Each non-empty privilege name is turned into a display name for the TPK package type
            // when nativePrivilege is "true", and for WGT otherwise. Any exception becomes the
            // sentinel so the loop keeps going.
            if (this.detailModel.privileges.Count > 0)
            {
                string privilegeContent;
                for (int i = 0; i < this.detailModel.privileges.Count; ++i)
                {
                    if (this.detailModel.privileges[i].name.Length > 0)
                    {
                        AppsLogger.Log("privileges's name: " + this.detailModel.privileges[i].name, AppsLogger.LogLevel.LOG_ERROR);
                        AppsLogger.Log("nativePrivilege: " + this.detailModel.nativePrivilege, AppsLogger.LogLevel.LOG_ERROR);
                        try
                        {
                            if (this.detailModel.nativePrivilege == "true")
                            {
                                privilegeContent = Tizen.Security.Privilege.GetDisplayName("7.0", this.detailModel.privileges[i].name, PackageType.Tpk);
                            }
                            else
                            {
                                privilegeContent = Tizen.Security.Privilege.GetDisplayName("7.0", this.detailModel.privileges[i].name, PackageType.Wgt);
                            }
                        }
                        catch (Exception ex)
                        {
                            AppsLogger.Log("Privilege.GetDisplayName throw exception = " + ex.Message, AppsLogger.LogLevel.LOG_ERROR);
                            privilegeContent = INVALID_PRIVILEGE_NAME;
                        }
                        AppsLogger.Log("privilegeContent : " + privilegeContent, AppsLogger.LogLevel.LOG_ERROR);
                        // Entries are dropped when the lookup failed, returned one of the two
                        // rejected values, or returned text contained in the raw privilege name.
                        // The permissions title is added once, before the first kept entry.
                        if (privilegeContent != INVALID_PRIVILEGE_NAME && privilegeContent != "UNDFFIND_SID" && privilegeContent != "-1" && !this.detailModel.privileges[i].name.Contains(privilegeContent))
                        {
                            AppsLogger.Log("isTitleCreated: " + isTitleCreated.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                            if (!isTitleCreated)
                            {
                                settingInfo.Append("\n").Append(StoreResources.GetText("TV_SID_APP_PERMISSIONS"));
                                isTitleCreated = true;
                            }
                            settingInfo.Append("\n").Append(privilegeContent);
                        }
                    }
                }
            }
            settingInfo.Append("\n");
            settingInfo.Append("\n").Append(StoreResources.GetText("TV_SID_QUAVILOR_ELECTRONICS_PLAY_ROLE_INTERMEDIARY_REGISTERED"));

            contentText = new TextArea("C_TextArea_02");
            // For a beta-test app that has a guide and whose beta version is not installed, the
            // guide and beta terms replace the whole About text.
            if (BetaTestDataManager.Instance.IsBetaTestApp(detailModel.id) && 
                BetaTestDataManager.Instance.IsAppGuideExist(detailModel.id) && 
                !BetaTestDataManager.Instance.IsBetaVersionInstalled(detailModel.id))
            {
                contentText.Text = BetaTestDataManager.Instance.betaAppDictionary[detailModel.id].betaAppGuide +
                    "\n" + BetaTestDataManager.Instance.BetaTermsInformation; 
            }
            else
            {
                contentText.Text = settingInfo.ToString();
            }
            contentText.ScrollType = TextArea.ScrollTypes.AutoStepRenderSpeed;
            contentText.WidthResizePolicy = Tizen.NUI.ResizePolicyType.FillToParent;
            // Height is manual so that OnRelayout can set it from the text layout's size.
            contentText.LayoutParam.HeightResizePolicy = ResizePolicyTypes.ByManual;
            CreateTextLayout();
            customerLayout.UpdateLayout();
            // The voice guide reads this stored text, so it must match what is displayed.
            CommonFunctions.UpdateWholeMsg(contentText.Text);
        }

        /// <summary>
        /// One button only; its index 0 is what BUTTON_OK refers to in the click and key handlers.
        /// </summary>
        protected override void RenderButtonView()
        {
            AppsLogger.Log("[DetailMorePopupView] RenderButtonView", AppsLogger.LogLevel.LOG_ERROR);
            basePopup.ButtonCount = 1;
            basePopup.SetButtonText(0, StoreResources.GetText("SID_OK"));
        }

        /// <summary>
        /// Called from SetFocusRule. It speaks the popup title and the About tab name, then the
        /// stored message, trimmed with the same byte-offset rule as OnTabEvent.
        /// </summary>
        private void PlayVoiceGuide()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if (DeviceInfo.Instance.TTSOn)
            {
                StringBuilder content = new StringBuilder();
                StringBuilder wholeMsg = CommonFunctions.GetWholeMsg();
                StringBuilder tts = new StringBuilder();
                tts.Append(StoreResources.GetText("TV_SID_MORE_INFORMATION")).Append(", ")
                    .Append(StoreResources.GetText("CAP_BIX_TAB_ABOUT")).Append(", ");
                byte[] offsetByte = global::System.Text.Encoding.UTF8.GetBytes(tts.ToString());
                AppsLogger.Log("offsetStr.length = " + tts.Length.ToString() + ",offsetStr.bSize.length = " + offsetByte.Length.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                string Tempmsg = ConvertFunction.CheckWholeMsgByte(wholeMsg, offsetByte.Length + OSDDefines.DETAIL_MORE_TTS_OFFSET);
                AppsLogger.Log("needRead = " + Tempmsg, AppsLogger.LogLevel.LOG_ERROR);
                content.Append(tts).Append(Tempmsg);
                VoiceGuideMgr.Instance.VoiceGuide(content.ToString(), false);
            }
        }

        /// <summary>
        /// Consumes every key-down event and lets key-up events pass. Left sends focus to the first
        /// tab, Right to the OK button, and Up and Down scroll the text. Back takes the exit path.
        /// Every key except Back restarts the auto-hide timer.
        /// </summary>
        private bool OnKeyPressed(object source, Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            if (e.Key.State == Tizen.NUI.Key.StateType.Down)
            {
                AppsLogger.Log("OnKeyPressed(), keyName = " + e.Key.KeyPressedName, AppsLogger.LogLevel.LOG_ERROR);
                if (e.Key.KeyPressedName == "Left")
                {
                    tabView.SetFocusTo(BUTTON_OK);
                    StartTimer(VIEW_AUTO_HIDE_INTERVAL);
                }
                else if (e.Key.KeyPressedName == "Right")
                {
                    basePopup.FocusedButtonIndex = BUTTON_OK;
                    StartTimer(VIEW_AUTO_HIDE_INTERVAL);
                }
                else if (e.Key.KeyPressedName == "Down")
                {
                    contentText.ScrollText("Down");
                    StartTimer(VIEW_AUTO_HIDE_INTERVAL);
                }
                else if (e.Key.KeyPressedName == "Up")
                {
                    contentText.ScrollText("Up");
                    StartTimer(VIEW_AUTO_HIDE_INTERVAL);
                }
                else if (e.Key.KeyPressedName.Equals("XF86Back"))
                {
                    UpdateTermsCheckStatus();
                    Router.GetInstance().Back();
                }
                else
                {
                    StartTimer(VIEW_AUTO_HIDE_INTERVAL);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Shared by Back, OK and timer expiry, and always run before navigating back. For
        /// beta-test apps it marks the terms as checked and sends the app id to listeners of
        /// EVENT_UPDATE_INSTALL_FOR_BETATEST.
        /// </summary>
        void UpdateTermsCheckStatus()
        {
            if (BetaTestDataManager.Instance.IsBetaTestApp(detailModel.id))
            {
                AppsLogger.Log("Terms Checked", AppsLogger.LogLevel.LOG_ERROR);
                this.detailModel.IsTermsChecked = true;
                EventMediator.Trigger("EVENT_UPDATE_INSTALL_FOR_BETATEST", this.detailModel.id);
            }
        }

        /// <summary>
        /// Fires after 60 seconds with no handled key. It removes the dim layer, then takes the
        /// same exit path as Back.
        /// </summary>
        protected override bool TimerTick(object source, EventArgs e)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            DimView.Instance.DestroyDim();
            UpdateTermsCheckStatus();
            Router.GetInstance().Back();
            return false;
        }

        /// <summary>
        /// Only a click on button 0 is handled: it takes the exit path, then logs a MOREINFOOK
        /// event.
        /// </summary>
        protected override void OnPopupButtonClicked(object sender, PopupBase.ButtonEventArgs e)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if (e.EventType == PopupBase.EventTypes.ButtonClicked)
            {
                if (e.ButtonIndex == BUTTON_OK)
                {
                    AppsLogger.Log("HidePopup", AppsLogger.LogLevel.LOG_ERROR);
                    UpdateTermsCheckStatus();
                    Router.GetInstance().Back();
                    AppsKPILogger.AddEventLog("MOREINFOOK", null);
                }
            }
        }

        /// <summary>
        /// With a single button there is nothing to distinguish, so while ttsFlag is set it just
        /// speaks the OK label followed by the word for button.
        /// </summary>
        protected override void OnPopupFocusChanged(object sender, PopupBase.ButtonEventArgs args)
        {
            AppsLogger.Log("PopupFocusChanged.", AppsLogger.LogLevel.LOG_ERROR);
            if (DeviceInfo.Instance.TTSOn && this.ttsFlag)
            {
                AppsLogger.Log("There's only one button, just read OK.", AppsLogger.LogLevel.LOG_ERROR);
                StringBuilder content = new StringBuilder();
                content.Append(StoreResources.GetText("SID_OK")).Append(",").Append(StoreResources.GetText("TV_SID_BUTTON"));
                VoiceGuideMgr.Instance.VoiceGuide(content.ToString(), false);
            }
        }
    }
}
