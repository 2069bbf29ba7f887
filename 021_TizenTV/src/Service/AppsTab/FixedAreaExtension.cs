/*
 * Padding, divider height and focus scale for a fixed area, with separate landscape and portrait_
 * values. Instances serialize under SectionData.extension with property names exactly as written,
 * such as focused_Scale.
 */
namespace Tizen.TV.Service.AppsTab
{
    public class FixedAreaExtension
    {
        public int padding_top { get; set; } = 5;
        public int padding_left { get; set; } = 10;
        public int padding_right { get; set; } = 1;
        public float focused_Scale { get; set; } = 1;
        public int divider_height { get; set; } = 36;
        public int portrait_padding_top { get; set; } = 5;
        public int portrait_padding_left { get; set; } = 5;
        public int portrait_padding_right { get; set; } = 1;
        public float portrait_focused_Scale { get; set; } = 1;
        public int portrait_divider_height { get; set; } = 21;

        public FixedAreaExtension()
        {

        }
    }
}
