using System;
using System.Collections.Generic;
using LitJson;

namespace Tizen.TV.Service.AppsCommon
{
    /// <summary>
    /// First stage of the home load: requests the store's home categories and lays out the Apps tab
    /// rows in AppsHomeData in the server's order, the Downloaded row first. The row data itself is
    /// filled by the later stages, but for group contents and genres, whose tiles the categories hold.
    /// "PROVIDEDBYQUAVILOR" is not a row of its own: its items become the second section of the Recommended row.
    /// </summary>
    public class MainCategoryManager
    {
        private static MainCategoryManager instance = new MainCategoryManager();

        public static MainCategoryManager Instance
        {
            get { return instance; }
        }

        private MainCategoryManager()
        {
            EventMediator.On("EVENT_MAIN_DATA_READY", OnMainDataReady);
        }

        public void GetMainCategoryData()
        {
            AppsCommonLogger.Debug("GetMainCategoryData");
            AppsCommonServerAPI.GetInstance().GetMainData();
        }

        /// <summary>
        /// A null payload is the server's 304: the rows laid out last time stay as they are.
        /// </summary>
        private void OnMainDataReady(object obj)
        {
            try
            {
                JsonData response = obj as JsonData;
                if (response != null)
                {
                    JsonData rsp = response["data"]?["rsp"];
                    if (rsp == null || rsp["categories"] == null)
                    {
                        AppsCommonLogger.Error("There is no main category data.");
                        EventMediator.Trigger("EVENT_NO_MAIN_CONTENT_DATA", null);
                        return;
                    }
                    ParseCategories(rsp["categories"]);
                }
                else
                {
                    AppsCommonLogger.Debug("Main data not modified, keep the cached categories.");
                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("OnMainDataReady exception : " + e.Message);
            }
            EventMediator.Trigger("EVENT_PARSE_MAIN_CATEGORY_DATA_COMPLETE", null);
        }

        private void ParseCategories(JsonData categories)
        {
            Dictionary<string, AppsCategoryData> appsData = AppsHomeData.Instance.AppsData;
            appsData.Clear();
            AddCategory(AppsCommonDefine.CategoryIdType.Downloaded, WASAppListManager.Instance.downloadedCategory, null);

            foreach (JsonData category in categories)
            {
                string id = category["id"]?.ToString();
                string title = category["title"]?.ToString();
                AppsCommonLogger.Debug("category id = " + id + ", title = " + title);
                switch (id)
                {
                    case AppsCommonDefine.CategoryIdType.Recommended:
                        AddCategory(id, RecommendedListManager.Instance.recommendedCategory, title);
                        break;
                    case AppsCommonDefine.CategoryIdType.ProvidedByQuavilor:
                        BasicAppsCollection.Instance.BasicAppsTitle = title ?? "";
                        BasicAppsCollection.Instance.SavedBasicAppsServerData = category;
                        break;
                    case AppsCommonDefine.CategoryIdType.EditorsChoice:
                        AppsCategoryData editorChoice = EditorChoiceDataManager.Instance.editorChoiceCategroy;
                        editorChoice.categoryType = AppsCommonDefine.AppsTileType.VPATAppContentTile;
                        editorChoice.sectionData0 ??= new List<TileData>();
                        AddCategory(id, editorChoice, title);
                        break;
                    case AppsCommonDefine.CategoryIdType.PopularThisWeek:
                        AddCategory(id, PopularThisWeekDataManager.Instance.PopularThisWeekCategory, title);
                        break;
                    case AppsCommonDefine.CategoryIdType.GroupContent:
                        AddCategory(id, ItemsCategory(id, category, AppsCommonDefine.AppsTileType.VPATGroupContentTile), title);
                        break;
                    case AppsCommonDefine.CategoryIdType.GenreContent:
                        AddCategory(id, ItemsCategory(id, category, AppsCommonDefine.AppsTileType.VPATGenreContentTile), title);
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// A row that the home categories carry whole (group contents, genres): a tile for each of its items, which
        /// opens that group's store page.
        /// </summary>
        private AppsCategoryData ItemsCategory(string id, JsonData category, string tileType)
        {
            AppsCategoryData data = new AppsCategoryData { categoryType = tileType, sectionData0 = new List<TileData>() };
            string row = (AppsHomeData.Instance.AppsData.Count + 1).ToString();
            foreach (JsonData item in category["items"] ?? new JsonData())
            {
                TileData tile = new TileData { type = tileType, extra_app_id = item["id"]?.ToString(), title = item["title"]?.ToString() ?? "" };
                tile.InstanceID = id + "-0-" + tile.extra_app_id;
                tile.extension.appicon = item["icon"]?.ToString() ?? "";
                tile.content_detail.row_title = category["title"]?.ToString() ?? "";
                tile.content_detail.row_position = row;
                tile.content_detail.content_position = (data.sectionData0.Count + 1).ToString();
                data.sectionData0.Add(tile);
            }
            return data;
        }

        private void AddCategory(string id, AppsCategoryData data, string title)
        {
            if (AppsHomeData.Instance.AppsData.ContainsKey(id))
            {
                return;
            }
            data.categoryId = id;
            if (title != null)
            {
                data.sectionTitle0 = title;
            }
            AppsHomeData.Instance.AppsData.Add(id, data);
            // 1-based row position, as the tiles report it in content_detail.row_position.
            data.categoryIndex = AppsHomeData.Instance.AppsData.Count.ToString();
        }
    }
}
