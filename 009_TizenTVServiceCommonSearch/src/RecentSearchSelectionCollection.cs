/*
 * Keeps a saved, newest-first list of items the user picked from search results, together with an
 * on/off flag that controls whether the list is recorded and shown. The single instance loads the
 * list from SearchStorage under the key "recent_search_selection" when it is constructed. While
 * loading, it drops program entries whose availability is one channel or none, and rewrites
 * storage if any were dropped. AddItem, ClearAllData and the enable/disable methods change the
 * in-memory list and then call WriteData, which stores at most 20 entries along with the flag;
 * adding and disabling also raise an event so the recent-selection view refreshes.
 * GetRecentSearchSelectionDataList turns each entry's raw JSON back into a display model and
 * appends a clear-all button.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Web;
using static Tizen.Tracer;
using TextResources = SearchTextResources.TextResources;

namespace Tizen.TV.Service.CommonSearch
{
    public class RecentSearchSelectionCollection : Flux.SAF.DataCollectionBase
    {
        #region Singleton
        /// <summary>
        /// Created during type initialization, so the constructor's storage read runs once, when
        /// the class is first used.
        /// </summary>
        private static readonly RecentSearchSelectionCollection instance = new RecentSearchSelectionCollection();
        public static RecentSearchSelectionCollection Instance
        {
            get { return instance; }
        }
        #endregion

        private RecentSearchSelectionCollection()
        {
            SearchLogger.Log();
            ReadRecentSearchData();
        }

        /// <summary>
        /// Starts false; it becomes true only from the stored "state" value, from an empty stored
        /// string, or through EnableSaveRecentSearchSelection.
        /// </summary>
        private bool enableSaveRecentSearchSelection = false;
        /// <summary>
        /// Caps what is written, counted and returned; the in-memory list itself is not trimmed
        /// when items are added.
        /// </summary>
        private const int MAX_DATA_COUNT = 20;
        /// <summary>
        /// Each element holds search_id, title, thumbnail and rawData (a JSON string of the picked
        /// item), with index 0 the most recent.
        /// </summary>
        private List<LitJson.JsonData> recentSearchSelectionDataArray = new List<LitJson.JsonData>();
        /// <summary>
        /// Reused by every call to GetRecentSearchSelectionDataList, so a list returned earlier is
        /// cleared and refilled by the next call.
        /// </summary>
        private List<object> showDataList = new List<object>();

        private void ReadRecentSearchData()
        {
            SearchLogger.Log("-----start");
            try
            {
                string recentSearchData = SearchStorage.Instance.GetItem("recent_search_selection");
                SearchLogger.Log("recent_search_selection read out : " + recentSearchData);
                // An empty stored value means nothing was saved yet; recording is then switched
                // on, although nothing is written back here.
                if (recentSearchData == "")
                {
                    enableSaveRecentSearchSelection = true;
                    return;
                }
                Flux.SAF.SafeJson dataJson = Flux.SAF.SafeJson.Parse(Flux.SAF.JsonHelper.ParseJson(recentSearchData));
                // A missing or non-boolean "state" makes TryParse set the flag to false.
                bool.TryParse(dataJson["state"]?.ToString(), out enableSaveRecentSearchSelection);

                // WriteData stores "items" as a JSON string inside the outer object, so it needs a
                // second parse here.
                LitJson.JsonData recentSearchSelectionData = Flux.SAF.JsonHelper.ParseJson((string)dataJson["items"]);
                if (!recentSearchSelectionData.IsArray || recentSearchSelectionData.Count <= 0)
                {
                    SearchLogger.Log("no recent_search_selection in file");
                    return;
                }
                else if (recentSearchSelectionDataArray.Count > 0)
                {
                    SearchLogger.Log("has read recent_search_selection before, not need read again");
                    return;
                }
                // Set when an entry is filtered out, so that the shortened list is saved back.
                bool dataRemoved = false;
                foreach (LitJson.JsonData recentSearchSelection in recentSearchSelectionData)
                {
                    SafeJsonElement recentSearchSelectionDataJson = SafeJsonElement.Parse(recentSearchSelection["rawData"].ToString());
                    // Only movie and show entries are rebuilt as ProgramModel to check
                    // availability; entries of other types are kept as stored.
                    if (recentSearchSelectionDataJson["type"].ToString() == "umd_movie" || recentSearchSelectionDataJson["type"].ToString() == "umd_show")
                    {
                        ProgramModel model = new ProgramModel(recentSearchSelectionDataJson);
                        if (model.availableType == CommonDefine.ProgramAvailableType.ONE_CHANNEL || model.availableType == CommonDefine.ProgramAvailableType.NONE)
                        {
                            dataRemoved = true;
                            model.Clear();
                            continue;
                        }
                    }
                    recentSearchSelectionDataArray.Add(recentSearchSelection);
                    // AddImage is called only when GetCachedImagePath returns the stored thumbnail
                    // string unchanged; any other returned path skips it.
                    if (RecentSelectionImageCache.Instance.GetCachedImagePath(recentSearchSelection["thumbnail"].ToString()) == recentSearchSelection["thumbnail"].ToString())
                    {
                        RecentSelectionImageCache.Instance.AddImage(recentSearchSelection["thumbnail"].ToString());
                    }
                    SearchLogger.Log("recent title: " + recentSearchSelection["title"].ToString());
                    SearchLogger.Log("recent thumbnail: " + recentSearchSelection["thumbnail"].ToString());
                    SearchLogger.Log("recent rawData: " + recentSearchSelection["rawData"].ToString());
                }
                // For example, three stored entries of which one is a one-channel movie leave two
                // in memory, and storage is replaced with those two.
                if(dataRemoved)
                {
                    WriteData();
                }
            }
            catch (Exception e)
            {
                // A parse error keeps any entries added before the failure and the flag as last
                // set, and skips the end log.
                SearchLogger.Log("Catch Exception : " + e);
                return;
            }
            SearchLogger.Log("-----end, recentSearchSelectionDataArray.count = " + recentSearchSelectionDataArray.Count);
        }

        private void WriteData()
        {
            SearchLogger.Log();
            string jsonData = "";
            string jsonArray = "";
            // With an empty list, "items" is stored as an empty string.
            if (recentSearchSelectionDataArray.Count > 0)
            {
                LitJson.JsonData tempData = new LitJson.JsonData();
                tempData.SetJsonType(LitJson.JsonType.Array);
                // Only the newest 20 are written; with 23 in memory, indices 0–19 are stored and
                // the three oldest are left out of storage.
                for (int i = 0; i < (recentSearchSelectionDataArray.Count > MAX_DATA_COUNT ? MAX_DATA_COUNT : recentSearchSelectionDataArray.Count); i++)
                {
                    tempData.Add(recentSearchSelectionDataArray[i]);
                }
                jsonArray = Flux.SAF.JsonHelper.Convert2Json(tempData);
            }
            // The array is nested as a string value rather than as a JSON array, which matches how
            // ReadRecentSearchData parses "items" separately.
            jsonData = Flux.SAF.JsonHelper.Convert2Json(new LitJson.JsonData { ["state"] = enableSaveRecentSearchSelection, ["items"] = jsonArray });
            SearchLogger.Log("storage set item");
            SearchStorage.Instance.SetItem("recent_search_selection", jsonData);
        }

        /// <summary>
        /// Returns 0 while recording is off, otherwise the list size capped at 20 (25 entries gives
        /// 20); the appended clear-all button is not counted.
        /// </summary>
        public int GetRecentSearchDataCount()
        {
            if (!enableSaveRecentSearchSelection)
            {
                return 0;
            }
            else if (recentSearchSelectionDataArray.Count <= MAX_DATA_COUNT)
            {
                return recentSearchSelectionDataArray.Count;
            }
            else
            {
                return MAX_DATA_COUNT;
            }
        }

        public List<object> GetRecentSearchSelectionDataList()
        {
            SearchLogger.Log();
            showDataList.Clear();

            int showDataCount = recentSearchSelectionDataArray.Count > MAX_DATA_COUNT ? MAX_DATA_COUNT : recentSearchSelectionDataArray.Count;
            // When recording is off or there are no entries, the result is empty and no clear-all
            // button is added.
            if (!enableSaveRecentSearchSelection || showDataCount == 0)
            {
                return showDataList;
            }

            for (int i = 0; i < showDataCount; i++)
            {
                SearchLogger.Log("----- : " + recentSearchSelectionDataArray[i]?.ToString());
                SearchLogger.Log("----- : " + recentSearchSelectionDataArray[i]["rawData"].ToString());
                SafeJsonElement dataJson = SafeJsonElement.Parse(recentSearchSelectionDataArray[i]["rawData"].ToString());
                SearchLogger.Log("----- : " + dataJson.ToPrettyJsonString());
                string contentType = (string)dataJson["type"];
                SearchLogger.Log("-----type : " + contentType);
                BaseModel model = null;
                // Types outside these cases produce no model and are skipped, so the result can
                // hold fewer items than showDataCount.
                switch (contentType)
                {
                    case "umd_movie":
                    case "umd_show":
                        model = new RecentProgramModel(dataJson);
                        break;
                    case "app":
                        model = new RecentAppsModel(dataJson);
                        break;
                    case "art":
                    case "ambient":
                        model = new RecentLifeStyleModel(dataJson);
                        break;
                    case "game_hub":
                        model = new RecentGameModel(dataJson);
                        break;
                    default:
                        break;
                }
                if (model != null)
                {
                    showDataList.Add(model);
                }
            }

            // The clear-all button always goes last, after the item models.
            SearchOptionModel searchModel = new SearchOptionModel();
            searchModel.viewType = CommonDefine.ItemViewType.RECENT_DELETE_BUTTON;
            searchModel.text = TextResources.Resources.TV_SID_SEARCH_CDAUG_CLEAR_ALL;
            // License models get the 720p variant of the delete icon.
            searchModel.imageUrl = TVStatusGetter.Instance.IsLicenseModel() ? ResourceManager.ICON_DELETE_RECENT_KEYWORD_720P : ResourceManager.ICON_DELETE_RECENT_KEYWORD;
            searchModel.name = "deleteRsButton";
            SearchLogger.Log("Add Button: " + searchModel.name);
            showDataList.Add(searchModel);
            return showDataList;
        }

        public void AddItem(BaseModel model)
        {
            SearchLogger.Log();
            ProgramModel programModel = model as ProgramModel;
            // Program models available on only one channel are not recorded; other models go
            // straight to the private overload, with rawData cast to string.
            if (programModel != null
                && programModel != null
                && programModel.availableType == CommonDefine.ProgramAvailableType.ONE_CHANNEL)
            {
                SearchLogger.Log("Item " + programModel.title + " available type is " + programModel.availableType + " won't be add!");
                return;
            }
            AddItem(model.search_id, model.type, model.title, model.imagePath, (string)model.rawData);
        }

        private void AddItem(string search_id, string type, string title, string thumbnail, string itemData)
        {
            SearchLogger.Log();
            // Nothing is recorded while disabled, and types that GetRecentSearchSelectionDataList
            // cannot render are ignored.
            if (!enableSaveRecentSearchSelection)
            {
                return;
            }
            else if (!(type == "umd_movie" || type == "umd_show"
                || type == "app"
                || type == "art"
                || type == "ambient"
                || type == "game_hub"))
            {
                return;
            }
            foreach (LitJson.JsonData recentSearchSelection in recentSearchSelectionDataArray)
            {
                SearchLogger.Log("search_id = " + recentSearchSelection["search_id"] + ", title = " + recentSearchSelection["title"].ToString());
                // An existing entry is the same item when its search_id matches, or when its title
                // matches if it has no search_id. The first match is removed so the new copy moves
                // to the front rather than appearing twice, and the break stops enumerating the
                // changed list.
                if ((recentSearchSelection["search_id"] == null && title == recentSearchSelection["title"].ToString()) ||
                    (recentSearchSelection["search_id"] != null && search_id == recentSearchSelection["search_id"].ToString()))
                {
                    recentSearchSelectionDataArray.Remove(recentSearchSelection);
                    break;
                }
            }

            SearchLogger.Log("Recent Item Added - rawData: " + itemData);
            try
            {
                LitJson.JsonData item = new LitJson.JsonData();
                item["search_id"] = search_id;
                item["title"] = title;
                item["thumbnail"] = thumbnail;
                item["rawData"] = itemData;

                RecentSelectionImageCache.Instance.AddImage(thumbnail);

                // Inserting at index 0 keeps the list newest-first, so WriteData's cap leaves out
                // the oldest entries.
                recentSearchSelectionDataArray.Insert(0, item);
                WriteData();
                // Not raised if anything earlier in this try block throws, so the view is not told
                // about a failed add.
                Flux.SAF.EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_UPDATE_RENCENT_SELECTION_VIEW, CommonDefine.HistoryChangeType.AddItem);
            }
            catch (Exception e)
            {
                SearchLogger.Log("Catch Exception : " + e);
            }
        }

        /// <summary>
        /// Empties the list but keeps the flag, and raises no refresh event, unlike
        /// DisableSaveRecentSearchSelection.
        /// </summary>
        public void ClearAllData()
        {
            SearchLogger.Log();
            recentSearchSelectionDataArray.Clear();

            WriteData();
        }

        /// <summary>
        /// Only the flag changes; entries already held stay as they are.
        /// </summary>
        public void EnableSaveRecentSearchSelection()
        {
            enableSaveRecentSearchSelection = true;
            WriteData();
        }

        /// <summary>
        /// Disabling also erases every entry in memory and storage, so re-enabling starts with an
        /// empty list.
        /// </summary>
        public void DisableSaveRecentSearchSelection()
        {
            enableSaveRecentSearchSelection = false;
            recentSearchSelectionDataArray.Clear();
            WriteData();
            Flux.SAF.EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_UPDATE_RENCENT_SELECTION_VIEW, CommonDefine.HistoryChangeType.Delete);
        }

        public bool GetRecentSearchSelectionSate()
        {
            return enableSaveRecentSearchSelection;
        }
    }
}
