// Stand-in for the FLUX text components' overflow option: the parts set it as a number (3) or as a named option,
// so it takes either and keeps the number.
namespace Tizen.TV.FLUX.Component
{
    public partial struct OverflowOptionValue
    {
        public int Value { get; set; }

        public static implicit operator OverflowOptionValue(int value) => new OverflowOptionValue { Value = value };

        public static implicit operator OverflowOptionValue(TextComponent.Overflow value) => new OverflowOptionValue { Value = (int)value };
    }
}
