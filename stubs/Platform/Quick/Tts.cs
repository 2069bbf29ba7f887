// Stand-in for the TV's text-to-speech client (Tizen.Uix.Tts) beyond the shared one: whether the screen reader is
// on (the screen-reader vconf key).
namespace Tizen.Uix.Tts
{
    public partial class TtsClient
    {
        public bool IsScreenReaderOn
        {
            get
            {
                Tizen.TV.System.Vconf.GetBool("db/setting/accessibility/tts", out bool on);
                return on;
            }
        }
    }
}
