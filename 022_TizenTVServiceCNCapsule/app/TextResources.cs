// The voice assistant's string resources (TextResources.resx), reached as TextResources.TextResources.Resources.
using System.Globalization;
using System.Resources;

namespace TextResources
{
    public partial class TextResources
    {
        /// <summary>
        /// Gives each text as a static property that looks it up by the same name in the resource
        /// set.
        /// </summary>
        public class Resources
        {
            private static ResourceManager resourceManager;

            /// <summary>
            /// The manager is created only on first use, from the resource base name in this type's
            /// own assembly.
            /// </summary>
            public static ResourceManager ResourceManager => resourceManager ??= new ResourceManager("CNCapsule.TextResources", typeof(Resources).Assembly);

            /// <summary>
            /// While null, lookups use the current UI culture.
            /// </summary>
            public static CultureInfo Culture { get; set; }

            /// <summary>
            /// Gives null when the resource set has no entry of that name.
            /// </summary>
            public static string TV_SID_CHI_VOICE_CDFEB_FUNTION_NOT_SUPPORTED_CONTINUOUS_DIALOGUE => ResourceManager.GetString("TV_SID_CHI_VOICE_CDFEB_FUNTION_NOT_SUPPORTED_CONTINUOUS_DIALOGUE", Culture);
        }
    }
}
