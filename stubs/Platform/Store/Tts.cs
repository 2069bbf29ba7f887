// Stand-in for the TV's text-to-speech client (Tizen.Uix.Tts): what it is asked to speak is printed as
// `tts <text>`, the way a person would hear it.
namespace Tizen.Uix.Tts
{
    public partial class TtsClient
    {
        private readonly System.Collections.Generic.List<string> queue = new System.Collections.Generic.List<string>();

        public void Prepare() => SetState(State.Ready);

        public int AddText(string text, string language, int voiceType, int speed)
        {
            queue.Add(text);
            return queue.Count;
        }

        public void Play()
        {
            foreach (string text in queue) Platform.Host.Print("tts " + text);
            queue.Clear();
        }

        public void Stop() => queue.Clear();
    }
}
