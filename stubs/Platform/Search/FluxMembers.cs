// Stand-in for the FLUX component properties and events that the search plug-in sets and hooks (Tizen.TV.FLUX,
// Tizen.TV.FLUX.Component): sizes and positions in units, theme colour names, text alignment, images, buttons,
// tiles, switches, the input field and the list settings. Properties keep their values; an input field's text
// change, a switch's toggle (Return) and an image's resource (set at once, "ready") raise their events; nothing
// is drawn.
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX.Component.Extension;

namespace Tizen.TV.FLUX
{
    public partial class FluxView
    {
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

        public Extents UnitPadding { get; set; }

        /// <summary>Takes the focus away from this view or the item of it that has it.</summary>
        public void KillFocus()
        {
            for (View v = FocusManager.Instance.GetCurrentFocusView(); v != null; v = v.Parent)
            {
                if (v == this)
                {
                    FocusManager.Instance.ClearFocus();
                    return;
                }
            }
        }
    }


}

namespace Tizen.NUI
{
    public enum ColorMode
    {
        UseOwnColor,
        UseParentColor,
        UseOwnMultiplyParentColor,
    }

    public partial class Position2D
    {
        public static explicit operator Position2D(Vector2 v) => new Position2D((int)v.X, (int)v.Y);

        public static explicit operator Position2D(Position p) => new Position2D((int)p.X, (int)p.Y);
    }

    public partial class Extents
    {
        public Extents(double start, double end, double top, double bottom) : this((ushort)start, (ushort)end, (ushort)top, (ushort)bottom) { }
    }

    public static partial class InputMethod
    {
        public enum ActionButtonTitleType
        {
            Default,
            Done,
            Go,
            Search,
        }
    }
}

namespace Tizen.NUI.BaseComponents
{
    public partial class View
    {
        /// <summary>
        /// A new view here reports UseOwnColor, and its colour mode changes only through
        /// SetColorMode; in NUI, a view starts with UseOwnMultiplyParentAlpha, which this stub's
        /// enum lacks, and its ColorMode property can be set directly.
        /// </summary>
        public ColorMode ColorMode { get; private set; }

        /// <summary>Where the view is on the screen; nothing is laid out here, so it is its position.</summary>
        public Vector2 ScreenPosition => new Vector2(Position.X, Position.Y);

        public void SetColorMode(ColorMode mode) => ColorMode = mode;

    }

    public partial class TextField : View
    {
        public string Text { get; set; }

        public override string DumpText => Text;
    }
}

namespace Tizen.TV.FLUX.Component
{
    public partial class TextBox
    {
        public event EventHandler Relayout;
    }

    public partial class Layout
    {
        public bool BackgroundEnabled { get; set; } = true;
    }

    public partial class RootLayout
    {
        public void ClearBackground()
        {
            BackgroundImage = null;
            BackgroundEnabled = false;
        }
    }

    public partial class ImageBox
    {
        public LoadingStatusTypes LoadingStatus { get; private set; }

        public event EventHandler<ResourceReadyEventArgs> ResourceReady;

        public bool UseOverlayColor { get; set; }
    }

    public partial class ButtonBase : Component
    {
        public enum CapsuleTypes
        {
            None,
            RoundCorner,
            LevelUp,
        }
    }

    public partial class ButtonBasicText
    {
        public ButtonBasicText(string style, string text, ButtonBase.CapsuleTypes capsuleType) : this(style, text) { }
    }

    public partial class ButtonBasicIcon
    {
        private readonly Dictionary<string, object> stateProperties = new Dictionary<string, object>();

        /// <summary>A property's value in a state (Focused ...): kept, nothing is drawn.</summary>
        public void UpdateStateProperty(string state, string property, object value) => stateProperties[state + "/" + property] = value;
    }

    public static partial class StateUtility
    {
        public const string Normal = "Normal";
        public const string Focused = "Focused";
        public const string Selected = "Selected";
        public const string Disabled = "Disabled";
    }

    public partial class TextTileSingleLine
    {
        private static uint lastID;

        /// <summary>The view's own number, as each view of the toolkit has one.</summary>
        public uint ID { get; } = ++lastID;

        public UnitSize ComponentAreaUnitSize { get; set; }

        public bool ImageBoxVisibility { get; set; } = true;

    }

    public partial class Switch
    {
        private bool isChecked;

        public bool Checked
        {
            get => isChecked;
            set
            {
                if (isChecked == value) return;
                isChecked = value;
                StateChangeEvent?.Invoke(this, new Selection.StateChangeEventArgs { CheckState = value });
            }
        }

        public event EventHandler<Selection.StateChangeEventArgs> StateChangeEvent;
    }

    public partial class Selection
    {
        public partial class StateChangeEventArgs
        {
            public bool CheckState { get; set; }
        }
    }

    public partial class Tooltip
    {
        public int MultiLineMaxWidth { get; set; }
    }

    public partial class UIPlate : Component
    {
        public UIPlate(string style = null) : base(style) { }

        public string PlateType { get; set; }

        public float CornerRadius { get; set; }
    }

    public partial class PopupBase
    {
        public partial class ButtonEventArgs
        {
        }
    }

    /// <summary>The horizontal list's settings, and which of its items has the focus.</summary>
    public partial class ListH
    {
        public bool ClippingEnabled { get; set; }

        public bool PressFeedbackEnabled { get; set; }

        public int TitleGap { get; set; }

        public string SubtitleMotionType { get; set; }

        public void GetFocusedItemIndex(out int groupIndex, out int itemIndex)
        {
            View focused = FocusManager.Instance.GetCurrentFocusView();
            itemIndex = focused == null ? -1 : Children.IndexOf(focused);
            groupIndex = itemIndex < 0 ? -1 : 0;
        }
    }
}

namespace Tizen.TV.FLUX.Component.Extension
{
    public partial class ClippingArea
    {
        public string ExpandingType { get; set; }

        public Extents ClippingUnitArea { get; set; }
    }

    public partial class NList
    {
        public partial class ListEventArgs
        {
            public object[] data { get; set; } = new object[0];
        }

        public int ColumnUnitGap { get; set; }

        public int TitleUnitGap { get; set; }

        public float ItemFocusScaleValue { get; set; } = 1;

        public ClippingArea ExpandingClippingArea { get; set; }

        public HorizontalAlignmentType CellHorizontalAlignment { get; set; }

        public VerticalAlignmentType CellVerticalAlignment { get; set; }
    }

    public delegate void ItemVisibilityChangedHandler(object sender, IList<(int, int)> incomingItemIndex, IList<(int, int)> outgoingItemIndex);

    public partial class NScrollViewV
    {
        public event EventHandler<NList.ListEventArgs> ListEvent;

        public event ItemVisibilityChangedHandler ItemVisibilityChanged;

        public int BufferAreaUnitSize { get; set; }

        public int ColumnUnitGap { get; set; }

        public int GroupDividerUnitSize { get; set; }

        public int GroupUnitGap { get; set; }

        public bool ScrollBarEnabled { get; set; }

        public bool UseVisibilityChange { get; set; }

        public void ScrollTo(int groupIndex, int itemIndex) { }

        /// <summary>The focus motion of the focused row; there is no motion here.</summary>
        public void PlayFocusedItemMorphing(int unitHeight) { }
    }
}
