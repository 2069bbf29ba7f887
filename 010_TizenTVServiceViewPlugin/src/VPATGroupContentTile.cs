/*
 * Draws an apps-tab tile that shows a group image with a title and subtitle laid over it. The
 * constructor registers a card preset, and Create builds a RoundedCard from that preset. Create
 * then looks up the card's background layout, image and text layout by element key, adds two text
 * boxes, and runs UpdateView. UpdateView runs again on every Update. It reads the entity's UI
 * JSON, chooses the image source from a local cache, a remote URL (while a download is requested)
 * or the raw value, sets padding for the text direction, shrinks the title font until it fits, and
 * balances the title height against the subtitle. OnDownloadComplete later switches the image to
 * the downloaded file. Both paths write the shared mainImageResource and apply it through
 * UpdateImageBasedOnDummy.
 */
#region Header
using System;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.BPI;

using Tizen.TV.Service.CoBA.Common;

using Tizen.TV.Service.AppsCommon;
using Tizen.TV.Service.ViewPlugin.Common;
#endregion
namespace Tizen.TV.Service.ViewPlugin
{
    /// <summary>
    /// Tile view that is also the download listener, so FSDownloadManager can call
    /// OnDownloadComplete on this same instance after UpdateView requests an image.
    /// </summary>
    internal class VPATGroupContentTile : VPATTileView, IFSDownloadManagerListener
    {
        public static readonly string CLASS_ID = "VPATGroupContentTile";
        public static readonly string DOXYGEN = "This ViewPlugin is used to display VPATGroupContentTile in AppsTab.";
        /// <summary>
        /// Root card built from the "C_AppsTab_GroupContent_Card" preset; every other view field
        /// below is an element taken from it or added to it.
        /// </summary>
        protected RoundedCard imageCard;
        private Layout cardBg = null;
        private ImageBox mainImage = null;
        private Layout textBgLayout = null;
        private TextBox appTitle = null;
        private TextBox subTitle = null;
        /// <summary>
        /// Created once per tile in the constructor, used for cache lookups and download requests,
        /// and set to null in Destroy.
        /// </summary>
        private FSDownloadManager fSDownloadManager;
        /// <summary>
        /// Image URL read from the entity's extension "appicon" in the latest UpdateView.
        /// OnDownloadComplete resolves the cached file from this field, not from the URL passed to
        /// the callback.
        /// </summary>
        private string groupImageURL = null;
        bool bLanguageChanged = false;

        /// <summary>
        /// Fixed tile size, used both for the card and for MyFluxView on every UpdateView.
        /// </summary>
        protected override UnitSize TileSize
        {
            get
            {
                return new UnitSize(
                AppsCommonDefine.GROUP_CATEGORY_TILE_W,
                AppsCommonDefine.GROUP_CATEGORY_TILE_H);
            }
        }

        public VPATGroupContentTile(
            ViewPluginBase parent, string classId, string instanceId)
            : base(parent, classId, instanceId)
        {
            AppsCommonLogger.Debug("");
            /**
             * Preset name must be started with 'C_'.
             * If any preset name is not started with 'C_', it causes the unexpected runtime error when the code accesses the preset.
             */
            PresetManager.RegisterPreset("C_AppsTab_GroupContent_Card", typeof(GroupCategoryHorizontalCard));
            // The preset must be registered before Create asks for it by name.
            fSDownloadManager = new FSDownloadManager();
        }


