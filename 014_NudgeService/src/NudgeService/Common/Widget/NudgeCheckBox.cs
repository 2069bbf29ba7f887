/*
 * A single-line text tile shown as a checkbox with its sub-text and main image hidden. Return
 * toggles Checked and then calls ClickAction with the tile, so the handler already sees the new
 * state. On focus gain, TTS speaks the checkbox role and the current checked state.
 */
using Tizen.NUI;
using Tizen.NUI.Accessibility;
using Tizen.NUI.BaseComponents;
using System;
using Tizen.TV.FLUX.Component;
using TextResources;
using Tizen.TV.FLUX;

namespace NudgeService.Common.Widget
{
    class NudgeCheckBox : TextTileSingleLine
    {
        public delegate void ClickHanlder(object obj);

        public ClickHanlder ClickAction
        {
            get;
            set;
        }

        public NudgeCheckBox(UnitSize size, string title, bool defaultValue, string preset = "C_TextTileSingleLine_02") : base(preset, true)
        {
            UnitSize = size;
            MainText = title;
            // Each element is hidden only if the preset provides it, because of the ?. calls.
            GetElement("SubText1")?.Hide();
            GetElement("MainImage")?.Hide();
            CheckBoxVisibility = true;
            Checked = defaultValue;
            KeyEvent += OnKeyEvent;
            FocusGained += OnFocusGained;

            UpdateLayout();
        }

        protected bool OnKeyEvent(object obj, View.KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down)
            {
                Logger.Info("OnKeyEvent, key name: " + e.Key.KeyPressedName);

                if (e.Key.KeyPressedName == "Return" && !Disabled)
                {
                    // The toggle happens before ClickAction runs.
                    Checked = !Checked;
                    ClickAction?.Invoke(this);
                    return true;
                }
            }

            return false;
        }

        void OnFocusGained(object sender, EventArgs e)
        {

            // Chooses the checked or unchecked resource string from Checked at the moment focus is
            // gained.
            string ttsMag = " " + TextResources.TextResources.Resources.TV_SID_CHECKBOX_ACC +
                                " " + (Checked ? TextResources.TextResources.Resources.TV_SID_CHECKED : TextResources.TextResources.Resources.TV_SID_UNCHECKED_KR_UN) + " ";
            TtsWrapper.Instance.Play(ttsMag);

            Logger.Start();
        }

        protected override void Dispose(DisposeTypes type)
        {
            Logger.Info();

            // Both handlers are unhooked only on explicit dispose.
            if (type == DisposeTypes.Explicit)
            {
                KeyEvent -= OnKeyEvent;
                FocusGained -= OnFocusGained;
            }

            base.Dispose(type);
        }
    }
}
