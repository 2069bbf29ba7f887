/*
 * Builds the final page of the service-provider setup wizard and moves the wizard on or back from
 * it. Create resets per-entry state and calls GetBodyText, which reads
 * CommonData.curSettingViewInfo to fill the three body strings and set hasProvider. CreatePage
 * then builds the neck, body and buttons parts and speaks a summary. hasProvider decides the
 * title, the button texts and whether a second button exists, so GetBodyText must run before the
 * parts are built. Key, mouse and Back-key handlers all end in SwitchPage with a success or back
 * step, and Hide removes every item the page added.
 */
using System;
using System.Linq;
using Tizen.NUI.Components;
using Tizen.NUI.BaseComponents;
using Tizen.NUI;
using Tizen.NUI.Binding;
using CSServiceProvider.CommonUtil;
using CSServiceProvider;
using CSScanChannel;
using CSScanChannel.CommonUI;
using Tizen.Applications;
using Tizen.TV.System;
using Tizen.TV;
using Tizen.TV.Application;
using Tizen.NUI.Components.Notification;
using Tizen.Applications.Common;
using System.ComponentModel;
using Tizen.NUI.Devel;
using Tizen.Uix.Tts;
using Tizen.NUI.Accessibility;
using TFView = Tizen.TV.FLUX.FluxView;
using TFComponent = Tizen.TV.FLUX.Component;
using Tizen.TV.CsApp;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;


namespace CSServiceProvider
{
    /// <summary>
    /// Wizard page whose UI is rebuilt on each Create and removed in Hide; the three body text
    /// boxes map one-to-one onto text_1_3_1, text_1_3_2 and text_1_3_3.
    /// </summary>
    class CompletePage : FluxBasePage
    {
        /// <summary>
        /// Created through CompletePageUtil in CreateBodyPart and removed from the BODY area in
        /// Hide.
        /// </summary>
        protected TFComponent.TextBox bodyTextBox_1_3_1 = null;
        protected TFComponent.TextBox bodyTextBox_1_3_2 = null;
        protected TFComponent.TextBox bodyTextBox_1_3_3 = null;

        //assembled text
        private string text_1_3_1 = string.Empty;
        /// <summary>
        /// Holds three lines joined by "\n", shown in a single text box.
        /// </summary>
        private string text_1_3_2 = string.Empty;
        /// <summary>
        /// Left empty when a provider exists; in the no-provider case it holds the closing question
        /// and is the only case where it is spoken.
        /// </summary>
        private string text_1_3_3 = string.Empty;
        //Flag for display body text_3_w/o provider info
        private bool hasProvider = true;

        //button
        protected TFComponent.ButtonBasicText basicButton1 = null;
        /// <summary>
        /// Null when a provider exists; a non-null value marks the two-button layout and is checked
        /// by the key handlers, Mouseclick and ReadFirstEnterTTS.
        /// </summary>
        protected TFComponent.ButtonBasicText basicButton2 = null;

        /// <summary>
        /// Does nothing; all state and UI are set up in Create, so each entry starts fresh.
        /// </summary>
        public CompletePage()
        {
        }

        /// <summary>
        /// Sets up the NECK area and its title, choosing the title text by hasProvider, which
        /// GetBodyText has already set.
        /// </summary>
        private void CreateNeckPart()
        {
            var neckLayout = template.GetAreaLayout("NECK");
            if (null != neckLayout)
            {
                neckLayout.LayoutParam.WidthResizePolicy = FluxBasePage.ResizeAll;
                neckLayout.LayoutParam.HeightResizePolicy = TFComponent.ResizePolicyTypes.ResizeFix;
                neckLayout.LayoutParam.ItemGap = 0;
                neckLayout.LayoutParam.Align = TFComponent.Aligns.Center;
                neckLayout.LayoutParam.Padding = Flux.Padding.Only(0, 0, 5, 0);
                titleTextBox = CompletePageUtil.CreateTitle(ref neckLayout);
                if (hasProvider)
                {
                    titleTextBox.Text = CSSPTextResources.TextResources.Resources.TV_SID_CAJUL_SETUP_COMPLETE;
                }
                else
                {
                    titleTextBox.Text = CSSPTextResources.TextResources.Resources.TV_SID_SP_CAAUG_NO_SP;
                }

                template.AddItem("NECK", titleTextBox);
            }
            Log.Err("titleText: " + titleTextBox.Text);
        }

