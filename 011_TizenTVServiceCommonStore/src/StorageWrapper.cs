using System;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// USB storage: a storage connected or removed is raised as EVENT_CONNECT_STORAGE or
    /// EVENT_DISCONNECT_STORAGE (the installed list and the delete popup follow it).
    /// </summary>
    public static class StorageWrapper
    {
        private const string MEMORY_SYSMAN_USB_STATUS = "memory/sysman/usbhost_status";
        private static bool bInit = false;

        public static void Init()
        {
            if (bInit)
            {
                return;
            }
            bInit = true;
            VconfWrapper.NotifyKeyChanged(MEMORY_SYSMAN_USB_STATUS, OnUsbStatusChanged, null);
        }

        private static void OnUsbStatusChanged(IntPtr node, IntPtr userData)
        {
            int status = VconfWrapper.GetInt(MEMORY_SYSMAN_USB_STATUS);
            AppsLogger.Log("usb status = " + status, AppsLogger.LogLevel.LOG_ERROR);
            EventMediator.Trigger(status > 0 ? "EVENT_CONNECT_STORAGE" : "EVENT_DISCONNECT_STORAGE", status);
        }
    }
}
