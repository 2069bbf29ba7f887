namespace Tizen.TV.Service.CNCapsule
{
    static class CommonDefine
    {
        /// <summary>The search app that shows the voice search results.</summary>
        public const string APP_ID = "com.quavilor.tv.searchall";

        /// <summary>The default voice assistant this app works for; any other one makes it exit.</summary>
        public const string BIXBY_VA_APP_ID = "org.tizen.voice-app";

        /// <summary>What a message from the voice engine asks the app to do.</summary>
        public enum MessagePortEventType
        {
            Unknown,
            TTSFinished,
            ShowView,
            Select,
            PageOperation,
            AppLaunched,
        }
    }
}