        /// <summary>
        /// Creates the three body boxes with the BODY layout passed by reference and copies the
        /// strings prepared by GetBodyText into them.
        /// </summary>
        private void CreateBodyPart()
        {
            var bodyLayout = template.GetAreaLayout("BODY");
            if (null != bodyLayout)
            {
                bodyLayout.LayoutParam.WidthResizePolicy = FluxBasePage.ResizeAll;
                bodyLayout.LayoutParam.HeightResizePolicy = TFComponent.ResizePolicyTypes.ResizeFix;
                bodyLayout.LayoutParam.ItemGap = 0;
                bodyLayout.LayoutParam.Align = TFComponent.Aligns.Center;
                bodyLayout.LayoutParam.Padding = Flux.Padding.Only(0, 0, 4, 0);
                bodyTextBox_1_3_1 = CompletePageUtil.CreateBodyTextBox_1_3_1(ref bodyLayout);
                bodyTextBox_1_3_2 = CompletePageUtil.CreateBodyTextBox_1_3_2(ref bodyLayout);
                bodyTextBox_1_3_3 = CompletePageUtil.CreateBodyTextBox_1_3_3(ref bodyLayout);
                Log.Err("text_1_3_2: " + text_1_3_2);
                bodyTextBox_1_3_1.Text = text_1_3_1;
                bodyTextBox_1_3_2.Text = text_1_3_2;
                bodyTextBox_1_3_3.Text = text_1_3_3;
                // Runs after the texts are assigned so the layout is measured with the final,
                // possibly multi-line, content.
                bodyLayout.UpdateLayout();
            }
        }

