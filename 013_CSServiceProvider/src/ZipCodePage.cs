/*
 * Runs one step of a setup wizard where the user types a zip code, or ticks an all-locations
 * checkbox, so that a provider lineup can be requested for that location. Create uses
 * ZipCodePageUtil.CheckToSkip to choose among three paths: skip the page at once, build it
 * directly, or build it only after a configuration response arrives. In every case the page is
 * built in the order CreateTemplate, RenderBodyPart, PreparingData. Server answers arrive in the
 * *CB methods, which move zipCodeStatus, switch the single button between SID_LATER and SID_NEXT,
 * and show popups. PageBackEventCB dispatches events from the input field, checkbox and popups,
 * and ProcessNextStep records a status and leaves the page.
 */
using System;
using Tizen.TV.FLUX;
using Tizen.NUI.UIComponents;
using CSServiceProvider.CommonUtil;
using Tizen.Applications;
using CSSPTextResources;
using TextResources = CSSPTextResources.TextResources;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using com.quavilor.tv.CSSP.src.view;
using CSServiceProvider.Model;
using CSServiceProvider.CommonAPI;
using System.ComponentModel;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CSServiceProvider
{
    /// <summary>
    /// Wizard page that keeps its widgets in fields. It relies on the page-level flags
    /// bIsFirstEnter, bIsFocusSet, isPopupShowing and isLoadingShowing, which are reset in Create
    /// and read by the focus and speech handlers below.
    /// </summary>
    internal class ZipCodePage:FluxBasePage{
        /// <summary>
        /// Top container inside the BODY area. Both display-state branches of RenderBodyPart create
        /// it with the same style.
        /// </summary>
        protected Tizen.TV.FLUX.Component.Layout bodyLayout = null;
        /// <summary>
        /// The BODY area layout taken from the template. RenderBodyPart hangs every body layout
        /// under it and calls UpdateLayout on it after all widgets are added.
        /// </summary>
        protected Tizen.TV.FLUX.Component.Layout layout_1_3 = null;
        /// <summary>
        /// In all-locations mode this is a 15-by-1 child of bodyLayout that gets no widgets. In the
        /// other mode it is the vertical column that holds the input row and the example row.
        /// </summary>
        protected Tizen.TV.FLUX.Component.Layout layout_1_3_1 = null;
        /// <summary>
        /// Assigned only in all-locations mode, where it is the column that wraps layout_1_3_2_1.
        /// </summary>
        protected Tizen.TV.FLUX.Component.Layout layout_1_3_2 = null;
        /// <summary>
        /// Assigned only in all-locations mode. It is the vertical parent of inputAreaLayout and
        /// exampleLayout.
        /// </summary>
        protected Tizen.TV.FLUX.Component.Layout layout_1_3_2_1 = null;
        /// <summary>
        /// Row that receives the input field first and then, in all-locations mode only, the
        /// checkbox. The order of the Add calls fixes their left-to-right order.
        /// </summary>
        protected Tizen.TV.FLUX.Component.Layout inputAreaLayout = null;
        /// <summary>
        /// Row under the input row that holds the example text box. UpdateZipCodeText fills that
        /// box with a sample zip code or clears it.
        /// </summary>
        protected Tizen.TV.FLUX.Component.Layout exampleLayout = null;
        /// <summary>
        /// BUTTONS area layout, fetched the first time CreateButton runs.
        /// </summary>
        protected Tizen.TV.FLUX.Component.Layout buttonsLayout = null;
        protected Tizen.TV.FLUX.Component.Layout checkBoxLayout = null;
        /// <summary>
        /// The page's single button. Its Text is also state: UpdateDynamicText and SetPageFocus
        /// compare it with SID_LATER to decide wizard messages and focus, so it must only be set to
        /// SID_LATER or SID_NEXT.
        /// </summary>
        protected Tizen.TV.FLUX.Component.ButtonBasicText basicButton = null;
        /// <summary>
        /// Example line under the input field. It starts empty and is written only through
        /// UIUtil.SetTextBoxText.
        /// </summary>
        protected Tizen.TV.FLUX.Component.TextBox example = null;
        /// <summary>
        /// Scratch style reused by RenderBodyPart. It is overwritten before each CreateLayout call
        /// that takes it.
        /// </summary>
        protected Flux.LayoutStyle layoutStyle;
        /// <summary>
        /// Created only when the display state is PROVIDER_DISPLAY_ALL_LOC, so it stays null in
        /// every other mode. Most uses null-check it for that reason.
        /// </summary>
        protected CSSPCheckBox allLocationbox = null;
        /// <summary>
        /// Zip code entry widget, built in RenderBodyPart and disposed and set to null in Hide. The
        /// methods that run between those two calls depend on it being non-null.
        /// </summary>
        protected CSSPInputFieldS csspInputFieldS = null;
        /// <summary>
        /// Lookup state shared by the request callbacks. UpdateSavedProvider sets CHECKING, and
        /// ProviderListRequestCB turns CHECKING into NORMAL or INVALID. SetCityInfoCB sets NORMAL,
        /// so a later success goes straight on through SelectConfig. GetLocalData resets the state
        /// to EMPTY.
        /// </summary>
        protected ZipCodeStatus zipCodeStatus = ZipCodeStatus.ZIP_CODE_IS_EMPTY;
        /// <summary>
        /// Builds the page skeleton, then fills the title area. Create calls this before
        /// RenderBodyPart, so the subtitle is computed before this pass's input field exists.
        /// UpdateDynamicText recomputes the subtitle once the widgets are present.
        /// </summary>
        private void CreateTemplate()
        {
            Log.Start();
            CreateTemplate(new TemplateParam("StackUp1", 10, 28, 49, 13));
            RenderTitleArea(ZipCodePageUtil.GetTitleText(), ZipCodePageUtil.GetSubTitleText(csspInputFieldS, basicButton), "");
        }

        /// <summary>
        /// Builds the body widgets under the template's BODY area and must run after
        /// CreateTemplate. The display state chooses between two layout trees. In all-locations
        /// mode the tree is a spacer plus a nested column. In every other mode it is one vertical
        /// column. After that both trees receive the same input field, the same example box and,
        /// through CreateButton, the same button.
        /// </summary>
        public void RenderBodyPart()
        {
            Log.Start();      
            // GetAreaLayout reads the template, so calling this before CreateTemplate leaves no
            // BODY area to build into.
            layout_1_3 = template.GetAreaLayout(("BODY"));
            layout_1_3.LayoutParam.Padding = Flux.Padding.Only(0, 0, 0, 0);
            // The display state is read here and again before creating the checkbox. Both reads
            // must agree so that the checkbox lands in the wider all-locations layout.
            if (SettingDataProvider.GetProviderDisPlayState() == DisplayState.PROVIDER_DISPLAY_ALL_LOC)
            {
                bodyLayout = CreateLayout(ref layout_1_3,new Flux.LayoutStyle((Tizen.TV.FLUX.Component.LayoutTypes)((System.Int32)(Tizen.TV.FLUX.Component.LayoutTypes.LAYOUT_TYPE_LINEAR)),
                                                                (Tizen.TV.FLUX.Component.Aligns)((System.Int32)(Tizen.TV.FLUX.Component.Aligns.ALIGN_TYPE_VERTICAL_CENTER)),
                                                                0,
                                                                (Tizen.TV.FLUX.Component.RearrangeRules)((System.Int32)(Tizen.TV.FLUX.Component.RearrangeRules.REARRANGE_RULE_IMAGE_FITTING)),
                                                                new Tizen.TV.FLUX.UnitSize(-1, -1),
                                                                new Tizen.TV.FLUX.UnitSize(-1, -1),
                                                                new Tizen.TV.FLUX.UnitSize(-1, -1),
                                                                 (Tizen.TV.FLUX.Component.ResizePolicyTypes)((System.Int32)Tizen.TV.FLUX.Component.ResizePolicyTypes.WIDTH_FILL),
                                                                (Tizen.TV.FLUX.Component.ResizePolicyTypes)((System.Int32)Tizen.TV.FLUX.Component.ResizePolicyTypes.WIDTH_FILL),
                                                                Flux.Padding.Only(0, 0, 15, 0)));

                // Zero-content leading child. In this branch it only occupies space ahead of
                // layout_1_3_2 in the horizontal bodyLayout.
                layout_1_3_1 = CreateLayout(ref bodyLayout, new Flux.LayoutStyle((Tizen.TV.FLUX.Component.LayoutTypes)((System.Int32)(Tizen.TV.FLUX.Component.LayoutTypes.LAYOUT_TYPE_LINEAR)),
                                                                 (Tizen.TV.FLUX.Component.Aligns)((System.Int32)(Tizen.TV.FLUX.Component.Aligns.ALIGN_TYPE_VERTICAL_CENTER)),
                                                                 0,
                                                                 (Tizen.TV.FLUX.Component.RearrangeRules)((System.Int32)(Tizen.TV.FLUX.Component.RearrangeRules.REARRANGE_RULE_IMAGE_FITTING)),
                                                                 new Tizen.TV.FLUX.UnitSize(15, 1),
                                                                 new Tizen.TV.FLUX.UnitSize(15, 1),
                                                                 new Tizen.TV.FLUX.UnitSize(15, 1),
                                                                (Tizen.TV.FLUX.Component.ResizePolicyTypes)((System.Int32)Tizen.TV.FLUX.Component.ResizePolicyTypes.FILL_TO_PARENT),
                                                                (Tizen.TV.FLUX.Component.ResizePolicyTypes)((System.Int32)Tizen.TV.FLUX.Component.ResizePolicyTypes.FILL_TO_PARENT),
                                                                Flux.Padding.Only(0, 0, 0, 0)));

                // Vertical column to the right of layout_1_3_1. It carries the input and example
                // rows in this mode.
                layout_1_3_2 = CreateLayout(ref bodyLayout, new Flux.LayoutStyle((Tizen.TV.FLUX.Component.LayoutTypes)((System.Int32)(Tizen.TV.FLUX.Component.LayoutTypes.LAYOUT_TYPE_LINEAR_VERTICAL)),
                                                                 (Tizen.TV.FLUX.Component.Aligns)((System.Int32)(Tizen.TV.FLUX.Component.Aligns.ALIGN_TYPE_VERTICAL_CENTER)),
                                                                 0,
                                                                 (Tizen.TV.FLUX.Component.RearrangeRules)((System.Int32)(Tizen.TV.FLUX.Component.RearrangeRules.REARRANGE_RULE_IMAGE_FITTING)),
                                                                 new Tizen.TV.FLUX.UnitSize(204, -1),
                                                                 new Tizen.TV.FLUX.UnitSize(204, -1),
                                                                 new Tizen.TV.FLUX.UnitSize(104, -1),
                                                                  (Tizen.TV.FLUX.Component.ResizePolicyTypes)((System.Int32)Tizen.TV.FLUX.Component.ResizePolicyTypes.USE_NATURAL_SIZE),
                                                                (Tizen.TV.FLUX.Component.ResizePolicyTypes)((System.Int32)Tizen.TV.FLUX.Component.ResizePolicyTypes.WIDTH_FILL),
                                                                Flux.Padding.Only(0, 0, 0, 0)));
                layout_1_3_2_1 = CreateLayout(ref layout_1_3_2, new Flux.LayoutStyle((Tizen.TV.FLUX.Component.LayoutTypes)((System.Int32)(Tizen.TV.FLUX.Component.LayoutTypes.LAYOUT_TYPE_LINEAR_VERTICAL)),
                                                                  (Tizen.TV.FLUX.Component.Aligns)((System.Int32)(Tizen.TV.FLUX.Component.Aligns.ALIGN_TYPE_VERTICAL_CENTER)),
                                                                  2,
                                                                  (Tizen.TV.FLUX.Component.RearrangeRules)((System.Int32)(Tizen.TV.FLUX.Component.RearrangeRules.REARRANGE_RULE_IMAGE_FITTING)),
                                                                  new Tizen.TV.FLUX.UnitSize(-1, 17),
                                                                  new Tizen.TV.FLUX.UnitSize(-1, 17),
                                                                  new Tizen.TV.FLUX.UnitSize(-1, 17),
                                                                  (Tizen.TV.FLUX.Component.ResizePolicyTypes)((System.Int32)Tizen.TV.FLUX.Component.ResizePolicyTypes.WIDTH_FILL),
                                                                  (Tizen.TV.FLUX.Component.ResizePolicyTypes)((System.Int32)Tizen.TV.FLUX.Component.ResizePolicyTypes.FILL_TO_PARENT),
                                                                  Flux.Padding.Only(0, 0, 0, 0)));

                // Horizontal row aligned to the bottom. In this mode it is wide enough to take
                // both the input field and the checkbox.
                inputAreaLayout = CreateLayout(ref layout_1_3_2_1, new Flux.LayoutStyle((Tizen.TV.FLUX.Component.LayoutTypes)((System.Int32)(Tizen.TV.FLUX.Component.LayoutTypes.LAYOUT_TYPE_LINEAR)),
                                                                  (Tizen.TV.FLUX.Component.Aligns)((System.Int32)(Tizen.TV.FLUX.Component.Aligns.ALIGN_TYPE_VERTICAL_BOTTOM)),
                                                                  4,
                                                                  (Tizen.TV.FLUX.Component.RearrangeRules)((System.Int32)(Tizen.TV.FLUX.Component.RearrangeRules.REARRANGE_RULE_IMAGE_FITTING)),
                                                                  new Tizen.TV.FLUX.UnitSize(160, 10),
                                                                  new Tizen.TV.FLUX.UnitSize(160, 10),
                                                                  new Tizen.TV.FLUX.UnitSize(104, 10),
                                                                  (Tizen.TV.FLUX.Component.ResizePolicyTypes)((System.Int32)Tizen.TV.FLUX.Component.ResizePolicyTypes.USE_NATURAL_SIZE),
                                                                  (Tizen.TV.FLUX.Component.ResizePolicyTypes)((System.Int32)Tizen.TV.FLUX.Component.ResizePolicyTypes.FILL_TO_PARENT),
                                                                  Flux.Padding.Only(0, 0, 0, 0)));

                // The style is kept in the field and handed straight to CreateLayout for the
                // example row.
                layoutStyle = new Flux.LayoutStyle((Tizen.TV.FLUX.Component.LayoutTypes)((System.Int32)(Tizen.TV.FLUX.Component.LayoutTypes.LAYOUT_TYPE_LINEAR)),
                                                                  (Tizen.TV.FLUX.Component.Aligns)((System.Int32)(Tizen.TV.FLUX.Component.Aligns.ALIGN_TYPE_VERTICAL_BOTTOM)),
                                                                  0,
                                                                  (Tizen.TV.FLUX.Component.RearrangeRules)((System.Int32)(Tizen.TV.FLUX.Component.RearrangeRules.REARRANGE_RULE_IMAGE_FITTING)),
                                                                  new Tizen.TV.FLUX.UnitSize(160, 5),
                                                                  new Tizen.TV.FLUX.UnitSize(160, 10),
                                                                  new Tizen.TV.FLUX.UnitSize(104, 5),
                                                                  (Tizen.TV.FLUX.Component.ResizePolicyTypes)((System.Int32)Tizen.TV.FLUX.Component.ResizePolicyTypes.USE_NATURAL_SIZE),
                                                                  (Tizen.TV.FLUX.Component.ResizePolicyTypes)((System.Int32)Tizen.TV.FLUX.Component.ResizePolicyTypes.FILL_TO_PARENT),
                                                                  Flux.Padding.Only(3, 0, 0, 0));

                // The example row is added after inputAreaLayout under the same vertical parent,
                // so it sits below the input row.
                exampleLayout = CreateLayout(ref layout_1_3_2_1, layoutStyle);
            }
            else
            {
                // Same outer layout as the all-locations branch. Only the children below differ.
                bodyLayout = CreateLayout(ref layout_1_3, new Flux.LayoutStyle((Tizen.TV.FLUX.Component.LayoutTypes)((System.Int32)(Tizen.TV.FLUX.Component.LayoutTypes.LAYOUT_TYPE_LINEAR)),
                                                               (Tizen.TV.FLUX.Component.Aligns)((System.Int32)(Tizen.TV.FLUX.Component.Aligns.ALIGN_TYPE_VERTICAL_CENTER)),
                                                               0,
                                                               (Tizen.TV.FLUX.Component.RearrangeRules)((System.Int32)(Tizen.TV.FLUX.Component.RearrangeRules.REARRANGE_RULE_IMAGE_FITTING)),
                                                               new Tizen.TV.FLUX.UnitSize(-1, -1),
                                                               new Tizen.TV.FLUX.UnitSize(-1, -1),
                                                               new Tizen.TV.FLUX.UnitSize(-1, -1),
                                                                (Tizen.TV.FLUX.Component.ResizePolicyTypes)((System.Int32)Tizen.TV.FLUX.Component.ResizePolicyTypes.WIDTH_FILL),
                                                               (Tizen.TV.FLUX.Component.ResizePolicyTypes)((System.Int32)Tizen.TV.FLUX.Component.ResizePolicyTypes.WIDTH_FILL),
                                                               Flux.Padding.Only(0, 0, 15, 0)));

                layoutStyle = new Flux.LayoutStyle((Tizen.TV.FLUX.Component.LayoutTypes)((System.Int32)(Tizen.TV.FLUX.Component.LayoutTypes.LAYOUT_TYPE_LINEAR_VERTICAL)),
                                                                  (Tizen.TV.FLUX.Component.Aligns)((System.Int32)(Tizen.TV.FLUX.Component.Aligns.ALIGN_TYPE_VERTICAL_CENTER)),
                                                                  2,
                                                                  (Tizen.TV.FLUX.Component.RearrangeRules)((System.Int32)(Tizen.TV.FLUX.Component.RearrangeRules.REARRANGE_RULE_IMAGE_FITTING)),
                                                                  new Tizen.TV.FLUX.UnitSize(118, 17),
                                                                  new Tizen.TV.FLUX.UnitSize(118, 17),
                                                                  new Tizen.TV.FLUX.UnitSize(118, 17),
                                                                  (Tizen.TV.FLUX.Component.ResizePolicyTypes)((System.Int32)Tizen.TV.FLUX.Component.ResizePolicyTypes.FILL_TO_PARENT),
                                                                  (Tizen.TV.FLUX.Component.ResizePolicyTypes)((System.Int32)Tizen.TV.FLUX.Component.ResizePolicyTypes.FILL_TO_PARENT),
                                                                  Flux.Padding.Only(0, 0, 0, 0));

                // In this mode layout_1_3_1 is the vertical column, and both remaining rows are
                // created under it.
                layout_1_3_1 = CreateLayout(ref bodyLayout, layoutStyle);

                layoutStyle = new Flux.LayoutStyle((Tizen.TV.FLUX.Component.LayoutTypes)((System.Int32)(Tizen.TV.FLUX.Component.LayoutTypes.LAYOUT_TYPE_LINEAR)),
                                                                  (Tizen.TV.FLUX.Component.Aligns)((System.Int32)(Tizen.TV.FLUX.Component.Aligns.ALIGN_TYPE_VERTICAL_BOTTOM)),
                                                                  0,
                                                                  (Tizen.TV.FLUX.Component.RearrangeRules)((System.Int32)(Tizen.TV.FLUX.Component.RearrangeRules.REARRANGE_RULE_IMAGE_FITTING)),
                                                                  new Tizen.TV.FLUX.UnitSize(118, 10),
                                                                  new Tizen.TV.FLUX.UnitSize(118, 10),
                                                                  new Tizen.TV.FLUX.UnitSize(118, 10),
                                                                  (Tizen.TV.FLUX.Component.ResizePolicyTypes)((System.Int32)Tizen.TV.FLUX.Component.ResizePolicyTypes.FILL_TO_PARENT),
                                                                  (Tizen.TV.FLUX.Component.ResizePolicyTypes)((System.Int32)Tizen.TV.FLUX.Component.ResizePolicyTypes.FILL_TO_PARENT),
                                                                  Flux.Padding.Only(0, 0, 0, 0));

                // Input row for this mode. It holds only the input field because no checkbox is
                // created here.
                inputAreaLayout = CreateLayout(ref layout_1_3_1, layoutStyle);

                layoutStyle = new Flux.LayoutStyle((Tizen.TV.FLUX.Component.LayoutTypes)((System.Int32)(Tizen.TV.FLUX.Component.LayoutTypes.LAYOUT_TYPE_LINEAR)),
                                                           (Tizen.TV.FLUX.Component.Aligns)((System.Int32)(Tizen.TV.FLUX.Component.Aligns.ALIGN_TYPE_VERTICAL_BOTTOM)),
                                                           0,
                                                           (Tizen.TV.FLUX.Component.RearrangeRules)((System.Int32)(Tizen.TV.FLUX.Component.RearrangeRules.REARRANGE_RULE_IMAGE_FITTING)),
                                                           new Tizen.TV.FLUX.UnitSize(112, 5),
                                                           new Tizen.TV.FLUX.UnitSize(112, 5),
                                                           new Tizen.TV.FLUX.UnitSize(112, 5),
                                                           (Tizen.TV.FLUX.Component.ResizePolicyTypes)((System.Int32)Tizen.TV.FLUX.Component.ResizePolicyTypes.FILL_TO_PARENT),
                                                           (Tizen.TV.FLUX.Component.ResizePolicyTypes)((System.Int32)Tizen.TV.FLUX.Component.ResizePolicyTypes.FILL_TO_PARENT),
                                                           Flux.Padding.Only(3, 0, 0, 0));

                // Example row, added second so that it appears beneath the input row.
                exampleLayout = CreateLayout(ref layout_1_3_1, layoutStyle);
            }

            // Zip code field with the pin-number input method and empty initial text.
            csspInputFieldS = new CSSPInputFieldS(new Tizen.TV.FLUX.UnitSize(118, 10), new Tizen.TV.FLUX.UnitSize(118, 10), new Tizen.TV.FLUX.UnitSize(67, 10), "", "", Tizen.TV.FLUX.Component.InputBox.InputMethodTypes.IME_PIN_NUMBER, "C_InputFieldS_01");
            // Every page-level event from the field (cancel, done, arrow keys, region list
            // requests and so on) is routed to PageBackEventCB.
            csspInputFieldS.PageBackEventCB += new PageEventHandler<Tizen.TV.FLUX.Component.Component, PageEvent>(PageBackEventCB);
            // Focus on the field triggers the spoken announcement in InputFieldFocusedCB.
            csspInputFieldS.FocusGainedEvent += new EventHandler<EventArgs>(InputFieldFocusedCB);
            // The field raises this when the entry is confirmed. SetCityInfoCB then validates the
            // entry and requests the provider lineup.
            csspInputFieldS.SetCityInfoEvent += new EventHandler<EventArgs>(SetCityInfoCB);
            inputAreaLayout.Add(csspInputFieldS);

            if (SettingDataProvider.GetProviderDisPlayState() == DisplayState.PROVIDER_DISPLAY_ALL_LOC)
            {
                // The checkbox starts checked or unchecked according to
                // CommonData.curSettingViewInfo.bAllLocSelected, so reopening the page shows the
                // earlier choice.
                allLocationbox = new CSSPCheckBox(new Tizen.TV.FLUX.UnitSize(38, 8), new Tizen.TV.FLUX.UnitSize(38, 8), new Tizen.TV.FLUX.UnitSize(33, 8), TextResources.Resources.TV_SID_ALL_LOCATIONS, CommonData.curSettingViewInfo.bAllLocSelected, "C_TextTileSingleLine_01");
                inputAreaLayout.Add(allLocationbox);
                // The checkbox's unchecking and arrow-key events go through the same
                // PageBackEventCB dispatcher as the input field's.
                allLocationbox.PageBackEventCB += new PageEventHandler<Tizen.TV.FLUX.Component.Component, PageEvent>(PageBackEventCB);
            }

            // The example text box starts with empty text. Its content is set later by
            // UpdateZipCodeText or UpdateDynamicText.
            example = UIUtil.CreateTextBox(new TextBoxInfor(new Tizen.TV.FLUX.UnitSize(112, 5),
                                                           new Tizen.TV.FLUX.UnitSize(76, 5),
                                                           new Tizen.TV.FLUX.UnitSize(112, 5), "QuavilorOneUI_400", "CC_Basic160",
                Tizen.TV.FLUX.Component.Constant.T24, string.Empty, Tizen.TV.FLUX.Component.ResizePolicyTypes.USE_NATURAL_SIZE, Tizen.TV.FLUX.Component.ResizePolicyTypes.FILL_TO_PARENT), "CTextBoxSingleLine01");
            exampleLayout?.Add(example);
          
            // Relayout runs once, after every body widget is attached, so sizes are computed from
            // the final tree.
            layout_1_3.UpdateLayout();

            // The button always starts as SID_LATER. Later state changes only retext it through
            // UpdateDynamicText.
            CreateButton(TextResources.Resources.SID_LATER);

            // The template is updated after the button exists, because the button lives in the
            // template's BUTTONS area.
            template.Update();
            Log.Err($"layout_1_3.width = {layout_1_3.UnitSizeWidth},layout_1_3.height = {layout_1_3.UnitSizeHeight}");
        }

        /// <summary>
        /// Handles activation of the button, also called from OnButtonKeyEvent with a null
        /// argument. If a zip code was entered before, and the current settings hold a zip code or
        /// the checkbox is ticked, SelectConfig proceeds without a popup. Otherwise
        /// SelectConfig(true) asks through the skip popup.
        /// </summary>
        protected override void Mouseclick(object sender, Tizen.TV.FLUX.Component.Component.ExecuteEventArgs e)
        {
            Log.Err("");
            if (sender != null)
            {
                Log.Err("basicButton clicked");
                bool bSetFocus = true;
                // Unlike the right-key path in PageBackEventCB, this test reads the checkbox's
                // live Checked state rather than bAllLocSelected.
                if (VconfUtil.CheckEnteredZipcode()
                    && ((CommonData.curSettingViewInfo.strCityZipCode != string.Empty) || (allLocationbox != null && allLocationbox.Checked)))
                {
                    bSetFocus = false;
                }
                SelectConfig(bSetFocus);
            }
        }

        /// <summary>
        /// Speaks when the input field gains focus. The first focus after Create plays the full
        /// page introduction. Later focuses read the field's text, or its hint when the text is
        /// empty, and are silent while EnableChangeStateFromFocusedToSelectedAutomatically is set.
        /// </summary>
        private void InputFieldFocusedCB(Object source, EventArgs args)
        {
            Log.Err($"bIsFirstEnter:{bIsFirstEnter},showingOSDStyle: {csspInputFieldS.showingOSDStyle}");
            // Recording that the page holds focus makes Show call UpdateDynamicText without moving
            // focus again.
            bIsFocusSet = true;
            // Marks that no on-screen entry view is showing, which SetPageFocus and
            // UpdateZipCodeText require before they act.
            csspInputFieldS.showingOSDStyle = FUNCTIONOSD_STATUS.OSD_HIDDEN;
            if (bIsFirstEnter)
            {
                GetFirstEnterTTS();
                TtsUtil.Instance.Play(firstEnterTTS);
                // Cleared so that the introduction plays only once per Create, whether the field
                // or the button gains focus first.
                bIsFirstEnter = false;
            }
            else
            {
                if (!csspInputFieldS.EnableChangeStateFromFocusedToSelectedAutomatically)
                {
                    string strTXT = "";
                    if (csspInputFieldS.Text != string.Empty)
                    {
                        strTXT = csspInputFieldS.Text;
                    }
                    else
                    {
                        strTXT = csspInputFieldS.HintText;
                    }
                    TtsUtil.Instance.Play(strTXT);
                }

            }
        }

        /// <summary>
        /// Callback for the region list request that PreparingData sends for KR. Only an OK status
        /// lets RecommenderUtil write a recommended zip code into CommonData.curSettingViewInfo by
        /// reference. Any other status leaves the settings as they were, and an exception is only
        /// logged.
        /// </summary>
        public void VerifyRecommenderRegion()
        {
            try
            {
                Log.Start();
                RegionListResponse response = ApiRequest.Instance.GetRegionListResp();
                Log.Err($"e_status={response?.httpResult?.httpStatus},str_error_code={response?.err?.code},str_error_msg={response?.err?.msg}");
                if (HttpStatus.eHttp_OK == response?.httpResult?.httpStatus)
                {
                    CSServiceProvider.Recommender.RecommenderUtil.Instance.GetRecommendZipCode(ref CommonData.curSettingViewInfo);
                }
            }
            catch (Exception ex)
            {
                Log.All(ex.ToString());
            }
        }
        /// <summary>
        /// Callback for the region list request sent on PageRequestRegionList. It stops the loading
        /// screen first, then opens the location popup only when the status is OK and the list has
        /// at least one entry. A null list makes the Count comparison false, so that case ends in
        /// the failed-request popup.
        /// </summary>
        public void RegionListRequestCB()
        {
            try
            {
                Log.Start();
                StopFullScreenLoading();
                RegionListResponse response = ApiRequest.Instance.GetRegionListResp();
                // Checked independently of the status below. When the list is unavailable, the
                // failed-request popup is shown with code -1.
                if (!ApiRequest.Instance.CheckRegionListAvailable())
                {
                    PopupMgr.Instance.ShowRequestFailedPopup(-1, "1015401", PageBackEventCB);
                }
                Log.Err($"e_status={response?.httpResult?.httpStatus},str_error_code={response?.err?.code},str_error_msg={response?.err?.msg}");
                if (HttpStatus.eHttp_OK == response?.httpResult?.httpStatus && response?.regionList?.Count > 0)
                {
                    csspInputFieldS.LaunchLocationPopup();
                }
                else
                {
                    // When the response or its httpResult is null, the popup falls back to
                    // CommonDefines.Response_HttpCode_404 as the code.
                    PopupMgr.Instance.ShowRequestFailedPopup(response?.httpResult?.httpCode ?? CommonDefines.Response_HttpCode_404, response?.err?.code, PageBackEventCB);
                }
            }
            catch (Exception ex)
            {
                Log.All(ex.ToString());
            }
        }
        /// <summary>
        /// Callback for lineup requests sent by UpdateSavedProvider (status CHECKING) or
        /// SetCityInfoCB (status NORMAL). A missing response is treated as a failed request. On
        /// success, a saved-provider check persists the settings and offers a change-provider
        /// popup, while a fresh entry moves on through SelectConfig(false). On failure the zip info
        /// is cleared, and the error message selects an invalid-zip popup, a retry prompt, or a
        /// generic failure popup.
        /// </summary>
        public void ProviderListRequestCB()
        {
            try
            {
                Log.Err("zipCodeStatus: " + zipCodeStatus);
                LineupResponse response = ApiRequest.Instance.GetLineupResp();
                // Both loading indicators are removed before the popup, so the popup does not
                // appear under a loading screen.
                if (response == null || response.httpResult == null)
                {
                   Log.Err("no lineuplist.");
                   StopFullScreenLoading();
                   HideNativeLoading("ZipCodePage");
                   PopupMgr.Instance.ShowRequestFailedPopup(-1, "1015401", PageBackEventCB);
                    return;
                }
                Log.Err($"size= {response.lineupList?.Count},e_status={response.httpResult.httpStatus},str_error_code={response.err?.code},str_error_msg={response.err?.msg}");
                if (HttpStatus.eHttp_OK == response.httpResult.httpStatus)
                {
                    StopFullScreenLoading();
                    HideNativeLoading("ZipCodePage");
                    // CHECKING means the lineup was requested for a saved zip code. Reaching this
                    // point confirms that code, so the page shows SID_NEXT.
                    if (zipCodeStatus == ZipCodeStatus.ZIP_CODE_IS_CHECKING)
                    {
                        zipCodeStatus = ZipCodeStatus.ZIP_CODE_IS_NORMAL;
                        UpdateDynamicText(TextResources.Resources.SID_NEXT, true);
                        // The change-provider popup is shown only while this app or the native app
                        // has focus. Otherwise the page stays on SID_NEXT without prompting.
                        if ((UIUtil.GetFocusedAppId() == CommonData.curAppID)
                            || (UIUtil.GetFocusedAppId() == CommonData.nativeAppID))
                        {
                            // isPopupShowing is set only when ShowPopup reports success. It keeps
                            // SetPageFocus from moving focus behind the popup until
                            // PageBackEventCB clears it.
                            if (PopupMgr.Instance.ShowPopup(PopupID.PopupIdChangeProvider, PageBackEventCB, 30, "P_PopupBasicBottom_02"))
                                isPopupShowing = true;
                        }

                        // The confirmed settings are copied into the config cache and then written
                        // to vconf as both the entered zip code and the provider.
                        CommonData.SetCacheMsoConfig(CommonData.curSettingViewInfo);
                        CCommonUtil.SetEnteredZipCodeVconf(CommonData.curSettingViewInfo);
                        CCommonUtil.SetProviderVconf(CommonData.curSettingViewInfo);
                    }
                    else
                    {
                        // A fresh entry from SetCityInfoCB left the status NORMAL. A good lineup
                        // therefore advances the wizard with no skip popup.
                        SelectConfig(false);
                    }
                }
                else
                {
                    // Lowercasing makes the comparisons below case-insensitive. A missing message
                    // gives null, which matches none of them.
                    string errMsg = response.err?.msg?.ToLowerInvariant();
                    Log.Err("failed MSG:" + errMsg);
                    StopFullScreenLoading();
                    HideNativeLoading("ZipCodePage");
                    // Any failure discards the current zip code info before the user is prompted.
                    CommonData.curSettingViewInfo.SetZipCodeInfo(new SettingViewInfo());
                    // Example: a message "Invalid ZipCode" becomes "invalid zipcode", takes this
                    // branch, and shows the invalid-zip popup with SID_LATER and no focus change.
                    if (("invalid zipcode" == errMsg) || ("invalid parameter" == errMsg) || ("data not found" == errMsg))
                    {
                        UpdateDynamicText(TextResources.Resources.SID_LATER, false);
                        PopupMgr.Instance.ShowPopup(PopupID.PopupIdZipCodeIsInvalid, PageBackEventCB);
                    }
                    else
                    {
                        // A saved zip code that now fails becomes INVALID. The user is sent back
                        // to entry instead of seeing a network-style error.
                        if (zipCodeStatus == ZipCodeStatus.ZIP_CODE_IS_CHECKING)
                        {
                            zipCodeStatus = ZipCodeStatus.ZIP_CODE_IS_INVALID;

                            if (ZipCodePageUtil.ShowNumberDirect())
                            {
                                // Any open common popup is closed before the numpad opens, so the
                                // two do not compete for focus.
                                PopupMgr.Instance.commonPopup?.HandleBackEvent(PopupBackEventType.HideByOthers);
                                csspInputFieldS.EnableChangeStateFromFocusedToSelectedAutomatically = true;
                                UpdateDynamicText(TextResources.Resources.SID_LATER, false);
                                FocusManager.Instance.SetCurrentFocusView(csspInputFieldS);
                                // The old text is cleared before the numpad appears, so the user
                                // types a new code from empty.
                                csspInputFieldS.SetText(string.Empty, string.Empty);
                                Log.Err("ShowNumpad called.");
                                csspInputFieldS.ShowNumpad();
                            }
                            else
                            {
                                UpdateDynamicText(TextResources.Resources.SID_LATER, true);
                            }
                        }
                        else
                        {
                            // A failure while the status is not CHECKING is reported with the
                            // server's HTTP code and error code.
                            PopupMgr.Instance.ShowRequestFailedPopup(response.httpResult.httpCode, response.err?.code, PageBackEventCB);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.All(ex.ToString());
            }
        }

        /// <summary>
        /// Sets the button from the current selection and optionally moves focus. Example:
        /// bAllLocSelected false with empty zip code and city gives SID_LATER, while any non-empty
        /// zip code, non-empty city, or ticked all-locations gives SID_NEXT.
        /// </summary>
        private void RefreshPage(bool bIsSetFocus)
        {
            if (!CommonData.curSettingViewInfo.bAllLocSelected && string.IsNullOrEmpty(CommonData.curSettingViewInfo.strCityZipCode)
                        && string.IsNullOrEmpty(CommonData.curSettingViewInfo.strCityName))
            {
                UpdateDynamicText(TextResources.Resources.SID_LATER, bIsSetFocus);
            }
            else
            {
                UpdateDynamicText(TextResources.Resources.SID_NEXT, bIsSetFocus);
            }
        }

        /// <summary>
        /// Central dispatcher for events from the input field, the checkbox, the popups and the key
        /// handlers. com is the sending component and is null when OnKeyEvent forwards a key. Every
        /// exception is caught and logged, so an event that fails leaves the page as it was.
        /// </summary>
        private void PageBackEventCB(Tizen.TV.FLUX.Component.Component com, PageEvent eventType)
        {
            try
            {
                Log.Err($"eventType:{eventType}");

                // Cleared for every event, which lets SetPageFocus move focus again once any event
                // has come back.
                isPopupShowing = false;
                switch (eventType)
                {
                    // Unticking clears the stored choice, reverts the button to SID_LATER and
                    // keeps focus on the checkbox.
                    case PageEvent.PageCheckBoxUnCheck:
                        CommonData.curSettingViewInfo.bAllLocSelected = false;
                        UpdateDynamicText(TextResources.Resources.SID_LATER, false);
                        ZipCodePageUtil.SetFocus(allLocationbox);
                        break;
                    case PageEvent.PageCancelFocus:
                        UpdateDynamicText(TextResources.Resources.SID_LATER, true);
                        break;
                    case PageEvent.PageCancelNoFocus:
                        UpdateDynamicText(TextResources.Resources.SID_LATER, false);
                        break;
                    case PageEvent.PageDoneFocus:
                        UpdateDynamicText(TextResources.Resources.SID_NEXT, true);
                        break;
                    case PageEvent.PageDoneNoFocus:
                        UpdateDynamicText(TextResources.Resources.SID_NEXT, false);
                        break;
                    // Refresh restores the zip code info from the primary snapshot before
                    // recomputing the button text, so edits made on this page are discarded.
                    case PageEvent.PageRefreshFocus:
                        CommonData.curSettingViewInfo.SetZipCodeInfo(CommonData.primarySettingViewInfo);
                        RefreshPage(true);
                        break;
                    case PageEvent.PageRefreshNoFocus:
                        CommonData.curSettingViewInfo.SetZipCodeInfo(CommonData.primarySettingViewInfo);
                        RefreshPage(false);
                        break;
                    // Proceeds with the current selection. The remote content config is set to
                    // true and the step is reported as success.
                    case PageEvent.PageGoNextPage:
                        RefreshPage(false);
                        ZipCodePageUtil.SetRemoteContentConfig(true);
                        ProcessNextStep(NextStepType.NEXT_STEP_SUCESS);
                        break;
                    // Reuses the confirm path as if the input field had raised SetCityInfoEvent.
                    case PageEvent.PageGoNextPageAfterEnter:
                        SetCityInfoCB(this, null);
                        break;
                    // Skip goes through SelectConfig(true). Outside the EWBS case that shows the
                    // skip confirmation popup, whose answer returns to this dispatcher.
                    case PageEvent.PageSkipNextPage:
                        RefreshPage(false);
                        SelectConfig(true);
                        break;
                    case PageEvent.PageGoPrePage:
                        ProcessNextStep(NextStepType.NEXT_STEP_BACK);
                        break;
                    // Reopens entry from a blank field. IsNumZipCode chooses the numpad; otherwise
                    // the IME view is used.
                    case PageEvent.PageShowImeOrNumpad:
                        csspInputFieldS.EnableChangeStateFromFocusedToSelectedAutomatically = true;
                        UpdateDynamicText(TextResources.Resources.SID_LATER, true);
                        csspInputFieldS.SetText(string.Empty, string.Empty);
                        if (SettingDataProvider.IsNumZipCode())
                        {
                            Log.Err("ShowNumpad called.");
                            csspInputFieldS.ShowNumpad();
                        }
                        else
                        {
                            csspInputFieldS.ShowImeView();
                        }
                        break;
                    case PageEvent.PageTerminalApp:
                        ProcessNextStep(NextStepType.NEXT_STEP_TERMINAL);
                        break;
                    // The full-screen loading shown here is stopped as the first step of
                    // RegionListRequestCB.
                    case PageEvent.PageRequestRegionList:
                        PlayFullScreenLoading("");
                        Log.Err("SendRequest called.");
                        ApiRequest.Instance.SendRequest(ServerApiType.RegionList, RegionListRequestCB, true, "", false);
                        break;
                    // In provider-setup or hot-plug entry the return key exits the wizard. From
                    // any other entry mode it goes back one step.
                    case PageEvent.PagePressReturnKey:
                        if (SettingActiveData.PROVIDER_SETUP_SETTING == CCommonUtil.wizardEntryMode
                            || SettingActiveData.HOT_PLUG_SETTING == CCommonUtil.wizardEntryMode)
                        {
                            ProcessNextStep(NextStepType.NEXT_STEP_EXIT);
                        }
                        else
                        {
                            ProcessNextStep(NextStepType.NEXT_STEP_BACK);
                        }
                        break;
                    // Right key: any open IME view is hidden first. From the checkbox or the
                    // button the page proceeds, and the skip popup appears only when there is no
                    // prior entered zip code and no current selection. From the input field, or
                    // with a null com, focus moves to the checkbox when it exists; otherwise the
                    // page proceeds by the same rule.
                    case PageEvent.PagePressRightKey:
                        csspInputFieldS?.HandleImeEvent(null,new ImeEntryViewArgs(InputFieldEventType.HideByOthers,""));
                        if (com == allLocationbox|| com == basicButton)
                        {
                            bool bSetFocus = true;
                            if ((VconfUtil.CheckEnteredZipcode())
                                && ((CommonData.curSettingViewInfo.strCityZipCode != string.Empty) || CommonData.curSettingViewInfo.bAllLocSelected))
                            {
                                bSetFocus = false;
                            }
                            SelectConfig(bSetFocus);
                        }
                        else
                        {
                            if (allLocationbox!=null)
                            {
                                FocusManager.Instance.SetCurrentFocusView(allLocationbox);
                            }
                            else
                            {
                                bool bSetFocus = true;
                                if ((VconfUtil.CheckEnteredZipcode())
                                    && ((CommonData.curSettingViewInfo.strCityZipCode != string.Empty) || CommonData.curSettingViewInfo.bAllLocSelected))
                                {
                                    bSetFocus = false;
                                }
                                SelectConfig(bSetFocus);
                            }
                        }
                        break;
                    // Left key: from the input field or the button it goes back a step. From
                    // anything else, such as the checkbox, it returns focus to the input field.
                    case PageEvent.PagePressLeftKey:
                        if (com == csspInputFieldS || com == basicButton)
                        {
                            ProcessNextStep(NextStepType.NEXT_STEP_BACK);
                        }
                        else
                        {
                            FocusManager.Instance.SetCurrentFocusView(csspInputFieldS);
                        }
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                Log.All(ex.ToString());
            }
        }
        /// <summary>
        /// Builds the introduction spoken on first focus. It joins a step counter, the title, the
        /// subtitle, and then either the all-locations checkbox state, the example and hint for an
        /// empty field, or the saved entry followed by the button. Failures are logged and leave
        /// whatever text was built so far.
        /// </summary>
        private void GetFirstEnterTTS()
        {
            Log.Start();
            try
            {
                firstEnterTTS = string.Empty;
                if (!string.IsNullOrEmpty(currentStepNum) && !string.IsNullOrEmpty(totalStepCount))
                {
                    // The format receives totalStepCount and then currentStepNum, so
                    // TV_MIX_STEP_OF decides the order in which they are spoken. With either value
                    // empty, no step phrase is spoken.
                    firstEnterTTS = string.Format(TextResources.Resources.TV_MIX_STEP_OF, totalStepCount, currentStepNum);
                }
                firstEnterTTS = TtsUtil.Instance.ConcatTtsText(firstEnterTTS, titleTextBox?.Text);
                firstEnterTTS = TtsUtil.Instance.ConcatTtsText(firstEnterTTS, subtitle1TextBox?.Text);

                SettingViewInfo settinginfo = CommonData.curSettingViewInfo;
                // Stored location data is loaded into settinginfo before it is tested, so a saved
                // zip code counts even when the page state is still empty.
                CCommonUtil.GetLocationInfor(ref settinginfo);

                if (string.IsNullOrEmpty(settinginfo.strCityZipCode))
                {
                    if (settinginfo.bAllLocSelected)
                    {
                        firstEnterTTS = TtsUtil.Instance.ConcatTtsText(firstEnterTTS, allLocationbox.MainText);
                        firstEnterTTS = TtsUtil.Instance.ConcatTtsText(firstEnterTTS, TextResources.Resources.TV_SID_CHECKBOX_ACC);
                        firstEnterTTS = TtsUtil.Instance.ConcatTtsText(firstEnterTTS, TextResources.Resources.COM_TV_SID_SELECTED_KR_SELECT);
                        firstEnterTTS = TtsUtil.Instance.ConcatTtsText(firstEnterTTS, basicButton.Text);
                        firstEnterTTS = TtsUtil.Instance.ConcatTtsText(firstEnterTTS, TextResources.Resources.COM_IDS_CATEGORY_CALENDAR_BUTTON);
                    }
                    else
                    {
                        firstEnterTTS = TtsUtil.Instance.ConcatTtsText(firstEnterTTS, example?.Text);
                        firstEnterTTS = TtsUtil.Instance.ConcatTtsText(firstEnterTTS, csspInputFieldS.HintText);
                        firstEnterTTS = TtsUtil.Instance.ConcatTtsText(firstEnterTTS, TextResources.Resources.TV_SID_TEXT_BOX);
                    }
                }
                else
                {
                    // A saved zip code exists, so the field's text is announced, followed by the
                    // button that the user can press to continue.
                    Log.Err("it has previous configure");
                    firstEnterTTS = TtsUtil.Instance.ConcatTtsText(firstEnterTTS, csspInputFieldS.Text);
                    firstEnterTTS = TtsUtil.Instance.ConcatTtsText(firstEnterTTS, TextResources.Resources.TV_SID_TEXT_BOX);
                    firstEnterTTS = TtsUtil.Instance.ConcatTtsText(firstEnterTTS, basicButton.Text);
                    firstEnterTTS = TtsUtil.Instance.ConcatTtsText(firstEnterTTS, TextResources.Resources.COM_IDS_CATEGORY_CALENDAR_BUTTON);
                }
            }
            catch (Exception ex)
            {
                Log.All(ex.ToString());
            }
            Log.End();
        }
        /// <summary>
        /// Callback for the configuration request Create sends when support is not yet decided. The
        /// checks run in a fixed order: network, then access token, then support setting. The first
        /// failure shows its popup. An unsupported setting skips the page, and only success goes on
        /// to build the body and load data.
        /// </summary>
        private void ConfigurationReqCB()
        {
            Log.Start();
            SettingDataProvider.ConfigurationRequestCB();
            HideNativeLoading("ZipCodePage");
            if (!CCommonUtil.IsNetworkEabled())
            {
                PopupMgr.Instance.ShowPopup(PopupID.PopupIdNetworkError, PageBackEventCB);
            }
            else if (!VconfUtil.CheckATokenAvailable())
            {
                PopupMgr.Instance.ShowPopup(PopupID.PopupIdATokenNotAvailable, PageBackEventCB);
            }
            else if (!VconfUtil.CheckSupportSetting())
            {
                // The status key is written only when the wizard is moving forward. Going backward
                // over an unsupported page leaves it unchanged.
                if (pageDirection == "next")
                {
                    VconfUtil.SetString("db/provider_setup/status", "zipcode_not_support");
                }
                SwitchPage("ZipCodePage", GetNextStepType(pageDirection));
            }
            else
            {
                // CreateTemplate already ran in Create, so only the body and the data remain to be
                // done here.
                RenderBodyPart();
                PreparingData();
            }
        }
        /// <summary>
        /// Loads the location state after RenderBodyPart, because it writes to csspInputFieldS. In
        /// the EWBS case it only disables automatic state change and removes the loading screen.
        /// Otherwise it may ask for a KR recommendation, leaves at once for PNP_LOC_MODE3, and
        /// passes everything else to GetLocalData.
        /// </summary>
        private void PreparingData()
        {
            Log.Start();
            if (!EwbsUtil.CheckIfEWBSCase())
            {
                try
                {
                    SettingViewInfo settinginfo = CommonData.curSettingViewInfo;
                    // Stored location data is read only when the page holds no zip code, so a zip
                    // code already in memory is kept.
                    if (string.IsNullOrEmpty(settinginfo.strCityZipCode))
                    {
                        CCommonUtil.GetLocationInfor(ref settinginfo);
                        Log.Err($"strCityName:{settinginfo.strCityName},bAllLocSelected:{settinginfo.bAllLocSelected}");
                    }

                    if (VconfUtil.GetCountryCode() == "KR")
                    {
                        Log.Err("SendRequest called.");
                        if (csspInputFieldS != null)
                        {
                            csspInputFieldS.EnableChangeStateFromFocusedToSelectedAutomatically = false;
                        }
                        // Without a cached region list the request is sent and the recommendation
                        // is made in VerifyRecommenderRegion. With one cached, the recommendation
                        // is made here immediately.
                        if (!ApiRequest.Instance.CheckRegionListAvailable())
                        {
                            ApiRequest.Instance.SendRequest(ServerApiType.RegionList, VerifyRecommenderRegion, true, "", false);
                        }
                        else
                        {
                            CSServiceProvider.Recommender.RecommenderUtil.Instance.GetRecommendZipCode(ref CommonData.curSettingViewInfo);
                        }
                    }

                    PnpMode pnpMode = SettingDataProvider.GetPnpMode();
                    // Mode 3 advances with SelectConfig(false), so the lineup is requested for
                    // whatever zip code is in the settings and no skip popup appears.
                    if (PnpMode.PNP_LOC_MODE3 == pnpMode)
                    {
                        Log.Err("pnp_mode equal to 3, just skip the zipcode page directly");
                        HideNativeLoading("ZipCodePage");
                        SelectConfig(false);
                        return;
                    }
                    GetLocalData(pnpMode);
                }
                catch (Exception ex)
                {
                    Log.Err(ex.ToString());
                }
            }
            else
            {
                csspInputFieldS.EnableChangeStateFromFocusedToSelectedAutomatically = false;
                HideNativeLoading("ZipCodePage");
            }
        }
        /// <summary>
        /// Decides between confirming a saved provider and starting from empty, as
        /// ZipCodePageUtil.GetCheckSequence reports. The empty path clears both the current and
        /// primary settings, so a later refresh restores nothing. It then opens the numpad directly
        /// or leaves focus on the page with SID_LATER.
        /// </summary>
        private void GetLocalData(PnpMode mode)
        {
            Log.Start();
            CHECK_DATA_SEQUENCE eCondition = ZipCodePageUtil.GetCheckSequence();
            if (CHECK_DATA_SEQUENCE.CHECK_PRE_CONFIGURE == eCondition)
            {
                // Automatic state change is turned off while the saved zip code is being checked,
                // so focus on the field does not start editing.
                csspInputFieldS.EnableChangeStateFromFocusedToSelectedAutomatically = false;
                UpdateSavedProvider();
            }
            else
            {
                // No save. Clean the config.
                zipCodeStatus = ZipCodeStatus.ZIP_CODE_IS_EMPTY;
                SettingViewInfo temp = new SettingViewInfo();
                CommonData.curSettingViewInfo.SetZipCodeInfo(temp);
                CommonData.curSettingViewInfo.SetLineUpInfo(temp);
                CommonData.primarySettingViewInfo.SetZipCodeInfo(temp);
                CommonData.primarySettingViewInfo.SetLineUpInfo(temp);
                HideNativeLoading("ZipCodePage");

                // The numpad opens on its own only when ShowNumberDirect allows it and this app or
                // the native app has focus. Otherwise the button gets SID_LATER with focus.
                if (ZipCodePageUtil.ShowNumberDirect() && (UIUtil.GetFocusedAppId() == CommonData.curAppID
                           || UIUtil.GetFocusedAppId() == CommonData.nativeAppID))
                {
                    PopupMgr.Instance.commonPopup?.HandleBackEvent(PopupBackEventType.HideByOthers);
                    UpdateDynamicText(TextResources.Resources.SID_LATER, false);
                    FocusManager.Instance.SetCurrentFocusView(csspInputFieldS);
                    csspInputFieldS.SetText(string.Empty, string.Empty);
                    csspInputFieldS.ShowNumpad();
                }
                else
                {
                    csspInputFieldS.EnableChangeStateFromFocusedToSelectedAutomatically = false;
                    UpdateDynamicText(TextResources.Resources.SID_LATER, true);
                }
            }
        }

        /// <summary>
        /// Confirms the saved provider. Without a cached lineup it sets CHECKING and requests one,
        /// and ProviderListRequestCB finishes the work. With a cached lineup it goes straight to
        /// NORMAL, shows SID_NEXT and offers the change-provider popup. Exceptions are logged and
        /// leave zipCodeStatus as last set.
        /// </summary>
        private void UpdateSavedProvider()
        {
            try
            {
                Log.Start();
                SettingViewInfo info = CommonData.curSettingViewInfo;
                // If either the zip code or the city name is empty, both are reloaded from stored
                // location data before the request.
                if ((info.strCityZipCode == string.Empty)
                     || (info.strCityName == string.Empty))
                {
                    Log.Err("refresh zipcode and cityname");
                    CCommonUtil.GetLocationInfor(ref info);
                }
                // The settings object is serialized to JSON and then reparsed, so the log shows it
                // indented.
                Log.All(JObject.Parse(JsonConvert.SerializeObject(info)).ToString());
                if (!ApiRequest.Instance.CheckLineupListAvailable())
                {
                    zipCodeStatus = ZipCodeStatus.ZIP_CODE_IS_CHECKING;
                    // The request type is derived from the zip code through UpdateHeadendType, and
                    // the same zip code is sent as the request parameter.
                    ServerApiType reqtype = SettingDataProvider.UpdateHeadendType(info.strCityZipCode);
                    Log.Err("SendRequest called.");
                    ApiRequest.Instance.SendRequest(reqtype, ProviderListRequestCB, true, info.strCityZipCode, false);
                }
                else
                {
                    zipCodeStatus = ZipCodeStatus.ZIP_CODE_IS_NORMAL;
                    HideNativeLoading("ZipCodePage");
                    UpdateDynamicText(TextResources.Resources.SID_NEXT, true);
                    if ((UIUtil.GetFocusedAppId() == CommonData.curAppID)
                         || (UIUtil.GetFocusedAppId() == CommonData.nativeAppID))
                    {
                        if (PopupMgr.Instance.ShowPopup(PopupID.PopupIdChangeProvider, PageBackEventCB, 30, "P_PopupBasicBottom_02"))
                            isPopupShowing = true;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.All(ex.ToString());
            }
        }

        /// <summary>
        /// Leaves the page after recording why. For BACK, TERMINAL and SKIP a KPI event is sent
        /// with "manual". TERMINAL writes network_disconnect to the status key, while BACK and SKIP
        /// write user_select_skip_zipcode. EXIT writes the skip status only when nothing was
        /// chosen. The page KPI log and SwitchPage follow for every type.
        /// </summary>
        public override void ProcessNextStep(NextStepType eNextType)
        {
            Log.Err($"eOptType:{eNextType}");
            if ((eNextType == NextStepType.NEXT_STEP_BACK)
                || (NextStepType.NEXT_STEP_TERMINAL == eNextType)
                || (NextStepType.NEXT_STEP_SKIP == eNextType))
            {
                CSSPKPILog.Instance.SendKpiEvent082Log(CommonData.curSettingViewInfo.strCityZipCode, "manual");
                if (eNextType == NextStepType.NEXT_STEP_SUCESS)
                {
                    VconfUtil.SetString("db/provider_setup/status", "only_support_zipcode");
                }
                else if (NextStepType.NEXT_STEP_TERMINAL == eNextType)
                {
                    VconfUtil.SetString("db/provider_setup/status", "network_disconnect");
                }
                else
                {
                    VconfUtil.SetString("db/provider_setup/status", "user_select_skip_zipcode");
                }
            }
            else if (NextStepType.NEXT_STEP_EXIT == eNextType)
            {
                // Example: EXIT with bAllLocSelected false and zip code "" records the skip
                // status. With a ticked checkbox or any zip code, nothing is written.
                if (!CommonData.curSettingViewInfo.bAllLocSelected && (CommonData.curSettingViewInfo.strCityZipCode == string.Empty))
                {
                    VconfUtil.SetString("db/provider_setup/status", "user_select_skip_zipcode");
                }
            }
            CSSPKPILog.Instance.SendKpiPG024PageLog(eNextType, LaunchManager.Instance.kpiData);
            SwitchPage("ZipCodePage", eNextType);
            Log.Err("ZipCode = " + CommonData.curSettingViewInfo.strCityZipCode);
            Log.Err($"bAllLocSelected = {CommonData.curSettingViewInfo.bAllLocSelected}");
            // When no zip code and no all-locations choice remain, or in the EWBS case, the wizard
            // is told to skip the provider selection page.
            if (((CommonData.curSettingViewInfo.strCityZipCode == string.Empty)
                    && (!CommonData.curSettingViewInfo.bAllLocSelected))
                || EwbsUtil.CheckIfEWBSCase())
            {
                MessagePortUtil.Instance.SendMessageToWizard("ProviderSelPage", "NotSupport"); //skip ProviderSelPage
            }
        }

        /// <summary>
        /// Page-level key handler. Only key-down is handled. Back, Left, Right, More and Color
        /// return true, which marks them consumed. Every other key, and any key that throws,
        /// returns false.
        /// </summary>
        protected override bool OnKeyEvent(object source, View.KeyEventArgs e)
        {
            try
            {
                DisplayState eDisplayState = SettingDataProvider.GetProviderDisPlayState();

                Log.Err($"keyName: {e.Key.KeyPressedName},keyState: {e.Key.State}");
                if (e.Key.State == Key.StateType.Down)
                {
                    // ReverseKey maps the raw key name before the comparisons, so they test the
                    // mapped name and not KeyPressedName itself.
                    string eventKey = UIUtil.ReverseKey(e?.Key?.KeyPressedName);
                    if (eventKey=="XF86Back")
                    {
                        PageBackEventCB(null, PageEvent.PagePressReturnKey);
                        return true;
                    }
                    if (eventKey == "Left")
                    {
                        // Left skips the dispatcher and always goes back, whichever widget has
                        // focus.
                        ProcessNextStep(NextStepType.NEXT_STEP_BACK);
                        return true;
                    }
                    if (eventKey == "Right")
                    {
                        // com is null here, so the right-key handling takes its input-field
                        // branch: focus the checkbox if it exists, otherwise proceed.
                        PageBackEventCB(null, PageEvent.PagePressRightKey);
                        return true;
                    }
                    if (eventKey == "XF86More")
                    {
                        // While the numpad is up, More is swallowed so that it cannot reopen entry
                        // on top of the numpad.
                        if (csspInputFieldS.showingOSDStyle == FUNCTIONOSD_STATUS.NUMPAD_SHOW)
                        {
                            Log.Err("NumPad is showing,forbidden KEY_MORE.");
                            return true;
                        }
                        // More opens the input field unless the display state is ALL_LOC or
                        // NO_LOC. A numeric zip code opens it in every display state.
                        if ((DisplayState.PROVIDER_DISPLAY_ALL_LOC != SettingDataProvider.GetProviderDisPlayState()
                                  && DisplayState.PROVIDER_DISPLAY_NO_LOC != SettingDataProvider.GetProviderDisPlayState())
                                 || SettingDataProvider.IsNumZipCode())
                        {
                            csspInputFieldS.OnInputFieldClick();
                        }
                        return true;
                    }
                    // Color keys are consumed with no action.
                    if (eventKey == "XF86Color")
                    {
                        Log.Err("forbidden KEY_COLOR.");
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Err(ex.ToString());
            }
            return false;
        }

        /// <summary>
        /// Creates the button only on the first call and only retexts it on later ones. The
        /// handlers attached here are therefore registered once per button instance.
        /// </summary>
        private void CreateButton(string strBtnText)
        {
            Log.Err("strBtnText: " + strBtnText);
            if (basicButton == null)
            {
                Log.Err("create button.");
                buttonsLayout = template.GetAreaLayout("BUTTONS");
                basicButton = new Tizen.TV.FLUX.Component.ButtonBasicText("C_ButtonBasicText_01");
                basicButton.UnitSize = new Tizen.TV.FLUX.UnitSize(49, 10);
                basicButton.Focusable = true;
                
                basicButton.KeyEvent += OnButtonKeyEvent;
                mouseSupport.SetMouseEvent(basicButton);
                // The first focus after Create plays the full page introduction and clears
                // bIsFirstEnter. Later focuses speak the button text followed by the button word.
                basicButton.FocusGained += (object o, EventArgs e) => {
                    Log.Err("basicButton.FocusGained");
                    bIsFocusSet = true;
                    if (bIsFirstEnter)
                    {
                        GetFirstEnterTTS();
                        TtsUtil.Instance.Play(firstEnterTTS);
                        bIsFirstEnter = false;
                    }
                    else
                    {
                        string strTXT = basicButton.Text;
                        strTXT = TtsUtil.Instance.ConcatTtsText(strTXT, TextResources.Resources.COM_IDS_CATEGORY_CALENDAR_BUTTON);
                        TtsUtil.Instance.Play(strTXT);
                    }
                };

                // Added to the BUTTONS area only when created. The UpdateLayout below runs on
                // every call so that new text is laid out.
                buttonsLayout.Add(basicButton);
            }
            basicButton.Text = strBtnText;
            buttonsLayout.UpdateLayout();
        }

        /// <summary>
        /// Refreshes everything that depends on the button text and selection. It informs the
        /// wizard which button to show, rewrites the subtitle and the zip code text, updates the
        /// checkbox, updates and shows the template, and optionally sets focus. An empty strBtnText
        /// keeps the current text, which is how Show refreshes without changing state.
        /// </summary>
        private void UpdateDynamicText(string strBtnText = "", bool bSetFocus = true)
        {
            try
            {
                if (!string.IsNullOrEmpty(strBtnText) && basicButton != null)
                {
                    basicButton.Text = strBtnText;
                }

                PnpMode pnpMode = SettingDataProvider.GetPnpMode();
                Log.Err($"bSetFocus: {bSetFocus},btnText: {basicButton?.Text}-{strBtnText},PnpMode:{pnpMode}");
                // The message follows the button's resulting text, not the argument. A call with
                // an empty argument still reports the current state.
                if (basicButton?.Text == TextResources.Resources.SID_LATER)
                {
                    MessagePortUtil.Instance.SendMessageToWizard("ZipCodePage", "Show_Skip_Btn");
                }
                else
                {
                    MessagePortUtil.Instance.SendMessageToWizard("ZipCodePage", "Show_Next_Btn");
                }
                // With PNP_LOC_NONE, Show_Skip_Btn is sent after the message above. The subtitle
                // then reads as a server-loading message, and the field and example are blanked.
                if (pnpMode == PnpMode.PNP_LOC_NONE)
                {
                    MessagePortUtil.Instance.SendMessageToWizard("ZipCodePage", "Show_Skip_Btn");
                    UIUtil.SetTextBoxText(ref subtitle1TextBox, TextResources.Resources.TV_SID_CONNECTING_SERVER_PROVIDRS_LOAD);
                    ZipCodePageUtil.SetInputFieldText(ref csspInputFieldS, string.Empty, null);
                    UIUtil.SetTextBoxText(ref example, string.Empty);
                }
                else
                {
                    SettingViewInfo settinginfo = CommonData.curSettingViewInfo;
                    Log.All(JObject.Parse(JsonConvert.SerializeObject(settinginfo))?.ToString());

                    // In the NO_INPUT display state the zip code text is left untouched, and only
                    // the subtitle is recomputed.
                    if (DisplayState.PROVIDER_DISPLAY_NO_INPUT != SettingDataProvider.GetProviderDisPlayState())
                    {
                        Log.Start();
                        UpdateZipCodeText();
                    }

                    UIUtil.SetTextBoxText(ref subtitle1TextBox, ZipCodePageUtil.GetSubTitleText(csspInputFieldS, basicButton));
                }
                allLocationbox?.UpdateAllLocStatus();
                template?.Update();
                template?.Show();
                // Focus moves only on request, and SetPageFocus itself refuses while a popup,
                // loading or an entry view is showing.
                if (bSetFocus)
                {
                    SetPageFocus();
                }
            }
            catch (Exception ex)
            {
                Log.All(ex.ToString());
            }
        }

        /// <summary>
        /// Key handler attached to the button. Enter or keypad Enter activates it like a click.
        /// Right goes to the dispatcher with the button as sender, so the page proceeds rather than
        /// moving focus. Other keys return false.
        /// </summary>
        private bool OnButtonKeyEvent(object source, View.KeyEventArgs e)
        {
            Log.Start();
            try
            {
                Log.Err($"KeyPressedName: {e.Key.KeyPressedName},State: {e.Key.State}");
                if (e.Key.State == Key.StateType.Down)
                {
                    string eventKey = UIUtil.ReverseKey(e?.Key?.KeyPressedName);
                    if (eventKey == "Return"
                        || eventKey == "KP_Enter")
                    {
                        Mouseclick(basicButton, null);
                        return true;
                    }
                    else if (eventKey == "Right")
                    {
                        PageBackEventCB(basicButton, PageEvent.PagePressRightKey);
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

        // Functions below will call the function under page.
        /* UI related Function*/

        public override void Create(string pageDirection, string totalStepCount, string currentStepNum)
        {
            // Entry point for each visit to the page. It stores the navigation data, resets the
            // first-entry, loading and focus flags, and chooses one of three paths from
            // CheckToSkip. Any exception skips the page in the current direction and tells the
            // wizard that neither this page nor the provider selection page is supported.
            try
            {
                Log.Start();
                // Start time kept in the shared KPI data. ProcessNextStep sends that data in its
                // page log.
                LaunchManager.Instance.kpiData.startPageTime = DateTime.UtcNow;
                this.pageDirection = pageDirection;
                this.totalStepCount = totalStepCount;
                this.currentStepNum = currentStepNum;
                // CheckToSkip returns the support decision and may update bIsFirstShow through the
                // ref argument.
                pageSupport = ZipCodePageUtil.CheckToSkip(ref bIsFirstShow);
                bIsFirstEnter = true;
                isLoadingShowing = true;
                bIsFocusSet = false;
                if (PageSupported.NotSupported == pageSupport)
                {
                    // The page switch is delayed by the timer. The wizard is told at once that
                    // both this page and the provider selection page are unsupported.
                    TimerUtil.StartTimer(ref pageWaitingTimer, 1000, TimerDelaySwitchCB);
                    MessagePortUtil.Instance.SendMessageToWizard("ZipCodePage", "NotSupport");
                    MessagePortUtil.Instance.SendMessageToWizard("ProviderSelPage", "NotSupport");
                }
                else
                {
                    CreateTemplate();
                    if (PageSupported.Supported == pageSupport)
                    {
                        // Support is already known, so the body and data are built immediately
                        // without waiting for a configuration response.
                        RenderBodyPart();
                        PreparingData();
                        MessagePortUtil.Instance.SendMessageToWizard("ZipCodePage", "Support");
                        // In the EWBS case the provider selection page is marked unsupported even
                        // though this page is shown.
                        if (!EwbsUtil.CheckIfEWBSCase())
                        {
                            MessagePortUtil.Instance.SendMessageToWizard("ProviderSelPage", "Support");
                        }
                        else
                        {
                            MessagePortUtil.Instance.SendMessageToWizard("ProviderSelPage", "NotSupport");
                        }
                    }
                    else
                    {
                        Log.Err("SendRequest called.");
                        // Support is undecided. ConfigurationReqCB finishes setting up the page
                        // once the configuration arrives, and the template created above stays
                        // without a body until then.
                        ApiRequest.Instance.SendRequest(ServerApiType.Configuration, ConfigurationReqCB, true, "", false);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.All(ex.ToString());
                SwitchPage("ZipCodePage", GetNextStepType(pageDirection));//For ZipCodePage, this is skip page.
                MessagePortUtil.Instance.SendMessageToWizard("ZipCodePage", "NotSupport");
                MessagePortUtil.Instance.SendMessageToWizard("ProviderSelPage", "NotSupport");
            }
        }


        /// <summary>
        /// Refreshes the page without changing the button text. Focus is requested only when
        /// nothing on the page has taken it since Create or HidePopupIfFocusOut.
        /// </summary>
        public  override void Show()
        {
            try
            {
                Log.Start($"inputfield edit status: {csspInputFieldS?.EnableChangeStateFromFocusedToSelectedAutomatically}");

                UpdateDynamicText("", !bIsFocusSet);


            }
            catch (Exception ex)
            {
                Log.All(ex.ToString());
            }
        }
        /// <summary>
        /// Tears down this visit's widgets. The title texts and the button are removed from their
        /// areas, and the button's key and mouse handlers are detached. The input field is disposed
        /// after its IME view is destroyed, and the checkbox is disposed. Exceptions are logged,
        /// and after one the remaining teardown steps and base.Hide do not run.
        /// </summary>
        public override void Hide()
        {
            Log.Start();
            try
            {
                UIUtil.RemoveTemplateItem(ref template, ("NECK"), titleTextBox);
                UIUtil.RemoveTemplateItem(ref template, ("NECK"), subtitle1TextBox);
                UIUtil.RemoveTemplateItem(ref template, ("NECK"), subtitle2TextBox);
                mouseSupport?.RemoveMouseEvent(basicButton);
                if (basicButton != null)
                {
                    basicButton.KeyEvent -= OnButtonKeyEvent;
                }
                UIUtil.RemoveTemplateItem(ref template, "BUTTONS", basicButton);

                if (csspInputFieldS != null)
                {
                    // The IME view is destroyed and the on-screen state reset before Dispose, and
                    // the field is set to null so later handlers see that it is gone.
                    csspInputFieldS.DestroyImeView();
                    csspInputFieldS.showingOSDStyle = FUNCTIONOSD_STATUS.OSD_HIDDEN;
                    csspInputFieldS.Dispose();
                    csspInputFieldS = null;
                }
                allLocationbox?.Dispose();
                base.Hide();
            }
            catch (Exception ex)
            {
               Log.All(ex.ToString());
            }
        }

        /*sub-function of UI function*/
        private void UpdateZipCodeText()
        {
            // Sets the field and example text from the current state. While a lookup is CHECKING
            // it only clears the example. With a zip code present and no entry view showing, it
            // shows the zip code or the city name. In every other case it shows a sample zip code
            // when the configuration and the PNP mode allow it.
            try
            {
                Log.Err($"zipCodeStatus = {zipCodeStatus}");
                if (ZipCodeStatus.ZIP_CODE_IS_CHECKING == zipCodeStatus)
                {
                    UIUtil.SetTextBoxText(ref example, string.Empty);
                    return;
                }

                SettingViewInfo setInfo = CommonData.curSettingViewInfo;
                ConfigurationResponse configinfo = ApiRequest.Instance.GetConfigurationResp();
                Log.Err("strCityZipCode:" + setInfo?.strCityZipCode + ",strCityName:" + setInfo?.strCityName);
                if (!string.IsNullOrEmpty(setInfo?.strCityZipCode) && csspInputFieldS?.showingOSDStyle == FUNCTIONOSD_STATUS.OSD_HIDDEN)
                {
                    // IsSupportLocationCity decides whether the field shows the zip code itself or
                    // the matching city name.
                    if (!ZipCodePageUtil.IsSupportLocationCity())
                    {
                        ZipCodePageUtil.SetInputFieldText(ref csspInputFieldS, setInfo?.strCityZipCode);
                    }
                    else
                    {
                        ZipCodePageUtil.SetInputFieldText(ref csspInputFieldS, setInfo?.strCityName);
                    }
                    UIUtil.SetTextBoxText(ref example, string.Empty);
                }
                else
                {
                    Log.Start();
                    UIUtil.SetTextBoxText(ref example, string.Empty);
                    PnpMode pnpMode = SettingDataProvider.GetPnpMode();
                    // Example: in PNP_LOC_MODE1 with a configured sample_zipcode of 12345, the
                    // example reads the translated "example" prefix followed by ": 12345". In any
                    // other mode, or with no sample, the example stays empty.
                    if ((pnpMode == PnpMode.PNP_LOC_MODE1 || pnpMode == PnpMode.PNP_LOC_MODE3) && !string.IsNullOrEmpty(configinfo?.sp_config?.sample_zipcode))
                    {
                        UIUtil.SetTextBoxText(ref example, $"{TextResources.Resources.COM_MIS_TEXT_FTP_EXAMPLE_P}: {configinfo?.sp_config?.sample_zipcode}");
                    }
                    allLocationbox?.UpdateAllLocStatus();
                    ZipCodePageUtil.SetSampleZipcode(ref csspInputFieldS);
                }

                Log.Err($"EnableChangeStateFromFocusedToSelectedAutomatically = {csspInputFieldS?.EnableChangeStateFromFocusedToSelectedAutomatically}");
            }
            catch (Exception ex)
            {
                Log.All(ex.ToString());
            }
        }
        /*sub-function of Show function*/
        public void SetPageFocus()
        {
            // Chooses where focus goes, and does nothing while a popup or loading is flagged, or
            // the input field is missing or showing an entry view. A SID_LATER button sends focus
            // to the input field. In the EWBS case that also needs an empty zip code, and every
            // other EWBS case focuses the button. Outside EWBS, an empty zip code with no
            // entered-zip-code record also focuses the field, and everything else goes to the
            // button.
            Log.Start($"isPopupShowing = {isPopupShowing}," +
                $"isLoadingShowing = {isLoadingShowing}," +
                $"showingOSDStyle = {csspInputFieldS?.showingOSDStyle}");
            SettingViewInfo setInfo = CommonData.curSettingViewInfo;
            // A null input field makes the null-conditional comparison false, so focus is not set
            // while the field is disposed.
            if (!isPopupShowing && !isLoadingShowing && csspInputFieldS?.showingOSDStyle == FUNCTIONOSD_STATUS.OSD_HIDDEN)
            {
                string strBtnText = TextResources.Resources.SID_LATER;
                if (basicButton != null)
                {
                    strBtnText = basicButton.Text;
                }

                if (EwbsUtil.CheckIfEWBSCase())
                {
                    Log.Err("strCityZipCode:" + setInfo.strCityZipCode);
                    if (csspInputFieldS != null && (setInfo.strCityZipCode == string.Empty)
                        && (strBtnText == TextResources.Resources.SID_LATER))
                    {
                        Log.Err("InputField SetFocus");
                        ZipCodePageUtil.SetFocus(csspInputFieldS);
                    }
                    else if (basicButton != null)
                    {
                        ZipCodePageUtil.SetFocus(basicButton);
                    }
                    return;
                }
                // SID_LATER means nothing usable is selected yet, so focus goes to the input field
                // to prompt entry.
                if (csspInputFieldS != null && (strBtnText == TextResources.Resources.SID_LATER))
                {
                    Log.Err("Set Focus to inputfield");
                    ZipCodePageUtil.SetFocus(csspInputFieldS);
                }
                else if (csspInputFieldS != null && !VconfUtil.CheckEnteredZipcode() && (setInfo.strCityZipCode == string.Empty))
                {
                    Log.Err("Set Focus to inputfield");
                    ZipCodePageUtil.SetFocus(csspInputFieldS);
                }
                else if (basicButton != null)
                {
                    Log.Err("Set Focus to button.");
                    ZipCodePageUtil.SetFocus(basicButton);
                }
            }
            else
            {
                Log.Err("Don't set focus.");
            }
        }

        /*timer callback*/
        private bool TimerDelaySwitchCB(Object source, EventArgs e)
        {
            // Runs once, after the wait Create starts for unsupported pages. It removes the
            // loading screen, switches the page in the current direction and stops its own timer.
            Log.Start();
            HideNativeLoading("ZipCodePage");
            SwitchPage("ZipCodePage", GetNextStepType(pageDirection));
            TimerUtil.StopTimer(ref pageWaitingTimer, TimerDelaySwitchCB);
            return false;
        }
        /*sub-function of PageBackEventCB*/
        private void SelectConfig(bool isShowSkipPopup)
        {
            // Finishes the page. In the EWBS case it stores the zip code and succeeds. With
            // isShowSkipPopup it shows only the skip confirmation, whose answer returns to
            // PageBackEventCB. Otherwise it sets the remote content config to false, starts a
            // lineup request with no callback if no lineup is cached, and succeeds without waiting
            // for it.
            Log.Err($"isShowSkipPopup is {isShowSkipPopup}");
            if (EwbsUtil.CheckIfEWBSCase())
            {
                EwbsUtil.SetEWBSZipCode(CommonData.curSettingViewInfo?.strCityZipCode);
                ZipCodePageUtil.SetRemoteContentConfig(true);
                ProcessNextStep(NextStepType.NEXT_STEP_SUCESS);
            }
            else if (isShowSkipPopup)
            {
                PopupMgr.Instance.ShowPopup(PopupID.PopupIdSkipSettingProvider, PageBackEventCB);
            }
            else
            {
                ZipCodePageUtil.SetRemoteContentConfig(isShowSkipPopup);
                if (!ApiRequest.Instance.CheckLineupListAvailable())
                {
                    ServerApiType reqtype = SettingDataProvider.UpdateHeadendType(CommonData.curSettingViewInfo.strCityZipCode);
                    Log.Err("SendRequest called.");
                    // No callback is passed and the page switches immediately afterwards, so
                    // nothing on this page handles this response.
                    ApiRequest.Instance.SendRequest(reqtype, null, false, CommonData.curSettingViewInfo.strCityZipCode, false);
                }
                ProcessNextStep(NextStepType.NEXT_STEP_SUCESS);
            }
        }

        /*For InputField OEnter Key CB*/
        private void SetCityInfoCB(Object source, EventArgs args)
        {
            // Handles a confirmed entry from the input field. In the EWBS case it stores the zip
            // code and shows SID_NEXT. An empty zip code and city with no all-locations choice
            // brings up the empty-zip popup. Any other state shows loading and requests the
            // lineup, and ProviderListRequestCB then moves on or reports the error.
            SettingViewInfo info = CommonData.curSettingViewInfo;
            Log.Err($"strCityZipCode:{info.strCityZipCode},strCityName:{info.strCityName},,bAllLocSelected:{info.bAllLocSelected}");
            if (EwbsUtil.CheckIfEWBSCase())
            {
                EwbsUtil.SetEWBSZipCode(CommonData.curSettingViewInfo.strCityZipCode);
                UpdateDynamicText(TextResources.Resources.SID_NEXT, true);
            }
            else if ((info.strCityZipCode == string.Empty)
                && (info.strCityName == string.Empty)
                && !info.bAllLocSelected)
            {
                PopupMgr.Instance.ShowPopup(PopupID.PopupIdZipCodeIsEmpty, PageBackEventCB);
            }
            else
            {
                // The request type is taken from the zip code before the UI changes, and the same
                // zip code goes out as the request parameter.
                ServerApiType reqtype = SettingDataProvider.UpdateHeadendType(CommonData.curSettingViewInfo.strCityZipCode);
                UpdateDynamicText(TextResources.Resources.SID_NEXT, false);
                PlayFullScreenLoading("");
                Log.Err("SendRequest called.");
                // NORMAL makes a successful response in ProviderListRequestCB advance through
                // SelectConfig(false) instead of treating it as a saved-provider check.
                zipCodeStatus = ZipCodeStatus.ZIP_CODE_IS_NORMAL;
                ApiRequest.Instance.SendRequest(reqtype, ProviderListRequestCB, true, CommonData.curSettingViewInfo.strCityZipCode, false);
            }
        }


        /*overrite function in FluxBase*/
        public override void HidePopupIfFocusOut()
        {
            // Closes everything that could hold focus when the page loses it: the common popup,
            // the location popup and the IME view, each through its cancel path. Focus is then
            // cleared. Resetting bIsFocusSet makes the next Show place focus again.
            try
            {
                Log.Start();
                PopupMgr.Instance.commonPopup?.HandleBackEvent(PopupBackEventType.HideByOthers);
                csspInputFieldS?.HandleLocationPopupEvent(null, new InputFieldData(InputFieldEventType.CancelEvent, "", ""));
                csspInputFieldS?.HandleImeEvent(null,new ImeEntryViewArgs(InputFieldEventType.CancelEvent,""));
                FocusManager.Instance.ClearFocus();
                bIsFocusSet = false;
            }
            catch (Exception ex)
            {
                Log.All(ex.ToString());
            }
        }
    }
}
