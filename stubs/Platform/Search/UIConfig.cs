// Stand-in for the TV's UI configuration (Tizen.TV.UIFW.UIConfig): the pointing mode a program asks for is kept.
namespace Tizen.TV.UIFW.UIConfig
{
    public static partial class UIConfig
    {
        public enum PointingMode
        {
            Rc,
            Pointer,
            MouseAndKeyPad,
            MouseMode,
        }

        public static PointingMode SupportPointingMode { get; set; }
    }
}
