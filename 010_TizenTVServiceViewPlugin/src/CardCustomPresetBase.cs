/*
 * Builds the shared element layout for the genre content card: an icon image that dims while
 * pressed, and a single-line title inside a padded text container, each registered under a
 * dash-separated path. HorizontalCardPreset derives from this class and adds the outer "1-2"
 * layout. VPATGenreContentTile.Create later fetches these same path strings from its RoundedCard
 * to reach the image and the title.
 */
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.AppsCommon;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ViewPlugin
{
    /// <since version="1.0.0">
    /// <SDK_Version>V3.0</SDK_Version>
    /// <DevProfile>HEADLESS</DevProfile>
    /// </since>
    internal partial class VPATGenreContentTile : VPATTileView, IFSDownloadManagerListener
    {
        #region Member

        /// <since version="1.0.0">
        /// <SDK_Version>V3.0</SDK_Version>
        /// <DevProfile>HEADLESS</DevProfile>
        /// </since>
        public class CardCustomPresetBase : CardPresetBase
        {
            /// <summary>
            /// Being the base constructor, this runs before HorizontalCardPreset's body, so these
            /// three paths are registered before their "1-2" parent.
            /// </summary>
            public CardCustomPresetBase()
            {
                ImageBox vpatListItemImage = new ImageBox
                {
                    UnitSize = new FLUX.UnitSize(AppsCommonDefine.GENRE_CATEGORY_IMAGE_W, AppsCommonDefine.GENRE_CATEGORY_IMAGE_H),
                    ScaleType = ImageBox.ScaleTypes.FitCenter,
                };
                // Opacity drops to 0.65 in the pressed state and returns to 1.0 in the basic
                // state, so leaving the pressed state restores the full image.
                vpatListItemImage.UpdateStateProperty(StateUtility.Pressed, @"Opacity", 0.65f);
                vpatListItemImage.UpdateStateProperty(StateUtility.Basic, @"Opacity", 1.0f);
                AddToElementTree("1-2-1"/* path */, vpatListItemImage /* modelablecomponent */);

                Layout vpatListItemTextBg = new Layout(LayoutTypes.V0)
                {
                    UnitSize = new FLUX.UnitSize(AppsCommonDefine.GENRE_CATEGORY_TEXT_W, AppsCommonDefine.GENRE_CATEGORY_TEXT_H)

                };
                vpatListItemTextBg.LayoutParam.Padding.Left = 0;
                // Only a 2-unit right padding separates the title from the edge of the text
                // container; the left padding is zero.
                vpatListItemTextBg.LayoutParam.Padding.Right = 2; //ITEM_GAP_2
                AddToElementTree("1-2-2", vpatListItemTextBg);

                TextBox appTitleText = new TextBox(@"C_TextBoxSingleLine_01")
                {
                    Text = "",
                    UnitSize = new UnitSize(AppsCommonDefine.GENRE_CATEGORY_TEXT_W, AppsCommonDefine.GENRE_CATEGORY_TEXT_H),
                    OverflowOption = (TextComponent.Overflow)4,
                    PointSize = Constant.T24,
                    ThemeColor = { [@"TextColor"] = { ColorPreset = AppsCommonDefine.TEXT_COLOR_PRESET_INFO_1100 } },
                    TextWeight = AppsCommonDefine.FONT_TYPE_600,
                };
                // This later assignment replaces the TextWeight set in the initializer, so the
                // named weight string is the one that takes effect.
                appTitleText.TextWeight = @"QuavilorOneUI_600";
                AddToElementTree("1-2-2-1"/* path */, appTitleText/* modelablecomponent */);

            }
        }

        #endregion //Member
    }

}
