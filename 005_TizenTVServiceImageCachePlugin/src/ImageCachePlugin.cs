/*
 * Keeps a disk cache of images fetched by url, stored in a fixed ring of slot files named
 * "<slot><postfix>" inside one directory. An index (CacheInfo) maps each url to its slot and is
 * persisted as JSON plus an end marker in CacheInfo.data. InitEnv or InitEnvWithFilePostfix must
 * run first: it sets the directory and either reloads the index or starts an empty one if the
 * limits differ. AddImage, AddImageList, ClearAll and SaveCacheInfo run on pool threads and take
 * threadLock, so index edits and slot writes happen one at a time. GetCachedImagePath reads the
 * index without the lock.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Tizen.TV.FLUX;
using Tizen.TV.Service.SAFSdk;
using Tizen.TV.Service.SAFCommonPluginLog;


namespace Tizen.TV.Service.ImageCachePlugin
{
    public class ImageCachePlugin : UtilityPlugIn
    {
        /// <summary>
        /// Appended after the JSON on every save. LoadCacheInfo accepts a file only if it ends with
        /// this marker, so a truncated write or the empty file left by InitEnv is treated as having
        /// no index.
        /// </summary>
        private const string SAFE_END = "SAFEEND";
        private const string CACHE_FILE_NAME = "CacheInfo.data";

        /// <summary>
        /// Persisted index. The three limits are saved so InitEnv can tell whether a stored index
        /// was built with the same settings.
        /// </summary>
        private class CacheInfo {
            public int totalFileSizeLimit; // kilobyte
            public int singleFileSizeLimit; // kilobyte
            public int fileCountLimit;
            /// <summary>
            /// Slot number that the next download writes to. It runs from 0 to fileCountLimit-1 and
            /// then wraps, so it also names the oldest slot still in use.
            /// </summary>
            public int currentCount;
            /// <summary>
            /// Slot numbers are kept as strings, and every comparison against currentCount goes
            /// through ToString.
            /// </summary>
            public Dictionary<string, string> hashDict = new Dictionary<string, string>(); //url -> position
        };

        /// <summary>
        /// Counts AddImage tasks that are queued or running, so SaveCacheInfo can wait for them.
        /// AddImageList does not change it.
        /// </summary>
        private int addImageTaskCount = 0;
        private ImageBuffer imageBuffer;
        /// <summary>
        /// Not stored in the index, so starting again with a different postfix leaves old slot
        /// files unmatched, and GetCachedImagePath falls back to the url.
        /// </summary>
        private string IMAGE_POSTFIX = ".jpg";
        private string cacheDirPath = "";
        private string cacheFilePath = "";
        /// <summary>
        /// Guards cacheInfo, imageBuffer and the slot files against the concurrent background
        /// tasks.
        /// </summary>
        private object threadLock = new object();

        private CacheInfo cacheInfo= new CacheInfo();

        public ImageCachePlugin()
        {
        }

        /// <summary>
        /// Sizes are in kilobytes. By default each file may be up to 1024 KB, the whole directory
        /// up to 1024 KB, and there are 50 slots. Returns false if the path is empty or the
        /// directory or index file cannot be created.
        /// </summary>
        public bool InitEnv(string cacheDirPath, int singleFileSizeLimit = 1024, int totalFileSizeLimit = 1024, int fileCountLimit = 50)
        {
            PluginLogger.I("cacheDirPath = " + cacheDirPath + ",totalFileSizeLimit = " + totalFileSizeLimit +
                           ",singleFileSizeLimit = " + singleFileSizeLimit + ",fileCountLimit = " + fileCountLimit);
            if (string.IsNullOrEmpty(cacheDirPath))
            {
                PluginLogger.I("cachePath is empty");
                return false;
            }

            if (!Directory.Exists(cacheDirPath))
            {
                PluginLogger.I("cachePath is not exist");
                try
                {
                    Directory.CreateDirectory(cacheDirPath);
                }
                catch (Exception e)
                {
                    PluginLogger.E("Create directory failed!!! " + e.Message);
                    return false;
                }
            }

            this.cacheDirPath = cacheDirPath;
            this.cacheFilePath = this.cacheDirPath + "/" + CACHE_FILE_NAME;

            bool cacheValid = false;
            if (File.Exists(cacheFilePath))
            {
                PluginLogger.I("cacheFile exist");

                // Fills cacheInfo from disk. A missing marker or a parse error returns false and
                // leads to a fresh index.
                if(LoadCacheInfo())
                {
                    PluginLogger.I("cache data exist");
                    // Any change to the three limits discards the stored index, because slot
                    // numbers and eviction depend on them.
                    if (  totalFileSizeLimit == cacheInfo.totalFileSizeLimit
                        && singleFileSizeLimit == cacheInfo.singleFileSizeLimit
                        && fileCountLimit == cacheInfo.fileCountLimit)
                    {
                        PluginLogger.I("cache data valid");
                        cacheValid = true;
                    }
                    else
                    {
                        PluginLogger.I("cache data init info changed");
                        cacheValid = false;
                    }
                }
            }

            if (!cacheValid)
            {
                PluginLogger.I("cache data is not exist or valid");
                try {
                    // File.Create truncates an existing index. The file stays empty, and so cannot
                    // be loaded, until a save writes JSON and the marker.
                    using (File.Create(cacheFilePath))
                    {
                    }

                    cacheInfo.totalFileSizeLimit = totalFileSizeLimit;
                    cacheInfo.singleFileSizeLimit = singleFileSizeLimit;
                    cacheInfo.fileCountLimit = fileCountLimit;
                    cacheInfo.currentCount = 0;
                }
                catch (Exception e)
                {
                    PluginLogger.E("Create hash file failed!!! " + e.Message);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// An empty or null postfix keeps the current one. The postfix must be set before InitEnv
        /// so that every path built afterwards uses it.
        /// </summary>
        public bool InitEnvWithFilePostfix(string cacheDirPath, int singleFileSizeLimit = 1024, int totalFileSizeLimit = 1024, int fileCountLimit = 50, string ImagePostFix = ".jpg")
        {
            PluginLogger.I("ImagePostFix = " + ImagePostFix);

            if (!string.IsNullOrEmpty(ImagePostFix))
            {
                IMAGE_POSTFIX = ImagePostFix;
            }

            return InitEnv(cacheDirPath, singleFileSizeLimit, totalFileSizeLimit, fileCountLimit);
        }

        /// <summary>
        /// Caches one url. Unlike AddImageList it caches again even when the url is already
        /// indexed, moving it to the current slot. The index is written to disk only when save is
        /// true.
        /// </summary>
        public void AddImage(string url, bool save)
        {
            PluginLogger.I();
            // Incremented on the calling thread, before the task is queued, so a SaveCacheInfo
            // call made right after this one already sees the pending task.
            addImageTaskCount++;
            Task.Run(() =>
            {
                PluginLogger.I("wait for lock");
                lock (threadLock)
                {
                    PluginLogger.I("get lock");
                    try
                    {
                        // Writes straight over whatever file the current slot holds.
                        string fileName = cacheDirPath + "/" + cacheInfo.currentCount + IMAGE_POSTFIX;
                        PluginLogger.I("fileName = " + fileName);

                        imageBuffer = new ImageBuffer(url);
                        imageBuffer.SaveToFile(fileName);

                        // CheckFileSize returns true when it deleted an oversized file. In that
                        // case the slot is not registered and currentCount does not advance, so
                        // the next download reuses the same slot.
                        if(!CheckFileSize(fileName))
                        {
                            //re-add original url if previous same
                            if(cacheInfo.hashDict.ContainsKey(url))
                            {
                                // Removes the url's older slot file and its entry. Without this,
                                // the Add below would throw because the key already exists.
                                File.Delete(cacheDirPath + "/" + cacheInfo.hashDict[url] + IMAGE_POSTFIX);
                                cacheInfo.hashDict.Remove(url);
                            }

                            //remove if another url cached in this file
                            foreach (KeyValuePair<string, string> pair in cacheInfo.hashDict)
                            {
                                if(pair.Value == cacheInfo.currentCount.ToString())
                                {
                                    PluginLogger.I("another file with same value, need to remove, cacheInfo.currentCount = " + cacheInfo.currentCount);
                                    // The slot being overwritten may still belong to another url,
                                    // and that entry is dropped. Breaking right after Remove stops
                                    // the enumeration before the changed dictionary is read again,
                                    // which would throw.
                                    cacheInfo.hashDict.Remove(pair.Key);
                                    break;
                                }
                            }

                            cacheInfo.hashDict.Add(url, cacheInfo.currentCount.ToString());
                            cacheInfo.currentCount++;
                            PluginLogger.I("currentCount = " + cacheInfo.currentCount);

                            // Wraps the ring. For example, with 50 slots, writing slot 49 sets
                            // currentCount to 50, and it resets to 0.
                            if (cacheInfo.currentCount >= cacheInfo.fileCountLimit)
                            {
                                cacheInfo.currentCount = 0;
                            }

                            // Runs after currentCount has moved on, so DeleteOldImages starts its
                            // eviction at the oldest slot.
                            CheckDirectorySize();
                        }

                        if(save)
                        {
                            PluginLogger.I("need to save cache info");
                            SaveCacheInfoDirectly();
                        }
                    }
                    catch (Exception e)
                    {
                        PluginLogger.E("exception: " + e.Message);
                    }
                    finally
                    {
                        // Runs even when the download or size check throws, so SaveCacheInfo is
                        // never left waiting on a task that has failed.
                        addImageTaskCount--;
                    }

                    PluginLogger.I("release lock");
                }
            });
        }

        /// <summary>
        /// Caches each url not yet in the index, in list order. The inner try lets one failed
        /// download leave the rest of the list unaffected. The directory total is checked once,
        /// after the whole list.
        /// </summary>
        public void AddImageList(List<string> urlList, bool save)
        {
            PluginLogger.I();

            Task.Run(() =>
            {
                PluginLogger.I("wait for lock");
                lock (threadLock)
                {
                    PluginLogger.I("get lock");
                    try {
                        foreach (string url in urlList)
                        {
                            PluginLogger.I("url = " + url);
                        }

                        foreach (string url in urlList)
                        {
                            // Urls already indexed are skipped, even if their slot file has since
                            // been deleted.
                            if (!cacheInfo.hashDict.ContainsKey(url))
                            {
                                //remove if same count in previous
                                foreach (KeyValuePair<string, string> pair in cacheInfo.hashDict)
                                {
                                    // Takes the slot away from its previous url before
                                    // downloading. If the download then fails, the slot is left
                                    // with no url.
                                    if (pair.Value == cacheInfo.currentCount.ToString())
                                    {
                                        PluginLogger.I("another file with same value, need to remove, cacheInfo.currentCount = " + cacheInfo.currentCount);
                                        cacheInfo.hashDict.Remove(pair.Key);
                                        break;
                                    }
                                }

                                string fileName = cacheDirPath + "/" + cacheInfo.currentCount + IMAGE_POSTFIX;
                                PluginLogger.I("fileName = " + fileName);

                                try {
                                    imageBuffer = new ImageBuffer(url);

                                    imageBuffer.SaveToFile(fileName);
                                    PluginLogger.I("SaveToFile end");

                                    cacheInfo.hashDict.Add(url, cacheInfo.currentCount.ToString());
                                    cacheInfo.currentCount++;
                                    PluginLogger.I("currentCount = " + cacheInfo.currentCount);

                                    if (cacheInfo.currentCount >= cacheInfo.fileCountLimit)
                                    {
                                        cacheInfo.currentCount = 0;
                                    }
                                }
                                catch (Exception e)
                                {
                                    PluginLogger.E("exception: " + e.Message);
                                }
                            }
                        }

                        CheckDirectorySize();
                        if(save)
                        {
                            PluginLogger.I("need to save cache info");
                            SaveCacheInfoDirectly();
                        }
                    }
                    catch (Exception e) {
                        PluginLogger.E("exception: " + e.Message);
                    }
                    PluginLogger.I("release lock");
                }
            });
        }

        public void SaveCacheInfo()
        {
            PluginLogger.I();
            // Waits for pending AddImage tasks, polling once a second up to 60 times (about a
            // minute), then saves regardless. The save takes threadLock, so no task changes the
            // index or writes the file meanwhile.
            int count = 60;
            Task.Run(() =>
            {
                while (addImageTaskCount > 0 && count > 0)
                {
                    Thread.Sleep(1000);
                    PluginLogger.I("addImageTaskCount = " + addImageTaskCount + ", count = " + count--);
                }
                lock (threadLock)
                {
                    SaveCacheInfoDirectly();
                }
                PluginLogger.I();
            });
        }

        /// <summary>
        /// The caller must hold threadLock or be in a state where no task runs, because it
        /// serializes the live dictionary. Each write replaces the whole file.
        /// </summary>
        private void SaveCacheInfoDirectly()
        {
            PluginLogger.I();
            string jsonString = JsonConvert.SerializeObject(cacheInfo);
            jsonString += SAFE_END;
            File.WriteAllText(cacheFilePath, jsonString);
            PluginLogger.I();
        }

        /// <summary>
        /// Returns the local slot path when the url is indexed and the file exists. Otherwise it
        /// returns the url unchanged, so callers can use the result as an image source either way.
        /// </summary>
        public string GetCachedImagePath(string url)
        {
            PluginLogger.I("url = " + url);
            string cachedUrl = url;
            if(cacheInfo != null && cacheInfo.hashDict != null && cacheInfo.hashDict.ContainsKey(url))
            {
                cachedUrl = cacheDirPath + "/" + cacheInfo.hashDict[url] + IMAGE_POSTFIX;
                if (!File.Exists(cachedUrl))
                {
                    PluginLogger.I("File not exist!!!");
                    cachedUrl = url;
                }
            }
            PluginLogger.I("cachedUrl = " + cachedUrl);

            return cachedUrl;
        }

        /// <summary>
        /// Deletes only the slot files listed in the index, then saves an empty index with the ring
        /// reset to slot 0. Other files in the directory remain.
        /// </summary>
        public void ClearAll()
        {
            PluginLogger.I();

            Task.Run(() =>
            {
                PluginLogger.I("wait for lock");
                lock (threadLock)
                {
                    PluginLogger.I("get lock");
                    try {
                        if (cacheInfo != null && cacheInfo.hashDict != null)
                        {
                            foreach (string fileValue in cacheInfo.hashDict.Values)
                            {
                                PluginLogger.I("Delete file " + fileValue);
                                File.Delete(cacheDirPath + "/" + fileValue + IMAGE_POSTFIX);
                            }

                            cacheInfo.hashDict.Clear();
                            cacheInfo.currentCount = 0;
                        }
                        SaveCacheInfoDirectly();
                    }
                    catch (Exception e)
                    {
                        PluginLogger.E("exception: " + e.Message);
                    }

                    PluginLogger.I("release lock");
                }
            });
        }

        /// <summary>
        /// Merges the stored entries into the existing hashDict and limits. A file that lacks the
        /// marker returns false without reading anything.
        /// </summary>
        private bool LoadCacheInfo()
        {
            PluginLogger.I();

            try
            {
                string fileContent = File.ReadAllText(cacheFilePath);

                List<string> includedValueList = new List<string>();
                bool dictValueChanged = false;
                if (fileContent.EndsWith(SAFE_END))
                {
                    // TrimEnd removes any trailing run of the marker's letters, not the exact
                    // string. This works because serialized JSON ends with a closing brace.
                    fileContent = fileContent.TrimEnd(SAFE_END.ToCharArray());
                    JObject array = JObject.Parse(fileContent);

                    foreach (JProperty jProperty in array["hashDict"])
                    {
                        PluginLogger.I("Add " + jProperty.Value + " : " + jProperty.Name);
                        // Two urls sharing a slot means one of them refers to a file since
                        // overwritten. The entry read earlier is dropped and the later one kept,
                        // matching how AddImage evicts a reused slot.
                        if(includedValueList.Contains(jProperty.Value.ToString()))
                        {
                            foreach(KeyValuePair<string, string> pair in cacheInfo.hashDict)
                            {
                                if(pair.Value == jProperty.Value.ToString())
                                {
                                    PluginLogger.I("another file with same value, need to remove, jProperty.Value = " + jProperty.Value);
                                    cacheInfo.hashDict.Remove(pair.Key);
                                    dictValueChanged = true;
                                    break;
                                }
                            }
                        }
                        else
                        {
                            includedValueList.Add(jProperty.Value.ToString());
                        }

                        cacheInfo.hashDict.Add(jProperty.Name, jProperty.Value.ToString());
                    }

                    // A missing field gives a null string, and int.Parse throws on it. The catch
                    // then makes the whole load return false.
                    cacheInfo.singleFileSizeLimit = int.Parse(array["singleFileSizeLimit"]?.ToString(), CultureInfo.InvariantCulture);
                    cacheInfo.totalFileSizeLimit = int.Parse(array["totalFileSizeLimit"]?.ToString(), CultureInfo.InvariantCulture);
                    cacheInfo.fileCountLimit = int.Parse(array["fileCountLimit"]?.ToString(), CultureInfo.InvariantCulture);
                    cacheInfo.currentCount = int.Parse(array["currentCount"]?.ToString(), CultureInfo.InvariantCulture);

                    // several image are same, save and update the info
                    if(dictValueChanged)
                    {
                        PluginLogger.I("Cache Info changed to fix same image issue, save it! ");
                        // Writes the de-duplicated index back at once, so the duplicates are not
                        // loaded again next time.
                        SaveCacheInfoDirectly();
                    }

                    return true;
                }
            }
            catch (Exception e)
            {
                PluginLogger.E("LoadCacheInfo failed, exception = " + e.Message);
            }

            return false;
        }

        /// <summary>
        /// Returns true and deletes the file when it exceeds the per-file limit. Integer division
        /// rounds down, so with a 1024 KB limit a file of 1,049,599 bytes (1024 KB) is kept and one
        /// of 1,049,600 bytes (1025 KB) is removed.
        /// </summary>
        private bool CheckFileSize(string fileName)
        {
            FileInfo fi = new FileInfo(fileName);
            PluginLogger.I("fi.Length = " + fi.Length);
            if(fi.Length / 1024 > cacheInfo.singleFileSizeLimit)
            {
                PluginLogger.I("filesize exceed limitation, delete");
                File.Delete(fileName);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sums every file in the directory, including the index file and any others, and evicts
        /// once if the total in whole kilobytes exceeds the limit. A single eviction may still
        /// leave the total over the limit.
        /// </summary>
        private bool CheckDirectorySize()
        {
            PluginLogger.I();
            DirectoryInfo dirInfo = new DirectoryInfo(cacheDirPath);

            long totalSize = 0;
            FileInfo[] fileInfoArr = dirInfo.GetFiles();
            foreach (FileInfo fileInfo in fileInfoArr)
            {
                totalSize += fileInfo.Length;
            }

            if(totalSize / 1024 > cacheInfo.totalFileSizeLimit)
            {
                DeleteOldImages();
                return true;
            }

            return false;
        }

        private void DeleteOldImages()
        {
            PluginLogger.I();

            int fileCount = cacheInfo.hashDict.Count;
            // Evicts a fifth of the indexed entries, and at least one. For example, 50 entries
            // evict 10, and 4 entries evict 1.
            int deleteCount = fileCount / 5;
            if (deleteCount == 0)
            {
                deleteCount = 1;
            }
            PluginLogger.I("fileCount = " + fileCount + ", deleteCount = " + deleteCount);

            // Walks forward from the next slot to be written, which is the oldest. For example,
            // with 50 slots, currentCount 48 and 3 to delete, it visits 48, 49, then 0, skipping
            // slots with no file.
            int current = cacheInfo.currentCount;
            List<string> deleteEntryList = new List<string>();
            // Each slot is visited at most once: with fewer slot files than deleteCount (the index file
            // alone, or other files, over the limit) the walk ends instead of circling for ever.
            int visited = 0;
            while (deleteCount > 0 && visited++ < cacheInfo.fileCountLimit)
            {
                PluginLogger.I("deleteCount = " + deleteCount + ",currentCount = " + current);
                string fileName = cacheDirPath + "/" + current + IMAGE_POSTFIX;

                if (File.Exists(fileName))
                {
                    PluginLogger.I("deletefile : " + fileName);
                    File.Delete(fileName);
                    deleteEntryList.Add(current.ToString());
                    deleteCount--;
                }

                current++;
                if (current >= cacheInfo.fileCountLimit)
                {
                    current = 0;
                }
            }

            // Drops every url whose slot file was just deleted. The removals are collected first
            // because a dictionary cannot be changed while it is being enumerated.
            List<string> deleteUrList = new List<string>();
            foreach (KeyValuePair<string, string> pair in cacheInfo.hashDict)
            {
                if(deleteEntryList.Contains(pair.Value))
                {
                    deleteUrList.Add(pair.Key);
                }
            }

            foreach (string url in deleteUrList)
            {
                cacheInfo.hashDict.Remove(url);
            }
        }
    }
}
