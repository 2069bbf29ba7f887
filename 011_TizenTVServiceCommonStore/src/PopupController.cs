/*
 * Controls the app's popups from one static place. ShowPopup checks whether a popup may appear,
 * closes whatever is open and remembers the widget that should get focus back. It then sends basic
 * message boxes to the message-box or network plugin, and every other accepted type to a navigate
 * view through the Router or to the PIN plugin. Views report what is actually on screen through
 * NotifyPopupShow and NotifyPopupHide, which keep the shared basic and navigate flags and current
 * types that IsPopupShow and HideView read. Init must run first: it registers the button-click,
 * deactivation and deep-link listeners and sets the flag that ShowPopup requires. Button clicks
 * come back as an event and are routed by message box type and button index to uninstall, app
 * launch, a Router back step or app exit.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using LitJson;
using System.Diagnostics.Contracts;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.Binding;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.Service.Flux.Command;
using Tizen.TV.Service.Flux.Event;
using Tizen.TV.Service.Flux.Store;
using Tizen.TV.Service.Flux.View;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// All state lives in static fields, so there is a single popup state for the whole process,
    /// shared by every caller.
    /// </summary>
    public static class PopupController
    {
        /// <summary>
        /// True while a basic popup is flagged. ShowPopup and NotifyPopupShow set it and
        /// NotifyPopupHide clears it; the basic range runs from MessageBox to NetworkErrorPopup.
        /// </summary>
        public static bool BIsBasicPopupShow
        {
            get { return bIsBasicPopupShow; }
        }

        /// <summary>
        /// True while a navigate popup is flagged. ShowNavigatePopup sets it after navigating and
        /// NotifyPopupHide clears it. HideView reads it to decide whether to take one Router step
        /// back.
        /// </summary>
        public static bool BIsNavigatePopupShow
        {
            get { return bIsNavigatePopupShow; }
        }

        /// <summary>
        /// Holds the basic type last reported to NotifyPopupShow, or NONE after a hide in that
        /// range. ShowMessageBox reports MessageBox here even when NetworkErrorPopup was requested.
        /// </summary>
        public static CommonDefines.PopupType CurrentBasicType
        {
            get { return nCurrentBasicType; }
        }
        private static CommonDefines.PopupType nCurrentBasicType = CommonDefines.PopupType.NONE;
        /// <summary>
        /// HideView and HideBasicPopup compare this with PinPopup. The PIN popup is shown by a
        /// plugin instead of a Router view, so it is closed by event and not by Router.Back.
        /// </summary>
        private static CommonDefines.PopupType nCurrentNavigateType = CommonDefines.PopupType.NONE;
        private static bool bIsBasicPopupShow = false;
        private static bool bIsNavigatePopupShow = false;
        /// <summary>
        /// Set by Init. ShowPopup refuses every request until it is true.
        /// </summary>
        private static bool bInit = false;
        /// <summary>
        /// Holds the widget that had focus before the newest popup. Each ShowPopup call overwrites
        /// it, and it is passed to the plugins, the popup views and the insufficient-space
        /// follow-up popup.
        /// </summary>
        private static FluxViewEx vLastFocusWgt = null;
        /// <summary>
        /// Holds the preTouch value saved from a press-return message box. Only the exact string
        /// "true" makes the idle callback relaunch the menu on touch LFD models, and any
        /// NotifyPopupHide call turns "true" into "false".
        /// </summary>
        private static string preTouchValue = "";
        /// <summary>
        /// Created once in Init and kept in this field, so the same delegate object stays
        /// referenced after AddIdle has been handed it.
        /// </summary>
        private static Delegate idleEventDelegate;
        /// <summary>
        /// 弹窗控制器初始化函数
        /// </summary>
        public static void Init()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            // AddListener removes the handlers before adding them, so calling Init more than once
            // does not stack duplicate registrations.
            AddListener();
            bInit = true;

            // Built here once. Only the press-return button handler queues it.
            idleEventDelegate = (IdleCallbackFunctionDelegate)IdleCallbackFunction;
        }

        /// <summary>
        /// A parameterless delegate type, so that IdleCallbackFunction can be stored as a plain
        /// Delegate and passed to AddIdle.
        /// </summary>
        private delegate void IdleCallbackFunctionDelegate();
        /// <summary>
        /// Queued by the press-return button. Both branches end by triggering EVENT_EXIT_APP. They
        /// differ only in what happens first: a menu relaunch on LFD models, or a voice-guide flag
        /// on other models.
        /// </summary>
        private static void IdleCallbackFunction()
        {
            AppsLogger.Log("IdleCallbackFunction", AppsLogger.LogLevel.LOG_ERROR);
            if(CommonStatusFunction.IsLFDModel())
            { 
                // The menu relaunch needs all three conditions: an LFD model, touch support, and a
                // saved preTouch value of exactly "true". Otherwise the LFD model just exits.
                if (CommonStatusFunction.IsTouchSupport() && "true" == preTouchValue)
                {
                    AppControl launchAppControl = new AppControl();
                    launchAppControl.ApplicationId = "org.tizen.menu";
                    // The menu-item key is added only when ExtraData exists. Either way the launch
                    // request is still sent.
                    if (null != launchAppControl.ExtraData)
                    {
                        launchAppControl.ExtraData.Add("menuitem", "ep-appstore");
                    }
                    AppControl.SendLaunchRequest(launchAppControl);
                }
                AppsLogger.Log("It's LFD model,  exit app directly.", AppsLogger.LogLevel.LOG_ERROR);
                EventMediator.Trigger("EVENT_EXIT_APP");
            }
            else
            {
                // Flagged before exit, so the voice guide treats the next entry into the app as a
                // first entry.
                VoiceGuideMgr.Instance.IsFirstEnterIntoApps = true;
                EventMediator.Trigger("EVENT_EXIT_APP");
            }
        }
        /// <summary>
        /// 增加Event监听器
        /// </summary>
        private static void AddListener()
        {
            AppsLogger.I("");
            // Removing first keeps repeated calls from registering the same handler twice for one
            // event.
            RemoveListener();
            //MessageBox button clicked event
            EventMediator.On("MSG_POPUP_BUTTON_CLICKED", OnMsgBoxButtonClicked);
            // A deep link to the smarthub view reuses DetailBoxTypeOfSmarthub, which exits only
            // while SmartHubView is current.
            EventMediator.On("EVENT_ON_DEACTIVE", OnDeactive);
            EventMediator.On("EVENT_DEEPLINK_TO_SMARTHUB_VIEW", DetailBoxTypeOfSmarthub);
        }
        /// <summary>
        /// 去除Event监听器
        /// </summary>
        private static void RemoveListener()
        {
            AppsLogger.I("");
            //MessageBox button clicked event
            EventMediator.Remove("MSG_POPUP_BUTTON_CLICKED", OnMsgBoxButtonClicked);
            EventMediator.Remove("EVENT_ON_DEACTIVE", OnDeactive);
            EventMediator.Remove("EVENT_DEEPLINK_TO_SMARTHUB_VIEW", DetailBoxTypeOfSmarthub);
        }
        /// <summary>
        /// 弹窗显示接口
        /// </summary>
        /// <param name="type"></param>
        /// <param name="lastFocusWgt"></param>
        /// <param name="param"></param>
        public static void ShowPopup(CommonDefines.PopupType type, FluxViewEx lastFocusWgt= null, JsonData param = null,Object model = null)
        {
            AppsLogger.Log("type = " + type.ToString() + " ,binit = " + bInit, AppsLogger.LogLevel.LOG_ERROR);
            AppsLogger.Log("AppsVersion: " + CommonDefines.AppsVersion, AppsLogger.LogLevel.LOG_ERROR);

            // Rejects calls made before Init and any type outside the enum range that ends at
            // SettingActivationPopup. The bound depends on enum order, so a new popup type must
            // sit inside this range to be accepted.
            if ((type < 0) || (type > CommonDefines.PopupType.SettingActivationPopup) || !bInit)
            {
                AppsLogger.Log("Error: type not support or PopupController no init! ", AppsLogger.LogLevel.LOG_ERROR);
                return;
            }

            //search view can not show pop up
            if ("SearchAllView" == CommonFunctions.GetCurrentViewName())
            {
                AppsLogger.Log("Current in Searchview not show popup ! ", AppsLogger.LogLevel.LOG_ERROR);
                return;
            }
            // In common detail mode, an empty current view name drops the request.
            if (CommonStatusFunction.IsCommonDetail && "" == CommonFunctions.GetCurrentViewName())
            {
                AppsLogger.Log("Return to search all view, don't show popup.", AppsLogger.LogLevel.LOG_ERROR);
                return;
            }
            // Only MessageBox is blocked while the app is terminating or deactivated.
            // NetworkErrorPopup and the navigate types still go ahead.
            if (type == CommonDefines.PopupType.MessageBox)
            {
                if (AppController.IsTerminate || AppController.GetAppState() == AppController.AppState.Stat_Deactive)
                {
                    AppsLogger.Log("It's Terminate or Deactive status, don't show basic popup.", AppsLogger.LogLevel.LOG_ERROR);
                    return;
                }
            }
            // Runs only after every early return has passed, so a rejected request leaves any
            // current popup in place. Otherwise it closes basic popups, steps back out of a
            // non-PIN navigate popup and stops the app-launch plugin, so at most one popup of ours
            // remains.
            HideView();

            AppsLogger.Log("lastFocusWgt = "+ lastFocusWgt, AppsLogger.LogLevel.LOG_ERROR);
            // A widget passed in explicitly wins. Otherwise the current focus from
            // StoreFocusController is taken, read after HideView has run.
            if (null != lastFocusWgt)
            {
                vLastFocusWgt = lastFocusWgt;
            }
            else
            {
                vLastFocusWgt = StoreFocusController.GetCurrentFocus();
                AppsLogger.Log("FocusWidget: " + vLastFocusWgt?.FocusWidget?.ToString() + ",name:" + vLastFocusWgt?.FocusWidget?.Name, AppsLogger.LogLevel.LOG_ERROR);
            }

            // Basic types set the basic flag and go to the message box plugins. Every other type
            // listed here goes through ShowNavigatePopup along with the caller's model object.
            switch (type)
            {
                case CommonDefines.PopupType.MessageBox:
                case CommonDefines.PopupType.NetworkErrorPopup:
                    bIsBasicPopupShow = true;
                    ShowMessageBox(param);
                    break;
                case CommonDefines.PopupType.PinPopup:
                case CommonDefines.PopupType.DeletePopup:
                case CommonDefines.PopupType.LockAppsPinPopup:
                case CommonDefines.PopupType.DetailMorePopup:
                case CommonDefines.PopupType.AutoUpdatePopup:
                case CommonDefines.PopupType.UsbInstallPopup:
                case CommonDefines.PopupType.DeveloperPopup:
                case CommonDefines.PopupType.DeepLink3rdPartyPopup:
                case CommonDefines.PopupType.SettingCopyRightPopup:
                case CommonDefines.PopupType.SettingUserCountPopup:
                case CommonDefines.PopupType.SettingActivationPopup:
                case CommonDefines.PopupType.SmartHubInfoPopup:
                    AppsLogger.Log("[PopupController] setting mode: " + model, AppsLogger.LogLevel.LOG_ERROR);
                    ShowNavigatePopup(type, param, model);
                    break;
            }
        }

        /// <summary>
        /// 该处为弹窗显示时，在每个view的Enter中调用，用于记录弹窗显示状态
        /// </summary>
        /// <param name="type"></param>
        /// <param name="lastFocusWgt"></param>
        public static void NotifyPopupShow(CommonDefines.PopupType type, Tizen.NUI.BaseComponents.View lastFocusWgt = null)
        {
            AppsLogger.Log("type = " + type.ToString(), AppsLogger.LogLevel.LOG_ERROR);

            // Both ranges depend on enum order. MessageBox through NetworkErrorPopup count as
            // basic; PinPopup through SettingActivationPopup count as navigate. For example,
            // DeletePopup changes only the navigate flag and type and leaves basic state alone. A
            // type in neither range changes nothing.
            if (type >= CommonDefines.PopupType.MessageBox && type <= CommonDefines.PopupType.NetworkErrorPopup)
            {
                bIsBasicPopupShow = true;
                nCurrentBasicType = type;
            }

            if (type >= CommonDefines.PopupType.PinPopup && type <= CommonDefines.PopupType.SettingActivationPopup)
            {
                bIsNavigatePopupShow = true;
                nCurrentNavigateType = type;
            }

            AppsLogger.Log("bIsBasicPopupShow = " + bIsBasicPopupShow + " ,nCurrentBasicType:" + nCurrentBasicType, AppsLogger.LogLevel.LOG_ERROR);
            AppsLogger.Log("bIsNavigatePopupShow = " + bIsNavigatePopupShow + " ,nCurrentNavigateType" + nCurrentNavigateType, AppsLogger.LogLevel.LOG_ERROR);
        }

        /// <summary>
        /// 该处为弹窗隐藏时，在每个view的Back最开始时调用，用于记录弹窗隐藏状态
        /// </summary>
        /// <param name="type"></param>
        public static void NotifyPopupHide(CommonDefines.PopupType type)
        {
            AppsLogger.Log("type = " + type.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            // Any hide turns a saved "true" preTouch value into "false", whichever type is passed.
            if("true" == preTouchValue)
                preTouchValue = "false";
            // Mirrors NotifyPopupShow: the same two enum ranges pick which flag and type go back
            // to false and NONE.
            if (type >= CommonDefines.PopupType.MessageBox && type <= CommonDefines.PopupType.NetworkErrorPopup)
            {
                bIsBasicPopupShow = false;
                nCurrentBasicType = CommonDefines.PopupType.NONE;
            }

            if (type >= CommonDefines.PopupType.PinPopup && type <= CommonDefines.PopupType.SettingActivationPopup)
            {
                bIsNavigatePopupShow = false;
                nCurrentNavigateType = CommonDefines.PopupType.NONE;
            }

            AppsLogger.I("bIsBasicPopupShow = " + bIsBasicPopupShow + " ,nCurrentBasicType:" + nCurrentBasicType);
            AppsLogger.I("bIsNavigatePopupShow = " + bIsNavigatePopupShow + " ,nCurrentNavigateType" + nCurrentNavigateType);
        }
        /// <summary>
        /// 显示系统基础弹窗
        /// </summary>
        /// <param name="param"></param>
        private static void ShowMessageBox(JsonData param)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            // param must carry msgBoxType. The value is cast to int and then to MsgBoxType, so it
            // has to be stored as an integer in the JsonData.
            if (null == param || param["msgBoxType"] == null)
            {
                AppsLogger.Log("Error: msgbox type not support!", AppsLogger.LogLevel.LOG_ERROR);
                return;
            }

            // Records the basic popup as MessageBox before any plugin call, whichever basic type
            // was requested.
            NotifyPopupShow(CommonDefines.PopupType.MessageBox);

            // For the server-error-network and network-keep-app types, the focused widget's name
            // is written into param as focusWgtName. This changes the caller's own JsonData
            // object.
            if (null != vLastFocusWgt && null != vLastFocusWgt.FocusWidget)
            {
                if ((int)param["msgBoxType"] == (int)CommonDefines.MsgBoxType.eMsgBoxTypeServerErrorNetwork ||
                   (int)param["msgBoxType"] == (int)CommonDefines.MsgBoxType.eMsgBoxTypeNetworkErrorKeepApp)
                {
                    param["focusWgtName"] = vLastFocusWgt.FocusWidget.Name;
                    AppsLogger.Log("focusWgtName :" + param["focusWgtName"], AppsLogger.LogLevel.LOG_ERROR);
                }
            }

            AppsLogger.Log("msgBoxType :" + param["msgBoxType"], AppsLogger.LogLevel.LOG_ERROR);
            // Network and network-keep-app go to the network utility plugin. Every other type,
            // server-error-network included, goes to the general message box plugin. Both receive
            // the saved focus widget and the possibly updated param.
            if ((int)param["msgBoxType"] == (int)CommonDefines.MsgBoxType.eMsgBoxTypeNetwork ||
                (int)param["msgBoxType"] == (int)CommonDefines.MsgBoxType.eMsgBoxTypeNetworkErrorKeepApp)
            {
                NetworkUtilPluginWrapper.Instance.ShowNetworkErrorPopup((CommonDefines.MsgBoxType)(int)param["msgBoxType"], vLastFocusWgt, param, "");
            }
            else
            {
                MsgBoxPluginWrapper.Instance.ShowMsgBox((CommonDefines.MsgBoxType)(int)param["msgBoxType"], vLastFocusWgt, param, "");
            }
        }
        /// <summary>
        /// 显示pin输入弹窗
        /// </summary>
        /// <param name="param"></param>
        private static void ShowPinPopup(JsonData param)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            // A null param clears the basic flag and returns without recording any popup.
            if (null == param)
            {
                AppsLogger.Log("Error: pin popup param error!", AppsLogger.LogLevel.LOG_ERROR);
                bIsBasicPopupShow = false;
                return;
            }
            bool blocked = Boolean.Parse(param["isLocked"].ToString());
            NotifyPopupShow(CommonDefines.PopupType.PinPopup);
        }
        /// <summary>
        /// 显示Navigate view类型弹窗
        /// </summary>
        /// <param name="type">Nav view type enum</param>
        /// <param name="param">Param related nav view</param>
        private static void ShowNavigatePopup(CommonDefines.PopupType type, JsonData param, Object modelObj)
        {
            AppsLogger.Log("type = " + type.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            // A repeat request for the navigate type already flagged is ignored. A different
            // navigate type goes ahead.
            if (bIsNavigatePopupShow && type == nCurrentNavigateType)
            {
                AppsLogger.Log("Same navigate popup Show, Return.", AppsLogger.LogLevel.LOG_ERROR);
                return;
            }

            // vInfo is handed to the view being left, so it knows which widget to focus. para is
            // handed to the popup view, with its size, type, model, focus widget and, for some
            // types, the caller's param.
            string ViewName = "";
            AppsViewInfo vInfo = new AppsViewInfo();
            BasePopupView.BasePopupPara para = new BasePopupView.BasePopupPara();
            ViewInfo viewInfo = new ViewInfo();
            switch (type)
            {
                case CommonDefines.PopupType.DeletePopup:
                    // The as casts give null when modelObj has another type, so the popup gets a
                    // null model instead of an exception.
                    ListItemModel _model = modelObj as ListItemModel;
                    // FocusWidgetID is filled only when a focus widget exists. FocusWidget is
                    // assigned either way, possibly to null.
                    if (null != vLastFocusWgt)
                    {
                        vInfo.FocusWidgetID = vLastFocusWgt.Name;
                    }
                    vInfo.FocusWidget = vLastFocusWgt;

                    para.Width = OSDDefines.DELETE_APP_POPUP_W;
                    para.Height = OSDDefines.DELETE_APP_POPUP_H;
                    para.Type = CommonDefines.PopupType.DeletePopup;
                    para.Model = _model;
                    para.LastFocusV = vLastFocusWgt;
                    // Only Delete, DeepLink3rdParty, Pin, LockAppsPin and Activation copy param
                    // into para.Param. The other navigate popups get no param.
                    para.Param = param;

                    ViewName = "DeleteAppPopupView";
                    break;
                case CommonDefines.PopupType.DetailMorePopup:
                    BaseModel model = modelObj as BaseModel;
                    if (null != vLastFocusWgt)
                    {
                        vInfo.FocusWidgetID = vLastFocusWgt.Name;
                    }
                    vInfo.FocusWidget = vLastFocusWgt;

                    para.Height = OSDDefines.DETAIL_MORE_POPUP_H;
                    para.Width = OSDDefines.DETAIL_MORE_POPUP_W;
                    para.Type = CommonDefines.PopupType.DetailMorePopup;
                    para.Model = model;
                    para.LastFocusV = vLastFocusWgt;

                    ViewName = "DetailMorePopupView";
                    AppsLogger.Log("Height = " + para.Height + ",Width="+para.Width, AppsLogger.LogLevel.LOG_ERROR);
                    break;
                case CommonDefines.PopupType.SettingCopyRightPopup:
                    BaseModel modelCR = modelObj as BaseModel;
                    if (null != vLastFocusWgt)
                    {
                        vInfo.FocusWidgetID = vLastFocusWgt.Name;
                    }
                    vInfo.FocusWidget = vLastFocusWgt;

                    para.Height = OSDDefines.COPYRIGHT_POPUP_H;
                    para.Width = OSDDefines.COPYRIGHT_POPUP_W;
                    para.Type = CommonDefines.PopupType.SettingCopyRightPopup;
                    AppsLogger.Log("[PopupController] model: " + modelCR, AppsLogger.LogLevel.LOG_ERROR);
                    para.Model = modelCR;
                    para.LastFocusV = vLastFocusWgt;

                    ViewName = "SettingCopyRightPopupView";
                    break;
                case CommonDefines.PopupType.SettingUserCountPopup:
                    BaseModel modelEU = modelObj as BaseModel;
                    if (null != vLastFocusWgt)
                    {
                        vInfo.FocusWidgetID = vLastFocusWgt.Name;
                    }
                    vInfo.FocusWidget = vLastFocusWgt;

                    // The user count popup and the SmartHub info popup both reuse the detail-more
                    // popup dimensions.
                    para.Height = OSDDefines.DETAIL_MORE_POPUP_H;
                    para.Width = OSDDefines.DETAIL_MORE_POPUP_W;
                    para.Type = CommonDefines.PopupType.SettingUserCountPopup;
                    AppsLogger.Log("[PopupController] model: " + modelEU, AppsLogger.LogLevel.LOG_ERROR);
                    para.Model = modelEU;
                    para.LastFocusV = vLastFocusWgt;

                    ViewName = "SettingUserCountPopupView";
                    break;
                case CommonDefines.PopupType.AutoUpdatePopup:
                    // AutoUpdatePopup sets FocusWidget but never FocusWidgetID, and passes no
                    // model.
                    vInfo.FocusWidget = vLastFocusWgt;

                    para.Width = OSDDefines.AUTO_UPDATE_POPUP_W;
                    para.Height = OSDDefines.AUTO_UPDATE_POPUP_H;
                    para.Type = CommonDefines.PopupType.AutoUpdatePopup;
                    para.Model = null;
                    para.LastFocusV = vLastFocusWgt;

                    ViewName = "AutoUpdatePopupView";
                    break;
                case CommonDefines.PopupType.UsbInstallPopup:
                    BaseModel _umodel = modelObj as BaseModel;
                    if (null != vLastFocusWgt)
                    {
                        vInfo.FocusWidgetID = vLastFocusWgt.Name;
                    }
                    vInfo.FocusWidget = vLastFocusWgt;

                    para.Width = OSDDefines.USB_INSTALL_POPUP_W;
                    para.Height = OSDDefines.USB_INSTALL_POPUP_H;
                    para.Type = CommonDefines.PopupType.UsbInstallPopup;
                    para.Model = _umodel;
                    para.LastFocusV = vLastFocusWgt;

                    ViewName = "UsbInstallPopupView";
                    break;
                case CommonDefines.PopupType.DeveloperPopup:
                    BaseModel _dmodel = modelObj as BaseModel;
                    if (null != vLastFocusWgt)
                    {
                        vInfo.FocusWidgetID = vLastFocusWgt.Name;
                    }
                    vInfo.FocusWidget = vLastFocusWgt;

                    para.Width = OSDDefines.DEVELOPER_POPUP_W;
                    para.Height = OSDDefines.DEVELOPER_POPUP_H;
                    para.Type = CommonDefines.PopupType.DeveloperPopup;
                    para.Model = _dmodel;
                    para.LastFocusV = vLastFocusWgt;

                    ViewName = "DevModeSettingPopupView";
                    break;
                case CommonDefines.PopupType.DeepLink3rdPartyPopup:
                    if (null != vLastFocusWgt)
                    {
                        vInfo.FocusWidgetID = vLastFocusWgt.Name;
                    }
                    vInfo.FocusWidget = vLastFocusWgt;

                    para.Width = OSDDefines.DEEPLINK_3RD_POPUP_W;
                    para.Height = OSDDefines.DEEPLINK_3RD_POPUP_H;
                    para.Type = CommonDefines.PopupType.DeepLink3rdPartyPopup;
                    para.Model = null;
                    para.LastFocusV = vLastFocusWgt;
                    para.Param = param;

                    ViewName = "DeepLink3rdPartyPopupView";
                    break;
                // The PIN popup is shown by a plugin, not by the Router. This case builds its own
                // JsonData and returns early, so the Router navigation below and the navigate flag
                // never apply to it. Its state is recorded only through NotifyPopupShow.
                case CommonDefines.PopupType.PinPopup:
                    if (null != vLastFocusWgt)
                    {
                        vInfo.FocusWidgetID = vLastFocusWgt.Name;
                    }
                    vInfo.FocusWidget = vLastFocusWgt;

                    para.Width = OSDDefines.PIN_POPUP_W;
                    para.Height = OSDDefines.PIN_POPUP_H;
                    para.Type = CommonDefines.PopupType.PinPopup;
                    para.Model = null;
                    para.LastFocusV = vLastFocusWgt;
                    para.Param = param;

                    ViewName = "PinPopupView";

                    // param is indexed here without a null check. limitAge and title use
                    // null-conditional ToString, so either can be null.
                    string limitAge = param["limitAge"]?.ToString();
                    JsonData pinPara = new JsonData();
                    string title = param["title"]?.ToString();
                    pinPara["popupType"] = Convert.ToInt32(CommonDefines.PopupType.PinPopup);
                    // Text choice, in order. A needed age lock image wins, and its spoken message
                    // names the app title. Otherwise a true isLocked gives the unlock texts.
                    // Anything else, a null isLocked included, gives the lock texts.
                    if (BrazilLockController.Instance.IsNeedShowLockImage(limitAge))
                    {
                        pinPara["title"] = StoreResources.GetText("COM_SID_UNLOCK_M_UNLOCK");
                        //TTS pronunciation
                        pinPara["messageText"] = StoreResources.GetText("TV_SID_APPS_MIX_CDMAY_OPEN_APP_ENTER_PIN_CODE").Replace("{0}", title);
                        // The {0} placeholder in the spoken text is replaced by the title. With a
                        // null title, String.Replace removes the placeholder.
                        pinPara["message"] = StoreResources.GetText("COM_ENTER_YOUR_PIN");
                        pinPara["limitAge"] = limitAge;
                    }
                    else if ((null != param["isLocked"]) && (bool)param["isLocked"])//unlock
                    {
                        pinPara["title"] = StoreResources.GetText("COM_SID_UNLOCK_M_UNLOCK");
                        //TTS pronunciation
                        pinPara["message"] = StoreResources.GetText("COM_TV_SID_ENTER_PIN_UNLOCK_SELECTED_ITEM_ABBR_TEXT");
                    }
                    else//lock
                    {
                        pinPara["title"] = StoreResources.GetText("SID_LOCK_KR_HOTEL");
                        //TTS pronunciation
                        pinPara["message"] = StoreResources.GetText("COM_TV_SID_ENTER_PIN_LOCK_SELECTED_ITEM_ABBR_TEXT");
                    }
                    pinPara["buttonText"] = StoreResources.GetText("COM_SID_CLOSE");
                    // The stored PIN is read from vconf and passed in the plugin parameters,
                    // together with the button text and the caller's appId.
                    pinPara["pinCode"] = VconfWrapper.GetString("db/menu/system/change_pin");
                    pinPara["appId"] = param["appId"];

                    // The focus widget and the parameters are stored on the plugin instance before
                    // ShowPinPopup is called.
                    PinPopupPluginWrapper.Instance.lastFocusWgt = vLastFocusWgt;

                    PinPopupPluginWrapper.Instance.param = pinPara;
                    PinPopupPluginWrapper.Instance.ShowPinPopup(pinPara, "");
                    return;
                case CommonDefines.PopupType.LockAppsPinPopup:
                    if (null != vLastFocusWgt)
                    {
                        vInfo.FocusWidgetID = vLastFocusWgt.Name;
                    }
                    vInfo.FocusWidget = vLastFocusWgt;
                    // Only an appId of exactly "ShowBrazilLockView" fills para and names
                    // PinPopupView. For any other or missing appId, ViewName stays empty and para
                    // keeps its defaults when the shared navigation below runs.
                    if (null != param && null!=param["appId"] && ("ShowBrazilLockView" == param["appId"].ToString()))
                    {
                        para.Width = OSDDefines.PIN_POPUP_W;
                        para.Height = OSDDefines.PIN_POPUP_H;
                        para.Type = CommonDefines.PopupType.LockAppsPinPopup;
                        para.Model = null;
                        para.LastFocusV = vLastFocusWgt;
                        para.Param = param;

                        ViewName = "PinPopupView";
                    }
                    break;
                case CommonDefines.PopupType.SmartHubInfoPopup:
                    if (null != vLastFocusWgt)
                    {
                        vInfo.FocusWidgetID = vLastFocusWgt.Name;
                    }
                    vInfo.FocusWidget = vLastFocusWgt;

                    para.Height = OSDDefines.DETAIL_MORE_POPUP_H;
                    para.Width = OSDDefines.DETAIL_MORE_POPUP_W;
                    para.Type = CommonDefines.PopupType.SmartHubInfoPopup;
                    para.LastFocusV = vLastFocusWgt;

                    // This view name has no View suffix, unlike the other cases, and must match
                    // the name the Router knows.
                    ViewName = "SmartHubInfoPopup";
                    break;
                case CommonDefines.PopupType.SettingActivationPopup:
                    if (null != vLastFocusWgt)
                    {
                        vInfo.FocusWidgetID = vLastFocusWgt.Name;
                    }
                    vInfo.FocusWidget = vLastFocusWgt;

                    para.Width = OSDDefines.ACTIVATION_POPUP_W;
                    para.Height = OSDDefines.ACTIVATION_POPUP_H;
                    para.Type = CommonDefines.PopupType.SettingActivationPopup;
                    para.Model = null;
                    para.LastFocusV = vLastFocusWgt;
                    para.Param = param;

                    ViewName = "ActivationPopupView";
                    break;
                default:
                    break;
            }

            // Each Router-shown popup is attached to the root parent as a NAVIGATE view, with
            // IsDestroyView set to true.
            viewInfo.navigateViewInfo.ParentView = CommonFunctions.GetRootParent();
            viewInfo.navigateViewInfo.ViewType = Tizen.TV.Service.Flux.SAF.ViewType.NAVIGATE;
            viewInfo.navigateViewInfo.IsDestroyView = true;
            if (bIsNavigatePopupShow)
            {
                viewInfo.navigateViewInfo.IsDestroyView = true;
            }
            viewInfo.navigateViewInfo.Parameter = para;

            // vInfo goes to the view being left and para to the popup view, and both travel in the
            // single Navigate call.
            viewInfo.currentViewInfo.Parameter = vInfo;
            Router.GetInstance().Navigate(ViewName, viewInfo);

            // Set once Navigate returns. In this class, the navigate type itself changes only in
            // NotifyPopupShow and NotifyPopupHide.
            bIsNavigatePopupShow = true;
        }

        /// <summary>
        /// Returns true if either flag is set. It does not look at the stored types.
        /// </summary>
        public static bool IsPopupShow()
        {
            if (bIsNavigatePopupShow || bIsBasicPopupShow)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Works in a fixed order. First HideBasicPopup closes the toast and sends the hide event.
        /// Next, one Router step back is taken if a non-PIN navigate popup is flagged. Last, the
        /// app-launch plugin is stopped. It does not clear any flag itself.
        /// </summary>
        public static void HideView()
        {
            AppsLogger.Log("bIsBasicPopupShow = " + bIsBasicPopupShow + " ,nCurrentBasicType:" + nCurrentBasicType, AppsLogger.LogLevel.LOG_ERROR);
            AppsLogger.Log("bIsNavigatePopupShow = " + bIsNavigatePopupShow + " ,nCurrentNavigateType" + nCurrentNavigateType, AppsLogger.LogLevel.LOG_ERROR);
            HideBasicPopup();
            // The PIN popup is skipped here because ShowNavigatePopup never puts it on the Router
            // stack. HideBasicPopup has already raised its hide event.
            if (bIsNavigatePopupShow && nCurrentNavigateType != CommonDefines.PopupType.PinPopup)
            {
                Router.GetInstance().Back();
            }
            //Hide rating if showing. 
            AppsLogger.Log("Hide rating before show popup", AppsLogger.LogLevel.LOG_ERROR);
            AppLaunchPluginWrapper.Instance.Stop();
        }
       

        public static void HideBasicPopup()
        {
            AppsLogger.Log("bIsBasicPopupShow = " + bIsBasicPopupShow, AppsLogger.LogLevel.LOG_ERROR);
            // The toast is always hidden, whatever the flags say.
            ToastPopupView.Instance.HideView();

            // The event is raised when a basic popup is flagged or PinPopup is the current
            // navigate type. These are the two kinds of popup shown through plugins.
            if (bIsBasicPopupShow || nCurrentNavigateType == CommonDefines.PopupType.PinPopup)
            {
                EventMediator.Trigger("EVENT_DEACTIVE_HIDE_POPUP");
            }
        }
        //for deeplink jump
        private static void SendLaunchRequst(string applicationId)
        {
            AppsLogger.Log("SendLaunchRequst : " + applicationId, AppsLogger.LogLevel.LOG_ERROR);
            AppControl control = new AppControl();
            control.ApplicationId = applicationId;
            // A launch failure is caught and logged, so callers still go on to their follow-up
            // steps, such as server error handling or app exit.
            try
            {
                AppControl.SendLaunchRequest(control);
            }
            catch (Exception e)
            {
                AppsLogger.Log("SendLaunchRequest exception e: " + e.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            }
        }

        /// <summary>
        /// 弹窗响应按键回调处理
        /// </summary>
        /// <param name="obj"></param>
        private static void OnMsgBoxButtonClicked(object obj)
        {
            // The payload is cast directly, so any other object type throws. Handling is picked by
            // buttonIndex, using separate tables for 0, 1 and -1; any other index does nothing.
            MsgBoxInfoProvider.MsgBoxEvent msgBoxEvent = (MsgBoxInfoProvider.MsgBoxEvent)obj;
            AppsLogger.Log("msgBoxType = " + msgBoxEvent.msgBoxType, AppsLogger.LogLevel.LOG_ERROR);

            if (msgBoxEvent.buttonIndex == 0)
            {
                switch (msgBoxEvent.msgBoxType)
                {
                    case CommonDefines.MsgBoxType.eMsgBoxTypeNetwork:
                        // When the user param is wifi_connect_error, ConnectWifi is tried first. A
                        // non-null result ends handling here. A null result falls through to the
                        // connection test launch, as with any other network message box.
                        if (null != msgBoxEvent.param && null != msgBoxEvent.param["userParam"] &&
                            string.Equals(msgBoxEvent.param["userParam"].ToString(), "wifi_connect_error"))
                        {
                            AppsLogger.Log("Select Wifi Connect button", AppsLogger.LogLevel.LOG_ERROR);
                            var res = NetworkUtilPluginWrapper.Instance.ConnectWifi();
                            if (null != res)
                            {
                                //res is not null indicate this version support new plugin feture.
                                break;
                            }
                        }
                        else
                        {
                            AppsLogger.Log("Launch smarthub-connection-test", AppsLogger.LogLevel.LOG_ERROR);
                        }
                        SendLaunchRequst("org.tizen.smarthub-connection-test");
                        // After the launch, the app exits unless the main view has temporary
                        // content or common detail mode is on.
                        if (false == MainView.BContentExistTempory && false == CommonStatusFunction.IsCommonDetail)
                        {
                            EventMediator.Trigger("EVENT_EXIT_APP");
                        }
                        break;
                    // Both types take the server error path: a group view event on MainGroupView,
                    // otherwise a back step or app exit.
                    case CommonDefines.MsgBoxType.eMsgBoxTypeServerErrorGuide:
                    case CommonDefines.MsgBoxType.eMsgBoxTypeAppNotSupport:
                        DetailBoxTypeOfServerError();
                        break;
                    case CommonDefines.MsgBoxType.eMsgBoxTypeDeleteMyApps:
                        // An app_list of exactly one entry uninstalls that app by its app_id. Zero
                        // or several entries go to the multi-app uninstall with the whole list.
                        // Any flagged navigate popup is then closed with one Router step back.
                        if (null != msgBoxEvent.param && null != msgBoxEvent.param["app_list"])
                        {
                            int count = msgBoxEvent.param["app_list"].Count;
                            AppsLogger.Log("count = " + count, AppsLogger.LogLevel.LOG_ERROR);
                            if (1 == count)
                            {
                                UninstallMgr.UninstallApp(msgBoxEvent.param["app_list"][0]["app_id"].ToString());
                            }
                            else
                            {
                                UninstallMgr.MultiUninstallApps(msgBoxEvent.param["app_list"]);
                            }
                            if (bIsNavigatePopupShow)
                            {
                                Router.GetInstance().Back(); //back to my apps
                            }
                        }
                        break;
                    case CommonDefines.MsgBoxType.eMsgBoxTypeServerErrorNetwork:
                        AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
                        // The connection test app is launched first and the server error path runs
                        // after it, so the app may go back or exit right after the launch request.
                        SendLaunchRequst("org.tizen.smarthub-connection-test");
                        DetailBoxTypeOfServerError();
                        break;
                    case CommonDefines.MsgBoxType.eMsgBoxTypeInsufficientToDownload:
                    case CommonDefines.MsgBoxType.eMsgBoxTypeInsufficientToDownloadInternal:
                        AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
                        // Opens the delete popup by reentering ShowPopup, which first hides the
                        // current popups, reusing the saved focus widget and the message box
                        // param.
                        ShowPopup(CommonDefines.PopupType.DeletePopup, vLastFocusWgt, msgBoxEvent.param);
                        break;
                    case CommonDefines.MsgBoxType.eMsgBoxTypeNeedSignInSso:
                        {
                            // appID, icon, appTitle, size and bUsbInstall are read without checks.
                            // bUsbInstall counts as true only when its string form is exactly
                            // "True".
                            JsonData data = msgBoxEvent.param;
                            if (null != data)
                            {
                                SSOWrapper.SaveAppInfo(data["appID"].ToString(), data["icon"].ToString(), data["appTitle"].ToString(),
                                    data["size"].ToString(), data["bUsbInstall"].ToString() == "True", vLastFocusWgt);
                                SSOWrapper.ShowSSOPopup();
                                AppsKPILogger.AddEventLog("SSOSIGNIN");
                            }
                        }
                        break;
                    case CommonDefines.MsgBoxType.eMsgBoxTypePressReturnButton:
                        AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
                        // param is indexed directly here. preTouch is saved for
                        // IdleCallbackFunction, which does the relaunch and the exit once AddIdle
                        // runs it.
                        preTouchValue = msgBoxEvent.param["preTouch"]?.ToString();
                        AppsLogger.Log("preTouchValue "+preTouchValue, AppsLogger.LogLevel.LOG_ERROR);
                        // When AppInstant is null the null-conditional yields null, which is not
                        // equal to false. In that case no error is logged and nothing is queued.
                        if (false == AppController.AppInstant?.AddIdle(idleEventDelegate))
                        {
                            AppsLogger.Log("Error Add Idle function.", AppsLogger.LogLevel.LOG_ERROR);
                        }
                        break;
                    case CommonDefines.MsgBoxType.eMsgBoxTypeSmarthubInfoView:
                        // null is passed because DetailBoxTypeOfSmarthub does not read its
                        // argument.
                        DetailBoxTypeOfSmarthub(null);
                        break;
                    case CommonDefines.MsgBoxType.eMsgBoxTypeEUUserCount:
                        EventMediator.Trigger("EVENT_EU_USER_COUNT_POPUP_HIDE");
                        break;
                    case CommonDefines.MsgBoxType.eMsgBoxTypeExpiredApp:
                        // Uninstalls the single app named by app_id. A missing param or app_id
                        // does nothing.
                        if (null != msgBoxEvent.param)
                        {
                            if (null != msgBoxEvent.param["app_id"])
                            {
                                UninstallMgr.UninstallApp(msgBoxEvent.param["app_id"].ToString());
                            }
                        }
                        break;
                    default:
                        break;
                }
            }
            else if (msgBoxEvent.buttonIndex == 1)
            {
                AppsLogger.I("msgBoxEvent.buttonIndex = 1");
                switch (msgBoxEvent.msgBoxType)
                {
                    case CommonDefines.MsgBoxType.eMsgBoxTypeNetwork:
                        if (false == MainView.BContentExistTempory && false == CommonStatusFunction.IsCommonDetail)
                        {
                            EventMediator.Trigger("EVENT_EXIT_APP");
                        }
                        break;
                    case CommonDefines.MsgBoxType.eMsgBoxTypeDeleteMyApps:
                        AppsLogger.I("cancel delete");
                        // Cancel raises the delete-popup hide event with true as its payload, the
                        // same as the -1 case.
                        EventMediator.Trigger("EVENT_DELETE_APP_POPUP_HIDE",true);
                        break;
                    case CommonDefines.MsgBoxType.eMsgBoxTypeNeedSignInSso:
                        AppsKPILogger.AddEventLog("SSOCANCEL");
                        break;
                    case CommonDefines.MsgBoxType.eMsgBoxTypeServerErrorNetwork:
                        AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
                        DetailBoxTypeOfServerError();
                        break;
                    default:
                        break;
                }
            }
            else if (msgBoxEvent.buttonIndex == -1)
            {
                // Matches the first-button table for server errors, SmartHub info and user count.
                // For network and delete-apps it acts like the second button: a conditional exit,
                // or the delete-popup hide event.
                switch (msgBoxEvent.msgBoxType)
                {
                    case CommonDefines.MsgBoxType.eMsgBoxTypeServerErrorGuide:
                    case CommonDefines.MsgBoxType.eMsgBoxTypeServerErrorNetwork:
                    case CommonDefines.MsgBoxType.eMsgBoxTypeAppNotSupport:
                        DetailBoxTypeOfServerError();
                        break;
                    case CommonDefines.MsgBoxType.eMsgBoxTypeNetwork:
                        if (false == MainView.BContentExistTempory && false == CommonStatusFunction.IsCommonDetail)
                        {
                            EventMediator.Trigger("EVENT_EXIT_APP");
                        }
                        break;
                    case CommonDefines.MsgBoxType.eMsgBoxTypeDeleteMyApps:
                        AppsLogger.I(" ");
                        EventMediator.Trigger("EVENT_DELETE_APP_POPUP_HIDE", true);
                        break;
                    case CommonDefines.MsgBoxType.eMsgBoxTypeSmarthubInfoView:
                        DetailBoxTypeOfSmarthub(null);
                        break;
                    case CommonDefines.MsgBoxType.eMsgBoxTypeEUUserCount:
                        EventMediator.Trigger("EVENT_EU_USER_COUNT_POPUP_HIDE");
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// On MainGroupView it only raises the group view server error event. Elsewhere it goes
        /// back through RouterController when the Router holds more than one view, and exits when
        /// it holds one or none. For example, a count of 3 goes back and a count of 1 exits.
        /// </summary>
        private static void DetailBoxTypeOfServerError()
        {
            // if current view list is empty in mainView show error view
            if (("MainGroupView" == CommonFunctions.GetCurrentViewName()))
            {
                EventMediator.Trigger("EVENT_SERVER_ERROR_HANDLER_ON_GROUPVIEW");
            }
            else
            {
                // other views , back to mainview
                AppsLogger.Log("ViewList Count = " + Router.GetInstance().GetListCount(), AppsLogger.LogLevel.LOG_ERROR);
                if (1 < Router.GetInstance().GetListCount())
                {
                    RouterController.GetInstance().Back(Router.GetInstance().ID);
                }
                else
                {
                    EventMediator.Trigger("EVENT_EXIT_APP");
                }
            }
        }
        
        /// <summary>
        /// smarthub dance状态下模态窗口按键响应函数
        /// </summary>
        /// <param name="obj"></param>
        private static void DetailBoxTypeOfSmarthub(Object obj)
        {
            AppsLogger.I("");
            // The app exits only when RouterController's current view is a BaseView named
            // SmartHubView. The argument is not read, so the method serves as both the event
            // handler and a direct call with null.
            BaseView _view = RouterController.GetInstance().GetCurrentView() as BaseView;
            if (_view != null)
            {
                if ("SmartHubView" == _view.ViewName)
                {
                    EventMediator.Trigger("EVENT_EXIT_APP");
                }
            }
        }

        /// <summary>
        /// deactive状态收到回调处理
        /// </summary>
        /// <param name="obj"></param>
        private static void OnDeactive(object obj)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            // HideView runs when the check returns true. That happens for a null or unlisted
            // current view, and for the four listed views when their content exists. SmartHubView,
            // and listed views without content, skip the hide.
            if (IsBelongViewContentExist())
            {
                AppsLogger.Log("Need hide ", AppsLogger.LogLevel.LOG_ERROR);
                HideView();
            }
        }

        /// <summary>
        /// Starts at true. It turns false only for SmartHubView, or for MainView, DetailView,
        /// SettingView or SearchAllView when BContentExist is false. It reads the current view from
        /// Router, while DetailBoxTypeOfSmarthub asks RouterController.
        /// </summary>
        private static bool IsBelongViewContentExist()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            bool retBContentExist = true; //no need to hide
            BaseView _view = Router.GetInstance().GetCurrentView() as BaseView;
            if (_view != null)
            {
                AppsLogger.Log("ViewName：" + _view.ViewName, AppsLogger.LogLevel.LOG_ERROR);
                //MainView is exception，because content will not display within 500ms
                if ("MainView" == _view.ViewName)
                {
                    // For MainView this also tells the voice guide the user is coming back into
                    // the app, whatever the content state. So the check has a side effect each
                    // time it runs.
                    VoiceGuideMgr.Instance.IsBackIntoApps = true;
                    if (false == _view.BContentExist)
                    {
                        retBContentExist = false;
                    }
                }
                else if("DetailView" == _view.ViewName
                    || "SettingView" == _view.ViewName
                    || "SearchAllView" == _view.ViewName)
                {
                    if (false == _view.BContentExist)
                    {
                        retBContentExist = false;
                    }
                }
                else if ("SmartHubView" == _view.ViewName)
                {
                    retBContentExist = false;
                }
            }
            return retBContentExist;
        }
    }
}
