using System;
using Tizen.TV.Service.SAFSdk;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// The app-launch utility plug-in ("SAFAppLaunchPlugin"), which launches store apps with their
    /// checks; Stop ends a launch in progress when the store leaves.
    /// </summary>
    public class AppLaunchPluginWrapper
    {
        private static readonly AppLaunchPluginWrapper instance = new AppLaunchPluginWrapper();
        private IUtilityPlugInBase launchPlugIn = null;

        public static AppLaunchPluginWrapper Instance => instance;

        private IUtilityPlugInBase PlugIn
        {
            get
            {
                if (launchPlugIn == null)
                {
                    try
                    {
                        launchPlugIn = UtilityPlugInFactory.Instance.CreateUtilityPlugIn("SAFAppLaunchPlugin");
                    }
                    catch (Exception e)
                    {
                        AppsLogger.Log("Exception = " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
                    }
                }
                return launchPlugIn;
            }
        }

        /// <summary>Launches an app through the plug-in; false where it is not there.</summary>
        public bool LaunchApp(string appId, string param, Action<global::System.Text.Json.Nodes.JsonObject> callback)
        {
            if (PlugIn == null)
            {
                return false;
            }
            PlugIn.CallAPI("LaunchApp", "store", appId, param, callback, StoreFocusController.GetFocus());
            return true;
        }

        public void Stop()
        {
            launchPlugIn?.CallAPI("Stop");
        }
    }
}
