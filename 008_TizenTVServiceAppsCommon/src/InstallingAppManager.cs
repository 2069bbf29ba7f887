/*
 * Keeps a per-process singleton record of app ids that are being installed, along with their tile
 * data. Callers add ids and tiles, query installing state by id, and remove entries when an
 * install ends. Removing a tracked id raises OnAppInstallStatusChangedEvent with that id.
 */
using System.Collections.Generic;
using Tizen.TV.Logger;

namespace Tizen.TV.Service.AppsCommon
{
    public class InstallingAppManager
    {
        public enum AppInstallStatus
        {
            Status_None,
            Status_Installing,
            /// <summary>
            /// Only Status_Installing is ever stored by this class.
            /// </summary>
            Status_ReInstalling,
            Status_Installed
        }

        private static InstallingAppManager instance = new InstallingAppManager();

        public static InstallingAppManager Instance
        {
            get
            {
                return instance;
            }
        }

        private Dictionary<string, AppInstallStatus> installingAppDict = new Dictionary<string, AppInstallStatus>();
        /// <summary>
        /// This dictionary is separate from installingAppDict, and an id can appear in either one
        /// alone. IsAppInstalling checks only installingAppDict.
        /// </summary>
        private Dictionary<string, TileData> installingAppDataDict = new Dictionary<string, TileData>();

        public delegate void ATAppInstallStatusChangedDelegate(object obj);
        public event ATAppInstallStatusChangedDelegate OnAppInstallStatusChangedEvent;

        private string processType = "";

        /// <summary>
        /// Returns the live dictionary, not a copy, so callers' changes affect this manager.
        /// </summary>
        public Dictionary<string, TileData> InstallingAppDataDict
        {
            get
            {
                return installingAppDataDict;
            }
        }

        /// <summary>
        /// Clears only installingAppDict. Tile data added earlier stays in installingAppDataDict.
        /// </summary>
        public void Init(string currentProcess)
        {
            AppsCommonLogger.Debug();
            processType = currentProcess;

            installingAppDict.Clear();
        }

        public void AddInstallingApp(string appId)
        {
            AppsCommonLogger.Debug();
            // A second add of the same id is ignored, so the status stays Status_Installing.
            if (installingAppDict.ContainsKey(appId))
            {
                AppsCommonLogger.Debug(appId + " has already added in InstallingAppDict, just return.");
                return ;
            }
            installingAppDict.Add(appId, AppInstallStatus.Status_Installing);
        }

        public void AddInstallingDataApp(string appId, TileData tileData)
        {
            AppsCommonLogger.Debug();
            // The first tile stored for an id wins, and later tiles for that id are dropped.
            if (installingAppDataDict.ContainsKey(appId))
            {
                AppsCommonLogger.Debug(appId + " has already added in InstallingAppDataDict, just return.");
                return;
            }
            installingAppDataDict.Add(appId, tileData);
        }

        public void RemoveInstallingApp(string appId)
        {
            AppsCommonLogger.Debug();
            if (installingAppDict.ContainsKey(appId))
            {
                installingAppDict.Remove(appId);
                // The event fires only when the id was in installingAppDict. Removing an id that
                // has only tile data raises nothing.
                if (OnAppInstallStatusChangedEvent != null)
                    OnAppInstallStatusChangedEvent(appId);
            }

            if (installingAppDataDict.ContainsKey(appId))
            {
                installingAppDataDict.Remove(appId);
            }
        }

        public bool IsAppInstalling(string appId)
        {
            bool bInstalling = false;

            if (installingAppDict.ContainsKey(appId))
            {
                bInstalling = true;
            }

            AppsCommonLogger.Debug(appId + ", bInstalling :" + bInstalling);
            return bInstalling;

        }
    }
}
