/*
 * Sends each store request through a fresh REST plug-in and keeps the request ID it returns in a
 * field for that kind of request. The reply comes back through RestReceive and is moved onto the
 * UI task scheduler. HandleReply then matches its id against the stored IDs to pick the event. A
 * newer request of the same kind replaces the ID, and CancelRequest clears it, so replies that no
 * longer match are dropped. Replies with an empty id are dropped before matching, so a cleared
 * field never matches.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using LitJson;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.Service.SAFSdk;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// The store server's requests through the REST plug-in (SAFRestPlugin), which finds the server of a path's
    /// first part ("apps") in the device's settings. Each answer is raised as the event of its request, with the
    /// plug-in's reply ({id, status, data}); an answer to a cancelled request is dropped.
    /// </summary>
    public class ServerAPI
    {
        private static readonly ServerAPI instance = new ServerAPI();
        /// <summary>
        /// Each field holds the ID of the latest request of one kind; it is empty when none was
        /// sent, the send failed or the request was cancelled.
        /// </summary>
        private string detailRestID = "";
        private string iapRestID = "";
        private string gradeRestID = "";
        private string groupRestID = "";
        private string mainRestID = "";
        private string copyRightRestID = "";
        private string userCountRestID = "";

        public static ServerAPI GetInstance() => instance;

        /// <summary>The main page's categories.</summary>
        public void GetMainData()
        {
            mainRestID = SendRequest("apps/marketplace/v3/categories/home?" + CombineHeaderParm() + "&start=1&rows=20", "GET");
        }

        public void GetDetailData(string appId)
        {
            detailRestID = SendRequest("apps/marketplace/v3/apps/" + appId + "?" + CombineHeaderParm(), "GET");
        }

        public void GetAppIAP(string appId)
        {
            iapRestID = SendRequest("apps/marketplace/v1/apps/" + appId + "/iap?" + CombineHeaderParm(), "GET");
        }

        public void PutGradePoint(string appId, int gradePoint)
        {
            gradeRestID = SendRequest("apps/marketplace/v1/apps/" + appId + "/grade?" + CombineHeaderParm() + "&grade=" + gradePoint, "PUT");
        }

        /// <summary>One page of a category's apps.</summary>
        public void GetGroupData(string categoryId, int page, int perPage)
        {
            // Example: category "c1", page 2 and 40 per page give
            // apps/marketplace/v2/dynamic/c1/apps?modelid=…&page=2&perpage=40.
            groupRestID = SendRequest("apps/marketplace/v2/dynamic/" + categoryId + "/apps?" + CombineHeaderParm() + "&page=" + page + "&perpage=" + perPage, "GET");
        }

        /// <summary>The store's copyright notice (shown in the US).</summary>
        public void GetCopyRightData()
        {
            copyRightRestID = SendRequest("apps/marketplace/v1/copyright?" + CombineHeaderParm(), "GET");
        }

        /// <summary>The EU user-count notice of the settings page.</summary>
        public void GetEUUserCountData()
        {
            userCountRestID = SendRequest("apps/marketplace/v1/usercount?" + CombineHeaderParm(), "GET");
        }

        public void CancelRequest(CommonDefines.ViewType viewType)
        {
            switch (viewType)
            {
                case CommonDefines.ViewType.eMainView:
                    mainRestID = "";
                    break;
                case CommonDefines.ViewType.eDetailView:
                    // The detail page owns three requests, all cleared together; other view types
                    // clear nothing.
                    detailRestID = iapRestID = gradeRestID = "";
                    break;
                case CommonDefines.ViewType.eGroupView:
                    groupRestID = "";
                    break;
            }
        }

        private static string CombineHeaderParm()
        {
            // Every request carries the model, country, language and firmware codes from
            // DeviceInfo as query parameters.
            return "modelid=" + DeviceInfo.Instance.Modelid + "&countrycode=" + DeviceInfo.Instance.Countrycode + "&vdlangcode=" + DeviceInfo.Instance.GetLanguageCode() + "&firmcode=" + DeviceInfo.Instance.Firmcode;
        }

        private string SendRequest(string url, string type)
        {
            try
            {
                // A new plug-in is created, initialised and given its timeout and caller header
                // for each request.
                IUtilityPlugInBase restPlugin = UtilityPlugInFactory.Instance.CreateUtilityPlugIn("SAFRestPlugin");
                if (restPlugin == null)
                {
                    AppsLogger.Log("no REST plug-in", AppsLogger.LogLevel.LOG_ERROR);
                    return "";
                }
                restPlugin.CallAPI("Init");
                restPlugin.CallAPI("SetTimeout", 10000, 3);
                restPlugin.CallAPI("SetHeader", "X-VD-Caller", CommonDefines.AppsPackageName);
                // The plug-in's return value is the request ID; any failure gives an empty ID,
                // which never matches a reply.
                return restPlugin.CallAPI("SendRequestAsync", url, type, new UIPlugInEventHandler(RestReceive))?.ToString() ?? "";
            }
            catch (Exception e)
            {
                AppsLogger.Log("SendRequest exception = " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
                return "";
            }
        }

        /// <summary>The plug-in answers on a worker thread: the answer is handled on the UI thread.</summary>
        private void RestReceive(object sender, object obj)
        {
            // With CancellationToken.None a queued reply always runs; a cancelled request is
            // filtered out by its ID in HandleReply instead.
            Task.Factory.StartNew(() => HandleReply(obj), CancellationToken.None, TaskCreationOptions.None, UITaskSchedulerService.Instance.GetUITaskScheduler());
        }

        private void HandleReply(object obj)
        {
            JsonData rspObj;
            try
            {
                rspObj = JsonMapper.ToObject(obj?.ToString());
            }
            catch (Exception e)
            {
                AppsLogger.Log("bad reply: " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
                return;
            }
            string id = rspObj?["id"]?.ToString();
            if (string.IsNullOrEmpty(id))
            {
                return;
            }
            // A missing status counts as success, and any status other than "200" counts as
            // failure; most listeners then get null instead of the reply.
            bool failed = rspObj["status"] != null && rspObj["status"].ToString() != "200";
            if (id == mainRestID)
            {
                EventMediator.Trigger("EVENT_MAIN_DATA_READY", failed ? null : rspObj);
            }
            else if (id == detailRestID)
            {
                EventMediator.Trigger("EVENT_DETAIL_DATA_READY", failed ? null : rspObj);
                if (failed)
                {
                    // The detail page also gets a server error box showing the status.
                    CommonOperation.ShowSeverErrorMsgBox(rspObj["status"].ToString());
                }
            }
            else if (id == iapRestID)
            {
                // IAP and grade replies are passed whole, failed or not, so their listeners see
                // the status themselves.
                EventMediator.Trigger("EVENT_IAP_DATA_READY", rspObj);
            }
            else if (id == gradeRestID)
            {
                EventMediator.Trigger("EVENT_GRADE_POINT_RESULT_READY", rspObj);
            }
            else if (id == copyRightRestID)
            {
                EventMediator.Trigger(CommonDefines.EVENT_COPYRIGHT_DATA_READY, failed ? null : rspObj);
            }
            else if (id == userCountRestID)
            {
                EventMediator.Trigger(CommonDefines.EVENT_EU_USERCOUNT_DATA_READY, failed ? null : rspObj);
            }
            else if (id == groupRestID)
            {
                EventMediator.Trigger("EVENT_GROUP_DATA_READY", failed ? null : rspObj);
                if (failed)
                {
                    // The message box's button hands on to the group page (EVENT_SERVER_ERROR_HANDLER_ON_GROUPVIEW).
                    CommonOperation.ShowSeverErrorMsgBox(rspObj["status"].ToString());
                }
            }
        }
    }
}
