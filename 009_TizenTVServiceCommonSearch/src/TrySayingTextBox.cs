/*
 * Builds the single-line text box shown in each Try Saying item, holding the text given at
 * construction. Its layout and font settings match those of the hint text box, except that it uses
 * a text colour chip instead of a theme colour preset and leaves MultiLine unset.
 */
using Tizen.NUI;
using Tizen.TV.Service.CommonSearch;
using TextBox = Tizen.TV.FLUX.Component.TextBox;

namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// The text box component of the Try Saying item in the Try Saying list.
    /// </summary>
    internal class TrySayingTextBox : TextBox
    {
        public TrySayingTextBox(string name, string text) : base("C_TextBoxSingleLine_01")
        {
            Name = name;

            UnitSizeHeight = 6;
            HorizontalAlign = HorizontalAlignment.Begin;
            VerticalAlign = VerticalAlignment.Center;

            OverflowOption = 3;
            PointSize = FLUX.Component.Constant.T28;
            ThemeTextColorChip = "CC_Basic1100";
            TextWeight = "QuavilorOneUI_400";
            Text = text;

            LayoutParam.HeightResizePolicy = FLUX.Component.ResizePolicyTypes.FixedToContent;
        }
    }
}
