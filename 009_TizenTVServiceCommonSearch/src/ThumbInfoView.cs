/*
 * Builds one reusable info panel for a focused search result and fills it from a BaseModel. The
 * panel has a title row and a second row; the second row holds a strip of provider logos and a row
 * of basic info (channel number, price, additional texts, HDR10 icon, IMDb logo and score) with
 * divider images between items. CreateInfoView builds every widget once, hidden, and ShowInfoView
 * attaches the panel to a parent layout. UpdateInfo then picks a type-specific updater. Each
 * updater calls UpdateTitle first, which hides everything and resets the shared counters, then
 * shows only the items that fit a width budget. HideInfoView detaches the panel for later reuse,
 * while DestroyInfoView disposes it for good.
 */
using System;
using System.Web;
using System.Collections.Generic;

using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using static Tizen.TV.FLUX.Component.ImageBox;
using TextResources = SearchTextResources.TextResources;

namespace Tizen.TV.Service.CommonSearch
{
    internal class ThumbInfoView
    {
        /// <summary>
        /// Holds titleText. ShowInfoView adds it to the given parent layout and HideInfoView
        /// unparents it, so the same widget moves between parents.
        /// </summary>
        private Layout titleBg;
        /// <summary>
        /// Three logo boxes created by CreateInfoView as children of cpLogoListBgLayout.
        /// UpdateMultiCpLogo can fill all three, while UpdateYoutubeInfo only uses index 0.
        /// </summary>
        private List<ImageBox> cpLogos = new List<ImageBox>();
        /// <summary>
        /// Row that contains the logo strip and the basic-info row with a gap of 2. In NORMAL mode
        /// its UnitSizeWidth is the starting point of the basic-info width budget.
        /// </summary>
        private Layout infoBgLayout;
        private Layout basicInfoBgLayout;
        private Layout cpLogoListBgLayout;
        private Layout imdbBgLayout;
        private TextBox moreCountText;
        private TextBox channelNumText;
        private TextBox priceText;
        private TextBox discountText;
        private ImageBox discountIcon;
        private TextBox imdbRatingScore;
        private ImageBox imdbLogo;
        private TextBox titleText;
        private ImageBox hdr10Icon;
        /// <summary>
        /// Seven divider images, each 4 units wide. Index 0 goes before priceText, 1 to 4 go before
        /// addtionalInfoText[0] to [3], 5 goes before hdr10Icon and 6 goes before imdbBgLayout.
        /// UpdateBasicInfo relies on this index mapping.
        /// </summary>
        private List<ImageBox> divider = new List<ImageBox>();
        /// <summary>
        /// Four text boxes filled from model.addtext[0] to [3] in order, so model.addtext must have
        /// at least four entries.
        /// </summary>
        private List<TextBox> addtionalInfoText = new List<TextBox>();
        private Layout parentLayout;
        /// <summary>
        /// Counts logos shown since the last HideElement. The logo strip is shown only when this is
        /// above zero, so a more-count text with no logo stays hidden.
        /// </summary>
        private int logocnt = 0;
        /// <summary>
        /// Becomes true once any item in the basic-info row is shown. A divider is placed before an
        /// item only when it is true, so the first visible item never gets a leading divider.
        /// HideElement resets it.
        /// </summary>
        private bool needdivider = false;
        /// <summary>
        /// The title background is 4 units taller than the title in normal mode (7 + 4 = 11) and 2
        /// units taller in toast mode (6 + 2 = 8).
        /// </summary>
        public static readonly int NORMAL_TITLE_H = 7;
        public static readonly int NORMAL_TITLE_BG_H = NORMAL_TITLE_H + 4;
        public static readonly int TOAST_TITLE_H = 6;
        public static readonly int TOAST_TITLE_BG_H = TOAST_TITLE_H + 2;
        public static readonly int INFO_CONTENT_H = 7;
        /// <summary>
        /// Usable toast width is the toast width minus padding on both sides. For example, a
        /// maximum of 100 with padding 5 gives 90. UpdateBasicInfo uses the maximum as the budget
        /// base in TOAST mode.
        /// </summary>
        public static readonly int MAX_TOAST_INFO_WIDTH = CommonDefine.INFO_TOAST_W_MAX - (CommonDefine.INFO_TOAST_L_R_PADDING * 2);
        public static readonly int MIN_TOAST_INFO_WIDTH = CommonDefine.INFO_TOAST_W_MIN - (CommonDefine.INFO_TOAST_L_R_PADDING * 2);


        /// <summary>
        /// Shared instance used by the rest of the program. UpdateInfo also sends its work to this
        /// instance rather than to the object it was called on.
        /// </summary>
        public static readonly ThumbInfoView Instance = new ThumbInfoView();

        public enum InfoViewType
        {
            NORMAL = 1,
            TOAST
        }

        /// <summary>
        /// Set by ShowInfoView. UpdateBasicInfo reads it to choose between the infoBgLayout width
        /// and MAX_TOAST_INFO_WIDTH as its budget base, so it must be set before any update runs.
        /// </summary>
        private InfoViewType showType = InfoViewType.NORMAL;

        /// <summary>
        /// The widget tree is built immediately, before any parent exists. Only the constructor
        /// calls CreateInfoView, so a disposed instance cannot rebuild itself.
        /// </summary>
        public ThumbInfoView()
        {
            CreateInfoView();
        }

