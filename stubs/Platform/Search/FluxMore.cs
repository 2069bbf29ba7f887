// Stand-in for the rest of the FLUX toolkit that the search plug-in uses (Tizen.TV.FLUX, Tizen.TV.FLUX.Component):
// colour presets, the input field and its keyboard, the image tile, text sizes, units, the input device and the
// window's position. Values are kept; the input field's text change and its keyboard's commands are raised when a
// program or the host acts (the host loop's `type TEXT` types into the focused input field); nothing is drawn.
using System;
using System.Collections.Generic;
using Platform;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX
{
    public partial class DisplayMetrics
    {
        public static DisplayMetrics Instance { get; } = new DisplayMetrics();

        /// <summary>A FLUX unit is 8 pixels of a 1920 x 1080 screen.</summary>
        public int PixelToUnit(int pixel) => pixel / 8;

        public int UnitToPixel(int unit) => unit * 8;
    }

    public static partial class TVWindow
    {
        public static UnitPosition GetWindowUnitPosition(Window window) => new UnitPosition(0, 0);
    }

    public partial class InputDeviceManager
    {
        public static InputDeviceManager Instance { get; } = new InputDeviceManager();

        /// <summary>The focus highlight shows while the remote control is the last input device.</summary>
        public bool FocusEffectEnabled { get; set; } = true;
    }
}

namespace Tizen.NUI
{
}

namespace Tizen.TV.UIFW.UIConfig
{
    public partial class ColorChipTable
    {
        public static ColorChipTable Instance { get; } = new ColorChipTable();

        public string CustomTable { get; private set; }

        public void UpdateColorChipTable(string table) => CustomTable = table;
    }
}

namespace Tizen.TV.FLUX.Component
{
    public static partial class StateUtility
    {
        public const string NormalPressed = "NormalPressed";
        public const string NormalFocusedPressed = "NormalFocusedPressed";
        public const string NormalChecked = "NormalChecked";
        public const string NormalFocusedChecked = "NormalFocusedChecked";
        public const string SelectedFocused = "SelectedFocused";
        public const string SelectedChecked = "SelectedChecked";
        public const string SelectedFocusedChecked = "SelectedFocusedChecked";
        public const string DisabledFocused = "DisabledFocused";
        public const string DisabledChecked = "DisabledChecked";
        public const string DisabledFocusedChecked = "DisabledFocusedChecked";
    }

    /// <summary>A named set of colour chips, one a state.</summary>
    public partial class ColorPreset
    {
        public Dictionary<string, string> ColorPresetSet { get; } = new Dictionary<string, string>();
    }

    public static partial class ColorPresetManager
    {
        private static readonly Dictionary<string, ColorPreset> presets = new Dictionary<string, ColorPreset>();

        public static void RegisterColorPreset(string name, ColorPreset preset) => presets[name] = preset;
    }

    /// <summary>Text sizes of the toolkit's type scale.</summary>
    public static partial class Constant
    {
        public const float T36 = 36;
        public const float T40 = 40;
    }

    /// <summary>The text overflow options (TextBox.OverflowOption takes them as numbers).</summary>
    public static partial class OverflowOptionTypes
    {
        public const int WrapWithoutEllipsis = 2;
        public const int WrapWithEllipsis = 3;
    }

    public static partial class TextBoxOverFlow
    {
        public const int MarqueeForever = 4;
    }

    public static partial class OverflowOptions
    {
        public const int ALWAYS_MARQUEE = 4;
    }

    public partial class ImageBox
    {
        public partial class ResourceReadyEventArgs
        {
        }
    }

    public partial class ButtonBasicIcon
    {
        private bool disabled;

        /// <summary>A button that is enabled takes the focus.</summary>
        public bool Disabled
        {
            get => disabled;
            set { disabled = value; Focusable |= !value; }
        }
    }

    public partial class LayoutItemParam : FluxLayoutParam
    {
    }

    /// <summary>The icons shown on a tile (lock ...).</summary>
    public partial class InfoTray : Component
    {
    }

