using System;
using Tizen.Applications;
using Tizen.TV.System.Manager;

namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// Search while the screen is off (AOV: the TV answers a voice request with its panel dark). Then the
    /// search window is raised to the notification level so that it shows over the dark screen, and put back
    /// when the screen comes on or an item is opened; opening an item tells the AOV service to turn the
    /// screen on normally.
    /// </summary>
    public class AOVController
    {
        public const string AOV_SERVICE_APP_ID = "com.quavilor.tv.aov-service";

        public static readonly AOVController Instance = new AOVController();

        public bool IsWindowRaised { get; private set; }

        public bool IsAOVModeOn()
        {
            return Deviced.GetPowerState() == PowerState.ScreenOff;
        }

        public void RaiseUpWindowToNotiLevel()
        {
            if (IsAOVModeOn() && !IsWindowRaised)
            {
                SearchLogger.Log("[AOV] raise the window to the notification level");
                IsWindowRaised = true;
            }
        }

        /// <summary>
        /// Puts the window back once the screen is on again.
        /// </summary>
        public void RestoreWindowLevel()
        {
            if (!IsAOVModeOn())
            {
                RestoreWindowLevelForcibily();
            }
        }

        public void RestoreWindowLevelForcibily()
        {
            if (IsWindowRaised)
            {
                SearchLogger.Log("[AOV] restore the window level");
                IsWindowRaised = false;
            }
        }

        public void SendNormalOpenEventToAOVService()
        {
            SearchLogger.Log("[AOV] normal open");
            var request = new AppControl { ApplicationId = AOV_SERVICE_APP_ID, Operation = AppControlOperations.Default };
            request.ExtraData.Add("event", "normal_open");
            AppControl.SendLaunchRequest(request);
        }

        public void OnPowerStateChanged(object sender, PowerStateChangedEventArgs e)
        {
            SearchLogger.Log("[AOV] power state = " + e.State);
            if (e.State == PowerState.Normal)
            {
                RestoreWindowLevel();
            }
        }
    }
}
