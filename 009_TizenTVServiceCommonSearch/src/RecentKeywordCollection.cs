/*
 * Keeps the recent search keyword history in memory and mirrors it to search storage under
 * recent_keywords. Two newest-first lists are kept: one with every query and one with typed
 * queries only, the latter feeding GetIMEKeywords. The private constructor of the shared instance
 * loads both lists once. After that, AddKeyword, ClearAllKeyword and the enable/disable methods
 * change the lists and rewrite the whole stored record. A state flag saved with the lists decides
 * whether new keywords are recorded and whether several getters return anything.
 */
using System;
using System.Collections.Generic;
using LitJson;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonSearch
{
    using StateMachine;

    public class RecentKeywordCollection : DataCollectionBase
    {
        private static readonly RecentKeywordCollection instance = new RecentKeywordCollection();
        /// <summary>
        /// Starts off and is set by ReadKeywords: an empty storage value turns it on, otherwise it
        /// takes the stored state.
        /// </summary>
        private bool enableSaveRecentKeyword = false;
        /// <summary>
        /// Caps how many entries are written to storage and returned by the getters; the in-memory
        /// lists can grow past it while the app runs.
        /// </summary>
        public const int HIS_MAX = 8;

        /// <summary>
        /// All keywords, newest first; entries built by AddKeyword carry Name, isVoice and
        /// timestamp, plus rawData for voice queries.
        /// </summary>
        List<JsonData> keywordArray = new List<JsonData>();
        /// <summary>
        /// Typed (non-voice) keywords, newest first; AddKeyword inserts the same JsonData object
        /// into both lists.
        /// </summary>
        List<JsonData> imeKeywordArray = new List<JsonData>();
        /// <summary>
        /// Reused by GetHistoryItemModelDataList, which clears and refills it on every call, so
        /// earlier returned lists change too.
        /// </summary>
        List<object> showItemList = new List<object>();

        private RecentKeywordCollection() 
        { 
            SearchLogger.Log("");
            ReadKeywords();
        }

        public static RecentKeywordCollection Instance
        {
            get
            {
                return instance;
            }
        }

        private void ReadKeywords()
        {
            SearchLogger.Log("-----start");
            try
            {
                string strRecentKeywrodsFromStorage = SearchStorage.Instance.GetItem("recent_keywords");

                SearchLogger.Log("recent_keywords read out : " + strRecentKeywrodsFromStorage);

                // Nothing stored yet: recording is switched on by default and both lists stay
                // empty.
                if (strRecentKeywrodsFromStorage == "")
                {
                    enableSaveRecentKeyword = true;
                    return;
                }

                var json = SafeJson.Parse(JsonHelper.ParseJson(strRecentKeywrodsFromStorage));
                // A missing or unparseable state yields false, which turns recording off.
                bool.TryParse(json["state"]?.ToString(), out enableSaveRecentKeyword);

                // keywords holds a JSON array serialized as a string inside the outer object, the
                // way WriteKeywords saves it.
                var keywords = JsonHelper.ParseJson((string)json["keywords"]);
                // An empty keyword list returns before imekeywords is read, so the typed list also
                // stays empty.
                if (!keywords.IsArray || keywords.Count <= 0)
                {
                    SearchLogger.Log("no recent_keywords in file");
                    return;
                }

                // read history completed already before
                if (keywordArray.Count > 0)
                {
                    // Entries are already loaded, so they are not appended a second time.
                    SearchLogger.Log("has read histroy before, not need read again");
                    return;
                }

                foreach (JsonData jd in keywords)
                {
                    keywordArray.Add(jd);

                    SearchLogger.Log("recent keyword: " + jd["Name"].ToString() + ", timestamp: " +
                        jd["timestamp"].ToString());

                    SearchLogger.Log("recent keyword: " + jd.ToString());
                    // Without an imekeywords field, the typed list is rebuilt from entries whose
                    // isVoice parses as false; entries with a missing or unreadable isVoice are
                    // left out of it.
                    if (json["imekeywords"] == null)
                    {
                        bool isVoice = false;
                        if (bool.TryParse(jd["isVoice"]?.ToString(), out isVoice))
                        {
                            if (isVoice == false)
                            {
                                imeKeywordArray.Add(jd);
                            }
                        }
                    }
                }
                //read ime keywords
                if (!string.IsNullOrEmpty((string)json["imekeywords"]))
                {
                    // When present and non-empty, imekeywords is a separate serialized array that
                    // is appended as stored.
                    keywords = JsonHelper.ParseJson((string)json["imekeywords"]);
                    if (!keywords.IsArray || keywords.Count <= 0)
                    {
                        SearchLogger.Log("no ime recent_keywords in file");
                        return;
                    }

                    foreach (JsonData jd in keywords)
                    {
                        imeKeywordArray.Add(jd);

                        SearchLogger.Log("recent keyword: " + jd["Name"].ToString() + ", timestamp: " +
                            jd["timestamp"].ToString());

                        SearchLogger.Log("recent keyword: " + jd.ToString());
                    }
                }
            }
            catch (Exception e)
            {
                // Any parse or lookup failure stops loading; entries added so far remain, and the
                // state flag keeps whatever value it had reached.
                SearchLogger.Log("Catch Exception : " + e);
                return;
            }
            SearchLogger.Log("-----end");
        }

        private void WriteKeywords()
        {
            SearchLogger.Log("");

            string saveData = "";
            string toolSaveData = "";
            // An empty list is saved as an empty string rather than an empty array.
            if (keywordArray.Count > 0)
            {
                JsonData toolSaveJsonData = new JsonData();
                toolSaveJsonData.SetJsonType(JsonType.Array);
                // Only the newest HIS_MAX entries are written; for example, 10 in memory writes
                // indexes 0 to 7.
                int size = keywordArray.Count > HIS_MAX ? HIS_MAX : keywordArray.Count;
                for (int i = 0; i < size; ++i)
                {
                    toolSaveJsonData.Add(keywordArray[i]);
                }
                toolSaveData = JsonHelper.Convert2Json(toolSaveJsonData);
            }

            // The saved layout has state as a boolean, and keywords and imekeywords as serialized
            // array strings, which is the form ReadKeywords parses.
            JsonData finalToolData = new JsonData();
            finalToolData["state"] = enableSaveRecentKeyword;
            finalToolData["keywords"] = toolSaveData;

            toolSaveData = "";
            if (imeKeywordArray.Count > 0)
            {
                JsonData toolSaveJsonData = new JsonData();
                toolSaveJsonData.SetJsonType(JsonType.Array);
                int size = imeKeywordArray.Count > HIS_MAX ? HIS_MAX : imeKeywordArray.Count;
                for (int i = 0; i < size; ++i)
                {
                    toolSaveJsonData.Add(imeKeywordArray[i]);
                }
                toolSaveData = JsonHelper.Convert2Json(toolSaveJsonData);
            }
            finalToolData["imekeywords"] = toolSaveData;
            saveData = JsonHelper.Convert2Json(finalToolData);

            SearchLogger.Log("storage set item");
            SearchStorage.Instance.SetItem("recent_keywords", saveData);
        }

        /// <summary>
        /// Returns true only when the entry's isVoice text parses as true and the index is below
        /// the list size.
        /// </summary>
        public bool IsVoiceQuery(int index)
        {
            SearchLogger.Log("keywordArray.Count = " + keywordArray.Count.ToString());
            SearchLogger.Log("keywordArray.Count = " + keywordArray[index].ToString());

            SearchLogger.Log("keywordArray[" + index.ToString() + "] is voice = " +
                keywordArray[index]["isVoice"]?.ToString());

            if (index < keywordArray.Count)
            {
                if (bool.Parse(keywordArray[index]["isVoice"]?.ToString()))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the stored rawData of a voice entry, or an empty string for typed entries and
        /// out-of-range indexes.
        /// </summary>
        public string GetVoiceQueryRawData(int index)
        {
            SearchLogger.Log("");
            if (index < keywordArray.Count && IsVoiceQuery(index))
            {
                return keywordArray[index]["rawData"]?.ToString();
            }
            return "";
        }

        /// <summary>
        /// Returns up to HIS_MAX names, newest first, without checking the state flag, unlike
        /// GetKeywordsCount and GetIMEKeywords.
        /// </summary>
        public List<string> GetKeywords()
        {
            SearchLogger.Log("");
            List<string> listStr = new List<string>();
            int size = keywordArray.Count > HIS_MAX ? HIS_MAX : keywordArray.Count;
            for (int i = 0; i < size; ++i)
            {
                listStr.Add(keywordArray[i]["Name"].ToString());
            }
            return listStr;
        }
        /// <summary>
        /// Returns 0 while recording is off, otherwise the list size capped at HIS_MAX; for
        /// example, 11 entries gives 8.
        /// </summary>
        public int GetKeywordsCount()
        {
            if (!enableSaveRecentKeyword)
            {
                return 0;
            }

            return keywordArray.Count <= HIS_MAX ? keywordArray.Count : HIS_MAX;
        }
        public List<string> GetIMEKeywords()
        {
            SearchLogger.Log("");
            List<string> listStr = new List<string>();

            if (!enableSaveRecentKeyword)
            {
                return listStr;
            }

            int size = imeKeywordArray.Count > HIS_MAX ? HIS_MAX : imeKeywordArray.Count;
            for (int i = 0; i < size; ++i)
            {
                listStr.Add(imeKeywordArray[i]["Name"].ToString());
            }
            return listStr;
        }

        /// <summary>
        /// Builds the history view: one KEYWORD model per shown entry, then a trailing
        /// DELETE_BUTTON model. When recording is off or there are no keywords, the list comes back
        /// empty, without the button.
        /// </summary>
        public List<object> GetHistoryItemModelDataList()
        {
            SearchLogger.Log("");

            showItemList.Clear();

            int keywordCnt = (keywordArray.Count > HIS_MAX ? HIS_MAX : keywordArray.Count);

            if (enableSaveRecentKeyword == false || keywordCnt == 0)
            {
                return showItemList;
            }

            for (int i = 0; i < keywordCnt; i++)
            {
                var _historyItemModel = new KeywordItemModel();
                _historyItemModel.Text = keywordArray[i]["Name"].ToString();

                _historyItemModel.viewType = "KEYWORD";
                // index is the entry's position in keywordArray, so it can be passed straight to
                // IsVoiceQuery and GetVoiceQueryRawData.
                _historyItemModel.index = i;
                _historyItemModel.isVoiceQuery = bool.Parse(keywordArray[i]["isVoice"]?.ToString());
                if (_historyItemModel.isVoiceQuery)
                {
                    _historyItemModel.rawData = keywordArray[i]["rawData"]?.ToString();
                }
                SearchLogger.Log("Add Keyword: " + _historyItemModel.Text);
                showItemList.Add(_historyItemModel);
            }

            var clearHsButtonModel = new TipIconButtonItemModel();
            clearHsButtonModel.viewType = "DELETE_BUTTON";
            clearHsButtonModel.tipText = SearchTextResources.TextResources.Resources.TV_SID_SEARCH_CDAUG_CLEAR_ALL;
            // License models get the 720p variant of the delete icon.
            clearHsButtonModel.iconResourceURL = TVStatusGetter.Instance.IsLicenseModel() ? ResourceManager.ICON_DELETE_RECENT_KEYWORD_720P : ResourceManager.ICON_DELETE_RECENT_KEYWORD;
            clearHsButtonModel.name = "clearHsButton";
            if (keywordArray.Count == 0)
            {
                clearHsButtonModel.disable = true;
            }
            else
            {
                clearHsButtonModel.disable = false;
            }
            SearchLogger.Log("Add Button: " + clearHsButtonModel.name);
            showItemList.Add(clearHsButtonModel);

            return showItemList;
        }

        /// <summary>
        /// Moves a keyword to the front of the history: any entry with the same name, ignoring
        /// case, is removed first, so a repeated search is not duplicated. For example, history
        /// Cat, dog plus typed CAT gives CAT, dog in both lists.
        /// </summary>
        public void AddKeyword(string keyword)
        {
            SearchLogger.Log("");
            if (enableSaveRecentKeyword == false)
            {
                return;
            }

            if (keyword == null || keyword.Length == 0)
            {
                return;
            }

            // Only the first match is removed; the loop breaks right after Remove because changing
            // the list ends its enumeration.
            foreach (JsonData jd in keywordArray)
            {
                if (keyword.ToLowerInvariant() == jd["Name"].ToString().ToLowerInvariant())
                {
                    keywordArray.Remove(jd);
                    break;
                }
            }
            // A voice query leaves the typed list alone, so a typed entry with the same name stays
            // there.
            if (StateMachine.SearchQueryState.isVoiceQuery == false)
            {
                foreach (JsonData jd in imeKeywordArray)
                {
                    if (keyword.ToLowerInvariant() == jd["Name"].ToString().ToLowerInvariant())
                    {
                        imeKeywordArray.Remove(jd);
                        break;
                    }
                }
            }

            try
            {
                long timestamp = TimeMgr.GetCurUtcTimestamp();

                JsonData j = new JsonData();
                j["Name"] = keyword;
                // The voice flag and raw voice data come from the search state current at the time
                // of the call.
                j["isVoice"] = SearchQueryState.isVoiceQuery;
                if (SearchQueryState.isVoiceQuery)
                {
                    j["rawData"] = VIFState.rawData;
                }
                j["timestamp"] = timestamp.ToString();
                keywordArray.Insert(0, j);
                if (StateMachine.SearchQueryState.isVoiceQuery == false)
                {
                    imeKeywordArray.Insert(0, j);
                }

                // Each add rewrites the full stored record, then tells the view to refresh with
                // AddItem.
                WriteKeywords();
                EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_UPDATE_RENCENT_KEYWORD_VIEW, CommonDefine.HistoryChangeType.AddItem);
            }
            catch (Exception e)
            {
                SearchLogger.Log("Catch Exception : " + e);
                return;
            }
        }

        /// <summary>
        /// Empties both lists and saves them, keeping the state flag; unlike
        /// DisableSaveRecentKeyword, it sends no refresh event.
        /// </summary>
        public void ClearAllKeyword()
        {
            SearchLogger.Log("");
            keywordArray.Clear();
            imeKeywordArray.Clear();
            WriteKeywords();
        }

        /// <summary>
        /// Saves the new flag together with the current lists, which stay unchanged.
        /// </summary>
        public void EnableSaveRecentKeyword()
        {
            enableSaveRecentKeyword = true;
            WriteKeywords();
        }

        /// <summary>
        /// Turning recording off also discards the history, saves the empty record, then signals
        /// the view with Delete.
        /// </summary>
        public void DisableSaveRecentKeyword()
        {
            enableSaveRecentKeyword = false;

            keywordArray.Clear();
            imeKeywordArray.Clear();

            WriteKeywords();
            EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_UPDATE_RENCENT_KEYWORD_VIEW, CommonDefine.HistoryChangeType.Delete);
        }

        public bool GetRecentKeywordState()
        {
            return enableSaveRecentKeyword;
        }
    }
}
