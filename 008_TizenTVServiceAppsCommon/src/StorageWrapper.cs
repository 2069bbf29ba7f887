/*
 * Turns changes of the USB host status vconf key into storage events: a status above zero raises
 * EVENT_CONNECT_STORAGE, and zero or below raises EVENT_DISCONNECT_STORAGE.
 */
using System;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.AppsCommon
{
    /// <summary>
    /// USB storage: a storage connected or removed is raised as EVENT_CONNECT_STORAGE or
    /// EVENT_DISCONNECT_STORAGE.
    /// </summary>
    public class StorageWrapper : Singleton<StorageWrapper>
    {
        private const string MEMORY_SYSMAN_USB_STATUS = "memory/sysman/usbhost_status";
        /// <summary>
        /// Makes Init register the vconf listener only once, however often it is called.
        /// </summary>
        private bool bInit = false;

        private StorageWrapper()
        {
        }

        public void Init()
        {
            if (bInit)
            {
                return;
            }
            bInit = true;
            VconfWrapper.NotifyKeyChanged(MEMORY_SYSMAN_USB_STATUS, OnUsbStatusChanged, null);
        }

        private void OnUsbStatusChanged(IntPtr node, IntPtr userData)
        {
            int status = VconfWrapper.GetInt(MEMORY_SYSMAN_USB_STATUS);
            AppsCommonLogger.Debug("usb status = " + status);
            // The raw status value goes along as the event argument.
            EventMediator.Trigger(status > 0 ? "EVENT_CONNECT_STORAGE" : "EVENT_DISCONNECT_STORAGE", status);
        }
    }
}
