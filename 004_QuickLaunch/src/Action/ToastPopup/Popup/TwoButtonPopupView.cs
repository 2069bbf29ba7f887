/*
 * Builds a two-button popup from a payload dictionary with the keys title, text, btn1_txt and
 * btn2_txt. Every outcome is reported through OnCompleted as a button index together with the type
 * given at construction. Selecting a button reports its index, and Back or Exit reports 1, the
 * same as choosing the second button.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using static Tizen.TV.FLUX.Component.PopupBase;

namespace QuickLaunch.Action.ToastPopup.Popup
{
    class TwoButtonPopupView : PopupBaseCustom
    {
        public enum TwoButtonPopupType
        {
            WifiOff,
            NoSetting,
            ErrorCommon,
        }

        public delegate void onCompleted(int index, TwoButtonPopupType type);
        /// <summary>
        /// Starts with an empty handler so it can be raised without a null check.
        /// </summary>
        public event onCompleted OnCompleted = (e, o) => { };

        TwoButtonPopupType type;
        public TwoButtonPopupView(Dictionary<string, string> payLoad, TwoButtonPopupType type)
        {
            this.type = type;
            CreateUI(payLoad);
        }

        private void CreateUI(Dictionary<string, string> payLoad)
        {
            // The dictionary indexer throws KeyNotFoundException if any of the four keys is
            // missing, so construction fails on an incomplete payload.
            TitleText = payLoad["title"];
            MessageText = payLoad["text"];
            SetPopupButton(payLoad["btn1_txt"], payLoad["btn2_txt"]);

            ButtonEvent = OnButtonEvent;
            KeyEvent = OnKeyEvent;
        }

        private void OnButtonEvent(object sender, ButtonEventArgs e)
        {
            Log.E($"Focused Button Index : {e.ButtonIndex}, e : {e}");
            // Other button event types, such as focus changes, are ignored here; the base class
            // still speaks the button text for them.
            if (e.EventType == EventTypes.Selected)
            {
                OnCompleted(e.ButtonIndex,type);
            }
        }

        private bool OnKeyEvent(object source, Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            Log.E($"OnKeyEvent [KeyCode] : {e.Key.KeyCode} [KeyPressedName] : {e.Key.KeyPressedName} [KeyState] : {e.Key.State} [KeyTime] : {e.Key.Time}");

            if (e.Key.State == Key.StateType.Down)
            {
                switch (e.Key.KeyPressedName)
                {
                    case "XF86Back":
                    case "XF86Exit":
                        // Returning true consumes the key. Key-up events and any other keys return
                        // false so they pass on to other handlers.
                        OnCompleted(1, type);
                        return true;
                }
            }
            return false;
        }
    }
}
