/*
 * A TextBox that remembers the point size and theme color chip set through it. On focus gain it
 * swaps the color chip for a focus chip, "CC_Basic2100" by default, and on focus loss it restores
 * the remembered chip.
 */
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX;
using Tizen.NUI;

namespace NudgeService.Common.Widget
{
    public class NudgeTextBox : TextBox
    {
        private int pointSize;
        private bool enlarge;
        /// <summary>
        /// Hides the base property: a value set through this type is stored and also forwarded to
        /// the base.
        /// </summary>
        public int PointSize
        {
            get { return pointSize; }
            set
            {
                pointSize = value;
                base.PointSize = pointSize;
            }
        }

        private string themeColorChip;
        public string ThemeTextColorChip
        {
            get
            {
                return themeColorChip;
            }
            set
            {
                themeColorChip = value;
                base.ThemeTextColorChip = themeColorChip;
            }
        }

        public NudgeTextBox(string preset = "C_TextBoxSingleLine_01", bool enlarge = false) : base(preset)
        {
            this.enlarge = enlarge;
            this.MinimumUnitSize = new UnitSize(1, 1);
        }

        protected override void Dispose(DisposeTypes type)
        {
            Logger.Info();

            // When the base's disposed flag is already set, base.Dispose is not called again.
            if (disposed)
            {
                return;
            }

            base.Dispose(type);
        }

        public void OnFocusGained(string focusChip = "CC_Basic2100")
        {
            base.ThemeTextColorChip = focusChip;
            base.OnFocusGained();
        }

        public override void OnFocusLost()
        {
            // Restores the chip last set through ThemeTextColorChip, or null if none was set.
            base.ThemeTextColorChip = themeColorChip;
            base.OnFocusLost();
        }

        public void OnHighContrastChanged(object obj)
        {
            Logger.Info();
        }
        public void OnEnlargeChanged(object obj)
        {
            Logger.Info();
        }
        public void OnLanguageChanged(object obj)
        {
            Logger.Info();
        }
    }
}
