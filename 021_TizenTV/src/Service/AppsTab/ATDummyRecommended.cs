/*
 * Builds the recommended-row tiles for one section, choosing the set by sectionId. Section 0
 * yields three tiles and section 1 yields five. Any other value returns an empty list, never null.
 * Every tile uses action_type "LaunchApp" and type "VPATDownloadaedAppTile", and its focused_icon
 * is a local file path under /opt/share rather than a web address.
 */
using System.Collections.Generic;
using Tizen.TV.Service.AppsCommon;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.AppsTab
{
    /// <summary>
    /// 추천
    /// </summary>
    public class ATDummyRecommended : Singleton<ATDummyRecommended>
    {
        /// <summary>
        /// Empty constructor; the tiles come only from the static method below.
        /// </summary>
        public ATDummyRecommended()
        {
        }

        /// <summary>
        /// The two if blocks test different values of sectionId, so at most one of them runs. For
        /// example, sectionId 1 gives RECOMMENDED-1-0 through RECOMMENDED-1-4, while sectionId 2 or
        /// -1 passes neither test and returns the empty list.
        /// </summary>
        public static List<TileData> FeedDummyData(int sectionId)
        {
            List<TileData> InternalFeedDummyData = new List<TileData>();

            if (sectionId == 0)
            {
                var Data = new TileData();
                Data.title = "Sheltering Tree";
                Data.subtitle = "";
                // These tiles use action_type "LaunchApp", unlike the "AppDetail" tiles of the
                // popular and what's-new rows.
                Data.action_type = "LaunchApp";
                Data.focused_icon = "/opt/share/webappservice/apps_icon/all/3201807016535/152x152.png";
                Data.extra_app_id = "3201808016779";
                Data.type = "VPATDownloadaedAppTile";
                // In InstanceID the middle number is the section id and the last is the position.
                // The same app in sections 0 and 1 therefore still gets distinct ids.
                Data.InstanceID = "RECOMMENDED-0-0";
                InternalFeedDummyData.Add(Data);

                Data = new TileData();
                Data.title = "Dynamic Filter";
                Data.subtitle = "";
                Data.action_type = "LaunchApp";
                Data.focused_icon = "/opt/share/webappservice/apps_icon/all/3202006020962/152x152.png";
                Data.extra_app_id = "3202006020962";
                Data.InstanceID = "RECOMMENDED-0-1";
                Data.type = "VPATDownloadaedAppTile";
                InternalFeedDummyData.Add(Data);

                Data = new TileData();
                Data.title = "Apple TV";
                Data.subtitle = "";
                Data.action_type = "LaunchApp";
                Data.focused_icon = "/opt/share/webappservice/apps_icon/all/3201807016597/152x152.png";
                Data.extra_app_id = "3201807016597";
                Data.InstanceID = "RECOMMENDED-0-2";
                Data.type = "VPATDownloadaedAppTile";
                InternalFeedDummyData.Add(Data);
            }

            if (sectionId == 1)
            {
                var Data = new TileData();
                Data.title = "Sheltering Tree";
                Data.subtitle = "";
                Data.action_type = "LaunchApp";
                Data.focused_icon = "/opt/share/webappservice/apps_icon/all/3201807016535/152x152.png";
                Data.extra_app_id = "3201808016779";
                Data.type = "VPATDownloadaedAppTile";
                Data.InstanceID = "RECOMMENDED-1-0";
                InternalFeedDummyData.Add(Data);

                Data = new TileData();
                Data.title = "Dynamic Filter";
                Data.subtitle = "";
                Data.action_type = "LaunchApp";
                Data.focused_icon = "/opt/share/webappservice/apps_icon/all/3202006020962/152x152.png";
                Data.extra_app_id = "3202006020962";
                Data.InstanceID = "RECOMMENDED-1-1";
                Data.type = "VPATDownloadaedAppTile";
                InternalFeedDummyData.Add(Data);

                Data = new TileData();
                Data.title = "Apple TV";
                Data.subtitle = "";
                Data.action_type = "LaunchApp";
                Data.focused_icon = "/opt/share/webappservice/apps_icon/all/3201807016597/152x152.png";
                Data.extra_app_id = "3201807016597";
                Data.InstanceID = "RECOMMENDED-1-2";
                Data.type = "VPATDownloadaedAppTile";
                InternalFeedDummyData.Add(Data);

                // The fourth and fifth tiles repeat the second and third apps with the same
                // extra_app_id and icon. Only their InstanceIDs, RECOMMENDED-1-3 and
                // RECOMMENDED-1-4, differ, so code keyed on InstanceID sees five separate entries.
                Data = new TileData();
                Data.title = "Dynamic Filter";
                Data.subtitle = "";
                Data.action_type = "LaunchApp";
                Data.focused_icon = "/opt/share/webappservice/apps_icon/all/3202006020962/152x152.png";
                Data.extra_app_id = "3202006020962";
                Data.InstanceID = "RECOMMENDED-1-3";
                Data.type = "VPATDownloadaedAppTile";
                InternalFeedDummyData.Add(Data);

                Data = new TileData();
                Data.title = "Apple TV";
                Data.subtitle = "";
                Data.action_type = "LaunchApp";
                Data.focused_icon = "/opt/share/webappservice/apps_icon/all/3201807016597/152x152.png";
                Data.extra_app_id = "3201807016597";
                Data.InstanceID = "RECOMMENDED-1-4";
                Data.type = "VPATDownloadaedAppTile";
                InternalFeedDummyData.Add(Data);

            }
            // Returns the list filled by whichever block matched, or the empty list created at the
            // start.
            return InternalFeedDummyData;
        }




    }
}
