/*
 * Builds the popular-this-week row of app tiles from server recommendation data, choosing a few
 * apps per category in an order set by how much installed apps of each category are played. When
 * the recommendation event fires, OnRecommendationRowDataReady parses the categories into
 * ServerDataDictionary. SaveRecommendationRowData then ranks the categories, recomputing the
 * ranking when the stored week changes or a new server category appears. It picks up to two
 * visible apps per category and writes the picks as JSON to local storage.
 * ReadPopularThisWeekCacheData turns that stored JSON back into TileData in
 * PopularThisWeekCategory.sectionData0, after which a completion event is raised. The week marker,
 * the category ranking and each category's rotation start all live in AppsTabLocalStorage.
 */
using LitJson;
using System.Collections.Generic;
using Tizen.TV.DownloadableApplications;
using System;
using Tizen.TV.System;
using System.Globalization;

namespace Tizen.TV.Service.AppsCommon
{ 
    // popular this week
    public class PopularThisWeekDataManager
    {
        /// <summary>
        /// The row handed to callers. Its sectionData0 is emptied at the start of each server
        /// response and refilled only from the stored cache JSON.
        /// </summary>
        public AppsCategoryData PopularThisWeekCategory;
        /// <summary>
        /// Scratch map from server category id to its play counters, rebuilt from empty on every
        /// CalculateCategoryPriority call and then copied into CategoryPriorityList.
        /// </summary>
        private Dictionary<string, CategoryPriority> categoryDictionary = new Dictionary<string, CategoryPriority>();
        /// <summary>
        /// Categories in the order SaveRecommendationRowData visits them, highest use count first
        /// when computed. Its categoryTitle field holds the server category id.
        /// </summary>
        private List<CategoryPriority> CategoryPriorityList = new List<CategoryPriority>();

        // Key is category id, value is data list for the recommendation row.
        private Dictionary<string, List<TileData>> ServerDataDictionary = new Dictionary<string, List<TileData>>();

        // for category info
        AppDB wasAppDB = new AppDB();

        // singleton
        private static PopularThisWeekDataManager instance = new PopularThisWeekDataManager();
        /// <summary>
        /// Created eagerly by the static initializer, so the constructor and its event subscription
        /// run once.
        /// </summary>
        public static PopularThisWeekDataManager Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// Sets the category type and an empty tile list before subscribing, so the handler never
        /// finds sectionData0 null.
        /// </summary>
        private PopularThisWeekDataManager()
        {
            this.PopularThisWeekCategory = new AppsCategoryData();
            this.PopularThisWeekCategory.categoryType = "POPULAR_THIS_WEEK";
            this.PopularThisWeekCategory.sectionData0 = new List<TileData>();
            EventMediator.On("EVENT_RECOMMENDATION_ROW_DATA_READY", OnRecommendationRowDataReady);
        }

        /// <summary>
        /// Only starts the server request. Exceptions thrown by the call are logged here and not
        /// passed to the caller.
        /// </summary>
        public void PreparePopularThisWeekData()
        {
            try
            {
                AppsCommonLogger.Debug("PreparePopularThisWeekData");
                AppsCommonServerAPI.GetInstance().GetRecommendationRowData();
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("Exception e = " + e.Message);
            }
        }

