/*
 * Keeps the list of mounted external storage devices, as mount path and name pairs, in one shared
 * instance. Init clears the list, fills it from the platform StorageList, and then registers
 * UsbCallback. UsbCallback removes entries on a Removed event and fires OnUsbRemove, and it
 * appends an entry on a Mounted event. USBList returns the live list rather than a copy, so
 * readers see later changes made by the callback.
 */
using Tizen.TV.Multimedia.ContentService;
using System.Collections.Generic;

namespace Tizen.TV.Service.CommonSearch
{
    public class CSFStorage
    {
        public class USBData
        {
            public string MountPath;
            public string Name;
        }

        public List<USBData> USBList
        {
            get
            {
                return usbList;
            }
        }

        public delegate void OnUsbRemoveDelegate();
        public OnUsbRemoveDelegate OnUsbRemove;

        private List<USBData> usbList = new List<USBData>();

        public static CSFStorage Instance = new CSFStorage();
        private CSFStorage() { }

        public void Init()
        {
            usbList.Clear();
            InitUSBList();
            AddUSBListener();
        }

        public void InitUSBList()
        {
            SearchLogger.Log("Get USB list");
            // Each StorageItem is disposed once its fields are copied into a USBData, and the list
            // is disposed after the loop, so only plain strings outlive this method.
            StorageList list = new StorageList(StorageDeviceType.External);
            int listCount = list.GetListCount();
            SearchLogger.Log("Get USB list count: " + listCount.ToString());

            for (int i = 0; i < listCount; i++)
            {
                USBData data = new USBData();
                StorageItem item = new StorageItem(list, i);
                data.MountPath = item.MountPath;
                data.Name = item.Name;
                usbList.Add(data);
                item.Dispose();
            }

            list.Dispose();
        }

        private void AddUSBListener()
        {
            StorageMgr.SetUsbCallBack(UsbCallback, global::System.IntPtr.Zero);
        }

        private void UsbCallback(global::System.IntPtr userData, StorageEvent eventType, ref StorageHandle storages)
        {
            SearchLogger.Log("eventType = " + eventType.ToString());
            StorageItem item = new StorageItem(storages);

            if (item == null)
            {
                SearchLogger.E("item is null!");
                return;
            }

            SearchLogger.Log("MountPath = " + item.MountPath + ", Name = " + item.Name);

            // Any event type other than Removed or Mounted changes nothing and is only logged.
            if (eventType == StorageEvent.Removed)
            {
                string removedPath = item.MountPath;
                // Every entry with the removed path is dropped, not just the first. The i-- makes
                // the loop revisit the index that RemoveAt shifted the next entry into.
                for (int i = 0; i < usbList.Count; i++)
                {
                    if (usbList[i].MountPath == removedPath)
                    {
                        usbList.RemoveAt(i);
                        i--;
                    }
                }
                // Invoked after the list is updated, so a handler that reads USBList, such as
                // CSFCollection.FilterValidData, already sees the device gone.
                OnUsbRemove?.Invoke();
            }
            else if (eventType == StorageEvent.Mounted)
            {
                // The new entry is appended as is, without looking for an existing entry with the
                // same path.
                USBData data = new USBData();
                data.MountPath = item.MountPath;
                data.Name = item.Name;
                usbList.Add(data);
            }

            //logging current file system list
            SearchLogger.Log("All USB list count : " + usbList.Count.ToString());
            foreach (var data in usbList)
            {
                SearchLogger.Log("MountPath = " + data.MountPath + ", Name = " + data.Name);
            }

            item.Dispose();
            SearchLogger.E("end");
        }
    }
}
