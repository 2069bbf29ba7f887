/*
 * Tracks the apps that the store's app sync reports so that they can be shown as installing tiles.
 * Init must run first: it watches the MEMORY_WAS_APP_SYNC vconf key and subscribes to the
 * AppManager's list and result events. When that key becomes 1, StartSync runs the sync on a
 * worker thread. Each reported list is filtered, and each new store id is recorded in AppSyncDict
 * and passed to InstallManager as a tile for a multi-install. A successful or limit-reached result
 * clears AppSyncDict and raises EVENT_APP_SYNC_COMPLETED, while ValidateAppidInAppSyncList lets
 * other code test membership in the meantime.
 */
using System;
using System.Collections.Generic;
using TECS=Tizen.TV.Service.CoBA.Common;
using LitJson;

using Tizen.TV.DownloadableApplications;
using Tizen.TV.Service.AppsCommon;

using static Tizen.TV.System.Vconf;
using TPMW=Tizen.Applications.PackageManager;


namespace Tizen.TV.Service.AppsCommon
{
    public class AppSyncManager
    {
        /// <summary>
        /// This one AppManager instance is shared by the event subscriptions, StartSync and
        /// GetAppSyncState, so all of them see the same sync session.
        /// </summary>
        static AppManager wasAppManager = new AppManager();
        /// <summary>
        /// Used as a set of store ids, with each key equal to its value. It collects ids across
        /// every list callback until a finishing result clears it.
        /// </summary>
        static Dictionary<string, string> AppSyncDict = new Dictionary<string, string>();
        public static void Init()
        {
            AppsCommonLogger.Debug();
            ListenAppsyncChanged();
            wasAppManager.SyncResultNotify += new AppManager.SyncEventHandler(SyncResultCB);
            wasAppManager.SyncListNotify += new AppManager.SyncListEventHandler(SyncListCB);

        }

        /// <summary>
        /// Only SUCCESS and NUMBER_OF_APPS_REACHED_LIMIT end a sync here. Any other result leaves
        /// AppSyncDict as it is, so ids already reported keep being skipped and keep validating as
        /// true.
        /// </summary>
        static void SyncResultCB(object sender, AppManager.SyncResultEventArgs EventArgs)
        {
            if (EventArgs.Result == AppManager.SyncResult.SUCCESS || EventArgs.Result == AppManager.SyncResult.NUMBER_OF_APPS_REACHED_LIMIT)
            {
                AppsCommonLogger.Debug("SyncResultCB EventArgs.Result = " + EventArgs.Result.ToString());
                AppsCommonLogger.Debug("App Sync finished,  clear the AppSync List");
                AppSyncDict.Clear();

                //fire event to installmanager: app sync completed
                EventMediator.Trigger("EVENT_APP_SYNC_COMPLETED", null);
            }

        }

        /// <summary>
        /// Turns one sync list into tiles and sends them together in a single AppStartMultiInstall
        /// call. The call is made even when every entry was skipped, in which case the list is
        /// empty. Any exception is logged, and tiles built before it are not sent.
        /// </summary>
        static void SyncListCB(object sender, AppManager.MgrListEventArgs EventArgs)
        {
            try
            {
                if(null == EventArgs)
                {
                    AppsCommonLogger.Debug("EventArgs is null.");
                    return;
                }
                AppsCommonLogger.Debug("SyncListCB EventArgs.Count = " + EventArgs.Count.ToString());
                List<TileData> installList = new List<TileData>();
                for (int i = 0; i < EventArgs.Count; i++)
                {
                    string appid = EventArgs.AppsList[i].StoreId;

                    // An entry is kept only when it is not a hidden install and both IsDisplay and
                    // State equal 1. For example, IsDisplay 0 or State 2 skips the app.
                    if ( EventArgs.AppsList[i].IsHiddenInstall || 1 != EventArgs.AppsList[i].IsDisplay || 1 != EventArgs.AppsList[i].State)
                    {
                        AppsCommonLogger.Debug("Skip hidden app, appid = " + appid);
                        continue;
                    }

                    // This check removes duplicates both within one list and across later lists of
                    // the same sync, because the dictionary is cleared only in SyncResultCB.
                    if (!AppSyncDict.ContainsKey(appid))
                    {
                        AppsCommonLogger.Debug("AppSync app,  appid = " + appid);
                        AppSyncDict.Add(appid, appid);

                        JsonData appinfo = new JsonData();
                        appinfo["app_id"] = appid;
                        appinfo["app_title"] = EventArgs.AppsList[i].Title;
                        appinfo["app_icon_path"] = EventArgs.AppsList[i].AppIcon;
                        appinfo["app_panel_icon_path"] = EventArgs.AppsList[i].AppPanelIcon;

                        // The thumbnail is chosen from the title and icon paths gathered in
                        // appinfo. This value is only logged, and the tile below asks for it
                        // again.
                        string appIcon = AppsCommonFunction.Instance.GetDownloadAppThumbnail(appinfo);
                        AppsCommonLogger.Debug("AppSync appId = " + appid + ", appIcon = "+ appIcon);

                        TileData tileData = new TileData();
                        {
                            tileData.extra_app_id = appid;
                            tileData.title = EventArgs.AppsList[i].Title;
                            tileData.type = "VPATDownloadaedAppTile";
                            tileData.focused_icon = AppsCommonFunction.Instance.GetDownloadAppThumbnail(appinfo);
                            // A tile starts with zero progress, since the install has only been
                            // requested at this point.
                            tileData.install_progress = 0;
                        };

                        installList.Add(tileData);
                    }
                    else
                    {
                        AppsCommonLogger.Debug("This app already in AppSync list, appid = " + appid);
                    }

                }
                AppsCommonLogger.Debug("installList.Count = " + installList.Count.ToString());
                InstallManager.Instance.HandleAppStatusEvent("AppStartMultiInstall", "AppStartMultiInstall", null, installList);

            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("SyncListCB Exception = " + e.Message);
            }
        }

