// Stand-in for Tizen.NUI's window, keys, focus manager and timers. The host loop's `key NAME` reaches the window,
// then the focused view and its parents until one consumes it; an arrow nobody consumes moves the focus.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Platform;
using Tizen.NUI.BaseComponents;

namespace Tizen.NUI
{
    public partial class Window : BaseHandle
    {
        private static Window instance;
        private readonly List<Layer> layers = new List<Layer>();
        private bool visible = true;

        static Window()
        {
            Host.ResetHooks += () => instance = null;
        }

        public Window()
        {
            layers.Add(new Layer { Name = "DefaultLayer" });
        }

        public static Window Instance => instance ??= new Window();

        public static Window Default => Instance;

        public IReadOnlyList<Layer> Layers => layers;

        public Color BackgroundColor { get; set; }

        public Size2D WindowSize { get; set; } = new Size2D(1920, 1080);

        public Size2D Size { get => WindowSize; set => WindowSize = value; }

        public Layer GetDefaultLayer() => layers[0];

        public void Add(View view) => GetDefaultLayer().Add(view);

        public void Remove(View view) => GetDefaultLayer().Remove(view);

        public void AddLayer(Layer layer)
        {
            if (!layers.Contains(layer)) layers.Add(layer);
        }

        public void RemoveLayer(Layer layer) => layers.Remove(layer);

        public void Show() => SetVisible(true);

        public void Hide() => SetVisible(false);

        public bool IsVisible() => visible;

        public void Activate() => SetVisible(true);

        /// <summary>A real change of the window's visibility is told to the app, which the TV pauses or resumes.</summary>
        private void SetVisible(bool shown)
        {
            if (visible == shown) return;
            visible = shown;
            Tizen.Applications.Application.Current?.WindowVisibilityChanged(this, shown);
        }

        public void Raise() { }

        public void Lower() { }

        private bool transparent;

        public void SetTransparency(bool transparent) => this.transparent = transparent;

        public bool IsOpaqueState() => !transparent;

        public bool AcceptFocus { get; private set; } = true;

        public void SetAcceptFocus(bool accept) => AcceptFocus = accept;

        public bool IsFocusAcceptable() => AcceptFocus;

        public event EventHandler<KeyEventArgs> KeyEvent;

        public event EventHandler<FocusChangedEventArgs> FocusChanged;

        public event EventHandler<ResizedEventArgs> Resized;

        /// <summary>A key down and up, as the TV's remote sends it (the host loop's `key NAME`): each goes to the focused view and
        /// its parents, then, where none consumed it, to the window's KeyEvent and the arrow keys' focus move.</summary>
        public void FeedKey(string name)
        {
            foreach (var state in new[] { Key.StateType.Down, Key.StateType.Up })
            {
                var key = new Key { KeyPressedName = name, State = state, KeyString = name };
                Host.RunPosted();
                bool consumed = false;
                for (View view = FocusManager.Instance.GetCurrentFocusView(); view != null && !consumed; view = view.Parent)
                {
                    consumed = view.RaiseKey(key);
                }
                if (!consumed)
                {
                    KeyEvent?.Invoke(this, new KeyEventArgs { Key = key });
                }
                if (!consumed && state == Key.StateType.Down)
                {
                    FocusManager.Instance.MoveByKey(name);
                }
                Host.RunPosted();
            }
        }

        public partial class KeyEventArgs : EventArgs
        {
            public Key Key { get; set; }
        }

        public partial class FocusChangedEventArgs : EventArgs
        {
            public bool FocusGained { get; set; }
        }

        public partial class ResizedEventArgs : EventArgs
        {
            public Size2D WindowSize { get; set; }
        }
    }

    public partial class Key : BaseHandle
    {
        public string KeyPressedName { get; set; }

        public string KeyString { get; set; }

        public int KeyCode { get; set; }

        public StateType State { get; set; }

        public string DeviceName { get; set; } = "";

        public DeviceClassType DeviceClass { get; set; }

        public DeviceSubClassType DeviceSubClass { get; set; }

        public uint Time { get; set; } = (uint)Host.Now;

        public enum StateType
        {
            Down,
            Up,
            Last,
        }
    }

    public enum DeviceClassType
    {
        None,
        Seat,
        Keyboard,
        Mouse,
        Touch,
        Pen,
        Pointer,
        Gamepad,
    }

    public enum DeviceSubClassType
    {
        None,
        Finger,
        FingerNail,
        Knuckle,
        Palm,
        HandSize,
        HandFlat,
        PenTip,
        Trackpad,
        Trackpoint,
        Trackball,
        Remocon,
        VirtualKeyboard,
    }

