/*
 * A singleton bottom popup lets the user choose an app-lock age rating from a dropdown list and
 * then press Lock or Cancel. Show stores the caller's parameters and reply callback and builds the
 * popup through CreatePopupEx. It then speaks the content when TTS is on and starts a timer with
 * 60000. The CreatePopup and CreateCustomArea overrides build the frame, the two buttons and the
 * dropdown, whose list mirrors AgeLockTextArray index for index. Key, focus and click handlers
 * keep defaultSelectedIndex current and restart the timer. A button click tears the popup down
 * through OnHide and Destory, then replies with the button index and the chosen rating index as
 * JSON.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.AppsCommon;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.TV.Service.AppsTab.Widget
{
    internal class AppsTabBRSetLockAgePopup : AppsTabPopupEx
    {
        /// <summary>
        /// Created eagerly and reached only through Instance, since the constructor has no access
        /// modifier and is therefore private.
        /// </summary>
        private static AppsTabBRSetLockAgePopup instance = new AppsTabBRSetLockAgePopup();
        private Layout settingLayout;
        /// <summary>
        /// Set only after CreatePopupEx and PlayTTS finish without throwing, and cleared by
        /// Destory, so teardown runs at most once per successful Show.
        /// </summary>
        private bool bShowing;
        private ButtonDropDown ageLockDropdownBt;
        private List<ListOption.ItemData> dataList;
        /// <summary>
        /// Set when the list is opened and cleared by the first focus event in OnListEvent, so the
        /// item count is spoken only once per opening.
        /// </summary>
        private bool dropDownBtClick = false;
        /// <summary>
        /// Stays -1 until a list focus event arrives; OnListOptionKeyEvent closes the list on
        /// KEY_PREV only when this is 0, the first item.
        /// </summary>
        private int focusedItemIndexOnDropDownListOption = -1;
        /// <summary>
        /// Starts at the rating index read from vconf, is replaced by each list item click, and is
        /// sent in the reply; -1 means no valid index.
        /// </summary>
        private int defaultSelectedIndex = -1;

        AppsTabBRSetLockAgePopup()
        {
            AppsCommonLogger.Debug("");
        }

        public new static AppsTabBRSetLockAgePopup Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// A null callback keeps any previously stored _pageCB rather than clearing it. Exceptions
        /// from building the popup are logged and swallowed, so the caller gets no error and
        /// bShowing stays false.
        /// </summary>
        public void Show(Dictionary<string, string> param, ServiceManager.ReplyCallback callback = null)
        {
            AppsCommonLogger.Debug("");
            this._param = param;
            if (callback != null)
            {
                this._pageCB = callback;
            }

            try
            {
                CreatePopupEx();
                // PlayTTS reads ageLockDropdownBt.Text, so it has to run after the custom area has
                // created the dropdown.
                PlayTTS();
                bShowing = true;
                StartTimer(60000);

            }
            catch (Exception ex)
            {
                AppsCommonLogger.Debug("CW data is not valid, error message is " + ex.Message);
            }
        }

        /// <summary>
        /// When TTS is on, speaks the title, message, current dropdown text and the localized
        /// "button" word, joined by commas.
        /// </summary>
        private void PlayTTS()
        {
            AppsCommonLogger.Debug("");
            if (AppsDeviceInfo.Instance.TTSOn && popup != null)
            {
                string title = popup.TitleText;
                string message = popup.MessageText;
                string ageLock = ageLockDropdownBt.Text;

                var ttsStr = new global::System.Text.StringBuilder();
                ttsStr.Append(title).Append(",").Append(message).Append(",").Append(ageLock).Append(",").Append(AppsLanguageResources.GetText("TV_SID_BUTTON"));
                AppsCommonFunction.TtsPlay(ttsStr.ToString());
            }
        }
        /// <summary>
        /// Builds the popup frame only while popup is null, so the button and key handlers are
        /// attached once per popup object.
        /// </summary>
        protected override void CreatePopup()
        {
            AppsCommonLogger.Debug("");
            if (popup == null)
            {
                popup = new PopupBottom("P_PopupBasicBottom_01");
                popup.ButtonEvent += this.PopupButtonEventHandler;
                popup.KeyEvent += this.PopupKeyEventHandler;
                popup.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
                popup.MessageText = AppsLanguageResources.GetText("TV_SID_APPS_CDDEC_YOU_CAN_LOCK_APPS_THAT_REQUIRE_THE_GUIDANCE_OF_A_GUARDIAN");
                popup.ThemeCustomAreaColorChip = AppsCommonDefine.TEXT_COLOR_CHIP_BACKGROUND_200;
                dimView?.Add(popup);
            }
        }

        /// <summary>
        /// Button index 0 is Lock and index 1 is Cancel; PopupButtonEventHandler reports this index
        /// and SetDisabledSave relies on it. Any exception is logged and the rest of the setup is
        /// skipped.
        /// </summary>
        protected override void CreateCustomArea()
        {
            AppsCommonLogger.Debug("");
            try
            {
                popup.UnitSize = new UnitSize(AppsTabWidgetDefine.SET_LOCK_AGE_POPUP_W, AppsTabWidgetDefine.SET_LOCK_AGE_POPUP_H);
                popup.TitleText = AppsLanguageResources.GetText("TV_SID_SETTINGS_CBJUL_APP_LOCK_SETTINGS");
                popup.ButtonCount = 2;
                popup.CustomHeight = 18;
                popup.SetButtonText(0, AppsLanguageResources.GetText("SID_LOCK_KR_HOTEL"));
                popup.SetButtonText(1, AppsLanguageResources.GetText("COM_SID_CANCEL"));

                AppsCommonLogger.Debug("111");
                // The layout is created and added to the custom area only once and is reused until
                // Destory disposes it.
                if (settingLayout == null)
                {
                    settingLayout = new Layout(LayoutTypes.Free);
                    settingLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FitToChildren;
                    settingLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChildren;
                    settingLayout.LayoutParam.ItemGap = 0;
                    settingLayout.LayoutParam.Align = Aligns.Center;
                    popup.AddToCustom(settingLayout);
                }

                AppsCommonLogger.Debug("settingLayout :" + settingLayout);
                settingLayout.Add(CreateContent());

                popup.UpdateLayout();

                
                // Focus is moved to the dropdown after UpdateLayout, so the popup opens with the
                // rating selector focused.
                this.SetFocus();

                // AddEventListener first removes the handlers it adds, so repeated setup does not
                // subscribe the same handlers twice.
                AddEventListener();



            }
            catch(Exception ex)
            {
                AppsCommonLogger.Debug("error message: " + ex.Message);
            }
        }


        /// <summary>
        /// Returns the existing dropdown when there is one; otherwise builds it with the current
        /// age-lock text and fills its list. At most 3 list items are shown without scrolling when
        /// Enlarge is on, and 4 otherwise.
        /// </summary>
        public ButtonDropDown CreateContent()
        {
            AppsCommonLogger.Debug("ageLockDropdownBt :" + ageLockDropdownBt);
            if (ageLockDropdownBt == null)
            {
                ageLockDropdownBt = new ButtonDropDown("C_ButtonDropdown_01");
                ageLockDropdownBt.UnitSize = new UnitSize(AppsTabWidgetDefine.SET_LOCK_AGE_DROPDOWN_BT_W, AppsTabWidgetDefine.SET_LOCK_AGE_DROPDOWN_BT_H);
                ageLockDropdownBt.MaximumUnitSize = new UnitSize(AppsTabWidgetDefine.SET_LOCK_AGE_DROPDOWN_BT_W, AppsTabWidgetDefine.SET_LOCK_AGE_DROPDOWN_BT_H);
                ageLockDropdownBt.Focusable = true;
                ageLockDropdownBt.BackgroundColor = NUI.Color.Transparent;
                ageLockDropdownBt.Text = AppsCommonFunction.Instance.GetAgeLockText();
                ageLockDropdownBt.Name = "ageLockDropdownBt";
                ageLockDropdownBt.IndicatorDirection = ButtonDropDown.IndicatorDirectionType.Down;
                ageLockDropdownBt.ListOptionType = ButtonDropDown.ListOptionTypes.List;
                ageLockDropdownBt.ListOptionItemHeight = AppsTabWidgetDefine.SET_LOCK_AGE_DROPDOWN_BT_LIST_ITEM_H;
                ageLockDropdownBt.ListOptionMaxWrapItemNum = (SystemProperty.Instance.Enlarge == true ? 3 : 4);
                ageLockDropdownBt.ThemeColor["PlaneColorInternal"].ColorPreset = AppsCommonDefine.BACKGROUND_COLOR_PRESET_270;
                AppsCommonLogger.Debug("listoption:  " + ageLockDropdownBt.GetListOption());
                // The list must be filled here because AddEventListener only hooks list events
                // when GetListOption returns a list.
                SetAgeLockListOptionData();

                ageLockDropdownBt.FocusGained += OnFocusGainedDropdownBt;

                // Seeds the selection from the stored rating, so OnDropDownButtonClick can open
                // the list on the current value.
                defaultSelectedIndex = AppsCommonFunction.Instance.GetRatingIndexInVconf();

                AppsCommonLogger.Debug("ageLockDropdownBt :" + ageLockDropdownBt);
            }

            return ageLockDropdownBt;
        }

        private void OnFocusGainedDropdownBt(object sender, EventArgs e)
        {
            AppsCommonLogger.Debug("");
            if (AppsDeviceInfo.Instance.TTSOn)
            {
                var ttsStr = new global::System.Text.StringBuilder();

                ttsStr.Append(ageLockDropdownBt.Text).Append(",").Append(AppsLanguageResources.GetText("TV_SID_BUTTON"));
                AppsCommonFunction.TtsPlay(ttsStr.ToString());
            }
        }

        public void SetFocus()
        {
            NUI.FocusManager.Instance.SetCurrentFocusView(ageLockDropdownBt);
        }

        /// <summary>
        /// Builds one item per AgeLockTextArray entry in the same order, so list indexes match
        /// array indexes. An "OFF" entry is shown with the localized off text; for example, ["OFF",
        /// "12"] gives that text and then "12". ResetData is skipped when the dropdown has no list.
        /// </summary>
        private void SetAgeLockListOptionData()
        {
            if (ageLockDropdownBt != null)
            {
                dataList = new List<ListOption.ItemData>();
                for (int index = 0; index < AppsDeviceInfo.Instance.AgeLockTextArray.Length; index++)
                {
                    ListOption.ItemData data = new ListOption.ItemData();

                    if (AppsDeviceInfo.Instance.AgeLockTextArray[index] == "OFF")
                    {
                        data.MainText = AppsLanguageResources.GetText("COM_TV_SID_OFF_UPPER_FEMALEID");

                    }
                    else
                    {
                        data.MainText = AppsDeviceInfo.Instance.AgeLockTextArray[index];
                    }

                    AppsCommonLogger.Debug("MainText:" + data.MainText);
                    dataList.Add(data);
                }
                ageLockDropdownBt.GetListOption()?.ResetData(dataList);
                ageLockDropdownBt.UpdateLayout();
            }
        }

        /// <summary>
        /// Hooks the Select key on the button, item clicks, and key and focus events on the list.
        /// It also applies the list background colour chip.
        /// </summary>
        private void AddEventListener()
        {
            if (ageLockDropdownBt != null)
            {
                RemoveEventListener();
                ageLockDropdownBt.KeyEvent += OnDropDownButtonKeyEvent;

                ageLockDropdownBt.ListOptionItemClickEvent += OnListOptionItemClickEvent;

                AppsCommonLogger.Debug("listoption:  " + ageLockDropdownBt.GetListOption());

                if (ageLockDropdownBt.GetListOption() != null)
                {
                    ageLockDropdownBt.GetListOption().KeyEvent += OnListOptionKeyEvent;
                    ageLockDropdownBt.GetListOption().ListEvent += OnListEvent;
                    ageLockDropdownBt.GetListOption().ThemeBackgroundPlaneColorChip = AppsCommonDefine.BACKGROUND_COLOR_CHIP_BG_14100;
                }

                // Execute is hooked only on devices with touch or mouse pointing, and
                // RemoveEventListener checks the same condition when unhooking it.
                if (AppsCommonFunction.IsTouchSupport() || AppsCommonFunction.IsMousePointingSupport())
                {
                    ageLockDropdownBt.Execute += OnExecuteEvent;
                }
            }
        }

        private void RemoveEventListener()
        {
            if (ageLockDropdownBt != null)
            {
                ageLockDropdownBt.KeyEvent -= OnDropDownButtonKeyEvent;

                if (ageLockDropdownBt.GetListOption() != null)
                {
                    ageLockDropdownBt.GetListOption().KeyEvent -= OnListOptionKeyEvent;
                    ageLockDropdownBt.GetListOption().ListEvent -= OnListEvent;
                }

                if (AppsCommonFunction.IsTouchSupport() || AppsCommonFunction.IsMousePointingSupport())
                {
                    ageLockDropdownBt.Execute -= OnExecuteEvent;
                }
            }
        }
        /// <summary>
        /// A Clicked event on either button closes the popup and replies; a BodyClicked event only
        /// speaks the button text. Exceptions are logged and swallowed.
        /// </summary>
        protected override void PopupButtonEventHandler(object sender, PopupBase.ButtonEventArgs e)
        {
            AppsCommonLogger.Debug("e.EventType :" + FSLogger.GetEnumName(e.EventType));
            try
            {
                switch (e.EventType)
                {
                    case PopupBase.EventTypes.Clicked:
                    {
                        // OnHide runs Destory, which disposes the components. The reply is built
                        // afterwards from the defaultSelectedIndex field, which Destory does not
                        // reset.
                        OnHide();

                        // For example, pressing Lock after picking list item 2 sends
                        // {"buttonIdx":0,"defaultSelectedIndex":2} under the key "button_clicked".
                        Dictionary<string, string> param = new Dictionary<string, string>();
                        JsonObject json = new JsonObject();
                        json["buttonIdx"] = e.ButtonIndex;
                        json["defaultSelectedIndex"] = defaultSelectedIndex;
                        param.Add("button_clicked", AppsJsonNode.ToFullString(json));
                        InvokeReplyCB(param, false);
                        break;
                    }
                    case PopupBase.EventTypes.BodyClicked:
                    {
                        AppsCommonLogger.Debug("");
                        // Only a non-negative button index is spoken; other indexes are ignored.
                        if (popup != null && e.ButtonIndex >= 0)
                        {
                            AppsCommonLogger.Debug("");
                            if (AppsDeviceInfo.Instance.TTSOn)
                            {
                                var ttsStr = new global::System.Text.StringBuilder();
                                ttsStr.Append(popup?.GetButtonText(e.ButtonIndex)).Append(",").Append(AppsLanguageResources.GetText("TV_SID_BUTTON"));
                                AppsCommonFunction.TtsPlay(ttsStr.ToString());
                            }
                        }
                        break;
                    }

                }


            }
            catch (Exception ex)
            {
                AppsCommonLogger.Debug("error message :" + ex.Message);
            }
        }

        /// <summary>
        /// Reads the list's own SelectItemIndex, which can differ from defaultSelectedIndex.
        /// Returns 0 when the dropdown or its list does not exist.
        /// </summary>
        public int GetSelectedIndex()
        {
            if(ageLockDropdownBt == null || ageLockDropdownBt.GetListOption() == null)
            {
                return 0;
            }
            return ageLockDropdownBt.GetListOption().SelectItemIndex;
        }

        /// <summary>
        /// Only a key-down of KEY_SELECT is handled: it restarts the timer, opens the list and
        /// consumes the key. All other keys pass through.
        /// </summary>
        private bool OnDropDownButtonKeyEvent(object sender, View.KeyEventArgs e)
        {
            AppsCommonLogger.Debug("e.Key.KeyPressedName ： " + e.Key.KeyPressedName);
            if (e.Key?.State == NUI.Key.StateType.Down)
            {
                if (e.Key.KeyPressedName == AppsCommonDefine.KEY_SELECT)
                {
                    StartTimer(60000);
                    OnDropDownButtonClick(sender);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Shared by the Select key and touch or mouse Execute. It opens the list and marks it as
        /// just opened. Focus goes to defaultSelectedIndex when that index is within
        /// AgeLockTextArray, and to item 0 otherwise; for example, -1 or an index equal to the
        /// array length both focus 0.
        /// </summary>
        private void OnDropDownButtonClick(object source)
        {

            AppsCommonLogger.Debug("OnDropDownButtonClick");
            var dropdown = source as ButtonDropDown;
            if (dropdown == null)
            {
                return;
            }

            dropdown.ShowListOption();
            dropDownBtClick = true;

            if (defaultSelectedIndex > -1 && defaultSelectedIndex < AppsDeviceInfo.Instance.AgeLockTextArray.Length)
            {
                dropdown.ListOptionFocusedItemIndex = defaultSelectedIndex;
            }
            else
            {
                dropdown.ListOptionFocusedItemIndex = 0;
            }
        }

        /// <summary>
        /// Closes the list, puts focus back on the dropdown button and restarts the timer.
        /// </summary>
        private void HideDropdownList()
        {
            AppsCommonLogger.Debug("");
            if (ageLockDropdownBt != null)
            {
                ageLockDropdownBt.HideListOption();
                NUI.FocusManager.Instance.SetCurrentFocusView(ageLockDropdownBt);


                StartTimer(60000);
            }
        }

        /// <summary>
        /// Every key-down on the list is consumed, so list keys never reach the popup. Back always
        /// closes the list; Prev closes it only when the first item is focused.
        /// </summary>
        private bool OnListOptionKeyEvent(object sender, View.KeyEventArgs e)
        {
            AppsCommonLogger.Debug("");
            if (e.Key?.State == NUI.Key.StateType.Down)
            {
                if (e.Key.KeyPressedName == AppsCommonDefine.KEY_BACK)
                {
                    HideDropdownList();
                }
                else
                {
                    if (e.Key.KeyPressedName == AppsCommonDefine.KEY_PREV)
                    {
                        if (focusedItemIndexOnDropDownListOption == 0)
                        {
                            HideDropdownList();
                        }
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Stores the clicked index as the new selection and sets the button text. "OFF" is checked
        /// in AgeLockTextArray, while other texts come from dataList at the same index. An index
        /// outside the array throws, and the exception is caught and logged before the list is
        /// closed.
        /// </summary>
        private void OnListOptionItemClickEvent(object sender, ListBase.ItemClickEventArgs e)
        {
            try
            {
                AppsCommonLogger.Debug("");
                if (ageLockDropdownBt.GetListOption() != null)
                {
                    defaultSelectedIndex = e.ItemIndex;
                    AppsCommonLogger.Debug("e.ItemIndex : " + e.ItemIndex);
                    if(AppsDeviceInfo.Instance.AgeLockTextArray[e.ItemIndex] == "OFF")
                    {
                        ageLockDropdownBt.Text = AppsLanguageResources.GetText("COM_TV_SID_OFF_UPPER_FEMALEID");
                    }
                    else
                    {
                        ageLockDropdownBt.Text = dataList[defaultSelectedIndex].MainText;
                    }

                    HideDropdownList();
                }
            }
            catch (Exception ex)
            {
                AppsCommonLogger.Debug("error message : " + ex.Message);
            }
        }

        /// <summary>
        /// Touch or mouse activation opens the list through the same path as the Select key.
        /// </summary>
        private void OnExecuteEvent(object source, FLUX.Component.Component.ExecuteEventArgs e)
        {
            AppsCommonLogger.Debug("OnExecuteEvent");
            OnDropDownButtonClick(source);
        }

        /// <summary>
        /// On item focus it restarts the timer and, when param[2] and param[3] are both
        /// non-negative, records param[3] as the focused index. With TTS on, it speaks that item,
        /// using the localized text for "OFF".
        /// </summary>
        private void OnListEvent(object sender, ListBase.ListEventArgs e)
        {
            AppsCommonLogger.Debug("");
            if (ageLockDropdownBt.GetListOption() == null)
            {
                return;
            }

            if (e.EventType == ListBase.ListEventType.ListItemFocused)
            {
                StartTimer(60000);
                AppsCommonLogger.Debug("OnOptionListEvent focus changed from item ："
                         + e.param[1].ToString() + " to item " + e.param[3].ToString());

                if (e.param[2] > -1 && e.param[3] > -1)
                {
                    focusedItemIndexOnDropDownListOption = e.param[3];



                    if (AppsDeviceInfo.Instance.TTSOn)
                    {
                        var ttsStr = new global::System.Text.StringBuilder();

                        string item = "";
                        if (AppsDeviceInfo.Instance.AgeLockTextArray[focusedItemIndexOnDropDownListOption] == "OFF")
                        {
                            item = AppsLanguageResources.GetText("COM_TV_SID_OFF_UPPER_FEMALEID");
                        }
                        else
                        {
                            item = AppsDeviceInfo.Instance.AgeLockTextArray[focusedItemIndexOnDropDownListOption];
                        }

                        // Only the first focus after opening prefixes the guide text, with "{0}"
                        // replaced by the item count; for example, a five-entry array speaks "5"
                        // in the guide before the item.
                        if (dropDownBtClick) 
                        {
                            dropDownBtClick = false;

                            int count = AppsDeviceInfo.Instance.AgeLockTextArray.Length;
                            string strCount = AppsLanguageResources.GetText("COM_SID_POPUP_WIDGET_SHOW_GUIDE").Replace("{0}", count.ToString()) + ", ";

                            ttsStr.Append(strCount).Append(item);
                        }
                        else
                        {
                            ttsStr.Append(item);
                        }

                        AppsCommonFunction.TtsPlay(ttsStr.ToString());
                    }
                }
            }
        }
        /// <summary>
        /// Does nothing unless the popup is showing. It stops the timer, removes the listeners,
        /// disposes the dropdown and layout, and then calls the base teardown. Any exception is
        /// logged and swallowed.
        /// </summary>
        protected override void Destory()
        {
            AppsCommonLogger.Debug("");    
            try
            {
                if (bShowing)
                {
                    bShowing = false;

                    StopTimer();

                    RemoveEventListener();

                    AppsCommonFunction.ComponentDispose<ButtonDropDown>(ref ageLockDropdownBt);

                    AppsCommonFunction.ComponentDispose<Layout>(ref settingLayout);

                    base.Destory();
                }
            }

            catch (global::System.Exception e)
            {
                AppsCommonLogger.Debug("error message : " + e.Message);
            }
        }

        public override void OnShow()
        {
            AppsCommonLogger.Debug("");
        }
        /// <summary>
        /// Hiding the popup destroys it, so a later Show rebuilds its content.
        /// </summary>
        public override void OnHide()
        {
            AppsCommonLogger.Debug("");
            Destory();
        }

        /// <summary>
        /// Enables or disables button 0, the Lock button; popup must already exist.
        /// </summary>
        public void SetDisabledSave(bool state)
        {
            this.popup.DisableButton(0, state);
        }

    }
}
