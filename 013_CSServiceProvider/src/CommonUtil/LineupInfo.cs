/*
 * Plain data holder for one provider lineup entry; every field starts as an empty string rather
 * than null.
 */
namespace CSServiceProvider.CommonUtil
{
    public class LineupInfo
    {
        public string msoID = string.Empty;
        public string msoName = string.Empty;
        public string msoServiceType = string.Empty;
        public string headendID = string.Empty;
        public string headendDTV = string.Empty; //tuning para.
        public string headendCity = string.Empty;
        public string deviceName = string.Empty; // Device Connected
        public string deviceType = string.Empty; //real device type.
        /// <summary>
        /// Filter fills this from the same lineup name as deviceName.
        /// </summary>
        public string deviceDisplayName = string.Empty; //only for display
        public string msoMbrName = string.Empty;
        public string lineupID = string.Empty;
    }
}