        /// <summary>
        /// Builds one button when a provider exists, or two when none does, attaches key, focus and
        /// mouse handling, and gives the first button initial focus.
        /// </summary>
        private void CreateButtonsPart()
        {
            var buttonsLayout = template.GetAreaLayout("BUTTONS");
            if (null != buttonsLayout)
            {
                buttonsLayout.LayoutParam.WidthResizePolicy = FluxBasePage.ResizeAll;
                buttonsLayout.LayoutParam.HeightResizePolicy = TFComponent.ResizePolicyTypes.ResizeWrap;
                buttonsLayout.LayoutParam.Align = TFComponent.Aligns.Center;
                buttonsLayout.LayoutParam.ItemGap = 3;

                // Created with empty text; the real label is set after the handlers are attached,
                // once hasProvider has chosen the layout.
                basicButton1 = new ButtonBasicText("C_ButtonBasicText_01", null)
                {
                    UnitSize = new UnitSize(49, 9),
                    Focusable = true,
                    Text = "",
                };
                buttonsLayout.Add(basicButton1);
                mouseSupport?.SetMouseEvent(basicButton1);
                // Enter means success. In the two-button layout it first calls
                // CompletePageUtil.SetMenuItemStatus(0). Left always means back. Right means
                // success only when the second button is absent; otherwise the handler returns
                // false and leaves the key unconsumed. Returning true consumes the key.
                basicButton1.KeyEvent += ((object o, Tizen.NUI.BaseComponents.View.KeyEventArgs key) =>
                {
                    try
                    {
                        if (key.Key.State == Key.StateType.Down)
                        {
                            Log.Err("keyname: " + key?.Key?.KeyPressedName);
                            // Key names are compared after UIUtil.ReverseKey rather than as the
                            // raw KeyPressedName.
                            var keyName = UIUtil.ReverseKey(key?.Key?.KeyPressedName);
                            if (keyName == "Return" || keyName == "KP_Enter")
                            {
                                Log.Info("goto nextpage");
                                if (basicButton2 != null)
                                {
                                    CompletePageUtil.SetMenuItemStatus(0);
                                }
                                SwitchPage(AppPageName.ProviderCompletePage, NextStepType.NEXT_STEP_SUCESS);
                                return true;
                            }
                            else if (keyName == "Left")
                            {
                                SwitchPage(AppPageName.ProviderCompletePage, NextStepType.NEXT_STEP_BACK);
                                return true;
                            }
                            else if (keyName == "Right")
                            {
                                if (basicButton2 == null)
                                {
                                    SwitchPage(AppPageName.ProviderCompletePage, NextStepType.NEXT_STEP_SUCESS);
                                    return true;
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // On any exception the handler logs it and falls through to return false,
                        // so the key is not consumed.
                        Log.All(e.ToString());
                    }
                    return false;
                });

                // Setting bIsFocusSet stops Show from forcing focus again. The focus set while the
                // page is built happens while bIsFirstEnter is still true, so it speaks nothing,
                // and the page summary read afterwards covers the button.
                basicButton1.FocusGained += ((object o, EventArgs e) =>
                {
                    Log.Err("basicButton1.FocusGained");
                    bIsFocusSet = true;
                    if (!bIsFirstEnter)
                    {
                        string text = basicButton1.Text;
                        text = TtsUtil.Instance.ConcatTtsText(text, CSSPTextResources.TextResources.Resources.COM_IDS_CATEGORY_CALENDAR_BUTTON, ", ");
                        TtsUtil.Instance.Play(text);
                    }
                });
                // With a provider there is a single OK button. Without one, the first button
                // completes setup and a second, Cancel, button is added.
                if (hasProvider)
                {
                    basicButton1.Text = CSSPTextResources.TextResources.Resources.SID_OK;
                    basicButton2 = null;

                }
                else
                {
                    basicButton1.Text = CSSPTextResources.TextResources.Resources.SID_COMPLETE_COMPLETE;
                    basicButton2 = new ButtonBasicText("C_ButtonBasicText_01", null)
                    {
                        UnitSize = new UnitSize(49, 9),
                        Focusable = true,
                        Text = CSSPTextResources.TextResources.Resources.SID_CANCEL,
                    };
                    buttonsLayout.Add(basicButton2);
                    mouseSupport?.SetMouseEvent(basicButton2);
                    // On the Cancel button, Enter goes back and Right goes on as success. Any
                    // other key, Left included, is left unconsumed.
                    basicButton2.KeyEvent += ((object o, Tizen.NUI.BaseComponents.View.KeyEventArgs key) =>
                    {
                        try
                        {
                            if (key.Key.State == Key.StateType.Down)
                            {
                                Log.Err("keyname: " + key?.Key?.KeyPressedName);
                                var keyName = UIUtil.ReverseKey(key?.Key?.KeyPressedName);
                                if (keyName == "Return" || keyName == "KP_Enter")
                                {
                                    Log.Info("goto previous page");
                                    SwitchPage(AppPageName.ProviderCompletePage, NextStepType.NEXT_STEP_BACK);
                                    return true;
                                }
                                else if (keyName == "Right")
                                {
                                    SwitchPage(AppPageName.ProviderCompletePage, NextStepType.NEXT_STEP_SUCESS);
                                    return true;
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            Log.All(e.ToString());
                        }
                        return false;
                    });
                    // Same announcing rule as the first button: the button text is spoken only
                    // after the first-entry summary has cleared bIsFirstEnter.
                    basicButton2.FocusGained += ((object o, EventArgs e) =>
                    {
                        Log.Err("basicButton2.FocusGained");
                        bIsFocusSet = true;
                        if (!bIsFirstEnter)
                        {
                            string text = basicButton2.Text;
                            text = TtsUtil.Instance.ConcatTtsText(text, CSSPTextResources.TextResources.Resources.COM_IDS_CATEGORY_CALENDAR_BUTTON, ", ");
                            TtsUtil.Instance.Play(text);
                        }
                    });
                }

                // Initial focus goes to basicButton1 in both layouts.
                FocusManager.Instance.SetCurrentFocusView(basicButton1);
                buttonsLayout.UpdateLayout();
            }
        }

        /// <summary>
        /// Builds one utterance joined by ", ". It holds the step text when both step values are
        /// non-empty, then the title and the first two body texts. Next comes the first button text
        /// in the one-button layout, or body text 3 plus that text in the two-button layout, and
        /// the button word last. For example, with a provider it reads the step, the title, the
        /// set-as-below line, the location/provider/source block, OK and the button word.
        /// </summary>
        private void ReadFirstEnterTTS()
        {
            try
            {
                Log.Start();
                string strTTS = string.Empty;
                if (!string.IsNullOrEmpty(currentStepNum) && !string.IsNullOrEmpty(totalStepCount))
                {
                    // totalStepCount and currentStepNum are passed to the format string in that
                    // order.
                    strTTS = TtsUtil.Instance.ConcatTtsText(strTTS,
                    String.Format(CSSPTextResources.TextResources.Resources.TV_MIX_STEP_OF, totalStepCount, currentStepNum), ", ");
                }
                strTTS = TtsUtil.Instance.ConcatTtsText(strTTS, titleTextBox.Text, ", ");
                strTTS = TtsUtil.Instance.ConcatTtsText(strTTS, bodyTextBox_1_3_1.Text, ", ");
                strTTS = TtsUtil.Instance.ConcatTtsText(strTTS, bodyTextBox_1_3_2.Text, ", ");
                if (basicButton2 == null)
                {
                    strTTS = TtsUtil.Instance.ConcatTtsText(strTTS, basicButton1.Text, ", ");
                }
                else
                {
                    strTTS = TtsUtil.Instance.ConcatTtsText(strTTS, bodyTextBox_1_3_3.Text, ", ");
                    strTTS = TtsUtil.Instance.ConcatTtsText(strTTS, basicButton1.Text, ", ");
                }
                strTTS = TtsUtil.Instance.ConcatTtsText(strTTS, CSSPTextResources.TextResources.Resources.COM_IDS_CATEGORY_CALENDAR_BUTTON, ", ");
                Log.Err("strTTS:" + strTTS);
                TtsUtil.Instance.Play(strTTS);
                // Cleared only after Play, so an exception above leaves bIsFirstEnter true and
                // focus changes stay silent.
                bIsFirstEnter = false;
            }
            catch (Exception e)
            {
                Log.Err(e.ToString());
            }
        }

        /// <summary>
        /// The template must exist before the parts are added. The TTS runs last because it reads
        /// every text box and checks basicButton2.
        /// </summary>
        public void CreatePage()
        {
            HideNativeLoading(AppPageName.ProviderCompletePage);
            CreateTemplate(new TemplateParam("StackUp1", 10, 28, 50, 13));
            CreateNeckPart();
            CreateBodyPart();
            CreateButtonsPart();
            template.Update();
            ReadFirstEnterTTS();
        }

        /// <summary>
        /// Stores the step info and resets both flags so the first-entry summary plays and Show may
        /// set focus. In PROVIDER_RECOMMEND_SETUP mode it also updates the menu-entry vconf JSON
        /// before building. Any exception skips the page through GetNextStepType(pageDirection)
        /// instead of leaving it partly built.
        /// </summary>
        public override void Create(string pageDirection, string totalStepCount, string currentStepNum)
        {
            try
            {
                Log.Start();
                this.pageDirection = pageDirection;
                this.totalStepCount = totalStepCount;
                this.currentStepNum = currentStepNum;
                bIsFirstEnter = true;
                bIsFocusSet = false;
                if (CCommonUtil.wizardEntryMode == SettingActiveData.PROVIDER_RECOMMEND_SETUP)
                {
                    // Reads the stored JSON object, changes only the two keys below and writes the
                    // whole object back as a string, so its other keys are kept.
                    JObject menuEntryObject = VconfUtil.GetJObject("db/ontv/menu_entry_support");
                    menuEntryObject["str_menuitem_clicked"] = "about-service-provider";
                    menuEntryObject["int_item_enable"] = 1;
                    VconfUtil.SetString("db/ontv/menu_entry_support", menuEntryObject.ToString());
                }
                GetBodyText();
                CreatePage();
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
                SwitchPage(AppPageName.ProviderCompletePage, GetNextStepType(pageDirection));
            }
        }

        /// <summary>
        /// Mirrors Enter on each button: the first button goes on as success, calling
        /// SetMenuItemStatus(0) in the two-button layout, and the second goes back. Clicks from any
        /// other sender are ignored.
        /// </summary>
        protected override void Mouseclick(object sender, TFComponent.Component.ExecuteEventArgs e)
        {
            Log.Err("");
            if (sender != null && sender == basicButton1)
            {
                Log.Err("basicButton1 clicked,goto nextpage");
                if (basicButton2 != null)
                {
                    CompletePageUtil.SetMenuItemStatus(0);
                }
                SwitchPage(AppPageName.ProviderCompletePage, NextStepType.NEXT_STEP_SUCESS);
            }
            else if (sender != null && sender == basicButton2)
            {
                Log.Err("basicButton2 clicked,goto previous page");
                SwitchPage(AppPageName.ProviderCompletePage, NextStepType.NEXT_STEP_BACK);
            }
        }

        /// <summary>
        /// Removes the neck, body and button items, including the two subtitle boxes. Mouse
        /// handling is detached before the buttons are removed. If anything throws, the exception
        /// is logged and base.Hide is not reached.
        /// </summary>
        public override void Hide()
        {
            Log.Start();
            try
            {
                //Clear Text display if has
                UIUtil.RemoveTemplateItem(ref template, "NECK", titleTextBox);
                UIUtil.RemoveTemplateItem(ref template, "NECK", subtitle1TextBox);
                UIUtil.RemoveTemplateItem(ref template, "NECK", subtitle2TextBox);
                UIUtil.RemoveTemplateItem(ref template, "BODY", bodyTextBox_1_3_1);
                UIUtil.RemoveTemplateItem(ref template, "BODY", bodyTextBox_1_3_2);
                UIUtil.RemoveTemplateItem(ref template, "BODY", bodyTextBox_1_3_3);

                mouseSupport?.RemoveMouseEvent(basicButton1);
                // basicButton2 is passed even in the one-button layout, where it is null.
                mouseSupport?.RemoveMouseEvent(basicButton2);

                UIUtil.RemoveTemplateItem(ref template, "BUTTONS", basicButton1);
                UIUtil.RemoveTemplateItem(ref template, "BUTTONS", basicButton2);
                base.Hide();
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }
        }

        /// <summary>
        /// Re-applies focus to the first button only when no button has reported FocusGained since
        /// Create.
        /// </summary>
        public override void Show()
        {
            try
            {
                Log.Start();
                if (!bIsFocusSet)
                {
                    FocusManager.Instance.SetCurrentFocusView(basicButton1);
                    template.Update();
                }
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }
        }

        /// <summary>
        /// The page is supported only in PROVIDER_RECOMMEND_SETUP entry mode; pageDirection is only
        /// logged and does not affect the result.
        /// </summary>
        public PageSupported CheckToSkip()
        {
            Log.Err($"wizardEntryMode = {CCommonUtil.wizardEntryMode},pageDirection = {pageDirection}");
            if (CCommonUtil.wizardEntryMode != SettingActiveData.PROVIDER_RECOMMEND_SETUP)
            {
                return PageSupported.NotSupported;
            }
            return PageSupported.Supported;
        }

        /// <summary>
        /// Sets hasProvider and the three body strings. The no-provider branch is taken when the
        /// provider name and the TV source are both null or empty, which also covers a null
        /// curSettingViewInfo, because the ?. reads then yield null. So the later direct read of
        /// bAllLocSelected is reached only when curSettingViewInfo is non-null.
        /// </summary>
        public void GetBodyText()
        {
            Log.Start();
            // Serialized into a JObject only so it can be logged.
            var settingViewInfoObject = JObject.Parse(JsonConvert.SerializeObject(CommonData.curSettingViewInfo));
            Log.All(settingViewInfoObject?.ToString());
            string zoneIDInfo = CommonData.curSettingViewInfo?.strCityZipCode;
            string cityInfo = CommonData.curSettingViewInfo?.strCityName;
            string providerInfo = CommonData.curSettingViewInfo?.strProviderName;
            string sourceInfo = CommonData.curSettingViewInfo?.strTvSource;
            var strBodyText2 = CSSPTextResources.TextResources.Resources.TV_SID_SP_MIX_CAAUG_A_WILL_DISABLED;
            var strBodyText3 = CSSPTextResources.TextResources.Resources.TV_SID_SP_CAAUG_SOME_BC_FEATURE_WILL_UNAVAILABLE;
            var strBodyText4 = CSSPTextResources.TextResources.Resources.TV_SID_SP_MIX_CAAUG_U_CAN_A_IN_B;
            if (string.IsNullOrEmpty(providerInfo) && string.IsNullOrEmpty(sourceInfo))
            {
                hasProvider = false;
                string strTSettings = CSSPTextResources.TextResources.Resources.COM_SID_SETTINGS;
                // Builds a menu path from three resource strings joined by " > ", used as the
                // second argument of the last body line.
                strTSettings += " > ";
                strTSettings += CSSPTextResources.TextResources.Resources.TV_SID_BRODCASTING_M_MENU;
                strTSettings += " > ";
                strTSettings += CSSPTextResources.TextResources.Resources.TV_SID_CAJUL_SERVICE_PROVIDER;
                // Fills the placeholders of the two format resources; the info-settings label goes
                // into both.
                strBodyText2 = string.Format(strBodyText2,
                                CSSPTextResources.TextResources.Resources.TV_SID_BRAODCAST_CBJUL_SERVICE_PROVIDER_INFO_SETTINGS);
                strBodyText4 = string.Format(strBodyText4,
                                CSSPTextResources.TextResources.Resources.TV_SID_BRAODCAST_CBJUL_SERVICE_PROVIDER_INFO_SETTINGS, strTSettings);
                text_1_3_1 = CSSPTextResources.TextResources.Resources.TV_SID_SP_CAAUG_U_NOT_SELECTED_SP;
                // The three lines go into the single middle box, one per line.
                text_1_3_2 = strBodyText2 + "\n" + strBodyText3 + "\n" + strBodyText4;
                text_1_3_3 = CSSPTextResources.TextResources.Resources.TV_SID_SP_CAAUG_DO_WANT_COMPLETE_SETUP;
            }
            else
            {
                // Location line: when all locations are selected it reads "label:
                // all-locations(country code)". Otherwise the configured sp_type picks the value:
                // "zipcode" shows the zip code, for example "label: 12345", "list" shows the city
                // name, and any other value shows the label and colon only.
                hasProvider = true;
                strBodyText2 = CSSPTextResources.TextResources.Resources.SID_LOCATION;
                if (CommonData.curSettingViewInfo.bAllLocSelected)
                {
                    strBodyText2 = strBodyText2 + ": " + CSSPTextResources.TextResources.Resources.TV_SID_ALL_LOCATIONS + "(" + VconfUtil.GetCountryCode() + ")";
                }
                else
                {
                    // A null at any step of this chain leaves spType null, which falls to the
                    // colon-only case.
                    var spType = ApiRequest.Instance?.GetConfigurationResp()?.sp_config?.sp_type;
                    if (spType == "zipcode")
                    {
                        strBodyText2 = strBodyText2 + ": " + zoneIDInfo;
                    }
                    else if (spType == "list")
                    {
                        strBodyText2 = strBodyText2 + ": " + cityInfo;
                    }
                    else
                    {
                        strBodyText2 += ":";
                        Log.Err("wrong type, show empty text.");
                    }
                }
                strBodyText3 = CSSPTextResources.TextResources.Resources.TV_SID_CAJUL_SERVICE_PROVIDER;
                // When only the source is set, providerInfo may be empty and the line ends after
                // ": ".
                strBodyText3 = strBodyText3 + ": " + providerInfo;
                strBodyText4 = CSSPTextResources.TextResources.Resources.TV_SID_SOURCE;
                strBodyText4 = strBodyText4 + ": " + sourceInfo;
                text_1_3_1 = CSSPTextResources.TextResources.Resources.TV_SID_CAJUL_YOUR_SERVICE_PROVIDER_SET_AS_BELOW;
                text_1_3_2 = strBodyText2 + "\n" + strBodyText3 + "\n" + strBodyText4;
                // Empty here; with basicButton2 null the summary TTS does not read this box.
                text_1_3_3 = "";
            }
            Log.Err("text_1_3_1: " + text_1_3_1);
            Log.Err("text_1_3_2: " + text_1_3_2);
            Log.Err("text_1_3_3: " + text_1_3_3);
        }

        /// <summary>
        /// Handles only the Back key on key-down, sending the wizard back. Unlike the button
        /// handlers, it compares the raw KeyPressedName without ReverseKey. Every other key, and
        /// any exception, returns false.
        /// </summary>
        protected override bool OnKeyEvent(object source, View.KeyEventArgs e)
        {
            Log.Start();
            try
            {
                Log.Err($"source: {source},basicButton1: {basicButton1},basicButton2: {basicButton2}");
                Log.Err("keyName: " + e.Key.KeyPressedName + ",keyState: " + e.Key.State.ToString());
                if (e.Key.State == Key.StateType.Down)
                {
                    var keyReceived = e.Key.KeyPressedName;
                    if (keyReceived == "XF86Back")
                    {
                        SwitchPage(AppPageName.ProviderCompletePage, NextStepType.NEXT_STEP_BACK);
                        return true;
                    }
                }

            }
            catch (Exception exc)
            {
                Log.Err(exc.ToString());
            }
            return false;
        }
    }
}