        public override void Create(FluxView myView, Entity entity)
        {
            base.Create(myView, entity);
            // The preset name must match the one registered in the constructor, or the element
            // lookups below find nothing.
            this.imageCard = new RoundedCard("C_AppsTab_GroupContent_Card", 2)
            {
                Name = "AppsTab_GroupContent_Card",
                UnitSize = TileSize,
                ThemeBackgroundColorPreset = AppsCommonDefine.TEXT_COLOR_PRESET_PLANE_200,
            };

            imageCard.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            imageCard.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchParent;

            // Touch and tap are turned off on the card itself.
            imageCard.InputEnabler["Touch"] = false;
            imageCard.InputEnabler["Tap"] = false;

            // The "1-2", "1-2-1" and "1-2-1-1" keys match the entries that
            // GroupCategoryHorizontalCard and its base add with AddToElementTree. A type-check
            // failure leaves the field null, and later code skips that part.
            if (imageCard.GetElement("1-2") is Layout tmpBg)
            {
                this.cardBg = tmpBg;
            }

            if (imageCard.GetElement("1-2-1") is ImageBox tmpImage)
            {
                this.mainImage = tmpImage;
            }

            if (imageCard.GetElement("1-2-1-1") is Layout tmpLayout)
            {
                tmpLayout.UnitSize = new UnitSize(
                AppsCommonDefine.GROUP_TEXTBGLAYOUT_W,
                AppsCommonDefine.GROUP_TEXTBGLAYOUT_H);
                // textBgLayout must be assigned before the Render calls, because both add their
                // text box through textBgLayout?.Add and would otherwise create a box that is
                // never attached.
                this.textBgLayout = tmpLayout;

                // The title is added before the subtitle, so in the preset's vertical linear
                // layout it sits above the subtitle.
                RenderMainText();
                RenderSubText();

                textBgLayout.UpdateLayout();
            }

            imageCard.UpdateLayout();
            myView.Add(imageCard);

            // Runs only after the text boxes exist, because UpdateView skips title and subtitle
            // work when they are null.
            UpdateView(entity);
        }

        /**
         * Ths method is used to create an instance of current class
         */
        public static ViewPluginBase
            Alloc(ViewPluginBase parent, string instanceId)
        {
            AppsCommonLogger.Debug("Alloc : " + instanceId + " " + CLASS_ID);
            return new VPATGroupContentTile(parent, CLASS_ID, instanceId);
        }

        public override void OnFocused(bool notifyEvent = true)
        {
            AppsCommonLogger.Debug($"OnFocused {ClassID} - {InstanceID}");
            base.OnFocused(notifyEvent);
        }

        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            AppsCommonLogger.Debug($"OnUnfocused {ClassID} - {InstanceID} ");
            base.OnUnfocused(selected, notifyEvent);
        }

        /// <summary>
        /// Base update runs first, then the view is rebuilt from the new entity's JSON.
        /// </summary>
        public override void Update(Entity entity)
        {
            base.Update(entity);
            UpdateView(entity);
        }

        /// <summary>
        /// Only isFSDMSuccess decides the branch; url is used just for logging. On success the
        /// cached path is looked up again for groupImageURL. If the lookup is empty, or the
        /// download failed, the remote URL stays as the resource so the image still loads from the
        /// network.
        /// </summary>
        public void OnDownloadComplete(bool isFSDMSuccess, FSDownloadManager.FSUrl url)
        {
            AppsCommonLogger.Debug("isFSDMSuccess & fullfilename :" + isFSDMSuccess.ToString() + " & " + url?.fullfilename);
            AppsCommonLogger.Debug("imageURL:" + groupImageURL);
            if (isFSDMSuccess)
            {
                var localImageUrl = fSDownloadManager?.GetPath(groupImageURL, false);
                if (!string.IsNullOrEmpty(localImageUrl))
                {
                    mainImageResource = localImageUrl;
                }
                else
                {
                    mainImageResource = groupImageURL;
                }
            }
            else
            {
                mainImageResource = groupImageURL;
            }
            AppsCommonLogger.Debug("[OnDownloadComplete] mainImageResource :" + mainImageResource);
            // Pushes the chosen resource to the image unless the tile is a dummy.
            UpdateImageBasedOnDummy();

        }


