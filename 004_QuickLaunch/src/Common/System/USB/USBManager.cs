/*
 * Drives the USB switch through UsbSwitchAPI. It moves to MonitorMode on Initialize and back to
 * ResetMode on Terminate, and it lets callers set any mode directly.
 */
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System.UsbSwitch;

namespace QuickLaunch.Common.System.USB
{
    class USBManager : Singleton<USBManager>
    {
        /// <summary>
        /// Holds the last mode the API accepted. It starts as ResetMode, so calling Terminate
        /// before a successful Initialize makes no API call.
        /// </summary>
        private USBMode currentUsbMode = USBMode.ResetMode;

        public void Initialize()
        {
            SetUsbSwitch(USBMode.MonitorMode);
        }

        public void Terminate()
        {
            SetUsbSwitch(USBMode.ResetMode);
        }

        public void SetUsbSwitchManually(USBMode usbMode)
        {
            Log.E($"{usbMode}");
            SetUsbSwitch(usbMode);
        }

        private void SetUsbSwitch(USBMode usbMode)
        {
            if (usbMode == currentUsbMode)
            {
                Log.E($"No need to set usbmode because {usbMode} = {currentUsbMode}");
                return;
            }

            // Only a zero return counts as success and updates the cached mode. On failure the old
            // mode stays cached, so the same request is tried again next time.
            if (UsbSwitchAPI.SetUsbSwitch((int)usbMode) == 0)
            {
                Log.E($"Success to switch {usbMode}.");
                currentUsbMode = usbMode;
            }
            else
            {
                Log.E($"Fail to switch {usbMode}.");
            }
        }
    }
}
