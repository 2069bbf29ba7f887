/*
 * Owns the single local message port, named from nativeAppID plus
 * "_CSServiceProvider_MessagePort", used to trade Bundles with the native wizard. Init creates and
 * starts the port; a failure is retried on a 1000 ms timer for at most 30 ticks. Outgoing messages
 * carry a page name and a text and go to the "_UGProviderSetup_MessagePort" port of the same app
 * ID. If the port is missing or the remote can't be reached, the last bundle is resent by a second
 * timer. Incoming messages are routed on "Message_Type" to LaunchManager, and isFirstLaunch is set
 * on show and hide.
 */
using System;
using Tizen.Applications;
using Tizen.Applications.Messages;
using CSServiceProvider.CommonUtil;

namespace CSServiceProvider
{
    public class MessagePortUtil
    {
        public static MessagePortUtil Instance { get; } = new MessagePortUtil();
        /// <summary>
        /// Null until created and again after DeInit; CreateMessagePort treats non-null as already
        /// created and returns.
        /// </summary>
        public MessagePort messagePort = null;
        /// <summary>
        /// Holds the latest outgoing bundle, which the retry timer resends. A newer
        /// SendMessageToWizard call replaces a bundle still waiting.
        /// </summary>
        Bundle bundleMsg;

        private Tizen.NUI.Timer createTimer = null;
        private Tizen.NUI.Timer sendMsgTimer = null;
        /// <summary>
        /// The counters count ticks of the 1000 ms timers, so 30 ticks is about 30 seconds of
        /// retrying.
        /// </summary>
        private int createTimerSecs = 0;
        private int sendMsgTimerSec = 0;

        /// <summary>
        /// Set true by Init and by a hide message, false by a show message.
        /// </summary>
        private bool isFirstLaunch = true;

        private MessagePortUtil()
        {
            Log.Start();
        }
        public void Init()
        {
            isFirstLaunch = true;
            CreateMessagePort();
        }
        public void DeInit()
        {
            if (messagePort != null)
            {
                messagePort.MessageReceived -= MessageReceived_Callback;
                messagePort.Dispose();
                messagePort = null;
            }
        }
        private void CreateMessagePort()
        {
            Log.Start();
            try
            {
                if (messagePort != null)
                {
                    Log.Err("messageport already in use,should be return.");
                    return;
                }
                Log.Err("create messageport: CSServiceProvider_MessagePort");
                messagePort = new MessagePort(CommonData.nativeAppID + "_CSServiceProvider_MessagePort", false);
                if (messagePort == null)
                {
                    Log.Err("create messageport failed.");

                    createTimerSecs = 0;
                    TimerUtil.StartTimer(ref createTimer, 1000, CreateMessagePortTimerCB);
                    return;
                }
                else
                {
                    // The handler is attached before Listen, so no message arrives without it.
                    messagePort.MessageReceived += MessageReceived_Callback;
                    messagePort.Listen();
                }
            }
            catch (Exception e)
            {
                Log.All("messageport create failed: " + e.Message);
                // Disposes a port that was made but failed in Listen, so the retry starts over
                // with a fresh port.
                DeInit();
                createTimerSecs = 0;
                TimerUtil.StartTimer(ref createTimer, 1000, CreateMessagePortTimerCB);
            }
        }

        /// <summary>
        /// Follows the NUI timer tick convention: returning true keeps the timer running and false
        /// stops it.
        /// </summary>
        private bool CreateMessagePortTimerCB(object source, System.EventArgs e)
        {
            Log.Start();
            try
            {
                createTimerSecs++;
                // The 31st tick gives up.
                if (createTimerSecs > 30)
                {
                    Log.Err("create timer failed.");
                    return false;
                }
                // Unlike CreateMessagePort, this does not check for an existing port before
                // assigning a new one.
                messagePort = new MessagePort(CommonData.nativeAppID + "_CSServiceProvider_MessagePort", false);
                if (messagePort == null)
                {
                    Log.Err("create messageport failed.");
                    return true;
                }
                else
                {
                    messagePort.MessageReceived += MessageReceived_Callback;
                    messagePort.Listen();
                    return false;
                }
            }
            catch (Exception e1)
            {
                Log.All("messageport create failed: " + e1.Message);
                DeInit();
            }
            // Reached only after an exception, so the next tick tries again.
            return true;
        }

