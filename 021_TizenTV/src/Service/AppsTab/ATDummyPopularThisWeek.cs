/*
 * Supplies the fixed six-tile list for the "popular this week" row of the apps tab. The static
 * FeedDummyData builds a new list on each call and adds TileData entries in display order. Each
 * entry has action_type "AppDetail" and type "VPATDownloadaedAppTile". For these tiles
 * extra_app_id holds a numeric id, and the same id appears as a path segment in the tile's
 * focused_icon address.
 */
using System.Collections.Generic;
using Tizen.TV.Service.AppsCommon;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.AppsTab
{
    /// <summary>
    /// 이번 주 인기 데이터
    /// </summary>
    public class ATDummyPopularThisWeek : Singleton<ATDummyPopularThisWeek>
    {

        /// <summary>
        /// Empty constructor; the static method below needs no instance.
        /// </summary>
        public ATDummyPopularThisWeek()
        {
        }

        public static List<TileData> FeedDummyData()
        {
            List<TileData> InternalFeedDummyData = new List<TileData>();

            var Data = new TileData();
            Data.title = "ScreenVitals";
            // The subtitle is set to an empty string for every tile in this row rather than left
            // unset.
            Data.subtitle = "";
            Data.action_type = "AppDetail";
            // The image goes into focused_icon, not extension.appicon as in the group tiles. A
            // view showing this row must read its picture from focused_icon.
            Data.focused_icon = "https://app-cdn.example/tvstore/contents/3202208028248/icon_152x152_20221214062316060.png";
            Data.extra_app_id = "3202208028248";
            Data.type = "VPATDownloadaedAppTile";
            // InstanceID uses POPULARTHISWEEK-0-n, with n equal to the tile's position in the
            // returned list.
            Data.InstanceID = "POPULARTHISWEEK-0-0";
            InternalFeedDummyData.Add(Data);

            Data = new TileData();
            Data.title = "ACR2DNATestApp";
            Data.subtitle = "";
            Data.action_type = "AppDetail";
            Data.focused_icon = "https://app-cdn.example/tvstore/contents/3202007021396/icon_152x152_20200728123656000.png";
            Data.extra_app_id = "3202007021396";
            Data.InstanceID = "POPULARTHISWEEK-0-1";
            Data.type = "VPATDownloadaedAppTile";
            InternalFeedDummyData.Add(Data);

            Data = new TileData();
            Data.title = "Gamepad";
            Data.subtitle = "";
            Data.action_type = "AppDetail";
            Data.focused_icon = "https://app-cdn.example/tvstore/contents/3202206027659/icon_152x152_20220607081433583.png";
            Data.extra_app_id = "3202206027659";
            Data.InstanceID = "POPULARTHISWEEK-0-2";
            Data.type = "VPATDownloadaedAppTile";
            InternalFeedDummyData.Add(Data);

            Data = new TileData();
            Data.title = "Gallery";
            Data.subtitle = "";
            Data.action_type = "AppDetail";
            Data.focused_icon = "https://app-cdn.example/tvstore/contents/3201710015037/icon_152x152_20200106070655000.png";
            Data.extra_app_id = "3201710015037";
            Data.InstanceID = "POPULARTHISWEEK-0-3";
            Data.type = "VPATDownloadaedAppTile";
            InternalFeedDummyData.Add(Data);

            Data = new TileData();
            Data.title = "LightWARPPreset";
            Data.subtitle = "";
            Data.action_type = "AppDetail";
            Data.focused_icon = "https://app-cdn.example/tvstore/contents/3202306031511/icon_152x152_20230628125005682.png";
            Data.extra_app_id = "3202306031511";
            Data.InstanceID = "POPULARTHISWEEK-0-4";
            Data.type = "VPATDownloadaedAppTile";
            InternalFeedDummyData.Add(Data);

            Data = new TileData();
            Data.title = "SeeTheWorld";
            Data.subtitle = "";
            Data.action_type = "AppDetail";
            Data.focused_icon = "https://app-cdn.example/tvstore/contents/111399001534/icon_152x152_20210923065502289.png";
            Data.extra_app_id = "111399001534";
            Data.InstanceID = "POPULARTHISWEEK-0-5";
            Data.type = "VPATDownloadaedAppTile";
            InternalFeedDummyData.Add(Data);
            // Returns six entries. The list is not cached, so every call allocates fresh TileData
            // objects.
            return InternalFeedDummyData;
        }
    }
}
