/*
 * Holds one TTS client for the store, made and prepared on first use. Speak prepares it if needed,
 * then queues and plays the text. A failed preparation is logged and the client is dropped, so
 * each later Speak tries again.
 */
using System;
using Tizen.Uix.Tts;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// The store's text-to-speech client: prepared once the voice guide is on, then speaks the
    /// voice guide's texts.
    /// </summary>
    public class AppsTTSWrapper
    {
        private static AppsTTSWrapper instance = null;
        private TtsClient ttsClient = null;

        public static AppsTTSWrapper GetInstance()
        {
            if (instance == null)
            {
                instance = new AppsTTSWrapper();
            }
            return instance;
        }

        public void Init()
        {
            if (ttsClient != null)
            {
                return;
            }
            try
            {
                ttsClient = new TtsClient();
                ttsClient.Prepare();
            }
            catch (Exception e)
            {
                AppsLogger.Log("TTS init failed: " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
                ttsClient = null;
            }
        }

        public void Speak(string text, bool bInterrupt)
        {
            Init();
            if (ttsClient == null)
            {
                return;
            }
            if (bInterrupt)
            {
                // With bInterrupt, whatever is playing is stopped before the new text is queued.
                // Otherwise the text is added after what is already queued.
                ttsClient.Stop();
            }
            ttsClient.AddText(text, "", 0, 0);
            ttsClient.Play();
        }
    }
}
