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
    }

    public partial class FluxLayoutParam
    {
        public float Weight { get; set; }
    }
}

namespace Tizen.TV.FLUX.Component
{
    /// <summary>Point sizes of the toolkit's text styles.</summary>
    public static partial class Constant
    {
        public const int T20 = 20;
        public const int T60 = 60;
    }

    /// <summary>
    /// The toolkit's start and end. While it is initialised, keys move the focus the way its layouts place their
    /// items, where the code set no neighbour: a FLOW layout sets its items in a row (Left, Right), a LINEAR one
    /// stacks them (Up, Down), in the order they were added (whatever RaiseToTop does). A key goes to the first
    /// focusable view shown in the next (or previous) item of the nearest layout that runs that way; where there
    /// is none, the host's own rule applies. A new run of the host starts with it cleaned up.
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
            if (!IsInitialized || e.ProposedView != null)
            {
                return e.ProposedView;
            }
            bool across = e.Direction == View.FocusDirection.Left || e.Direction == View.FocusDirection.Right;
            int step = e.Direction == View.FocusDirection.Right || e.Direction == View.FocusDirection.Down ? 1 : -1;
            for (View item = e.CurrentView; item?.Parent != null; item = item.Parent)
            {
                if (item.Parent is Layout layout && (layout.LayoutType == LayoutTypes.FLOW ? across : layout.LayoutType == LayoutTypes.LINEAR && !across))
                {
                    var items = new global::System.Collections.Generic.List<View>(layout.Items);
                    for (int i = items.IndexOf(item) + step; i >= 0 && i < items.Count; i += step)
                    {
                        View next = FirstFocusable(items[i]);
                        if (next != null)
                        {
                            return next;
                        }
                    }
                }
            }
            return null;
        }

        private static View FirstFocusable(View view)
        {
            if (!view.IsOnScreen())
            {
                return null;
            }
            if (view.Focusable)
            {
                return view;
            }
            foreach (View child in view is Layout layout ? layout.Items : view.Children)
            {
                View focusable = FirstFocusable(child);
                if (focusable != null)
                {
                    return focusable;
                }
            }
            return null;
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

        public bool MultiLine { get; set; }

        protected override void Dispose(DisposeTypes type)
        {
            disposed = true;
            base.Dispose(type);
        }
    }

    /// <summary>A button with a text: Return on it reaches OnKeyEvent, which a button type overrides.</summary>
    public partial class ButtonBasicText
    {
        public override string DumpText => Text + (Disabled ? " (disabled)" : "");

        public override bool OnKey(Key key) => OnKeyEvent(this, new View.KeyEventArgs { Key = key });

        protected virtual bool OnKeyEvent(object sender, View.KeyEventArgs e) => false;
    }

    /// <summary>A one-line tile: a main text, a check box, and its parts by name (a sub text and an image).</summary>
    public partial class TextTileSingleLine
    {
        public string MainText { get; set; }

        public bool CheckBoxVisibility { get; set; }

        public bool Checked { get; set; }

        protected override Component CreateElement(string name) => name == "SubText1" ? new TextBox() : name == "MainImage" ? new ImageBox() : name == "ComponentArea" ? new Layout() : null;

        public override string DumpText => MainText + (CheckBoxVisibility ? (Checked ? " [x]" : " [ ]") : "");
    }
}
