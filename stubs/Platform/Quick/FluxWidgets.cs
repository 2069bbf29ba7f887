// Stand-in for the FLUX toolkit's basic widgets (Tizen.TV.FLUX.Component: ButtonBase, TextBox, ImageBox,
// FrameImageBox, UIPlate, Utility, Constant, StateUtility) and unit sizes of FluxView: they keep their values and
// draw nothing; `dump` shows a text box's text and an image's path.
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.TV.UIFW.UIConfig.Element;

namespace Tizen.TV.FLUX
{
    public partial class FluxView
    {
        public float UnitSizeWidth
        {
            get => UnitSize.Width;
            set => UnitSize = new UnitSize(value, UnitSize.Height);
        }

        public float UnitSizeHeight
        {
            get => UnitSize.Height;
            set => UnitSize = new UnitSize(UnitSize.Width, value);
        }
    }
}

namespace Tizen.TV.FLUX.Component
{
    public partial class RootLayout
    {
        public RootLayout(Layer layer, LayoutTypes type) : this(layer)
        {
            LayoutType = type;
        }
    }

    public enum CapsuleTypes
    {
        None,
        LevelUp,
    }

    public static partial class StateUtility
    {
        public const string StateAll = "StateAll";
        public const string NormalFocused = "NormalFocused";
    }

    public static partial class Constant
    {
        public const float T28 = 28;
    }

    public static partial class Utility
    {
        /// <summary>0xRRGGBB and an alpha of 0 to 1.</summary>
        public static Color Hex2Color(int rgb, float alpha) =>
            new Color(((rgb >> 16) & 0xFF) / 255f, ((rgb >> 8) & 0xFF) / 255f, (rgb & 0xFF) / 255f, alpha);
    }

    /// <summary>Property values of a widget by state name ("NormalFocused", ...).</summary>
    public partial class ComponentState
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public void ChangeStatePropertyValue(string state, string property, object value) => values[state + "/" + property] = value;
    }

    /// <summary>The plate drawn behind a widget.</summary>
    public partial class UIPlate : Component
    {
        public ThemeColorSet ThemeColor { get; } = new ThemeColorSet();

        public ComponentState State { get; } = new ComponentState();

        public void UpdateStateProperty(string state, string property, object value) => State.ChangeStatePropertyValue(state, property, value);
    }

    public partial class ButtonBase : Component
    {
        private readonly UIPlate background = new UIPlate();

        public ButtonBase(string preset = null, string name = null)
        {
            Name = name;
            Focusable = true;
        }

        public ButtonBase(string preset, string name, CapsuleTypes capsuleType) : this(preset, name) { }

        public ComponentState State { get; } = new ComponentState();

        /// <summary>The widget's named part; "Background" is its plate.</summary>
        public object GetElement(string name) => name == "Background" ? background : null;
    }

    public partial class TextBox : Component
    {
        public TextBox(string preset = null) { }

        public string Text { get; set; }

        public int OverflowOption { get; set; }

        public float PointSize { get; set; }

        public string TextWeight { get; set; }

        public HorizontalAlignment HorizontalAlign { get; set; }

        public VerticalAlignment VerticalAlign { get; set; }

        public ThemeColorSet ThemeColor { get; } = new ThemeColorSet();

        public override string DumpText => Text;
    }

    public partial class ImageBox : Component
    {
        public ImageBox() { }

        public ImageBox(string preset) { }

        public string ResourceUrl { get; set; }

        public override string DumpText => ResourceUrl;
    }

    /// <summary>A frame animation from a JSON file; playing draws nothing.</summary>
    public partial class FrameImageBox : Component
    {
        public string JsonFilePath { get; set; }

        public int LoopCount { get; set; }

        public bool IsPlaying { get; private set; }

        public void Play() => IsPlaying = true;

        public void Stop() => IsPlaying = false;

        public override string DumpText => JsonFilePath;
    }
}

namespace Tizen.TV.UIFW.UIConfig.Element
{
    /// <summary>A widget's theme colours by role name, each a colour-chip name.</summary>
    public partial class ThemeColorSet
    {
        private readonly Dictionary<string, ThemeColorItem> items = new Dictionary<string, ThemeColorItem>();

        public ThemeColorItem this[string role] => items.TryGetValue(role, out ThemeColorItem item) ? item : items[role] = new ThemeColorItem();
    }

    public partial class ThemeColorItem
    {
        public string ColorChip { get; set; }
    }
}

namespace Tizen.TV.FLUX
{
    public partial class FluxLayoutParam
    {
        public int Priority { get; set; }
    }
}

namespace Tizen.TV.FLUX.Component
{
    /// <summary>The toolkit's start: the stand-in has nothing to load.</summary>
    public static partial class ComponentEntry
    {
        public static void Initialize() { }
    }
}
