/*
 * Holds fixed layout sizes for an entry as static readonly fields shared by every caller. Most
 * widths come paired with a minimum, and one font family name is included.
 */
namespace CSServiceProvider
{
    public static class OSDDefines
    {
        /// <summary>
        /// Both the full and minimum layout widths equal the sums of the content, left and right
        /// widths: 124+33+24 = 181 and 80+30+21 = 131.
        /// </summary>
        public static readonly int Entry_BgLayout_W = 181;
        public static readonly int Entry_BgLayout_W_MIN = 131;
        public static readonly int Entry_BgLayout_H = 17;

        public static readonly int Entry_BgContent_W = 124;
        public static readonly int Entry_BgContent_W_MIN = 80;

        /// <summary>
        /// Input field widths sit 9 below the content widths (124-115 and 80-71), which is the same
        /// value as Entry_Count_W.
        /// </summary>
        public static readonly int INPUTFIELD_W = 115;
        public static readonly int INPUTFIELD_W_MIN = 71;
        public static readonly int INPUTFIELD_H = 6;

        public static readonly int Entry_BgLPLayout_W = 33;
        public static readonly int Entry_BgLPLayout_W_MIN = 30;
        public static readonly int Entry_BgRPLayout_W = 24;
        public static readonly int Entry_BgRPLayout_W_MIN = 21;

        public static readonly int Entry_Count_W = 9;
        public static readonly int Entry_Count_H = 5;

        public static readonly string TEXT_FONTFAMILY_ONE400 = "QuavilorOneUI_400";
    }
}
