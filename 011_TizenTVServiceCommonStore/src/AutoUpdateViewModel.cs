using LitJson;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// The storage devices that lack room for the pending auto-updates, as WAS reports them: one
    /// entry (device_path, need_memory) a device.
    /// </summary>
    public static class AutoUpdateViewModel
    {
        public static BaseCollection autoUpdateCollection = new BaseCollection();

        public static BaseCollection AutoUpdateCollection => autoUpdateCollection;

        /// <summary>Auto update is the operation asked about (WAS's need-memory type 1).</summary>
        public static void GetDeviceNeedMemory()
        {
            autoUpdateCollection.Clear();
            JsonData devices = WasWrapper.GetDeviceNeedMemory(1)?["devicelist"];
            for (int i = 0; devices != null && i < devices.Count; i++)
            {
                autoUpdateCollection.AddModel(devices[i]);
            }
        }
    }
}
