/*
 * Builds a single-line text box for hint text. It fixes the row height at 6 units, aligns the text
 * to the start and centres it vertically, and turns off multi-line. It also sets the font size,
 * colour preset and weight, and lets the height follow the content.
 */
using Tizen.NUI;
using Tizen.TV.Service.CommonSearch;
using TextBox = Tizen.TV.FLUX.Component.TextBox;

namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// Single-line hint text box.
    /// </summary>
    internal class HintTextBox : TextBox
    {
        public HintTextBox(string name) : base("C_TextBoxSingleLine_01")
        {
            this.Name = name;

            this.UnitSizeHeight = 6;
            this.HorizontalAlign = HorizontalAlignment.Begin;
            this.VerticalAlign = VerticalAlignment.Center;
            this.MultiLine = false;

            this.OverflowOption = 3;
            this.PointSize = FLUX.Component.Constant.T28;
            this.ThemeColor["TextColor"].ColorPreset = "CP_Info3100";
            this.TextWeight = "QuavilorOneUI_400";

            this.LayoutParam.HeightResizePolicy = FLUX.Component.ResizePolicyTypes.FixedToContent;
        }
    }
}
