/*
 * Keeps a disk cache of app images keyed by app id, storing each image as a numbered .jpg slot
 * file in one directory and writing the app-to-slot mapping to a JSON record file that ends with a
 * marker. Init must run first, and most public methods return early until it has. Callers either
 * cache an image at once with AddSingleImage, or queue URLs through AddImage and fetch the whole
 * queue later with AddImageList. Both run on background tasks that hold threadLock while they
 * write slots, advance the ring index tailOfFileIndex and evict the oldest slots from
 * headOfFileIndex when the directory grows past its size limit. GetCachedImagePath reads the
 * mapping to return a file path and drops entries whose URL has changed.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;
using System.Globalization;
using System.Threading.Tasks;
using LitJson;
using Tizen.TV.FLUX;

namespace Tizen.TV.Service.CommonStore
{
    public class AppImageCacheManagerPlus
    {
        /// <summary>
        /// The persisted record. SaveCacheInfoDirectly serializes it whole, and LoadCacheInfo reads
        /// it back field by field.
        /// </summary>
        private class CacheInfo
        {
            /// <summary>
            /// Byte limit for the sum of all files in the cache directory, compared in
            /// CheckDirectorySize.
            /// </summary>
            public int totalFileSizeLimit;
            /// <summary>
            /// Byte limit for one downloaded image; only AddSingleImage checks it, through
            /// CheckFileSize.
            /// </summary>
            public int singleFileSizeLimit;
            /// <summary>
            /// Number of slots; slot indexes run from 0 to fileCountLimit - 1 and wrap, so with the
            /// 2000 passed by Init the files are 0.jpg through 1999.jpg.
            /// </summary>
            public int fileCountLimit;
            /// <summary>
            /// Slot the next downloaded image is written to.
            /// </summary>
            public int tailOfFileIndex;
            /// <summary>
            /// Slot where DeleteOldImages starts scanning when it evicts.
            /// </summary>
            public int headOfFileIndex;
            /// <summary>
            /// Maps appId to JSON text of the form {"url": ..., "fileName": "&lt;slot&gt;"}, where
            /// fileName is the bare slot number as a string, without directory or extension.
            /// </summary>
            public Dictionary<string, string> objectDict = new Dictionary<string, string>();
        }

        /// <summary>
        /// Created eagerly when the class is first used; GetInstance hands back this one object.
        /// </summary>
        private static AppImageCacheManagerPlus instance = new AppImageCacheManagerPlus();

        /// <summary>
        /// Appended after the JSON on every save. LoadCacheInfo accepts only a file that ends with
        /// it, so a record whose write stopped partway is rejected and the cache starts over.
        /// </summary>
        private const string SAFE_END = "SAFEEND";
        private CacheInfo cacheInfo  = new CacheInfo();

        private const string CACHE_FILE_NAME = "CacheInfo.data";
        private string cacheDirPath = "";
        private string cacheFilePath = "";
        private const string IMAGE_POSTFIX = ".jpg";
        /// <summary>
        /// Pending appId to url pairs, filled by AddImage when save is false and consumed by
        /// AddImageList. It is read and written on the caller's thread, not under threadLock.
        /// </summary>
        private Dictionary<string, string> imageUrlList = new Dictionary<string, string>();

        /// <summary>
        /// Serializes the background add, save and clear tasks, and the deletion in
        /// GetCachedImagePath, over cacheInfo and the slot files.
        /// </summary>
        private object threadLock = new object();

        /// <summary>
        /// Counts AddSingleImage tasks that have not finished; SaveCacheInfo polls it before
        /// saving. AddImageList does not change it.
        /// </summary>
        private int addImageTaskCount = 0;

        /// <summary>
        /// Shared by all tasks; it is only assigned and used while threadLock is held.
        /// </summary>
        private ImageBuffer imageBuffer;

        /// <summary>
        /// Set once by Init and never cleared.
        /// </summary>
        private bool bInit = false;

        public AppImageCacheManagerPlus()
        {

        }

        public static AppImageCacheManagerPlus GetInstance()
        {
            return instance;
        }

        public void Init()
        {
            // Limits passed below are 1 MiB per image, 50 MiB in total and 2000 slots. bInit is
            // set before ClearImageList, because ClearImageList returns early while bInit is
            // false. InitEnv's result is not checked, so bInit stays true even if setup fails, and
            // later calls to Init do nothing.
            AppsLogger.Log("");

            if(bInit == false)
            {
                bInit = true;

                ClearImageList();

                InitEnv("/home/owner/apps_rw/com.quavilor.tv.store/data/ImageCache/", 1024 * 1024, 50 * 1024 * 1024, 2000);
            }
        }

        private bool InitEnv(string cacheDirPath, int singleFileSizeLimit = 1024, int totalFileSizeLimit = 1024, int fileCountLimit = 50)
        {
            AppsLogger.Log("cacheDirPath = " + cacheDirPath +
                             ",totalFileSizeLimit = " + totalFileSizeLimit +
                             ",singleFileSizeLimit = " + singleFileSizeLimit +
                             ",fileCountLimit = " + fileCountLimit);

            if(string.IsNullOrEmpty(cacheDirPath))
            {
                AppsLogger.Log("cachePath is empty");
                return false;
            }
            if(!Directory.Exists(cacheDirPath))
            {
                AppsLogger.Log("cachePath is not exist");

                try
                {
                    Directory.CreateDirectory(cacheDirPath);
                }
                catch (Exception e)
                {
                    AppsLogger.Log("Create directory failed!!! " + e.Message);
                    return false;
                }
            }

            this.cacheDirPath = cacheDirPath;

            cacheFilePath = this.cacheDirPath  + "/" + CACHE_FILE_NAME;

            bool bExist = false;

            if (File.Exists(cacheFilePath))
            {
                AppsLogger.Log("cacheFile exist");

                if(LoadCacheInfo())
                {
                    AppsLogger.Log("cache data exist");

                    // All three limits must equal the stored ones for the record to be reused, so
                    // slot numbering and eviction keep the limits the record was built with.
                    if(totalFileSizeLimit == cacheInfo.totalFileSizeLimit && singleFileSizeLimit == cacheInfo.singleFileSizeLimit && fileCountLimit == cacheInfo.fileCountLimit)
                    {
                        AppsLogger.Log("cache data valid");
                        bExist = true;
                    }
                    else
                    {
                        AppsLogger.Log("cache data init info changed");
                        bExist = false;
                    }
                }
            }

            if(!bExist)
            {
                AppsLogger.Log("cache data is not exist or valid");
                try
                {
                    // File.Create truncates any existing record to an empty file. An empty file
                    // has no end marker and fails LoadCacheInfo until a save writes it.
                    using (FileStream fs = File.Create(cacheFilePath))
                    {

                    }
                    cacheInfo.totalFileSizeLimit = totalFileSizeLimit ;
                    cacheInfo.singleFileSizeLimit = singleFileSizeLimit;
                    cacheInfo.fileCountLimit = fileCountLimit;
                    cacheInfo.tailOfFileIndex = 0;
                    cacheInfo.headOfFileIndex = 0;
                }
                catch (Exception e)
                {
                    AppsLogger.Log("Create hash file failed!!! " + e.Message);
                    return false;
                }
            }
            return true;
        }

        public void AddImage(string appId, string url, bool save = false)
        {
            AppsLogger.Log("");

            if(bInit == false)
            {
                AppsLogger.Log("AppImageCacheManagerPlus has not init. just return.");
                return;
            }

            if(!string.IsNullOrEmpty(url))
            {
                AppsLogger.Log("");

                if (string.IsNullOrEmpty(GetCachedImagePath(appId, url)))
                {
                    AppsLogger.Log("GetCachedImagePath() Is NullOrEmpty");

                    if(save)
                    {
                        AddSingleImage(appId, url, save);
                    }
                    else
                    {
                        if(!imageUrlList.ContainsKey(appId))
                        {
                            imageUrlList.Add(appId, url);
                        }
                    }
                }
            }
        }

        public void AddSingleImage(string appId, string url, bool save)
        {
            AppsLogger.Log("");

            if(bInit == false)
            {
                AppsLogger.Log("AppImageCacheManagerPlus has not init. just return.");
                return;
            }

            addImageTaskCount++;

            Task.Run(() =>
            {
                AppsLogger.Log("wait for lock");
                lock(threadLock)
                {
                    AppsLogger.Log("get lock");
                    try
                    {
                        // The slot file is named from the tail; for example, tail 7 gives
                        // "<dir>/7.jpg", overwriting whatever image held that slot before.
                        string fileName = cacheDirPath + "/" + cacheInfo.tailOfFileIndex + IMAGE_POSTFIX;

                        AppsLogger.Log("fileName = " + fileName);
                        imageBuffer = new ImageBuffer(url);
                        imageBuffer.SaveToFile(fileName);

                        // CheckFileSize returns true only after it has deleted an oversize file,
                        // so this branch runs only for images within singleFileSizeLimit. An
                        // oversize image leaves the record and the tail unchanged.
                        if(CheckFileSize(fileName) == false)
                        {
                            //delete old image if exist
                            if(cacheInfo.objectDict.ContainsKey(appId))
                            {
                                // The app's previous slot file is deleted and its entry dropped,
                                // so each appId keeps a single slot.
                                JsonData jsObj = JsonMapper.ToObject(cacheInfo.objectDict[appId]);
                                AppsLogger.Log("jsObj.ToString() = " + jsObj);
                                if(jsObj != null && jsObj["fileName"] != null)
                                {
                                    string oldImageFile = cacheDirPath + "/" + jsObj["fileName"]?.ToString() + IMAGE_POSTFIX;

                                    if (File.Exists(oldImageFile))
                                    {
                                        File.Delete(oldImageFile);
                                    }
                                }
                                cacheInfo.objectDict.Remove(appId);
                            }

                            //delete old value if fileName exist
                            foreach (KeyValuePair<string, string> oldItem in cacheInfo.objectDict)
                            {
                                // When the ring has wrapped onto a slot that another app still
                                // holds, that app's entry is removed, because its file was just
                                // overwritten. The break matters: removing an entry during foreach
                                // makes the next MoveNext throw, and at most one entry can hold a
                                // given slot.
                                JsonData oldObj = JsonMapper.ToObject(oldItem.Value);
                                if(oldObj != null && oldObj["fileName"] != null && oldObj["fileName"].ToString() == cacheInfo.tailOfFileIndex.ToString())
                                {
                                    AppsLogger.Log("another file with same value, need to remove, cacheInfo.currentCount = " + cacheInfo.tailOfFileIndex);
                                    cacheInfo.objectDict.Remove(oldItem.Key);
                                    break;
                                }
                            }
                            //add image and url info in hashtable
                            if(!cacheInfo.objectDict.ContainsKey(appId))
                            {
                                // The app's own entry was removed above, so the ContainsKey check
                                // normally lets this run.
                                JsonData obj = new JsonData();
                                obj.Add("url", url);
                                obj.Add("fileName", cacheInfo.tailOfFileIndex.ToString());

                                AppsLogger.Log("obj.toString() = " + obj);

                                cacheInfo.objectDict.Add(appId, obj?.ToString());

                                // Advances and wraps the ring; with a limit of 2000, tail 1999
                                // becomes 2000 and is reset to 0.
                                cacheInfo.tailOfFileIndex++;
                                if(cacheInfo.tailOfFileIndex >= cacheInfo.fileCountLimit)//tail ++ to next document
                                {
                                    cacheInfo.tailOfFileIndex = 0;
                                }

                                // Eviction is checked after each image added here, while the lock
                                // is still held.
                                CheckDirectorySize();
                            }
                        }

                        if(save)
                        {
                            AppsLogger.Log("need to save cache info");
                            // With save true, the record is written inside the same lock, so it
                            // matches the state just built.
                            SaveCacheInfoDirectly();
                        }
                        // The counter is lowered on both the normal and the exception path,
                        // including the oversize case, so SaveCacheInfo's wait can end.
                        addImageTaskCount--;

                    }
                    catch (Exception e)
                    {
                        AppsLogger.E("exception: " + e.Message);
                        addImageTaskCount--;
                    }
                    AppsLogger.Log("release lock");
                }
            });
        }

        public void AddImageList()
        {
            AppsLogger.Log("");

            if(bInit == false)
            {
                AppsLogger.Log("AppImageCacheManagerPlus has not init. just return.");
                return;
            }

            AddImageList(new Dictionary<string, string>(imageUrlList), true);
        }

        private void AddImageList(Dictionary<string, string> urlList, bool save)
        {
            AppsLogger.Log("urlList.Count = " + urlList.Count);

            if(urlList.Count == 0)
            {
                AppsLogger.Log("no image needs do cache, just return");
                return;
            }


            Task.Run(() =>
            {
                AppsLogger.Log("wait for lock");
                lock(threadLock)
                {
                    AppsLogger.Log("get lock");
                    try
                    {
                        foreach (KeyValuePair<string, string> item in urlList)
                        {
                            string appId = item.Key;
                            AppsLogger.Log("appId = " + appId);
                            if(!cacheInfo.objectDict.ContainsKey(appId))
                            {
                                string url = item.Value;

                                AppsLogger.Log("url = " + url);

                                string fileName = cacheDirPath + "/" + cacheInfo.tailOfFileIndex + IMAGE_POSTFIX;
                                AppsLogger.Log("fileName = " + fileName);
                                // A URL that fails is left out of the record; the rest of the
                                // batch and the save go on.
                                try
                                {
                                    imageBuffer = new ImageBuffer(url);
                                    imageBuffer.SaveToFile(fileName);
                                }
                                catch (Exception e)
                                {
                                    AppsLogger.E("exception: " + e.Message);
                                    continue;
                                }
                                AppsLogger.Log("SaveToFile end");
                                // Same wrap handling as in AddSingleImage: an entry still pointing
                                // at the overwritten slot is dropped, and the break keeps the
                                // enumeration valid.
                                foreach (KeyValuePair<string, string> oldItem in cacheInfo.objectDict)
                                {
                                    JsonData oldObj = JsonMapper.ToObject(oldItem.Value);
                                    if(oldObj != null && oldObj["fileName"] != null && oldObj["fileName"].ToString() == cacheInfo.tailOfFileIndex.ToString())
                                    {
                                        cacheInfo.objectDict.Remove(oldItem.Key);
                                        break;
                                    }
                                }
                                //add image and url info in hashtable

                                JsonData obj = new JsonData();
                                obj.Add("url", url);
                                obj.Add("fileName", cacheInfo.tailOfFileIndex.ToString());

                                AppsLogger.Log("obj.toString() = " + obj);

                                cacheInfo.objectDict.Add(appId, obj?.ToString());

                                // Wraps exactly as in AddSingleImage, so a batch longer than
                                // fileCountLimit reuses slots from 0 and evicts entries from
                                // earlier in the same batch.
                                cacheInfo.tailOfFileIndex++;
                                AppsLogger.Log("tailOfFileIndex = " + cacheInfo.tailOfFileIndex);
                                if(cacheInfo.tailOfFileIndex >= cacheInfo.fileCountLimit)//tail ++ to next document
                                {
                                    cacheInfo.tailOfFileIndex = 0;
                                }
                            }
                        }

                        CheckDirectorySize();

                        if(save)
                        {
                            AppsLogger.Log("need to save cache info");
                            SaveCacheInfoDirectly();
                        }
                    }
                    catch (Exception e)
                    {
                        AppsLogger.E("exception: " + e.Message);
                    }
                    AppsLogger.Log("release lock");
                }
            });
        }

        public void SaveCacheInfo()
        {
            AppsLogger.Log("");


            int checkCount = 60;
            Task.Run(() =>
            {
                while (addImageTaskCount > 0 && checkCount > 0)
                {
                    global::System.Threading.Thread.Sleep(1000); //ms
                    AppsLogger.Log("addImageTaskCount = " + addImageTaskCount + ", count = " + checkCount);
                    checkCount--;
                }
                lock(threadLock)
                {
                    SaveCacheInfoDirectly();
                }
                AppsLogger.Log("");
            });
        }

        private void SaveCacheInfoDirectly()
        {
            AppsLogger.Log("");

            string cacheInfoString = JsonSerializer.Serialize(cacheInfo, new JsonSerializerOptions { IncludeFields = true });
            cacheInfoString += SAFE_END;
            File.WriteAllText(cacheFilePath, cacheInfoString);
            AppsLogger.Log("");
        }

        public bool IsExistOrInUrllist(string appId, string url)
        {
            AppsLogger.Log("");

            if(bInit == false)
            {
                AppsLogger.Log("AppImageCacheManagerPlus has not init. just return.");
                return false;
            }

            if(!string.IsNullOrEmpty(GetCachedImagePath(appId, url)))
            {
                AppsLogger.Log("Exist in cache path");
                return true;
            }
            else if(imageUrlList.ContainsKey(appId))
            {
                AppsLogger.Log("Exist in url list");
                return true;
            }
            else
            {
                AppsLogger.Log("Doesn't exit");
                return false;
            }
        }

        public string GetCachedImagePath(string appId, string url)
        {
            AppsLogger.Log("appId = " + appId + ",url = " + url);
            
            if (bInit == false)
            {
                AppsLogger.Log("AppImageCacheManagerPlus has not init. just return.");
                return null;
            }

            string cachedUrl = null;
            if(cacheInfo != null && cacheInfo.objectDict != null && cacheInfo.objectDict.ContainsKey(appId))
            {
                JsonData jsObj = JsonMapper.ToObject(cacheInfo.objectDict[appId]);
                AppsLogger.Log("jsObj.ToString() = " + jsObj);
                if(jsObj != null)
                {
                    string fileName = jsObj["fileName"]?.ToString();

                    string urlSaved = jsObj["url"]?.ToString();

                    // When the requested URL differs from the saved one, the entry and its file
                    // are dropped, so the File.Exists check below finds nothing and null is
                    // returned, which lets AddImage fetch the new URL. An empty saved URL skips
                    // this, and the path is still returned.
                    if(!string.IsNullOrEmpty(urlSaved) && !url.Equals(urlSaved))
                    {
                        AppsLogger.E("urlSaved exists, but it has changed");
                        lock(threadLock)
                        {
                            DeleteSingleImage(appId, urlSaved);
                        }
                    }

                    cachedUrl = cacheDirPath + "/" + fileName + IMAGE_POSTFIX;

                    if (!File.Exists(cachedUrl))//check if the file exist
                    {
                        AppsLogger.E("File not exist!!!");
                        cachedUrl = null;
                    }
                }
            }

            AppsLogger.Log("cachedUrl = " + cachedUrl);
            return cachedUrl;
        }

        private bool LoadCacheInfo()
        {
            AppsLogger.Log("");

            try
            {
                string cacheInfoString = File.ReadAllText(cacheFilePath);
                if (cacheInfoString.EndsWith(SAFE_END))
                {
                    // TrimEnd removes any trailing characters from the marker's letter set, not
                    // the exact string. Serializer output ends with '}', so trimming stops at that
                    // brace.
                    cacheInfoString = cacheInfoString.TrimEnd(SAFE_END.ToCharArray());
                    // The same text is parsed twice: JsonNode supplies the numeric fields and
                    // JsonDocument supplies the dictionary entries.
                    JsonObject jsonObject = JsonNode.Parse(cacheInfoString).AsObject();
                    using (JsonDocument document = JsonDocument.Parse(cacheInfoString))
                    {
                        var root = document.RootElement;
                        var jsonNode = root.GetProperty("objectDict");

                        var enumerator = jsonNode.EnumerateObject();
                        while (enumerator.MoveNext())
                        {
                            var property = enumerator.Current;
                            // Each value is a JSON string element, and ToString on it yields the
                            // unescaped text, which matches the JSON text first stored by the add
                            // methods.
                            cacheInfo.objectDict.Add(property.Name, property.Value.ToString());
                        }
                    }
                    // A missing field gives null, so int.Parse throws, the catch logs it and false
                    // is returned; dictionary entries already added stay in memory.
                    cacheInfo.singleFileSizeLimit = int.Parse(jsonObject["singleFileSizeLimit"]?.ToFullString(), CultureInfo.InvariantCulture);
                    cacheInfo.totalFileSizeLimit = int.Parse(jsonObject["totalFileSizeLimit"]?.ToFullString(), CultureInfo.InvariantCulture);
                    cacheInfo.fileCountLimit = int.Parse(jsonObject["fileCountLimit"]?.ToFullString(), CultureInfo.InvariantCulture);
                    cacheInfo.tailOfFileIndex = int.Parse(jsonObject["tailOfFileIndex"]?.ToFullString(), CultureInfo.InvariantCulture);
                    cacheInfo.headOfFileIndex = int.Parse(jsonObject["headOfFileIndex"]?.ToFullString(), CultureInfo.InvariantCulture);
                    return true;
                }
            }
            catch (Exception e)
            {
                AppsLogger.E("LoadCacheInfo failed, exception = " + e.Message);
            }
            return false;
        }

        private bool CheckFileSize(string fileName)
        {
            AppsLogger.Log("");

            FileInfo fi = new FileInfo(fileName);
            AppsLogger.Log("fi.Length = " + fi.Length);
            if (fi.Length > cacheInfo.singleFileSizeLimit)
            {
                AppsLogger.Log("filesize exceed limitation, delete");
                File.Delete(fileName);
                return true;
            }
            return false;
        }

        private bool CheckDirectorySize()
        {
            AppsLogger.Log("");

            DirectoryInfo dirInfo = new DirectoryInfo(cacheDirPath);
            long size = 0;
            foreach (FileInfo file in dirInfo.GetFiles())
                size += file.Length;
            AppsLogger.Log("total size =" + size);
            if (size > cacheInfo.totalFileSizeLimit)
            {
                DeleteOldImages();
                return true;
            }
            return false;
        }

        private void DeleteOldImages()
        {
            AppsLogger.Log("this.cacheInfo.objectDict.Count = " + cacheInfo.objectDict.Count);

            int fileCount = cacheInfo.objectDict.Count;
            // Integer division: 23 entries give 4 deletions; 3 entries give 0, which is raised to
            // 1 below.
            int deleteCount = fileCount/5; //delete files 20%
            if (deleteCount == 0)
            {
                deleteCount = 1;
            }
            AppsLogger.Log("fileCount = " + fileCount + ", deleteCount = " + deleteCount + ", headOfFileIndex = " + cacheInfo.headOfFileIndex);

            Int32 index = cacheInfo.headOfFileIndex;
            //delete files
            List<string> deletedFileList = new List<string>();
            int checkedCount = 0;
            // At most fileCountLimit slots are visited, so gaps and missing files end the walk
            // after one full lap. For example, with limit 2000 and head 1998, the walk visits
            // 1998, 1999, then 0 onward.
            while (deleteCount > 0 && checkedCount < cacheInfo.fileCountLimit)
            {
                string fileName = cacheDirPath + "/" + index + IMAGE_POSTFIX;
                if (File.Exists(fileName))
                {
                    File.Delete(fileName);
                    deletedFileList.Add(index.ToString());
                    deleteCount--;
                }
                index++;
                if (index >= cacheInfo.fileCountLimit)
                {
                    index = 0;
                }
                checkedCount++;
            }

            //delete hash values
            if(deletedFileList.Count > 0)
            {
                // The head moves to the slot after the last one visited. When nothing was deleted,
                // it stays where it was.
                cacheInfo.headOfFileIndex = index;

                List<string> deletedOriFileList = new List<string>();
                // Keys are collected first and removed in a second loop, because the dictionary
                // cannot change while it is being enumerated.
                foreach (KeyValuePair<string, string> item in cacheInfo.objectDict)
                {
                    JsonData jsObj = JsonMapper.ToObject(item.Value);
                    if(jsObj != null && jsObj["fileName"] != null)
                    {
                        string fileName = jsObj["fileName"].ToString();
                        if(deletedFileList.Contains(fileName))
                        {
                            AppsLogger.Log("need deleted fn = " + fileName);
                            deletedOriFileList.Add(item.Key);
                        }
                    }
                }

                AppsLogger.Log("deletedOriFileList.Count = " + deletedOriFileList.Count);

                foreach(string key in deletedOriFileList)
                {
                    AppsLogger.Log("remove from dic, key = " + key);
                    cacheInfo.objectDict.Remove(key);
                }

                AppsLogger.Log("after delete, cacheInfo.objectDict.Count = " + cacheInfo.objectDict.Count);
            }
        }

        public void DeleteCacheFile(string cachePath)
        {
            AppsLogger.Log("cachePath = " + cachePath);
            if(bInit == false)
            {
                AppsLogger.Log("AppImageCacheManagerPlus has not init. just return.");
                return;
            }

            if(string.IsNullOrEmpty(cachePath))
            {
                AppsLogger.Log("cachePath is empty");
                return;
            }
            if(Directory.Exists(cachePath))
            {
                AppsLogger.Log("cachePath exists");

                try
                {
                    if (File.Exists(cachePath + "/" + CACHE_FILE_NAME))
                    {
                        ClearCacheInfo();

                        RemoveFolderFiles(cachePath);

                        AppsLogger.Log("cachePath is deleted");
                    }
                }
                catch (Exception e)
                {
                    AppsLogger.Log("Create directory failed!!! " + e.Message);
                }
            }
        }

        public void ClearImageList()
        {
            AppsLogger.Log("");

            if(bInit == false)
            {
                AppsLogger.Log("AppImageCacheManagerPlus has not init. just return.");
                return;
            }

            imageUrlList.Clear();
        }

        public void ClearAll()
        {
            AppsLogger.Log("");

            if(bInit == false)
            {
                AppsLogger.Log("AppImageCacheManagerPlus has not init. just return.");
                return;
            }

            Task.Run(() =>
            {
                AppsLogger.Log("wait for lock");
                lock (threadLock)
                {
                    AppsLogger.Log("get lock, cacheInfo = " + cacheInfo?.ToString());
                    try
                    {
                        //clear hashtable
                        if (cacheInfo != null && cacheInfo.objectDict != null)
                        {
                            AppsLogger.Log("before delete hash values");
                            cacheInfo.objectDict.Clear();
                            cacheInfo.tailOfFileIndex = 0;
                            cacheInfo.headOfFileIndex = 0;

                            AppsLogger.Log("after delete file and hash values");

                        }
                        SaveCacheInfoDirectly();

                    }
                    catch (Exception e)
                    {
                        AppsLogger.Log("exception: " + e.Message);
                    }
                    AppsLogger.Log("release lock");
                }
            });
        }

        private void ClearCacheInfo()
        {
            AppsLogger.Log("");

            try
            {
                //clear hashtable
                if (cacheInfo != null && cacheInfo.objectDict != null)
                {
                    AppsLogger.Log("before delete hash values");
                    cacheInfo.objectDict.Clear();
                    cacheInfo.tailOfFileIndex = 0;
                    cacheInfo.headOfFileIndex = 0;

                    AppsLogger.Log("after delete file and hash values");
                }
            }
            catch (Exception e)
            {
                AppsLogger.Log("exception: " + e.Message);
            }
        }

        public void RemoveFolderFiles(string path)
        {
            AppsLogger.Log("path = " + path);
            if(bInit == false)
            {
                AppsLogger.Log("AppImageCacheManagerPlus has not init. just return.");
                return;
            }

            try
            {
                if (Directory.Exists(path))
                {
                    AppsLogger.Log("Path exist, Delete inside files.");
                    DirectoryInfo dirInfo = new DirectoryInfo(path);
                    foreach (FileSystemInfo i in dirInfo.GetFileSystemInfos())
                    {
                        if (i is DirectoryInfo)
                        {
                            AppsLogger.Log("i.FullName = " + i.FullName);
                            RemoveFolderFiles(i.FullName);
                        }
                        else
                        {
                            AppsLogger.Log("Delete file.");
                            File.Delete(i.FullName);
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                AppsLogger.Log("RemoveFolderFiles Exception. " + exception.Message);
            }
            AppsLogger.Log("release lock");
        }

        public void DeleteSingleImage(string appId, string url)
        {
            AppsLogger.Log("appId =" + appId + ", url = " + url);

            if(bInit == false)
            {
                AppsLogger.Log("AppImageCacheManagerPlus has not init. just return.");
                return;
            }

            if (!string.IsNullOrEmpty(url) && cacheInfo != null && cacheInfo.objectDict != null && cacheInfo.objectDict.ContainsKey(appId))
            {
                JsonData jsObj = JsonMapper.ToObject(cacheInfo.objectDict[appId]);
                if(jsObj != null && jsObj["fileName"] != null)
                {
                    string imageFileName = cacheDirPath + "/" + jsObj["fileName"]?.ToString() + IMAGE_POSTFIX;
                    AppsLogger.Log("imageFileName = " + imageFileName);
                    // The entry is removed even when its file is already gone, so the app can be
                    // cached again.
                    if (File.Exists(imageFileName))
                    {
                        AppsLogger.Log("before deleting file");
                        File.Delete(imageFileName);
                    }
                    cacheInfo.objectDict.Remove(appId);
                }

            }
        }
    }
}