        /// <summary>
        /// Styles the title for the requested mode, attaches titleBg and infoBgLayout to layout and
        /// lays them out, then fills them when data is given. The layout argument must not be null
        /// because its Name is logged first.
        /// </summary>
        public void ShowInfoView(InfoViewType type, Layout layout, BaseModel data = null)
        {
            SearchLogger.Log("----- START SHOW ME [" + layout.Name + "]-----");

            // Must be stored before UpdateInfo below, since the basic-info budget depends on the
            // mode.
            showType = type;
            if (titleBg != null && titleText != null)
            {
                if (type == InfoViewType.NORMAL)
                {
                    titleText.PointSize = Constant.T40;
                    titleText.TextWeight = "QuavilorOneUI_600";
                    titleText.OverflowOption = 5;
                    titleText.UnitSizeHeight = NORMAL_TITLE_H;
                    titleBg.UnitSizeHeight = NORMAL_TITLE_BG_H;
                }
                else
                {
                    titleText.PointSize = Constant.T28;
                    titleText.TextWeight = "QuavilorOneUI_700";
                    titleText.OverflowOption = 1;
                    titleText.UnitSizeHeight = TOAST_TITLE_H;
                    titleBg.UnitSizeHeight = TOAST_TITLE_BG_H;
                }
                // Re-adding here is what brings the panel back after HideInfoView has unparented
                // it.
                layout.Add(titleBg);
                titleBg.Show();
            }
            if (infoBgLayout != null)
            {
                layout.Add(infoBgLayout);
                infoBgLayout.Show();
                // infoBgLayout is laid out before the content is filled, so its width is available
                // for the budget that UpdateBasicInfo computes.
                FunctionProvider.Instance.UpdateLayout(infoBgLayout);
            }
            if (basicInfoBgLayout != null)
            {
                basicInfoBgLayout.Show();
            }
            parentLayout = layout;

            FunctionProvider.Instance.UpdateLayout(layout);

            // Without data the panel keeps whatever the widgets hold from the previous update or
            // hide.
            if (data != null)
            {
                UpdateInfo(data);
            }

            SearchLogger.Log("----- END SHOW ME [" + layout.Name + "]-----");
        }

        /// <summary>
        /// Apps have no logo strip. Because UpdateTitle resets the strip width to one logo plus
        /// gap, that width is still subtracted from the basic-info budget even though the strip
        /// stays hidden.
        /// </summary>
        public void UpdateAppInfo(BaseModel model)
        {
            UpdateTitle(model.title);
            UpdateBasicInfo(model);
            FunctionProvider.Instance.UpdateLayout(infoBgLayout);
        }

        /// <summary>
        /// Reports the width of the second row as logo strip + basic-info row + the row gap (2).
        /// With a strip of 9 and a row of 30 this returns 41. It throws once DestroyInfoView has
        /// nulled these layouts.
        /// </summary>
        public int GetSecondLineWidth()
        {
            SearchLogger.Log("cpLogoListBgLayout.UnitSizeWidth = " + cpLogoListBgLayout.UnitSizeWidth);
            SearchLogger.Log("basicInfoBgLayout.UnitSizeWidth = " + basicInfoBgLayout.UnitSizeWidth);
            return cpLogoListBgLayout.UnitSizeWidth + basicInfoBgLayout.UnitSizeWidth + infoBgLayout.LayoutParam.ItemGap;
        }

        /// <summary>
        /// YouTube items show at most one logo. The strip width is not recomputed here, so it keeps
        /// the one-logo width set by HideElement. Requires model.logoIcon to have at least one
        /// entry.
        /// </summary>
        public void UpdateYoutubeInfo(BaseModel model)
        {
            UpdateTitle(model.title);
            if (!String.IsNullOrEmpty(model.logoIcon[0]) && cpLogos[0] != null)
            {
                // Removing the handler before adding it keeps one subscription per load even when
                // updates repeat before the image resolves.
                cpLogos[0].ResourceReady -= ThumbInfoView_ResourceReady;
                cpLogos[0].ResourceReady += ThumbInfoView_ResourceReady;

                // The default app logo is set first so something is visible while the download
                // runs. The handler swaps in a placeholder if the download fails.
                cpLogos[0].ResourceUrl = ResourceManager.GetIconSearchAppDefaultLogo();
                ImageDownloadManager.Instance.DownloadOnceOnImageBox(cpLogos[0], model.logoIcon[0]);
                cpLogos[0].Show();
                logocnt++;
            }
            if (cpLogoListBgLayout != null && logocnt > 0)
            {
                cpLogoListBgLayout.Show();
                FunctionProvider.Instance.UpdateLayout(cpLogoListBgLayout);
            }
            UpdateBasicInfo(model);
            FunctionProvider.Instance.UpdateLayout(infoBgLayout);
        }

