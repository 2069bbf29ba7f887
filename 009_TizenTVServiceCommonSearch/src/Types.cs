namespace Tizen.TV.Service.CommonSearch
{
    public class Types
    {
        /// <summary>
        /// TYPE_1_1 is 0, so a default ImageRatio is square.
        /// </summary>
        public enum ImageRatio
        {
            TYPE_1_1 = 0,
            TYPE_2_3,
            TYPE_16_9
        }
    }

    /// <summary>
    /// The high contrast setting (SystemSettingsWrapper.GetHighContrast).
    /// </summary>
    public enum HighContrast
    {
        HIGH_CONTRAST_OFF = 0,
        HIGH_CONTRAST_ON = 1,
    }

    /// <summary>
    /// The pillarbox resolution of the screen (TVStatusGetter.GetScreenResolution).
    /// </summary>
    public enum ScreenResourceType
    {
        TYPE_NONE = 0,
        TYPE_1920x1080 = 1,
        TYPE_2560x1080 = 2,
        TYPE_3840x2160 = 3,
    }
}
