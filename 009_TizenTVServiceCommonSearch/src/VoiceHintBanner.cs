/*
 * Builds the search landing-page banner: a full-width background image with a dim overlay, and
 * above them either a voice-hint panel or a promotion panel. VoiceHintBanner builds the background
 * in its constructor, and BindData then adds the voice-hint panel if the device supports UMD and
 * hints exist, or the promotion panel otherwise. Each panel is created at most once, and later
 * BindData calls leave an existing panel as it is. When the banner image URL is empty, the dim
 * overlay is hidden and the active panel gets a default background image instead. Both panels
 * subscribe to the language-change event to refresh their texts and unsubscribe when disposed.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.Uix.VoiceControl;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;
using Constant = Tizen.TV.FLUX.Component.Constant;

namespace Tizen.TV.Service.CommonSearch

{
    /// <summary>
    /// Vertical panel with a logo, a "try saying" caption and up to three quoted voice-command
    /// hints, where the hints that do not fit the screen width are hidden on relayout.
    /// </summary>
    class VoiceHint : Layout
    {
        /// <summary>
        /// Spacing in layout units. ITEM_GAP and HINT_TEXT_ITEM_GAP are the landscape gaps that
        /// UpdateLayout restores, and portrait screens use 2 instead.
        /// </summary>
        static readonly int TOP_PADDING = 2;
        static readonly int ITEM_GAP = 8;
        static readonly int HINT_TEXT_ITEM_GAP = 8;

        private Layout bixbyLogoArea;
        private Layout hintTextArea;

        private ImageBox bixbyLogo;
        private TextBox trySayingText;
        private TextBox hintText1;
        private TextBox hintText2;
        private TextBox hintText3;
        /// <summary>
        /// Width budget that UpdateLayout compares the hint widths against, and it is reset to the
        /// current screen width on every relayout.
        /// </summary>
        private int MaxHintTextAreaWidth;
        public VoiceHint(List<string> hintList) : base(LayoutTypes.VERTICAL_LAYOUT)
        {
            SearchLogger.Log();
            Name = "VoiceHint";
            LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            LayoutParam.Align = Aligns.HORIZONTAL_CENTER;
            LayoutParam.Padding.Top = TOP_PADDING;
            LayoutParam.ItemGap = ITEM_GAP;
            LayoutParam.ExpandWidthToUIArea = true;
            LayoutParam.Rearrange = RearrangeRules.AUTO;
            bixbyLogoArea = new Layout(LayoutTypes.VERTICAL_LAYOUT)
            {
                Name = "bixbyLogoArea",
                UnitSizeHeight = 8,
            };
            bixbyLogoArea.LayoutParam.WidthResizePolicy = ResizePolicyTypes.DEPEND_ON_OTHER_AXIS;
            bixbyLogoArea.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FIT_TO_CHILDREN;
            bixbyLogoArea.LayoutParam.ItemGap = 2;
            bixbyLogoArea.LayoutParam.Align = Aligns.HORIZONTAL_CENTER;
            bixbyLogoArea.LayoutParam.Rearrange = RearrangeRules.FIRST_ALIGN;
            this.Add(bixbyLogoArea);

            bixbyLogo = new ImageBox("C_ImageBox_01")
            {
                Name = "bixbyLogo",
                UnitSizeWidth = 6,
                UnitSizeHeight = 6
            };
            bixbyLogo.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FIT_TO_CHILDREN;
            bixbyLogo.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FIT_TO_CHILDREN;
            bixbyLogo.ScaleType = ImageBox.ScaleTypes.FIT;
            bixbyLogo.UseOverlayColor = false;
            // The logo resource depends on IsLicenseModel, choosing the 720p variant when it
            // returns true.
            bixbyLogo.ResourceUrl = TVStatusGetter.Instance.IsLicenseModel() ? ResourceManager.SEARCH_VOICE_GUIDE_720P : ResourceManager.SEARCH_VOICE_GUIDE;
            bixbyLogoArea.Add(bixbyLogo);

            trySayingText = new TrySayingTextBox("trySayingText", SearchTextResources.TextResources.Resources.TV_SID_BIXBY_CANOV_TRY_SAYING);
            // The caption's size can change when its text changes (for example after a language
            // switch), so its relayout triggers a relayout of the logo area and the whole panel.
            trySayingText.Relayout += TrySayingText_Relayout;
            bixbyLogoArea.Add(trySayingText);

            // Lays out the logo area now that both the logo and the caption are in it.
            FunctionProvider.Instance.UpdateLayout(bixbyLogoArea);

            hintTextArea = new Layout(LayoutTypes.VERTICAL_LAYOUT)
            {
                Name = "hintTextAare",
                UnitSizeHeight = 8,
            };
            hintTextArea.LayoutParam.WidthResizePolicy = ResizePolicyTypes.DEPEND_ON_OTHER_AXIS;
            hintTextArea.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FIT_TO_CHILDREN;
            hintTextArea.LayoutParam.ItemGap = HINT_TEXT_ITEM_GAP;
            hintTextArea.LayoutParam.Align = Aligns.HORIZONTAL_CENTER;
            hintTextArea.LayoutParam.Rearrange = RearrangeRules.FIRST_ALIGN;
            this.Add(hintTextArea);

            // All three hint boxes are always created, so Dispose and UpdateLayout can use them,
            // but only the non-empty hints are added to hintTextArea.
            hintText1 = new HintTextBox("hintText1");
            hintText2 = new HintTextBox("hintText2");
            hintText3 = new HintTextBox("hintText3");

            // An empty list adds no hints. An empty or null entry is skipped while the following
            // entries are still checked, so ["", "b"] shows only "\"b\"".
            if (hintList.Count > 0)
            {
                SearchLogger.Log("recommendtations[0] = " + hintList[0]);
                if (!string.IsNullOrEmpty(hintList[0]))
                {
                    // Wraps the hint in double quotes, so play music is shown as "play music" with
                    // the quotes.
                    hintText1.Text = "\"" + hintList[0] + "\"";
                    hintTextArea.Add(hintText1);
                }

                if (hintList.Count > 1)
                {
                    SearchLogger.Log("recommendtations[1] = " + hintList[1]);
                    if (!string.IsNullOrEmpty(hintList[1]))
                    {
                        hintText2.Text = "\"" + hintList[1] + "\"";
                        hintTextArea.Add(hintText2);
                        FunctionProvider.Instance.UpdateLayout(hintTextArea);
                    }
                }

                if (hintList.Count > 2)
                {
                    SearchLogger.Log("recommendtations[2] = " + hintList[2]);
                    if (!string.IsNullOrEmpty(hintList[2]))
                    {
                        hintText3.Text = "\"" + hintList[2] + "\"";
                        hintTextArea.Add(hintText3);
                        FunctionProvider.Instance.UpdateLayout(hintTextArea);
                    }
                }
                FunctionProvider.Instance.UpdateLayout(hintTextArea);
            }
            FunctionProvider.Instance.UpdateLayout(this);
            SearchLogger.Log("UnitSizeWidth = " + UnitSizeWidth);
            // Must be paired with the EventMediator.Remove in Dispose, or the handler stays
            // registered after disposal.
            EventMediator.On(CommonDefine.Event.COMMONSEARCH_CHANGE_LANGUAGE, OnLanguageChangeCB);
        }

        /// <summary>
        /// Recomputes the logo area first and then the whole panel, so the outer layout uses the
        /// caption's new size.
        /// </summary>
        private void TrySayingText_Relayout(object sender, EventArgs e)
        {
            SearchLogger.Log();
            FunctionProvider.Instance.UpdateLayout(bixbyLogoArea);
            FunctionProvider.Instance.UpdateLayout(this);
        }
        /// <summary>
        /// Running it a second time does nothing because of the Disposed check. Only an explicit
        /// dispose unsubscribes from language changes and detaches and disposes each child before
        /// the base class disposes this layout.
        /// </summary>
        protected override void Dispose(DisposeTypes type)
        {
            if (Disposed)
            {
                return;
            }
            if (type == DisposeTypes.Explicit)
            {
                EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_CHANGE_LANGUAGE, OnLanguageChangeCB);
                bixbyLogo.Unparent();
                bixbyLogo.Dispose();
                trySayingText.Unparent();
                trySayingText.Dispose();
                bixbyLogoArea.Unparent();
                bixbyLogoArea.Dispose();
                hintText1.Unparent();
                hintText1.Dispose();
                hintText2.Unparent();
                hintText2.Dispose();
                hintText3.Unparent();
                hintText3.Dispose();
                hintTextArea.Unparent();
                hintTextArea.Dispose();
            }
            base.Dispose(type);
        }

        /// <summary>
        /// Chooses gaps by screen orientation and then decides which hints fit on one row within
        /// the screen width, with hintText1 never hidden here. It must set the gaps first, because
        /// the fit checks read hintTextArea's ItemGap.
        /// </summary>
        public override void UpdateLayout()
        {
            SearchLogger.Log("CommonDefine.SCREEN_W = " + CommonDefine.SCREEN_W);
            // Portrait (width less than height) uses 2-unit gaps for both the panel and the hint
            // row.
            if (CommonDefine.SCREEN_W < CommonDefine.SCREEN_H)
            {
                LayoutParam.ItemGap = 2;
                hintTextArea.LayoutParam.ItemGap = 2;
            }
            else
            {
                LayoutParam.ItemGap = ITEM_GAP;
                hintTextArea.LayoutParam.ItemGap = HINT_TEXT_ITEM_GAP;
            }
            MaxHintTextAreaWidth = CommonDefine.SCREEN_W;
            SearchLogger.Log("MaxHintTextAreaWidth = " + MaxHintTextAreaWidth);
            // hintText2 is shown if hint1 + 2 gaps + hint2 fits. For example, with gap 8, hint1 60
            // and hint2 70, the total is 60+16+70=146, which must be at most the screen width.
            if ((hintText1.UnitSizeWidth + hintTextArea.LayoutParam.ItemGap * 2 + hintText2.UnitSizeWidth) <= MaxHintTextAreaWidth)
            {
                hintText2.Show();
            }
            else
            {
                hintText2.Hide();
            }

            // hintText3 needs all three widths plus 4 gaps. With gap 8 and widths 60, 70 and 50,
            // the total is 212, so it can be hidden while hintText2 stays visible.
            if ((hintText1.UnitSizeWidth + hintTextArea.LayoutParam.ItemGap * 4 + hintText2.UnitSizeWidth + hintText3.UnitSizeWidth) <= MaxHintTextAreaWidth)
            {
                hintText3.Show();
            }
            else
            {
                hintText3.Hide();
            }
            base.UpdateLayout();
        }

        /// <summary>
        /// Only the caption text is reloaded. The hint texts come from the constructor's list and
        /// are not changed here.
        /// </summary>
        private void OnLanguageChangeCB(object para)
        {
            SearchLogger.Log();
            trySayingText.Text = SearchTextResources.TextResources.Resources.TV_SID_BIXBY_CANOV_TRY_SAYING;
        }

        /// <summary>
        /// The default background image is reapplied only when one is already set, which the banner
        /// does when it has no banner image URL.
        /// </summary>
        protected override void OnHighContrastChanged(object sender, EventArgs e)
        {
            base.OnHighContrastChanged(sender, e);
            if (!string.IsNullOrEmpty(BackgroundImage))
            {
                BackgroundImage = ResourceManager.GetDefaultBannerImageResource();
            }
        }
    }

    /// <summary>
    /// Panel used when no voice hints are shown, with a centered title and a promotion message,
    /// both scrolling as a marquee when they overflow.
    /// </summary>
    class Promotion : Layout
    {
        static readonly int TITLE_H = 7;
        static readonly int TITLE_W = 133;
        static readonly int MESSAGE_H = 10;
        static readonly int MESSAGE_W = 133;

        private TextBox title;
        private TextBox message;
        private string allText;

        /// <summary>
        /// The texts are created before the language-change subscription, so the callback always
        /// finds title and message set.
        /// </summary>
        public Promotion() : base(LayoutTypes.LINEAR_LAYOUT)
        {
            SearchLogger.Log("---start---");
            Name = "Promotion";
            LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            LayoutParam.Align = Aligns.VERTICAL_CENTER;
            LayoutParam.ItemGap = 0;

            CreateText();

            EventMediator.On(CommonDefine.Event.COMMONSEARCH_CHANGE_LANGUAGE, OnLanguageChangeCB);
            SearchLogger.Log("---end---");
        }

        /// <summary>
        /// Unlike VoiceHint, this runs its cleanup on every call regardless of dispose type,
        /// unsubscribing first and then detaching and disposing both text boxes before the base
        /// dispose.
        /// </summary>
        protected override void Dispose(DisposeTypes type)
        {
            SearchLogger.Log("---start---");
            EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_CHANGE_LANGUAGE, OnLanguageChangeCB);
            title.Unparent();
            title.Dispose();
            message.Unparent();
            message.Dispose();

            base.Dispose(type);
            SearchLogger.Log("---end---");
        }

        private void CreateText()
        {
            SearchLogger.Log("---start---");
            title = new TextBox("C_TextBoxMultiLine_01")
            {
                Name = "PromotionTitle",
                UnitSizeHeight = TITLE_H,
                UnitSizeWidth = TITLE_W,
                HorizontalAlign = HorizontalAlignment.Center,
                VerticalAlign = VerticalAlignment.Center,
                OverflowOption = OverflowOptions.ALWAYS_MARQUEE,
                PointSize = Constant.T36,
                TextWeight = "QuavilorOneUI_400",
                Text = SearchTextResources.TextResources.Resources.TV_SID_SEARH_CBAUG_FIND_YOUR_FAVORITE_CONTENT
            };
            // Sets the title's text color through a theme color chip, so the color follows the
            // active theme.
            title.ThemeColor["TextColor"].ColorChip = "CC_Point380";
            this.Add(title);
            
            message = new TextBox("C_TextBoxMultiLine_01")
            {
                Name = "PromotionMessage",
                UnitSizeHeight = MESSAGE_H,
                UnitSizeWidth = MESSAGE_W,
                HorizontalAlign = HorizontalAlignment.Center,
                VerticalAlign = VerticalAlignment.Top,
                OverflowOption = OverflowOptions.ALWAYS_MARQUEE,
                PointSize = Constant.T24,
                TextWeight = "QuavilorOneUI_400",
                Text = TVStatusGetter.Instance.GetPromtionMessage()
            };
            message.ThemeColor["TextColor"].ColorChip = "CC_SearchPoint60";
            this.Add(message);

            SearchLogger.Log("---end---");
        }

        /// <summary>
        /// Reloads both texts from their sources and relayouts, because the new strings may have
        /// different sizes.
        /// </summary>
        private void OnLanguageChangeCB(object para)
        {
            SearchLogger.Log("---start---");
            title.Text = SearchTextResources.TextResources.Resources.TV_SID_SEARH_CBAUG_FIND_YOUR_FAVORITE_CONTENT;
            message.Text = TVStatusGetter.Instance.GetPromtionMessage();
            FunctionProvider.Instance.UpdateLayout(this);
            SearchLogger.Log("---end---");
        }

        /// <summary>
        /// The no-hint background is replaced only if a background is already set, mirroring what
        /// the banner assigns when its image URL is empty.
        /// </summary>
        protected override void OnHighContrastChanged(object sender, EventArgs e)
        {
            base.OnHighContrastChanged(sender, e);
            if (!string.IsNullOrEmpty(BackgroundImage))
            {
                BackgroundImage = ResourceManager.GetSearchImgBannerNoHint();
            }
        }
    }

    /// <summary>
    /// Component that layers the banner image, a dim overlay and rootLayout, which holds the
    /// voice-hint or promotion panel.
    /// </summary>
    internal class VoiceHintBanner : Component
    {
        private  Layout rootLayout;
        private  Layout fitimageLayout;
        private ImageBox fitimagebox;
        private Layout dimLayout;

        private  VoiceHint voiceHint;

        private  Promotion promotion;
        /// <summary>
        /// CreateBG runs before rootLayout is added, so the panel container is added after the
        /// image and the dim overlay.
        /// </summary>
        public VoiceHintBanner()
        {
            SearchLogger.Log();
            Name = "VoiceHintBanner";
            rootLayout = new Layout(LayoutTypes.LINEAR_LAYOUT);

            CreateBG();
            this.Add(rootLayout);
        }

        /// <summary>
        /// Builds the image layer and then the dim overlay. fitimageLayout is added before
        /// dimLayout, so the overlay is layered over the image.
        /// </summary>
        private void CreateBG()
        {
            SearchLogger.Log("-----start");
            fitimageLayout = new Layout(LayoutTypes.VERTICAL_LAYOUT)
            {
                Name = "fitimageLayout",
            };
            fitimageLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            fitimageLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            fitimageLayout.LayoutParam.Align = Aligns.CENTER;

            fitimagebox = new ImageBox("C_ImageBox_01")
            {
                Name = "fitimagebox",
                UnitSizeWidth = CommonDefine.SCREEN_W,
                UnitSizeHeight = CommonDefine.LANDING_PAGE_BANNER_H,
                ScaleType = ImageBox.ScaleTypes.CENTER
        };
            fitimagebox.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            fitimagebox.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            fitimageLayout.Add(fitimagebox);

            // The handler is attached before ResourceUrl is set, so a resource that becomes ready
            // right after the URL is assigned still triggers it.
            fitimagebox.ResourceReady += Fitimagebox_ResourceReady;
            // The URL comes from the image cache for the current banner image, and it may be
            // empty, which BindData and UpdateLayout check to switch to default backgrounds.
            fitimagebox.ResourceUrl = ImageCachePluginWrapper.Instance.GetCachedImagePath(MultiBannerCollection.Instance.GetBannerImage());
            FunctionProvider.Instance.UpdateLayout(fitimageLayout);

            // The dim overlay is centered on its parent and fills it, darkening the image under
            // the panel text, and it is hidden whenever no banner URL is set.
            dimLayout = new Layout(LayoutTypes.SIMPLE_LAYOUT)
            {
                Name = "dimLayout",
                ThemeBackgroundColorChip = "CC_Dim50",
                PositionUsesPivotPoint = true,
                ParentOrigin = Tizen.NUI.ParentOrigin.Center,
                PivotPoint = Tizen.NUI.PivotPoint.Center,
            };
            dimLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            dimLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            this.Add(fitimageLayout);
            this.Add(dimLayout);
        }

        /// <summary>
        /// Picks the panel: VoiceHint if UMD is supported and the list is non-empty, Promotion
        /// otherwise. For example, three hints without UMD support still show Promotion. The
        /// performance markers bracket this rendering step.
        /// </summary>
        public void BindData(List<string> hintList)
        {
            FunctionProvider.Instance.PerformanceCheck("VOICE_HINT_RENDER_VIEW_START");
            if (FunctionProvider.Instance.IsSupportUMD() && hintList.Count > 0)
            {
                if (voiceHint == null)
                {
                    voiceHint = new VoiceHint(hintList);
                    rootLayout.Add(voiceHint);

                    // With no banner image, the dim overlay is hidden and the default banner image
                    // is used as the hint panel's own background.
                    if (string.IsNullOrEmpty(fitimagebox.ResourceUrl))
                    {
                        SearchLogger.Log("Use default background image.");
                        dimLayout.Hide();
                        voiceHint.BackgroundImage = ResourceManager.GetDefaultBannerImageResource();
                    }
                }
            }
            else
            {
                if (promotion == null)
                {
                    promotion = new Promotion();
                    rootLayout.Add(promotion);

                    // The same fallback as for the hint panel, but with the no-hint banner image.
                    if (string.IsNullOrEmpty(fitimagebox.ResourceUrl))
                    {
                        SearchLogger.Log("Use default background image.");
                        dimLayout.Hide();
                        promotion.BackgroundImage = ResourceManager.GetSearchImgBannerNoHint();
                    }
                }
            }
            SearchLogger.Log("-----end");
            FunctionProvider.Instance.PerformanceCheck("VOICE_HINT_RENDER_VIEW_END");
        }

        /// <summary>
        /// Repeated calls return early. An explicit dispose releases only the panels that were
        /// created, then the overlay, image and containers, each detached before it is disposed.
        /// </summary>
        protected override void Dispose(DisposeTypes type)
        {
            if (Disposed)
            {
                return;
            }

            SearchLogger.Log("-----start");
            if (type == DisposeTypes.Explicit)
            {
                if (voiceHint != null)
                {
                    voiceHint.Unparent();
                    voiceHint.Dispose();
                }

                if (promotion != null)
                {
                    promotion.Unparent();
                    promotion.Dispose();
                }

                dimLayout.Unparent();
                dimLayout.Dispose();
                fitimagebox.Unparent();
                fitimagebox.Dispose();
                fitimageLayout.Unparent();
                fitimageLayout.Dispose();
                rootLayout.Unparent();
                rootLayout.Dispose();
            }

            base.Dispose(type);
            SearchLogger.Log("-----end");
        }
        /// <summary>
        /// Makes the image box visible once its image resource has loaded. Senders that are not an
        /// ImageBox are ignored.
        /// </summary>
        private void Fitimagebox_ResourceReady(object sender, ImageBox.ResourceReadyEventArgs e)
        {
            SearchLogger.Log("start");
            ImageBox i = sender as ImageBox;
            if (i != null)
            {
                SearchLogger.Log("show imagebox");
                i.Show();
            }
            SearchLogger.Log("end");
        }

        /// <summary>
        /// Gives rootLayout this component's unit size and lays it out, then reapplies the
        /// empty-URL fallback or shows the dim overlay. It expects BindData to have run first,
        /// because the fallback branch sets a background on promotion whenever voiceHint is null.
        /// </summary>
        public override void UpdateLayout()
        {
            SearchLogger.Log("StateMachine.EnterPointState.isSeroTV = " + StateMachine.EnterPointState.isSeroTV);

            rootLayout.UnitSize = UnitSize;
            rootLayout.UpdateLayout();
            if (string.IsNullOrEmpty(fitimagebox.ResourceUrl))
            {
                dimLayout.Hide();
                if (voiceHint == null)
                {
                    promotion.BackgroundImage = ResourceManager.GetSearchImgBannerNoHint();
                }
                else
                {
                    voiceHint.BackgroundImage = ResourceManager.GetDefaultBannerImageResource();
                }
            }
            else
            {
                dimLayout.Show();
            }
            // Relays out the hint panel after the background decisions, so its hints get rechecked
            // against the screen width.
            FunctionProvider.Instance.UpdateLayout(voiceHint);
        }
    }
}
