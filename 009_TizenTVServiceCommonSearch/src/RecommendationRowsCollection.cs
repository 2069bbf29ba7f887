/*
 * Holds the recommendation rows shown by the search UI. Each row is a group title paired with a
 * collection of items, filled first from a cached server response and later replaced by a live
 * response. A single shared instance, built on first access, reads the stored "ug_data" cache in
 * its constructor and fills the rows only when the cache is recent enough and matches the current
 * country and language. Parse handles a fresh server response: it refreshes the stored logo and
 * banner URLs, rebuilds the rows through ParseRecommendadData and rewrites the cache on success.
 * On each failure path it marks the data invalid, raises the parse event and shows the window.
 */
using System;
using System.Collections.Generic;
using global::System.Globalization;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonSearch
{
    internal class RecommendationRowsCollection
    {
        /// <summary>
        /// Created eagerly by the static initializer, so the constructor, and with it Init(true),
        /// runs once before the first use of Instance.
        /// </summary>
        private static readonly RecommendationRowsCollection instance = new RecommendationRowsCollection();
        /// <summary>
        /// Time of the data currently held. It is set from the cache in Init(true) or to the
        /// current UTC time in WriteCache. Zero means unknown, and IsDataExpired then reports
        /// false.
        /// </summary>
        private long timestamp;
        /// <summary>
        /// Kept the same length as recommendationCollections, index for index, because
        /// ParseRecommendadData appends to both in the same loop step and clears both on failure.
        /// </summary>
        private List<string> groupTitles = new List<string>();
        private List<RecommendationCollection> recommendationCollections = new List<RecommendationCollection>();

        private RecommendationRowsCollection()
        {
			FunctionProvider.Instance.PerformanceCheck("UG_DATA_INIT");
            // bFirst true turns on the cache validity checks, so stale or mismatched cached rows
            // are never loaded at startup.
            Init(true);
			SearchLogger.Log("");
			FunctionProvider.Instance.PerformanceCheck("UG_DATA_INIT_END");
        }

        public static RecommendationRowsCollection Instance
        {
            get
            {
                return instance;
            }
        }

        public string GetGroupTitle(int groupIndex)
        {
            // An out-of-range index gets a fixed fallback title instead of an exception.
            if (groupIndex < 0 || groupIndex >= groupTitles.Count)
            {
                return "Search Trend";
            }

            SearchLogger.Log("groupTitles[" + groupIndex + "] = " + groupTitles[groupIndex]);
            return groupTitles[groupIndex];
        }

        public int GetRecommendationRowsCount()
        {
            return recommendationCollections.Count;
        }

        public int GetRecommendationDataCount(int groupIndex)
        {
            if (groupIndex < 0 || groupIndex >= recommendationCollections.Count)
            {
                return 0;
            }

            return recommendationCollections[groupIndex].GetDataList().Count;
        }

        public List<object> GetRecommendationData(int groupIndex)
        {
            // Bounds are checked against groupTitles but the item list comes from
            // recommendationCollections, which relies on the two lists having equal length.
            if (groupIndex < 0 || groupIndex >= groupTitles.Count)
            {
                return null;
            }

            return recommendationCollections[groupIndex].GetDataList();
        }

        public void Init(bool bFirst = false)
        {
            SafeJsonElement recommendationDataCache = SafeJsonElement.Parse(ReadCache());
            if (bFirst == true)
            {
                long curTime = TimeMgr.GetLaunchedTime();
                // The cache is rejected if any field is missing, if the country or language
                // differs, or if it is too old. For example, a cached timestamp of 1000 and a
                // launch time of 3601500 differ by 3600500, which exceeds 3600000. The null checks
                // on timestamp come before long.Parse, so a missing field never reaches the parse.
                if (recommendationDataCache == null || recommendationDataCache["timestamp"] == null || (curTime - long.Parse((string)recommendationDataCache["timestamp"], NumberStyles.Any, CultureInfo.InvariantCulture)) > 3600000 || recommendationDataCache["countrycode"] == null || recommendationDataCache["vdlangcode"] == null || recommendationDataCache["cache_data"] == null || (string)recommendationDataCache["countrycode"] != SystemSettingsWrapper.Instance.GetCountrycode() || (string)recommendationDataCache["vdlangcode"] != SystemSettingsWrapper.Instance.GetLanguage())
                {
                    SearchLogger.Log("invalid cache data !!!");
                    if (recommendationDataCache != null)
                    {
                        SearchLogger.Log("Time : current:" + curTime + ", cache : " + (string)recommendationDataCache["timestamp"]);
                        SearchLogger.Log("country : current : " + SystemSettingsWrapper.Instance.GetCountrycode() + ", cache : " + (string)recommendationDataCache["countrycode"]);
                        SearchLogger.Log("Language : current : " + SystemSettingsWrapper.Instance.GetLanguage() + ", cache : " + (string)recommendationDataCache["vdlangcode"]);
                    }
                    // Returning here leaves both lists empty until Parse supplies server data.
                    return;
                }

                if (recommendationDataCache["timestamp"] != null)
                {
                    // Keeping the cache time lets IsDataExpired measure age from when the data was
                    // written, not from launch.
                    timestamp = long.Parse((string)recommendationDataCache["timestamp"], NumberStyles.Any, CultureInfo.InvariantCulture);
                }
            }

            FunctionProvider.Instance.PerformanceCheck("UG_DATA_CACHE_PARSING_START");
            // cache_data is the whole server response string stored by WriteCache, so the same
            // data.rsp.payload path as in Parse applies.
            SafeJsonElement restValue = SafeJsonElement.Parse(recommendationDataCache["cache_data"].ToString());
            string bannerImageurl = (string)restValue["data"]["rsp"]["payload"]["banner_image"];
            SearchLogger.Log("bannerImageurl : " + bannerImageurl);
            // The banner is added only when no cached banner path exists yet, so a banner already
            // in the image cache is not added again.
            if (!string.IsNullOrEmpty(bannerImageurl) && ImageCachePluginWrapper.Instance.GetCachedBannerImagePath() == null)
            {
                ImageCachePluginWrapper.Instance.AddImage(bannerImageurl, true);
                SearchStorage.Instance.SetItem("banner_image", bannerImageurl);
            }
            ParseRecommendadData(restValue["data"]["rsp"]["payload"]["groups"], bFirst);
            FunctionProvider.Instance.PerformanceCheck("UG_DATA_CACHE_PARSING_END");
        }

        /// <summary>
        /// Shows and activates the main window, making it opaque, unless the app was launched from
        /// Bixby without needing the result view. A window that is already opaque is left alone.
        /// </summary>
        void ShowWindow()
        {
            if(StateMachine.EnterPointState.launchFromBixby && !StateMachine.BixbyActionType.isNeedShowSearchResultView)
            {
                SearchLogger.Log("launchFromBixby = true and isNeedShowSearchResultView = false, don't show root view");
                return;
            }
            if (Tizen.NUI.Window.Instance.IsOpaqueState() == false)
            {
                SearchLogger.Log("call Window.Instance.SetTransparency(false);");

                Tizen.NUI.Window.Instance.SetTransparency(false);
                Tizen.NUI.Window.Instance.Show(); 
                Tizen.NUI.Window.Instance.Activate();
            }
        }

        /// <summary>
        /// Takes a live server response and drives the UI. Every exit through an error raises
        /// COMMONSEARCH_PARSE_UG_DATA_SUCCESS with isDataInvalid set, so listeners always get
        /// exactly one event.
        /// </summary>
        public void Parse(SafeJsonElement restValue)
        {
            FunctionProvider.Instance.PerformanceCheck("UG_DATA_SERVER_PARSING_START");

            SearchLogger.Log("----- start");
            try
            {
                if (restValue == null)
                {
                    SearchLogger.Log("----- error !!! data == null");
                    StateMachine.EnterPointState.isDataInvalid = true;

                    EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_PARSE_UG_DATA_SUCCESS, null);
                    ShowWindow();
                    return;
                }

                // Resources are optional. When present, each logo URL is either stored or removed,
                // so a value from an earlier response does not linger.
                SafeJsonElement resources = restValue["data"]["rsp"]["resources"];
                if(resources != null)
                {
                    string hdr10pLogoUrl = (string)resources["hdr10p_logo_url"];
                    SearchLogger.Log("hdr10pLogoUrl : " + hdr10pLogoUrl);
                    if(string.IsNullOrEmpty(hdr10pLogoUrl))
                    {
                        SearchStorage.Instance.RemoveItem("hdr10p_logo_url");
                    }
                    else
                    {
                        SearchStorage.Instance.SetItem("hdr10p_logo_url", hdr10pLogoUrl);
                    }

                    string imdbLogoUrl = (string)resources["imdb_logo_url"];
                    SearchLogger.Log("imdbLogoUrl : " + imdbLogoUrl);
                    if(string.IsNullOrEmpty(imdbLogoUrl))
                    {
                        SearchStorage.Instance.RemoveItem("imdb_logo_url");
                    }
                    else
                    {
                        SearchStorage.Instance.SetItem("imdb_logo_url", imdbLogoUrl);
                    }
                }

                SafeJsonElement payloadInfo = restValue["data"]["rsp"]["payload"];
                if (payloadInfo == null)
                {
                    SearchLogger.Log("----- error !!! payload == null");
                    StateMachine.EnterPointState.isDataInvalid = true;

                    EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_PARSE_UG_DATA_SUCCESS, null);
                    ShowWindow();
                    return;
                }

                string bannerImageurl = (string)payloadInfo["banner_image"];
                SearchLogger.Log("bannerImageurl : " + bannerImageurl);
                // Unlike the cache path in Init, the banner here is always re-added and stored. An
                // empty value clears the stored key.
                if (string.IsNullOrEmpty(bannerImageurl))
                {
                    SearchStorage.Instance.RemoveItem("banner_image");
                }
                else
                {
                    ImageCachePluginWrapper.Instance.AddImage(bannerImageurl, true);
                    SearchStorage.Instance.SetItem("banner_image", bannerImageurl);
                }

                SafeJsonElement groups = payloadInfo["groups"];
                // Checking groups here returns before ParseRecommendadData runs, so the rows built
                // from the cache stay in place on this error path.
                if (groups == null || groups.IsArray == false || groups.Count < 1)
                {
                    SearchLogger.Log("----- groups error !!! groups == null || groups.IsArray == false || groups.Count < 1 !!! return !!! ");
                    StateMachine.EnterPointState.isDataInvalid = true;

                    EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_PARSE_UG_DATA_SUCCESS, null);
                    ShowWindow();

                    return;
                }

                // The cache is rewritten only when rows were actually built, so a bad response
                // never overwrites a good cache.
                if (ParseRecommendadData(groups) && recommendationCollections.Count > 0)
                {
                    WriteCache(restValue.ToString());

                    // The event is raised in a continuation on the UI task scheduler, so its
                    // handlers run on the UI thread. This path does not call ShowWindow.
                    global::System.Threading.Tasks.Task.Factory.StartNew(() =>
                    {
                        SearchLogger.Log("parse ug data success");
                    }).ContinueWith(t => {
                        SearchLogger.Log("trigger event to show ug data");
                        EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_PARSE_UG_DATA_SUCCESS, null);
                    }, UITaskSchedulerService.Instance.GetUITaskScheduler());
                }
                else
                {
                    // If ParseRecommendadData failed by exception, the lists have already been
                    // emptied at this point.
                    StateMachine.EnterPointState.isDataInvalid = true;
                    EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_PARSE_UG_DATA_SUCCESS, null);
                    ShowWindow();
                }
            }
            catch(Exception ex)
            {
                // Any exception while reading the response follows the same invalid-data path as
                // the explicit checks above.
                SearchLogger.Log("Catch Exception : " + ex);
                StateMachine.EnterPointState.isDataInvalid = true;
                EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_PARSE_UG_DATA_SUCCESS, null);
                ShowWindow();
            }

            SearchLogger.Log("----- end");
            FunctionProvider.Instance.PerformanceCheck("UG_DATA_SERVER_PARSING_END");
        }

        /// <summary>
        /// Rebuilds both lists from a JSON array of groups, each holding group_title and items. The
        /// input is validated before anything is cleared, so a bad array keeps the old rows. An
        /// exception midway empties everything and returns false, so a half-built set of rows never
        /// remains.
        /// </summary>
        bool ParseRecommendadData(SafeJsonElement groups, bool bFirst = false)
        {
            SearchLogger.Log("----- start");
            try
            {
                if (groups == null || groups.IsArray == false || groups.Count < 1)
                {
                    SearchLogger.Log("----- groups error !!! groups == null || groups.IsArray == false || groups.Count < 1 !!! return !!! ");
                    return false;
                }

                groupTitles.Clear();

                // Each collection is emptied through ClearAll before the list drops it.
                foreach (RecommendationCollection collection in recommendationCollections)
                {
                    collection.ClearAll();
                }
                recommendationCollections.Clear();

                for (int i = 0; i < groups.Count; i++)
                {
                    SearchLogger.Log("group_title : " + (string)groups[i]["group_title"]);
                    groupTitles.Add((string)groups[i]["group_title"]);

                    RecommendationCollection collection = new RecommendationCollection();
                    collection.Parse(groups[i]["items"]);
                    recommendationCollections.Add(collection);
                }

                // Called once, after every group has been parsed.
                ImageCachePluginWrapper.Instance.AddImageList();

                SearchLogger.Log("----- end");
                return true;
            }
            catch (Exception ex)
            {
                groupTitles.Clear();
                foreach (RecommendationCollection collection in recommendationCollections)
                {
                    collection.ClearAll();
                }
                recommendationCollections.Clear();
                SearchLogger.Log("Catch Exception : " + ex);
            }
            return false;
        }

        /// <summary>
        /// Wraps the response with the current time, country and language, the same fields
        /// Init(true) checks when reading it back. It also resets timestamp, which restarts the
        /// IsDataExpired clock.
        /// </summary>
        void WriteCache(string dataStr)
        {
            Dictionary<string, object> cacheData = new Dictionary<string, object>();
            timestamp = TimeMgr.GetCurUtcTimestamp();

            cacheData.Add("timestamp", timestamp);
            cacheData.Add("countrycode", SystemSettingsWrapper.Instance.GetCountrycode());
            cacheData.Add("vdlangcode", SystemSettingsWrapper.Instance.GetLanguage());

            cacheData.Add("cache_data", dataStr);

            // Both the full log and storage receive the same serialized JSON text.
            FunctionProvider.Instance.PrintFullLog(cacheData.ToJsonString());
            SearchStorage.Instance.SetItem("ug_data", cacheData.ToJsonString());
        }

        string ReadCache()
        {
            FunctionProvider.Instance.PerformanceCheck("UG_DATA_READ_CACHE_START");
            string dataStr = SearchStorage.Instance.GetItem("ug_data");
            FunctionProvider.Instance.PerformanceCheck("UG_DATA_READ_CACHE_END");
            return dataStr;
        }

        /// <summary>
        /// Reports true only when a timestamp is known and more than 3600000 has passed. For
        /// example, a timestamp of 5000000 and a current time of 8700001 differ by 3700001, giving
        /// true. A timestamp of 0 always gives false.
        /// </summary>
        public bool IsDataExpired()
        {
            long curTime = TimeMgr.GetCurUtcTimestamp();
            SearchLogger.Log("curTime : " + curTime + ", timestamp : " + timestamp);
            if(timestamp != 0 && (curTime - timestamp) > 3600000)
            {
                return true;
            }

            return false;
        }
    }
}
