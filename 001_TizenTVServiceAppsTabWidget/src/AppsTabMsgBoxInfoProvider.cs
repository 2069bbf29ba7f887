/*
 * Builds the description of an apps-tab message box as a JsonObject for a given MsgBoxType value.
 * Callers reach the shared instance through Instance and call GetMsgBoxInfo with the type and an
 * optional JsonObject of extra values. A single switch fills in popupType, the localized title,
 * message and button labels from AppsLanguageResources, the button count, the index of the first
 * focused button and, for some types, a layout preset. A few cases read the param object for error
 * codes, app titles, app ids or custom text, and the add-to-home failure case also checks device
 * properties and looks up installed-app info. Each call builds and returns a new object, so the
 * caller owns the result.
 */
using System;
using System.Text.Json.Nodes;
using Tizen.NUI;
using Tizen.TV.Service.AppsCommon;
using Tizen.TV.Service.CoBA.Common;
using LitJson;

namespace Tizen.TV.Service.AppsTab.Widget
{
    /// <summary>
    /// Holds no per-call state. The only field is the static shared instance, so every call depends
    /// only on its arguments and on the lookups it makes.
    /// </summary>
    public class AppsTabMsgBoxInfoProvider
    {
        public AppsTabMsgBoxInfoProvider()
        {

        }
        /// <summary>
        /// Created eagerly when the class is first used, so Instance never returns null. The
        /// constructor is public, so other instances can exist, but they behave the same way.
        /// </summary>
        private static AppsTabMsgBoxInfoProvider msgBoxInfoProviderInstance = new AppsTabMsgBoxInfoProvider();
        public static AppsTabMsgBoxInfoProvider Instance
        {
            get
            {
                return msgBoxInfoProviderInstance;
            }
        }

