// Stand-in for the FLUX UI toolkit's tiles and controls (Tizen.TV.FLUX.Component) that the Apps tab tiles
// use: views that keep their properties and children. A tile's parts (GetElement) are made on first use;
// a card's parts come from its registered preset, added by path. Nothing is drawn; `dump` shows the texts.
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    public enum UnitCornerRadiusSizeTypes { Small, Medium, Large, PIXEL_5_6, PIXEL_8_9 }

    public partial class Component
    {
        readonly Dictionary<string, Component> elements = new Dictionary<string, Component>();

        public Dictionary<string, bool> InputEnabler { get; } = new Dictionary<string, bool>();
        public string ThemeBackgroundColorPreset { get; set; }
        public bool RoundCornerEnabled { get; set; }
        public ThemeColorCollection ThemeColor { get; } = new ThemeColorCollection();

        /// <summary>The part of this control with that name (or preset path), made on first use.</summary>
        public Component GetElement(string name)
        {
            if (!elements.TryGetValue(name, out Component element) && (element = CreateElement(name)) != null)
            {
                element.Name = name;
                elements[name] = element;
                Add(element);
            }
            return element ?? FindElement(this, name) as Component;
        }

        protected virtual Component CreateElement(string name) => null;

        internal void SetElement(string name, Component element) => elements[name] = element;
    }

    public partial class ThemeColorInfo
    {
        public string ColorChip { get; set; }
    }

    /// <summary>A tile: an image with a main text and a sub text, and its named parts.</summary>
    public partial class ImageTileBase : Component
    {
        public ImageTileBase(string style = null) : base(style) { }

        public string MainText { get; set; }
        public string SubText1 { get; set; }
        private string mainImage;

        /// <summary>The main image: a new one loads on its own and reports once it is done (it fails where its file is not there).</summary>
        public string MainImageResourceURL
        {
            get => mainImage;
            set
            {
                if (value == mainImage) return;
                mainImage = value;
                bool failed = !global::System.IO.File.Exists(value);
                if (!string.IsNullOrEmpty(value)) Platform.Host.Post(() => MainImageReceivedLoadingState?.Invoke(this, failed ? ImageBox.LoadingStatusTypes.COMPLETED_FAILURE : ImageBox.LoadingStatusTypes.COMPLETED));
            }
        }
        public event EventHandler<ImageBox.LoadingStatusTypes> MainImageReceivedLoadingState;
        public string SubImageResourceURL { get; set; }
        public bool CheckBoxVisibility { get; set; }
        public List<string> InfoTrayResourceURLList { get; set; }

        /// <summary>The texts, then the info tray's badges by file name.</summary>
        public override string DumpText => (MainText ?? MainImageResourceURL) + (string.IsNullOrEmpty(SubText1) ? "" : " | " + SubText1)
            + (InfoTrayResourceURLList?.Count > 0 ? " [" + string.Join(" ", InfoTrayResourceURLList.ConvertAll(global::System.IO.Path.GetFileName)) + "]" : "");

        protected override Component CreateElement(string name)
        {
            switch (name)
            {
                case "MainInfo":
                case "TextTile":
                    return new TextTileDoubleLine();
                case "AdditionalInfo2":
                    return new ImageTileBasic("");
                default:
                    return new Layout();
            }
        }
    }

    public partial class ImageTileBottom : ImageTileBase
    {
        public ImageTileBottom(string preset) : base(preset) { }
    }

    public partial class ImageTileBasic : ImageTileBase
    {
        public ImageTileBasic(string preset = null) : base(preset) { }

        public void Attach(View view) => Add(view);
    }

    public partial class TextTileDoubleLine : Component
    {
        protected override Component CreateElement(string name) => name == "MainImage" ? new ImageBox() : new Layout();
    }

    public partial class ImageBox
    {
        public enum ScaleTypes { CenterCrop, FitCenter, FitIgnoreRatio, Fill, FitXY, CENTER, FIT }

        readonly Dictionary<string, object> stateProperties = new Dictionary<string, object>();

        public string ResourceUrl { get; set; }
        public ScaleTypes ScaleType { get; set; }
        public UnitCornerRadiusSizeTypes UnitCornerRadiusSizeType { get; set; }

        public void UpdateStateProperty(string state, string property, object value) => stateProperties[state + "." + property] = value;
    }

    /// <summary>An animated image: frames from a JSON file, played between a first and a last frame.</summary>
    public partial class FrameImageBox : Component
    {
        public enum ScaleTypes { FitCenter, FitIgnoreRatio }
        public enum EndActions { Cancel, Stop, Hide }

        public FrameImageBox() { }

        public string JsonFilePath { get; set; }
        public bool SynchronousLoading { get; set; }
        public int LoopCount { get; set; }
        public ScaleTypes ScaleType { get; set; }
        public int TotalFrameCount => 61;
        public int CurrentFrame { get; private set; }
        public int MinFrame { get; private set; }
        public int MaxFrame { get; private set; }

        public void SetMinandMaxFrame(int min, int max, bool play)
        {
            MinFrame = min;
            MaxFrame = max;
            CurrentFrame = min;
            if (play) Play();
        }

        /// <summary>Animations end at once: the last frame shows, and a box hidden by Stop shows again.</summary>
        public void Play()
        {
            CurrentFrame = MaxFrame;
            Show();
        }

        public void Stop(EndActions action)
        {
            CurrentFrame = MinFrame;
            if (action == EndActions.Hide) Hide();
        }
    }

    public partial class RoundedCard : Component
    {
        /// <summary>Builds the card's parts from the preset registered under that name.</summary>
        public RoundedCard(string preset, int type)
        {
            if (PresetManager.Presets.TryGetValue(preset, out Type presetType))
            {
                ((CardPresetBase)Activator.CreateInstance(presetType)).BuildInto(this);
            }
        }
    }

    /// <summary>A card preset: the card's parts by path ("1-2-1" sits in "1-2").</summary>
    public partial class CardPresetBase
    {
        readonly List<KeyValuePair<string, Component>> tree = new List<KeyValuePair<string, Component>>();

        public void AddToElementTree(string path, Component component) => tree.Add(new KeyValuePair<string, Component>(path, component));

        public void AddToElementTree(string path, Component component, string parentPath)
        {
            AddToElementTree(path, component);
        }

        internal void BuildInto(Component card)
        {
            foreach (var part in tree)
            {
                int cut = part.Key.LastIndexOf('-');
                Component parent = cut > 0 ? card.GetElement(part.Key.Substring(0, cut)) ?? card : card;
                part.Value.Name = part.Key;
                card.SetElement(part.Key, part.Value);
                parent.Add(part.Value);
            }
        }
    }

    public static partial class PresetManager
    {
        internal static readonly Dictionary<string, Type> Presets = new Dictionary<string, Type>();

        public static void RegisterPreset(string name, Type presetType) => Presets[name] = presetType;
    }

    public static partial class StateUtility
    {
        public const string Basic = "Basic";
        public const string Pressed = "Pressed";
    }

    public static partial class Constant
    {
        public const int T16 = 16, T24 = 24, T32 = 32;
    }

    public partial class ProgressCircle : Component
    {
        public ProgressCircle(string preset = null) : base(preset) { }

        public float CurrentValue { get; set; }
        public string CurrentValueText { get; set; }
        public override string DumpText => CurrentValueText;
    }

    public partial class ButtonBasicText
    {
        public void SetFocus() => FocusManager.Instance.SetCurrentFocusView(this);

        public void KillFocus()
        {
            if (HasFocus()) FocusManager.Instance.ClearFocus();
        }
    }

    public partial class TextBox
    {
        public HorizontalAlignment HorizontalAlign { get; set; }
        public VerticalAlignment VerticalAlign { get; set; }
    }

    public partial class LayoutPadding
    {
        public float Left { get; set; }
        public float Right { get; set; }
        public float Top { get; set; }
        public float Bottom { get; set; }
    }
}

namespace Tizen.TV.FLUX
{
    public partial class FluxLayoutParam
    {
        public Tizen.TV.FLUX.Component.LayoutPadding Padding { get; set; } = new Tizen.TV.FLUX.Component.LayoutPadding();
    }
}

namespace Tizen.NUI
{
    public partial class Position
    {
        public static Position PivotPointCenter => new Position(0.5f, 0.5f, 0.5f);
        public static Position ParentOriginCenter => new Position(0.5f, 0.5f, 0.5f);
    }
}

namespace Tizen.TV.FLUX.Component
{
    public partial class TextTileDoubleLine
    {
        public bool MainImageStrokeEnabled { get; set; }
    }
}
