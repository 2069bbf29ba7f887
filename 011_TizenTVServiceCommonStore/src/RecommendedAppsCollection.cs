using LitJson;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// The recommended apps that the main page shows, kept in local storage under
    /// RecommendedAppData. The home screen's launcher variation (vconf db/eden/launcher_variation)
    /// decides whether the recommendations are shown; it is read again when the store comes back.
    /// </summary>
    public class RecommendedAppsCollection
    {
        public static readonly RecommendedAppsCollection Instance = new RecommendedAppsCollection();

        public const string LauncherVariationKey = "db/eden/launcher_variation";

        public JsonData DataList { get; private set; }

        public int LauncherVariation { get; private set; }

        public void Init()
        {
            string cache = StoreLocalStorage.Instance.GetItem("RecommendedAppData")?.ToString();
            DataList = string.IsNullOrEmpty(cache) ? null : JsonMapper.ToObject(cache);
            CheckEdenLauncherVariation(null);
        }

        public void CheckEdenLauncherVariation(object obj)
        {
            LauncherVariation = VconfWrapper.GetInt(LauncherVariationKey);
            AppsLogger.Log("launcher variation = " + LauncherVariation);
        }
    }
}
