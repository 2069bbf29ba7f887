// Stand-in for the text-to-speech client (Tizen.Uix.Tts): Prepare makes the client Ready on the host loop, Play
// speaks the queued text at once (printed to standard output as `tts <text>`) and comes back to Ready.
using System;
using System.Collections.Generic;
using Platform;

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
        private readonly List<string> queue = new List<string>();

        public State CurrentState { get; private set; } = State.Created;

        public Mode CurrentMode { get; set; }

        public uint MaxTextSize => 2000;

        public event EventHandler<StateChangedEventArgs> StateChanged;

        public event EventHandler<ErrorOccurredEventArgs> ErrorOccurred;

        private void SetState(State state)
        {
            State previous = CurrentState;
            CurrentState = state;
            StateChanged?.Invoke(this, new StateChangedEventArgs { Previous = previous, Current = state });
        }

        public void Prepare() => Host.Post(() => SetState(State.Ready));

        public void Unprepare() => SetState(State.Created);

        public int AddText(string text, string language, int voiceType, int speed)
        {
            queue.Add(text);
            return queue.Count;
        }

        public void Play()
        {
            SetState(State.Playing);
            foreach (string text in queue)
            {
                Host.Print("tts " + text);
            }
            queue.Clear();
            SetState(State.Ready);
        }

        public void Stop()
        {
            queue.Clear();
            SetState(State.Ready);
        }

        public void Dispose() { }
    }
}
