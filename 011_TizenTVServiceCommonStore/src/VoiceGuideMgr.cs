namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// Reads the store's screens out with the TV's text-to-speech while the accessibility voice
    /// guide is on. The flags tell the screens whether their first announcement is still due.
    /// </summary>
    public class VoiceGuideMgr
    {
        private static readonly VoiceGuideMgr instance = new VoiceGuideMgr();

        public static VoiceGuideMgr Instance => instance;

        public bool IsFirstEnterIntoApps { get; set; } = true;

        public bool IsFirstEnterIntoSetting { get; set; } = true;

        public bool IsFirstEnterInfoDetail { get; set; } = true;

        public bool IsBackIntoApps { get; set; } = false;

        private VoiceGuideMgr()
        {
        }

        /// <summary>
        /// Speaks text; with bInterrupt the text that is being read is cut off first, else the text
        /// is queued after it.
        /// </summary>
        public void VoiceGuide(string text, bool bInterrupt = true)
        {
            if (!DeviceInfo.Instance.TTSOn || string.IsNullOrEmpty(text))
            {
                return;
            }
            AppsTTSWrapper.GetInstance().Speak(text, bInterrupt);
        }
    }
}
