/*
 * Singleton that drives the service-provider setup pages in response to app-control launches and
 * message-port messages. HandleControlMsg reads the launch extras into shared static state in
 * CommonData and CCommonUtil: the native and C# app IDs, the restart and step-visibility flags,
 * and the wizard entry type. For PNP or live-TV entry it also tries to raise app priority and
 * grabs a fixed key list if that fails. LaunchSpecialPage, HideCsharpApp and HandleMobileOOBE pick
 * one of three static page objects by the name carried in a message. currentPage remembers the
 * last created page so that focus, resume and rotation events reach it, and Init and DeInit pair
 * the resize subscription.
 */
using CSServiceProvider.CommonUtil;
using System.Collections.Generic;
using System.Globalization;
using System;
using Tizen;
using Tizen.Applications;
using Tizen.Applications.Messages;
using static Tizen.NUI.Window;
using Tizen.TV.Broadcast.ServiceProvider;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Application;
using Tizen.TV.FLUX;

namespace CSServiceProvider
{
    public class LaunchManager
    {
        /// <summary>
        /// Single shared instance; the constructor is private, so every caller, including
        /// HandleWindowFocusEvent, goes through this property.
        /// </summary>
        public static LaunchManager Instance { get; } = new LaunchManager();

        /// <summary>
        /// The three pages are static and created once when the class is first used. Create is
        /// called on the same object each time a page is re-entered, so per-page state such as
        /// bIsFirstShow persists between visits.
        /// </summary>
        static private ZipCodePage zipCodePage = new ZipCodePage();
        static private ProviderSelPage providerSelPage = new ProviderSelPage();
        static private CompletePage completePage = new CompletePage();

        /// <summary>
        /// Remote keys that GrabKeys grabs in shared mode when raising the app priority fails, so
        /// these key events still reach this window.
        /// </summary>
        static private List<string> GrabKeyList = new List<string>(){ "XF86SysMenu",
                                                                     "XF86Exit",
                                                                     "XF86Color",
                                                                     "XF86Home",
                                                                     "XF86More",
                                                                     "XF86ChannelGuide",
                                                                     "XF86LowerChannel",
                                                                     "XF86RaiseChannel",
                                                                     "XF86ChannelList",
                                                                     "XF86Search",
                                                                     "XF86EManual",
                                                                     "XF86BTPairingGuide",
                                                                     "XF86BTVoice",
                                                                     "XF86MultiView"
        };
        /// <summary>
        /// Holds the most recent launch arguments; assigned at the start of HandleControlMsg.
        /// </summary>
        private AppControlReceivedEventArgs ReceivedEventArgs
        {
            get;
            set;
        }

        /// <summary>
        /// Last Page_Direction value received by LaunchSpecialPage, passed on to the chosen page's
        /// Create.
        /// </summary>
        public string pageDirection = string.Empty;
        /// <summary>
        /// Name of the page most recently requested. HandleMobileOOBE routes on it,
        /// ResumeCurrentPage compares it with resumePageName, HandleExitKey sends it with Exit_App,
        /// and ResetCurPage clears it.
        /// </summary>
        public string curPageName = string.Empty;
        /// <summary>
        /// Last orientation seen by WindowRotated; starting at Landscape means a first resize that
        /// still reports Landscape does not re-lay out the page.
        /// </summary>
        private WindowOrientation curOrientation = WindowOrientation.Landscape;

        private LaunchManager() { }
        /// <summary>
        /// Page most recently created by LaunchSpecialPage; null until then and after ResetCurPage,
        /// which is why every use is null-guarded.
        /// </summary>
        private FluxBasePage currentPage = null;

        public KpiData kpiData = new KpiData();

        // 2024-02-13, 비활성화 상태인 상래에서 언매니지드 앱을 포그라운드 하기 직전, ResumeCurrentPage를 통해 현재 페이지를 포어 그라운드로 이동
        // 언매니지드 App PopUp 이 CSP 의 하위 컴포넌트가 되어 CSP 가 Hide 되었을 때 해당 Popup 도 Hide 되는 문제를 방지하기 위해 AttachWindow 를 통해 CSP 의 Parent를 변경합니다.
        private string resumePageName = string.Empty;