        /// <summary>
        /// Expects para to be a LitJson JsonData whose data.rsp holds a categories array. A null
        /// payload, another shape or a stat of fail ends the handler with the row left empty.
        /// </summary>
        private void OnRecommendationRowDataReady(object para)
        {
            try
            {
                AppsCommonLogger.Debug("OnRecommendationRowDataReady start.");
                // Cleared before any check, so ReadCacheAgainForRenderList later sees an empty row
                // and reloads it from the new cache. The early returns below leave the row empty
                // and raise no completion event.
                this.PopularThisWeekCategory.sectionData0.Clear();
                if (para == null)
                {
                    AppsCommonLogger.Debug("object is null");
                    return;
                }
                // The as cast yields null for a payload of another type, which the next check
                // treats like missing data.
                JsonData jsonData = para as JsonData;
                if (jsonData == null || jsonData["data"] == null || jsonData["data"]["rsp"] == null)
                {
                    AppsCommonLogger.Debug(" data is null");
                    return;
                }

                // Only a stat equal to the exact string fail aborts. An absent stat or any other
                // value is parsed normally.
                if (jsonData["data"]["rsp"]["stat"] != null && jsonData["data"]["rsp"]["stat"].ToString() == "fail")
                {
                    AppsCommonLogger.Debug("server data error ");
                    return;
                }
                if (jsonData["data"]["rsp"]["categories"] != null)
                {
                    JsonData categories = jsonData["data"]["rsp"]["categories"];
                    AppsCommonLogger.Debug("Category Count = " + categories?.Count);

                    if (categories != null)
                    {
                        // Categories
                        foreach (JsonData category in categories)
                        {
                            // Category info
                            string categoryTitle = "";
                            // A missing title or id leaves these empty, so apps of a category with
                            // no id are stored under the empty-string key.
                            string categoryId = "";
                            if (category["title"] != null)
                            {
                                categoryTitle = category["title"].ToString();
                                AppsCommonLogger.Debug("categoryTitle = " + categoryTitle);
                            }

                            if (category["id"] != null)
                            {
                                categoryId = category["id"].ToString();
                                AppsCommonLogger.Debug("categoryId = " + categoryId);
                            }

                            // app data
                            if (category["apps"] != null)
                            {
                                // A category without an apps key stores nothing either, so any
                                // list kept for its id from an earlier response stays in
                                // ServerDataDictionary.
                                if (category["apps"].Count == 0)
                                {
                                    AppsCommonLogger.Debug("no apps data");
                                    // A category with an empty apps array is skipped and parsing
                                    // goes on with the next category.
                                    continue;
                                }
                                List<TileData> tileDataList = new List<TileData>();
								// Apps
								foreach (JsonData app in category["apps"])
                                {
                                    // Only the fields read below are filled, and missing keys
                                    // leave the TileData defaults.
                                    TileData td = new TileData();
                                    if (app["id"] != null)
                                    {
                                        td.extra_app_id = app["id"].ToString();
                                    }
                                    if (app["screenshot"] != null)
                                    {
                                        td.focused_icon = app["screenshot"].ToString();
                                    }
                                    // promoted app uses icon_r when icon is absent
                                    if (app["icon"] != null)
                                    {
                                        td.@extension.appicon = app["icon"].ToString();
                                    }
                                    else if (app["icon_r"] != null)
                                    {
                                        td.@extension.appicon = app["icon_r"].ToString();
                                    }
                                    if (app["title"] != null)
                                    {
                                        td.title = app["title"].ToString();
                                    }
                                    if (app["adminApp"] != null)
                                    {
                                        // Convert.ToBoolean accepts only true or false, in any
                                        // case and with surrounding whitespace. Any other string
                                        // throws FormatException, which the outer catch logs,
                                        // ending the parse before anything is saved.
                                        td.AdminApp = Convert.ToBoolean(app["adminApp"].ToString());
                                    }
                                    if (app["limitAge"] != null)
                                    {
                                        td.limitedAge = app["limitAge"].ToString();
                                    }

                                    // The tile is listed whatever its visibility.
                                    // SaveRecommendationRowData filters hidden apps later through
                                    // RecommendationRowAllDataDictionary.
                                    tileDataList.Add(td);

                                    // For exclude app
                                    ExcludedAppManager.Instance.CheckRecommendationRowAppVisible(td);
                                }

                                // The latest list for an id replaces any earlier one. The shown
                                // code never removes entries.
                                if (!this.ServerDataDictionary.ContainsKey(categoryId))
                                {
                                    this.ServerDataDictionary.Add(categoryId, tileDataList);
                                }
                                else
                                {
                                    this.ServerDataDictionary[categoryId] = tileDataList;
                                }

                                AppsCommonLogger.Debug(categoryTitle + " category app count is : " + tileDataList.Count);
                            }
                        }
                    }
                    // Runs only when the categories key exists, even if no category in it was
                    // usable. The save then works from whatever ServerDataDictionary holds,
                    // including lists kept from earlier responses.
                    this.SaveRecommendationRowData();
                }
                AppsCommonLogger.Debug("OnRecommendationRowDataReady end.");
            }
            catch (Exception e)
            {
                // Exceptions reaching here come from parsing, since SaveRecommendationRowData
                // catches its own. The row then stays empty and this path raises no completion
                // event.
                AppsCommonLogger.Debug("OnRecommendationRowDataReady exception = " + e.Message);
            }
        }

