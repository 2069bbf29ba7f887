// Stand-in for Tizen.NUI's view tree (BaseHandle, Container, View, Layer, TextLabel, ImageView): views keep their
// properties and children in order; nothing is drawn. `dump` prints the tree, siblings in the order they would be drawn
// (Platform.Host.Dump).
using System;
using System.Collections.Generic;
using Tizen.NUI.BaseComponents;

namespace Tizen.NUI
{
    public delegate TReturnValue EventHandlerWithReturnType<TSender, TEventArgs, TReturnValue>(TSender sender, TEventArgs e);

    public partial class BaseHandle : IDisposable
    {
        public bool Disposed { get; private set; }

        public void Dispose()
        {
            if (Disposed) return;
            Dispose(DisposeTypes.Explicit);
        }

        /// <summary>Overrides clean up, then call this, which marks the handle disposed.</summary>
        protected virtual void Dispose(DisposeTypes type)
        {
            Disposed = true;
        }
    }

    public enum DisposeTypes
    {
        Explicit,
        Implicit,
    }

    public partial class Animatable : BaseHandle
    {
    }

    public partial class Container : Animatable
    {
        internal readonly List<View> children = new List<View>();

        /// <summary>The children in the order they are drawn, as `dump` lists them: RaiseToTop and LowerToBottom change
        /// only this order, not Children, the order a layout places them in.</summary>
        internal readonly List<View> drawn = new List<View>();

        public List<View> Children => children;

        public uint ChildCount => (uint)children.Count;

        public View GetChildAt(uint index) => index < children.Count ? children[(int)index] : null;

        public virtual void Add(View child)
        {
            if (child == null || child == this) return;
            child.Unparent();
            children.Add(child);
            drawn.Add(child);
            child.parent = this;
        }

        public virtual void Remove(View child)
        {
            if (child != null && children.Remove(child))
            {
                drawn.Remove(child);
                child.parent = null;
                if (FocusManager.Instance.GetCurrentFocusView() is View focused && child.Contains(focused))
                {
                    FocusManager.Instance.ClearFocus();
                }
            }
        }

        internal bool Contains(View view)
        {
            for (Container c = view; c != null; c = (c as View)?.parent)
            {
                if (c == this) return true;
            }
            return false;
        }

        protected override void Dispose(DisposeTypes type)
        {
            foreach (View child in children.ToArray())
            {
                child.Dispose();
            }
            (this as View)?.Unparent();
            base.Dispose(type);
        }
    }

    public partial class Layer : Container
    {
        public string Name { get; set; }

        public bool Visibility { get; set; } = true;

        /// <summary>
        /// These four are empty in this stub, so layers keep the order they were created in. In NUI
        /// they move the layer up or down among the window's layers.
        /// </summary>
        public void Raise() { }

        public void Lower() { }

        public void RaiseToTop() { }

        public void LowerToBottom() { }
    }

    public enum ClippingModeType
    {
        Disabled,
        ClipChildren,
        ClipToBoundingBox,
    }

    public enum ResizePolicyType
    {
        Fixed,
        UseNaturalSize,
        FillToParent,
        SizeRelativeToParent,
        SizeFixedOffsetFromParent,
        FitToChildren,
        DimensionDependency,
        UseAssignedSize,
    }

    public enum HorizontalAlignment
    {
        Begin,
        Center,
        End,
    }

    public enum VerticalAlignment
    {
        Top,
        Center,
        Bottom,
    }
}

namespace Tizen.NUI.BaseComponents
{
    public partial class View : Container
    {
        internal Container parent;
        private bool visible = true;

        public View() { }

        public string Name { get; set; }

        public bool Focusable { get; set; }

        public Position Position { get; set; } = new Position();

        public Position2D Position2D { get => new Position2D((int)Position.X, (int)Position.Y); set => Position = new Position(value.X, value.Y); }

        public float PositionY { get => Position.Y; set => Position = new Position(Position.X, value, Position.Z); }

        public Size Size { get; set; } = new Size();

        public Size2D Size2D { get => new Size2D((int)Size.Width, (int)Size.Height); set => Size = new Size(value.Width, value.Height); }

        public float SizeWidth { get => Size.Width; set => Size = new Size(value, Size.Height); }

        public float SizeHeight { get => Size.Height; set => Size = new Size(Size.Width, value); }

