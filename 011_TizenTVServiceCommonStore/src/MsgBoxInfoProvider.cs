/*
 * Builds the description of a popup as a LitJson object from a message box type and an optional
 * JSON parameter object. Callers use the shared Instance and call GetMsgBoxInfo. It switches on
 * the type and fills title and message from localized resource keys through
 * StoreResources.GetText. It also sets one or two button labels, the button count, the default
 * focus, the type's integer value and, for some types, a preset name. Some cases read device,
 * debug, system or locally stored data. A few also have side effects: a KPI event log, or saving a
 * caller-given widget name on MsgBoxPluginWrapper.Instance.
 */
using System;
using LitJson;


namespace Tizen.TV.Service.CommonStore
{

    public class MsgBoxInfoProvider
    {
        /// <summary>
        /// Created once, when the type is first used, and returned by Instance on every access. The
        /// class has no instance fields, so results never depend on which instance is used, and
        /// GetMsgBoxInfo reads and writes only outside state.
        /// </summary>
        private static MsgBoxInfoProvider msgBoxInfoinstance = new MsgBoxInfoProvider();
        public static MsgBoxInfoProvider Instance
        {
            get
            {
                return msgBoxInfoinstance;
            }
        }
        /// <summary>
        /// Public and empty, so new MsgBoxInfoProvider() still compiles and works alongside the
        /// shared instance; there is no per-instance setup to run or skip.
        /// </summary>
        public MsgBoxInfoProvider() 
        {
        
        }

        /// <summary>
        /// Value type pairing a message box type with an integer button index and a JSON payload.
        /// Assigning it copies the struct, but the param field of the copy still refers to the same
        /// JsonData object.
        /// </summary>
        public struct MsgBoxEvent
        {
            public CommonDefines.MsgBoxType msgBoxType;
            public int buttonIndex;
            public JsonData param;
        }