        private void UpdateView(Entity entity)
        {
            // The element's UIJson is parsed to an object. Its "extension", "content_detail",
            // "title" and "subtitle" entries drive the rest of the method.
            var elementData =
            JsonNode.Parse(entity?.CurrentElement?.UIJson)
                    .AsObject();

            // Starts from an empty Extension so that an entity without "extension" gives
            // groupImageURL = null instead of failing at the deserialize.
            Extension extension = new Extension();

            if (elementData["extension"] != null)
                extension = JsonSerializer.Deserialize<Extension>(elementData["extension"]);

            groupImageURL = extension?.appicon;
            AppsCommonLogger.Debug("groupImageURL : " + groupImageURL);

            // Any exception while choosing the image source is logged and swallowed.
            // mainImageResource then keeps its previous value, and the text and layout updates
            // below still run.
            try
            {
                string localPathURL = fSDownloadManager.GetPath(groupImageURL, false);

                AppsCommonLogger.Debug("localPathURL : " + localPathURL);
                // A non-empty local path means the image is already cached, so no download is
                // requested.
                if (!string.IsNullOrEmpty(localPathURL))
                {
                    AppsCommonLogger.Debug("local case :" + localPathURL);
                    mainImageResource = localPathURL;
                }
                else if (groupImageURL.StartsWith("http"))
                {
                    AppsCommonLogger.Debug("Request DownloadImage = : " + groupImageURL);

                    // fileName is everything after the last '/'; a URL ending in "/icon.png" gives
                    // "icon.png".
                    int lastIndex = groupImageURL.LastIndexOf("/");
                    string fileName = groupImageURL.Substring(lastIndex + 1);
                    AppsCommonLogger.Debug("fileName: " + fileName);

                    mainImageResource = groupImageURL;
                    string rowPos = "";
                    string contentPos = "";
                    rowPos = elementData["content_detail"]?["row_position"]?.ToFullString();
                    contentPos = elementData["content_detail"]?["content_position"]?.ToFullString();

                    // With positions rendering as 2 and 5 the path is IMAGE_PATH + "2-5-icon.png".
                    // If content_detail is missing, both parts are null and concatenate as empty,
                    // giving IMAGE_PATH + "--icon.png".
                    string filePath = AppsTabLocalStorage.IMAGE_PATH + rowPos + "-" + contentPos + "-" + fileName;

                    AppsCommonLogger.Debug("autofilename : " + filePath);

                    fSDownloadManager.RequestDownloadImage(new FSDownloadManager.FSUrl(DB.PACKAGE_NAME, "", groupImageURL), this, filePath);
                    AppsCommonLogger.Debug("DownloadImage case end.");
                }
                else
                {
                    AppsCommonLogger.Debug("other case :" + groupImageURL);
                    mainImageResource = groupImageURL;
                }
                AppsCommonLogger.Debug("mainImageResource : " + mainImageResource);
            }
            catch (Exception e)
            {
                AppsCommonLogger.Debug("exception: " + e.ToString());
            }

            // Padding is set again on every update because the preset only pads in left-to-right
            // mode. Right-to-left uses 0 on the left and 2 on the right; left-to-right uses the
            // same constant on both sides.
            if (textBgLayout != null)
            {
                if (AppsDeviceInfo.Instance.IsReversed)
                {
                    AppsCommonLogger.Debug("RTL style");
                    textBgLayout.LayoutParam.Padding.Left = 0;
                    textBgLayout.LayoutParam.Padding.Right = 2;
                }
                else
                {
                    AppsCommonLogger.Debug("LTR style");
                    textBgLayout.LayoutParam.Padding.Left
                        = textBgLayout.LayoutParam.Padding.Right
                        = AppsCommonDefine.GROUP_CATEGORY_TEXTLAYOUT_PADDING_LEFT;
                }
            }

            if (appTitle != null)
            {
                // The text is measured and the font resized only when the title text has changed,
                // so repeated updates with the same title keep the earlier font size.
                if (appTitle.Text != elementData["title"]?.ToFullString())
                {
                    appTitle.Text = elementData["title"]?.ToFullString();
                    // The width has to be set before measuring, since GetTextHeightForWidth uses
                    // appTitle.UnitSizeWidth; right-to-left uses its own width constant.
                    appTitle.UnitSizeWidth =
                        AppsDeviceInfo.Instance.IsReversed ?
                        AppsCommonDefine.GROUP_CATEGORY_MAINTEXT_RTL_W :
                        AppsCommonDefine.GROUP_CATEGORY_MAINTEXT_W;
                    appTitle.VerticalAlign = VerticalAlignment.Bottom;

                    int textHeight = AppsCommonDefine.GROUP_CATEGORY_TILE_H;
                    int fontSize = AppsCommonDefine.FONT_SIZE_32;
                    // Shrinks the title until it fits. The loop ends when the measured height
                    // is no more than GROUP_CATEGORY_MAINTEXT_H or the font cannot shrink further
                    // while staying positive, and each pass lowers the font by
                    // 4 points. For example, if 32 measures too tall, 28 is tried, then 24, and
                    // the first size that fits becomes PointSize.
                    while (textHeight > AppsCommonDefine.GROUP_CATEGORY_MAINTEXT_H && fontSize > 4)
                    {
                        textHeight = AppsCommonFunction.GetTextHeightForWidth(
                            elementData["title"]?.ToFullString(),
                            appTitle.UnitSizeWidth,
                            fontSize);
                        AppsCommonLogger.Debug("mainTextH:" + textHeight.ToString());
                        if (textHeight > AppsCommonDefine.GROUP_CATEGORY_MAINTEXT_H)
                        {
                            fontSize -= 4;
                            AppsCommonLogger.Debug("curFontSize:" + fontSize.ToString());
                        }
                    }
                    appTitle.PointSize = fontSize;
                }
            }

            // Subtitle sizing needs appTitle because it may change the title's height.
            if (appTitle != null && subTitle != null)
            {
                if (subTitle.Text != elementData["subtitle"]?.ToFullString())
                {
                    subTitle.Text = elementData["subtitle"]?.ToFullString();
                    subTitle.UnitSizeWidth =
                        AppsDeviceInfo.Instance.IsReversed ?
                        AppsCommonDefine.GROUP_CATEGORY_SUBTEXT_RTL_W :
                        AppsCommonDefine.GROUP_CATEGORY_SUBTEXT_W;

                    // The subtitle is always measured at 16 points; its font size is never shrunk.
                    int textHeight = AppsCommonFunction.GetTextHeightForWidth(
                            elementData["subtitle"]?.ToFullString(),
                            subTitle.UnitSizeWidth,
                            AppsCommonDefine.FONT_SIZE_16);
                    AppsCommonLogger.Debug("subTextH:" + textHeight.ToString());
                    // A subtitle taller than its slot takes 4 units from the title box, but only
                    // when the title, at its current size, measures under its own limit. If the
                    // title already fills its slot, its height is left unchanged. A subtitle that
                    // fits gives the title its full height back.
                    if (textHeight > AppsCommonDefine.GROUP_CATEGORY_SUBTEXT_H)
                    {
                        if (AppsCommonFunction.GetTextHeightForWidth(
                            appTitle.Text,
                            appTitle.UnitSizeWidth,
                            (int)appTitle.PointSize)
                            < AppsCommonDefine.GROUP_CATEGORY_MAINTEXT_H)
                        {
                            appTitle.UnitSizeHeight =
                                AppsCommonDefine.GROUP_CATEGORY_MAINTEXT_H - 4;
                        }
                    }
                    else
                    {
                        appTitle.UnitSizeHeight =
                            AppsCommonDefine.GROUP_CATEGORY_MAINTEXT_H;
                    }
                }
            }
            // Relayouts the text area after the padding and size changes above, before the card
            // relayout at the end.
            textBgLayout?.UpdateLayout();

            MyFluxView.UnitSize = TileSize;

            UpdateImageBasedOnDummy();

            try
            {
                // Corner rounding follows device support. If the support check throws, the error
                // is logged and the card keeps its current setting.
                if (AppsDeviceInfo.Instance.IsRoundCornerSupport() == true)
                {
                    imageCard.RoundCornerEnabled = true;
                }
                else
                {
                    imageCard.RoundCornerEnabled = false;
                }
            }
            catch (Exception ex)
            {
                AppsCommonLogger.Error("Exception = " + ex.Message);
            }

            imageCard.UpdateLayout();
        }

