/*
 * Builds the Editor's Choice row of up to 20 apps by paging through server replies until enough
 * visible apps are collected. PrepareEditorChoiceData resets the state and requests page 1. Each
 * reply arrives through the EVENT_EDITOR_CHOICE_DATA_READY event, is parsed into TileData items,
 * and is handed to ExcludedAppManager for a visibility check. SaveEditorChoiceData then moves the
 * shown apps into the accumulated valid list on a background task. It either asks for the next
 * page through RequestEditorChoiceData or, at 20 apps or on an empty page, lets
 * UpdateEditorChoiceData fill the category section and raise
 * EVENT_PARSE_EDITORCHOICE_DATA_COMPLETE. The page index and the valid list are shared across
 * these calls, so PrepareEditorChoiceData must start each round.
 */
using LitJson;
using System;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace Tizen.TV.Service.AppsCommon
{
    /// <summary>
    /// Keeps the Editor's Choice state for the whole process; callers reach it only through
    /// Instance because the constructor is private.
    /// </summary>
    public class EditorChoiceDataManager
    {
        /// <summary>
        /// Singleton instancialization: hide default constructor
        /// </summary>
        private EditorChoiceDataManager()
        {
            AppsCommonLogger.Debug("");
            // Creates the category object whose sectionData0 UpdateEditorChoiceData later fills;
            // other code reads it through the public editorChoiceCategroy field.
            editorChoiceCategroy = new AppsCategoryData();         
            // Instance field initializers run before the constructor body, so the list already
            // exists here and this call only leaves it empty.
            editorChoiceValidDataList.Clear();
            // Every server reply, for any page, comes back through this one handler, so paging is
            // driven by events rather than by the return of the request call.
            EventMediator.On("EVENT_EDITOR_CHOICE_DATA_READY", OnEditorChoiceDataReady);
        }

        /// <summary>
        /// Created eagerly by the static initializer, so the constructor, and with it the single
        /// event subscription, runs before Instance is first read.
        /// </summary>
        private static EditorChoiceDataManager instance = new EditorChoiceDataManager();

        /// <summary>
        /// Single mode acquisition instance
        /// </summary>
        public static EditorChoiceDataManager Instance
        {
            get { return instance; }
        }

        //EditorChoice max page index
        private int editorchoicePageIndex = 0;

        //Used for display catagroy with editorChoice data
        public AppsCategoryData editorChoiceCategroy;

        //After parse server data and filter uninstalled app, store the list
        private List<TileData> editorChoiceValidDataList = new List<TileData>();

        /// <summary>
        /// Holds only the items parsed from the latest page: OnEditorChoiceDataReady clears it for
        /// each non-null reply before parsing, and SaveEditorChoiceData reads it to pick the shown
        /// apps.
        /// </summary>
        private List<TileData> serverEditorChoiceData = new List<TileData>();

        /// <summary>
        /// Returns the accumulated list itself, not a copy, so callers see later additions made by
        /// SaveEditorChoiceData's background task.
        /// </summary>
        public List<TileData> EditorChoiceDataList
        {
            get { return editorChoiceValidDataList; }
        }

        ///////////////////////////////////////////////////////////////////////////////////////////////////
        //function name   :PrepareEditorChoiceData()
        //decription      : Prepare data for  EditorChoice
        //return value    :NA
        ///////////////////////////////////////////////////////////////////////////////////////////////////
        public void PrepareEditorChoiceData()
        {
            AppsCommonLogger.Debug("");
            // Starts a new round: the page index goes back to 1 and the accumulated list is
            // emptied, so apps from an earlier round do not count toward the 20. GetAllAppList
            // runs before the request is sent. sectionData0 is not touched here; only
            // UpdateEditorChoiceData rebuilds it.
            try
            {
                // trigger EditorChoice data request
                editorchoicePageIndex = 1;

                //Clear display data first
                editorChoiceValidDataList.Clear();

                //update excluded EditorChoice info
                ExcludedAppManager.Instance.GetAllAppList();

                AppsCommonLogger.Debug("Request Editor Choice data, editorchoicePageIndex = " + editorchoicePageIndex.ToString());
                // The reply is not returned here; it arrives later through
                // OnEditorChoiceDataReady. Any exception from these steps is only logged.
                AppsCommonServerAPI.GetInstance().GetEditorChoiceData("EDITORSCHOICE",editorchoicePageIndex, 30);

            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("Exception e = " + e.Message);
            }
        }

        ///////////////////////////////////////////////////////////////////////////////////////////////////
        //function name   :OnEditorChoiceDataReady()
        //decription      :Asynchronous event of EditorChoice data request complete .
        //parameter       :editorDataPara: EditorChoice data from server
        //return value    :NA
        ///////////////////////////////////////////////////////////////////////////////////////////////////
        private void OnEditorChoiceDataReady(object editorDataPara)
        {
            AppsCommonLogger.Debug("OnEditorChoiceDataReady start.");
            try
            {
                AppsCommonLogger.Debug("OnEditorChoiceDataReady start.");
                // A null payload returns before serverEditorChoiceData is cleared, so the previous
                // page's items stay there. No further page is requested on this path, so the round
                // stops without raising the complete event.
                if (editorDataPara == null)
                {
                    AppsCommonLogger.Debug("editorDataPara is null");
                    return;
                }

                serverEditorChoiceData.Clear();

                JsonData jsonObj = editorDataPara as JsonData;
                AppsCommonLogger.Debug("EditorChoice jsonObj"+ jsonObj);
                // If these checks, or the stat "fail" check below, return, the round also ends
                // silently: nothing is saved, no next page is requested, and
                // EVENT_PARSE_EDITORCHOICE_DATA_COMPLETE is not raised.
                if (jsonObj == null || jsonObj["data"] == null || jsonObj["data"]["rsp"] == null)
                {
                    AppsCommonLogger.Debug(" data is null");
                    return;
                }
                if (jsonObj["data"]["rsp"]["stat"] != null && jsonObj["data"]["rsp"]["stat"].ToString() == "fail")
                {
                    AppsCommonLogger.Debug("server data error ");                    
                    return;
                }
                if (jsonObj["data"]["rsp"]["apps"] != null)
                {

                    // Only the first entry of the apps array is read; any other entries are
                    // ignored.
                    JsonData editorJsonObj = jsonObj["data"]["rsp"]["apps"][0];
                    AppsCommonLogger.Debug("items.Count = "+ editorJsonObj["items"]?.Count);

                    // An empty page stops paging once the server has no more items: the row is
                    // built from the apps found so far (none, if there were none) and announced.
                    if (editorJsonObj["items"] != null && editorJsonObj["items"].Count == 0)
                    {
                        AppsCommonLogger.Debug("no apps data");
                        UpdateEditorChoiceData();
                        EventMediator.Trigger("EVENT_PARSE_EDITORCHOICE_DATA_COMPLETE", null);
                        return ;
                    }

                    // The page number is only logged; paging relies on editorchoicePageIndex, not
                    // on this value.
                    if (editorJsonObj["page"] != null)
                    {
                        string currentPage = editorJsonObj["page"].ToString();
                        AppsCommonLogger.Debug("currentPage ："+ currentPage);
                   }

                    // process editor choice apps
                    if (editorJsonObj["items"] != null && editorJsonObj["items"].Count > 0)
                    {
                        foreach (JsonData itemData in editorJsonObj["items"])
                        {
                            // Each item becomes one TileData; a missing key simply leaves that
                            // property at its default.
                            TileData itemTile = new TileData();

                            //item key : id   sample : 291403000002
                            if (itemData["id"] != null)
                            {
                                itemTile.extra_app_id = itemData["id"].ToString();
                            }

                            //item key : title   sample : Machu Picchu
                            if (itemData["title"] != null)
                            {
                                itemTile.title = itemData["title"].ToString();
                            }

                            //item key : screenshot (thumbnail)
                            if (itemData["screenshot"] != null)
                            {
                                itemTile.focused_icon = AppsCommonFunction.Instance.GetReplacedThumbnailUrl(AppsCommonDefine.ThumbnailType.eAppContentThumbnail, itemData["screenshot"].ToString());
                            }

                            /*item key : icon ，icon_e (icon)
                            The reason for icon does not exist in response is server data error.
                            For that, use icon_r replace.*/
                            AppsCommonLogger.Debug("editorJsonObj['icon'] = " + itemData["icon"]?.ToString() + ", icon_r : " + itemData["icon_r"]?.ToString());
                            // icon takes precedence and icon_r is used only when icon is absent;
                            // with neither, appicon is left unset. Both go through the
                            // eAppContentIcon URL replacement, while the screenshot uses the
                            // content-thumbnail type.
                            if (itemData["icon"] != null)
                            {
                                itemTile.extension.appicon = AppsCommonFunction.Instance.GetReplacedThumbnailUrl(AppsCommonDefine.ThumbnailType.eAppContentIcon, itemData["icon"].ToString());
                            }
                            else if (itemData["icon_r"] != null)
                            {
                                itemTile.extension.appicon = AppsCommonFunction.Instance.GetReplacedThumbnailUrl(AppsCommonDefine.ThumbnailType.eAppContentIcon, itemData["icon_r"].ToString());
                            }

                            //keep in front
                            if (itemData["adminApp"] != null)
                            {
                                // Convert.ToBoolean accepts only "True" or "False", in any case.
                                // Any other text throws, and the outer catch then drops the rest
                                // of this page without saving or requesting more.
                                itemTile.AdminApp = Convert.ToBoolean(itemData["adminApp"].ToString());
                            }

                            //parse app age restriction, used for display app age check pop up
                            if (itemData["limitAge"] != null)
                            {
                                itemTile.limitedAge = itemData["limitAge"].ToString();
                            }

                            // The tile is listed whatever its visibility;
                            // CheckEditorChoiceAppVisible receives it afterwards, and
                            // SaveEditorChoiceData filters by the status held in
                            // EditorChoiceAllDataDictionary.
                            serverEditorChoiceData.Add(itemTile);

                            ExcludedAppManager.Instance.CheckEditorChoiceAppVisible(itemTile);
                        }
                    }
                    

                    // Called once per page, after every item is parsed, so the background task
                    // works from a complete serverEditorChoiceData.
                    SaveEditorChoiceData();
                    
                }
                AppsCommonLogger.Debug("OnEditorChoiceDataReady end.");
            }
            catch (Exception e)
            {
                AppsCommonLogger.Debug("OnEditorChoiceDataReady exception = " + e.Message);
            }
        }

        private void SaveEditorChoiceData(object obj = null)
        {
            AppsCommonLogger.Debug("EditorChoice Available count = " + ExcludedAppManager.Instance.EditorChoiceAvailableAppCount.ToString());
            
            // The filtering runs on a thread-pool task, so this method returns at once, and the
            // complete event, when raised here, comes from that task's thread.
            Task.Factory.StartNew(() =>
            {
                try
                {
                    AppsCommonLogger.Debug("Save EditorChoice data to cache! serverEditorChoiceData.Count = " + serverEditorChoiceData.Count.ToString());

                    // This dictionary is emptied for each page, so it holds only apps marked shown
                    // during this pass. UpdateEditorChoiceData rebuilds it from the whole list
                    // once the row is built.
                    ExcludedAppManager.Instance.EditorChoiceDisplayDataDictionary.Clear();

                    foreach (var item in serverEditorChoiceData)
                    {
                        TileData pItem = item;
                        // An app is kept only if ExcludedAppManager has an entry for it and that
                        // entry is AppShown. Items without an entry are logged and skipped; hidden
                        // ones are dropped without a log.
                        if (pItem != null && ExcludedAppManager.Instance.EditorChoiceAllDataDictionary.ContainsKey(pItem.extra_app_id))
                        {
                            AppVisible appStatus;
                            ExcludedAppManager.Instance.EditorChoiceAllDataDictionary.TryGetValue(pItem.extra_app_id, out appStatus);

                            if (appStatus == AppVisible.AppShown)
                            {
                                editorChoiceValidDataList.Add(pItem);

                                // The ContainsKey guard keeps Add from throwing when an app id
                                // repeats within one page. The valid list still takes the repeat,
                                // which counts toward the 20, while UpdateEditorChoiceData later
                                // skips it, so the row can end up with fewer tiles.
                                if (!ExcludedAppManager.Instance.EditorChoiceDisplayDataDictionary.ContainsKey(pItem.extra_app_id))
                                {
                                    AppsCommonLogger.Debug("EditorChoice app title = " + pItem.title + ", appStatus = " + ((appStatus == AppVisible.AppShown) ? "AppShown" : "AppHide"));
                                    ExcludedAppManager.Instance.EditorChoiceDisplayDataDictionary.Add(pItem.extra_app_id, AppVisible.AppShown);
                                }
                            }

                            // editorChoiceValidDataList is cleared only in
                            // PrepareEditorChoiceData, so it accumulates across pages. The row is
                            // built and announced here when the count reaches exactly 20 (else
                            // when an empty page ends the paging). The break drops any later
                            // items of the same page.
                            if (editorChoiceValidDataList.Count == 20)
                            {
                                AppsCommonLogger.Debug("Prepare 20 Editor Choice app data.");
                                UpdateEditorChoiceData();
                                EventMediator.Trigger("EVENT_PARSE_EDITORCHOICE_DATA_COMPLETE", null);
                                break;
                            }
                        }
                        else
                        {
                            AppsCommonLogger.Debug("appid = " + pItem?.extra_app_id + " not contain in EditorChoiceDictionary!");
                        }
                    }

                    AppsCommonLogger.Debug("editorChoiceValidDataList count = " + editorChoiceValidDataList.Count.ToString());

                    //in case editorchoice app is not enough, request next page
                    if (editorChoiceValidDataList.Count < 20)
                    {
                        AppsCommonLogger.Debug("EditorChoice app is not enough,  request more data.");
                        // The next reply re-enters OnEditorChoiceDataReady, so paging continues
                        // until 20 shown apps are found or an empty page arrives.
                        RequestEditorChoiceData();
                    }
                }
                catch (Exception ex)
                {
                    AppsCommonLogger.Debug("SaveEditorChoiceData exception = " + ex.Message);
                }
                return;
            });
        }

        public void RequestEditorChoiceData()
        {
            AppsCommonLogger.Debug("");
            // Increments from the last requested page, so it relies on PrepareEditorChoiceData
            // having set the index at the start of the round; otherwise it continues from wherever
            // the previous round stopped.
            editorchoicePageIndex++;

            AppsCommonLogger.Debug("Request Editor Choice data, editorchoicePageIndex = " + editorchoicePageIndex.ToString());
            AppsCommonServerAPI.GetInstance().GetEditorChoiceData("EDITORSCHOICE", editorchoicePageIndex, 30);
        }

        /// <summary>
        /// Update Editorchoice category data
        /// </summary>
        public void UpdateEditorChoiceData()
        {
            AppsCommonLogger.Debug("");
            try
            {
                //Clear EditorChoice display data.
                this.editorChoiceCategroy.sectionData0.Clear();

                ExcludedAppManager.Instance.EditorChoiceDisplayDataDictionary.Clear();

                int pos = 0;
                foreach (TileData itemTile in this.editorChoiceValidDataList)
                {                    
                    pos++;
                    //Directly get the sub items of the array, reflected in the main menu
                    itemTile.InstanceID = this.editorChoiceCategroy.categoryId + "-0-" + itemTile.extra_app_id; /*EditorChoice's subcategory name replaced with appid*/
                                                                                                                        //Setting Type
                    itemTile.type = "VPATAppContentTile";
                    itemTile.content_detail.row_title = this.editorChoiceCategroy.sectionTitle0;
                    itemTile.content_detail.row_position = this.editorChoiceCategroy.categoryIndex;
                    // content_position is 1-based and counts only added tiles. For ids A, B, A, C
                    // the positions are 1, 2 and 3, because the repeated A undoes its increment
                    // and is skipped.
                    itemTile.content_detail.content_position = pos.ToString();

                    AppsCommonLogger.Debug("itemTile.extra_app_id : " + itemTile.extra_app_id);
                    //Exist
                    if (WasWrapper.IsInstalledApp(itemTile.extra_app_id))
                    {
                        itemTile.is_installed = true;
                    }
                    //Whether the application repeat
                    if (IsDuplicated(itemTile.extra_app_id))
                    {
                        AppsCommonLogger.Debug(itemTile.extra_app_id + " has already added into section. no need add it again");
                        pos--;
                        continue;
                    }
                    else
                    {
                        this.editorChoiceCategroy.sectionData0.Add(itemTile);

                        //save excluded app info for filter
                        ExcludedAppManager.Instance.EditorChoiceDisplayDataDictionary.Add(itemTile.extra_app_id, AppVisible.AppShown);
                    }
                }
                AppsCommonLogger.Debug("editorChoiceCategroy.sectionData0.Count : " + editorChoiceCategroy.sectionData0.Count.ToString());
            }
            catch (Exception e)
            {
                AppsCommonLogger.Debug(e.ToString());
            }
        }

        ///////////////////////////////////////////////////////////////////////////////////////////////////
        //function name   :IsDuplicated
        //description     :Name repeat
        //parameter       :appId: the package of app
        //return value    :result: TRUE:repeat；FALSE:not repeat
        ///////////////////////////////////////////////////////////////////////////////////////////////////
        private bool IsDuplicated(string appId)
        {
            // Linear scan of the tiles already added during this rebuild, matching by extra_app_id
            // with ordinal string equality.
            foreach (TileData data in this.editorChoiceCategroy.sectionData0)
            {
               if (data.extra_app_id == appId)
                {
                    AppsCommonLogger.Error("Already add this app in sectionData,  don't need add again, appid");
                    return true;
                }
            }
            return false;
        }

        public delegate void AppsEditorChoiceDelegate();        
    }
}
