using System.Collections.Generic;
using System.IO;
using LitJson;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// The delete popup's data: the storage devices (the TV's own memory, then each USB storage mounted under
    /// /opt/media), each a ListItemModel with its name (MainText), path (SubText) and free bytes (SubText2); the
    /// apps installed on the chosen device (DataList, biggest first; a size of 0 cannot be deleted); and the devices
    /// short of room for the auto update (the low-memory list).
    /// </summary>
    public class DeleteAppsViewModel : ViewModelBase
    {
        private const string INTERNAL_PATH = "/opt/usr/home";
        private const string USB_ROOT = "/opt/media";
        private List<object> dataList = new List<object>();

        public DeleteAppsViewModel(IBaseView view) : base(view)
        {
        }

        public List<object> DataList
        {
            get => dataList;
            set => SetProperty(ref dataList, value);
        }

        public List<object> DeviceList { get; private set; } = new List<object>();

        /// <summary>The device whose apps DataList holds.</summary>
        public int DeviceIndex { get; set; }

        /// <summary>The apps of the first device, as the popup opens.</summary>
        public void FetchAppData()
        {
            UpdateDeviceList();
            FetchData(0);
        }

        /// <summary>The apps of that device; the popup hears EVENT_DELETEPOPUP_LIST_DATA_CHANGED.</summary>
        public void FetchData(int deviceIndex)
        {
            DeviceIndex = deviceIndex;
            var collection = new ListItemCollection();
            collection.Fetch(deviceIndex >= 0 && deviceIndex < DeviceList.Count ? ((ListItemModel)DeviceList[deviceIndex]).SubText : INTERNAL_PATH);
            DataList = new List<object>(collection.GetDataList());
            EventMediator.Trigger("EVENT_DELETEPOPUP_LIST_DATA_CHANGED", null);
        }

        public List<List<object>> CreateDataList() => new List<List<object>> { DataList };

        public List<object> CreateDeviceList() => UpdateDeviceList();

        public List<object> UpdateDeviceList()
        {
            DeviceInfo.Instance.UpdateMemoryInfo();
            var devices = new List<object>
            {
                new ListItemModel
                {
                    MainText = StoreResources.GetText("BDP_SID_POPUP_DEPTH2_INTERNAL_FLASH_MEMORY_TEXT"),
                    SubText = INTERNAL_PATH,
                    SubText2 = DeviceInfo.Instance.AvailableMemory.ToString(),
                },
            };
            if (Directory.Exists(USB_ROOT))
            {
                foreach (string path in Directory.GetDirectories(USB_ROOT))
                {
                    devices.Add(new ListItemModel
                    {
                        MainText = Path.GetFileName(path),
                        SubText = path,
                        SubText2 = new DriveInfo(path).AvailableFreeSpace.ToString(),
                    });
                }
            }
            DeviceList = devices;
            return DeviceList;
        }

        /// <summary>The devices that lack room for the auto update: device_path and need_memory.</summary>
        public JsonData GetLowMemoryList()
        {
            return WasWrapper.GetDeviceNeedMemory((int)Tizen.TV.DownloadableApplications.AppManager.NeedMemoryType.AutoUpdate)?["devicelist"];
        }

        public void ClearAll()
        {
            DataList = new List<object>();
            DeviceList = new List<object>();
            DeviceIndex = 0;
        }
    }
}