        /// <summary>
        /// Called at the end of UpdateView and from OnDownloadComplete, after mainImageResource has
        /// been chosen. A dummy tile gets an empty ResourceUrl so no image is shown; otherwise the
        /// current mainImageResource is applied.
        /// </summary>
        public override void UpdateImageBasedOnDummy()
        {
            base.UpdateImageBasedOnDummy();
            if (mainImage != null)
            {
                // Image
                if (this.isDummy)
                {
                    AppsCommonLogger.Debug("set resource null");
                    mainImage.ResourceUrl = "";
                }
                else
                {
                    AppsCommonLogger.Debug("set resource URL");
                    mainImage.ResourceUrl = mainImageResource;
                }
            }
        }

        /// <summary>
        /// Builds the title only once; later calls return early, so Create can be called again
        /// without adding a second title.
        /// </summary>
        private void RenderMainText()
        {
            AppsCommonLogger.Debug("RenderMainText");
            if (null != appTitle)
            {
                return;
            }

            appTitle = new TextBox("C_TextBoxMultiLine_01");

            appTitle.BackgroundColor = Color.Transparent;
            // The height is fixed at the title limit; UpdateView may later shrink it by 4 when the
            // subtitle needs room.
            appTitle.UnitSize = new UnitSize(
                AppsDeviceInfo.Instance.IsReversed ?
                    AppsCommonDefine.GROUP_CATEGORY_MAINTEXT_RTL_W :
                    AppsCommonDefine.GROUP_CATEGORY_MAINTEXT_W,
                AppsCommonDefine.GROUP_CATEGORY_MAINTEXT_H);
            appTitle.Name = "appsTitle";
            appTitle.OverflowOption = (TextComponent.Overflow)1;
            // Starting size only; UpdateView replaces PointSize with the fitted size whenever the
            // title text changes.
            appTitle.PointSize = Constant.T32;
            appTitle.TextWeight = AppsCommonDefine.FONT_TYPE_600;
            appTitle.ThemeColor["TextColor"].ColorChip =
                AppsCommonDefine.TEXT_COLOR_CHIP_BASIC_1100;

            appTitle.HorizontalAlign = HorizontalAlignment.Center;
            appTitle.VerticalAlign = VerticalAlignment.Bottom;

            textBgLayout?.Add(appTitle);
        }

