// Stand-in for the FLUX component set used by 013 CSServiceProvider (Tizen.TV.FLUX.Component): templates,
// text boxes, buttons, images, loading, popups, input fields, tiles and the vertical list with its bridge.
// Presets are only kept by name; elements of a preset ("UIPlate", "InputBox", ...) are named child views. A list
// builds its items from its bridge and takes Up/Down to move focus and Return to select; a focus change raises the
// list's focus events (RaiseFocusEvents), other list events carry {group, item}. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX
{
    public partial interface IFluxObject
    {
        View this[string name] { get; set; }
    }

    public partial class DisplayMetrics
    {
        /// <summary>1920 pixels are 240 units.</summary>
        public int UnitToPixel(float unit) => (int)(unit * 8);

        public float PixelToUnit(float pixel) => pixel / 8;
    }
}

namespace Tizen.TV.FLUX.Component
{
    public partial class Component
    {
        public bool TTSEnabled { get; set; } = true;

        public bool EnableChangeStateFromFocusedToSelectedAutomatically { get; set; }

        public void UpdateStateProperty(string state, string property, object value) { }

        public int UnitSizeHeight { get => UnitSize.Height; set => UnitSize = new UnitSize(UnitSize.Width, value); }

        public int Weight { get; set; }

        /// <summary>A named part of the preset: the first view below with that name.</summary>
        internal static View FindElement(View view, string name)
        {
            foreach (View child in view.Children)
            {
                View found = child.Name == name ? child : FindElement(child, name);
                if (found != null) return found;
            }
            return null;
        }
    }

    public partial class AngleChangeEventArgs : EventArgs
    {
        public Size2D RotatedUnitSize { get; set; } = new Size2D(0, 0);

        public int Angle { get; set; }
    }

    public enum HorizontalAlignmentType
    {
        Left,
        Center,
        Right,
    }

    public enum VerticalAlignmentType
    {
        Top,
        Center,
        Bottom,
    }

    public partial class Layout
    {
        public Layout(string name)
        {
            Name = name;
        }

        public float UnitPositionX
        {
            get => UnitPosition.X;
            set => UnitPosition = new UnitPosition(value, UnitPosition.Y);
        }

        public float UnitPositionY
        {
            get => UnitPosition.Y;
            set => UnitPosition = new UnitPosition(UnitPosition.X, value);
        }

        /// <summary>A child by name; setting one adds it under that name (null removes it).</summary>
        public View this[string name]
        {
            get => Children.FirstOrDefault(c => c.Name == name);
            set
            {
                this[name]?.Unparent();
                if (value != null)
                {
                    value.Name = name;
                    Add(value);
                }
            }
        }

        public void Update() => UpdateLayout();

        /// <summary>As in NUI, disposing a layout leaves its children undisposed: they are only taken off it.</summary>
        protected override void Dispose(DisposeTypes type)
        {
            foreach (View child in Children.ToArray())
            {
                Remove(child);
            }
            base.Dispose(type);
        }
    }

    public partial class RootLayout
    {
        public event EventHandler<AngleChangeEventArgs> AngleChangeEventHandler;
    }

    public partial class Template : IDisposable
    {
        private readonly RootLayout root;
        private readonly Dictionary<string, Layout> areas = new Dictionary<string, Layout>();

        public Template(Layer layer, string type)
        {
            Type = type;
            root = new RootLayout(layer, LayoutTypes.LinearVertical) { Name = "RootLayout" };
            foreach (string name in new[] { "TOP", "NECK", "BODY", "BUTTONS" })
            {
                var area = new Layout(name == "BUTTONS" ? LayoutTypes.LinearHorizontal : LayoutTypes.LinearVertical) { Name = name };
                areas[name] = area;
                root.Add(area);
            }
            areas["RootLayout"] = root;
        }

        public string Type { get; }

        public bool BackgroundEnabled { get; set; }

        public Layout GetAreaLayout(string area) => areas.TryGetValue(area, out Layout layout) ? layout : null;

        public void AddItem(string area, View item) => GetAreaLayout(area)?.Add(item);

        public void RemoveItem(string area, View item) => GetAreaLayout(area)?.Remove(item);

        public void Show() => root.Show();

        public void Hide() => root.Hide();

        public void Update() { }

        public void Dispose() => root.Dispose();
    }

    public partial class TextBox
    {
        public string ThemeTextColorPreset { get; set; }
    }

    public partial class ImageBox
    {
        public bool LeaveRequired { get; set; }
    }

    public partial class Loading : Component
    {
        public bool IsPlaying { get; private set; }

        public string Text1 { get; set; }

        public string Text2 { get; set; }

        public override string DumpText => Text1;

        public void Play() => IsPlaying = true;

        public void Stop() => IsPlaying = false;
    }

    public partial class InputBox
    {

        public enum InputMethodTypes
        {
            InputPanelTypeIme,
            IME_PIN_NUMBER,
            Number,
        }
    }

    public partial class InputFieldStack : Component
    {
        public InputFieldStack(string preset) : base(preset) { Focusable = true; }

        private string text;

        public string Text
        {
            get => text;
            set
            {
                text = value;
                TextChanged?.Invoke(this, value);
            }
        }

        public string HintText { get; set; }

        public bool StateLabelEnabled { get; set; }

