using Tizen.NUI;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// The arrow above the partial (voice) result strip that opens the full result page ("more"). It is offered
    /// only while the TV is not in its ambient or art mode, where the full page must not cover the screen.
    /// </summary>
    class UpArrow : Component
    {
        public ButtonBasicIcon arrow;

        public UpArrow()
        {
            arrow = new ButtonBasicIcon("C_ButtonBasicIcon_01", null);
            arrow.Name = "upArrow";
            arrow.Focusable = true;
            arrow.IconResourceURL = ResourceManager.ICON_PARTIAL_VIEW_ARROW_UP;
            arrow.UnitSizeHeight = CommonDefine.PARTIAL_ARROW_UP_H_W;
            arrow.UnitSizeWidth = CommonDefine.PARTIAL_ARROW_UP_H_W;
            Add(arrow);
        }

        public static bool CheckArrowShowCondition()
        {
            return !TVStatusGetter.Instance.IsAmbientOrArtStoreType();
        }
    }
}
