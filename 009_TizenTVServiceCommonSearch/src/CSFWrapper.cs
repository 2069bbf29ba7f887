/*
 * Runs keyword searches over the media on attached USB drives through a ContentAgent, turns the
 * results into CSFModel items in the shared CSFCollection, and fetches thumbnails for them.
 * RequestData resets the collection and starts a scan of one drive at a time. CSFCallback reads
 * each batch of results, notifies CSFDataCB listeners, and chains the next drive's request once a
 * drive reports its scan complete. Requests carry a random id so late callbacks from an older
 * search are ignored. RequestThumbnail and OnThumbnailCallback use an item's index to find it
 * again in CSFCollection.allCollection and attach a cached JPEG path.
 */
using Tizen.TV.Multimedia.ContentService;
using Tizen.TV.Service.CommonSearch;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using global::System.Threading.Tasks;

namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// Singleton reached through Instance; the private constructor keeps callers from making a
    /// second copy with its own agent and request state.
    /// </summary>
    public class CSFWrapper
    {
        /// <summary>
        /// Receives the shared collection and one of the DataUpdateType strings telling why it is
        /// being delivered.
        /// </summary>
        public delegate void CSFDataDelegate(CSFCollection csfCollection, string updateType);

        /// <summary>
        /// String tags passed to CSFDataCB: the first after each batch of search results, the
        /// second after a drive removal has filtered the collection.
        /// </summary>
        public static class DataUpdateType
        {
            public const string REQUEST_DATA_REAY = "REQUEST_DATA_REAY";

            public const string STORAGE_REMOVED = "STORAGE_REMOVED";
        }

        /// <summary>
        /// Directory that holds generated thumbnails, named by item index; Init creates it if it is
        /// absent.
        /// </summary>
        public const string CSFCachePath = @"/home/owner/apps_rw/com.quavilor.tv.searchall/shared/trusted/CSFCache/";

        /// <summary>
        /// Listener for collection updates; it is invoked from the content agent's callback and
        /// from the drive-removal handler, so it can run on whichever thread those use.
        /// </summary>
        public CSFDataDelegate CSFDataCB;

        /// <summary>
        /// One agent is reused for every drive; each new request disconnects it first.
        /// </summary>
        private ContentAgent conAgent = new ContentAgent();

        static public CSFWrapper Instance = new CSFWrapper();

        /// <summary>
        /// Position in CSFStorage.Instance.USBList of the drive being scanned; it grows as drives
        /// finish and is reset only when RequestData is called with newRequest true.
        /// </summary>
        private int reqUSBIndex = 0;

        /// <summary>
        /// Id of the current search, passed to the agent as user data; callbacks whose user data
        /// differs are dropped.
        /// </summary>
        private int reqID = -1;

        /// <summary>
        /// Next index to give an item that CSFCollection accepts; the index also names the item's
        /// thumbnail file and finds it again in allCollection.
        /// </summary>
        private int itemIndex = 0;

        /// <summary>
        /// Static lock so the disconnect and new request in RequestDataByUSB do not interleave
        /// between the caller's thread and the follow-up task.
        /// </summary>
        private static object requestLocker = new object();

        /// <summary>
        /// Last keyword passed to RequestData.
        /// </summary>
        private string keyword = "";

        private bool initialized = false;

        private CSFWrapper()
        {
        }

        /// <summary>
        /// Safe to call repeatedly: only the first call hooks drive removal, starts storage and the
        /// thumbnail adapter, and prepares the cache directory.
        /// </summary>
        public void Init()
        {
            if(initialized)
            {
                SearchLogger.Log("CSFWrapper has been initialized!");
                return;
            }
            SearchLogger.Log("");
            // Registered before CSFStorage.Init so a removal seen during start-up still reaches
            // OnUsbRemove.
            CSFStorage.Instance.OnUsbRemove = OnUsbRemove;
            CSFStorage.Instance.Init();
            SearchLogger.Log("");
            int ret = ThumbnailAdapter.Init();
            SearchLogger.Log("ThumbnailAdapter init ret = " + ret);
            // A failure to create the directory is only logged; initialization still completes,
            // and later thumbnail writes there may fail.
            if (!Directory.Exists(CSFCachePath))
            {
                SearchLogger.Log("CSFCachePath is not exist");
                try
                {
                    Directory.CreateDirectory(CSFCachePath);
                }
                catch (Exception e)
                {
                    SearchLogger.Log("Create directory failed!!! " + e.Message);
                }
            }
            initialized = true;
        }

        /// <summary>
        /// Drops the agent's connection, which stops results for the running search from arriving.
        /// </summary>
        public void Clear()
        {
            conAgent.Disconnect();
        }

        /// <summary>
        /// Starts a search and returns its id, or -1 when no USB drive is present. It calls Init
        /// itself, so callers need not call it first.
        /// </summary>
        public int RequestData(string keyword, bool newRequest = true)
        {
            Init();
            SearchLogger.Log("keyword = " + keyword);
            // Pending thumbnails belong to the previous result set, so they are cancelled before
            // the collection is emptied.
            ThumbnailAdapter.RequestCancelAll();
            CSFCollection.Instance.Clear();
            // The collection first gets the previous id; if no drive is found, it keeps that id
            // while the method returns -1.
            CSFCollection.Instance.ReqID = reqID;
            // With newRequest false, the search resumes from the drive reqUSBIndex already points
            // at instead of the first one.
            if (newRequest)
            {
                reqUSBIndex = 0;
            }
            itemIndex = 0;
            SearchLogger.Log("USB Count = " + CSFStorage.Instance.USBList.Count);
            if (CSFStorage.Instance.USBList.Count == 0)
            {
                return -1;
            }
            // A random id from 0 to 99,999,998 tells this search apart from earlier ones in
            // CSFCallback; it is stored before the request so the first callback already matches.
            reqID = (new Random()).Next(0, 99999999);
            CSFCollection.Instance.ReqID = reqID;
            SearchLogger.Log("reqID = " + reqID);
            this.keyword = keyword;
            RequestDataByUSB(keyword, reqID);
            return reqID;
        }

        /// <summary>
        /// Asks the agent for media on the drive at reqUSBIndex whose content matches the keyword.
        /// Results arrive asynchronously in CSFCallback with reqID as the user-data pointer. An
        /// index past the end of USBList throws and is only logged.
        /// </summary>
        private void RequestDataByUSB(string keyword, int reqID)
        {
            try
            {
                SearchLogger.Log("USBIndex = " + reqUSBIndex);

                GeneralParam param = new GeneralParam();
                param.SourceName = "SOURCE_MSC";
                SearchLogger.Log("MountPath = " + CSFStorage.Instance.USBList[reqUSBIndex].MountPath);
                param.ScanPath = CSFStorage.Instance.USBList[reqUSBIndex].MountPath;
                param.SortCategory = "CATEGORY-KEYWORD-SEARCH1";
                param.KeyWord = keyword;
                // Disconnecting first ends any request still open on the shared agent, so results
                // from two drives do not mix.
                lock(requestLocker)
                {
                    SearchLogger.Log("Disconnect last request. ");
                    conAgent.Disconnect();
                    ErrorCode errorCode = conAgent.RequestList(param, CSFCallback, new IntPtr(reqID));
                    SearchLogger.Log("errorCode = " + errorCode);
                }
            }
            catch (Exception ex)
            {
                SearchLogger.Log("ex.Message = " + ex.Message);
            }
        }

        /// <summary>
        /// Handles agent events for a request. For result lists it sets a 40-by-1 page, reads every
        /// item, skips types that are already full, builds a CSFModel and adds it to the
        /// collection. It then notifies listeners and, when nHandle is 0, queues the next drive. It
        /// returns true except when nothing is handled.
        /// </summary>
        public bool CSFCallback(IntPtr pUserData, AgentHandle agent, EventType eventType, int nHandle, string szData)
        {
            SearchLogger.Log("eventType:" + eventType);
            SearchLogger.Log("nHandle:" + nHandle + " =====>>>>> nHandle == 1 : scan not complete ; nHandle == 0 : scan complete");
            // The id comes back through the pointer; a callback from a search replaced by a newer
            // RequestData is acknowledged but not read.
            if (reqID != pUserData.ToInt32())
            {
                SearchLogger.Log("reqID not match reqID = " + reqID + ", pUserData = " + pUserData);
                return true;
            }
            switch (eventType)
            {
                case EventType.CSF_EVENT_TYPE_REQUEST_LIST:
                
                    {
                        PageParam page = new PageParam();
                        page.Mask = (int) CSFPageStyle.CSF_USER_STYLE_DEVICE_TYPE;
                        page.Column = 40;
                        page.Row = 1;
                        page.NeedPadding = false;
                        page.GroupIndex = -1;
                        page.Order = PageOrder.CSF_REQUEST_ORDER_RESPONSE;
                        conAgent.SetPageStyle(page);
                        SearchLogger.E("conAgent.ItemCount = " + conAgent.ItemCount);
                        // Each item is selected with MoveToIndex before its fields are read, since
                        // GetItemValue reads from the current position.
                        for (int i = 0; i < conAgent.ItemCount; i++)
                        {
                            conAgent.MoveToIndex(i);
                            int type = 0;
                            conAgent.GetItemValue((int)CSFItemData.CSF_ITEM_DATA_TYPE_MEDIA_TYPE, ref type);

                            ItemMediaType itemType = ConvertMediaType(type);
                            bool isMaxItem = false;
                            // Caps are compared with ==, so once a type's list reaches its limit,
                            // every later item of that type in this drive is skipped while other
                            // types still fill.
                            if (itemType == ItemMediaType.ITEM_MEDIA_TYPE_MUSIC &&
                                CSFCollection.Instance.musicCollection.Count == CommonDefine.UIFW_SEARCH_MAX_DISPLAY_COUNT_MUSIC)
                            {
                                SearchLogger.Log("Type " + type + " has " + CommonDefine.UIFW_SEARCH_MAX_DISPLAY_COUNT_MUSIC + " items, skip");
                                isMaxItem = true;
                            }
                            if (itemType == ItemMediaType.ITEM_MEDIA_TYPE_VIDEO &&
                                CSFCollection.Instance.videoCollection.Count == CommonDefine.UIFW_SEARCH_MAX_DISPLAY_COUNT_VIDEO)
                            {
                                SearchLogger.Log("Type " + type + " has " + CommonDefine.UIFW_SEARCH_MAX_DISPLAY_COUNT_VIDEO + " items, skip");
                                isMaxItem = true;
                            }
                            // Plain and VR photos share one cap, because both are counted in
                            // photoCollection.
                            if ((itemType == ItemMediaType.ITEM_MEDIA_TYPE_PHOTO ||
                                itemType == ItemMediaType.ITEM_VR_PHOTO) &&
                                CSFCollection.Instance.photoCollection.Count == CommonDefine.UIFW_SEARCH_MAX_DISPLAY_COUNT_PHOTO)
                            {
                                SearchLogger.Log("Type " + type + " has " + CommonDefine.UIFW_SEARCH_MAX_DISPLAY_COUNT_PHOTO + " items, skip");
                                isMaxItem = true;
                            }
                            if (isMaxItem)
                            {
                                continue;
                            }

                            // thumbnailReqDone starts false; OnThumbnailCallback sets it once a
                            // thumbnail succeeds or fails.
                            CSFModel csfModel = new CSFModel();
                            csfModel.mediaType = type;
                            csfModel.itemMediaType = itemType;
                            csfModel.thumbnailReqDone = false;

                            conAgent.GetItemValue((int)CSFItemData.CSF_ITEM_DATA_TYPE_TITLE, ref csfModel.title);
                            conAgent.GetItemValue((int)CSFItemData.CSF_ITEM_DATA_TYPE_FILE_PATH, ref csfModel.filePath);
                            conAgent.GetItemValue((int)CSFItemData.CSF_ITEM_DATA_TYPE_WIDTH, ref csfModel.width);
                            conAgent.GetItemValue((int)CSFItemData.CSF_ITEM_DATA_TYPE_HEIGHT, ref csfModel.height);
                            conAgent.GetItemValue((int)CSFItemData.CSF_ITEM_DATA_TYPE_ID_CSF, ref csfModel.idCSF);
                            conAgent.GetItemValue((int)CSFItemData.CSF_ITEM_DATA_TYPE_FORMAT, ref csfModel.format);

                            conAgent.GetItemValue((int)CSFItemData.CSF_ITEM_DATA_TYPE_FILE_PATH_SORT_STR, ref csfModel.pathSort);

                            conAgent.GetItemValue((int)CSFItemData.CSF_ITEM_DATA_TYPE_ARTIST, ref csfModel.artist);
                            conAgent.GetItemValue((int)CSFItemData.CSF_ITEM_DATA_TYPE_ALBUM, ref csfModel.album);
                            conAgent.GetItemValue((int)CSFItemData.CSF_ITEM_DATA_TYPE_GENRE, ref csfModel.genre);
                            conAgent.GetItemValue((int)CSFItemData.CSF_ITEM_DATA_TYPE_SIZE, ref csfModel.size);

                            conAgent.GetItemValue((int)CSFItemData.CSF_ITEM_DATA_TYPE_MODIFIED_DATE, ref csfModel.modifiedDate);
                            conAgent.GetItemValue((int)CSFItemData.CSF_ITEM_DATA_TYPE_MODIFIED_TIME, ref csfModel.modifiedTime);

                            conAgent.GetItemValue((int)CSFItemData.CSF_ITEM_DATA_TYPE_DURATION, ref csfModel.duration);
                            conAgent.GetItemValue((int)CSFItemData.CSF_ITEM_DATA_TYPE_PLAYED_COUNT, ref csfModel.playedCount);
                            // Device name and mount path come from the drive being scanned, so
                            // each item records where it was found.
                            csfModel.deviceName = CSFStorage.Instance.USBList[reqUSBIndex].Name;
                            csfModel.devicePath = CSFStorage.Instance.USBList[reqUSBIndex].MountPath;

                            SearchLogger.E("================start===================");
                            SearchLogger.E("title = " + csfModel.title);
                            SearchLogger.E("filePath = " + csfModel.filePath);
                            SearchLogger.E("width = " + csfModel.width);
                            SearchLogger.E("height = " + csfModel.height);
                            SearchLogger.E("mediaType = " + csfModel.mediaType);
                            SearchLogger.E("itemMediaType = " + csfModel.itemMediaType);
                            SearchLogger.E("idCSF = " + csfModel.idCSF);
                            SearchLogger.E("format = " + csfModel.format);

                            SearchLogger.E("modifiedDate = " + csfModel.modifiedDate);
                            SearchLogger.E("modifiedTime = " + csfModel.modifiedTime);

                            SearchLogger.E("pathLevel = " + csfModel.pathSort);
                            SearchLogger.E("artist = " + csfModel.artist);
                            SearchLogger.E("album = " + csfModel.album);
                            SearchLogger.E("genre = " + csfModel.genre);
                            SearchLogger.E("size = " + csfModel.size);
                            SearchLogger.E("modifiedDate = " + csfModel.modifiedTime);
                            SearchLogger.E("duration = " + csfModel.duration);
                            SearchLogger.E("playedCount = " + csfModel.playedCount);
                            SearchLogger.E("deviceName = " + csfModel.deviceName);
                            SearchLogger.E("devicePath = " + csfModel.devicePath);
                            SearchLogger.E("================end====================");

                            // A missing size (0 or -1) becomes 240 by 240. That keeps the
                            // aspect-ratio division in RequestThumbnail from dividing by zero and
                            // gives a square thumbnail.
                            if (csfModel.width == 0 ||
                                csfModel.height == 0 ||
                                csfModel.width == -1 ||
                                csfModel.height == -1)
                            {
                                csfModel.width = 240;
                                csfModel.height = 240;
                            }
                            // A positive result means the item was stored and gets the next index;
                            // -1 means the collection is full and ends the loop for this batch;
                            // any other value leaves the item out without an index.
                            int ret = CSFCollection.Instance.Add(csfModel);
                            if (ret > 0)
                            {
                                SearchLogger.Log("Add success itemIndex = " + itemIndex);
                                csfModel.index = itemIndex;
                                itemIndex++;
                            }
                            else if (ret == -1)
                            {
                                SearchLogger.E("Add item count exceed limitation");
                                break;
                            }
                            else
                            {
                                SearchLogger.E("Not Add");
                            }
                        }

                        // The drive index moves on only once the drive's scan is complete.
                        // Listeners get the collection after every drive, not only after
                        // the last one.
                        CSFDataCB?.Invoke(CSFCollection.Instance, DataUpdateType.REQUEST_DATA_REAY);
                        if (nHandle == 0)
                        {
                            reqUSBIndex++;
                            SearchLogger.E("this.reqUSBIndex = " + reqUSBIndex);
                            if (reqUSBIndex < CSFStorage.Instance.USBList.Count)
                            {
                                // The next drive is requested on a worker task after a 100 ms
                                // pause rather than from inside the agent's own callback.
                                _ = Task.Run(() =>
                                {
                                    global::System.Threading.Thread.Sleep(100);
                                    RequestDataByUSB(keyword, reqID);
                                });
                            }
                        }
                        break;
                    }
                case EventType.CSF_EVENT_TYPE_EXTRACT_COMPLETE:
                    {
                        SearchLogger.Log("----- CSF_EVENT_TYPE_EXTRACT_COMPLETE: Scan Complete ");
                        break;
                    }
                // Events other than result lists and extract completion still move the drive index
                // forward, without sending a new request.
                default:
                    {
                        SearchLogger.Log("eventType:" + eventType);
                        reqUSBIndex++;
                        break;
                    }
            }

            return true;
        }

        /// <summary>
        /// Called by CSFStorage when a drive goes away: filters the collection and tells listeners
        /// with STORAGE_REMOVED.
        /// </summary>
        public void OnUsbRemove()
        {
            SearchLogger.Log("");
            CSFCollection.Instance.FilterValidData();
            CSFDataCB?.Invoke(CSFCollection.Instance, DataUpdateType.STORAGE_REMOVED);
        }

        /// <summary>
        /// Asks the thumbnail adapter for a JPEG of the item, scaled to a fixed height of
        /// RESULT_ITEM_UNIT_H * 8 with the width kept in proportion. The item's index goes along as
        /// user data, and the result comes back through OnThumbnailCallback.
        /// </summary>
        public void RequestThumbnail(CSFModel csfModel)
        {
            try
            {
                List<String> csfThumbnailPath = new List<String>();
                
                // The file is named after the item index, for example index 7 gives CSFCachePath +
                // "7.jpg", so a new search overwrites files from an earlier one.
                csfThumbnailPath.Add(CSFCachePath + csfModel.index + ".jpg");

                SearchLogger.E("savePath = " + csfThumbnailPath[0]);
                // An old file at the same path is deleted first, so a file there is not left over
                // from an earlier item with the same index.
                if (File.Exists(csfThumbnailPath[0]))
                {
                    File.Delete(csfThumbnailPath[0]);
                }
                // Width is width * H / height with integer division, where H is RESULT_ITEM_UNIT_H
                // * 8. A 1920x1080 item gets 1920 * H / 1080, about 1.78 H rounded down, and the
                // 240x240 default gives a width equal to H.
                ErrorCode errorCode = ThumbnailAdapter.RequestAsyncCheckJpeg(csfModel.filePath, csfModel.itemMediaType, Orientation.ORIENT_0,
                    ExtendDevType.THUMB_STB, csfModel.width * CommonDefine.RESULT_ITEM_UNIT_H * 8 / csfModel.height, CommonDefine.RESULT_ITEM_UNIT_H * 8, 1, false, false, csfThumbnailPath,
                    OnThumbnailCallback, csfModel.index);

                SearchLogger.E("errorCode = " + errorCode);
            }
            catch (Exception ex)
            {
                SearchLogger.Log($"----- error : " + ex);
            }
        }

        /// <summary>
        /// Matches a thumbnail result to its item and records the outcome. It returns false for a
        /// null result or an index outside allCollection, and true otherwise.
        /// </summary>
        private bool OnThumbnailCallback(ThumbnailResult InValue)
        {
            SearchLogger.E("");
            ThumbnailResultType eventCode = ThumbnailResultType.THUMB_FAIL_INTERNAL;
            if (InValue == null)
            {
                SearchLogger.E("InValue is null, return");
                return false;
            }
            else
            {
                eventCode = InValue.Thumb_error_code;
                SearchLogger.E($"eventCode = [{eventCode}]");
                switch (eventCode)
                {
                    case ThumbnailResultType.THUMB_SUCCESS:
                        {
                            // UserData holds the index sent by RequestThumbnail, used here as a
                            // position in allCollection.
                            int index = InValue.UserData;
                            string savePath = InValue.Save_path[0];
                            string oriPath = InValue.Origin_path;

                            SearchLogger.E($"index = [{index}]");
                            SearchLogger.E($"thumPath = [" + savePath + "]");
                            SearchLogger.E($"oriPath = [" + oriPath + "]");

                            try
                            {
                                if (CSFCollection.Instance.allCollection.Count <= index)
                                {
                                    SearchLogger.E("CSFCollection.Instance.allCollection.Count == " + CSFCollection.Instance.allCollection.Count + ", index == " + index
                                        + " !!!, index out of range !!!, return !!!");
                                    return false;
                                }
                                CSFModel csfModel = CSFCollection.Instance.allCollection[index];
                                // Comparing the source path detects an item at that position that
                                // is no longer the one requested, for example after the collection
                                // was rebuilt; the result is then ignored.
                                if (csfModel.filePath != oriPath)
                                {
                                    SearchLogger.E("Path not match!!! filePath = " + csfModel.filePath);
                                    break;
                                }
                                // Only on success does the item get a path, and its ThumbnailCB
                                // fires so the UI can show it.
                                csfModel.thumbnailPath = savePath;
                                csfModel.thumbnailReqDone = true;
                                csfModel.ThumbnailCB?.Invoke(csfModel);
                            }
                            catch (Exception ex)
                            {
                                SearchLogger.Log($"----- eerror : " + ex);
                            }
                            break;
                        }

                    // Both failure codes mark the request done without a path and raise no
                    // callback, so the item is not requested again as still pending.
                    case ThumbnailResultType.THUMB_FAIL_INTERNAL:
                    case ThumbnailResultType.THUMB_FAIL_INVALID:
                        {
                            int index = InValue.UserData;
                            string oriPath = InValue.Origin_path;
                            SearchLogger.E($"index = [{index}]");
                            SearchLogger.E($"oriPath = [" + oriPath + "]");

                            try
                            {
                                if (CSFCollection.Instance.allCollection.Count <= index)
                                {
                                    SearchLogger.E("CSFCollection.Instance.allCollection.Count == " + CSFCollection.Instance.allCollection.Count + ", index == " + index
                                        + " !!!, index out of range !!!, return !!!");
                                    return false;
                                }
                                CSFModel csfModel = CSFCollection.Instance.allCollection[index];
                                if (csfModel.filePath != oriPath)
                                {
                                    SearchLogger.E("Path not match!!! filePath = " + csfModel.filePath);
                                    break;
                                }
                                csfModel.thumbnailReqDone = true;
                            }
                            catch (Exception ex)
                            {
                                SearchLogger.Log($"----- eerror : " + ex);
                            }
                            break;
                        }
                    default:
                        break;
                }
            }
            return true;
        }

        /// <summary>
        /// Maps the agent's numeric media type to ItemMediaType: 2 photo, 3 video, 5 music and 6
        /// OOTF. 15 and 16 become VR photo or VR video only when the TV reports 360 VR support, and
        /// otherwise plain photo or video.
        /// </summary>
        private ItemMediaType ConvertMediaType(int csfType)
        {
            SearchLogger.Log("csfType = " + csfType);
            // Codes with no mapping, including 0 and 1, return -1 cast to ItemMediaType, which
            // matches none of the per-type caps in CSFCallback.
            ItemMediaType itemType = (ItemMediaType)(-1);
            switch (csfType)
            {
                case 2:
                    itemType = ItemMediaType.ITEM_MEDIA_TYPE_PHOTO;
                    break;
                case 3:
                    itemType = ItemMediaType.ITEM_MEDIA_TYPE_VIDEO;
                    break;
                case 5:
                    itemType = ItemMediaType.ITEM_MEDIA_TYPE_MUSIC;
                    break;
                case 6:
                    itemType = ItemMediaType.ITEM_MEDIA_TYPE_OOTF;
                    break;
                case 15:
                    if (TVStatusGetter.Instance.IsSystemInfoKey360vrSupport())
                    {
                        itemType = ItemMediaType.ITEM_VR_PHOTO;
                    }
                    else
                    {
                        itemType = ItemMediaType.ITEM_MEDIA_TYPE_PHOTO;
                    }
                    break;
                case 16:
                    if (TVStatusGetter.Instance.IsSystemInfoKey360vrSupport())
                    {
                        itemType = ItemMediaType.ITEM_VR_VIDEO;
                    }
                    else
                    {
                        itemType = ItemMediaType.ITEM_MEDIA_TYPE_VIDEO;
                    }
                    break;
                default:
                case 0:
                case 1:
                    break;
            }
            SearchLogger.Log("itemType = " + itemType);
            return itemType;
        }
    }
}
