/*
 * Adds the outer card container at path "1-2" on top of the image and title elements from
 * CardCustomPresetBase. The tile's constructor registers this type under the same preset name that
 * Create later gives its RoundedCard.
 */
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.AppsCommon;
using Tizen.TV.Service.CoBA.Common;
using Position = Tizen.NUI.Position;

namespace Tizen.TV.Service.ViewPlugin
{
    internal partial class VPATGenreContentTile : VPATTileView, IFSDownloadManagerListener
    {
        #region Member

        /// <since version="1.0.0">
        /// <SDK_Version>V3.0</SDK_Version>
        /// <DevProfile>HEADLESS</DevProfile>
        /// </since>
        public class HorizontalCardPreset : CardCustomPresetBase
        {
            public HorizontalCardPreset()
            {
                Layout cardLay = new Layout(LayoutTypes.V0)
                {
                    UnitSize = new UnitSize(AppsCommonDefine.GENRE_CATEGORY_TILE_W, AppsCommonDefine.GENRE_CATEGORY_TILE_H),
                };
                // Pivot and parent origin are both the center and PositionUsesPivotPoint is set,
                // so this tile-sized layout is positioned by its center within the card.
                if (Position.PivotPointCenter != null)
                    cardLay.PivotPoint = Position.PivotPointCenter;
                cardLay.ParentOrigin = Position.ParentOriginCenter;
                cardLay.PositionUsesPivotPoint = true;
                cardLay.LayoutParam.Align = Aligns.Center;
                // Two units of padding on each side and a 2-unit gap between children space out
                // the image and the text container placed under this layout.
                cardLay.LayoutParam.Padding.Left = cardLay.LayoutParam.Padding.Right = 2;
                cardLay.LayoutParam.ItemGap = 2;
                AddToElementTree("1-2", cardLay);
            }
        }

        #endregion //Member

    }
}
