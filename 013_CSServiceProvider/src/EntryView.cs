/*
 * Shows a full-screen text entry overlay with a title line, a single input field and a
 * "current/max" character counter. The title line shows a sample postal code taken from the
 * configuration response. The constructor only stores the input method type and hooks key and
 * rotation handlers. RenderView then builds the nested layout tree, adds the shared layer to the
 * window, focuses the field and opens the input panel. Input panel events come back through
 * handlers that update the counter, grow the background to suit the panel's area or the screen
 * angle, and report visibility changes and the final Done, Empty or Cancel result to subscribers.
 * Dispose takes the view down and, on explicit disposal, unhooks every field handler.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using TextResource = CSSPTextResources.TextResources;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.UIFW.UIConfig;
using Application = Tizen.Applications.Application;
using Timer = Tizen.NUI.Timer;
using Window = Tizen.NUI.Window;
using TextBox = Tizen.TV.FLUX.Component.TextBox;

namespace CSServiceProvider
{
    /// <summary>
    /// Every instance is placed on the one static full_screen_layer. RenderView must run before
    /// ShowView, HideView, ResetFocus or any handler that reads inputField or the layouts, because
    /// those fields are created there.
    /// </summary>
    public class EntryView : RootLayout, IPartialView
    {
        /// <summary>
        /// Outer frame of the entry area; the rotation and input panel area handlers change its
        /// height.
        /// </summary>
        private FluxLayout entryBgLayout = null;
        private FluxLayout entryBgLPLayout = null;
        private FluxLayout entryBgRPLayout = null;
        private FluxLayout entryBgContentLayout = null;
        private FluxLayout entryBgV2Layout = null;
        private FluxLayout entryBgV2G1Layout = null;
        private FluxLayout entryBgV2G2Layout = null;

        /// <summary>
        /// Field holding the title box; RenderMainView has a local string of the same name, so it
        /// reaches this field through this.
        /// </summary>
        private TextBox titleText = null;
        private TextBox inputCharCount = null;
        /// <summary>
        /// Created in RenderInputField and subscribed to nine handlers, which Dispose removes again
        /// on explicit disposal.
        /// </summary>
        private InputFieldWide inputField = null;

        /// <summary>
        /// Set when the input field gains focus; ResetFocus restores focus only when this is the
        /// input field.
        /// </summary>
        protected View lastFocusObj = null;

        /// <summary>
        /// Last visibility reported for the input panel, used to drop repeated notifications of the
        /// same state.
        /// </summary>
        private bool isIMEShow = false;

        private InputBox.InputMethodTypes imeType;
        private string inputTitle = "";
        private string hintText = "";
        private string initText = "";
        /// <summary>
        /// Set in RenderView before any rendering, because the field limit, the counter text and
        /// the ResetIME query all read it.
        /// </summary>
        private int maxTextLength;
        /// <summary>
        /// Unit heights added to the base entry height on rotation: 75 when the rotated size is
        /// taller than wide, otherwise 55.
        /// </summary>
        private static readonly int IMEHEIGHT_PORTRAIT = 75;
        private static readonly int IMEHEIGHT_LANDSCAPE = 55;
        /// <summary>
        /// One args object is mutated and passed to every Done, Empty or Cancel notification, so
        /// subscribers receive the same instance each time.
        /// </summary>
        private ImeEntryViewArgs imeEntryViewArgs = new ImeEntryViewArgs(InputFieldEventType.CancelEvent, "");

        public event EventHandler<ImeEntryViewArgs> ImeEntryViewEventHandler = null;
        public event EventHandler<InputPanelShowStateArgs> InputPanelShowStateChangeEvent = null;

        /// <summary>
        /// Static, so it reflects whichever instance last rendered, hid or was disposed.
        /// </summary>
        public static bool IsEntryShow { get; set; } = false;
        static Layer full_screen_layer = new Layer();


        /// <summary>
        /// Defaults to numeric input; nothing visible is created until RenderView.
        /// </summary>
        public EntryView(InputBox.InputMethodTypes imeType = InputBox.InputMethodTypes.Number) : base(full_screen_layer, LayoutTypes.Frame)
        {
            this.imeType = imeType;
            // Lets the root layout shrink down to a single unit in each direction.
            MinimumUnitSize = new UnitSize(1, 1);
            KeyEvent += OnKeyEvent;

            AngleChangeEventHandler += OnAngleChangeEvent;
            IsEntryShow = false;
        }

        /// <summary>
        /// Picks the extra height from the rotated size. For example, 1080x1920 is taller than
        /// wide, so the height becomes Entry_BgLayout_H + 75. A null args gives 0x0, which is not
        /// taller than wide, so 55 is used. This needs entryBgLayout, so it requires a prior
        /// RenderView.
        /// </summary>
        private void OnAngleChangeEvent(object sender, AngleChangeEventArgs args)
        {
            int width = args?.RotatedUnitSize.Width ?? 0;
            int height = args?.RotatedUnitSize.Height ?? 0;
            Log.Info($"{width} {height} angle : {args?.Angle}");
            int imeHeight = IMEHEIGHT_LANDSCAPE;
            if (width < height)
            {
                imeHeight = IMEHEIGHT_PORTRAIT;
            }
            entryBgLayout.UnitSizeHeight = OSDDefines.Entry_BgLayout_H + imeHeight;
            UpdateLayout();
        }

        /// <summary>
        /// Hides and then disposes this view. The static flag is cleared last because Dispose also
        /// clears it.
        /// </summary>
        public void OnAutoHideView(object obj)
        {
            Log.Start();
            HideView();
            Dispose();
            IsEntryShow = false;
        }

        /// <summary>
        /// maxTextLength is assigned first because RenderMainView, through RenderLayouts, reads it
        /// for the field limit and the counter.
        /// </summary>
        public void RenderView()
        {
            Log.Info();
            maxTextLength = CommonDefines.MAX_TEXT_LEN;
            RenderMainView();
            IsEntryShow = true;
            PartialView.AddFocusLostEvent(this);
        }

        /// <summary>
        /// Refocuses only when the last focused object recorded is the input field; otherwise focus
        /// is left alone.
        /// </summary>
        public void ResetFocus()
        {
            if (lastFocusObj != null && lastFocusObj.Equals(inputField))
            {
                Log.Info("window get focus again and set inputField focus");
                FocusManager.Instance.SetCurrentFocusView(lastFocusObj);
            }
        }

        /// <summary>
        /// Reopens the input panel explicitly, because RenderInputField turns off automatic panel
        /// opening.
        /// </summary>
        public void ShowView()
        {
            Show();
            inputField.ShowInputPanel();
            FocusManager.Instance.SetCurrentFocusView(inputField);
        }

        /// <summary>
        /// Closes the input panel before hiding and stops listening for focus loss.
        /// </summary>
        public void HideView()
        {
            Log.Start();
            inputField.HideInputPanel();
            Hide();
            PartialView.RemoveFocusLostEvent(this);
            IsEntryShow = false;
        }

        /// <summary>
        /// Builds the layout tree. entryBgLayout (frame) holds a linear row with the background
        /// image. That row holds the left pane, the content frame and the right pane. The content
        /// frame holds the title and entryBgV2Layout, which RenderLayouts later fills with the
        /// field and the counter.
        /// </summary>
        private void RenderMainView()
        {
            LayoutParam.Align = Aligns.Center;
            LayoutParam.ItemGap = 0;

            /* Get HTTP response data of ConfigurationAPI */
            var configResponse = ApiRequest.Instance.GetConfigurationResp()?.sp_config;
            string sampleZipcode = configResponse?.sample_zipcode;

            // Stays empty when the configuration response or its sample code is missing, so the
            // title box shows nothing. With a sample of "12345", the text becomes the localized
            // example label followed by ": 12345".
            var titleText = "";
            if (!string.IsNullOrEmpty(sampleZipcode))
            {
                titleText = TextResource.Resources.COM_MIS_TEXT_FTP_EXAMPLE_P + ": ";
                titleText += sampleZipcode;
            }

            /* Define IME Background Layout */
            entryBgLayout = new FluxLayout(LayoutTypes.Frame)
            {
                Name = "entryBgLayout",
                UnitSize = new UnitSize(OSDDefines.Entry_BgLayout_W, OSDDefines.Entry_BgLayout_H),
                MaximumUnitSize = new UnitSize(OSDDefines.Entry_BgLayout_W, OSDDefines.Entry_BgLayout_H),
                MinimumUnitSize = new UnitSize(OSDDefines.Entry_BgLayout_W_MIN, OSDDefines.Entry_BgLayout_H),
            };
            entryBgLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fixed;
            entryBgLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChildren;
            entryBgLayout.LayoutParam.Rearrange = RearrangeRules.ForceToMaintainAspectRatio;
            entryBgLayout.LayoutParam.Align = Aligns.HCenter;

            /* Define Horizontal Layout */
            FluxLayout entryBgHorizontalLayout = new FluxLayout(LayoutTypes.Linear)
            {
                BackgroundImage = UIUtil.GetImageResourceURL(VconfUtil.GetInt("db/menu/system/accessibility/highcontrast") == 1 ? "ime_input_bg_hc.9.png" : "ime_input_bg.9.png"),
                UnitSizeHeight = OSDDefines.Entry_BgLayout_H
            };
            entryBgHorizontalLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FitToParent;
            entryBgHorizontalLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Manual;
            entryBgHorizontalLayout.LayoutParam.ItemGap = 0;

            /* Define Left Pane(LP) Layout */
            entryBgLPLayout = new FluxLayout(LayoutTypes.Linear)
            {
                UnitSize = new UnitSize(OSDDefines.Entry_BgLPLayout_W, OSDDefines.Entry_BgLayout_H),
                MinimumUnitSize = new UnitSize(OSDDefines.Entry_BgLPLayout_W_MIN, OSDDefines.Entry_BgLayout_H),
                MaximumUnitSize = new UnitSize(OSDDefines.Entry_BgLPLayout_W, OSDDefines.Entry_BgLayout_H)
            };
            entryBgLPLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FitToChildren;
            entryBgLPLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChildren;
            entryBgHorizontalLayout["entryBgLPLayout"] = entryBgLPLayout;

            /* Define Contents Layout (Counter, Inputfield) */
            entryBgContentLayout = new FluxLayout(LayoutTypes.Frame)
            {
                UnitSize = new UnitSize(OSDDefines.Entry_BgContent_W, OSDDefines.Entry_BgLayout_H),
                MinimumUnitSize = new UnitSize(OSDDefines.Entry_BgContent_W_MIN, OSDDefines.Entry_BgLayout_H),
                MaximumUnitSize = new UnitSize(OSDDefines.Entry_BgContent_W, OSDDefines.Entry_BgLayout_H)
            };
            entryBgContentLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FitToChildren;
            entryBgContentLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChildren;
            // Pushes the content down one unit from the top of the frame.
            entryBgContentLayout.LayoutParam.Padding.Top = 1;

            /* Define Input title text */
            this.titleText = new TextBox("C_TextBoxSingleLine_01")
            {
                UnitSizeHeight = OSDDefines.Entry_Count_H,
                Text = titleText,
                PointSize = Constant.T24,
                ThemeTextColorPreset = "CP_Info190",
                TextWeight = OSDDefines.TEXT_FONTFAMILY_ONE400,
                HorizontalAlign = HorizontalAlignment.Begin,
                VerticalAlign = VerticalAlignment.Center,
            };
            // The title stretches to the content frame's width, while its height stays fixed at
            // the counter height.
            this.titleText.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FitToParent;


            entryBgContentLayout["titleText"] = this.titleText;

            /* Define Vertical Flex resizing Layout (inputfield + charCount) */
            entryBgV2Layout = new FluxLayout(LayoutTypes.Linear)
            {
                UnitSizeHeight = OSDDefines.INPUTFIELD_H
            };
            entryBgV2Layout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FitToParent;
            entryBgV2Layout.LayoutParam.Rearrange = RearrangeRules.ForceToMaintainAspectRatio;
            entryBgV2Layout.LayoutParam.Align = Aligns.VCenter;
            entryBgContentLayout["entryBgV2Layout"] = entryBgV2Layout;

            entryBgHorizontalLayout["entryBgContentLayout"] = entryBgContentLayout;

            /* Define Right Pane(RP) Layout */
            entryBgRPLayout = new FluxLayout(LayoutTypes.Linear)
            {
                UnitSize = new UnitSize(OSDDefines.Entry_BgRPLayout_W, OSDDefines.Entry_BgLayout_H),
                MinimumUnitSize = new UnitSize(OSDDefines.Entry_BgRPLayout_W_MIN, OSDDefines.Entry_BgLayout_H),
                MaximumUnitSize = new UnitSize(OSDDefines.Entry_BgRPLayout_W, OSDDefines.Entry_BgLayout_H)
            };
            entryBgRPLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FitToChildren;
            entryBgRPLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChildren;

            entryBgHorizontalLayout["entryBgRPLayout"] = entryBgRPLayout;


            entryBgLayout["entryBgHorizontalLayout"] = entryBgHorizontalLayout;
            // The tree becomes visible only after RenderLayouts adds the shared layer to the
            // window.
            Add(entryBgLayout);

            RenderLayouts();
        }

        /// <summary>
        /// Creates the field and the counter and adds them to entryBgV2Layout. It refreshes layouts
        /// from the innermost outward, then raises the view, attaches the layer, focuses the field
        /// and opens the panel. The field text is set last, to initText.
        /// </summary>
        private void RenderLayouts()
        {
            Log.Start();
            RenderInputField(hintText, initText);
            RenderInputCharCounter();
            entryBgV2Layout.Add(inputField);
            entryBgV2Layout.Add(inputCharCount);
            entryBgV2Layout.UpdateLayout();
            entryBgContentLayout.Add(entryBgV2Layout);
            entryBgContentLayout.UpdateLayout();

            entryBgLayout.UpdateLayout();
            UpdateLayout();

            RaiseToTop();
            // The layer is added to the window only here; Dispose removes it.
            Tizen.NUI.Window.Instance.AddLayer(full_screen_layer);
            FocusManager.Instance.SetCurrentFocusView(inputField);
            Log.Info("inputField.ShowInputPanel()");
            inputField.ShowInputPanel();
            inputField.Text = initText;

            Log.End();
        }

        /// <summary>
        /// Forwards the panel's reported area so the entry background can grow with the panel.
        /// </summary>
        private void InputField_InputPanelAreaInfoChanged(object sender, Rectangle rectangle)
        {
            Log.Info("rectangle.Height: " + rectangle.Height.ToString());
            EntryViewSlide(rectangle);
        }

        /// <summary>
        /// Builds the entry-limit query sent to the input panel from maxTextLength. For example,
        /// with a limit of 10 the string begins
        /// "entrylimit=10&amp;action=clearall_for_voice_commit".
        /// </summary>
        private void ResetIME()
        {
            string specificDataStr = "";
            specificDataStr = string.Format("entrylimit={0}&action=clearall_for_voice_commit&caller={1}",
                maxTextLength, "com.quavilor.tv.CSSP");
            Log.Info("ResetIME send specificDataStr to ime data : " + specificDataStr);
            inputField.SendSpecificDataToInputPanel(specificDataStr);
        }

        /// <summary>
        /// Raises InputPanelShowStateChangeEvent only on a real change of state. Two "visible"
        /// notifications in a row raise the event once, and a "hidden" notification before any
        /// "visible" one raises nothing.
        /// </summary>
        private void InputField_InputPanelVisibilityChanged(object o, bool visibility)
        {
            Log.Info("Visiblity: " + visibility.ToString());

            if (visibility)
            {
                if (isIMEShow)
                {
                    Log.Info("Ime panel has in visible statue");
                    return;
                }
                isIMEShow = true;
            }
            else
            {
                if (!isIMEShow)
                {
                    Log.Info("Ime panel is not in visible statue, return");
                    return;
                }
                isIMEShow = false;
            }

            InputPanelShowStateChangeEvent?.Invoke(this, new InputPanelShowStateArgs(visibility));
        }

        /// <summary>
        /// Writes the text back to the field and shows "length/max". For example, "123" with a
        /// limit of 5 shows "3/5". Any exception, such as from a null counter, is logged and
        /// swallowed.
        /// </summary>
        private void InputField_TextChanged(object sender, string text)
        {
            Log.Start(text);

            try
            {
                int curTextLen = text.Length;
                inputField.Text = text;
                inputCharCount.Text = curTextLen.ToString() + "/" + maxTextLength.ToString();
            }
            catch (Exception e)
            {
                Log.Err(e.GetType().ToString() + " + :: " + e.Message);
            }
        }

        /// <summary>
        /// Only logs the length reported when the field hits its limit.
        /// </summary>
        private void InputField_MaxLengthReached(object sender, int currentLength)
        {
            var inputField = sender as InputFieldWide;
            Log.Info($"Text Length: {currentLength}");
        }

        /// <summary>
        /// The panel command "Clear_current_str" empties the field; every other command is only
        /// logged.
        /// </summary>
        private void InputField_InputPanelSpecificCommandReceived(object sender, string command)
        {
            Log.Info(command);

            if (command == "Clear_current_str")
            {
                inputField.Text = "";
            }
        }

        /// <summary>
        /// The confirm keys hide the view first, so subscribers run with the overlay already
        /// hidden.
        /// </summary>
        private void InputField_InputPanelKey(object sender, string keyName)
        {
            Log.Err("keyName = " + keyName);

            if (keyName == "Select" || keyName == "Return" || keyName == "KP_Enter")
            {
                /* "Enter" key value is sent by IME on DX product. manual create ek event of done */
                HideView();
                // The reported text is trimmed, but the event type below checks the untrimmed
                // length. A field of only spaces therefore reports DoneEvent with an empty
                // inputText.
                imeEntryViewArgs.inputText = inputField.Text.Trim();
                if (inputField.Text.Length == 0)
                {
                    imeEntryViewArgs.eType = InputFieldEventType.EmptyEvent;
                }
                else
                {
                    imeEntryViewArgs.eType = InputFieldEventType.DoneEvent;
                }

                ImeEntryViewEventHandler?.Invoke(this, imeEntryViewArgs);
            }
            else if (keyName == "Cancel" || keyName == "XF86Back")
            {
                HideView();
                imeEntryViewArgs.inputText = "";
                imeEntryViewArgs.eType = InputFieldEventType.CancelEvent;
                ImeEntryViewEventHandler?.Invoke(this, imeEntryViewArgs);
            }

        }

        /// <summary>
        /// Opens the panel, with the postal-code and floating-UI options, only if it is not already
        /// marked visible. The field is recorded as the last focused object either way.
        /// </summary>
        private void InputField_OnFocusGained(object sender, EventArgs e)
        {
            Log.Info("");
            if (!isIMEShow)
            {
                inputField.SendSpecificDataToInputPanel("action=postal_code" + "&" + "action=floating_ui");
                inputField.ShowInputPanel();
            }

            lastFocusObj = inputField;
        }

        /// <summary>
        /// Switches the title's OverflowOption between two values depending on whether the field
        /// has focus. The change is made only when both the field and the title exist, and the
        /// title is then relaid out.
        /// </summary>
        private void InputField_OnFocusChanged(object sender, bool isFocused)
        {
            Log.Start("[InputField isFocused = ] " + isFocused.ToString());
            if (isFocused)
            {
                if (null != inputField && null != titleText)
                {
                    titleText.OverflowOption = 5;
                }
            }
            else
            {
                if (null != inputField && null != titleText)
                {
                    titleText.OverflowOption = 1;
                }
            }
            titleText?.UpdateLayout();

        }

        /// <summary>
        /// Always returns false, so key events on the field are never consumed here.
        /// </summary>
        private bool InputField_KeyEvent(object source, KeyEventArgs e)
        {
            Log.Info("");

            if (e.Key.State == Key.StateType.Down)
            {
                if (e.Key.KeyPressedName == "Up")
                {

                }
            }
            return false;
        }

        /// <summary>
        /// Consumes the Back and rotate-panel keys without any action, and reopens the input panel
        /// on Return. Other keys and key-up events are left unhandled.
        /// </summary>
        private bool OnKeyEvent(object o, KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down)
            {
                Log.Info("OnKeyEvent, key name: " + e.Key.KeyPressedName);
                switch (e.Key.KeyPressedName)
                {
                    case "XF86Back":
                        return true;

                    case "Return":
                        inputField.ShowInputPanel();
                        return true;

                    case "XF86KeyRotatePanel":
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Adds one eighth of the panel height, using integer division, to the base height. For
        /// example, a 400-unit panel adds 50, and a 7-unit panel adds 0. This replaces any height
        /// set by the last rotation.
        /// </summary>
        public void EntryViewSlide(Rectangle rectangle)
        {
            int height = rectangle.Height;
            Log.Info("Entry view slide: " + height.ToString());
            this.entryBgLayout.UnitSizeHeight = OSDDefines.Entry_BgLayout_H + height / 8;
            UpdateLayout();
        }

        /// <summary>
        /// Checks the rectangle against a fixed 1920x1080 screen and returns true when Y lies
        /// outside 0..1080 or X lies outside 0..1920. For example, X=0 and Y=600 gives false, while
        /// X=-5 gives true.
        /// </summary>
        private bool IsPortraitMode(Rectangle rectangle)
        {
            Log.Start();

            int screenHeight = 1080;
            int screenWidth = 1920;

            int areaHeight = rectangle.Y;
            int areaX = rectangle.X;

            return !(screenHeight >= areaHeight && 0 <= areaHeight
                   && screenWidth >= areaX) || 0 > areaX;
        }

        /// <summary>
        /// Configures the field from the current imeType and maxTextLength. It turns off automatic
        /// panel opening, so the panel opens only through the explicit ShowInputPanel calls in this
        /// class.
        /// </summary>
        private void RenderInputField(string hintText, string initText)
        {
            Log.Start();

            inputField = new InputFieldWide("C_InputFieldW_01");
            inputField.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fixed;
            inputField.InputMethodType = this.imeType;
            inputField.UnitSize = new UnitSize(OSDDefines.INPUTFIELD_W, OSDDefines.INPUTFIELD_H);
            inputField.MinimumUnitSize = new UnitSize(OSDDefines.INPUTFIELD_W_MIN, OSDDefines.INPUTFIELD_H);
            inputField.MaximumUnitSize = new UnitSize(OSDDefines.INPUTFIELD_W, OSDDefines.INPUTFIELD_H);
            inputField.AutoCapitalType = InputBox.AutoCapitalTypes.Sentence;
            inputField.HintText = hintText;
            inputField.PivotPoint = Tizen.NUI.PivotPoint.CenterLeft;
            inputField.Focusable = true;
            // Relies on RenderView having set maxTextLength first; otherwise the limit would be 0.
            inputField.MaximumInputtedTextLength = maxTextLength;
            inputField.EnableChangeStateFromFocusedToSelectedAutomatically = true;
            inputField.StateEnableAutoInputPanel = false;
            inputField.TextPredictionEnabled = false; //[W]Remove suggestion by text input
            // Pins the Selected-state scale at 1.0 on all three axes.
            inputField.UpdateStateProperty(StateUtility.Selected, "Scale", new Vector3(1.00f, 1.00f, 1.0f));
            inputField.Name = "C_InputFieldW_01";
            // Each inner element is checked for null because GetElement may not find it. When
            // found, the element stops inheriting scale from the field.
            if (inputField.GetElement("UIPlate") != null)
            {
                ((View)inputField.GetElement("UIPlate")).InheritScale = false;
            }
            if (inputField.GetElement("InputBox") != null)
            {
                ((View)inputField.GetElement("InputBox")).InheritScale = false;
            }
            inputField.InputPanelAreaInfoChanged += InputField_InputPanelAreaInfoChanged;
            inputField.InputPanelVisibilityChanged += InputField_InputPanelVisibilityChanged;
            inputField.TextChanged += InputField_TextChanged;
            inputField.InputPanelSpecificCommandReceived += InputField_InputPanelSpecificCommandReceived;
            inputField.MaxLengthReached += InputField_MaxLengthReached;
            inputField.InputPanelKey += InputField_InputPanelKey;
            inputField.KeyEvent += InputField_KeyEvent;
            inputField.FocusGained += InputField_OnFocusGained;
            inputField.FocusChanged += InputField_OnFocusChanged;
        }

        /// <summary>
        /// The counter starts at "0/max" and is then updated by InputField_TextChanged.
        /// </summary>
        private void RenderInputCharCounter()
        {
            Log.Start();

            inputCharCount = new TextBox("C_TextBoxSingleLine_01")
            {
                Text = "0/" + maxTextLength.ToString(),
                UnitSizeHeight = OSDDefines.Entry_Count_H,
                MinimumUnitSize = new UnitSize(OSDDefines.Entry_Count_W, OSDDefines.Entry_Count_H),
                MaximumUnitSize = new UnitSize(OSDDefines.Entry_Count_W, OSDDefines.Entry_Count_H),
                PointSize = Constant.T24,
                ThemeTextColorPreset = "CP_Info180",
                TextWeight = OSDDefines.TEXT_FONTFAMILY_ONE400,
                Opacity = 0.6f,
                HorizontalAlign = HorizontalAlignment.Begin,
                VerticalAlign = VerticalAlignment.Bottom
            };
            // The counter takes its natural width, while its min and max sizes bound it to
            // Entry_Count_W.
            inputCharCount.LayoutParam.WidthResizePolicy = ResizePolicyTypes.UseNaturalSize;
        }

        /// <summary>
        /// On every disposal, this hides the view, drops the focus-lost registration, removes the
        /// shared layer and unhooks this view's own key and rotation handlers. Explicit disposal
        /// also clears external subscribers, closes the panel, unhooks the nine field handlers and
        /// disposes the layout tree.
        /// </summary>
        protected override void Dispose(DisposeTypes type)
        {
            Log.Start();
            IsEntryShow = false;

            Hide();
            PartialView.RemoveFocusLostEvent(this);
            Tizen.NUI.Window.Instance.RemoveLayer(full_screen_layer);

            if (type == DisposeTypes.Explicit)
            {
                Log.Info("remove widget");
                InputPanelShowStateChangeEvent = null;
                ImeEntryViewEventHandler = null;
                if (null != inputField)
                {
                    inputField.HideInputPanel();
                    inputField.InputPanelAreaInfoChanged -= InputField_InputPanelAreaInfoChanged;
                    inputField.InputPanelVisibilityChanged -= InputField_InputPanelVisibilityChanged;
                    inputField.TextChanged -= InputField_TextChanged;
                    inputField.InputPanelSpecificCommandReceived -= InputField_InputPanelSpecificCommandReceived;
                    inputField.MaxLengthReached -= InputField_MaxLengthReached;
                    inputField.InputPanelKey -= InputField_InputPanelKey;
                    inputField.KeyEvent -= InputField_KeyEvent;
                    inputField.FocusGained -= InputField_OnFocusGained;
                    inputField.FocusChanged -= InputField_OnFocusChanged;
                }
                // Disposing the outer frame takes its nested panes, title, field and counter with
                // it as its children.
                entryBgLayout.Dispose();
                entryBgLayout = null;
            }

            KeyEvent -= OnKeyEvent;
            AngleChangeEventHandler -= OnAngleChangeEvent;
            // Detaches this view from the window's default layer before the base disposal runs.
            Window.Instance.GetDefaultLayer().Remove(this);
            base.Dispose(type);
            Log.End();
        }
    }
}
