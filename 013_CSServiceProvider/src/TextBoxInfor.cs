/*
 * Holds, in public fields, the layout and text settings for one FLUX text box: unit size with
 * minimum and maximum bounds, weight, theme colour chip, point size, the text, and the width and
 * height resize policies.
 */
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace CSServiceProvider
{
    public class TextBoxInfor
    {
        public UnitSize UnitSize;

        public UnitSize MinimumUnitSize;

        public UnitSize MaximumUnitSize;

        public string TextWeight;

        public string ThemeTextColorChip;

        public int PointSize;

        public string Text;

        public ResizePolicyTypes WidthResizePolicy;

        public ResizePolicyTypes HeightResizePolicy;

        /// <summary>
        /// Copies each argument into the field of the same name without checks; both resize
        /// policies default to Fixed when omitted.
        /// </summary>
        public TextBoxInfor(UnitSize _UnitSize, 
                        UnitSize _MinimumUnitSize, 
                        UnitSize _MaximumUnitSize, 
                        string _TextWeight, 
                        string _ThemeTextColorChip, 
                        int _PointSize, 
                        string _Text,
                        ResizePolicyTypes _WidthResizePolicy = ResizePolicyTypes.Fixed,
                        ResizePolicyTypes _HeightResizePolicy = ResizePolicyTypes.Fixed)
        {
            UnitSize = _UnitSize;
            MinimumUnitSize = _MinimumUnitSize;
            MaximumUnitSize = _MaximumUnitSize;
            TextWeight = _TextWeight;
            ThemeTextColorChip = _ThemeTextColorChip;
            PointSize = _PointSize;
            Text = _Text;
            WidthResizePolicy = _WidthResizePolicy;
            HeightResizePolicy = _HeightResizePolicy;
        }
    }
}