        /// <summary>
        /// Writes one JSON object to the app-icon vconf key. It holds an InstallAppIcon array with
        /// a single {appId, appIcon} entry, which replaces whatever value the key held before.
        /// Failures are only logged.
        /// </summary>
        static void SaveInstalledAppIcon(string appId, string appIcon)
        {
            try
            {
                AppsCommonLogger.Debug("SaveInstalledAppIcon appId = " + appId + ", appIcon = " + appIcon);
                JsonData j1 = new JsonData();
                j1.Add("appId",appId);
                j1.Add("appIcon",appIcon);

                JsonData j = new JsonData();
                j["InstallAppIcon"] = new JsonData();
                j["InstallAppIcon"].SetJsonType(JsonType.Array);
                j["InstallAppIcon"].Add(j1);

                VconfWrapper.SetString(AppsCommonDefine.VCONF_APPSTORE_APP_ICON, j.ToString());
                AppsCommonLogger.Debug("SaveInstalledAppIcon End.");
            }
            catch(Exception e)
            {
                AppsCommonLogger.Debug("Exception e = " + e.Message);
            }
        }

        /// <summary>
        /// Returns false when the set is empty, and otherwise reports whether the id is in it. A
        /// null id with a non-empty set makes ContainsKey throw. That exception is caught and
        /// logged, and false is returned.
        /// </summary>
        public static bool ValidateAppidInAppSyncList(string appID)
        {
            bool retVal = false;
            AppsCommonLogger.Debug("ValidateAppidInAppSyncList appID = " + appID);
            try
            {
                if (AppSyncDict != null && AppSyncDict.Count == 0)
                {
                    retVal = false;
                }
                else if (AppSyncDict != null && AppSyncDict.ContainsKey(appID))
                {
                    AppsCommonLogger.Debug("This app already exist in AppSyncList");
                    retVal = true;
                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("ValidateAppidInAppSyncList Exception = " + e.Message);
            }
            return retVal;
        }


        static void OnAppSyncFinished()
        {
            AppsCommonLogger.Debug("OnAppSyncFinished");
        }


        /// <summary>
        /// Listen memory/was/appsync status
        /// </summary>
        static void ListenAppsyncChanged()
        {
            try
            {
                AppsCommonLogger.Debug("listen memory/was/appsync");
                AppsCommonLogger.Debug("memory/was/appsync = " + VconfWrapper.GetInt(AppsCommonDefine.MEMORY_WAS_APP_SYNC));
                // Registers OnAppSyncCallback for later changes to the key. The value read above
                // is only logged, so a key that is already 1 when Init runs does not start a sync.
                VconfWrapper.NotifyKeyChanged(AppsCommonDefine.MEMORY_WAS_APP_SYNC, OnAppSyncCallback, null);

                AppsCommonLogger.Debug("listen memory/was/appsync end!");
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("ListenAppsyncChanged Exception = " + e.Message);
            }
        }

        /// <summary>
        /// The node arguments are ignored, and the key is read again. Only the value 1 starts a
        /// sync, and every other value does nothing.
        /// </summary>
        static void OnAppSyncCallback(IntPtr node, IntPtr userNode)
        {
            int state = VconfWrapper.GetInt(AppsCommonDefine.MEMORY_WAS_APP_SYNC);

            AppsCommonLogger.Debug("OnAppSyncCallback memory/was/appsync = " + state);
            if (state == 1)
            {
                AppsCommonLogger.Debug("memory/was/appsync changed to 1,  call wasAppManager.AppSync again!");
                StartSync();
            }
        }


        public static void StartSync()
        {
            try
            {
                // Queues AppSync on a worker thread so that the vconf callback and other callers
                // return at once. The catch covers only the queueing, not exceptions thrown inside
                // the task.
                TECS.Singleton<ATThreadManager>.GetInstance().SendTaskToWorkerThread((o) =>
                {
                    AppsCommonLogger.Debug("StartSync IN");
                    wasAppManager.AppSync(IntPtr.Zero);
                    return null;
                }, null);
            }
            catch (Exception e)
            {
                AppsCommonLogger.Debug("ex:" + e.Message);
            }
        }

        /// <summary>
        /// Returns IDLE if GetAppSyncStatus leaves the default untouched, and UNKNOWN if it throws.
        /// </summary>
        public static AppManager.AppSyncStatus GetAppSyncState()
        {
            AppsCommonLogger.Debug();
            AppManager.AppSyncStatus state = AppManager.AppSyncStatus.IDLE;
            try
            {
                wasAppManager.GetAppSyncStatus(out state);
            }
            catch (Exception e)
            {
                AppsCommonLogger.Debug("ex:" + e.Message);
                state = AppManager.AppSyncStatus.UNKNOWN;
            }
            AppsCommonLogger.Debug("status = " + state.ToString());
            return state;
        }

    }
}
