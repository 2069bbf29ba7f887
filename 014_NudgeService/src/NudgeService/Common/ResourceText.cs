/*
 * Looks up localized text by string id in the generated resource class.
 */
using System.Globalization;
using Tizen.TV.FLUX.Component;
using static Tizen.TV.FLUX.Component.ComponentResourceLoader;

namespace NudgeService.Common
{
    using TextResources;
    public class ResourceText
    {
        /// <summary>
        /// With no culture given, uses the resource class's current Culture; if the ResourceManager
        /// is null or the id has no entry, returns the id itself.
        /// </summary>
        public static string R(string sid, CultureInfo cultureParam = null)
        {
            if (cultureParam == null)
            {
                cultureParam = TextResources.Resources.Culture;
            }
            return TextResources.Resources.ResourceManager?.GetString(sid, cultureParam) ?? sid;
        }
    }
}
