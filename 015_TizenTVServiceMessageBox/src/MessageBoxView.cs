/*
 * Shows one bottom popup message box on a parent layout and reports its lifecycle to a caller
 * callback as JSON objects. Init stores the parent, caller id and callback. Show resets and fills
 * the fields from JSON parameters through SetParams, creates or reuses the popup in CreateMsgBox,
 * sends a shown event and starts an auto-hide timer. ButtonEventHandler reports button clicks and
 * focus moves, and a focus move restarts the timer. Hide can be reached from the caller, the Back
 * key or a timer tick; it disposes the popup, sends a hidden event and clears the parent, callback
 * and timer.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.SAFCommonPluginLog;
using Tizen.TV.Service.SAFSdk;
using Tizen.NUI;

namespace Tizen.TV.Service.MessageBox
{
    public class MessageBoxView
    {
        /***
         * String member
         */
        private string callerName = "";

        /// <summary>
        /// These popup parameters are reset by InitParams at the start of each SetParams, so
        /// nothing carries over from a previous Show.
        /// </summary>
        private string title = "";
        private string message = "";
        private string popupType = "";
        private List<string> buttonList = new List<string>();
        /// <summary>
        /// Auto-hide delay in milliseconds. The default 60000 is 60 seconds, and the delay restarts
        /// on every focus move.
        /// </summary>
        private uint mSeconds = 60000;

        /// <summary>
        /// Starts at -1 so that the first highlight event, which is the initial focus, brings it to
        /// 0 and is not reported. Later highlights are reported.
        /// </summary>
        private int focusTimes = -1;

        private string preset = "";

        // Theme Color
        private string ThemeCustomAreaColorChip = "";

        /***
         * Component member
         */
        private PopupBottom popup = null;

        /// <summary>
        /// The parent set in Init. Hide nulls it, after which CreateMsgBox builds the popup but
        /// does not attach it anywhere.
        /// </summary>
        private Tizen.TV.FLUX.Component.Layout bgView = null;

        /***
         * Event member
         */
        private UIPlugInEventHandler MsgBoxCallBack = null;
        /// <summary>
        /// Holds at most one live timer, because StartTimer always stops the previous one first.
        /// </summary>
        private Timer timer = null;

        /***
         * Define member
         */
        private int defaultFocus = 0;

        private int buttonNum = 0;

        /// <summary>
        /// The single instance that MessageBoxPlugin forwards every call to, so all state here is
        /// shared by all callers.
        /// </summary>
        public static MessageBoxView Instance = new MessageBoxView();

        /**************************************
         * Public method
        **************************************/
        public void Init(FluxView parentView, string callerID, UIPlugInEventHandler callback = null)
        {
            PluginLogger.I("SAFCommonPlugin version: 4.24.01221");

            // The cast throws if the parent view passed in is not a Layout.
            bgView = (Tizen.TV.FLUX.Component.Layout)parentView;

            callerName = callerID;

            MsgBoxCallBack = callback;
        }

        public void Show(object viewinfo = null)
        {
            PluginLogger.I();

            // With no parameters, nothing is created, no event is sent and no timer starts.
            if (viewinfo == null)
            {
                return;
            }

            SetParams(viewinfo);

            CreateMsgBox();

            JObject eventArgs = new JObject();
            eventArgs["popupType"] = popupType;
            eventArgs["title"] = title;
            eventArgs["message"] = message;
            // Reports the button focused at start, or an empty text when defaultFocus does not
            // index one of the collected button texts.
            eventArgs["buttonText"] = (defaultFocus >= 0 && defaultFocus < buttonList.Count) ? buttonList[defaultFocus] : "";
            eventArgs["eventType"] = CommonDefines.EVENT_MSGBOX_SHOWN;
            eventArgs["preset"] = preset;
            // This event goes out before the timer starts. Without a callback it is simply
            // dropped.
            MsgBoxCallBack?.Invoke(null, eventArgs);

            // Uses the timeout parsed in SetParams, or the 60000 ms default when no "timer" key
            // was given.
            StartTimer(mSeconds);
        }

        /**************************************
         * Private MsgBox method
        **************************************/
        private void SetParams(object mdata)
        {
            PluginLogger.I();

            if (mdata == null)
            {
                return;
            }

            // Clears the previous popup's values before parsing, including the button texts and
            // focusTimes.
            InitParams();

            // The parameters are read from the object's ToString text. JObject.Parse throws if
            // that text is not a JSON object.
            JObject data = JObject.Parse(mdata.ToString());

            if (data == null)
            {
                return;
            }

            PluginLogger.I("data: " + data);

            popupType = data["popupType"]?.ToString();

            if (data["preset"] != null && !string.IsNullOrEmpty(data["preset"].ToString()))
            {
                preset = data["preset"].ToString();
            }
            else
            {
                // This preset is used when "preset" is missing or empty, and it is passed to the
                // PopupBottom constructor only when a new popup is created.
                preset = "P_PopupBasicBottom_01";
            }

            ThemeCustomAreaColorChip = data["ThemeCustomAreaColorChip"]?.ToString();

            title = data["title"]?.ToString();

            message = data["message"]?.ToString();

            if (data["timer"] != null)
            {
                // The explicit conversion throws if the value is not numeric.
                mSeconds = (uint)data["timer"];
            }

            if (data["buttonNum"] != null)
            {
                buttonNum = (int)data["buttonNum"];
            }

            if (data["defaultFocus"] != null)
            {
                defaultFocus = (int)data["defaultFocus"];
            }

            for (int i = 0; i < buttonNum; i++)
            {
                // With buttonNum 2, the keys read are "button0Text" and "button1Text". A missing
                // key is skipped, so the list can hold fewer entries than buttonNum.
                string buttonKey = "button" + i.ToString() + "Text";

                if (buttonList != null && data[buttonKey] != null)
                {
                    buttonList.Add(data[buttonKey].ToString());
                }
            }

            PluginLogger.I("popupType = " + popupType + " ,title = " + title + " ,message = " + message +
                ",buttonNum = " + buttonNum.ToString() +
                ",defaultFocus = " + defaultFocus.ToString() +
                ", timer(ms) = " + mSeconds.ToString());

            PluginLogger.I("preset = " + preset + ",ThemeCustomAreaColorChip = " +
                            ThemeCustomAreaColorChip);
        }

        private void CreateMsgBox()
        {
            PluginLogger.I();

            //Create
            if (popup == null)
            {
                // The preset only affects a newly created popup. A popup that still exists from a
                // previous Show is reused as it is.
                popup = new PopupBottom(preset);
                popup.Name = CommonDefines.NAME_POPUP_MESSAGEBOX;

                // Subscribed only at creation. Hide unsubscribes it before disposing the popup, so
                // the handler is never attached twice.
                popup.ButtonEvent += ButtonEventHandler;
            }

            //Setting attributes
            popup.TitleText = title;

            if (!string.IsNullOrEmpty(ThemeCustomAreaColorChip))
            {
                popup.ThemeCustomAreaColorChip = ThemeCustomAreaColorChip;
            }

            popup.MessageText = message;

            popup.ButtonCount = buttonNum;

            // Sets text for at most buttonNum buttons, and only as many as buttonList holds.
            for (int i = 0; i < buttonNum && i < buttonList.Count; i++)
            {
                if (buttonList[i] != null)
                {
                    popup.SetButtonText(i, buttonList[i]);
                }
            }

            //Show
            if (bgView != null)
            {
                bgView.Add(popup);
                // Removing before adding keeps exactly one key handler subscribed when Show runs
                // several times without a Hide in between.
                bgView.KeyEvent -= BgViewKeyEventHandler;
                bgView.KeyEvent += BgViewKeyEventHandler;
                bgView.UpdateLayout();
            }

            // Focus is set last, after the popup is added and the layout is updated.
            popup.FocusedButtonIndex = defaultFocus;
        }

        //key event
        private bool BgViewKeyEventHandler(object source, Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            PluginLogger.I("e.Key.State = " + e.Key.State + ". e.Key.KeyPressedName = " + e.Key.KeyPressedName);

            // Only the key-down of the Back key closes the popup, so the matching key-up does not
            // trigger a second Hide.
            if (e.Key.State == Key.StateType.Down && e.Key.KeyPressedName.Equals("XF86Back"))
            {
                Hide();
                // Returning true marks the key as consumed. Any other key returns false and is
                // left for other handlers.
                return true;
            }

            return false;
        }

        /*
         * Event handler : PopupBase.EventTypes.OnButtonClicked
         * @ button is click
         */
        private void ButtonEventHandler(object sender, Tizen.TV.FLUX.Component.PopupBase.ButtonEventArgs e)
        {
            PopupBase source = sender as PopupBase;
            if (null == source)
            {
                PluginLogger.E("source is null");
                return;
            }

            if (e.EventType == PopupBase.EventTypes.OnButtonClicked)
            {
                PluginLogger.I("popupType = " + popupType + ", source.Name = " + source.Name + ", FocusButtonIndex = " + e.ButtonIndex);

                JObject eventArgs = new JObject();
                eventArgs["popupType"] = popupType;
                eventArgs["eventType"] = CommonDefines.EVENT_MSGBOX_BUTTON_CLICKED;
                // The index is reported as given by the popup and is not checked against
                // buttonNum.
                eventArgs["FocusButtonIndex"] = e.ButtonIndex;

                MsgBoxCallBack?.Invoke(null, eventArgs);
            }
            else if (e.EventType == PopupBase.EventTypes.OnHighlighted)
            {
                PluginLogger.I("source.Name =" + source.Name + ", FocusButtonIndex =" + e.ButtonIndex);

                // The first highlight comes from the initial focus and moves -1 to 0. For example,
                // moving from button 0 to button 1 then gives 1 and is reported.
                focusTimes = focusTimes + 1;
                PluginLogger.I("focusTimes=" + focusTimes);
                // Every highlight, including the initial one, restarts the full auto-hide delay.
                StartTimer(mSeconds);

                if (focusTimes > 0)
                {
                    JObject eventArgs = new JObject();
                    eventArgs["popupType"] = popupType;
                    eventArgs["eventType"] = CommonDefines.EVENT_MSGBOX_BUTTON_FOCUS_CHANGED;
                    // An index beyond the collected texts reports an empty text instead of
                    // throwing.
                    eventArgs["buttonText"] = e.ButtonIndex < buttonList.Count ? buttonList[e.ButtonIndex] : "";
                    eventArgs["FocusButtonIndex"] = e.ButtonIndex;

                    MsgBoxCallBack?.Invoke(null, eventArgs);
                }
            }
        }

        private void InitParams()
        {
            PluginLogger.I();

            popupType = "";
            title = "";
            message = "";

            if (buttonList != null && buttonList.Count > 0)
            {
                buttonList.Clear();
            }

            buttonNum = 0;
            defaultFocus = 0;

            mSeconds = 60 * 1000;
            focusTimes = -1;

            preset = "";
        }

        public void Hide()
        {
            PluginLogger.I();

            //If popup is not null, hide, message callback.
            if (popup != null)
            {
                // Unsubscribing before Dispose stops any further button events from reaching this
                // view.
                popup.ButtonEvent -= ButtonEventHandler;
                bgView?.Remove(popup);
                popup.Dispose();
                popup = null;

                JObject eventArgs = new JObject();
                eventArgs["popupType"] = popupType;
                eventArgs["eventType"] = CommonDefines.EVENT_MSGBOX_HIDDEN;

                // The hidden event is sent only when a popup existed, so a repeated Hide sends
                // nothing.
                MsgBoxCallBack?.Invoke(null, eventArgs);
            }

            //If bgView is not null, remove key event.
            if (bgView != null)
            {
                bgView.KeyEvent -= BgViewKeyEventHandler;
                bgView = null;
            }

            //Finish
            StopTimer();
            // Clearing the callback means later events, including a new Show before Init, reach no
            // caller.
            MsgBoxCallBack = null;
            callerName = "";
        }

        /***
         * Timer Event
         */
        private void StartTimer(uint mSeconds)
        {
            //Stop Before timer. Prevent double timer.
            StopTimer();

            PluginLogger.I("CreateTimer! ");

            // The NUI Timer interval is given in milliseconds.
            timer = new Timer(mSeconds);
            timer.Tick += TimerTick;
            timer.Start();
        }

        public void StopTimer()
        {
            if (timer == null)
            {
                return;
            }

            timer.Stop();
            timer.Tick -= TimerTick;
            timer.Dispose();
            timer = null;
        }

        //Event handler : Count Tick...
        private bool TimerTick(Object source, EventArgs e)
        {
            PluginLogger.I();

            // Hide stops and disposes this same timer from inside its own Tick handler.
            Hide();

            // Returning false tells NUI not to repeat the tick.
            return false;
        }
    }
}
