/*
 * Holds process-wide static state for provider setup: app IDs and the current, primary and
 * secondary SettingViewInfo instances, all public and mutable with no locking. SetCacheMsoConfig
 * replaces the primary info from a caller's info through VconfUtil.ObjectCopy. GetCacheMsoConfig
 * fills a new SettingViewInfo from the primary or the secondary info, chosen by activity. PKG_PATH
 * looks up the package root path on first read and caches it.
 */
using System;
using Tizen.Applications;
using Tizen.TV.Broadcast.ServiceProvider;
using Tizen.TV.Network.TVConnection;
using Hybridcast = Tizen.TV.Broadcast.Hybridcast;

namespace CSServiceProvider
{
	public class CommonData
	{
		public static string nativeAppID = string.Empty;
		public static string curAppID = string.Empty;
		public static SettingViewInfo curSettingViewInfo = new SettingViewInfo();
		public static SettingViewInfo primarySettingViewInfo = new SettingViewInfo();
		public static SettingViewInfo secondarySettingViewInfo = new SettingViewInfo();
		public static Hybridcast.Types.Source secondarySourceId = Hybridcast.Types.Source.Unknown;
		public static readonly string PKG_ID = "com.quavilor.tv.CSSP";
		private static string pkg_path = null;
		public static string PKG_PATH
		{
			get
			{
				// If the package is not found, pkg_path stays null, so the lookup is repeated on
				// the next read.
				if (pkg_path == null)
				{
					var pkg = PackageManager.GetPackage(PKG_ID);
					pkg_path = pkg?.RootPath;
				}
				return pkg_path;
			}
		}
		/// <summary>
		/// This function sets statusInfo.
		/// </summary>
		public static void SetCacheMsoConfig(SettingViewInfo SettingInfo)
		{
			try
			{
				Log.Start();
				// A second-popup confirmation changes only strPopupMethod on the primary info and
				// keeps its other fields. Any other value resets the primary info and then fills
				// it from SettingInfo. A null SettingInfo throws here, and the exception is only
				// logged.
				if (SettingInfo.strPopupMethod == CommonDefines.Change_Provider_SecondPopup_Yes)
				{
					Log.Err(@"only update strPopupMethod field");
					primarySettingViewInfo.strPopupMethod = CommonDefines.Change_Provider_SecondPopup_Yes;
				}
				else
				{
					primarySettingViewInfo.Reset();
					VconfUtil.ObjectCopy(primarySettingViewInfo, SettingInfo);
				}
				Log.Err($"strCityZipCode = {primarySettingViewInfo.strCityZipCode},bAllLocSelected = {primarySettingViewInfo.bAllLocSelected},strPopupMethod = {primarySettingViewInfo.strPopupMethod}");
			}
			catch (Exception e)
			{
				Log.All(e.ToString());
			}
		}

        /// <summary>
        /// This function gets statusInfo.
        /// </summary>
        public static SettingViewInfo GetCacheMsoConfig(Hybridcast.Types.LiveContentActivity eActivity = Hybridcast.Types.LiveContentActivity.Live)
        {
            SettingViewInfo info = new SettingViewInfo();
            try
            {
                Log.Err($"activityID:{eActivity}");
                // Live and any activity other than PictureInPicture read the primary info; only
                // PictureInPicture reads the secondary one. If an exception occurs, the new info
                // is still returned, possibly only partly filled.
                if (eActivity == Hybridcast.Types.LiveContentActivity.Live)
                {
                    VconfUtil.ObjectCopy(info, primarySettingViewInfo);
                }
                else if (Hybridcast.Types.LiveContentActivity.PictureInPicture == eActivity)
                {
                    VconfUtil.ObjectCopy(info, secondarySettingViewInfo);
                }
                else
                {
                    VconfUtil.ObjectCopy(info, primarySettingViewInfo);
                }
                Log.Err($"strTvSource = {info.strTvSource},strProviderName = {info.strProviderName},strCityZipCode = {info.strCityZipCode}");

                
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }
            return info;

        }
    }
}