        public Color BackgroundColor { get; set; }

        public string BackgroundImage { get; set; }

        public float Opacity { get; set; } = 1;

        public ParentOrigin ParentOrigin { get; set; }

        public PivotPoint PivotPoint { get; set; }

        public bool PositionUsesPivotPoint { get; set; } = true;

        public ResizePolicyType WidthResizePolicy { get; set; }

        public ResizePolicyType HeightResizePolicy { get; set; }

        public ClippingModeType ClippingMode { get; set; }

        public Extents Padding { get; set; }

        public Vector3 Scale { get; set; } = new Vector3(1, 1, 1);

        public View LeftFocusableView { get; set; }

        public View RightFocusableView { get; set; }

        public View UpFocusableView { get; set; }

        public View DownFocusableView { get; set; }

        /// <summary>How the view places its children, in the order added: at their positions (none), one after another in
        /// a row or a column, or both ways (each right of and below the one before) where the stand-in does not know which.</summary>
        internal virtual Placing Places => Placing.None;

        [Flags]
        internal enum Placing
        {
            None = 0,
            Row = 1,
            Column = 2,
        }

        public bool Visibility => visible;

        public View Parent => parent as View;

        public Container GetParent() => parent;

        public virtual void Show()
        {
            visible = true;
        }

        public virtual void Hide()
        {
            visible = false;
        }

        public void Unparent()
        {
            parent?.Remove(this);
        }

        public void RaiseToTop()
        {
            if (parent != null)
            {
                parent.drawn.Remove(this);
                parent.drawn.Add(this);
            }
        }

        public void LowerToBottom()
        {
            if (parent != null)
            {
                parent.drawn.Remove(this);
                parent.drawn.Insert(0, this);
            }
        }

        public bool HasFocus() => FocusManager.Instance.GetCurrentFocusView() == this;

        /// <summary>Shown on screen: it and every parent are visible, and it stands on a layer of the window.</summary>
        public bool IsOnScreen()
        {
            Container c = this;
            while (c is View v)
            {
                if (!v.visible || v.Disposed) return false;
                c = v.parent;
            }
            return c is Layer;
        }

        public event EventHandlerWithReturnType<object, KeyEventArgs, bool> KeyEvent;

        public event EventHandler FocusGained;

        public event EventHandler FocusLost;

        public virtual void OnFocusGained() { }

        public virtual void OnFocusLost() { }

        public virtual bool OnKey(Key key) => false;

        /// <summary>The view that takes the focus when this one is given it (a list hands it to its item).</summary>
        internal virtual View FocusTarget => this;

        internal bool RaiseKey(Key key)
        {
            if (OnKey(key)) return true;
            var handlers = KeyEvent;
            if (handlers == null) return false;
            bool consumed = false;
            foreach (EventHandlerWithReturnType<object, KeyEventArgs, bool> handler in handlers.GetInvocationList())
            {
                consumed |= handler(this, new KeyEventArgs { Key = key });
            }
            return consumed;
        }

        internal void RaiseFocus(bool gained)
        {
            if (gained)
            {
                OnFocusGained();
                FocusGained?.Invoke(this, EventArgs.Empty);
            }
            else
            {
                OnFocusLost();
                FocusLost?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>What `dump` shows as the view's text.</summary>
        public virtual string DumpText => null;

        public partial class KeyEventArgs : EventArgs
        {
            public Key Key { get; set; }
        }

        public enum FocusDirection
        {
            Left,
            Right,
            Up,
            Down,
            PageUp,
            PageDown,
            Forward,
            Backward,
        }
    }

    public partial class TextLabel : View
    {
        public TextLabel() { }

        public TextLabel(string text)
        {
            Text = text;
        }

        public string Text { get; set; }

        public Color TextColor { get; set; }

        public float PointSize { get; set; }

        public bool MultiLine { get; set; }

        public HorizontalAlignment HorizontalAlignment { get; set; }

        public VerticalAlignment VerticalAlignment { get; set; }

        public override string DumpText => Text;
    }

    public partial class ImageView : View
    {
        public ImageView() { }

        public ImageView(string url)
        {
            ResourceUrl = url;
        }

        public string ResourceUrl { get; set; }

        public override string DumpText => ResourceUrl;
    }
}
