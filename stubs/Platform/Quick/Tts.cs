// Stand-in for the TV's text-to-speech client (Tizen.Uix.Tts): nothing is spoken; Play prints `tts <text>` to the
// host's output, and the client is ready at once. IsScreenReaderOn reads the screen-reader vconf key.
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

    public partial class TtsClient : IDisposable
    {
        private readonly List<string> texts = new List<string>();

        public State CurrentState { get; private set; } = State.Created;

        public Mode CurrentMode { get; set; }

        public bool IsScreenReaderOn
        {
            get
            {
                Tizen.TV.System.Vconf.GetBool("db/setting/accessibility/tts", out bool on);
                return on;
            }
        }

        public void Prepare() => CurrentState = State.Ready;

        public void Unprepare() => CurrentState = State.Created;

        public int AddText(string text, string language, int voiceType, int speed)
        {
            texts.Add(text);
            return texts.Count;
        }

        public void Play()
        {
            foreach (string text in texts)
            {
                Host.Print("tts " + text);
            }
            texts.Clear();
        }

        public void Stop()
        {
            texts.Clear();
            CurrentState = State.Ready;
        }

        public void Dispose() => CurrentState = State.Unavailable;
    }
}