        /// <summary>
        /// Raises the window if this app or its native counterpart has focus, re-attaches once per
        /// distinct page name, then shows the current page. resumePageName is updated before
        /// AttachWindow, so resuming twice on ProviderSelPage attaches only on the first call.
        /// Exceptions are logged, not rethrown.
        /// </summary>
        public void ResumeCurrentPage()
        {
            try
            {
                Log.Start();

                RaiseWindow();

                Log.Err("nativeAppID = " + CommonData.nativeAppID + ",curAppID = " + CommonData.curAppID);
                Log.Err("resumePageName = " + resumePageName + ",curPageName = " + curPageName);
                if (resumePageName != curPageName)
                {
                    Log.Info("call AttachWindow.");
                    resumePageName = curPageName;
                    ApplicationManager.AttachWindow(CommonData.nativeAppID, CommonData.curAppID);
                }
                currentPage?.Show();
            }
            catch (Exception e)
            {
                Log.Err(e.Message + " : " + e.StackTrace);
            }
        }

        public void Init()
        {
            Log.Info();
            // Subscribes WindowRotated to window resizes; DeInit removes the same handler, so
            // calling Init twice without DeInit would deliver each resize twice.
            Tizen.NUI.Window.Instance.Resized += WindowRotated;
        }

        public void DeInit()
        {
            try
            {
                Log.Info();
                // Hides all three pages whether or not they are current.
                zipCodePage?.Hide();
                providerSelPage?.Hide();
                completePage?.Hide();
                Tizen.NUI.Window.Instance.Resized -= WindowRotated;
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }
        }

        public void RaiseWindow() {
            // Add for Menu Close Before PreLaunch
            string strFocusedAppID = UIUtil.GetFocusedAppId();
            // Raises only when the focused app is the native app or this C# app, so the window is
            // not pulled above an unrelated app.
            if ( strFocusedAppID == CommonData.nativeAppID ||
                 strFocusedAppID == CommonData.curAppID ) {
                Tizen.NUI.Window.Instance.Raise();
            }
        }

        /// <summary>
        /// Routes the Mobile_Oobe_Setup payload to the handler for the page named in
        /// Show_Page_Name; only ZipCodePage and ProviderSelPage are handled. Page fields and the
        /// ProviderSelPage object are passed by ref, so the handler may assign them. curPageName is
        /// overwritten even when the name is unknown.
        /// </summary>
        public void HandleMobileOOBE(MessageReceivedEventArgs e)
        {
            Log.Start();
            if (e != null && e.Message != null)
            {
                try
                {
                    curPageName = GetStringMessage(e, "Show_Page_Name");
                    string strIscpData = GetStringMessage(e, "Mobile_Oobe_Setup");

                    switch (curPageName)
                    {
                        case "ZipCodePage":
                            CSServiceProvider.MobileOOBE.ZipCodeMobileOOBE.Instance.OnMessageFromMobile(strIscpData, ref zipCodePage.pageSupport, ref zipCodePage.bIsFirstShow);
                            break;
                        case "ProviderSelPage":
                            CSServiceProvider.MobileOOBE.ProviderMobileOOBE.Instance.OnMessageFromMobile(strIscpData, ref providerSelPage);
                            break;
                        default:
                            Log.Err("pageName=" + curPageName);
                            break;
                    }
                }
                catch (Exception exception)
                {
                    Log.All(exception.ToString());
                }
            }
        }
        /// <summary>
        /// Creates the page named in Show_Page_Name with the direction and step counters from the
        /// message and makes it currentPage. A failed item lookup yields an empty string rather
        /// than aborting. For an unknown name curPageName takes the new name while currentPage
        /// keeps the previous page.
        /// </summary>
        public void LaunchSpecialPage(MessageReceivedEventArgs e)
        {
            Log.Start();

            if (e != null && e.Message != null)
            {
                try
                {
                    // Stored in shared CCommonUtil state before any page is created.
                    CCommonUtil.WizardFirstShowingPageName = GetStringMessage(e, "First_Showing_Page");

                    pageDirection = GetStringMessage(e, "Page_Direction");
                    curPageName = GetStringMessage(e, "Show_Page_Name");
                    string totalStepCount = GetStringMessage(e, "Total_Step_Count");
                    string currentStepNum = GetStringMessage(e, "Current_Step_Num");

                    Log.Err("totalStepCount:" + totalStepCount + ",currentStepNum:" + currentStepNum);

                    switch (curPageName)
                    {
                        case "ZipCodePage":
                            currentPage = zipCodePage;
                            zipCodePage.Create(pageDirection, totalStepCount, currentStepNum);
                            break;
                        case "ProviderSelPage":
                            currentPage = providerSelPage;
                            providerSelPage.Create(pageDirection, totalStepCount, currentStepNum);
                            break;
                        case "ProviderCompletePage":
                            currentPage = completePage;
                            completePage.Create(pageDirection, totalStepCount, currentStepNum);
                            break;
                        default:
                            Log.Err("pageName=" + curPageName);
                            break;
                    }
                }
                catch (Exception exception)
                {
                    Log.All(exception.ToString());
                }
            }
        }

