/*
 * Formats spoken messages and hands them to one shared TTSWraper. Initialize creates the wrapper
 * only once and must run before any Play method, because each calls ttsWrapper directly.
 */
using Tizen.TV.Service.CoBA.Common;

namespace QuickLaunch.TTS
{
    class TTSManager : Singleton<TTSManager>
    {
        TTSWraper ttsWrapper;

        public TTSManager()
        {
        }

        public void Initialize()
        {
            if (ttsWrapper == null)
                ttsWrapper = new TTSWraper();
        }


        public void Terminate()
        {
        }

        public void Play(string contents)
        {
            Log.E("Play " + contents);
            ttsWrapper.Play(contents, TTSWraper.ContentPosition.Total);
        }

        /// <summary>
        /// Builds one utterance of three localized strings joined by ", ": the settings pads
        /// phrase, the item count template filled with buttonCount, and the button template filled
        /// with buttonName.
        /// </summary>
        public void PlayEntrance(int buttonCount, string buttonName)
        {
            Log.E($"PlayEntrance {buttonCount}, {buttonName}");
            string text = "";
            text += QuickLaunchAppTextResource.TextResource.Resources.TV_SID_REMOTE_CBDEC_OPEN_SETTINGS_CONTROL_PADS;
            text += ", ";
            text += string.Format(QuickLaunchAppTextResource.TextResource.Resources.TV_SID_MIX_ITEMS_KR_ITEM, buttonCount);
            text += ", ";
            text += string.Format(QuickLaunchAppTextResource.TextResource.Resources.COM_SID_MIX_BUTTON, buttonName);
            ttsWrapper.Play(text, TTSWraper.ContentPosition.Total);
        }

        public void PlayButtonFocused(string buttonName)
        {
            Log.E("PlayButtonFocused " + buttonName);
            // Null or empty names stop here; the wrapper would otherwise turn them into a blank
            // request.
            if (string.IsNullOrEmpty(buttonName))
            {
                Log.E("skip tts because button name is empty");
                return;
            }

            ttsWrapper.Play(string.Format(QuickLaunchAppTextResource.TextResource.Resources.COM_SID_MIX_BUTTON, buttonName));
        }
    }
}