        /// <summary>
        /// Shows items from left to right while a width budget lasts: channel number, price, four
        /// additional texts, HDR10 icon, then the IMDb group. Each shown item costs its
        /// UnitSizeWidth, and each divider costs 4. For example, a budget of 30 with channel width
        /// 6 and price width 8 leaves 30 - 6 - 4 - 8 = 12 after the price. Callers must run
        /// UpdateTitle first so earlier items are hidden and needdivider is reset.
        /// </summary>
        public void UpdateBasicInfo(BaseModel model)
        {
            // For example, in NORMAL mode with infoBgLayout at 60 and a strip at 9, the budget is
            // 60 - 9 - 2 = 49. In TOAST mode the base is MAX_TOAST_INFO_WIDTH instead.
            int maxBasicInfoWidth = infoBgLayout.UnitSizeWidth - cpLogoListBgLayout.UnitSizeWidth - infoBgLayout.LayoutParam.ItemGap;
            if (showType == InfoViewType.TOAST)
            {
                maxBasicInfoWidth = MAX_TOAST_INFO_WIDTH - cpLogoListBgLayout.UnitSizeWidth - infoBgLayout.LayoutParam.ItemGap;
            }
            SearchLogger.Log("maxBasicInfoWidth = " + maxBasicInfoWidth);

            // The channel number is shown without a width check and can drive the budget negative,
            // which blocks every later item, since each later section requires at least 4 units.
            if (channelNumText != null && !String.IsNullOrEmpty(model.channeNo))
            {
                channelNumText.Text = model.channeNo;
                channelNumText.Show();
                maxBasicInfoWidth -= channelNumText.UnitSizeWidth;
                needdivider = true;
            }

            // A minimum of 4 units leaves room for at least a divider before the price is
            // considered.
            if (maxBasicInfoWidth >= 4 && priceText != null && !String.IsNullOrEmpty(model.price))
            {
                if (divider[0] != null && needdivider)
                {
                    divider[0].Show();
                    maxBasicInfoWidth -= 4;
                }
                priceText.Text = model.price;
                // The width is compared after the text is assigned. On this return, every later
                // section and the final relayout of basicInfoBgLayout are skipped.
                if (maxBasicInfoWidth < priceText.UnitSizeWidth)
                    return;

                priceText.Show();
                maxBasicInfoWidth -= priceText.UnitSizeWidth;
                needdivider = true;
            }

            // Only the colour of the third additional text depends on the item type. Install-app
            // items also get markup enabled on that box.
            if (!String.IsNullOrEmpty(model.addtext[2]) && addtionalInfoText[2] != null)
            {
                if (model.itemViewType == (int)CommonDefine.Type_ItemView.ITEM_VIEW_TYPE_INSTALL_APP)
                {
                    addtionalInfoText[2].ThemeTextColorChip = "CC_Point3100";
                    addtionalInfoText[2].EnableMarkup = true;
                }
                else
                {
                    addtionalInfoText[2].ThemeTextColorChip = "CC_Basic170";
                }
            }

            // Empty addtext entries are skipped without using a divider or any width, so a gap in
            // the model does not leave a gap on screen.
            for (int i = 0; i < 4; i++)
            {
                if (maxBasicInfoWidth < 4)
                {
                    break;
                }

                if (!String.IsNullOrEmpty(model.addtext[i]) && addtionalInfoText[i] != null)
                {
                    if (divider[i + 1] != null && needdivider)
                    {
                        divider[i + 1].Show();
                        maxBasicInfoWidth -= 4;
                    }

                    addtionalInfoText[i].Text = model.addtext[i];
                    // Unlike the price, the HDR10 icon and the IMDb group, a text that does not
                    // fit only ends the loop, so the HDR10 and IMDb sections still get a chance
                    // with the remaining budget.
                    if (maxBasicInfoWidth < addtionalInfoText[i].UnitSizeWidth)
                    {
                        break;
                    }

                    addtionalInfoText[i].Show();
                    maxBasicInfoWidth -= addtionalInfoText[i].UnitSizeWidth;
                    needdivider = true;
                }
            }

            // The download starts even when the width check below then hides the icon, because the
            // check comes after it.
            if (maxBasicInfoWidth >= 4 && hdr10Icon != null && !String.IsNullOrEmpty(model.hdr10Url))
            {
                if (divider[5] != null && needdivider)
                {
                    divider[5].Show();
                    maxBasicInfoWidth -= 4;
                }
                hdr10Icon.ResourceReady -= Hdr10Icon_ResourceReady;
                hdr10Icon.ResourceReady += Hdr10Icon_ResourceReady;
                hdr10Icon.ResourceUrl = ResourceManager.GetIconSearchAppDefaultLogo();
                ImageDownloadManager.Instance.DownloadOnceOnImageBox(hdr10Icon, model.hdr10Url);

                // The HDR10 icon has a fixed width of 18, so it needs 18 units left, or 22 when a
                // divider precedes it.
                if (maxBasicInfoWidth < hdr10Icon.UnitSizeWidth)
                    return;

                hdr10Icon.Show();
                maxBasicInfoWidth -= hdr10Icon.UnitSizeWidth;
                needdivider = true;
            }

            // The IMDb group needs both a logo URL and a score. Its UnitSizeWidth is the amount
            // compared against the budget.
            if (maxBasicInfoWidth >= 4 && imdbBgLayout != null && !String.IsNullOrEmpty(model.imdbUrl) && !String.IsNullOrEmpty(model.imdbScore))
            {
                if (divider[6] != null && needdivider)
                {
                    divider[6].Show();
                    maxBasicInfoWidth -= 4;
                }

                imdbLogo.ResourceReady -= ImdbLogo_ResourceReady;
                imdbLogo.ResourceReady += ImdbLogo_ResourceReady;

                imdbLogo.ResourceUrl = ResourceManager.GetIconSearchAppDefaultLogo();
                ImageDownloadManager.Instance.DownloadOnceOnImageBox(imdbLogo, model.imdbUrl);
                imdbRatingScore.Text = model.imdbScore;
                // On this return the group stays hidden, but the download and score text have
                // already been set.
                if (maxBasicInfoWidth < imdbBgLayout.UnitSizeWidth)
                    return;

                imdbBgLayout.Show();
                FunctionProvider.Instance.UpdateLayout(imdbBgLayout);
            }

            // Reached only when no price, HDR10 or IMDb early return happened.
            FunctionProvider.Instance.UpdateLayout(basicInfoBgLayout);

        }
        /// <summary>
        /// Handles one load result for the IMDb logo. If the logo fails to load, the whole IMDb
        /// group and its divider are hidden and the row is laid out again.
        /// </summary>
        private void ImdbLogo_ResourceReady(object sender, ResourceReadyEventArgs e)
        {
            var image = sender as ImageBox;
            if (image != null && image != null)
            {
                // The handler unsubscribes itself, so only the first load result after each
                // subscription is handled.
                image.ResourceReady -= ImdbLogo_ResourceReady;
                SearchLogger.Log("----- [" + image.Name + "]load STATUS=====[" + image.LoadingStatus + "], ResourceUrl=[" + image.ResourceUrl + "]");
                if (image.LoadingStatus == LoadingStatusTypes.Failed)
                {
                    divider[6].Hide();
                    imdbBgLayout.Hide();
                    FunctionProvider.Instance.UpdateLayout(basicInfoBgLayout);
                }
            }
        }

