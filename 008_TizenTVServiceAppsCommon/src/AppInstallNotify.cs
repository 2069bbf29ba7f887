/*
 * Pairs an app id with an install status string, both starting empty rather than null.
 */
namespace Tizen.TV.Service.AppsCommon
{
    public class AppInstallNotify
    {
        public string appId { get; set; }
        public string appInstallStatus { get; set; }

        public AppInstallNotify()
        {
            appId = "";
            appInstallStatus = "";
        }
    }
    
}
