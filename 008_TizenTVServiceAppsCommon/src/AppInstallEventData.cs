/*
 * Holds one app install event as settable properties; the constructor starts both strings empty,
 * event type and error code at zero, and progress at -1.
 */
namespace Tizen.TV.Service.AppsCommon
{
    /// <summary>
    /// Include app event data.
    /// </summary>
    public class AppInstallEventData
    {
        public string appId { get; set; }
        public int eventType { get; set; }
        public int progress { get; set; }
        public int errorCode { get; set; }
        public string appInstallStatus { get; set; }

        public AppInstallEventData()
        {
            appId = "";
            eventType = 0;
            progress = -1;
            errorCode = 0;
            appInstallStatus = "";
        }
    }
}