    public partial class Component
    {
        /// <summary>Executes the component (as Return on it does), for the components that raise it themselves.</summary>
        protected void RaiseExecute() => Execute?.Invoke(this, new ExecuteEventArgs());

        public bool DefaultFocusMotionEnabled { get; set; } = true;

        public bool DefaultSelectMotionEnabled { get; set; } = true;

        public Tooltip AttachedTooltip { get; private set; }

        public void AttachTooltip(Tooltip tooltip, Tooltip.ArrowImagePosition position) => AttachedTooltip = tooltip;
    }

    /// <summary>The picture tile: its main image, the icons of its info tray and its title.</summary>
    public partial class ImageTileBasic
    {
        public List<string> InfoTrayResourceURLList { get; set; } = new List<string>();


        public override string DumpText => Text;
    }

    /// <summary>The text box inside an input field, and its keyboard settings.</summary>
    public partial class InputBox : Component
    {
        public bool Ellipsis { get; set; }

        public enum AutoCapitalTypes
        {
            None,
            Word,
            Sentence,
            AllCharacter,
        }

        [Flags]
        public enum InputPanelMetaKey
        {
            None = 0,
            Prev = 1,
            Next = 2,
        }
    }

    /// <summary>
    /// The keyword field: its text (Text), hint, on-screen keyboard (shown, hidden, its commands) and length
    /// limit. Typing (the host loop's `type TEXT` into the focused field) sets the text and raises TextChanged;
    /// a key of the on-screen keyboard (`ime Select`, `ime Cancel`) raises InputPanelKey, a command of its own
    /// (`ime command Clear_current_str`, `ime command IME_F34`) InputPanelSpecificCommandReceived.
    /// </summary>
    public partial class InputFieldWide : Component
    {
        static InputFieldWide()
        {
            Host.Commands["type"] = words =>
            {
                if (FocusManager.Instance.GetCurrentFocusView() is InputFieldWide field)
                {
                    field.InputText(string.Join(" ", words));
                }
            };
            Host.Commands["ime"] = words =>
            {
                if (FocusManager.Instance.GetCurrentFocusView() is InputFieldWide field && words.Length > 0)
                {
                    if (words[0] == "command" && words.Length > 1) field.InputPanelSpecificCommandReceived?.Invoke(field, words[1]);
                    else field.InputPanelKey?.Invoke(field, words[0]);
                }
            };
        }

        public InputFieldWide() : this(null) { }

        public InputFieldWide(string style) : base(style)
        {
            Focusable = true;
            Add(new Component { Name = "UIPlate" });
            Add(new Component { Name = "InputBox" });
        }

        private string text = "";

        /// <summary>The field's text; setting another text raises TextChanged, as typing does.</summary>
        public new string Text
        {
            get => text;
            set
            {
                string newText = value ?? "";
                if (newText == text) return;
                text = newText;
                TextChanged?.Invoke(this, text);
            }
        }

        public string HintText { get; set; }

        public string IconResourceURL { get; set; }

        public UnitSize IconUnitSize { get; set; }

        public InputBox.AutoCapitalTypes AutoCapitalType { get; set; }

        public int MaximumInputtedTextLength { get; set; } = int.MaxValue;

        public bool StateEnableAutoInputPanel { get; set; }

        public bool IsInputPanelShown { get; private set; }

        public InputBox.InputMethodTypes InputMethodType { get; set; }

        public bool TextPredictionEnabled { get; set; }

        /// <summary>Where the on-screen keyboard stands while it shows.</summary>
        public event EventHandler<Rectangle> InputPanelAreaInfoChanged;

        public InputBox.InputPanelMetaKey EnabledMetaKeys { get; private set; }

        /// <summary>The new text.</summary>
        public event EventHandler<string> TextChanged;

        /// <summary>The text's length when it reached the limit.</summary>
        public event EventHandler<int> MaxLengthReached;

        public event EventHandler<bool> FocusChanged;

        public event EventHandler<bool> InputPanelVisibilityChanged;

        public event EventHandler<string> InputPanelKey;

        public event EventHandler<string> InputPanelSpecificCommandReceived;