        /// <summary>
        /// Picks up to two shown apps per category in ranking order, stores them as the
        /// PopularThisWeekCacheData JSON and then rebuilds the row from it.
        /// </summary>
        private void SaveRecommendationRowData(object obj = null)
        {
            try
            {
                // Must run before IsWeekChanged. Seeding a missing previousWeek with the current
                // week makes the first run count as an unchanged week instead of a change.
                this.CheckWeekValidity();
                AppsCommonLogger.Debug("Save RecommendationRow data to cache!");
                JsonData jsonData = new JsonData();
                jsonData["appList"] = new JsonData();
                jsonData["appList"].SetJsonType(JsonType.Array);

                // Week changed
                bool weekChanged = this.IsWeekChanged();
                // IsWeekChanged has already stored the new week, so this flag is the only record
                // of the change for the rest of this pass.
                if (!weekChanged)
                {
                    AppsCommonLogger.Debug("Week not Changed");
                    // An unchanged week reuses the in-memory ranking and loads it from storage
                    // only when the list is empty, as after a restart.
                    if (this.CategoryPriorityList.Count == 0)
                    {
                        this.GetCategoryPriorityFromCache();
                    }
                }
                else
                {
                    AppsCommonLogger.Debug("Week Changed,  need calculate new category.");
                    // A new week always recomputes the ranking from the current play counts.
                    this.CalculateCategoryPriority();
                }

                foreach (CategoryPriority categoryItem in this.CategoryPriorityList)
                {
                    AppsCommonLogger.Debug("categoryTitle = " + categoryItem.categoryTitle);
                    // categoryTitle holds a server category id, so this finds that category's
                    // parsed app list. Cached categories absent from the current response find
                    // none.
                    this.ServerDataDictionary.TryGetValue(categoryItem.categoryTitle, out var DataList);
                    if(DataList == null)
                    {
                        // A priority entry without server data is skipped, and later categories
                        // still add apps to the row.
                        continue;
                    }
                    AppsCommonLogger.Debug("appList.DataList.Count = " + DataList?.Count);
                    int savedCount = 0;
                    int savedAppIndex = 0;
                    
                    // Each category keeps its own rotation start in storage, under its id followed
                    // by AppIndex, saved as a decimal string.
                    string cacheCount = (string)AppsTabLocalStorage.Instance.GetItem(categoryItem.categoryTitle + "AppIndex");
                    if(string.IsNullOrEmpty(cacheCount))
                    {
                        AppsCommonLogger.Debug("There is no cache index for " + categoryItem.categoryTitle);
                        // A first visit stores 0 so the key exists from then on.
                        AppsTabLocalStorage.Instance.SetItem(categoryItem.categoryTitle + "AppIndex", savedAppIndex.ToString());
                    }
                    else
                    {
                        // A non-numeric stored value throws here, and the outer catch ends the
                        // whole save before the row cache is written.
                        savedAppIndex = int.Parse(cacheCount, CultureInfo.InvariantCulture);
                    }

                    // An index beyond the list restarts the rotation at 0. For example, 7 for a
                    // list now holding 5 apps.
                    if (savedAppIndex >= DataList.Count)
                    {
                        savedAppIndex = 0;
                    }

                    // startIndex marks where the scan began. It is used both to stop after one
                    // full pass and to tell whether the rotation moved.
                    int startIndex = savedAppIndex;
                    int currentIndex = savedAppIndex;

                    int renewCount = 0;

                    // Scans from startIndex, wrapping to 0 at the end, until two apps are added or
                    // the scan is back at startIndex. Traced case, 5 shown apps, stored index 1,
                    // new week: apps 1 and 2 are skipped and the index becomes 3. Apps 3 and 4 are
                    // then added, and 3 is stored. The next new week skips 3 and 4, stores (4+1)%5
                    // = 0 and adds apps 0 and 1.
                    while (savedCount < 2)
                    {
                        JsonData appItem = new JsonData();

                        if (currentIndex < DataList?.Count)
                        {
                            TileData appData = DataList?[currentIndex];
                            // Apps missing from RecommendationRowAllDataDictionary or not AppShown
                            // are passed over and do not count toward the two.
                            if (appData != null && ExcludedAppManager.Instance.RecommendationRowAllDataDictionary.ContainsKey(appData.extra_app_id))
                            {
                                ExcludedAppManager.Instance.RecommendationRowAllDataDictionary.TryGetValue(appData.extra_app_id, out var status);
                                if (status == AppVisible.AppShown)
                                {
                                    // ReadPopularThisWeekCacheData reads these keys back by name
                                    // and builds the tile's focused_icon from Icon.
                                    appItem["Id"] = appData.extra_app_id;
                                    appItem["Thumbnail"] = appData.focused_icon;
                                    appItem["Icon"] = appData.@extension.appicon;
                                    appItem["MainText"] = appData.title;
                                    appItem["AdminApp"] = appData.AdminApp;
                                    appItem["limitedAge"] = appData.limitedAge;

                                    // Week changed: skip the first two shown apps.
                                    if (weekChanged && renewCount < 2)   
                                    {
                                        // The index after the second skipped app becomes the new
                                        // start, wrapped modulo the list length. With all apps
                                        // shown, the next new week therefore skips the two apps
                                        // shown this week.
                                        if(++renewCount == 2)
                                        {
                                            savedAppIndex = currentIndex + 1;
                                            // wrap to the head of the list
                                            savedAppIndex %= DataList.Count;
                                            AppsCommonLogger.Debug("savedAppIndex = " + savedAppIndex);
                                        }
                                    }
                                    else
                                    {
                                        AppsCommonLogger.Debug(appData.title + " status : " + (status == AppVisible.AppShown? "AppShown" : "AppHide"));
                                        // An app reaches the cached list only in an unchanged
                                        // week, or after the two skips of a new week.
                                        jsonData["appList"].Add(appItem);
                                        savedCount++;
                                    }
                                }
                            }
                            // Advanced for every index visited, shown or not, so the scan always
                            // moves forward.
                            currentIndex++;
                        }


                        // The wrap check comes before the cycle check, so a scan that started at 0
                        // ends right after the last element.
                        if (currentIndex == DataList?.Count)
                        {
                            AppsCommonLogger.Debug("Find in the end of the list,  start to find in the head.");
                            currentIndex = 0;
                        }

                        // After one full pass the scan stops even if fewer than two apps were
                        // added. For example, a category whose apps are all hidden adds none.
                        if(currentIndex == startIndex)
                        {
                            AppsCommonLogger.Debug("Already cycle a round of the list, savedCount = " + savedCount);
                            break;
                        }
                    }

                    // The index is stored only when the rotation moved, which happens only in a
                    // new week.
                    if(savedAppIndex != startIndex)
                    {
                        AppsCommonLogger.Debug("Save to cache, categoryItem.categoryTitle = " + categoryItem.categoryTitle + ", lastAppIndex = " + savedAppIndex);
                        AppsTabLocalStorage.Instance.SetItem(categoryItem.categoryTitle + "AppIndex", savedAppIndex.ToString());
                    }

                }
                AppsCommonLogger.Debug("RecommendationRow cached count = " + jsonData["appList"].Count);
                // The row cache is replaced as a whole on each save. Ranking order and at most two
                // apps per category fix its order and size.
                AppsTabLocalStorage.Instance.SetItem("PopularThisWeekCacheData", jsonData.ToString());
                AppsCommonLogger.Debug("Save cache data end!");

                //When New data is ready, read cache once more for render list.
                this.ReadCacheAgainForRenderList();
            }
            catch (Exception e)
            {
                // An exception before the cache write leaves the previous PopularThisWeekCacheData
                // in storage and skips the render refresh and its completion event.
                AppsCommonLogger.Debug("SaveRecommendationRowData exception = " + e.Message);
            }
        }


