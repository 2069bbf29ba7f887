/*
 * Holds media search results in one shared instance. They are split into a combined list and
 * per-type music, photo and video lists, and the typed lists hold the same CSFModel objects as the
 * combined list. Add routes each model by its itemMediaType and caps every typed list at
 * ITEM_COUNT_LIMIT. FilterValidData rebuilds all lists through Add, keeping only items whose
 * devicePath matches a mount path in CSFStorage.Instance.USBList. Clear empties all four lists
 * together.
 */
using System.Collections.Generic;
using Tizen.TV.Multimedia.ContentService;

namespace Tizen.TV.Service.CommonSearch
{
    public class CSFCollection
    {
        /// <summary>
        /// Cap for each typed list. The combined list is capped at three times this, which is 60 at
        /// the value 20.
        /// </summary>
        public const int ITEM_COUNT_LIMIT = 20;
        public List<CSFModel> allCollection = new List<CSFModel>();
        public List<CSFModel> musicCollection = new List<CSFModel>();
        public List<CSFModel> photoCollection = new List<CSFModel>();
        public List<CSFModel> videoCollection = new List<CSFModel>();
        public int ReqID;

        public static CSFCollection Instance = new CSFCollection();
        private CSFCollection() { }

        public int Add(CSFModel csfModel)
        {
            SearchLogger.Log("allCollection.Count = " + allCollection.Count.ToString());
            SearchLogger.Log("musicCollection.Count = " + musicCollection.Count.ToString());
            SearchLogger.Log("videoCollection.Count = " + videoCollection.Count.ToString());
            SearchLogger.Log("photoCollection.Count = " + photoCollection.Count.ToString());

            // allCollection only grows together with one of the three typed lists. Reaching 60
            // therefore means all three are full at 20 each, so the method returns here before
            // routing.
            if (allCollection.Count >= (ITEM_COUNT_LIMIT * 3))
            {
                SearchLogger.Log("item count exceed limitation");
                return -1;/*-1 is item count is exceed*/
            }

            if (csfModel.itemMediaType == ItemMediaType.Audio)
            {
                if (musicCollection.Count < ITEM_COUNT_LIMIT)
                {
                    musicCollection.Add(csfModel);
                    allCollection.Add(csfModel);
                    return 1;/*1 is music item*/
                }
            }
            else if (csfModel.itemMediaType == ItemMediaType.Video)
            {
                if (videoCollection.Count < ITEM_COUNT_LIMIT)
                {
                    videoCollection.Add(csfModel);
                    allCollection.Add(csfModel);
                    return 2;/*2 is video item*/
                }
            }
            else if (csfModel.itemMediaType == ItemMediaType.Image || csfModel.itemMediaType == ItemMediaType.Sns)
            {
                if (photoCollection.Count < ITEM_COUNT_LIMIT)
                {
                    photoCollection.Add(csfModel);
                    allCollection.Add(csfModel);
                    return 3;/*3 is photo item*/
                }
            }

            // Reached both for a media type other than Audio, Video, Image or Sns and for a type
            // whose list already holds 20 items, so 0 does not tell these cases apart.
            return 0;/*0 is mismatch item*/
        }

        public void Clear()
        {
            allCollection.Clear();
            musicCollection.Clear();
            photoCollection.Clear();
            videoCollection.Clear();
        }

        public void FilterValidData()
        {
            List<string> usbPaths = new List<string>();

            foreach (var data in CSFStorage.Instance.USBList)
            {
                usbPaths.Add(data.MountPath);
                SearchLogger.Log("MountPath = " + data.MountPath);
            }

            // The copy is taken first because Clear below empties allCollection, which the loop
            // would otherwise read.
            List<CSFModel> bufList = new List<CSFModel>(allCollection);

            Clear();

            foreach (var data in bufList)
            {
                // This is an exact string match: devicePath must equal a mount path, not merely
                // start with one.
                if (usbPaths.Contains(data.devicePath))
                {
                    // Re-adding through Add rebuilds the typed lists in their earlier relative
                    // order and applies the same limits again.
                    Add(data);
                }
            }
        }
    }
}
