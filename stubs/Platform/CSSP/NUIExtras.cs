// Stand-in for the parts of Tizen.NUI that 013 CSServiceProvider uses beyond the core: touch positions, touch-consuming
// layers, rectangles, the window's orientation. The host loop's `touch NAME [N]` presses the Nth view on screen (the
// first by default) with that name or of that type; `resize WIDTH HEIGHT` gives the window a new size (turned on its
// side when the height is the larger) and raises its Resized.
using System;
using System.Collections.Generic;
using System.Linq;
using Platform;
using Tizen.NUI.BaseComponents;

namespace Tizen.NUI
{
    public partial class Touch
    {
        public Vector2 LocalPosition { get; set; } = new Vector2();

        public Vector2 GetLocalPosition(uint point) => LocalPosition;
    }

    public partial class Hover : BaseHandle
    {
    }

    public partial class Rectangle
    {
        public Rectangle() { }

        public Rectangle(int x, int y, int width, int height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public int X { get; set; }

        public int Y { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }
    }

    public partial class BaseHandle
    {
        protected bool disposed => Disposed;

        public static bool operator !(BaseHandle handle) => handle == null || handle.Disposed;
    }

    public partial class Layer
    {
        public bool TouchConsumed { get; private set; }

        public bool HoverConsumed { get; private set; }

        public void SetTouchConsumed(bool consume) => TouchConsumed = consume;

        public void SetHoverConsumed(bool consume) => HoverConsumed = consume;
    }

    public partial class Window
    {
        public enum WindowOrientation
        {
            Portrait = 0,
            Orientation0 = Portrait,
            Landscape = 90,
            Orientation90 = Landscape,
            PortraitInverse = 180,
            Orientation180 = PortraitInverse,
            LandscapeInverse = 270,
            Orientation270 = LandscapeInverse,
        }


        public WindowOrientation GetCurrentOrientation() =>
            WindowSize.Height > WindowSize.Width ? WindowOrientation.Portrait : WindowOrientation.Landscape;

        internal void Resize(int width, int height)
        {
            WindowSize = new Size2D(width, height);
            Resized?.Invoke(this, new ResizedEventArgs { WindowSize = WindowSize });
        }
    }
}

namespace Tizen.NUI.BaseComponents
{
    public partial class View
    {
        static View()
        {
            Host.Commands["touch"] = words =>
            {
                var found = new List<View>();
                foreach (Layer layer in Window.Instance.Layers) foreach (View v in layer.Children) Find(v, words[0], found);
                int n = words.Length > 1 ? int.Parse(words[1]) : 1;
                if (n <= found.Count) found[n - 1].RaiseTouch();
            };
            Host.Commands["resize"] = words => Window.Instance.Resize(int.Parse(words[0]), int.Parse(words[1]));
        }

        /// <summary>The views on screen with that name or of that type, in the order `dump` shows them.</summary>
        private static void Find(View view, string name, List<View> found)
        {
            if ((view.Name == name || view.GetType().Name == name) && view.IsOnScreen()) found.Add(view);
            foreach (View child in view.Children) Find(child, name, found);
        }

        public bool InheritScale { get; set; } = true;

        /// <summary>A press in the middle of the view.</summary>
        internal bool RaiseTouch() =>
            TouchEvent?.Invoke(this, new TouchEventArgs { Touch = new Touch { LocalPosition = new Vector2(SizeWidth / 2, SizeHeight / 2) } }) ?? false;
    }
}

namespace Tizen.TV.FLUX
{
    public partial class FluxLayoutParam
    {
    }
}

namespace Tizen.TV.FLUX.Component
{
    public partial class Padding
    {
        public int Left { get; set; }

        public int Right { get; set; }

        public int Top { get; set; }

        public int Bottom { get; set; }

        public static implicit operator LayoutPadding(Padding padding) =>
            padding == null ? null : new LayoutPadding { Left = padding.Left, Right = padding.Right, Top = padding.Top, Bottom = padding.Bottom };
    }
}
