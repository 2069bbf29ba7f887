namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// Starts an install or a reinstall from a screen: the app is installed to USB storage where
    /// usbInstall is set and a USB storage is there, else to the TV.
    /// </summary>
    public static class InstallMgr
    {
        private const string USB_MEDIA_PATH = "/opt/media";

        public static bool InstallApp(string appId, string title, string size, bool usbInstall, string iconUrl, string path = null, bool bReinstall = false)
        {
            AppsLogger.Log("InstallApp appId = " + appId + ", size = " + size + ", usb = " + usbInstall + ", reinstall = " + bReinstall, AppsLogger.LogLevel.LOG_ERROR);
            if (string.IsNullOrEmpty(appId))
            {
                return false;
            }
            if (path == null)
            {
                path = usbInstall && global::System.IO.Directory.Exists(USB_MEDIA_PATH) ? USB_MEDIA_PATH : "";
            }
            AppModel appModel = AppModelContainer.GetAppModel(appId);
            appModel.IsReinstall = bReinstall;
            if (string.IsNullOrEmpty(appModel.app_title))
            {
                appModel.app_title = title;
            }
            if (!string.IsNullOrEmpty(size))
            {
                appModel.app_size = size;
            }
            InstallWrapper.InstallApp(appId, path, false, false, title, iconUrl, bReinstall);
            return true;
        }
    }
}
