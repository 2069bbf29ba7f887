/*
 * Keeps a string-to-string map in memory and mirrors it to a one-line file holding the map as JSON
 * followed by an end marker, so a write cut short is detected on read. Init creates the cache and
 * image directories if needed. It then reuses a map already loaded for the same path from the
 * static fileMemCacheMap, or reads the file. SetItem, GetItem and RemoveItem call Init on first
 * use, and every change rewrites the whole file. A second file with its own end marker is read by
 * GetMyAppsCacheData and has its MyAppsData entry blanked by ClearLocalAppsCache.
 */
using System.Collections.Generic;
using System;
using System.IO;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.AppsCommon
{
    public class AppsTabLocalStorage
    {
        private Dictionary<string, string> memoryCache = new Dictionary<string, string>();
        private Dictionary<string, string> memoryCache_23 = new Dictionary<string, string>();
        /// <summary>
        /// Appended after the JSON on each write of the main file; ReadCache accepts the file only
        /// when its first line ends with it.
        /// </summary>
        private string validEnd = "APPSTABEND";//used to check if wrote complete
        /// <summary>
        /// Same role for the second file, so each file must be read and written with its own
        /// marker.
        /// </summary>
        private string validEnd_SAFEND = "SAFEND";//used to check if wrote complete
        static AppsTabLocalStorage instance = new AppsTabLocalStorage();
        public static AppsTabLocalStorage Instance
        {
            get { return instance; }
        }
        /// <summary>
        /// Static and shared by all instances: maps a file path to the dictionary loaded for it, so
        /// a later Init reuses that dictionary instead of reading the file again.
        /// </summary>
        private static Dictionary<string, Dictionary<string, string>> fileMemCacheMap = new Dictionary<string, Dictionary<string, string>>();
        private static string FILE_PATH = "/home/owner/share/AppsTab/dataCache/DataCache.dat";
        private static string FILE_PATH_23 = "/opt/usr/home/owner/share/appscache_23/data/local-storage.dat";
        public static string IMAGE_PATH = "/home/owner/share/AppsTab/imagecache/";
        private string cachePath;//file cache path

        /// <summary>
        /// Set at the start of Init, before the file is read, so the item methods call Init only
        /// once.
        /// </summary>
        private static bool isInit = false;

        public void Init()
        {
            AppsCommonLogger.Debug("init");
            isInit = true;
            cachePath = FILE_PATH;

            try
            {

                // Takes everything up to and including the last '/', the directory holding the
                // cache file.
                string cacheFileDirectory = FILE_PATH.Substring(0, FILE_PATH.LastIndexOf('/') + 1);
                AppsCommonLogger.Debug("directoryPath: " + cacheFileDirectory);
                if (!Directory.Exists(cacheFileDirectory))
                {
                    AppsCommonLogger.Debug(cacheFileDirectory + " do not exist, create~");
                    Directory.CreateDirectory(cacheFileDirectory);

                }
                // IMAGE_PATH already ends in '/', so this substring is the whole path.
                string imageDirectory = IMAGE_PATH.Substring(0, IMAGE_PATH.LastIndexOf('/') + 1);
                AppsCommonLogger.Debug("imagePath: " + imageDirectory);
                if (!Directory.Exists(imageDirectory))
                {
                    AppsCommonLogger.Debug(imageDirectory + " do not exist, create~");
                    Directory.CreateDirectory(imageDirectory);

                }

            }
            catch (Exception e)
            {
                AppsCommonLogger.Debug("cache directory check exception = " + e.Message);
            }

            if (fileMemCacheMap.ContainsKey(FILE_PATH))
            {
                AppsCommonLogger.Debug(FILE_PATH + " has been inited, get the memorycache");
                // Points this instance at the shared dictionary, so changes through any instance
                // land in the same map.
                fileMemCacheMap.TryGetValue(FILE_PATH, out memoryCache);
                return;
            }

            AppsCommonLogger.Debug(FILE_PATH + " is not init, readcache to init memoryCache");
            ReadCache(FILE_PATH, true, validEnd, ref memoryCache);
            // ReadCache may replace memoryCache through ref, so the dictionary is registered only
            // after the read.
            fileMemCacheMap[cachePath] = memoryCache;
        }

        private void WriteCache(string cachePath, Dictionary<string, string> memoryCache, string validEnd)
        {
            if (string.IsNullOrEmpty(cachePath))
            {
                AppsCommonLogger.Debug(" cachePath is null, return");
                return;
            }
            try
            {
                FileInfo file = new FileInfo(cachePath);
                // FileMode.Create truncates an existing file, so the file always holds exactly one
                // record.
                StreamWriter sw = new StreamWriter(file.Open(FileMode.Create));

                string newJson = JsonHelper.Convert2Json(memoryCache);
                // Example: if the JSON is {"a":"1"}, the line written is {"a":"1"} followed
                // directly by the marker; a file cut off before the marker fails isValidString on
                // the next read.
                newJson += validEnd;

                sw.WriteLine(newJson);
                sw.Dispose();
            }
            catch (IOException e)
            {
                AppsCommonLogger.Debug("WriteCache exception = " + e.Message);
            }
        }

        /// <summary>
        /// A valid file replaces memoryCache with a newly parsed dictionary and an empty or
        /// unmarked first line clears it. A null path, or a missing file when isNeedCreate is
        /// false, leaves it untouched.
        /// </summary>
        private void ReadCache(string cachePath, bool isNeedCreate, string validEnd, ref Dictionary<string, string> memoryCache)
        {
            AppsCommonLogger.Debug("cachePath: " + cachePath);
            if (string.IsNullOrEmpty(cachePath))
            {
                AppsCommonLogger.Debug(" cachePath is null, return");
                return;
            }
            try
            {
                if (File.Exists(cachePath))
                {
                    AppsCommonLogger.Debug(cachePath + " exists");
                }
                else
                {
                    AppsCommonLogger.Debug(cachePath + " not exists");
                    if (!isNeedCreate)
                    {
                        AppsCommonLogger.Debug("dont need create, just return");
                        return;
                    }
                }
                FileStream fs;
                if (isNeedCreate)
                {
                    // OpenOrCreate makes an empty file when none exists; its ReadLine returns
                    // null, which takes the clearing branch below.
                    fs = File.Open(cachePath, FileMode.OpenOrCreate);
                }
                else
                {
                    fs = File.Open(cachePath, FileMode.Open);
                }
                StreamReader sr = new StreamReader(fs);
                string localJson = sr.ReadLine();
                AppsCommonFunction.Instance.PrintfWholeStr("localJson : ", localJson);
                if (localJson != null && localJson.Length > 0 && isValidString(localJson, validEnd))
                {
                    AppsCommonLogger.Debug("LocalJson is valid end, remove the valid end string first, this.validEnd.ToCharArray() = " + validEnd.ToCharArray());
                    // TrimEnd removes any trailing run of the marker's characters; the JSON object
                    // ends with '}', which is not among them, so only the marker is stripped.
                    localJson = localJson.TrimEnd(validEnd.ToCharArray());
                    memoryCache = JsonHelper.ParseJson<Dictionary<string, string>>(localJson);
                    AppsCommonLogger.Debug("************** Dictionary read start ************");
                    foreach (KeyValuePair<string, string> kvp in memoryCache)
                    {
                        AppsCommonLogger.Debug("Key: " + kvp.Key + "; Value: " + kvp.Value);
                    }
                    AppsCommonLogger.Debug("************** Dictionary read end **************");
                }
                else
                {
                    AppsCommonLogger.Debug("the content json string is null or is not valid");
                    memoryCache.Clear();
                }
                sr.Dispose();

            }
            catch (IOException e)
            {
                AppsCommonLogger.Debug("ReadCache exception = " + e.Message);
            }
        }
        public void SetItem(string key, string value)
        {
            if (!isInit)
            {
                Init();
            }
            // Each SetItem rewrites the entire map to disk, so the cost grows with the number of
            // entries.
            if (memoryCache.ContainsKey(key))
            {
                memoryCache[key] = value;
            }
            else
            {
                memoryCache.Add(key, value);
            }

            WriteCache(FILE_PATH, memoryCache, validEnd);
        }

        public object GetItem(string key)
        {
            if (!isInit)
            {
                Init();
            }
            if (memoryCache.ContainsKey(key))
            {
                return memoryCache[key];
            }
            // A missing key yields an empty string, not null, so it cannot be told apart from a
            // key stored as empty.
            return "";
        }
        public void RemoveItem(string key)
        {
            if (!isInit)
            {
                Init();
            }
            if (memoryCache.ContainsKey(key))
            {
                memoryCache.Remove(key);
                WriteCache(FILE_PATH, memoryCache, validEnd);

            }
        }
        public string GetMyAppsCacheData()
        {
            AppsCommonLogger.Debug("");
            // isNeedCreate is false, so a missing file leaves memoryCache_23 as it was after any
            // earlier read.
            ReadCache(FILE_PATH_23, false, validEnd_SAFEND, ref memoryCache_23);
            string appsData;
            // TryGetValue sets appsData to null when the key is absent.
            memoryCache_23.TryGetValue("MyAppsData", out appsData);
            AppsCommonLogger.Debug("MyAppsData: " + appsData);
            return appsData;
        }
        public void ClearLocalAppsCache()
        {
            AppsCommonLogger.Debug("");
            if (!File.Exists(FILE_PATH_23))
            {
                AppsCommonLogger.Debug("appscache_23 don't exist,  just return");
                return;//if appscache_23 is not exist, jump out
            }
            try
            {
                ReadCache(FILE_PATH_23, false, validEnd_SAFEND, ref memoryCache_23);
                if (memoryCache_23.ContainsKey("MyAppsData"))
                {
                    // The entry is blanked rather than removed, so the key stays in the rewritten
                    // file.
                    memoryCache_23["MyAppsData"] = "";
                }
                // Written back with the second file's marker so later reads still pass the end
                // check.
                WriteCache(FILE_PATH_23, memoryCache_23, validEnd_SAFEND);
                AppsCommonLogger.Debug("clear local cache over");
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("Exception e = " + e.Message);
            }
        }
        public void Clear()
        {
            AppsCommonLogger.Debug("clear all");
            memoryCache.Clear();
            // Writes an empty map plus marker, so the next read yields an empty dictionary.
            WriteCache(FILE_PATH, memoryCache, validEnd);
        }

        //check is the json complete, used to check the json was wroten wholely
        private bool isValidString(string content, string validEnd)
        {
            bool isValid = false;

            isValid = content.EndsWith(validEnd);

            AppsCommonLogger.Debug("[LocalStorage]is end of '" + validEnd + "' = " + isValid);
            return isValid;
        }
    }
}
