// Stand-in for the TV's media content service (Tizen.TV.Multimedia.ContentService): the USB drives and their media
// files come from the device file's "usbStorage" section ([{"name", "mountPath", "files": [{"title", "path",
// "mediaType", "width", "height", ...}]}]). A list request answers, on the host loop, with the files of the scanned
// drive whose title holds the keyword; thumbnails are the files themselves, copied to the asked path.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Platform;

namespace Tizen.TV.Multimedia.ContentService
{
    public enum ErrorCode
    {
        None = 0,
        InvalidParameter = -1,
    }

    public enum EventType
    {
        CSF_EVENT_TYPE_REQUEST_LIST,
        CSF_EVENT_TYPE_EXTRACT_COMPLETE,
    }

    public enum ItemMediaType
    {
        ITEM_MEDIA_TYPE_PHOTO = 0,
        Image = ITEM_MEDIA_TYPE_PHOTO,
        ITEM_MEDIA_TYPE_VIDEO = 1,
        Video = ITEM_MEDIA_TYPE_VIDEO,
        ITEM_MEDIA_TYPE_MUSIC = 2,
        Audio = ITEM_MEDIA_TYPE_MUSIC,
        ITEM_MEDIA_TYPE_OOTF = 3,
        ITEM_VR_PHOTO = 4,
        ITEM_VR_VIDEO = 5,
        Sns = 6,
    }

    public enum CSFItemData
    {
        CSF_ITEM_DATA_TYPE_MEDIA_TYPE,
        CSF_ITEM_DATA_TYPE_TITLE,
        CSF_ITEM_DATA_TYPE_FILE_PATH,
        CSF_ITEM_DATA_TYPE_WIDTH,
        CSF_ITEM_DATA_TYPE_HEIGHT,
        CSF_ITEM_DATA_TYPE_ID_CSF,
        CSF_ITEM_DATA_TYPE_FORMAT,
        CSF_ITEM_DATA_TYPE_FILE_PATH_SORT_STR,
        CSF_ITEM_DATA_TYPE_ARTIST,
        CSF_ITEM_DATA_TYPE_ALBUM,
        CSF_ITEM_DATA_TYPE_GENRE,
        CSF_ITEM_DATA_TYPE_SIZE,
        CSF_ITEM_DATA_TYPE_MODIFIED_DATE,
        CSF_ITEM_DATA_TYPE_MODIFIED_TIME,
        CSF_ITEM_DATA_TYPE_DURATION,
        CSF_ITEM_DATA_TYPE_PLAYED_COUNT,
    }

    public enum CSFPageStyle
    {
        CSF_USER_STYLE_DEVICE_TYPE = 1,
    }

    public enum PageOrder
    {
        CSF_REQUEST_ORDER_RESPONSE,
    }

    public partial class AgentHandle
    {
    }

    public partial class GeneralParam
    {
        public string SourceName { get; set; }
        public string ScanPath { get; set; }
        public string SortCategory { get; set; }
        public string KeyWord { get; set; }
    }

    public partial class PageParam
    {
        public int Mask { get; set; }
        public int Column { get; set; }
        public int Row { get; set; }
        public bool NeedPadding { get; set; }
        public int GroupIndex { get; set; }
        public PageOrder Order { get; set; }
    }

    public delegate bool ContentAgentCallback(IntPtr userData, AgentHandle agent, EventType eventType, int handle, string data);

    public partial class ContentAgent
    {
        private static readonly Dictionary<CSFItemData, string> keys = new Dictionary<CSFItemData, string>
        {
            { CSFItemData.CSF_ITEM_DATA_TYPE_MEDIA_TYPE, "mediaType" },
            { CSFItemData.CSF_ITEM_DATA_TYPE_TITLE, "title" },
            { CSFItemData.CSF_ITEM_DATA_TYPE_FILE_PATH, "path" },
            { CSFItemData.CSF_ITEM_DATA_TYPE_WIDTH, "width" },
            { CSFItemData.CSF_ITEM_DATA_TYPE_HEIGHT, "height" },
            { CSFItemData.CSF_ITEM_DATA_TYPE_ID_CSF, "id" },
            { CSFItemData.CSF_ITEM_DATA_TYPE_FORMAT, "format" },
            { CSFItemData.CSF_ITEM_DATA_TYPE_FILE_PATH_SORT_STR, "path" },
            { CSFItemData.CSF_ITEM_DATA_TYPE_ARTIST, "artist" },
            { CSFItemData.CSF_ITEM_DATA_TYPE_ALBUM, "album" },
            { CSFItemData.CSF_ITEM_DATA_TYPE_GENRE, "genre" },
            { CSFItemData.CSF_ITEM_DATA_TYPE_SIZE, "size" },
            { CSFItemData.CSF_ITEM_DATA_TYPE_MODIFIED_DATE, "modifiedDate" },
            { CSFItemData.CSF_ITEM_DATA_TYPE_MODIFIED_TIME, "modifiedTime" },
            { CSFItemData.CSF_ITEM_DATA_TYPE_DURATION, "duration" },
            { CSFItemData.CSF_ITEM_DATA_TYPE_PLAYED_COUNT, "playedCount" },
        };