        public void SendMessageToWizard(string currentPageName, string strMessage)
        {
            Log.Err("currentPageName=" + currentPageName + ",strMessage=" + strMessage);
            try
            {
                Bundle bundleMessage = new Bundle();
                bundleMessage.AddItem("Current_Csharp_Page", currentPageName);
                bundleMessage.AddItem("Message_From_Csharp", strMessage);
                // Stored before the null check so the retry timer has the same bundle to send.
                bundleMsg = bundleMessage;

                if (messagePort == null)
                {
                    Log.Err("messagePort is null.");
                    sendMsgTimerSec = 0;
                    TimerUtil.StartTimer(ref sendMsgTimer, 1000, SendMessagePortTimerCB);
                    return;
                }
                // The remote port belongs to the same app ID, with a different port-name suffix.
                messagePort.Send(bundleMsg, CommonData.nativeAppID, CommonData.nativeAppID + "_UGProviderSetup_MessagePort");
            }
            catch (InvalidOperationException)
            {
                Log.Err("remote messageport is not found or occured I/O error.");
                // Each new failure resets the counter, giving a fresh 30-tick budget and replacing
                // the timer handle through the ref argument.
                sendMsgTimerSec = 0;
                TimerUtil.StartTimer(ref sendMsgTimer, 1000, SendMessagePortTimerCB);
            }
            catch (ArgumentOutOfRangeException)
            {
                Log.Err("ArgumentOutOfRangeException Error");
                if (currentPageName == "Mobile_Oobe_Setup")
                {
                    //message size more than 4096 [is abnormal].
                    CCommonUtil.WriteFile("/dev/shm/regionlist.txt", strMessage);
                    string readFilepath = "ReadFromFile:";
                    readFilepath += "/dev/shm/regionlist.txt";
                    Log.Err("sent long data to mobile");

                    //MessagePort to wizard
                    Instance.SendMessageToWizard("Mobile_Oobe_Setup", readFilepath);
                }
            }
            catch (Exception e)
            {
                Log.Err("Exception: " + e.Message);
            }
        }
        /// <summary>
        /// Resends bundleMsg once per second until it succeeds, hits a non-transport error, or
        /// passes 30 ticks.
        /// </summary>
        private bool SendMessagePortTimerCB(object source, System.EventArgs args)
        {
            Log.Err($"sendMsgTimerSec={sendMsgTimerSec}");
            sendMsgTimerSec++;
            if (sendMsgTimerSec > 30)
            {
                Log.Err("send message timeout.");
                return false;
            }
            try
            {
                Log.Err($"sendMsgTimerSec={sendMsgTimerSec}");
                if (messagePort != null)
                {
                    Log.Err($"sendMsgTimerSec={sendMsgTimerSec}");
                    messagePort.Send(bundleMsg, CommonData.nativeAppID, CommonData.nativeAppID + "_UGProviderSetup_MessagePort");
                }
                else
                {
                    Log.Err($"sendMsgTimerSec={sendMsgTimerSec}");
                    // Keeps ticking while the port has not been created yet.
                    return true;
                }
            }
            catch (InvalidOperationException)
            {
                Log.Err("remote messageport is not found or occured I/O error.");
                // The remote port is not reachable yet, so try again next tick.
                return true;
            }
            catch (Exception e)
            {
                Log.Err("Exception: " + e.Message);
            }
            Log.Err($"sendMsgTimerSec={sendMsgTimerSec}");
            // Both a successful send and an unexpected exception stop the timer.
            return false;
        }

        private void MessageReceived_Callback(object sender, MessageReceivedEventArgs e)
        {
            if (e == null || e.Message == null)
            {
                Log.Err("e/e.Message is null");
                return;
            }
            Log.Start("App ID: " + e?.Remote?.AppId + ", PortName: " + e?.Remote?.PortName);

            try
            {
                // A missing Message_Type item throws into the catch; types not listed below are
                // ignored.
                string msgType = e.Message.GetItem<string>("Message_Type");
                Log.Err("msgType: " + msgType);

                //CSharp CurrentPage
                if (msgType.Equals("Exit_Csharp_App"))
                {
                    LaunchManager.Instance.ExitCsharpApp(e);
                }
                else if (msgType.Equals("Hide_Csharp_App"))
                {
                    LaunchManager.Instance.HideCsharpApp(e);
                    isFirstLaunch = true;
                }
                else if (msgType.Equals("Show_Page_Name"))
                {
                    // The window is activated and shown, then attached to the native app window
                    // (nativeAppID first, curAppID second), CPU boosting is updated, and only then
                    // is the page launched.
                    Tizen.NUI.Window.Instance.Activate();
                    Tizen.NUI.Window.Instance.Show();
                    Log.Info("call AttachWindow.");
                    Log.Err("nativeAppID = " + CommonData.nativeAppID + ",curAppID = " + CommonData.curAppID);
                    Tizen.Applications.ApplicationManager.AttachWindow(CommonData.nativeAppID, CommonData.curAppID);
                    isFirstLaunch = false;
                    CCommonUtil.UpdateCpuBoosting();
                    LaunchManager.Instance.LaunchSpecialPage(e);
                }
                else if (msgType.Equals("Mobile_Oobe_Setup"))
                {
                    LaunchManager.Instance.HandleMobileOOBE(e);
                }
            }
            catch (Exception e1)
            {
                Log.All(e1.ToString());
            }
        }
    }
}
