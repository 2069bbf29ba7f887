using System;
using Tizen.Uix.Tts;

namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// The voice guide: texts spoken by the TV's text-to-speech client, queued after what is being said or in
    /// its place.
    /// </summary>
    public class TtsWrapper
    {
        private static readonly TtsWrapper instance = new TtsWrapper();
        private TtsClient client;

        public static TtsWrapper GetInstance()
        {
            return instance;
        }

        public void Init()
        {
            if (client == null)
            {
                client = new TtsClient();
                client.Prepare();
            }
        }

        public void Play(string text, bool isNeedQueue = false)
        {
            if (client == null)
            {
                throw new InvalidOperationException("tts is not initialised");
            }
            if (!isNeedQueue)
            {
                client.Stop();
            }
            client.AddText(text, "", 0, 0);
            client.Play();
        }

        public void Deinitialize()
        {
            client?.Stop();
            client = null;
        }
    }
}