        /// <summary>
        /// Handles one load result for the HDR10 icon. On failure it hides divider[5] and lays the
        /// basic-info row out again.
        /// </summary>
        private void Hdr10Icon_ResourceReady(object sender, ResourceReadyEventArgs e)
        {
            var image = sender as ImageBox;
            if (image != null && image != null)
            {
                image.ResourceReady -= Hdr10Icon_ResourceReady;
                SearchLogger.Log("----- [" + image.Name + "]load STATUS=====[" + image.LoadingStatus + "], ResourceUrl=[" + image.ResourceUrl + "]");
                if (image.LoadingStatus == LoadingStatusTypes.Failed)
                {
                    divider[5].Hide();
                    image.Show();
                    FunctionProvider.Instance.UpdateLayout(basicInfoBgLayout);
                }
            }
        }

        /// <summary>
        /// Shared by video, live, radio, music and recently watched items. Logos are filled before
        /// the basic info because the budget subtracts the strip width that UpdateMultiCpLogo sets.
        /// </summary>
        public void UpdateVodLiveShowInfo(BaseModel model)
        {
            UpdateTitle(model.title);
            UpdateMultiCpLogo(model);
            UpdateBasicInfo(model);
            FunctionProvider.Instance.UpdateLayout(infoBgLayout);
        }

        /// <summary>
        /// A null item hides both rows and keeps them hidden. Any other item is sent to the updater
        /// for its type, and both rows are shown at the end.
        /// </summary>
        public void UpdateInfo(BaseModel itemData)
        {
            if (itemData == null)
            {
                SearchLogger.I("----- error !!!!!!!!!! itemData == null !!!!!!!!!!!! return !!!!!!!!!!!!!! -----");
                titleBg?.Hide();
                infoBgLayout?.Hide();
                return;
            }
            SearchLogger.I("itemData.itemViewType = " + itemData.itemViewType);
            // Each branch calls the shared Instance, so calling this on a different object still
            // updates the singleton's widgets.
            switch (itemData.itemViewType)
            {
                case (int)CommonDefine.Type_ItemView.ITEM_VIEW_TYPE_VOD:
                case (int)CommonDefine.Type_ItemView.ITEM_VIEW_TYPE_LIVE:
                case (int)CommonDefine.Type_ItemView.ITEM_VIEW_TYPE_MSHOW:
                case (int)CommonDefine.Type_ItemView.ITEM_VIEW_TYPE_RADIO:
                case (int)CommonDefine.Type_ItemView.ITEM_VIEW_TYPE_GREEN_MUSIC:
                case (int)CommonDefine.Type_ItemView.ITEM_VIEW_TYPE_VOD_LOCKED:
                case (int)CommonDefine.Type_ItemView.ITEM_VIEW_TYPE_RECENT_WATCHED:
                    ThumbInfoView.Instance.UpdateVodLiveShowInfo(itemData);
                    break;

                case (int)CommonDefine.Type_ItemView.ITEM_VIEW_TYPE_YOUTUBE:
                    ThumbInfoView.Instance.UpdateYoutubeInfo(itemData);
                    break;

                case (int)CommonDefine.Type_ItemView.ITEM_VIEW_TYPE_INSTALL_APP:
                case (int)CommonDefine.Type_ItemView.ITEM_VIEW_TYPE_OPEN_APP:
                    if (itemData != null)
                    {
                        SearchLogger.I("itemData.itemViewType = " + itemData.itemViewType);
                        // A model that is not an AppsModel passes a null app id to the state
                        // lookup.
                        int appstate = FunctionProvider.Instance.GetAppStateInfo((itemData as AppsModel)?.appID);

                        if (appstate == (int)CommonDefine.AppStatusType.NOT_INSTALLED)
                        {
                            // The model itself is changed here: the fourth additional text becomes
                            // empty for apps that are not installed, or the installed label
                            // otherwise, so UpdateBasicInfo shows it as the last text.
                            itemData.addtext[3] = "";
                        }
                        else
                        {
                            itemData.addtext[3] = TextResources.Resources.TV_SID_INSTALLED;
                        }
                        ThumbInfoView.Instance.UpdateAppInfo(itemData);
                    }
                    break;

                case (int)CommonDefine.Type_ItemView.ITEM_VIEW_TYPE_SEARCH_HISTORY:
                case (int)CommonDefine.Type_ItemView.ITEM_VIEW_TYPE_RECOMMENDATION:
                case (int)CommonDefine.Type_ItemView.ITEM_VIEW_TYPE_TV_SETUP_GUIDE:
                case (int)CommonDefine.Type_ItemView.ITEM_VIEW_TYPE_BROWSE_SERARCH:
                case (int)CommonDefine.Type_ItemView.ITEM_VIEW_TYPE_ENTERTAINMENT_KEYBOARD:
                    ThumbInfoView.Instance.UpdateTitleAndText(itemData);
                    break;
                case (int)CommonDefine.Type_ItemView.ITEM_VIEW_TYPE_GAME_ADVANCED:
                case (int)CommonDefine.Type_ItemView.ITEM_VIEW_TYPE_GAME_SIMPLE:
                    ThumbInfoView.Instance.UpdateGameInfo(itemData);
                    break;
                // Unknown types get only a title. UpdateTitle has already hidden every item on the
                // second row.
                default:
                    ThumbInfoView.Instance.UpdateTitle(itemData.title);
                    break;
            }
            // Shown even when the updater displayed nothing on the second row.
            titleBg?.Show();
            infoBgLayout?.Show();
            SearchLogger.I("infobglayout show");
        }