        /// <summary>
        /// Exits the whole program; the message is only checked for null, and none of its items is
        /// read.
        /// </summary>
        public void ExitCsharpApp(MessageReceivedEventArgs e)
        {
            if (e != null && e.Message != null)
            {
                try
                {
                    Log.Info("Exit");
                    Program.Instance.Exit();
                }
                catch (Exception exception)
                {
                    Log.All(exception.ToString());
                }
            }
        }

        /// <summary>
        /// Hides the page named in Hide_Page_Name and ignores unknown names; currentPage and
        /// curPageName are left unchanged. GetItem is called directly here, so a failed lookup goes
        /// to the catch.
        /// </summary>
        public void HideCsharpApp(MessageReceivedEventArgs e) {
            if (e != null && e.Message != null)
            {
                try {
                    string hidePageName = e.Message.GetItem<string>("Hide_Page_Name");

                    Log.Err("Hide: " + hidePageName);
                    switch (hidePageName)
                    {
                        case "ZipCodePage":
                            zipCodePage.Hide();
                            break;
                        case "ProviderSelPage":
                            providerSelPage.Hide();
                            break;
                        case "ProviderCompletePage":
                            completePage.Hide();
                            break;
                    }
                } catch (Exception e1)
                {
                    Log.All(e1.ToString());
                }
            }
        }

        /// <summary>
        /// Reads one string item from the message. On null arguments or a failed lookup it logs and
        /// returns string.Empty, so callers never see an exception from here.
        /// </summary>
        private string GetStringMessage(MessageReceivedEventArgs e, string itemName)
        {
            string strMessage = string.Empty;

            if (e != null && e.Message != null)
            {
                try
                {
                    strMessage = e.Message.GetItem<string>(itemName);
                }
                catch (Exception exception)
                {
                    Log.All(exception.ToString());
                }
            }
            Log.Err("itemName = " + itemName + ",strMessage = " + strMessage);

            return strMessage;
        }

        /// <summary>
        /// Tries to raise this app's priority to Level1 and returns false if that call throws,
        /// which makes GetWizardEntryType fall back to GrabKeys.
        /// </summary>
        private static bool SetAppToMonopoly()
        {
            Log.Err("");

            try
            {
                AppContextExtension.SetPriority(Priority.Level1);
                return true;
            }

            catch (Exception e)
            {
                Log.Err(e.Message + " : " + e.StackTrace);
            }

            return false;
        }

        /// <summary>
        /// Grabs each key in GrabKeyList on the NUI window in shared mode. A grab that throws ends
        /// the loop, leaving the later keys ungrabbed, and the error is only logged.
        /// </summary>
        public static void GrabKeys()
        {
            Log.Start();
            try
            {
                foreach (string str in GrabKeyList)
                {
                    TVWindow.GrabKey(Tizen.NUI.Window.Instance, str, TVKeyGrabModes.Shared);
                }
            }
            catch (Exception e1)
            {
                Log.Err("GrabDefaultKey : " + e1.Message);
            }
        }