    public partial class FocusManager : BaseHandle
    {
        private static FocusManager instance;
        private View current;

        static FocusManager()
        {
            Host.ResetHooks += () => instance = null;
        }

        public static FocusManager Instance => instance ??= new FocusManager();

        public event EventHandler<FocusChangedEventArgs> FocusChanged;

        public event EventHandlerWithReturnType<object, PreFocusChangeEventArgs, View> PreFocusChange;

        public View GetCurrentFocusView()
        {
            if (current != null && current.Disposed) current = null;
            return current;
        }

        public bool SetCurrentFocusView(View view)
        {
            view = view?.FocusTarget;
            if (view == null || view.Disposed || !view.Focusable) return false;
            if (view == current) return true;
            View previous = current;
            current = view;
            previous?.RaiseFocus(false);
            view.RaiseFocus(true);
            FocusChanged?.Invoke(this, new FocusChangedEventArgs { Previous = previous, Current = view, CurrentView = view, PreviousView = previous });
            return true;
        }

        public void ClearFocus()
        {
            View previous = current;
            current = null;
            previous?.RaiseFocus(false);
        }

        public bool MoveFocus(View.FocusDirection direction)
        {
            View from = GetCurrentFocusView();
            View next = from == null ? null : direction switch
            {
                View.FocusDirection.Left => from.LeftFocusableView,
                View.FocusDirection.Right => from.RightFocusableView,
                View.FocusDirection.Up => from.UpFocusableView,
                View.FocusDirection.Down => from.DownFocusableView,
                _ => null,
            };
            if (PreFocusChange != null)
            {
                next = PreFocusChange(this, new PreFocusChangeEventArgs { CurrentView = from, ProposedView = next, Direction = direction }) ?? next;
            }
            next ??= Nearest(from, direction);
            return next != null && SetCurrentFocusView(next);
        }

        /// <summary>
        /// With no neighbour set, the nearest focusable view shown in that direction on the same top view of the layer
        /// (a page, the popups' root), by where the views stand: one in line with this one before one off to the side;
        /// Left and Right only to one that shares part of its row, not one that only touches it at an edge or a corner (they
        /// move along a row, not into the rows above or below).
        /// </summary>
        private static View Nearest(View from, View.FocusDirection direction)
        {
            if (from == null) return null;
            View top = from;
            while (top.Parent != null) top = top.Parent;
            var sizes = new Dictionary<View, SizeF>();
            RectangleF at = Bounds(from, sizes);
            bool across = direction == View.FocusDirection.Left || direction == View.FocusDirection.Right;
            View best = null;
            (bool, float, float) bestKey = default;
            var views = new Stack<View>(new[] { top });
            while (views.Count > 0)
            {
                View view = views.Pop();
                for (int i = view.children.Count - 1; i >= 0; i--) views.Push(view.children[i]);
                if (view == from || !view.Focusable || !view.IsOnScreen()) continue;
                RectangleF r = Bounds(view, sizes);
                float ahead = direction switch
                {
                    View.FocusDirection.Left => at.Left - r.Right,
                    View.FocusDirection.Right => r.Left - at.Right,
                    View.FocusDirection.Up => at.Top - r.Bottom,
                    View.FocusDirection.Down => r.Top - at.Bottom,
                    _ => -1,
                };
                float aside = across ? Math.Max(r.Top - at.Bottom, at.Top - r.Bottom) : Math.Max(r.Left - at.Right, at.Left - r.Right);
                var key = (aside > 0, ahead, aside);
                if (ahead >= 0 && !(across && aside >= 0) && (best == null || key.CompareTo(bestKey) < 0))
                {
                    best = view;
                    bestKey = key;
                }
            }
            return best;
        }

        /// <summary>Where a view stands in the window, as far as the stand-in knows: its Position (a FLUX view's UnitPosition
        /// too, 8 pixels a unit) in its parent, after the views added before it where the parent places its children one
        /// after another (View.Places) or in a grid's rows.</summary>
        private static RectangleF Bounds(View view, Dictionary<View, SizeF> sizes)
        {
            var at = new PointF();
            for (View v = view; v.Parent != null; v = v.Parent)
            {
                PointF offset = Offset(v.Parent, v, sizes);
                at = new PointF(at.X + offset.X, at.Y + offset.Y);
            }
            return new RectangleF(at, Extent(view, sizes));
        }

