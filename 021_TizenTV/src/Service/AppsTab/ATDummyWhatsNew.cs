/*
 * Builds the eleven-tile list for the apps tab's what's-new row, returning a new list on each
 * call. Unlike the other rows, each tile carries two images. The larger image, named 312x175 in
 * its address, goes in focused_icon, and the 80x80 icon goes in extension.appicon. Every tile uses
 * type "VPATAppContentTile" with action_type "AppDetail". The subtitle is either the literal
 * "Installed" or an empty string.
 */
using System.Collections.Generic;
using Tizen.TV.Service.AppsCommon;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.AppsTab
{
    /// <summary>
    /// 업데이트 더미 데이터 어플리케이션 리스트
    /// </summary>
    public class ATDummyWhatsNew : Singleton<ATDummyWhatsNew>
    {
        /// <summary>
        /// Empty constructor; the static method below needs no instance.
        /// </summary>
        public ATDummyWhatsNew()
        {
        }

        /// <summary>
        /// Nothing is cached between calls, so callers may change the returned list freely. Tiles
        /// keep the order in which they are added.
        /// </summary>
        public static List<TileData> FeedDummyData()
        {

            List<TileData> InternalFeedDummyData = new List<TileData>();

            // Each tile sets eight fields and is then added, so adding a new tile means repeating
            // all eight assignments and the Add call.
            var Data = new TileData();
            Data.title = "Disney+";
            // Subtitle is a fixed string written here, not worked out from what is on the device.
            // Other tiles in this row leave it empty.
            Data.subtitle = "Installed";
            Data.action_type = "AppDetail";
            // focused_icon holds the larger picture for this row, so both it and extension.appicon
            // must be set for every tile.
            Data.focused_icon = "https://app-cdn.example/tvstore/contents/3201901017640/screenshot1_312x175_20230622032535755.jpg";
            Data.extension.appicon = "https://app-cdn.example/tvstore/contents/3201901017640/icon_80x80_20210810114324670.png";  //80,80
            Data.extra_app_id = "3201901017640";
            Data.type = "VPATAppContentTile";
            // InstanceID runs from WHATSNEW-0-0 to WHATSNEW-0-10, and the last number matches the
            // list index. That index reaches two digits at the eleventh tile, so code parsing
            // these ids cannot assume a single digit.
            Data.InstanceID = "WHATSNEW-0-0";
            InternalFeedDummyData.Add(Data);

            // A fresh TileData is needed for each tile. Without it, Add would store the same
            // object repeatedly and each later assignment would overwrite the earlier tiles.
            Data = new TileData();
            Data.title = "Google Meet";
            Data.subtitle = "";
            Data.action_type = "AppDetail";
            Data.focused_icon = "https://app-cdn.example/tvstore/contents/3202008021439/screenshot1_312x175_20221025081758000.jpg";
            Data.extension.appicon = "https://app-cdn.example/tvstore/contents/3202008021439/icon_80x80_20221005021529000.png";  //80,80
            Data.extra_app_id = "3202008021439";
            Data.InstanceID = "WHATSNEW-0-1";
            Data.type = "VPATAppContentTile";
            InternalFeedDummyData.Add(Data);

            Data = new TileData();
            Data.title = "Sling TV";
            Data.subtitle = "Installed";
            Data.action_type = "AppDetail";
            Data.focused_icon = "https://app-cdn.example/tvstore/contents/3201707014448/screenshot1_312x175_20230626043950059.jpg";
            Data.extension.appicon = "https://app-cdn.example/tvstore/contents/3201707014448/icon_80x80_20220728021145352.png";  //80,80
            Data.extra_app_id = "3201707014448";
            Data.InstanceID = "WHATSNEW-0-2";
            Data.type = "VPATAppContentTile";
            InternalFeedDummyData.Add(Data);

            Data = new TileData();
            Data.title = "Netflix";
            Data.subtitle = "Installed";
            Data.action_type = "AppDetail";
            Data.focused_icon = "https://app-cdn.example/tvstore/contents/3201907018807/screenshot1_312x175_20220125021332000.jpg";
            Data.extension.appicon = "https://app-cdn.example/tvstore/contents/3201907018807/icon_80x80_20220913014109378.png";   //80,80
            Data.extra_app_id = "3201907018807";
            Data.InstanceID = "WHATSNEW-0-3";
            Data.type = "VPATAppContentTile";
            InternalFeedDummyData.Add(Data);

            Data = new TileData();
            Data.title = "ZEE5 - Movies, shows, LIVE TV ＆ latest originals";
            Data.subtitle = "Installed";
            Data.action_type = "AppDetail";
            Data.focused_icon = "https://app-cdn.example/tvstore/contents/3201810017104/screenshot1_312x175_20221203053444853.jpg";
            Data.extension.appicon = "https://app-cdn.example/tvstore/contents/3201810017104/icon_80x80_20210908064150405.png"; //80,80
            Data.extra_app_id = "3201810017104";
            Data.InstanceID = "WHATSNEW-0-4";
            Data.type = "VPATAppContentTile";
            InternalFeedDummyData.Add(Data);

            Data = new TileData();
            Data.title = "Prime Video";
            Data.subtitle = "Installed";
            Data.action_type = "AppDetail";
            Data.focused_icon = "https://app-cdn.example/tvstore/contents/3201910019365/screenshot1_312x175_20220831014837000.jpg";
            Data.extension.appicon = "https://app-cdn.example/tvstore/contents/3201910019365/icon_80x80_20230604091402467.png"; //80,80 
            Data.extra_app_id = "3201910019365";
            Data.InstanceID = "WHATSNEW-0-5";
            Data.type = "VPATAppContentTile";
            InternalFeedDummyData.Add(Data);

            Data = new TileData();
            Data.title = "Xbox";
            Data.subtitle = "";
            Data.action_type = "AppDetail";
            Data.focused_icon = "https://app-cdn.example/tvstore/contents/3202203026799/screenshot1_312x175_20220609105805846.jpg";
            Data.extension.appicon = "https://app-cdn.example/tvstore/contents/3202203026799/icon_80x80_20220609112120450.png";
            Data.extra_app_id = "3201810017104";
            Data.InstanceID = "WHATSNEW-0-6";
            Data.type = "VPATAppContentTile";
            InternalFeedDummyData.Add(Data);

            Data = new TileData();
            Data.title = "GeForce NOW";
            Data.subtitle = "";
            Data.action_type = "AppDetail";
            Data.focused_icon = "https://app-cdn.example/tvstore/contents/3202102023078/screenshot1_312x175_20220613051848055.jpg";
            Data.extension.appicon = "https://app-cdn.example/tvstore/contents/3202102023078/icon_80x80_20220906073028108.png"; //80,80
            Data.extra_app_id = "3201810017104";
            Data.InstanceID = "WHATSNEW-0-7";
            Data.type = "VPATAppContentTile";
            InternalFeedDummyData.Add(Data);

            Data = new TileData();
            Data.title = "Spotify - Music and Podcasts";
            Data.subtitle = "";
            Data.action_type = "AppDetail";
            Data.focused_icon = "https://app-cdn.example/tvstore/contents/3201606009684/screenshot1_312x175_20220926110639734.jpg";
            Data.extension.appicon = "https://app-cdn.example/tvstore/contents/3201606009684/icon_80x80_20210901091547082.png"; //80,80
            Data.extra_app_id = "3201606009684";
            Data.InstanceID = "WHATSNEW-0-8";
            Data.type = "VPATAppContentTile";
            InternalFeedDummyData.Add(Data);

            Data = new TileData();
            Data.title = "YouTube";
            Data.subtitle = "Installed";
            Data.action_type = "AppDetail";
            Data.focused_icon = "https://app-cdn.example/tvstore/contents/111299001912/screenshot1_312x175_20210506202455000.jpg";
            Data.extension.appicon = "https://app-cdn.example/tvstore/contents/111299001912/icon_80x80_20170921013733000.png";  //80,80
            Data.extra_app_id = "111299001912";
            Data.InstanceID = "WHATSNEW-0-9";
            Data.type = "VPATAppContentTile";

            InternalFeedDummyData.Add(Data);

            Data = new TileData();
            Data.title = "wavve";
            Data.subtitle = "";
            Data.action_type = "AppDetail";
            Data.focused_icon = "https://app-cdn.example/tvstore/contents/111399000128/screenshot1_312x175_20210512093853000.jpg";
            Data.extension.appicon = "https://app-cdn.example/tvstore/contents/111399000128/icon_80x80_20220818051451793.png";  //80,80
            Data.extra_app_id = "111399000128";
            Data.InstanceID = "WHATSNEW-0-10";
            Data.type = "VPATAppContentTile";

            InternalFeedDummyData.Add(Data);

            // Eleven tiles are returned, at indexes 0 to 10.
            return InternalFeedDummyData;
        }

    }
}