        /// <summary>
        /// Shows up to three provider logos plus an optional more-count text, and sizes the strip
        /// to fit them. Each logo adds the logo size + 1 to the width. For example, with a logo
        /// size of 4, two logos and a more-count width of 3 give 5 + 5 + 3 = 13. The width is
        /// applied only when at least one logo was shown.
        /// </summary>
        private void UpdateMultiCpLogo(BaseModel model)
        {
            int unitW = 0;
            for (int i = 0; i < 3; i++)
            {
                if (model != null && model.logoIcon.Length > i)
                {
                    if (!String.IsNullOrEmpty(model.logoIcon[i]) && cpLogos.Count > i && cpLogos[i] != null)
                    {
                        cpLogos[i].ResourceReady -= ThumbInfoView_ResourceReady;
                        cpLogos[i].ResourceReady += ThumbInfoView_ResourceReady;

                        // The placeholder is chosen from the logo id: ids containing "tvp" get the
                        // TV Plus logo, ids containing "round" get the channel logo, and all
                        // others get the app logo.
                        if (model.logoIcon[i].Contains("tvp"))
                        {
                            cpLogos[i].ResourceUrl = ResourceManager.ICON_SEARCH_TVPLUS_DEFAULT_LOGO;
                        }
                        else if (model.logoIcon[i].Contains("round"))  //cp logo id is name-round.png
                        {
                            cpLogos[i].ResourceUrl = ResourceManager.GetIconSearchCHDefaultLogo();
                        }
                        else
                        {
                            cpLogos[i].ResourceUrl = ResourceManager.GetIconSearchAppDefaultLogo();
                        }
                        ImageDownloadManager.Instance.DownloadOnceOnImageBox(cpLogos[i], model.logoIcon[i]);
                        cpLogos[i].Show();
                        // One unit is added per logo to match the strip's ItemGap of 1.
                        unitW += CommonDefine.RESULT_INFO_CP_LOGO_UNIT_W_H + 1;//W+GAP
                        logocnt++;
                    }
                }
            }
            if (moreCountText != null && model != null && !String.IsNullOrEmpty(model.morecount))
            {
                moreCountText.Text = model.morecount;
                moreCountText.Show();
                unitW += moreCountText.UnitSizeWidth;
            }
            // If logocnt is zero, the strip keeps the reset width from HideElement and stays
            // hidden.
            if (cpLogoListBgLayout != null && logocnt > 0)
            {
                cpLogoListBgLayout.UnitSizeWidth = unitW;
                cpLogoListBgLayout.Show();
                FunctionProvider.Instance.UpdateLayout(cpLogoListBgLayout);
            }
        }
        /// <summary>
        /// Runs once per subscription for each provider logo. On a failed load it replaces the
        /// image with a placeholder chosen by the same substring rule that UpdateMultiCpLogo uses,
        /// applied to the box's current ResourceUrl.
        /// </summary>
        private void ThumbInfoView_ResourceReady(object sender, ResourceReadyEventArgs e)
        {
            var image = sender as ImageBox;
            if (image != null && image != null)
            {
                image.ResourceReady -= ThumbInfoView_ResourceReady;
                SearchLogger.Log("----- [" + image.Name + "]load STATUS=====[" + image.LoadingStatus + "], ResourceUrl=[" + image.ResourceUrl + "]");
                if (image.LoadingStatus == LoadingStatusTypes.Failed)
                {
                    if (image.ResourceUrl.Contains("tvp"))
                    {
                        image.ResourceUrl = ResourceManager.ICON_SEARCH_TVPLUS_DEFAULT_LOGO;
                    }
                    else if (image.ResourceUrl.Contains("round"))
                    {
                        image.ResourceUrl = ResourceManager.GetIconSearchCHDefaultLogo();
                    }
                    else
                    {
                        image.ResourceUrl = ResourceManager.GetIconSearchAppDefaultLogo();
                    }
                }
            }
        }

        /// <summary>
        /// Every type-specific updater starts here. Besides setting the text, it hides the whole
        /// second row and resets needdivider and logocnt, so the next fill starts empty.
        /// </summary>
        public void UpdateTitle(string text)
        {
            // The animation is started before the content is hidden and replaced.
            ViewAnimation.Instance.InfoAnimationPlay(titleText, infoBgLayout);

            HideElement();
            if (titleText != null)
            {
                // HTML entities in titles are decoded for display, so "Tom &amp; Jerry" shows as
                // "Tom & Jerry".
                titleText.Text = HttpUtility.HtmlDecode(text);
            }
        }

        /// <summary>
        /// Detaches both rows from their parent but keeps every widget alive, so ShowInfoView can
        /// attach them again.
        /// </summary>
        public void HideInfoView()
        {
            SearchLogger.Log("----- START HIDE ME -----");
            HideElement();
            if (infoBgLayout != null)
            {
                infoBgLayout.Unparent();
            }
            if (titleText != null)
            {
                titleText.Text = "";
                // titleBg is unparented inside the titleText check, so it relies on both having
                // been created together.
                titleBg.Unparent();
            }

            SearchLogger.Log("----- END HIDE ME -----");
        }

        /// <summary>
        /// Places divider[index] into basicInfoBgLayout at the current end of its children. Calling
        /// it just before adding an item is what puts the divider in front of that item. Indexes
        /// outside the list are ignored.
        /// </summary>
        private void AddDivider(int index)
        {
            if (divider != null && divider.Count > index)
            {
                if (divider[index] != null)
                {
                    basicInfoBgLayout.Add(divider[index]);
                }
            }
        }