        /// <summary>
        /// Only seeds previousWeek when it is missing or empty; it never reports a week change
        /// itself.
        /// </summary>
        private void CheckWeekValidity()
        {
            AppsCommonLogger.Debug("CheckWeekValidity");
            var tempStoredPreviousWeek = AppsTabLocalStorage.Instance.GetItem("previousWeek");
            if (string.IsNullOrEmpty((string)tempStoredPreviousWeek))
            {
                AppsCommonLogger.Debug("previousWeek not exist,  need initialize it.");
                // need not update app list here,  set current week as previousWeek
                var currentWeek = AppsCommonFunction.GetCurrentWeek();
                AppsTabLocalStorage.Instance.SetItem("previousWeek", currentWeek);
                AppsCommonLogger.Debug("The initialize week is : "+ currentWeek);
            }
        }

        /// <summary>
        /// Compares the stored week string with AppsCommonFunction.GetCurrentWeek and stores the
        /// current one when they differ. A second call in the same week therefore returns false, so
        /// callers must keep the first result.
        /// </summary>
        private bool IsWeekChanged()
        {
            AppsCommonLogger.Debug("IsWeekChanged");
            var tempStoredPreviousWeek = (string)AppsTabLocalStorage.Instance.GetItem("previousWeek");
            var currentWeek = AppsCommonFunction.GetCurrentWeek();
            bool flag = (tempStoredPreviousWeek != currentWeek);
            AppsCommonLogger.Debug("IsWeekChanged = "+ flag);
            // Update week
            if (flag == true)
            {   
                AppsCommonLogger.Debug("Update current week to cache,  currentWeek = " + currentWeek);
                AppsTabLocalStorage.Instance.SetItem("previousWeek", currentWeek);
            }

            return flag;
        }

