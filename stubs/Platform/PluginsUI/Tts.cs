// Stand-in for more of the text-to-speech client (Tizen.Uix.Tts): its states and modes, the events that tell of
// them, and its text limit.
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
        public State CurrentState { get; private set; } = State.Created;

        public Mode CurrentMode { get; set; }

        public uint MaxTextSize => 2000;

        public event EventHandler<StateChangedEventArgs> StateChanged;

        public event EventHandler<ErrorOccurredEventArgs> ErrorOccurred;

        private void SetState(State state)
        {
            State previous = CurrentState;
            CurrentState = state;
            // The engine answers later, on the loop's thread, as the platform's callbacks do.
            Platform.Host.Post(() => StateChanged?.Invoke(this, new StateChangedEventArgs { Previous = previous, Current = state }));
        }

        public void Unprepare() => SetState(State.Created);

        public void Dispose() { }
    }
}