        /// <summary>
        /// Stops the info animation, removes each image's load handler, then unparents, disposes
        /// and nulls every widget. Inner widgets go first and their containers go last. Every
        /// updater and GetSecondLineWidth dereferences these fields, so the instance cannot be used
        /// afterwards.
        /// </summary>
        public void DestroyInfoView()
        {
            SearchLogger.I("----- START KILL ME -----");
            ViewAnimation.Instance.InfoAnimationDestroy();
            if (imdbLogo != null)
            {
                imdbLogo.ResourceReady -= ImdbLogo_ResourceReady;
                imdbLogo.Unparent();
                imdbLogo.Dispose();
                imdbLogo = null;
            }
            if (imdbRatingScore != null)
            {
                imdbRatingScore.Unparent();
                imdbRatingScore.Dispose();
                imdbRatingScore = null;
            }
            if (discountIcon != null)
            {
                discountIcon.Unparent();
                discountIcon.Dispose();
                discountIcon = null;
            }
            if (discountText != null)
            {
                discountText.Unparent();
                discountText.Dispose();
                discountText = null;
            }
            if (priceText != null)
            {
                priceText.Unparent();
                priceText.Dispose();
                priceText = null;
            }
            if (channelNumText != null)
            {
                channelNumText.Unparent();
                channelNumText.Dispose();
                channelNumText = null;
            }
            if (moreCountText != null)
            {
                moreCountText.Unparent();
                moreCountText.Dispose();
                moreCountText = null;
            }
            // Each logo and list entry is assumed to be non-null here, unlike in HideElement,
            // which checks every entry.
            if (cpLogos.Count > 0)
            {
                for (int i = 0; i < cpLogos.Count; i++)
                {
                    cpLogos[i].ResourceReady -= ThumbInfoView_ResourceReady;
                    cpLogos[i].Unparent();
                    cpLogos[i].Dispose();
                    cpLogos[i] = null;
                }
                cpLogos.Clear();
            }
            if (hdr10Icon != null)
            {
                hdr10Icon.ResourceReady -= Hdr10Icon_ResourceReady;
                hdr10Icon.Unparent();
                hdr10Icon.Dispose();
                hdr10Icon = null;
            }
            if (imdbBgLayout != null)
            {
                imdbBgLayout.Unparent();
                imdbBgLayout.Dispose();
                imdbBgLayout = null;
            }
            if (cpLogoListBgLayout != null)
            {
                cpLogoListBgLayout.Unparent();
                cpLogoListBgLayout.Dispose();
                cpLogoListBgLayout = null;
            }

            if (divider != null && divider.Count > 0)
            {
                for (int i = 0; i < divider.Count; i++)
                {
                    divider[i].Unparent();
                    divider[i].Dispose();
                    divider[i] = null;
                }
                divider.Clear();
            }

            if (addtionalInfoText != null && addtionalInfoText.Count > 0)
            {
                for (int i = 0; i < addtionalInfoText.Count; i++)
                {
                    addtionalInfoText[i].Unparent();
                    addtionalInfoText[i].Dispose();
                    addtionalInfoText[i] = null;
                }
                addtionalInfoText.Clear();
            }
            if (basicInfoBgLayout != null)
            {
                basicInfoBgLayout.Unparent();
                basicInfoBgLayout.Dispose();
                basicInfoBgLayout = null;
            }
            if (infoBgLayout != null)
            {
                infoBgLayout.Unparent();
                infoBgLayout.Dispose();
                infoBgLayout = null;
            }
            if (titleText != null)
            {
                titleText.Unparent();
                titleText.Dispose();
                titleText = null;
            }
            if (titleBg != null)
            {
                titleBg.Unparent();
                titleBg.Dispose();
                titleBg = null;
            }
            SearchLogger.I("----- END KILL ME -----");
        }

