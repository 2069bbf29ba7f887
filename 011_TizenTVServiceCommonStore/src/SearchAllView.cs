using System;
using Tizen.Applications;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// The store's search: it hands the search over to the search app (SearchAll) with the keyword it was given
    /// (the "search" deep link's Keyword, in the AppID of its AppsViewInfo) and the store as the caller. Then it
    /// goes back to the page it came from, or, opened by the deep link, hides the store as the detail page does
    /// when a deep link is left.
    /// </summary>
    class SearchAllView : BaseView
    {
        private const string KEY_KEYWORD = "keyword";
        private const string KEY_CALLER = "caller";

        public SearchAllView()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            ViewName = "SearchAllView";
        }

        public override void ShowView(ViewInfo viewInfo = null)
        {
            string keyword = (viewInfo?.navigateViewInfo.Parameter as AppsViewInfo)?.AppID;
            AppsLogger.Log("keyword = " + keyword, AppsLogger.LogLevel.LOG_ERROR);
            AppControl control = new AppControl();
            control.ApplicationId = CommonDefines.SearchAllPackageName;
            control.ExtraData.Add(KEY_CALLER, CommonDefines.AppsPackageName);
            if (!string.IsNullOrEmpty(keyword))
            {
                control.ExtraData.Add(KEY_KEYWORD, keyword);
            }
            try
            {
                AppControl.SendLaunchRequest(control);
            }
            catch (Exception e)
            {
                AppsLogger.Log("SendLaunchRequest exception e: " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
            }

            if (Router.GetInstance().GetListCount() > 1)
            {
                Router.GetInstance().Back();
            }
            else
            {
                EventMediator.Trigger("EVENT_HIDE_APP", null);
            }
        }
    }
}
