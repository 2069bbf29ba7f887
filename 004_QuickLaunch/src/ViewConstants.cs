/*
 * Shared layout sizes, several derived from ItemSize and PaddingLeft when the type is initialized.
 * With current values, ListWidthLandscape is 240-8-10-1 = 221, ListWidthPortrait 116,
 * AppsListHeight 10, and EntireHeight 9*2+7 = 25. Derived fields do not follow later changes to
 * these static fields.
 */
namespace QuickLaunch
{
    internal static class ViewConstants
    {
        public static int ItemSize = 8;
        public static int VoiceItemSize = 7;
        public static int PaddingLeft = 10;
        public static int ListWidthLandscape = 240 - ItemSize - PaddingLeft - 1;
        public static int ListWidthPortrait = 135 - ItemSize - PaddingLeft - 1;
        public static int AIHintListHeight = ItemSize + 1;
        public static int AppsListHeight = ItemSize + 2;
        public static int ListHeight = ItemSize;
        public static int GuideMessgeLayoutHeight = 7;
        public static int EntireHeight = AIHintListHeight * 2 + GuideMessgeLayoutHeight;
        public static uint PeriodAnimation = 16;
        public static int AnimationPostionXMove = 5;
    }
}
