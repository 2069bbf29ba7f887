/*
 * Manages a "provided by" header badge: a right-aligned vertical container that holds a caption
 * above a logo image. CreateHeaderLogoBg must run first to build the container and attach it to a
 * parent. ShowHeaderLogo then builds the caption and logo inside the container if they are
 * missing, sets the top padding by the current search view type and shows the badge.
 * HideHeaderLogo only hides it. DestroyHeaderLogo disposes every part and clears the fields so the
 * cycle can start again.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using TextResources = SearchTextResources.TextResources;

namespace Tizen.TV.Service.CommonSearch
{
    internal class ProviderLogo
    {
        /// <summary>
        /// Shared instance. All state lives in instance fields, so callers that go through Instance
        /// work with one container.
        /// </summary>
        public static readonly ProviderLogo Instance = new ProviderLogo();
    
        /// <summary>
        /// Top padding for the partial result view. CreateHeaderLogoBg sets it as the container's
        /// initial padding.
        /// </summary>
        public static readonly int PARTIAL_TOP_PADDING = 49;
        public static readonly int PARTIAL_NO_RESULT_TOP_PADDING = 10;

        /// <summary>
        /// Centers two logo item heights vertically in the entry view area using integer division.
        /// For example, an area of 20 units with an item height of 4 gives (20 - 4*2) / 2 = 6. It
        /// is used whenever the shown view is not the partial result view.
        /// </summary>
        static readonly int FULL_TOP_PADDING = (CommonDefine.ENTRY_VIEW_AREA_UNIT_H - CommonDefine.ENTRY_VIEW_HEADER_LOGO_ITEM_UNIT_H * 2) / 2;
        static readonly int RIGHT_PADDING = 3;
    
        Layout parentLayout;
        /// <summary>
        /// providedBg is the container that the other parts are added to. The three child fields
        /// stay null until CreateHeaderLogo runs and are reset to null on destroy.
        /// </summary>
        Layout providedBg;
        Layout headerLogoLayout;
        TextBox headerLogoText;
        ImageBox headerLogo;

        public ProviderLogo()
        {
        }

        /// <summary>
        /// Fit sizing makes the container shrink to its children. Right alignment pins it to the
        /// parent's right edge, and Vertical rearrange stacks the children from top to bottom with
        /// no gap.
        /// </summary>
        public void CreateHeaderLogoBg(Layout parent)
        {
            this.parentLayout = parent;
            providedBg = new Layout(LayoutTypes.Linear)
            {
                Name = "providedBg"
            };
            providedBg.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fit;
            providedBg.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fit;
            providedBg.LayoutParam.Align = Aligns.Right;
            providedBg.LayoutParam.Padding.Top = PARTIAL_TOP_PADDING;
            providedBg.LayoutParam.Padding.Right = RIGHT_PADDING;
            providedBg.LayoutParam.Rearrange = RearrangeRules.Vertical;
            providedBg.LayoutParam.ItemGap = 0;

            parentLayout.Add(providedBg);
        }

        /// <summary>
        /// Disposes the image before the layout that holds it, then the caption, then the
        /// container. Every field is nulled, so a later ShowHeaderLogo returns early until
        /// CreateHeaderLogoBg builds a new container.
        /// </summary>
        public void DestroyHeaderLogo()
        {
            SearchLogger.Log("-----start");
            //2. Destroy Component
            if (headerLogo != null)
            {
                headerLogo.Unparent();
                headerLogo.Dispose();
                headerLogo = null;
            }

            if (headerLogoLayout != null)
            {
                headerLogoLayout.Unparent();
                headerLogoLayout.Dispose();
                headerLogoLayout = null;
            }

            if (headerLogoText != null)
            {
                headerLogoText.Unparent();
                headerLogoText.Dispose();
                headerLogoText = null;
            }

            //3. Destroy Result
            if (providedBg != null)
            {
                providedBg.Unparent();
                providedBg.Dispose();
                providedBg = null;
            }

            SearchLogger.Log("-----end");
        }

        /// <summary>
        /// Each null check makes this repeatable: later ShowHeaderLogo calls reuse the parts
        /// already built instead of adding duplicates. The caption is added first so it sits above
        /// the logo in the vertical container.
        /// </summary>
        private void CreateHeaderLogo()
        {
            SearchLogger.Log("-----start");

            //1. Create a provided by component's text
            if (headerLogoText == null)
            {
                headerLogoText = new TextBox("C_TextBoxSingleLine_01")
                {
                    Name = "headerLogoText",
                    UnitSizeWidth = CommonDefine.ENTRY_VIEW_HEADER_LOGO_TEXT_UNIT_W,
                    UnitSizeHeight = CommonDefine.ENTRY_VIEW_HEADER_LOGO_ITEM_UNIT_H,

                    HorizontalAlign = HorizontalAlignment.Begin,
                    VerticalAlign = VerticalAlignment.Center,

                    MultiLine = false,
                    PointSize = Constant.T16,
                    TextWeight = "QuavilorOneUI_400",
                    ThemeTextColorChip = "CC_Basic150",
                    OverflowOption = 2,
                    Text = TextResources.Resources.TV_SID_UB_CAMAY_PROVIDED_BY,
                };
                providedBg.Add(headerLogoText);
            }

            //2. Create a provided by component's logo
            if (headerLogoLayout == null)
            {
                // The logo sits inside a fixed-size absolute layout of the same unit size, aligned
                // top right. This keeps the image's box steady while the outer container fits its
                // content.
                headerLogoLayout = new Layout(LayoutTypes.Absolute)
                {
                    Name = "headerLogoLayout",
                    UnitSizeWidth = CommonDefine.ENTRY_VIEW_HEADER_LOGO_IMAGE_UNIT_W,
                    UnitSizeHeight = CommonDefine.ENTRY_VIEW_HEADER_LOGO_ITEM_UNIT_H,
                };
                headerLogoLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fixed;
                headerLogoLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;
                headerLogoLayout.LayoutParam.Align = Aligns.TopRight;
                providedBg.Add(headerLogoLayout);

                // Uses the 720P logo asset when the TV reports a license model, and the default
                // asset otherwise.
                headerLogo = new ImageBox("C_ImageBox_01")
                {
                    Name = "headerLogo",
                    UnitSizeWidth = CommonDefine.ENTRY_VIEW_HEADER_LOGO_IMAGE_UNIT_W,
                    UnitSizeHeight = CommonDefine.ENTRY_VIEW_HEADER_LOGO_ITEM_UNIT_H,
                    ScaleType = ImageBox.ScaleTypes.FitCenter,
                    UseOverlayColor = false,
                    ResourceUrl = (TVStatusGetter.Instance.IsLicenseModel()) ? ResourceManager.ICON_SEARCH_QUAVILOR_LOGO_720P : ResourceManager.ICON_SEARCH_QUAVILOR_LOGO
                };
                headerLogoLayout.Add(headerLogo);
            }

            SearchLogger.Log("-----end");
        }

        /// <summary>
        /// toppading takes effect only in the partial result view; any other view type uses
        /// FULL_TOP_PADDING. The layout is updated before Show so the badge appears with the new
        /// padding.
        /// </summary>
        public void ShowHeaderLogo(int toppading)
        {
            SearchLogger.Log("-----start");
            // Without the container from CreateHeaderLogoBg there is nowhere to add the parts, so
            // the call is logged and ignored.
            if (providedBg == null)
            {
                SearchLogger.Log("providedBg is null");
                return;
            }
            CreateHeaderLogo();

            if (StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.PARTIAL_SEARCH_RESULT_VIEW_TYPE)
            {
                providedBg.LayoutParam.Padding.Top = toppading;
            }
            else
            {
                providedBg.LayoutParam.Padding.Top = FULL_TOP_PADDING;
            }
            FunctionProvider.Instance.UpdateLayout(providedBg);
            providedBg.Show();
            SearchLogger.Log("-----end");
        }

        /// <summary>
        /// Leaves every part alive, so a later ShowHeaderLogo only re-pads the badge and shows it
        /// again.
        /// </summary>
        public void HideHeaderLogo()
        {
            SearchLogger.Log("-----start");
            if (providedBg != null)
            {
                providedBg.Hide();
            }

            SearchLogger.Log("-----end");
        }

        /// <summary>
        /// Switches to the full-view padding without changing visibility. It uses providedBg
        /// directly, so CreateHeaderLogoBg must have run first.
        /// </summary>
        public void PartialToFull()
        {
            providedBg.LayoutParam.Padding.Top = FULL_TOP_PADDING;
            FunctionProvider.Instance.UpdateLayout(providedBg);
        }
    }
}
