// Stand-in for the FLUX toolkit's basic widgets (Tizen.TV.FLUX.Component: ButtonBase, TextBox, ImageBox,
// FrameImageBox, UIPlate, Utility, Constant, StateUtility) beyond the shared pieces, and unit sizes of FluxView:
// they keep their values and draw nothing; `dump` shows an image's path.
using System.Collections.Generic;
using Tizen.NUI;

namespace Tizen.TV.FLUX
{
    public partial class FluxView
    {
        /// <summary>A view with no width of its own that fills its parent's width (FillToParent, MATCH_PARENT) has the
        /// parent's, less the parent's padding, as the toolkit lays it out.</summary>
        public int UnitSizeWidth
        {
            get
            {
                string policy = LayoutParam?.WidthResizePolicy.ToString().ToUpperInvariant() ?? "";
                if (UnitSize.Width != 0 || !policy.Contains("PARENT") || policy.Contains("HEIGHT") || !(Parent is FluxView parent))
                {
                    return UnitSize.Width;
                }
                var padding = parent.LayoutParam?.Padding;
                return parent.UnitSizeWidth - (int)((padding?.Left ?? 0) + (padding?.Right ?? 0));
            }
            set => UnitSize = new UnitSize(value, UnitSize.Height);
        }

        public int UnitSizeHeight
        {
            get => UnitSize.Height;
            set => UnitSize = new UnitSize(UnitSize.Width, value);
        }
    }
}

namespace Tizen.TV.FLUX.Component
{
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
        public const int T28 = 28;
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
    public partial class UIPlate
    {
        public ComponentState State { get; } = new ComponentState();

        public void UpdateStateProperty(string state, string property, object value) => State.ChangeStatePropertyValue(state, property, value);
    }

    public partial class ButtonBase
    {
        public ButtonBase(string preset = null, string name = null)
        {
            Name = name;
            Focusable = true;
        }

        public ButtonBase(string preset, string name, CapsuleTypes capsuleType) : this(preset, name) { }

        public ComponentState State { get; } = new ComponentState();

        /// <summary>The widget's parts: "Background" is its plate.</summary>
        protected override Component CreateElement(string name) => name == "Background" ? new UIPlate() : null;
    }

    public partial class ImageBox
    {
        public override string DumpText => ResourceUrl;
    }

    /// <summary>A frame animation from a JSON file; playing draws nothing.</summary>
    public partial class FrameImageBox
    {
        public void Stop() => Stop(EndActions.Stop);

        public override string DumpText => JsonFilePath;
    }
}

namespace Tizen.TV.FLUX
{
    public partial class FluxLayoutParam
    {
        public int Priority { get; set; }
    }
}
