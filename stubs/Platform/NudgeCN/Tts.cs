// Stand-in for the text-to-speech client's states and events (Tizen.Uix.Tts): the client is ready at once and
// speaks at once (Store/Tts.cs prints what it speaks as `tts <text>`), so it stays Ready and raises no event.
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

    public partial class StateChangedEventArgs : EventArgs
    {
        public State Previous { get; internal set; }

        public State Current { get; internal set; }
    }

    public partial class ErrorOccurredEventArgs : EventArgs
    {
        public string ErrorMessage { get; internal set; }
    }

    public partial class TtsClient : IDisposable
    {
        public State CurrentState => State.Ready;

        public Mode CurrentMode { get; set; }

        public uint MaxTextSize => 2000;

        public event EventHandler<StateChangedEventArgs> StateChanged;

        public event EventHandler<ErrorOccurredEventArgs> ErrorOccurred;

        public void Unprepare() { }

        public void Dispose() { }
    }
}