        /// <summary>
        /// Rebuilds tiles from the PopularThisWeekCacheData JSON and appends them to sectionData0.
        /// It does not clear the row, so repeated calls rely on IsDuplicated to avoid doubles.
        /// </summary>
        public void ReadPopularThisWeekCacheData()
        {
            AppsCommonLogger.Debug("");
            try
            {
                var recommendationRowData = AppsTabLocalStorage.Instance.GetItem("PopularThisWeekCacheData") as string;

                if (string.IsNullOrEmpty(recommendationRowData))
                {
                    AppsCommonLogger.Debug("Popular this week cache data does not exist");
                    return;
                }

                // Malformed JSON throws in JsonMapper.ToObject, and the catch below logs it,
                // leaving the row unchanged.
                JsonData jsonData = JsonMapper.ToObject(recommendationRowData);
                if (jsonData != null && jsonData["appList"] != null)
                {
                    int contentPosition = 0;
                    foreach (JsonData jd in jsonData["appList"])
                    {
                        TileData td = new TileData();
                        // Incremented before the duplicate check, so positions are 1-based and a
                        // dropped duplicate leaves a gap. For example, entries A, B, A, C give
                        // A=1, B=2, C=4.
                        contentPosition++;

                        if (jd["Id"] != null)
                        {
                            td.extra_app_id = jd["Id"].ToString();
                        }
                        if (jd["Icon"] != null)
                        {

                            // If has R,  is promoted app, don't need replace thumbnail.
                            if (jd["Icon"].ToString().Contains("_r"))
                            {
                                // A promoted icon keeps its URL with the {w} and {h} placeholders
                                // filled from the PROMOTED_ICON constants. Any other icon goes
                                // through GetReplacedThumbnailUrl for the popular-this-week icon
                                // type.
                                td.focused_icon = jd["Icon"].ToString().Replace("{w}", AppsCommonDefine.PROMOTED_ICON_W).Replace("{h}", AppsCommonDefine.PROMOTED_ICON_H);
                            }
                            else
                            {
                                td.focused_icon = AppsCommonFunction.Instance.GetReplacedThumbnailUrl(AppsCommonDefine.ThumbnailType.ePopularThisWeekIcon, jd["Icon"].ToString());
                            }
                        }
                        if (jd["MainText"] != null)
                        {
                            td.title = jd["MainText"].ToString();
                        }
                        if (jd["AdminApp"] != null)
                        {
                            td.AdminApp = Convert.ToBoolean(jd["AdminApp"].ToString());
                        }
                        if (jd["limitedAge"] != null)
                        {
                            td.limitedAge = jd["limitedAge"].ToString();
                        }

                        // Joins the row's category id, the literal -0- and the app id. For
                        // example, category X and app 123 give X-0-123.
                        td.InstanceID = this.PopularThisWeekCategory.categoryId + "-0-" + td.extra_app_id;
                        td.type = "VPATDownloadaedAppTile";

                        // Row position and title are copied from PopularThisWeekCategory at read
                        // time, and content_position is the 1-based counter above.
                        td.content_detail.row_position = this.PopularThisWeekCategory.categoryIndex;
                        td.content_detail.row_title = this.PopularThisWeekCategory.sectionTitle0;
                        td.content_detail.content_position = contentPosition.ToString();
                        AppsCommonLogger.Debug("list index : " + td.content_detail.row_position + " & " + "list title : " + td.content_detail.row_title + " & " + "content_position : " + td.content_detail.content_position);

                        // add to this category,  if there are same apps just keep one
                        if(!this.IsDuplicated(td.extra_app_id))
                        {
                            AppsCommonLogger.Debug("PopularThisWeek : appid = " + td.extra_app_id + ", appicon = " + td.focused_icon);
                            this.PopularThisWeekCategory.sectionData0.Add(td);
                        }                       
                    }
                    AppsCommonLogger.Debug("PopularThisWeekCategory.sectionData0.Count = " + this.PopularThisWeekCategory.sectionData0.Count);
                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Debug("exception = " + e.Message);
            }
        }


        /// <summary>
        /// Linear scan of sectionData0 by app id. Two tiles that both lack an Id share the default
        /// value, so only the first of them is kept.
        /// </summary>
        private bool IsDuplicated(string appId)
        {
            foreach (TileData appData in this.PopularThisWeekCategory.sectionData0)
            {
                if (appData.extra_app_id == appId)
                {
                    AppsCommonLogger.Error("Already add this app in sectionData,  don't need add again, appid = " + appId);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Reloads the row only when it is empty, which OnRecommendationRowDataReady ensures by
        /// clearing it first. The completion event fires either way.
        /// </summary>
        private void ReadCacheAgainForRenderList()
        {
            // Read cache again from position 0
            if (this.PopularThisWeekCategory.sectionData0.Count == 0)
            {
                AppsCommonLogger.Debug("PopularThisWeekCategory.sectionData0.Count == 0");
                this.ReadPopularThisWeekCacheData();
            }

            // Notify popular this week data is ready
            EventMediator.Trigger("EVENT_PARSE_RECOMMENDATION_ROW_DATA_COMPLETE", null);
        }

        /// <summary>
        /// Returns the app_category of the first app_info entry in the AppDB JSON for appID. It
        /// returns an empty string when that entry or field is missing or when parsing throws.
        /// </summary>
        private string GetCategoryInfoFromWAS(string appID)
        {
            string categoryData = "";
            try
            {
                JsonData appInfoJsonData = JsonMapper.ToObject(this.wasAppDB.GetDownloadableAppJson(appID));
                if(appInfoJsonData != null && appInfoJsonData["app_info"] != null && appInfoJsonData["app_info"].Count > 0)
                {               
                    JsonData gotData = appInfoJsonData["app_info"][0];
                    if(gotData != null && gotData["app_category"] != null)
                    {
                        categoryData = gotData["app_category"].ToString();
                    }
                }             
            }
            catch (Exception e)
            {
                AppsCommonLogger.Debug("GetCategoryInfoFromWAS exception = " + e.Message);
            }
            return categoryData;
        }


        /// <summary>
        /// Ranks the current server categories by the summed use counts of installed apps in each,
        /// then saves the ranking. Only ServerDataDictionary keys become categories, so it must run
        /// after parsing, and with no parsed data the ranking is empty.
        /// </summary>
        public void CalculateCategoryPriority()
        {
            try
            {
                AppsCommonLogger.Debug("CalculateCategoryPriority IN.");
                // Clear cache data.
                this.CategoryPriorityList.Clear();
                this.categoryDictionary.Clear();

                // A null app list leaves both collections empty and stores nothing, so the ranking
                // stays empty until the next call.
                List<DownloadableApp> appDataList = this.wasAppDB.GetAppList(APPFeature.ALL, APPViewMode.AppListViewMode);

                if (appDataList != null)
                {
                    // initialize category priority
                    // Server category is the standard
                    foreach (KeyValuePair<string, List<TileData>> serverData in this.ServerDataDictionary)
                    {                      
                        // Init all categories.
                        CategoryPriority categoryItem = new CategoryPriority();
                        categoryItem.categoryTitle = serverData.Key;
                        categoryItem.appCount = 0;
                        categoryItem.useCount = 0;
                        this.categoryDictionary.Add(serverData.Key, categoryItem);                      
                    }

                    AppsCommonLogger.Debug("Get app played count from WAS.");

                    foreach (DownloadableApp appData in appDataList)
                    {
                        string storeID = appData.StoreId;
                        string categoryTitle = GetCategoryInfoFromWAS(storeID);

                        uint playCount = appData.UseCount;

                        // An app counts only when its app_category text equals a server category
                        // id. Apps of other categories, or with none, are ignored.
                        if (this.categoryDictionary.ContainsKey(categoryTitle))
                        {
                            this.categoryDictionary.TryGetValue(categoryTitle, out CategoryPriority categoryItem);
                            categoryItem.appCount++; 
                            categoryItem.useCount += playCount;
                        }
                    }

                    // calculate priority               
                    foreach (KeyValuePair<string, CategoryPriority> pair in this.categoryDictionary)
                    {
                        // Copies the counters into new entries, so the list does not hold the
                        // objects in categoryDictionary.
                        CategoryPriority categoryItem = new CategoryPriority();
                        categoryItem.categoryTitle = pair.Value.categoryTitle;
                        categoryItem.useCount = pair.Value.useCount;
                        categoryItem.appCount = pair.Value.appCount;
                        this.CategoryPriorityList.Add(categoryItem);
                    }
                    AppsCommonLogger.Debug("CategoryPriorityList.Count = " + this.CategoryPriorityList.Count);
                    // Higher useCount comes first, and appCount plays no part. For example, use
                    // counts A 12, B 0, C 30 give C, A, B. Equal use counts have no fixed order.
                    this.CategoryPriorityList.Sort(delegate (CategoryPriority category1, CategoryPriority category2)
                    {
                        return category1.useCount > category2.useCount ? -1 : 1;
                    });

                    // Stored in sorted order, which GetCategoryPriorityFromCache restores as is
                    // without sorting again.
                    this.SetCategoryPriorityToCache();

                    foreach (CategoryPriority categoryItem in CategoryPriorityList)
                    {
                        AppsCommonLogger.Debug("Category = " + categoryItem.categoryTitle + ", useCount = " + categoryItem.useCount);
                    }
                    AppsCommonLogger.Debug("CalculateCategoryPriority END.");
                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Debug("CalculateCategoryPriority exception = " + e.Message);
            }
        }

        /// <summary>
        /// Loads the ranking saved by SetCategoryPriorityToCache. Falls back to
        /// CalculateCategoryPriority when none is stored or when the server sends a category the
        /// saved ranking lacks.
        /// </summary>
        private void GetCategoryPriorityFromCache()
        {
            AppsCommonLogger.Debug("GetCategoryPriorityFromCache IN.");
            try
            {
                // Cleared first so old entries never mix with the loaded ones.
                this.CategoryPriorityList.Clear();
                var cacheData = AppsTabLocalStorage.Instance.GetItem("CategoryPriorityCacheData") as string;
                if (!string.IsNullOrEmpty(cacheData))
                {
                    JsonData jsonData = JsonMapper.ToObject(cacheData);
                    AppsCommonFunction.Instance.PrintfWholeStr("cacheItems string : ", jsonData?.ToString());

                    Dictionary<string, string> categoryIDDictionary = new Dictionary<string, string>();

                    if (jsonData != null && jsonData["categoryList"] != null)
                    {
                        foreach (JsonData jd in jsonData["categoryList"])
                        {
                            CategoryPriority categoryItem = new CategoryPriority();
                            if (jd["categoryTitle"] != null)
                            {
                                categoryItem.categoryTitle = jd["categoryTitle"].ToString();
                                // Add throws on a repeated title, and the outer catch logs it. The
                                // list then keeps only the entries read so far, and the check for
                                // new categories is skipped.
                                categoryIDDictionary.Add(categoryItem.categoryTitle, "");
                            }
                            if (jd["useCount"] != null)
                            {
                                categoryItem.useCount = uint.Parse(jd["useCount"].ToString(), CultureInfo.InvariantCulture);
                            }
                            if (jd["appCount"] != null)
                            {
                                categoryItem.appCount = int.Parse(jd["appCount"].ToString(), CultureInfo.InvariantCulture);
                            }
                            this.CategoryPriorityList.Add(categoryItem);
                        }
                        AppsCommonLogger.Debug("CategoryPriority cached count = " + this.CategoryPriorityList.Count);
                    }

                    // 여기서 category ID 체크.  다른게 뜨면,  다시 재계산해야 한다.
                    if (categoryIDDictionary != null && categoryIDDictionary.Count > 0 && this.ServerDataDictionary.Count > 0)
                    {
                        // Cached categories the server no longer sends are not checked. They stay
                        // in the list and are skipped by SaveRecommendationRowData for lack of
                        // data.
                        AppsCommonLogger.Debug("verify CategoryID Validity");
                        foreach (KeyValuePair<string, List<TileData>> serverData in this.ServerDataDictionary)
                        {
                            // Server에 있던 category ID가,  기존 저장된 CategoryPriority에 없는 경우,  재계산한다.
                            if (!categoryIDDictionary.ContainsKey(serverData.Key))
                            {
                                AppsCommonLogger.Debug("There is new added category or category id is changed,  need refresh the CategoryPriority");
                                AppsCommonLogger.Debug("New category id is : " + serverData.Key);
                                // Recomputing rebuilds the whole list and overwrites the stored
                                // ranking, so one new id is enough and the loop stops.
                                this.CalculateCategoryPriority();
                                break;
                            }
                        }
                    }
                }
                else
                {
                    AppsCommonLogger.Debug("CategoryPriority cache data not exist");
                    this.CalculateCategoryPriority();
                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Debug("GetCategoryPriorityFromCache exception = " + e.Message);
            }
            AppsCommonLogger.Debug("GetCategoryPriorityFromCache END.");
        }

        /// <summary>
        /// Writes CategoryPriorityList in its current order as a categoryList array under
        /// CategoryPriorityCacheData, replacing any earlier ranking.
        /// </summary>
        private void SetCategoryPriorityToCache()
        {
            AppsCommonLogger.Debug("SetCategoryPriorityToCache IN.");
            JsonData jsonData = new JsonData();
            jsonData["categoryList"] = new JsonData();
            jsonData["categoryList"].SetJsonType(JsonType.Array);

            foreach (CategoryPriority categoryItem in CategoryPriorityList)
            {
                JsonData jd = new JsonData();

                jd["categoryTitle"] = categoryItem.categoryTitle;
                jd["useCount"] = categoryItem.useCount;
                jd["appCount"] = categoryItem.appCount;
                jsonData["categoryList"].Add(jd);
            }

            AppsCommonLogger.Debug("CategoryPriority cached count = " + jsonData["categoryList"].Count);
            AppsTabLocalStorage.Instance.SetItem("CategoryPriorityCacheData", jsonData.ToString());
            AppsCommonLogger.Debug("Save CategoryPriority cache data end!");
        }
    }
}
