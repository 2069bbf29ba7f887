/*
 * Holds one content string; constructing an instance logs an empty message.
 */
namespace Tizen.TV.Service.CommonStore
{
    public class SettingModel : BaseModel
    {
        public SettingModel()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
        }

        public string content { get; set; }
    }
}
