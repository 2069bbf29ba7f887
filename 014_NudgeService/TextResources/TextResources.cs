// The string resources of 014 NudgeService (Resources.resx). The code reaches them both as
// TextResources.Resources (ResourceText.cs, inside a namespace that imports TextResources) and as
// TextResources.TextResources.Resources (Util.cs, NudgeCheckBox.cs): both names lead to this one class.
using System.Globalization;
using System.Resources;

namespace TextResources
{
    public partial class TextResources
    {
        public class Resources
        {
            private static ResourceManager resourceManager;

            public static ResourceManager ResourceManager => resourceManager ??= new ResourceManager("TextResources.Resources", typeof(Resources).Assembly);

            public static CultureInfo Culture { get; set; }

            public static string TV_SID_CHECKBOX_ACC => ResourceManager.GetString("TV_SID_CHECKBOX_ACC", Culture);

            public static string TV_SID_CHECKED => ResourceManager.GetString("TV_SID_CHECKED", Culture);

            public static string TV_SID_UNCHECKED_KR_UN => ResourceManager.GetString("TV_SID_UNCHECKED_KR_UN", Culture);
        }
    }
}