        private static PointF Offset(View parent, View child, Dictionary<View, SizeF> sizes)
        {
            float x = child.Position?.X ?? 0, y = child.Position?.Y ?? 0;
            if (child is Tizen.TV.FLUX.FluxView flux && flux.UnitPosition != null)
            {
                x += flux.UnitPosition.X * 8;
                y += flux.UnitPosition.Y * 8;
            }
            if (parent is Tizen.TV.FLUX.Component.ListBase grid && grid.SpanCount > 1)
            {
                // A grid's items stand in rows of SpanCount, each the size of its first.
                int index = parent.children.IndexOf(child);
                SizeF cell = Extent(parent.children[0], sizes);
                return new PointF(x + index % grid.SpanCount * cell.Width, y + index / grid.SpanCount * cell.Height);
            }
            foreach (View before in parent.children.TakeWhile(v => v != child))
            {
                SizeF size = Extent(before, sizes);
                // In a layout placing either way (the stand-in does not know which), a view that fills its width or height has
                // its row or column to itself: the next stands below it or right of it.
                bool both = parent is Tizen.TV.FLUX.Component.Layout && parent.Places == (View.Placing.Row | View.Placing.Column);
                if (parent.Places.HasFlag(View.Placing.Row) && !(both && Fills(before, true))) x += size.Width;
                if (parent.Places.HasFlag(View.Placing.Column) && !(both && Fills(before, false))) y += size.Height;
            }
            return new PointF(x, y);
        }

        private static bool Fills(View view, bool width) => view is Tizen.TV.FLUX.FluxView flux && flux.LayoutParam != null
            && (width ? flux.LayoutParam.WidthResizePolicy : flux.LayoutParam.HeightResizePolicy).ToString().ToUpperInvariant()
                .Contains("FILL");

        /// <summary>The size the code gave the view (a FLUX view's UnitSize), at least what its children take, and a pixel.</summary>
        private static SizeF Extent(View view, Dictionary<View, SizeF> sizes)
        {
            if (sizes.TryGetValue(view, out SizeF known)) return known;
            float width = Math.Max(1, view.Size?.Width ?? 0), height = Math.Max(1, view.Size?.Height ?? 0);
            if (view is Tizen.TV.FLUX.FluxView flux && flux.UnitSize != null)
            {
                width = Math.Max(width, flux.UnitSize.Width * 8);
                height = Math.Max(height, flux.UnitSize.Height * 8);
            }
            foreach (View child in view.children)
            {
                PointF offset = Offset(view, child, sizes);
                SizeF size = Extent(child, sizes);
                width = Math.Max(width, offset.X + size.Width);
                height = Math.Max(height, offset.Y + size.Height);
            }
            return sizes[view] = new SizeF(width, height);
        }

        internal void MoveByKey(string name)
        {
            switch (name)
            {
                case "Left": MoveFocus(View.FocusDirection.Left); break;
                case "Right": MoveFocus(View.FocusDirection.Right); break;
                case "Up": MoveFocus(View.FocusDirection.Up); break;
                case "Down": MoveFocus(View.FocusDirection.Down); break;
            }
        }

        public partial class FocusChangedEventArgs : EventArgs
        {
            public View Previous { get; set; }
            public View Current { get; set; }
            public View PreviousView { get; set; }
            public View CurrentView { get; set; }
        }

        public partial class PreFocusChangeEventArgs : EventArgs
        {
            public View CurrentView { get; set; }
            public View ProposedView { get; set; }
            public View.FocusDirection Direction { get; set; }
        }
    }

    /// <summary>A timer of the loop's thread: ticks as the host loop's clock moves (`wait MS`); a tick that returns
    /// false stops it.</summary>
    public partial class Timer : BaseHandle
    {
        private HostTimer timer;

        public Timer(uint milliSec)
        {
            Interval = milliSec;
        }

        public uint Interval { get; set; }

        public event EventHandlerWithReturnType<object, TickEventArgs, bool> Tick;

        public void Start()
        {
            Stop();
            HostTimer mine = null;
            mine = timer = Host.AddTimer(Interval, () =>
            {
                bool again = false;
                var handlers = Tick;
                if (handlers != null)
                {
                    foreach (EventHandlerWithReturnType<object, TickEventArgs, bool> handler in handlers.GetInvocationList())
                    {
                        again |= handler(this, new TickEventArgs());
                    }
                }
                if (!again && timer == mine) timer = null;
                return again;
            });
        }

        public void Stop()
        {
            if (timer != null)
            {
                Host.RemoveTimer(timer);
                timer = null;
            }
        }

        public bool IsRunning() => timer != null;

        protected override void Dispose(DisposeTypes type)
        {
            Stop();
            base.Dispose(type);
        }

        public partial class TickEventArgs : EventArgs
        {
        }
    }
}