        /// <summary>
        /// Returns a new JsonData for the given type. jsonParam may be null: every case that reads
        /// it checks for null first, then falls back to default text or leaves a key out. Every
        /// result has popupType, title, button0Text, buttonNum and defaultFocus. button1Text is set
        /// exactly in the cases where buttonNum is 2. message and preset are absent in some cases,
        /// so readers must not assume they exist.
        /// </summary>
        public JsonData GetMsgBoxInfo(CommonDefines.MsgBoxType msgBoxType, JsonData jsonParam = null)
        {
            AppsLogger.Log("msgBoxType " + msgBoxType.ToString());
            // Starts empty; the first string-keyed assignment below makes it a JSON object, and
            // the keys are added in the order the chosen case assigns them.
            JsonData unitInfo = new JsonData();
            switch (msgBoxType)
            {
                case CommonDefines.MsgBoxType.eMsgBoxTypeNeedSignInSso:
                    {
                        AppsLogger.Log("CommonDefines.MsgBoxType.eMsgBoxTypeNeedSignInSso");

                        // popupType carries the enum's integer value back in the result, so the
                        // object records which type produced it; every case sets it the same way.
                        unitInfo["popupType"] = Convert.ToInt32(CommonDefines.MsgBoxType.eMsgBoxTypeNeedSignInSso);
                        unitInfo["title"] = StoreResources.GetText("COM_TV_SID_LOGIN_SIGN_IN");
                        unitInfo["message"] = StoreResources.GetText("COM_TV_SID_NEED_SIGN_IN_QUAVILOR_ACCOUNT_SIGN");
                        unitInfo["button0Text"] = StoreResources.GetText("COM_TV_SID_LOGIN_SIGN_IN");
                        unitInfo["button1Text"] = StoreResources.GetText("COM_SID_CANCEL");
                        unitInfo["buttonNum"] = 2;
                        unitInfo["defaultFocus"] = 0;
                        // Only some cases set preset; the others leave the key out entirely rather
                        // than storing an empty value.
                        unitInfo["preset"] = "P_PopupSmallBottom_01";
                        // The KPI event is logged on every call with this type, as part of
                        // building the description.
                        AppsKPILogger.AddEventLog("P10_SSO");
                        break;
                    }
                case CommonDefines.MsgBoxType.eMsgBoxTypeNetwork:
                    {
                        AppsLogger.Log("CommonDefines.MsgBoxType.eMsgBoxTypeNetwork");
                        unitInfo["popupType"] = Convert.ToInt32(CommonDefines.MsgBoxType.eMsgBoxTypeNetwork);
                        unitInfo["title"] = StoreResources.GetText("COM_SID_ERROR_KR_ERROR");
                        // The ?. means a null resource text leaves message null instead of
                        // throwing. Otherwise each "{0}" in the text is replaced by the device's
                        // product name.
                        unitInfo["message"] = StoreResources.GetText("PJT_SID_PRINCIPLE_NETWORK_NOT_CONNECTED_GUIDE_MSG")?.Replace("{0}", DeviceInfo.Instance.ProductName);
                        unitInfo["button0Text"] = StoreResources.GetText("COM_TV_SID_TROUBLESHOOT");
                        unitInfo["button1Text"] = StoreResources.GetText("COM_SID_CANCEL");
                        unitInfo["buttonNum"] = 2;
                        unitInfo["defaultFocus"] = 0;

                        break;
                    }
                // Sets the same keys and texts as the eMsgBoxTypeNetwork case above; only
                // popupType differs, so a change to one usually belongs in both.
                case CommonDefines.MsgBoxType.eMsgBoxTypeServerErrorNetwork:
                    {
                        AppsLogger.Log("CommonDefines.MsgBoxType.eMsgBoxTypeServerErrorNetwork");
                        unitInfo["popupType"] = Convert.ToInt32(CommonDefines.MsgBoxType.eMsgBoxTypeServerErrorNetwork);
                        unitInfo["title"] = StoreResources.GetText("COM_SID_ERROR_KR_ERROR");
                        unitInfo["message"] = StoreResources.GetText("PJT_SID_PRINCIPLE_NETWORK_NOT_CONNECTED_GUIDE_MSG")?.Replace("{0}", DeviceInfo.Instance.ProductName);
                        unitInfo["button0Text"] = StoreResources.GetText("COM_TV_SID_TROUBLESHOOT");
                        unitInfo["button1Text"] = StoreResources.GetText("COM_SID_CANCEL");
                        unitInfo["buttonNum"] = 2;
                        unitInfo["defaultFocus"] = 0;
                        break;
                    }
                case CommonDefines.MsgBoxType.eMsgBoxTypeBetaTestError:
                    {
                        AppsLogger.Log("CommonDefines.MsgBoxType.eMsgBoxTypeBetaTestError");

                        unitInfo["popupType"] = Convert.ToInt32(CommonDefines.MsgBoxType.eMsgBoxTypeBetaTestError);
                        unitInfo["title"] = StoreResources.GetText("COM_SID_ERROR_KR_ERROR");
                        // With no jsonParam the message key is never added. If jsonParam is
                        // present but its errorCode is null, ?.ToString yields null, which
                        // concatenates as empty, so the message ends in " : " with nothing after
                        // it.
                        if (jsonParam != null) {
                            unitInfo["message"] = StoreResources.GetText("COM_SID_ERROR_CODE") + " : " + jsonParam["errorCode"]?.ToString();
                        }
                        unitInfo["button0Text"] = StoreResources.GetText("SID_OK");
                        unitInfo["buttonNum"] = 1;
                        unitInfo["defaultFocus"] = 0;
                        unitInfo["preset"] = "P_PopupSmallBottom_01";
                        break;
                    }
                // Two buttons with focus on index 0, so the exit button, not cancel, is focused
                // first.
                case CommonDefines.MsgBoxType.eMsgBoxTypePressReturnButton:
                    {
                        AppsLogger.Log("CommonDefines.MsgBoxType.eMsgBoxTypePressReturnButton");

                        unitInfo["popupType"] = Convert.ToInt32(CommonDefines.MsgBoxType.eMsgBoxTypePressReturnButton);
                        unitInfo["title"] = StoreResources.GetText("COM_SID_EXIT");
                        unitInfo["message"] = StoreResources.GetText("TV_SID_DO_YOU_WANT_TO_EXIT");
                        unitInfo["button0Text"] = StoreResources.GetText("COM_SID_EXIT");
                        unitInfo["button1Text"] = StoreResources.GetText("COM_SID_CANCEL");
                        unitInfo["buttonNum"] = 2;
                        unitInfo["defaultFocus"] = 0;
                        unitInfo["preset"] = "P_PopupSmallBottom_01";
                        break;
                    }
                case CommonDefines.MsgBoxType.eMsgBoxTypeRechedMaxximumItemAllowed:
                    {
                        AppsLogger.Log("CommonDefines.MsgBoxType.eMsgBoxTypeRechedMaxximumItemAllowed");

                        // Fixed texts and a single OK button; nothing here depends on jsonParam or
                        // device state.
                        unitInfo["popupType"] = Convert.ToInt32(CommonDefines.MsgBoxType.eMsgBoxTypeRechedMaxximumItemAllowed);
                        unitInfo["title"] = StoreResources.GetText("COM_SID_TOO_MANY_ITEMS");
                        unitInfo["message"] = StoreResources.GetText("TV_SID_EDEN_NOT_ADD_ITEM_HOME_SCREEN_REMOCE_ITEM_AGAIN");
                        unitInfo["button0Text"] = StoreResources.GetText("SID_OK");
                        unitInfo["buttonNum"] = 1;
                        unitInfo["defaultFocus"] = 0;
                        break;
                    }
                case CommonDefines.MsgBoxType.eMsgBoxTypeFailAddToHome:
                    {
                        AppsLogger.Log("CommonDefines.MsgBoxType.eMsgBoxTypeFailAddToHome");

                        unitInfo["popupType"] = Convert.ToInt32(CommonDefines.MsgBoxType.eMsgBoxTypeFailAddToHome);
                        // The branches are checked in order, so a device that reports both wall
                        // support and an LFD model gets the wall texts. Only the last branch looks
                        // at jsonParam.
                        if (CommonStatusFunction.IsTheWallSupport())
                        {
                            unitInfo["title"] = StoreResources.GetText("WALL_SID_ADD_TO_HOME");
                            unitInfo["message"] = StoreResources.GetText("WALL_SID_THIS_APP_ALREADEY_ADD_HOME_SCREEN");
                        }
                        else if (CommonStatusFunction.IsLFDModel())
                        {
                            // Within the LFD branch, a flip product changes only the title; the
                            // message key is the same either way.
                            if (CommonStatusFunction.IsFlipProduct())
                            {
                                unitInfo["title"] = StoreResources.GetText("COM_SID_B2BAPPS_CDAPR_ADD_TO_TASK_BAR");
                            }
                            else 
                            {
                                unitInfo["title"] = StoreResources.GetText("COM_SID_HELP_ADDTOFAVORITES_KR_FAV");
                            }
                            unitInfo["message"] = StoreResources.GetText("COM_TV_SID_THIS_APP_ALREADEY_ADD_HOME_SCREEN");
                        }
                        else
                        {
                            // This add-to-home text stays the title unless jsonParam has a
                            // non-null appId and WasWrapper.GetAppInfo returns data for it.
                            string addToHomeStr = StoreResources.GetText("COM_TV_SID_ADD_TO_HOME");
                            if (jsonParam != null && jsonParam["appId"] != null)
                            {
                                string appId = jsonParam["appId"].ToString();
                                // Checks the string returned by ToString, separate from the
                                // JsonData null check just above.
                                if (appId != null)
                                {
                                    JsonData appInfo = WasWrapper.GetAppInfo(appId);
                                    if (appInfo != null)
                                    {
                                        // Reads app_widget_category without a null check, so app
                                        // info returned for this path must contain that key with a
                                        // non-null value. The string from GetAppTargetCategory
                                        // replaces the default title.
                                        addToHomeStr = CommonOperation.GetAppTargetCategory(appInfo["app_widget_category"].ToString(), appId, true);
                                    }
                                }
                            }
                            
                            unitInfo["title"] = addToHomeStr;
                            unitInfo["message"] = StoreResources.GetText("COM_TV_SID_THIS_APP_ALREADEY_ADD_HOME_SCREEN");
                        }
                        // Shared by all three branches above: one OK button, focus on it, and the
                        // small bottom preset.
                        unitInfo["button0Text"] = StoreResources.GetText("SID_OK");
                        unitInfo["buttonNum"] = 1;
                        unitInfo["defaultFocus"] = 0;
                        unitInfo["preset"] = "P_PopupSmallBottom_01";
                        break;
                    }
                case CommonDefines.MsgBoxType.eMsgBoxTypeFunctionNotSupport:
                    {
                        AppsLogger.Log("CommonDefines.MsgBoxType.eMsgBoxTypeFunctionNotSupport");

                        unitInfo["popupType"] = Convert.ToInt32(CommonDefines.MsgBoxType.eMsgBoxTypeFunctionNotSupport);
                        // Only the title changes with wall support; the not-supported message and
                        // the single OK button are the same on all devices.
                        if (CommonStatusFunction.IsTheWallSupport())
                        {
                            unitInfo["title"] = StoreResources.GetText("WALL_SID_ADD_TO_HOME");
                        }
                        else
                        {
                            unitInfo["title"] = StoreResources.GetText("COM_TV_SID_ADD_TO_HOME");
                        }
                        unitInfo["message"] = StoreResources.GetText("COM_SID_MODE_NOTSUPPORT");
                        unitInfo["button0Text"] = StoreResources.GetText("SID_OK");
                        unitInfo["buttonNum"] = 1;
                        unitInfo["defaultFocus"] = 0;
                        break;
                    }
                case CommonDefines.MsgBoxType.eMsgBoxTypeAppCanNotDelete:
                    {
                        AppsLogger.Log("CommonDefines.MsgBoxType.eMsgBoxTypeAppCanNotDelete");

                        unitInfo["popupType"] = Convert.ToInt32(CommonDefines.MsgBoxType.eMsgBoxTypeAppCanNotDelete);
                        // Fixed delete title with a cannot-delete message and one OK button;
                        // jsonParam is ignored.
                        unitInfo["title"] = StoreResources.GetText("COM_SID_DELETE");
                        unitInfo["message"] = StoreResources.GetText("COM_TV_SID_BASIC_SET_APPS_DEVICE_CANNOT_DELETED");
                        unitInfo["button0Text"] = StoreResources.GetText("SID_OK");
                        unitInfo["buttonNum"] = 1;
                        unitInfo["defaultFocus"] = 0;
                        unitInfo["preset"] = "P_PopupSmallBottom_01";
                        break;
                    }
                case CommonDefines.MsgBoxType.eMsgBoxTypeFailToUninstall:
                    {
                        AppsLogger.Log("CommonDefines.MsgBoxType.eMsgBoxTypeFailToUninstall");

                        unitInfo["popupType"] = Convert.ToInt32(CommonDefines.MsgBoxType.eMsgBoxTypeFailToUninstall);
                        unitInfo["title"] = StoreResources.GetText("COM_SID_ERROR_KR_ERROR");
                        unitInfo["message"] = StoreResources.GetText("COM_TV_SID_UNABLE_DELETE_TRY_LATER");
                        unitInfo["button0Text"] = StoreResources.GetText("SID_OK");
                        unitInfo["buttonNum"] = 1;
                        unitInfo["defaultFocus"] = 0;
                        unitInfo["preset"] = "P_PopupSmallBottom_01";
                        // Side effect beyond building the result: the caller's widget name is
                        // stored on the shared MsgBoxPluginWrapper instance, replacing any earlier
                        // value, and only when jsonParam supplies it. The eMsgBoxTypeFailDownload
                        // case does the same.
                        if(jsonParam != null && jsonParam["focusWgtName"] != null)
                        {
                            AppsLogger.Log("para.focusWgtName:" + jsonParam["focusWgtName"]?.ToString());
                            MsgBoxPluginWrapper.Instance.lastFocusWgtName = jsonParam["focusWgtName"].ToString();
                        }
                        break;
                    }
                case CommonDefines.MsgBoxType.eMsgBoxTypeDim:
                    {
                        AppsLogger.Log("CommonDefines.MsgBoxType.eMsgBoxTypeDim");

                        unitInfo["popupType"] = Convert.ToInt32(CommonDefines.MsgBoxType.eMsgBoxTypeDim);
                        // The title defaults to a localized information text and the content
                        // defaults to empty. Each is overridden independently by jsonParam's title
                        // or contentText when present, so a caller may supply either one alone.
                        string title = StoreResources.GetText("COM_SID_INFORMATION_M_INFO");
                        if (jsonParam != null && jsonParam["title"] != null)
                        {
                            title = jsonParam["title"].ToString();
                        }
                        string content = "";
                        if (jsonParam != null && jsonParam["contentText"] != null)
                        {
                            content = jsonParam["contentText"].ToString();
                        }
                        unitInfo["title"] = title;
                        unitInfo["message"] = content;
                        unitInfo["button0Text"] = StoreResources.GetText("SID_OK");
                        unitInfo["buttonNum"] = 1;
                        unitInfo["defaultFocus"] = 0;
                        unitInfo["preset"] = "P_PopupSmallBottom_01";
                        break;
                    }
                case CommonDefines.MsgBoxType.eMsgBoxTypeServerErrorGuide:
                    {
                        AppsLogger.Log("CommonDefines.MsgBoxType.eMsgBoxTypeServerErrorGuide");
                        unitInfo["popupType"] = Convert.ToInt32(CommonDefines.MsgBoxType.eMsgBoxTypeServerErrorGuide);
                        unitInfo["title"] = StoreResources.GetText("COM_SID_ERROR_KR_ERROR");
                        // When jsonParam is null, no message and no preset are added; the result
                        // then has only the title, OK button, count and focus.
                        if(jsonParam != null)
                        {
                            if (jsonParam["errorCode"] != null && jsonParam["errorCode"].ToString().Length > 0)
                            {
                                // These two error codes get a fixed message that does not include
                                // the code, and no preset is set on this path.
                                if (
                                        jsonParam["errorCode"].ToString() == "1544001" ||
                                        jsonParam["errorCode"].ToString() == "1544104"
                                   )
                                {
                                    unitInfo["message"] = StoreResources.GetText("COM_SID_PRINCIPLE_CCOCT_UNABLE_CONNECT_SERVER_UNPLUG_POWER_RESET_PATH");
                                }
                                else
                                {
                                    // Any other non-empty code is put in place of "{0}" in the
                                    // maintenance text, and the small bottom preset is used.
                                    unitInfo["message"] = StoreResources.GetText("TV_SID_MIX_SERVER_IS_UNDER_MAINTENANCE")?.Replace("{0}", jsonParam["errorCode"].ToString());
                                    unitInfo["preset"] = "P_PopupSmallBottom_01";
                                }
                            }
                            else
                            {
                                // With a missing or empty code, the whole "({0})" sequence is
                                // removed. Only the bare "{0}" is replaced in the branch above, so
                                // any characters around it stay there.
                                unitInfo["message"] = StoreResources.GetText("TV_SID_MIX_SERVER_IS_UNDER_MAINTENANCE")?.Replace("({0})", "");
                                unitInfo["preset"] = "P_PopupSmallBottom_01";
                            }  
                        }
                        unitInfo["button0Text"] = StoreResources.GetText("SID_OK");
                        unitInfo["buttonNum"] = 1;
                        unitInfo["defaultFocus"] = 0;
                        break;
                    }
                case CommonDefines.MsgBoxType.eMsgBoxTypeAppNotSupport:
                    {
                        AppsLogger.Log("CommonDefines.MsgBoxType.eMsgBoxTypeAppNotSupport");
                        unitInfo["popupType"] = Convert.ToInt32(CommonDefines.MsgBoxType.eMsgBoxTypeAppNotSupport);
                        unitInfo["title"] = StoreResources.GetText("COM_SID_ERROR_KR_ERROR");
                        unitInfo["message"] = StoreResources.GetText("TV_SID_APP_CCJUL_NOT_SUPPORT_UR_DEVICE");
                        unitInfo["button0Text"] = StoreResources.GetText("SID_OK");
                        unitInfo["buttonNum"] = 1;
                        unitInfo["defaultFocus"] = 0;
                        unitInfo["preset"] = "P_PopupSmallBottom_01";
                        break;
                    }
                case CommonDefines.MsgBoxType.eMsgBoxTypeInsufficientToDownloadInternal:
                    {
                        AppsLogger.Log("CommonDefines.MsgBoxType.eMsgBoxTypeInsufficientToDownloadInternal");
                        // The internal-storage variant always uses the external-storage text with
                        // the product name. It does not check for a tuner, unlike
                        // eMsgBoxTypeInsufficientToDownload below.
                        unitInfo["popupType"] = Convert.ToInt32(CommonDefines.MsgBoxType.eMsgBoxTypeInsufficientToDownloadInternal);
                        unitInfo["title"] = StoreResources.GetText("COM_SID_INSUFFICIENT_STORAGE_SPACE");
                        string appSize = "";
                        if (jsonParam != null && jsonParam["size"] != null)
                        {
                            // A missing size leaves appSize as an empty string, which is still
                            // passed to ConvertFunction.ConvertSize below.
                            appSize = jsonParam["size"].ToString();
                        }
                        string productName = DeviceInfo.Instance.ProductName;
                        // Replace is called directly here, without ?., so this resource text must
                        // be non-null.
                        string message = StoreResources.GetText("PJT_SID_NOT_ENOUGH_SOTRAGE_EXTERNAL").Replace("{0}", productName);
                        // Result layout: the storage text, a blank line, then the space-required
                        // label, " : " and the converted size. For example: "<storage
                        // text>\n\n<label> : <size>".
                        unitInfo["message"] = message + "\n\n" + StoreResources.GetText("TV_SID_SPACE_REQUIRED") + " : " + ConvertFunction.ConvertSize(appSize, "", "", true, false);
                        unitInfo["button0Text"] = StoreResources.GetText("TV_SID_DELETE_APP");
                        unitInfo["button1Text"] = StoreResources.GetText("COM_SID_CANCEL");
                        unitInfo["buttonNum"] = 2;
                        unitInfo["defaultFocus"] = 0;
                        break;
                    }
                case CommonDefines.MsgBoxType.eMsgBoxTypeInsufficientToDownload:
                    {
                        AppsLogger.Log("CommonDefines.MsgBoxType.eMsgBoxTypeInsufficientToDownload");
                        unitInfo["popupType"] = Convert.ToInt32(CommonDefines.MsgBoxType.eMsgBoxTypeInsufficientToDownload);
                        unitInfo["title"] = StoreResources.GetText("COM_SID_INSUFFICIENT_STORAGE_SPACE");
                        string appSize = "";
                        if (jsonParam != null && jsonParam["size"] != null)
                        {
                            appSize = jsonParam["size"].ToString();
                        }
                        string productName = DeviceInfo.Instance.ProductName;
                        string message = "";
                        // IsTunerSupport is called twice, once for the log and once for the
                        // branch; both calls are expected to agree.
                        AppsLogger.Log("IsTunerSupport : " + CommonStatusFunction.IsTunerSupport().ToString());
                        // Devices with a tuner get a text without a product name. The others get a
                        // text where "{0}" becomes the product name, and that text must be
                        // non-null because Replace has no ?. here.
                        if(CommonStatusFunction.IsTunerSupport())
                        {
                            message = StoreResources.GetText("REP.DEVICE.SCREEN_SID_CCDEC_MEMORY_LOW_TO_INSTALL_MORE_MEMORY_MSG");
                        }
                        else
                        {
                            message = StoreResources.GetText("PJT_TV_SID_TV_MEMORY_LOW_TO_INSTALL_MORE_MEMORY_MSG").Replace("{0}", productName);
                        }
                        unitInfo["message"] = message + "\n\n" + StoreResources.GetText("TV_SID_SPACE_REQUIRED") + " : " + ConvertFunction.ConvertSize(appSize, "", "", true, false);
                        unitInfo["button0Text"] = StoreResources.GetText("TV_SID_DELETE_APP");
                        unitInfo["button1Text"] = StoreResources.GetText("COM_SID_CANCEL");
                        unitInfo["buttonNum"] = 2;
                        unitInfo["defaultFocus"] = 0;
                        break;
                    }
                case CommonDefines.MsgBoxType.eMsgBoxTypeDeleteMyApps:
                    {
                        AppsLogger.Log("CommonDefines.MsgBoxType.eMsgBoxTypeDeleteMyApps");
                        unitInfo["popupType"] = Convert.ToInt32(CommonDefines.MsgBoxType.eMsgBoxTypeDeleteMyApps);
                        unitInfo["title"] = StoreResources.GetText("COM_SID_DELETE");
                        string contentText = "";
                        if (jsonParam != null && jsonParam["app_title"] != null)
                        {
                            // A non-null app_title is placed in the "{0}" of the single-item
                            // question. Without it, the generic delete-selected-items question is
                            // shown instead.
                            contentText = StoreResources.GetText("COM_TV_SID_MIX_WANT_TO_DLELTE_KR_ITEM").Replace("{0}", jsonParam["app_title"].ToString());
                        }
                        else
                        {
                            contentText = StoreResources.GetText("COM_TV_SID_DO_YOU_WANT_TO_DELETE_THE_SELECTED_ITEMS");
                        }
                        AppsLogger.Log("contentText :" + contentText);
                        unitInfo["message"] = contentText;
                        unitInfo["button0Text"] = StoreResources.GetText("COM_SID_DELETE");
                        unitInfo["button1Text"] = StoreResources.GetText("COM_SID_CANCEL");
                        unitInfo["buttonNum"] = 2;
                        // Focus goes to index 1, the second button (button1Text, cancel), instead
                        // of the delete button. Every other two-button case here focuses index 0.
                        unitInfo["defaultFocus"] = 1;
                        unitInfo["preset"] = "P_PopupSmallBottom_01";
                        break;
                    }
                case CommonDefines.MsgBoxType.eMsgBoxTypeFailDownload:
                    {
                        AppsLogger.Log("CommonDefines.MsgBoxType.eMsgBoxTypeFailDownload");
                        unitInfo["popupType"] = Convert.ToInt32(CommonDefines.MsgBoxType.eMsgBoxTypeFailDownload);
                        unitInfo["title"] = StoreResources.GetText("COM_SID_ERROR_KR_ERROR");
                        string errorCode = "";
                        if (jsonParam != null && jsonParam["errorCode"] != null)
                        {
                            errorCode = jsonParam["errorCode"].ToString();
                        }
                        // When errorCode is missing, the message still ends with the joining
                        // space, since errorCode stays an empty string.
                        unitInfo["message"] = StoreResources.GetText("TV_SID_UNABLE_INSTALL_PLZ_AGAIN_LATER") + " " + errorCode;
                        unitInfo["button0Text"] = StoreResources.GetText("SID_OK");
                        unitInfo["buttonNum"] = 1;
                        unitInfo["defaultFocus"] = 0;
                        unitInfo["preset"] = "P_PopupSmallBottom_01";
                        if (jsonParam != null && jsonParam["focusWgtName"] != null)
                        {
                            AppsLogger.Log("para.focusWgtName:" + jsonParam["focusWgtName"]?.ToString());
                            MsgBoxPluginWrapper.Instance.lastFocusWgtName = jsonParam["focusWgtName"].ToString();
                        }
                        break;
                    }
                case CommonDefines.MsgBoxType.eMsgBoxTypeStoreVersion:
                    {
                        AppsLogger.Log("CommonDefines.MsgBoxType.eMsgBoxTypeStoreVersion");

                        unitInfo["popupType"] = Convert.ToInt32(CommonDefines.MsgBoxType.eMsgBoxTypeStoreVersion);
                        unitInfo["title"] = StoreResources.GetText("COM_SID_INFORMATION_KR_AENNAE");
                        // If GetDebugInfo returns null, this case adds no message key at all. The
                        // eMsgBoxTypeSmarthubInfoView case instead stores a fallback text.
                        JsonData jsonData = WasWrapper.GetDebugInfo();
                        if (jsonData != null)
                        {
                            // A null debug field becomes empty in the concatenation through
                            // ?.ToString. The app version comes from CommonDefines, the plugin
                            // version is looked up by plugin id, and the SW version is read from
                            // the platform's build string.
                            unitInfo["message"] = "Apps: " + CommonDefines.AppsVersion
                                        + "\nSafCommonPlugin: " + CommonStatusFunction.GetPluginVersion("com.quavilor.tv.SAFCommonPlugin")
                                        + "\nCountry: " + jsonData["country"]?.ToString()
                                        + "\nServer Type: " + jsonData["server_type"]?.ToString()
                                        + "\nModel Id: " + jsonData["model_id"]?.ToString()
                                        + "\nSW Version: " + Tizen.TV.System.Config.system_info.GetString(Tizen.TV.System.Config.SystemInfoKeye.TIZEN_TV_SYSTEMINFO_KEY_BUILD_STRING);
                        }
                        unitInfo["button0Text"] = StoreResources.GetText("SID_OK");
                        unitInfo["buttonNum"] = 1;
                        unitInfo["defaultFocus"] = 0;
                        break;
                    }
                case CommonDefines.MsgBoxType.eMsgBoxTypeGroupEmpty:
                    {
                        AppsLogger.Log("CommonDefines.MsgBoxType.eMsgBoxTypeGroupEmpty");

                        unitInfo["popupType"] = Convert.ToInt32(CommonDefines.MsgBoxType.eMsgBoxTypeGroupEmpty);
                        // The title and message are literal English strings, not resource lookups,
                        // so they do not follow the device language.
                        unitInfo["title"] = "Server Error";
                        unitInfo["message"] = "In server response data, there is no category data.";
                        unitInfo["button0Text"] = StoreResources.GetText("SID_OK");
                        unitInfo["buttonNum"] = 1;
                        unitInfo["defaultFocus"] = 0;
                        unitInfo["preset"] = "P_PopupSmallBottom_01";
                        break;
                    }
                case CommonDefines.MsgBoxType.eMsgBoxTypeSmarthubInfoView:
                    {
                        AppsLogger.Log("CommonDefines.MsgBoxType.eMsgBoxTypeSmarthubInfoView");

                        unitInfo["popupType"] = Convert.ToInt32(CommonDefines.MsgBoxType.eMsgBoxTypeSmarthubInfoView);
                        unitInfo["title"] = StoreResources.GetText("COM_SID_INFORMATION_KR_AENNAE");
                        string content = "";
                        JsonData jsonData = WasWrapper.GetDebugInfo();
                        if (jsonData != null)
                        {
                            // Eighteen numbered lines joined by "\n". Most values come from the
                            // debug info object. The duid comes from DeviceInfo, the hwduid from a
                            // vconf key, and the sw_version from the platform build string, so
                            // those three appear even when their debug fields would be null.
                            content = "[1] apps_db_status : " + jsonData["apps_db_status"]?.ToString()
                                        + "\n[2] category_type : " + jsonData["category_type"]?.ToString()
                                        + "\n[3] chip_info : " + jsonData["chip_info"]?.ToString()
                                        + "\n[4] country : " + jsonData["country"]?.ToString()
                                        + "\n[5] duid : " + DeviceInfo.Instance.Duid
                                        + "\n[6] hwduid : " + VconfWrapper.GetString(CommonDefines.DB_COMSS_HWDUID)
                                        + "\n[7] firmware_version : " + jsonData["firmware_version"]?.ToString()
                                        + "\n[8] hubsite_status : " + jsonData["hubsite_status"]?.ToString()
                                        + "\n[9] lineup_model : " + jsonData["lineup_model"]?.ToString()
                                        + "\n[10] local_set : " + jsonData["local_set"]?.ToString()
                                        + "\n[11] local_time : " + jsonData["local_time"]?.ToString()
                                        + "\n[12] mac_addr : " + jsonData["mac_addr"]?.ToString()
                                        + "\n[13] model_id : " + jsonData["model_id"]?.ToString()
                                        + "\n[14] product_type : " + jsonData["product_type"]?.ToString()
                                        + "\n[15] server_type : " + jsonData["server_type"]?.ToString()
                                        + "\n[16] sync_status : " + jsonData["sync_status"]?.ToString()
                                        + "\n[17] webapp_launchfail : " + jsonData["webapp_launchfail"]?.ToString()
                                        + "\n[18] sw_version : " + Tizen.TV.System.Config.system_info.GetString(Tizen.TV.System.Config.SystemInfoKeye.TIZEN_TV_SYSTEMINFO_KEY_BUILD_STRING);
                        }
                        else
                        {
                            // Fallback text used when GetDebugInfo returns null, so this case
                            // always has a message.
                            content = "GetDebugInfo exception.";
                        }
                        unitInfo["message"] = content;
                        unitInfo["button0Text"] = StoreResources.GetText("SID_OK");
                        unitInfo["buttonNum"] = 1;
                        unitInfo["defaultFocus"] = 0;
                        break;
                    }
                case CommonDefines.MsgBoxType.eMsgBoxTypeEUUserCount:
                    {
                        AppsLogger.Log("CommonDefines.MsgBoxType.eMsgBoxTypeEUUserCount");

                        unitInfo["popupType"] = Convert.ToInt32(CommonDefines.MsgBoxType.eMsgBoxTypeEUUserCount);
                        unitInfo["title"] = StoreResources.GetText("COM_SID_INFORMATION_KR_AENNAE");
                        // The stored item must be a string or null for the cast. A null value
                        // concatenates as empty, which leaves the message as just "\n\n".
                        string euUserCountData = (string)StoreLocalStorage.Instance.GetItem("EUUserCountData");

                        unitInfo["message"] = "\n" + euUserCountData + "\n";

                        unitInfo["button0Text"] = StoreResources.GetText("SID_OK");
                        unitInfo["buttonNum"] = 1;
                        unitInfo["defaultFocus"] = 0;
                        break;
                    }
                case CommonDefines.MsgBoxType.eMsgBoxTypeDevelop:
                    {
                        AppsLogger.Log("CommonDefines.MsgBoxType.eMsgBoxTypeDevelop");

                        unitInfo["popupType"] = Convert.ToInt32(CommonDefines.MsgBoxType.eMsgBoxTypeDevelop);
                        unitInfo["title"] = StoreResources.GetText("COM_SID_INFORMATION_KR_AENNAE");

                        // Only the On/Off status sentence depends on IsDevelopMode; the two
                        // instruction sentences are identical in both branches.
                        if (CommonStatusFunction.IsDevelopMode())
                        {
                            unitInfo["message"] = "Develop Mode is in On status.\n" +
                                                 " To enable developer mode on a TV, turn it off and then restart it.\n" +
                                                 " You can turn the TV off by holding the power button for 2 seconds.";
                        }
                        else
                        {
                            unitInfo["message"] = "Develop Mode is in Off status.\n" +
                                                     " To enable developer mode on a TV, turn it off and then restart it.\n" +
                                                     " You can turn the TV off by holding the power button for 2 seconds.";
                        }
                        unitInfo["button0Text"] = StoreResources.GetText("COM_SID_CLOSE");
                        unitInfo["buttonNum"] = 1;
                        unitInfo["defaultFocus"] = 0;
                        break;
                    }
                case CommonDefines.MsgBoxType.eMsgBoxTypeExpiredApp:
                    {
                        AppsLogger.Log("CommonDefines.MsgBoxType.eMsgBoxTypeExpiredApp");

                        unitInfo["popupType"] = Convert.ToInt32(CommonDefines.MsgBoxType.eMsgBoxTypeExpiredApp);
                        unitInfo["title"] = StoreResources.GetText("COM_SID_INFORMATION_KR_AENNAE");
                        // Puts the literal "app" into the "{0}" of the terminated text, then
                        // appends the delete-selected-items question after one space. Both lookups
                        // must return non-null because Replace and the concatenation use them
                        // directly.
                        unitInfo["message"] = StoreResources.GetText("COM_TV_SID_MIX_TERMINATED_NO_LONGER_AVAIL").Replace("{0}", "app") + " " + StoreResources.GetText("COM_TV_SID_DO_YOU_WANT_TO_DELETE_THE_SELECTED_ITEMS");
                        unitInfo["button0Text"] = StoreResources.GetText("COM_SID_DELETE");
                        unitInfo["button1Text"] = StoreResources.GetText("COM_SID_CANCEL");
                        unitInfo["buttonNum"] = 2;
                        unitInfo["defaultFocus"] = 0;
                        unitInfo["preset"] = "P_PopupSmallBottom_01";
                        break;
                    }
                case CommonDefines.MsgBoxType.eMsgBoxTypeNetworkErrorPopupHTV:
                    {
                        AppsLogger.Log("CommonDefines.MsgBoxType.eMsgBoxTypeNetworkErrorPopupHTV");

                        unitInfo["popupType"] = Convert.ToInt32(CommonDefines.MsgBoxType.eMsgBoxTypeNetworkErrorPopupHTV);
                        unitInfo["title"] = StoreResources.GetText("COM_SID_ERROR_KR_ERROR");
                        // One OK button and no preset; nothing here depends on jsonParam or device
                        // state.
                        unitInfo["message"] = StoreResources.GetText("COM_SID_NOT_CONNECTED_INTERNET_FEATURE_NETWROK");
                        unitInfo["button0Text"] = StoreResources.GetText("SID_OK");
                        unitInfo["buttonNum"] = 1;
                        unitInfo["defaultFocus"] = 0;
                        break;
                    }
                case CommonDefines.MsgBoxType.eMsgBoxTypeSingleText:
                    {
                        // The caller gives the title and the text; one OK button.
                        unitInfo["popupType"] = Convert.ToInt32(CommonDefines.MsgBoxType.eMsgBoxTypeSingleText);
                        // If jsonParam or its key is null, the ?. chain yields null and ?? turns
                        // it into an empty string, so title and message are always present as
                        // strings.
                        unitInfo["title"] = jsonParam?["title"]?.ToString() ?? "";
                        unitInfo["message"] = jsonParam?["contentText"]?.ToString() ?? "";
                        unitInfo["button0Text"] = StoreResources.GetText("SID_OK");
                        unitInfo["buttonNum"] = 1;
                        unitInfo["defaultFocus"] = 0;
                        break;
                    }
                default:
                    {
                        AppsLogger.Log("There is not such MsgBoxType: " + msgBoxType.ToString());

                        // An unlisted type still records its own integer value as popupType, with
                        // literal "Default" title and message and a single close button.
                        unitInfo["popupType"] = Convert.ToInt32(msgBoxType);
                        unitInfo["title"] = "Default";
                        unitInfo["message"] = "Default";
                        unitInfo["button0Text"] = StoreResources.GetText("COM_SID_CLOSE");
                        unitInfo["buttonNum"] = 1;
                        unitInfo["defaultFocus"] = 0;
                        break;
                    }
            }
            // A new object is built on each call, so the caller may change or keep it without
            // affecting later results.
            return unitInfo;
        }
    }
}