        /// <summary>
        /// Creates only the widgets whose fields are null or whose lists are empty. The order of
        /// the Add calls fixes the order of children in each row, and the row layouts place those
        /// children from left to right.
        /// </summary>
        private void CreateInfoView()
        {
            SearchLogger.I("----- START DRAW ME -----");
            if (titleBg == null)
            {
                titleBg = new Layout(LayoutTypes.Flexible_Layout)
                {
                    Name = "titleBg",
                    UnitSizeHeight = NORMAL_TITLE_BG_H,
                    MinimumUnitSize = new UnitSize(40, NORMAL_TITLE_BG_H),
                    MaximumUnitSize = new UnitSize(176, NORMAL_TITLE_BG_H),
                    Focusable = false,         // Focusable Child View Only.
                };
                titleBg.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
                titleBg.LayoutParam.Align = Aligns.HCenter;
                titleBg.LayoutParam.Rearrange = RearrangeRules.Horizontal_Left;
            }

            if (titleText == null)
            {
                titleText = new TextBox("C_TextBoxSingleLine_01")
                {
                    Name = "titleText",
                    UnitSizeHeight = NORMAL_TITLE_H,
                    MinimumUnitSize = new UnitSize(40, NORMAL_TITLE_H),
                    MaximumUnitSize = new UnitSize(176, NORMAL_TITLE_H),
                    MultiLine = false,
                    HorizontalAlign = HorizontalAlignment.Begin,
                    VerticalAlign = VerticalAlignment.Center,
                    PointSize = Constant.T40,
                    TextWeight = "QuavilorOneUI_600",
                    ThemeTextColorChip = "CC_Basic1100",
                    OverflowOption = 5
                };
                titleText.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
                titleBg.Add(titleText);
            }

            if (infoBgLayout == null)
            {
                infoBgLayout = new Layout(LayoutTypes.Flexible_Layout)
                {
                    Name = "infoBgLayout",
                    UnitSizeHeight = INFO_CONTENT_H,
                    Focusable = false,         // Focusable Child View Only.
                };
                infoBgLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
                infoBgLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToChildren;
                infoBgLayout.LayoutParam.Align = Aligns.HCenter;
                // This gap of 2 is subtracted in the budget of UpdateBasicInfo and added in
                // GetSecondLineWidth.
                infoBgLayout.LayoutParam.ItemGap = 2;
                infoBgLayout.LayoutParam.Rearrange = RearrangeRules.Horizontal_Left;
            }

            if (cpLogoListBgLayout == null)
            {
                // Starts with the width of one logo plus gap. HideElement restores this value and
                // UpdateMultiCpLogo replaces it.
                cpLogoListBgLayout = new Layout(LayoutTypes.Flexible_Layout)
                {
                    Name = "cpLogoListBgLayout",
                    UnitSizeWidth = CommonDefine.RESULT_INFO_CP_LOGO_UNIT_W_H + 1,
                    Focusable = false,         // Focusable Child View Only.
                };
                cpLogoListBgLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fixed;
                cpLogoListBgLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
                cpLogoListBgLayout.LayoutParam.Align = Aligns.HCenter;
                cpLogoListBgLayout.LayoutParam.ItemGap = 1;
                cpLogoListBgLayout.LayoutParam.Rearrange = RearrangeRules.Horizontal_Left;
                // The strip is hidden until an update shows a logo, so an item without logos
                // starts its basic info at the left edge.
                cpLogoListBgLayout.Hide();
                infoBgLayout.Add(cpLogoListBgLayout);
            }

            if (cpLogos.Count == 0)
            {
                for (int i = 0; i < 3; i++)
                {
                    var image = new ImageBox("C_ImageBox_01")
                    {
                        Name = "cpLogos_" + i,
                        UnitSizeWidth = CommonDefine.RESULT_INFO_CP_LOGO_UNIT_W_H,
                        UnitSizeHeight = CommonDefine.RESULT_INFO_CP_LOGO_UNIT_W_H,
                        UseOverlayColor = false,
                        RoundCornerEnabled = true,
                        UnitCornerRadiusSizeType = UnitCornerRadiusSizeTypes.PIXEL_5_6,
                    };
                    cpLogos.Add(image);
                    cpLogoListBgLayout.Add(cpLogos[i]);
                    cpLogos[i].Hide();
                }
            }

            if (moreCountText == null)
            {
                moreCountText = new TextBox("C_TextBoxSingleLine_01")
                {
                    Name = "moreCountText",
                    UnitSizeWidth = 3,
                    UnitSizeHeight = 5,
                    MultiLine = false,
                    HorizontalAlign = HorizontalAlignment.Begin,
                    VerticalAlign = VerticalAlignment.Center,
                    PointSize = Constant.T24,
                    TextWeight = "QuavilorOneUI_500",
                    ThemeTextColorChip = "CC_Basic170",
                    OverflowOption = 3
                };
                cpLogoListBgLayout.Add(moreCountText);
                moreCountText.Hide();
            }

            // Its width policy is Custom and its width is read by GetSecondLineWidth.
            if (basicInfoBgLayout == null)
            {
                basicInfoBgLayout = new Layout(LayoutTypes.Flexible_Layout)
                {
                    Name = "basicInfoBgLayout",
                    Focusable = false,         // Focusable Child View Only.
                };
                basicInfoBgLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Custom;
                basicInfoBgLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
                basicInfoBgLayout.LayoutParam.Align = Aligns.HCenter;
                basicInfoBgLayout.LayoutParam.ItemGap = 0;
                basicInfoBgLayout.LayoutParam.Rearrange = RearrangeRules.Horizontal_Left;
                infoBgLayout.Add(basicInfoBgLayout);
            }

            if (channelNumText == null)
            {
                channelNumText = new TextBox("C_TextBoxSingleLine_01")
                {
                    Name = "channelNumText",
                    UnitSizeWidth = 1,
                    UnitSizeHeight = 5,
                    MultiLine = false,
                    HorizontalAlign = HorizontalAlignment.Begin,
                    VerticalAlign = VerticalAlignment.Center,
                    PointSize = Constant.T24,
                    TextWeight = "QuavilorOneUI_700",
                    ThemeTextColorChip = "CC_Basic1100",
                    OverflowOption = 3
                };
                basicInfoBgLayout.Add(channelNumText);
                channelNumText.Hide();
            }

            // The divider list must be filled before the AddDivider calls below. Otherwise those
            // calls find no entries and add nothing.
            if (divider.Count == 0)
            {
                for (int i = 0; i < 7; i++)
                {
                    var image = new ImageBox("C_ImageBox_01")
                    {
                        Name = "divider_" + i,
                        UnitSizeWidth = 4,
                        UnitSizeHeight = 4,
                        UseOverlayColor = false,
                        ResourceUrl = ResourceManager.ICON_SEARCH_DIVIDER
                    };
                    divider.Add(image);
                    divider[i].Hide();
                }
            }

            if (priceText == null)
            {
                priceText = new TextBox("C_TextBoxSingleLine_01")
                {
                    Name = "priceText",
                    UnitSizeWidth = 1,
                    UnitSizeHeight = 5,
                    MultiLine = false,
                    HorizontalAlign = HorizontalAlignment.Begin,
                    VerticalAlign = VerticalAlignment.Center,
                    PointSize = Constant.T24,
                    TextWeight = "QuavilorOneUI_700",
                    ThemeTextColorChip = "CC_Point190",
                    OverflowOption = 3
                };
                // Divider 0 is added just before the price, which places it between the channel
                // number and the price.
                AddDivider(0);
                basicInfoBgLayout.Add(priceText);
                priceText.Hide();
            }

            if (discountText == null)
            {
                discountText = new TextBox("C_TextBoxSingleLine_01")
                {
                    Name = "discountText",
                    UnitSizeWidth = 1,
                    UnitSizeHeight = 5,
                    MultiLine = false,
                    HorizontalAlign = HorizontalAlignment.Begin,
                    VerticalAlign = VerticalAlignment.Center,
                    PointSize = Constant.T20,
                    TextWeight = "QuavilorOneUI_600",
                    ThemeTextColorChip = "CC_Point590",
                    OverflowOption = 3,
                    UnitPadding = new Extents(1, 1, 0, 0),
                };
                basicInfoBgLayout.Add(discountText);
                discountText.Hide();
            }

            if (discountIcon == null)
            {
                discountIcon = new ImageBox("C_ImageBox_01")
                {
                    Name = "discountIcon",
                    UnitSizeWidth = 2,
                    UnitSizeHeight = 4,
                    UseOverlayColor = false,
                    ResourceUrl = ResourceManager.ICON_SEARCH_DISCOUNT_DOWN_ARROW
                };
                basicInfoBgLayout.Add(discountIcon);
                discountIcon.Hide();
            }

            if (addtionalInfoText.Count == 0)
            {
                for (int i = 0; i < 4; i++)
                {
                    var text = new TextBox("C_TextBoxSingleLine_01")
                    {
                        Name = "addtionalInfoText_" + i,
                        UnitSizeWidth = 1,
                        UnitSizeHeight = 5,
                        MultiLine = false,
                        HorizontalAlign = HorizontalAlignment.Begin,
                        VerticalAlign = VerticalAlignment.Center,
                        PointSize = Constant.T24,
                        TextWeight = "QuavilorOneUI_500",
                        ThemeTextColorChip = "CC_Basic170",
                        OverflowOption = 3
                    };
                    // Each additional text gets its own divider just before it. Texts use dividers
                    // 1 to 4, which is why the HDR10 icon and the IMDb group use 5 and 6.
                    AddDivider(i + 1);
                    addtionalInfoText.Add(text);
                    basicInfoBgLayout.Add(addtionalInfoText[i]);
                    addtionalInfoText[i].Hide();
                }
            }

            if (hdr10Icon == null)
            {
                hdr10Icon = new ImageBox("C_ImageBox_01")
                {
                    Name = "hdr10Icon",
                    UnitSizeWidth = 18,
                    UnitSizeHeight = 4,
                    UseOverlayColor = false,
                    ResourceUrl = ""
                };

                AddDivider(5);
                basicInfoBgLayout.Add(hdr10Icon);
                hdr10Icon.Hide();
            }

            // The IMDb group holds the logo and the score side by side with a gap of 1, and is
            // shown or hidden as one unit.
            if (imdbBgLayout == null)
            {
                imdbBgLayout = new Layout(LayoutTypes.Flexible_Layout)
                {
                    Name = "imdbBgLayout",
                    Focusable = false,         // Focusable Child View Only.
                    UnitSizeWidth = 16
                };
                imdbBgLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToChildren;
                imdbBgLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
                imdbBgLayout.LayoutParam.Align = Aligns.HCenter;
                imdbBgLayout.LayoutParam.ItemGap = 1;
                imdbBgLayout.LayoutParam.Rearrange = RearrangeRules.Horizontal_Left;
                AddDivider(6);
                basicInfoBgLayout.Add(imdbBgLayout);
                imdbBgLayout.Hide();
            }

            if (imdbLogo == null)
            {
                imdbLogo = new ImageBox("C_ImageBox_01")
                {
                    Name = "imdbLogo",
                    UnitSizeWidth = 8,
                    UnitSizeHeight = 4,
                    UseOverlayColor = false,
                    ResourceUrl = ""
                };
                imdbBgLayout.Add(imdbLogo);
            }

            if (imdbRatingScore == null)
            {
                imdbRatingScore = new TextBox("C_TextBoxSingleLine_01")
                {
                    Name = "imdbRatingScore",
                    UnitSizeWidth = 5,
                    UnitSizeHeight = 5,
                    MultiLine = false,
                    HorizontalAlign = HorizontalAlignment.Begin,
                    VerticalAlign = VerticalAlignment.Center,
                    PointSize = Constant.T24,
                    TextWeight = "QuavilorOneUI_700",
                    ThemeTextColorChip = "CC_Basic1100",
                    OverflowOption = 3
                };
                imdbBgLayout.Add(imdbRatingScore);
            }

            SearchLogger.I("----- END DRAW ME -----");
        }


