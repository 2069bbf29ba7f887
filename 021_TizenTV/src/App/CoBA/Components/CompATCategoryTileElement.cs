/*
 * Keeps one category tile's UI JSON in step with app state on the TV. The constructor reads the
 * tile's preview JSON through its parent's instance ID and, depending on that ID and the tile
 * type, subscribes handlers to vconf keys and manager events. Each handler re-reads the preview
 * data and, when the change concerns this tile's app, queues a per-app property change in
 * UpdatedPropertyDic before posting a refresh of the parent component to the main thread. Update
 * later merges any queued changes into the JSON through UpdateTilePropertyData, writes the result
 * back to the preview store and publishes it as UIJson.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

using LitJson;

using Tizen.NUI.BaseComponents;

using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.AppsCommon;
using Tizen.TV.Service.AppsTab;
using Tizen.Applications;
using static Tizen.TV.System.Vconf;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.Tv.App.CoBA.Components
{
    /// <summary>
    /// Element for a single tile inside a CompATCategoryTile. It caches the tile's instance ID and
    /// type once at construction. UpdatedPropertyDic carries pending per-app changes from the event
    /// handlers to Update.
    /// </summary>
    class CompATCategoryTileElement : Element
    {
        /// <summary>
        /// Kinds of pending change a handler can queue for an app. UpdateTilePropertyData maps each
        /// kind to JSON fields. The first two values are explicit and the rest count on, so
        /// eAppInstalled is 2 and eAppReinstall is 7. eAddToHome and eNone have no case in that
        /// switch, so queuing them changes no field but still causes the data to be written back.
        /// </summary>
        private enum ATAppPropertyType
        {
            eAddToHome = 0,
            eAppLockStatus = 1,
            eAppInstalled,
            eAgeLockSetting,
            eAgeLockForList,
            eNone,
            eAppUpdate,
            eAppReinstall
        }

        private string focused_icon = "";
        /// <summary>
        /// Latest preview JSON string for this tile. Every handler overwrites it before parsing, so
        /// it holds whatever the most recent reader fetched, not a value fixed at construction.
        /// </summary>
        private string elemData = null;
        /// <summary>
        /// Set once in the constructor from the parent tile. The row checks on the substrings
        /// "DOWNLOADED", "DOWNLOADED-0" and "RECOMMENDED" test this cached value, while the data
        /// lookups in the handlers re-read Parent?.InstanceID each time.
        /// </summary>
        private string strInstanceID = "";
        /// <summary>
        /// Value of the JSON "type" field read at construction. It stays empty if the preview data
        /// or the field was missing then, and it is not refreshed afterwards.
        /// </summary>
        private string strTileType = "";

        /// <summary>
        /// Parent seen as a Component. UpdateMenu reaches the current element's menu through it.
        /// </summary>
        private Component layerComponent = null;
        /// <summary>
        /// Pending changes keyed by app ID, each inner dictionary holding the property kinds for
        /// that app. Handlers replace any existing entry for the same app instead of merging into
        /// it, so only the newest kind survives. For example, an eAppUpdate queued after an
        /// eAppLockStatus for the same app drops the lock change. UpdateTilePropertyData removes an
        /// entry once it has applied it.
        /// </summary>
        private Dictionary<string, Dictionary<ATAppPropertyType, string> > UpdatedPropertyDic = new Dictionary<string, Dictionary<ATAppPropertyType ,string> >();
        /// <summary>
        /// Reads the tile type and extra app ID from the preview data, then registers listeners
        /// chosen by the instance ID and type. Any exception is logged and swallowed, so a failure
        /// partway through leaves only the listeners added before it.
        /// </summary>
        public CompATCategoryTileElement(Entity parent) : base(parent)
        {
            try
            {
                // If the parent is not a CompATCategoryTile this is null. The IsNullOrEmpty check
                // further down then skips every registration.
                strInstanceID = (parent as CompATCategoryTile)?.InstanceID;
                layerComponent = Parent as Component;

                AppsCommonLogger.Debug("strInstanceID :" + strInstanceID);
                
                // Preview data may not exist yet at this point. In that case the tile type stays
                // empty and extraAppId stays null.
                elemData = PreviewManager.GetInstance().Data(strInstanceID);
                string extraAppId = null;

                if (elemData != null)
                {
                    // Parse throws on malformed JSON and AsObject throws when the root is not an
                    // object. Either one lands in the catch below before any listener has been
                    // added.
                    var data = JsonNode.Parse(elemData).AsObject();
                    if(data != null)
                    {
                        if(data["type"] != null)
                        {
                            strTileType = AppsJsonNode.ToFullString(data["type"]);
                            AppsCommonLogger.Debug("strTileType = " + strTileType);
                        }

                        if(data["extra_app_id"] != null)
                        {
                            extraAppId = AppsJsonNode.ToFullString( data["extra_app_id"]);
                        }
                    }

                }

                if (!string.IsNullOrEmpty(strInstanceID))
                {
                    // Age-lock changes are followed only when age lock is supported. Even then,
                    // only the app-lock setting tile and app tiles of the two listed types
                    // subscribe.
                    if(BrazilLockManager.Instance.IsAgeLockSupport())
                    {
                        if(strInstanceID.Contains("AppsAppLock") || (!string.IsNullOrEmpty(strTileType) && (strTileType == "VPATAppContentTile" || strTileType == "VPATDownloadaedAppTile")))
                        {
                            VconfWrapper.NotifyKeyChanged(AppsCommonDefine.DB_AGE_LOCK, OnAgeLockChanged);
                        }
                    }

                    // Tiles whose instance ID contains either row marker follow installs, app icon
                    // status and the parental lock setting.
                    if (strInstanceID.Contains("DOWNLOADED") ||strInstanceID.Contains("RECOMMENDED"))
                    {
                        VconfWrapper.NotifyKeyChanged(AppsCommonDefine.MEMORY_WAS_APP_INSTALL, OnAppInstalled);
                        
                        VconfWrapper.NotifyKeyChanged(AppsCommonDefine.VCONF_APPSTORE_APP_ICON, OnAppIconVconfChanged);
                        
                        VconfWrapper.NotifyKeyChanged(AppsCommonDefine.DB_SETTING_PARENTAL_LOCK, OnParentalLockStateChanged);
                    }

                    // An app content tile follows installs even when it sits outside the
                    // downloaded and recommended rows.
                    if(!string.IsNullOrEmpty(strTileType) && strTileType == "VPATAppContentTile")
                    {
                        VconfWrapper.NotifyKeyChanged(AppsCommonDefine.MEMORY_WAS_APP_INSTALL, OnAppInstalled);
                    }

                    // Only the first tile of the downloaded row tracks launcher lists, SSO login
                    // and the launcher-list manager. Because the subscription comes before Init,
                    // any event raised during Init already reaches this element's handler.
                    if (strInstanceID.Contains("DOWNLOADED-0"))
                    {
                        // extraAppId can be null here. The helper then logs and returns without
                        // registering anything.
                        AddEdenLauncherListChangeListener(extraAppId);
                        VconfWrapper.NotifyKeyChanged(AppsCommonDefine.DB_SSO_LOGIN_STATUS, OnSSOLoginStatusChange);
                        ATEdenLauncherListAppManager.Instance.OnEdenLauncherListAppChangedEvent += OnEdenLauncherListAppChangedEvent;
                        ATEdenLauncherListAppManager.Instance.Init();
                    }
                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Debug("CompATCategoryTileElement exception = " + e.Message);
            }
        }

        /// <summary>
        /// AddEdenLauncherListChangeListener
        /// </summary>
        private void AddEdenLauncherListChangeListener(string appId)
        {
            // Chooses which launcher-list vconf key to watch from the installed app's widget
            // category. A null or empty ID returns at once, and an app that is not installed gets
            // no listener at all.
            if(String.IsNullOrEmpty(appId))
            {
                AppsCommonLogger.Debug("appId is NullOrEmpty, just return");
                return;
            }
            
            if (WasWrapper.IsInstalledApp(appId))
            {
                var wasWgt = WasWrapper.GetAppInfo(appId);
                if (wasWgt != null)
                {
                    // Category matching is exact. The two game variants share one key, and so do
                    // the two lifeplus variants. Any other value, including a missing category
                    // (null), falls to the default case and watches the eden list key.
                    var wasWgtCate = wasWgt["app_widget_category"]?.ToString();
                    AppsCommonLogger.Debug("wasWgtCate :" + wasWgtCate);
                    switch (wasWgtCate)
                    {
                        case "d/media.category":
                            VconfWrapper.NotifyKeyChanged(AppsCommonDefine.DB_EDEN_LAUNCHER_LIST, OnEdenLauncherListChange);
                            break;
                        case "d/work.category":
                            VconfWrapper.NotifyKeyChanged(AppsCommonDefine.DB_WORKSPACE_LAUNCHER_LIST, OnEdenLauncherListChange);
                            break;
                        case "d/game.category":
                        case "d/game.cnaot.category":
                            VconfWrapper.NotifyKeyChanged(AppsCommonDefine.DB_GAME_HOME_LAUNCHER_LIST, OnEdenLauncherListChange);
                            break;
                        case "d/lifeplus.category":
                        case "d/lifeplus.aot.category":
                            VconfWrapper.NotifyKeyChanged(AppsCommonDefine.DB_LifePlus_LAUNCHER_LIST, OnEdenLauncherListChange);
                            break;
                        case "d/art.category":
                            VconfWrapper.NotifyKeyChanged(AppsCommonDefine.DB_AMBIENT_LAUNCHER_LIST, OnEdenLauncherListChange);
                            break;
                        default:
                            VconfWrapper.NotifyKeyChanged(AppsCommonDefine.DB_EDEN_LAUNCHER_LIST, OnEdenLauncherListChange);
                            break;
                    }
                }
            }
        }


        ////////////////////
        /// Element APIs ///
        ////////////////////

        public override void Update()
        {
            AppsCommonLogger.Debug("");
            // Builds UIJson from the tile's preview data merged with any queued property changes.
            // Any exception is logged and leaves UIJson as it was.
            try
            {
                // Polls the preview store up to five times and sleeps 10 ms between attempts, so
                // the calling thread can block for about 40 ms. Trace: counts 5, 4, 3 and 2 each
                // sleep after an empty read, and at count 1 an empty read logs and returns without
                // touching UIJson.
                for (int retryCnt = 5; retryCnt > 0; retryCnt--)
                {
                    elemData = PreviewManager.GetInstance().Data(Parent?.InstanceID);

                    if (!String.IsNullOrWhiteSpace(elemData))
                    {
                        break;
                    }
                    else if (retryCnt == 1)
                    {
                        AppsCommonLogger.Debug("PreviewManager Data for" + Parent?.InstanceID + " is null");
                        return;
                    }

                    //sleep 10ms
                    global::System.Threading.Thread.Sleep(10);
                }

                JsonObject dataJson = JsonNode.Parse(elemData).AsObject();
                // Resets select_loading_time to 20 before merging. The eAppUpdate and
                // eAppReinstall cases in UpdateTilePropertyData then overwrite it with 0.
                dataJson["select_loading_time"] = 20;//select_loading_time to default value 20
                JsonObject dataJsonRetVal = UpdateTilePropertyData(dataJson);
                // UnsafeRelaxedJsonEscaping writes non-ASCII and HTML-sensitive characters
                // unescaped, so tile text appears as-is in UIJson.
                UIJson = JsonSerializer.Serialize(dataJsonRetVal, new JsonSerializerOptions
                {
                    Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
                });

                AppsCommonFunction.Instance.PrintfWholeStr("CompATCategoryTileElement UIJson: ", UIJson);
            }
            catch (Exception e)
            {
                AppsCommonLogger.Debug(e.ToString());
            }
        }

        /// <summary>
        /// Applies the pending changes for this tile's app to dataJson in place and returns the
        /// same object. With nothing pending, it only resets select_loading_time and writes the
        /// data back. Exceptions are logged, and dataJson is returned carrying whatever changes
        /// were made before the failure.
        /// </summary>
        private JsonObject UpdateTilePropertyData(JsonObject dataJson)
        {
            try
            {
                string curAppId = dataJson["extra_app_id"]?.ToString();

                // Entries keyed by an app ID other than this tile's extra_app_id are skipped and
                // stay queued.
                if (UpdatedPropertyDic.Count > 0)
                {
                    AppsCommonLogger.Debug("UpdatedPropertyDic has value, need update UIJSON.");
                    
                    // Iterates over a snapshot copy because matching entries are removed from, or
                    // replaced in, the dictionary inside the loop.
                    foreach (var pair in new List<KeyValuePair<string, Dictionary<ATAppPropertyType, string>>>(UpdatedPropertyDic))
                    {
                        string appId = pair.Key;
                        AppsCommonLogger.Debug("curAppId :" + curAppId + ",appId :" + appId);

                        if (curAppId != null && curAppId.Equals(appId))
                        {
                            Dictionary<ATAppPropertyType, string> properList = pair.Value;
                            AppsCommonLogger.Debug("properList :" + properList);

                            if (properList != null && properList.Count > 0)
                            {
                                foreach (var value in properList)
                                {
                                    ATAppPropertyType propType = value.Key;
                                    AppsCommonLogger.Debug("propType :" + propType.ToString()+",value : " + value.Value);

                                    switch (propType)
                                    {
                                        // The value is the string the handler queued, such as
                                        // "True" from bool.ToString or the raw appLock text.
                                        // is_lock therefore becomes a JSON string here, not a
                                        // boolean.
                                        case ATAppPropertyType.eAppLockStatus:
                                            AppsCommonLogger.Debug("eAppLockStatus");
                                            dataJson["is_lock"] = value.Value;
                                            break;
                                        case ATAppPropertyType.eAgeLockForList:
                                            AppsCommonLogger.Debug("eAgeLockForList");
                                            // CheckLockStatus compares the queued value with the
                                            // app's current is_lock and, when they differ,
                                            // replaces this app's entry with a new dictionary.
                                            // Example: the queue holds "false" but the app info
                                            // says "1". This pass writes "false", a new "true"
                                            // entry is queued, and the identity check below keeps
                                            // it for the next Update, which writes "true".
                                            CheckLockStatus(appId, value.Value);
                                            dataJson["is_lock"] = value.Value;
                                            break;
                                        case ATAppPropertyType.eAppInstalled:
                                            AppsCommonLogger.Debug("eAppInstalled");
                                            JsonData jsonInfo = WasWrapper.GetAppInfo(appId);
                                            if (jsonInfo != null)
                                            {
                                                // Each flag is false only for the exact,
                                                // case-sensitive texts "0" or "False", and true for
                                                // any other text.
                                                dataJson["is_lock"] = jsonInfo["is_lock"].ToString() == "0" || jsonInfo["is_lock"].ToString() == "False" ? false : true;
                                                dataJson["is_multi_screen2"] = jsonInfo["is_multi_screen2"].ToString() == "0" || jsonInfo["is_multi_screen2"].ToString() == "False" ? false : true;
                                                dataJson["is_need_update"] = jsonInfo["is_need_update"].ToString() == "0" || jsonInfo["is_need_update"].ToString() == "False" ? false : true;
                                                dataJson["is_removable"] = jsonInfo["is_removable"].ToString() == "0" || jsonInfo["is_removable"].ToString() == "False" ? false : true;
                                                dataJson["is_hidden"] = jsonInfo["is_hidden"].ToString() == "0" || jsonInfo["is_hidden"].ToString() == "False" ? false : true;

                                                string appInstallPath = jsonInfo["app_installed_path"]?.ToString();
                                                // Install paths containing /opt/media mark the app
                                                // as USB-installed. A null path gives null > -1,
                                                // which is false, so the flag becomes false.
                                                if (appInstallPath?.IndexOf("/opt/media") > -1)
                                                {
                                                    dataJson["is_usb_installed"] = true;
                                                }
                                                else
                                                {
                                                    dataJson["is_usb_installed"] = false;
                                                }

                                                // A finished install clears the reinstall state,
                                                // marks the tile installed and sets install_progress
                                                // to -1.
                                                dataJson["is_reinstall"] = false;
                                                dataJson["is_installed"] = true;
                                                dataJson["install_progress"] = -1;

                                                int app_featured = 0;
                                                // TryParse leaves app_featured at 0 when the text is
                                                // not a plain integer.
                                                int.TryParse(jsonInfo["app_featured"].ToString(), NumberStyles.Integer, CultureInfo.InvariantCulture, out app_featured);
                                                dataJson["app_featured"] = app_featured;

                                                // A missing size falls back to "1", and a missing
                                                // category falls back to the media category.
                                                dataJson["app_size"] = jsonInfo["app_size"] != null ? jsonInfo["app_size"].ToString() : "1";
                                                dataJson["app_widget_category"] = jsonInfo["app_widget_category"] != null ? jsonInfo["app_widget_category"].ToString() : "d/media.category";
                                                dataJson["limitedAge"] = jsonInfo["app_age_limit"]?.ToString();
                                            }
                                            break;
                                        case ATAppPropertyType.eAgeLockSetting:
                                            AppsCommonLogger.Debug("eAgeLockSetting");
                                            // For the app-lock setting tile, the queued converted
                                            // lock text replaces the subtitle.
                                            dataJson["subtitle"] = value.Value;
                                            break;
                                        case ATAppPropertyType.eAppUpdate:
                                            AppsCommonLogger.Debug("eAppUpdate");
                                            // Update and reinstall both set select_loading_time to
                                            // 0, overriding the 20 that Update set before the
                                            // merge.
                                            dataJson["select_loading_time"] = 0;
                                            dataJson["is_need_update"] = false;//set false to fix update done, but still show update icon
                                            break;
                                        case ATAppPropertyType.eAppReinstall:
                                            AppsCommonLogger.Debug("eAppReinstall");
                                            dataJson["select_loading_time"] = 0;
                                            break;
                                    }
                                }
                                // Persists the merged JSON under the parent's instance ID so later
                                // reads of the preview data see the change. This runs only after a
                                // matching, non-empty entry has been applied.
                                ATPreviewManager.GetInstance().Set(Parent?.InstanceID, AppsJsonNode.ToFullString(dataJson), true);
                            }

                            // Removes the entry only if it is still the same dictionary that was
                            // just applied. If it was replaced in the meantime, as CheckLockStatus
                            // does synchronously, the newer entry stays queued for the next
                            // Update.
                            if (UpdatedPropertyDic.TryGetValue(curAppId, out var queuedList) && queuedList == properList)
                            {
                                AppsCommonLogger.Debug("just remove it");
                                UpdatedPropertyDic.Remove(curAppId);
                            }
                        }
                    }
                }
                else
                {
                    AppsCommonLogger.Debug("Update the select_loading_time");
                    // With nothing queued, the data is saved with select_loading_time 20 so the
                    // stored copy matches what Update publishes.
                    dataJson["select_loading_time"] = 20;
                    //update DataBase, otherless when click Done in App Page, goto the Downloaded row,it still show loading view
                    ATPreviewManager.GetInstance().Set(Parent?.InstanceID, dataJson.ToString(), true);
                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Debug(e.ToString());
            }

            return dataJson;
        }

        /// <summary>
        /// Queues a corrective eAgeLockForList entry when the app's is_lock differs from
        /// lockStatus. It does nothing without age-lock support or for an app that is not
        /// installed. A null is_lock maps to "true" here, because null equals neither "0" nor
        /// "False".
        /// </summary>
        private void CheckLockStatus(string appId, string lockStatus)
        {
            AppsCommonLogger.Debug("");
            if (BrazilLockManager.Instance.IsAgeLockSupport())
            {
                try
                {
                    if (WasWrapper.IsInstalledApp(appId))
                    {
                        var wasInfo = WasWrapper.GetAppInfo(appId);
                        if (wasInfo != null)
                        {
                            string is_lock = (wasInfo["is_lock"]?.ToString() == "0" || wasInfo["is_lock"]?.ToString() == "False") ? "false" : "true";
                            // Ordinal comparison of lowercase text: the "true"/"false" strings
                            // queued by OnAgeLockChanged match, but "True" would count as
                            // different.
                            if (!string.Equals(lockStatus, is_lock))
                            {
                                AppsCommonLogger.Debug("Lock status changed");
                                Dictionary<ATAppPropertyType, string> properList = new Dictionary<ATAppPropertyType, string>();
                                properList.Add(ATAppPropertyType.eAgeLockForList, is_lock);
                                
                                if (UpdatedPropertyDic.ContainsKey(appId))
                                {
                                    AppsCommonLogger.Debug("remove it firstly ");
                                    UpdatedPropertyDic.Remove(appId);
                                }
                                UpdatedPropertyDic.Add(appId, properList);
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    AppsCommonLogger.Debug("exception : " + e.ToString());
                }
            }
        }
        /// <summary>
        /// Posts the overload that takes FSEventManager.Object to the main thread at normal
        /// priority. The component refresh therefore runs on the main thread, whatever thread the
        /// handler ran on.
        /// </summary>
        private void UpdateTilesLayer()
        {
            AppsCommonLogger.Debug("");
            ATThreadManager.GetInstance().SendTaskToMainThread<FSEventManager.Object>(new FSEventManager.FunctionCallback<FSEventManager.Object>(UpdateTilesLayer), null, true, FSEventManager.Priority.Normal);
        }

        /// <summary>
        /// Handles the launcher-list manager's event. obj must be a string app ID, or the cast
        /// throws into the catch. The menu and tile are refreshed only when obj equals this tile's
        /// extra_app_id.
        /// </summary>
        private void OnEdenLauncherListAppChangedEvent(object obj)
        {
            try
            {
                AppsCommonLogger.Debug("obj = " + obj);
                string appId = (string)obj;
                
                elemData = PreviewManager.GetInstance().Data(Parent?.InstanceID);
                if (elemData == null)
                {
                    AppsCommonLogger.Debug("OnEdenLauncherListAppChangedEvent elemData is null, just return");
                    return;
                }

                JsonObject data_json = JsonNode.Parse(elemData).AsObject();
                if(data_json != null && data_json["extra_app_id"] != null)
                {
                    string itemAppId = AppsJsonNode.ToFullString(data_json["extra_app_id"]);
                    
                    // update tileItem only if tileApp has been differented with installed App
                    if(itemAppId.Equals(appId))
                    {
                        UpdateMenu(itemAppId);
                        UpdateTilesLayer();
                    }
                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Debug("exception :" + e.ToString());
            }
        }

        /// <summary>
        /// Recomputes lock display when the age-lock vconf key changes. App tiles queue
        /// eAgeLockForList as "true" or "false", and the app-lock setting tile queues the converted
        /// lock text for its subtitle. A refresh is posted for every parsed tile, even when nothing
        /// was queued.
        /// </summary>
        private void OnAgeLockChanged(IntPtr node, IntPtr userData)
        {
            AppsCommonLogger.Debug("data:" + elemData);
            try
            {
                elemData = PreviewManager.GetInstance().Data(Parent?.InstanceID);
                if (elemData == null)
                {
                    AppsCommonLogger.Debug("OnAgeLockChanged elemData is null, just return");
                    return;
                }

                JsonObject data_json = JsonNode.Parse(elemData).AsObject();
                if (data_json != null && data_json["type"] != null)
                {
                    string type = AppsJsonNode.ToFullString(data_json["type"]);
                    switch (type)
                    {
                        case "VPATAppContentTile":
                        case "VPATDownloadaedAppTile":
                            {
                                // appId is null when the tile has no extra_app_id. The dictionary
                                // calls below then throw ArgumentNullException, and the outer
                                // catch skips the refresh.
                                string appId = data_json["extra_app_id"] != null ? AppsJsonNode.ToFullString(data_json["extra_app_id"]) : null;

                                string appAge = data_json["limitedAge"] != null ? AppsJsonNode.ToFullString(data_json["limitedAge"]) : null;
                                AppsCommonLogger.Debug("appAge : " + appAge);

                                bool is_lock = false;
                                try
                                {
                                    if(WasWrapper.IsInstalledApp(appId))
                                    {
                                        JsonData jsonInfo = WasWrapper.GetAppInfo(appId);
                                        if(jsonInfo != null)
                                        {
                                            // Counts as false only for "0" or "False" in any
                                            // case; any other text counts as true.
                                            string lockText = jsonInfo["is_lock"].ToString();
                                            is_lock = !(lockText == "0" || string.Equals(lockText, "False", StringComparison.OrdinalIgnoreCase));
                                        }
                                    }
                                }
                                catch (Exception e)
                                {
                                    AppsCommonLogger.Debug("exception : " + e.ToString());
                                }

                                Dictionary<ATAppPropertyType, string> properList = new Dictionary<ATAppPropertyType, string>();
                                // A tile shows locked when its age limit needs the lock image or
                                // when the app itself is locked. For example, an unlocked app
                                // whose limitedAge needs the image still queues "true".
                                if (BrazilLockManager.Instance.IsNeedShowLockImage(appAge) || is_lock)
                                {
                                    AppsCommonLogger.Debug("lock case : " + appId);
                                    properList.Add(ATAppPropertyType.eAgeLockForList, "true");
                                }
                                else
                                {
                                    AppsCommonLogger.Debug("unlock case :" + appId);
                                    properList.Add(ATAppPropertyType.eAgeLockForList, "false");
                                }

                                if (UpdatedPropertyDic.ContainsKey(appId))
                                {
                                    AppsCommonLogger.Debug("remove it firstly ");
                                    UpdatedPropertyDic.Remove(appId);
                                }
                                UpdatedPropertyDic.Add(appId, properList);
                            }
                            break;
                        case "VPATSettingOptionTile":
                            {
                                AppsCommonLogger.Debug("VPATSettingOptionTile: extra_app_id : " + (data_json["extra_app_id"] != null ? AppsJsonNode.ToFullString(data_json["extra_app_id"]) : null));
                                if (data_json["extra_app_id"] != null && AppsJsonNode.ToFullString(data_json["extra_app_id"]).Equals("AppsAppLock"))
                                {
                                    // The raw vconf value is turned into display text. A null
                                    // result queues nothing, but the refresh below still runs.
                                    string retStr = VconfWrapper.GetString(AppsCommonDefine.DB_AGE_LOCK);
                                    string convertedValue = AppsCommonFunction.Instance.GetConvertedLockText(retStr);
                                    AppsCommonLogger.Debug("retStr : " + convertedValue);
                                    if (convertedValue != null)
                                    {
                                        Dictionary<ATAppPropertyType, string> properList = new Dictionary<ATAppPropertyType, string>();
                                        properList.Add(ATAppPropertyType.eAgeLockSetting, convertedValue);
                                        
                                        // The setting tile is keyed by the literal "AppsAppLock",
                                        // which equals its extra_app_id, so UpdateTilePropertyData
                                        // finds the entry.
                                        if (UpdatedPropertyDic.ContainsKey("AppsAppLock"))
                                        {
                                            AppsCommonLogger.Debug("remove it firstly ");
                                            UpdatedPropertyDic.Remove("AppsAppLock");
                                        }
                                        UpdatedPropertyDic.Add("AppsAppLock", properList);
                                    }
                                }
                            }
                            break;
                    }
                }
                UpdateTilesLayer();
            }
            catch (Exception e)
            {
                AppsCommonLogger.Debug("exception :" + e.ToString());
            }
        }

        /// <summary>
        /// Runs when the vconf key naming the just-installed app changes. The first downloaded tile
        /// re-evaluates its launcher-list listener on every call. The queued eAppInstalled entry,
        /// menu rebuild and refresh happen only when the named app is this tile's app.
        /// </summary>
        private void OnAppInstalled(IntPtr node, IntPtr userData)
        {
            try
            {
                elemData = PreviewManager.GetInstance().Data(Parent?.InstanceID);
                if(elemData == null)
                {
                    AppsCommonLogger.Debug("OnAppInstalled elemData is null, just return");
                    return;
                }

                JsonObject data_json = JsonNode.Parse(elemData).AsObject();
                if (data_json != null && data_json["extra_app_id"] != null)
                {
                    string tileAppId = AppsJsonNode.ToFullString(data_json["extra_app_id"]);
                    string installedAppID = VconfWrapper.GetString(AppsCommonDefine.MEMORY_WAS_APP_INSTALL);
                    AppsCommonLogger.Debug("tileAppId:" + tileAppId + ", installedAppID:" + installedAppID);

                    string id = Parent?.InstanceID;
                    AppsCommonLogger.Debug("instanceId = " + id);
                    
                    if (id != null && id.Contains("DOWNLOADED-0"))
                    {
                        // Called on every install notice, so a tile whose app was not installed at
                        // construction can gain its launcher-list listener once the app's info
                        // exists.
                        AddEdenLauncherListChangeListener(tileAppId);
                    }
                    
                    if (!string.IsNullOrWhiteSpace(installedAppID))
                    {
                        if (tileAppId.Equals(installedAppID))
                        {
                            AppsCommonLogger.Debug("InstallManager removeInstallingApp");
                            //remove the installing cancel icon 
                            InstallingAppManager.Instance.RemoveInstallingApp(tileAppId);

                            // eAppInstalled carries no value. UpdateTilePropertyData reads every
                            // field from the app info at merge time instead.
                            Dictionary<ATAppPropertyType, string> properList = new Dictionary<ATAppPropertyType, string>();
                            properList.Add(ATAppPropertyType.eAppInstalled, null);
                            
                            if (UpdatedPropertyDic.ContainsKey(tileAppId))
                            {
                                AppsCommonLogger.Debug("remove it firstly ");
                                UpdatedPropertyDic.Remove(tileAppId);
                            }
                            UpdatedPropertyDic.Add(tileAppId, properList);

                            AppsCommonLogger.Debug("updateMenu");
                            // The menu is rebuilt immediately, while the tile refresh is only
                            // posted to the main thread.
                            UpdateMenu(tileAppId);
                            
                            UpdateTilesLayer();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Debug("exception :" + e.ToString());
            }
        }

        /// <summary>
        /// Rebuilds the current element's menu for the first downloaded tile once its app is
        /// installed. Other tiles, and apps that are not installed, are left alone. The list is
        /// cleared first so that AttachMenu builds from an empty menu.
        /// </summary>
        private void UpdateMenu(string appId)
        {
            try
            {
                if (strInstanceID.Contains("DOWNLOADED-0"))//only Downloaded 0 index row need to update menu
                {
                    AppsCommonLogger.Debug("update menu for Downloaded row tile.");

                    // If the parent or its current element is missing, menu is null and the Count
                    // access below throws into the catch, so nothing is rebuilt.
                    List<MenuItem> menu = layerComponent?.CurrentElement?.Menu;

                    AppsCommonLogger.Debug("menu.Count :" + menu.Count);

                    //if installed
                    if (WasWrapper.IsInstalledApp(appId))
                    {
                        menu.Clear();
                        ATLauncherCommon.AttachMenu(layerComponent);
                    }
                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Debug("exception :" + e.ToString());
            }
        }


        /// <summary>
        /// App icon status changes notifier.
        /// </summary>
        private void OnAppIconVconfChanged(IntPtr node, IntPtr userData)
        {
            // Reads the cached icon status from InstallManager and handles only the first non-null
            // group, in the order LockApp, ReinstallApp, UpdateApp. A cache holding both a lock
            // list and an update list therefore has only its lock list handled in this call.
            try
            {
                elemData = PreviewManager.GetInstance().Data(Parent?.InstanceID);
                if(elemData == null)
                {
                    AppsCommonLogger.Debug("OnAppIconVconfChanged elemData is null, just return");
                    return;
                }

                JsonObject data_json = JsonNode.Parse(elemData).AsObject();
                if (data_json != null && data_json["extra_app_id"] != null)
                {
                    string tileAppId = AppsJsonNode.ToFullString(data_json["extra_app_id"]);
                    JsonData cacheAppIcon = InstallManager.Instance.GetAppIcon();//refresh all three type of status
                    AppsCommonLogger.Debug("");

                    if (cacheAppIcon != null)
                    {
                        if (cacheAppIcon["LockApp"] != null)
                        {
                            OnLockStatusChanged(tileAppId, cacheAppIcon);
                        }
                        else if (cacheAppIcon["ReinstallApp"] != null)
                        {
                            OnAppReinstalling(tileAppId, cacheAppIcon);
                        }
                        else if (cacheAppIcon["UpdateApp"] != null)
                        {
                            OnAppUpdate(tileAppId, cacheAppIcon);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Debug("exception :" + e.ToString());
            }
        }
    
        /// <summary>
        /// Looks for this tile's app in the UpdateApp list, skipping items without an appId. At the
        /// first match it queues eAppUpdate, posts a refresh and stops.
        /// </summary>
        private void OnAppUpdate(string tileAppId, JsonData cacheAppIcon)
        {
            if (cacheAppIcon == null)
            {
                return;
            }
            string appId = null;
            foreach (JsonData item in cacheAppIcon["UpdateApp"])
            {
                if (item != null && item["appId"] != null)
                {
                    appId = item["appId"].ToString();
                    AppsCommonLogger.Debug("tileAppId:" + tileAppId + ", UpdateAppId:" + appId);
                    if (tileAppId.Equals(appId))
                    {
                        AppsCommonLogger.Debug("Updating appId : " + item["appId"]?.ToString());
                        Dictionary<ATAppPropertyType, string> properList = new Dictionary<ATAppPropertyType, string>();
                        properList.Add(ATAppPropertyType.eAppUpdate, null);
                        
                        if (UpdatedPropertyDic.ContainsKey(tileAppId))
                        {
                            AppsCommonLogger.Debug("remove it firstly ");
                            UpdatedPropertyDic.Remove(tileAppId);
                        }
                        UpdatedPropertyDic.Add(tileAppId, properList);

                        UpdateTilesLayer();
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Follows the same search as the update path but queues eAppReinstall and also rebuilds
        /// the menu before posting the refresh.
        /// </summary>
        private void OnAppReinstalling(string tileAppId, JsonData cacheAppIcon)
        {
            if (cacheAppIcon == null)
            {
                return;
            }
            string appId = null;
            foreach (JsonData item in cacheAppIcon["ReinstallApp"])
            {
                if (item != null && item["appId"] != null)
                {
                    appId = item["appId"].ToString();
                    AppsCommonLogger.Debug("tileAppId:" + tileAppId + ", reInstallingAppId:" + appId);
                    if (tileAppId.Equals(appId))
                    {
                        AppsCommonLogger.Debug("Reinstalling appId : " + item["appId"]?.ToString());
                        Dictionary<ATAppPropertyType, string> properList = new Dictionary<ATAppPropertyType, string>();
                        properList.Add(ATAppPropertyType.eAppReinstall, null);
                        
                        if (UpdatedPropertyDic.ContainsKey(tileAppId))
                        {
                            AppsCommonLogger.Debug("remove it firstly ");
                            UpdatedPropertyDic.Remove(tileAppId);
                        }
                        UpdatedPropertyDic.Add(tileAppId, properList);

                        UpdateMenu(tileAppId);

                        //update icon is updating
                        UpdateTilesLayer();
                        
                        // For the downloaded row, when the instance ID itself contains the app ID,
                        // it subscribes to install status changes. OnAppInstallStatusChangedEvent
                        // then refreshes once more and unsubscribes under the same condition.
                        if (strInstanceID.Contains("DOWNLOADED") && strInstanceID.Contains(tileAppId))
                        {
                            InstallingAppManager.Instance.OnAppInstallStatusChangedEvent += OnAppInstallStatusChangedEvent;
                        }

                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Queues the matching LockApp item's appLock text as eAppLockStatus. bool.Parse in the log
        /// line throws unless appLock reads true or false in any case. That exception ends the
        /// handler in the caller's catch before anything is queued.
        /// </summary>
        private void OnLockStatusChanged(string tileAppId, JsonData cacheAppIcon)
        {
            if (cacheAppIcon == null)
            {
                return;
            }
            string appId = null;
            foreach (JsonData item in cacheAppIcon["LockApp"])
            {
                if (item != null && item["appId"] != null)
                {
                    appId = item["appId"].ToString();
                    AppsCommonLogger.Debug("tileAppId:" + tileAppId + ", lockAppId:" + appId);
                    if (tileAppId.Equals(appId))
                    {
                        AppsCommonLogger.Debug("is_lock : " + bool.Parse(item["appLock"]?.ToString()));

                        Dictionary<ATAppPropertyType, string> properList = new Dictionary<ATAppPropertyType, string>();
                        properList.Add(ATAppPropertyType.eAppLockStatus, item["appLock"].ToString());

                        if (UpdatedPropertyDic.ContainsKey(tileAppId))
                        {
                            AppsCommonLogger.Debug("remove it firstly ");
                            UpdatedPropertyDic.Remove(tileAppId);
                        }
                        UpdatedPropertyDic.Add(tileAppId, properList);

                        UpdateTilesLayer();
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Subscribed by OnAppReinstalling. For an event about this tile's app, it rebuilds the
        /// menu, posts a refresh and removes itself under the same instance-ID condition used when
        /// subscribing. Events for other apps leave the subscription in place.
        /// </summary>
        private void OnAppInstallStatusChangedEvent(object obj)
        {
            try
            {
                AppsCommonLogger.Debug("obj = " + obj);
                string appId = (string)obj;

                elemData = PreviewManager.GetInstance().Data(Parent?.InstanceID);
                if(elemData == null)
                {
                    AppsCommonLogger.Debug("OnAppInstallStatusChangedEvent elemData is null, just return");
                    return;
                }

                JsonObject data_json = JsonNode.Parse(elemData).AsObject();
                
                if (data_json != null && data_json["extra_app_id"] != null)
                {
                    string tileAppId = AppsJsonNode.ToFullString(data_json["extra_app_id"]);
                    if (tileAppId.Equals(appId))
                    {
                        UpdateMenu(tileAppId);
                        UpdateTilesLayer();
                        
                        if (strInstanceID.Contains("DOWNLOADED") && strInstanceID.Contains(tileAppId))
                        {
                            InstallingAppManager.Instance.OnAppInstallStatusChangedEvent -= OnAppInstallStatusChangedEvent;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Debug("exception :" + e.ToString());
            }
        }

        /// <summary>
        /// OnParentalLockStateChanged，update menu and lock/unlock_button according the parental lock status
        /// </summary>
        private void OnParentalLockStateChanged(IntPtr node, IntPtr userData)
        {
            // Reads the parental lock setting. For an app marked locked in its app info, it queues
            // that setting as eAppLockStatus ("True" or "False"). Unlocked apps get only a
            // refresh, and a missing app info gets neither.
            bool bParentalLock = VconfWrapper.GetBool(AppsCommonDefine.DB_SETTING_PARENTAL_LOCK);
            AppsCommonLogger.Debug("bParentalLock = " + bParentalLock);
            elemData = PreviewManager.GetInstance().Data(Parent?.InstanceID);
            if (elemData == null)
            {
                AppsCommonLogger.Debug("OnParentalLockStateChanged elemData is null, just return");
                return;
            }

            JsonObject data_json = JsonNode.Parse(elemData).AsObject();
            if (data_json != null && data_json["extra_app_id"] != null)
            {
                string tileAppId = AppsJsonNode.ToFullString(data_json["extra_app_id"]);
                var wasInfo = WasWrapper.GetAppInfo(tileAppId);
                if (wasInfo != null)
                {
                    // A null is_lock counts as locked, because null equals neither "0" nor
                    // "False".
                    bool lockStatusInWas = (wasInfo["is_lock"]?.ToString() == "0" || wasInfo["is_lock"]?.ToString() == "False") ? false : true;
                    AppsCommonLogger.Debug("tileAppId :" + tileAppId + ", lockStatusInWas :" + lockStatusInWas);

                    if (lockStatusInWas)
                    {
                        Dictionary<ATAppPropertyType, string> properList = new Dictionary<ATAppPropertyType, string>();
                        properList.Add(ATAppPropertyType.eAppLockStatus, bParentalLock.ToString());

                        if (UpdatedPropertyDic.ContainsKey(tileAppId))
                        {
                            AppsCommonLogger.Debug("remove it firstly ");
                            UpdatedPropertyDic.Remove(tileAppId);
                        }
                        UpdatedPropertyDic.Add(tileAppId, properList);
                    }
                    UpdateTilesLayer();
                }
            }
        }

        /// <summary>
        /// SSOLoginStatusChange.
        /// </summary>
        private void OnSSOLoginStatusChange(IntPtr node, IntPtr userData)
        {
            try
            {
                // Posts a tile refresh whenever preview data exists. Nothing is queued, so the
                // following Update only reapplies the default loading time.
                elemData = PreviewManager.GetInstance().Data(Parent?.InstanceID);
                if (elemData != null)
                {
                    AppsCommonLogger.Debug("update tiles");
                    UpdateTilesLayer();
                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Debug("exception :" + e.ToString());
            }
        }

        /// <summary>
        /// Eden Launcher List changes notifier.
        /// </summary>
        private void OnEdenLauncherListChange(IntPtr node, IntPtr userData)
        {
            try
            {
                // On a launcher-list key change, rebuilds the menu when the tile has a non-blank
                // app ID and then posts a refresh. Tiles without an extra_app_id get neither.
                elemData = PreviewManager.GetInstance().Data(Parent?.InstanceID);
                if (elemData != null)
                {
                    JsonObject object_Json = JsonNode.Parse(elemData).AsObject();
                    if (object_Json != null && object_Json["extra_app_id"] != null)
                    {
                        // For a JSON string node, JsonNode.ToString returns the text without
                        // quotes.
                        string appId = object_Json["extra_app_id"].ToString();
                        if (!string.IsNullOrWhiteSpace(appId))
                        {
                            UpdateMenu(appId);
                        }
                        UpdateTilesLayer();
                    }
                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Debug("exception :" + e.ToString());
            }
        }
        
        /// <summary>
        /// Main-thread callback posted by the parameterless UpdateTilesLayer. The argument is
        /// ignored, and UpdateAll is skipped when Parent is not a Component.
        /// </summary>
        private void UpdateTilesLayer(FSEventManager.Object _)
        {
            AppsCommonLogger.Debug("Debug for #SendTaskToMainThread# start,  function : UpdateTilesLayer");
            AppsCommonLogger.Debug("UpdateTilesLayer, " + Parent?.InstanceID);
            (Parent as Component)?.UpdateAll();
            AppsCommonLogger.Debug("Debug for #SendTaskToMainThread# end,  function : UpdateTilesLayer");
        }
    }
}
