// Stand-in for the FLUX text box (Tizen.TV.FLUX.Component.TextBox): it keeps its text and sizes; nothing is drawn.
namespace Tizen.TV.FLUX.Component
{
    public partial class TextBox : Component
    {
        public TextBox() { }

        public TextBox(string preset)
        {
            Preset = preset;
        }

        public string Preset { get; set; }

        public string Text { get; set; }

        public float PointSize { get; set; }

        public int OverflowOption { get; set; }

        public float UnitSizeWidth
        {
            get => UnitSize.Width;
            set => UnitSize = new UnitSize(value, UnitSize.Height);
        }

        public override string DumpText => Text;
    }
}
