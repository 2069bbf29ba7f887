/*
 * Builds and runs the search text box of the search screen: an InputFieldWide inside a padded
 * background layout, its on-screen keyboard (IME) and the keys pressed while it has focus.
 * RenderView subscribes to EventMediator events and builds the field; DestoryView must later undo
 * each subscription and handler before disposing the views. Typed text is debounced by a 100 ms
 * timer, then checked for network and terms acceptance, broadcast as COMMONSEARCH_TEXT_CHANGE and
 * fetched as auto keywords through EntryViewModel. State is shared with other views through
 * StateMachine flags, and KPI events EV005 and EV006 bracket each time the keyboard is shown.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Reflection;

using LitJson;

using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.Network.Connection;

using Tizen.TV.System;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Native = Tizen.TV.FLUX.Component.Internal.Interop.Native;
using STypes = Tizen.TV.FLUX.Component.SliderTypes;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// Class of EntryView.
    /// </summary>
    class EntryView : Layout
    {
        /// <summary>
        /// variable for prexvious keyword
        /// </summary>
        private string preText = "";

        /// <summary>
        /// variable for InputFieldWide
        /// </summary>
        private InputFieldWide inputfield;

        /// <summary>
        /// variable for ViewModel of Entry
        /// </summary>
        private EntryViewModel entryViewModel;

        /// <summary>
        /// variable for ViewManager
        /// </summary>
        private ViewManager viewManager;

        /// <summary>
        /// variable for background of entryView
        /// </summary>
        private Layout inputfieldBg;

        /// <summary>
        /// Time of the last Up key that reached the Up handling in InputFieldKey, used to throttle
        /// held Up keys; starts at 0.
        /// </summary>
        private uint lastKeyTime;

        /// <summary>
        /// Set to false the first time the keyboard panel becomes visible; no other code here reads
        /// it.
        /// </summary>
        private bool isFirstIn = true;

        /// <summary>
        /// Debounce timer for typed text. It is created on the first non-empty text change,
        /// restarted on each later change, and stopped and disposed in DestoryView.
        /// </summary>
        private Timer textChangedTimer;

        private bool isHintTextInit;

        /// <summary>
        /// Local time at which the keyboard panel was last shown; null or empty means no EV006 is
        /// pending.
        /// </summary>
        private string kpiEnterTime;

        /// <summary>
        /// Exit method reported with the next EV006; reset to "na" after each send.
        /// </summary>
        private string kpiExitMethod = "na";

        /// <summary>
        /// constructor of Entryview.
        /// </summary>
        /// <param name="mainview"></param>
        public EntryView(ViewManager mainview) : base(LayoutTypes.Horizontal)
        {
            // The constructor only sets up the outer layout; the children are built later in
            // RenderView, so the color presets registered here exist before CreateEntryView
            // applies them.
            SearchLogger.Log("start");
            viewManager = mainview;

            // If resolving the view model or registering presets throws, the exception is only
            // logged and construction goes on, leaving entryViewModel null.
            try
            {
                object obj = TinyIoCContainers.Instance.Resolve<EntryViewModel>();
                entryViewModel = obj as EntryViewModel;

                ColorPresetManager.RegisterColorPreset("CP_Search_Input_hint", new CP_Search_Input_hint());
                ColorPresetManager.RegisterColorPreset("CP_Search_Input_keyword", new CP_Search_Input_keyword());
            }
            catch (Exception e)
            {
                SearchLogger.Log("Catch Exception : " + e);
            }

            Name = "entryBg";

            // The outer layout's height uses the same unit height as inputfieldBg, which fills it.
            UnitSizeHeight = CommonDefine.ENTRY_VIEW_AREA_UNIT_H;
            LayoutParam.WidthResizePolicy = ResizePolicyTypes.SizeFixedOffsetFromParent;
            LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            LayoutParam.Align = Aligns.VCenter;
            LayoutParam.Rearrange = RearrangeRules.LeftToRight;

            SearchLogger.Log("end");
        }

        /// <summary>
        /// Must be called once after construction. Every subscription made here is removed again in
        /// DestoryView with the same handler, so the two lists have to be kept in step.
        /// </summary>
        public void RenderView()
        {
            SearchLogger.Log("RenderView");

            EventMediator.On(CommonDefine.Event.COMMONSEARCH_SHOW_AUTO_KEYWORDS, ShowAutoKeywords);

            EventMediator.On(CommonDefine.Event.COMMONSEARCH_CHANGE_LANGUAGE, UpdateDomianHintTextOnInputField);

            EventMediator.On(CommonDefine.Event.COMMONSEARCH_DOMAIN_LIST_UPDATED, UpdateDomianHintTextOnInputField);
            EventMediator.On(CommonDefine.Event.COMMONSEARCH_SCREENROTATE_DOMAIN_LIST_UPDATE, UpdateDomianHintTextOnInputField);

            EventMediator.On(CommonDefine.Event.COMMONSEARCH_FACTORY_SMARTHUB_RESET, ClearHistoryKeywords);

            EventMediator.On(CommonDefine.Event.COMMONSEARCH_SET_FOUCS_TO_ENTRY, SetFocus);

            EventMediator.On(CommonDefine.Event.COMMONSEARCH_HIDE_IME_PANEL, HideInputPanel_EventHandler);
            EventMediator.On(CommonDefine.Event.COMMONSEARCH_SHOW_IME_PANEL, ShowInputPanel_EventHandler);

            // Handlers are registered before the field exists; a handler that runs first and
            // touches inputfield without a null check would throw.
            CreateEntryView();
        }

        /// <summary>
        /// Tears the view down in a fixed order: event subscriptions first, so no mediator event
        /// reaches a disposed field; then the timer, so no tick fires on disposed state; then the
        /// field's own handlers, the field and its background; and finally this layout itself.
        /// </summary>
        public void DestoryView()
        {
            SearchLogger.Log("DestoryView start");

            EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_SHOW_AUTO_KEYWORDS, ShowAutoKeywords);
            EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_CHANGE_LANGUAGE, UpdateDomianHintTextOnInputField);

            EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_DOMAIN_LIST_UPDATED, UpdateDomianHintTextOnInputField);
            EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_SCREENROTATE_DOMAIN_LIST_UPDATE, UpdateDomianHintTextOnInputField);

            EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_FACTORY_SMARTHUB_RESET, ClearHistoryKeywords);

            EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_SET_FOUCS_TO_ENTRY, SetFocus);

            EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_HIDE_IME_PANEL, HideInputPanel_EventHandler);
            EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_SHOW_IME_PANEL, ShowInputPanel_EventHandler);

            // Stopping and detaching before disposing keeps a pending tick from running
            // TextChangedTimer after the field is gone.
            if(textChangedTimer != null)  
            {
                textChangedTimer.Stop();
                textChangedTimer.Tick -= TextChangedTimer;
                textChangedTimer.Dispose();
                textChangedTimer = null;
            }

            // The keyboard is hidden directly on the field, not through HideInputPanel, so no
            // EV006 is sent from here.
            if (inputfield != null)
            {
                inputfield.HideInputPanel();
                inputfield.FocusChanged -= InputFieldFocusChanged;
                inputfield.KeyEvent -= InputFieldKey;
                inputfield.Execute -= Inputfield_Execute;


                inputfield.InputPanelKey -= InputPanelKey;
                inputfield.TextChanged -= InputPanelTextChanged;
                inputfield.MaxLengthReached -= InputPanelMaxLengthReached;
                inputfield.InputPanelVisibilityChanged -= InputPanelVisibilityChanged;
                inputfield.InputPanelSpecificCommandReceived -= InputPanelSpecificCommandReceived;

                // Children are unparented before disposal so the layout tree no longer refers to
                // them.
                inputfield.Unparent();
                inputfield.Dispose();
                inputfield = null;
            }

            if (inputfieldBg != null)
            {
                inputfieldBg.Unparent();
                inputfieldBg.Dispose();
                inputfieldBg = null;
            }

            // The view disposes itself, so it must not be used after this call.
            Unparent();
            Dispose();

            SearchLogger.Log("DestoryView end");
        }

        /// <summary>
        /// Handler for COMMONSEARCH_SET_FOUCS_TO_ENTRY. In the partial result view it does nothing;
        /// otherwise it moves focus to the field and clears the three launch flags that make
        /// InputPanelTextChanged skip searching.
        /// </summary>
        public void SetFocus(object o)
        {
            if (StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.PARTIAL_SEARCH_RESULT_VIEW_TYPE)
            {
                SearchLogger.Log("----- partial view type, do not set focus to entry, return !!! ");
                return;
            }

            FunctionProvider.Instance.PerformanceCheck("INPUTFIELD_SET_FOCUS_START");

            SearchLogger.Log("set focus to entry view");


            // Focusing the field raises FocusChanged, which runs InputFieldFocusChanged (colors,
            // keyboard for non search-all callers, spoken guide).
            FocusManager.Instance.SetCurrentFocusView(inputfield);



            // The highlight value is chosen from the current state: with text "tv", 3 auto
            // keywords and a non-Chinese keyboard the string ends in "&IMEHighlight=4"; with empty
            // text, no auto keywords or a Chinese keyboard it ends in "&IMEHighlight=2". The
            // string is only written to the log here.
            string specificDataStr = "layouttype=1&entrylimit=255&action=clearall_for_voice_commit&caller=" + CommonFunction.GetSearchAllAppName();

            int count = entryViewModel.autoKeywordCollection.ModelSize;

            SearchLogger.Log("inputfield.Text.Length : " + inputfield.Text.Length);

            SearchLogger.Log("autokeywords count : " + count);
            SearchLogger.Log("is chinese input : " + TVStatusGetter.Instance.IsChineseKeyboard());

            if ((inputfield.Text.Length > 0) && (count > 0) && !TVStatusGetter.Instance.IsChineseKeyboard())
            {
                specificDataStr = specificDataStr + "&IMEHighlight=4";
            }
            else
            {
                specificDataStr = specificDataStr + "&IMEHighlight=2";
            }


            SearchLogger.Log("send specificDataStr to ime data : " + specificDataStr);

            // After these flags are cleared, the next text change is debounced and searched
            // normally.
            StateMachine.EnterPointState.launchFromBixby = false;
            StateMachine.EnterPointState.launchFromVIF = false;
            StateMachine.EnterPointState.isReLaunchFromHidePartial = false;

            FunctionProvider.Instance.PerformanceCheck("INPUTFIELD_SET_FOCUS_END");
        }


        /// <summary>
        /// Builds the field inside its background, applies theme colors, and attaches every event
        /// handler that DestoryView later detaches. Called once from RenderView.
        /// </summary>
        private void CreateEntryView()
        {
            FunctionProvider.Instance.PerformanceCheck("CREATE_INPUT_FIELD_START");

            inputfieldBg = new Layout(LayoutTypes.Horizontal)
            {
                Name = "inputfieldBg",
                UnitSizeHeight = CommonDefine.ENTRY_VIEW_AREA_UNIT_H,
            };

            inputfieldBg.LayoutParam.WidthResizePolicy = ResizePolicyTypes.SizeRelativeToParent;
            inputfieldBg.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            inputfieldBg.LayoutParam.Padding.Left = 24;
            inputfieldBg.LayoutParam.Padding.Right = 24;
            inputfieldBg.LayoutParam.Align = Aligns.Center;
            inputfieldBg.LayoutParam.Rearrange = RearrangeRules.LeftToRight;
            this.Add(inputfieldBg);

            FunctionProvider.Instance.PerformanceCheck("DRAW_INPUT_FIELD");
            SearchLogger.Log("before new InputFieldWide");

            // Width is 131 units with a minimum of 87 by 8; the width policy set below then makes
            // it fill its parent.
            inputfield = new InputFieldWide("C_InputFieldW_01")
            {
                Name = "InputFieldW",
                UnitSizeHeight = 8,
                UnitSizeWidth = 131,
                MinimumUnitSize = new UnitSize(87, 8),
            };

            // The first hint is a single space for the search-all caller or the "enter a keyword"
            // text otherwise; RequestCachedDomainHintAsync may replace it later.
            inputfield.HintText = GetDefaultDomainHintText();

            inputfield.MaximumInputtedTextLength = 255;
            inputfield.Focusable = true;
            // The keyboard does not open by itself on focus; ShowInputPanel is called explicitly
            // from the focus, Execute and Return key handlers.
            inputfield.StateEnableAutoInputPanel = false;
            inputfield.IconUnitSize = new UnitSize(4, 4);
            inputfield.IconResourceURL = TVStatusGetter.Instance.IsLicenseModel() ? ResourceManager.ICON_SEARCH_HEAD_720P : ResourceManager.ICON_SEARCH_HEAD;

            // Not awaited: the method returns at its first delay, and CreateEntryView carries on
            // building the field.
            RequestCachedDomainHintAsync();


            // The property is looked up by reflection, so this code runs whether or not the
            // InputFieldWide type in use has an ActionButton property; when it has none the step
            // is skipped.
            PropertyInfo propInfoActionButton = inputfield.GetType().GetProperty("ActionButton", BindingFlags.Public | BindingFlags.Instance);
            if (propInfoActionButton != null)
            {
                SearchLogger.E("support ActionButton ");
                propInfoActionButton.SetValue(inputfield, Tizen.NUI.InputMethod.ActionButtonTitleType.Search);
            }


            SearchLogger.Log("after new InputFieldWide");
            inputfield.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            inputfield.ThemeColor["HintTextColor"].ColorChip = null;
            inputfield.ThemeColor["HintTextColor"].ColorPreset = "CP_Search_Input_hint";
            inputfield.ThemeColor["InputTextColor"].ColorPreset = "CP_Search_Input_keyword";

            // The inner TextField gets its own key handler so that the Right key can be caught
            // there, in TextField_KeyEvent, as well as on the field.
            var _tbox = inputfield.GetElement("InputBox") as InputBox;
            if (_tbox != null)
            {
                _tbox.Ellipsis = true;
                //InputBox内のTextFieldの取得
                TextField _textField = _tbox.FindChildByName("TextField") as TextField;
                if (_textField != null)
                {
                    SearchLogger.Log("");
                    _textField.KeyEvent += TextField_KeyEvent;
                }
            }

            // These unfocused colors match the ones InputFieldFocusChanged sets when focus is
            // lost.
            inputfield.ThemeColor["PlaneColorInternal"].ColorChip = "CC_BG220";
            if (inputfield.GetElement("InputIcon") != null)
            {
                var _tImg = inputfield.GetElement("InputIcon") as ImageBox;

                if (_tImg != null)
                {
                    if (_tImg != null)
                    {
                        _tImg.ThemeColor["OverlayColor"].ColorPreset = "CP_Search_Input_keyword";
                    }
                }
            }

            inputfield.AutoCapitalType = InputBox.AutoCapitalTypes.None;

            inputfieldBg.Add(inputfield);


            FunctionProvider.Instance.UpdateLayout(this, "");

            // Prev and Next keyboard keys start disabled because the text starts empty;
            // InputPanelTextChanged turns them on and off as text appears and disappears.
            inputfield.EnableMetaKeyAtInputPanel(false, InputBox.InputPanelMetaKey.Prev | InputBox.InputPanelMetaKey.Next);

            // Handlers are attached only after the field is built and laid out.
            inputfield.FocusChanged += InputFieldFocusChanged;
            inputfield.KeyEvent += InputFieldKey;
            inputfield.Execute += Inputfield_Execute;


            inputfield.InputPanelKey += InputPanelKey;
            inputfield.TextChanged += InputPanelTextChanged;
            inputfield.MaxLengthReached += InputPanelMaxLengthReached;
            inputfield.InputPanelVisibilityChanged += InputPanelVisibilityChanged;
            inputfield.InputPanelSpecificCommandReceived += InputPanelSpecificCommandReceived;


            FunctionProvider.Instance.PerformanceCheck("CREATE_INPUT_FIELD_END");
        }


        /// <summary>
        /// Runs when the field is activated: clears the hardware-keyboard flag in vconf, opens the
        /// keyboard and hides any thumbnail info toast.
        /// </summary>
        private void Inputfield_Execute(object sender, Tizen.TV.FLUX.Component.Component.ExecuteEventArgs e)
        {
            Vconf.SetBool(VconfWrapper.BoolKeys.HW_KEYBOARD_INPUT_DETECTED, false);
            ShowInputPanel();
            ThumbInfoToastView.Instance.HideInfo();
        }

        /// <summary>
        /// Key handler on the inner TextField. It consumes a Right press from a detent-key device
        /// only while the box is empty, and also moves focus down when a full result view with a
        /// best match is shown or the caller is the search-all app. Any other key returns false and
        /// is handled normally.
        /// </summary>
        private bool TextField_KeyEvent(object source, View.KeyEventArgs e)
        {
            SearchLogger.Log("e.Key.State : " + e.Key.State);
            SearchLogger.Log("e.Key.KeyPressedName : " + e.Key.KeyPressedName);
            SearchLogger.Log("e.Key.DeviceName : " + e.Key.DeviceName);

            if (e.Key.State == Key.StateType.Down && e.Key.KeyPressedName == "Right" && FunctionProvider.IsDetentKeyDevice(e)
                && inputfield.Text == "")
            {
                if ((StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.FULL_SEARCH_RESULT_VIEW_TYPE && StateMachine.SearchResultViewState.isBestMatchShown) || (CommonFunction.GetCallerID() == CommonFunction.GetSearchAllAppName()))
                {
                    SearchLogger.Log("Move focus down to bgView.");
                    EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_TRY_SET_FOCUS, true);
                }

                // The key is consumed even when neither focus condition holds, so Right never
                // moves the cursor or focus by default in an empty box.
                return true;
            }
            
            return false;
        }


        /// <summary>
        /// Switches the field between its focused and unfocused color chips. On focus it may open
        /// the keyboard and speaks the box label; on focus loss it hides the keyboard, which also
        /// sends EV006.
        /// </summary>
        private void InputFieldFocusChanged(object sender, bool isFocused)
        {
            SearchLogger.Log("is input box focused : " + isFocused);

            if (isFocused)
            {
                inputfield.ThemeColor["HintTextColor"].ColorChip = "CC_Basic250";
                inputfield.ThemeColor["InputTextColor"].ColorChip = "CC_Basic2100";

                if (inputfield.GetElement("InputBox") != null)
                {
                    var _tbox = inputfield.GetElement("InputBox") as InputBox;

                    if (_tbox != null)
                    {
                        _tbox.Ellipsis = true;
                    }
                }

                inputfield.ThemeColor["PlaneColorInternal"].ColorChip = "CC_BG1100";
                if (inputfield.GetElement("InputIcon") != null)
                {
                    var _tImg = inputfield.GetElement("InputIcon") as ImageBox;

                    if (_tImg != null)
                    {
                        _tImg.ThemeColor["OverlayColor"].ColorChip = "CC_Basic2100";
                    }
                }

                // Only non search-all callers open the keyboard automatically on focus; for the
                // search-all app it opens through Execute or the Return key.
                if (CommonFunction.GetCallerID() != CommonFunction.GetSearchAllAppName())
                {
                    //recentkeywordview maybe focus,need auto show ime
                    SearchLogger.Log("auto show ime panel in store.");
                    ShowInputPanel();
                }


                // The spoken text is the text-box label, a comma, then the current text, or the
                // hint when the box is empty.
                string utterance = SearchTextResources.TextResources.Resources.TV_SID_TEXT_BOX + ", ";
                if (inputfield.Text == "")
                {
                    utterance += inputfield.HintText;
                }
                else
                {
                    utterance += inputfield.Text;
                }

                SearchLogger.Log("tts:" + utterance);
                FunctionProvider.Instance.VoiceGuide(utterance, false);

                SearchLogger.Log("input box focus in");
            }
            else
            {
                // HideInputPanel also sends EV006 with whatever exit method was last set.
                HideInputPanel();

                inputfield.ThemeColor["HintTextColor"].ColorChip = "CC_Basic150";
                inputfield.ThemeColor["InputTextColor"].ColorChip = "CC_Basic1100";

                if (inputfield.GetElement("InputBox") != null)
                {
                    var _tbox = inputfield.GetElement("InputBox") as InputBox;

                    if (_tbox != null)
                    {
                        _tbox.Ellipsis = true;
                    }
                }


                inputfield.ThemeColor["PlaneColorInternal"].ColorChip = "CC_BG220";
                if (inputfield.GetElement("InputIcon") != null)
                {
                    var _tImg = inputfield.GetElement("InputIcon") as ImageBox;

                    if (_tImg != null)
                    {
                        _tImg.ThemeColor["OverlayColor"].ColorChip = "CC_Basic1100";
                    }
                }

                SearchLogger.Log("input box lost focus");
            }
        }

        /// <summary>
        /// update hint text on input field, which below the domains
        /// </summary>
        public void UpdateDomianHintTextOnInputField(object o)
        {
            SearchLogger.Log("language changed or domain is updated for entry view");

            string newHintTxt;

            try
            {
                // The empty task only serves as a starting point; the real work is the
                // continuation, which runs on the UI task scheduler because it changes the field.
                Task.Factory.StartNew(() =>
                {
                    SearchLogger.Log("Starting to update domain data...");

                }).ContinueWith(t =>
                {
                    if (CommonFunction.GetCallerID() == CommonFunction.GetSearchAllAppName())
                    {
                        // Search-all callers take the cached domain hint; an empty or null cache
                        // becomes a single space.
                        newHintTxt = DomainCollection.GetCachedDomainHintString();

                        if (string.IsNullOrEmpty(newHintTxt))
                        {
                            newHintTxt = " ";
                        }
                    }
                    else
                    {
                        newHintTxt = SearchTextResources.TextResources.Resources.SID_PLEASE_ENTER_A_KEYWORD;
                    }


                    // The field is used without a null check; if this runs after DestoryView, the
                    // assignment throws and the exception stays on the continuation task.
                    inputfield.HintText = newHintTxt;
                    inputfield.UpdateLayout();

                }, UITaskSchedulerService.Instance.GetUITaskScheduler()); // Run in UI thread
            }
            catch (Exception e)
            {
                SearchLogger.Log("e.message = " + e.Message);
            }
        }


        /// <summary>
        /// Only for the search-all caller. It waits 3 s, then reads the cached domain hint. If the
        /// cache is empty it waits another 1 s and requests domains, leaving the hint unchanged
        /// here. Otherwise it sets the cached hint on the UI thread. As an async void method, any
        /// exception it throws is not returned to CreateEntryView.
        /// </summary>
        private async void RequestCachedDomainHintAsync()
        {
            if (CommonFunction.GetCallerID() != CommonFunction.GetSearchAllAppName())
            {
                SearchLogger.Log("Apps Case, not request domain API, return.");
                return;
            }

            SearchLogger.Log("Wait for 3000 ms (Before getting cached data)... start");
            // The awaits give up the calling thread, so the field may already have been destroyed
            // when the method resumes.
            await Task.Delay(3000);
            SearchLogger.Log("Wait for 3000 ms (Before getting cached data)... end.");

            string hint = DomainCollection.GetCachedDomainHintString();
            SearchLogger.Log("Cached Hint: " + hint);
            if (string.IsNullOrEmpty(hint))
            {
                SearchLogger.Log("Wait for 1000 ms (Before request domain)... start");
                await Task.Delay(1000);
                SearchLogger.Log("Wait for 1000 ms (Before request domain)... end.");

                DomainAPI.GetSearchDomains();
            }
            else
            {
                await Task.Factory.StartNew(() =>
                {
                    SearchLogger.Log("Starting to update domain data...");

                }).ContinueWith(t =>
                {
                    // Covers DestoryView having run during the delays; inputfield is null after
                    // disposal.
                    if (inputfield == null)
                    {
                        return;
                    }

                    inputfield.HintText = hint;
                    inputfield.UpdateLayout();

                }, UITaskSchedulerService.Instance.GetUITaskScheduler()); // Run in UI thread
            }
        }

        /// <summary>
        /// Returns a single space for the search-all caller and the localized "enter a keyword"
        /// text for every other caller; the same rule is used in UpdateDomianHintTextOnInputField.
        /// </summary>
        private string GetDefaultDomainHintText()
        {
            string hint;
            if (CommonFunction.GetCallerID() == CommonFunction.GetSearchAllAppName())
            {
                hint = " ";
            }
            else
            {
                hint = SearchTextResources.TextResources.Resources.SID_PLEASE_ENTER_A_KEYWORD;
            }
            SearchLogger.Log("hint text(this may be updated after getting cache or server data) : " + hint);

            return hint;
        }


        /// <summary>
        /// Stores the exit method sent with the next EV006. Callers set it before HideInputPanel or
        /// ProcessDone, because those send EV006.
        /// </summary>
        public void SetKpiExitMethod(string method)
        {
            kpiExitMethod = method;
        }

        /// <summary>
        /// Reports how long the panel was open, together with the last exit method set. If the
        /// panel was never shown, or its time was already sent, there is no enter time, and
        /// nothing is sent.
        /// </summary>
        public void SendKpiEV006()
        {
            // The Length test is always covered by IsNullOrEmpty; either way, no pending enter
            // time means no event.
            if (string.IsNullOrEmpty(kpiEnterTime) || kpiEnterTime.Length <= 0)
            {
                SearchLogger.Log("-----error!!! String.IsNullOrEmpty(kpiEnterTime) || kpiEnterTime.Length <= 0");
                return;
            }

            string kpiExitTime = TimeMgr.GetCurLocalTimeStr("%Y-%m-%dT%H:%M:%SZ");
            // Both times use the same format string, so their converted values can be subtracted;
            // the difference is divided by 1000 before it is sent.
            long kpiSearchBoxTime = TimeMgr.ConvertStringToUTCTime(kpiExitTime) - TimeMgr.ConvertStringToUTCTime(kpiEnterTime);
            KpiLogger.Instance.SendKpiEV006(kpiExitMethod, (kpiSearchBoxTime / 1000).ToString());

            // Resetting both values makes EV006 a one-shot for each showing: a second
            // HideInputPanel finds no enter time and sends nothing.
            kpiExitMethod = "na";
            kpiEnterTime = null;
        }

        /// <summary>
        /// Tracks keyboard visibility. On show it records the KPI start, sends EV005, resets the
        /// keyboard and sends it keywords, and blanks the hint. On hide it restores the hint and
        /// may finish the search.
        /// </summary>
        private void InputPanelVisibilityChanged(object sender, bool visibility)
        {
            SearchLogger.Log("ime panel visible state: " + visibility);
            if (visibility == true)
            {
                // Showing the keyboard marks input as not coming from a USB keyboard;
                // InputFieldKey sets the flag again on each key.
                StateMachine.EntryViewState.isUSBKeyboard = false;

                FunctionProvider.Instance.PerformanceCheck("IME_PANEL_SHOWN");

                // Must be set before SetImeKeywords below, which does nothing while isIMEShown is
                // false.
                StateMachine.EntryViewState.isIMEShown = true;

                SearchLogger.Log("re-set flags");

                // Starts the timing that SendKpiEV006 finishes; each showing overwrites any
                // earlier unsent time.
                kpiEnterTime = TimeMgr.GetCurLocalTimeStr("%Y-%m-%dT%H:%M:%SZ");

                KpiLogger.Instance.SendKpiEV005();

                StateMachine.EnterPointState.enterPoint = "all";

                if (isFirstIn)
                {
                    isFirstIn = false;
                }

                // The reset string goes to the keyboard first, then the history or auto keyword
                // list, so the list is sent after the reset.
                ResetIME();
                SetImeKeywords();


                /* Clear default hint when entry is focused, to avoid hint is double-printed when entry is focused. */


                inputfield.HintText = " ";
                inputfield.UpdateLayout();
            }
            else
            {
                SearchLogger.Log("visibility: false / inputfield.Text : " + inputfield.Text);


                StateMachine.EntryViewState.isIMEShown = false;

                // With a null argument this takes the same path as a language or domain event and
                // puts the proper hint back on the UI thread.
                UpdateDomianHintTextOnInputField(null);

                
                // Hiding the keyboard before input was marked finished, while a full result view
                // with a best match is shown, finishes the search as Done would. ProcessDone sets
                // isIMEInputFinish, so this does not repeat once input has finished.
                if (StateMachine.EntryViewState.isIMEInputFinish == false && StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.FULL_SEARCH_RESULT_VIEW_TYPE && StateMachine.SearchResultViewState.isBestMatchShown == true)
                {
                    ProcessDone();
                }
            }
        }

        /// <summary>
        /// Handles every text change. Empty (after trimming) text resets search state and shows the
        /// landing page or broadcasts the empty text. Changed non-empty text starts the 100 ms
        /// debounce unless a voice or partial-view launch flag says to skip.
        /// </summary>
        private void InputPanelTextChanged(object sender, string keyword)
        {
            SearchLogger.Log("inputed keyword");
            FunctionProvider.Instance.PerformanceCheck("INPUT_KEYWORD");

            // Only surrounding spaces are trimmed for the comparisons below; "tv " and "tv" count
            // as the same query.
            string query = keyword.Trim();
            SearchLogger.Log("current text: [" + query + "]");
            if (query == "")
            {
                SearchLogger.Log("SET inputKeyword EMPTY!");
                StateMachine.EntryViewState.inputKeyword = query;
                StateMachine.SearchResultViewState.currentParsingRestID = "";
                if (CommonFunction.GetCallerID() == CommonFunction.GetSearchAllAppName())
                {
                    viewManager.ShowLandingPageView(false);
                }
                else
                {
                    // Non search-all callers are sent the raw field text, which for
                    // whitespace-only input is not empty.
                    JsonData textdata = new JsonData()
                    {
                        ["keyword"] = inputfield.Text
                    };
                    EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_TEXT_CHANGE, textdata);
                }

                entryViewModel.autoKeywordCollection.ClearAll();
                SetImeKeywords();

                // With no text, the keyboard's Prev and Next keys are disabled; they are enabled
                // again in the else branch below.
                inputfield.EnableMetaKeyAtInputPanel(false, InputBox.InputPanelMetaKey.Prev | InputBox.InputPanelMetaKey.Next);

                preText = query;
                StateMachine.EntryViewState.isFromVoiceQueryFullscreen = false;
            }
            else
            {
                inputfield.EnableMetaKeyAtInputPanel(true, InputBox.InputPanelMetaKey.Prev | InputBox.InputPanelMetaKey.Next);

                // Skips a change that trims to the previous text. Example: "abc" then "abc " gives
                // "abc" both times, so no new search starts.
                if (preText != query)
                {
                    // preText is updated before the early returns below, so text set during a
                    // voice or Bixby launch is not searched again on a later identical change.
                    preText = query;

                    // SetFocus clears these flags and launchFromBixby, after which changes are
                    // searched again.
                    if (StateMachine.EnterPointState.launchFromVIF || StateMachine.EnterPointState.isReLaunchFromHidePartial)
                    {
                        SearchLogger.Log("vif launch search or re launch from hide partial view, return");
                        return;
                    }

                    if (StateMachine.EnterPointState.launchFromBixby)
                    {
                        SearchLogger.Log("bixby launch search, return");
                        return;
                    }

                    // A voice fullscreen query is skipped once; the flag is cleared so the next
                    // change is searched.
                    if (StateMachine.EntryViewState.isFromVoiceQueryFullscreen)
                    {
                        SearchLogger.Log("Query is From Voice Fullscreen, return.");
                        StateMachine.EntryViewState.isFromVoiceQueryFullscreen = false;
                        return;
                    }


                    // Created on first use and kept for the life of the view; DestoryView disposes
                    // it.
                    if (textChangedTimer == null)
                    {
                        textChangedTimer = new Timer(100);
                        textChangedTimer.Tick += TextChangedTimer;
                    }

                    // Stop then Start restarts the 100 ms wait on each change. Example: keys at 0
                    // ms and 60 ms give one tick near 160 ms, not two.
                    textChangedTimer.Stop();

                    // Marks input as unfinished; ProcessDone sets it back to true, and
                    // InputPanelVisibilityChanged reads it when the keyboard hides.
                    StateMachine.EntryViewState.isIMEInputFinish = false;
                    textChangedTimer.Start();
                }
                else
                {
                    SearchLogger.Log("preText is same to current text");
                }
            }
        }

        /// <summary>
        /// Only replaces the background when one is already set, so a view without a background
        /// stays without one in high contrast.
        /// </summary>
        protected override void OnHighContrastChanged(object sender, EventArgs e)
        {
            SearchLogger.Log("---start---");
            if (!string.IsNullOrEmpty(BackgroundImage))
            {
                SearchLogger.Log("------");
                BackgroundImage = ResourceManager.GetHeaderBg();
            }

            base.OnHighContrastChanged(sender, e);
            SearchLogger.Log("---end---");
        }

        /// <summary>
        /// Only the value 1 counts as accepted. Any other value opens the terms popup and returns
        /// false; a failure to open the popup is logged and also returns false.
        /// </summary>
        private bool CheckTermsAndCondition()
        {
            SearchLogger.Log("-----");
            int isTS = FunctionProvider.Instance.GetTermsAndCondition();
            if (isTS != 1)
            {
                try
                {
                    PopupManager.Instance.CreatePopup("ask_check_terms_condition", "");
                    return false;
                }
                catch (Exception e)
                {
                    SearchLogger.Log("Catch Exception : " + e);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Debounce tick. It checks the network and terms, broadcasts the current text as
        /// COMMONSEARCH_TEXT_CHANGE, and fetches auto keywords unless input came from a USB
        /// keyboard. Every path returns false, which stops the NUI timer, so each Start gives a
        /// single tick.
        /// </summary>
        private bool TextChangedTimer(object source, Timer.TickEventArgs e)
        {
            SearchLogger.Log("start");

            bool networkstatus = true;
            // When NetworkUtil has a change callback registered, its cached connection state is
            // used; otherwise FunctionProvider is asked for the network state directly.
            if (NetworkUtil.Instance.GetIsNetworkChangedCallbackRegistered())
            {
                ConnectionState state = NetworkUtil.Instance.GetCurrentNetworkState();

                if (state == ConnectionState.Disconnected)
                {
                    networkstatus = false;
                    SearchLogger.Log("network  error!!!");
                }
            }
            else if (!FunctionProvider.Instance.GetNetworkState())
            {
                networkstatus = false;
                SearchLogger.Log("network  error!!!");
            }

            if (!networkstatus)
            {
                PopupManager.Instance.CreatePopup("ask_check_network", "");
                return false;
            }

            //check whether terms and condition is on or not.
            if (!CheckTermsAndCondition())
            {
                SearchLogger.Log("smarthub error!!!");
                return false;
            }

            if (inputfield == null)
            {
                SearchLogger.Log("inputfield == null , return");
                return false;
            }

            // The untrimmed field text is sent, as it is at tick time, which may differ from the
            // text that started the timer.
            JsonData textdata = new JsonData()
            {
                ["keyword"] = inputfield.Text
            };

            EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_TEXT_CHANGE, textdata);

            // For USB keyboard input only the text change is broadcast; no auto keywords are
            // fetched.
            if (!StateMachine.EntryViewState.isUSBKeyboard)
            {
                //Async mode does not work with the NUI's UI thread
                //Fetch could be executed before InputPanelKey
                //In other words, processDone method makes IME panel close and this lose the ui thread to process a request from the server
                //characters moving to 'keep' operate first maybe the reason.
                entryViewModel.Fetch(inputfield.Text);
            }

            return false;
        }

        /// <summary>
        /// Only logs; text beyond the 255 limit set in CreateEntryView is not added.
        /// </summary>
        private void InputPanelMaxLengthReached(object sender, int currentLength)
        {
            SearchLogger.Log("Text Length[" + inputfield.Text.Length + "] Max Text Length [" + currentLength + "]");
            SearchLogger.Log("Exceed the maxmimum text length");
        }

        /// <summary>
        /// Handles private commands from the keyboard. "IME_F34" erases all recent keywords and
        /// both keyword lists, "Clear_current_str" empties the box, and "IME_CLEAR_ENTRY" resends
        /// the keyword list; other commands are only logged.
        /// </summary>
        private void InputPanelSpecificCommandReceived(object sender, string command)
        {
            SearchLogger.Log("Private Command is " + command);
            if (command == "IME_F34")
            {
                RecentKeywordCollection.Instance.ClearAllKeyword();
                SearchLogger.Log("Clear IME History");

                EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_UPDATE_RENCENT_KEYWORD_VIEW, CommonDefine.HistoryChangeType.Delete);

                entryViewModel.autoKeywordCollection.ClearAll();
                ClearImeKeywords();
            }
            else if (command == "Clear_current_str")
            {
                SearchLogger.Log("pre Auto keywords.Count: " + entryViewModel.autoKeywordCollection.ModelSize);
                SetKeyword("");
            }
            else if (command == "IME_CLEAR_ENTRY")
            {
                SearchLogger.Log("need to show history keywords");
                SetImeKeywords();
            }
        }

        /// <summary>
        /// Handler for the Smart Hub reset event. It resends the keyword list only while the box is
        /// empty, when SetImeKeywords reads the history list from RecentKeywordCollection.
        /// </summary>
        private void ClearHistoryKeywords(object o)
        {
            SearchLogger.Log("");

            if (inputfield.Text == "")
            {
                SetImeKeywords();
            }
        }

        /// <summary>
        /// Handles keys from the keyboard panel. Each named case sets the EV006 exit method before
        /// acting, and every key, named or not, is then passed on to QuickKeyController.
        /// </summary>
        private void InputPanelKey(object sender, string keyName)
        {
            SearchLogger.Log("keyName : " + keyName);

            switch (keyName)
            {
                // Done: the exit method is "OK", then ProcessDone hides the panel, which sends
                // EV006 with that method.
                case "Select":
                    SearchLogger.Log("InputPanel Done metaKey is pressed");
                    SetKpiExitMethod("OK");
                    ProcessDone();
                    break;
                // Cancel finishes the search when a full result view with a best match is shown.
                // Otherwise, if no loading view is up, it hides the panel and, on the landing
                // page, moves focus down.
                case "Cancel":
                    {
                        SearchLogger.Log("InputPanel Cancel metaKey is pressed");
                        SetKpiExitMethod("return");

                        if (StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.FULL_SEARCH_RESULT_VIEW_TYPE && StateMachine.SearchResultViewState.isBestMatchShown == true)
                        {
                            ProcessDone();
                        }
                        else if (StateMachine.SearchResultViewState.isLoadingViewShow == false)
                        {
                            if (StateMachine.EntryViewState.isIMEShown)
                            {
                                HideInputPanel();
                            }

                            if(StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.INIT_LANDING_PAGE_VIEW_TYPE)
                            {
                                SearchLogger.Log("Move focus down to landingpage.");
                                EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_TRY_SET_FOCUS, true);
                            }
                        }
                        break;
                    }
                // The "exit" method is only recorded if the panel is shown. Removing FocusChanged
                // stops the focus loss that follows from running InputFieldFocusChanged; nothing
                // here adds it back.
                case "XF86Exit":
                    {
                        if (StateMachine.EntryViewState.isIMEShown == true)
                        {
                            SetKpiExitMethod("exit");
                        }

                        inputfield.FocusChanged -= InputFieldFocusChanged;
                        break;
                    }
                // Only the search-all app exits on this key; for other callers it just reaches
                // QuickKeyController.
                case "XF86Search":
                    if (CommonFunction.GetCallerID() == CommonFunction.GetSearchAllAppName())
                    {
                        SetKpiExitMethod("na");
                        SearchLogger.Log("receive XF86Search key in inputfield.InputPanelKey,  Window.Instance.KeyEvent cannot receive XF86Search key any more,  need handle it here");

                        EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_EXIT, null);
                    }
                    break;
                default:
                    break;
            }

            // The UTC timestamp is reduced modulo 1,000,000 so it fits in uint. Example:
            // 1234567890 becomes 567890.
            QuickKeyController.Instance.ProcessKey(keyName, (uint)(TimeMgr.GetCurUtcTimestamp() % 1000000));
        }

        /// <summary>
        /// Key handler for the field itself. It records whether the key came from a USB keyboard,
        /// then acts on key presses (Down) of Left, Right, Up, Back and Return. It also handles
        /// release (Up) of Return while results with a best match, or a no-result view, are shown.
        /// True means the key is consumed.
        /// </summary>
        private bool InputFieldKey(object source, View.KeyEventArgs e)
        {
            SearchLogger.Log("e.Key.State : " + e.Key.State);
            SearchLogger.Log("e.Key.KeyPressedName : " + e.Key.KeyPressedName);
            SearchLogger.Log("e.Key.DeviceName : " + e.Key.DeviceName);

            // Set on every key, so the last key's device decides whether TextChangedTimer fetches
            // and whether Return finishes the search.
            if (FunctionProvider.IsUSBKeyboard(e))
            {
                StateMachine.EntryViewState.isUSBKeyboard = true;
            }
            else
            {
                StateMachine.EntryViewState.isUSBKeyboard = false;
            }

            if (e.Key.State == Key.StateType.Down)
            {
                switch (e.Key.KeyPressedName)
                {
                    // Left is always consumed, so it never moves focus out of the field.
                    case "Left":
                        {
                            SearchLogger.Log("----- add protection code here to block Left/Right key from IME, to avoid handle by other focusable component's auto focus (inputfield lost focus and IME panel hide)");
                            return true;
                        }
                    // Right is always consumed. Only from a detent-key device, and only with a
                    // best-match full result view or the search-all caller, does it move focus
                    // down.
                    case "Right":
                        {
                            if (FunctionProvider.IsDetentKeyDevice(e))
                            {
                                if ((StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.FULL_SEARCH_RESULT_VIEW_TYPE && StateMachine.SearchResultViewState.isBestMatchShown) || (CommonFunction.GetCallerID() == CommonFunction.GetSearchAllAppName()))
                                {
                                    SearchLogger.Log("Move focus down to bgView.");
                                    EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_TRY_SET_FOCUS, true);
                                }
                            }
                            else
                            {
                                SearchLogger.Log("----- add protection code here to block Left/Right key from IME, to avoid handle by other focusable component's auto focus (inputfield lost focus and IME panel hide)");
                            }

                            return true;
                        }
                    // Held Up keys are throttled: presses closer than 300 time units to the
                    // previous one are consumed. lastKeyTime is updated on blocked presses too, so
                    // a held key stays blocked. Example: presses at 1000, 1200 and 1400 block the
                    // last two; a press at 1800 passes.
                    case "Up":
                        {
                            // avoid up key holding too much times.
                            if (e.Key.Time - lastKeyTime < 300)
                            {
                                SearchLogger.Log("Block continue pressed up key : " + (e.Key.Time - lastKeyTime));

                                lastKeyTime = e.Key.Time;
                                return true;
                            }
                            lastKeyTime = e.Key.Time;

                            // With the keyboard hidden, Up is not consumed here and falls through
                            // to the final return false, so default focus movement applies.
                            if (StateMachine.EntryViewState.isIMEShown)
                            {
                                if (StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.INIT_LANDING_PAGE_VIEW_TYPE)
                                {
                                    HideInputPanel();

                                    SearchLogger.Log("Move focus down to bgView.");
                                    viewManager.SetDefaultFocus();
                                }
                                else
                                {
                                    SetKpiExitMethod("up");
                                    ProcessDone();
                                }

                                return true;
                            }

                            break;
                        }
                    // Back hides the keyboard if it is shown. Otherwise, for callers other than
                    // the search-all app, it clears the box and result data and exits. For the
                    // search-all app it returns false and leaves Back to other handlers.
                    case "XF86Back":
                        {
                            SearchLogger.Log("isIMEShown: " + StateMachine.EntryViewState.isIMEShown);
                            if (StateMachine.EntryViewState.isIMEShown)
                            {
                                HideInputPanel();
                                return true;
                            }
                            else
                            {
                                // Exit the App
                                if (CommonFunction.GetCallerID() != CommonFunction.GetSearchAllAppName())
                                {
                                    // SetKeyword("") only clears the text; the result data is
                                    // cleared by the event that follows.
                                    SetKeyword("");//clear input bar
                                    EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_CLEAR_FULL_SEARCH_VIEW_ALL_DATA, null);

                                    KpiLogger.Instance.pgExitMethod = "return";
                                    EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_EXIT, null);
                                    return true;                            
                                }
                            }

                            return false;
                        }
                    // On press, a USB keyboard finishes the search, while any other device opens
                    // the keyboard after clearing the hardware-keyboard flag. Return is always
                    // consumed.
                    case "Return":
                        {
                            SearchLogger.Log("press enter on R/C");
                            if (StateMachine.EntryViewState.isUSBKeyboard)
                            {
                                ProcessDone();
                            }
                            else
                            {
                                Vconf.SetBool(VconfWrapper.BoolKeys.HW_KEYBOARD_INPUT_DETECTED, false);
                                ShowInputPanel();
                            }

                            return true;
                        }
                }
            }

            // Here && binds tighter than ||, so this reads (full view and best match) or no-result
            // view. It only handles the release of Return, which the press handling above never
            // sees.
            if (StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.FULL_SEARCH_RESULT_VIEW_TYPE && StateMachine.SearchResultViewState.isBestMatchShown || StateMachine.SearchResultViewState.isNoResultShown)
            {
                if (e.Key.State == Key.StateType.Up)
                {
                    switch (e.Key.KeyPressedName)
                    {
                        case "Return":
                            {
                                SearchLogger.Log("press enter on R/C");
                                SearchLogger.Log("isUSBKeyboard : " + StateMachine.EntryViewState.isUSBKeyboard);
                                if (StateMachine.EntryViewState.isUSBKeyboard)
                                {
                                    ProcessDone();

                                    return true;
                                }
                                else
                                {
                                    Vconf.SetBool(VconfWrapper.BoolKeys.HW_KEYBOARD_INPUT_DETECTED, false);
                                    ShowInputPanel();

                                    return true;
                                }
                            }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Finishes text input. It needs the network and accepted terms; on either failure it shows
        /// a popup and returns with the keyboard still open. Otherwise it hides the keyboard
        /// (sending EV006), marks input finished, and moves focus to the first result when a best
        /// match is shown.
        /// </summary>
        private void ProcessDone()
        {
            SearchLogger.Log("begain");
            // Only FunctionProvider is asked here, unlike TextChangedTimer, which prefers
            // NetworkUtil's cached state.
            if (!FunctionProvider.Instance.GetNetworkState())
            {
                PopupManager.Instance.CreatePopup("ask_check_network", "");
                SearchLogger.Log("network  error!!!");
                return;
            }

            //check whether terms and condition is on or not.
            if (!CheckTermsAndCondition())
            {
                SearchLogger.Log("-----network or smarthub error!!!");
                return;
            }

            HideInputPanel();

            // Set after hiding, so a visibility-false event raised by that hide still sees
            // isIMEInputFinish as false.
            StateMachine.EntryViewState.isIMEInputFinish = true;

            if (StateMachine.SearchResultViewState.isBestMatchShown == true)
            {
                SearchLogger.Log("Move focus down to first item of search result.");
                viewManager.SetFocusToFirstItemOfSearchResult();
            }
            else
            {
                SearchLogger.Log("search results is empty now");
            }
        }

        /// <summary>
        /// Sends the keyboard the same layout and clear string that SetFocus builds.
        /// InputPanelVisibilityChanged calls it each time the panel shows, before the keyword list
        /// is sent.
        /// </summary>
        private void ResetIME()
        {
            string specificDataStr = "layouttype=1&entrylimit=255&action=clearall_for_voice_commit&caller=" + CommonFunction.GetSearchAllAppName();

            SearchLogger.Log("send specificDataStr to ime data : " + specificDataStr);

            inputfield.SendSpecificDataToInputPanel(specificDataStr);
        }

        /// <summary>
        /// Used only to log the size of the string sent to the keyboard; the count depends on
        /// Encoding.Default.
        /// </summary>
        private int GetByteLength(string input)
        {
            return Encoding.Default.GetByteCount(input);
        }

        /// <summary>
        /// Sends an empty auto-word list so the keyboard shows no keywords; nothing is sent while
        /// the keyboard is hidden.
        /// </summary>
        private void ClearImeKeywords()
        {
            SearchLogger.Log("ClearImeKeywords");

            if (!StateMachine.EntryViewState.isIMEShown)
            {
                SearchLogger.Log("ime panel hide , do not show keywords");
                return;
            }

            SearchLogger.Log("inputfield.Text : " + inputfield.Text);

            string specificDataStr = "ignorecaller=1&autoword=";

            SearchLogger.Log("send specificDataStr to ime data : " + specificDataStr);

            inputfield.SendSpecificDataToInputPanel(specificDataStr);
        }

        /// <summary>
        /// Sends the keyboard a keyword list: recent history when the box is empty, otherwise the
        /// current auto keywords. Nothing is sent while the keyboard is hidden, and no auto
        /// keywords are sent for a Chinese keyboard or a TV with country code "CN"; in those cases
        /// the keyboard keeps its last list.
        /// </summary>
        private void SetImeKeywords()
        {
            if (!StateMachine.EntryViewState.isIMEShown)
            {
                SearchLogger.Log("ime panel hide , do not show keywords");
                return;
            }

            SearchLogger.Log("inputfield.Text : " + inputfield.Text);
            List<string> keywords = new List<string>();

            // The empty test uses the untrimmed text, so a box holding only spaces counts as
            // non-empty and gets auto keywords.
            if (inputfield.Text == "")
            {
                SearchLogger.Log("keywords is empty, need show history keywords");
                keywords = RecentKeywordCollection.Instance.GetIMEKeywords();

                SearchLogger.Log("keywords.Count = " + keywords.Count);

                for (int i = 0; i < keywords.Count; i++)
                {
                    SearchLogger.Log("keywords.Count = " + keywords.Count);
                    SearchLogger.Log("his keyword[" + i + "] " + keywords[i]);
                }
                SearchLogger.Log("keywords.Count = " + keywords.Count);
            }
            else
            {
                SearchLogger.Log("keywords is not empty, need show auto keywords");

                if (TVStatusGetter.Instance.IsChineseKeyboard())
                {
                    SearchLogger.Log("it is chinese keyboard , do not send auto keyword to ime panel");

                    return;
                }


                if (SystemSettingsWrapper.Instance.GetCountrycode() == "CN")
                {
                    SearchLogger.Log("China TV, do not send specific data to IME.");
                    return;
                }


                List<object> autoKeywords = entryViewModel.autoKeywordCollection.GetDataList();
                for (int i = 0; i < autoKeywords.Count; i++)
                {
                    SearchLogger.Log("auto keyword[" + i + "] " + autoKeywords[i].ToString());
                    keywords.Add(autoKeywords[i].ToString());
                }
            }

            // Records are appended after this prefix and joined by the separator below. Example:
            // ["tv", "news"] becomes the prefix, then "tv", the separator, and "news". An empty
            // list sends just the prefix, the same string ClearImeKeywords sends.
            string specificDataStr = "ignorecaller=1&autoword=";

            // The separator is two control characters, codes 7 and 6, placed between records but
            // not before the first or after the last.
            String ImeSpecificSplitRecord = Convert.ToChar(7).ToString() + Convert.ToChar(6).ToString();
            for (int i = 0; i < keywords.Count; i++)
            {
                String recordValue = keywords[i];
                // The order matters. "&quot;" must be turned into a quote before '&' is rewritten,
                // or its '&' would become a form feed first. '&' and '=' are replaced because the
                // specific-data string itself uses them as delimiters. Example: a&quot;b&c=d
                // becomes a"b\fc\vd.
                recordValue = Regex.Replace(recordValue, "&quot;", "\"");
                recordValue = Regex.Replace(recordValue, "&", "\f");
                recordValue = Regex.Replace(recordValue, "=", "\v");

                // The first record is appended without a separator; each later record gets one in
                // front.
                if (i == 0)
                {
                    specificDataStr += recordValue;
                }
                else
                {
                    specificDataStr = specificDataStr + ImeSpecificSplitRecord + recordValue;
                }
            }

            SearchLogger.Log("send specificDataStr to ime data : " + specificDataStr);
            SearchLogger.Log("send specificDataStr to ime data length : " + GetByteLength(specificDataStr));

            inputfield.SendSpecificDataToInputPanel(specificDataStr);
        }

        /// <summary>
        /// Handler for COMMONSEARCH_SHOW_AUTO_KEYWORDS; the event argument is ignored and the list
        /// is rebuilt from the view model.
        /// </summary>
        private void ShowAutoKeywords(object o)
        {
            SetImeKeywords();
        }

         /// <summary>
         /// Every call also sends EV006 for the panel's last showing, once. Exit methods must
         /// therefore be set before calling this or ProcessDone, as the key handlers do.
         /// </summary>
         public void HideInputPanel()
        {
            SearchLogger.Log("-----start");
            if (inputfield != null)
            {
                inputfield.HideInputPanel();
                SendKpiEV006();
            }
            SearchLogger.Log("-----end");
        }

        /// <summary>
        /// Does nothing after DestoryView. The floating UI data is sent to the keyboard before it
        /// is shown.
        /// </summary>
        public void ShowInputPanel()
        {
            SearchLogger.Log("-----start");
            if (inputfield != null)
            {
                inputfield.SendSpecificDataToInputPanel("action=floating_ui");//make the keypad move up
                inputfield.ShowInputPanel();
            }
            SearchLogger.Log("-----end");
        }

        /// <summary>
        /// The argument is cast with as, so anything that is not a string sets the text to null.
        /// </summary>
        public void SetKeyword(object keyword)
        {
            if (inputfield != null)
            {
                SearchLogger.Log("-----set inputfield.Text = " + keyword);
                inputfield.Text = keyword as string;
            }
        }

        /// <summary>
        /// Returns null once the field is gone, so callers must handle null as well as empty text.
        /// </summary>
        public string GetKeyword()
        {
            if (inputfield != null)
            {
                return inputfield.Text;
            }

            return null;
        }

        /// <summary>
        /// These two wrappers adapt the mediator's one-object signature to ShowInputPanel and
        /// HideInputPanel; the argument is ignored.
        /// </summary>
        private void ShowInputPanel_EventHandler(object o)
        {
            ShowInputPanel();
        }

        private void HideInputPanel_EventHandler(object o)
        {
            HideInputPanel();
        }
    }
}
