// Stand-in for the TV's text-to-speech client (Tizen.Uix.Tts): what it is asked to speak is printed as
// `tts <text>`, the way a person would hear it. Prepare and the end of speech come back as state changes.
using System;
using System.Collections.Generic;
using Platform;

namespace Tizen.Uix.Tts
{
    public enum State
    {
        Created,
        Ready,
        Playing,
        Paused,
        Unavailable,
    }

    public enum Mode
    {
        Default,
        Notification,
        ScreenReader,
    }

    public partial class StateChangedEventArgs : EventArgs
    {
        public State Previous { get; set; }

        public State Current { get; set; }
    }

    public partial class ErrorOccurredEventArgs : EventArgs
    {
        public string ErrorMessage { get; set; }
    }

    public partial class TtsClient : IDisposable
    {
        private readonly List<string> queue = new List<string>();

        public State CurrentState { get; private set; } = State.Created;

        public Mode CurrentMode { get; set; }

        public event EventHandler<StateChangedEventArgs> StateChanged;

        public event EventHandler<ErrorOccurredEventArgs> ErrorOccurred;

        private void SetState(State state)
        {
            State previous = CurrentState;
            CurrentState = state;
            Host.Post(() => StateChanged?.Invoke(this, new StateChangedEventArgs { Previous = previous, Current = state }));
        }

        public void Prepare() => SetState(State.Ready);

        public void Unprepare() => SetState(State.Created);

        public int AddText(string text, string language, int voiceType, int speed)
        {
            queue.Add(text);
            return queue.Count;
        }

        public void Play()
        {
            SetState(State.Playing);
            foreach (string text in queue) Host.Print("tts " + text);
            queue.Clear();
            SetState(State.Ready);
        }

        public void Stop()
        {
            queue.Clear();
            if (CurrentState == State.Playing || CurrentState == State.Paused) SetState(State.Ready);
        }

        public void Dispose() { }
    }
}
