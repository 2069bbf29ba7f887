/*
 * Tracks one app's id, status and install progress; new instances start with a null id, status
 * None and progress -1.
 */
namespace Tizen.TV.Service.AppsCommon
{
    /// <summary>
    /// The data structure to contain the status of app.
    /// </summary>
    public class StoreAppInfo
    {
        /// <summary>
        /// The constructor of StoreAppInfo.
        /// </summary>
        public StoreAppInfo()
        {
            this.appId = null;

            this.status = AppsCommonDefine.AppStatus.None;

            // -1 matches the progress default in AppInstallEventData, so both types use the same
            // unset value.
            this.installProgress = -1;
        }

        /// <summary>
        /// The unique id of app.
        /// </summary>
        public string appId;

        /// <summary>
        /// The status of app.
        /// </summary>
        public AppsCommonDefine.AppStatus status;

        /// <summary>
        /// The install progress of app.
        /// </summary>
        public int installProgress;
    }
}
