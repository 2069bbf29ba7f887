/*
 * Builds and routes the service-provider setup popups. Callers pick a PopupID, or pass an HTTP
 * failure to ShowRequestFailedPopup, and ShowPopup assembles the title, message and button texts,
 * hides the previous popup and creates a CSSPPopup wired to one private handler per popup kind.
 * When the user answers, the popup times out or something else hides it, that handler hides the
 * popup and turns the result into a PageEvent on the page callback stored by the latest ShowPopup
 * call. The current popup, the chosen handler, the page callback and the last failure message are
 * shared instance state, so only one popup is tracked at a time. The change-provider and
 * skip-change popups open each other when the second button is focused, so that pair can repeat
 * until the first button is chosen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

using CSSPTextResources;
using TextResources = CSSPTextResources.TextResources;
using CSServiceProvider.Model;
namespace CSServiceProvider
{
    /// <summary>
    /// Most callers go through the static Instance, but the constructor is public too, and each
    /// instance keeps its own popup and callback state.
    /// </summary>
    public class PopupMgr
    {
        /// <summary>
        /// Page-level callback that every popup handler raises. ShowPopup replaces it only when it
        /// is given a non-null callback, so a later call with null keeps the earlier callback.
        /// </summary>
        public event PageEventHandler<Component, PageEvent> PageBackEventCB;
        /// <summary>
        /// Handler chosen by ShowPopup for the popup being built. Assigning it inside the class
        /// replaces any previous handler before it is subscribed to the new CSSPPopup.
        /// </summary>
        private event CSSPPopupEventHandler<PopupBackData> PopupBackEventCB;
        /// <summary>
        /// Most recent popup. ShowPopup hides and clears it before building the next one, and each
        /// handler hides it again when the user responds.
        /// </summary>
        public CSSPPopup commonPopup = null;
        /// <summary>
        /// Message for the PopupIdNotConnectToServer popup, filled by ShowRequestFailedPopup. It
        /// stays empty until that method runs and keeps its last value afterwards.
        /// </summary>
        private string strFailedPopupMsg = string.Empty;
        /// <summary>
        /// Created once when the type is first used, and Instance returns this same object on every
        /// read.
        /// </summary>
        private static readonly PopupMgr instance = new PopupMgr();
        public static PopupMgr Instance => instance;

        public PopupMgr()
        {
        }
        /// <summary>
        /// Maps an HTTP failure to a popup with a fixed 30-second timeout: 400 gives the
        /// invalid-header popup, 500 and 503 give the server-down popup, and any other code gives
        /// the not-connected popup whose text carries httpErrCode. Exceptions are logged and
        /// swallowed and ShowPopup's result is discarded, so the caller gets no signal of failure.
        /// </summary>
        public void ShowRequestFailedPopup(long httpCode, string httpErrCode, PageEventHandler<Component, PageEvent> PageBackEventCB)
        {
            try
            {

                switch (httpCode)
                {
                    case CommonDefines.Response_HttpCode_400:
                        ShowPopup(PopupID.PopupIdNotifyInvalidHeader, PageBackEventCB, 30);
                        break;
                    case CommonDefines.Response_HttpCode_500:
                    case CommonDefines.Response_HttpCode_503:
                        ShowPopup(PopupID.PopupIdNotifyServerDown, PageBackEventCB, 30);
                        break;
                    default:
                        string str = TextResources.Resources.TV_SID_IOTTHINGS_MIX_UNABLE_CONNECT_QUAVILOR_SERVER_CHECK;
                        // Must run before ShowPopup below, because the PopupIdNotConnectToServer
                        // case reads strFailedPopupMsg instead of taking the text as an argument.
                        // For httpCode 404 with httpErrCode "E12", the default branch is taken and
                        // "E12" fills the resource string's placeholder.
                        strFailedPopupMsg = string.Format(str, httpErrCode);
                        ShowPopup(PopupID.PopupIdNotConnectToServer, PageBackEventCB, 30);
                        break;
                }
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }
        }
        /// <summary>
        /// Builds the content of the change-provider question, or returns null when it should not
        /// be shown. That happens when the wizard entry mode is none of the three checked settings,
        /// when GetSourceAndProvider reports failure, or when building throws. ShowPopup treats
        /// null as no popup needed and returns false.
        /// </summary>
        private PopupInfor GetChangeProviderPopupInfor()
        {
            try
            {
                Log.Start();
                // Only the provider setup, hot plug and live TV entry modes continue past this
                // check; any other mode returns null here.
                if (CommonUtil.SettingActiveData.PROVIDER_SETUP_SETTING != CommonUtil.CCommonUtil.wizardEntryMode &&
                    CommonUtil.SettingActiveData.HOT_PLUG_SETTING != CommonUtil.CCommonUtil.wizardEntryMode &&
                    CommonUtil.SettingActiveData.LIVE_TV_SETTING != CommonUtil.CCommonUtil.wizardEntryMode) return null;

                string activeSource = string.Empty;
                string activeProvider = string.Empty;
                // activeSource and activeProvider are read only when this call returns true;
                // otherwise control falls through to the final return null.
                if (ZipCodePageUtil.GetSourceAndProvider(CommonData.curSettingViewInfo, out activeSource, out activeProvider))
                {
                    string msgCurrentTV = TextResources.Resources.TV_SID_SETUP_SERVICE_PROVIDER_CURRENT_TV;
                    // The Wall and projector product types use their own wording for the
                    // current-screen line, and every other type keeps the TV wording.
                    if (ProductType.ProductTypeTheWall == FmsUtil.GetProductType() || ProductType.ProductTypeProjector == FmsUtil.GetProductType())
                    {
                        msgCurrentTV = TextResources.Resources.WALL_SID_SETUP_SERVICE_PROVIDER_CURRENT_TV;
                    }
                    // Three stacked multi-line text boxes form the popup body: the current-device
                    // line, the highlighted current source and provider, and the new-provider
                    // explanation added further below.
                    List<TextBox> tvListCustom = new List<TextBox>
                    {
                        new TextBox("C_TextBoxMultiLine_01")
                        {
                            // The first and third boxes grow with their text between their minimum
                            // and maximum unit sizes because of RESIZE_BY_TEXT. The second box has
                            // no size bounds and uses its natural height.
                            UnitSize = new UnitSize(109, 7),
                            MaximumUnitSize = new UnitSize(109, 15),
                            MinimumUnitSize = new UnitSize(109, 7),
                            EnableMarkup = true,
                            PointSize = Constant.T28,
                            TextWeight = "QuavilorOneUI_400",
                            OverflowOption = 3,
                            MultiLine = true,
                            Opacity = 100f,
                            VerticalAlign = VerticalAlignment.Center,
                            HorizontalAlign = HorizontalAlignment.Begin,
                            LayoutParam = { WidthResizePolicy = ResizePolicyTypes.FILL_WITH_SIBLING_MARGIN, HeightResizePolicy = ResizePolicyTypes.RESIZE_BY_TEXT },
                            Text = msgCurrentTV,
                        },
                        new TextBox("C_TextBoxMultiLine_01")
                        {
                            UnitSize = new UnitSize(109, 15),
                            EnableMarkup = true,
                            PointSize = Constant.T28,
                            TextWeight = "QuavilorOneUI_400",
                            ThemeTextColorChip = "CC_Point3100",
                            OverflowOption = 2,
                            MultiLine = true,
                            Opacity = 100f,
                            VerticalAlign = VerticalAlignment.Center,
                            HorizontalAlign = HorizontalAlignment.Center,
                            LayoutParam = { WidthResizePolicy = ResizePolicyTypes.FILL_WITH_SIBLING_MARGIN, HeightResizePolicy = ResizePolicyTypes.USE_NATURAL_SIZE },
                            Text = string.Format(TextResources.Resources.TV_SID_MIX_CURRENT_PROVIDER_, activeSource, activeProvider)
                        },
                    };

                    // Each sentence ends with a newline, so the optional services line, when
                    // appended, starts on its own line.
                    string msgNewProvider = TextResources.Resources.TV_SID_SETUP_NEW_SERVICE_PROVIDER_CONNECTED_DEVICE + "\n";
                    msgNewProvider += TextResources.Resources.TV_SID_SETUP_NEW_SERVICE_PORVIDER_EXPERIENCE_LISTED + "\n";
                    ConfigurationResponse configResponse = ApiRequest.Instance.GetConfigurationResp();
                    // With no configuration response the null-conditional chain yields null, which
                    // is not equal to string.Empty, so the services line is still appended and
                    // string.Format renders the null argument as empty text. Only an empty
                    // service_list skips the line.
                    if (configResponse?.sp_config?.service_list != string.Empty)
                    {
                        msgNewProvider += string.Format(TextResources.Resources.TV_SID_MIX_SERVICES_PROVIDED, configResponse?.sp_config?.service_list);
                    }

                    tvListCustom.Add(new TextBox("C_TextBoxMultiLine_01")
                    {
                        UnitSize = new UnitSize(109, 20),
                        MaximumUnitSize = new UnitSize(109, 40),
                        MinimumUnitSize = new UnitSize(109, 20),
                        EnableMarkup = true,
                        PointSize = Constant.T28,
                        TextWeight = "QuavilorOneUI_400",
                        OverflowOption = 3,
                        MultiLine = true,
                        Opacity = 100f,
                        VerticalAlign = VerticalAlignment.Center,
                        HorizontalAlign = HorizontalAlignment.Begin,
                        LayoutParam = 
                        {
                            WidthResizePolicy = ResizePolicyTypes.FILL_WITH_SIBLING_MARGIN, 
                            HeightResizePolicy = ResizePolicyTypes.RESIZE_BY_TEXT,                           
                         },
                        Text = msgNewProvider,
                    });
                    // Title, an empty message, the Yes and No labels and the custom text boxes.
                    // The message argument is empty and the body text comes from tvListCustom.
                    return new PopupInfor(TextResources.Resources.TV_SID_EDEN_INFORMATION_SINGULAR,
                        "",
                        TextResources.Resources.SID_YES,
                        TextResources.Resources.SID_NO,
                        0,
                        tvListCustom);
                }
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }
            // Reached after an exception, or when GetSourceAndProvider returns false.
            return null;
        }

        /// <summary>
        /// Returns false when the change-provider popup is not needed or when building throws, and
        /// true once a popup has been created and wired. The style and timeout go straight to
        /// CSSPPopup and default to a small bottom popup and 30. Every case sets both the popup
        /// content and the handler that will read the user's answer.
        /// </summary>
        public bool ShowPopup(PopupID popupId, PageEventHandler<Component, PageEvent> PageBackEventCB, uint timeout = 30, string style = "P_PopupSmallBottom_01")
        {
            try
            {

                Log.Err($"timeout = {timeout}");
                // The previous popup is hidden and dropped first, so only the new one is tracked.
                // This happens even when the change-provider case later returns false, which
                // leaves no popup at all.
                commonPopup?.Hide();
                commonPopup = null;
                PopupInfor popInfor = null;
                switch (popupId)
                {
                    case PopupID.PopupIdZipCodeIsEmpty:  //zip empty
                        popInfor = new PopupInfor(TextResources.Resources.TV_SID_EDEN_INFORMATION_SINGULAR,
                                                TextResources.Resources.TV_SID_NEED_TO_ENTER_ZIP_CODE,
                                                TextResources.Resources.SID_OK);
                        // OK or timeout on this popup asks the page to show the input method or
                        // number pad again, so the zip code can be re-entered.
                        PopupBackEventCB = WrongZipCodePopUpCB;
                        break;

                    case PopupID.PopupIdZipCodeIsInvalid:  //zip code is invalid
                        popInfor = new PopupInfor(TextResources.Resources.TV_SID_EDEN_INFORMATION_SINGULAR,
                                                TextResources.Resources.TV_SID_ZIP_CODE_INVALID_TRY_AGAIN,
                                                TextResources.Resources.SID_OK);
                        PopupBackEventCB = WrongZipCodePopUpCB;
                        break;

                    // Unlike the other cases, this one can end without a popup: a null result
                    // means the current entry mode or setting data does not lead to the question.
                    case PopupID.PopupIdChangeProvider:  //change provider
                        popInfor = GetChangeProviderPopupInfor();
                        if (popInfor == null)
                        {
                            Log.Err("Needn't to show popup.");
                            return false;
                        }
                        PopupBackEventCB = ChgProviderPopUpCB;
                        break;

                    case PopupID.PopupIdSkipChangeProvider:  //skip change
                        popInfor = new PopupInfor(TextResources.Resources.TV_SID_EDEN_INFORMATION_SINGULAR,
                                                TextResources.Resources.TV_SID_NOT_SETUP_NEW_SERVICE_PROVIDER_SOME_DEVICE_NOT_AVAIL,
                                                TextResources.Resources.SID_YES,
                                                TextResources.Resources.SID_NO);
                        PopupBackEventCB = SkipChgProviderPopUpCB;
                        break;

                    // Reads strFailedPopupMsg, so the text is whatever ShowRequestFailedPopup last
                    // stored, or empty if it never ran.
                    case PopupID.PopupIdNotConnectToServer:  //Unable to connect
                        popInfor = new PopupInfor(TextResources.Resources.SID_ERROR,
                                                    strFailedPopupMsg,
                                                    TextResources.Resources.COM_SID_RETURN,
                                                    TextResources.Resources.COM_SID_SKIP);
                        PopupBackEventCB = ConnectNoServerPopUpCB;
                        break;

                    // Same dialog as the not-connected case, but the error code comes from the
                    // cached configuration response instead of an HTTP failure.
                    case PopupID.PopupIdNetworkError: //Unable to connect
                        ConfigurationResponse configResponse = ApiRequest.Instance.GetConfigurationResp();
                        // When no configuration response exists, the code argument is null and the
                        // placeholder is rendered as empty text.
                        string str = string.Format(TextResources.Resources.TV_SID_IOTTHINGS_MIX_UNABLE_CONNECT_QUAVILOR_SERVER_CHECK, configResponse?.err.code);
                        popInfor = new PopupInfor(TextResources.Resources.SID_ERROR,
                                                    str,
                                                    TextResources.Resources.COM_SID_RETURN,
                                                    TextResources.Resources.COM_SID_SKIP);
                        PopupBackEventCB = ConnectNoServerPopUpCB;
                        break;

                    // This case, the not-connected, network-error and server-down cases and the
                    // default all use ConnectNoServerPopUpCB. There, focus on the Return button
                    // leads back to the previous page and focus on Skip ends the app.
                    case PopupID.PopupIdATokenNotAvailable:
                        popInfor = new PopupInfor(TextResources.Resources.SID_ERROR,
                                                    TextResources.Resources.COM_SID_PRINCIPLE_CCOCT_UNABLE_CONNECT_SERVER_UNPLUG_POWER_RESET_PATH,
                                                    TextResources.Resources.COM_SID_RETURN,
                                                    TextResources.Resources.COM_SID_SKIP);
                        PopupBackEventCB = ConnectNoServerPopUpCB;
                        break;

                    case PopupID.PopupIdNotifyServerDown:
                        popInfor = new PopupInfor(TextResources.Resources.SID_ERROR,
                                                    TextResources.Resources.TV_SID_MIX_SERVER_IS_UNDER_MAINTENANCE,
                                                    TextResources.Resources.COM_SID_RETURN,
                                                    TextResources.Resources.COM_SID_SKIP);
                        PopupBackEventCB = ConnectNoServerPopUpCB;
                        break;

                    case PopupID.PopupIdSkipSettingProvider: //No provider
                        popInfor = new PopupInfor(TextResources.Resources.TV_SID_EDEN_INFORMATION_SINGULAR,
                                                TextResources.Resources.TV_SID_SKIP_STEP_BROADCAST_NOT_AVAIL_SKIP,
                                                TextResources.Resources.COM_SID_SKIP,
                                                TextResources.Resources.SID_CANCEL);
                        PopupBackEventCB = SkipProviderSetPopUpCB;
                        break;

                    // Same text as the previous case, but with an OK label and a handler that
                    // skips to the next page without clearing the zip code or sending the KPI
                    // event.
                    case PopupID.PopupIdSkipSettingProviderForProvider: //No provider
                        popInfor = new PopupInfor(TextResources.Resources.TV_SID_EDEN_INFORMATION_SINGULAR,
                                                TextResources.Resources.TV_SID_SKIP_STEP_BROADCAST_NOT_AVAIL_SKIP,
                                                TextResources.Resources.SID_OK,
                                                TextResources.Resources.SID_CANCEL);
                        PopupBackEventCB = SkipProviderSetPopUpCbForProvider;
                        break;
                    case PopupID.PopupIdZipCodeIsInvalidForProvider:  //zip code is invalid
                        popInfor = new PopupInfor(TextResources.Resources.TV_SID_EDEN_INFORMATION_SINGULAR,
                                TextResources.Resources.TV_SID_ZIP_CODE_INVALID_TRY_AGAIN,
                                TextResources.Resources.SID_OK);
                        PopupBackEventCB = WrongZipCodePopUpCbForProvider;
                        break;

                    // Any other PopupID gets the generic unable-to-connect error with the same
                    // Return and Skip behaviour.
                    default:
                        popInfor = new PopupInfor(TextResources.Resources.SID_ERROR,
                                                    TextResources.Resources.COM_SID_PRINCIPLE_CCOCT_UNABLE_CONNECT_SERVER_UNPLUG_POWER_RESET_PATH,
                                                    TextResources.Resources.COM_SID_RETURN,
                                                    TextResources.Resources.COM_SID_SKIP);
                        PopupBackEventCB = ConnectNoServerPopUpCB;
                        break;
                }

                // Style and timeout pass straight through, and the message is also set on the
                // popup after construction.
                commonPopup = new CSSPPopup(popInfor, timeout, style);
                commonPopup.MessageText = popInfor.message;
                // The handler is subscribed only after the switch above has set both popInfor and
                // the handler field.
                commonPopup.PopupBackEvent += PopupBackEventCB;
                // this. is needed because the parameter shadows the event. A null argument leaves
                // the earlier page callback in place, and the handlers keep raising events on it.
                if (PageBackEventCB != null)
                {
                    this.PageBackEventCB = PageBackEventCB;
                }
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
                return false;
            }
            return true;
        }

        /// <summary>
        /// Handler for the provider variant of the invalid-zip popup. OK or timeout skips to the
        /// next page instead of reopening input, hide-by-others refreshes without focus and the
        /// Back key refreshes with focus. Other event types, such as Button2Click, raise nothing.
        /// </summary>
        private void WrongZipCodePopUpCbForProvider(CSSPPopup popup, PopupBackData popupBackData)
        {
            try
            {

                Log.Err($"eventType:{popupBackData.eventType},focusedBtnIdx:{popupBackData.nBtnIdx}");
                commonPopup?.Hide();

                switch (popupBackData.eventType)
                {
                    // Timeout is handled the same as pressing the single OK button.
                    case PopupBackEventType.Button1Click:
                    case PopupBackEventType.PopupTimeout:
                        PageBackEventCB?.Invoke(null, PageEvent.PageSkipNextPage);
                        break;
                    case PopupBackEventType.HideByOthers:
                        PageBackEventCB?.Invoke(null, PageEvent.PageRefreshNoFocus);
                        break;
                    case PopupBackEventType.XF86BackClick:
                        PageBackEventCB?.Invoke(null, PageEvent.PageRefreshFocus);
                        break;
                }
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }
        }
        /// <summary>
        /// Handler for the empty and invalid zip code popups. It differs from the provider variant
        /// only in sending PageShowImeOrNumpad on OK or timeout, which returns the user to entering
        /// the code.
        /// </summary>
        private void WrongZipCodePopUpCB(CSSPPopup popup, PopupBackData popupBackData)
        {
            try
            {

                Log.Err($"eventType:{popupBackData.eventType},focusedBtnIdx:{popupBackData.nBtnIdx}");
                commonPopup?.Hide();

                switch (popupBackData.eventType)
                {
                    case PopupBackEventType.Button1Click:
                    case PopupBackEventType.PopupTimeout:
                        PageBackEventCB?.Invoke(null, PageEvent.PageShowImeOrNumpad);
                        break;
                    case PopupBackEventType.HideByOthers:
                        PageBackEventCB?.Invoke(null, PageEvent.PageRefreshNoFocus);
                        break;
                    case PopupBackEventType.XF86BackClick:
                        PageBackEventCB?.Invoke(null, PageEvent.PageRefreshFocus);
                        break;
                }
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }
        }

        /// <summary>
        /// Handler for every server and network error popup. Clicks and timeout are decided by
        /// which button had focus, not by which click event arrived: focus on the first (Return)
        /// button goes to the previous page, and anything else terminates the app.
        /// </summary>
        private void ConnectNoServerPopUpCB(object o, PopupBackData popupBackData)
        {
            try
            {

                Log.Err($"eventType:{popupBackData.eventType},focusedBtnIdx:{popupBackData.nBtnIdx}");
                commonPopup?.Hide();

                switch (popupBackData.eventType)
                {
                    case PopupBackEventType.Button1Click:
                    case PopupBackEventType.Button2Click:
                    case PopupBackEventType.PopupTimeout:
                        // A timeout therefore acts as a press of whichever button was focused when
                        // it fired; with focus on Return, it goes back a page.
                        if (popupBackData.nBtnIdx == FocusedBtnIdx.Button1Focused)
                        {
                            PageBackEventCB?.Invoke(null, PageEvent.PageGoPrePage);
                        }
                        else
                        {
                            PageBackEventCB?.Invoke(null, PageEvent.PageTerminalApp);
                        }
                        break;
                    case PopupBackEventType.XF86BackClick:
                        PageBackEventCB?.Invoke(null, PageEvent.PageRefreshFocus);
                        break;
                    case PopupBackEventType.HideByOthers:
                        PageBackEventCB?.Invoke(null, PageEvent.PageRefreshNoFocus);
                        break;
                }
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }
        }

        /// <summary>
        /// Handler for the skip-change-provider question, which appears after the user declined the
        /// change-provider popup.
        /// </summary>
        private void SkipChgProviderPopUpCB(object o, PopupBackData popupBackData)
        {

            try
            {
                Log.Err($"eventType:{popupBackData.eventType},focusedBtnIdx:{popupBackData.nBtnIdx}");
                commonPopup?.Hide();

                switch (popupBackData.eventType)
                {
                    case PopupBackEventType.Button1Click:
                    case PopupBackEventType.Button2Click:
                    case PopupBackEventType.PopupTimeout:
                        // Yes writes "second_yes" into the shared setting data before raising
                        // PageGoNextPage, so the value is already in place when the page handles
                        // that event.
                        if (popupBackData.nBtnIdx == FocusedBtnIdx.Button1Focused)  //yes
                        {
                            CommonData.curSettingViewInfo.strPopupMethod = "second_yes";
                            PageBackEventCB?.Invoke(null, PageEvent.PageGoNextPage);
                        }
                        else
                        {
                            // No goes back to the change-provider popup with the basic bottom
                            // style. If GetChangeProviderPopupInfor returns null, ShowPopup
                            // returns false and this handler raises no page event.
                            ShowPopup(PopupID.PopupIdChangeProvider, PageBackEventCB, 30, "P_PopupBasicBottom_02");
                        }
                        break;
                    case PopupBackEventType.HideByOthers:
                        PageBackEventCB?.Invoke(null, PageEvent.PageRefreshNoFocus);
                        break;
                    case PopupBackEventType.XF86BackClick:
                        PageBackEventCB?.Invoke(null, PageEvent.PageRefreshFocus);
                        break;
                }
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }
        }

        /// <summary>
        /// Handler for the change-provider question. First-button focus accepts the change, and any
        /// other focus moves on to the skip-change confirmation.
        /// </summary>
        private void ChgProviderPopUpCB(object o, PopupBackData popupBackData)
        {

            try
            {
                Log.Err($"eventType:{popupBackData.eventType},focusedBtnIdx:{popupBackData.nBtnIdx}");
                commonPopup?.Hide();

                switch (popupBackData.eventType)
                {
                    case PopupBackEventType.Button1Click:
                    case PopupBackEventType.Button2Click:
                    case PopupBackEventType.PopupTimeout:
                        if (popupBackData.nBtnIdx == FocusedBtnIdx.Button1Focused)  // yes
                        {
                            // Reset runs before the assignment, so Reset cannot overwrite the
                            // "first_yes" marker. The page is then told to drop focus with
                            // PageCancelFocus.
                            CommonData.curSettingViewInfo.Reset();
                            CommonData.curSettingViewInfo.strPopupMethod = "first_yes";
                            PageBackEventCB?.Invoke(null, PageEvent.PageCancelFocus);
                        }
                        else
                        {
                            // The skip-change popup reuses the stored page callback, so its answer
                            // still reaches the same page.
                            ShowPopup(PopupID.PopupIdSkipChangeProvider, PageBackEventCB, 30, "P_PopupSmallBottom_01");
                        }
                        break;
                    case PopupBackEventType.HideByOthers:
                        PageBackEventCB?.Invoke(null, PageEvent.PageRefreshNoFocus);
                        break;
                    case PopupBackEventType.XF86BackClick:
                        PageBackEventCB?.Invoke(null, PageEvent.PageRefreshFocus);
                        break;
                }
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }
        }
        /// <summary>
        /// Handler for the provider variant of the skip-setting popup. OK skips to the next page
        /// directly, while Cancel and the Back key both refresh with focus.
        /// </summary>
        private void SkipProviderSetPopUpCbForProvider(object o, PopupBackData popupBackData)
        {

            try
            {
                Log.Err($"eventType:{popupBackData.eventType},focusedBtnIdx:{popupBackData.nBtnIdx}");
                commonPopup?.Hide();

                switch (popupBackData.eventType)
                {
                    case PopupBackEventType.Button1Click:
                    case PopupBackEventType.Button2Click:
                    case PopupBackEventType.PopupTimeout:
                        if (popupBackData.nBtnIdx == FocusedBtnIdx.Button1Focused)//ok
                        {
                            PageBackEventCB?.Invoke(null, PageEvent.PageSkipNextPage);
                        }
                        else
                        {
                            PageBackEventCB?.Invoke(null, PageEvent.PageRefreshFocus);
                        }
                        break;
                    case PopupBackEventType.HideByOthers:
                        PageBackEventCB?.Invoke(null, PageEvent.PageRefreshNoFocus);
                        break;
                    case PopupBackEventType.XF86BackClick:
                        PageBackEventCB?.Invoke(null, PageEvent.PageRefreshFocus);
                        break;
                }
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }
        }
        /// <summary>
        /// Handler for the skip-setting popup, whose first button is Skip and second is Cancel.
        /// </summary>
        private void SkipProviderSetPopUpCB(object o, PopupBackData popupBackData)
        {

            try
            {
                Log.Err($"eventType:{popupBackData.eventType},focusedBtnIdx:{popupBackData.nBtnIdx}");
                commonPopup?.Hide();

                switch (popupBackData.eventType)
                {
                    case PopupBackEventType.Button1Click:
                    case PopupBackEventType.Button2Click:
                    case PopupBackEventType.PopupTimeout:
                        // Skip sends the KPI event and marks the zip code to be cleared before
                        // raising PageGoNextPage, so both are set when the next page handles it.
                        // Cancel only refreshes with focus.
                        if (popupBackData.nBtnIdx == FocusedBtnIdx.Button1Focused) //skip
                        {
                            CSSPKPILog.Instance.SendKpiEvent028Log("No service", "skip");
                            CommonData.curSettingViewInfo.bClrZipCode = true;
                            PageBackEventCB?.Invoke(null, PageEvent.PageGoNextPage);
                        }
                        else
                        {

                            PageBackEventCB?.Invoke(null, PageEvent.PageRefreshFocus);
                        }
                        break;
                    case PopupBackEventType.HideByOthers:
                        PageBackEventCB?.Invoke(null, PageEvent.PageRefreshNoFocus);
                        break;
                    case PopupBackEventType.XF86BackClick:
                        PageBackEventCB?.Invoke(null, PageEvent.PageRefreshFocus);
                        break;
                }
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }
        }
    }
}