        public event EventHandler<string> TextChanged;

        /// <summary>The field types the digits that the remote or the number pad sends as keys.</summary>
        public override bool OnKey(Key key)
        {
            string name = key.KeyPressedName ?? "";
            if (name.Length != 1 || !char.IsDigit(name[0])) return false;
            if (key.State == Key.StateType.Down) Text = (Text ?? "") + name;
            return true;
        }

        public override string DumpText => string.IsNullOrEmpty(Text) ? HintText : Text;
    }


    public partial class TextTileSingleLine
    {
        public HorizontalAlignmentType CellHorizontalAlignment { get; set; }

        public VerticalAlignmentType CellVerticalAlignment { get; set; }
    }

    public partial class ListBase
    {
        public class ClippingArea
        {
            public string ExpandingType { get; set; }

            public Extents ClippingUnitArea { get; set; }
        }

        public bool BounceBackWithFocusMovementEnabled { get; set; }

        public int ItemDividerGap { get; set; }

        public int ScrollbarGap { get; set; }

        public ClippingArea ExpandingClippingArea { get; set; }

        protected void RaiseListEvent(ListEventType type, int group, int item) =>
            RaiseListEvent(new ListEventArgs { EventType = type, GroupIndex = group, ItemIndex = item, param = new[] { group, item } });

        protected void RaiseItemClick(int group, int item) =>
            ItemClickEvent?.Invoke(this, new ItemClickEventArgs { GroupIndex = group, ItemIndex = item });
    }

    /// <summary>The list's items come from its bridge: one item view an item, made and bound by the bridge.</summary>
    public partial class ListV : ListBase
    {
        private Bridge bridge;
        private readonly List<KeyValuePair<int, int>> indexes = new List<KeyValuePair<int, int>>();
        private int focusedItem = -1;

        public new void SetBridge(Bridge bridge)
        {
            this.bridge = bridge;
            if (bridge != null) bridge.Owner = this;
            Reload();
        }

        public new Bridge GetBridge() => bridge;

        internal void Reload()
        {
            foreach (View child in Children.ToArray())
            {
                Remove(child);
                if (child is Component c) bridge?.OnDestroyItemView(c);
            }
            indexes.Clear();
            if (bridge == null) return;
            for (int g = 0; g < bridge.GetGroupCount(); g++)
            {
                for (int i = 0; i < bridge.GetItemCount(g); i++)
                {
                    Component item = bridge.OnCreateItemView("");
                    bridge.OnBindItemView(item, g, i);
                    int group = g, index = i;
                    item.KeyEvent += (o, e) => OnItemKey(group, index, e.Key);
                    item.FocusGained += (o, e) =>
                    {
                        RaiseFocusEvents(group, focusedItem, index, GetLoadedItemView(group, focusedItem), item);
                        focusedItem = index;
                    };
                    item.Focusable = true;
                    Add(item);
                    indexes.Add(new KeyValuePair<int, int>(g, i));
                }
            }
        }

        public new Component GetLoadedItemView(int groupIndex, int itemIndex)
        {
            int n = indexes.IndexOf(new KeyValuePair<int, int>(groupIndex, itemIndex));
            return n >= 0 && n < Children.Count ? Children[n] as Component : null;
        }

        public new void SetFocusTo(int groupIndex, int itemIndex)
        {
            if (GetLoadedItemView(groupIndex, itemIndex) is View item) FocusManager.Instance.SetCurrentFocusView(item);
        }

        private bool OnItemKey(int group, int index, Key key)
        {
            if (key.State != Key.StateType.Down) return false;
            int n = indexes.IndexOf(new KeyValuePair<int, int>(group, index));
            switch (key.KeyPressedName)
            {
                case "Return":
                case "KP_Enter":
                    RaiseListEvent(ListEventType.ItemSelected, group, index);
                    RaiseItemClick(group, index);
                    return true;
                case "Up":
                    if (n > 0)
                    {
                        FocusManager.Instance.SetCurrentFocusView(Children[n - 1]);
                        return true;
                    }
                    return false;
                case "Down":
                    if (n + 1 < Children.Count)
                    {
                        FocusManager.Instance.SetCurrentFocusView(Children[n + 1]);
                        return true;
                    }
                    return false;
            }
            return false;
        }
    }

    /// <summary>Hands a list its items: counts, item views and their binding.</summary>
    public partial class Bridge
    {
        internal ListV Owner { get; set; }



        public virtual bool IsNeedGroupDivider(int groupIndex) => false;

        public virtual bool IsNeedItemDivider(int groupIndex, int itemIndex) => false;

        public int GetTotalCount()
        {
            int total = 0;
            for (int g = 0; g < GetGroupCount(); g++) total += GetItemCount(g);
            return total;
        }

        public void ClearData(bool notify = true)
        {
            if (notify) Owner?.Reload();
        }

        public void NotifyDataAdded(int groupIndex, int count) => Owner?.Reload();

        public void NotifyDataRemoved(int groupIndex, int fromItemIndex, int count) => Owner?.Reload();

        public void NotifyDataInserted(int groupIndex, int fromItemIndex, bool notifyResetViews) => Owner?.Reload();

    }

    public static partial class Constant
    {
        public const int T44 = 44;
        public const int T52 = 52;
    }

    public static partial class StateUtility
    {
    }
}