        /// <summary>
        /// Returns an object whose popupType is the integer value of msgBoxType. When buttonNum is
        /// 2 it carries button0Text and button1Text, and when buttonNum is 1 it carries only
        /// button0Text. defaultFocus is the zero-based index of the button that is focused first. A
        /// null param is allowed: cases that read it check for null first, and otherwise they keep
        /// a default text or leave the key unset. Unknown types fall through to the default case
        /// and still return a usable one-button box.
        /// </summary>
        public JsonObject GetMsgBoxInfo(AppsCommonDefine.MsgBoxType msgBoxType, JsonObject param = null)
        {
            AppsCommonLogger.Debug("GetMsgBoxInfo : " + msgBoxType.ToString());
            // Keys are added only by the matching case. A consumer must expect optional keys such
            // as title, button1Text and preset to be missing.
            JsonObject result = new JsonObject();
            switch (msgBoxType)
            {
                // This is the only case without a title key: it sets just a message and a single
                // sign-in button.
                case AppsCommonDefine.MsgBoxType.eMsgBoxTypeQuavilorAccountLogInReminderSso:
                    result["popupType"] = Convert.ToInt32(AppsCommonDefine.MsgBoxType.eMsgBoxTypeQuavilorAccountLogInReminderSso);
                    result["message"] = AppsLanguageResources.GetText("COM_SID_SIGN_IN_QUAVILOR_ACCOUNT_SIGN_IN_KR_EDEN");
                    result["button0Text"] = AppsLanguageResources.GetText("COM_TV_SID_LOGIN_SIGN_IN");
                    result["buttonNum"] = 1;
                    result["defaultFocus"] = 0;
                    break;
                // The first button signs in, the second cancels, and focus starts on the first
                // button (index 0).
                case AppsCommonDefine.MsgBoxType.eMsgBoxTypeNeedSignInSso:
                    AppsCommonLogger.Debug("AppsCommonDefine.MsgBoxType.eMsgBoxTypeNeedSignInSso");
                    result["popupType"] = Convert.ToInt32(AppsCommonDefine.MsgBoxType.eMsgBoxTypeNeedSignInSso);
                    result["title"] = AppsLanguageResources.GetText("COM_TV_SID_LOGIN_SIGN_IN");
                    result["message"] = AppsLanguageResources.GetText("COM_TV_SID_NEED_SIGN_IN_QUAVILOR_ACCOUNT_SIGN");
                    result["button0Text"] = AppsLanguageResources.GetText("COM_TV_SID_LOGIN_SIGN_IN");
                    result["button1Text"] = AppsLanguageResources.GetText("COM_SID_CANCEL");
                    result["buttonNum"] = 2;
                    result["defaultFocus"] = 0;
                    break;
                case AppsCommonDefine.MsgBoxType.eMsgBoxTypeIsNeedUpdate:
                    AppsCommonLogger.Debug("AppsCommonDefine.MsgBoxType.eMsgBoxTypeIsNeedUpdate");
                    result["popupType"] = Convert.ToInt32(AppsCommonDefine.MsgBoxType.eMsgBoxTypeIsNeedUpdate);
                    result["title"] = AppsLanguageResources.GetText("COM_SID_INFORMATION_M_INFO");
                    result["message"] = AppsLanguageResources.GetText("COM_TV_SID_NEW_VERSION_APP_AVIAL_UPDATE");
                    result["button0Text"] = AppsLanguageResources.GetText("COM_SID_UPDATE");
                    result["button1Text"] = AppsLanguageResources.GetText("COM_UPDATE_LATER");
                    result["buttonNum"] = 2;
                    result["defaultFocus"] = 0;
                    break;
                // The message lookup uses ?. so that a missing translation leaves message null
                // instead of throwing. The {0} in the text is replaced with the literal word
                // "ProductName", not with a device value.
                case AppsCommonDefine.MsgBoxType.eMsgBoxTypeNetwork:
                    AppsCommonLogger.Debug("AppsCommonDefine.MsgBoxType.eMsgBoxTypeNetwork");
                    result["popupType"] = Convert.ToInt32(AppsCommonDefine.MsgBoxType.eMsgBoxTypeNetwork);
                    result["title"] = AppsLanguageResources.GetText("COM_SID_ERROR_KR_ERROR");
                    result["message"] = AppsLanguageResources.GetText("PJT_SID_PRINCIPLE_NETWORK_NOT_CONNECTED_GUIDE_MSG")?.Replace("{0}", "ProductName");
                    result["button0Text"] = AppsLanguageResources.GetText("COM_TV_SID_TROUBLESHOOT");
                    result["button1Text"] = AppsLanguageResources.GetText("COM_SID_CANCEL");
                    result["buttonNum"] = 2;
                    result["defaultFocus"] = 0;
                    break;
                // Builds the same title, message, buttons and focus as the network case above.
                // Only popupType differs, so the receiver can tell the two apart.
                case AppsCommonDefine.MsgBoxType.eMsgBoxTypeServerErrorNetwork:
                    AppsCommonLogger.Debug("AppsCommonDefine.MsgBoxType.eMsgBoxTypeServerErrorNetwork");
                    result["popupType"] = Convert.ToInt32(AppsCommonDefine.MsgBoxType.eMsgBoxTypeServerErrorNetwork);
                    result["title"] = AppsLanguageResources.GetText("COM_SID_ERROR_KR_ERROR");
                    result["message"] = AppsLanguageResources.GetText("PJT_SID_PRINCIPLE_NETWORK_NOT_CONNECTED_GUIDE_MSG")?.Replace("{0}", "ProductName");
                    result["button0Text"] = AppsLanguageResources.GetText("COM_TV_SID_TROUBLESHOOT");
                    result["button1Text"] = AppsLanguageResources.GetText("COM_SID_CANCEL");
                    result["buttonNum"] = 2;
                    result["defaultFocus"] = 0;
                    break;
                case AppsCommonDefine.MsgBoxType.eMsgBoxTypeBetaTestError:
                    AppsCommonLogger.Debug("AppsCommonDefine.MsgBoxType.eMsgBoxTypeBetaTestError");
                    result["popupType"] = Convert.ToInt32(AppsCommonDefine.MsgBoxType.eMsgBoxTypeBetaTestError);
                    result["title"] = AppsLanguageResources.GetText("COM_SID_ERROR_KR_ERROR");
                    // Without param, this case sets no message key at all, so the box shows only
                    // the title and the OK button.
                    if (null != param)
                    {
                        // If param has no errorCode, the ?. gives null and string concatenation
                        // treats it as empty. For example, the result is the error-code label
                        // followed by " : " with nothing after it.
                        result["message"] = AppsLanguageResources.GetText("COM_SID_ERROR_CODE") + " : " + (param["errorCode"]?.ToFullString());
                    }
                    result["button0Text"] = AppsLanguageResources.GetText("SID_OK");
                    result["buttonNum"] = 1;
                    result["defaultFocus"] = 0;
                    break;
                case AppsCommonDefine.MsgBoxType.eMsgBoxTypePressReturnButton:
                    AppsCommonLogger.Debug("AppsCommonDefine.MsgBoxType.eMsgBoxTypePressReturnButton");
                    result["popupType"] = Convert.ToInt32(AppsCommonDefine.MsgBoxType.eMsgBoxTypePressReturnButton);
                    result["title"] = AppsLanguageResources.GetText("COM_SID_EXIT");
                    result["message"] = AppsLanguageResources.GetText("TV_SID_DO_YOU_WANT_TO_EXIT");
                    result["button0Text"] = AppsLanguageResources.GetText("COM_SID_EXIT");
                    result["button1Text"] = AppsLanguageResources.GetText("COM_SID_CANCEL");
                    result["buttonNum"] = 2;
                    result["defaultFocus"] = 0;
                    break;
                // A one-button box whose texts come only from localized resources and use no
                // param.
                case AppsCommonDefine.MsgBoxType.eMsgBoxTypeRechedMaxximumItemAllowed:
                    AppsCommonLogger.Debug("AppsCommonDefine.MsgBoxType.eMsgBoxTypeRechedMaxximumItemAllowed");
                    result["popupType"] = Convert.ToInt32(AppsCommonDefine.MsgBoxType.eMsgBoxTypeRechedMaxximumItemAllowed);
                    result["title"] = AppsLanguageResources.GetText("COM_SID_TOO_MANY_ITEMS");
                    result["message"] = AppsLanguageResources.GetText("TV_SID_EDEN_NOT_ADD_ITEM_HOME_SCREEN_REMOCE_ITEM_AGAIN");
                    result["button0Text"] = AppsLanguageResources.GetText("SID_OK");
                    result["buttonNum"] = 1;
                    result["defaultFocus"] = 0;
                    break;
                case AppsCommonDefine.MsgBoxType.eMsgBoxTypeFunctionNotSupport:
                    AppsCommonLogger.Debug("AppsCommonDefine.MsgBoxType.eMsgBoxTypeFunctionNotSupport");
                    result["popupType"] = Convert.ToInt32(AppsCommonDefine.MsgBoxType.eMsgBoxTypeFunctionNotSupport);
                    result["title"] = AppsLanguageResources.GetText("COM_TV_SID_ADD_TO_HOME");
                    result["message"] = AppsLanguageResources.GetText("COM_SID_MODE_NOTSUPPORT");
                    result["button0Text"] = AppsLanguageResources.GetText("SID_OK");
                    result["buttonNum"] = 1;
                    result["defaultFocus"] = 0;
                    break;
                // This is one of the cases that set preset to P_PopupSmallBottom_01. That preset
                // is added only where a case writes it explicitly.
                case AppsCommonDefine.MsgBoxType.eMsgBoxTypeAppCanNotDelete:
                    AppsCommonLogger.Debug("AppsCommonDefine.MsgBoxType.eMsgBoxTypeAppCanNotDelete");
                    result["popupType"] = Convert.ToInt32(AppsCommonDefine.MsgBoxType.eMsgBoxTypeAppCanNotDelete);
                    result["title"] = AppsLanguageResources.GetText("COM_SID_DELETE");
                    result["message"] = AppsLanguageResources.GetText("COM_TV_SID_BASIC_SET_APPS_DEVICE_CANNOT_DELETED");
                    result["button0Text"] = AppsLanguageResources.GetText("SID_OK");
                    result["buttonNum"] = 1;
                    result["defaultFocus"] = 0;
                    result["preset"] = "P_PopupSmallBottom_01";
                    break;
                case AppsCommonDefine.MsgBoxType.eMsgBoxTypeFailToUninstall:
                    AppsCommonLogger.Debug("AppsCommonDefine.MsgBoxType.eMsgBoxTypeFailToUninstall");
                    result["popupType"] = Convert.ToInt32(AppsCommonDefine.MsgBoxType.eMsgBoxTypeFailToUninstall);
                    result["title"] = AppsLanguageResources.GetText("COM_SID_ERROR_KR_ERROR");
                    result["message"] = AppsLanguageResources.GetText("COM_TV_SID_UNABLE_DELETE_TRY_LATER");
                    result["button0Text"] = AppsLanguageResources.GetText("SID_OK");
                    result["buttonNum"] = 1;
                    result["defaultFocus"] = 0;
                    break;
                // Shows caller-supplied text in a one-button box. Both title and message come from
                // param when they are present.
                case AppsCommonDefine.MsgBoxType.eMsgBoxTypeDim:
                    AppsCommonLogger.Debug("AppsCommonDefine.MsgBoxType.eMsgBoxTypeDim");
                    result["popupType"] = Convert.ToInt32(AppsCommonDefine.MsgBoxType.eMsgBoxTypeDim);
                    // Starts from the localized information label. A non-null param["title"]
                    // replaces it, so a caller that sends no title still gets a heading.
                    string title = AppsLanguageResources.GetText("COM_SID_INFORMATION_M_INFO");
                    if (null != param && null != param["title"])
                    {
                        title = param["title"].ToFullString();
                    }
                    // The message stays an empty string, not null, when param or contentText is
                    // missing.
                    string message = "";
                    if (null != param && null != param["contentText"])
                    {
                        message = param["contentText"].ToFullString();
                    }
                    result["title"] = title;
                    result["message"] = message;
                    result["button0Text"] = AppsLanguageResources.GetText("SID_OK");
                    result["buttonNum"] = 1;
                    result["defaultFocus"] = 0;
                    result["preset"] = "P_PopupSmallBottom_01";
                    break;
                // The message depends on param.errorCode. Codes 1544001 and 1544104 get the
                // unplug-and-reset text with no preset. Any other non-empty code is placed into
                // the maintenance text and uses the small-bottom preset. A missing or empty code
                // gets the maintenance text with its "({0})" part removed. With a null param, no
                // message is set.
                case AppsCommonDefine.MsgBoxType.eMsgBoxTypeServerErrorGuide:
                    AppsCommonLogger.Debug("AppsCommonDefine.MsgBoxType.eMsgBoxTypeServerErrorGuide");
                    result["popupType"] = Convert.ToInt32(AppsCommonDefine.MsgBoxType.eMsgBoxTypeServerErrorGuide);
                    result["title"] = AppsLanguageResources.GetText("COM_SID_ERROR_KR_ERROR");
                    if (null != param)
                    {
                        // The null check must come before the Length test. Otherwise the
                        // ToFullString call on a missing node would fail.
                        if (null != param["errorCode"] && param["errorCode"].ToFullString().Length > 0)
                        {
                            // The two codes are compared as exact strings, so they only match when
                            // the code text has no extra characters around it.
                            if (param["errorCode"].ToFullString() == "1544001" || param["errorCode"].ToFullString() == "1544104")
                            {
                                result["message"] = AppsLanguageResources.GetText("COM_SID_PRINCIPLE_CCOCT_UNABLE_CONNECT_SERVER_UNPLUG_POWER_RESET_PATH");
                            }
                            else
                            {
                                // For example, with an errorCode of 500, the {0} slot in the
                                // maintenance text receives "500". ?. keeps message null if the
                                // text is missing.
                                result["message"] = AppsLanguageResources.GetText("TV_SID_MIX_SERVER_IS_UNDER_MAINTENANCE")?.Replace("{0}", param["errorCode"].ToFullString());
                                result["preset"] = "P_PopupSmallBottom_01";
                            }
                        }
                        else
                        {
                            // Removes the whole "({0})" token, parentheses included, so no empty
                            // brackets are left in the maintenance message.
                            result["message"] = AppsLanguageResources.GetText("TV_SID_MIX_SERVER_IS_UNDER_MAINTENANCE")?.Replace("({0})", "");
                            result["preset"] = "P_PopupSmallBottom_01";
                        }
                    }
                    // Every path in this case ends with a single OK button, whichever message
                    // branch was taken.
                    result["button0Text"] = AppsLanguageResources.GetText("SID_OK");
                    result["buttonNum"] = 1;
                    result["defaultFocus"] = 0;
                    break;
                case AppsCommonDefine.MsgBoxType.eMsgBoxTypeAppNotSupport:
                    AppsCommonLogger.Debug("AppsCommonDefine.MsgBoxType.eMsgBoxTypeAppNotSupport");
                    result["popupType"] = Convert.ToInt32(AppsCommonDefine.MsgBoxType.eMsgBoxTypeAppNotSupport);
                    result["title"] = AppsLanguageResources.GetText("COM_SID_ERROR_KR_ERROR");
                    result["message"] = AppsLanguageResources.GetText("TV_SID_APP_CCJUL_NOT_SUPPORT_UR_DEVICE");
                    result["button0Text"] = AppsLanguageResources.GetText("SID_OK");
                    result["buttonNum"] = 1;
                    result["defaultFocus"] = 0;
                    break;
                // This reads param["size"], but the value is not used, so the message does not
                // change with it.
                case AppsCommonDefine.MsgBoxType.eMsgBoxTypeInsufficientToDownloadInternal:
                    AppsCommonLogger.Debug("AppsCommonDefine.MsgBoxType.eMsgBoxTypeInsufficientToDownloadInternal");
                    result["popupType"] = Convert.ToInt32(AppsCommonDefine.MsgBoxType.eMsgBoxTypeInsufficientToDownloadInternal);
                    result["title"] = AppsLanguageResources.GetText("COM_SID_INSUFFICIENT_STORAGE_SPACE");
                    if (null != param && null != param["size"])
                    {
                        param["size"].ToFullString();
                    }
                    string tempCode = "test code";
                    // Fills the {0} slot of the external-storage text with tempCode. The next line
                    // then adds a blank line and the space-required text.
                    string msgContent = AppsLanguageResources.GetText("PJT_SID_NOT_ENOUGH_SOTRAGE_EXTERNAL").Replace("{0}", tempCode);
                    result["message"] = msgContent + "\n\n" + AppsLanguageResources.GetText("TV_SID_SPACE_REQUIRED");
                    result["button0Text"] = AppsLanguageResources.GetText("TV_SID_DELETE_APP");
                    result["button1Text"] = AppsLanguageResources.GetText("COM_SID_CANCEL");
                    result["buttonNum"] = 2;
                    result["defaultFocus"] = 0;
                    break;
                // Same layout as the previous case, but the first part of the message is tempCode2
                // itself instead of a localized sentence.
                case AppsCommonDefine.MsgBoxType.eMsgBoxTypeInsufficientToDownload:
                    AppsCommonLogger.Debug("AppsCommonDefine.MsgBoxType.eMsgBoxTypeInsufficientToDownload");
                    result["popupType"] = Convert.ToInt32(AppsCommonDefine.MsgBoxType.eMsgBoxTypeInsufficientToDownload);
                    result["title"] = AppsLanguageResources.GetText("COM_SID_INSUFFICIENT_STORAGE_SPACE");
                    if (null != param && null != param["size"])
                    {
                        param["size"].ToFullString();
                    }
                    string tempCode2 = "test code";
                    result["message"] = tempCode2 + "\n\n" + AppsLanguageResources.GetText("TV_SID_SPACE_REQUIRED");
                    result["button0Text"] = AppsLanguageResources.GetText("TV_SID_DELETE_APP");
                    result["button1Text"] = AppsLanguageResources.GetText("COM_SID_CANCEL");
                    result["buttonNum"] = 2;
                    result["defaultFocus"] = 0;
                    break;
                // Two buttons, Delete then Cancel. This is the only case where defaultFocus is 1,
                // so focus starts on Cancel.
                case AppsCommonDefine.MsgBoxType.eMsgBoxTypeDeleteMyApps:
                    AppsCommonLogger.Debug("AppsCommonDefine.MsgBoxType.eMsgBoxTypeDeleteMyApps");
                    result["popupType"] = Convert.ToInt32(AppsCommonDefine.MsgBoxType.eMsgBoxTypeDeleteMyApps);
                    result["title"] = AppsLanguageResources.GetText("COM_SID_DELETE");
                    string contentText = "";
                    // When param names an app, its title fills the {0} slot of the single-item
                    // delete question. Otherwise the generic question about the selected items is
                    // used.
                    if (null != param && null != param["app_title"])
                    {
                        contentText = AppsLanguageResources.GetText("COM_TV_SID_MIX_WANT_TO_DLELTE_KR_ITEM").Replace("{0}", param["app_title"].ToFullString());
                    }
                    else
                    {
                        contentText = AppsLanguageResources.GetText("COM_TV_SID_DO_YOU_WANT_TO_DELETE_THE_SELECTED_ITEMS");
                    }
                    AppsCommonLogger.Debug("contentText :" + contentText);
                    result["message"] = contentText;
                    result["button0Text"] = AppsLanguageResources.GetText("COM_SID_DELETE");
                    result["button1Text"] = AppsLanguageResources.GetText("COM_SID_CANCEL");
                    result["buttonNum"] = 2;
                    result["defaultFocus"] = 1;
                    result["preset"] = "P_PopupSmallBottom_01";
                    break;
                // The message is the install-failure text, then a space, then the error code if
                // there is one. Without a code, the text ends with a trailing space.
                case AppsCommonDefine.MsgBoxType.eMsgBoxTypeFailDownload:
                    AppsCommonLogger.Debug("AppsCommonDefine.MsgBoxType.eMsgBoxTypeFailDownload");
                    result["popupType"] = Convert.ToInt32(AppsCommonDefine.MsgBoxType.eMsgBoxTypeFailDownload);
                    result["title"] = AppsLanguageResources.GetText("COM_SID_ERROR_KR_ERROR");
                    string mssagetext = "";
                    if (null != param && null != param["errorCode"])
                    {
                        mssagetext = param["errorCode"].ToFullString();
                    }
                    result["message"] = AppsLanguageResources.GetText("TV_SID_UNABLE_INSTALL_PLZ_AGAIN_LATER") + " " + mssagetext;
                    result["button0Text"] = AppsLanguageResources.GetText("SID_OK");
                    result["buttonNum"] = 1;
                    result["defaultFocus"] = 0;
                    // focusWgtName is only logged here. It does not change the returned object.
                    if (null != param && null != param["focusWgtName"])
                    {
                        AppsCommonLogger.Debug("para.focusWgtName:" + param["focusWgtName"]?.ToString());
                    }
                    break;
                // Shows the apps version constant after an "Apps: " prefix, with no localized
                // message text.
                case AppsCommonDefine.MsgBoxType.eMsgBoxTypeStoreVersion:
                    AppsCommonLogger.Debug("AppsCommonDefine.MsgBoxType.eMsgBoxTypeStoreVersion");
                    result["popupType"] = Convert.ToInt32(AppsCommonDefine.MsgBoxType.eMsgBoxTypeStoreVersion);
                    result["title"] = AppsLanguageResources.GetText("COM_SID_INFORMATION_KR_AENNAE");
                    result["message"] = "Apps: " + AppsCommonDefine.AppsVersion;
                    result["button0Text"] = AppsLanguageResources.GetText("SID_OK");
                    result["buttonNum"] = 1;
                    result["defaultFocus"] = 0;
                    break;
                // The title and message here are fixed English strings, not resource lookups, so
                // they do not follow the display language.
                case AppsCommonDefine.MsgBoxType.eMsgBoxTypeGroupEmpty:
                    AppsCommonLogger.Debug("AppsCommonDefine.MsgBoxType.eMsgBoxTypeGroupEmpty");
                    result["popupType"] = Convert.ToInt32(AppsCommonDefine.MsgBoxType.eMsgBoxTypeGroupEmpty);
                    result["title"] = "Server Error";
                    result["message"] = "In server response data, there is no category data.";
                    result["button0Text"] = AppsLanguageResources.GetText("SID_OK");
                    result["buttonNum"] = 1;
                    result["defaultFocus"] = 0;
                    break;
                // The message is the fixed text "DeviceInfo" held in msg.
                case AppsCommonDefine.MsgBoxType.eMsgBoxTypeSmarthubInfoView:
                    AppsCommonLogger.Debug("AppsCommonDefine.MsgBoxType.eMsgBoxTypeSmarthubInfoView");
                    result["popupType"] = Convert.ToInt32(AppsCommonDefine.MsgBoxType.eMsgBoxTypeSmarthubInfoView);
                    result["title"] = AppsLanguageResources.GetText("COM_SID_INFORMATION_KR_AENNAE");
                    string msg = "DeviceInfo";
                    result["message"] = msg;
                    result["button0Text"] = AppsLanguageResources.GetText("SID_OK");
                    result["buttonNum"] = 1;
                    result["defaultFocus"] = 0;
                    break;
                // The message is tempCode1 with a newline before and after it.
                case AppsCommonDefine.MsgBoxType.eMsgBoxTypeEUUserCount:
                    AppsCommonLogger.Debug("AppsCommonDefine.MsgBoxType.eMsgBoxTypeEUUserCount");
                    result["popupType"] = Convert.ToInt32(AppsCommonDefine.MsgBoxType.eMsgBoxTypeEUUserCount);
                    result["title"] = AppsLanguageResources.GetText("COM_SID_INFORMATION_KR_AENNAE");
                    string tempCode1 = "test code";
                    result["message"] = "\n" + tempCode1 + "\n";
                    result["button0Text"] = AppsLanguageResources.GetText("SID_OK");
                    result["buttonNum"] = 1;
                    result["defaultFocus"] = 0;
                    break;
                // A single button labelled Close, not OK, over a fixed message.
                case AppsCommonDefine.MsgBoxType.eMsgBoxTypeDevelop:
                    AppsCommonLogger.Debug("AppsCommonDefine.MsgBoxType.eMsgBoxTypeDevelop");
                    result["popupType"] = Convert.ToInt32(AppsCommonDefine.MsgBoxType.eMsgBoxTypeDevelop);
                    result["title"] = AppsLanguageResources.GetText("COM_SID_INFORMATION_KR_AENNAE");
                    result["message"] = "test code";
                    result["button0Text"] = AppsLanguageResources.GetText("COM_SID_CLOSE");
                    result["buttonNum"] = 1;
                    result["defaultFocus"] = 0;
                    break;
                // Joins two localized sentences with a space: the terminated-app text with {0}
                // replaced by the word "app", then the delete-selected-items question. Delete is
                // focused first (index 0).
                case AppsCommonDefine.MsgBoxType.eMsgBoxTypeExpiredApp:
                    AppsCommonLogger.Debug("AppsCommonDefine.MsgBoxType.eMsgBoxTypeExpiredApp");
                    result["popupType"] = Convert.ToInt32(AppsCommonDefine.MsgBoxType.eMsgBoxTypeExpiredApp);
                    result["title"] = AppsLanguageResources.GetText("COM_SID_INFORMATION_KR_AENNAE");
                    result["message"] = AppsLanguageResources.GetText("COM_TV_SID_MIX_TERMINATED_NO_LONGER_AVAIL").Replace("{0}", "app") + " " + AppsLanguageResources.GetText("COM_TV_SID_DO_YOU_WANT_TO_DELETE_THE_SELECTED_ITEMS");
                    result["button0Text"] = AppsLanguageResources.GetText("COM_SID_DELETE");
                    result["button1Text"] = AppsLanguageResources.GetText("COM_SID_CANCEL");
                    result["buttonNum"] = 2;
                    result["defaultFocus"] = 0;
                    result["preset"] = "P_PopupSmallBottom_01";
                    break;
                // A one-button network error box. Unlike the other network cases, it has no
                // troubleshoot button.
                case AppsCommonDefine.MsgBoxType.eMsgBoxTypeNetworkErrorPopupHTV:
                    AppsCommonLogger.Debug("AppsCommonDefine.MsgBoxType.eMsgBoxTypeNetworkErrorPopupHTV");
                    result["popupType"] = Convert.ToInt32(AppsCommonDefine.MsgBoxType.eMsgBoxTypeNetworkErrorPopupHTV);
                    result["title"] = AppsLanguageResources.GetText("COM_SID_ERROR_KR_ERROR");
                    result["message"] = AppsLanguageResources.GetText("COM_SID_NOT_CONNECTED_INTERNET_FEATURE_NETWROK");
                    result["button0Text"] = AppsLanguageResources.GetText("SID_OK");
                    result["buttonNum"] = 1;
                    result["defaultFocus"] = 0;
                    break;
                // The title depends on the device. Wall devices get their own title and message.
                // LFD models choose between the task bar and favorites titles based on the flip
                // check. Other devices use a category-based title. The OK button and the preset
                // are the same in every branch.
                case AppsCommonDefine.MsgBoxType.eMsgBoxTypeFailAddToHome:
                    AppsCommonLogger.Debug("AppsCommonDefine.MsgBoxType.eMsgBoxTypeFailAddToHome");
                    result["popupType"] = Convert.ToInt32(AppsCommonDefine.MsgBoxType.eMsgBoxTypeFailAddToHome);
                    if (FSSystemProperty.IsTheWall)
                    {
                        result["title"] = AppsLanguageResources.GetText("WALL_SID_ADD_TO_HOME");
                        result["message"] = AppsLanguageResources.GetText("WALL_SID_THIS_APP_ALREADEY_ADD_HOME_SCREEN");
                    }
                    else if (AppsCommonFunction.IsLFDModel())
                    {
                        // This check is reached only on LFD models that are not Wall devices,
                        // because the Wall branch is tested first.
                        if (AppsCommonFunction.IsFlipProduct())
                        {
                            result["title"] = AppsLanguageResources.GetText("COM_SID_B2BAPPS_CDAPR_ADD_TO_TASK_BAR");
                        }
                        else
                        {
                            result["title"] = AppsLanguageResources.GetText("COM_SID_HELP_ADDTOFAVORITES_KR_FAV");
                        }
                        result["message"] = AppsLanguageResources.GetText("COM_TV_SID_THIS_APP_ALREADEY_ADD_HOME_SCREEN");
                    }
                    else
                    {
                        // Starts from the add-to-home label, which is kept whenever param, appId
                        // or the app info lookup gives nothing.
                        string title1 = AppsLanguageResources.GetText("COM_TV_SID_ADD_TO_HOME");
                        if (null != param && null != param["appId"])
                        {
                            string app_id = param["appId"].ToFullString();
                            if (app_id != null)
                            {
                                // Looks up the installed app by its id. A null result keeps the
                                // default title.
                                JsonData appInfo = WasWrapper.GetAppInfo(app_id);
                                if (null != appInfo)
                                {
                                    // Reads the app's widget category, which GetTargetCategory
                                    // then turns into the title for this app.
                                    string category = appInfo["app_widget_category"].ToString();
                                    title1 = AppsCommonFunction.Instance.GetTargetCategory(category, app_id, true);
                                }
                            }
                        }
                        result["title"] = title1;
                        result["message"] = AppsLanguageResources.GetText("COM_TV_SID_THIS_APP_ALREADEY_ADD_HOME_SCREEN");
                    }
                    result["button0Text"] = AppsLanguageResources.GetText("SID_OK");
                    result["buttonNum"] = 1;
                    result["defaultFocus"] = 0;
                    result["preset"] = "P_PopupSmallBottom_01";
                    break;
                // Reached for any MsgBoxType without its own case. It still returns a complete
                // one-button box titled "Default" and logs the unknown type.
                default:
                    AppsCommonLogger.Debug("There is not such MsgBoxType: " + msgBoxType.ToString());
                    // Uses the incoming value itself, so the receiver sees which unknown type was
                    // asked for.
                    result["popupType"] = Convert.ToInt32(msgBoxType);
                    result["title"] = "Default";
                    result["message"] = "Default";
                    result["button0Text"] = AppsLanguageResources.GetText("COM_SID_CLOSE");
                    result["buttonNum"] = 1;
                    result["defaultFocus"] = 0;
                    break;
            }

            // Returns the object built above. Only the keys written by the chosen case are
            // present.
            return result;
            }
        }
}
