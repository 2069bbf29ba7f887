// Stand-in for the TV's text-to-speech client (Tizen.Uix.Tts) beyond the shared one: its state, which is ready at
// once, its mode, and whether the screen reader is on (the screen-reader vconf key).
using System;

namespace Tizen.Uix.Tts
{
    public enum State
    {
        Unavailable,
        Created,
        Ready,
        Playing,
        Paused,
    }

    public enum Mode
    {
        Default,
        Notification,
        ScreenReader,
    }

    public partial class TtsClient : IDisposable
    {
        /// <summary>The client is ready at once here.</summary>
        public State CurrentState { get; private set; } = State.Ready;

        public Mode CurrentMode { get; set; }

        public bool IsScreenReaderOn
        {
            get
            {
                Tizen.TV.System.Vconf.GetBool("db/setting/accessibility/tts", out bool on);
                return on;
            }
        }

        public void Unprepare() => CurrentState = State.Created;

        public void Dispose() => CurrentState = State.Unavailable;
    }
}