        /// <summary>
        /// Maps the Wizard_Entry_Type extra to a SettingActiveData value stored in
        /// CCommonUtil.wizardEntryMode. PNP, initial setup and mobile initial setup all map to
        /// PNP_SETTING and also set isDuringOOBE, which stops HandleExitKey from forwarding
        /// Exit_App.
        /// </summary>
        private void GetWizardEntryType(AppControlReceivedEventArgs e)
        {
            Log.Start();

            if (e != null)
            {
                SettingActiveData eActivateType = SettingActiveData.UNKNOW_CASE;
                try
                {
                    string strValue = string.Empty;
                    e.ReceivedAppControl.ExtraData?.TryGet("Wizard_Entry_Type", out strValue);
                    // If the extra is absent, strValue stays empty and int.Parse throws, so the
                    // catch sets UNKNOW_CASE.
                    WIZARD_TYPE nWizardEntryType = (WIZARD_TYPE)int.Parse(strValue, CultureInfo.InvariantCulture);
                    Log.Err($"nWizardEntryType: {nWizardEntryType}");

                    if (nWizardEntryType == WIZARD_TYPE.WIZARD_PNP ||
                        nWizardEntryType == WIZARD_TYPE.WIZARD_INIT_SETUP ||
                        nWizardEntryType == WIZARD_TYPE.WIZARD_MOBILE_INITIAL_SETUP)
                    {
                        CCommonUtil.isDuringOOBE = true;
                        eActivateType = SettingActiveData.PNP_SETTING;
                    }
                    else if (nWizardEntryType == WIZARD_TYPE.WIZARD_HOTPLUG_SETUP)
                    {
                        eActivateType = SettingActiveData.HOT_PLUG_SETTING;
                    }
                    else if (nWizardEntryType == WIZARD_TYPE.WIZARD_SMARTHUB_SETUP)
                    {
                        eActivateType = SettingActiveData.LIVE_TV_SETTING;
                    }
                    else if (nWizardEntryType == WIZARD_TYPE.WIZARD_UNIVERSAL_REMOTE_SETUP)
                    {
                        eActivateType = SettingActiveData.MBR_SETTING;
                    }
                    else if (nWizardEntryType == WIZARD_TYPE.WIZARD_TV_SETUP)
                    {
                        eActivateType = SettingActiveData.TV_SETUP_SETTING;
                    }
                    else if (nWizardEntryType == WIZARD_TYPE.WIZARD_PROVIDER_SETUP)
                    {
                        eActivateType = SettingActiveData.PROVIDER_SETUP_SETTING;
                    }
                    else if (nWizardEntryType == WIZARD_TYPE.WIZARD_PROVIDER_RECOMMEND_SETUP)
                    {
                        eActivateType = SettingActiveData.PROVIDER_RECOMMEND_SETUP;
                    }
                    else
                    {
                        eActivateType = SettingActiveData.UNKNOW_CASE;
                    }
                }
                catch (Exception exception)
                {
                    Log.Err("Get wizard entrytype failed.");
                    eActivateType = SettingActiveData.UNKNOW_CASE;
                    Log.All(exception.ToString());
                }
                finally
                {
                    // Runs on success and on failure, so wizardEntryMode is assigned on every call
                    // with non-null arguments.
                    CCommonUtil.wizardEntryMode = eActivateType;

                    // For Remote Recovery - to manage Exit key event
                    if (eActivateType == SettingActiveData.LIVE_TV_SETTING || eActivateType == SettingActiveData.PNP_SETTING)
                    {
                        // Only PNP and live-TV entries request priority; grabbing the keys by hand
                        // is the fallback when that fails.
                        if (SetAppToMonopoly() == false)
                        {
                            // Monopoly fail case. Grab all remote keys manually
                            Log.Err("No Monopoly mode. grab key manually");
                            GrabKeys();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the integer value of an extra, or -1 when the arguments are null, the key is
        /// absent or empty, or parsing fails. For example "1" gives 1 and "abc" gives -1.
        /// </summary>
        private int GetIntValueFromEventArgs(AppControlReceivedEventArgs e, string key)
        {
            string strValue = string.Empty;
            Log.Err("key = " + key);
            try
            {
                if (e != null)
                {
                    e.ReceivedAppControl.ExtraData?.TryGet(key, out strValue);
                    if (!String.IsNullOrEmpty(strValue))
                    {
                        return int.Parse(strValue, CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        Log.Err("[" + key + "] is null.");
                    }
                }
            }
            catch (Exception exception)
            {
                Log.Err("Error : " + exception.Message);
            }

            return -1;
        }

        /// <summary>
        /// Handles each app-control launch. It fills the app IDs that RaiseWindow and
        /// ResumeCurrentPage compare against, and the entry mode that other code reads.
        /// </summary>
        public void HandleControlMsg(AppControlReceivedEventArgs e)
        {
            ReceivedEventArgs = e;

            if (ReceivedEventArgs == null)
            {
                Log.Err("ReceivedEventArgs = null ");
                return;
            }

            // Get Native appId
            string strValue = string.Empty;

            // The IDs are written straight into CommonData fields through out; when ExtraData is
            // null the calls are skipped and the fields keep their previous values.
            ReceivedEventArgs.ReceivedAppControl.ExtraData?.TryGet("Native_AppID", out CommonData.nativeAppID);
            ReceivedEventArgs.ReceivedAppControl.ExtraData?.TryGet("CSharp_AppID", out CommonData.curAppID);
            // Any value other than 0 counts as true, including the -1 returned for a missing or
            // unparsable extra, so both flags come out true when absent.
            CCommonUtil.isOOBERestarted = (GetIntValueFromEventArgs(e, "Oobe_Restart_Case") == 0) ? false : true;

            CCommonUtil.isWizardStepVisible = (GetIntValueFromEventArgs(e, "Wizard_Step_Visible") == 0) ? false : true;

            GetWizardEntryType(e);

            Log.Err($"nativeAppID = {CommonData.nativeAppID},isWizardStepVisible = {CCommonUtil.isWizardStepVisible}");
        }

        /// <summary>
        /// Sets bIsFirstShow on the named page; unknown names are ignored.
        /// </summary>
        public void SetPageFirstShowFlag(string pageName, bool isFirstShow)
        {
            Log.Err("pageName = " + pageName + ",isFirstShow = " + isFirstShow.ToString());
            if (pageName == "ZipCodePage")
            {
                zipCodePage.bIsFirstShow = isFirstShow;
            }
            else if (pageName == "ProviderSelPage")
            {
                providerSelPage.bIsFirstShow = isFirstShow;
            }
            else if (pageName == "ProviderCompletePage")
            {
                completePage.bIsFirstShow = isFirstShow;
            }
        }

        /// <summary>
        /// On focus loss the current page is asked to hide its popups; on focus gain the page is
        /// resumed through ResumeCurrentPage. Nothing happens while no page exists.
        /// </summary>
        public void HandleWindowFocusEvent(bool isFocusGained)
        {
            try
            {
                Log.Err($"isFocusGained = {isFocusGained}");
                if (currentPage != null)
                {
                    if (!isFocusGained)
                    {
                        Log.Err("HidePopupIfFocusOut is called.");
                        currentPage?.HidePopupIfFocusOut();
                    }
                    else
                    {
                        Log.Err("popup of other App hide.");
                        LaunchManager.Instance.ResumeCurrentPage();
                    }
                }
            }
            catch (Exception exception)
            {
                Log.Err(exception.Message + " : " + exception.StackTrace);
            }
        }

        /// <summary>
        /// Clears the current page name and object, so HandleWindowFocusEvent and WindowRotated do
        /// nothing until LaunchSpecialPage creates a page again.
        /// </summary>
        public void ResetCurPage()
        {
            Log.Start();
            curPageName = "";
            currentPage = null;
        }

        /// <summary>
        /// During OOBE the exit key is swallowed; otherwise the wizard receives Exit_App together
        /// with the current page name.
        /// </summary>
        public void HandleExitKey()
        {
            Log.Err($"isDuringOOBE = {CCommonUtil.isDuringOOBE}");
            if (!CCommonUtil.isDuringOOBE)
            {
                MessagePortUtil.Instance.SendMessageToWizard(curPageName, "Exit_App");
            }
        }

        /// <summary>
        /// Resize handler that re-lays out the current page through InitTop and
        /// UpdateArrowsPosition only on a real orientation change. A reported -1 or an unchanged
        /// orientation returns early. For example, going from Landscape to Portrait re-lays out
        /// once, and a further Portrait resize does nothing.
        /// </summary>
        private void WindowRotated(object sender, ResizedEventArgs e)
        {
            try
            {
                var newOrientation = Tizen.NUI.Window.Instance.GetCurrentOrientation();
                Log.Err($"curOrientation: {curOrientation}, newOrientation: {newOrientation}");

                if ((int)newOrientation == -1 || newOrientation == curOrientation)
                {
                    Log.Err($"Window is not rotated");
                    return;
                }

                curOrientation = newOrientation;
                currentPage?.InitTop();
                currentPage?.UpdateArrowsPosition();
            }
            catch (Exception exception)
            {
                Log.Err(exception.Message + " : " + exception.StackTrace);
            }
        }
    }
}