        /// <summary>
        /// Returns the second row to its empty state: counters are reset, logo images are cleared,
        /// the strip goes back to one-logo width, and every item and divider is hidden. Title
        /// widgets are left untouched.
        /// </summary>
        private void HideElement()
        {
            needdivider = false;
            logocnt = 0;
            if (cpLogos.Count > 0)
            {
                for (int i = 0; i < cpLogos.Count; i++)
                {
                    if (cpLogos[i] != null)
                    {
                        // Clearing the URL keeps a previous item's logo from appearing again when
                        // that box is shown later.
                        cpLogos[i].ResourceUrl = "";
                        cpLogos[i].Hide();
                    }
                }
            }
            if (moreCountText != null)
            {
                moreCountText.Hide();
            }
            if (cpLogoListBgLayout != null)
            {
                // Restores the width that the budget in UpdateBasicInfo subtracts when no logos
                // are drawn.
                cpLogoListBgLayout.UnitSizeWidth = CommonDefine.RESULT_INFO_CP_LOGO_UNIT_W_H + 1;
                cpLogoListBgLayout.Hide();
            }
            if (channelNumText != null)
            {
                channelNumText.Hide();
            }
            if (discountIcon != null)
            {
                discountIcon.Hide();
            }
            if (discountText != null)
            {
                discountText.Hide();
            }
            if (priceText != null)
            {
                priceText.Hide();
            }
            if (hdr10Icon != null)
            {
                hdr10Icon.Hide();
            }
            if (imdbBgLayout != null)
            {
                imdbBgLayout.Hide();
            }
            if (divider != null && divider.Count > 0)
            {
                for (int i = 0; i < divider.Count; i++)
                {
                    if (divider[i] != null)
                    {
                        divider[i].Hide();
                    }
                }
            }
            if (addtionalInfoText != null && addtionalInfoText.Count > 0)
            {
                for (int i = 0; i < addtionalInfoText.Count; i++)
                {
                    if (addtionalInfoText[i] != null)
                    {
                        addtionalInfoText[i].Hide();
                    }
                }
            }
        }
        /// <summary>
        /// Used for search history, recommendations, the setup guide and similar items, which show
        /// a title and basic info without logos.
        /// </summary>
        public void UpdateTitleAndText(BaseModel model)
        {
            UpdateTitle(model.title);
            UpdateBasicInfo(model);
            FunctionProvider.Instance.UpdateLayout(infoBgLayout);
        }
        /// <summary>
        /// Games show logos like video items, so the strip width is set before the basic-info
        /// budget is computed.
        /// </summary>
        public void UpdateGameInfo(BaseModel model)
        {
            UpdateTitle(model.title);
            UpdateMultiCpLogo(model);
            UpdateBasicInfo(model);
            FunctionProvider.Instance.UpdateLayout(infoBgLayout);
        }
    }
}
