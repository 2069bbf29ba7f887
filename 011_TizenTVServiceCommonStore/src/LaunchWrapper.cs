/*
 * Launches an app by id, first through AppLaunchPluginWrapper. When that call returns false, it
 * sends an app-control launch request with the default operation instead. The plug-in's events
 * come back to OnLaunchEvent, which forwards them as "EVENT_LAUNCH_WRAPPER_UPDATE_EVENT" with
 * bLaunchUpdate set to 1. Init only sets a flag, and LaunchApp calls it itself.
 */
using System;
using System.Collections.Generic;
using LitJson;
using Tizen.Applications;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// Opens an installed app from the store: through the app-launch plug-in, which may update the
    /// app first (its install events go on to InstallWrapper as EVENT_LAUNCH_WRAPPER_UPDATE_EVENT),
    /// else by a launch request of its own.
    /// </summary>
    public static class LaunchWrapper
    {
        private static bool bInit = false;

        public static void Init()
        {
            bInit = true;
        }

        public static void LaunchApp(string appId, string contentId = "", string param = "")
        {
            if (!bInit)
            {
                Init();
            }
            AppsLogger.Log("LaunchApp appId = " + appId + ", contentId = " + contentId, AppsLogger.LogLevel.LOG_ERROR);
            if (string.IsNullOrEmpty(appId))
            {
                return;
            }
            // Example: no content id and no param send "{}". Content id "c1" replaces any param
            // with {"content_id":"c1"}.
            string para = string.IsNullOrEmpty(param) ? "{}" : param;
            if (!string.IsNullOrEmpty(contentId))
            {
                JsonData data = new JsonData();
                data["content_id"] = contentId;
                para = data.ToJson();
            }
            // When the plug-in call returns false, the request is sent directly, and a content id
            // goes in as the "PAYLOAD" extra.
            if (!AppLaunchPluginWrapper.Instance.LaunchApp(appId, para, OnLaunchEvent))
            {
                AppControl appControl = new AppControl();
                appControl.ApplicationId = appId;
                appControl.Operation = AppControlOperations.Default;
                if (!string.IsNullOrEmpty(contentId))
                {
                    appControl.ExtraData.Add("PAYLOAD", contentId);
                }
                AppControl.SendLaunchRequest(appControl);
            }
        }

        private static void OnLaunchEvent(global::System.Text.Json.Nodes.JsonObject result)
        {
            AppsLogger.Log("launch result = " + result?.ToJsonString(), AppsLogger.LogLevel.LOG_ERROR);
            // Events without an eventType or app_id are only logged.
            if (result == null || result["eventType"] == null || result["app_id"] == null)
            {
                return;
            }
            try
            {
                // The System.Text.Json object is re-parsed into LitJson JsonData, the type passed
                // to EventMediator here. A conversion error is logged and nothing is triggered.
                JsonData data = JsonMapper.ToObject(result.ToJsonString());
                data["bLaunchUpdate"] = 1;
                EventMediator.Trigger("EVENT_LAUNCH_WRAPPER_UPDATE_EVENT", data);
            }
            catch (Exception e)
            {
                AppsLogger.Log("launch event exception = " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
            }
        }
    }
}
