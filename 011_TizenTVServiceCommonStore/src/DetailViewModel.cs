/*
 * Backs an app's detail screen in the store. Fetch asks the server for detail data and in-app
 * purchase data, and handlers registered through EventMediator parse the JSON replies into a
 * DetailModel and bindable collections. The detail reply is copied into the model by reflection,
 * turned into screenshot and related-app lists, and announced with EVENT_SHOW_DETAIL. The purchase
 * reply fills the model's in-app purchase fields on its own path. Each reply sets its own validity
 * flag, and button labels and the size line are recomputed on demand from install state, device
 * mode and memory, then published through SetProperty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using Tizen.TV.Service.Flux.SAF;
using System.Text.RegularExpressions;
using LitJson;
using Tizen.TV.UIFW.UIConfig;
using Tizen.TV.Service.Api;

namespace Tizen.TV.Service.CommonStore

{
    public class DetailViewModel:ViewModelBase
    {
        /// <summary>
        /// Empty until the first Fetch, and FetchIap compares against it to ignore requests for any
        /// other app.
        /// </summary>
        private string appId = "";
        public string AppID
        {
            get
            {
                return appId;
            }
        }

        /// <summary>
        /// True only once both the detail reply and the purchase reply for the current Fetch have
        /// parsed fully. Fetch resets both flags, so a new request reads as invalid until both
        /// replies arrive again.
        /// </summary>
        public bool DataValid
        {
            get { return bDetailValid && bIapValid; }          
        }

        /// <summary>
        /// Replaced by a new instance on every Fetch and set to null by Clear. Handlers check for
        /// null so that replies arriving after Clear are dropped.
        /// </summary>
        public DetailModel model;
        private ListItemCollection relatedAppsCollection = new ListItemCollection("RELATEDAPPS", "RELATEDAPPS");
        public ListItemCollection ScreenshotCollection = new ListItemCollection("SCREENSHOT");

        /// <summary>
        /// Both lists hold one inner list per row. DataReady fills them, and the constructor starts
        /// them empty so that Clear can call Clear on them.
        /// </summary>
        private List<List<object>> detailDataList_Screen;
        private List<List<object>> detailDataList_Related;
        private bool bDetailValid;
        private bool bIapValid;

        public List<List<object>> DataList_Screen
        {
            get { return detailDataList_Screen; }
            set { SetProperty(ref detailDataList_Screen, value, "DataList_Screen"); }
        }
        public List<List<object>> DataList_Related
        {
            get { return detailDataList_Related; }
            set { SetProperty(ref detailDataList_Related, value, "DataList_Related"); }
        }
        public string InstallBtnText
        {
            get { return installBtnText; }
            set { SetProperty(ref installBtnText, value, "InstallBtnText"); }
        }

        public string DetailAppSizeText
        {
            get { return detailAppSizeText; }
            set { SetProperty(ref detailAppSizeText, value, "DetailAppSizeText"); }
        }

        public string AddToHomeBtnText
        {
            get { return addToHomeBtnText; }
            set { SetProperty(ref addToHomeBtnText, value, "AddToHomeBtnText"); }
        }

        /// <summary>
        /// The two data lists are created here rather than left null, so bindings and Clear see
        /// empty lists before the first reply.
        /// </summary>
        public DetailViewModel(IBaseView view) : base(view)
        {
            AppsLogger.Log(AppsLogger.LogLevel.LOG_ERROR);
            detailDataList_Screen = new List<List<object>>();
            detailDataList_Related = new List<List<object>>();
        }

        private string installBtnText ="";
        private string addToHomeBtnText = "";
        private string detailAppSizeText = "";
        // Add Event Listener
        public void AddEventListener()
        {
            AppsLogger.Log(AppsLogger.LogLevel.LOG_ERROR);

            // Removing first means that a repeated Fetch re-registers its handlers instead of
            // piling on new ones. This also drops the grade point handler, so
            // AddGradePointListener must be called again after any Fetch if grade results are
            // still wanted.
            RemoveEventListener();
            EventMediator.On("EVENT_DETAIL_DATA_READY", OnParse);
            EventMediator.On("EVENT_IAP_DATA_READY", OnParseIap);
            EventMediator.On("EVENT_APP_INSTALL_UNINSTALL", UpdateDetailAppSizeText);
        }

        /// <summary>
        /// Kept apart from AddEventListener, so the grade point reply is only handled when a caller
        /// asks for it. RemoveEventListener still unregisters it.
        /// </summary>
        public void AddGradePointListener()
        {
            EventMediator.On("EVENT_GRADE_POINT_RESULT_READY", OnParseGradePoint);
        }

        // Remove Event Listener
        public void RemoveEventListener()
        {
            AppsLogger.Log(AppsLogger.LogLevel.LOG_ERROR);

            EventMediator.Remove("EVENT_DETAIL_DATA_READY", OnParse);
            EventMediator.Remove("EVENT_IAP_DATA_READY", OnParseIap);
            EventMediator.Remove("EVENT_APP_INSTALL_UNINSTALL", UpdateDetailAppSizeText);
            EventMediator.Remove("EVENT_GRADE_POINT_RESULT_READY", OnParseGradePoint);
        }

        // Fetch
        public int Fetch(string appId)
        {
            AppsLogger.Log(AppsLogger.LogLevel.LOG_ERROR);

            this.appId = appId;
            model = new DetailModel();
            bDetailValid = false;
            bIapValid = false;
            AddEventListener();

            ServerAPI.GetInstance().GetDetailData(appId);

            // request app iap info
            FetchIap(appId);
			return 0;
		}

		// Request info of iap
		public int FetchIap(string appId)
		{
			// Only the app that was last passed to Fetch is requested. For any other id this does
			// nothing and still returns 0.
			if(appId == this.appId)
			{
				ServerAPI.GetInstance().GetAppIAP(appId);
			}
			return 0;
		}

		/// <summary>
		/// Cancels every pending server request tagged with the detail view type. The registered
		/// handlers stay in place.
		/// </summary>
		public void CancelFetch()
        {
            ServerAPI.GetInstance().CancelRequest(CommonDefines.ViewType.eDetailView);
        }

        public void OnParse(object o)
        {
            AppsLogger.Log("[DetailViewModel]OnParse");
            if (o == null)
            {
                AppsLogger.Log("[DetailViewModel]object is null");
                return;
            }

            // If the payload is not JsonData, the cast gives null, and Parse then logs and returns
            // without touching the model.
            JsonData jsonObject = o as JsonData;
            Parse(jsonObject);
        }

        public void OnParseIap(object o)
        {
            if (o == null || null == model)
            {
                AppsLogger.Log("object is null");
                return;
            }
            // The defaults are written before parsing, so a non-ok status, a missing dpi block or
            // an exception leaves the model with no purchase support, a count of "0" and an empty
            // product list. In those cases bIapValid stays false.
            model.IapSupport = "false";
            model.IapTotalCount = "0";
            model.IapProductDetails.Clear();
            try
            {
                JsonData jsonObject = o as JsonData;
                AppsLogger.Log("OnParseIap");
                // The checks run left to right, so stat is read only on a non-null reply, and dpi
                // is used only when stat is exactly "ok".
                if (jsonObject != null && jsonObject["data"]["rsp"]["stat"].ToString() == "ok" && jsonObject["data"]["rsp"]["dpi"] != null)
                {
                    JsonData iapData = jsonObject["data"]["rsp"]["dpi"];

                    AppsLogger.Log("iapSupport = " + iapData["iapSupport"].ToString());
                    model.IapSupport = iapData["iapSupport"].ToString();
                    // The event fires for any value other than the exact string "false", including
                    // "true" or an unexpected spelling.
                    if (model.IapSupport != "false")
                    {
                        AppsLogger.Log("iapSupport changed");
                        EventMediator.Trigger("EVENT_DETAIL_IAP_CHANGE", null);
                    }

                    AppsLogger.Log("iapTotalCount = " + iapData["iapTotalCount"].ToString());                   
                    model.IapTotalCount = iapData["iapTotalCount"].ToString();

                    // Each product entry must carry productName, productCurrencyCode and
                    // productPrice. If a lookup throws, the catch below stops the loop, and the
                    // products added so far stay in the list while bIapValid stays false.
                    foreach (JsonData item in iapData["iapProductDetails"])
                    {
                        AppsLogger.Log("item = " + item.ToString());

                        IapItem iapItem = new IapItem();
                        iapItem.productName = item["productName"].ToString();
                        iapItem.productCurrencyCode = item["productCurrencyCode"].ToString();
                        iapItem.productPrice = item["productPrice"].ToString();
                        model.IapProductDetails.Add(iapItem);
                    }
                    // This is only reached after every product has been copied. Together with
                    // bDetailValid, it makes DataValid true.
                    bIapValid = true;
                }
            }
            catch (Exception e)
            {
                AppsLogger.Log("OnParseIap exception e = " + e.Message);
            }
        }

        /// <summary>
        /// Handles the server's reply to a grade point submission. An ok status triggers
        /// EVENT_UPDATE_GRADE_POINT, and anything else is only logged.
        /// </summary>
        void OnParseGradePoint(object o)
        {
            AppsLogger.Log();

            if(null == o || null == model)
            {
                AppsLogger.Log("object is null");
                return;
            }
            
            try
            {
                JsonData jsonObject = o as JsonData;
                // The null-conditional keeps the log line from throwing when the payload is not
                // JsonData. The null check below then sends that case to the failure log.
                AppsLogger.Log("jsonObj : " + jsonObject?.ToString());

                if(jsonObject != null && jsonObject["data"]["rsp"]["stat"].ToString() == "ok")
                {
                    EventMediator.Trigger("EVENT_UPDATE_GRADE_POINT", null);
                }
                else
                {
                    AppsLogger.Log("Failed to send grade point.");
                }
            }
            catch (Exception e)
            {
                AppsLogger.Log("OnParseIap exception e = " + e.Message);
            }
        }

        /// <summary>
        /// Needs a non-null model whose installedSize and uninstalledSize were already computed in
        /// Parse. Callers from outside go through UpdateDetailAppSizeText, which checks for null.
        /// </summary>
        private void SetDetailAppSizeText()
        {
            // The size shown depends on install state. An installed app shows installedSize and
            // any other app shows uninstalledSize, and the chosen value is also written back to
            // model.size.
            if(WasWrapper.IsInstalledApp(model.id))
            {
                model.size = model.installedSize;
            }
            else
            {
                model.size = model.uninstalledSize;
            }

            // Memory info is refreshed on each call, so the available figure follows installs and
            // uninstalls when EVENT_APP_INSTALL_UNINSTALL re-runs this.
            DeviceInfo.Instance.UpdateMemoryInfo();
            var availableSize = ConvertFunction.FormatSize(DeviceInfo.Instance.AvailableMemory.ToString());
            var str = new StringBuilder("");

            // Builds "<size label>: <app size> (<available label> <free memory>)" from localized
            // labels. Assigning through the property raises the change notification for the view.
            DetailAppSizeText = str.Clear()
                .Append(StoreResources.GetText("COM_BDP_SID_HTS_SPKR_SIZE_TEXT"))
                .Append(": ")
                .Append(ConvertFunction.FormatSize(model.size))
                .Append(" (")
                .Append(StoreResources.GetText("COM_TV_SID_AVAILABLE_UPPER"))
                .Append(" ")
                .Append(availableSize)
                .Append(")")
                .ToString();
            AppsLogger.Log("DetailAppSizeText:" + DetailAppSizeText);
        }

        // Parse
        void Parse(JsonData jsonObject)
        {
            // Reached from OnParse. The model can be null here if Clear ran before the reply came
            // back, and the reply is then ignored.
            if(null == model || null == jsonObject)
            {
                AppsLogger.Log("mode||jsonObject == null!");
                return;
            }

            AppsLogger.Log("parse" + jsonObject.ToString());
            JsonData dataApps = jsonObject["data"]["rsp"]["apps"];
            // A reply with no apps node counts as a server error. An empty apps array means the
            // app is not supported. Both show a message box and leave bDetailValid false.
            if(null == dataApps)
            {
                AppsLogger.Log("No useful app info. Show error popup.");
                CommonOperation.ShowSeverErrorMsgBox("");
                return;
            }

            if(dataApps.Count == 0)
            {
                AppsLogger.Log("apps field is blank, It means this app is not supported.");
                CommonOperation.ShowAppNotSupportMsgBox("");
                return;
            }

            // Screenshots are cleared only once, before the loop. With several entries in apps,
            // the screenshots of every entry pile up, and the model fields end up holding the last
            // entry's values.
            ScreenshotCollection.Clear();
            foreach (JsonData objData in dataApps)
            {
                // Trims whitespace just inside every double-quoted string before mapping, for keys
                // and values alike. For example, "  Foo  " becomes "Foo". Since the pattern is
                // non-greedy, each quoted string is handled on its own.
                var jsonString = Regex.Replace(objData.ToString(), "\"\\s*(.*?)\\s*\"", "\"$1\"");
                FillInDetailModel(jsonString);

                // Both sizes are computed from the same file fields so that SetDetailAppSizeText
                // can choose one by install state. This has to run after FillInDetailModel has
                // filled those fields.
                model.uninstalledSize = ConvertFunction.CalcAppSize(model.fileSize, model.fileDecompSize, model.fileExtension, false);
                model.installedSize = ConvertFunction.CalcAppSize(model.fileSize, model.fileDecompSize, model.fileExtension, true);

                SetDetailAppSizeText();

                // The raw age rating is turned into display text here. "0" becomes the localized
                // all-ages label, and any other value gets a plus sign, so "12" becomes "12+".
                if (model.rated == "0")
                {
                    model.rated = StoreResources.GetText("COM_SID_ALL_AGES");  //"All ages";
                }
                else
                {
                    model.rated = model.rated + "+";
                }

                // This must come after FillInDetailModel because it reads model.id. It replaces
                // userRating with the local rating or "0".
                UpdateRating();

                // Each of the four screenshot fields adds one thumbnail only when it is non-empty,
                // so the collection holds zero to four items per entry, in field order.
                if (model.screenshot1.Length > 0)
                {
                    ListItemModel item = new ListItemModel();
                    item.Thumbnail = model.screenshot1;
                    ScreenshotCollection.AddModel(item);
                }

                if (model.screenshot2.Length > 0)
                {
                    ListItemModel item = new ListItemModel();
                    item.Thumbnail = model.screenshot2;
                    ScreenshotCollection.AddModel(item);
                }

                if (model.screenshot3.Length > 0)
                {
                    ListItemModel item = new ListItemModel();
                    item.Thumbnail = model.screenshot3;
                    ScreenshotCollection.AddModel(item);
                }

                if (model.screenshot4.Length > 0)
                {
                    ListItemModel item = new ListItemModel();
                    item.Thumbnail = model.screenshot4;
                    ScreenshotCollection.AddModel(item);
                }

                // The related apps are fed to the collection straight from the raw entry, apart
                // from the relatedApps list that FillInDetailModel builds on the model.
                if (objData["relatedApps"] != null)
                {
                    JsonData relatedApps = objData["relatedApps"];
                    relatedAppsCollection.SetCollection(relatedApps);
                }
            }

            // The flag is set and the view notified only after every entry has been processed.
            bDetailValid = true;
            DataReady();
        }

        // Fill In Detail Model
        private void FillInDetailModel(string objStr)
        {
            // Goes over every public property of the model's runtime type and sets it from the
            // JSON member with the same name. This works whatever the order of the members in the
            // reply.
            JsonData jsonObject = JsonMapper.ToObject(objStr);

            Type type = model.GetType();
            PropertyInfo[] propertys = type.GetTypeInfo().GetProperties();
            foreach (PropertyInfo pro in propertys)
            {
                Object valuemodel = pro.GetValue(model, null);
                string valuename = pro.Name;

                AppsLogger.Log("detailmodel's property name = " + valuename);

                // Privileges become typed objects. Entries without a name are skipped, so the list
                // can be shorter than the JSON array.
                if (valuename.Equals("privileges"))
                {
                    IList<Privileges> list = new List<Privileges>();
                    if(null != jsonObject)
                    {
                        foreach (JsonData item in jsonObject[valuename])
                        {
                            Privileges privilege = new Privileges();
                            if (item["name"] != null)
                            {
                                privilege.name = item["name"].ToString();
                                list.Add(privilege);
                            }
                        }
                    }

                    pro.SetValue(model, list, null);
                }
                else if (valuename.Equals("relatedApps"))
                {
                    IList<RelatedApps> list = new List<RelatedApps>();
                    if (null != jsonObject)
                    {
                        foreach (JsonData item in jsonObject[valuename])
                        {
                            RelatedApps relatedApp = new RelatedApps();
                            if (item["icon_r"] != null)
                            {
                                relatedApp.icon_r = item["icon_r"].ToString();
                            }

                            if (item["icon"] != null)
                            {
                                relatedApp.icon = item["icon"].ToString();
                            }

                            if (item["id"] != null)
                            {
                                relatedApp.id = item["id"].ToString();
                            }

                            if (item["title"] != null)
                            {
                                relatedApp.title = item["title"].ToString();
                            }

                            if (item["titleLang"] != null)
                            {
                                relatedApp.titleLang = item["titleLang"].ToString();
                            }

                            if (item["version"] != null)
                            {
                                relatedApp.version = item["version"].ToString();
                            }

                            list.Add(relatedApp);
                        }
                    }

                    pro.SetValue(model, list, null);
                }
                else if (valuename.Equals("IapSupport") || valuename.Equals("IapTotalCount") || valuename.Equals("IapProductDetails"))
                {
                    // do nothing for iap related info
                }
                else
                {
                    // Any other property receives a string, so each one must accept a string
                    // value. A member that is missing or null becomes "", which overwrites
                    // whatever the property held before.
                    string valueStr = "";
                    if (null != jsonObject && jsonObject.ContainsKey(valuename) && jsonObject[valuename] != null)
                    {
                        valueStr = jsonObject[valuename].ToString();
                    }

                    pro.SetValue(model, valueStr, null);
                    AppsLogger.Log("after set value, the value = " + pro.GetValue(model, null));
                }
            }
        }

        // Data ready
        void DataReady()
        {
            // Both assignments go through the property setters, so the view is told about the new
            // lists before EVENT_SHOW_DETAIL fires.
            DataList_Screen = GetDataListOfScreenShot();
            DataList_Related = GetDataListOfRelatedApp();
            EventMediator.Trigger("EVENT_SHOW_DETAIL", null);
        }

        // Get list data
        public List<List<object>> GetDataList()
        {
            AppsLogger.Log("getDataList");
            List<Object> list = new List<object>();
            List<Object> relatedAppsList = new List<object>();
            // Each item that GetDataList returns must be a ListItemModel, because the foreach
            // casts every element to that type.
            foreach (ListItemModel item in (List<object>)ScreenshotCollection.GetDataList())
            {
                AppsLogger.Log("getDataList screenshot " + item.Thumbnail);
                list.Add(item);
            }
            foreach (ListItemModel item in (List<object>)relatedAppsCollection.GetDataList())
            {
                AppsLogger.Log("getDataList title : " + item.MainText);
                relatedAppsList.Add(item);
            }

            List<List<Object>> nRet = new List<List<object>>();
            nRet.Add(list);
            if (relatedAppsList.Count > 0)
                nRet.Add(relatedAppsList);
            return nRet;
        }

        /// <summary>
        /// Always returns exactly one inner list, which may be empty.
        /// </summary>
        public List<List<object>> GetDataListOfScreenShot()
        {
            AppsLogger.Log("GetDataListOfScreenShot");
            List<Object> list = new List<object>();
            foreach (ListItemModel item in (List<object>)ScreenshotCollection.GetDataList())
            {
                AppsLogger.Log("getDataList screenshot " + item.Thumbnail);
                list.Add(item);
            }
            return new List<List<object>>() { list };
        }

        /// <summary>
        /// Returns an empty outer list when there are no related apps, or else a single inner list.
        /// A view binding DataList_Related therefore gets no row at all rather than an empty row.
        /// </summary>
        public List<List<object>> GetDataListOfRelatedApp()
        {
            AppsLogger.Log("GetDataListOfRelatedApp");
            List<Object> relatedAppsList = new List<object>();
            foreach (ListItemModel item in (List<object>)relatedAppsCollection.GetDataList())
            {
                AppsLogger.Log("getDataList title : " + item.MainText);
                relatedAppsList.Add(item);
            }

            List<List<Object>> nRet = new List<List<object>>();
            if (relatedAppsList.Count > 0)
                nRet.Add(relatedAppsList);
            return nRet;
        }

        /// <summary>
        /// Picks the main button label by precedence: installing gives Cancel; installed gives
        /// Install (for a beta test app whose installed version is not the beta), Update (when an
        /// update is flagged or an auto update failed), or Open; not installed gives Install. It
        /// returns the resource key of the chosen label, or "" if an exception occurred before a
        /// label was chosen.
        /// </summary>
        public string UpdateInstallBtnText()
        {
            string textActionID = "";
            try
            {
                // With no model the id is null, and that null is passed as is to the install-state
                // checks.
                var appID = model?.id;
                AppsLogger.Log("appID = " + appID);

                if(WasWrapper.IsInstallingApp(appID))
                {
                    // Should show Cancel button
                    InstallBtnText = StoreResources.GetText("COM_SID_CANCEL"); //"Cancel";
                    textActionID = "COM_SID_CANCEL";
                }
                else if (WasWrapper.IsInstalledApp(appID))
                {
                    if (BetaTestDataManager.Instance.IsBetaTestApp(appID) && (!BetaTestDataManager.Instance.IsBetaVersionInstalled(appID)))
                    {
                        // We need change to "Install" button
                        AppsLogger.Log("This is BetaTest app but installed normal version,  need change to install for install beta test version");
                        InstallBtnText = StoreResources.GetText("COM_SID_INSTALL");
                        textActionID = "COM_SID_INSTALL";
                    }
                    else
                    {
                        JsonData appInfo = WasWrapper.GetAppInfo(appID);
                        CommonFunctions.PrintfWholeStr("appInfo: ", appInfo?.ToString());

                        // bool.Parse accepts only "true" or "false", ignoring case. Any other
                        // value throws, and the catch below then returns "" and leaves
                        // InstallBtnText as it was.
                        if (null != appInfo 
                            && null != appInfo["is_need_update"]
                            && bool.Parse(appInfo["is_need_update"].ToString()))
                        {
                            AppsLogger.Log("Need shown as Update");
                            InstallBtnText = StoreResources.GetText("COM_SID_UPDATE");
                            textActionID = "COM_SID_UPDATE";
                        }
                        else if (AutoUpdateWrapper.AutoUpdateFailedDict.ContainsKey(appID))
                        {
                            // Auto update failed, need shown as update so that use can try to update it again
                            AppsLogger.Log("It's autoupdate app but update failed,  need shown as Update");
                            InstallBtnText = StoreResources.GetText("COM_SID_UPDATE");
                            textActionID = "COM_SID_UPDATE";
                        }
                        else
                        {
                            AppsLogger.Log("Open button");
                            InstallBtnText = StoreResources.GetText("COM_TV_OPEN_M_START_KR_RUN"); //"Open";
                            textActionID = "COM_TV_OPEN_M_START_KR_RUN";
                        }
                    }
                }
                else
                {
                    InstallBtnText = StoreResources.GetText("COM_SID_INSTALL");
                    textActionID = "COM_SID_INSTALL";
                }
            }
            catch(Exception ex)
            {
                AppsLogger.Log("Exception = " + ex.Message);
            }
            return textActionID;
        }
        
        /// <summary>
        /// The label is set first when a model exists, even when the method then returns false to
        /// hide the button. It returns whether the app can still be added.
        /// </summary>
        public bool UpdateAddToHomeBtnText()
        {
            AppsLogger.Log(AppsLogger.LogLevel.LOG_ERROR);
            // The starting label depends on the platform. The Wall and LFD labels come from fixed
            // resources, and LFD depends on whether the product is a Flip. Other TVs get their
            // label from the app's widget category.
            if (CommonStatusFunction.IsTheWallSupport())  //The Wall is supported.
            {
                AddToHomeBtnText = StoreResources.GetText("WALL_SID_ADD_TO_HOME");
            }
            else if (CommonStatusFunction.IsLFDModel())
            {
                // On Flip product, LFD and Signage, it will be shown as "Add to Taskbar".
                if (CommonStatusFunction.IsFlipProduct())
                {
                    AddToHomeBtnText = StoreResources.GetText("COM_SID_B2BAPPS_CDAPR_ADD_TO_TASK_BAR");
                }
                else
                {
                    AddToHomeBtnText = StoreResources.GetText("COM_SID_HELP_ADDTOFAVORITES_KR_FAV");
                }
            }
            else
            {
                // Only the category-based label needs the model. Without one the method returns
                // false before any label is set.
                if (null == model)
                {
                    return false;
                }
                JsonData appInfo = WasWrapper.GetAppInfo(appId);
                if (null != appInfo)
                {
                    // The category is refreshed from the installed app's info when that info is
                    // available. Otherwise the category already on the model is used.
                    model.AppWidgeCategory = appInfo["app_widget_category"].ToString();
                }
                AddToHomeBtnText = CommonOperation.GetAppTargetCategory(model.AppWidgeCategory, appId, true);
            }
            // Check if we need show AddtoHome button
            if(DeviceInfo.Instance.IsHotelMode || null == model|| BetaTestDataManager.Instance.BuiltInAppDictionary.ContainsKey(model.id))
            {
                return false;
            }

            bool isAvailable = false;
            bool isKies2Installing = false;
            CommonOperation.IsAvailableAddToHome(model.id, out isAvailable, out isKies2Installing);
            AppsLogger.Log("isAvailable : " + isAvailable);
            // When the app can't be added, the label switches to an "already added" form. On The
            // Wall it uses its own text, LFD keeps the same texts, and other TVs ask
            // GetAppTargetCategory again with false.
            if(!isAvailable)
            {
                if (CommonStatusFunction.IsTheWallSupport())  //The Wall is supported.
                {
                    AddToHomeBtnText = StoreResources.GetText("WALL_SID_ADDED_HOME");
                }
                else if(CommonStatusFunction.IsLFDModel())
                {
                    // On Flip product, LFD and Signage, it will be shown as "Add to Taskbar".
                    if (CommonStatusFunction.IsFlipProduct())
                    {
                        AddToHomeBtnText = StoreResources.GetText("COM_SID_B2BAPPS_CDAPR_ADD_TO_TASK_BAR");
                    }
                    else
                    {
                        AddToHomeBtnText = StoreResources.GetText("COM_SID_HELP_ADDTOFAVORITES_KR_FAV");
                    }
                }
                else
                {
                    AddToHomeBtnText = CommonOperation.GetAppTargetCategory(model.AppWidgeCategory, model.id, isAvailable);
                }
            }

            return isAvailable;
        }

        /// <summary>
        /// The optional parameter lets this method serve as the install/uninstall event handler as
        /// well as a direct call. In both cases it does nothing until a model exists.
        /// </summary>
        public void UpdateDetailAppSizeText(object obj = null)
        {
            AppsLogger.Log("UpdateDetailAppSizeText");
            if (null == model)
            {
                AppsLogger.Log("model == null");
                return;
            }
            SetDetailAppSizeText();
        }

        /// <summary>
        /// Undoes Fetch: all handlers are unregistered, the model is dropped and every collection
        /// and list is emptied. The appId and both validity flags keep their last values.
        /// </summary>
        public void Clear()
        {
            AppsLogger.Log();
            RemoveEventListener();
            model = null;
            relatedAppsCollection.Clear();
            ScreenshotCollection.Clear();
            DataList_Screen.Clear();
            DataList_Related.Clear();
        }

        // Update rating
        public void UpdateRating()
        {
            AppsLogger.Log();
            if (WasWrapper.IsInstalledApp(model.id))
            {
                JsonData rating = WasWrapper.GetAppRating(model.id);
                if (rating != null && rating["rating"] != null && ((int)rating["rating"] > 0))
                {
                    if((int)rating["rating"] > 5)
                    {
                        model.userRating = "5";
                    }
                    else
                    {
                        model.userRating = rating["rating"].ToString();
                    }
                }
                else
                {
                    model.userRating = "0";
                }
            }
            else
            {
                model.userRating = "0";
            }
            AppsLogger.Log("userRating:" + model.userRating);
        }
    }
}
