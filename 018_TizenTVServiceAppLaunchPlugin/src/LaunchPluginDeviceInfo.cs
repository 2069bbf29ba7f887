/*
 * Reads the "updateNotification" setting from the ComSS library once and keeps it on a single
 * shared instance. InitLaunchPluginDeviceInfo must run before IsUpdateNotification is read, or the
 * property is still null. The ComSS method is looked up by name through reflection, so a library
 * build without GetGPMUrlConfigProperties gives an empty string instead of failing to load or
 * bind.
 */
using Tizen.TV.DownloadableApplications.ComSS;
using System;

namespace Tizen.TV.Service.AppLaunchPlugin
{
    public class LaunchPluginDeviceInfo
    {
        /// <summary>
        /// Created eagerly by the static initializer. The constructor is public, though, so other
        /// instances can still be made, and their state is separate from this one.
        /// </summary>
        static LaunchPluginDeviceInfo instance = new LaunchPluginDeviceInfo();
        public delegate void LaunchPluginDeviceInfoDelegate();

        public string IsUpdateNotification { get; set; }

        ComSSAPI comssApi;

        public LaunchPluginDeviceInfo()
        {
        }

        public static LaunchPluginDeviceInfo Instance
        {
            get
            {
                return instance;
            }
        }

        public void InitLaunchPluginDeviceInfo()
        {
            GetUpdateNotificationInfoFromComSSAPI();
        }

        private void GetUpdateNotificationInfoFromComSSAPI()
        {
            try
            {
                LaunchPluginLogger.Log("GetUpdateNotificationInfoFromComSSAPI In");
                IsUpdateNotification = GetCommonConfigurationInfo("updateNotification");
                LaunchPluginLogger.Log("IsUpdateNotification = " + IsUpdateNotification);
            }
            catch (Exception ex)
            {
                LaunchPluginLogger.Log("Exception = " + ex.Message);
            }
        }

        /// <summary>
        /// Returns "" when the method is missing or any step throws, for example if GetMethod finds
        /// overloads and throws AmbiguousMatchException. It returns null when the call gives back
        /// something that is not a string.
        /// </summary>
        private string GetCommonConfigurationInfo(string propertyKey)
        {
            LaunchPluginLogger.Log("propertyKey = " + propertyKey);
            string propertyValue = "";
            try
            {
                LaunchPluginLogger.Log("GetCommonConfigurationInfo In");
                // A new ComSSAPI is made on each call, and the field keeps only the last one.
                comssApi = new ComSSAPI();
                global::System.Reflection.MethodInfo methodInfo = comssApi.GetType().GetMethod("GetGPMUrlConfigProperties");
                LaunchPluginLogger.Log("methodInfo = " + methodInfo);
                if (null != methodInfo)
                {
                    LaunchPluginLogger.Log("comSS API : GetGPMUrlConfigProperties exist!");

                    Object[] parameters = new Object[] { propertyKey };

                    propertyValue = methodInfo.Invoke(comssApi, parameters) as string;

                    LaunchPluginLogger.Log("propertyValue = " + propertyValue);
                }
                else
                {
                    LaunchPluginLogger.Log("There is no ComSS API : GetGPMUrlConfigProperties");
                }
            }
            catch (Exception ex)
            {
                LaunchPluginLogger.Log("Exception = " + ex.Message);
            }

            return propertyValue;
        }
    }
}
