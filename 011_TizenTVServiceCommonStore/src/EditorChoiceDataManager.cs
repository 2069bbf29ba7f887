using LitJson;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>The editor's choice apps of the main page, kept in local storage under EditorChioceCacheData.</summary>
    public class EditorChoiceDataManager
    {
        public static readonly EditorChoiceDataManager Instance = new EditorChoiceDataManager();

        public JsonData EditorChoiceData { get; private set; }

        public void ReadEditorChoiceCacheData()
        {
            string cache = StoreLocalStorage.Instance.GetItem("EditorChioceCacheData")?.ToString();
            EditorChoiceData = string.IsNullOrEmpty(cache) ? null : JsonMapper.ToObject(cache);
        }
    }
}