        private List<JObject> items = new List<JObject>();
        private int current;
        private bool connected;

        public int ItemCount => items.Count;

        public ErrorCode RequestList(GeneralParam param, ContentAgentCallback callback, IntPtr userData)
        {
            connected = true;
            string keyword = param.KeyWord ?? "";
            JObject drive = StorageList.Drives().FirstOrDefault(d => (string)d["mountPath"] == param.ScanPath);
            List<JObject> found = (drive?["files"] as JArray ?? new JArray()).OfType<JObject>()
                .Where(f => ((string)f["title"] ?? "").IndexOf(keyword, StringComparison.OrdinalIgnoreCase) >= 0).ToList();
            Host.Post(() =>
            {
                if (!connected) return;
                items = found;
                current = 0;
                callback(userData, new AgentHandle(), EventType.CSF_EVENT_TYPE_REQUEST_LIST, 0, "");
            });
            return ErrorCode.None;
        }

        public void Disconnect()
        {
            connected = false;
        }

        public void SetPageStyle(PageParam page) { }

        public void MoveToIndex(int index) => current = index;

        private JToken Value(int key) => current < items.Count && keys.TryGetValue((CSFItemData)key, out string name) ? items[current][name] : null;

        public void GetItemValue(int key, ref string value) => value = Value(key)?.ToString() ?? value;

        public void GetItemValue(int key, ref int value) => value = (int?)Value(key) ?? value;

        public void GetItemValue(int key, ref ulong value) => value = (ulong?)Value(key) ?? value;
    }

    public enum Orientation
    {
        ORIENT_0,
    }

    public enum ExtendDevType
    {
        THUMB_STB,
    }

    public enum ThumbnailResultType
    {
        THUMB_SUCCESS,
        THUMB_FAIL_INTERNAL,
        THUMB_FAIL_INVALID,
    }

    public partial class ThumbnailResult
    {
        public ThumbnailResultType Thumb_error_code { get; set; }
        public int UserData { get; set; }
        public List<string> Save_path { get; set; }
        public string Origin_path { get; set; }
    }

    public static partial class ThumbnailAdapter
    {
        private static bool cancelled;

        public static int Init() => 0;

        public static void RequestCancelAll() => cancelled = true;

        public static ErrorCode RequestAsyncCheckJpeg(string path, ItemMediaType type, Orientation orientation, ExtendDevType devType, int width, int height,
            int count, bool keepRatio, bool crop, List<string> savePath, Func<ThumbnailResult, bool> callback, int userData)
        {
            cancelled = false;
            Host.Post(() =>
            {
                if (cancelled) return;
                var result = new ThumbnailResult { UserData = userData, Save_path = savePath, Origin_path = path, Thumb_error_code = ThumbnailResultType.THUMB_FAIL_INVALID };
                try
                {
                    if (File.Exists(path) && savePath?.Count > 0)
                    {
                        File.Copy(path, savePath[0], true);
                        result.Thumb_error_code = ThumbnailResultType.THUMB_SUCCESS;
                    }
                }
                catch (IOException) { }
                callback(result);
            });
            return ErrorCode.None;
        }
    }

    public enum StorageDeviceType
    {
        External,
    }

    public enum StorageEvent
    {
        Mounted,
        Removed,
    }

    public partial struct StorageHandle
    {
        public int Index;
    }

    public delegate void StorageCallback(IntPtr userData, StorageEvent eventType, ref StorageHandle storages);

    public partial class StorageList : IDisposable
    {
        internal static IEnumerable<JObject> Drives() => (Host.Device["usbStorage"] as JArray ?? new JArray()).OfType<JObject>();

        public StorageList(StorageDeviceType type) { }

        public int GetListCount() => Drives().Count();

        public void Dispose() { }
    }

    public partial class StorageItem : IDisposable
    {
        private readonly JObject drive;

        public StorageItem(StorageList list, int index)
        {
            drive = StorageList.Drives().ElementAtOrDefault(index) ?? new JObject();
        }

        public StorageItem(StorageHandle handle)
        {
            drive = StorageList.Drives().ElementAtOrDefault(handle.Index) ?? new JObject();
        }

        public string MountPath => (string)drive["mountPath"] ?? "";

        public string Name => (string)drive["name"] ?? "";

        public void Dispose() { }
    }

    public static partial class StorageMgr
    {
        public static void SetUsbCallBack(StorageCallback callback, IntPtr userData) { }
    }
}

namespace Tizen.TV.Multimedia.ContentService.Types
{
    public enum ContentType
    {
        Unknown,
    }
}

namespace Tizen.TV.Multimedia.ContentService.DTO
{
    public partial class ContentItem
    {
    }
}