        /// <summary>
        /// Builds the subtitle only once. Its height wraps to its content, unlike the title's fixed
        /// height.
        /// </summary>
        private void RenderSubText()
        {
            AppsCommonLogger.Debug("RenderSubText");
            if (null != subTitle)
            {
                return;
            }

            subTitle = new TextBox("C_TextBoxMultiLine_01");

            subTitle.BackgroundColor = Color.Transparent;
            subTitle.UnitSizeWidth =
                AppsDeviceInfo.Instance.IsReversed ?
                    AppsCommonDefine.GROUP_CATEGORY_SUBTEXT_RTL_W :
                    AppsCommonDefine.GROUP_CATEGORY_SUBTEXT_W;
            subTitle.LayoutParam.HeightResizePolicy = ResizePolicyTypes.WrapContent;
            subTitle.Name = "subTitle";
            subTitle.OverflowOption = (TextComponent.Overflow)1;
            subTitle.PointSize = Constant.T16;
            subTitle.TextWeight = AppsCommonDefine.FONT_TYPE_400;
            subTitle.ThemeColor["TextColor"].ColorChip =
                AppsCommonDefine.TEXT_COLOR_CHIP_BASIC_1100;

            subTitle.HorizontalAlign = HorizontalAlignment.Center;
            // Top-aligned subtitle under a bottom-aligned title keeps the two lines of text
            // together at their shared edge.
            subTitle.VerticalAlign = VerticalAlignment.Top;

            textBgLayout?.Add(subTitle);
        }

        /// <summary>
        /// Each helper receives its field by ref. The card's inner elements are handled here before
        /// Destroy handles the card that holds them.
        /// </summary>
        private void OnDestroy()
        {
            EraseUtil.DisposeAndEraseComponent(ref subTitle);
            EraseUtil.DisposeAndEraseComponent(ref appTitle);
            EraseUtil.DisposeAndEraseComponent(ref mainImage);
            EraseUtil.DisposeAndEraseLayout(ref textBgLayout);
            EraseUtil.DisposeAndEraseLayout(ref cardBg);
        }

