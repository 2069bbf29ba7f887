// Stand-in for the FLUX toolkit's components that 014 builds its page from (TextBox, ImageBox, ButtonBasicText,
// TextTileSingleLine, Constant, ComponentEntry, ComponentResourceLoader), the unit sizes and layout parameters
// they take, and the focus moves of the toolkit's layouts. Properties keep their values; a button raises its key
// handler; nothing is drawn.
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX
{
    public partial class FluxView
    {
        public UnitSize MaximumUnitSize { get; set; }

        public int UnitSizeHeight { get => UnitSize.Height; set => UnitSize = new UnitSize(UnitSize.Width, value); }
    }

    public partial class FluxLayoutParam
    {
        public float Weight { get; set; }

        public LayoutPadding Padding { get; } = new LayoutPadding();
    }

    /// <summary>The space inside a layout's edges, in units.</summary>
    public partial class LayoutPadding
    {
        public float Left { get; set; }

        public float Right { get; set; }

        public float Top { get; set; }

        public float Bottom { get; set; }
    }
}

namespace Tizen.TV.FLUX.Component
{
    /// <summary>Point sizes of the toolkit's text styles.</summary>
    public static partial class Constant
    {
        public const int T20 = 20;
        public const int T28 = 28;
        public const int T32 = 32;
        public const int T60 = 60;
    }

    /// <summary>
    /// The toolkit's start and end. While it is initialised, it moves the focus the way its layouts place their
    /// items: where the code set no neighbour, a key moves to the previous (Left, Up) or next (Right, Down)
    /// focusable view shown, in the order the layouts hold their items (the order they were added, whatever
    /// RaiseToTop does). A new run of the host starts with it cleaned up.
    /// </summary>
    public static partial class ComponentEntry
    {
        static ComponentEntry()
        {
            FocusManager.Instance.PreFocusChange += NextInLayout;
            Platform.Host.ResetHooks += () =>
            {
                CleanUp();
                FocusManager.Instance.PreFocusChange += NextInLayout;
            };
        }

        private static View NextInLayout(object sender, FocusManager.PreFocusChangeEventArgs e)
        {
            if (!IsInitialized || e.ProposedView != null || e.CurrentView == null)
            {
                return e.ProposedView;
            }
            var order = new global::System.Collections.Generic.List<View>();
            foreach (Layer layer in Window.Instance.Layers)
            {
                foreach (View view in layer.Children)
                {
                    Collect(view, order);
                }
            }
            int i = order.IndexOf(e.CurrentView);
            if (i < 0)
            {
                return null;
            }
            i += e.Direction == View.FocusDirection.Left || e.Direction == View.FocusDirection.Up ? -1 : 1;
            return i >= 0 && i < order.Count ? order[i] : null;
        }

        private static void Collect(View view, global::System.Collections.Generic.List<View> order)
        {
            if (!view.IsOnScreen())
            {
                return;
            }
            if (view.Focusable)
            {
                order.Add(view);
            }
            foreach (View child in view is Layout layout ? layout.Items : view.Children)
            {
                Collect(child, order);
            }
        }
    }

    public partial class Layout
    {
        private readonly global::System.Collections.Generic.List<View> items = new global::System.Collections.Generic.List<View>();

        /// <summary>The children in the order they were added: the order the layout places them in.</summary>
        public global::System.Collections.Generic.IEnumerable<View> Items => items.FindAll(v => v.Parent == this);

        public override void Add(View child)
        {
            base.Add(child);
            items.Remove(child);
            items.Add(child);
        }
    }

    /// <summary>The toolkit's style and string loader; the parts only import it.</summary>
    public static partial class ComponentResourceLoader
    {
    }

    public partial class TextBox
    {
        protected bool disposed;

        public HorizontalAlignment HorizontalAlign { get; set; }

        public VerticalAlignment VerticalAlign { get; set; }

        public bool MultiLine { get; set; }

        protected override void Dispose(DisposeTypes type)
        {
            disposed = true;
            base.Dispose(type);
        }
    }

    public partial class ImageBox
    {
        public string ResourceUrl { get; set; }

        public override string DumpText => ResourceUrl;
    }

    /// <summary>A button with a text: Return on it reaches OnKeyEvent, which a button type overrides.</summary>
    public partial class ButtonBasicText
    {
        public bool Disabled { get; set; }

        public override string DumpText => Text + (Disabled ? " (disabled)" : "");

        public override bool OnKey(Key key) => OnKeyEvent(this, new View.KeyEventArgs { Key = key });

        protected virtual bool OnKeyEvent(object sender, View.KeyEventArgs e) => false;
    }

    /// <summary>A one-line tile: a main text, an image, a sub text and a check box, by element name.</summary>
    public partial class TextTileSingleLine
    {
        private global::System.Collections.Generic.Dictionary<string, View> elements;

        public string MainText { get; set; }

        public bool CheckBoxVisibility { get; set; }

        public bool Checked { get; set; }

        public bool Disabled { get; set; }

        public View GetElement(string name)
        {
            elements ??= new global::System.Collections.Generic.Dictionary<string, View>
            {
                ["MainText"] = new View { Name = "MainText" },
                ["SubText1"] = new View { Name = "SubText1" },
                ["MainImage"] = new View { Name = "MainImage" },
            };
            return elements.TryGetValue(name, out View view) ? view : null;
        }

        public override string DumpText => MainText + (CheckBoxVisibility ? (Checked ? " [x]" : " [ ]") : "");
    }
}
