/*
 * Loads the home screen data as a chain of asynchronous steps joined through EventMediator events,
 * ending in OnHomeDataReadyEvent. Main category data leads to the installed-app list and
 * recommended data. Recommended data leads to editor's choice, editor's choice to the
 * popular-this-week row, and that row to the ready event. Retail and emulator modes skip the chain
 * and use only installed apps. Without a network, a timer retries the main request.
 */
using System;
using System.Collections.Generic;
using System.Timers;

namespace Tizen.TV.Service.AppsCommon
{
    // Home has several parts: Editor's Choice list, Most  popular list.
    public class AppsHomeDataManager
    {
        /// <summary>
        /// Created at type load, so the subscriptions made in the constructor exist before
        /// FetchAppsHomeData is first called.
        /// </summary>
        private static AppsHomeDataManager instance = new AppsHomeDataManager();

        private global::System.Timers.Timer timer;
        public delegate void AppsCommonDelegate();

        public event AppsCommonDelegate OnHomeDataReadyEvent;
        public static AppsHomeDataManager Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// Private, so the handlers are registered once, by the single instance.
        /// </summary>
        private AppsHomeDataManager()
        {
            EventMediator.On("EVENT_PARSE_MAIN_CATEGORY_DATA_COMPLETE", OnRequestMainDataComplete);
            EventMediator.On("EVENT_PARSE_RECOMMEND_DATA_COMPLETE", OnRequestRecommendDataComplete);
            EventMediator.On("EVENT_PARSE_EDITORCHOICE_DATA_COMPLETE", OnRequestEditorChoiceDataComplete);
            EventMediator.On("EVENT_UPDATE_DOWNLOADED_LIST", UpdateDownloadedList);
            EventMediator.On("EVENT_RETRY_REQUEST_MAIN_DATA", RetryGetMainData);
            EventMediator.On("EVENT_PARSE_RECOMMENDATION_ROW_DATA_COMPLETE", OnRequestPopularThisWeekDataComplete);
            EventMediator.On("EVENT_NO_MAIN_CONTENT_DATA", OnHomeDataReady);
        }

        public void FetchAppsHomeData()
        {
            AppsCommonLogger.Error("FetchAppsHomeData AppsVersion = " + AppsCommonDefine.AppsVersion);
            AppsCommonLogger.Error("FetchAppsHomeData Start.");

            // AppsData is replaced with only the downloaded category. The ready event fires right
            // after the list is requested, without the recommendation chain.
            if (AppsCommonFunction.Instance.IsRetailMode() || AppsCommonFunction.Instance.IsSDKEmulator())
            {
                AppsCommonLogger.Debug("Retail mode and network is abnormal or Emulator mode, just need get installed apps.");
                RequestDownloadedAppData();
                AppsHomeData.Instance.AppsData.Clear();
                AppsHomeData.Instance.AppsData.Add(WASAppListManager.Instance.downloadedCategory.categoryId, WASAppListManager.Instance.downloadedCategory);

                if (null != OnHomeDataReadyEvent)
                {
                    OnHomeDataReadyEvent();
                }
                return;
            }

            AppsCommonLogger.Debug("Retail mode & network is ok, or Normal mode,  Start request Main data.");

            // The network is checked only here; TimerTick retries without checking again.
            if (AppsDeviceInfo.Instance.GetNetworkStatus())
            {
                MainCategoryManager.Instance.GetMainCategoryData();
            }
            else
            {
                AppsCommonLogger.Debug("No Network,  request data after 30 second.");
                RetryGetMainData();
            }
        }

        private void OnRequestMainDataComplete(object obj = null)
        {
            AppsCommonLogger.Debug("OnRequestMainDataComplete.");

            AppsCommonLogger.Debug("Get WAS App List");
            RequestDownloadedAppData();

            AppsCommonLogger.Debug("Request Recommended data.");
            RecommendedListManager.Instance.GetRecommendedProvidebyQuavilorData();
        }

        private void RequestDownloadedAppData()
        {
            AppsCommonLogger.Debug("RequestDownloadedAppData.");
            WASAppListManager.Instance.GetWASAppList();
        }

        private void OnRequestRecommendDataComplete(Object obj)
        {
            AppsCommonLogger.Debug("OnRequestRecommendDataComplete.");
            AppsCommonLogger.Debug("Start request EditorChoice data.");
            EditorChoiceDataManager.Instance.PrepareEditorChoiceData();
        }

        private void OnRequestEditorChoiceDataComplete(Object para)
        {
            AppsCommonLogger.Debug("");
            PopularThisWeekDataManager.Instance.PreparePopularThisWeekData();
        }

        private void OnRequestPopularThisWeekDataComplete(Object para)
        {
            AppsCommonLogger.Debug("");
            OnHomeDataReady();
        }

        /// <summary>
        /// Reached at the end of the chain or directly from EVENT_NO_MAIN_CONTENT_DATA. The
        /// optional parameter lets it serve both as a handler and as a plain call.
        /// </summary>
        private void OnHomeDataReady(object obj = null)
        {
            AppsCommonLogger.Debug("");
            if (null != OnHomeDataReadyEvent)
            {
                OnHomeDataReadyEvent();
            }
        }


        private void UpdateDownloadedList(object obj = null)
        {
            // Both pointers are zero because this trigger carries no vconf notification data.
            WASAppListManager.Instance.NeedUpdateDownloadedList(IntPtr.Zero, IntPtr.Zero);
        }

        private void RetryGetMainData(object obj = null)
        {
            AppsCommonLogger.Debug("RetryGetMainData! ");
            CreateTimer();
        }

        /// <summary>
        /// Stopping first keeps at most one retry timer alive, so repeated retry events do not
        /// stack requests. The interval is AppsCommonDefine.TimeOfRetryGetMainData milliseconds.
        /// </summary>
        private void CreateTimer()
        {
            StopTimer();
            AppsCommonLogger.Debug("CreateTimer! ");
            timer = new global::System.Timers.Timer(AppsCommonDefine.TimeOfRetryGetMainData);
            // Hook up the Elapsed event for the timer.
            timer.Elapsed += TimerTick;
            timer.Start();

        }

        private void StopTimer()
        {
            AppsCommonLogger.Debug("StopTimer! ");
            if (null != timer)
            {
                timer.Stop();
                timer.Elapsed -= TimerTick;
                timer.Dispose();
                timer = null;
            }
        }

        /// <summary>
        /// System.Timers.Timer repeats by default, so it is torn down before the request to make
        /// each retry fire once. The handler runs on a thread-pool thread.
        /// </summary>
        private void TimerTick(global::System.Object source, global::System.EventArgs e)
        {
            StopTimer();
            AppsCommonLogger.Debug("RetryGetMainData after 30 second.");
            MainCategoryManager.Instance.GetMainCategoryData();
        }
    }
}
