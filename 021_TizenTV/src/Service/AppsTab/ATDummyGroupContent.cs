/*
 * Builds the fixed list of six group tiles for the apps tab's group-content row. FeedDummyData is
 * static, so callers get the tiles without going through the Singleton instance. Each TileData is
 * created, filled field by field and appended in display order. Every tile uses action_type
 * "AppGroup" and type "VPATGroupContentTile", and its extra_app_id holds a group key rather than a
 * numeric store id.
 */
using System.Collections.Generic;
using Tizen.TV.Service.AppsCommon;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.AppsTab
{
    /// <summary>
    /// 그룹 Content 목록 데이터
    /// </summary>
    public class ATDummyGroupContent : Singleton<ATDummyGroupContent>
    {
        /// <summary>
        /// Empty constructor: the tiles are built only by the static method below, so creating an
        /// instance sets up no state.
        /// </summary>
        public ATDummyGroupContent()
        {
        }

        /// <summary>
        /// Builds a new list on every call, so a caller can change or reorder the result without
        /// affecting later calls. Tiles come back in the order they are added, index 0 to 5.
        /// </summary>
        public static List<TileData> FeedDummyData()
        {
            List<TileData> InternalFeedDummyData = new List<TileData>();

            var Data = new TileData();
            Data.title = "Music & Radio";
            Data.subtitle = "You can listen to music and radio through various apps.";
            Data.action_type = "AppGroup";
            // Group tiles put their icon in extension.appicon rather than focused_icon. This
            // assignment only works because a new TileData already holds an extension object to
            // write into.
            Data.extension.appicon = "https://store-cdn.example/store/category/2024/2024_apps_group_radiomusic_20230526.svg";
            Data.extra_app_id = "AP.LBL.MUSIC";
            Data.type = "VPATGroupContentTile";
            // InstanceID follows GROUPCONTENT-0-n, where n is the tile's index in the returned
            // list. For example, the third tile added is GROUPCONTENT-0-2.
            Data.InstanceID = "GROUPCONTENT-0-0";
            InternalFeedDummyData.Add(Data);

            // Data is pointed at a new TileData before each tile. Reusing the old object would
            // make every list entry the same tile, with the last values written.
            Data = new TileData();
            Data.title = "Apps to Kill Time";
            Data.subtitle = "Engaging apps to help beat boredom";
            Data.action_type = "AppGroup";
            Data.extension.appicon = "https://store-cdn.example/store/category/2023/2023_apps_group_appstokilltime_20220823.svg";
            Data.extra_app_id = "AP.LBL.KILLTM";
            Data.InstanceID = "GROUPCONTENT-0-1";
            Data.type = "VPATGroupContentTile";
            InternalFeedDummyData.Add(Data);

            Data = new TileData();
            Data.title = "Smart View Enabled";
            Data.subtitle = "Connect your mobile device to use various apps more conveniently";
            Data.action_type = "AppGroup";
            Data.extension.appicon = "https://store-cdn.example/store/category/2023/2023_apps_group_smartviewenabled_20220823.svg";
            Data.extra_app_id = "MULTISCREEN";
            Data.InstanceID = "GROUPCONTENT-0-2";
            Data.type = "VPATGroupContentTile";
            InternalFeedDummyData.Add(Data);

            Data = new TileData();
            Data.title = "News & Weather";
            Data.subtitle = "Do you want to know today's news and weather?";
            Data.action_type = "AppGroup";
            Data.extension.appicon = "https://store-cdn.example/store/category/2023/2023_apps_group_newsweather_20220823.svg";
            Data.extra_app_id = "AP.LBL.NEWS";
            Data.InstanceID = "GROUPCONTENT-0-3";
            Data.type = "VPATGroupContentTile";
            InternalFeedDummyData.Add(Data);

            Data = new TileData();
            Data.title = "Smart Life";
            Data.subtitle = "Collection of apps that will make your life smarter";
            Data.action_type = "AppGroup";
            Data.extension.appicon = "https://store-cdn.example/store/category/2023/2023_apps_group_smartlife_20220823.svg";
            Data.extra_app_id = "AP.LBL.SMART";
            Data.InstanceID = "GROUPCONTENT-0-4";
            Data.type = "VPATGroupContentTile";
            InternalFeedDummyData.Add(Data);

            Data = new TileData();
            Data.title = "Content Preview";
            Data.subtitle = "When you add an app to Home, a preview of its content appears";
            Data.action_type = "AppGroup";
            Data.extension.appicon = "https://store-cdn.example/store/category/2023/2023_apps_group_contentpreview_20220823.svg";
            Data.extra_app_id = "ACCELERATOR";
            Data.InstanceID = "GROUPCONTENT-0-5";
            Data.type = "VPATGroupContentTile";
            InternalFeedDummyData.Add(Data);

            // Six tiles are returned. Nothing in this method reads device or network state.
            return InternalFeedDummyData;
        }

    }
}
