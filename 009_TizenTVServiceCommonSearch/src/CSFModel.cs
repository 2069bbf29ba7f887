/*
 * Data record for one media search result, filled by other code. CSFCollection routes it into a
 * list by itemMediaType, and ThumbnailCB lets a caller be called back with the model.
 */
using Tizen.TV.Multimedia.ContentService;

namespace Tizen.TV.Service.CommonSearch
{
    public class CSFModel
    {
        public delegate void ThumbnailDelegate(CSFModel model);

        public ThumbnailDelegate ThumbnailCB;

        public string title;
        public string filePath;
        public string thumbnailPath;

        /// <summary>
        /// Starts false; no code in this class sets it.
        /// </summary>
        public bool thumbnailReqDone = false;

        public string idCSF;
        public int width;
        public int height;
        public int mediaType;
        public int deviceType;
        public int index;
        public string format;
        public string modifiedDate;
        public string pathSort;
        public string artist;
        public string album;
        public string genre;
        public ulong modifiedTime;
        public ulong size;
        public ulong duration;
        public ulong playedCount;
        public string deviceName;
        /// <summary>
        /// CSFCollection.FilterValidData compares this against CSFStorage mount paths and drops
        /// items whose value matches none.
        /// </summary>
        public string devicePath;

        public ItemMediaType itemMediaType;
    }
}
