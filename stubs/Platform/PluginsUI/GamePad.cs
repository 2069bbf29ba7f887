// Stand-in for the TV's game-pad service (Tizen.TV.Accessory.GamePad): no game pad is connected here.
namespace Tizen.TV.Accessory
{
    public enum PlayerIndex
    {
        One,
        Two,
        Three,
        Four,
    }

    public partial struct GamePadState
    {
        public bool IsConnected { get; set; }
    }

    public partial struct GamePadCapabilities
    {
        public bool IsConnected { get; set; }
    }

    public static partial class GamePad
    {
        public static int MaximumGamePadCount => 4;

        public static GamePadCapabilities GetCapabilities(PlayerIndex index) => new GamePadCapabilities();

        /// <summary>
        /// The index is ignored in this stub: every player reads as disconnected.
        /// </summary>
        public static GamePadState GetState(PlayerIndex index) => new GamePadState();
    }
}
