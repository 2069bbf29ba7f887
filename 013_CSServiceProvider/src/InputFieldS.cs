/*
 * Implements a zip code or city entry field and the data types it reports with. A click, the Enter
 * key or a mouse execute goes through Mouseclick to OnInputFieldClick. Depending on the provider
 * display state, that opens a location popup, a number pad or an IME entry view, and records which
 * one in showingOSDStyle. While showingOSDStyle is not OSD_HIDDEN, further clicks are ignored.
 * Each input surface reports back through its own handler, which writes the result into the shared
 * CommonData.curSettingViewInfo (or restores it from CommonData.primarySettingViewInfo on cancel)
 * and then tells the owning page what to do through PageBackEventCB.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace CSServiceProvider
{
    /// <summary>
    /// Payload of an input result: the event type plus a zip code and city name. The field keeps
    /// one as its running record, and the location popup sends one with each event.
    /// </summary>
    public class InputFieldData
    {
        public InputFieldEventType type;
        public string zipcode;
        public string cityname;

        public InputFieldData() { }

        public InputFieldData(InputFieldEventType _type)
        {
            type = _type;
        }

        public InputFieldData(InputFieldEventType _type, string _zipcode, string _cityname)
        {
            type = _type;
            zipcode = _zipcode;
            cityname = _cityname;
        }
    }

    /// <summary>
    /// Event data carrying a single flag for whether the IME is shown.
    /// </summary>
    public class OnInputFinishEventArgs : System.EventArgs
    {
        public bool IsIMEShow { get; set; }

        public OnInputFinishEventArgs() { }

        public OnInputFinishEventArgs(bool isShow)
        {
            IsIMEShow = isShow;
        }
    }

    public class CSSPInputFieldS : InputFieldStack
    {
        public event System.EventHandler<EventArgs> FocusGainedEvent = null;
        public event System.EventHandler<EventArgs> SetCityInfoEvent = null;

        private EntryView _normalImeView;
        public event PageEventHandler<Component, PageEvent> PageBackEventCB;
        /// <summary>
        /// Setting through this property also stores the value in lastText, making it the value a
        /// rejected digit-only edit reverts to.
        /// </summary>
        public string InputFiledText
        {
            get { return this.Text; }
            set
            {
                lastText = value;
                this.Text = value;
            }
        }
        /// <summary>
        /// When true, OnTextChanged rejects any text that is not all digits; ShowNumpad sets it and
        /// ShowImeView clears it.
        /// </summary>
        public bool DigitOnly { get; set; } = false;
        public bool NeedToShowIME { get; set; }
        public string ImeTitle { get => imeTitle; set => imeTitle = value; }
        public bool IsImeShow { get => isImeShow; set => isImeShow = value; }

        /// <summary>
        /// Last accepted text in digit-only mode. It starts empty, so a first non-digit entry
        /// reverts the field to empty.
        /// </summary>
        private string lastText = "";
        private string imeTitle = "";
        /// <summary>
        /// True while an EntryView created by ShowImeView is alive, which stops a second one from
        /// being created. It is reset by DestroyImeView or through IsImeShow.
        /// </summary>
        private bool isImeShow = false;
        private Tizen.TV.FLUX.Component.InputBox.InputMethodTypes imeType = Tizen.TV.FLUX.Component.InputBox.InputMethodTypes.InputPanelTypeIme;
        private NumberPadView _numberPadView;
        protected LocationSelectPopup locationPopup;

        /// <summary>
        /// Checked and cleared by InputPanelShowStateChange; ShowImeView clears it for each new
        /// entry view.
        /// </summary>
        private bool isSelectDone = false;
        /// <summary>
        /// Last panel visibility reported by the entry view. This is separate from isImeShow, which
        /// tracks whether the view exists.
        /// </summary>
        private bool isIMEShow = false;

        //record entered action
        public ActionType actionType = ActionType.EnteredNone;
        /// <summary>
        /// Mirrors the latest text in both zipcode and cityname. Its type marks a pending region
        /// list request or the number pad result.
        /// </summary>
        public InputFieldData inputFieldData = new InputFieldData();

        /// <summary>
        /// Which input surface is open; OnInputFieldClick only acts while this is OSD_HIDDEN.
        /// </summary>
        public FUNCTIONOSD_STATUS showingOSDStyle = FUNCTIONOSD_STATUS.OSD_HIDDEN;
        private ActionHandler.WidgetMouseSupport mouseSupport = null;
        /// <summary>
        /// Sets up a focusable field whose focused state turns into selected automatically, with
        /// its built-in Label element hidden when present. The key and mouse hooks made here are
        /// removed only on explicit Dispose.
        /// </summary>
        public CSSPInputFieldS(Tizen.TV.FLUX.UnitSize size, Tizen.TV.FLUX.UnitSize maxSize, Tizen.TV.FLUX.UnitSize minSize, string text, string hintext, Tizen.TV.FLUX.Component.InputBox.InputMethodTypes type = Tizen.TV.FLUX.Component.InputBox.InputMethodTypes.InputPanelTypeIme, string style = "C_InputFieldS_01") : base(style)
        {
            Log.Err();

            this.EnableChangeStateFromFocusedToSelectedAutomatically = true;
            this.Selected = false;
            this.Focusable = true;
            this.StateLabelEnabled = true;
            this.TTSEnabled = false;
            this.HintText = hintext;

            if ((this.GetElement("Label") as TextBox) is TextBox textBox)
            {
                textBox.Hide();
            }
            this.Text = text;
            this.UnitSize = size;
            this.MaximumUnitSize = maxSize;
            this.MinimumUnitSize = minSize;

            this.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Available;
            this.LayoutParam.HeightResizePolicy = ResizePolicyTypes.NoResize;

            this.KeyEvent += OnKeyEvent;
            TextChanged += OnTextChanged;
            imeType = type;

            // Mouse execute on the field goes to Mouseclick, the same path the Enter key takes.
            mouseSupport = new ActionHandler.WidgetMouseSupport();
            mouseSupport.mouseExecute += Mouseclick;
            mouseSupport.SetMouseEvent(this);
        }

        /// <summary>
        /// Every change is copied into both zipcode and cityname before any filtering, so a
        /// rejected digit-only edit is still recorded there.
        /// </summary>
        private void OnTextChanged(object obj, string text)
        {
            try
            {
                Log.Info($"curText = {text}" + $", Disabled = {Disabled}, DigitOnly = {DigitOnly}");
                inputFieldData.zipcode = text;
                inputFieldData.cityname = text;
                Log.Err($"strCityZipCode:" + inputFieldData.zipcode + $",strCityName:" + inputFieldData.cityname);

                // A disabled field is forced back to empty, whatever is typed.
                if (Disabled == true)
                {
                    this.Text = string.Empty;
                }
                else
                {
                    // Matches an empty or all-digit string. With DigitOnly set and lastText "123":
                    // "12a" fails and the text reverts to "123", while "1234" passes and becomes
                    // the new lastText. Outside digit-only mode nothing is filtered and lastText
                    // stays unchanged.
                    string numberStr = "^\\d*$";
                    var regEx = new System.Text.RegularExpressions.Regex(numberStr);
                    if (DigitOnly == true)
                    {
                        if (!regEx.IsMatch(text))
                        {
                            Log.Err("");
                            this.Text = lastText;
                        }
                        else
                        {
                            Log.Err("");
                            lastText = text;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Err(ex.ToString());
            }
        }

        /// <summary>
        /// Only explicit disposal detaches handlers. It unhooks keys and mouse support, removes
        /// each subscriber of PageBackEventCB, FocusGainedEvent and SetCityInfoEvent one by one
        /// from their invocation lists, and disposes a live entry view, all before base disposal.
        /// </summary>
        protected override void Dispose(DisposeTypes type)
        {
            if (type == DisposeTypes.Explicit)
            {
                this.KeyEvent -= OnKeyEvent;
                mouseSupport.RemoveMouseEvent(this);

                if (null != PageBackEventCB)
                {
                    Delegate[] ds = PageBackEventCB.GetInvocationList();
                    if (null != ds && ds.Length > 0)
                    {
                        foreach (Delegate d in ds)
                        {
                            PageBackEventCB -= d as PageEventHandler<Component, PageEvent>;
                        }
                    }
                }

                if (null != FocusGainedEvent)
                {
                    Delegate[] ds = FocusGainedEvent.GetInvocationList();
                    if (null != ds && ds.Length > 0)
                    {
                        foreach (Delegate d in ds)
                        {
                            FocusGainedEvent -= d as System.EventHandler<EventArgs>;
                        }
                    }
                }

                if (null != SetCityInfoEvent)
                {
                    Delegate[] ds = SetCityInfoEvent.GetInvocationList();
                    if (null != ds && ds.Length > 0)
                    {
                        foreach (Delegate d in ds)
                        {
                            SetCityInfoEvent -= d as System.EventHandler<EventArgs>;
                        }
                    }
                }

                if (null != _normalImeView)
                {
                    _normalImeView.Dispose();
                    _normalImeView = null;
                }
            }

            base.Dispose(type);
        }

        public override void OnFocusGained()
        {
            Log.Err("InputField get focus.");
            base.OnFocusGained();
            // Subscribers are notified after the base focus handling, with null event args.
            FocusGainedEvent?.Invoke(this, null);
        }

        /// <summary>
        /// Opens a number pad bound to this field, first clearing the text and switching on
        /// digit-only filtering. The pad's result comes back through NumberPad_InputBack.
        /// </summary>
        public void ShowNumpad()
        {
            Log.Err("ShowNumpad");
            DigitOnly = true;
            showingOSDStyle = FUNCTIONOSD_STATUS.NUMPAD_SHOW;
            this.EnableChangeStateFromFocusedToSelectedAutomatically = true;
            this.Text = "";

            _numberPadView = new NumberPadView();
            _numberPadView.InputBackEvent += NumberPad_InputBack;
            _numberPadView.RenderView(this);
        }

        /// <summary>
        /// Opens an IME entry view with the input method type given at construction, unless one is
        /// already open. Results arrive in HandleImeEvent, and panel visibility in
        /// InputPanelShowStateChange. The text is cleared and the OSD state is set on every call,
        /// even when no new view is made.
        /// </summary>
        public void ShowImeView()
        {
            Log.Err($"isImeShow = {isImeShow}");
            DigitOnly = false;
            this.Text = "";
            if (!isImeShow)
            {
                _normalImeView = new EntryView(imeType);
                _normalImeView.InputPanelShowStateChangeEvent += InputPanelShowStateChange;
                _normalImeView.ImeEntryViewEventHandler += HandleImeEvent;
                _normalImeView.RenderView();

                isSelectDone = false;

                NeedToShowIME = false;
                isImeShow = true;
            }

            showingOSDStyle = FUNCTIONOSD_STATUS.IME_SHOW;
            this.EnableChangeStateFromFocusedToSelectedAutomatically = true;
        }

        /// <summary>
        /// Clears focus first, then builds a new location popup with location, prompt and cancel
        /// texts. Its results come to HandleLocationPopupEvent.
        /// </summary>
        public void LaunchLocationPopup()
        {
            Log.Start();
            Tizen.NUI.FocusManager.Instance.ClearFocus();

            locationPopup = new LocationSelectPopup("P_PopupLargeRight_01");
            locationPopup.MessageText = CSSPTextResources.TextResources.Resources.TV_SID_SELECT_YOUR_LOCATION_POINT;
            PopupInfor inforToLocationPopup = new PopupInfor(
                CSSPTextResources.TextResources.Resources.SID_LOCATION,
                CSSPTextResources.TextResources.Resources.TV_SID_SELECT_YOUR_LOCATION_POINT,
                CSSPTextResources.TextResources.Resources.SID_CANCEL);
            locationPopup.popupKeyEvent += HandleLocationPopupEvent;
            locationPopup.Create(inforToLocationPopup);

            showingOSDStyle = FUNCTIONOSD_STATUS.LOCATION_POPUP_SHOW;
        }

        /// <summary>
        /// Either view may be absent. Each is nulled after disposal, so a repeat call does not
        /// dispose it twice, and the reset state lets the next click open a new one.
        /// </summary>
        public void DestroyImeView()
        {
            Log.Err("DestroyImeView");
            if (null != _normalImeView)
            {
                _normalImeView.Dispose();
                _normalImeView = null;
            }

            if (null != _numberPadView)
            {
                _numberPadView.Dispose();
                _numberPadView = null;
            }

            isImeShow = false;
            showingOSDStyle = FUNCTIONOSD_STATUS.OSD_HIDDEN;
            // Turning off the automatic focused-to-selected change undoes what the Show methods
            // switched on.
            this.EnableChangeStateFromFocusedToSelectedAutomatically = false;
        }

        public void SetText(string text, string hintext)
        {
            Log.Start($"text:" + text + ",hintext:" + hintext);
            this.Text = text;
            this.HintText = hintext;
            Log.Start($"text:" + this.Text + ",hintext:" + this.HintText);
        }

        /// <summary>
        /// Handles key-down only. Enter keys run the same path as a mouse click, and Right and Left
        /// go to the page as PagePressRightKey and PagePressLeftKey. Each of these returns true to
        /// consume the key; any other key, or an exception, returns false so the key goes on.
        /// </summary>
        private bool OnKeyEvent(object sender, View.KeyEventArgs e)
        {
            try
            {
                if (e.Key.State == Key.StateType.Down)
                {
                    Log.Err("keyName: " + e.Key.KeyPressedName);
                    string keyName = UIUtil.ReverseKey(e?.Key?.KeyPressedName);
                    if ("Return" == keyName || "KP_Enter" == keyName)
                    {
                        Mouseclick(this, null);
                        return true;
                    }
                    else if ("Right" == keyName)
                    {
                        PageBackEventCB?.Invoke(this, PageEvent.PagePressRightKey);
                        return true;
                    }
                    else if ("Left" == keyName)
                    {
                        PageBackEventCB?.Invoke(this, PageEvent.PagePressLeftKey);
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Err(ex.ToString());
            }
            return false;
        }

        public void OnInputFieldClick()
        {
            try
            {
                // A surface is already open, so the click is dropped until that surface reports
                // back.
                if (FUNCTIONOSD_STATUS.OSD_HIDDEN != showingOSDStyle)
                {
                    Log.Err("Needn't response.");
                    return;
                }

                //clear text and reset setting view info when start to enter ZIP CODE
                this.SetText("", "");
                // The shared zip code info is replaced with a fresh SettingViewInfo, so a later
                // cancel has to restore it from primarySettingViewInfo.
                CommonData.curSettingViewInfo.SetZipCodeInfo(new SettingViewInfo());

                var displayType = SettingDataProvider.GetProviderDisPlayState();

                // For the KR display, the region list must be loaded before the popup can open. If
                // it is not, the page is asked to fetch it and no surface opens, so
                // showingOSDStyle stays hidden.
                if (DisplayState.PROVIDER_DISPLAY_KR == displayType)  // kr
                {
                    bool bNeedToRequest = !(ApiRequest.Instance.CheckRegionListAvailable());
                    if (bNeedToRequest)
                    {
                        //Notify the upper to request data.
                        Log.Err("show loading & request data");
                        inputFieldData.type = InputFieldEventType.RequestRegionList;
                        PageBackEventCB?.Invoke(this, PageEvent.PageRequestRegionList);
                    }
                    else
                    {
                        LaunchLocationPopup();
                    }
                }
                else if (DisplayState.PROVIDER_DISPLAY_ALL_LOC == displayType || DisplayState.PROVIDER_DISPLAY_NO_LOC == displayType)
                {
                    // Numeric zip codes get the number pad and others get the IME. Display states
                    // other than KR, ALL_LOC and NO_LOC open nothing.
                    if (SettingDataProvider.IsNumZipCode())
                    {
                        Log.Err("ShowNumpad called.");
                        ShowNumpad();
                    }
                    else
                    {
                        ShowImeView();
                    }
                }

                //do not refresh child's focus
                PageBackEventCB?.Invoke(this, PageEvent.PageCancelNoFocus);
            }
            catch (Exception ex)
            {
                Log.Err(ex.ToString());
            }
        }
        /// <summary>
        /// Shared by Enter and mouse execute. The AND clears every actionType flag except
        /// EnteredNumber. On The Wall products with that flag still set, the click confirms the
        /// entered value through SetCityInfoEvent and resets actionType. Otherwise it opens input
        /// and adds PressedEnter, which the next call's AND clears again.
        /// </summary>
        private void Mouseclick(object sender, Component.ExecuteEventArgs e)
        {
            Log.Err();
            actionType &= ActionType.EnteredNumber;
            if (ProductType.ProductTypeTheWall == FmsUtil.GetProductType() && ActionType.EnteredNone != actionType)
            {
                Log.Err("Entered zipcode before.");
                this.SetCityInfoEvent?.Invoke(this, null);

                actionType = ActionType.EnteredNone;
            }
            else
            {
                Log.Err("no enter before.");
                OnInputFieldClick();
                actionType |= ActionType.PressedEnter;
            }
        }

        /// <summary>
        /// Show the Keyboard while the InputField is selected.
        /// </summary>
        public void ShowKeyboardAndSelect()
        {
            this.Selected = true;
            ShowImeView();
        }

        /// <summary>
        /// Records each visibility report. When isSelectDone is set, a hide destroys the entry
        /// view, and the flag is cleared after that one report either way.
        /// </summary>
        private void InputPanelShowStateChange(object obj, InputPanelShowStateArgs e)
        {
            Log.Start($"{e?.IsIMEShow}");
            if (null != e)
            {
                isIMEShow = e.IsIMEShow;
                if (isSelectDone)
                {
                    if (!isIMEShow)
                    {
                        Log.Info("select done IME hide, then try to DestroyImeView");
                        DestroyImeView();
                    }
                    isSelectDone = false;
                }
            }
        }

        /// <summary>
        /// The entry view is destroyed first, so the OSD state is already hidden when page handlers
        /// run. Done and Empty store the typed text as both city name and zip code and move to the
        /// next page. Cancel clears focus and restores the primary zip code info. HideByOthers and
        /// any other type only clear focus and refresh it.
        /// </summary>
        public void HandleImeEvent(object obj, ImeEntryViewArgs args)
        {
            DestroyImeView();
            Log.Err($"eType = {args.eType}" + $",inputText = {args.inputText}");
            var curSettingViewInfo = CommonData.curSettingViewInfo;
            switch (args.eType)
            {
                case InputFieldEventType.DoneEvent:
                case InputFieldEventType.EmptyEvent:
                    {
                        curSettingViewInfo.bAllLocSelected = false;
                        curSettingViewInfo.strCityName = args.inputText;
                        curSettingViewInfo.strCityZipCode = args.inputText;
                        PageBackEventCB?.Invoke(this, PageEvent.PageGoNextPageAfterEnter);
                        break;
                    }
                case InputFieldEventType.CancelEvent:
                    {
                        Tizen.NUI.FocusManager.Instance.ClearFocus();

                        curSettingViewInfo.SetZipCodeInfo(CommonData.primarySettingViewInfo);
                        PageBackEventCB?.Invoke(this, PageEvent.PageRefreshFocus);
                        break;
                    }

                case InputFieldEventType.HideByOthers:
                default:
                    Tizen.NUI.FocusManager.Instance.ClearFocus();
                    PageBackEventCB?.Invoke(this, PageEvent.PageRefreshFocus);
                    break;
            }
        }

        /// <summary>
        /// Done and Cancel close the popup, show the city name in the field and allow clicks again.
        /// Done copies the chosen city and zip code into the shared info and moves on; Cancel
        /// restores the primary info and refreshes focus.
        /// </summary>
        public void HandleLocationPopupEvent(object source, InputFieldData curData)
        {
            Log.Err($"type = {curData.type.ToString()}," +
                $"zipcode = {curData.zipcode}," +
                $"cityname = {curData.cityname}");

            var curSettingViewInfo = CommonData.curSettingViewInfo;

            switch (curData.type)
            {
                case InputFieldEventType.DoneEvent:
                case InputFieldEventType.CancelEvent:
                    {
                        showingOSDStyle = FUNCTIONOSD_STATUS.OSD_HIDDEN;
                        this.Text = curData.cityname;

                        locationPopup?.HidePopup();

                        if (curData.type == InputFieldEventType.DoneEvent)
                        {
                            curSettingViewInfo.bAllLocSelected = false;
                            curSettingViewInfo.strCityName = curData.cityname;
                            curSettingViewInfo.strCityZipCode = curData.zipcode;

                            PageBackEventCB?.Invoke(this, PageEvent.PageGoNextPageAfterEnter);
                        }
                        else
                        {
                            curSettingViewInfo.SetZipCodeInfo(CommonData.primarySettingViewInfo);
                            PageBackEventCB?.Invoke(this, PageEvent.PageRefreshFocus);
                        }
                        break;
                    }
                // A popup hidden by others clears showingOSDStyle. Other popup events leave it set,
                // so clicks stay blocked until Done or Cancel arrives.
                case InputFieldEventType.HideByOthers:
                    {
                        showingOSDStyle = FUNCTIONOSD_STATUS.OSD_HIDDEN;
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
        }

        /// <summary>
        /// Only the two hidden statuses act; any other status means the pad is still open and is
        /// just logged.
        /// </summary>
        private void NumberPad_InputBack(object obj, NumPadStatus status)
        {
            Log.Err($"status = {status}," +
                $"Text = {this.Text}");

            var curSettingViewInfo = CommonData.curSettingViewInfo;

            if (NumPadStatus.StatusDoneHidden == status)
            {
                DestroyImeView();
                // Example: Text "12345" gives zipcode and cityname "12345" and type DoneEvent,
                // while empty text gives empty strings and EmptyEvent. Either way the page moves
                // on.
                inputFieldData.zipcode = (this.Text.Length == 0) ? string.Empty : this.Text;
                inputFieldData.cityname = (this.Text.Length == 0) ? string.Empty : this.Text;

                curSettingViewInfo.bAllLocSelected = false;
                curSettingViewInfo.strCityName = inputFieldData.cityname;
                curSettingViewInfo.strCityZipCode = inputFieldData.zipcode;

                if (inputFieldData.zipcode == string.Empty)
                {
                    inputFieldData.type = InputFieldEventType.EmptyEvent;
                }
                else
                {
                    inputFieldData.type = InputFieldEventType.DoneEvent;
                }
                PageBackEventCB?.Invoke(this, PageEvent.PageGoNextPageAfterEnter);
            }
            else if (NumPadStatus.StatusReturnHidden == status)
            {
                // Return closes the pad, clears focus and restores the primary zip code info,
                // undoing the reset OnInputFieldClick made.
                DestroyImeView();
                Tizen.NUI.FocusManager.Instance.ClearFocus();

                curSettingViewInfo.SetZipCodeInfo(CommonData.primarySettingViewInfo);
                PageBackEventCB?.Invoke(this, PageEvent.PageRefreshFocus);

            }
            else
            {
                Log.Err("NumPad is showing.");
            }
        }
    }
}