        /// <summary>
        /// Order: inner elements, then the card, then the base teardown, and last the download
        /// manager reference.
        /// </summary>
        public override void Destroy()
        {
            OnDestroy();
            EraseUtil.DisposeAndEraseComponent(ref imageCard);
            base.Destroy();
            fSDownloadManager = null;
        }

        public override string Doxygen()
        {
            return DOXYGEN;
        }

        /// <summary>
        /// Card preset for this tile. The base constructor runs first and adds the "1-2-1" image
        /// and the "1-2-1-1" text layout; this constructor then adds "1-2" as an absolute layout of
        /// tile size with no item gap.
        /// </summary>
        public class GroupCategoryHorizontalCard : GroupCategoryCardPreset
        {
            public GroupCategoryHorizontalCard()
                : base()
            {
                /* Default Layout */
                var defaultFocusLayoutHorizontal =
                new Layout(LayoutTypes.AbsoluteLayout)
                {
                    UnitSize = new UnitSize(
                                      AppsCommonDefine.GROUP_CATEGORY_TILE_W,
                                      AppsCommonDefine.GROUP_CATEGORY_TILE_H),
                };

                defaultFocusLayoutHorizontal.LayoutParam.ItemGap = 0;
                base.AddToElementTree(
                "1-2", defaultFocusLayoutHorizontal, null);
            }
        }

        /// <summary>
        /// Shared preset parts: a tile-sized center-cropped image and a vertical text layout, both
        /// sized to GROUP_CATEGORY_TILE_W by GROUP_CATEGORY_TILE_H.
        /// </summary>
        public class GroupCategoryCardPreset : CardPresetBase
        {
            public GroupCategoryCardPreset()
                : base()
            {

                var defaultPreview = new ImageBox()
                {
                    UnitSize = new UnitSize(
                                        AppsCommonDefine.GROUP_CATEGORY_TILE_W,
                                        AppsCommonDefine.GROUP_CATEGORY_TILE_H),
                    ScaleType = ImageBox.ScaleTypes.CenterCrop
                };

                // Small rounded corners are set only on supporting devices. If the check throws,
                // the error is logged and the image stays square.
                try
                {
                    if (AppsDeviceInfo.Instance.IsRoundCornerSupport())
                    {
                        defaultPreview.RoundCornerEnabled = true;
                        defaultPreview.UnitCornerRadiusSizeType =
                            UnitCornerRadiusSizeTypes.Small;
                    }
                }
                catch (Exception ex)
                {
                    AppsCommonLogger.Error("Exception = " + ex.Message);
                }

                var groupImage = defaultPreview;

                // Pressed state dims the image to 0.65 opacity; basic state restores full opacity.
                groupImage.UpdateStateProperty(
                    StateUtility.Pressed, "Opacity", 0.65f);
                groupImage.UpdateStateProperty(
                    StateUtility.Basic, "Opacity", 1.0f);

                base.AddToElementTree("1-2-1", groupImage, null);

                /* Default Layout */
                var defaultLayout = new Layout(LayoutTypes.LinearLayoutVertical)
                {
                    UnitSize = new UnitSize(
                                        AppsCommonDefine.GROUP_CATEGORY_TILE_W,
                                        AppsCommonDefine.GROUP_CATEGORY_TILE_H),
                };
                defaultLayout.LayoutParam.ItemGap = 0;

                // Only left-to-right gets side padding here; UpdateView sets the padding for both
                // directions on each update.
                if (!AppsDeviceInfo.Instance.IsReversed)
                {
                    defaultLayout.LayoutParam.Padding.Left
                        = defaultLayout.LayoutParam.Padding.Right
                        = AppsCommonDefine.GROUP_CATEGORY_TEXTLAYOUT_PADDING_LEFT;
                }
                defaultLayout.LayoutParam.Padding.Top = AppsCommonDefine.GROUP_CATEGORY_TEXTLAYOUT_PADDING_TOP;

                base.AddToElementTree("1-2-1-1", defaultLayout, null);
            }
        }
    }
}