        public override string DumpText => string.IsNullOrEmpty(Text) ? HintText : Text;

        public override void OnFocusGained() => FocusChanged?.Invoke(this, true);

        public override void OnFocusLost() => FocusChanged?.Invoke(this, false);

        /// <summary>While the on-screen keyboard shows, letter and digit keys type into the text, BackSpace deletes, and
        /// Return or XF86Back are the keyboard's own keys. Otherwise Return executes the field when the key is released;
        /// the key's handlers see it first.</summary>
        public override bool OnKey(Key key)
        {
            if (IsInputPanelShown && key.DeviceName != "ime")
            {
                if (key.State != Key.StateType.Down) return true;
                string name = key.KeyPressedName;
                if (name == "Return" || name == "KP_Enter" || name == "Select") InputPanelKey?.Invoke(this, name);
                else if (name == "XF86Back" || name == "Cancel") InputPanelKey?.Invoke(this, "Cancel");
                else if (name == "BackSpace") { if (Text.Length > 0) Text = Text.Substring(0, Text.Length - 1); }
                else if (name.Length == 1 || name.StartsWith("KP_") && name.Length == 4)
                {
                    if (Text.Length >= MaximumInputtedTextLength) MaxLengthReached?.Invoke(this, Text.Length);
                    else Text += name.Substring(name.Length - 1);
                }
                return true;
            }
            if (key.State == Key.StateType.Up && key.KeyPressedName == "Return")
            {
                RaiseExecute();
            }
            return false;
        }

        private void InputText(string text)
        {
            if (text.Length > MaximumInputtedTextLength)
            {
                text = text.Substring(0, MaximumInputtedTextLength);
                MaxLengthReached?.Invoke(this, MaximumInputtedTextLength);
            }
            Text = text;
        }

        /// <summary>Shows the on-screen keyboard; the visibility event fires when it changes.</summary>
        public void ShowInputPanel()
        {
            if (IsInputPanelShown) return;
            IsInputPanelShown = true;
            InputPanelAreaInfoChanged?.Invoke(this, new Rectangle(0, 600, 1920, 480));
            InputPanelVisibilityChanged?.Invoke(this, true);
        }

        public void HideInputPanel()
        {
            if (!IsInputPanelShown) return;
            IsInputPanelShown = false;
            InputPanelVisibilityChanged?.Invoke(this, false);
        }

        public void EnableMetaKeyAtInputPanel(bool enable, InputBox.InputPanelMetaKey keys) =>
            EnabledMetaKeys = enable ? EnabledMetaKeys | keys : EnabledMetaKeys & ~keys;

        /// <summary>Data for the on-screen keyboard (its suggestions ...); there is no keyboard here to show them.</summary>
        public void SendSpecificDataToInputPanel(string data) => Host.Log("I", "IME", "specific data " + data);
    }
}

namespace Tizen.TV.Service.Flux.SAF
{
    public enum UIType
    {
        TV,
        Mouse,
        Foreground,
        Background,
    }

    public static partial class AppContextExtension
    {
        public static UIType CurrentUIType { get; private set; }

        public static void SetUIType(UIType type) => CurrentUIType = type;
    }

    public partial class BaseCollection
    {
        public int ModelSize => DataList.Count;
    }

    public partial class SafeJsonElement
    {
        /// <summary>The object's keys and values (objects as dictionaries, arrays as lists).</summary>
        public global::System.Collections.Generic.Dictionary<string, object> ToDictionary() =>
            token is Newtonsoft.Json.Linq.JObject obj ? obj.ToObject<global::System.Collections.Generic.Dictionary<string, object>>() : new global::System.Collections.Generic.Dictionary<string, object>();

        /// <summary>Sets the key of this object to the value.</summary>
        public void Update(string key, object value)
        {
            if (token is Newtonsoft.Json.Linq.JObject obj) obj[key] = value == null ? Newtonsoft.Json.Linq.JValue.CreateNull() : Newtonsoft.Json.Linq.JToken.FromObject(value);
        }
    }
}
