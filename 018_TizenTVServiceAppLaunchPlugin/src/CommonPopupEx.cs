/*
 * Singleton controller that turns a popup type into title, message and button texts, shows them
 * through a BasePopup, and reports the pressed button as a JSON string to registered callbacks.
 * CreateBasePopup dims the screen, resolves localized texts, packs them into a JsonObject and
 * hands it to ShowBasePopup. ShowBasePopup maps that object into a CommonPopupParam, wires key and
 * button events, sets focus, starts a 60-second auto-close timer and reads the popup aloud when
 * TTS is on. HideView is the shared teardown path for the Back key, button clicks, timer expiry
 * and exceptions. It removes the dim, stops the timer, restores focus, disposes the popup and
 * tells the popup controller. The popup, type, parameters and callbacks are held in fields shared
 * across calls.
 */
using System;
using System.Text.Json.Nodes ;
using System.Text ;
using Tizen.Applications ;
using Tizen.TV.FLUX ;
using Tizen.TV.FLUX.Component ;
using Tizen.System ;
using Tizen.NUI ;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.Service.AppLaunchPlugin
{
    internal class CommonPopupEx
    {
        
        /// <summary>
        /// Null while no popup is shown; HideView clears it.
        /// </summary>
        private BasePopup basePopup ;
        /// <summary>
        /// At most one timer is kept, because StartTimer stops and disposes any previous one before
        /// creating a new one.
        /// </summary>
        private Timer timer;
        /// <summary>
        /// Multicast delegate; handlers stay registered after a popup closes, so they also receive
        /// results of later popups.
        /// </summary>
        private Action<string> popupCallback ;
        /// <summary>
        /// Replaced only when a non-null param is passed, so a call without param keeps the
        /// previous object.
        /// </summary>
        private JsonObject popupPara;
        /// <summary>
        /// Decides which result OnPopupButtonClicked reports.
        /// </summary>
        private LaunchPluginDefines.PopupType popupType = LaunchPluginDefines.PopupType.NONE;
        public CommonPopupEx()
        {
        }

        /// <summary>
        /// Returns the static field created at class load.
        /// </summary>
        public static CommonPopupEx Instance {
            get { return instance; }
        }
              
        public void CreateBasePopup(LaunchPluginDefines.PopupType type, JsonObject param = null, Action<string> cb = null)
        {
            LaunchPluginLogger.Log("param : " + (param != null ? param.ToFullString() : null));
            // The dim layer is shown before the popup; HideView later destroys it.
            LaunchPluginDimView.Instance.RenderDim(null, null) ;
            JsonObject json=new JsonObject();
            string title="Information";
            string contentText ="";          
            // These defaults apply when the type matches no case: "Information" title, empty
            // message, one-button style and no button texts.
            short msgStyle = 1;
            int defaultFocus = 0;
            string button1Text = "";
            string button2Text = "";
            string button3Text = "";
            popupType = type;
            if(param != null)
            {
                popupPara = param;
            }
            if(cb != null)
            {
                // Removing the delegate before adding it means the same handler passed twice is
                // registered only once.
                popupCallback -= cb ;
                popupCallback += cb ;
            }
            switch(type)
            {
                case LaunchPluginDefines.PopupType.NeedLoginPopup:
                    //[SSR-3124] The popup title should be displayed as "Login".
                    title = ResourcesMgr.GetText("COM_TV_SID_LOGIN_SIGN_IN");
                    contentText = ResourcesMgr.GetText("COM_TV_SID_NEED_SIGN_IN_QUAVILOR_ACCOUNT_SIGN");
                    button1Text = ResourcesMgr.GetText("COM_TV_SID_LOGIN_SIGN_IN");
                    button2Text = ResourcesMgr.GetText("COM_SID_CANCEL");
                    msgStyle = (short)BasePopup.PopupStyle.TwoButton;
                    defaultFocus = (int)BasePopup.FocusedButton.FirstButton;
                    break;
                case LaunchPluginDefines.PopupType.NeedUpdatePopup:
                    title = ResourcesMgr.GetText("COM_SID_INFORMATION_M_INFO");
                    contentText = ResourcesMgr.GetText("COM_TV_SID_NEW_VERSION_APP_AVIAL_UPDATE");
                    button1Text = ResourcesMgr.GetText("COM_SID_UPDATE");
                    button2Text = ResourcesMgr.GetText("COM_UPDATE_LATER");
                    msgStyle = (short)BasePopup.PopupStyle.TwoButton;
                    defaultFocus = (int)BasePopup.FocusedButton.FirstButton;
                    break;
                case LaunchPluginDefines.PopupType.GamepadConnectionPopup:
                    title = ResourcesMgr.GetText("COM_SID_INFORMATION_M_INFO");
                    // Inserts popupPara["appTitle"] for "{0}". It needs a popupPara with that key,
                    // from this call or an earlier one; otherwise the exception escapes this
                    // method.
                    contentText = ResourcesMgr.GetText("TV_SID_APPS_MIX_CCSEP_CONNECT_GAMEPAD_ENJOY_APP").Replace("{0}", popupPara["appTitle"].ToFullString());
                    button1Text = ResourcesMgr.GetText("COM_TV_OPEN_M_START_KR_RUN");
                    button2Text = ResourcesMgr.GetText("COM_SID_CANCEL");
                    button3Text = ResourcesMgr.GetText("COM_TV_SID_GAMES_MSG_GAMEPAD_GUIDE");
                    msgStyle = (short)BasePopup.PopupStyle.ThreeButton;
                    defaultFocus = (int)BasePopup.FocusedButton.FirstButton;
                    break;
                case LaunchPluginDefines.PopupType.AccountAgeTooSmallPopup:
                    title = ResourcesMgr.GetText("COM_SID_INFORMATION_M_INFO");
                    contentText = "본 게임은 청소년 이용불가 게임물로 이용하실 수 없습니다";
                    button1Text = ResourcesMgr.GetText("SID_OK");
                    msgStyle = (short)BasePopup.PopupStyle.OneButton;
                    defaultFocus = (int)BasePopup.FocusedButton.FirstButton;
                    break;
                case LaunchPluginDefines.PopupType.AccountNoAgeInfoPopup:
                    title = ResourcesMgr.GetText("COM_SID_INFORMATION_M_INFO");
                    contentText = "본 게임은 청소년 이용불가 게임물로 본인인증이 필요합니다. PC나 모바일을 통해 아래 사이트에서 노바계정 로그인 후 본인인증을 하실 수 있습니다. << A >> ";
                    button1Text = ResourcesMgr.GetText("SID_OK");
                    msgStyle = (short)BasePopup.PopupStyle.OneButton;
                    defaultFocus = (int)BasePopup.FocusedButton.FirstButton;
                    break;
            }
            // These keys are the ones ShowBasePopup reads back; msgStyle and defaultFocus are
            // stored as numbers.
            json["title"] = title;
            json["contentText"] = contentText;
            json["msgStyle"] = msgStyle;
            json["defaultFocus"] = defaultFocus;
            // Empty button texts are left out, so ShowBasePopup keeps the CommonPopupParam
            // defaults for those buttons.
            if(!string.IsNullOrEmpty(button1Text))
                json["button1Text"] = button1Text;
            if(!string.IsNullOrEmpty(button2Text))
                json["button2Text"] = button2Text;
            if(!string.IsNullOrEmpty(button3Text))
                json["button3Text"] = button3Text;
            ShowBasePopup(json);
        }

        /// <summary>
        /// Title, message and style are applied only when all three keys are present. Button texts
        /// are read only up to the style count: msgStyle 2 reads button1Text and button2Text and
        /// ignores button3Text. Any exception is logged and the popup is torn down through
        /// HideView.
        /// </summary>
        public void ShowBasePopup(JsonObject jsonParm = null) 
        {
            LaunchPluginLogger.Log("jsonParm : " + (jsonParm != null ? jsonParm.ToFullString() : null));
            try
            {
                short msgstyle = 0;

                BasePopup.CommonPopupParam para_ = new BasePopup.CommonPopupParam();
                if (jsonParm != null)
                {
                    if (jsonParm["msgStyle"] != null && jsonParm["title"] != null && jsonParm["contentText"] != null)
                    {
                        // A value that does not parse as a small integer throws into the catch
                        // below.
                        msgstyle = Convert.ToSByte(jsonParm["msgStyle"].ToString());
                        para_.msgStyle = GetStyle(msgstyle);
                        para_.title = jsonParm["title"].ToFullString();
                        para_.contentText = jsonParm["contentText"].ToFullString();
                    }
                    // msgstyle stays 0 when the required keys are missing, so no button text is
                    // read in that case.
                    if (msgstyle >= 1 && jsonParm["button1Text"] != null)
                    {
                        para_.button1Text = jsonParm["button1Text"].ToFullString();
                    }
                    if (msgstyle >= 2 && jsonParm["button2Text"] != null)
                    {
                        para_.button2Text = jsonParm["button2Text"].ToFullString();
                    }
                    if (msgstyle >= 3 && jsonParm["button3Text"] != null)
                    {
                        para_.button3Text = jsonParm["button3Text"].ToFullString();
                    }
                    if (jsonParm["defaultFocus"] != null)
                    {
                        para_.defaultfocus = Convert.ToInt16(jsonParm["defaultFocus"].ToString());
                    }
                }
                LaunchPluginLogger.Log("new basePopup");
                // The BasePopup constructor renders immediately, so bgView and commonPopup exist
                // once this returns.
                basePopup = new BasePopup(para_);

                basePopup.ShowView() ;
                // Handlers are attached only after construction, because both views are created
                // inside the constructor.
                basePopup.bgView.KeyEvent += OnKeyPressed;
                basePopup.commonPopup.ButtonEvent += OnStateChangeEvent;
                basePopup.commonPopup.FocusedButtonIndex = para_.defaultfocus;
                // 60000 ms, so the popup closes itself after a minute with no focus movement.
                StartTimer(60000);
                // Runs after basePopup is assigned, because it reads the popup's texts.
                PlayVoiceGuide(para_.defaultfocus);
            }
            catch(Exception e)
            {
                LaunchPluginLogger.Log("exception:" +e.ToString());
                HideView() ;
            }
        }

        /// <summary>
        /// Dim removal and timer cleanup run on every call. The rest runs only while basePopup is
        /// set, and basePopup is then nulled, so a repeated call does only the first part. Handlers
        /// are detached before basePopup.HideView disposes the views.
        /// </summary>
        public void HideView()
        {
            LaunchPluginLogger.Log() ;
            LaunchPluginDimView.Instance.DestroyDim() ;
            StopTimer() ;

            if (basePopup != null)
            {
                LaunchPluginCommonUtils.GetPopupParent().LowerToBottom() ;

                 basePopup.bgView.KeyEvent -= OnKeyPressed;
                 // Returns focus to the widget recorded before the popup, so navigation resumes
                 // where it was.
                 View focusWgt = LaunchPluginCommonUtils.GetLastFocusWgt() ;
                 LaunchPluginLogger.Log("focusWgt:" + focusWgt);
                 FocusManager.Instance.SetCurrentFocusView(focusWgt);

                basePopup.commonPopup.ButtonEvent -= OnStateChangeEvent ;

                basePopup.HideView() ;
                LaunchPluginCommonUtils.ComponentDispose(basePopup);
                basePopup = null;
                // Informs the popup controller only when a popup was actually torn down.
                LaunchPluginPopupController.Instance.HidePopup();
            }
            LaunchPluginLogger.Log("END");
        }

        /// <summary>
        /// Maps 1, 2 and 3 to their styles; any other number, such as 0 or 5, falls back to
        /// OneButton.
        /// </summary>
        public BasePopup.PopupStyle GetStyle(short num)
        {
            if(num == (short)BasePopup.PopupStyle.OneButton)
            {
                return BasePopup.PopupStyle.OneButton;
            }
            else if(num == (short)BasePopup.PopupStyle.TwoButton)
            {
                return BasePopup.PopupStyle.TwoButton;
            }
            else if(num == (short)BasePopup.PopupStyle.ThreeButton)
            {
                return BasePopup.PopupStyle.ThreeButton;
            }
            return BasePopup.PopupStyle.OneButton;
        }


        /// <summary>
        /// Speaks the title, a comma, the message, the label of the focused button and the
        /// localized word for button, without interrupting other speech.
        /// </summary>
        private void PlayVoiceGuide(int defaultFocusIdx)
		{
            LaunchPluginLogger.Log();
			if( LaunchPluginTTSWrapper.GetInstance().IsTtsOn() )
			{
				StringBuilder sb = new StringBuilder();

				sb.Clear().Append(basePopup.commonPopup.TitleText)
						 .Append(", ")
                         .Append(basePopup.commonPopup.MessageText)
                         .Append(basePopup.commonPopup.GetButtonText(defaultFocusIdx))
                         .Append(" ")
						 .Append(ResourcesMgr.GetText("TV_SID_BUTTON"));
				LaunchPluginTTSWrapper.GetInstance().Play(sb.ToString(), false);
			}
		}

        // Popup State Event Handle
        private bool OnKeyPressed(object source, View.KeyEventArgs e)
        {
            LaunchPluginLogger.Log();
            // Only a key-down of the Back key closes the popup. Returning false leaves the event
            // unconsumed for other handlers.
            if (e.Key.State == Key.StateType.Down && e.Key.KeyPressedName.Equals("XF86Back"))
            {
                HideView() ;
            }
            return false;
        }


        /// <summary>
        /// Ignores senders that are not PopupBase and event types other than focus change and
        /// click.
        /// </summary>
        private void OnStateChangeEvent(object sender, PopupBase.ButtonEventArgs e)
        {
            LaunchPluginLogger.Log() ;

            PopupBase src = sender as PopupBase;
            if(null == src)
            {
                LaunchPluginLogger.Log("source is null" );
                return;
            }

            if(e.EventType == PopupBase.EventTypes.FocusChanged)
            {
                OnPopupFocusChangeCmd(sender, e.ButtonIndex);
            }
            else if(e.EventType == PopupBase.EventTypes.ButtonClicked)
            {
                LaunchPluginLogger.Log("focus index : " + src.FocusedButtonIndex.ToString() + ",ButtonClicked index : " + e.ButtonIndex.ToString());

                    OnPopupButtonClicked(sender, e.ButtonIndex);
            }
        }

        /// <summary>
        /// Closes the popup before building the result, so the callback runs with the popup already
        /// gone. For example, an update popup clicked on button 0 reports result UPDATE plus the
        /// appId from popupPara. The account and PIN types, unmatched types and any third-button
        /// click outside the gamepad popup send an empty JSON object.
        /// </summary>
        private void OnPopupButtonClicked(object sender, int buttonIndex)
        {
            LaunchPluginLogger.Log() ;
            HideView() ;
            JsonObject jsonObj = new JsonObject();
            if(buttonIndex == (int)BasePopup.FocusedButton.FirstButton)// ok button
            {
                switch(popupType)
                {
					case LaunchPluginDefines.PopupType.AccountAgeTooSmallPopup:
					case LaunchPluginDefines.PopupType.AccountNoAgeInfoPopup:
                    case LaunchPluginDefines.PopupType.PinPopup:
                    break;
                    case LaunchPluginDefines.PopupType.NeedLoginPopup:
                        LaunchPluginLogger.Log("show sso popup");
                        jsonObj["result"] = (int)LaunchPluginDefines.PopupResult.OK;
                    break;
                    case LaunchPluginDefines.PopupType.NeedUpdatePopup:
                        LaunchPluginLogger.Log("update this app");
                        jsonObj["result"] = (int)LaunchPluginDefines.PopupResult.UPDATE;
                        if(popupPara != null && popupPara["appId"] != null)
                            jsonObj["appId"] = popupPara["appId"];
                    break;
                    case LaunchPluginDefines.PopupType.GamepadConnectionPopup:
                        LaunchPluginLogger.Log("gamepad OPEN and run app.");
                        jsonObj["result"] = (int)LaunchPluginDefines.PopupResult.OPEN_AND_RUN;
                    break;
                    default:
                    break;
                }
            }
            else if(buttonIndex == (int)BasePopup.FocusedButton.SecondButton)//cancel button
            {
                switch(popupType)
                {
					case LaunchPluginDefines.PopupType.AccountAgeTooSmallPopup:
					case LaunchPluginDefines.PopupType.AccountNoAgeInfoPopup:
                    case LaunchPluginDefines.PopupType.PinPopup:
                    break;
                    case LaunchPluginDefines.PopupType.NeedLoginPopup:
                        LaunchPluginLogger.Log("cancel login.");
                        jsonObj["result"] = (int)LaunchPluginDefines.PopupResult.CANCEL ;
                    break;
                    case LaunchPluginDefines.PopupType.NeedUpdatePopup:
                        LaunchPluginLogger.Log("update this app later. The old version will be launched.");
                        jsonObj["result"] = (int)LaunchPluginDefines.PopupResult.NOT_UPDATE;
                        if(popupPara != null && popupPara["appId"] != null)
                            jsonObj["appId"] = popupPara["appId"];
                    break;
                    case LaunchPluginDefines.PopupType.GamepadConnectionPopup:
                        LaunchPluginLogger.Log("gamepad cancel.");
                        jsonObj["result"] = (int)LaunchPluginDefines.PopupResult.CANCEL_AND_RUN;
                    break;
                    default:
                    break;
                }
            }
            else if (buttonIndex == (int)BasePopup.FocusedButton.ThirdButton && popupType == LaunchPluginDefines.PopupType.GamepadConnectionPopup)
            {
                LaunchPluginLogger.Log("gamepad guide.");
                jsonObj["result"] = (int)LaunchPluginDefines.PopupResult.GAMEPAD_GUIDE;
            }
            // Callbacks receive the JSON text; the null-conditional call does nothing when none
            // are registered.
            popupCallback?.Invoke(jsonObj.ToFullString()) ;
        }

        /// <summary>
        /// A non-negative index speaks the newly focused button and restarts the 60-second timer,
        /// so active navigation keeps the popup open. A negative index stops the timer, so the
        /// popup does not close by itself.
        /// </summary>
        private void OnPopupFocusChangeCmd(object sender, int buttonIndex)
        {
            LaunchPluginLogger.Log("buttonIndex = " + buttonIndex);

            if (buttonIndex >= 0 && LaunchPluginTTSWrapper.GetInstance().IsTtsOn())
            {
                string strTmp = "";
                strTmp = basePopup.commonPopup.GetButtonText(buttonIndex) + " " + ResourcesMgr.GetText("TV_SID_BUTTON");
                LaunchPluginTTSWrapper.GetInstance().Play(strTmp, false);
            }

            if (buttonIndex >= 0)
                StartTimer(60000);
            else
                StopTimer();
        }

        /// <summary>
        /// Remove-then-add keeps a delegate from being registered twice.
        /// </summary>
        public void AddpopupCallback(Action<string> cb)
        {
            LaunchPluginLogger.Log() ;
            popupCallback -= cb;
            popupCallback += cb;
        }

        private void OnDeactiveHide(object obj)
        {
            LaunchPluginLogger.Log() ;
            HideView() ;
        }

        /// <summary>
        /// Stops any running timer first, so a restart replaces the countdown instead of adding a
        /// second one.
        /// </summary>
        private void StartTimer(uint millisecond = 60000)
        {
            StopTimer();

            LaunchPluginLogger.Log("CreateTimer! ");
            timer = new Timer(millisecond);
            timer.Tick += TimerTick;
            timer.Start();
        }

        private void StopTimer()
        {
            LaunchPluginLogger.Log();
            if( timer != null)
            {
                timer.Stop();
                timer.Tick -=  TimerTick;
                timer.Dispose();
                timer = null;
            }
        }

        /// <summary>
        /// Returning false stops the timer from firing again after this tick closes the popup.
        /// </summary>
        private bool TimerTick(object source, EventArgs e)
        {
            LaunchPluginLogger.Log();
            HideView();
            return false;
        }

        /// <summary>
        /// Created eagerly at class load and returned by Instance.
        /// </summary>
        public static CommonPopupEx instance = new CommonPopupEx() ;
    }
}
