// Stand-in for the FLUX UI toolkit's components that the store uses (Tizen.TV.FLUX.Component): each is a FLUX view
// made from its style name; properties keep their values, containers keep their children, nothing is drawn.
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    public partial class Component
    {
        public Component() { }

        public Component(string style)
        {
            Style = style;
        }

        public string Style { get; set; }


        public partial class ExecuteEventArgs : EventArgs
        {
        }
    }

    public partial class TextArea : Component
    {
        public TextArea(string style = null) : base(style) { }
    }

    public partial class Tooltip : Component
    {
        public Tooltip(string style = null, string label = null) : base(style)
        {
            Label = label;
        }

        public string Label { get; set; }

        public enum ArrowImagePosition
        {
            Left,
            Center,
            Right,
            Up,
            Top,
        }
    }

    public partial class ButtonBasicIcon : Component
    {
        public ButtonBasicIcon(string style = null, string text = null) : base(style) { }
    }

    public partial class ButtonBasicText : Component
    {
        public ButtonBasicText(string style = null, string text = null) : base(style)
        {
            Text = text;
        }
    }

    public partial class ButtonDropDown : Component
    {
        public ButtonDropDown(string style = null, string text = null) : this(style)
        {
            Style = style;
            Text = text;
        }
    }

    public partial class TextTileSingleLine : Component
    {
        public TextTileSingleLine(string style = null, bool focusable = false) : base(style) { Focusable = focusable; }
    }

    public partial class OpenView : Layout
    {
        public OpenView(string style = null)
        {
            Style = style;
        }
    }

    public partial class Header : Component
    {
        public Header(string style = null) : base(style) { }
    }

    public partial class Selection
    {
        public Selection(string style = null) : base(style) { }
    }

    public partial class Switch : Selection
    {
        public Switch(string style = null) : base(style) { }
    }

    public partial class ProgressBarStack : Component
    {
        public ProgressBarStack(string style = null) : base(style) { }
    }

    public partial class ScrollView : Layout
    {
        public ScrollView(string style = null)
        {
            Style = style;
        }
    }

    public partial class Tab : Component
    {
        public Tab(string style = null) : base(style) { }
    }

    public partial class ImageBox : Component
    {
        public ImageBox(string style = null) : base(style) { }
    }

    public partial class MainRoot : RootLayout
    {
        public MainRoot() : base(Window.Instance.GetDefaultLayer()) { }
    }

    public partial class ListBase : Component
    {
        public ListBase(string style = null) : base(style) { }

        /// <summary>Its items stand in a row or a column where its preset names one (ListH, ListV).</summary>
        internal override Placing Places => Style?.Contains("ListH") == true ? Placing.Row : Style?.Contains("ListV") == true ? Placing.Column : base.Places;
    }

    public partial class ListOption : ListBase
    {
        public ListOption(string style = null) : base(style) { }
    }

    public abstract partial class ItemBaseView : Component
    {
        public enum ItemType
        {
            Type_C_ImageTileBasic_02_Download,
            Type_C_ImageTileBasic_02_Related,
            Type_C_ImageTileBasic_02_ScreenShot,
            Type_C_ImageTileBasic_02_Setting,
            Type_C_ImageTileBottom_02_Applist,
        }

        protected ItemBaseView(ItemType type)
        {
            itemType = type;
        }

        protected ItemType itemType;

        public virtual void LoadItem(object data) { }

        public virtual void UnloadItem() { }
    }

    public partial class DesktopWindow : Tizen.NUI.IBorderInterface
    {
    }

    public partial class WindowHeader : Layout
    {
        public WindowHeader(string style = null)
        {
            Style = style;
            Add(InformationArea);
        }

        public float UnitHeight { get; set; }

        public Layout InformationArea { get; set; } = new Layout();
    }

    public partial class FooterLayout : Layout
    {
        public FooterLayout(DesktopWindow window) { }
    }
}

namespace Tizen.NUI
{
    public partial interface IBorderInterface
    {
    }
}

namespace Tizen.TV.FLUX.Component
{
    public partial class ListBase
    {
        public partial class ItemClickEventArgs : EventArgs
        {
            public int GroupIndex { get; set; }
            public Component ItemView { get; set; }
        }

        public partial class ListEventArgs : EventArgs
        {
            public int GroupIndex { get; set; }
            public int ItemIndex { get; set; }
        }
    }

    public partial class ListOption
    {
        public partial class ItemData
        {
        }
    }

    public partial class ImageBox
    {
        public enum LoadingStatusTypes
        {
            COMPLETED,
            Failed,
            COMPLETED_FAILURE,
        }
    }


    public partial class Tab
    {
        public partial class TabEventArgs : EventArgs
        {
        }
    }
}

namespace Tizen.TV.FLUX.Component
{
    /// <summary>Tells when a direction key starts and stops repeating (held down).</summary>
    public partial class RepeatKeyManager
    {
        public static RepeatKeyManager Instance { get; } = new RepeatKeyManager();

        public enum EventType
        {
            EventRepeatKeyStart,
            EventRepeatKeyStop,
            End,
        }

        public partial class RepeatKeyEventArgs : EventArgs
        {
            public EventType EventType { get; set; }
        }

        public event EventHandler<RepeatKeyEventArgs> RepeatKeyEvent;

        internal void Raise(EventType type) => RepeatKeyEvent?.Invoke(this, new RepeatKeyEventArgs { EventType = type });
    }
}
