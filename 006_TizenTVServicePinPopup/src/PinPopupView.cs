/*
 * Builds and runs a bottom popup holding a four-digit PIN entry line, placed on a layout supplied
 * by the host. Init stores the parent, caller id and event callback. Show reads JSON parameters,
 * creates the popup and PIN line, takes key events and focus, and starts an optional inactivity
 * timer. When the fourth digit is entered, the input is compared with the expected code, and after
 * a 500 ms delay a correct or try-again event is sent; on failure the line is reset. Back, Home or
 * the inactivity timeout call HidePopup, which disposes the views, sends a hidden event and
 * detaches the parent and callback.
 */
using System;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.SAFSdk;
using Tizen.TV.Service.SAFCommonPluginLog;
using Tizen.TV.System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Tizen.TV.Service.PinPopup
{
    /// <summary>
    /// PinPopupView class.
    /// </summary>
    public class PinPopupView
    {
        /// <summary>
        /// popup and pinLine are non-null only between CreatePopup and HidePopup. CreatePopup and
        /// CreatePin return early while they exist, so a second Show reuses the existing views.
        /// </summary>
        PopupBottom popup = null;
        Layout bgView = null;
        Pin1Line pinLine = null;
        /// <summary>
        /// One shared instance serves the plug-in, so all state below belongs to whichever caller
        /// last called Init.
        /// </summary>
        public static PinPopupView Instance = new PinPopupView();
        // 呼出Pop Up的app  
        private string callerName = "";
        string popupType = "";
        string title = "";
        string messageText = "";
        string message = "";
        string buttonText = "";
        string pinCode = "";
        string preset = "";
        string ThemeCustomAreaColorChip = "";

        /// <summary>
        /// Receives every popup event as a JObject with an eventType key. HidePopup sets it to
        /// null.
        /// </summary>
        UIPlugInEventHandler PopupCallBack;
        Timer timer = null;
        Timer delayTimer = null;
        /// <summary>
        /// Inactivity timeout in milliseconds, taken from the JSON "timer" key. A value of 0 means
        /// no auto-hide.
        /// </summary>
        uint mSeconds;
        /// <summary>
        /// Result of the last full PIN comparison. It is set in OnPinInputEvent and read later by
        /// DelayTimerTick.
        /// </summary>
        bool isCorrect = false;
        public void Init(FluxView parentView, string callerID, UIPlugInEventHandler callback = null)
        {
            PluginLogger.I("SAFCommonPlugin version: 4.24.01221");
            bgView = (Layout)(object)parentView;
            this.callerName = callerID;
            this.PopupCallBack = callback;
        }

        public void Show(object viewinfo)
        {
            PluginLogger.I("");
        
              // Show with no data does nothing at all; it does not reuse parameters from an
              // earlier call.
              if((viewinfo  == null))
              {
                    PluginLogger.I("");
                    return;
              }

            // SetParams resets every field first, so keys missing from this call's JSON fall back
            // to defaults, not to values from a previous Show.
            SetParams(viewinfo);

            CreatePopup();
            // If Init has not been called since the last HidePopup, bgView is null, and the popup
            // is built but never attached or given key handling.
            if (null != bgView && null != popup)
            {
                bgView.Add(popup);
                bgView.KeyEvent += KeyEventHandler;
                bgView.UpdateLayout();
            }
            if (null != pinLine)
            {
            FocusManager.Instance.SetCurrentFocusView(pinLine);
            }
            // The inactivity countdown starts here. It restarts on each digit entered and on each
            // button focus change.
            StartTimer(mSeconds);

            JObject eventObject = new JObject();
            eventObject["popupType"] = popupType;
            eventObject["eventType"] = CommonDefines.EVENT_PIN_POPUP_SHOWN;
            eventObject["title"] = title;
            eventObject["message"] = message;
            eventObject["buttonText"] = buttonText;
            eventObject["preset"] = preset;
            eventObject["messageText"] = messageText;
            // The shown event echoes the resolved parameters, including the default preset when
            // none was given.
            this.PopupCallBack?.Invoke(null, eventObject);
        }

        void SetParams(object mdata)                 
        {
            PluginLogger.I("");
            if (mdata == null)
            {
                return;
            }

            InitParams();
            // mdata is turned into text and parsed as JSON, so either a JSON string or a JObject
            // is accepted. Text that is not JSON makes the parse throw.
            JObject jobj = JObject.Parse(mdata.ToString());
            // A copy without pinCode is logged, so the expected code does not appear in the log.
            JObject logObj = (JObject)jobj.DeepClone();
            logObj.Remove("pinCode");
            PluginLogger.I("data:" +logObj);
            popupType = jobj["popupType"]?.ToString();

            // A missing or empty preset falls back to P_PopupBasicBottom_01.
            if( jobj["preset"] != null  && (!string.IsNullOrEmpty(jobj["preset"].ToString())))
            {
                this.preset = jobj["preset"].ToString();
            }
            else
            {
                this.preset = "P_PopupBasicBottom_01";
            }

            this.title = jobj["title"]?.ToString();
            this.message = jobj["message"]?.ToString();
            this.messageText = jobj["messageText"]?.ToString();
            this.buttonText = jobj["buttonText"]?.ToString();
            this.ThemeCustomAreaColorChip = jobj["ThemeCustomAreaColorChip"]?.ToString();

            // When the data has no pinCode, the expected code is read from the system setting
            // db/menu/system/change_pin.
            if(jobj["pinCode"] != null)
            {
                this.pinCode = jobj["pinCode"].ToString();
            }
            else
            {
                this.pinCode = Vconf.GetString("db/menu/system/change_pin");
            }

            // When the key is absent, mSeconds keeps 0 from InitParams, which disables the
            // inactivity timer.
            if(jobj["timer"] != null)
            {
                this.mSeconds = (uint)jobj["timer"];
            }
            PluginLogger.I("popupType = " + popupType + " ,title = " + title + " , message = " + message + ", buttonText = " + buttonText + ", timer(ms) = " + mSeconds.ToString() );
            PluginLogger.I("preset = " + preset + ",ThemeCustomAreaColorChip = "+ ThemeCustomAreaColorChip );
        }

        void CreatePopup()
        {
            PluginLogger.I("");
            // Runs once per showing. While a popup exists, its title, texts and preset are not
            // refreshed from new parameters.
            if (null != popup)
                return;

            popup = new PopupBottom(this.preset);
            (popup as View).Name = CommonDefines.NAME_POPUP_PIN;
            if (!string.IsNullOrEmpty(ThemeCustomAreaColorChip))
            {
                popup.ThemeCustomAreaColorChip = ThemeCustomAreaColorChip;
            }

            // The popup has a single button labelled with buttonText. Its focus and click are
            // reported through ButtonEventHandler.
            popup.ButtonCount = 1;
            popup.SetButtonText(0, buttonText);

            popup.TitleText = title;
            popup.ButtonEvent += ButtonEventHandler;
            (popup as FluxView).UnitSize = new UnitSize(CommonDefines.PIN_POPUP_W, CommonDefines.PIN_POPUP_H);
            popup.MessageText = messageText;
            
            // CreatePin runs after popup is assigned, because it places the PIN line in the
            // popup's custom area through popup?.AddToCustom.
            CreatePin();
            popup.UpdateLayout();
        }

        void CreatePin()
        {
            if (null != pinLine)
                return;

            // The line holds 4 digits, which matches the index == 4 check and the four-slot array
            // in OnPinInputEvent.
            pinLine = new Pin1Line("C_PIN1Line_01",4);
            string modelid = Vconf.GetString("db/comss/modelid");
            // The height is PIN_POPUP_PIN1LINE_H (34) units when the model id contains "21", and
            // otherwise 34 - 15 = 19 units. The width is 109 in both cases.
            if (!string.IsNullOrEmpty(modelid) && modelid.Contains("21"))
            {
                (pinLine as FluxView).UnitSize = new UnitSize(CommonDefines.PIN_POPUP_PIN1LINE_W, CommonDefines.PIN_POPUP_PIN1LINE_H);
            }
            else
            {
                (pinLine as FluxView).UnitSize = new UnitSize(CommonDefines.PIN_POPUP_PIN1LINE_W, CommonDefines.PIN_POPUP_PIN1LINE_H-15);
            }
            (pinLine as View).ParentOrigin = ParentOrigin.Center;
            (pinLine as FluxView).PivotPoint = PivotPoint.Center;
            (pinLine as FluxView).PositionUsesPivotPoint = true;
            (pinLine as View).Focusable = true;

            // Each digit entry calls OnPinInputEvent with the number of digits entered so far.
            pinLine.PinInputEvent += OnPinInputEvent;
            pinLine.MessageText = message;
            pinLine.UpdateLayout();
            popup?.AddToCustom(pinLine);
            PluginLogger.I("MessageText= " +  pinLine.MessageText);
        }
        /// <summary>
        /// Every entry restarts the inactivity timer. Only index 4, the last digit, triggers the
        /// comparison.
        /// </summary>
        void OnPinInputEvent(object sender, int index)
        {
            PluginLogger.I($"index {index}");
            StartTimer(mSeconds);
            // Slots default to empty strings, so if GetInputtedPins returns null or does not
            // return exactly four values, the joined string stays empty.
            string[] pins = new string[]{"","","",""};

            if(index == 4)
            {
                int[] arrayPin = (sender as Pin1Line)?.GetInputtedPins();
                if (arrayPin != null  && arrayPin.Length == 4) 
                {
                    for (int i = 0; i < arrayPin.Length; i++)
                    {
                        pins[i] = arrayPin[i].ToString();
                    }
                }

                // Digits are joined in order and compared as text with pinCode; for example,
                // entries 1, 2, 3, 4 give "1234".
                string passwords = pins[0].ToString() +pins[1].ToString() + pins[2].ToString() + pins[3].ToString();
                PluginLogger.I("user input password is entered");

                if(passwords == pinCode)
                {
                   isCorrect = true;
                }
                else
                {
                   isCorrect = false;   
                }
                // The verdict is not sent here. DelayTimerTick sends it about 500 ms later.
                StartDelayTimer();
            }
        }

        void ButtonEventHandler(object sender, PopupBase.ButtonEventArgs e)
        {
            PluginLogger.I(" ");
            PopupBase s = sender as PopupBase;
            // A focus change restarts the inactivity timer and reports the button index. A click
            // reports the index but leaves the timer running.
            if (e.EventType == PopupBase.EventTypes.Focus)
            {
                PluginLogger.I($"source.Name ={(s as View)?.Name}, FocusButtonIndex ={e.ButtonIndex}");
                StartTimer(mSeconds);

                JObject focuseObject = new JObject();
                focuseObject["popupType"] = popupType;
                focuseObject["eventType"] = CommonDefines.EVENT_PIN_POPUP_BUTTON_FOCUS_CHANGED;
                focuseObject["FocusButtonIndex"] = e.ButtonIndex;
                focuseObject["buttonText"] = buttonText;
                this.PopupCallBack?.Invoke(null, focuseObject);

            }
            else if (e.EventType == PopupBase.EventTypes.Click)
            {
                PluginLogger.I($"popupType = {popupType} source.Name = {(s as View)?.Name}FocusButtonIndex = {e.ButtonIndex}");
                JObject clickObject = new JObject();
                clickObject["popupType"] = popupType;
                clickObject["eventType"] = CommonDefines.EVENT_PIN_POPUP_BUTTON_CLICKED;
                clickObject["FocusButtonIndex"] = e.ButtonIndex;
                this.PopupCallBack?.Invoke(null, clickObject);
            }
        }
        /// <summary>
        /// Only a key-down of XF86Back or XF86Home is consumed (returns true) and closes the popup.
        /// Every other key returns false and passes on.
        /// </summary>
        bool KeyEventHandler(object source, View.KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down)
            {
                PluginLogger.I($"e.Key.KeyPressedName = {e.Key.KeyPressedName}");
                if (e.Key.KeyPressedName.Equals("XF86Back"))
                {
                    HidePopup();
                    return true;
                } else if (e.Key.KeyPressedName.Equals("XF86Home"))
                {
                    HidePopup();
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Update popup info
        /// </summary>
        public void UpdateText(object viewinfo)
        {
            PluginLogger.I("");
            if (null == popup)
                return;
            // Only message (on the PIN line) and title (on the popup) are updated. Keys that are
            // not present keep their current text.
            JObject jobj = JObject.Parse(viewinfo.ToString());

            if (jobj["message"] != null)
            {
                pinLine.MessageText = (string)jobj["message"];
            }
            if (jobj["title"] != null)
            {
                popup.TitleText = (string)jobj["title"];
            }
        }

        /// <summary>
        /// Resets the per-show parameters before SetParams fills them. ThemeCustomAreaColorChip is
        /// not reset here, but SetParams assigns it on every call.
        /// </summary>
        void InitParams()
        {
            popupType = "";
            title = "";
            message = "";
            messageText = "";
            buttonText = "";
            pinCode= "";
            mSeconds = 0;
            isCorrect = false;
            preset = "";

        }

        /// <summary>
        /// Start a timer.
        /// @param [in] mSeconds Milliseconds
        /// </summary>
        void StartTimer(uint mSeconds)
        {
            PluginLogger.I("");
            // Any running timer is disposed first, so each call restarts the countdown from the
            // full mSeconds. Passing 0 only stops the timer.
            StopTimer();

            if (mSeconds != 0)
            {
                timer = new Timer(mSeconds);
                timer.Tick += TimerTick;
                timer.Start();
            }
        }
        /// <summary>
        /// Stop a timer.
        /// </summary>
        /// <see cref="StopTimer"/>
        public void StopTimer()
        {
            if (null != timer)
            {
                timer.Stop();
                timer.Tick -= TimerTick;
                timer.Dispose();
                timer = null;
            }
        }
        /// <summary>
        /// If timer ticks, hide the popup
        /// </summary>
        bool TimerTick(object source, EventArgs e)
        {
            PluginLogger.I("");
            HidePopup();
            // Returning false makes the timer fire only once. HidePopup then disposes it through
            // StopTimer.
            return false;
        }
        /// <summary>
        /// StartDelayTimer
        /// </summary>
        void StartDelayTimer()
        {
            // A pending delay is stopped first, so only the verdict from the latest full entry is
            // sent.
            StopDelayTimer();
            PluginLogger.I("CreateDelayTimer! ");

            delayTimer = new Timer(500);
            delayTimer.Tick += DelayTimerTick;
            delayTimer.Start();
        }
        /// <summary>
        /// StopDelayTimer
        /// </summary>
        public void StopDelayTimer()
        {
            PluginLogger.I("");
            if (null != delayTimer)
            {
                delayTimer.Stop();
                delayTimer.Tick -= DelayTimerTick;
                delayTimer.Dispose();
                delayTimer = null;
            }
        }
        /// <summary>
        /// If timer ticks, report whether the pins are correct
        /// </summary>
        bool DelayTimerTick(object source, EventArgs e)
        {
            PluginLogger.I("");

            // isCorrect holds the result of the most recent four-digit entry. The popup is not
            // hidden in either branch.
            if(isCorrect)
            {
                PluginLogger.I("passwd is correct");
                JObject succeedObject = new JObject();
                succeedObject["eventType"] = CommonDefines.EVENT_PIN_POPUP_PINS_CORRECT;
                this.PopupCallBack?.Invoke(null, succeedObject);
            }
            else
            {
                PluginLogger.E("passwd is incorrect");
                // On failure, the entered digits are cleared so that a new code can be typed into
                // the same popup.
                pinLine?.ResetPins();
                JObject failedObject = new JObject();
                failedObject["eventType"] = CommonDefines.EVENT_PIN_POPUP_PINS_INCORRECT_TRY_AGAIN;
                this.PopupCallBack?.Invoke(null, failedObject);

            }

            return false;
        }
        /// <summary>
        /// Hide popup.
        /// </summary>
        public void HidePopup()
        {
            PluginLogger.I("");

            // The PIN line is removed and disposed before the popup. Its handler is detached
            // first, so the disposed view raises no further events.
            if (null != pinLine)
            {
                pinLine.PinInputEvent -= OnPinInputEvent;
                popup?.Remove(pinLine);
                pinLine.Dispose();
                pinLine = null;
            }

            // The hidden event is sent only when a popup existed, so repeated HidePopup calls
            // report it once.
            if (null != popup)
            {
                popup.ButtonEvent -= ButtonEventHandler;
                bgView?.Remove(popup);
                popup.Dispose();
                popup = null;
                 
                JObject hiddenObject = new JObject();
                hiddenObject["popupType"] = popupType;
                hiddenObject["eventType"] = CommonDefines.EVENT_PIN_POPUP_HIDDEN;

                this.PopupCallBack?.Invoke(null, hiddenObject);
            }

            // Clearing bgView and PopupCallBack ends the session. The next Show must be preceded
            // by a new Init to be attached and reported.
            if (null != bgView)
            {
                bgView.KeyEvent -= KeyEventHandler;
                bgView = null;
            }

            PopupCallBack = null;
            callerName = ""; 
            // Stopping the inactivity timer here keeps it from calling HidePopup again after the
            // popup is gone.
            StopTimer();
        }

    }
}
