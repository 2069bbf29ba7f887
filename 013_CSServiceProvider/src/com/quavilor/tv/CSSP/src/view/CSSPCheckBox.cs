/*
 * Shows a single-line text tile with a check box. Toggling the box stores the new state as
 * bAllLocSelected in both CommonData.curSettingViewInfo and primarySettingViewInfo, and clears the
 * city name and zip code in each. Mouse clicks through WidgetMouseSupport and the Enter keys both
 * go through Mouseclick, which then raises PageBackEventCB with PageGoNextPageAfterEnter when the
 * box becomes checked, or PageCheckBoxUnCheck when it becomes unchecked. Left and Right keys are
 * forwarded as page events without changing any state. UpdateAllLocStatus sets only the visible
 * state and raises no event, and gaining focus speaks the title and check state.
 */
using ActionHandler = CSServiceProvider.ActionHandler;
using System;
using CSSPTextResources.TextResources;
using CSServiceProvider;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace com.quavilor.tv.CSSP.src.view
{
    public class CSSPCheckBox : TextTileSingleLine
    {
        public event PageEventHandler<Component, PageEvent> PageBackEventCB;
        ActionHandler.WidgetMouseSupport mouseSupport = null;
        /// <summary>
        /// Hides the sub text and main image elements when the preset provides them, then makes the
        /// tile focusable and attaches the key and mouse handlers that Dispose removes later.
        /// </summary>
        public CSSPCheckBox(UnitSize size, UnitSize maxSize, UnitSize minSize,string title, bool isChecked, string preset = "C_TextTileSingleLine_01")
            : base(preset, true)
        {

            UnitSize = size;
            MaximumUnitSize = maxSize;
            MinimumUnitSize = minSize;
            LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            LayoutParam.HeightResizePolicy = ResizePolicyTypes.UseNaturalSize;

            MainText = title;

            GetElement("SubText1")?.Hide();
            GetElement("MainImage")?.Hide();
            
            CheckBoxVisibility = true;
            Checked = isChecked;
            Focusable = true;
            KeyEvent += OnKeyEvent;
            UpdateLayout();

            mouseSupport = new ActionHandler.WidgetMouseSupport();
            mouseSupport.mouseExecute += Mouseclick;
            mouseSupport.SetMouseEvent(this);
        }
        /// <summary>
        /// The Enter key path calls this with null event args, so e must not be read here. The box
        /// is toggled first and the new state is written to both infos before the event is raised,
        /// so handlers see the updated data.
        /// </summary>
        private void Mouseclick(object sender, ExecuteEventArgs e)
        {
            Log.Err($"Checked = {Checked}");
            Checked = !Checked;

            CommonData.curSettingViewInfo.bAllLocSelected = Checked;
            CommonData.curSettingViewInfo.strCityName = "";
            CommonData.curSettingViewInfo.strCityZipCode = "";

            CommonData.primarySettingViewInfo.bAllLocSelected = Checked;
            CommonData.primarySettingViewInfo.strCityName = "";
            CommonData.primarySettingViewInfo.strCityZipCode = "";

            if (Checked)
            {
                PageBackEventCB?.Invoke(this, PageEvent.PageGoNextPageAfterEnter);
            }
            else
            {
                PageBackEventCB?.Invoke(this, PageEvent.PageCheckBoxUnCheck);
            }
        }
        protected bool OnKeyEvent(object obj, KeyEventArgs e)
        {
            try
            {
                // Only key-down events are handled. Key-up events and unhandled keys fall through
                // and return false, leaving the event unconsumed.
                if (e.Key.State == Key.StateType.Down)
                {
                    Log.Err($"keyname: {e.Key.KeyPressedName},Checked: {Checked}");
                    // Raw key names are mapped through UIUtil.ReverseKey before they are compared
                    // with the CommonDefines key constants.
                    string key = UIUtil.ReverseKey(e.Key.KeyPressedName);
                    if (key == CommonDefines.Key_Enter || key == CommonDefines.Key_Enter_InDigital)
                    {
                        Mouseclick(this, null);
                        return true;
                    }
                    else if (key == CommonDefines.Key_Left)
                    {
                        PageBackEventCB?.Invoke(this, PageEvent.PagePressLeftKey);
                        return true;
                    }
                    else if (key == CommonDefines.Key_Right)
                    {
                        PageBackEventCB?.Invoke(this, PageEvent.PagePressRightKey);
                        return true;
                    }
                }
            }

            catch (Exception e1)
            {
                Log.All(e1.ToString());
            }
            return false;
        }
        /// <summary>
        /// The key handler is removed only on explicit disposal, while the mouse handlers are
        /// removed in both cases.
        /// </summary>
        protected override void Dispose(DisposeTypes type)
        {
            Log.Info("");
            if (type == DisposeTypes.Explicit)
            {
                KeyEvent -= OnKeyEvent;
            }
            mouseSupport.RemoveMouseEvent(this);
            base.Dispose(type);
        }
        public void UpdateAllLocStatus(bool bIsChecked)
        {
            Log.Err($"bIsChecked: {bIsChecked}");
            Checked = bIsChecked;
        }
        /// <summary>
        /// Copies curSettingViewInfo.bAllLocSelected into the box. Unlike Mouseclick, it clears no
        /// fields and raises no page event.
        /// </summary>
        public void UpdateAllLocStatus()
        {
            if (CommonData.curSettingViewInfo.bAllLocSelected)
            {
                Log.Err("set check on all check box");
                Checked = true;
            }
            else
            {
                Log.Err("set uncheck on all check box");
                Checked = false;
            }
        }
        /// <summary>
        /// Builds the spoken text from the title, the check-box label and, only when the box is
        /// checked, the selected label, with ", " passed as the separator each time.
        /// </summary>
        public override void OnFocusGained()
        {
            Log.Err($"Checked = {Checked}");
            base.OnFocusGained();

            string ttsString = MainText;
            ttsString = TtsUtil.Instance.ConcatTtsText(ttsString, Resources.TV_SID_CHECKBOX_ACC, ", ");
            if (Checked)
            {
                ttsString = TtsUtil.Instance.ConcatTtsText(ttsString, Resources.COM_TV_SID_SELECTED_KR_SELECT, ", ");
            }
            TtsUtil.Instance.Play(ttsString);
        }
    }
}
