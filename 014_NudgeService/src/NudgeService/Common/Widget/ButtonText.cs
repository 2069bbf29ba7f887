/*
 * A focusable text button that speaks its pending TTS text when it gains focus and raises
 * ClickedEvent when Return is pressed while it is enabled. Text set through PlayText is spoken
 * once and then cleared. Dispose detaches every ClickedEvent subscriber through ReleaseAllEvent
 * before the base dispose.
 */
using System;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using TextResources;

namespace NudgeService.Common.Widget
{

    public class OnButtonClickEventArgs : EventArgs
    {
        public OnButtonClickEventArgs()
        {
        }
    }

    public class ButtonText : ButtonBasicText
    {
        public event EventHandler<OnButtonClickEventArgs> ClickedEvent = null;

        private string playText = "";
        /// <summary>
        /// Write-only: the next focus gain speaks the value once and clears it, so later focus
        /// gains play an empty string until it is set again.
        /// </summary>
        public string PlayText
        {
            set
            {
                playText = value;
                Logger.Info("playText = " + playText);
            }
        }

        public ButtonText(string style = "C_ButtonBasicText_01") : base(style)
        {
            FocusGained += OnFocusGained;
            Focusable = true;
            MinimumUnitSize = new UnitSize(1, 1);
        }

        protected override void Dispose(DisposeTypes type)
        {
            Logger.Info();

            // Subscribers are cleared for both dispose types; FocusGained is unhooked only on
            // explicit dispose.
            ReleaseAllEvent();
            ClickedEvent = null;

            if (type == DisposeTypes.Explicit)
            {
                // Release your own unmanaged resources here.

                //unregister event           
                FocusGained -= OnFocusGained;
            }

            //The below method cannot be called from the finalizer because there are some unmanaged resources that must be released.
            base.Dispose(type);
        }

        void OnFocusGained(object sender, EventArgs e)
        {
            Logger.Info();

            RaiseToTop();

            string ttsMsg = "";

            if (playText != "")
            {
                ttsMsg = Util.ConcatTtsText(ttsMsg, playText);
                playText = "";
            }

            TtsWrapper.Instance.Play(ttsMsg);
        }

        /// <summary>
        /// Returns true, marking the key as handled, only for a Return key-down while the button is
        /// enabled; every other key returns false and is left for other handlers.
        /// </summary>
        protected override bool OnKeyEvent(object sender, KeyEventArgs e)
        {
            Logger.Info();

            if (e.Key.State == Key.StateType.Down)
            {
                Logger.Info("OnKeyEvent, key name: " + e.Key.KeyPressedName + ", Disabled = " + Disabled);

                if (e.Key.KeyPressedName == "Return" && !Disabled)
                {
                    ClickedEvent?.Invoke(this, new OnButtonClickEventArgs());
                    return true;
                }
            }
            return false;
        }

        public void OnLanguageChanged(object obj)
        {
            Logger.Info();
            // obj must be a boxed bool, otherwise the cast throws InvalidCastException.
            bool language = (bool)obj;
        }

        public void ReleaseAllEvent()
        {
            if (ClickedEvent != null)
            {
                // GetInvocationList takes a copy of the subscriber list, so each handler can be
                // removed while the loop runs.
                Delegate[] ClientList = ClickedEvent.GetInvocationList();
                foreach (System.Delegate client in ClientList)
                {
                    ClickedEvent -= client as EventHandler<OnButtonClickEventArgs>;
                }
            }
        }
    }
}
