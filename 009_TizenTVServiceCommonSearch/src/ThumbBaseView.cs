/*
 * A search-result thumbnail tile that shows an item's image and, whenever no real image is
 * displayed, a text overlay (a centred title, or a channel name and number) drawn over the
 * placeholder. BindItemView is the entry point: it detaches the previous item's overlay, sizes the
 * tile from the item's aspect ratio, builds the overlay views lazily and then either loads the
 * item's image or falls back to a default thumbnail. The field loadRealImageFlag ties the parts
 * together: while it is false the overlay is shown, focus gain and loss hide and re-show it, and a
 * failed image load sets it back to false. Hovering opens or closes a floating info toast, and
 * focus gained from a remote control updates a shared info view. DisposeImageItem releases every
 * overlay view and detaches the focus and image-loading handlers.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.NUI.BaseComponents;
using Tizen.NUI;

namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// Image tile for one search result; subclasses can change the image path, the width rule and
    /// the page-ready check through the virtual members below.
    /// </summary>
    internal class ThumbBaseView : ImageTileBasic
    {
        /// <summary>
        /// Unit width for each supported aspect ratio, read by GetThumbnailWidth; a ratio not
        /// listed here makes the indexer throw KeyNotFoundException.
        /// </summary>
        public static readonly Dictionary<Types.ImageRatio, int> thumbnailWidth = new Dictionary<Types.ImageRatio, int>
        {
            { Types.ImageRatio.TYPE_1_1, CommonDefine.RESULT_ITEM_UNIT_1_1_W },
            { Types.ImageRatio.TYPE_2_3, CommonDefine.RESULT_ITEM_UNIT_2_3_W },
            { Types.ImageRatio.TYPE_16_9, CommonDefine.RESULT_ITEM_UNIT_16_9_W }
        };
        /// <summary>
        /// data
        /// </summary>
        protected BaseModel itemData;
        /// <summary>
        /// True while the tile expects its own image to load; false when a placeholder, the
        /// content-lock image or a default thumbnail is shown, which is when the title overlay
        /// should be visible.
        /// </summary>
        protected bool loadRealImageFlag;

        /// <summary>
        /// Starts as a 16:9 tile, takes no focus of its own and uses none of the default focus or
        /// select motions, and listens for hover and focus changes.
        /// </summary>
        public ThumbBaseView(string preset = "C_ImageTileBasic_01")
            : base(preset = "C_ImageTileBasic_01")
        {
            // Initial size only; BindItemView replaces the width according to the bound item's
            // ratio.
            UnitSizeWidth = CommonDefine.RESULT_ITEM_UNIT_16_9_W;
            UnitSizeHeight = CommonDefine.RESULT_ITEM_UNIT_H;

            // These handlers are removed again in DisposeImageItem.
            FocusGained += Tile_FocusGained;
            FocusLost += Tile_FocusLost;

            DefaultFocusMotionEnabled = false;
            DefaultSelectMotionEnabled = false;
            Focusable = false;

            this.HoverEvent += ThumbBaseView_HoverEvent;
            // Fill scaling stretches the image to the tile bounds, so every ratio entry in
            // thumbnailWidth fills its tile completely.
            if (GetElement("MainImage") is ImageBox mainImage)
            {
                mainImage.ScaleType = ImageBox.ScaleTypes.Fill;
            }
        }

        /// <summary>
        /// Opens the info toast while the pointer is down or moving over a bound tile, and closes
        /// it when the hover finishes, is interrupted or leaves. The handler does nothing unless
        /// the sender is a ThumbBaseView with data bound.
        /// </summary>
        private bool ThumbBaseView_HoverEvent(object source, View.HoverEventArgs e)
        {
            SearchLogger.Log("e.Hover.GetState(0) :　" + e.Hover.GetState(0).ToString());
            ThumbBaseView view = source as ThumbBaseView;
            if (view != null && view.itemData != null)
            {
                if (e.Hover.GetState(0) == PointStateType.Down || e.Hover.GetState(0) == PointStateType.Motion)
                {
                    ShowInfoToast();
                }
                else if (e.Hover.GetState(0) == PointStateType.Finished || e.Hover.GetState(0) == PointStateType.Interrupted || e.Hover.GetState(0) == PointStateType.Leave)
                {
                    SearchLogger.Log("title : " + view.itemData.title);
                    ThumbInfoToastView.Instance.HideInfo();
                }
            }
            // Returning false leaves the hover event unconsumed, so it can still reach other
            // handlers.
            return false;
        }
        /// <summary>
        /// Shows the shared info toast for this item at the tile's screen position; itemData must
        /// already be bound because its title is read without a null check.
        /// </summary>
        public void ShowInfoToast()
        {
            SearchLogger.Log("title : " + itemData.title);
            // The screen X is converted from pixels to units and compared with the tile's right
            // edge plus 4 units. When that passes SCREEN_W, the tile is cut off on the right, so 0
            // is passed instead of the tile width as the last argument.
            if (DisplayMetrics.Instance.PixelToUnit((int)ScreenPosition.X) + UnitSizeWidth + 4 > CommonDefine.SCREEN_W) // right edge
            {
                SearchLogger.Log("item not fully show!");
                ThumbInfoToastView.Instance.ShowInfo(ScreenPosition, itemData, 0);
            }
            else
            {
                ThumbInfoToastView.Instance.ShowInfo(ScreenPosition, itemData, UnitSizeWidth);
            }
        }

        /// <summary>
        /// After focus leaves, the title overlay comes back, but only for tiles that show a
        /// placeholder or default image.
        /// </summary>
        private void Tile_FocusLost(object sender, EventArgs e)
        {
            if (sender as ImageTileBasic == null)
            {
                return;
            }
            // A tile that is loading or showing its real image keeps the overlay hidden.
            if (loadRealImageFlag == false)
            {
                ShowTitleOnThumb();
            }
            SearchLogger.Log("----- focus out item Title = " + itemData?.title);
        }

        /// <summary>
        /// Focus hides the overlay on placeholder tiles, mirroring Tile_FocusLost.
        /// </summary>
        private void Tile_FocusGained(object sender, EventArgs e)
        {
            if (sender as ImageTileBasic == null)
            {
                return;
            }
            if (loadRealImageFlag == false)
            {
                HideTitleOnThumb();
            }
            SearchLogger.Log("----- focus in item Title = " + itemData?.title);
            // The shared info view is only updated when the last input came from the remote
            // control, so pointer focus leaves it unchanged.
            if (CommonFunction.IsLastInputDeviceRemoteControl())
            {
                ThumbInfoView.Instance.UpdateInfo(itemData);
            }
        }

        /// <summary>
        /// Binds a model to this tile; it can be called again on the same tile to reuse it for
        /// another item.
        /// </summary>
        public virtual void BindItemView(BaseModel model)
        {
            SearchLogger.Log("");
            // This has to run before the URL is cleared: HideTitleOnThumb decides which channel
            // layout to detach by comparing MainImageResourceURL with CONTENTLOCK.
            HideTitleOnThumb();
            // The handler is removed before it may be added again below, so repeated binds never
            // leave it attached twice and firing twice per status change.
            MainImageReceivedLoadingState -= MainImageLoadingStatusChangedEvent;
            MainImageResourceURL = "";
            itemData = model;
            // A null model leaves the tile with an empty image URL and its overlays hidden.
            if (itemData == null)
            {
                SearchLogger.Log("-----error itemData == null !!!!!!!!!!!!!!!!!!!!!!!!!!! return !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");

                return;
            }

            // The width must be set before AddTitleOnThumb and AddCHNumberNameOnThumb, because
            // they size their views from UnitSizeWidth.
            UnitSizeWidth = GetThumbnailWidth(itemData.thumbnailRatioType);
            AddTitleOnThumb();

            string imagePath = GetMainImagePath();
            try
            {
                // View types 3 and 5 get the channel name and number overlay; any exception while
                // building it is logged and the bind goes on.
                if (itemData.itemViewType == 3 || itemData.itemViewType == 5) // add cn and number on thumbnail
                {
                    AddCHNumberNameOnThumb();
                }
            }
            catch (Exception e)
            {
                SearchLogger.Log("-------------------------------------------------------- error : " + e);
            }
            // A non-empty path is loaded as the real image, with the loading handler attached
            // first so a failure can switch to a default thumbnail.
            if (!string.IsNullOrWhiteSpace(imagePath))
            {
                loadRealImageFlag = true;
                MainImageReceivedLoadingState += MainImageLoadingStatusChangedEvent;
                MainImageResourceURL = imagePath;
                // The content-lock image and any path that CheckDefaultImage reports as a default
                // image are not real content. The flag goes back to false and the overlay is shown
                // at once, so focus changes toggle it as on any placeholder.
                if (MainImageResourceURL == ResourceManager.CONTENTLOCK || FunctionProvider.CheckDefaultImage(imagePath))
                {
                    loadRealImageFlag = false;  // set flag so that no failed can be called
                    ShowTitleOnThumb();
                }
            }
            else
            {
                // With no path, ShowTitleOnThumb runs while the URL is still the empty string set
                // above, so the lock branch is not taken. The default layout or the centred title
                // is used, and only afterwards is a default thumbnail assigned.
                loadRealImageFlag = false;
                ShowTitleOnThumb();
                MainImageResourceURL = ResourceManager.GetDefaultThumbnailSequentially();
            }

            SearchLogger.Log("-----title[" + itemData.title + "]" +
                                        "-----this.UnitSizeWidth[" + UnitSizeWidth + "]" +
                                        "-----MainImageResourceURL[" + MainImageResourceURL + "]");
            // UpdateLayout is necessary here for rearranging title on thumbnails
            FunctionProvider.Instance.UpdateLayout(this, "BindItemView title = " + itemData.title);
        }

        /// <summary>
        /// Subclasses can override this to load a different image than the model's imagePath.
        /// </summary>
        protected virtual string GetMainImagePath()
        {
            return itemData.imagePath;
        }

        /// <summary>
        /// Width lookup that subclasses can replace; the base version throws for a ratio missing
        /// from thumbnailWidth.
        /// </summary>
        protected virtual int GetThumbnailWidth(Types.ImageRatio thumbnailRatioType)
        {
            return thumbnailWidth[thumbnailRatioType];
        }

        /// <summary>
        /// Single-line title drawn over the placeholder; it stays attached and is shown or hidden
        /// only through its opacity.
        /// </summary>
        protected TextBox centerTitleText;
        private void AddTitleOnThumb()
        {
            // Created once per tile, invisible at opacity 0, and vertically centred. Taking the
            // item height 5 as an example, a tile 40 units wide gets a box 36 wide at X 2, leaving
            // a 2-unit margin on each side.
            if (centerTitleText == null)
            {
                centerTitleText = new TextBox("C_TextBoxSingleLine_01")
                {
                    Name = "defaultTitleText",
                    UnitSizeWidth = UnitSizeWidth - 4,
                    UnitSizeHeight = 5,
                    UnitPositionY = (UnitSizeHeight - 5) / 2,
                    UnitPositionX = 2,
                    MultiLine = false,
                    HorizontalAlign = HorizontalAlignment.Center,
                    VerticalAlign = VerticalAlignment.Center,
                    PointSize = Constant.T24,
                    TextWeight = "QuavilorOneUI_600",
                    ThemeTextColorChip = "CC_Basic1100",
                    OverflowOption = OverflowOptionTypes.WrapWithEllipsis,
                    Opacity = 0.0f
                };
                this.Add(centerTitleText);
            }
            // Width and text are refreshed on every bind because the tile width can change with
            // the new item's ratio; Show alone does not make the text visible while its opacity is
            // 0.
            if (centerTitleText != null && itemData != null)
            {
                centerTitleText.UnitSizeWidth = UnitSizeWidth - 4;
                centerTitleText.Text = itemData.title;
                centerTitleText.Show();
            }
        }

        /// <summary>
        /// Two overlay trees for channel items: the lock tree is used over the content-lock image,
        /// and the default tree over any other image. Both are built by AddCHNumberNameOnThumb,
        /// attached by ShowTitleOnThumb, and detached by HideTitleOnThumb.
        /// </summary>
        private Layout defaultCHTextLayout = null;
        private Layout defaultCHNameLayout = null;
        private TextBox defaultCHName = null;
        private Layout defaultCHNumberLayout = null;
        private TextBox defaultCHNumber = null;
        private Layout lockCHTextLayout = null;
        private Layout lockCHNumberLayout = null;
        private TextBox lockCHNumber = null;
        private Layout lockCHNameLayout = null;
        private TextBox lockCHName = null;
        /// <summary>
        /// Builds the missing parts of both channel overlay trees, leaving the outer layouts hidden
        /// and not yet added to the tile. Sizes come from UnitSizeWidth only at creation, so a view
        /// built earlier keeps its first width on later binds.
        /// </summary>
        private void AddCHNumberNameOnThumb()
        {
            try
            {
                // The lock row is 5 units high and sits at Y = height - 10, a 5-unit band just
                // above the bottom 5 units of the tile.
                if (lockCHTextLayout == null)     // for lock signal
                {
                    lockCHTextLayout = new Layout(LayoutTypes.HorizontalLayout)
                    {
                        Name = "lockCHTextLayout",
                        UnitSizeWidth = UnitSizeWidth - 4,
                        UnitSizeHeight = 5,
                        UnitPositionX = 2,
                        UnitPositionY = UnitSizeHeight - 5 - 5,
                        Focusable = false
                    };
                    lockCHTextLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
                    lockCHTextLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
                    lockCHTextLayout.LayoutParam.Align = Aligns.VerticalCenter;
                    lockCHTextLayout.LayoutParam.ItemGap = 2;
                    lockCHTextLayout.LayoutParam.Rearrange = RearrangeRules.WidthFirstRearrange;
                    lockCHTextLayout.Hide();
                }
                if (lockCHNumberLayout == null)
                {
                    // The number part wraps to its 8-unit text box, which is end-aligned so the
                    // number ends right at the 2-unit gap before the name.
                    lockCHNumberLayout = new Layout(LayoutTypes.HorizontalLayout)
                    {
                        Name = "lockCHNumberLayout",
                        UnitSizeHeight = 5,
                        Focusable = false
                    };
                    lockCHNumberLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.WrapToChildren;
                    lockCHNumberLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
                    lockCHNumberLayout.LayoutParam.Align = Aligns.VerticalCenter;
                    lockCHTextLayout.LayoutParam.Rearrange = RearrangeRules.WidthFirstRearrange;
                    lockCHTextLayout.Add(lockCHNumberLayout);
                }
                if (lockCHNumber == null)
                {
                    lockCHNumber = new TextBox("C_TextBoxSingleLine_01")
                    {
                        Name = "lockCHNumber",
                        UnitSizeWidth = 8,
                        UnitSizeHeight = 5,
                        MultiLine = false,
                        HorizontalAlign = HorizontalAlignment.End,
                        VerticalAlign = VerticalAlignment.Center,
                        PointSize = Constant.T24,
                        TextWeight = "QuavilorOneUI_600",
                        OverflowOption = OverflowOptionTypes.WrapWithoutEllipsis,
                    };
                    lockCHNumber.ThemeColor["TextColor"].ColorChip = "CC_Basic180";
                    lockCHNumberLayout.Add(lockCHNumber);
                }
                // The name part takes half of the row width minus the 2-unit item gap; for a row
                // 36 wide that gives (36 - 2) / 2 = 17 units.
                if (lockCHNameLayout == null)
                {
                    lockCHNameLayout = new Layout(LayoutTypes.HorizontalLayout)
                    {
                        Name = "lockCHNameLayout",
                        UnitSizeWidth = (lockCHTextLayout.UnitSizeWidth - 2) / 2,
                        UnitSizeHeight = 5,
                        Focusable = false
                    };
                    lockCHNameLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParentProportional;
                    lockCHNameLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
                    lockCHNameLayout.LayoutParam.Align = Aligns.VerticalCenter;
                    lockCHTextLayout.LayoutParam.Rearrange = RearrangeRules.WidthFirstRearrange;
                    lockCHTextLayout.Add(lockCHNameLayout);
                }
                if (lockCHName == null)
                {
                    lockCHName = new TextBox("C_TextBoxSingleLine_01")
                    {
                        Name = "lockCHName",
                        UnitSizeWidth = (lockCHTextLayout.UnitSizeWidth - 2) / 2,
                        UnitSizeHeight = 5,
                        MultiLine = false,
                        HorizontalAlign = HorizontalAlignment.Begin,
                        VerticalAlign = VerticalAlignment.Center,
                        PointSize = Constant.T24,
                        TextWeight = "QuavilorOneUI_700",
                        OverflowOption = OverflowOptionTypes.WrapWithEllipsis,
                    };
                    lockCHName.ThemeColor["TextColor"].ColorChip = "CC_Basic1100";
                    lockCHNameLayout.Add(lockCHName);
                }
                // Lays out the lock row now so it already has its geometry when ShowTitleOnThumb
                // attaches it.
                FunctionProvider.Instance.UpdateLayout(lockCHTextLayout, "");

                // The default block is 12 units high and centred vertically at Y = (height - 12) /
                // 2. It stacks a 7-unit name row over a 6-unit number row.
                if (defaultCHTextLayout == null)
                {
                    defaultCHTextLayout = new Layout(LayoutTypes.VerticalLayout)
                    {
                        Name = "defaultCHTextLayout",
                        UnitSizeWidth = UnitSizeWidth - 4,
                        UnitSizeHeight = 12,
                        UnitPositionX = 2,
                        UnitPositionY = (UnitSizeHeight - 12) / 2,
                        Focusable = false
                    };
                    defaultCHTextLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
                    defaultCHTextLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
                    defaultCHTextLayout.LayoutParam.Align = Aligns.BottomBegin;
                    // The -1 gap overlaps the rows by one unit, so 7 + 6 - 1 = 12 matches the
                    // block height exactly.
                    defaultCHTextLayout.LayoutParam.ItemGap = -1;
                    defaultCHTextLayout.Hide();
                }
                if (defaultCHNameLayout == null)
                {
                    defaultCHNameLayout = new Layout(LayoutTypes.VerticalLayout)
                    {
                        Name = "defaultCHNameLayout",
                        UnitSizeWidth = UnitSizeWidth - 4,
                        UnitSizeHeight = 7,
                        Focusable = false
                    };
                    defaultCHNameLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
                    defaultCHNameLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
                    defaultCHNameLayout.LayoutParam.Align = Aligns.BottomBegin;
                    defaultCHTextLayout.Add(defaultCHNameLayout);
                }
                if (defaultCHName == null)
                {
                    defaultCHName = new TextBox("C_TextBoxSingleLine_01")
                    {
                        Name = "defaultCHName",
                        UnitSizeWidth = UnitSizeWidth - 4,
                        UnitSizeHeight = 7,
                        MultiLine = false,
                        HorizontalAlign = HorizontalAlignment.Center,
                        VerticalAlign = VerticalAlignment.Center,
                        PointSize = Constant.T36,
                        TextWeight = "QuavilorOneUI_700",
                        OverflowOption = OverflowOptionTypes.WrapWithEllipsis,
                    };
                    defaultCHName.ThemeColor["TextColor"].ColorChip = "CC_Basic1100";
                    defaultCHNameLayout.Add(defaultCHName);
                }
                if (defaultCHNumberLayout == null)
                {
                    defaultCHNumberLayout = new Layout(LayoutTypes.VerticalLayout)
                    {
                        Name = "defaultCHNumberLayout",
                        UnitSizeWidth = UnitSizeWidth - 4,
                        UnitSizeHeight = 6,
                        Focusable = false
                    };
                    defaultCHNumberLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
                    defaultCHNumberLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
                    defaultCHNumberLayout.LayoutParam.Align = Aligns.BottomBegin;
                    defaultCHTextLayout.Add(defaultCHNumberLayout);
                }
                if (defaultCHNumber == null)
                {
                    defaultCHNumber = new TextBox("C_TextBoxSingleLine_01")
                    {
                        Name = "defaultCHNumber",
                        UnitSizeWidth = UnitSizeWidth - 4,
                        UnitSizeHeight = 6,
                        MultiLine = false,
                        HorizontalAlign = HorizontalAlignment.Center,
                        VerticalAlign = VerticalAlignment.Center,
                        PointSize = Constant.T24,
                        TextWeight = "QuavilorOneUI_600",
                        OverflowOption = OverflowOptionTypes.WrapWithEllipsis,
                    };
                    defaultCHNumber.ThemeColor["TextColor"].ColorChip = "CC_Basic180";
                    defaultCHNumberLayout.Add(defaultCHNumber);
                }
                // Any failure while building either tree is logged, and the views created before
                // the failure are kept for the next call.
                FunctionProvider.Instance.UpdateLayout(defaultCHTextLayout, "");
            }
            catch (Exception e)
            {
                SearchLogger.Log("-------------------------------------------------------- error : " + e);
            }
        }

        protected long curTime;
        protected long startTime;
        protected long endTime;
        protected TextBox textBoxYoutube;
        protected Timer progressTimer;
        protected ProgressBarStack progressBarStack;
        /// <summary>
        /// Makes the overlay visible for the current item. Channel items (types 3 and 5) get the
        /// lock row or the default block depending on whether the URL is currently the content-lock
        /// image. Other items make the centred title opaque.
        /// </summary>
        private void ShowTitleOnThumb()
        {
            try
            {
                if (itemData == null)
                {
                    SearchLogger.Log("-----error itemData == null !!!!!!!!!!!!!!!!!!!!!!!!!!! return !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
                    return;
                }
                if (itemData.itemViewType == 3 || itemData.itemViewType == 5) // add cn and number on thumbnail
                {
                    // The lock row is used only when all three of its parts exist, which requires
                    // AddCHNumberNameOnThumb to have run for this tile.
                    if (MainImageResourceURL == ResourceManager.CONTENTLOCK)
                    {
                        if (lockCHTextLayout != null && lockCHName != null && lockCHNumber != null)
                        {
                            // The first addtext entry is the channel name; an empty or null list
                            // throws here and is caught and logged below, leaving the overlay
                            // unshown.
                            lockCHName.Text = itemData.addtext[0];
                            lockCHNumber.Text = itemData.channeNo;
                            FunctionProvider.Instance.UpdateLayout(lockCHTextLayout, "");
                            this.Add(lockCHTextLayout);
                            lockCHTextLayout.Show();
                        }
                    }
                    else
                    {
                        if (defaultCHTextLayout != null && defaultCHName != null && defaultCHNumber != null)
                        {
                            defaultCHName.Text = itemData.addtext[0];
                            defaultCHNumber.Text = itemData.channeNo;
                            // The layout is added again on each show because HideTitleOnThumb
                            // unparents it on each hide.
                            this.Add(defaultCHTextLayout);
                            defaultCHTextLayout.Show();
                        }
                    }
                }
                else
                {
                    if (centerTitleText != null)
                    {
                        if (MainImageResourceURL == ResourceManager.CONTENTLOCK)
                        {
                            // Over the lock image the title moves down to the same bottom band as
                            // the lock row: with a 5-unit box it lands at height - 10. Otherwise
                            // it returns to the vertical centre.
                            centerTitleText.UnitPositionY = UnitSizeHeight - centerTitleText.UnitSizeHeight - 5;
                        }
                        else
                        {
                            centerTitleText.UnitPositionY = (UnitSizeHeight - 5) / 2;
                        }
                        centerTitleText.Opacity = 1.0f;
                    }
                }
            }
            catch (Exception e)
            {
                SearchLogger.Log("-------------------------------------------------------- error : " + e);
            }

        }

        /// <summary>
        /// Reverses ShowTitleOnThumb. The channel layout that is detached is chosen by the current
        /// URL, so it must be called before that URL changes.
        /// </summary>
        private void HideTitleOnThumb()
        {
            try
            {
                if (itemData != null)
                {
                    if (itemData.itemViewType == 3 || itemData.itemViewType == 5)
                    {
                        if (MainImageResourceURL == ResourceManager.CONTENTLOCK)
                        {
                            if (lockCHTextLayout != null)
                            {
                                lockCHTextLayout.Unparent();
                                lockCHTextLayout.Hide();
                            }
                        }
                        else
                        {
                            if (defaultCHTextLayout != null)
                            {
                                defaultCHTextLayout.Unparent();
                                defaultCHTextLayout.Hide();
                            }
                        }
                    }
                }
                // The centred title is faded out for every item type, including channel items,
                // which never make it visible.
                if (centerTitleText != null)
                {
                    centerTitleText.Opacity = 0.0f;
                }
            }
            catch (Exception e)
            {
                SearchLogger.Log("-------------------------------------------------------- error : " + e);
            }
        }

        /// <summary>
        /// Unparents and disposes every overlay view, text boxes before their layouts, and clears
        /// each field so a later bind rebuilds them. It also detaches the focus and loading
        /// handlers, so focus no longer toggles the overlay afterwards.
        /// </summary>
        public virtual void DisposeImageItem()
        {
            SearchLogger.Log("");
            if (centerTitleText != null)
            {
                centerTitleText.Unparent();
                centerTitleText.Dispose();
                centerTitleText = null;
            }
            if (lockCHName != null)
            {
                lockCHName.Unparent();
                lockCHName.Dispose();
                lockCHName = null;
            }
            if (lockCHNameLayout != null)
            {
                lockCHNameLayout.Unparent();
                lockCHNameLayout.Dispose();
                lockCHNameLayout = null;
            }
            if (lockCHNumber != null)
            {
                lockCHNumber.Unparent();
                lockCHNumber.Dispose();
                lockCHNumber = null;
            }
            if (lockCHNumberLayout != null)
            {
                lockCHNumberLayout.Unparent();
                lockCHNumberLayout.Dispose();
                lockCHNumberLayout = null;
            }
            if (lockCHTextLayout != null)
            {
                lockCHTextLayout.Unparent();
                lockCHTextLayout.Dispose();
                lockCHTextLayout = null;
            }
            if (defaultCHNumber != null)
            {
                defaultCHNumber.Unparent();
                defaultCHNumber.Dispose();
                defaultCHNumber = null;
            }
            if (defaultCHNumberLayout != null)
            {
                defaultCHNumberLayout.Unparent();
                defaultCHNumberLayout.Dispose();
                defaultCHNumberLayout = null;
            }
            if (defaultCHName != null)
            {
                defaultCHName.Unparent();
                defaultCHName.Dispose();
                defaultCHName = null;
            }
            if (defaultCHNameLayout != null)
            {
                defaultCHNameLayout.Unparent();
                defaultCHNameLayout.Dispose();
                defaultCHNameLayout = null;
            }
            if (defaultCHTextLayout != null)
            {
                defaultCHTextLayout.Unparent();
                defaultCHTextLayout.Dispose();
                defaultCHTextLayout = null;
            }
            // Removing handlers that were already removed is harmless for C# events, so calling
            // this twice does not throw here.
            FocusGained -= Tile_FocusGained;
            FocusLost -= Tile_FocusLost;
            MainImageReceivedLoadingState -= MainImageLoadingStatusChangedEvent;
        }

        /// <summary>
        /// Receives every main-image status change. Only Failed changes state, while
        /// CheckMainPageReady runs for every status; itemData must be non-null because its title is
        /// read directly.
        /// </summary>
        private void MainImageLoadingStatusChangedEvent(object sender, ImageBox.LoadingStatusTypes e)
        {
            SearchLogger.I("MAIN image loading STATUS=====[" + e + "], TITLE=[" + itemData.title + "]");
            // On failure the tile falls back to a default thumbnail and shows its overlay. Setting
            // the URL before ShowTitleOnThumb makes the overlay choice compare against the default
            // thumbnail rather than the failed path.
            if (e == ImageBox.LoadingStatusTypes.Failed)
            {
                SearchLogger.Log("-----LOAD FAILED TITLE=[" + itemData.title + "]" +
                                            "THUMBNAIL URL=[" + (sender as ImageTileBasic)?.MainImageResourceURL + "]");
                loadRealImageFlag = false;
                MainImageResourceURL = ResourceManager.GetDefaultThumbnailSequentially();
                ShowTitleOnThumb();
            }
            CheckMainPageReady();
        }

        /// <summary>
        /// Runs the same fallback as a real load failure, with a null sender so the logged URL is
        /// empty.
        /// </summary>
        public void MarkAsFailed()
        {
            MainImageLoadingStatusChangedEvent(null, ImageBox.LoadingStatusTypes.Failed);
        }

        /// <summary>
        /// Hook called after each loading status change; the base class does nothing.
        /// </summary>
        protected virtual void CheckMainPageReady()
        {
            // Nothing
        }


        /// <summary>
        /// Shows the InfoTray element with the locked icon when lockFlag is true. When it is false
        /// the tray is hidden and its icon list is left unchanged.
        /// </summary>
        protected void UpdateLockIcon(bool lockFlag)
        {
            if (lockFlag)
            {
                InfoTrayResourceURLList = new List<string>() { ResourceManager.ICON_LOCKED };
                (GetElement("InfoTray") as InfoTray)?.Show();
            }
            else
            {
                (GetElement("InfoTray") as InfoTray)?.Hide();
            }
        }
    }
}
